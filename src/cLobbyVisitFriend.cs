/*
 * Shows another user's lobby as a popup: up to five of their heroes stand on slot anchors, and
 * buttons appear or hide depending on how the visit was opened (friend, plunder target or guild
 * member seen by a master or elder). ShowVisitFriend creates the popup and calls setData right
 * away, before Unity runs Start. Start then loads the floor, orders the heroes with the leader in
 * slot 2, and builds the actors. The static mFriendInfo must be assigned first, because setData,
 * initUser and every button handler read it. Each button handler sets Protocol.OnFinish and then
 * sends a request whose Result* method checks the status and reports 1 or 0 to the network queue.
 * ClosePopup unloads the actors and turns the lobby hero camera back on.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class cLobbyVisitFriend : PopupRootType 
{
	/// <summary>
	/// Picks the setData overload. NORMAL and the GUILD_* values go to setData(VisitType); the
	/// PLUNDER_* values need the overload that takes an item count. A plunder value passed to the
	/// one-argument overload matches no case, so only mType is recorded.
	/// </summary>
	public enum VisitType {
		NORMAL,
		PLUNDER_NORMAL,
		PLUNDER_REV,
		GUILD_NORMAL,
		GUILD_MASTER,
		GUILD_ELDER
	}
	/// <summary>
	/// OnRevengeRequestComplete runs at most once, after a revenge request and the list refresh
	/// both succeed, and is then cleared. The static DoGiftComplete runs once after a gift request
	/// finishes, whether it succeeded or not, and is then cleared.
	/// </summary>
	public delegate void DelegateComplete();
	public DelegateComplete OnRevengeRequestComplete;
	public static DelegateComplete DoGiftComplete;

	/// <summary>
	/// These three arrays are indexed by the compact slot number (0–4). mPositions holds the actors
	/// as parents, mFrontPositions is where a hero steps forward to, and mFrontLookAt is the point
	/// a hero faces.
	/// </summary>
	public GameObject[] mPositions = new GameObject[5];
	public GameObject[] mFrontPositions = new GameObject[5];
	public GameObject[] mFrontLookAt = new GameObject[5];
	public GameObject mHeroPos;

	/// <summary>
	/// Static, so it must be set before ShowVisitFriend and stays set after the popup closes.
	/// </summary>
	public static cFriendInfo	mFriendInfo;	// 로비 방문용 친구 인포

	private bool mIsMyFriend;

	protected cUserInfo mUserInfo;

	public GameObject mPositionMainStage;
	public Camera mHeroCamera;

	public GameObject mFriendHeroManage;
	public GameObject mFriendLobby;
	public cUIVisitFriendHeroManage mVisitFriendHeroManage;
	public GameObject mInviteObject;
	public GameObject mGiftObject;
	public GameObject mFriendlyMatchObject;
	public GameObject	mRevengeMatchObject;
	public GameObject	mRevengeRequestObject;
	public UIGrid mLeftGrid;
	public UIGrid mRightGrid;
	public GameObject mBanObject;
	public GameObject mElderAppointObject;
	public GameObject mElderDismissalObject;
	public GameObject SetGuildMasterButton;
	public GameObject mPlunderItem;
	public UILabel mPlunder_Item_Cnt;
	public cUIFriendUserInfo	mUIFriendUserInfo;

	private cStoneFloorManager	mStonFloorManager;

	protected List<myActorInfo>	mListActorInfo = new List<myActorInfo>();

	protected Vector3		mPrePosition;
	protected cActorManager	mActorManager;
	/// <summary>
	/// initUser sets this to 1, so the front position and look target come from each slot's own
	/// anchors; 0 would send every slot to mPositionMainStage.
	/// </summary>
	protected int			mPosType;		// 0 : pop, 1 : normal
	private int mRevengeSeq;

	private VisitType mType = VisitType.NORMAL;

	public UILabel TitleText;

	/// <summary>
	/// Cleared when a step tween finishes in moveComplete.
	/// </summary>
	protected bool	mbLockMove = false;
	protected int	mPosCur;

	public static JsonData VISIT_FRIEND_JSON_DATA = null;

	/// <summary>
	/// mbUseAlpha is set before base.Awake so the base class sees it during its own setup. The
	/// screen unlock and CreateFinished wait for the frame-drop helper.
	/// </summary>
	public override void Awake()
	{
		mbUseAlpha = false;

		base.Awake ();

		LocalDefine.WaitFrameDrop(()=>{
			ScreenLock.Instance.UnLock();
			CreateFinished();
		});
	}


    public void setData(VisitType type) {
		mType = type;
        switch (type) {
		case VisitType.NORMAL :
                SetUI_Normal();
                break;
		case VisitType.GUILD_NORMAL :
                SetUI_GuildNormal();
                break;
			case VisitType.GUILD_MASTER :
                SetUI_GuildMaster();
                break;
			case VisitType.GUILD_ELDER :
                SetUI_GuildElder();
                break;
        }
    }

    public void setData(VisitType type, int plunde_item_cnt) {
		mType = type;
		switch (type) {
		case VisitType.PLUNDER_NORMAL :
			SetUI_PlunderNormal(plunde_item_cnt);
			break;
		case VisitType.PLUNDER_REV :
			SetUI_PlunderRev(plunde_item_cnt);
			break;
		}
	}

	/// <summary>
	/// Shows or hides the ban, elder and master-transfer buttons, using the visited user's grade in
	/// CurrentGuildDetailInfo. A master sees nothing for the master, and sees ban, dismiss and
	/// transfer for an elder. For other members a master sees ban, appoint and transfer. An elder
	/// can only ban ordinary members. Non-guild types hide all four buttons. The right grid is laid
	/// out again afterwards so hidden buttons leave no gaps.
	/// </summary>
	void GuildButtonActive(VisitType _type)
	{
		int master_no = 0;
		bool bElder = false;

		// Read for every type, but only used in the two guild cases.
		GuildInfo guildinfo = GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo;

		switch(_type)
		{
			case VisitType.GUILD_MASTER:
				{
					master_no = guildinfo.master_user_no;
					bElder = guildinfo.MemberList.GetGrade (mFriendInfo.mUserNo) == EGuildGrade.Elder;

					if(master_no == mFriendInfo.mUserNo)
					{
						mBanObject.SetActive(false);
						mElderAppointObject.SetActive(false);
						mElderDismissalObject.SetActive(false);
						SetGuildMasterButton.SetActive(false);
					}
					else if(bElder)
					{
						mBanObject.SetActive(true);
						mElderAppointObject.SetActive(false);
						mElderDismissalObject.SetActive(true);
						SetGuildMasterButton.SetActive(true);
					}
					else
					{
						mBanObject.SetActive(true);
						mElderAppointObject.SetActive(true);
						mElderDismissalObject.SetActive(false);
						SetGuildMasterButton.SetActive(true);
					}
				}
				break;


			case VisitType.GUILD_ELDER:
				{
					master_no = guildinfo.master_user_no;
					bElder = guildinfo.MemberList.GetGrade (mFriendInfo.mUserNo) == EGuildGrade.Elder;

					if(master_no == mFriendInfo.mUserNo)
					{
						mBanObject.SetActive(false);
						mElderAppointObject.SetActive(false);
						mElderDismissalObject.SetActive(false);
						SetGuildMasterButton.SetActive(false);
					}
					else if(bElder)
					{
						mBanObject.SetActive(false);
						mElderAppointObject.SetActive(false);
						mElderDismissalObject.SetActive(false);
						SetGuildMasterButton.SetActive(false);
					}
					else
					{
						mBanObject.SetActive(true);
						mElderAppointObject.SetActive(false);
						mElderDismissalObject.SetActive(false);
						SetGuildMasterButton.SetActive(false);
					}
				}
				break;	

			default:
				{
					mBanObject.SetActive(false);
					mElderAppointObject.SetActive(false);
					mElderDismissalObject.SetActive(false);
					SetGuildMasterButton.SetActive(false);
				}
				break;
		}

		mRightGrid.Reposition ();
	}

    /// <summary>
    /// Every SetUI_* method follows the same steps: set the title, show the lobby panel rather than
    /// the hero panel, pick the match buttons, and offer either invite (not yet a friend) or gift
    /// (already a friend). The left grid is laid out only after these toggles, so it places only
    /// the active buttons.
    /// </summary>
    private void SetUI_Normal() {
			TitleText.text = DataString.Get("UI_LABEL_FRIEND_INFO");

			mFriendHeroManage.SetActive(false);
			mFriendLobby.SetActive(true);
			mFriendlyMatchObject.SetActive(true);
			mRevengeMatchObject.SetActive(false);
			mRevengeRequestObject.SetActive(false);

        mIsMyFriend = GlobalData.Instance.UserInfo.IsMyFriend(mFriendInfo.mUserNo);
		mInviteObject.SetActive(!mIsMyFriend);
		mGiftObject.SetActive(mIsMyFriend);

        if (mPlunderItem != null)
			mPlunderItem.SetActive(false);

		mLeftGrid.Reposition ();

		// NORMAL falls to the default case, which hides all guild buttons.
		GuildButtonActive (VisitType.NORMAL);
    }

	private void SetUI_GuildNormal() {
		TitleText.text = DataString.Get("UI_LABEL_GUILD_USER_INFO");

		mFriendHeroManage.SetActive(false);
		mFriendLobby.SetActive(true);
		mFriendlyMatchObject.SetActive(true);
		mRevengeMatchObject.SetActive(false);
		mRevengeRequestObject.SetActive(false);

		mIsMyFriend = GlobalData.Instance.UserInfo.IsMyFriend(mFriendInfo.mUserNo);
		mInviteObject.SetActive(!mIsMyFriend);
		mGiftObject.SetActive(mIsMyFriend);

		if (mPlunderItem != null)
			mPlunderItem.SetActive(false);

		mLeftGrid.Reposition ();

		// GUILD_NORMAL also hits the default case, so a plain member sees no guild management
		// buttons.
		GuildButtonActive (VisitType.GUILD_NORMAL);
	}

	private void SetUI_GuildMaster() {
		TitleText.text = DataString.Get("UI_LABEL_GUILD_USER_INFO");

		mFriendHeroManage.SetActive(false);
		mFriendLobby.SetActive(true);
		mFriendlyMatchObject.SetActive(true);
		mRevengeMatchObject.SetActive(false);
		mRevengeRequestObject.SetActive(false);

		mIsMyFriend = GlobalData.Instance.UserInfo.IsMyFriend(mFriendInfo.mUserNo);
		mInviteObject.SetActive(!mIsMyFriend);
		mGiftObject.SetActive(mIsMyFriend);

		if (mPlunderItem != null)
			mPlunderItem.SetActive(false);

		mLeftGrid.Reposition ();

		GuildButtonActive (VisitType.GUILD_MASTER);
	}

	private void SetUI_GuildElder() {
		TitleText.text = DataString.Get("UI_LABEL_GUILD_USER_INFO");

		mFriendHeroManage.SetActive(false);
		mFriendLobby.SetActive(true);
		mFriendlyMatchObject.SetActive(true);
		mRevengeMatchObject.SetActive(false);
		mRevengeRequestObject.SetActive(false);

		mIsMyFriend = GlobalData.Instance.UserInfo.IsMyFriend(mFriendInfo.mUserNo);
		mInviteObject.SetActive(!mIsMyFriend);
		mGiftObject.SetActive(mIsMyFriend);

		if (mPlunderItem != null)
			mPlunderItem.SetActive(false);

		mLeftGrid.Reposition ();

		GuildButtonActive (VisitType.GUILD_ELDER);
	}

	/// <summary>
	/// Same as the normal view, plus the plunder item row. The count is put into the UI_COUNT_TEXT
	/// string in place of &lt;&gt;COUNT&lt;&gt;.
	/// </summary>
	private void SetUI_PlunderNormal(int cnt) {
		TitleText.text = DataString.Get("UI_LABEL_USER_INFO");

		mFriendHeroManage.SetActive(false);
		mFriendLobby.SetActive(true);
		mFriendlyMatchObject.SetActive(true);
		mRevengeMatchObject.SetActive(false);
		mRevengeRequestObject.SetActive(false);

		mIsMyFriend = GlobalData.Instance.UserInfo.IsMyFriend(mFriendInfo.mUserNo);
		mInviteObject.SetActive(!mIsMyFriend);
		mGiftObject.SetActive(mIsMyFriend);

		if (mPlunderItem != null)
			mPlunderItem.SetActive(true);

		if(mPlunder_Item_Cnt != null){
			mPlunder_Item_Cnt.text = DataString.Get("UI_COUNT_TEXT", new object[]{"<>COUNT<>", cnt});
		}

		mLeftGrid.Reposition ();

		GuildButtonActive (VisitType.PLUNDER_NORMAL);
	}

	/// <summary>
	/// Revenge view: the friendly-match button is swapped for the revenge match and revenge request
	/// buttons, which doRevengeRequest swaps back on success.
	/// </summary>
	private void SetUI_PlunderRev(int cnt) {
		TitleText.text = DataString.Get("UI_LABEL_USER_INFO");

		mFriendHeroManage.SetActive(false);
		mFriendLobby.SetActive(true);
		mFriendlyMatchObject.SetActive(false);
		mRevengeMatchObject.SetActive(true);
		mRevengeRequestObject.SetActive(true);

		mIsMyFriend = GlobalData.Instance.UserInfo.IsMyFriend(mFriendInfo.mUserNo);
		mInviteObject.SetActive(!mIsMyFriend);
		mGiftObject.SetActive(mIsMyFriend);

		if(mPlunderItem != null)
			mPlunderItem.SetActive(true);

		if(mPlunder_Item_Cnt != null){
			mPlunder_Item_Cnt.text = DataString.Get("UI_COUNT_TEXT", new object[]{"<>COUNT<>", cnt});
		}

		mLeftGrid.Reposition ();

		GuildButtonActive (VisitType.PLUNDER_REV);
	}


	/// <summary>
	/// Builds the five-slot hero order with the leader in slot 2. Only the first five mercenaries
	/// are looked at. The leader is found by hero_no, or failing that by hero_info_no, and is taken
	/// out of newList. Either way newList then holds four entries. Example: mercenaries A, L, B
	/// with leader L gives newList [A, B, null, null] and listInfo [A, B, L, null, null]. If no
	/// leader is found, listInfo stays empty and no actors are made.
	/// </summary>
	protected void initUser()
	{
		mPosType = 1;

		mUserInfo = mFriendInfo;

		// 친구 닉네임과 레벨을 보여준다.
		mUIFriendUserInfo.setFriendInfo(mFriendInfo);

		List<cHeroInfo> listInfo 	= new List<cHeroInfo>();
		int nLeaderNo 				= mFriendInfo.LeaderHero.hero_no;
		cHeroInfo leaderHeroInfo	= null;
		cHeroInfo mercenary	= null;

		List<cHeroInfo> list 		= new List<cHeroInfo>();
		List<cHeroInfo> newList 	= new List<cHeroInfo>();

		list = LocalDefine.ToList(mFriendInfo.mMercenaries);

		// Fills newList to five entries, using null for missing mercenaries, so the index reads
		// below stay in range after the leader is removed.
		for (int i = 0; i < 5; i++)
		{
			if (i < list.Count)
			{
				mercenary = list[i];

				if (mercenary.hero_no == nLeaderNo)
					leaderHeroInfo = mercenary;
				else
					newList.Add(mercenary);
			}
			else
			{
				newList.Add(null);
			}
		}

		// checking..
		if (leaderHeroInfo == null)
		{
			for (int i = 0; i < newList.Count; i++)
			{
				cHeroInfo linfo = newList[i];

				if (linfo == null)					
					continue;

				if (linfo.hero_info_no == mFriendInfo.LeaderHero.hero_info_no)
				{
					leaderHeroInfo = linfo;
					newList.Remove(linfo);
					break;
				}
			}
		}

		if (leaderHeroInfo != null)
		{
			// Slots 0–1 take newList[0..1], slot 2 takes the leader, and slots 3–4 take
			// newList[2..3].
			for (int i = 0; i < 5; i++)
			{
				if (i == 2)
				{
					listInfo.Add(leaderHeroInfo);
				}
				else
				{
					if (i > 2)
						listInfo.Add(newList[i-1]);
					else
						listInfo.Add(newList[i]);
				}
			}
		}

		_MakeUserActorImmediately(listInfo.ToArray());
	}


    /// <summary>
    /// The actor manager must be assigned before initUser, because _MakeUserActorImmediately uses
    /// it.
    /// </summary>
    public override void Start()
    {
        base.Start();

		mActorManager = cActorManager.Instance;

		string path 			= "lobby_stonefloor";
		GameObject stonefloor 	= null;

		AssetBundleOperation operation = AssetBundleManager.Instance.GetAssetBundleOperation("lobby");
		// Loads the floor prefab from the "lobby" asset bundle. If it doesn't load,
		// mStonFloorManager stays null and OnDrag skips turning the floor.
		stonefloor = operation.LoadAssetBundle<GameObject>(path, ".prefab", true);

		if (null != stonefloor)
		{
			GameObject pStonFloor = (GameObject)Instantiate(stonefloor);
			Util.offShadows(pStonFloor);
			// Puts the floor on the same layer as the slot anchors, so the same camera renders it
			// along with the heroes.
			NGUITools.SetLayer(pStonFloor, mPositions[0].layer);

			mStonFloorManager = pStonFloor.GetComponent<cStoneFloorManager>();
			pStonFloor.transform.parent = base.gameObject.transform;
			pStonFloor.transform.localPosition = Vector3.zero;
		}

		initUser ();
    }
	
    /// <summary>
    /// Turns the hero array into actors. Null entries are skipped and at most five actors are made.
    /// realCnt is the compact slot, and i is the index into the input array. The myActorInfo list
    /// is filled in realCnt order, so mListActorInfo[n] is the actor parented to mPositions[n].
    /// Example: [null, null, L, null, null] gives L realCnt 0 but i 2.
    /// </summary>
    protected void _MakeUserActorImmediately(cHeroInfo[] heros)
	{
		int realCnt = 0;
		for( int i = 0 ; i < heros.Length ; ++i ) {
			if(heros[i] == null) continue;
			if( realCnt >= 5 ) continue;

			// Assets are loaded before MakeActor, for the same hero data and costume.
			mActorManager.LoadActorImmediately(heros[i].hero_data, heros[i].BossType, heros[i].CostumeInfo.costume_info_no);
			cActor actor = mActorManager.MakeActor(heros[i].hero_data, heros[i].BossType, heros[i].CostumeInfo.costume_info_no, true);
			mListActorInfo.Add(new myActorInfo(actor, realCnt));
			actor.SetBattleView(null);
			
			actor.transform.parent = mPositions[realCnt].transform; 			
			actor.transform.localPosition = Vector3.zero;
			actor.transform.LookAt(mFrontLookAt[realCnt].transform.position);
			actor.SetActorInfo(heros[i]);
			// The layer must match the slot anchor, or the popup's hero camera won't render the
			// actor.
			NGUITools.SetLayer(actor.gameObject, mPositions[realCnt].layer);
			
			cCallevoLobbyActor _lobbyActor = actor.gameObject.AddComponent<cCallevoLobbyActor>();
			// The lobby actor component gets both the compact slot and the input index.
			_lobbyActor.Init(this, realCnt, i);

			// 박스 컬라이더
			BoxCollider boxCol = 	actor.gameObject.AddComponent<BoxCollider>();
			// Collider sized to the standing hero so touches and drags reach cCallevoLobbyActor.
			boxCol.center = new Vector3(0.0f, 1.0f, 0.0f);
			boxCol.size	= new Vector3(1.0f, 1.6f, 1.0f);

			GlobalData.TempSetScale(actor, 1.0f);
			
			// The leader at input index 2 is moved in world space to front position 2 and turned
			// toward its look target. It stays parented under mPositions[realCnt].
			if (i == 2)	// active 캐릭터 (사천왕 캐릭터)
			{
				Vector3 frontPosition = getFrontPosition(i);
				actor.gameObject.transform.position = frontPosition;
				actor.transform.LookAt(getFrontLookPosition(i));
					_lobbyActor.Init(this, realCnt, i);
			}
			realCnt++;
		}
	}
	
	/// <summary>
	/// mPosType 0 sends every slot to the shared main-stage point; any other value uses the slot's
	/// own front anchor.
	/// </summary>
	protected Vector3 getFrontPosition(int pos)
	{
		if (mPosType == 0)
			return mPositionMainStage.transform.position;
		else
			return mFrontPositions[pos].transform.position;
	}
	
	protected Vector3 getFrontLookPosition(int pos)
	{
		if (mPosType == 0)
			return mPositionMainStage.transform.position;
		else
			return mFrontLookAt[pos].transform.position;		
	}
	
	/// <summary>
	/// Steps the actor in a slot forward to its front anchor, or back again, with a 0.3 s linear
	/// iTween. Slots outside the actor list are ignored. The completion parameter is pos + 1 going
	/// forward and -(pos + 1) going back, so slot 0 still gives a distinct sign (1 / -1). Any
	/// exception in the move is caught and dropped.
	/// </summary>
	protected void tryMove(int pos, bool bForward)
	{
		if( mListActorInfo.Count == 0 || mListActorInfo.Count-1 < pos ) return;
		try {
		cActor actor = mListActorInfo[pos].mActor;

		if (bForward)
		{
			// Only one return point is stored for all slots, so a backward move goes to wherever
			// the most recent forward move started.
			mPrePosition = mPositions[pos].transform.position;
			Vector3 going = getFrontPosition(pos); 
			actor.transform.LookAt(getFrontLookPosition(pos));
			iTween.MoveTo(actor.gameObject, iTween.Hash("position", going, "time", 0.3f, "easetype", iTween.EaseType.linear,
					              "oncomplete", "moveComplete", "oncompletetarget", this.gameObject,
					              "oncompleteparams", pos + 1));
		} else
		{
			actor.transform.LookAt(mPrePosition);
			iTween.MoveTo(actor.gameObject, iTween.Hash("position", mPrePosition, "time", 0.3f, "easetype", iTween.EaseType.linear,
					              "oncomplete", "moveComplete", "oncompletetarget", this.gameObject,
					              "oncompleteparams", -(pos + 1)));
		}
		// Plays the run animation during the tween; moveComplete switches the actor back to idle.
		if(actor != null)actor.Run(false);
		}catch(System.Exception){
			
		}
	}
	
	/// <summary>
	/// iTween calls this through the oncomplete message. The slot is recovered as the absolute
	/// value minus one; for example -3 gives 3, which is slot 2. In both directions the actor ends
	/// up facing its front look target.
	/// </summary>
	protected void moveComplete(int pos)
	{
		int currentPos = (pos < 0) ? -pos : pos;
		
		cActor actor = mListActorInfo[currentPos - 1].mActor;
		mbLockMove = false;
		
		if (null != actor)
		{
			actor.transform.LookAt(mFrontLookAt[currentPos - 1].transform.position);
			actor.Idle(false);
		}
	}

	/// <summary>
	/// Unloads each actor's hero and costume assets, closes the popup, and turns back on the lobby
	/// hero camera that ShowVisitFriend switched off.
	/// </summary>
	private void doClose()
	{
		for (int i = 0; i < mListActorInfo.Count; i++)
		{
			mActorManager.UnloadActor(mListActorInfo[i].mActor.HeroInfo.hero_data, mListActorInfo[i].mActor.HeroInfo.CostumeInfo.costume_info_no);
		}
		
		base.ClosePopup();

		if (null != cLobby.mRootHeroCamera)
			cLobby.mRootHeroCamera.gameObject.SetActive(true);
	}
	/// <summary>
	/// Swaps the lobby panel for the hero management panel, filled from mFriendInfo.
	/// </summary>
	private void doHero()
	{
		mFriendHeroManage.SetActive(true);
		mFriendLobby.SetActive(false);

		mVisitFriendHeroManage.setData (mFriendInfo);
	}


	/// <summary>
	/// The honor-sent flag for this friend is written in two places: in ResultSendHonor on status
	/// 200, and here when the request fails. The screen lock taken here is released both in the
	/// result handler and in OnFinish.
	/// </summary>
	private void doGift()
	{
		ScreenLock.Instance.LockNetwork ();

		Protocol.OnFinish = (is_success) => {

			ScreenLock.Instance.UnLock ();

			if (is_success) {
				// 성공
			} else {
				cCustomPrefs.SetInt (PlayerPrefsString.GetSendHonorToFriendUse (mFriendInfo.mUserNo), 1, true);
				cCustomPrefs.Save_UserData ();
			}

			if (DoGiftComplete != null) {
				DoGiftComplete ();
				DoGiftComplete = null;
			}
		};

		Protocol.SendHonor (mFriendInfo.mUserNo, new tNetworkReceiver (this, ResultSendHonor));
	}

    /// <summary>
    /// For a non-200 status, a global error reports 0 at once. Any other error shows a popup and
    /// reports 0 only after it is dismissed. On success the handler marks the friend as gifted,
    /// adds the honor amount from "honor" as item "honor_item_no", refreshes the achievement alert,
    /// shows a thank-you message with the friend's nickname, reports 1, and then updates the
    /// achievement query.
    /// </summary>
    private void ResultSendHonor(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
		ScreenLock.Instance.UnLock ();
		
		int result = res.Status;
		
		if (result != 200)
		{
			if (res.is_global_error) {
				next_step_callback.Invoke (0);
				return;
			}
			
			Popup.ShowUpFader (DataString.Get ("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg (res)).clickOk = () => {

				next_step_callback.Invoke (0);
			};
			
			return;
		}

		cCustomPrefs.SetInt (PlayerPrefsString.GetSendHonorToFriendUse (mFriendInfo.mUserNo), 1, true);
		cCustomPrefs.Save_UserData ();

		int add_honor = (int)res.ResultJson ["honor"];
		int add_honor_items_no = (int)res.ResultJson ["honor_item_no"];

		GlobalData.Instance.UserInfo.AddItem (add_honor_items_no, 10601, add_honor);

		// 업적함 Alert 갱신.
		cUIRootPopup.checkAchieveAlert();

		string msg = DataString.Get ("UI_TEXT_FRIEND_GIFT", new string[]{"<>FRIEND_NICK<>", mFriendInfo.mNick});

		Popup.Show (msg, Popup.Type.OK).clickOk = () => {};

		next_step_callback.Invoke (1);

		GameData.Instance.mGoogleAchievement.QueryUpdateType (5, 1);
    }


	/// <summary>
	/// On success it hides chat, sets the core type to FriendMatch and loads the battle scene
	/// directly. There is no extra step after a failure.
	/// </summary>
	private void doMatch()
	{
		ScreenLock.Instance.LockNetwork ();

		Protocol.OnFinish = (is_success) => 
		{
			ScreenLock.Instance.UnLock ();

			if (is_success)
			{
				cChatManager.Instance.ShowChat(false);

				GlobalData.Instance.CoreType = ECoreType.FriendMatch;
				// 바로 배틀 씬으로 이동
				SceneChanger.LoadLevelPPL( GlobalData.Instance.GetBattleScene() );
			}
		};

		Protocol.FriendMatch (mFriendInfo.mUserNo, new tNetworkReceiver (this, ResultMatch));
	}

    /// <summary>
    /// On status 200 it replaces the friend's heroes with the opponent list from the response. The
    /// whole response is kept in LocalDefine.BattleStartData. "target" is reduced to a simple hero
    /// list, and each entry that gives a detailed hero is added. The updated friend info is then
    /// published to GlobalData.FriendInfo for the battle scene to read.
    /// </summary>
    private void ResultMatch(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
		ScreenLock.Instance.UnLock ();
		
		int result = res.Status;
		
		if (result != 200)
		{
			if (res.is_global_error) {
				next_step_callback.Invoke (0);
				return;
			}
			
			Popup.ShowUpFader (DataString.Get ("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg (res)).clickOk = () => {
				next_step_callback.Invoke (0);
			};
			
			return;
		}

		mFriendInfo.clearHeros();

		JsonData reJson = res.ResultJson;

		LocalDefine.BattleStartData = reJson;

		//pvp에서와 같이 적을 리스트 저장해 놓는다
		JsonData jsonEnemy = LocalDefine.getSimpleHeroListWithJsonData(reJson["target"]);

		int heroCount = jsonEnemy.Count;
		cHeroInfo hero;
		
		for (int i =0; i<heroCount; i++)
		{	
			hero = LocalDefine.AddDetailHero(jsonEnemy[i], true);
		
			if(null != hero) mFriendInfo.AddOldHero(hero);
		}
		
		GlobalData.Instance.FriendInfo = mFriendInfo;

		next_step_callback.Invoke (1);
	}

	/// <summary>
	/// A guild number of 0 means the user has no guild, so only a notice is shown. The revenge
	/// sequence comes from cPlunderManager, not from mRevengeSeq. On success the revenge buttons
	/// are swapped back to the friendly match and the revenge list is queried again before
	/// OnRevengeRequestComplete fires.
	/// </summary>
	private void doRevengeRequest()
	{
		if(0 == GlobalData.Instance.UserInfo.mGuildNo)
		{
			Popup.Show (DataString.Get("UI_LABEL_GUILD"), DataString.Get("UI_ALERT_YOU_MUST_JOIN_THE_GUILD"));
			return;
		}
		
		cPlunderManager.Instance.QueryAddDeathNote (cPlunderManager.Instance.RevengeSeq, (bool bResult) => {
			if(true == bResult)
			{
				mFriendlyMatchObject.SetActive(true);
				mRevengeMatchObject.SetActive(false);
				mRevengeRequestObject.SetActive(false);

				mLeftGrid.Reposition ();

				cPlunderManager.Instance.QueryRevengeList((bool bResult1) => {
					if(true == bResult1 && null != OnRevengeRequestComplete)
					{
						OnRevengeRequestComplete();
						OnRevengeRequestComplete = null;
					}
				});
			}
		});
	}


	/// <summary>
	/// Asks for YES/NO first. The guild and user numbers are read when the user confirms. On
	/// success the member is removed from MyGuildDetailInfo and the popup closes through doClose,
	/// which also unloads the actors.
	/// </summary>
	private void doGuildBan()
	{
		string title = DataString.Get("UI_TEXT_GUILD_BANUSER_TITLE");
        string desc = DataString.Get("UI_TEXT_GUILD_BANUSER_DESC", "<>NICKNAME<>", mFriendInfo.mNick);

        Popup.Show(title, desc, Popup.Type.YESNO).clickOk = () => {
            int guild_no = GlobalData.Instance.UserInfo.mGuildNo;
            int user_no = mFriendInfo.mUserNo;

            ScreenLock.Instance.LockNetwork();

            Protocol.OnFinish = (is_success) => {
                ScreenLock.Instance.UnLock();

                if (is_success) {
                    GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.RemoveUser(user_no);
                    ClosePopup();
                }
            };

			Protocol.GuildBanUser(guild_no, user_no, new tNetworkReceiver(this, ResultGuildBanUser));
        };
	}


	/// <summary>
	/// Does not unlock the screen itself; the OnFinish set in doGuildBan does that.
	/// </summary>
	private void ResultGuildBanUser(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int result = res.Status;

        if (result != 200) {
            if (res.is_global_error) {
                next_step_callback.Invoke(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res)).clickOk = () => {
                next_step_callback.Invoke(0);
            };

            return;
        }

        next_step_callback.Invoke(1);
	}


	/// <summary>
	/// After a confirmed appointment succeeds, the grade is set to Elder locally and
	/// setData(GUILD_MASTER) runs again, so the buttons are rebuilt from guild data.
	/// </summary>
	private void doAppointElder()
	{
		string title = DataString.Get("UI_TEXT_GUILD_APPOINT_ELDER_TITLE");
        string desc = DataString.Get("UI_TEXT_GUILD_APPOINT_ELDER_DESC", "<>NICKNAME<>", mFriendInfo.mNick);

        Popup.Show(title, desc, Popup.Type.YESNO).clickOk = () => {
            int user_no = mFriendInfo.mUserNo;

            ScreenLock.Instance.LockNetwork();

            Protocol.OnFinish = (is_success) => {
                ScreenLock.Instance.UnLock();

                if (is_success) {
                    GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.MemberList.SetGrade(user_no, EGuildGrade.Elder);
					setData(VisitType.GUILD_MASTER);
                }
            };

            Protocol.GuildAppointElder(user_no, new tNetworkReceiver(this, ResultGuildAppointElder));
        };
	}


	private void ResultGuildAppointElder(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int result = res.Status;

        if (result != 200) {
            if (res.is_global_error) {
                next_step_callback.Invoke(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res)).clickOk = () => {
                next_step_callback.Invoke(0);
            };

            return;
        }

        next_step_callback.Invoke(1);
	}

	/// <summary>
	/// The same as doAppointElder, but it sets the grade back to Normal.
	/// </summary>
	private void doDismissElder()
	{
		string title = DataString.Get("UI_TEXT_GUILD_DISMISS_ELDER_TITLE");
        string desc = DataString.Get("UI_TEXT_GUILD_DISMISS_ELDER_DESC", "<>NICKNAME<>", mFriendInfo.mNick);

        Popup.Show(title, desc, Popup.Type.YESNO).clickOk = () => {
            int guild_no = GlobalData.Instance.UserInfo.mGuildNo;
            int user_no = mFriendInfo.mUserNo;

            ScreenLock.Instance.LockNetwork();

            Protocol.OnFinish = (is_success) => {
                ScreenLock.Instance.UnLock();

                if (is_success) {
                    GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.MemberList.SetGrade(user_no, EGuildGrade.Normal);
					setData(VisitType.GUILD_MASTER);
                }
            };

            Protocol.GuildDismissElder(user_no, new tNetworkReceiver(this, ResultGuildDismissElder));
        };
	}


	private void ResultGuildDismissElder(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int result = res.Status;

        if (result != 200) {
            if (res.is_global_error) {
                next_step_callback.Invoke(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res)).clickOk = () => {
                next_step_callback.Invoke(0);
            };

            return;
        }

        next_step_callback.Invoke(1);
	}

	/// <summary>
	/// A FakeFriend gets the success message right away and no request is sent.
	/// </summary>
	private void doInviteFriend()
	{
		if (mFriendInfo.mFriendType == cFriendInfo.EFriendType.FakeFriend) {
            string sMsg = DataString.Get("POPUP_SUCCESS_INVITE_FRIEND", new string[] { "<>WHO<>", mFriendInfo.mNick });
            Popup.Show(DataString.Get("POPUP_INVITE_FIRNED"), sMsg);
            return;
		}

		ScreenLock.Instance.LockNetwork ();

		Protocol.OnFinish = (is_success) => 
		{
			ScreenLock.Instance.UnLock ();
			
			if (is_success)
			{
				
			}	
		};

		Protocol.FriendInvite (mFriendInfo.mUserNo, new tNetworkReceiver (this, ResultInviteFriend));
	}
	
	
    /// <summary>
    /// Unlike the other handlers, errors here report 0 right away instead of waiting for the popup
    /// to close. Status 403 shows an already-invited message with the nickname; any other error
    /// shows the generic network notice.
    /// </summary>
    private void ResultInviteFriend(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
		ScreenLock.Instance.UnLock ();

        int result = res.Status;

		if (result != 200)
		{
			if (res.is_global_error) {
				next_step_callback.Invoke (0);
				return;
			}

			if (result == 403) {
				Popup.Show (DataString.Get ("POPUP_ALERT_ALREADY_INVITE_FRIEND", new string[] { "<>WHO<>", mFriendInfo.mNick }));
			} else {
				Popup.ShowUpFader (DataString.Get ("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg (res));
			}

			next_step_callback.Invoke (0);

			return;
		}

		string msg = DataString.Get("POPUP_SUCCESS_INVITE_FRIEND", new string[]{"<>WHO<>", mFriendInfo.mNick});
		Popup.Show (DataString.Get("POPUP_INVITE_FIRNED"), msg);

		next_step_callback.Invoke (1);
	}

	/// <summary>
	/// After confirmation it sends the master transfer, then the own-guild info, then the guild
	/// detail request, so the two handlers below refresh the cached guild data once the transfer is
	/// done. When the user clicks OK on the confirmation, setData(GUILD_NORMAL) hides every guild
	/// button, because the user is no longer master.
	/// </summary>
	private void OnSetMaster()
	{
		string title = DataString.Get("UI_TITLE_NOTICE");
		string desc = DataString.Get ("UI_TEXT_GUILD_SET_MASTER_DESC", new string[]{"<>NICKNAME<>", mFriendInfo.mNick });

		Popup.Show (title, desc, Popup.Type.YESNO).clickOk = () => {
			
			int guild_no = GlobalData.Instance.UserInfo.mGuildNo;
			int user_no = mFriendInfo.mUserNo;

			ScreenLock.Instance.LockNetwork ();
			
			Protocol.OnFinish = (is_success) => {
				ScreenLock.Instance.UnLock ();
				
				if (is_success) {
					Popup.Show (DataString.Get("UI_TITLE_NOTICE"), DataString.Get ("UI_TEXT_GUILD_SET_MASTER_CONFIRM", new string[]{"<>NICKNAME<>", mFriendInfo.mNick }))
						.clickOk = () => {
							setData(VisitType.GUILD_NORMAL);
						};
				
				}
			};

			Protocol.SetGuildMaster(user_no, new tNetworkReceiver(this, ResultSetMaster));
			Protocol.GuildMyInfo(new tNetworkReceiver(this, ResultGuildMyInfo));
			Protocol.GuildInfo(guild_no, new tNetworkReceiver(this, ResultGuildInfo));
		};
	}

	private void ResultSetMaster(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int result = res.Status;
		
		if (result != 200)
		{	
			if (res.is_global_error) {
				next_step_callback.Invoke (0);
				return;
			}
			
			Popup.ShowUpFader (DataString.Get ("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg (res)).clickOk = () => {
				next_step_callback.Invoke (0);
			};
			
			return;
		}

		next_step_callback.Invoke (1);
	}

	/// <summary>
	/// Replaces MyGuildInfo with a new object built from the response, instead of updating the old
	/// one.
	/// </summary>
	private void ResultGuildMyInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback) {
		int result = res.Status;
		
		if (result != 200) {	
			if (res.is_global_error) {
				next_step_callback.Invoke (0);
				return;
			}
			
			Popup.ShowUpFader (DataString.Get ("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg (res)).clickOk = () => {
				next_step_callback.Invoke (0);
			};
			
			return;
		}
		
		JsonData reJson = res.ResultJson;
		
		GlobalData.Instance.GuildDataInfo.MyGuildInfo = new GuildMyInfo ();
		GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build (reJson);
		
		next_step_callback.Invoke (1);
	}

	/// <summary>
	/// CurrentGuildDetailInfo is always replaced. MyGuildInfo and MyGuildDetailInfo are refreshed
	/// only when the guild number matches MyGuildInfo, which ResultGuildMyInfo has just rebuilt.
	/// </summary>
	private void ResultGuildInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback) {
		int result = res.Status;
		
		if (result != 200) {	
			if (res.is_global_error) {
				next_step_callback.Invoke (0);
				return;
			}
			
			Popup.ShowUpFader (DataString.Get ("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg (res)).clickOk = () => {
				next_step_callback.Invoke (0);
			};
			
			return;
		}

		GuildInfo guildDetail = new GuildInfo ();
		guildDetail.Build (res.ResultJson);

		if (guildDetail.guild_no == GlobalData.Instance.GuildDataInfo.MyGuildInfo.guild_no) {
			GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build (res.ResultJson);
			GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo = guildDetail;
		}

		GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo = guildDetail;

		next_step_callback.Invoke (1);
	}


	protected void LoadScene(string scene)
	{
        SceneChanger.LoadLevel(scene);
	}
	
	/// <summary>
	/// pos is a compact slot, an index into mListActorInfo.
	/// </summary>
	public void Move(int pos)
	{
		cActor actor = mListActorInfo[pos].mActor;

		actor.randomAction();
	}

	/// <summary>
	/// Turns the actor around the down axis by delta.x degrees and turns floor tile _stonepos by
	/// the same amount, so the hero and its tile stay lined up.
	/// </summary>
	public void OnDrag(int pos, Vector2 delta, int _stonepos)
	{
		cActor actor = mListActorInfo[pos].mActor;
		
		actor.transform.Rotate(Vector3.down, delta.x);

		if(null != mStonFloorManager)
			mStonFloorManager.rotateFloor(_stonepos, Vector3.down, delta.x);
	}



    #region Static method
    
    /// <summary>
    /// Turns off the lobby hero camera (doClose turns it back on), creates the popup and calls
    /// setData before Start runs. Only the one-argument overload is used here. Ambient light is set
    /// to white for the whole scene.
    /// </summary>
    public static void ShowVisitFriend(VisitType type = VisitType.NORMAL, PopupBase.ResultHandler closeCallback = null)
    {
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_VisitFriend");

		if (null != cLobby.mRootHeroCamera)
			cLobby.mRootHeroCamera.gameObject.SetActive(false);


        GameObject instanceTP = (GameObject)Object.Instantiate(prefab);
        cLobbyVisitFriend popupTP = instanceTP.GetComponent<cLobbyVisitFriend>();
  
        popupTP.setData(type);

		RenderSettings.ambientLight = Color.white;

        LocalDefine.WaitFrameDropWithTweenAutoTouchLock(instanceTP, popupTP, false, null);

        // response가 오면 delegate호출.
        popupTP.closedCallback = closeCallback;
    }

	/// <summary>
	/// Sends every close through doClose, so the actor assets are always unloaded.
	/// </summary>
	public override void ClosePopup()
	{
		doClose();	
    }

    #endregion


	#region Class
	
	/// <summary>
	/// Pairs an actor with its compact slot number.
	/// </summary>
	protected class myActorInfo
	{
		public cActor	mActor;
		public int	mPos;
		public myActorInfo(cActor act, int pos)
		{
			mActor = act;
			mPos = pos;
		}
	}
	#endregion
}
