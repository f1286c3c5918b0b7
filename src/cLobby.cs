/*
 * Drives the lobby scene. Start builds the top bar, the guild flag, the hero actors on five stage
 * slots and the side buttons, and queries notifications and event-shop state; init then tears down
 * the loading screen and calls CreateFinished, which chains attendance, nether effects, the
 * jumping reward and notice popups. Handler methods open popups or load scenes, and many clear
 * mbSkipOnResume so the next onResume refreshes the reward, talent, hot-time and notification UI.
 * Server calls pass a tNetworkReceiver whose result method reports 1 or 0 through
 * next_step_callback, often after Protocol.OnFinish was set to unlock the screen and continue.
 * Zoom state is static and animated by input-locking coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cLobby : SceneManager
{
	/// <summary>
	/// Index constants for the button arrays below; each *_MAX value is the matching array length.
	/// </summary>
	public const int BOTTOM_LEFT_UI_HERO = 0;
	public const int BOTTOM_LEFT_UI_MONBOOK = 1;
	public const int BOTTOM_LEFT_UI_ACHIEVE = 2;
	public const int BOTTOM_LEFT_UI_EXPLORE = 3;
	public const int BOTTOM_LEFT_UI_SHOP = 4;
	public const int BOTTOM_LEFT_UI_PLUNDER = 5;
	public const int BOTTOM_LEFT_UI_MAX = 6;
	public const int BOTTOM_RIGHT_UI_PLAY = 0;
	public const int BOTTOM_RIGHT_UI_BATTLE = 1;
	public const int BOTTOM_RIGHT_UI_MAX = 2;
	public const int RIGHT_UI_MESSAGE = 0;
	public const int RIGHT_UI_FRIENDS = 1;
	public const int RIGHT_UI_GUILD = 2;
	public const int RIGHT_UI_MAX = 3;
	public const int LEFT_UI_HELP = 0;
	public const int LEFT_UI_HOT_TIME = 1;
	public const int LEFT_UI_HERO_BUFF = 2;
	public const int LEFT_UI_HYBRID_EVENT = 3;
	public const int LEFT_UI_INVITE_FRIEND = 4;
	public const int LEFT_UI_GOOGLEPLAYGAME = 5;
	public const int LEFT_UI_MAX = 6;
	/// <summary>
	/// Indices into mUIGrid; the grids are repositioned after buttons in them are shown or hidden.
	/// </summary>
	public const int UIGRID_BOTTOM_LEFT = 0;
	public const int UIGRID_BOTTOM_RIGHT = 1;
	public const int UIGRID_RIGHT = 2;
	public const int UIGRID_LEFT = 3;
	public const int UIGRID_MAX = 4;
	/// <summary>
	/// Indices into mTutoNew, whose length is NEW_TYPE_MAX.
	/// </summary>
	public const int NEW_TYPE_SHOP = 0;
	public const int NEW_TYPE_HERO = 1;
	public const int NEW_TYPE_PLAY = 2;
	public const int NEW_TYPE_LORD = 3;
	public const int NEW_TYPE_MONBOOK = 4;
	public const int NEW_TYPE_GUILD = 5;
	public const int NEW_TYPE_MAX = 6;
	/// <summary>
	/// Indices into mNotiInfoObject and mbTooltipEnable. Several of these values are also passed as
	/// plain numbers to IsLock, SetNotify and notifyInfo.isNotify elsewhere in this class.
	/// </summary>
	public const int _dNOTIFY_OBJ_HERO = 0;
	public const int _dNOTIFY_OBJ_MONBOOK = 1;
	public const int _dNOTIFY_OBJ_ACHIEVE = 2;
	public const int _dNOTIFY_OBJ_EXPLORE = 3;
	public const int _dNOTIFY_OBJ_SHOP = 4;
	public const int _dNOTIFY_OBJ_MESSAGE = 5;
	public const int _dNOTIFY_OBJ_FRIEND = 6;
	public const int _dNOTIFY_OBJ_GUILD = 7;
	public const int _dNOTIFY_OBJ_PLUNDER = 8;
	public const int _dNOTIFY_OBJ_LORD = 9;
	public const int _dNOTIFY_OBJ_MISSION = 10;
	public const int _dNOTIFY_OBJ_GIFT = 11;
	public const int _dNOTIFY_OBJ_FRIENDBOSS = 12;
	public const int _dNOTIFY_OBJ_BOSS_RAID = 13;
	public const int _dNOTIFY_OBJ_DAILY_DUNGEON = 14;
	public const int _dNOTIFY_OBJ_GUILD_SIEGE = 15;
	public const int _dNOTIFY_OBJ_INFINITE_TOWER = 16;
	public const int _dNOTIFY_OBJ_PVP = 17;
	public const int _dNOTIFY_OBJ_NEWLAND = 18;
	public const int _dNOTIFY_OBJ_INVENTORY = 19;
	public const int _dNOTIFY_OBJ_MAX = 20;

	private LobbyDelegate OnTutorialComplete;
	protected cUserInfo mUserInfo;
	public GameObject mPositionParent;
	public GameObject mPositionMainStage;
	public Camera mHeroCamera;
	/// <summary>
	/// Static copy of mHeroCamera, written in init once the actors exist.
	/// </summary>
	public static Camera mRootHeroCamera;
	public Camera mUICamera;
	public Camera mUIEffectCamera;
	public GameObject mUIsObject;
	public cUIUserInfo mUIUserInfo;
	public GameObject mFlagObject;
	private cStoneFloorManager mStonFloorManager;
	public GameObject MainPanel;
	public GameObject BattleTypePrefab;
	/// <summary>
	/// When true, the next onResume only clears this flag and returns. CreateFinished and onResume
	/// set it; handlers that open a popup or another scene clear it so the return to the lobby
	/// refreshes the UI.
	/// </summary>
	private bool mbSkipOnResume;
	/// <summary>
	/// World position of the slot an actor left in tryMove's forward branch; the backward branch
	/// moves and turns the actor back to it.
	/// </summary>
	protected Vector3 mPrePosition;
	protected cActorManager mActorManager;
	/// <summary>
	/// 0 makes getFrontPosition and getFrontLookPosition return mPositionMainStage; Start sets 1 so
	/// the per-slot front objects are used.
	/// </summary>
	protected int mPosType;
	public GameObject mTopInfoObject;
	public GameObject[] mBGNormalUIs;
	public GameObject[] mBGHellUIs;
	public UILabel mPlunderCount;
	public GameObject mHUDParent;
	public UIProgressBar mNetherBar;
	public UILabel mNetherPercent;
	public GameObject[] BossOn;
	public UILabel BossOnDesc;
	public BoxCollider mZoomInOutBoxCollider;
	public GameObject NetherLandButton;
	public UILabel mLblHybridEvent;
	public UILabel mLblInviteFriendWebEvent;
	public GameObject[] mGuildWarNotiObject;
	public cLockMenuComponent[] LockMenu;
	public GameObject GiftBox;
	public cLobbyTomorrowReward TomorrowReward;
	public Animation mLobbyAnimation;
	public GameObject mZoomInButton;
	public GameObject mZoomOutButton;
	public UISprite mSprToZoomIn;
	public UISprite mSprToZoomOut;
	public GameObject MonthlyRewardParent;
	public GameObject MonthlyNormal;
	public GameObject MonthlyPossibleReBuy;
	public UILabel[] MonthlyRewardRemainDay;
	public GameObject JumpingRewardParent;
	public GameObject mEventShopButton;
	public UIToggle[] TalentToggle;
	public GameObject[] GuildStruggleHotTime;
	/// <summary>
	/// One-shot callback: each zoom coroutine clears it before invoking it, so it runs once per
	/// assignment.
	/// </summary>
	public ZoomFinishDelegate ZoomFinishCallback;
	/// <summary>
	/// Static, so it survives lobby reloads; this class only ever sets it. Once set, DoDailyDungeon
	/// refetches special field data before navigating.
	/// </summary>
	private static bool b_IsDayChanged;
	/// <summary>
	/// Static, so the zoom level persists when the lobby scene is loaded again; Start replays it
	/// without animation.
	/// </summary>
	private static LobbyZoomState mZoomState;
	private bool mbHell;
	protected bool mbLockMove;
	protected int mPosCur;
	/// <summary>
	/// Guards against opening a second hero detail popup before the first one's close callback
	/// clears it.
	/// </summary>
	private bool mbLongTouch;
	/// <summary>
	/// Five stage slots indexed by the 0 to 4 values from GetConvertGetLobbyPos. mHUD, by contrast,
	/// is indexed by the hero's position in the formation list.
	/// </summary>
	public GameObject[] mPositions = new GameObject[5];
	public GameObject[] mFrontPositions = new GameObject[5];
	public GameObject[] mFrontLookAt = new GameObject[5];
	public cLobbyHUD[] mHUD = new cLobbyHUD[5];
	public GameObject[] mBottom_LeftButtonUI = new GameObject[BOTTOM_LEFT_UI_MAX];
	public GameObject[] mBottom_RightButtonUI = new GameObject[BOTTOM_RIGHT_UI_MAX];
	public GameObject[] mRightButtonUI = new GameObject[RIGHT_UI_MAX];
	public GameObject[] mLeftButtonUI = new GameObject[LEFT_UI_MAX];
	public UISprite[] mBottom_LeftSpr = new UISprite[BOTTOM_LEFT_UI_MAX];
	public UISprite[] mBottom_RightSpr = new UISprite[BOTTOM_RIGHT_UI_MAX];
	public UISprite[] mRightSpr = new UISprite[RIGHT_UI_MAX];
	public UIGrid[] mUIGrid = new UIGrid[UIGRID_MAX];
	public GameObject[] mTutoNew = new GameObject[NEW_TYPE_MAX];
	public GameObject[] mNotiInfoObject = new GameObject[_dNOTIFY_OBJ_MAX];
	private bool[] mbTooltipEnable = new bool[_dNOTIFY_OBJ_MAX];
	/// <summary>
	/// Rebuilt by UpdateUserActorImmediately with one entry per formation list slot, null where the
	/// slot is empty.
	/// </summary>
	private List<cOldPosInfo> m_listOldHeroInfo = new List<cOldPosInfo>();
	/// <summary>
	/// One entry per actor actually created, in creation order. The entry's index is what each
	/// actor's cCallevoLobbyActor receives and what Move, OnDrag, OnLongTouch and tryMove index
	/// with.
	/// </summary>
	protected List<myActorInfo> mListActorInfo = new List<myActorInfo>();

	private static System.Action func_LobbyStartPopup = null;

	public static LobbyZoomState ZoomState {
		get {
			return mZoomState;
		}
		set {
			mZoomState = value;
		}
	}

	private void Update() {
	}

	/// <summary>
	/// Paired with the subscription in Awake; without it the date manager's event would keep
	/// invoking OnDayChanged on a destroyed lobby.
	/// </summary>
	private void OnDestroy() {
		cNewDateCheckManager.Instance.NewDateEvent -= OnDayChanged;
	}

	/// <summary>
	/// The nether bar and event-shop button start hidden until data decides their state. The left
	/// grid is forced active so UpdateLeftButton and ResultEventShopOpen can reposition it.
	/// </summary>
	public override void Awake() {
		base.Awake();
		mNetherBar.gameObject.SetActive(false);
		mUIGrid[UIGRID_LEFT].gameObject.SetActive(true);
		if (mEventShopButton != null) {
			mEventShopButton.SetActive(false);
		}
		cNewDateCheckManager.Instance.NewDateEvent += OnDayChanged;
	}

	/// <summary>
	/// Marks the day as changed and refetches special field data. The OnFinish handler unlocks the
	/// screen whether or not the request succeeded.
	/// </summary>
	private void OnDayChanged() {
		b_IsDayChanged = true;
		Protocol.OnFinish = (bool is_success) => {
			ScreenLock.Instance.UnLock();
		};
		Protocol.SpecialFieldData(new tNetworkReceiver(this, ResultSpecialFieldData, cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// The order of these steps matters. mActorManager and mPosType must be set before init,
	/// because init builds the actors through mActorManager and places them by front position.
	/// </summary>
	public override void Start() {
		base.Start();
		Util.makeTopAdd(mTopInfoObject, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
		mActorManager = cActorManager.Instance;
		// is_first starts the stored zoom clip at normalized time 1, so the wait is 0 and the
		// coroutine finishes inside this StartCoroutine call with no visible animation.
		UpdateZoom(true);
		MakeGuildFlag();
		QueryNotifyList();
		Protocol.IsEventShopOpen(new tNetworkReceiver(this, ResultEventShopOpen, cNetworkManager.ERetryType.ForceRetry));
		GlobalData.Instance.ShopData.GetALLTradeShopInfo();
		mPosType = 1;
		mUserInfo = GlobalData.Instance.UserInfo;
		cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());
		init();
		// Picks one of two sound ids by whether the nether world is open.
		ESoundManager.Instance.Play(GlobalData.Instance.HellGateOpen.is_nether_open ? 4 : 3, false);
		cUIRootPopup.checkAchieveAlert();
		SetTomorrowReward();
		UpdateLeftButton();
		// UpdateLeftButton hides the hot-time and hero-buff buttons; this callback shows them
		// again once the hot-time check has run.
		cUIRootPopup.HotTimeCheck(() => {
			UpdateLeftButtonHotTime();
		}, false);
	}

	public static void SetLobbyStartPopup(System.Action func) {
		func_LobbyStartPopup = func;
	}

	/// <summary>
	/// Collects the non-null actors and hands them, with the hero and UI cameras, to cMalManager.
	/// It must run after the actors are built.
	/// </summary>
	private void SetMal() {
		List<cActor> actors = new List<cActor>();
		for (int i = 0; i < mListActorInfo.Count; i++) {
			if (mListActorInfo[i].mActor != null) {
				actors.Add(mListActorInfo[i].mActor);
			}
		}
		cMalManager.Instance.startLobby(mHeroCamera, mUICamera, actors, true);
	}

	/// <summary>
	/// Loads the flag prefab from the "lobby" bundle and parents it under mFlagObject. The flag
	/// shows the guild icon, or the default mark when there is no guild detail. It gets the 999
	/// index, so taps route through Move to doGuild, plus a collider for hit testing. While the
	/// nether world is open, every non-shadow child mesh gets the toon shader and a purple tint.
	/// Because sharedMaterial is changed, the tint also affects other renderers that use the same
	/// material.
	/// </summary>
	private void MakeGuildFlag() {
		if (mFlagObject == null) {
			return;
		}
		string prefabName = "Lobby_flag_01";
		GameObject prefab = null;
		AssetBundleOperation operation = AssetBundleManager.Instance.GetAssetBundleOperation("lobby");
		prefab = operation.LoadAssetBundle<GameObject>(prefabName, ".prefab", true);
		if (prefab != null) {
			GameObject flag = Object.Instantiate<GameObject>(prefab);
			flag.SetActive(true);
			cLobbyFlag lobbyFlag = flag.GetComponent<cLobbyFlag>();
			GuildInfo guildInfo = GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo;
			if (guildInfo != null && lobbyFlag != null && lobbyFlag.mSymbolRenderer != null) {
				lobbyFlag.mSymbolRenderer.material.mainTexture = Util.getGuildSymbolTex(guildInfo.icon);
			} else {
				lobbyFlag.mSymbolRenderer.material.mainTexture = Util.getGuildSymbolTex("cs_guild_mark_default");
			}
			Util.offShadows(flag);
			flag.transform.parent = mFlagObject.transform;
			Quaternion rotation = flag.transform.rotation;
			rotation.y = 120f;
			flag.transform.rotation = rotation;
			flag.transform.localPosition = Vector3.zero;
			cCallevoLobbyActor lobbyActor = flag.AddComponent<cCallevoLobbyActor>();
			// 999 is the marker Move, OnDrag and OnLongTouch check to tell the flag apart from
			// hero actors.
			lobbyActor.Init(this, 999, 999);
			BoxCollider boxCollider = flag.gameObject.AddComponent<BoxCollider>();
			boxCollider.center = new Vector3(0f, 1.2f, 0f);
			boxCollider.size = new Vector3(1f, 2.2f, 1f);
			if (GlobalData.Instance.HellGateOpen.is_nether_open) {
				Shader shader = cActorManager.Instance.GetShaderSet(EHeroShaderType.specular_toon2);
				for (int i = 0; i < flag.transform.childCount; i++) {
					if (flag.transform.GetChild(i).name.Contains("shadow")) {
						continue;
					}
					MeshRenderer meshRenderer = flag.transform.GetChild(i).GetComponent<MeshRenderer>();
					if (meshRenderer != null) {
						meshRenderer.sharedMaterial.shader = shader;
						meshRenderer.sharedMaterial.color = new Color(0.41f, 0.32f, 0.41f, 1f);
						meshRenderer.sharedMaterial.SetColor("_Color", new Color(0.41f, 0.32f, 0.41f, 1f));
					}
				}
			}
		}
	}

	/// <summary>
	/// Same placement as MakeGuildFlag for the tree prefab, offset 1.35 units along the parent's
	/// local x. It has its own collider and the 999 index, so tapping it also opens the guild.
	/// </summary>
	private void MakeChristmasTree() {
		if (mFlagObject == null) {
			return;
		}
		string prefabName = "lobby_tree_mas";
		GameObject prefab = null;
		AssetBundleOperation operation = AssetBundleManager.Instance.GetAssetBundleOperation("lobby");
		prefab = operation.LoadAssetBundle<GameObject>(prefabName, ".prefab", true);
		if (prefab != null) {
			GameObject tree = Object.Instantiate<GameObject>(prefab);
			tree.SetActive(true);
			Util.offShadows(tree);
			tree.transform.parent = mFlagObject.transform;
			Quaternion rotation = tree.transform.rotation;
			rotation.y = 120f;
			tree.transform.rotation = rotation;
			tree.transform.localPosition = new Vector3(1.35f, 0f, 0f);
			cCallevoLobbyActor lobbyActor = tree.AddComponent<cCallevoLobbyActor>();
			lobbyActor.Init(this, 999, 999);
			BoxCollider boxCollider = tree.gameObject.AddComponent<BoxCollider>();
			boxCollider.center = new Vector3(1.4f, 1.2f, 0f);
			boxCollider.size = new Vector3(1f, 2.2f, 1f);
		}
	}

	/// <summary>
	/// The panel starts hidden and is shown only when the OpenEvent reward detail returns a
	/// tomorrow reward.
	/// </summary>
	private void SetTomorrowReward() {
		TomorrowReward.Parent.SetActive(false);
		tEventRewardDatailInfo detailInfo = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.OpenEvent);
		tEventRewardDatailInfo.tReward reward = detailInfo.GetTomorrowReward();
		if (reward != null) {
			TomorrowReward.Parent.SetActive(true);
			TomorrowReward.SetReward(reward);
		}
	}

	/// <summary>
	/// Setting mbSkipOnResume first means the first onResume that follows, including one registered
	/// by the base class on the app-store popup, only clears the flag. Outside the tutorial, a
	/// pending battle retry is offered first; otherwise the attendance popup runs, then the nether
	/// and notice chain below.
	/// </summary>
	public override void CreateFinished() {
		mbSkipOnResume = true;
		PlayShowLobbyUI();
		base.CreateFinished();
		if (!cTutorialManager.Instance.IsTutorial()) {
			cCustomRetryData.Instance.LoadBattleData();
			if (cCustomRetryData.Instance.IsRetry()) {
				cCustomRetryData.Instance.AskRetry();
			} else {
				showAttendancePopup(false, () => {
					// A prefs value of 0 means the effect has not been shown. It is set to 1 when
					// shown and reset to 0 once neither nether state is open, so the effect plays
					// again the next time it opens.
					int bossAppearShown = cCustomPrefs.GetInt(PlayerPrefsString.GetIsShowNehterBossAppearEffect(), 0);
					int doorOpenShown = cCustomPrefs.GetInt(PlayerPrefsString.GetIsShowMyunggeOpenEffect(), 0);
					if (GlobalData.Instance.HellGateOpen.is_boss_open) {
						if (bossAppearShown == 0) {
							cCustomPrefs.SetInt(PlayerPrefsString.GetIsShowNehterBossAppearEffect(), 1, true);
							// This branch only shows the boss popup; the jumping reward, notices
							// and placements are not reached on this pass.
							ShowNetherBossAppear();
						} else if (cTutorialManager.Instance.IsPossibleReceiveJumpingReward) {
							OnJumpingReward();
						} else {
							cNoticeNavigationManager.Instance.ShowNoticeNavigationByCheckNoti();
							CheckTapjoyPlacement();
						}
					} else if (GlobalData.Instance.HellGateOpen.is_dungeon_open) {
						if (doorOpenShown == 0) {
							cCustomPrefs.SetInt(PlayerPrefsString.GetIsShowMyunggeOpenEffect(), 1, true);
							StartCoroutine(AnimationMyunggeOpenDoor(() => {
								cNoticeNavigationManager.Instance.ShowNoticeNavigationByCheckNoti();
								CheckTapjoyPlacement();
							}));
						} else if (cTutorialManager.Instance.IsPossibleReceiveJumpingReward) {
							OnJumpingReward();
						} else {
							cNoticeNavigationManager.Instance.ShowNoticeNavigationByCheckNoti();
							CheckTapjoyPlacement();
						}
					} else {
						// Nether content is closed, so both one-time effect flags are reset for
						// the next opening.
						if (bossAppearShown == 1 || doorOpenShown == 1) {
							cCustomPrefs.SetInt(PlayerPrefsString.GetIsShowNehterBossAppearEffect(), 0, true);
							cCustomPrefs.SetInt(PlayerPrefsString.GetIsShowMyunggeOpenEffect(), 0, true);
						}
						if (cTutorialManager.Instance.IsPossibleReceiveJumpingReward) {
							OnJumpingReward();
						} else {
							cNoticeNavigationManager.Instance.ShowNoticeNavigationByCheckNoti();
							CheckTapjoyPlacement();
						}
					}
				});
			}
		}
	}

	private void ShowNetherBossAppear() {
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Underworld_Boss");
		NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
	}

	private void ShowNetherWorldEnd(PopupBase.ResultHandler callback) {
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_UnderWorld_End");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cUINetherWorldEnd popup = obj.GetComponent<cUINetherWorldEnd>();
		popup.PlayAfterCallback = callback;
	}

	/// <summary>
	/// Blocks input for a fixed 8 seconds while the door effect plays, then destroys the effect and
	/// unlocks before running the callback.
	/// </summary>
	private IEnumerator AnimationMyunggeOpenDoor(LobbyDelegate callback = null) {
		ScreenLock.Instance.LockWithoutImg();
		GameObject open_hell_effect = cEffectManager.InstantiateEffect("myungge_door_open", true);
		yield return new WaitForSeconds(8f);
		Object.Destroy(open_hell_effect);
		ScreenLock.Instance.UnLock();
		if (callback != null) {
			callback();
		}
	}

	/// <summary>
	/// Because a refresh sets the flag again, resumes without any handler in between alternate.
	/// After CreateFinished, the first resume is skipped, the second refreshes, and the third is
	/// skipped. A user number of 0 or less skips the refresh without changing the flag.
	/// </summary>
	public override void onResume() {
		if (mbSkipOnResume) {
			mbSkipOnResume = false;
			return;
		}
		if (GlobalData.Instance.UserInfo.mUserNo <= 0) {
			return;
		}
		mbSkipOnResume = true;
		BuildMonthlyRewardUI();
		BuildJumpingRewardUI();
		CheckTalentSection();
		CheckGuildStruggleHotTimeUI();
		cUIRootPopup.checkAchieveAlert();
		QueryNotifyList();
		if (cTutorialManager.Instance.IsPossibleReceiveJumpingReward) {
			OnJumpingReward();
		}
	}

	/// <summary>
	/// NoRetry: a failed request is not retried automatically; ResultNotifyList handles the status.
	/// </summary>
	public void QueryNotifyList() {
		Protocol.GetAllNotifyList(new tNetworkReceiver(this, ResultNotifyList, cNetworkManager.ERetryType.NoRetry));
	}

	/// <summary>
	/// The local notify set is emptied before the status is checked, so any failure also drops the
	/// previous set. A 401 clears everything, refreshes the badges and still reports success. Other
	/// errors show a popup and report 0. On success each "list" entry adds its parsed noti_type;
	/// for example, an entry with noti_type 8 adds type 8. A response without "list" leaves the set
	/// empty but still refreshes.
	/// </summary>
	private void ResultNotifyList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback) {
		if (GlobalData.Instance.mNotifyInfo.mNotifyDic == null) {
			GlobalData.Instance.mNotifyInfo.mNotifyDic = new Dictionary<int, int>();
		} else {
			GlobalData.Instance.mNotifyInfo.mNotifyDic.Clear();
		}
		int status = res.Status;
		if (status != 200) {
			if (res.is_global_error) {
				next_step_callback(0);
				return;
			}
			if (status == 401) {
				GlobalData.Instance.mNotifyInfo.clearNotifyAll();
				updateNotifyInfo();
				next_step_callback(1);
			} else {
				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () => {
				};
				next_step_callback(0);
			}
			return;
		}
		LitJson.JsonData json = res.ResultJson;
		if (((IDictionary)json).Contains("list")) {
			LitJson.JsonData list = json["list"];
			for (int count = list.Count, i = 0; i < count; i++) {
				GlobalData.Instance.mNotifyInfo.addNotifyType(Util.ParseInt(list[i]["noti_type"]));
			}
		}
		updateNotifyInfo();
		next_step_callback(1);
	}

	/// <summary>
	/// Returns without calling next_step_callback when the next scene is not the lobby. A 401 or
	/// 403 hides the event-shop button and counts as success, and any other error shows a popup and
	/// reports 0. On success the button is shown only when is_open equals 1, and the left grid is
	/// repositioned if it is active.
	/// </summary>
	private void ResultEventShopOpen(tResult res, cNetworkManager.NextQueueDelegate next_step_callback) {
		if (SceneChanger.Instance.getNextScene() != "Lobby") {
			return;
		}
		int status = res.Status;
		if (status != 200) {
			if (res.is_global_error) {
				next_step_callback(0);
				return;
			}
			if (status == 401 || status == 403) {
				if (mEventShopButton != null) {
					mEventShopButton.SetActive(false);
				}
				next_step_callback(1);
			} else {
				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () => {
				};
				next_step_callback(0);
			}
			return;
		}
		LitJson.JsonData json = res.ResultJson;
		int isOpen = (int)json["is_open"];
		if (mEventShopButton != null) {
			mEventShopButton.SetActive(isOpen == 1);
		}
		if (mUIGrid != null || mUIGrid[UIGRID_LEFT] != null) {
			if (mUIGrid[UIGRID_LEFT].gameObject.activeSelf) {
				mUIGrid[UIGRID_LEFT].Reposition();
			}
		}
		next_step_callback(1);
	}

	/// <summary>
	/// this == null uses Unity's overloaded equality, which is true after the lobby is destroyed,
	/// so close callbacks that arrive late do nothing. Each badge follows IsNewContent for its
	/// content, and the int array selects a sub-entry, as with Battle {7}, {0}, {3} and {4}. The
	/// plunder badge instead reads server notify type 12 (_dNOTIFY_OBJ_FRIENDBOSS), and the mission
	/// badge is always off.
	/// </summary>
	public void updateNotifyInfo() {
		if (this == null || mNotiInfoObject == null || mNotiInfoObject.Length == 0) {
			return;
		}
		cNavigationManager navigation = cNavigationManager.Instance;
		mNotiInfoObject[_dNOTIFY_OBJ_HERO].SetActive(navigation.IsNewContent(cNavNewContentManager.EContent.Hero, new int[0]));
		mNotiInfoObject[_dNOTIFY_OBJ_LORD].SetActive(navigation.IsNewContent(cNavNewContentManager.EContent.Lord, new int[0]));
		GlobalData.cNotifyInfo notifyInfo = GlobalData.Instance.mNotifyInfo;
		mNotiInfoObject[_dNOTIFY_OBJ_ACHIEVE].SetActive(navigation.IsNewContent(cNavNewContentManager.EContent.Achieve, new int[0]));
		mNotiInfoObject[_dNOTIFY_OBJ_MESSAGE].SetActive(navigation.IsNewContent(cNavNewContentManager.EContent.Message, new int[0]));
		mNotiInfoObject[_dNOTIFY_OBJ_EXPLORE].SetActive(navigation.IsNewContent(cNavNewContentManager.EContent.Explorer, new int[0]));
		mNotiInfoObject[_dNOTIFY_OBJ_FRIEND].SetActive(navigation.IsNewContent(cNavNewContentManager.EContent.Friend, new int[0]));
		mNotiInfoObject[_dNOTIFY_OBJ_PLUNDER].SetActive(notifyInfo.isNotify(_dNOTIFY_OBJ_FRIENDBOSS));
		mNotiInfoObject[_dNOTIFY_OBJ_MONBOOK].SetActive(navigation.IsNewContent(cNavNewContentManager.EContent.Monbook, new int[] { 1 }));
		mNotiInfoObject[_dNOTIFY_OBJ_SHOP].SetActive(cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Shop, new int[0]));
		mNotiInfoObject[_dNOTIFY_OBJ_GUILD].SetActive(cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Guild, new int[0]));
		mNotiInfoObject[_dNOTIFY_OBJ_MISSION].SetActive(false);
		mNotiInfoObject[_dNOTIFY_OBJ_GIFT].SetActive(navigation.IsNewContent(cNavNewContentManager.EContent.Gift, new int[0]));
		mNotiInfoObject[_dNOTIFY_OBJ_FRIENDBOSS].SetActive(navigation.IsNewContent(cNavNewContentManager.EContent.Battle, new int[] { 7 }));
		mNotiInfoObject[_dNOTIFY_OBJ_PVP].SetActive(navigation.IsNewContent(cNavNewContentManager.EContent.Battle, new int[] { 0 }));
		mNotiInfoObject[_dNOTIFY_OBJ_DAILY_DUNGEON].SetActive(navigation.IsNewContent(cNavNewContentManager.EContent.DailyDungeon, new int[0]));
		mNotiInfoObject[_dNOTIFY_OBJ_BOSS_RAID].SetActive(navigation.IsNewContent(cNavNewContentManager.EContent.Raid, new int[0]));
		mNotiInfoObject[_dNOTIFY_OBJ_GUILD_SIEGE].SetActive(navigation.IsNewContent(cNavNewContentManager.EContent.Battle, new int[] { 3 }));
		mNotiInfoObject[_dNOTIFY_OBJ_INFINITE_TOWER].SetActive(navigation.IsNewContent(cNavNewContentManager.EContent.Battle, new int[] { 4 }));
		mNotiInfoObject[_dNOTIFY_OBJ_NEWLAND].SetActive(navigation.IsNewContent(cNavNewContentManager.EContent.NewLand, new int[0]));
		mNotiInfoObject[_dNOTIFY_OBJ_INVENTORY].SetActive(navigation.IsNewContent(cNavNewContentManager.EContent.Inventory, new int[0]));
		// Every guild war indicator follows the Guild sub-entry 1 flag.
		bool isGuildWarNew = navigation.IsNewContent(cNavNewContentManager.EContent.Guild, new int[] { 1 });
		for (int i = 0; i < mGuildWarNotiObject.Length; i++) {
			mGuildWarNotiObject[i].SetActive(isGuildWarNew);
		}
	}

	/// <summary>
	/// Toggles between the normal and hell backgrounds without changing any server state.
	/// </summary>
	private void doChangeBackground() {
		mbHell = !mbHell;
		changeBackground(mbHell);
	}

	private void doHideUIs() {
		mUIsObject.SetActive(!mUIsObject.activeSelf);
	}

	/// <summary>
	/// The normal and hell object arrays are always set to opposite visibility; the show-hell-movie
	/// flag is cleared on every call.
	/// </summary>
	private void changeBackground(bool isHell) {
		for (int i = 0; i < mBGNormalUIs.Length; i++) {
			mBGNormalUIs[i].SetActive(!isHell);
		}
		for (int i = 0; i < mBGHellUIs.Length; i++) {
			mBGHellUIs[i].SetActive(isHell);
		}
		if (GlobalData.Instance.mbShowHellMovie) {
			GlobalData.Instance.mbShowHellMovie = false;
		}
	}

	/// <summary>
	/// The bottom-right grid is repositioned after the toggle so the remaining buttons close the
	/// gap.
	/// </summary>
	private void UpdateNetherLandDungeon() {
		bool isDungeonOpen = GlobalData.Instance.HellGateOpen.is_dungeon_open;
		NetherLandButton.SetActive(isDungeonOpen);
		mUIGrid[UIGRID_BOTTOM_RIGHT].Reposition();
	}

	/// <summary>
	/// Tooltip flags are reset, the actors are built, and SetMal then takes them. For the NewLand
	/// loader, input stays locked until the 1.8 second loading teardown ends, then CreateFinished
	/// runs. Otherwise the teardown runs alongside, and CreateFinished follows WaitFrameDrop.
	/// </summary>
	private void init() {
		for (int i = 0; i < mbTooltipEnable.Length; i++) {
			mbTooltipEnable[i] = false;
		}
		List<cHeroInfo> heroList = getAlignHeroList();
		_MakeUserActorImmediately(heroList.ToArray());
		mRootHeroCamera = mHeroCamera;
		changeBackground(GlobalData.Instance.HellGateOpen.is_nether_open);
		SetBossOn();
		UpdateNetherLandDungeon();
		BuildMonthlyRewardUI();
		BuildJumpingRewardUI();
		CheckTalentSection();
		CheckGuildStruggleHotTimeUI();
		SetMal();
		cUIRootPopup.setEndNewLandLoadProcess();
		if (cUIRootPopup.mSceneLoaderType == cUIRootPopup._dSceneLoader_NewLand) {
			ScreenLock.Instance.LockWithoutImg();
			StartCoroutine(CoroutineManager.CoroutineWithCallback(this, DestroyLoadingObject(), () => {
				ScreenLock.Instance.UnLock();
				CreateFinished();
			}));
		} else {
			StartCoroutine(DestroyLoadingObject());
			ScreenLock.Instance.LockWithoutImg();
			LocalDefine.WaitFrameDrop(() => {
				ScreenLock.Instance.UnLock();
				CreateFinished();
			});
		}
	}

	/// <summary>
	/// When menu 68 is locked the indicators are left as they are; otherwise each non-null one
	/// mirrors IsHotTime.
	/// </summary>
	private void CheckGuildStruggleHotTimeUI() {
		if (cLockMenuManager.Instance.IsLock(68)) {
			return;
		}
		for (int i = 0; i < GuildStruggleHotTime.Length; i++) {
			if (GuildStruggleHotTime == null || GuildStruggleHotTime[i] == null) {
				continue;
			}
			GuildStruggleHotTime[i].SetActive(cGuildStruggleManager.Instance.IsHotTime);
		}
	}

	/// <summary>
	/// At most one toggle is on: the one whose index equals the current section cast to int. For
	/// example, section 2 turns on TalentToggle[2] only, and an out-of-range section turns all off.
	/// </summary>
	private void CheckTalentSection() {
		cTalentSectionManager talentSectionManager = GlobalData.Instance.UserInfo.TalentSectionManager;
		for (int i = 0; i < TalentToggle.Length; i++) {
			TalentToggle[i].value = i == (int)talentSectionManager.CurrentSection;
		}
	}

	/// <summary>
	/// The badges follow the raid new-content flag. The description is chosen in priority order:
	/// nether boss, then guild and event together, then guild alone, then event alone. With no new
	/// raid, the text is empty.
	/// </summary>
	private void SetBossOn() {
		bool isRaidNew = cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Raid, new int[0]);
		for (int i = 0; i < BossOn.Length; i++) {
			BossOn[i].SetActive(isRaidNew);
		}
		string desc = string.Empty;
		if (isRaidNew) {
			if (GlobalData.Instance.HellGateOpen.is_boss_open) {
				desc = DataString.Get("UI_TEXT_RAID_BOSS_ON_NETHER");
			} else if (GlobalData.Instance.BossRaidSimple.is_exist_guild_boss && GlobalData.Instance.BossRaidSimple.is_exist_event_boss) {
				desc = DataString.Get("UI_TEXT_RAID_BOSS_ON_EVENT_AND_GUILD");
			} else if (GlobalData.Instance.BossRaidSimple.is_exist_guild_boss) {
				desc = DataString.Get("UI_TEXT_RAID_BOSS_ON_GUILD");
			} else if (GlobalData.Instance.BossRaidSimple.is_exist_event_boss) {
				desc = DataString.Get("UI_TEXT_RAID_BOSS_ON_EVENT");
			}
		}
		BossOnDesc.text = desc;
	}

	/// <summary>
	/// Stops looping loading particles, waits 1.8 seconds so they can fade, then ends the loading
	/// progress.
	/// </summary>
	private IEnumerator DestroyLoadingObject() {
		cUIRootPopup.ParticleTryLoopFalse();
		yield return new WaitForSeconds(1.8f);
		cUIRootPopup.endLoadingProgress();
	}

	/// <summary>
	/// The ratio is floored to three decimals, which is 0.1 percent. 123/500 gives 0.246 and
	/// "24.6%", and 1/3 gives 0.333 and "33.3%". The division is floating point, so a limit_point
	/// of 0 yields Infinity or NaN rather than an exception.
	/// </summary>
	private void SetHellGateGage() {
		float ratio = (float)GlobalData.Instance.GuildDataInfo.NetherWorldValue.now_point / GlobalData.Instance.GuildDataInfo.NetherWorldValue.limit_point;
		float value = Mathf.Floor(ratio * 1000f) / 1000f;
		mNetherPercent.text = value.ToString("0.0%");
		mNetherBar.value = value;
	}

	/// <summary>
	/// Exactly one of the normal and rebuy markers is shown, by comparing remaining days with the
	/// pack's renewal bonus days. With 3 days left and a bonus at 5, the rebuy marker shows. Every
	/// remaining-day label gets the day count followed by the remain word.
	/// </summary>
	private void BuildMonthlyRewardUI() {
		if (GlobalData.Instance.UserInfo.IsHaveMyMonthlyShopInfo) {
			MetaData.tMyMonthlyShopInfoData myInfo = GlobalData.Instance.UserInfo.MyMonthlyShopInfoData;
			MetaData.tMonthlyShopData shopData = GameInfo.Instance.netShopManager.GetMonthlyShop(myInfo.monthly_cash_item_info_no);
			MonthlyRewardParent.SetActive(true);
			MonthlyNormal.SetActive(myInfo.remain_day >= shopData.renewal_bonus_day);
			MonthlyPossibleReBuy.SetActive(myInfo.remain_day < shopData.renewal_bonus_day);
			for (int i = 0; i < MonthlyRewardRemainDay.Length; i++) {
				MonthlyRewardRemainDay[i].text = LocalDefine.GetConcatString(new object[] { DataString.Get("UI_TEXT_REMAIN_TIME_DAY", new object[] { "<>TIME<>", myInfo.remain_day }), " ", DataString.Get("UI_TEXT_REMAIN_WORD") });
			}
		} else {
			MonthlyRewardParent.SetActive(false);
		}
	}

	/// <summary>
	/// The reward button is visible only while the tutorial manager reports the reward as
	/// ReceivePossible.
	/// </summary>
	private void BuildJumpingRewardUI() {
		cTutorialManager.EReceiveReward rewardFlag = cTutorialManager.Instance.JumpingRewardFlag;
		if (rewardFlag == cTutorialManager.EReceiveReward.ReceivePossible) {
			JumpingRewardParent.SetActive(true);
		} else {
			JumpingRewardParent.SetActive(false);
		}
	}

	/// <summary>
	/// The reward popup is initialised in one of two modes, chosen by whether the JunAttendance
	/// detail has a reward list. Badges refresh on close. A second placement is requested only when
	/// the user has no monthly pack.
	/// </summary>
	protected void doRewardPopup() {
		mbSkipOnResume = false;
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_RewardSystem");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cPopupReward popup = obj.GetComponent<cPopupReward>();
		if (popup != null) {
			tEventRewardDatailInfo detailInfo = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.JunAttendance);
			bool hasRewardList = detailInfo.reward_list != null;
			popup.Init(hasRewardList ? 27 : 2);
			popup.closedCallback = () => {
				updateNotifyInfo();
			};
		}
		TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.GiftClick);
		if (!GlobalData.Instance.UserInfo.IsHaveMyMonthlyShopInfo) {
			TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.JewelPack);
		}
	}

	private void OnPVPButton() {
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ChoicePVP");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cUIChoicePVP popup = obj.GetComponent<cUIChoicePVP>();
		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(obj, popup, false, (ICreateListener listener) => {
		});
		TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.PvpClick);
	}

	/// <summary>
	/// Blocked while menu _dNOTIFY_OBJ_PVP is locked. Otherwise notify type _dNOTIFY_OBJ_GIFT is
	/// cleared on the server. OnFinish unlocks the screen, marks the friend boss battle entry as
	/// seen, and loads FriendRaidList whether or not the request succeeded.
	/// </summary>
	private void OnFriendBossButton() {
		if (cLockMenuManager.Instance.IsLock(_dNOTIFY_OBJ_PVP)) {
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LOBBY_TOOLTIP_BATTLE"));
			return;
		}
		int notifyType = _dNOTIFY_OBJ_GIFT;
		ScreenLock.Instance.LockWithoutImg();
		Protocol.OnFinish = (bool is_success) => {
			ScreenLock.Instance.UnLock();
			if (cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Battle, new int[] { 7 })) {
				cNavNewContentManager.SetBattleUnlock(cNavNewContentManager.EBattleType.FriendBossRaid);
				cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Battle);
			}
			SceneChanger.LoadLevel("FriendRaidList");
		};
		Protocol.SetNotify(notifyType, new tNetworkReceiver(this, ResultSetNotify, cNetworkManager.ERetryType.ForceRetry));
		TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.powerfulenemyClick);
	}

	/// <summary>
	/// It returns early for either lock or when the user has no guild. Otherwise it marks the guild
	/// battle entry as seen, sets the core type, and loads the team lobby.
	/// </summary>
	private void OnSuppernssion() {
		if (cLockMenuManager.Instance.IsLock(_dNOTIFY_OBJ_INVENTORY)) {
			return;
		}
		if (cLockMenuManager.Instance.IsLock(69)) {
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_BATTLE_PLAYING_WEEKDAY"));
			return;
		}
		if (GlobalData.Instance.UserInfo.mGuildNo == 0) {
			return;
		}
		if (cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Battle, new int[] { 1 })) {
			cNavNewContentManager.SetBattleUnlock(cNavNewContentManager.EBattleType.GuildBattle);
			cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Battle);
		}
		GlobalData.Instance.CoreType = ECoreType.GuildBattle;
		SceneChanger.LoadLevel("GuildBattleTeamLobby");
		TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.SubjugationClick);
	}

	/// <summary>
	/// A user without a guild gets a message. The scene loads only when both chained queries, guild
	/// info and then the user's own struggle info, report Success; any other result leaves the user
	/// in the lobby without a message.
	/// </summary>
	private void OnSiegeButton() {
		if (GlobalData.Instance.UserInfo.mGuildNo == 0) {
			Popup.Show(DataString.Get("UI_TEXT_GUILD_STRUGGLE"), DataString.Get("UI_LABEL_GUILD_STRUGGLE_NOT_JOIN_GUILD"), Popup.Type.OK);
			return;
		}
		if (cLockMenuManager.Instance.IsLock(68)) {
			return;
		}
		// The same guild number is passed to the struggle query.
		int guildNo = GlobalData.Instance.UserInfo.mGuildNo;
		if (guildNo == 0) {
			return;
		}
		if (cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Battle, new int[] { 3 })) {
			cNavNewContentManager.SetBattleUnlock(cNavNewContentManager.EBattleType.GuildWar);
			cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Battle);
		}
		cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleInfo(guildNo, (cGuildStruggleQuery.EResult result) => {
			if (result == cGuildStruggleQuery.EResult.Success) {
				cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleMyInfo((cGuildStruggleQuery.EResult result2) => {
					if (result2 == cGuildStruggleQuery.EResult.Success) {
						GlobalData.Instance.CoreType = ECoreType.GuildStruggle;
						SceneChanger.LoadLevel("GuildStruggleLobby");
					}
				});
			}
		});
		TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.ScrambleClick);
	}

	/// <summary>
	/// lock_menu_info_no is captured by both callbacks; each sets it to its own menu id before
	/// checking the lock. When the menu is locked, the popup shows lockMenu.value[0] in place of
	/// the &lt;&gt;LEVEL&lt;&gt; token instead of loading the scene.
	/// </summary>
	private void OnTowerButton() {
		int lock_menu_info_no = 0;
		if (cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Battle, new int[] { 4 })) {
			cNavNewContentManager.SetBattleUnlock(cNavNewContentManager.EBattleType.InfinityTower);
			cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Battle);
		}
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Infinity_Select");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cPopupInfiniteTowerChoice popup = obj.GetComponent<cPopupInfiniteTowerChoice>();
		popup.OnOrdealSelectCallback = () => {
			lock_menu_info_no = _dNOTIFY_OBJ_GIFT;
			if (cLockMenuManager.Instance.IsLock(lock_menu_info_no)) {
				DataFormLockMenu lockMenu = GameData.Instance.mLockMenuInfo.Get(lock_menu_info_no);
				Popup.Show(DataString.Get("UI_TEXT_INFINITE_ORDEAL_IMPOSSIBLE_LOCK", new object[] { "<>LEVEL<>", lockMenu.value[0] }));
				return;
			}
			SceneChanger.LoadLevel("InfiniteOrdeal");
			TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.TrialGateway);
		};
		popup.OnChallengeSelectCallback = () => {
			lock_menu_info_no = _dNOTIFY_OBJ_BOSS_RAID;
			if (cLockMenuManager.Instance.IsLock(lock_menu_info_no)) {
				DataFormLockMenu lockMenu = GameData.Instance.mLockMenuInfo.Get(lock_menu_info_no);
				Popup.Show(DataString.Get("UI_TEXT_INFINITE_CHALLENGE_IMPOSSIBLE_LOCK", new object[] { "<>LEVEL<>", lockMenu.value[0] }));
				return;
			}
			SceneChanger.LoadLevel("InfiniteChallenge");
			TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.ChallengeGateway);
		};
		TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.InfiniteGatewayClick);
	}

	/// <summary>
	/// The raid battle entry is marked seen only when the notify request succeeded, but RaidSelect
	/// loads either way once OnFinish runs.
	/// </summary>
	private void OnRaidButton() {
		int notifyType = _dNOTIFY_OBJ_BOSS_RAID;
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = (bool is_success) => {
			ScreenLock.Instance.UnLock();
			if (is_success && cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Battle, new int[] { 2 })) {
				cNavNewContentManager.SetBattleUnlock(cNavNewContentManager.EBattleType.GuildBossRaid);
				cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Battle);
			}
			SceneChanger.LoadLevel("RaidSelect");
		};
		Protocol.SetNotify(notifyType, new tNetworkReceiver(this, ResultSetNotify, cNetworkManager.ERetryType.ForceRetry));
		TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.BossClick);
	}

	/// <summary>
	/// Marks the NewLand battle entry as seen if it is new, sets the core type and loads the
	/// NewLand lobby; menu 57 being locked stops it.
	/// </summary>
	private void OnNewLandButton() {
		if (cLockMenuManager.Instance.IsLock(57)) {
			return;
		}
		if (cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Battle, new int[] { 6 })) {
			cNavNewContentManager.SetBattleUnlock(cNavNewContentManager.EBattleType.NewLand);
			cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Battle);
		}
		GlobalData.Instance.CoreType = ECoreType.NewLand;
		SceneChanger.LoadLevel("NewLandLobby_New");
		TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.NewLand);
	}

	/// <summary>
	/// Any state other than ZOOM_IN switches to ZOOM_IN.
	/// </summary>
	private void doZoomInOrOut() {
		if (mZoomState == LobbyZoomState.ZOOM_IN) {
			SetZoom(LobbyZoomState.ZOOM_OUT);
		} else {
			SetZoom(LobbyZoomState.ZOOM_IN);
		}
	}

	/// <summary>
	/// Stores the state first, because UpdateZoom reads the static field; the animation plays from
	/// its start.
	/// </summary>
	public void SetZoom(LobbyZoomState zoom_state) {
		mZoomState = zoom_state;
		UpdateZoom(false);
	}

	/// <summary>
	/// Normalized time 1 jumps the clip to its end, which is used for the initial state; 0 plays
	/// the whole clip.
	/// </summary>
	public void UpdateZoom(bool is_first = false) {
		float normalizedTime;
		if (is_first) {
			normalizedTime = 1f;
		} else {
			normalizedTime = 0f;
		}
		switch (mZoomState) {
		case LobbyZoomState.ZOOM_IN:
			StartCoroutine(ZoomInAnimation(normalizedTime));
			break;
		case LobbyZoomState.ZOOM_OUT:
			StartCoroutine(ZoomOutAnimation(normalizedTime));
			break;
		}
	}

	/// <summary>
	/// Locks input and the zoom collider, plays the clip from normalized_time, and tweens the stage
	/// over the remaining time. For example, a 1.5 second clip gives a wait of 1.5 seconds at time
	/// 0, and 0 at time 1, with no yield. It then restores input, shows the HUD and the zoom-out
	/// sprite, and runs the lock menu check after a frame drop. The finish callback is cleared
	/// before being invoked, so one it sets while running is kept for the next zoom.
	/// </summary>
	private IEnumerator ZoomInAnimation(float normalized_time = 0f) {
		ScreenLock.Instance.LockNothingImage();
		mZoomInOutBoxCollider.enabled = false;
		AnimationClip clip = mLobbyAnimation.GetClip("Lobby_ZoomIn");
		mLobbyAnimation.Play("Lobby_ZoomIn");
		AnimationState state = mLobbyAnimation["Lobby_ZoomIn"];
		state.normalizedTime = normalized_time;
		ZoomInUnitCamera(clip.length - clip.length * normalized_time);
		mZoomOutButton.SetActive(false);
		float wait_time = clip.length - clip.length * normalized_time;
		if (wait_time > 0f) {
			yield return new WaitForSeconds(wait_time);
		}
		ScreenLock.Instance.UnLock();
		mZoomInOutBoxCollider.enabled = true;
		mZoomInButton.SetActive(true);
		mHUDParent.SetActive(true);
		mSprToZoomIn.gameObject.SetActive(false);
		mSprToZoomOut.gameObject.SetActive(true);
		LocalDefine.WaitFrameDrop(cLockMenuManager.Instance.Run);
		if (ZoomFinishCallback != null) {
			ZoomFinishDelegate callback = ZoomFinishCallback;
			ZoomFinishCallback = null;
			callback();
		}
	}

	/// <summary>
	/// Mirrors ZoomInAnimation with the zoom-out clip. The HUD is hidden here rather than at the
	/// end, so it stays off while zoomed out.
	/// </summary>
	private IEnumerator ZoomOutAnimation(float normalized_time = 0f) {
		ScreenLock.Instance.LockNothingImage();
		mZoomInOutBoxCollider.enabled = false;
		AnimationClip clip = mLobbyAnimation.GetClip("Lobby_ZoomOut");
		mLobbyAnimation.Play("Lobby_ZoomOut");
		AnimationState state = mLobbyAnimation["Lobby_ZoomOut"];
		state.normalizedTime = normalized_time;
		ZoomOutUnitCamera(clip.length - clip.length * normalized_time);
		mZoomInButton.SetActive(false);
		mHUDParent.SetActive(false);
		float wait_time = clip.length - clip.length * normalized_time;
		if (wait_time > 0f) {
			yield return new WaitForSeconds(wait_time);
		}
		ScreenLock.Instance.UnLock();
		mZoomInOutBoxCollider.enabled = true;
		mZoomOutButton.SetActive(true);
		mSprToZoomIn.gameObject.SetActive(true);
		mSprToZoomOut.gameObject.SetActive(false);
		LocalDefine.WaitFrameDrop(cLockMenuManager.Instance.Run);
		if (ZoomFinishCallback != null) {
			ZoomFinishDelegate callback = ZoomFinishCallback;
			ZoomFinishCallback = null;
			callback();
		}
	}

	/// <summary>
	/// Tweens the stage parent back to zero local position and rotation and unit x/y scale, over
	/// the given time with sine easing.
	/// </summary>
	private void ZoomInUnitCamera(float _time) {
		Vector3 position = new Vector3(0f, 0f, 0f);
		iTween.MoveTo(mPositionParent, iTween.Hash("position", position, "time", _time, "islocal", true, "easetype", iTween.EaseType.easeInOutSine));
		iTween.RotateTo(mPositionParent, iTween.Hash("x", 0f, "y", 0f, "z", 0f, "time", _time, "islocal", true, "easetype", iTween.EaseType.easeInOutSine));
		iTween.ScaleTo(mPositionParent, iTween.Hash("x", 1f, "y", 1f, "time", _time, "islocal", true, "easetype", iTween.EaseType.easeInOutSine));
	}

	/// <summary>
	/// Tweens the stage parent to an offset, tilted pose at 0.55 x/y scale, the zoomed-out layout.
	/// </summary>
	private void ZoomOutUnitCamera(float _time) {
		Vector3 position = new Vector3(0.66f, -0.71f, -0.03f);
		iTween.MoveTo(mPositionParent, iTween.Hash("position", position, "time", _time, "islocal", true, "easetype", iTween.EaseType.easeInOutSine));
		iTween.RotateTo(mPositionParent, iTween.Hash("x", 7f, "y", 8f, "z", 3f, "time", _time, "islocal", true, "easetype", iTween.EaseType.easeInOutSine));
		iTween.ScaleTo(mPositionParent, iTween.Hash("x", 0.55f, "y", 0.55f, "time", _time, "islocal", true, "easetype", iTween.EaseType.easeInOutSine));
	}

	/// <summary>
	/// Every HUD is disabled first, so slots with no actor stay hidden. Only formation indexes
	/// below 5 are built. A hero whose actor cannot be made is skipped, so list index and formation
	/// index can differ. For example, heroes [A, null, B] give A (0, 0) and B (1, 2) as the Init
	/// arguments.
	/// </summary>
	protected void _MakeUserActorImmediately(cHeroInfo[] heros) {
		mListActorInfo = new List<myActorInfo>();
		for (int i = 0; i < mHUD.Length; i++) {
			if (mHUD[i] != null) {
				mHUD[i].setEnable(false);
			}
		}
		for (int i = 0; i < heros.Length; i++) {
			if (heros[i] == null) {
				continue;
			}
			// Guards mHUD and the five-slot layout against longer lists.
			if (i >= 5) {
				continue;
			}
			mActorManager.LoadActorImmediately(heros[i].hero_data, heros[i].BossType, heros[i].CostumeInfo.costume_info_no);
			cActor actor = mActorManager.MakeActor(heros[i].hero_data, heros[i].BossType, heros[i].CostumeInfo.costume_info_no, true);
			if (actor == null) {
				continue;
			}
			// The actor is parked at the stage slot mapped from its formation cell, faces that
			// slot's look target, and takes the slot's layer so the hero camera renders it.
			int lobbyPos = GetConvertGetLobbyPos(heros[i].position);
			mActorManager.SetUserActor(heros[i].position.x, heros[i].position.y, actor);
			mListActorInfo.Add(new myActorInfo(actor, lobbyPos));
			actor.SetBattleView(null);
			actor.transform.parent = mPositions[lobbyPos].transform;
			actor.transform.localPosition = Vector3.zero;
			actor.transform.LookAt(mFrontLookAt[lobbyPos].transform.position);
			actor.SetActorInfo(heros[i]);
			if (GlobalData.Instance.HellGateOpen.is_nether_open) {
				actor.setNetherWorldColor();
			}
			NGUITools.SetLayer(actor.gameObject, mPositions[lobbyPos].layer);
			cCallevoLobbyActor lobbyActor = actor.gameObject.AddComponent<cCallevoLobbyActor>();
			lobbyActor.Init(this, mListActorInfo.Count - 1, i);
			BoxCollider boxCollider = actor.gameObject.AddComponent<BoxCollider>();
			boxCollider.center = new Vector3(0f, 1f, 0f);
			boxCollider.size = new Vector3(1f, 1.6f, 1f);
			GlobalData.TempSetScale(actor, 1f);
			// Formation index 2 additionally turns toward getFrontLookPosition(2), which is looked
			// up by formation index, not by lobbyPos.
			if (i == 2) {
				actor.transform.LookAt(getFrontLookPosition(i));
				lobbyActor.Init(this, mListActorInfo.Count - 1, i);
			}
			mHUD[i].setData(actor, mHeroCamera, mUICamera);
		}
	}

	/// <summary>
	/// A current group whose sort number is not 2 to 5 is replaced by group index 2 before reading.
	/// The result always has exactly 5 entries, padded with null. For example, 3 locations give
	/// [h0, h1, h2, null, null].
	/// </summary>
	private List<cHeroInfo> getAlignHeroList() {
		List<cHeroInfo> heroList = new List<cHeroInfo>();
		int sortNo = cPlacementGroupManager.Instance.getCurrentGroupIndexToSortNo();
		if (sortNo != 2 && sortNo != 3 && sortNo != 4 && sortNo != 5) {
			cPlacementGroupManager.Instance.setCurrentGroupIndex(2);
		}
		cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());
		List<cBattleLocationInfo> locations = cGlobalPlacement.Instance.GetLocations();
		cHeroInfo hero = null;
		for (int i = 0; i < 5; i++) {
			if (i < locations.Count) {
				hero = locations[i].Hero;
				heroList.Add(hero);
			} else {
				heroList.Add(null);
			}
		}
		return heroList;
	}

	/// <summary>
	/// Matches by HeroInfo reference, not by hero number, and returns the first match or null.
	/// </summary>
	private cActor getActorByList(List<cActor> actors, cHeroInfo hero) {
		for (int i = 0; i < actors.Count; i++) {
			if (actors[i].HeroInfo == hero) {
				return actors[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Re-places the existing actors on the current formation without creating new ones. A hero
	/// with no matching existing actor is dropped from mListActorInfo. Each actor must already
	/// carry a cCallevoLobbyActor, because it is fetched, not added.
	/// </summary>
	private void updateActors() {
		cHeroInfo[] heros = getAlignHeroList().ToArray();
		List<cActor> actors = new List<cActor>();
		for (int i = 0; i < mListActorInfo.Count; i++) {
			myActorInfo actorInfo = mListActorInfo[i];
			actors.Add(actorInfo.mActor);
		}
		mListActorInfo = new List<myActorInfo>();
		for (int i = 0; i < heros.Length; i++) {
			if (heros[i] == null) {
				continue;
			}
			if (i >= 5) {
				continue;
			}
			cActor actor = getActorByList(actors, heros[i]);
			if (actor == null) {
				continue;
			}
			int lobbyPos = GetConvertGetLobbyPos(heros[i].position);
			mListActorInfo.Add(new myActorInfo(actor, lobbyPos));
			actor.transform.parent = mPositions[lobbyPos].transform;
			actor.transform.localPosition = Vector3.zero;
			actor.transform.LookAt(mFrontLookAt[lobbyPos].transform.position);
			cCallevoLobbyActor lobbyActor = actor.gameObject.GetComponent<cCallevoLobbyActor>();
			lobbyActor.Init(this, mListActorInfo.Count - 1, i);
			BoxCollider boxCollider = actor.gameObject.AddComponent<BoxCollider>();
			boxCollider.center = new Vector3(0f, 1f, 0f);
			boxCollider.size = new Vector3(1f, 1.6f, 1f);
			GlobalData.TempSetScale(actor, 1f);
			if (i == 2) {
				lobbyActor.Init(this, mListActorInfo.Count - 1, i);
			}
			mHUD[i].setData(actor, mHeroCamera, mUICamera);
		}
	}

	/// <summary>
	/// Returns a world position: the main stage point when mPosType is 0, otherwise the slot's
	/// front marker.
	/// </summary>
	protected Vector3 getFrontPosition(int pos) {
		if (mPosType == 0) {
			return mPositionMainStage.transform.position;
		}
		return mFrontPositions[pos].transform.position;
	}

	protected Vector3 getFrontLookPosition(int pos) {
		if (mPosType == 0) {
			return mPositionMainStage.transform.position;
		}
		return mFrontLookAt[pos].transform.position;
	}

	/// <summary>
	/// Ignored when pos is past the end of mListActorInfo. iTween's oncomplete calls moveComplete
	/// with pos + 1 going forward and -(pos + 1) going back, so index 0 can still carry a
	/// direction; pos 2 sends 3 or -3. Exceptions are swallowed, so a failed move leaves the actor
	/// where it is.
	/// </summary>
	protected void tryMove(int pos, bool bForward) {
		if (mListActorInfo.Count == 0 || mListActorInfo.Count - 1 < pos) {
			return;
		}
		try {
			cActor actor = mListActorInfo[pos].mActor;
			if (bForward) {
				mPrePosition = mPositions[pos].transform.position;
				Vector3 frontPosition = getFrontPosition(pos);
				actor.transform.LookAt(getFrontLookPosition(pos));
				iTween.MoveTo(actor.gameObject, iTween.Hash("position", frontPosition, "time", 0.3f, "easetype", iTween.EaseType.linear, "oncomplete", "moveComplete", "oncompletetarget", gameObject, "oncompleteparams", pos + 1));
			} else {
				actor.transform.LookAt(mPrePosition);
				iTween.MoveTo(actor.gameObject, iTween.Hash("position", mPrePosition, "time", 0.3f, "easetype", iTween.EaseType.linear, "oncomplete", "moveComplete", "oncompletetarget", gameObject, "oncompleteparams", -(pos + 1)));
			}
			if (actor != null) {
				actor.Run(false);
			}
		} catch (System.Exception) {
		}
	}

	/// <summary>
	/// Decodes the signed value from tryMove with its absolute value minus 1, then releases
	/// mbLockMove and returns the actor to idle facing its front look target.
	/// </summary>
	protected void moveComplete(int pos) {
		int index = pos < 0 ? -pos : pos;
		cActor actor = mListActorInfo[index - 1].mActor;
		mbLockMove = false;
		if (actor != null) {
			actor.transform.LookAt(mFrontLookAt[index - 1].transform.position);
			actor.Idle(false);
		}
	}

	protected void getBossRaidInfo() {
		resultBossRaidInfo(null);
	}

	protected void resultBossRaidInfo(Result res) {
	}

	/// <summary>
	/// Blocked while menu 1 is locked. Otherwise it opens the lord talent popup and refreshes
	/// badges when it closes.
	/// </summary>
	protected void doLord() {
		if (cLockMenuManager.Instance.IsLock(1)) {
			return;
		}
		mbSkipOnResume = false;
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_LordTalent");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cCallevoLordTalent popup = obj.GetComponent<cCallevoLordTalent>();
		if (popup != null) {
			popup.Init();
			popup.closedCallback = () => {
				updateNotifyInfo();
			};
		}
		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(obj, popup, false, (ICreateListener listener) => {
		});
		TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.monarchClick);
	}

	/// <summary>
	/// The lobby placement is always requested. At most one growth-pack placement follows: the
	/// first package, in dictionary order, whose group is 101 with level 0 to the buy limit, or 102
	/// within its low and high limits, and that is not yet bought. For example, lord level 15 with
	/// a 101 limit of 20 and the package unbought requests GrowthPack and stops.
	/// </summary>
	public void CheckTapjoyPlacement() {
		TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.EnterLobby);
		foreach (KeyValuePair<int, MetaData.tLordGrowthPackageData> pair in GameInfo.Instance.netShopManager.LordGrowthPackageList) {
			int lowLevel = 0;
			int highLevel = 0;
			int lordLevel = GlobalData.Instance.UserInfo.LordInfo.Level;
			MetaData.tLordGrowthPackageData package = GameInfo.Instance.netShopManager.GetGrowthPackage(pair.Value.shop_group_no);
			switch (pair.Value.shop_group_no) {
			case 101:
				highLevel = cDataUtil.GetConstant("lord_growth_package_buy_limit_level");
				if (lordLevel >= lowLevel && lordLevel <= highLevel && package != null && !package.is_already_buy) {
					TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.GrowthPack);
					return;
				}
				break;
			case 102:
				lowLevel = cDataUtil.GetConstant("lord_growth_package2_buy_low_limit_level");
				highLevel = cDataUtil.GetConstant("lord_growth_package2_buy_high_limit_level");
				if (lordLevel >= lowLevel && lordLevel <= highLevel && package != null && !package.is_already_buy) {
					TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.GrowthPack2);
					return;
				}
				break;
			}
		}
	}

	protected void doOption() {
		mbSkipOnResume = false;
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_GameOption");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cGameOption popup = obj.GetComponent<cGameOption>();
		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(obj, popup, false, (ICreateListener listener) => {
		});
	}

	private void doExplore() {
		Util.ShowMenuLockDevPopup();
	}

	/// <summary>
	/// On success the notify type comes from the request's input JSON, not from the response, and
	/// only that type is cleared locally. Every failure reports 0 without a popup.
	/// </summary>
	private void ResultSetNotify(tResult res, cNetworkManager.NextQueueDelegate next_step_callback) {
		int status = res.Status;
		if (status != 200) {
			if (res.is_global_error) {
				next_step_callback(0);
				return;
			}
			next_step_callback(0);
			return;
		}
		LitJson.JsonData input = LitJson.JsonMapper.ToObject(res.Input);
		int notiType = (int)input["noti_type"];
		GlobalData.Instance.mNotifyInfo.clearNotifyType(notiType);
		next_step_callback(1);
	}

	/// <summary>
	/// Menu 2 being locked shows a notice. After a day change, special field data is refetched and
	/// navigation happens only if that succeeds; otherwise it navigates at once.
	/// </summary>
	private void DoDailyDungeon() {
		if (cLockMenuManager.Instance.IsLock(2)) {
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LOBBY_TOOLTIP_DAILY_DUNGEON"));
			return;
		}
		if (b_IsDayChanged) {
			Protocol.OnFinish = (bool is_success) => {
				ScreenLock.Instance.UnLock();
				if (is_success) {
					cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.BattleField_Daily);
					TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.DailyDungeonClick);
				}
			};
			Protocol.SpecialFieldData(new tNetworkReceiver(this, ResultSpecialFieldData, cNetworkManager.ERetryType.ForceRetry));
		} else {
			cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.BattleField_Daily);
			TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.DailyDungeonClick);
		}
	}

	/// <summary>
	/// The achievement list is fetched first; the popup coroutine starts and input unlocks only in
	/// that callback.
	/// </summary>
	private void doAchievement() {
		mbSkipOnResume = false;
		ScreenLock.Instance.LockWithoutImg();
		GlobalData.Instance.UserInfo.mAchieve.AchieveList(() => {
			StartCoroutine(ieDoAchievement());
			ScreenLock.Instance.UnLock();
		});
	}

	/// <summary>
	/// The opening tween and touch lock start at end of frame, after setData has run on the new
	/// popup.
	/// </summary>
	private IEnumerator ieDoAchievement() {
		GameObject achievePrefab = LocalDefine.GetPopupPrefab("Popup_Achieve");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, achievePrefab);
		cUIAchieve ui = obj.GetComponent<cUIAchieve>();
		ui.setData();
		ui.closedCallback = () => {
			updateNotifyInfo();
		};
		yield return new WaitForEndOfFrame();
		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(obj, ui, false, (ICreateListener listener) => {
		});
	}

	/// <summary>
	/// MyGuildInfo and MyGuildDetailInfo are rebuilt from the same JSON only when the fetched guild
	/// is the user's own. CurrentGuildDetailInfo is set for any successful fetch. Errors report 0
	/// only after the popup's OK.
	/// </summary>
	private void ResultGuildInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback) {
		int status = res.Status;
		if (status != 200) {
			if (res.is_global_error) {
				next_step_callback(0);
				return;
			}
			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () => {
				next_step_callback(0);
			};
			return;
		}
		GuildInfo guildInfo = new GuildInfo();
		guildInfo.Build(res.ResultJson);
		if (guildInfo.guild_no == GlobalData.Instance.GuildDataInfo.MyGuildInfo.guild_no) {
			GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build(res.ResultJson);
			GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo = guildInfo;
		}
		GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo = guildInfo;
		next_step_callback(1);
	}

	/// <summary>
	/// Without a guild, the user's info is fetched first, because the user may have joined in the
	/// meantime. OnFinish is replaced inside the first handler, so the attendance and guild
	/// requests get their own completion step before the popup opens. With a guild, menu 5's lock
	/// is checked only after the data arrives.
	/// </summary>
	protected void doGuild() {
		int guild_no = GlobalData.Instance.UserInfo.mGuildNo;
		if (guild_no == 0) {
			if (cLockMenuManager.Instance.IsLock(5)) {
				return;
			}
			ScreenLock.Instance.LockNetwork();
			Protocol.OnFinish = (bool is_success) => {
				ScreenLock.Instance.UnLock();
				if (is_success) {
					GlobalData.Instance.GuildDataInfo.GuildProtocolTimeCheck.SetPrevConnectTime();
					guild_no = GlobalData.Instance.UserInfo.mGuildNo;
					if (guild_no > 0) {
						ScreenLock.Instance.LockNetwork();
						Protocol.OnFinish = (bool is_success2) => {
							ScreenLock.Instance.UnLock();
							if (is_success2) {
								mbSkipOnResume = false;
								GameObject guildPrefab = LocalDefine.GetPopupPrefab("Popup_Guild_Lobby");
								GameObject guildObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, guildPrefab);
								LocalDefine.WaitFrameDropWithTweenAutoTouchLock(guildObj, guildObj.GetComponent<cGuildPopup>(), false, (ICreateListener listener) => {
								});
							}
						};
						Protocol.GuildSetAttendance(new tNetworkReceiver(this, ResultGuildSetAttendance, cNetworkManager.ERetryType.ForceRetry));
						Protocol.GuildMyInfo(new tNetworkReceiver(this, ResultGuildMyInfo, cNetworkManager.ERetryType.ForceRetry));
						Protocol.GuildInfo(guild_no, new tNetworkReceiver(this, ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry));
					} else {
						mbSkipOnResume = false;
						GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Guild_Lobby");
						GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
						LocalDefine.WaitFrameDropWithTweenAutoTouchLock(obj, obj.GetComponent<cGuildPopup>(), false, (ICreateListener listener) => {
						});
					}
				}
			};
			Protocol.GuildMyInfo(new tNetworkReceiver(this, ResultGuildMyInfo, cNetworkManager.ERetryType.ForceRetry));
		} else {
			ScreenLock.Instance.LockNetwork();
			Protocol.OnFinish = (bool is_success) => {
				ScreenLock.Instance.UnLock();
				if (is_success) {
					GlobalData.Instance.GuildDataInfo.GuildProtocolTimeCheck.SetPrevConnectTime();
					if (cLockMenuManager.Instance.IsLock(5)) {
						return;
					}
					mbSkipOnResume = false;
					GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Guild_Lobby");
					GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
					LocalDefine.WaitFrameDropWithTweenAutoTouchLock(obj, obj.GetComponent<cGuildPopup>(), false, (ICreateListener listener) => {
					});
				}
			};
			int attendanceDay = cCustomPrefs.GetInt(PlayerPrefsString.GetGuildAttendanceDate(), 0);
			// Only the day of month is stored and compared, so a stored 14 matches the 14th of any
			// month. The request is then skipped only if attendance data is already loaded.
			bool isAttendedToday = attendanceDay == System.DateTime.Now.Day;
			if (!isAttendedToday || GlobalData.Instance.GuildDataInfo.GuildAttendanceData == null) {
				Protocol.GuildSetAttendance(new tNetworkReceiver(this, ResultGuildSetAttendance, cNetworkManager.ERetryType.ForceRetry));
			}
			Protocol.GuildMyInfo(new tNetworkReceiver(this, ResultGuildMyInfo, cNetworkManager.ERetryType.ForceRetry));
			Protocol.GuildInfo(guild_no, new tNetworkReceiver(this, ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry));
		}
		TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.GuildClick);
	}

	/// <summary>
	/// A fresh GuildMyInfo replaces the old one, so no fields carry over between fetches.
	/// </summary>
	private void ResultGuildMyInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback) {
		int status = res.Status;
		if (status != 200) {
			if (res.is_global_error) {
				next_step_callback(0);
				return;
			}
			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () => {
				next_step_callback(0);
			};
			return;
		}
		LitJson.JsonData json = res.ResultJson;
		GlobalData.Instance.GuildDataInfo.MyGuildInfo = new GuildMyInfo();
		GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build(json);
		next_step_callback(1);
	}

	/// <summary>
	/// Status 402 is treated as success and builds attendance data from the response, but does not
	/// write the prefs timestamps. On 200 the current Unix time and day of month are stored before
	/// the data is rebuilt.
	/// </summary>
	private void ResultGuildSetAttendance(tResult res, cNetworkManager.NextQueueDelegate next_step_callback) {
		int status = res.Status;
		if (status != 200) {
			if (res.is_global_error) {
				next_step_callback(0);
				return;
			}
			if (status == 402) {
				GlobalData.Instance.GuildDataInfo.GuildAttendanceData = new tGuildAttendanceData();
				GlobalData.Instance.GuildDataInfo.GuildAttendanceData.Build(res.ResultJson);
				next_step_callback(1);
				return;
			}
			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () => {
				next_step_callback(0);
			};
			return;
		}
		LitJson.JsonData json = res.ResultJson;
		cCustomPrefs.SetInt(PlayerPrefsString.GetGuildAttendanceActionTime(), cTime.Now_Unix, true);
		cCustomPrefs.SetInt(PlayerPrefsString.GetGuildAttendanceDate(), System.DateTime.Now.Day, true);
		GlobalData.Instance.GuildDataInfo.GuildAttendanceData = new tGuildAttendanceData();
		GlobalData.Instance.GuildDataInfo.GuildAttendanceData.Build(json);
		next_step_callback(1);
	}

	/// <summary>
	/// The lobby reward button is rebuilt when the popup starts closing.
	/// </summary>
	private void OnJumpingReward() {
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_JumpingReward");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cUIJumpingReward popup = obj.GetComponent<cUIJumpingReward>();
		popup.prevCloseCallback = BuildJumpingRewardUI;
	}

	/// <summary>
	/// months is an integer division. max_sequence 45 with 30 or more days left gives the trial
	/// popup, and 45 with 10 days left gives the regular one. Exactly 30 gives the regular one,
	/// because it is not above 30; 60 gives 2 months and the regular one; 20 gives the trial one.
	/// </summary>
	protected void OnMonthlyReward() {
		if (!GlobalData.Instance.UserInfo.IsHaveMyMonthlyShopInfo) {
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_MONTHLY_REWARD_END_DESC"));
			return;
		}
		mbSkipOnResume = false;
		int maxSequence = GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.max_sequence;
		int months = maxSequence / 30;
		if (maxSequence > 30 && months == 1 && GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.remain_day >= 30) {
			GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Month_Attendance_Trial");
			NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		} else if (GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.max_sequence >= 30) {
			GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Month_Attendance");
			NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		} else {
			GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Month_Attendance_Trial");
			NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		}
	}

	/// <summary>
	/// Blocked while menu 25 is locked. When the hero screen closes, the lobby actors are rebuilt
	/// from the possibly changed formation, and the leader display updates.
	/// </summary>
	protected void doHero() {
		if (cLockMenuManager.Instance.IsLock(25)) {
			return;
		}
		mbSkipOnResume = false;
		GlobalData.Instance.CoreType = ECoreType.None;
		cUIHeroManagement heroManagement = cUIHeroManagement.MakeHeroManagement(cUIHeroManagementController.tHeroManagementGroupData.EType.Mission, cPlacementGroupManager.Instance.GetCurrentGroupIndex());
		heroManagement.prevCloseCallback = () => {
			List<cHeroInfo> heroList = getAlignHeroList();
			UpdateUserActorImmediately(heroList);
			if (mUIUserInfo != null) {
				mUIUserInfo.UpdateLeader();
			}
		};
		TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.EnterHero);
	}

	private void OnCostume() {
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Costume");
		NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
	}

	/// <summary>
	/// Shares the shop lock check with OnShopSelect and doShop through the value of
	/// _dNOTIFY_OBJ_INFINITE_TOWER.
	/// </summary>
	private void OnSummonShop() {
		if (cLockMenuManager.Instance.IsLock(_dNOTIFY_OBJ_INFINITE_TOWER)) {
			return;
		}
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Shop_Hero");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cUISummonShop popup = obj.GetComponent<cUISummonShop>();
		popup.prevCloseCallback = updateNotifyInfo;
		TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.ShopClick2);
	}

	private void OnShopSelect() {
		if (cLockMenuManager.Instance.IsLock(_dNOTIFY_OBJ_INFINITE_TOWER)) {
			return;
		}
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Shop_Select");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cUIShopSelect popup = obj.GetComponent<cUIShopSelect>();
		// Closing the shop rebuilds the lobby actors, so heroes or costumes changed there appear
		// immediately.
		popup.prevCloseCallback = () => {
			List<cHeroInfo> heroList = getAlignHeroList();
			UpdateUserActorImmediately(heroList);
			if (mUIUserInfo != null) {
				mUIUserInfo.UpdateLeader();
			}
		};
		TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.ShopClick);
	}

	/// <summary>
	/// The cleared-stage list is refreshed before entering. Only on success are the enter type and
	/// core type set and BattleField loaded.
	/// </summary>
	private void DoNetherDungeon() {
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = (bool is_success) => {
			ScreenLock.Instance.UnLock();
			if (is_success) {
				cBattleField.EnterType = cBattleField.eEnterType.NetherWorld;
				GlobalData.Instance.CoreType = ECoreType.Normal;
				ATManager.getInstance().ShowSubContent();
				SceneChanger.LoadLevel("BattleField");
			}
		};
		Protocol.FieldClearList(new tNetworkReceiver(this, ResultFieldList, cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// Clears the locally cleared stages, then adds each number in "stages" with false as the
	/// second argument.
	/// </summary>
	private void ResultFieldList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback) {
		int status = res.Status;
		if (status != 200) {
			if (res.is_global_error) {
				next_step_callback(0);
				return;
			}
			Popup.Show(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () => {
				next_step_callback(0);
			};
			return;
		}
		cFieldData field = GlobalData.Instance.UserInfo.mField;
		field.FormatClearStage();
		LitJson.JsonData stages = res.ResultJson["stages"];
		for (int count = stages.Count, i = 0; i < count; i++) {
			field.AddClearStage((int)stages[i], false);
		}
		next_step_callback(1);
	}

	/// <summary>
	/// Maps the four corners and centre of the 3x3 formation grid to slots: (2,0) to 0, (2,2) to 1,
	/// (1,1) to 2, (0,2) to 3 and (0,0) to 4. Any other cell falls back to 0, so such a hero shares
	/// slot 0.
	/// </summary>
	private int GetConvertGetLobbyPos(Point2D pos) {
		if (pos.x == 2 && pos.y == 0) {
			return 0;
		}
		if (pos.x == 0 && pos.y == 0) {
			return 4;
		}
		if (pos.x == 1 && pos.y == 1) {
			return 2;
		}
		if (pos.x == 2 && pos.y == 2) {
			return 1;
		}
		if (pos.x == 0 && pos.y == 2) {
			return 3;
		}
		return 0;
	}

	/// <summary>
	/// The parent transform is saved, reset to identity while actors are rebuilt, and restored at
	/// the end, so world-space LookAt calls here see the identity layout. Old actors are destroyed
	/// and their HUDs disabled first, by list index. Unlike _MakeUserActorImmediately, this loop
	/// has no index limit and relies on the list having five entries.
	/// </summary>
	protected void UpdateUserActorImmediately(List<cHeroInfo> herosList) {
		Vector3 eulerAngles = mPositionParent.transform.eulerAngles;
		Vector3 localPosition = mPositionParent.transform.localPosition;
		Vector3 localScale = mPositionParent.transform.localScale;
		mPositionParent.transform.localPosition = Vector3.zero;
		mPositionParent.transform.eulerAngles = Vector3.zero;
		mPositionParent.transform.localScale = Vector3.one;
		for (int i = 0; i < mListActorInfo.Count; i++) {
			if (mListActorInfo[i] != null) {
				Object.Destroy(mListActorInfo[i].mActor.gameObject);
				mListActorInfo[i] = null;
				mHUD[i].setEnable(false);
			}
		}
		cHeroInfo[] heros = herosList.ToArray();
		mListActorInfo = new List<myActorInfo>();
		for (int i = 0; i < heros.Length; i++) {
			if (heros[i] == null) {
				continue;
			}
			mActorManager.LoadActorImmediately(heros[i].hero_data, heros[i].BossType, heros[i].CostumeInfo.costume_info_no);
			cActor actor = mActorManager.MakeActor(heros[i].hero_data, heros[i].BossType, heros[i].CostumeInfo.costume_info_no, true);
			if (actor == null) {
				continue;
			}
			int lobbyPos = GetConvertGetLobbyPos(heros[i].position);
			mListActorInfo.Add(new myActorInfo(actor, lobbyPos));
			mActorManager.SetUserActor(heros[i].position.x, heros[i].position.y, actor);
			actor.SetBattleView(null);
			actor.transform.parent = mPositions[lobbyPos].transform;
			actor.transform.localPosition = Vector3.zero;
			// hero_data.size is a percentage, so 120 gives scale 1.2; a known costume with its own
			// size overrides it.
			actor.transform.localScale = new Vector3(heros[i].hero_data.size / 100f, heros[i].hero_data.size / 100f, heros[i].hero_data.size / 100f);
			if (heros[i].CostumeInfo.costume_info_no > 0) {
				DataFormCostume costume = GameData.Instance.mCostume.Get(heros[i].CostumeInfo.costume_info_no);
				if (costume != null) {
					actor.transform.localScale = new Vector3(costume.size / 100f, costume.size / 100f, costume.size / 100f);
				}
			}
			actor.transform.LookAt(mFrontLookAt[lobbyPos].transform.position);
			actor.SetActorInfo(heros[i]);
			NGUITools.SetLayer(actor.gameObject, mPositions[lobbyPos].layer);
			cCallevoLobbyActor lobbyActor = actor.gameObject.AddComponent<cCallevoLobbyActor>();
			lobbyActor.Init(this, mListActorInfo.Count - 1, i);
			BoxCollider boxCollider = actor.gameObject.AddComponent<BoxCollider>();
			boxCollider.center = new Vector3(0f, 1f, 0f);
			boxCollider.size = new Vector3(1f, 1.6f, 1f);
			GlobalData.TempSetScale(actor, 1f);
			if (i == 2) {
				actor.transform.LookAt(getFrontLookPosition(i));
				lobbyActor.Init(this, mListActorInfo.Count - 1, i);
			}
			mHUD[i].setData(actor, mHeroCamera, mUICamera);
		}
		m_listOldHeroInfo.Clear();
		for (int i = 0; i < herosList.Count; i++) {
			if (herosList[i] != null) {
				cOldPosInfo oldInfo = new cOldPosInfo();
				oldInfo.pos = herosList[i].position;
				oldInfo.heroNo = herosList[i].hero_no;
				m_listOldHeroInfo.Add(oldInfo);
			} else {
				m_listOldHeroInfo.Add(null);
			}
		}
		mPositionParent.transform.eulerAngles = eulerAngles;
		mPositionParent.transform.localPosition = localPosition;
		mPositionParent.transform.localScale = localScale;
		List<cActor> actors = new List<cActor>();
		for (int i = 0; i < mListActorInfo.Count; i++) {
			if (mListActorInfo[i].mActor != null) {
				actors.Add(mListActorInfo[i].mActor);
			}
		}
		// The new actors replace the previous set held by cMalManager.
		cMalManager.Instance.updateHeros(actors);
	}

	public void doMonBook() {
		mbSkipOnResume = false;
		SceneChanger.LoadLevelFadeTime("MonBook", 0.1f);
	}

	/// <summary>
	/// Blocked by the same lock as the other shop entries. The shop's CreateFinished runs after its
	/// opening tween, and badges refresh on close.
	/// </summary>
	protected void doShop() {
		if (cLockMenuManager.Instance.IsLock(_dNOTIFY_OBJ_INFINITE_TOWER)) {
			return;
		}
		mbSkipOnResume = false;
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Shop");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		obj.transform.localPosition = Vector3.zero;
		cShopBase shop = obj.GetComponent<cShopBase>();
		shop.setData(null);
		shop.closedCallback = () => {
			updateNotifyInfo();
		};
		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(obj, shop, false, (ICreateListener listener) => {
			shop.CreateFinished();
		});
		TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.ShopClick);
		TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.RedballPack);
	}

	/// <summary>
	/// With no exchangeable hero pieces, only a message is shown.
	/// </summary>
	protected void doHeroPiece() {
		if (GlobalData.Instance.mHeroPieceExchangeInfo.GetExchangeInfoItemCount() <= 0) {
			Popup.Show(DataString.Get("UI_LABEL_HAVE_NOT_HERO_PIECE"));
			return;
		}
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_HeroPiece");
		GameObject obj = NGUITools.AddChild(null, prefab);
		cUIHeroPiece heroPiece = obj.GetComponent<cUIHeroPiece>();
		heroPiece.setData();
		heroPiece.closedCallback = () => {
			updateNotifyInfo();
		};
		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(obj, heroPiece, false, (ICreateListener listener) => {
			heroPiece.CreateFinished();
		});
	}

	private void DoShowInventory() {
		mbSkipOnResume = false;
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Inventory");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cUIInventory inventory = obj.GetComponent<cUIInventory>();
		inventory.SetData(cUIInventory.TapType.HeroPiece, cUIInventory.EChoiceType.Normal);
		inventory.closedCallback = () => {
			updateNotifyInfo();
		};
		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(obj, inventory, false, (ICreateListener listener) => {
		});
	}

	/// <summary>
	/// Loads whatever level name the choice popup holds when OK is pressed.
	/// </summary>
	public void doShowBattleMenu() {
		if (cLockMenuManager.Instance.IsLock(_dNOTIFY_OBJ_PVP)) {
			return;
		}
		mbSkipOnResume = false;
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, LocalDefine.GetPopupPrefab("Popup_01ChoiceType"));
		cUIBattleTypeChoice ui = obj.GetComponent<cUIBattleTypeChoice>();
		ui.clickOk = () => {
			SceneChanger.LoadLevel(ui.LevelName);
		};
	}

	/// <summary>
	/// Starts the chain of special field data, then clear ticket data, then the mission choice
	/// popup.
	/// </summary>
	public void doGoBattleField() {
		mbSkipOnResume = false;
		loadSpecialFieldData();
	}

	protected void doEvent() {
		mbSkipOnResume = false;
	}

	private void doFriend() {
		if (cLockMenuManager.Instance.IsLock(22)) {
			return;
		}
		mbSkipOnResume = false;
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_LobbyFriends");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cUILobbyFriends popup = obj.GetComponent<cUILobbyFriends>();
		popup.setData(MainPanel);
		popup.closedCallback = () => {
			updateNotifyInfo();
		};
		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(obj, popup, false, (ICreateListener listener) => {
		});
		TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.FriendsClick);
	}

	protected void doMessage() {
		mbSkipOnResume = false;
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Message");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cUIMessage popup = obj.GetComponent<cUIMessage>();
		if (popup != null) {
			popup.setData();
		}
		popup.closedCallback = () => {
			if (mNotiInfoObject[_dNOTIFY_OBJ_MESSAGE] != null) {
				mNotiInfoObject[_dNOTIFY_OBJ_MESSAGE].SetActive(cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Message, new int[0]));
			}
		};
		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(obj, popup, false, (ICreateListener listener) => {
		});
		TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.MailClick);
	}

	/// <summary>
	/// The inner lambda only forwards to callback, so a null callback is allowed.
	/// </summary>
	private void showAttendancePopup(bool bFromButton = false, LobbyDelegate callback = null) {
		GlobalData.Instance.mAttendance.makePopup(null, bFromButton, () => {
			if (callback != null) {
				callback();
			}
		});
	}

	protected void resultGetAchieve(Result ret) {
	}

	protected void LoadScene(string scene) {
		SceneChanger.LoadLevel(scene);
	}

	/// <summary>
	/// Preloads every clip named by the sound to sound5 parameters of every event in the hero's
	/// animation set, so the random action in Move can play them without loading delays.
	/// </summary>
	private void HeroSoundLoad(cHeroInfo hero_info) {
		cDataAnimation animation = GameData.Instance.mAnimationEvent.Get(hero_info.hero_data.animation_info_no);
		string[] animationKeys = animation.GetAnimationKeys();
		for (int i = 0; i < animationKeys.Length; i++) {
			DataFormAnimationEvent[] events = animation.Get(animationKeys[i]);
			for (int j = 0; j < events.Length; j++) {
				string[] soundKeys = new string[] { "sound", "sound2", "sound3", "sound4", "sound5" };
				for (int k = 0; k < soundKeys.Length; k++) {
					if (events[j].param.Contains(soundKeys[k])) {
						string sound = (string)events[j].param[soundKeys[k]];
						_LoadSoundImmediately(sound);
					}
				}
			}
		}
	}

	private void _LoadSoundImmediately(string sound) {
		// "0" and an empty or null name both mean no sound.
		if (sound != "0" && !string.IsNullOrEmpty(sound)) {
			ESoundManager.Instance.LoadAudioClip(sound);
		}
	}

	/// <summary>
	/// 999 is the guild flag and opens the guild. Any other value must be a valid mListActorInfo
	/// index; the actor plays a random action and cMalManager is told to wait.
	/// </summary>
	public void Move(int pos) {
		if (pos == 999) {
			doGuild();
			return;
		}
		cActor actor = mListActorInfo[pos].mActor;
		if (actor != null && actor.HeroInfo != null) {
			HeroSoundLoad(actor.HeroInfo);
		}
		actor.randomAction();
		cMalManager.Instance.waitLobby();
	}

	/// <summary>
	/// The core type is reset before the base call. The stage parent is shown and hidden together
	/// with this component.
	/// </summary>
	public override void OnEnable() {
		GlobalData.Instance.CoreType = ECoreType.None;
		base.OnEnable();
		if (mPositionParent != null) {
			mPositionParent.SetActive(true);
		}
	}

	public override void OnDisable() {
		base.OnDisable();
		if (mPositionParent != null) {
			mPositionParent.SetActive(false);
		}
	}

	/// <summary>
	/// Ignored for the flag. Otherwise it rotates the listed actor about the down axis by delta.x
	/// degrees, and the stone floor by the same amount when a floor manager exists.
	/// </summary>
	public void OnDrag(int pos, Vector2 delta, int _stonepos) {
		if (pos == 999) {
			return;
		}
		cMalManager.Instance.waitLobby();
		cActor actor = mListActorInfo[pos].mActor;
		actor.transform.Rotate(Vector3.down, delta.x);
		if (mStonFloorManager != null) {
			mStonFloorManager.rotateFloor(_stonepos, Vector3.down, delta.x);
		}
	}

	/// <summary>
	/// Skipped for the flag, while a detail popup is already opening, for out-of-range or empty
	/// entries, before stage 10111 is cleared, and while zoomed out.
	/// </summary>
	public void OnLongTouch(int pos) {
		if (pos == 999) {
			return;
		}
		if (mbLongTouch) {
			return;
		}
		if (mListActorInfo.Count <= pos || mListActorInfo[pos] == null) {
			return;
		}
		cActor actor = mListActorInfo[pos].mActor;
		if (actor == null || actor.HeroInfo == null) {
			return;
		}
		if (!GlobalData.Instance.UserInfo.mField.isStageClear(10111)) {
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_TUTORIAL_NOT_COMPLETE_SKILL_UP"));
			return;
		}
		if (ZoomState == LobbyZoomState.ZOOM_OUT) {
			return;
		}
		StartCoroutine(LongTouchFade(actor));
	}

	/// <summary>
	/// The static cHeroDetail fields are set before the popup is instantiated, and the popup reads
	/// them. The fade-out and the wait both take 0.7 seconds, so the popup appears under a black
	/// screen that then fades in. Closing it rebuilds the actors, then updateActors re-places those
	/// new actors, and the guard and zoom collider are released.
	/// </summary>
	private IEnumerator LongTouchFade(cActor actor) {
		mZoomInOutBoxCollider.enabled = false;
		cFader.FadeOut(0.7f, false);
		mbLongTouch = true;
		cHeroDetail.mHero = actor.HeroInfo;
		cHeroDetail.mbCompareChange = false;
		cHeroDetail.mbChangeLeaderButtonEnabled = !actor.HeroInfo.IsLeader;
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_HeroDetailRenewal_New");
		if (prefab == null) {
			Popup.Show("LocalDefine.ResourceLoad(UI/Popup_HeroDetail) Path Name is Wrong!!");
		}
		yield return new WaitForSeconds(0.7f);
		cFader.FadeIn(0.7f, false);
		GameObject obj = Object.Instantiate<GameObject>(prefab);
		cHeroDetail heroDetail = obj.GetComponent<cHeroDetail>();
		heroDetail.prevCloseCallback = () => {
			List<cHeroInfo> heroList = getAlignHeroList();
			UpdateUserActorImmediately(heroList);
			if (mUIUserInfo != null) {
				mUIUserInfo.UpdateLeader();
			}
			mbLongTouch = false;
			mZoomInOutBoxCollider.enabled = true;
			updateActors();
		};
	}

	/// <summary>
	/// Each lock menu component gets ShowUnlockEffect as its unlock callback.
	/// </summary>
	public void PlayShowLobbyUI() {
		for (int i = 0; i < LockMenu.Length; i++) {
			LockMenu[i].UnlockCallback(ShowUnlockEffect);
		}
	}

	private void ShowUnlockEffect(cLockMenuComponent comp) {
		if (comp == null) {
			return;
		}
		StartCoroutine(iePlayShowLobbyUI(comp.gameObject));
	}

	/// <summary>
	/// The effect is parented to the target and placed on the UI effect camera's layer, then
	/// destroyed after a fixed 4 seconds.
	/// </summary>
	private IEnumerator iePlayShowLobbyUI(GameObject target) {
		ESoundManager.Instance.Play(1871, false);
		GameObject eff_obj = MakeEffect("skill_casting", mUIEffectCamera.gameObject, target, 0f, 0f, 0f);
		yield return new WaitForSeconds(4f);
		Object.Destroy(eff_obj);
	}

	/// <summary>
	/// Takes the layer from _layerObj so the camera rendering that object also renders the effect,
	/// and parents it to _ParentObj at the given local offset.
	/// </summary>
	private GameObject MakeEffect(string Eff_Name, GameObject _layerObj, GameObject _ParentObj, float _x, float _y, float _z) {
		GameObject effectPrefab = cEffectManager.GetEffect(Eff_Name);
		GameObject effect = Object.Instantiate<GameObject>(effectPrefab);
		effect.SetActive(true);
		NGUITools.SetLayer(effect, _layerObj.layer);
		effect.transform.parent = _ParentObj.transform;
		effect.transform.localPosition = new Vector3(_x, _y, _z);
		cEffectManager.SetEffectScale(effect);
		Util.offShadows(effect);
		return effect;
	}

	/// <summary>
	/// One-shot per session through the GlobalData flag. It returns true while the second stage of
	/// the first field in world 1 is not yet open, which assumes that field has at least two
	/// stages.
	/// </summary>
	private bool checkShowLobbyTutoStory() {
		if (GlobalData.Instance.isShowFirstTutoStoryInLobby) {
			return false;
		}
		GlobalData.Instance.isShowFirstTutoStoryInLobby = true;
		cFieldData fieldData = GlobalData.Instance.UserInfo.mField;
		DataFormField[] fields = GameData.Instance.mField.GetWithWorldNo(1);
		List<DataFormStage> stages = GameData.Instance.mStages.GetStages(fields[0].fieldInfoNo);
		return !fieldData.IsOpenStage(stages[1]);
	}

	/// <summary>
	/// The help button is always shown. The event buttons follow the event checker, and the social
	/// button follows social login. Hot time and hero buff start hidden until
	/// UpdateLeftButtonHotTime runs.
	/// </summary>
	private void UpdateLeftButton() {
		mLeftButtonUI[LEFT_UI_HELP].SetActive(true);
		bool isHybridEvent = cHybridEventChecker.isPlay();
		mLeftButtonUI[LEFT_UI_HYBRID_EVENT].SetActive(isHybridEvent);
		if (isHybridEvent && mLblHybridEvent != null) {
			mLblHybridEvent.text = cHybridEventChecker.event_title;
		}
		bool isInviteFriendEvent = cHybridEventChecker.isPlayInviteFriendWeb();
		mLeftButtonUI[LEFT_UI_INVITE_FRIEND].SetActive(isInviteFriendEvent);
		if (isInviteFriendEvent && mLblInviteFriendWebEvent != null) {
			mLblInviteFriendWebEvent.text = cHybridEventChecker.invite_event_title;
		}
		mLeftButtonUI[LEFT_UI_GOOGLEPLAYGAME].SetActive(GlobalData.Instance.isSocialLogin);
		mLeftButtonUI[LEFT_UI_HOT_TIME].SetActive(false);
		mLeftButtonUI[LEFT_UI_HERO_BUFF].SetActive(false);
		mUIGrid[UIGRID_LEFT].Reposition();
	}

	/// <summary>
	/// Hot time shows only when a hot-time event exists and today's is in progress.
	/// </summary>
	private void UpdateLeftButtonHotTime() {
		mLeftButtonUI[LEFT_UI_HOT_TIME].SetActive(GlobalData.Instance.mEventManager.isHotTimeEvent && GlobalData.Instance.mEventManager.IsTodayHotTimeEventProgress());
		mLeftButtonUI[LEFT_UI_HERO_BUFF].SetActive(GlobalData.Instance.mEventManager.isHeroBuffEvent);
		mUIGrid[UIGRID_LEFT].Reposition();
	}

	private void doHelp() {
		Native.ShowHelpWebview(null);
	}

	private void doHotTime() {
		cUIRootPopup.HotTimeCheck(() => {
			GameObject prefab = LocalDefine.GetPopupPrefab("Popup_HotTime");
			GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
			cUIPopupHotTime popup = obj.GetComponent<cUIPopupHotTime>();
			popup.SetData();
		}, false);
	}

	private void doHeroBuff() {
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_HeroBuff");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cUIHeroBuff popup = obj.GetComponent<cUIHeroBuff>();
		popup.SetData();
	}

	private void doHybridEvent() {
		Native.ShowEventWebview(false);
	}

	private void doInviteFriendWeb() {
		Native.ShowEventWebview(true);
	}

	private void doAttendance() {
		showAttendancePopup(true, null);
	}

	private void doEventShop() {
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Shop_Event");
		NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
	}

	/// <summary>
	/// Uses Unity's Social API. If the local user is not authenticated, it authenticates first; a
	/// failed authentication shows nothing.
	/// </summary>
	private void doGoogleGame() {
		if (GlobalData.Instance.isSocialLogin) {
			if (Social.localUser.authenticated) {
				Social.ShowAchievementsUI();
			} else {
				Social.localUser.Authenticate((bool success) => {
					if (success) {
						Social.ShowAchievementsUI();
					}
				});
			}
		}
	}

	/// <summary>
	/// The screen stays locked until the clear ticket step finishes; a failure at this first step
	/// unlocks it here.
	/// </summary>
	private void loadSpecialFieldData() {
		ScreenLock.Instance.LockNetwork();
		cNetworkManager.OnNewDateFinish += (bool is_success) => {
			if (is_success) {
				loadClearTicketData();
			} else {
				ScreenLock.Instance.UnLock();
			}
		};
		Protocol.SpecialFieldData(new tNetworkReceiver(this, ResultSpecialFieldData, cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// Stores the returned fields list in MetaData and the whole response in
	/// GlobalData.SpecialField before reporting success.
	/// </summary>
	private void ResultSpecialFieldData(tResult res, cNetworkManager.NextQueueDelegate next_step_callback) {
		int status = res.Status;
		if (status != 200) {
			if (res.is_global_error) {
				next_step_callback(0);
				return;
			}
			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () => {
				next_step_callback(0);
			};
			return;
		}
		LitJson.JsonData json = res.ResultJson;
		MetaData.SetSpecialFieldDataList(json["fields"]);
		GlobalData.Instance.SpecialField.Build(json);
		next_step_callback(1);
	}

	private void loadClearTicketData() {
		cNetworkManager.OnNewDateFinish += (bool is_success) => {
			ScreenLock.Instance.UnLock();
			if (is_success) {
				ShowPopupChoiceMission();
			}
		};
		Protocol.ClearTicketInfo(new tNetworkReceiver(this, ResultClearTicketData, cNetworkManager.ERetryType.NoRetry));
	}

	/// <summary>
	/// With no clear ticket store the step reports failure; otherwise that store parses the result
	/// and calls next_step_callback itself.
	/// </summary>
	private void ResultClearTicketData(tResult res, cNetworkManager.NextQueueDelegate next_step_callback) {
		if (GlobalData.Instance.mClearTicket == null) {
			next_step_callback(0);
			return;
		}
		GlobalData.Instance.mClearTicket.ResultClearTicketInfo(res, next_step_callback);
	}

	/// <summary>
	/// For each special field that resolves, the last one of each type wins. Types that are absent
	/// are passed to SetMissionLock as null.
	/// </summary>
	private void ShowPopupChoiceMission() {
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ChoiceMission");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cChoiceMissionPopup popup = obj.GetComponent<cChoiceMissionPopup>();
		DataFormField eventExField = null;
		DataFormField eliteField = null;
		DataFormField heroField = null;
		for (int count = MetaData.SpecialFieldDataList.Count, i = 0; i < count; i++) {
			DataFormField field = GameData.Instance.mField.Get(MetaData.SpecialFieldDataList[i].field_info_no);
			if (field == null) {
				continue;
			}
			switch (field.fieldType) {
			case Types.FIELD_TYPE_ELITE:
				eliteField = field;
				break;
			case Types.FIELD_TYPE_EVENT_EX:
				eventExField = field;
				break;
			case Types.FIELD_TYPE_HERO:
				heroField = field;
				break;
			}
		}
		popup.SetMissionLock(eliteField, eventExField, heroField);
	}

	public void RefreshUserInfoUI() {
		if (gameObject == null) {
			return;
		}
		if (mUIUserInfo == null) {
			return;
		}
		mUIUserInfo.Refresh();
	}

	/// <summary>
	/// Formation cell and hero number of one list slot, as recorded by UpdateUserActorImmediately.
	/// </summary>
	public class cOldPosInfo {
		public Point2D pos;
		public int heroNo;
	}

	/// <summary>
	/// Serializable so its references can be set in the inspector as a field of the lobby.
	/// </summary>
	[System.Serializable]
	public class cLobbyTomorrowReward {
		public GameObject Parent;
		public GameObject Hero;
		public UITexture HeroIcon;
		public UISprite HeroGrade;
		public GameObject Item;
		public UISprite ItemIcon;
		public UILabel ItemCount;
		public GameObject Equip;
		public UISprite EquipIcon;
		public UISprite EquipGrade;

		/// <summary>
		/// Exactly one of the item, equip and hero groups is shown; any target type other than item
		/// or equip is treated as a hero. An item count is item_amount times target_cnt with
		/// thousands separators, so 5 x 300 shows "x1,500". An equip grade of 3 selects
		/// "Character_Star03".
		/// </summary>
		public void SetReward(tEventRewardDatailInfo.tReward reward) {
			if (reward.target_type == Types.REWARD_TYPE_ITEM) {
				Item.SetActive(true);
				Hero.SetActive(false);
				Equip.SetActive(false);
				DataFormItem item = GameData.Instance.mItems.Get(reward.target_info_no);
				if (item != null) {
					ItemIcon.spriteName = item.icon;
					int amount = item.item_amount * reward.target_cnt;
					ItemCount.text = LocalDefine.GetConcatString(new object[] { "x", amount.ToString("#,##0") });
				}
			} else if (reward.target_type == Types.REWARD_TYPE_EQUIP) {
				Item.SetActive(false);
				Hero.SetActive(false);
				Equip.SetActive(true);
				DataFormEquip equip = GameData.Instance.mEquip.Get(reward.target_info_no);
				if (equip != null) {
					EquipIcon.spriteName = equip.mIcon;
					EquipGrade.spriteName = LocalDefine.GetConcatString(new object[] { "Character_Star0", equip.mGrade });
					EquipGrade.MakePixelPerfect();
				}
			} else {
				Item.SetActive(false);
				Hero.SetActive(true);
				Equip.SetActive(false);
				DataFormHero hero = GameData.Instance.mHeros.GetHero(reward.target_info_no);
				if (hero != null) {
					HeroIcon.mainTexture = Util.getFaceTex(hero, 0);
					HeroGrade.spriteName = cHeroInfo.GetIconGrade(hero.grade);
					HeroGrade.MakePixelPerfect();
				}
			}
		}
	}

	/// <summary>
	/// Pairs a created actor with the stage slot it was placed on.
	/// </summary>
	protected class myActorInfo {
		public cActor mActor;
		public int mPos;

		public myActorInfo(cActor act, int pos) {
			mActor = act;
			mPos = pos;
		}
	}

	private delegate void LobbyDelegate();

	public enum LobbyZoomState {
		ZOOM_IN = 0,
		ZOOM_OUT = 1,
	}

	public delegate void ZoomFinishDelegate();
}
