using System;
using System.Collections.Generic;

using UnityEngine;
using LitJson;
/// <summary>
/// 새로운 무인영토 타겟 기본 정보.
/// </summary>
public class cNewLandTargetBaseInfo {	
	public string	target_user_nickname;
	public int		target_user_level;
	public int		target_guild_icon;
	public int		target_user_no;
	public string	target_guild_name;
	public int		last_connect;

	public cNewLandTargetBaseInfo() {}

	public void Build( JsonData json_data) {

		if( json_data.ContainKey( "target_user_nickname" )) {
			target_user_nickname = (string)json_data[ "target_user_nickname" ];
		}

		if( json_data.ContainKey( "target_user_no" )) {
			target_user_no = (int)json_data[ "target_user_no" ];
		}

		if( json_data.ContainKey( "target_user_level" )) {
			target_user_level = (int)json_data[ "target_user_level" ];
		}

		if( json_data.ContainKey( "target_guild_icon")) {
			target_guild_icon = (int)json_data[ "target_guild_icon" ];
		}

		if( json_data.ContainKey( "last_connect" ) ) {
			last_connect = (int)json_data["last_connect"];

		}

		// The guild name key is read only when the icon number is positive, so the server must
		// send "target_guild_name" whenever "target_guild_icon" is above 0. With no icon, the name
		// keeps whatever it held before.
		if( target_guild_icon > 0) {
			target_guild_name = (string)json_data[ "target_guild_name" ];
		}
	}
}
/// <summary>
/// 무인 영토 결과 정보.
/// </summary>
public class cNewLandResultInfo {
	
	public int result_type;
	public int plunder_gold_amount;
	public int plunder_water_item_amount;
	public int plunder_wood_item_amount;
	public int plunder_fire_item_amount;
	public int plunder_none_item_amount;

	public int ax_reward_cnt;
	public int level_up_point;
	public int home_land_level;

	public cNewLandResultInfo() {}

	public void Build(JsonData json_data) {

		// "result_type" is the only required key in a result. Every other field stays 0 when its
		// key is absent.
		result_type = (int)json_data[ "result_type" ];
		if( json_data.ContainKey( "plunder_gold_amount" ) ) {
			plunder_gold_amount = (int)json_data[ "plunder_gold_amount" ];
		}
		
		if( json_data.ContainKey( "plunder_water_item_amount" ) ) {
			plunder_water_item_amount = (int)json_data[ "plunder_water_item_amount" ];
		}

		if( json_data.ContainKey( "plunder_wood_item_amount" ) ) {
			plunder_wood_item_amount = (int)json_data[ "plunder_wood_item_amount" ];
		}

		if( json_data.ContainKey( "plunder_fire_item_amount" ) ) {
			plunder_fire_item_amount = (int)json_data[ "plunder_fire_item_amount" ];
		}

		if( json_data.ContainKey( "plunder_none_item_amount" ) ) {
			plunder_none_item_amount = (int)json_data[ "plunder_none_item_amount" ];
		}

		if( json_data.ContainKey( "ax_reward_cnt" ) ) {
			ax_reward_cnt = (int)json_data[ "ax_reward_cnt" ];
		}

		if( json_data.ContainKey( "level_up_point" ) ) {
			level_up_point = (int)json_data[ "level_up_point" ];
		}

		if( json_data.ContainKey( "home_land_level" ) ) {
			home_land_level = (int)json_data[ "home_land_level" ];
		}
		
		// 업데이트 이전에 미리 갱신.
		cNewLandManager.Instance.SetPrevResultLevelUpPoint( cNewLandManager.Instance.NewLandMyInfo.level_up_point );

		// This runs after the previous level up point has been handed to
		// SetPrevResultLevelUpPoint, so the manager keeps the value from before this result. The
		// stored point is only ever raised here, never lowered.
		if( level_up_point > cNewLandManager.Instance.NewLandMyInfo.level_up_point ) {
			cNewLandManager.Instance.NewLandMyInfo.level_up_point = level_up_point;
		}
		
		// 홈 랜드 레벨도 백데이터 업데이트.
		if( home_land_level > cNewLandManager.Instance.NewLandMyInfo.m_baseInfo.home_land_level ) {
			cNewLandManager.Instance.NewLandMyInfo.m_baseInfo.home_land_level = home_land_level;
		}


	}
}
/// <summary>
/// 무인영토 약탈 목록 새로운 버전.
/// </summary>
public class cNewLandPlunderInfo {

	public cNewLandTargetBaseInfo		m_targetInfo;
	public cHomeLandBaseInfo			m_homeLandInfo;
	public List<tNewLandInfo>			m_listLandInfo;
	public List<tNewLandPostingHeroInfo> m_listHeroInfo;
	public tNewLandHireSoldierInfo		m_soliderInfo;
	public JsonData json_talent_list;
	public JsonData BattleData;

	public cNewLandPlunderInfo() {}

	// 배틀 리스트.
	private List<tNewLandPostingHeroInfo> BuildPostingHeroList(JsonData json_list) {

		List<tNewLandPostingHeroInfo> listHero = new List<tNewLandPostingHeroInfo>();		
		
		for( int i = 0; i < json_list.Count; ++i ) {
			
			JsonData data = json_list[ i ];
			tNewLandPostingHeroInfo PostHeroInfo = new tNewLandPostingHeroInfo();
			PostHeroInfo.Build( data );
			listHero.Add( PostHeroInfo );
		}
		
		return listHero;
	}

	/// <summary>
	/// 무인영토 리스트.
	/// </summary>
	private List<tNewLandInfo> BuildLandList(JsonData json_list) {

		List<tNewLandInfo> PresentLandList = new List<tNewLandInfo>();

		for( int i = 0; i < json_list.Count; ++i ) {

			JsonData data = json_list[ i ];
			tNewLandInfo landInfo = BuildLandInfo( data );

			if( landInfo != null ) {
				PresentLandList.Add( landInfo );
			}
			
		}

		return PresentLandList;
	}

