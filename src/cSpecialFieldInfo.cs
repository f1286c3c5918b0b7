using System.Collections.Generic;
using LitJson;


/// <summary>
/// Play counts for daily, elite, gold and experience dungeons as sent by the server, with the buy
/// limits and costs derived from them.
/// </summary>
public class cSpecialFieldInfo
{
	/// <summary>
	/// This cap is checked per elite stage in is_possible_buy_play_cnt and against the sum over all
	/// elite stages in remain_total_vip_add_cnt and is_possible_field_buy_play_cnt.
	/// </summary>
	public const int MAX_LIMIT_BUY_COUNT = 5;	// 엘리트던젼은 5회 구매로 제한

    // 데일리 필드 최대 회차
    public int max_day_field_play_cnt;

    // 데일리 필드 사용 횟수
    public int use_day_field_play_cnt;

    // 데일리 필드 최대 구매 가능 횟수
    public int max_day_field_vip_play_cnt;

    // 데일리 필드 구매 횟수
    public int add_day_field_vip_play_cnt;

    // 엘리트 던젼
    public List<tEliteDungeonData> elite_dungeon = new List<tEliteDungeonData>();

    // 실버던젼 횟수 
    public int max_gold_dungeon_play_cnt;
    public int use_gold_dungeon_play_cnt;
    public int add_gold_dungeon_vip_play_cnt;

    // 경험치던젼 횟수 
    public int max_exp_dungeon_play_cnt;
    public int use_exp_dungeon_play_cnt;
    public int add_exp_dungeon_vip_play_cnt;



    // 출현 횟수 데이터
    public class tEliteDungeonData
    {
        public int stage_info_no;          // 스테이지 정보
        public int max_try_cnt;            // 최대 출현 가능 횟수
        public int try_cnt;                // 출현 횟수
        public int vip_add_cnt;            // 구매한 출현 횟수

        /// <summary>
        /// For example, max_try_cnt 3 with vip_add_cnt 2 allows 5 tries; after 4 tries remain_cnt
        /// is 1.
        /// </summary>
        public int possible_max_cnt
        {
            get
            {
                // 최대 출현 가능 횟수 + 구매 횟수
                return max_try_cnt + vip_add_cnt;
            }
        }

        public int remain_cnt
        {
            get
            {
                // 현재 출현 횟수
                return possible_max_cnt - try_cnt;
            }
        }

