/*
 * Turns LitJson server data into raid boss records and answers lookups over them. The guild,
 * other-zone and reserved boss classes share the cRaidBossListBase fields but each reads its own
 * set of keys in Build. The reserved kind also fills boss stats from game tables. cRaidInfo keeps
 * the lists, the current raid, the ranking and the shop choice. It filters and orders the friend
 * raid list by status and start time.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Base class for the boss list entries; the status constants here are the values that the status
/// field is compared against.
/// </summary>
public class cRaidBossListBase
{
	public int raid_boss_seq;		// 레이드 보스 시퀀스
	public int boss_info_no;		// 레이드 보스 number
	public int boss_level;			// 레이드 보스 레벨
	public long boss_max_hp;		// 이벤트 최대채력
	public long boss_current_hp;	// 레이드보스의 현재체력
	public int status;              // 레이드 보스 상태

	public int start_level;         // 2016.07.27(wed) 보스 입장 가능한 최소레벨
	public int end_level;           // 2016.07.27(wed) 보스 입장 가능한 최대레벨

	public int start_dt;			// 레이드 보스 시작 시간
	public int end_dt;              // 레이드 보스 종료 시간

	public const int BOSS_PREPARE = 0;
	public const int BOSS_PROGRESS = 1;
	public const int BOSS_SUPPRESS_SUCCESS_NOT_REWARD = 7;
    public const int BOSS_SUPPRESS_FAILED = 9;

    public const int BOSS_SUPRESS_SUCCESS_GET_REWARD = 17;

	/// <summary>
	/// Float division with no guard, so a max of 0 gives Infinity or NaN instead of throwing.
	/// </summary>
	public static float GetBossHpPer(float cur, float max)	
	{
        return (cur / max);
	}


}


public class cGuildRaidBossListAllInfo : cRaidBossListBase
{
	public int need_guild_level;    // 레이드를 생성하기 위해 필요한 길드 레벨
	public int need_guild_point;    // 길드 기여도
	public int left_callable_sec;   // 레이드 콜이 가능한 시간(초) 카운트다운을 출력하기 위해 남은 시간을 출력

	/// <summary>
	/// The seq, info, guild level, guild point, callable seconds, HP and status keys must be
	/// present. Level, level range and time keys are optional, and a missing key leaves that field
	/// at its earlier value.
	/// </summary>
	public void Build( JsonData data )
	{
		raid_boss_seq = Util.ParseInt( data[ "raid_boss_seq" ] );
		boss_info_no = Util.ParseInt( data[ "boss_info_no" ] );

		if( ( ( IDictionary )data ).Contains( "boss_level" ) )
		{
			boss_level = Util.ParseInt( data["boss_level"] );
		}

		need_guild_level = Util.ParseInt( data["need_guild_level"] );
		need_guild_point = Util.ParseInt( data["need_guild_point"] );

		left_callable_sec = Util.ParseInt( data["left_callable_sec"] );
		// A negative countdown is clamped, so -5 is stored as 0.
		if(left_callable_sec < 0)
		{
			left_callable_sec = 0;
		}

		// These are direct LitJson casts rather than Util.ParseInt, so the stored JSON type must
		// match the cast.
		boss_max_hp = ( long )data[ "boss_max_hp" ];
		boss_current_hp = ( long )data[ "boss_current_hp" ];

		status = ( int )data[ "status" ];

		// 2016.07.27(wed) 보스 입장 가능한 최소레벨
		if( data.ContainKey( "start_level" ) )
		{
			start_level = ( int )data[ "start_level" ];
		}

		if( data.ContainKey( "end_level" ) )
		{
			end_level = ( int )data[ "end_level" ];
		}

		if( data.ContainKey( "start_dt" ) )
		{
			start_dt = ( int )data[ "start_dt" ];
		}

		if( data.ContainKey( "end_dt" ) )
		{
			end_dt = ( int )data[ "end_dt" ];
		}
	}

}


public class cOtherRaidBossListAllInfo : cRaidBossListBase
{
	public int boss_appear_zone;

	/// <summary>
	/// Every key is optional. A fresh instance keeps 0 for any key the server leaves out.
	/// </summary>
	public void Build( JsonData data )
	{
		// 2016.08.18(thu) 서버에서 '이벤트 보스'는 박스 보스로 통하므로 레이드 보스 시퀀스 파라미터를 다르게 체크함.
        if( ( ( IDictionary )data ).Contains( "boss_battle_list_seq" ) )
		{
			// For this kind of boss the sequence arrives under a different key than raid_boss_seq.
			raid_boss_seq = Util.ParseInt( data["boss_battle_list_seq"] );
		}

        if( ( ( IDictionary )data ).Contains( "boss_info_no" ) )
        {
            boss_info_no = Util.ParseInt( data[ "boss_info_no" ] );
        }

        if( ( ( IDictionary )data ).Contains( "boss_level" ) )
        {
			boss_level = Util.ParseInt( data["boss_level"] );
		}

        if( ( ( IDictionary )data ).Contains( "boss_max_hp" ) )
		{
			boss_max_hp = ( long )data["boss_max_hp"];
		}

        if( ( ( IDictionary )data ).Contains( "boss_hp" ) )
		{
			// Current HP is read from "boss_hp", not "boss_current_hp" as in the guild list.
			boss_current_hp = ( long )data[ "boss_hp" ];
		}

		if( ( ( IDictionary )data ).Contains( "start_dt" ) )
		{
			start_dt = Util.ParseInt( data["start_dt"] );
		}

		if( ( ( IDictionary )data ).Contains( "end_dt" ) )
		{
			end_dt = Util.ParseInt( data["end_dt"] );
		}
        
        if( ( ( IDictionary )data ).Contains( "boss_appear_zone" ) )
		{
			boss_appear_zone = Util.ParseInt( data["boss_appear_zone"] );
		}

        if( ( ( IDictionary )data ).Contains( "status" ) )
        {
            status = Util.ParseInt( data[ "status" ] );
        }

		// 2016.07.27(wed) 보스 입장 가능한 최소레벨
		if( data.ContainKey( "start_level" ) )
		{
			start_level = Util.ParseInt( data["start_level"] );
		}

		if( data.ContainKey( "end_level" ) )
		{
			end_level = Util.ParseInt( data["end_level"] );
		}
	}
}

// 2016.08.18(thu) 보스 오픈 예약상태의 보스 데이터
public class cReservedOtherBossListAllInfo : cRaidBossListBase
{
	public int boss_battle_info_no;
    public int boss_appear_zone;

	public cReservedOtherBossListAllInfo()
	{
		
	}

	/// <summary>
	/// All five keys are required. boss_battle_info_no has to be set before BuildCustomData,
	/// because that call looks it up.
	/// </summary>
	public void Build( JsonData data )
	{
		boss_battle_info_no = ( int )data[ "boss_battle_info_no" ];
		start_dt = ( int )data[ "start_dt" ];
		end_dt = ( int )data[ "end_dt" ];
		start_level = ( int )data[ "start_level" ];
        end_level = ( int )data[ "end_level" ];

        BuildCustomData();
    }

    /// <summary>
    /// Fills the boss fields from local game tables, since the reserved data does not carry them.
    /// </summary>
    private void BuildCustomData()
    {
        boss_appear_zone = 0; // 2017.02.06 지역 보스 출현 구역은 현재 1개뿐이라 기본셋팅

        DataFormBossBattleInfo reserve_info = GameData.Instance.mBossBattleInfo.Get(boss_battle_info_no);
        // If either table lookup fails, only boss_appear_zone is set and the other boss fields
        // keep their earlier values.
        if (reserve_info == null)
            return;

        DataFormHero hero_data = GameData.Instance.mHugeBoss.GetHero(reserve_info.boss_info_no);
        if (hero_data == null)
            return;

        // A temporary hero at the boss level is built only to read its MAX_HP, so the reserved
        // boss starts at full health.
        cHeroInfo heroInfo = new cHeroInfo(-1, hero_data);
        heroInfo.LevelInfo.Level = reserve_info.boss_level;

        // -1 marks an entry with no server raid sequence, and status 0 equals BOSS_PREPARE.
        raid_boss_seq = -1;
        boss_info_no = reserve_info.boss_info_no;
        boss_level = reserve_info.boss_level;
        boss_current_hp = heroInfo.status.MAX_HP;
        boss_max_hp = heroInfo.status.MAX_HP;
        status = 0;
    }
}

public class cRaidInfo
{
	// '지옥의 문'에 추가될 보스는 900000+속성번호 입니다
	// Table_milp_boss_battle_info에서 보스그룹정보를 참조하여 보스 세팅번호를 얻어옵니다.
	public const int NETHER_BOSS = 900004;

	public cRaidBossInfo CurrentRaid;
	public List<cBattleRankInfo> PrevMyRankList	= new List<cBattleRankInfo>();
	public List<cBattleRankInfo> MyRankList	= new List<cBattleRankInfo>();
	public cBossRaidMyRankInfo MyBossRaidRank	= new cBossRaidMyRankInfo();

	public List<cRaidBossListInfo> RaidBossList	= new List<cRaidBossListInfo>();

	public tRaidShopInfo ShopInfo = new tRaidShopInfo();

	public cLastAttackRewardInfo LastAttackRewardInfo = new cLastAttackRewardInfo();

	public int IsFriendRaidFirstJoin = 0;

	// 2016.06.02(thur) 길드레이드
	public List<cGuildRaidBossListAllInfo> GuildRaidBossListAll = new List<cGuildRaidBossListAllInfo>();

	// 2016.06.02(thur) 길드와 개인레이드를 제외한 '지옥의 문', '그 외' 레이드
	public List<cOtherRaidBossListAllInfo> OtherRaidBossListAll = new List<cOtherRaidBossListAllInfo>();

	// 2016.08.18(thu) 예약중인 '지옥의 문', '그 외' 레이드
	public List<cReservedOtherBossListAllInfo> ReservedOtherRaidBossListAll = new List<cReservedOtherBossListAllInfo>();

    public List<cRaidBossListBase> AllRaidBossList = new List<cRaidBossListBase>();

	/// <summary>
	/// Linear search that returns the first entry with a matching sequence, or null.
	/// </summary>
	public cRaidBossListInfo GetRaidBossInfo(int _seq)
	{
		for(int i=0; i<RaidBossList.Count; ++i)
		{
			if(RaidBossList[i].raid_boss_seq == _seq)
			{
				return RaidBossList[i];
			}
		}

		return null;
	}

	/// <summary>
	/// LastAttackRewardInfo becomes null here, so it must be assigned again before any member of it
	/// is read.
	/// </summary>
	public void InitRaid()
	{
		CurrentRaid	= null;
		LastAttackRewardInfo = null;
	}

	/// <summary>
	/// Copies the list reference, not its items. In-place changes to MyRankList also show in
	/// PrevMyRankList until MyRankList is replaced by a new list.
	/// </summary>
	public void BackupCurrentRank()
	{
		PrevMyRankList = MyRankList;
	}

	public long GetMyScore()
	{
		return MyBossRaidRank.my_score;
	}

	/// <summary>
	/// Returns 0 when the current user is not in MyRankList.
	/// </summary>
	public int GetBattleCount()
	{
		for( int i=0; i<MyRankList.Count; ++i )
		{
			if( MyRankList[i].user_no == GlobalData.Instance.UserInfo.mUserNo )
			{
				// The matching entry must really be a cBattleRankInfoWithRaid, or the cast throws
				// InvalidCastException.
				return ( ( cBattleRankInfoWithRaid )MyRankList[i] ).battle_count;
			}
		}

		return 0;
	}

	// 친구 레이드 정보 부분에서 상태별로 레이드를 가져오는 함수
	public List<cRaidBossListInfo> GetFriendRaidBossList(BossStatusType status_type)
	{
		List<cRaidBossListInfo> current_list = new List<cRaidBossListInfo>();
		List<cRaidBossListInfo> finish_list = new List<cRaidBossListInfo>();

		// Reads the global RaidInfo instance's list, not this object's RaidBossList.
		for(int i = 0; i < GlobalData.Instance.RaidInfo.RaidBossList.Count; ++i)
		{
			// Only zone 1 entries are kept.
			if(GlobalData.Instance.RaidInfo.RaidBossList[i].boss_appear_zone != 1) continue;

			cRaidBossListInfo raid_data = GlobalData.Instance.RaidInfo.RaidBossList[i];

			// 7, 17 and 9 are the base class's reward-pending, rewarded and failed constants. Any
			// other status counts as still running.
			if(raid_data.status == 7 || raid_data.status == 17 || raid_data.status == 9)
			{ 
				finish_list.Add(raid_data);
			}
			else
			{
				current_list.Add(raid_data);
			}
		}

		// Newest start first. For example, status 1 at 100, status 9 at 300 and status 0 at 200
		// give current [200, 100], finish [300] and all [200, 100, 300].
		finish_list.Sort((x, y) => y.start_dt.CompareTo(x.start_dt));
		current_list.Sort((x, y) => y.start_dt.CompareTo(x.start_dt));

		List<cRaidBossListInfo> all_list = new List<cRaidBossListInfo>();

		all_list.AddRange(current_list);
		all_list.AddRange(finish_list);

		switch(status_type)
		{
			case BossStatusType.Alive:
				return current_list;

			case BossStatusType.Finish:
				return finish_list;

			case BossStatusType.All:
				return all_list;
		}

		// Reached only for a value outside the three enum members, which also gets the combined
		// list.
		return all_list;
	}

	public enum BossStatusType
	{
		Alive,
		Finish,
		All,
	}
}

public class cLastAttackRewardInfo
{
	public int mRewardType;
	public int mRewardInfoNo;
	public int mRewardCnt;

	/// <summary>
	/// Depends only on mRewardInfoNo, so a reward with a type and count but info number 0 reads as
	/// absent.
	/// </summary>
	public bool IsRewardExist
	{
		get { return ( mRewardInfoNo == 0 ) ? false : true; }
	}

	public void Init()
	{
		mRewardType = 0;
		mRewardInfoNo = 0;
		mRewardCnt = 0;
	}

	public void Build(JsonData json_data)
	{
		Init();

		// Init has already zeroed the fields, so data without "reward_type" leaves IsRewardExist
		// false.
		if( ( ( IDictionary )json_data ).Contains( "reward_type" ) == false )
		{
			return;
		}

		mRewardType = ( int )json_data["target_type"];
		mRewardInfoNo = ( int )json_data["target_info_no"];
		mRewardCnt = ( int )json_data["target_cnt"];
	}

}

public class tRaidShopInfo
{
    public enum EType
    {
		 Weak		= 1,
		 Normal	= 2,
		 Strong	= 4,		
    }

	EType mType;

    public tRaidShopInfo()
    {
       
    }

    public EType Type
    {
        set
        {
            mType = value;
        }  
        get
        {
            return mType;
        }
    }

    public void Init()
    {
		// A stored index defaults to 2 (Normal). The enum cast does not validate, so a saved value
		// outside 1, 2 and 4 is kept as it is.
		int index = cCustomPrefs.GetInt(PlayerPrefsString.GetRaidShopIndex(), 2);
		Type = (EType)index;	
    }


	/// <summary>
	/// Sends the enum's numeric value, so Strong is 4, not 3.
	/// </summary>
	public int GetServerItemIndex()
	{
		return (int)Type;
	}
}

// 2016.07.28(thur)
public class cBossRaidSimpleData
{
	public int guild_boss;
	public int event_boss;

	/// <summary>
	/// Any positive count means the boss exists, so 0 and negative values both read as false.
	/// </summary>
	public bool is_exist_guild_boss { get { return ( guild_boss > 0 ); } }
	public bool is_exist_event_boss { get { return ( event_boss > 0 ); } }

	public void Build(JsonData data)
	{
		guild_boss = ( int )data["guild_boss"];
		event_boss = ( int )data["event_boss"];
	}
}

// 2016.08.17(wed)
public class tHellGateOpen
{
	public int boss_open;
	public int dungeon_open;

	/// <summary>
	/// The flags need exactly 1, so a value of 2 is treated as closed.
	/// </summary>
	public bool is_boss_open { get { return boss_open == 1; } }
	public bool is_dungeon_open { get { return dungeon_open == 1; } }
	/// <summary>
	/// Nether content counts as open when either the boss or the dungeon flag is open.
	/// </summary>
	public bool is_nether_open { get { return is_boss_open || is_dungeon_open; } }

	public void Build(JsonData data)
	{
		boss_open = ( int )data["boss_open"];
		dungeon_open = ( int )data["dungeon_open"];
	}
}
