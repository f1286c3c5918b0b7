/*
 * Fills one guild member row in a scroll list and sends a visit request for that member. SetData
 * stores the member and runs BuildUI, which sets the face icon, level, time since last access,
 * self-or-other UI, grade badge and up to two occupied spaces from cGuildStruggleManager. OnVisit
 * locks the screen, installs a finish callback and sends the visit. ResultVisitFriend parses the
 * reply into a cFriendInfo held in cLobbyVisitFriend.mFriendInfo and reports 1 or 0 to the queue.
 */
using UnityEngine;
using System.Collections;

public class cUIGuildStruggleMemberListItem : cUIScrollListBase
{
	public UITexture Icon;
	public UILabel Level;
	public UILabel NickName;
	public UILabel LastConnect;

	public GameObject UserUI;
	public GameObject MyUI;

	public GameObject MasterShow;
	public GameObject ElderShow;

	public GameObject[] CityParent;
	public UILabel[] CityName;
	public UILabel[] CityOccupyTime;
	public GameObject NoneCity;

	private tGuildStruggleInfo.tGuildMemberData mMemberData;

	public void SetData(tGuildStruggleInfo.tGuildMemberData member_data)
	{
		mMemberData = member_data;
		
		BuildUI();
	}

	private void BuildUI()
	{
		var hero_form = cDataUtil.GetDataFormHero(mMemberData.leader_mercenary_info_no);
		Icon.mainTexture = Util.getFaceTex(hero_form, mMemberData.leader_costume_info_no);
		Level.text = "Lv" + mMemberData.level;
		NickName.text = mMemberData.nick_name;
		// Elapsed time is the Unix now minus last_access_dt, formatted by Util.GetRemainTime.
		LastConnect.text = Util.GetRemainTime(cTime.Now_Unix - mMemberData.last_access_dt);

		// Exactly one of UserUI and MyUI is active, chosen by comparing the member with the
		// logged-in user number.
		bool is_user = mMemberData.user_no == GlobalData.Instance.UserInfo.mUserNo;
		UserUI.SetActive(is_user == false);
		MyUI.SetActive(is_user == true);

		// M shows only MasterShow, E only ElderShow, and G neither; any other grade leaves both
		// badges as they were.
		switch(mMemberData.grade)
		{
		case "G":
			MasterShow.SetActive(false);
			ElderShow.SetActive(false);
			break;
		case "M":
			MasterShow.SetActive(true);
			ElderShow.SetActive(false);
			break;
		case "E":
			MasterShow.SetActive(false);
			ElderShow.SetActive(true);
			break;
		}

		// 점령 시설
		var occupy_list = cGuildStruggleManager.Instance.Info.GetOccupySpaceListByMember(mMemberData.user_no);
		// NoneCity is shown only when the member occupies no space.
		if (occupy_list.Count <= 0) {
			NoneCity.SetActive(true);
		}
		else {
			NoneCity.SetActive(false);
		}
		// At most two spaces are shown, so CityParent, CityName and CityOccupyTime need at least
		// two entries each. A space whose castle is not found keeps its slot's previous state.
		for (int i = 0; i < 2; ++i) {
			if (occupy_list.Count > i) {
				var castle_data = GameData.Instance.mGuildCastleInfo.Get(occupy_list[i].castle_info_no);
				if (castle_data == null) {
					continue;
				}
				CityParent[i].SetActive(true);
				CityName[i].text = castle_data.castle_name;
				// Max clamps an occupy_time ahead of now to 0. An elapsed value of 30 shows the
				// below-one-minute text, while 125 shows Util.GetRemainTimeByOne(125) followed by
				// the occupying label.
				int occupy_time = Mathf.Max(0, cTime.Now_Unix - occupy_list[i].occupy_time);
				if (occupy_time < 60) {
					CityOccupyTime[i].text = DataString.Get("UI_TEXT_BELOW_ONE_MINUTE_OCCUPY");
				} else {
					CityOccupyTime[i].text = LocalDefine.GetConcatString(Util.GetRemainTimeByOne(occupy_time), " ", DataString.Get("UI_LABEL_OCCUPYING"));
				}
			}
			else {
				CityParent[i].SetActive(false);
			}
		}
	}

	private void OnVisit()
	{
		ScreenLock.Instance.LockNetwork();
		{
			// OnFinish is set before the request is sent. It always unlocks the screen and opens
			// the visit view only when it receives true.
			Protocol.OnFinish = (b =>
				{
					ScreenLock.Instance.UnLock();
					if (b) {
						cLobbyVisitFriend.ShowVisitFriend(cLobbyVisitFriend.VisitType.NORMAL, null);
					}
				} );
			// The receiver routes the reply to ResultVisitFriend with the ForceRetry retry type.
			Protocol.VisitFriend(mMemberData.user_no, new tNetworkReceiver(this, ResultVisitFriend, cNetworkManager.ERetryType.ForceRetry));
		}
	}

	// 친구방문 결과 처리
	protected void ResultVisitFriend(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch(status)
		{
		case 200:
			LitJson.JsonData lds = res.ResultJson;
			if (lds == null) {
				// A success with no body ends the queue as a failure, so no visit opens.
				next_step_callback(0);
				return;
			}

			// These casts need each key to be present with a matching type; only guild_name is
			// optional.
			int user_no = (int)lds["user_no"];
			string nick_name = (string)lds["nick_name"];
			int hero_no = (int)lds["hero_no"];
			int level = (int)lds["level"];
			int leader_mercenary_no = (int)lds["leader_mercenary_no"];
			int leader_mercenary_info_no = (int)lds["leader_mercenary_info_no"];
			int leader_mercenary_exp = (int)lds["leader_mercenary_exp"];
			string guild_name = string.Empty;

			if(((System.Collections.IDictionary)lds).Contains("guild_name"))
				guild_name = (string)lds["guild_name"];

			cFriendInfo friendInfo = new cFriendInfo();
			friendInfo.addFriend(user_no, nick_name, string.Empty, hero_no, 0, level, 0, leader_mercenary_no, leader_mercenary_info_no, leader_mercenary_exp, cFriendInfo.EFriendType.None, 0, 0);
			friendInfo.SetGuildName(guild_name);
			LitJson.JsonData mercenaryList = LocalDefine.getSimpleHeroListWithJsonData(lds);
			// Null heroes are skipped, and LeaderHero is set only for the entry whose hero_no
			// equals leader_mercenary_no.
			for(int idx = 0, cnt = mercenaryList.Count; idx < cnt; idx++)
			{
				cHeroInfo tempHero = LocalDefine.AddDetailHero(mercenaryList[idx], true);
				if(tempHero == null)
					continue;

				friendInfo.AddOldHero(tempHero);
				if(tempHero.hero_no == leader_mercenary_no)
					friendInfo.LeaderHero = tempHero;
			}
			// The friend info is stored before next_step_callback(1) runs.
			cLobbyVisitFriend.mFriendInfo = friendInfo;
			next_step_callback(1);
			break;

		default:
			// Global errors report 0 straight away; any other failure shows a popup and reports 0
			// only when OK is pressed.
			if(res.is_global_error)
			{
				next_step_callback(0);
				break;
			}
			Popup p = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			p.clickOk = (() =>
				{
					next_step_callback(0);
				});
			break;
		}
	}
}