        /// <summary>
        /// Buying is offered only once no tries remain and fewer than MAX_LIMIT_BUY_COUNT purchases
        /// have been made on this stage.
        /// </summary>
        public bool is_possible_buy_play_cnt
        {
            get
            {
                // [도전하기] 버튼이 활성화 되면 회수를 충전 할 필요가 없음
                if (0 < this.remain_cnt)
                {
                    return false;
                }

                // 최대 구매 된 상태라면
                if (MAX_LIMIT_BUY_COUNT <= vip_add_cnt)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// The price rises with each purchase already made: 10, 30, 80, 150, then 300 for the
        /// fifth; from the fifth purchase on it reads 0.
        /// </summary>
        public int buy_play_cnt_cost
        {
            get
            {
				switch(this.vip_add_cnt)
				{
					case 0:  return 10;
					case 1:  return 30;
					case 2:  return 80;
					case 3:  return 150;
					case 4:  return 300;
					default: return 0;
				}
            }
        }

        public void Build(JsonData data)
        {
            // Each field is cast straight from the reply, so a missing key fails here rather than
            // leaving a default.
            stage_info_no = (int)data["stage_info_no"];
            max_try_cnt = (int)data["max_try_cnt"];
            try_cnt = (int)data["try_cnt"];
            vip_add_cnt = (int)data["vip_add_cnt"];
        }

        public void AddTryCount()
        {
            try_cnt++;
        }
    }

    /// <summary>
    /// The daily and elite keys must be present; gold and experience blocks are optional and keep
    /// their previous values when absent.
    /// </summary>
    public void Build(JsonData data)
    {
        // 데일리 필드
        max_day_field_play_cnt = (int)data["max_day_field_play_cnt"];
        use_day_field_play_cnt = (int)data["use_day_field_play_cnt"];
        max_day_field_vip_play_cnt = (int)data["max_day_field_vip_play_cnt"];
        add_day_field_vip_play_cnt = (int)data["add_day_field_vip_play_cnt"];

        // 엘리트 던젼
        JsonData eliteData = data["elite_dungeon"];
        // The elite list is rebuilt from scratch, so any tEliteDungeonData references held
        // elsewhere go stale after this call.
        this.elite_dungeon.Clear();

        for (int i = 0; i < eliteData.Count; ++i)
        {
            tEliteDungeonData tempData = new tEliteDungeonData();

            tempData.Build(eliteData[i]);

            this.elite_dungeon.Add(tempData);
        }

        if (data.ContainKey("gold_dungeon"))
        {
            JsonData goldData = data["gold_dungeon"];
            max_gold_dungeon_play_cnt = (int)goldData["max_try_cnt"];
            use_gold_dungeon_play_cnt = (int)goldData["try_cnt"];
            add_gold_dungeon_vip_play_cnt = (int)goldData["vip_add_cnt"];
        }

        if (data.ContainKey("exp_dungeon"))
        {
            JsonData expData = data["exp_dungeon"];
            max_exp_dungeon_play_cnt = (int)expData["max_try_cnt"];
            use_exp_dungeon_play_cnt = (int)expData["try_cnt"];
            add_exp_dungeon_vip_play_cnt = (int)expData["vip_add_cnt"];
        }
    }

    // 던젼 타입에 따른 횟수 구축
    public void BuildWithType(int type, JsonData data)
    {
        // Type 3 means the daily field; any other value is taken as an elite stage number, and an
        // unknown one is ignored.
        if (type == 3)
        {
            max_day_field_play_cnt = (int)data["max_play_cnt"];
            use_day_field_play_cnt = (int)data["use_play_cnt"];
            max_day_field_vip_play_cnt = (int)data["max_vip_play_cnt"];
            add_day_field_vip_play_cnt = (int)data["add_vip_play_cnt"];
        }
        else
        {
            tEliteDungeonData eliteDungeon = this.GetEliteDungeonData(type);
            if (eliteDungeon == null)
            {
                return;
            }

            eliteDungeon.max_try_cnt = (int)data["max_play_cnt"];
            eliteDungeon.try_cnt = (int)data["use_play_cnt"];
            eliteDungeon.vip_add_cnt = (int)data["add_vip_play_cnt"];
        }
    }

    /// <summary>
    /// 데일리 필드 던젼 출현 횟수 차감
    /// </summary>
    /// <param name="add_count"></param>
    public void AddUseDayFieldPlayCount(int add_count)
    {
        this.use_day_field_play_cnt += add_count;
    }

    /// <summary>
    /// 엘리트 던젼 출현 횟수 차감
    /// </summary>
    /// <param name="stage_info_no"></param>
    public void AddUseEliteFieldPlayCount(int stage_info_no)
    {
        tEliteDungeonData eliteDungeon = this.GetEliteDungeonData(stage_info_no);
        if (eliteDungeon == null)
        {
            return;
        }

        eliteDungeon.AddTryCount();
    }

    public tEliteDungeonData GetEliteDungeonData(int stage_info_no)
    {
        for (int i = 0; i < this.elite_dungeon.Count; ++i)
        {
            if (this.elite_dungeon[i].stage_info_no == stage_info_no)
            {
                return this.elite_dungeon[i];
            }
        }
        return null;
    }

    #region Properties

    // 구매한 출현 횟수
    public int add_day_field_vip_play_cnt_cost
    {
        get
        {
			// Looks up the shop price of the next daily purchase, so with 2 already bought it asks
			// for purchase 3; returns 0 when the shop has no such entry.
			MetaData.cNetShopItemInfo info = MetaData.GetNetShopInfo(118, this.add_day_field_vip_play_cnt + 1);
            return (info != null) ? info.sale_cost : 0;
        }
    }

    // 남은 총 구매 가능 횟수
    public int remain_total_vip_add_cnt
    {
		// Can go negative if purchases across stages exceed the cap.
		get { return MAX_LIMIT_BUY_COUNT - this.total_vip_add_cnt; }
    }

    // 총 구매 된 횟수
    public int total_vip_add_cnt
    {
        get 
        {
            int total_vip_add_cnt = 0;

            for (int i = 0; i < this.elite_dungeon.Count; ++i)
            {
                total_vip_add_cnt += this.elite_dungeon[i].vip_add_cnt;
            }
            return total_vip_add_cnt;
        }
    }

    // 구매 가능 횟수가 남아 있는지 여부
    public bool is_possible_field_buy_play_cnt
    {
		get{ if(MAX_LIMIT_BUY_COUNT <= this.total_vip_add_cnt){ return false; }return true; }
    }

    // 데일리 필드 구매 으로 충전 할 비용
    public int field_buy_play_cnt_cost
    {
        // A fixed value, not read from the shop data.
        get { return 300; }
    }

    // 데일리 필드 구매 횟수 차감 및 남은 구매 횟수 계산
    public int remain_day_field_play_cnt
    {
        get
        {
            return this.possible_day_field_max_play_cnt - this.use_day_field_play_cnt;
        }
    }

    // 데일리 던젼 최대 출현 가능 횟수
    public int possible_day_field_max_play_cnt
    {
        get
        {
            return this.max_day_field_play_cnt + this.add_day_field_vip_play_cnt;
        }
    }

    // 데일리 던젼 최대 구매 가능 횟수
    public int remain_day_field_vip_buy_cnt
    {
        get { return this.max_day_field_vip_play_cnt - this.add_day_field_vip_play_cnt; }
    }

    // 실버 던전 남은 횟수
    public int remain_gold_dungeon_play_cnt
    {
        get
        {
            return possible_gold_dungeon_field_max_play_cnt - use_gold_dungeon_play_cnt;
        }
    }

    // 실버 던전 최대 출현 가능 횟수
    public int possible_gold_dungeon_field_max_play_cnt
    {
        get
        {
            return max_gold_dungeon_play_cnt + add_gold_dungeon_vip_play_cnt;
        }
    }

    // 경험치 던전 남은 횟수
    public int remain_exp_dungeon_play_cnt
    {
        get
        {
            return possible_exp_dungeon_field_max_play_cnt - use_exp_dungeon_play_cnt;
        }
    }

    // 경험치 던전 최대 출현 가능 횟수
    public int possible_exp_dungeon_field_max_play_cnt
    {
        get
        {
            return max_exp_dungeon_play_cnt + add_exp_dungeon_vip_play_cnt;
        }
    }

    #endregion

    #region helpers

    /// <summary>
    /// 데일리 필드 던젼 무료 횟수를 모두 사용 했는지
    /// </summary>
    public bool IsUserUsedAllFreeDailyDungeon()
    {
        return (this.use_day_field_play_cnt >= this.max_day_field_play_cnt ) ? true : false;
    }

    /// <summary>
    /// 데일리 필드 던젼 횟수 구매 했는지
    /// </summary>
    public bool IsUserBoughtDailyDungeonCount()
    {
        return (0 < this.add_day_field_vip_play_cnt ) ? true : false ;
    }

    /// <summary>
    /// 데일리 필드 던젼 횟수가 남았는지
    /// </summary>
    public bool CanUserEnterDailyDungeon()
    {
        if (this.remain_day_field_play_cnt > 0)
        {
            return true;
        }

        if (this.CanUserBuyDailyDungeonCount())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 데일리 필드 던젼 횟수 구매 가능한지
    /// </summary>
    public bool CanUserBuyDailyDungeonCount()
    {
        return (this.add_day_field_vip_play_cnt < this.max_day_field_vip_play_cnt) ? true : false;
    }

    /// <summary>
    /// 데일리 필드 던젼 구입하고 사용안한 회차가 남았는지
    /// </summary>
    public bool IsUserHasUnClearedVIPDailyDungeon()
    {
        return (this.add_day_field_vip_play_cnt + this.max_day_field_play_cnt > this.use_day_field_play_cnt) ? true : false;
    }
    #endregion
}
