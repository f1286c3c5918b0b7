using LitJson;

public class cRaidBossInfo
{
	public int	raid_boss_seq;		// 레이드 보스 시퀀스
	public int	boss_info_no;		// 레이드 보스 number
	public int	owner_user_no;		
	public int  boss_appear_zone;   // 출현 지역
	public string map_name;			// 맵 이름( 출현 지역 )
	public int	boss_level;			// 레이드 보스 레벨
	public long boss_max_hp;		// 이벤트 최대채력
	public long	boss_hp;			// 레이드보스의 현재체력
	public int  need_point;			// 레이드 참여 비용
	public int  start_dt;			// 레이드 보스 시작 시간
	public int	end_dt;				// 레이드 보스 종료 시간
	public int  status;				// 레이드 보스 진행 상태

	// 2016.07.27(wed) 보스 입장 가능한 최소/최대레벨
	public int  start_level; 
	public int  end_level;	

	public cBattleRankInfo[]	rank;			// 레이드 랭킹

	public int is_final_attack;

	/// <summary>
	/// Every key except start_level and end_level is required. Casts from LitJson fail when a value
	/// has a different JSON type.
	/// </summary>
	public virtual void Build( JsonData data )
	{
		raid_boss_seq = ( int )data["raid_boss_seq"];
		boss_info_no = ( int )data["boss_info_no"];
		owner_user_no = ( int )data["owner_user_no"];
		boss_appear_zone = ( int )data["boss_appear_zone"];
		map_name = ( string )data["map_name"];
		boss_level = ( int )data["boss_level"];
		boss_max_hp = ( long )data["boss_max_hp"];
		boss_hp = ( long )data["boss_hp"];
		need_point = ( int )data["need_point"];
		start_dt = ( int )data["start_dt"];
		end_dt = ( int )data["end_dt"];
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

		// Entries are built as cBattleRankInfoWithRaid, which is the type that GetBattleCount's
		// cast relies on when these ranks fill MyRankList.
		JsonData rank_json = data[ "rank" ];
		rank = new cBattleRankInfo[rank_json.Count];

		for( int i=0; i!=rank_json.Count; ++i )
		{
			rank[i] = new cBattleRankInfoWithRaid();
			rank[i].Build( rank_json[i] );
		}
	}

}

public class cRaidBossListInfo
{
	public int raid_boss_seq;	// 레이드 보스 시퀀스
	public int boss_info_no;	// 레이드 보스 number
	public int boss_level;		// 레이드 보스 레벨
    /// <summary>
    /// HP here is int, unlike the long fields in cRaidBossInfo, so values are read with int casts.
    /// </summary>
    public int boss_max_hp;      // 이벤트 최대채력
	public int boss_hp;   // 레이드보스의 현재체력
	public string owner_nickname;	// 레이드 유저
	public int start_dt;		// 레이드 보스 시작 시간
	public int end_dt;     // 레이드 보스 종료 시간
	public int boss_appear_zone;  // 보스 출현지역 (1:친구보스, 2:경쟁보스)
	public int	status;			// 레이드 보스 진행 상태
	
	// 2016.07.27(wed) 보스 입장 가능한 최소/최대레벨
	public int  start_level; 
	public int  end_level;	

	/// <summary>
	/// Only start_level and end_level are optional. A missing one keeps its previous value.
	/// </summary>
	public virtual void Build( JsonData data )
	{
		raid_boss_seq = ( int )data["raid_boss_seq"];
		boss_info_no = ( int )data["boss_info_no"];
		boss_level = ( int )data["boss_level"];
		boss_max_hp = ( int )data["boss_max_hp"];
		boss_hp = ( int )data["boss_hp"];
		owner_nickname = ( string )data["owner_nickname"];
		start_dt = ( int )data["start_dt"];
		end_dt = ( int )data["end_dt"];
		boss_appear_zone = ( int )data["boss_appear_zone"];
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
	}
}