	private tNewLandInfo BuildLandInfo( JsonData json_data ) {
		tNewLandInfo landInfo = new tNewLandInfo();

		// The mining start is stamped with the client's clock when the data is parsed, not with a
		// server time. Later storage math counts from this moment.
		landInfo.start_mining_minutes	= cTime.Now_Unix;
		
		// "land_type", "land_name" and the mining keys are required. Only "land_icon" is optional.
		landInfo.land_type				= (int) json_data[ "land_type" ];	// 랜드 리소스형
		
		// 아이콘.
		if( json_data.ContainKey( "land_icon" ) ) {
			landInfo.land_icon			= (string) json_data[ "land_icon" ];
		}
		
		landInfo.land_name				= (string) json_data[ "land_name" ];
		landInfo.mining_minutes			= (int)json_data[ "past_mining_minutes" ];			// 과거 채취 시간.
		landInfo.mining_gold_cnt_by_min	= (int) json_data[ "mining_gold_cnt_by_min" ];		// 골드 채취량.
		landInfo.mining_item_info_no	= (int) json_data[ "mining_item_info_no" ];		// 아이템 인포 시퀀스 
		landInfo.mining_item_cnt_by_min = (int) json_data[ "mining_item_cnt_by_min" ];		//예를들어 50이면 시간당 50개씩 증가.
		
		return landInfo;
	}

	// * 이 클래스만 초기화 될 뿐, 멤버 클래스들은 다른 클래스로부터 받아오기 때문에 멤버 클래스의 값까지 초기화 되진 않는다.
	public void Build( JsonData json_data) {

		m_targetInfo = new cNewLandTargetBaseInfo();
		m_targetInfo.Build( json_data );

		if( json_data.ContainKey( "land_list" ) ) {
			m_listLandInfo = BuildLandList( json_data[ "land_list" ] );
		}
		
		if( json_data.ContainKey( "posting_mercenary_list" ) ) {
			m_listHeroInfo = BuildPostingHeroList( json_data[ "posting_mercenary_list" ]	);
		}

		m_soliderInfo = new tNewLandHireSoldierInfo();
		m_soliderInfo.Build( json_data );

		m_homeLandInfo = new cHomeLandBaseInfo();
		m_homeLandInfo.Build( json_data );

		if( json_data.ContainKey( "talent_list" ) ) {
			json_talent_list = json_data[ "talent_list" ];
		}
		else {
			json_talent_list = null;
		}

		// The whole response object is kept so that battle setup can read keys this class does not
		// parse.
		BattleData = json_data;			// 배틀에 사용되는 원본 데이터.
	}

	/// <summary>
	/// 스토리지는 랜드 수치가 합쳐져야만 한다.
	/// </summary>
	/// <returns>The all storage amount.</returns>
	public int GetAllStorageAmount( NewLandDefine.LandResourceType resourceType ) {
		
		// A resource type with no case below leaves the base at 0, so only the land amounts are
		// summed for it.
		int sum = 0;
		
		switch( resourceType ) {

		case NewLandDefine.LandResourceType.water:
			sum = m_homeLandInfo.waterStorage;
			break;
			
		case NewLandDefine.LandResourceType.fire:
			sum = m_homeLandInfo.fireStorage;
			break;
			
		case NewLandDefine.LandResourceType.wood:
			sum = m_homeLandInfo.woodStorage;
			break;
			
		case NewLandDefine.LandResourceType.none:
			sum = m_homeLandInfo.noneStorage;
			break;
			
		}

		
		for( int i = 0; i < m_listLandInfo.Count; ++i ) {
			
			if( m_listLandInfo[ i ].GetLandType() == resourceType) {
				// Each land's amount is computed with the home land's mining rise value passed in
				// as a multiplier.
				sum += m_listLandInfo[i].GetLandStorageAmount( m_homeLandInfo.GetMiningRiseValue() );	// 배율값 추가.
			}
		}

		// A negative total is clamped to 0 before it is compared with the cap.
		sum = Mathf.Max( 0, sum );

		int maxStorage = 0;
		maxStorage = m_homeLandInfo.GetMaxItemStorage();

		if( sum > maxStorage ) {
			m_homeLandInfo.SetStorageAmount( maxStorage, resourceType );		// 랜드가 넘치는 경우, 최대 스토리지로 셋팅.
			
			// 무인영토의 넘치는 부분의 채취도 맞춰줌.
			for( int i = 0; i < m_listLandInfo.Count; ++i ) {			
				if( m_listLandInfo[ i ].GetLandType() == resourceType) {
					// Zeroing the mined minutes keeps the overflow from being added again on top
					// of the capped storage the next time this is called.
					ResetLandStorageAmount( m_listLandInfo[ i ] );
				}
			}
			sum = maxStorage;
		}
		
		return sum;
	}
	
	/// <summary>
	/// 무인영토 해당 아이템의 남은 스토리지, 접었다 폈을때 100이 되는 버그를 잡기위해.
	/// </summary>
	private void ResetLandStorageAmount( tNewLandInfo landInfo ) {
		
		// The mined time goes back to 0 and the mining clock restarts from now, so the land's
		// amount builds up again from empty.
		landInfo.mining_minutes			= 0;	// 채취한 시간 : 0.
		landInfo.start_mining_minutes	= cTime.Now_Unix;	// 스타트 했을 때의 시간
	}

}
/// <summary>
/// 재탈환시 정보 갱신.
/// </summary>
public class tNewLandReClaimDetailInfo {

	public int attacker_level;
	public string attacker_info;
	public string attacker_user_nickname;
	public int attacker_guild_icon;
	public string attacker_guild_name;
	public List<tNewLandAttackerInfo> hero_list;

	// 배틀에 사용되는 원본 데이터.
	public JsonData BattleData;
	
	public tNewLandReClaimDetailInfo() { }

