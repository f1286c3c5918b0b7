/*
 * Keeps the user's own land-mode state. cHomeLandBaseInfo holds the home land's upgrade levels and
 * stored resources. cNewLandMyInfo holds the reward timer, daily reclaim counts and costs, plunder
 * counts, and the owned lands parsed through cNewLandInfo, and its Build parses one JSON object
 * into all of these parts. Storage caps and the mining multiplier come from GameData tables keyed
 * by home land level and upgrade type. Two readers also change state: GetAllStorageAmount writes
 * capped storage back and restarts land mining, and remain_plunder_cnt moves the plunder count and
 * its base time forward.
 */
using System;
using UnityEngine;
using static NewLandDefine;


public class cHomeLandBaseInfo
{
    public int home_land_level;            // 보유랜드 레벨
    public int mining_plus_level;          // 채굴량 강화 레벨
    public int storage_plus_level;         // 저장량 강화 레벨
    public int defense_plus_level;         // 수비용병 보호 강화 레벨
    public int hp_plus_level;              // 수비용병 생명력 강화 레벨
    public int attack_plus_level;          // 수비용병 공격력 강화 레벨

    int gold_storage;                           // 골드 저장량
    int water_item_storage;                     // 물 채굴
    int fire_item_storage;                      // 불 채굴
    int wood_item_storage;                      // 나무 채굴
    int none_item_storage;                      // 무속성 채굴

    public cHomeLandBaseInfo() { }

    /// <summary>
    /// Each home land level above 1 grants one point, and each upgrade level above 1 spends one.
    /// For example, home level 6 with mining 3 and the other four upgrades at 1 gives 5 - 2 = 3.
    /// </summary>
    public int remainUpgradePoint
    {
        get {
            int remainCount = home_land_level - 1;

            remainCount -= mining_plus_level - 1;
            remainCount -= storage_plus_level - 1;
            remainCount -= defense_plus_level - 1;
            remainCount -= hp_plus_level - 1;
            remainCount -= attack_plus_level - 1;

            return remainCount;
        }
    }

    /// <summary>
    /// Cap is the base item capacity for the home land level plus the STORAGE upgrade value for
    /// each storage level above 1. For example, capacity 1000, value 200 and storage_plus_level 3
    /// give 1400. The gold cap below uses the same STORAGE value.
    /// </summary>
    public int GetMaxItemStorage()
    {
        DataFormHomeLandInfo homeLandInfo = GameData.Instance.mHomeLandInfo.Get(this.home_land_level);
        DataFormHomeLandUpgradeInfo upgardeInfo = GameData.Instance.mHomeLandUpgradeInfo.Get( (int)DataFormHomeLandInfo.UpgradeTypeNo.STORAGE );

        return ( homeLandInfo.item_storage_capacity + ( upgardeInfo.value * ( this.storage_plus_level -1 ) ) );
    }

    public int GetMaxGoldStorage()
    {
        DataFormHomeLandInfo homeLandInfo = GameData.Instance.mHomeLandInfo.Get(this.home_land_level);
        DataFormHomeLandUpgradeInfo upgardeInfo = GameData.Instance.mHomeLandUpgradeInfo.Get( (int)DataFormHomeLandInfo.UpgradeTypeNo.STORAGE );

        return ( homeLandInfo.gold_storage_capacity + ( upgardeInfo.value * ( this.storage_plus_level -1 ) ) );
    }

    /// <summary>
    /// The MINING upgrade value acts as a percent for each level above 1. For example, value 5 at
    /// mining_plus_level 3 gives 1 + 5 * 2 * 0.01 = 1.1.
    /// </summary>
    public float GetMiningRiseValue()
    {
        DataFormHomeLandUpgradeInfo upgardeInfo = GameData.Instance.mHomeLandUpgradeInfo.Get( (int)DataFormHomeLandInfo.UpgradeTypeNo.MINING );

        return ( 1 + ( upgardeInfo.value * ( this.mining_plus_level - 1 ) * 0.01f ) );
    }

    /// <summary>
    /// Only the four item types are stored; any other type falls to default and changes nothing.
    /// </summary>
    public void SetStorageAmount( int nValue, NewLandDefine.LandResourceType resourceType )
    {
        switch (resourceType)
        {
            case LandResourceType.water: water_item_storage = nValue; break;
            case LandResourceType.fire: fire_item_storage = nValue; break;
            case LandResourceType.wood: wood_item_storage = nValue; break;
            case LandResourceType.none: none_item_storage = nValue; break;
            default: break;
        }
    }

