/*
 * Represents another player, built as a cUserInfo with friend-specific fields. addFriend fills in
 * identity, lord, friend type and honor flag, and builds a leader hero from the given mercenary.
 * If no hero form is found, it builds a fallback leader hero instead. last_connect_seconds ages
 * the server's last-connect value using the local clock since addFriend ran. setTalent loads
 * talent counts from JSON. The hero-add overrides store heroes directly in mMercenaries, keyed by
 * hero number.
 */
using System;
using UnityEngine;
using LitJson;

public class cFriendInfo : cUserInfo
{
	public enum EFriendType
	{
		None		= 0,
		MyFriend	= 1,
		Recommend	= 2,
		Experience	= 3,
		FakeFriend	= 4,
		Tutorial	= 5,
	}

	public string	thumbnail; // 섬넬 이미지 파일명 (url)
	public string	guild_name;
	public int		last_connect;
	public int       remainUseDt;
	public int		use_friend_left_sec;
	public int       isSendHonor;

	/// <summary>
	/// Local Unix time recorded when addFriend ran; last_connect_seconds measures elapsed time from
	/// it.
	/// </summary>
	public int server_sync_unix_time;
    private void SetServerSyncUnixTime(int unix_time)
    {
        server_sync_unix_time = unix_time; 
    }

	/// <summary>
	/// For example, last_connect 300 synced at 1000 and read at 1060 gives 360.
	/// </summary>
	public int last_connect_seconds
	{
		get
		{
			return last_connect + cTime.Now_Unix - server_sync_unix_time;
		}
	}
	
	public EFriendType mFriendType;
	private cHeroInfo mLeaderHero;

	public bool isMyFriend
	{
		get
		{
			return mFriendType == EFriendType.MyFriend;
		}
	}
	
	public bool isExperienceFriend
	{
		get
		{
			return mFriendType == EFriendType.Experience;
		}
	}

	/// <summary>
	/// True only for MyFriend and Recommend; Experience, FakeFriend, Tutorial and None are false.
	/// </summary>
	public bool is_real
	{
		get
		{
			return mFriendType == EFriendType.MyFriend || mFriendType == EFriendType.Recommend;
		}
	}

	public cHeroInfo LeaderHero { get { return mLeaderHero; } set { mLeaderHero = value; } }

	/// <summary>
	/// lord_no and level go straight into a new cLordInfo, which turns a level of 0 or less into 1.
	/// </summary>
	public void addFriend(
        int user_no, string nick_name, string thumbnail, int lord_no, int hero_info_no, int level, int last_connect,
        int leader_mercenary_no, int leader_mercenary_info_no, int leader_mercenary_exp, EFriendType friend_type = EFriendType.None, 
        int send_honor = 0, int leader_costume_info_no = 0) 
	{
		_mUserNo = user_no;
		mNick = nick_name;
		this.thumbnail = thumbnail;
		this.last_connect = last_connect;
        SetServerSyncUnixTime(cTime.Now_Unix);
        mCurrentLordNo = lord_no;
		// 프로필 lord, lord_level
		LordInfo = new cLordInfo (mCurrentLordNo, level);
		mFriendType = friend_type;
		isSendHonor = send_honor;
		
		DataFormHero temp_mark_form = null;
		if (friend_type == EFriendType.FakeFriend) {
			// 섬넬에 이미지 정보 없으니 서버준 마크 정보로 박음.
			temp_mark_form = GameData.Instance.mHeros.GetHero (leader_mercenary_info_no);
		}
		// 마크없으면 이제 막 론칭된 친구라고 생각해서 기본 마크로 박음.
		if (leader_mercenary_info_no != 0) {
			temp_mark_form = GameData.Instance.mHeros.GetHero (leader_mercenary_info_no);				
		}
		
		// 친구가 마크가 없는건 이제 막 게임에 진입했을 의무리 클 듯 -_-
		// 마크가 없는 경우는 일부러 고블린 마크로 박고 레벨 올려서 그림 그리는데 안걸리도록.
		if (temp_mark_form == null) {
			// Random.Range(0,3) yields 0, 1 or 2. Case 0 picks 1004, case 1 picks 1015, and 2
			// keeps 1108. The fallback hero gets mercenary number -1 and exp 1000.
			leader_mercenary_info_no = 1108;
			int arr_monsters = UnityEngine.Random.Range(0,3);
			switch(arr_monsters) {
				case 0: leader_mercenary_info_no = 1004; break;
				case 1: leader_mercenary_info_no = 1015; break;
			}
			leader_mercenary_no = -1;
			leader_mercenary_exp = 1000;
			temp_mark_form = GameData.Instance.mHeros.GetHero(leader_mercenary_info_no);		
		}

		// 마크가 있는경우
		if (temp_mark_form != null) {
			// 친구 리더 마크 개인정보
			mLeaderHero = new cHeroInfo(leader_mercenary_no, temp_mark_form);				
			// If the lookup still found no form, this block is skipped and mLeaderHero keeps
			// whatever value it had before.
			mLeaderHero.HeroType = cHeroInfo.EHeroType.Friend;
			mLeaderHero.mNick = nick_name;
			mLeaderHero.mUserNo = user_no;	
			mLeaderHero.LevelInfo.Exp = leader_mercenary_exp;
            // A costume is applied only for a positive costume number.
            if (leader_costume_info_no > 0)
            {
                mLeaderHero.SetCostumeWithStatus(leader_costume_info_no, 0);
            }
		}		
	}

	public void SetGuildName(string g_name)
	{
		guild_name = g_name;
	}
	
	public override void setFriendUserNo (int user_no)
	{
		_mUserNo = user_no;
	}

		
	/// <summary>
	/// The talent list is reset and the points set to 999 before the input is checked. A null,
	/// non-array or empty list therefore leaves no talents but still 999 points.
	/// </summary>
	public void setTalent(JsonData list)
	{
		TalentSectionManager.CurrentTalentList.Init();
		TalentSectionManager.TotalPoint = 999; // 친구가 놀러와서 강제로 999 얻어오기.
		
		if( list == null || !list.IsArray || list.Count == 0 )
			return;
		
		for (int i = 0; i < list.Count; i++)
		{
			JsonData j_idx = list[i];
			int talent_info_no = (int)j_idx["talent_info_no"];
			int count = (int)j_idx["count"];
			TalentSectionManager.CurrentTalentList.AddTalent(talent_info_no, count);
		}
	}

	/// <summary>
	/// A friend's new and old heroes are stored the same way. A null hero returns null without
	/// touching mMercenaries.
	/// </summary>
	public override cHeroInfo AddNewHero(cHeroInfo hero)
	{
		if( hero == null )
			return null;
		
		return AddOldHero( hero );
	}
	
	public override cHeroInfo AddOldHero(cHeroInfo hero)
	{
		if( hero == null )
			return null;

		mMercenaries.Add(hero.hero_no, hero);
		return hero;
	}

	public bool IsSendHonorFriend()
	{
		return isSendHonor > 0;
	}
}