	public void Build( JsonData json_data ) {

		attacker_user_nickname = (string) json_data[ "attacker_user_nickname" ];
		attacker_level = (int)json_data[ "attacker_level" ];
		attacker_guild_icon = (int)json_data[ "attacker_guild_icon" ];
		// As with the target info, the guild name is required only when the guild icon is
		// positive.
		if( attacker_guild_icon > 0) {
			attacker_guild_name = (string)json_data[ "attacker_guild_name" ];
		}
		
		attacker_info	  = (string) json_data[ "attacker_info" ];
		
		// attacker_info arrives as a compressed string. It is decompressed and parsed, and the
		// result must contain "mercenary_list".
		string jsonData = LocalDefine.DeCompressString( attacker_info );
		BattleData = JsonMapper.ToObject( jsonData );

		hero_list = BuildAttackerHeroList( BattleData[ "mercenary_list" ] );
	}

	// 배틀 리스트.
	private List<tNewLandAttackerInfo> BuildAttackerHeroList(JsonData json_list) {
		
		List<tNewLandAttackerInfo> listHero = new List<tNewLandAttackerInfo>();		
		
		for( int i = 0; i < json_list.Count; ++i ) {
			
			JsonData data = json_list[ i ];
			tNewLandAttackerInfo PostHeroInfo = new tNewLandAttackerInfo();
			PostHeroInfo.Build( data );
			listHero.Add( PostHeroInfo );
		}
		
		return listHero;
	}

}
/// <summary>
/// 무인 채취 정보 변경됨.
/// </summary>
public class tNewLandMiningInfo {

	// 무인영토 서버 변경 데이터.
	public int past_mining_minutes;	//  : 과거 채취 시간.
	public int mining_gold_cnt_by_min;	// : 골드 채취량.
	public int mining_item_info_no;	// : 아이템 인포 시퀀스 	// 원소.
	public int mining_item_cnt_by_min;	//: 예를들어 50이면 시간당 50개씩 증가.
	public int mining_star_cnt_by_min;			// 별 채취량.
	
	public int plundered_gold;			// 약탈 있는 경우.
	public int plundered_item;			// 약탈 원소.
	public int plundered_star;			// 약탈 별.
	
	public int is_attackable;			//: 0- N 불능 / 1- Y 가능 / 11 - 보호막에 의한 공격 불가 / 12- 미확장 칸에 대한 공격 불가
	
	public enum EAtkStatus
	{
		Possible_Attack = 1,	// 1- Y 가능
		Shield = 11,	// 11 - 보호막에 의한 공격 불가 / 
		None_Land = 12,	//12- 미확장 칸에 대한 공격 불가
	}
	
	public tNewLandMiningInfo() { }
	
	public void Build( JsonData data ) {
		past_mining_minutes		= (int) data[ "past_mining_minutes" ];
		mining_gold_cnt_by_min	= (int) data[ "mining_gold_cnt_by_min" ];
		mining_item_info_no		= (int) data[ "mining_item_info_no" ];
		mining_item_cnt_by_min	= (int) data[ "mining_item_cnt_by_min" ];
		mining_star_cnt_by_min	= (int) data[ "mining_star_cnt_by_min" ];
		
		plundered_gold			= (int) data[ "plundered_gold" ];
		plundered_item			= (int) data[ "plundered_item" ];
		plundered_star			= (int) data[ "plundered_star" ];
		
		// All keys here are required. A value of 0 has no EAtkStatus member, so casting it yields
		// an unnamed enum value.
		is_attackable			= (int) data[ "is_attackable" ];	// 0- N 불능 / 1- Y 가능 / 11 - 보호막에 의한 공격 불가 / 12- 미확장 칸에 대한 공격 불가 
	}
}

/// <summary>
/// 약탈 상대.
/// </summary>
public class tNewLandPlunderEnemyInfo {

	public int attacker_level;
	public JsonData attacker_info;
	public string attacker_user_nickname;
	public int attacker_guild_icon;
	public string attacker_guild_name;

	public tNewLandPlunderEnemyInfo() { }
	
	public void Build( JsonData data) {

		attacker_level = (int) data[ "attacker_level" ];
		attacker_info = data[ "attacker_info" ];
		attacker_user_nickname = (string) data[ "attacker_user_nickname" ];
		attacker_guild_icon = (int)data[ "attacker_guild_icon" ];
		// Unlike the other attacker records, this one reads the guild name unconditionally, so the
		// key must always be present.
		attacker_guild_name = (string) data[ "attacker_guild_name" ];
	}
	
}

/// <summary>
/// 상점 정보.
/// </summary>
public class tNewLandShopInfo {

	public enum EType
	{
		None			= 0,
		AtkUp           = 1,	// 1 : 공격력 증가
		DefUp           = 2,	// 2 : 방어력 증가
		HpUp            = 3,	// 3 : HP 증가
	}

	/// <summary>
	/// 타입.
	/// </summary>
	EType mType;
	
	public tNewLandShopInfo() { }

	/// <summary>
	/// 아이템 타입.
	/// </summary>
	public EType Type {
		get { return mType; }
		set { mType = value; }
	}

	/// <summary>
	/// 필요한 돈 반환.
	/// </summary>
	public int NeedGold
	{
		get
		{
			if (Type == EType.AtkUp)
			{
                return cDataUtil.GetConstant("newland_buff_price_atk");
			}

			if (Type == EType.DefUp)
			{
                return cDataUtil.GetConstant("newland_buff_price_def");
            }

			if (Type == EType.HpUp)
			{
                return cDataUtil.GetConstant("newland_buff_price_hp");
			}

			// EType.None, and any other value without a price, costs 0 gold.
			return 0;
		}
	}

	/// <summary>
	/// 타입 정보 초기화.
	/// </summary>
	 public void Init() {
		Type = EType.None;
	}
	