    /// <summary>
    /// Each storage getter clamps the raw server value to the current cap without changing the
    /// stored field.
    /// </summary>
    public int goldStorage
    {
        get { return gold_storage > GetMaxGoldStorage() ? GetMaxGoldStorage() : gold_storage; }
    }

    public int waterStorage
    {
        get { return water_item_storage > GetMaxItemStorage() ? GetMaxItemStorage() : water_item_storage; }
    }

    public int fireStorage
    {
        get { return fire_item_storage > GetMaxItemStorage() ? GetMaxItemStorage() : fire_item_storage; }
    }

    public int woodStorage
    {
        get { return wood_item_storage > GetMaxItemStorage() ? GetMaxItemStorage() : wood_item_storage; }
    }

    public int noneStorage
    {
        get { return none_item_storage > GetMaxItemStorage() ? GetMaxItemStorage() : none_item_storage; }
    }

    /// <summary>
    /// Reads only the storage keys that are present, leaving levels untouched.
    /// </summary>
    public void BuildStorage( LitJson.JsonData json_data )
    {
        if (json_data.ContainKey("gold_storage"))
            this.gold_storage = (int)json_data["gold_storage"];

        if (json_data.ContainKey("water_item_storage"))
            this.water_item_storage = (int)json_data["water_item_storage"];

        if (json_data.ContainKey("wood_item_storage"))
            this.wood_item_storage = (int)json_data["wood_item_storage"];

        if (json_data.ContainKey("fire_item_storage"))
            this.fire_item_storage = (int)json_data["fire_item_storage"];

        if (json_data.ContainKey("none_item_storage"))
            this.none_item_storage = (int)json_data["none_item_storage"];
    }

    /// <summary>
    /// Absent keys keep their earlier values, which are 0 on a fresh instance.
    /// </summary>
    public void Build( LitJson.JsonData json_data )
    {
        BuildStorage(json_data);

        if (json_data.ContainKey("mining_plus_level"))
            this.mining_plus_level = (int)json_data["mining_plus_level"];

        if (json_data.ContainKey("storage_plus_level"))
            this.storage_plus_level = (int)json_data["storage_plus_level"];

        if (json_data.ContainKey("defense_plus_level"))
            this.defense_plus_level = (int)json_data["defense_plus_level"];

        if (json_data.ContainKey("hp_plus_level"))
            this.hp_plus_level = (int)json_data["hp_plus_level"];

        if (json_data.ContainKey("attack_plus_level"))
            this.attack_plus_level = (int)json_data["attack_plus_level"];

        if (json_data.ContainKey("gold_storage"))
            this.gold_storage = (int)json_data["gold_storage"];

        if (json_data.ContainKey("water_item_storage"))
            this.water_item_storage = (int)json_data["water_item_storage"];

        if (json_data.ContainKey("wood_item_storage"))
            this.wood_item_storage = (int)json_data["wood_item_storage"];

        if (json_data.ContainKey("fire_item_storage"))
            this.fire_item_storage = (int)json_data["fire_item_storage"];

        if (json_data.ContainKey("none_item_storage"))
            this.none_item_storage = (int)json_data["none_item_storage"];

        if (json_data.ContainKey("home_land_level"))
            this.home_land_level = (int)json_data["home_land_level"];
    }
}

public class cNewLandMyInfo
{
	public int level_up_point;
	public int league_point;
	
    // 보유랜드
    int home_land_reward_minutes;          // 보유랜드 마지막 버프 보상시간(레벨업후 가장 마지막 시점)
    public int home_land_reward_past_minutes;       // 현재 보유랜드 버프 보상시간 / minute

    int start_home_land_reward_time;           // 보유랜드 버프 보상 시작시간

    // 점령권
    int today_reclaim_cnt;                 // 오늘 점령권 사용한 횟수
    public int max_reclaim_cnt;                   // 오늘 점령권 최대 사용 횟수
    int paid_reclaim_cnt;                  // 유저가 돈을 지불하고 사용한 최대 점령권 개수
    int added_land_reclaim_cost;           // 횟수 추가될때 비용이 추가되는 수치.
    int max_land_reclaim_cost;             // 비용 최대 한계치
    int receive_reclaim_cnt_time;            // 점령권 정보 수신 시간

    public cHomeLandBaseInfo m_baseInfo;
    public cNewLandInfo m_landInfo;
    public tNewLandDataInfo m_landData;

    public cNewLandMyInfo() { }

