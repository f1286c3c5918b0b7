/*
 * Runs the world and stage map screen. initUI groups mission fields into worlds, fills the world
 * scroll list and the hard-mode buttons, and then makes a first selectItem call. selectItem checks
 * the chosen field, records it in mCurrentWorldItem and requests its clear info from the server. A
 * successful reply starts ieLoadFieldMap, which builds the map prefab, creates a stage item over
 * each circle, places the leader hero, scrolls the camera and ends in CreateFinished.
 * mbLoadComplete and mbScroll are shared guards: they drop new selections, loads and scrolls while
 * one is still running. Update then keeps the NGUI stage items pinned over their 3D circles every
 * frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cBattleField : FieldBase
{
	public class c3DMapWorldIcon
	{
		public string name;

		public string icon;
	}

	/// <summary>
	/// Sorts ascending by worldNo and returns 0 for equal numbers, so world 2 comes before world 10
	/// by number rather than by name.
	/// </summary>
	public class IComparerWorldData : IComparer<WorldData>
	{
		public int Compare(WorldData s1, WorldData s2)
		{
			return (s1.worldNo == s2.worldNo) ? 0 : ((s1.worldNo < s2.worldNo) ? -1 : 1);
		}
	}

	/// <summary>
	/// Groups every field that shares one worldNo. isOpend latches true as soon as any added field
	/// is open.
	/// </summary>
	public class WorldData
	{
		public bool isOpend;

		public int worldNo;

		public bool isSpecialField;

		public string name = string.Empty;

		public List<DataFormField> fields = new List<DataFormField>();

		/// <summary>
		/// Once isOpend is true the open check is skipped for later fields, so a world with one
		/// closed and one open field ends up open whatever the order they are added in.
		/// </summary>
		public void AddField(DataFormField f)
		{
			fields.Add(f);
			if (!isOpend && GlobalData.Instance.UserInfo.mField.IsOpenField(f, true))
			{
				isOpend = true;
			}
		}
	}

	/// <summary>
	/// The same latching grouping as WorldData, without a display name.
	/// </summary>
	public class cFieldWorldData
	{
		public bool isOpend;

		public int worldNo;

		public bool isSpecialField;

		public List<DataFormField> fields = new List<DataFormField>();

		public void AddField(DataFormField f)
		{
			fields.Add(f);
			if (!isOpend && GlobalData.Instance.UserInfo.mField.IsOpenField(f, true))
			{
				isOpend = true;
			}
		}
	}

	public enum EDiffType
	{
		Normal,
		Hard
	}

	public delegate void SelectDelegate();

	private delegate void VoidDlegate();

	public delegate void delegateSelectStage();

	public enum eEnterType
	{
		Mission,
		Special,
		NetherWorld
	}

	/// <summary>
	/// Field type codes compared with DataFormField.fieldType. They choose the stage-targeting
	/// branch in setStages, the button slot in SpecialField and the scene in stGotoBattleWithData.
	/// </summary>
	public const int _dFIELD_TYPE_MISSION = 1;

	public const int _dFIELD_TYPE_HELL_1 = 10;

	public const int _dFIELD_TYPE_HELL_2 = 11;

	public const int _dFIELD_TYPE_DAILY = 3;

	public const int _dFIELD_TYPE_EVENT = 2;

	public const int _dFIELD_TYPE_EVENTEX = 9;

	public const int _dFIELD_TYPE_SEASON = 8;

	public const int _dFIELD_TYPE_MISSION_HARD = 16;

	public const int _dFIELD_TYPE_HERO_DUNGEON = 17;

	/// <summary>
	/// Slot indexes into both mSpecialFieldButtons and mLblSpecialFieldName. Both arrays need an
	/// entry at index 6 for hero dungeon fields to get a button.
	/// </summary>
	private const int _dSF_BUTTON_SEQ_HELL1 = 0;

	private const int _dSF_BUTTON_SEQ_HELL2 = 1;

	private const int _dSF_BUTTON_SEQ_DAILY = 2;

	private const int _dSF_BUTTON_SEQ_EVENT = 3;

	private const int _dSF_BUTTON_SEQ_EVENT_EX = 4;

	private const int _dSF_BUTTON_SEQ_SEASON = 5;

	private const int _dSF_BUTTON_SEQ_HERO_DUNGEON = 6;

	/// <summary>
	/// Seconds the unfolded world list may sit untouched before UpdateFieldScroll folds it away.
	/// </summary>
	private const float NotPressTime = 5f;

	public UIDraggablePanel2 mScrollView;

	public GameObject mMapBase;

	public GameObject mStageInfoPrefab;

	public UIPanel mUIPanel;

	public Camera mCamera;

	public GameObject mStageInfoPopupPrefab;

	public UILabel mLblWorldName;

	public UISprite mSprEdge;

	public BoxCollider mSprScroll;

	public UIAtlas[] mAtlas;

	public cHelpManager HelpButton;

	public GameObject mSprHotTimeObject;

	public UIGrid mGridHottime;

	public UIToggle NormalToggle;

	public UIToggle HardToggle;

	public GameObject HardModeLock;

	private cFieldScrollMap3D mFieldScrollMap3D;

	private cFieldCircles mFieldCircles;

	private int mFieldCircleCount;

	public UILabel mLblTitle;

	private List<c3DMapStageInfoItem> mStageInfoItemList;

	/// <summary>
	/// Entries are filled only when the scroll view's init callback runs for that index, so slots
	/// can be null; the loops in selectItem check for this.
	/// </summary>
	private c3DMapWorldItem[] mWorldList;

	/// <summary>
	/// Special-field world items keyed by fieldInfoNo. SpecialField rebuilds this dictionary, and
	/// selectItem builds it on the first special selection.
	/// </summary>
	private Dictionary<int, c3DMapWorldItem> mWorldListSP;

	private c3DMapWorldItem mCurrentWorldItem;

	/// <summary>
	/// Holds the selected hard world item as well as the normal one, because the hard branch of
	/// selectItem writes into it too.
	/// </summary>
	private c3DMapWorldItem mCurrentNormalWorldItem;

	private c3DMapWorldItem mCurrentSpecialWorldItem;

	private int mCurrentWorldNo;

	private cUserInfo mUserInfo;

	private AssetBundleOperation mPrefabLoader;

	[HideInInspector]
	public GameObject mFieldMapGameObject;

	public GameObject mTopInfoObject;

	public GameObject[] mUIs;

	public int mFieldType;

	/// <summary>
	/// False until the first selectItem call. That call skips the same-world and load-in-progress
	/// guards.
	/// </summary>
	private bool mbFirst;

	/// <summary>
	/// False while loadFieldMap is tearing down and rebuilding the map. It blocks selectItem and a
	/// second overlapping load.
	/// </summary>
	private bool mbLoadComplete;

	private int mSelectWorldNo;

	private int mSelectFieldInfoNo;

	private cActorManager mActorManager;

	private cActor mUserActor;

	/// <summary>
	/// Index into mStageInfoItemList of the stage the user actor was parented to, read by actorRun.
	/// </summary>
	private int mUserStandOnStage;

	/// <summary>
	/// True while a camera scroll is running. Further tryScroll calls, drags and presses are
	/// ignored until its completion callback clears it.
	/// </summary>
	private bool mbScroll;

	private bool mIs_FieldScroll_Press;

	private float CurrNotPressTime;

	public GameObject[] mSpecialFieldButtons;

	public UILabel[] mLblSpecialFieldName;

	public UIGrid mSpecialFieldGrid;

	public c3DMapWorldItem[] HardModeItem;

	private List<c3DMapWorldItem> mHardWorldItemList = new List<c3DMapWorldItem>();

	public GameObject mRewardCollectItemObject;

	public c3DMapRewardCollectItem[] mRewardCollectItem;

	public UIGrid mRewardCollectGrid;

	public cFieldClearReward mFieldClearReward;

	private bool mDoStart;

	private bool mbAllClear;

	private bool mbGetStar;

	private Dictionary<string, GameObject> mFieldMapDic = new Dictionary<string, GameObject>();

	private Dictionary<string, ABManager.AssetLoader> mPrefabLoaderDic = new Dictionary<string, ABManager.AssetLoader>();

	private int mFieldClearRewardItemType;

	private int mFieldClearItemInfoNo;

	private int mFieldClearItemCnt;

	public GameObject WorldItemParent;

	public UISprite WorldItemFoldArrow;

	private bool mIsWorldItemFold;

	/// <summary>
	/// Static, so it keeps its value across scene loads. initUI resets it to Mission after handling
	/// Special.
	/// </summary>
	public static eEnterType EnterType;

	private EDiffType mDiffType;

	public int mUserActorPosition;

	private float mRightWorldScrollRatioTime;

	private int mWorldScrollRatioState;

	private float mFadeOutTime;

	private float mTargetWorldScrollRatio;

	private float mPreScrollViewRatio;

	public List<GameObject> mEffectObjectsList;

	private Dictionary<int, WorldData> mDicWorldData;

	/// <summary>
	/// Static world to reopen. initUI uses it ahead of every other entry rule and then clears it to
	/// 0, so it applies to one visit only.
	/// </summary>
	public static int mBattleWorldNo;

	/// <summary>
	/// Fields whose first-open popup has already been shown while this process runs. It is checked
	/// before the stored preference in IsFirstField.
	/// </summary>
	private static Dictionary<int, bool> gFirstFieldDict = new Dictionary<int, bool>();

    /// <summary>
    /// Linear search over the stage items of the loaded map. It returns the first item whose
    /// stage_info_no matches, or null when none does.
    /// </summary>
    public c3DMapStageInfoItem GetStageInfoItem(int stage_info_no)
	{
		for (int i = 0; i < mStageInfoItemList.Count; i++)
		{
			if (mStageInfoItemList[i].mForm.stage_info_no == stage_info_no)
			{
				return mStageInfoItemList[i];
			}
		}
		return null;
	}

	public bool IsFieldPress
	{
		get
		{
			return mIs_FieldScroll_Press;
		}
		// Both pressing and releasing restart the idle timer, so the five-second fold countdown
		// starts again from the release.
		set
		{
			CurrNotPressTime = 0f;
			mIs_FieldScroll_Press = value;
		}
	}

	public EDiffType DiffType
	{
		get
		{
			return mDiffType;
		}
	}

	/// <summary>
	/// Locks input with no image before Start runs, and runs the hot-time check with an empty
	/// callback.
	/// </summary>
	private void Awake()
	{
		ScreenLock.Instance.LockNothingImage();
		cUIRootPopup.HotTimeCheck(delegate
		{
		}, false);
	}

	/// <summary>
	/// Fades in at once, hides every UI group and then lets initUI pick and load the first world.
	/// showUIs brings the groups back after the map loads.
	/// </summary>
	public override void Start()
	{
		base.Start();
		cFader.FadeInImmediate();
		mDoStart = true;
		mCurrentWorldItem = null;
		ScreenLock.Instance.LockNothingImage();
		mDoStart = false;
		hideUIs();
		initUI();
	}

	private void setTestActor()
	{
	}

	private void initLines()
	{
		for (int i = 0; i < mFieldCircleCount; i++)
		{
			mFieldCircles.setLine(i, i < mUserActorPosition);
		}
	}

	private void initUI()
	{
		Util.makeTopAdd(mTopInfoObject, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
		mUserInfo = GlobalData.Instance.UserInfo;
		// makeWorldData must run before any selectItem call, because selectItem does nothing while
		// mWorldList is null.
		makeWorldData();
		mbLoadComplete = true;
		mbFirst = false;
		mDiffType = EDiffType.Normal;
		// Read and then cleared, so the value steers only this first selection. ieLoadFieldMap
		// later sees 0 unless the fallback in selectItem sets it again.
		int stage_no = cFieldData.mSelectStageNo;
		cFieldData.mSelectStageNo = 0;
		// Entry rules in priority order: a pending battle world, then a Special entry, then
		// NetherWorld, then no stage (go to the highest stage), and otherwise the field of the
		// stage that was passed in.
		if (mBattleWorldNo != 0)
		{
			selectItem(mBattleWorldNo, GameData.Instance.mField.getFieldInfoNoFromWorldNo(mBattleWorldNo), null);
			mBattleWorldNo = 0;
		}
		else if (EnterType == eEnterType.Special)
		{
			selectItem(GameData.Instance.mField.getWorldNoFromFieldInfoNo(stage_no), stage_no, null);
			EnterType = eEnterType.Mission;
			// Field 202 hides the help button and field 290 points it at help entry 45. The
			// stage-based branch below repeats the same two checks.
			if (stage_no == 202 && HelpButton != null)
			{
				HelpButton.gameObject.SetActive(false);
			}
			if (stage_no == 290 && HelpButton != null)
			{
				HelpButton.info_no = 45;
			}
		}
		else if (EnterType == eEnterType.NetherWorld)
		{
			// SpecialField runs first so the hell button's item has been through setData before
			// its mFieldInfoNo is read, and setFieldObject(false) hides the mission-only object.
			SpecialField();
			setFieldObject(false);
			c3DMapWorldItem hellWorldItem = mSpecialFieldButtons[_dSF_BUTTON_SEQ_HELL1].GetComponent<c3DMapWorldItem>();
			selectItem(GameData.Instance.mField.getWorldNoFromFieldInfoNo(hellWorldItem.mFieldInfoNo), hellWorldItem.mFieldInfoNo, hellWorldItem.UpdateNewIcon);
		}
		else if (stage_no == 0)
		{
			selectItemHighestStage();
		}
		else
		{
			DataFormStage stage = GameData.Instance.mStages.GetStage(stage_no);
			int field_info_no = stage.field_info_no;
			if (field_info_no == 290 && HelpButton != null)
			{
				HelpButton.info_no = 45;
			}
			if (field_info_no == 202 && HelpButton != null)
			{
				HelpButton.gameObject.SetActive(false);
			}
			selectItem(GameData.Instance.mField.getWorldNoFromFieldInfoNo(field_info_no), field_info_no, null);
		}
	}

	/// <summary>
	/// Picks the field after the highest cleared stage. It uses field 101 when that stage is
	/// missing, and the stage's own field when next_field_info_no is 0. For example, a highest
	/// stage with next 0 in field 105 selects field 105.
	/// </summary>
	private void selectItemHighestStage()
	{
		DataFormStage stage = GameData.Instance.mStages.GetStage(cFieldData.mHighestStageNo);
		int fieldInfoNo = (stage == null) ? 101 : stage.next_field_info_no;
		if (fieldInfoNo == 0)
		{
			fieldInfoNo = stage.field_info_no;
		}
		selectItem(GameData.Instance.mField.getWorldNoFromFieldInfoNo(fieldInfoNo), fieldInfoNo, null);
	}

	public void hideUIs()
	{
		for (int i = 0; i < mUIs.Length; i++)
		{
			mUIs[i].SetActive(false);
		}
	}

	/// <summary>
	/// The grids are repositioned after their parents become active, so their children are laid out
	/// again. The mission object shows only for normal or hard mission fields.
	/// </summary>
	public void showUIs()
	{
		for (int i = 0; i < mUIs.Length; i++)
		{
			mUIs[i].SetActive(true);
		}
		mSpecialFieldGrid.Reposition();
		mRewardCollectGrid.Reposition();
		setFieldObject(mFieldType == _dFIELD_TYPE_MISSION || mFieldType == _dFIELD_TYPE_MISSION_HARD);
		if (mGridHottime != null)
		{
			mGridHottime.Reposition();
		}
	}

	/// <summary>
	/// Needs at least five entries in mUIs. Index 3 follows the mission flag and index 4 is always
	/// hidden here.
	/// </summary>
	private void setFieldObject(bool bMission)
	{
		mUIs[3].SetActive(bMission);
		mUIs[4].SetActive(false);
	}

	/// <summary>
	/// Guarded by mbLoadComplete, so a call that arrives during a load only waits a frame drop.
	/// Otherwise it destroys the stage items, the actor and the old map, loads the new prefab from
	/// the shared fieldmap bundle operation, builds the stages, sets the title and lights the
	/// lines.
	/// </summary>
	private IEnumerator loadFieldMap(string fieldmap)
	{
		if (mbLoadComplete)
		{
			mbLoadComplete = false;
			unloadActorAll();
			if (mFieldMapGameObject != null)
			{
				UnityEngine.Object.Destroy(mFieldMapGameObject);
				mFieldMapGameObject = null;
			}
			if (mPrefabLoader == null)
			{
				// The bundle operation is fetched on the first load and reused for later maps.
				mPrefabLoader = AssetBundleManager.Instance.GetAssetBundleOperation("fieldmap");
			}
			// Object.Destroy takes effect at the end of the frame, so after this wait the old map
			// is gone before the new one is built.
			yield return new WaitForSeconds(0.1f);
			GameObject fieldMapPrefab = mPrefabLoader.LoadAssetBundle<GameObject>(fieldmap, ".prefab", true);
			if (fieldMapPrefab != null)
			{
				mFieldMapGameObject = UnityEngine.Object.Instantiate(fieldMapPrefab);
				mFieldMapGameObject.SetActive(true);
				Util.offShadows(mFieldMapGameObject);
				// Parenting under mMapBase keeps the new map inside the screen's map hierarchy.
				mFieldMapGameObject.transform.parent = mMapBase.transform;
			}
			mFieldScrollMap3D = mFieldMapGameObject.GetComponent<cFieldScrollMap3D>();
			mFieldCircles = mFieldScrollMap3D.mCircles.GetComponent<cFieldCircles>();
			mFieldCircleCount = mFieldCircles.mCircles.Length;
			// setStages has to run after the circle lookup, because it indexes
			// mFieldCircles.mCircles and creates one stage item per circle.
			setStages();
			DataFormField form = GameData.Instance.mField.Get(mCurrentWorldItem.mFieldInfoNo);
			if (form != null)
			{
				if (mSprHotTimeObject != null)
				{
					mSprHotTimeObject.SetActive(GlobalData.Instance.mEventManager.CheckHotTimeField(mCurrentWorldItem.mFieldInfoNo));
				}
				string worldName = form.worldName;
				// Hard mission fields get a warm title gradient and outline, and every other field
				// gets the cool one.
				if (form.fieldType == _dFIELD_TYPE_MISSION_HARD)
				{
					mLblTitle.gradientBottom = new Color(1f, 0.47058824f, 0f);
					mLblTitle.effectColor = new Color(0.21960784f, 0.03529412f, 0.03529412f);
				}
				else
				{
					mLblTitle.gradientBottom = new Color(0.5803922f, 0.9882353f, 0.99215686f);
					mLblTitle.effectColor = new Color(0.08235294f, 0.2f, 0.23529412f);
				}
				mLblTitle.text = worldName;
			}
			// initLines runs after setStages because setStages sets mUserActorPosition, which
			// decides how many lines light up.
			initLines();
			mbLoadComplete = true;
		}
		yield return StartCoroutine(LocalDefine.ieWaitFrameDrop());
	}

	/// <summary>
	/// True only when the scroll ratio exactly equals the target from the last tween start or drag
	/// override.
	/// </summary>
	private bool checkRightWorldScrollRatio()
	{
		return mCurrentWorldItem != null && mWorldList != null && mScrollView.ScrollRatio == mTargetWorldScrollRatio;
	}

	public override void Update()
	{
		base.Update();
		// While a tutorial guide focus is showing, the world list collider is turned off so the
		// list cannot be dragged under the guide.
		if (cTutorialManager.Instance.ui != null && !cTutorialManager.Instance.ui.IsNull_GuideFocus())
		{
			if (mSprScroll.enabled)
			{
				mSprScroll.enabled = false;
			}
		}
		else
		{
			if (!mSprScroll.enabled)
			{
				mSprScroll.enabled = true;
			}
		}
		// For each circle, its world position goes through the map camera to a screen point and
		// then through the UI camera back to world space, so the NGUI stage item sits over the 3D
		// circle as the map scrolls.
		if (!mDoStart)
		{
			if (!(mFieldCircles == null || mStageInfoItemList == null || mStageInfoItemList.Count == 0))
			{
				for (int i = 0; i < mStageInfoItemList.Count; i++)
				{
					if (!(mStageInfoItemList[i] == null || mFieldCircles.mCircles[i] == null))
					{
						mStageInfoItemList[i].showUI(mStageInfoItemList[i].mbOpenStage);
						Vector3 screenPoint = mFieldScrollMap3D.mMapCamera.WorldToScreenPoint(mFieldCircles.mCircles[i].transform.position);
						Vector3 worldPoint = mCamera.ScreenToWorldPoint(screenPoint);
						mStageInfoItemList[i].gameObject.transform.position = worldPoint;
					}
				}
				UpdateFieldScroll();
			}
		}
	}

	/// <summary>
	/// Counts idle time only while the world list is unfolded and not pressed. After five seconds
	/// (about 313 frames at 0.016 s each) it folds the list and resets the timer.
	/// </summary>
	private void UpdateFieldScroll()
	{
		if (!mIsWorldItemFold)
		{
			if (!IsFieldPress)
			{
				if (CurrNotPressTime < NotPressTime)
				{
					CurrNotPressTime += Time.deltaTime;
				}
				else
				{
					CurrNotPressTime = 0f;
					OnWorldItemArrowClick();
				}
			}
		}
	}

	/// <summary>
	/// If the stage item under the user reports an actor, the hero attacks first and starts running
	/// three seconds later through Invoke. Otherwise it runs at once.
	/// </summary>
	public void actorRun()
	{
		if (mUserActor != null)
		{
			if (mStageInfoItemList != null && mStageInfoItemList[mUserStandOnStage].isActor())
			{
				mUserActor.Attack(false, false);
				Invoke("UserActorRun", 3f);
			}
			else
			{
				mUserActor.Run(false);
			}
		}
	}

	private void ActiveEdgeSprite(bool tf)
	{
		mSprEdge.gameObject.SetActive(tf);
	}

	private void UserActorRun()
	{
		if (mUserActor != null)
		{
			mUserActor.Run(false);
		}
	}

	/// <summary>
	/// Cancels a pending UserActorRun invoke before the actors are unloaded, so it cannot fire
	/// during the scene change back to Lobby.
	/// </summary>
	private void doBack()
	{
		try
		{
			CancelInvoke("UserActorRun");
		}
		catch (Exception)
		{
		}
		unloadActorAll();
		GlobalData.Instance.CoreType = ECoreType.None;
		SceneChanger.LoadLevel("Lobby");
	}

	/// <summary>
	/// Unloads each stage item's boss actor before destroying the item, then nulls the list. Update
	/// skips its positioning loop while the list is null.
	/// </summary>
	private void unloadActorAll()
	{
		if (mStageInfoItemList != null)
		{
			for (int i = 0; i < mStageInfoItemList.Count; i++)
			{
				mStageInfoItemList[i].UnLoadBossActor();
				UnityEngine.Object.Destroy(mStageInfoItemList[i].gameObject);
			}
			mStageInfoItemList = null;
		}
		unloadUserActor();
		removeAllEffectObjects();
	}

	/// <summary>
	/// Remembers whether the screen was already locked, so the reply only removes a lock this call
	/// added. Protocol.OnFinish is assigned rather than added to, so it replaces any earlier
	/// handler. On success, scrolling is re-enabled and ieLoadFieldMap is started by name.
	/// </summary>
	public void fieldClearInfo(int fieldInfoNo)
	{
		bool already_lock = ScreenLock.IsLock;
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate(bool is_success)
		{
			if (!already_lock)
			{
				ScreenLock.Instance.UnLock();
			}
			if (is_success)
			{
				mbScroll = false;
				StartCoroutine("ieLoadFieldMap", mFadeOutTime);
			}
		};
		Protocol.FieldClearInfo(fieldInfoNo, new tNetworkReceiver(this, ResultFieldClearInfo, cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// A non-200 status with a global error just advances the queue with 0. Any other error shows a
	/// popup whose OK advances the queue and returns to the previous scene.
	/// </summary>
	private void ResultFieldClearInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		if (res.Status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
			}
			else
			{
				Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
				popup.clickOk = delegate
				{
					next_step_callback(0);
					SceneChanger.LoadLevelPrev();
				};
			}
		}
		else
		{
			// The whole reply is kept for clear-count rewards. Then each returned stage's best
			// star count and clear count are copied into the shared stage table, which the star
			// and clear checks in setStages read.
			GlobalData.Instance.UserInfo.FieldClearCountRewardInfo.Add(res.ResultJson);
			LitJson.JsonData stagesJson = res.ResultJson["stages"];
			GameData.Instance.mStages.FormatToBestStarAndClearCntByFieldInfoNo(201);
			int count = stagesJson.Count;
			DataStage stageTable = GameData.Instance.mStages;
			for (int i = 0; i < count; i++)
			{
				DataFormStage stage = stageTable.GetStage((int)stagesJson[i]["stage_info_no"]);
				stage.bestStarCnt = (int)stagesJson[i]["best_star_cnt"];
				stage.clearCnt = (int)stagesJson[i]["clear_cnt"];
			}
			// 1 tells the network queue that the step succeeded, which leads to the OnFinish
			// handler set in fieldClearInfo.
			next_step_callback(1);
		}
	}

	/// <summary>
	/// The map prefab name comes from the first field form of the world. The literal "NULL" shows a
	/// popup and falls back to fieldmap_1.
	/// </summary>
	private IEnumerator ieLoadFieldMap(float time)
	{
		string map_name = mCurrentWorldItem.FormList[0].field_map_prefab_name;
		if (map_name == "NULL")
		{
			Popup.Show("map_name is wrong.. " + map_name);
			map_name = "fieldmap_1";
		}
		yield return StartCoroutine(loadFieldMap(map_name));
		// showUIs runs only after the map exists, because setFieldObject and the grids depend on
		// the rebuilt state.
		showUIs();
		cFader.FadeInImmediate();
		SceneLoaderBase.DestroyLoadingObject();
		cChatManager.Instance.ActiveChatForBattleField(true);
		// With no preselected stage, the camera scrolls to the circle the user actor is parented
		// to. Otherwise it scrolls to the circle at the preselected stage's index. If neither
		// applies, the screen finishes after a frame drop without scrolling.
		if (mUserActor != null && cFieldData.mSelectStageNo == 0)
		{
			tryScroll(mUserActor.gameObject.transform.parent.transform.position, 1f);
		}
		else
		{
			bool isStageFound = false;
			int i = 0;
			// The index goes over the circles but reads StageList, so it stops at whichever list
			// ends first.
			while (i < mFieldCircles.mCircles.Length && i < mCurrentWorldItem.StageList.Count)
			{
				if (mCurrentWorldItem.StageList[i].stage_info_no == cFieldData.mSelectStageNo)
				{
					isStageFound = true;
					tryScroll(mFieldCircles.mCircles[i].transform.position, 1f);
					break;
				}
				i++;
			}
			if (!isStageFound)
			{
				ScreenLock.Instance.LockWithoutImg();
				LocalDefine.WaitFrameDrop(delegate
				{
					ScreenLock.Instance.UnLock();
					CreateFinished();
				});
			}
		}
		// Restarts the actor's run or attack animation and shows the edge sprite that selectItem
		// hid before the load.
		actorRun();
		ActiveEdgeSprite(true);
	}

	public void selectItem(int worldNo, int fieldInfoNo, SelectDelegate callback = null)
	{
		// Does nothing until updateWorldScrollView has built mWorldList, which happens only when
		// at least one world numbered below 1000 exists.
		if (mWorldList != null)
		{
			bool isFirstSelect = !mbFirst;
			if (isFirstSelect)
			{
				mbFirst = true;
			}
			else
			{
				// After the first call, selecting the world that is already shown, or selecting
				// while a map is loading, is ignored.
				if (mSelectWorldNo == worldNo || !mbLoadComplete)
				{
					return;
				}
			}
			if (worldNo < 1)
			{
				worldNo = 1;
			}
			int fieldType = GameData.Instance.mField.getFieldType(fieldInfoNo);
			// When the check fails on the very first selection, the code falls back to stage
			// 10101's field and recurses. mbFirst is already true, so that call goes through the
			// normal guards. Setting mSelectStageNo makes ieLoadFieldMap scroll to that stage. A
			// failure on a later call changes nothing.
			if (!IsImpossibleCheckAndNavigationCheck(fieldInfoNo, fieldType, callback))
			{
				if (isFirstSelect)
				{
					int stageNo = 10101;
					cFieldData.mSelectStageNo = stageNo;
					DataFormStage stage = GameData.Instance.mStages.GetStage(stageNo);
					int field_info_no = stage.field_info_no;
					selectItem(GameData.Instance.mField.getWorldNoFromFieldInfoNo(field_info_no), field_info_no, null);
				}
			}
			else
			{
				mFieldType = fieldType;
				mSelectWorldNo = worldNo;
				mSelectFieldInfoNo = fieldInfoNo;
				if (fieldType == _dFIELD_TYPE_MISSION)
				{
					mDiffType = EDiffType.Normal;
					if (isFirstSelect)
					{
						// The first selection jumps the list straight to ratio (world - 1) /
						// (worlds - 5), capped at 1. For example, world 8 of 20 gives 7 / 15,
						// about 0.47.
						mScrollView.ScrollRatio = Mathf.Min(1f, (float)(mSelectWorldNo - 1) / (mWorldList.Length - 5));
					}
					for (int i = 0; i < mWorldList.Length; i++)
					{
						if (mWorldList[i] != null)
						{
							bool isSelected = mWorldList[i].mWorldNo == worldNo;
							if (isSelected)
							{
								mCurrentNormalWorldItem = mWorldList[i];
							}
							mWorldList[i].mSprSelect.gameObject.SetActive(isSelected);
							mWorldList[i].SetDifficultUI(mDiffType);
						}
					}
					// If no loaded slot matched the world, mCurrentNormalWorldItem keeps its
					// previous value.
					mCurrentWorldItem = mCurrentNormalWorldItem;
					mCurrentWorldNo = mCurrentWorldItem.mWorldNo;
					if (mCurrentWorldItem != null && !isFirstSelect)
					{
						// Later selections animate the list toward the world instead of jumping.
						tryWorldScrollRatio();
					}
					if (NormalToggle != null)
					{
						NormalToggle.value = true;
					}
					if (HardToggle != null)
					{
						HardToggle.value = false;
					}
				}
				else
				{
					if (fieldType == _dFIELD_TYPE_MISSION_HARD)
					{
						mDiffType = EDiffType.Hard;
						// Hard items share their index with the normal buttons, so hard world j
						// highlights normal button j. The loop below clears the highlight on
						// buttons past the last hard world.
						for (int j = 0; j < mHardWorldItemList.Count; j++)
						{
							if (mHardWorldItemList[j] != null)
							{
								bool isSelected = mHardWorldItemList[j].mWorldNo == worldNo;
								if (isSelected)
								{
									mCurrentNormalWorldItem = mHardWorldItemList[j];
								}
								if (j < mWorldList.Length)
								{
									mWorldList[j].mSprSelect.gameObject.SetActive(isSelected);
									mWorldList[j].SetDifficultUI(mDiffType);
								}
							}
						}
						int count = mHardWorldItemList.Count;
						for (int k = count; k < mWorldList.Length; k++)
						{
							if (mWorldList[k] != null)
							{
								mWorldList[k].mSprSelect.gameObject.SetActive(false);
								mWorldList[k].SetDifficultUI(mDiffType);
							}
						}
						mCurrentWorldItem = mCurrentNormalWorldItem;
						mCurrentWorldNo = mCurrentWorldItem.mWorldNo;
						if (NormalToggle != null)
						{
							NormalToggle.value = false;
						}
						if (HardToggle != null)
						{
							HardToggle.value = true;
						}
					}
					else
					{
						// Special items are built on the first special selection. If the field is
						// not in the dictionary, the current world item stays as it was.
						if (mWorldListSP == null || mWorldListSP.Count == 0)
						{
							SpecialField();
						}
						if (mWorldListSP.ContainsKey(mSelectFieldInfoNo))
						{
							mCurrentSpecialWorldItem = mWorldListSP[mSelectFieldInfoNo];
							mCurrentWorldItem = mCurrentSpecialWorldItem;
							mCurrentWorldNo = mCurrentWorldItem.mWorldNo;
						}
					}
				}
				if (mCurrentWorldItem != null)
				{
					mSprEdge.color = mCurrentWorldItem.FormList[0].edgeColor;
					// The edge sprite stays hidden until ieLoadFieldMap finishes. The clear-info
					// request is what eventually loads the new map.
					ActiveEdgeSprite(false);
					CheckHardModeLock();
					fieldClearInfo(mCurrentWorldItem.mFieldInfoNo);
					if (mLblWorldName != null)
					{
						// Only the last two digits of the world number are shown. For example,
						// hard world 1003 and normal world 3 both show "3.".
						mLblWorldName.text = string.Concat(new string[]
						{
							(worldNo % 100).ToString(),
							".",
							mCurrentWorldItem.FormList[0].worldName
						});
					}
					actorRun();
				}
			}
		}
	}

	private void CheckHardModeLock()
	{
		// The hard-mode lock overlay stays visible until field 109 is open for the user.
		bool isHardModeOpen = GlobalData.Instance.UserInfo.mField.IsOpenField(109, true);
		if (HardModeLock != null)
		{
			HardModeLock.SetActive(!isHardModeOpen);
		}
	}

	/// <summary>
	/// Returns false, which blocks the selection, when the field form is missing, when the user's
	/// field data is null for a mission, or when a mission field outside world 1 is not open (that
	/// case also shows a popup). Every other case returns true. On a new-content hit the flag is
	/// cleared and saved, and the callback runs.
	/// </summary>
	private bool IsImpossibleCheckAndNavigationCheck(int field_info_no, int field_type, SelectDelegate callback)
	{
		DataFormField dataFormField = GameData.Instance.mField.Get(field_info_no);
		if (dataFormField == null)
		{
			return false;
		}
		cFieldData field = GlobalData.Instance.UserInfo.mField;
		switch (dataFormField.fieldType)
		{
		case _dFIELD_TYPE_MISSION:
		case _dFIELD_TYPE_MISSION_HARD:
		{
			if (field == null)
			{
				return false;
			}
			if (dataFormField.worldNo != 1 && !field.IsOpenField(field_info_no, true))
			{
				Popup.Show(DataString.Get("UI_TEXT_FIELD_IS_NOT_OPEN"));
				return false;
			}
			if (cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Mission, new int[]
			{
				0,
				field_info_no
			}))
			{
				cNavNewContentManager.SetMissionNewMapOpen(field_info_no, false);
				cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Mission);
				if (callback != null)
				{
					callback();
				}
			}
			break;
		}
		case _dFIELD_TYPE_EVENT:
		case 4:
		case 5:
		case _dFIELD_TYPE_SEASON:
		case _dFIELD_TYPE_EVENTEX:
		{
			if (cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Mission, new int[]
			{
				1,
				mFieldType
			}))
			{
				cNavNewContentManager.SetMissionLastEventFieldInfoNo(mFieldType, field_info_no);
				cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Mission);
				if (callback != null)
				{
					callback();
				}
			}
			break;
		}
		}
		return true;
	}

	/// <summary>
	/// Stops any earlier tween on this object and tweens the scroll ratio linearly over 0.5 seconds
	/// to the same (world - 1) / (worlds - 5) target used on first selection. The state is 1 while
	/// the tween runs.
	/// </summary>
	private void tryWorldScrollRatio()
	{
		mRightWorldScrollRatioTime = 0f;
		if (!(mCurrentWorldItem == null || mWorldList == null))
		{
			mWorldScrollRatioState = 1;
			iTween.Stop(base.gameObject);
			mTargetWorldScrollRatio = Mathf.Min(1f, (float)(mCurrentWorldNo - 1) / (mWorldList.Length - 5));
			iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
			{
				"from",
				mScrollView.ScrollRatio,
				"to",
				mTargetWorldScrollRatio,
				"time",
				0.5f,
				"easetype",
				iTween.EaseType.linear,
				"onupdate",
				"fnUpdateScrollRatio",
				"oncomplete",
				"fnCompleteScrollRatio"
			}));
		}
	}

	/// <summary>
	/// If the ratio moved by more than 0.1 since the last step, for example from 0.40 to 0.55, the
	/// user dragged: the tween stops and the target adopts the current ratio. Otherwise the tween
	/// value is applied.
	/// </summary>
	private void fnUpdateScrollRatio(float v)
	{
		if (Mathf.Abs(mPreScrollViewRatio - mScrollView.ScrollRatio) > 0.1f)
		{
			mWorldScrollRatioState = 0;
			mTargetWorldScrollRatio = mScrollView.ScrollRatio;
			mPreScrollViewRatio = mScrollView.ScrollRatio;
			iTween.Stop(base.gameObject);
		}
		else
		{
			mPreScrollViewRatio = mScrollView.ScrollRatio;
			mScrollView.ScrollRatio = v;
		}
	}

	private void fnCompleteScrollRatio()
	{
		mWorldScrollRatioState = 0;
	}

	/// <summary>
	/// Nulls the list after destroying its entries. setStages creates a fresh list for the new map.
	/// </summary>
	private void removeAllEffectObjects()
	{
		if (mEffectObjectsList != null)
		{
			for (int i = 0; i < mEffectObjectsList.Count; i++)
			{
				UnityEngine.Object.Destroy(mEffectObjectsList[i].gameObject);
			}
			mEffectObjectsList = null;
		}
	}

	/// <summary>
	/// Works out the target stage where the hero should stand, the all-clear and star flags, and
	/// the user's position, then creates one stage item per used circle and places the leader hero.
	/// </summary>
	private void setStages()
	{
		if (mCurrentWorldItem != null)
		{
			mUserActorPosition = 0;
			removeAllEffectObjects();
			mEffectObjectsList = new List<GameObject>();
			mStageInfoItemList = new List<c3DMapStageInfoItem>();
			int targetStageNo = -1;
			mbAllClear = false;
			mbGetStar = false;
			int lastClearIndex = -1;
			int fieldType = mFieldType;
			// Special and event fields use their own sorted stage list. lastClearIndex is the
			// highest cleared index, and the target is the next stage if it is uncleared. For
			// example, with stages 0 and 1 cleared, the target is stage 2. All-clear looks at the
			// last stage only, and stars always count as earned.
			if (fieldType == _dFIELD_TYPE_EVENT || fieldType == _dFIELD_TYPE_DAILY || fieldType == _dFIELD_TYPE_SEASON || fieldType == _dFIELD_TYPE_EVENTEX || fieldType == _dFIELD_TYPE_HELL_1 || fieldType == _dFIELD_TYPE_HELL_2 || fieldType == _dFIELD_TYPE_HERO_DUNGEON)
			{
				List<DataFormStage> stagesWithSort = GameData.Instance.mStages.GetStagesWithSort(mSelectFieldInfoNo);
				for (int i = 0; i < stagesWithSort.Count; i++)
				{
					if (GlobalData.Instance.UserInfo.mField.isStageClear(stagesWithSort[i].stage_info_no))
					{
						lastClearIndex = i;
					}
				}
				if (lastClearIndex == -1)
				{
					lastClearIndex = 0;
					if (!GlobalData.Instance.UserInfo.mField.isStageClear(stagesWithSort[0].stage_info_no))
					{
						targetStageNo = stagesWithSort[0].stage_info_no;
					}
				}
				else
				{
					if (lastClearIndex < stagesWithSort.Count - 1 && !GlobalData.Instance.UserInfo.mField.isStageClear(stagesWithSort[lastClearIndex + 1].stage_info_no))
					{
						targetStageNo = mCurrentWorldItem.StageList[lastClearIndex + 1].stage_info_no;
					}
				}
				mFieldCircleCount = mFieldCircles.mCircles.Length;
				mbAllClear = GlobalData.Instance.UserInfo.mField.isStageClear(stagesWithSort[stagesWithSort.Count - 1].stage_info_no);
				mbGetStar = true;
				if (mbAllClear)
				{
					mUserActorPosition = stagesWithSort.Count - 1;
				}
			}
			else
			{
				// In mission fields the last StageList entry is left out. All-clear checks index
				// Count - 2, the stars needed are (Count - 1) * 3, and one fewer circle is
				// counted. For example, 11 stages check index 9 and need 30 stars.
				if (cFieldData.mCurrentStageInfoNo == 10101 && !GlobalData.Instance.UserInfo.mField.isStageClear(cFieldData.mCurrentStageInfoNo))
				{
					targetStageNo = cFieldData.mCurrentStageInfoNo;
				}
				else
				{
					// Finds the current stage inside this world. Its successor becomes the target
					// only if it is uncleared and lies before the second-to-last entry.
					for (int i = 0; i < mCurrentWorldItem.StageList.Count; i++)
					{
						if (cFieldData.mCurrentStageInfoNo == mCurrentWorldItem.StageList[i].stage_info_no)
						{
							lastClearIndex = i;
							break;
						}
					}
					if (lastClearIndex == -1)
					{
						lastClearIndex = 0;
						// When the current stage belongs to another world, the first stage is
						// targeted only if it is above the highest stage, uncleared and open.
						if (cFieldData.mHighestStageNo < mCurrentWorldItem.StageList[0].stage_info_no && !GlobalData.Instance.UserInfo.mField.isStageClear(mCurrentWorldItem.StageList[0].stage_info_no) && GlobalData.Instance.UserInfo.mField.IsOpenStage(mCurrentWorldItem.StageList[0]))
						{
							targetStageNo = mCurrentWorldItem.StageList[0].stage_info_no;
						}
					}
					else
					{
						if (lastClearIndex < mCurrentWorldItem.StageList.Count - 2 && !GlobalData.Instance.UserInfo.mField.isStageClear(mCurrentWorldItem.StageList[lastClearIndex + 1].stage_info_no))
						{
							targetStageNo = mCurrentWorldItem.StageList[lastClearIndex + 1].stage_info_no;
						}
					}
				}
				mbAllClear = GlobalData.Instance.UserInfo.mField.isStageClear(mCurrentWorldItem.StageList[mCurrentWorldItem.StageList.Count - 2].stage_info_no);
				mbGetStar = GlobalData.Instance.UserInfo.mField.isGetStars(mCurrentWorldItem.mFieldInfoNo, (mCurrentWorldItem.StageList.Count - 1) * 3);
				mFieldCircleCount = mFieldCircles.mCircles.Length - 1;
				if (mbAllClear)
				{
					mUserActorPosition = mCurrentWorldItem.StageList.Count - 2;
				}
			}
			for (int i = 0; i < mFieldCircles.mCircles.Length; i++)
			{
				if (mFieldCircles.mCircles[i] != null)
				{
					// Circles beyond the world's stage count are hidden and get no stage item.
					if (mCurrentWorldItem.StageList.Count <= i)
					{
						mFieldCircles.mCircles[i].gameObject.SetActive(false);
					}
					else
					{
						// The hero is placed only if no actor exists yet, either on the target
						// stage or on the second-to-last stage when that stage is the highest one
						// reached.
						bool isUserActor = mUserActor == null && mCurrentWorldItem.StageList[i].stage_info_no == targetStageNo;
						if (i == mCurrentWorldItem.StageList.Count - 2 && mUserActor == null && cFieldData.mHighestStageNo == mCurrentWorldItem.StageList[i].stage_info_no)
						{
							isUserActor = true;
						}
						GameObject stageInfoObject = UnityEngine.Object.Instantiate(mStageInfoPrefab);
						c3DMapStageInfoItem stageInfoItem = stageInfoObject.GetComponent<c3DMapStageInfoItem>();
						if (i < mCurrentWorldItem.StageList.Count)
						{
							stageInfoItem.setData(this, mFieldScrollMap3D, mFieldScrollMap3D.mMapCamera.gameObject, mFieldCircles.mCircles[i], i, mCurrentWorldItem, isUserActor, mbAllClear && mbGetStar);
						}
						else
						{
							stageInfoItem.setData(this, mFieldScrollMap3D, mFieldScrollMap3D.mMapCamera.gameObject, mFieldCircles.mCircles[i], mCurrentWorldItem.StageList.Count - 1, mCurrentWorldItem, isUserActor, mbAllClear && mbGetStar);
						}
						UIForwardEvents forwardEvents = stageInfoItem.mTouchObject.GetComponent<UIForwardEvents>();
						// Forwards touch events from the item's touch object to this component, so
						// its OnDrag and OnPress handlers also receive drags that start on stage
						// items.
						forwardEvents.target = base.gameObject;
						mStageInfoItemList.Add(stageInfoItem);
						stageInfoItem.gameObject.transform.parent = mUIPanel.transform;
						stageInfoItem.gameObject.transform.localScale = Vector3.one;
						NGUITools.SetLayer(stageInfoItem.gameObject, mUIPanel.gameObject.layer);
						// Season fields never get a hero on the map.
						if (isUserActor && mFieldType != _dFIELD_TYPE_SEASON)
						{
							mUserStandOnStage = i;
							// Uses the current leader hero. Without one it falls back to hero 1001
							// with the Boss type and costume 0.
							cHeroInfo heroInfo = GlobalData.Instance.UserInfo.GetHero(cPlacementGroupManager.Instance.getCurrentLeaderHeroNo());
							DataFormHero dataFormHero;
							if (heroInfo != null)
							{
								dataFormHero = heroInfo.hero_data;
							}
							else
							{
								dataFormHero = GameData.Instance.mHeros.GetHero(1001);
							}
							mActorManager = cActorManager.Instance;
							mUserActor = mActorManager.MakeActor(dataFormHero, (heroInfo == null) ? cHeroInfo.EBossType.Boss : heroInfo.BossType, (heroInfo == null) ? 0 : heroInfo.CostumeInfo.costume_info_no, true);
							// When the first MakeActor returns null, the actor is loaded
							// synchronously and MakeActor is tried once more.
							if (mUserActor == null)
							{
								mActorManager.LoadActorImmediately(dataFormHero, (heroInfo == null) ? cHeroInfo.EBossType.Boss : heroInfo.BossType, (heroInfo == null) ? 0 : heroInfo.CostumeInfo.costume_info_no);
								mUserActor = mActorManager.MakeActor(dataFormHero, (heroInfo == null) ? cHeroInfo.EBossType.Boss : heroInfo.BossType, (heroInfo == null) ? 0 : heroInfo.CostumeInfo.costume_info_no, true);
							}
							if (mUserActor != null)
							{
								mUserActor.hideShadow();
								GlobalData.SetHeroDefaultShader(mUserActor);
								mUserActorPosition = i;
								mUserActor.gameObject.transform.parent = mFieldCircles.mCircles[i].transform;
								// The scale depends on the map kind: 70 on 2D maps, where units
								// are large, and 0.4 on 3D maps.
								if (mFieldScrollMap3D.m_Is2DMap)
								{
									mUserActor.gameObject.transform.localScale = new Vector3(70f, 70f, 70f);
								}
								else
								{
									mUserActor.gameObject.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
								}
								// With a boss on the stage, the hero is offset sideways and the
								// two face each other. Otherwise the hero faces the next circle,
								// or turns by a fixed rotation on the last one.
								if (stageInfoItem.Actor != null)
								{
									mUserActor.gameObject.transform.localPosition = new Vector3(0.3f, 0.08f, 0.05f);
									Transform target = stageInfoItem.Actor.gameObject.transform;
									mUserActor.gameObject.transform.LookAt(target);
									stageInfoItem.Actor.gameObject.transform.LookAt(mUserActor.gameObject.transform);
								}
								else
								{
									mUserActor.gameObject.transform.localPosition = new Vector3(0f, 0.08f, 0.05f);
									if (i < mFieldCircles.mCircles.Length - 1 && mFieldCircles.mCircles[i + 1] != null)
									{
										mUserActor.gameObject.transform.LookAt(mFieldCircles.mCircles[i + 1].transform);
									}
									else
									{
										mUserActor.gameObject.transform.Rotate(new Vector3(-50f, 180f, 0f));
									}
								}
							}
						}
					}
				}
			}
			CheckFieldClearReward();
			CheckFieldRewardInfo();
		}
	}

	private void CheckFieldClearReward()
	{
		mFieldClearReward.gameObject.SetActive(false);
	}

	/// <summary>
	/// Hides every reward slot, then fills one slot per exchange entry for this world, up to the
	/// number of slots. The panel's parent is shown only if at least one slot was filled.
	/// </summary>
	private void CheckFieldRewardInfo()
	{
		List<cExchangeItemInfoList.cExchangeItemInfo> exchangeItemInfoListByWorldNo = GlobalData.Instance.mHeroPieceExchangeInfo.GetExchangeItemInfoListByWorldNo(mCurrentWorldNo);
		for (int i = 0; i < mRewardCollectItem.Length; i++)
		{
			mRewardCollectItem[i].gameObject.SetActive(false);
		}
		mRewardCollectGrid.transform.parent.gameObject.SetActive(false);
		for (int i = 0; i < exchangeItemInfoListByWorldNo.Count; i++)
		{
			if (!(mRewardCollectItem == null || mRewardCollectItem.Length <= i || mRewardCollectItem[i] == null))
			{
				mRewardCollectItem[i].gameObject.SetActive(true);
				mRewardCollectItem[i].SetData(mAtlas, exchangeItemInfoListByWorldNo[i]);
				mRewardCollectGrid.transform.parent.gameObject.SetActive(true);
			}
		}
		mRewardCollectGrid.Reposition();
	}

	public void unloadUserActor()
	{
		if (mActorManager == null)
		{
			mActorManager = cActorManager.Instance;
		}
		// Unloads only an actor that has HeroInfo, releasing the loaded hero and costume before
		// destroying its object.
		if (mUserActor != null && mUserActor.HeroInfo != null)
		{
			mActorManager.UnloadActor(mUserActor.HeroInfo.hero_data, mUserActor.HeroInfo.CostumeInfo.costume_info_no);
			UnityEngine.Object.Destroy(mUserActor.gameObject);
			mUserActor = null;
		}
	}

	/// <summary>
	/// Groups fields of types 1, 5 and 16 by worldNo. The first field seen for a world gives its
	/// name, and each field updates the world's open flag.
	/// </summary>
	private void makeWorldData()
	{
		mDicWorldData = new Dictionary<int, WorldData>();
		foreach (KeyValuePair<int, DataFormField> fieldEntry in GameData.Instance.mField.list)
		{
			if (fieldEntry.Value.fieldType == _dFIELD_TYPE_MISSION || fieldEntry.Value.fieldType == 5 || fieldEntry.Value.fieldType == _dFIELD_TYPE_MISSION_HARD)
			{
				WorldData worldData = null;
				if (!mDicWorldData.TryGetValue(fieldEntry.Value.worldNo, out worldData))
				{
					worldData = new WorldData();
					worldData.worldNo = fieldEntry.Value.worldNo;
					worldData.name = fieldEntry.Value.worldName;
					mDicWorldData.Add(fieldEntry.Value.worldNo, worldData);
				}
				worldData.AddField(fieldEntry.Value);
			}
		}
		updateWorldScrollView();
	}

	/// <summary>
	/// Worlds numbered below 1000 go to the scrolling list and the rest to the hard-mode buttons.
	/// Both lists are sorted by number first, so list index and hard-button index follow world
	/// order.
	/// </summary>
	private void updateWorldScrollView()
	{
		List<WorldData> except_hard_world_data_list = new List<WorldData>();
		List<WorldData> hard_world_data_list = new List<WorldData>();
		foreach (KeyValuePair<int, WorldData> worldEntry in mDicWorldData)
		{
			if (worldEntry.Value.worldNo < 1000)
			{
				except_hard_world_data_list.Add(worldEntry.Value);
			}
			else
			{
				hard_world_data_list.Add(worldEntry.Value);
			}
		}
		except_hard_world_data_list.Sort(new IComparerWorldData());
		hard_world_data_list.Sort(new IComparerWorldData());
		if (except_hard_world_data_list.Count > 0)
		{
			mWorldList = new c3DMapWorldItem[except_hard_world_data_list.Count];
			// The scroll view calls this for each index as it builds an item. The item gets its
			// world data, its highlight and its press and release hooks, which feed the idle fold
			// timer.
			mScrollView.Init(except_hard_world_data_list.Count, delegate(UIListItem item, int index)
			{
				c3DMapWorldItem worldItem = item.Target.GetComponent<c3DMapWorldItem>();
				WorldData worldData = except_hard_world_data_list[index];
				worldItem.setData(this, worldData.worldNo, worldData.fields);
				if (mCurrentWorldItem != null)
				{
					worldItem.mSprSelect.gameObject.SetActive(mSelectWorldNo == worldItem.mWorldNo);
				}
				else
				{
					// Before any world is loaded, a hard selection such as 1003 highlights normal
					// world 3.
					if (mSelectWorldNo - 1000 == worldItem.mWorldNo)
					{
						worldItem.mSprSelect.gameObject.SetActive(true);
					}
					else
					{
						worldItem.mSprSelect.gameObject.SetActive(false);
					}
				}
				worldItem.PressCallback = delegate
				{
					IsFieldPress = true;
				};
				worldItem.ReleaseCallback = delegate
				{
					IsFieldPress = false;
				};
				if (worldItem.mWorldNo > 1000)
				{
					worldItem.gameObject.SetActive(false);
				}
				mWorldList[index] = worldItem;
			});
		}
		if (hard_world_data_list.Count > 0)
		{
			mHardWorldItemList.Clear();
			for (int i = 0; i < hard_world_data_list.Count; i++)
			{
				if (hard_world_data_list[i] != null)
				{
					// Hard worlds are paired with HardModeItem in sorted order, so the nth hard
					// world fills the nth preset button.
					if (!(HardModeItem == null || HardModeItem[i] == null))
					{
						HardModeItem[i].setData(this, hard_world_data_list[i].worldNo, hard_world_data_list[i].fields);
						mHardWorldItemList.Add(HardModeItem[i]);
					}
				}
			}
		}
		// The list starts at its end when the highest world reached is at least MinShowCount. For
		// example, with MinShowCount 5 and highest world 5, 5 > 4 gives ratio 1. Otherwise it
		// starts at 0.
		if (cFieldData.HighestWorldNo > mScrollView.MinShowCount - 1)
		{
			mScrollView.ScrollRatio = 1f;
		}
		else
		{
			mScrollView.ScrollRatio = 0f;
		}
		mTargetWorldScrollRatio = mScrollView.ScrollRatio;
		mPreScrollViewRatio = mTargetWorldScrollRatio;
	}

	/// <summary>
	/// Ignored while another scroll runs. When the scroll ends, a field seen for the first time
	/// shows its popup before finishing. mbScroll clears right away, before the deferred
	/// CreateFinished.
	/// </summary>
	private void tryScroll(Vector3 pt, float time)
	{
		if (!mbScroll)
		{
			mbScroll = true;
			mFieldScrollMap3D.tryScroll(pt, time, delegate
			{
				if (IsFirstField())
				{
					ShowFirstField(delegate
					{
						ScreenLock.Instance.LockWithoutImg();
						LocalDefine.WaitFrameDrop(delegate
						{
							ScreenLock.Instance.UnLock();
							CreateFinished();
						});
					});
				}
				else
				{
					ScreenLock.Instance.LockWithoutImg();
					LocalDefine.WaitFrameDrop(delegate
					{
						ScreenLock.Instance.UnLock();
						CreateFinished();
					});
				}
				mbScroll = false;
			});
		}
	}

	/// <summary>
	/// A call made during a running scroll is dropped, and its callback never runs. mbScroll clears
	/// before the callback, so the callback may start another scroll.
	/// </summary>
	public void tryScroll(Vector3 pt, float time, delegateSelectStage callback)
	{
		if (!mbScroll)
		{
			mbScroll = true;
			mFieldScrollMap3D.tryScroll(pt, time, delegate
			{
				mbScroll = false;
				if (callback != null)
				{
					callback();
				}
			});
		}
	}

	/// <summary>
	/// Receives drag and press messages from this object's collider and from stage items that
	/// forward to it. Both are ignored during a scroll so they do not fight the tween.
	/// </summary>
	private void OnDrag(Vector2 delta)
	{
		if (!mbScroll)
		{
			if (mFieldScrollMap3D != null)
			{
				mFieldScrollMap3D.myOnDrag(delta);
			}
		}
	}

	private void OnPress(bool pressed)
	{
		if (!mbScroll)
		{
			if (mFieldScrollMap3D != null)
			{
				mFieldScrollMap3D.myOnPress(pressed);
			}
		}
	}

	/// <summary>
	/// Scrolls to the stage first and decides in the completion callback. A closed secret stage
	/// names its world in the notice, another closed stage gets a generic notice, and an open stage
	/// opens the info popup.
	/// </summary>
	public void selectStage(c3DMapStageInfoItem item, int worldNo, DataFormStage form)
	{
		tryScroll(item.mActorPosObject.transform.position, 0.5f, delegate
		{
			if (!GlobalData.Instance.UserInfo.mField.IsOpenStage(form))
			{
				if (LocalDefine.IsSecretStage(form.type))
				{
					DataFormField dataFormField = GameData.Instance.mField.Get(form.field_info_no);
					string worldName = (dataFormField != null) ? dataFormField.worldName : string.Empty;
					Popup.Show(DataString.Get("UI_TITLE_NOTICE"), "<00ff00>" + worldName + "<->" + DataString.Get("UI_ALERT_YOU_MUST_ALL_CLEAR_STAR3"));
				}
				else
				{
					Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_NOT_OPEN_STAGE"));
				}
			}
			else
			{
				ShowStageInfoPopup(form);
			}
		});
	}

	/// <summary>
	/// The popup is parented under the popup event handler and moved to its layer. The stage is
	/// also stored globally, so a battle started from the popup uses it.
	/// </summary>
	public void ShowStageInfoPopup(DataFormStage stageData)
	{
		GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, mStageInfoPopupPrefab);
		cUIStageInfo stageInfoUI = popupObject.GetComponent<cUIStageInfo>();
		stageInfoUI.setData(mAtlas, stageData);
		NGUITools.SetLayer(popupObject, UICamera.popupEventHandler.gameObject.layer);
		stageInfoUI.clickCancel = delegate
		{
			stageInfoUI.ClosePopup();
		};
		GlobalStageSetting.Instance().SetStage(stageData);
	}

	public override void GoBattleWithData(DataFormStage stageData, bool skipPlacement)
	{
		// Forwards to the static version so code without a cBattleField instance can start battles
		// the same way.
		stGotoBattleWithData(stageData, skipPlacement);
	}

	/// <summary>
	/// A missing field form counts as type 1, both for FieldType and for the scene chosen without
	/// skipPlacement.
	/// </summary>
	public static void stGotoBattleWithData(DataFormStage stageData, bool skipPlacement)
	{
		GlobalStageSetting.Instance().SetStage(stageData);
		DataFormField dataFormField = GameData.Instance.mField.Get(stageData.field_info_no);
		GlobalData.Instance.CoreType = ECoreType.Normal;
		if (dataFormField == null)
		{
			GlobalData.Instance.FieldType = _dFIELD_TYPE_MISSION;
		}
		else
		{
			GlobalData.Instance.FieldType = dataFormField.fieldType;
		}
		// Skipping placement reuses the last item setting and the current placement group and goes
		// straight to battle. Otherwise the lobby scene follows the field type, and types 14 and
		// 15 share the daily lobby.
		if (skipPlacement)
		{
			GlobalItemSetting.Instance().ReadLastSetting();
			cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());
			SceneChanger.LoadLevel("BattleNormal");
		}
		else
		{
			switch ((dataFormField == null) ? _dFIELD_TYPE_MISSION : dataFormField.fieldType)
			{
			case _dFIELD_TYPE_MISSION:
			case _dFIELD_TYPE_MISSION_HARD:
				SceneChanger.LoadLevel("MissionLobby");
				break;
			case _dFIELD_TYPE_DAILY:
			case 14:
			case 15:
				SceneChanger.LoadLevel("TodayDungeonTeamLobby");
				break;
			case _dFIELD_TYPE_SEASON:
				SceneChanger.LoadLevel("EliteDungeonTeamLobby");
				break;
			default:
				SceneChanger.LoadLevel("MissionLobby");
				break;
			}
		}
	}

	/// <summary>
	/// Each configured special field gets the button slot for its type. Daily fields are skipped,
	/// and other unlisted types get no button. Each button's label takes the world name, and its
	/// item is keyed by fieldInfoNo.
	/// </summary>
	private void SpecialField()
	{
		mWorldListSP = new Dictionary<int, c3DMapWorldItem>();
		bool hasHellField = false;
		int count = MetaData.SpecialFieldDataList.Count;
		for (int i = 0; i < count; i++)
		{
			DataFormField dataFormField = GameData.Instance.mField.Get(MetaData.SpecialFieldDataList[i].field_info_no);
			c3DMapWorldItem worldItem = null;
			GameObject buttonObject = null;
			int buttonSeq = -1;
			switch (dataFormField.fieldType)
			{
			case _dFIELD_TYPE_EVENT:
				buttonSeq = _dSF_BUTTON_SEQ_EVENT;
				break;
			case _dFIELD_TYPE_DAILY:
				continue;
			case _dFIELD_TYPE_SEASON:
				buttonSeq = _dSF_BUTTON_SEQ_SEASON;
				break;
			case _dFIELD_TYPE_EVENTEX:
				buttonSeq = _dSF_BUTTON_SEQ_EVENT_EX;
				break;
			case _dFIELD_TYPE_HELL_1:
				buttonSeq = _dSF_BUTTON_SEQ_HELL1;
				hasHellField = true;
				break;
			case _dFIELD_TYPE_HELL_2:
				buttonSeq = _dSF_BUTTON_SEQ_HELL2;
				hasHellField = true;
				break;
			case _dFIELD_TYPE_HERO_DUNGEON:
				buttonSeq = _dSF_BUTTON_SEQ_HERO_DUNGEON;
				break;
			}
			if (buttonSeq != -1)
			{
				buttonObject = mSpecialFieldButtons[buttonSeq];
				mLblSpecialFieldName[buttonSeq].text = dataFormField.worldName;
			}
			if (buttonObject != null)
			{
				worldItem = buttonObject.GetComponent<c3DMapWorldItem>();
				if (worldItem != null)
				{
					buttonObject.SetActive(true);
					List<DataFormField> fields = new List<DataFormField>();
					fields.Add(dataFormField);
					worldItem.setData(this, dataFormField.worldNo, fields);
					mWorldListSP[dataFormField.fieldInfoNo] = worldItem;
				}
			}
		}
		// With the nether world open and no hell field configured, both hell buttons are filled
		// from the first field of each hell type. If either hell type was configured, neither
		// fallback runs.
		if (GlobalData.Instance.HellGateOpen.is_nether_open)
		{
			if (!hasHellField)
			{
				GameObject hellButton1 = mSpecialFieldButtons[_dSF_BUTTON_SEQ_HELL1];
				c3DMapWorldItem hellItem1 = null;
				DataFormField hellField1 = GameData.Instance.mField.GetWithFieldType(_dFIELD_TYPE_HELL_1);
				if (hellField1 != null)
				{
					List<DataFormField> hellFieldList1 = new List<DataFormField>();
					hellFieldList1.Add(hellField1);
					hellItem1 = hellButton1.GetComponent<c3DMapWorldItem>();
					hellItem1.setData(this, hellField1.worldNo, hellFieldList1);
					mWorldListSP[hellField1.fieldInfoNo] = hellItem1;
					hellButton1.SetActive(true);
					DataFormField hellNameField1 = GameData.Instance.mField.GetWithFieldType(hellField1.fieldType);
					if (hellNameField1 != null)
					{
						hellItem1.mLblName.text = hellNameField1.worldName;
					}
				}
				GameObject hellButton2 = mSpecialFieldButtons[_dSF_BUTTON_SEQ_HELL2];
				c3DMapWorldItem hellItem2 = null;
				DataFormField hellField2 = GameData.Instance.mField.GetWithFieldType(_dFIELD_TYPE_HELL_2);
				if (hellField2 != null)
				{
					List<DataFormField> hellFieldList2 = new List<DataFormField>();
					hellFieldList2.Add(hellField2);
					hellItem2 = hellButton2.GetComponent<c3DMapWorldItem>();
					hellItem2.setData(this, hellField2.worldNo, hellFieldList2);
					mWorldListSP[hellField2.fieldInfoNo] = hellItem2;
					hellButton2.SetActive(true);
					DataFormField hellNameField2 = GameData.Instance.mField.GetWithFieldType(hellField2.fieldType);
					if (hellNameField2 != null)
					{
						hellItem2.mLblName.text = hellNameField2.worldName;
					}
				}
			}
		}
	}

	/// <summary>
	/// False once the popup has been shown in this process. Otherwise it is true only when the
	/// stored flag is not 1 and the first sorted stage is still uncleared.
	/// </summary>
	private bool IsFirstField()
	{
		bool result;
		if (gFirstFieldDict.ContainsKey(mSelectFieldInfoNo))
		{
			result = false;
		}
		else
		{
			int firstFieldValue = cCustomPrefs.GetInt(PlayerPrefsString.GetFirstField(mSelectFieldInfoNo), 0);
			List<DataFormStage> stagesWithSort = GameData.Instance.mStages.GetStagesWithSort(mSelectFieldInfoNo);
			bool isFirstStageClear = GlobalData.Instance.UserInfo.mField.isStageClear(stagesWithSort[0].stage_info_no);
			result = (firstFieldValue != 1 && !isFirstStageClear);
		}
		return result;
	}

	/// <summary>
	/// Marks the field in both the static set and the stored preference before opening the popup.
	/// The callback runs when the popup closes.
	/// </summary>
	private void ShowFirstField(VoidDlegate callback)
	{
		if (!gFirstFieldDict.ContainsKey(mSelectFieldInfoNo))
		{
			gFirstFieldDict.Add(mSelectFieldInfoNo, true);
		}
		cCustomPrefs.SetInt(PlayerPrefsString.GetFirstField(mSelectFieldInfoNo), 1, true);
		GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Map_Open");
		GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
		cUIFirstFieldPopup firstFieldPopup = popupObject.GetComponent<cUIFirstFieldPopup>();
		firstFieldPopup.SetData(GameData.Instance.mField.Get(mSelectFieldInfoNo));
		firstFieldPopup.closedCallback = delegate
		{
			if (callback != null)
			{
				callback();
			}
		};
	}

	/// <summary>
	/// Unfolded lists slide down to y -120 with the arrow at 90 degrees. Folded lists slide back to
	/// zero with the arrow at 270. The idle timer restarts either way.
	/// </summary>
	private void OnWorldItemArrowClick()
	{
		iTween.Stop(WorldItemParent);
		Vector3 position = mIsWorldItemFold ? Vector3.zero : new Vector3(0f, -120f, 0f);
		iTween.MoveTo(WorldItemParent, iTween.Hash(new object[]
		{
			"position",
			position,
			"time",
			0.5f,
			"islocal",
			true,
			"ignoretimesacle",
			false,
			"easetype",
			iTween.EaseType.easeOutQuad
		}));
		WorldItemFoldArrow.transform.localEulerAngles = (mIsWorldItemFold ? new Vector3(0f, 0f, 270f) : new Vector3(0f, 0f, 90f));
		mIsWorldItemFold = !mIsWorldItemFold;
		CurrNotPressTime = 0f;
	}

	/// <summary>
	/// Unfolds the list first. It only leaves hard mode from worlds of 1001 and up with fields 109
	/// to 199, mapping world -1000 and field -8. For example, world 1003 with field 111 becomes
	/// world 3 with field 103.
	/// </summary>
	private void OnDifficultNormal()
	{
		if (mIsWorldItemFold)
		{
			OnWorldItemArrowClick();
		}
		if (mDiffType != EDiffType.Normal)
		{
			if (!(mSelectWorldNo < 1001))
			{
				if (mSelectFieldInfoNo > 108 && mSelectFieldInfoNo < 200)
				{
					mDiffType = EDiffType.Normal;
					int worldNoParam = mSelectWorldNo - 1000;
					int fieldInfoNoParam = mSelectFieldInfoNo - 8;
					selectItem(worldNoParam, fieldInfoNoParam, null);
				}
			}
		}
	}

	/// <summary>
	/// Only normal worlds up to 8 with fields up to 108 map to hard mode, by world +1000 and field
	/// +8. For example, world 3 with field 103 becomes world 1003 with field 111.
	/// </summary>
	private void OnDifficultHard()
	{
		if (mIsWorldItemFold)
		{
			OnWorldItemArrowClick();
		}
		if (mDiffType != EDiffType.Hard)
		{
			if (!(mSelectWorldNo > 8))
			{
				if (mSelectFieldInfoNo <= 108)
				{
					int hardWorldNo = mSelectWorldNo + 1000;
					int hardFieldInfoNo = mSelectFieldInfoNo + 8;
					DataFormStage stage = GameData.Instance.mStages.GetStage(cFieldData.mHighestStageNo);
					DataFormField dataFormField = GameData.Instance.mField.Get(hardFieldInfoNo);
					if (stage != null)
					{
						// If the hard field is missing, or the highest stage's field lies below
						// it, the selection goes to the highest stage instead.
						if (dataFormField == null || stage.field_info_no < hardFieldInfoNo)
						{
							selectItemHighestStage();
						}
						else
						{
							selectItem(hardWorldNo, hardFieldInfoNo, null);
						}
					}
					else
					{
						if (dataFormField == null)
						{
							selectItemHighestStage();
						}
						else
						{
							selectItem(hardWorldNo, hardFieldInfoNo, null);
						}
					}
				}
			}
		}
	}

	private void OnHardModeLock()
	{
		Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_BATTLE_FIELD_HARD_LOCK_DESC"));
	}

	/// <summary>
	/// Shows notice navigation after the screen finishes, except during a tutorial.
	/// </summary>
	public override void CreateFinished()
	{
		base.CreateFinished();
		if (!cTutorialManager.Instance.IsTutorial())
		{
			cNoticeNavigationManager.Instance.ShowNoticeNavigationByCheckNoti();
		}
	}

	private void doHotTime()
	{
		// Opens the hot-time popup from the check's callback and fills it with SetData.
		cUIRootPopup.HotTimeCheck(delegate
		{
			GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_HotTime");
			GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
			cUIPopupHotTime hotTimePopup = popupObject.GetComponent<cUIPopupHotTime>();
			hotTimePopup.SetData();
		}, false);
	}
}