	/// <summary>
	/// 서버에 보낼 아이템 번호 반환.
	/// </summary>
	public int GetServerItemIndex() {
		
		// The server uses the enum's numeric value as the buff id, so the numbers in EType must
		// not be renumbered.
		return (int) Type;	// 서버와 동일.
	}

}
/// <summary>
/// 무인영토 약탈 리스트에 하루 몇개만 보여준다.
/// </summary>
public class cNewLandHistoryInfo {
	
	/// <summary>
	/// 약탈 리스트 결과창 데이터.
	/// </summary>
	private List<cNewLandHistoryData>	m_listPlunderHistoryData;
	private cNewLandHistoryData			m_SelectHistoryData;

	private cNewLandHistoryData.HistoryType m_emSearchHistoryType = cNewLandHistoryData.HistoryType.PlunderDefenceSuccess;		// default 한 타입이 필요함.
	public cNewLandHistoryData.HistoryType emSearchHistoryType	// 현재 출력하려는 게, 약탈 기록인지, 점령 기록인지.
	{
		get{ return m_emSearchHistoryType; }
		set{ m_emSearchHistoryType = value; }
	}

	public bool				isSerachForDamageReport;			// 최초 검색시 일시적인 종류가 달라질수있기때문에 고려함.

	private int				m_recentDamageReportTime;			// 최근 데미지 받은 시간을 공무로 출력해주어야 할 경우.

	public int GetRecentDamageReportTime() {
		return m_recentDamageReportTime;
	}


	

	public cNewLandHistoryInfo() {}

	public List<cNewLandHistoryData> GetHistoryData() {

		return m_listPlunderHistoryData;
	}

	public List<cNewLandHistoryData> GetDamageHistoryData() {
		
		List<cNewLandHistoryData> list = new List<cNewLandHistoryData>();

		cNewLandHistoryData data;
		for( int i = 0; i < m_listPlunderHistoryData.Count; ++i ) {
			
			data = m_listPlunderHistoryData[ i ];

			if( data.GetHistoryType() == cNewLandHistoryData.HistoryType.OccupyDefenceFailed
			   || data.GetHistoryType() == cNewLandHistoryData.HistoryType.PlunderDefenceFailed
			   || data.GetHistoryType() == cNewLandHistoryData.HistoryType.ReclaimEncounter ) {
				
				list.Add( data );
				// The list is sorted newest first when it is built, so this returns at most the
				// five most recent damage records.
				if( list.Count >= 5 ) {
					break;
				}
			}
		}

		return list;
	}

	public List<cNewLandHistoryData> GetPlunderHistoryData() {
		
		List<cNewLandHistoryData> list = new List<cNewLandHistoryData>();
		
		cNewLandHistoryData data;
		for( int i = 0; i < m_listPlunderHistoryData.Count; ++i ) {
			
			data = m_listPlunderHistoryData[ i ];
			
			// 홈랜드 약탈만 필터링.
			if( data.GetHistoryType() == cNewLandHistoryData.HistoryType.PlunderDefenceFailed ) {
				list.Add( data );

				// This returns at most the five newest home land plunders that this user failed to
				// defend.
				if( list.Count >= 5 ) {
					break;
				}

			}
		}
		
		return list;
	}

	 public void Reset() {
		// Zeroing the time matters because it is only ever raised with Max while records are
		// built.
		m_recentDamageReportTime = 0;

		if( m_listPlunderHistoryData != null ) {
			m_listPlunderHistoryData.Clear();
		}
	}

	public void SelectHistoryData( cNewLandHistoryData data ) {
		m_SelectHistoryData = data;
	}
	
	public cNewLandHistoryData GetSelectHistoryData() {
		return m_SelectHistoryData;
	}
	
	public void Build( JsonData data ) {
		
		if( data.ContainKey( "land_plunder_history_list" )) {
			BuildNewLandHistoryList( data[ "land_plunder_history_list" ] );
		}

	}

	private int compare( cNewLandHistoryData x, cNewLandHistoryData y ) {
		return y.play_dt.CompareTo( x.play_dt );
	}

	/// <summary>
	/// 무인영토 리스트.
	/// 튜토리얼은 홈랜드 밖에 둔다.
	/// </summary>
	private void BuildNewLandHistoryList(JsonData json_list) {

		// During a damage report search, new records are appended to the existing list. Otherwise
		// the list is replaced with a new one.
		if( isSerachForDamageReport ) {
			if( m_listPlunderHistoryData == null ) {
			m_listPlunderHistoryData = new List<cNewLandHistoryData>();
			}
		}
		else {
			m_listPlunderHistoryData = new List<cNewLandHistoryData>();
		}

		int max_history_seq = 0;
		for( int i = 0; i < json_list.Count; ++i ) {
			
			JsonData data = json_list[ i ];
			
			cNewLandHistoryData historyData = new cNewLandHistoryData();
			historyData.Build( data );

			// The highest sequence is taken before the age filter, so records skipped below still
			// advance the saved sequence.
			max_history_seq = Mathf.Max( historyData.land_plunder_history_seq, max_history_seq );

			cTime.cInfo receivedDate = new cTime.cInfo( cTime.Now_Unix - historyData.play_dt );

			// The day count comes from now minus play_dt. Records whose count is above 5 are left
			// out of the list.
			if( receivedDate.day > 5) {	// 5일이 넘은 기록은 제외.
				continue;
			}

			historyData.GetHistoryType();
			if( historyData.GetHistoryType() == cNewLandHistoryData.HistoryType.OccupyDefenceFailed 
			   || historyData.GetHistoryType() == cNewLandHistoryData.HistoryType.PlunderDefenceFailed ) {

				// 자신이 데미지를 입은 약탈 리스트에서 최대 최근 날짜를 구해놓는다.
				m_recentDamageReportTime = Mathf.Max( m_recentDamageReportTime, historyData.play_dt );
			}

			m_listPlunderHistoryData.Add( historyData );
			
		}

		// The sort runs newest first by play_dt. The five item limits in the getters rely on this
		// order.
		m_listPlunderHistoryData.Sort( compare );		// 정렬.

		// The four occupy types write to the key that GetLastLandPlunderHistorySeq returns, and
		// every other type writes to the GetLastLandOccupyHistorySeq key. The stored sequence is
		// only ever raised.
		if( emSearchHistoryType == cNewLandHistoryData.HistoryType.OccupyAttackSuccess 
		   || emSearchHistoryType == cNewLandHistoryData.HistoryType.OccupyAttackFailed 
		   || emSearchHistoryType == cNewLandHistoryData.HistoryType.OccupyDefenceSuccess 
		   || emSearchHistoryType == cNewLandHistoryData.HistoryType.OccupyDefenceFailed	) {
			int landOccupySeq = cCustomPrefs.GetInt( PlayerPrefsString.GetLastLandPlunderHistorySeq(), 0 );
			if( landOccupySeq < max_history_seq ) {
				cCustomPrefs.SetInt( PlayerPrefsString.GetLastLandPlunderHistorySeq(), max_history_seq, true );
			}
		}
		else {
			int landPlunderSeq = cCustomPrefs.GetInt( PlayerPrefsString.GetLastLandOccupyHistorySeq(), 0 );
			if( landPlunderSeq < max_history_seq ) {
				cCustomPrefs.SetInt( PlayerPrefsString.GetLastLandOccupyHistorySeq(), max_history_seq, true );
			}
		}
	}
}

