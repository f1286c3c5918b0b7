using UnityEngine;

/// <summary>
/// 친구관리 > 내 친구 업적 Class
/// </summary>
public class cUILobbyFriendsListItem1 : cUILobbyFriendsListItemBase {

	public UITexture mSprIcon;
	public UILabel mLblName;
	public UILabel mLblLastLoginTime;

	// 명예 보내기		mSendHonor
	public GameObject mSendHonor;
	
	// 명예 보낸 친구	WaitHonor
	public GameObject WaitHonor;
	
	public UIWidget[] mSendHonorWidgets;
	
	cUIFriends01 mMain;
	
	public void setData(cUIFriends01 main, cFriendInfo friend_info){
		mMain = main;
		mFriend = friend_info;

		// The button starts in "waiting" state for a friend who already received honor.
		if(mFriend.IsSendHonorFriend())
		{
			SetSendHornorButton(true);
		}
		else
		{
			SetSendHornorButton(false);
		}
		
		// 친구 리더 용병 Info
		cHeroInfo main_hero = mFriend.LeaderHero;
		
		if(main_hero != null){
			mSprIcon.mainTexture = Util.getFaceTex(main_hero.hero_data,main_hero.CostumeInfo.costume_info_no);
			mLblName.text = "Lv" + friend_info.LordInfo.Level.ToString() + " " + friend_info.mNick;
			
			//무조건 X일전을 표기
			mLblLastLoginTime.text = Util.GetRemainTime(friend_info.last_connect_seconds) + " " + DataString.Get("UI_TEXT_PRE_CONNECT");
		}
	}
	
	public void SetSendHornorButton(bool is_complete)
	{
		// Unity's overloaded equality makes this true after the object is destroyed, as can happen
		// when a visit callback arrives late.
		if(this == null)
		{
			return;
		}
		
		if(mSendHonor == null || WaitHonor == null)
		{
			return;
		}
		
		// 보낼것인지, 기다릴것인지 우선 결정해준다.
		mSendHonor.SetActive(!(is_complete));
		WaitHonor.SetActive(is_complete);
	}
	
	void doDelete(){
		Popup p = Popup.Show(DataString.Get("UI_TEXT_DELETE_FRIEND_ASK"), Popup.Type.YESNO);
		p.clickOk = () => {
			ScreenLock.Instance.LockNetwork();
			Protocol.OnFinish = (bool is_success) =>
			{
				ScreenLock.Instance.UnLock();
				if(is_success){
				}
			};
			Protocol.FriendDelete(mFriend.mUserNo, new tNetworkReceiver(this, ResultFriendDelete, cNetworkManager.ERetryType.ForceRetry));
			
		};
	}
	
	protected void ResultFriendDelete(tResult res, cNetworkManager.NextQueueDelegate next_step_callback){
		int Status = res.Status;
		
		// error
		if(Status != 200) {
			if(res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			
			// error
			Popup p = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			p.clickOk = () => {
				next_step_callback(0);
			};
			return;
		}
		
		// The local friends dictionary is keyed by the leader hero number, not by user number.
		GlobalData.Instance.UserInfo.RemoveFriend(mFriend.LeaderHero.hero_no);
		
		// 친구 강제 삭제 카운팅
		int deleteCount = cCustomPrefs.GetInt(PlayerPrefsString.GetFriendDeleteCnt(), 0);
		deleteCount += 1;
		// Date는 강제 카운팅시 날짜를 리셋해준다.
		// 매번 서버 부하를 피하기 위해 로컬 기준으로 데이터를 넘긴다.
		// 이것을 true로 해줌으로써 다른 PlayerPrefs 때문에 지연 저장되어 timezone이 안 맞는 일은 없도록 한다.
		cCustomPrefs.SetInt(PlayerPrefsString.GetFriendDeleteCnt(), deleteCount, true);
		// The date is stored as yyMMdd, e.g. 250314 for 14 March 2025, and is reset on every
		// delete.
		cCustomPrefs.SetInt(PlayerPrefsString.GetFriendDeleteDt(), int.Parse(string.Format("{0:yyMMdd}", System.DateTime.Now)), true);
		
		if(mMain != null){
			mMain.removeItem(mFriend);
		}
		
		next_step_callback(1);
	}
	
	//-- 명예 보내기
	protected override void doGift()
	{
		// 서버절약을 위해 tap 할때마다 선물 보내기를 해주지 않도록 한다.
		SetSendHornorButton(true);

		base.doGift();
	}

	protected override void doVisit()
	{
		// Static callback: the most recently visited row is the one marked as sent.
		cLobbyVisitFriend.DoGiftComplete = () =>
		{
			SetSendHornorButton(true);
		};
		
		base.doVisit();
	}
}