    public int home_land_reward_sec
    {
        get { return home_land_reward_minutes * 60; }
    }

    // 유저의 현재 보유.
    public int current_home_land_reward_sec
    {
        // Past minutes from the server plus seconds since Build or ResetHomeLandRewardMinutes. For
        // example, 3 past minutes and 45 seconds elapsed give 225.
        get
        {
            int nCurrentSec = cTime.Now_Unix - start_home_land_reward_time;
            return (home_land_reward_past_minutes * 60) + (nCurrentSec);
        }
    }

    public int remain_reclaim_cnt
    {
        get { return max_reclaim_cnt - today_reclaim_cnt; }
    }

    public int paid_reclaim_cost
    {
        // Costs nothing while free reclaims remain. After that, each further reclaim costs
        // (paid_reclaim_cnt + 1) times the step, capped at the max. With step 50 and cap 200, 2
        // paid gives 150 and 5 paid gives 200.
        get
        {
            if (today_reclaim_cnt < max_reclaim_cnt)
            {
                return 0;
            }

            int nextCost = (paid_reclaim_cnt + 1) * added_land_reclaim_cost;
            if (nextCost > max_land_reclaim_cost)
            {
                nextCost = max_land_reclaim_cost;
            }
            return nextCost;
        }
    }

    // 일일 점령권 횟수가 남아있는가.
    public bool is_possible_reclaim
    {
        get { return today_reclaim_cnt < max_reclaim_cnt; }
    }

	public void ResetHomeLandRewardMinutes()
	{
		start_home_land_reward_time = cTime.Now_Unix;
		home_land_reward_past_minutes = 0;
	}

    /// <summary>
    /// Compares only the day-of-month of now and of the receive time. On a different day it zeroes
    /// today's and paid counts and returns true. It does not update receive_reclaim_cnt_time, so it
    /// keeps returning true until BuildReclaimInfo runs again.
    /// </summary>
    public bool CheckResetReclaimInfo()
    {
        DateTime now_date = cTime.ToDateTime(cTime.Now_Unix);
        DateTime received_date = cTime.ToDateTime(receive_reclaim_cnt_time);

        if ((now_date.Day) != (received_date.Day))
        {
            today_reclaim_cnt = 0;
            paid_reclaim_cnt = 0;
            return true;
        }

        return false;
    }

    public void BuildReclaimInfo(LitJson.JsonData json_data)
    {
        // Stamps the receive time that CheckResetReclaimInfo compares against, even when none of
        // the reclaim keys are present.
        receive_reclaim_cnt_time = cTime.Now_Unix;

        if (json_data.ContainKey("today_reclaim_cnt"))
            today_reclaim_cnt = (int)json_data["today_reclaim_cnt"];

        if (json_data.ContainKey("max_reclaim_cnt"))
            max_reclaim_cnt = (int)json_data["max_reclaim_cnt"];

        if (json_data.ContainKey("paid_reclaim_cnt"))
            paid_reclaim_cnt = (int)json_data["paid_reclaim_cnt"];

        if (json_data.ContainKey("added_land_reclaim_cost"))
            added_land_reclaim_cost = (int)json_data["added_land_reclaim_cost"];

        if (json_data.ContainKey("max_land_reclaim_cost"))
            max_land_reclaim_cost = (int)json_data["max_land_reclaim_cost"];
    }

    public void Build(LitJson.JsonData json_data)
    {
        // The home land reward timer starts from the moment this JSON is parsed.
        start_home_land_reward_time = cTime.Now_Unix;
		if (json_data.ContainKey("level_up_point"))
            this.level_up_point = (int)json_data["level_up_point"];

		if (json_data.ContainKey("league_point"))
            this.league_point = (int)json_data["league_point"];

        if (json_data.ContainKey("home_land_reward_minutes"))
            this.home_land_reward_minutes = (int)json_data["home_land_reward_minutes"];        

        if (json_data.ContainKey("home_land_reward_past_minutes"))
            this.home_land_reward_past_minutes = (int)json_data["home_land_reward_past_minutes"];

        BuildReclaimInfo( json_data );
        

        m_baseInfo = new cHomeLandBaseInfo();
        m_baseInfo.Build( json_data );

        m_landInfo = new cNewLandInfo();
        m_landInfo.Build(json_data);

        m_landData = new tNewLandDataInfo();
        m_landData.Build( json_data );
    }