/// <summary>
/// 무인 영토 히스토리 데이터. 에러 없는걸 확인했음.
/// </summary>
public class cNewLandHistoryData {
	
	public int land_plunder_history_seq;	
	public int is_home_land; // : 1-Y 1일때 무조건 약탈			// 0- N 일땐 재탈환 표시.
	public string land_name;		
	public int land_type;			//NewLandDefine.LandResourceType
	
	public int land_position;		// 위치.
	
	// 공격자 정보.
	public int attacker_user_no;
	public int attacker_level;
	public string attacker_nickname;	//
	public string attacker_provocation_message;
	public string attacker_guild_name;
	public int attack_leader_mercenary_info_no; // : 약탈 후 공격자 용병정보.
	
	public int defender_user_no;
	public int defender_level;		// :  후 방어자 유저 레벨.
	public string defender_nickname;// : 약탈 후 방어자 닉네임.
	public string defender_provocation_message;
	public string defneder_guild_name;	// : 약탈 후 방어자 길드이름
	public int defense_leader_mercenary_info_no; // : 약탈 후 방어자 용병정보.
	
	
	public int result;	// : 1- Win / 0- Lose / -1- Win(점령) / -2- Lose(점령) / -3- Win(메달 환수) / -4- Lose(메달 환수)
	public int play_dt;	// 기록 날짜.
	
	public int reward_honor;
	public int reward_gold;
	public int status;
	
	public int plundered_gold_pieces;
	public int plundered_water_item_pieces;
	public int plundered_wood_item_pieces;
	public int plundered_fire_item_pieces;
	public int plundered_none_item_pieces;
	
	public cNewLandHistoryData() {}
	
	public void Build( JsonData data) {
		
		land_plunder_history_seq = (int) data[ "land_plunder_history_seq" ];
		is_home_land			 = (int) data[ "is_home_land" ];				// 1-Y 1일때 무조건 약탈			// 0- N 일땐 재탈환 표시.
		land_name				 = (string) data[ "land_name" ];					// 랜드 이름.
		land_type				 = (int) data[ "land_type" ];					// 랜드 색상.
		
		attacker_user_no		 = (int) data[ "attacker_user_no" ];
		attacker_level			 = (int) data[ "attacker_user_level" ];		//  : 약탈 후 공격자 유저 레벨.
		attacker_nickname		 = (string) data[ "attacker_nickname" ];		// : 약탈 후 공격자 닉네임.
		attack_leader_mercenary_info_no = (int) data[ "attacker_leader_mercenary_info_no" ]; // : 약탈 후 공격자 용병정보.
		
		defender_user_no		 = (int) data[ "defender_user_no" ];
		defender_level			 = (int) data[ "defender_user_level" ];		// :  후 방어자 유저 레벨.
		defender_nickname		 = (string) data[ "defender_nickname" ];		// : 약탈 후 방어자 닉네임.
		defense_leader_mercenary_info_no = (int) data[ "defender_leader_mercenary_info_no" ]; // : 약탈 후 방어자 용병정보.
		
		result					 = (int) data[ "result" ];	// : 1- Win / 0- Lose / -1- Win(점령) / -2- Lose(점령) / -3- Win(메달 환수) / -4- Lose(메달 환수)
		play_dt					 = (int) data[ "play_dt" ];		// 기록 날짜.
		
		reward_honor			 = (int) data[ "reward_honor" ];
		reward_gold				 = (int) data[ "reward_gold" ];
		status					 = (int) data[ "status" ];
		
		if( data.ContainKey( "land_position" ) ) {	// 확인할수 없는 것.
			land_position		 = (int) data[ "land_position" ];
		}

		plundered_gold_pieces	 = (int) data[ "plundered_gold_pieces" ];
		plundered_water_item_pieces = (int) data[ "plundered_water_item_pieces" ];
		plundered_wood_item_pieces	= (int) data[ "plundered_wood_item_pieces" ];
		plundered_fire_item_pieces  = (int) data[ "plundered_fire_item_pieces" ];
		plundered_none_item_pieces	= (int) data[ "plundered_none_item_pieces" ];
		
	}

