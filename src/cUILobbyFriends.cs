/*
 * Hosts the friends popup with four tab panels; only the friends and find-friend tabs load data,
 * and the other two show a coming-soon popup. setData stores the shared main panel, builds the top
 * currency bar, refreshes the new-content icons and opens a default tab. Opening a tab activates
 * its panel and button, then requests the friend list or the invitation list and hands the result
 * to mFriends01 or mFriends02. Notice 22 is cleared when the friends tab opens; 21 is cleared by
 * mFriends02 once no invitations remain.
 */
using UnityEngine;

public class cUILobbyFriends : cPopupBaseListener
{
	/// <summary>
	/// Tab indices that index mUIs, mTabs and mNewIcon. setScrollList loops to _dMAX, so mTabs must
	/// hold at least four buttons.
	/// </summary>
	public const int _dFRIENDS				= 0;
	public const int _dFIND_FRIEND			= 1;
	public const int _dINVITE_SNS_FRIEND	= 2;	// 미구현
	public const int _dSNS_FRNEIDS			= 3;	// 미구현
	public const int _dMAX					= 4;
	
	// mUIs
	public cUIFriends01 mFriends01;
	public cUIFriends02 mFriends02;
	public cUIFriends03 mFriends03;
	public cUIFriends04 mFriends04;
	
	public GameObject[] mUIs = new GameObject[_dMAX];
	public cUIFriendTabButton[] mTabs;
	
	public GameObject[] mNewIcon = new GameObject[_dMAX];
	
	/// <summary>
	/// True while a friend or invitation list request is pending. setScrollList ignores tab changes
	/// until the result handler resets it.
	/// </summary>
	private bool mbNetTrans;
	private int mStep;
	
	/// <summary>
	/// Static, so the last panel passed to setData is shared by every instance.
	/// </summary>
	public static GameObject mMainPanel; // 메인 패널
	public GameObject mTopInfoObject;

	public void setData(GameObject mainPanel){
		mMainPanel = mainPanel;
		
		// top Info
		Util.makeTopAdd(mTopInfoObject, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
		
		UpdateNewIcon();
		SetDefaultTab();
	}
	
	private delegate void NotiDelegate();
	
	public override void Start()
	{
		base.Start();

		// The screen stays locked, without the lock image, until WaitFrameDrop's callback unlocks
		// it and then runs CreateFinished.
		ScreenLock.Instance.LockWithoutImg();
		LocalDefine.WaitFrameDrop(() =>
		{
			ScreenLock.Instance.UnLock();
			CreateFinished();
		});
	}

	/// new icon check - 친구 요청
	private void SetDefaultTab()
	{
		// The array index doubles as a tab index: new content 22 opens the friends tab and 21 the
		// find-friend tab. With neither new, the friends tab opens.
		int[] newContents = new int[]
		{
			22,
			21
		};
		
		cNavigationManager navi = cNavigationManager.Instance;
		
		bool bSetTab = false;
		
		for(int i = 0; i < newContents.Length; i++)
		{
			if (navi.IsNewContent(cNavNewContentManager.EContent.Friend, newContents[i]))
			{
				setTab(i);
				bSetTab = true;
				break;
			}
		}
		
		if (!bSetTab)
		{
			setTab(_dFRIENDS);
		}
	}
	
	private void getNetwork(int step){

		// Set before the request. ResultFriendList or ResultInviteList resets it, and the other
		// steps reset it at once.
		mbNetTrans = true;

		if(step == _dFRIENDS){ // 친구 리스트 요구
			// The friend count shows 0 until the list arrives.
			mFriends01.mFriendCur.text = "0";
			mFriends01.mFriendMax.text = GlobalData.Instance.UserInfo.mFriendMaxSlot.ToString();
			
			ScreenLock.Instance.LockNetwork();
			Protocol.OnFinish = (bool is_success) =>
			{
				ScreenLock.Instance.UnLock();
				if(is_success){
				}
			};
			Protocol.FriendList(new tNetworkReceiver(this, ResultFriendList, cNetworkManager.ERetryType.ForceRetry));
			
		} else if(step == _dFIND_FRIEND){ // 받은 친구 초대 리스트

			ScreenLock.Instance.LockNetwork();
			Protocol.OnFinish = (bool is_success) =>
			{
				ScreenLock.Instance.UnLock();
				
				if(is_success){
				}
			};
			Protocol.FriendInvitationList(1, new tNetworkReceiver(this, ResultInviteList, cNetworkManager.ERetryType.ForceRetry));

		} else if(step == _dINVITE_SNS_FRIEND){ // 일단 구현 안해놨음
			ScreenLock.Instance.UnLock();
			mbNetTrans = false;
		} else if(step == _dSNS_FRNEIDS){ // SNS 동작 친구 리스트 ? 일단 구현 안해놨음
			ScreenLock.Instance.UnLock();
			mbNetTrans = false;
		}

		else { // 나머지는 구현 안해놨음
			ScreenLock.Instance.UnLock();
			mbNetTrans = false;
		}
	}
	
	void ResultFriendList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback){
		// Cleared first, so even a failed request lets the user switch tabs again.
		mbNetTrans = false;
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

		// The global friend data is updated from the response before the panel is filled from its
		// friends array.
		GlobalData.Instance.UserInfo.readFriends(res);
		mFriends01.setData(res.ResultJson["friends"]);
		
		next_step_callback(1);
	}
	