	/// <summary>
	/// Adds up the per-minute item amounts of owned lands whose mined item maps to this resource
	/// type. An empty land list gives 0.
	/// </summary>
	public int GetAllPerMinProduction( LandResourceType resourceType )
	{
        int amount = 0;
        for( int i = 0; i < m_landInfo.land_list.Count; ++i )
        {
            if (m_landInfo.land_list[i].GetLandType() == resourceType)
                amount += m_landInfo.land_list[i].mining_item_cnt_by_min;
        }

        return amount;
	}

    /// <summary>
    /// Total is the home land's clamped store for this type plus what each matching land has mined
    /// since its last reset, scaled by the mining multiplier. If the total exceeds the item cap,
    /// the cap is written into the home store and every matching land restarts mining from now. For
    /// example, stored 900, lands 150, cap 1000: returns 1000 and sets the store to 1000.
    /// </summary>
    public int GetAllStorageAmount( LandResourceType resourceType )
    {
        int amount = 0;
        switch (resourceType)
        {
            case LandResourceType.water: amount = m_baseInfo.waterStorage; break;
            case LandResourceType.fire: amount = m_baseInfo.fireStorage; break;
            case LandResourceType.wood: amount = m_baseInfo.woodStorage; break;
            case LandResourceType.none: amount = m_baseInfo.noneStorage; break;
            default: break;
        }

        for (int i = 0; i < m_landInfo.land_list.Count; ++i)
        {
            if (m_landInfo.land_list[i].GetLandType() == resourceType)
                amount += m_landInfo.land_list[i].GetLandStorageAmount( m_baseInfo.GetMiningRiseValue() );
        }

        // 수치확인.
        amount = Mathf.Max( 0, amount );

        int maxItemStorage = 0;
        maxItemStorage = m_baseInfo.GetMaxItemStorage();

        if (amount > maxItemStorage)
        {
            m_baseInfo.SetStorageAmount( maxItemStorage, resourceType );

            for( int i = 0; i < m_landInfo.land_list.Count; ++i )
            {
                if (m_landInfo.land_list[i].GetLandType() == resourceType)
                    ResetLandStorageAmount(m_landInfo.land_list[i]);
            }

            amount = maxItemStorage;
        }

        return amount;
    }

    /// <summary>
    /// Does the same as tNewLandInfo.ResetMiningMinutes.
    /// </summary>
    private void ResetLandStorageAmount( tNewLandInfo landInfo )
    {
        landInfo.mining_minutes = 0;
        landInfo.start_mining_minutes = cTime.Now_Unix;
    }

    // 거주민의 reward_time을 갱신했을때 count+1되는 시간
    public int plunder_Max_Wait_Minutes
    {
        get {
			int minutes = m_landData.land_plunder_cnt_add_minutes;
			return minutes;
		}
    }

    // 현재 도둑질 대기시간.
    int plunder_Current_Wait_Minutes
    {
        get { return plunder_Current_Sec / 60; }
    }

    /// <summary>
    /// Seconds since the plunder base time, never below 0.
    /// </summary>
    public int plunder_Current_Sec
    {
        get { return Mathf.Max(0, cTime.Now_Unix - m_landData.land_plunder_base_dt); }
    }

    // 갱신시 카운트 되는 행위(출격하면서 보상시간갱신) 임이로 로컬로직에서 시간계산해서 리턴.
    public int remain_plunder_cnt
    {
        // At the max it returns the max and changes nothing. Otherwise each full interval since
        // land_plunder_base_dt adds one count, capped at the max, and an interval of 0 adds none.
        // The base time moves forward by whole intervals only, so leftover minutes carry over. For
        // example, interval 30, 75 minutes waited, 1 of 3 left: roundCount is 2, the count becomes
        // 3, the base moves 3600 seconds, and 15 minutes carry over.
        get
        {
            if (m_landData.land_plunder_left_cnt == m_landData.land_plunder_max_cnt)
                return m_landData.land_plunder_max_cnt;

            if (plunder_Max_Wait_Minutes != 0 && plunder_Current_Wait_Minutes >= plunder_Max_Wait_Minutes)
            {
                int roundCount = plunder_Current_Wait_Minutes / plunder_Max_Wait_Minutes;
                m_landData.land_plunder_left_cnt += roundCount;

                if (m_landData.land_plunder_left_cnt > m_landData.land_plunder_max_cnt)
                    m_landData.land_plunder_left_cnt = m_landData.land_plunder_max_cnt;

                m_landData.land_plunder_base_dt += roundCount * plunder_Max_Wait_Minutes * 60;
            }

            return m_landData.land_plunder_left_cnt;
        }
    }
}