	/// <summary>
    /// 성공한 액션과 실패한 액션에 대해서 판단한다.
	/// </summary>
	public bool IsSuccessType()
	{
		
		// Success is judged from the viewing user's side, so the same battle reads as success for
		// one player and failure for the other.
		switch(GetHistoryType())
		{
		case HistoryType.PlunderAttackSuccess:
			return true;
		case HistoryType.PlunderAttackFailed:
			return false;
		case HistoryType.PlunderDefenceSuccess:
			return true;
		case HistoryType.PlunderDefenceFailed:
			return false;
		case HistoryType.OccupyAttackSuccess:
			return true;
		case HistoryType.OccupyAttackFailed:
			return false;
		case HistoryType.OccupyDefenceSuccess:
			return true;
		case HistoryType.OccupyDefenceFailed:
			return false;
		case HistoryType.ReclaimSuccess:
			return true;
		case HistoryType.ReclaimFailed:
			return false;
		case HistoryType.ReclaimEncounter:	// 재탈환 당함.
			return false;
		case HistoryType.ReclaimEncounterDeffence:	// 재탈환 방어. 서버에서 방어자 기준으로 0/1을 보내므로 상대적으로 처리.
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// 역사 타입을 반환.
    /// 약탈하는 역사 타입에 대해서만 처리한다.
    /// 공격이라고 하면 공격자, 방어차 상대적으로 모든 경우를 고려해서 처리한다.
	/// </summary>
	public HistoryType GetHistoryType() {
		
		// Every type below is worked out from the viewer's side: the record counts as an attack
		// when its attacker number matches the logged in user.
		bool isMyAttack = (attacker_user_no == GlobalData.Instance.UserInfo.mUserNo);

		if( is_home_land == 1 ) {	// 홈랜드 공격.
			// For a home land record, result 0 is a loss and any other value is a win.
			if( result == 0 ) {	// 실패.
				if( isMyAttack ) {
					return HistoryType.PlunderAttackFailed;	// 약탈 리스트 : 실패 - 실패.
				} else {
					return HistoryType.PlunderDefenceSuccess;	// 약탈 리스트 : 성공 - 성공.
				}
			} else {	// 성공.
				if( isMyAttack ) {
					return HistoryType.PlunderAttackSuccess;	// 약탈 리스트 : 성공 - 실패.
				} else {
					return HistoryType.PlunderDefenceFailed;	// 약탈 리스트 : 실패 - 실패.
				}
			}
		}

		// Land records use negative codes: -1 and -2 for occupy, -3 and -4 for reclaim. Any other
		// code falls through to PlunderAttackSuccess.
		switch( result ) {	// 무인영토는 결과가 다르다. 
		case -1:	// : Win(점령)
			if( isMyAttack ) {
				return HistoryType.OccupyAttackSuccess;		// 점령 성공 - 성공
			} else {
				return HistoryType.OccupyDefenceFailed;		// 점령 실패 - 점령당하는  실패
			}
			
		case -2:	// : Lose(점령)
			if( isMyAttack ) {
				return HistoryType.OccupyAttackFailed;		// 점령 실패 - 실패
			} else {											//
				return HistoryType.OccupyDefenceSuccess;		// 점령 성공 - 막아낸 성공.
			}
			
		case -3:	// : Win(메달 환수) : 넘어옴
			if( isMyAttack ) {
				return HistoryType.ReclaimSuccess;		// 재탈환 성공 - 재탈환 공격 성공
			} else {
				return HistoryType.ReclaimEncounter;	// 재탈환 실패 - 재탈환 공격 받은 약탈.
			}
			
		case -4:	// : Lose(메달 환수)
		
			if( isMyAttack ) {
				return HistoryType.ReclaimFailed;		// 재탈환 실패 - 재탈환 공격 실패
			} else {	// 서버 실수임. result 값이 이런게 보내져 옴.
				return HistoryType.ReclaimEncounterDeffence;	// 재탈환 성공 - 재탈환 수비 성공
			}
		}

		return HistoryType.PlunderAttackSuccess;
	}

	
	/// <summary>
    /// 무인영토 약탈 결과 타입.
	/// </summary>
	public enum HistoryType
	{
		PlunderAttackSuccess,	// 약탈 공격 성공
		PlunderAttackFailed,	// 약탈 공격 실패

        PlunderDefenceSuccess,	// 약탈 수비 성공
        PlunderDefenceFailed,	// 약탈 수비 실패

        OccupyAttackSuccess,	// 점령 공격 성공
        OccupyAttackFailed,	// 점령 공격 실패

        OccupyDefenceSuccess,	// 점령 수비 성공
        OccupyDefenceFailed,	// 점령 수비 실패

        ReclaimSuccess,	// 재탈환 성공
        ReclaimFailed,	// 재탈환 실패

        ReclaimEncounter,	// 재탈환 당함 // 재탈환 수비 실패
        ReclaimEncounterDeffence,	// 자원소실 <- 재탈환 수비 성공
	}
}

/// <summary>
/// 도전자의 땅 리스트 정보.
/// </summary>
public class cHotLandListInfo {

	private List<cHotLandInfo> m_listTodayHotLand;

	private List<cHotLandInfo> m_listTomorrowHotLand;

	private List<int>		m_listRandmarkStartCost;	// 1~5 성.
	private List<int>		m_listRareStartCost;		// 1~3 금.
	
	// 기본 정보.
	public int start_time_for_hot_land;
	public int end_time_for_hot_land;

	public cHotLandListInfo() { }

	public bool IsTodayHotLand( int nLandSeq ) {

		if( m_listTodayHotLand == null ) {
			return false;
		}

		// A null list, meaning the key was never sent, reads as "not a hot land" rather than
		// throwing.
		return ( m_listTodayHotLand.Find( obj => obj.land_seq == nLandSeq) != null );
	}
	
	public bool IsTomorrowHotLand( int nLandSeq ) {
		
		if( m_listTomorrowHotLand == null ) {
			return false;
		}

		return ( m_listTomorrowHotLand.Find( obj => obj.land_seq == nLandSeq) != null );
	}

	/// <summary>
	///  1 ~ 5성.
	/// </summary>
	/// <param name="rank">Rank.</param>
	public int GetCost( int land_type, int rank ) {

		List<int> list;
		// land_type 3 reads the list filled from the "special" cost key, and every other type
		// reads the list filled from the "rare" key. rank is used directly as a zero based index,
		// and the list is null when its key was absent.
		if( land_type == 3 ) {
			list = m_listRareStartCost;
		}
		else {
			list = m_listRandmarkStartCost;
		}

		return list[ rank ];
	}

	public void Build( JsonData data) {
		
		start_time_for_hot_land		= (int) data[ "start_time_for_hot_land" ];
		end_time_for_hot_land	 = (int) data[ "end_time_for_hot_land" ];

		if( data.ContainKey("today_hot_land_list") ) {

			m_listTodayHotLand		= BuildHotLandInfo( data[ "today_hot_land_list" ] );
		}

		if( data.ContainKey("tomorrow_hot_land_list") ) {
			
			m_listTomorrowHotLand	= BuildHotLandInfo( data[ "tomorrow_hot_land_list" ] );
		}

		if( data.ContainKey( "hot_land_occupy_for_rare_cost_by_star_array" ) ) {
			m_listRandmarkStartCost = new List<int>();

			JsonData json_data = data[ "hot_land_occupy_for_rare_cost_by_star_array" ];
			for( int i = 0; i < json_data.Count; ++i ) {
				m_listRandmarkStartCost.Add( (int) json_data[ i ]  );
			}
		}

		if( data.ContainKey( "hot_land_occupy_for_special_cost_by_star_array" ) ) {
			m_listRareStartCost		= new List<int>();

			JsonData json_data = data[ "hot_land_occupy_for_special_cost_by_star_array" ];
			for( int i = 0; i < json_data.Count; ++i ) {
				m_listRareStartCost.Add( (int) json_data[ i ]  );
			}
		}

	}

	/// <summary>
	/// 성급 반환.
	/// </summary>
	public List<cHotLandInfo> GetLandMarkHotLand() {

		List<cHotLandInfo> list = new List<cHotLandInfo>();
		if( m_listTodayHotLand == null ) {
			return list;
		}
		
		for( int i = 0; i < m_listTodayHotLand.Count; ++i ) {

			// Only today's lands are filtered. Tomorrow's list is used only for the membership
			// check.
			if( NewLandDefine.GetLandGrade( m_listTodayHotLand[ i ].land_type ) == NewLandDefine.LandGrade.LANDMARK ) {
				list.Add( m_listTodayHotLand[ i ] );
			}
		}
		
		return list;
	}

	/// <summary>
	/// 희귀 반환.
	/// </summary>
	public List<cHotLandInfo> GetRareHotLand() {

		List<cHotLandInfo> list = new List<cHotLandInfo>();
		if( m_listTodayHotLand == null ) {
			return list;
		}

		for( int i = 0; i < m_listTodayHotLand.Count; ++i ) {

			if( NewLandDefine.GetLandGrade( m_listTodayHotLand[ i ].land_type ) == NewLandDefine.LandGrade.RARE ) {
				list.Add( m_listTodayHotLand[ i ] );
			}
		}

		return list;
	}
	
    /// <summary>
    /// 특정 HotLand 정보.
    /// </summary>
    /// <returns>The hotland info.</returns>
    /// <param name="landSeq">Land seq.</param>
    public cHotLandInfo GetHotLandInfo(  int landSeq ) {

		if( m_listTodayHotLand == null ) {
			// This returns null when today's list was never built or when no land has that
			// sequence.
			return null;
		}
		
		cHotLandInfo info = m_listTodayHotLand.Find( obj => {
			return obj.land_seq == landSeq;
		} );

		return info;
	}

	private List<cHotLandInfo> BuildHotLandInfo( JsonData json_list ) {
		
		List<cHotLandInfo> list = new List<cHotLandInfo>();			
		for( int i = 0; i < json_list.Count; ++i ) {
		
			JsonData json_data	 = json_list[ i ];
		
			cHotLandInfo land	= new cHotLandInfo();
			land.Build( json_data );

			list.Add( land );
		}
		
		return list;
	}
}
/// <summary>
/// 무인영토 도전의 땅. 종료시간, 랜드항목들, 별 소멸 시간, 공격,방어력 증가 시간, 체력 증가 시간.
/// </summary>
public class cHotLandInfo {

	public int land_hot_stage_seq;		// 시퀀스 번호 url.
	public int land_seq;			// 랜드 시퀀스 번호.
	public int land_type;			// 랜드 색상. 랜드 종류.
	public string  land_icon;		// 
	public int rank;				// 성 단위 1 ~ 5. seq가 다르므로 여러개므로 성단위만 중요.
	public int accum_star_cnt;		// 별 소멸량. 소멸되면 성도 줄어듬. (0개가 된다고 성이 0개가 되는 건 아니다.)

	public string land_name;
	
	// 도전의 땅 스킬 강화 정보.
	public int hp_plus_level;					//: 획득한 HP 강화 레벨.
	public int hp_plus_left_sec;				// : HP 강화의 남은 시간(초)
	public int attack_plus_level;				// : 획득한 공격력 강화 레벨.
	public int attack_plus_left_sec;			// : 공격력 강화의 남은 시간(초)
	public int defense_plus_level;				// : 획득한 방어력 강화 레벨.
	public int defense_plus_left_sec;			// : 방어력 강화의 남은 시간(초)
	
	public int mining_gold_cnt_by_min;			// : 채굴 가능한 별의 수 
	public int mining_item_info_no;				// : 채굴 가능한 아이템 정보.
	public int mining_item_cnt_by_min;			// : 채굴 가능한 아이템 수량.
	
	public int buff_attack_finish_time;		// 버프 종료시간.
	public int buff_defense_finish_time;	// 버프 종료시간.
	public int buff_hp_finish_time;			// 버프 종료시간.

    public int buff_attack_level {
		get {
            
            // The check is strict, so the buff still counts at exactly the finish second. For
            // example, with 600 seconds left at time 1000, the finish is 1600 and the level turns
            // 0 from 1601.
            if (cTime.Now_Unix > buff_attack_finish_time) {	// 시간이 다 끝났다면 0
				return 0;
			}

			return attack_plus_level;	// 남아있다면 등급 유지.
		}
	}

    public int buff_defense_level {
		get {

            if (cTime.Now_Unix > buff_defense_finish_time) {	// 시간이 다 끝났다면 0
				return 0;
			}
			
			return defense_plus_level;	// 남아있다면 등급 유지.
		}
	}

    public int buff_hp_level {
		get {
            if (cTime.Now_Unix > buff_hp_finish_time) {	// 시간이 다 끝났다면 0
				return 0;
			}
			
			return hp_plus_level;	// 남아있다면 등급 유지.
		}
	}
	
	public cHotLandInfo() { }

	public cUILandResource.tResourceData GetResourceData() {
		
		// Only the item number and the per minute item amount are filled in. The other three
		// values are fixed at 0.
		cUILandResource.tResourceData data = new cUILandResource.tResourceData(	mining_item_info_no, mining_item_cnt_by_min, 0, 0, 0 );

		return data;
	}

	public void Build( JsonData data ) {
		
		land_hot_stage_seq		 = (int)data[ "land_hot_stage_seq" ];	// 시퀀스 번호 url.
		land_seq	 = (int) data[ "land_seq" ];	//			: 랜드 시퀀스 번호.
		land_type	 = (int) data[ "land_type" ]; //			: 랜드 색상. 랜드 종류.
		
		if( data.ContainKey( "land_icon" ) ) {
			land_icon	= (string) data[ "land_icon" ];
		}
		
		rank = (int) data[ "rank" ]; 				//			: 성 단위 1 ~ 5.
		accum_star_cnt	 = (int) data[ "accum_star_cnt" ];	//			: 별 소멸량. 소멸되면 성도 줄어듬. (0개가 된다고 성이 0개가 되는 건 아니다.)
		
		land_name		 = (string) data[ "land_name" ];			// 랜드 이름
		
		hp_plus_level	 = (int) data[ "hp_plus_level" ];	//			: 획득한 HP 강화 레벨.
		hp_plus_left_sec = (int) data[ "hp_plus_left_sec" ];	//			: HP 강화의 남은 시간(초)
		
		attack_plus_level	 = (int) data[ "attack_plus_level" ];	//			: 획득한 공격력 강화 레벨.
		attack_plus_left_sec = (int) data[ "attack_plus_left_sec" ];	//			: 공격력 강화의 남은 시간(초)
		
		defense_plus_level	 = (int) data[ "defense_plus_level" ];	// 		: 획득한 방어력 강화 레벨.
		defense_plus_left_sec= (int) data[ "defense_plus_left_sec" ];	//			: 방어력 강화의 남은 시간(초)
		
		mining_gold_cnt_by_min = (int) data[ "mining_gold_cnt_by_min" ]; // 채굴 가능한 별의 수
		mining_item_info_no		 = (int) data[ "mining_item_info_no" ];		//: 채굴 가능한 아이템 정보.
		mining_item_cnt_by_min	 = (int) data[ "mining_item_cnt_by_min" ];	//		: 채굴 가능한 아이템 수량.
		
		//마지막에 작성되어야 한다.
		buff_attack_finish_time	= cTime.Now_Unix + attack_plus_left_sec;
		buff_defense_finish_time = cTime.Now_Unix + defense_plus_left_sec;
		buff_hp_finish_time		 = cTime.Now_Unix + hp_plus_left_sec;
		
	}
}

/// <summary>
/// 이벤트 랜드. 아군, 적, 점령의 상황에 따라 필요 명성치가 달라질 수 있음.
/// </summary>
public class cEventLandInfo {

	public int		event_home_land_info_no;		// 이벤트 랜드 시퀀스.
	public int		event_type;		// 1 : 약탈, 2 : 점령.
	public int		land_type;		// 1 : 아쿠아, 2 : 플레임, 3 : 우디, 4 : 다크.
	
	// 채광정보.
	public int		mat_water_value;		//
	public int		mat_fire_value;		//
	public int		mat_wood_value;		//
	public int		mat_dark_value;		//
	
	public JsonData EnemyData;
	public List<tNewLandPostingHeroInfo> listEnemy;

	public cEventLandInfo() { }
	
	private List<tNewLandPostingHeroInfo> BuildPostingEnemyList(JsonData json_list) {
		
		List<tNewLandPostingHeroInfo> listHero = new List<tNewLandPostingHeroInfo>();		
		
		for( int i = 0; i < json_list.Count; ++i ) {
			
			JsonData data = json_list[ i ];
			tNewLandPostingHeroInfo PostHeroInfo = new tNewLandPostingHeroInfo();
			PostHeroInfo.Build( data );
			listHero.Add( PostHeroInfo );
		}
		
		return listHero;
	}
	
	public void Build( JsonData data) {
		
		// The whole object is kept as is. Fields whose keys are missing keep their previous
		// values, and listEnemy stays null when there is no "enemy" key.
		EnemyData = data;
		
		if (data.ContainKey("event_home_land_info_no"))
		{
			event_home_land_info_no	= (int)data[ "event_home_land_info_no" ];
		}

		if (data.ContainKey("event_type"))
		{
			event_type					= (int) data[ "event_type" ];
		}

		if (data.ContainKey("land_type"))
		{
			land_type					= (int) data[ "land_type" ];
		}

		if (data.ContainKey("mat_water_value"))
		{
			mat_water_value				= (int) data[ "mat_water_value" ];
		}

		if (data.ContainKey("mat_fire_value"))
		{
			mat_fire_value				= (int)data[ "mat_fire_value" ];
		}

		if (data.ContainKey("mat_wood_value"))
		{
			mat_wood_value				= (int)data[ "mat_wood_value" ];
		}

		if (data.ContainKey("mat_dark_value"))
		{
			mat_dark_value				= (int)data[ "mat_dark_value" ];
		}

		if (data.ContainKey("enemy"))
		{
			listEnemy					= BuildPostingEnemyList( data["enemy"] );
		}

	}
}