	void ResultInviteList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback){
		mbNetTrans = false;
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
		
		mFriends02.setData(res.ResultJson["invitations"]);
		// Assigned on every successful load because mFriends02 clears it after one call. When the
		// invitation list empties, it refreshes only the find-friend tab's icon.
		mFriends02.ScrollCountZeroComplete = () => { 
			// Refresh New Icon
			UpdateNewIcon(_dFIND_FRIEND); 
		};

		next_step_callback(1);
	}

	void doTabClickFriends(){
		setTab(_dFRIENDS);
	}
	
	void doTabClickFindFriend(){
		setTab(_dFIND_FRIEND);
	}
	
	void doTabClickInviteFriend(){
		setTab(_dINVITE_SNS_FRIEND);
	}
	
	void doTabClickSNSFriends(){
		setTab(_dSNS_FRNEIDS);
	}
	
	public void setTab(int idx){
		
		// Only the friends tab clears a notice before loading; an index outside the four tabs does
		// nothing.
		switch(idx){
			case _dFRIENDS:
				setNoti(idx, () => {
					setScrollList(idx);
				});
				break;
			case _dFIND_FRIEND:
				setScrollList(idx);
				break;
			case _dINVITE_SNS_FRIEND:
				Popup.Show("SNS Invite Friend\nComing soon");
				break;
			case _dSNS_FRNEIDS:
				Popup.Show("SNS Friends\nComing soon");
				break;
		}
	}
	
	private void setScrollList(int idx){
		
		if(mbNetTrans){
			return;
		}
		
		// Exactly one panel and one tab button are active: those for idx.
		for(int i=0;i<_dMAX;i++){
			mUIs[i].SetActive(i==idx);
			mTabs[i].setButton(i==idx);
		}
		
		mStep = idx;
		getNetwork(idx);
	}
	
	private void setNoti(int idx, NotiDelegate callback)
	{
		int[] newContents = new int[]
		{
			22,
			21
		};
		
		// With no pending notice, the icon is refreshed and the tab loads at once. Otherwise the
		// tab loads in OnFinish after SetNotify, whatever its result.
		if (!GlobalData.Instance.mNotifyInfo.isNotify(newContents[idx]))
		{
			UpdateNewIcon(idx);
			callback();
			return;
		}
		
		int type = newContents[idx];
		
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = (bool is_success) =>
		{
			ScreenLock.Instance.UnLock();
			callback();
		};
		Protocol.SetNotify(type, new tNetworkReceiver(this, ResultSetNotify, cNetworkManager.ERetryType.ForceRetry));
		
	}
	
	/// <summary>
	/// The type comes from the request body and is cleared locally on 200. Only a global error
	/// passes 0 to the queue.
	/// </summary>
	void ResultSetNotify(tResult res, cNetworkManager.NextQueueDelegate next_step_callback){
		int Status = res.Status;
		
		if (Status == 200)
		{
			// 결과 노티 정리
			LitJson.JsonData Json = LitJson.JsonMapper.ToObject(res.Input);
			int type = (int)Json["noti_type"];
			GlobalData.Instance.mNotifyInfo.clearNotifyType(type);
			
			next_step_callback(1);
		}
		else if (res.is_global_error)
		{
			next_step_callback(0);
		}
		else
		{
			next_step_callback(1);
			return;
		}
	}
	
	void doClose(){
		ClosePopup();
	}
	
	public override void ClosePopup()
	{
		// 닫을때 저장
		cCustomPrefs.Save_UserData();
		
		// User data is saved before the base class closes the popup.
		base.ClosePopup();
	}

	public override void popupBaseClick(cUIScrollListBase item)
	{
		// 밑에 스크롤은 없다.
	}
	
	void UpdateNewIcon()
	{
		cNavigationManager navi = cNavigationManager.Instance;
		
		for(int i=0;i<_dMAX;i++)
		{
			UpdateNewIcon(i);
		}
	}
	
	void UpdateNewIcon(int idx)
	{
		int[] newContents = new int[]
		{
			22,
			21
		};
		
		// Tabs 2 and 3 have no notice number, so their icons are always hidden. For example,
		// UpdateNewIcon() hides icons 2 and 3 and sets 0 and 1 from notices 22 and 21.
		if (idx < 0 || idx >= newContents.Length)
		{
			mNewIcon[idx].SetActive(false);
			return;
		}
		
		cNavigationManager navi = cNavigationManager.Instance;
		mNewIcon[idx].SetActive(navi.IsNewContent(cNavNewContentManager.EContent.Friend, newContents[idx]));
	}
}
