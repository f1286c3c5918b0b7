/*
 * Runs the game's scripted tutorials through a lazily created singleton. It scans the
 * tutorial-group table in order and picks the first group whose completion state and condition
 * list all pass. It then spawns a Popup_Tutorial UI to play that group's steps. Completion is
 * tracked in two sets, one confirmed by the server and one marked locally, and groups chain
 * through last_tutorial_no and next_tutorial_no, so a group counts as done only when the groups
 * after it are too. Depending on save_type, the server is told before the steps start, after they
 * end, or not at all; its reply fills the server set and fires a per-tutorial delegate that
 * resumes the flow. Init must run first, because it resets these sets and creates the
 * jumping-reward holder.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class cTutorialManager : MonoBehaviour
{
    /// <summary>
    /// Condition kinds stored in a group's type array; each entry is paired with the string at the
    /// same index of the group's value array.
    /// </summary>
    public enum ETutorialConditionType
    {
        SceneName = 1,
        PopupName = 2,
        LordLevel = 3,
        StageClearInfoNo = 4,
        OpenStageInfoNo = 5,
        WaveStart = 6,
        WaveEnd = 7,
        GetItemInfoNo = 8,
        GetEquipInfoNo = 9,
        GetGold = 10,
        GetStar = 11,
        ClearTutorialNo = 12,
        CustomID = 13,
        GetHeroInfoNo = 14,
        UnlockMenu = 15,
        NOT_ClearTutorial = 16,
        CurrentStageInfoNo = 17,
        CoreType = 18,
        LastOpenStageInfoNo = 19,
        BattleFieldType = 20,
    }

    /// <summary>
    /// Jumping-reward state reported by the server; only ReceivePossible lets
    /// IsPossibleReceiveJumpingReward return true.
    /// </summary>
    public enum EReceiveReward
    {
        ReceivePossible,
        Received,
        CantReceive,
    }

    /// <summary>
    /// When the server is told about a group: None never, StartServer before the UI starts its
    /// steps, FinishServer after the steps complete. Any value other than None also puts the
    /// manager into tutorial mode in LoadTutorial.
    /// </summary>
    public enum ESaveType
    {
        None = 0,
        StartServer = 1,
        FinishServer = 2,
    }

    public delegate void TutoManagerDelegate();

    /// <summary>
    /// Negative ids for placeholder objects; AddTutorialHero and RemoveTutorialHero use
    /// TUTORIAL_HERO_NO as the key of the placeholder hero, and the hero and equip ids share the
    /// same value.
    /// </summary>
    public const int TUTORIAL_HERO_NO = -999;
    public const int TUTORIAL_EQUIP_NO = -999;
    public const int TUTORIAL_EXP_POTION_ITEM_NO = -1000;
    public const int TUTORIAL_SKILL_POTION_ITEM_NO = -1001;

    /// <summary>
    /// Backing field for Instance, assigned only by its getter.
    /// </summary>
    private static cTutorialManager gInstance = null;

    private bool mIsSkipTutorial = false;

    /// <summary>
    /// The group playing now; while it is non-null, LoadTutorial refuses to start another unless
    /// the UI still holds a guide focus.
    /// </summary>
    private DataFormTutorialGroup mCurrentTutorial = null;

    /// <summary>
    /// last_tutorial_no of the chain in progress, or -1 when none; it is reset when the chain's
    /// final group finishes or a skip ends the chain.
    /// </summary>
    private int mLastTutorialNo = -1;

    /// <summary>
    /// Set when a group with a save_type other than None starts, and cleared when the chain's last
    /// group finishes or is skipped.
    /// </summary>
    private bool mIsTutorial = false;

    /// <summary>
    /// Tutorials the server has confirmed; only the keys matter, and every value is true.
    /// </summary>
    private Dictionary<int, bool> mClearTutorialNoWithServer = new Dictionary<int, bool>();
    /// <summary>
    /// Tutorials marked done on this client; AddCompleteTutorial fills it together with the server
    /// set unless only_server is passed, and CheckTutorialCondition uses it to avoid replays.
    /// </summary>
    private Dictionary<int, bool> mClearTutorialNoWithLocal = new Dictionary<int, bool>();

    /// <summary>
    /// Scratch integers keyed by string. SetTemp uses Dictionary.Add, so adding an existing key
    /// throws; GetTemp throws for a missing key.
    /// </summary>
    private Dictionary<string, int> mTempDict = new Dictionary<string, int>();

    /// <summary>
    /// Stays CantReceive until a tutorial save reply carries a jumping_reward field.
    /// </summary>
    private EReceiveReward mJumpingRewardFlag = EReceiveReward.CantReceive;

    /// <summary>
    /// One-shot completion callback. Finish and skipFinish null it before invoking it, so a
    /// callback that assigns a new OnComplete keeps it for the next finish.
    /// </summary>
    public static TutoManagerDelegate OnComplete = null;
    public TutoManagerDelegate mActionCompleteCallback = null;

    public JsonData TutoReward = null;

    /// <summary>
    /// The tutorial popup on screen now; RunTutorial destroys any previous one before creating the
    /// next.
    /// </summary>
    public cUITutorial ui = null;

    /// <summary>
    /// While true, LoadTutorial returns at once without starting anything.
    /// </summary>
    public bool willShow_perfectClear = false;

    /// <summary>
    /// Null until Init creates it.
    /// </summary>
    tTutoJumpingReward mJumpingRewardData = null;

    public static cTutorialManager Instance
    {
        get
        {
            // The first access creates a GameObject kept across scene loads by DontDestroyOnLoad
            // and attaches the component to it.
            if (gInstance == null)
            {
                GameObject obj = new GameObject("TutorialMangager");
                DontDestroyOnLoad(obj);
                gInstance = obj.AddComponent<cTutorialManager>();
            }
            return gInstance;
        }
    }

    /// <summary>
    /// When true, every completion check reports complete, so GetPossibleTutorial never finds a
    /// group.
    /// </summary>
    public bool IsSkipTutorial
    {
        get
        {
            return mIsSkipTutorial;
        }
        set
        {
            mIsSkipTutorial = value;
        }
    }

    public DataFormTutorialGroup CurrentTutorial
    {
        get
        {
            return mCurrentTutorial;
        }
    }

    public int LastTutoNo
    {
        get
        {
            return mLastTutorialNo;
        }
    }

    /// <summary>
    /// Dictionary.Add throws on a key that is already present, so call RemoveTemp before reusing a
    /// key.
    /// </summary>
    public void SetTemp(string key, int val)
    {
        mTempDict.Add(key, val);
    }

    public int GetTemp(string key)
    {
        return mTempDict[key];
    }

    public void RemoveTemp(string key)
    {
        // Removing a key that is absent does nothing.
        mTempDict.Remove(key);
    }

    public EReceiveReward JumpingRewardFlag
    {
        get
        {
            return mJumpingRewardFlag;
        }
    }

    /// <summary>
    /// popup_tutorial_jumping_reward와 관련된 플래그.
    /// </summary>
    public void SetJumpingRewardFlag(EReceiveReward flag)
    {
        mJumpingRewardFlag = flag;
    }

    public tTutoJumpingReward JumpingRewardData
    {
        get
        {
            return mJumpingRewardData;
        }
    }

    public bool IsTutorial()
    {
        return mIsTutorial;
    }

    /// <summary>
    /// Looks up the group for current_tutorial_no, which must exist in the table. Returns true when
    /// that group belongs to the chain in progress (same last_tutorial_no) and the server has not
    /// yet confirmed the chain's last step.
    /// </summary>
    public bool IsTutorialCheckLastTutorialNo(int current_tutorial_no)
    {
        DataFormTutorialGroup at = GameData.Instance.mTutorialGroup.Get(current_tutorial_no);
        return (at.last_tutorial_no == mLastTutorialNo && !IsCompleteTutorialSingle(mLastTutorialNo));
    }

    /// <summary>
    /// Returns the manager to a blank state: empty completion sets, no current group or chain,
    /// tutorial mode off, and a fresh jumping-reward holder. The skip flag is reloaded from
    /// GlobalData.mbSkipTuto.
    /// </summary>
    public void Init()
    {
        mClearTutorialNoWithServer.Clear();
        mClearTutorialNoWithLocal.Clear();
        mCurrentTutorial = null;

        mIsSkipTutorial = GlobalData.mbSkipTuto;

        mLastTutorialNo = -1;
        mIsTutorial = false;

        mJumpingRewardData = new tTutoJumpingReward();
    }

    /// <summary>
    /// 튜토리얼 시작.
    /// </summary>
    /// <param name="custom_id"> 트리거 화면이 특정한 노드에 의존하는 경우 이 노드를 확인하는 특수한 id 값 </param>
    public void LoadTutorial(string custom_id = null, bool force_start = false)
    {
        if (willShow_perfectClear)
        {
            return;
        }

        // No tutorial starts while a scene change is in progress.
        if (SceneChanger.IsChangeScene)
        {
            return;
        }

        // 스테이지 최초 승리 연출이 끝난 이벤트 체크 
        if ( cDelegateManager.Instance.IsContainDelegate("tutorial_next_delegate"))
        {
            // A pending tutorial_next_delegate takes priority: it runs instead, and nothing new is
            // chosen on this call.
            cDelegateManager.Instance.RunDelegate("tutorial_next_delegate", true);   
            return;
        }

		// If the popup still shows a guide focus, the focus is removed and the current group is
		// finished, which frees the slot for a new group. Otherwise a group already running blocks
		// the call.
		if (ui != null && false == ui.IsNull_GuideFocus ()) 
        {
			ui.SetGuideFocusRemove ();          
			Finish ();                                  
		} 
		else if (mCurrentTutorial != null)
        {
            return;
        }

        // GetPossibleTutorial returns the first passing group in table order.
        DataFormTutorialGroup tuto = GetPossibleTutorial(custom_id, force_start);
        if (tuto == null)
        {
            // Finish still fires OnComplete when nothing was current, so a caller waiting on it is
            // released even when no tutorial plays.
            Finish();
            return;
        }

        mCurrentTutorial = tuto;
        mLastTutorialNo = mCurrentTutorial.last_tutorial_no;

        if (mCurrentTutorial.save_type != (int)ESaveType.None)
        {
            mIsTutorial = true;
        }

        // A skip column equal to 1 makes the group skippable in the UI.
        RunTutorial(tuto.tutorial_no, tuto.skip == 1);
    }

    public void RunTutorial(int tutorial_no, bool is_possible_skip)
    {
        // Locks the screen and blocks all button events; the server-reply path in SaveTutoToServer
        // sets IgnoreAllEvent back to false.
        ScreenLock.Instance.LockNothingImage();
		UIButtonMessage.IgnoreAllEvent = true;

        if (ui != null)
        {
            // Keeps at most one tutorial popup alive.
            Destroy(ui.gameObject);
            ui = null;
        }

        // The steps of this tutorial number, taken from the tutorial table in its own order.
        List<DataFormTutorial> simulate_list = GameData.Instance.mTutorial.ToList(tutorial_no);
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Tutorial");
        GameObject obj = NGUITools.AddChild(null, prefab);
        ui = obj.GetComponent<cUITutorial>();
        ui.setData(tutorial_no, simulate_list, is_possible_skip);
        

        // Copied into locals so the completion closure keeps this group's values after Finish sets
        // mCurrentTutorial to null or another group replaces it.
        int save_type = mCurrentTutorial.save_type;
        int last_tutorial_no = mCurrentTutorial.last_tutorial_no;

        // 튜토리얼 완료시 바로 서버에 접속하여 완료처리를 하도록 한다.
        ui.OnComplete = (bool is_skip) =>
        {
            // On skip, chat is re-enabled and the chain's last_tutorial_no is saved to the server
            // rather than this group's number. skipFinish then runs the restore callbacks and ends
            // the chain before the popup closes.
            if (is_skip)
            {
                cChatManager.Instance.InitChatActiveCount();
                if (!SceneChanger.IsChangeScene)
                {
                    cChatManager.Instance.ActiveChat(true);
                }

                SaveTutoToServer(last_tutorial_no, delegate ()
                {
                    skipFinish();
                    if (ui != null)
                    {
                        ui.doSkipClose();
                    }
                    ui = null;
                });
            }
            else
            {
                // On a normal finish, chat is re-enabled only when this group is the last of its
                // chain.
                if (tutorial_no == last_tutorial_no)
                {
                    cChatManager.Instance.InitChatActiveCount();
                    if (!SceneChanger.IsChangeScene)
                    {
                        cChatManager.Instance.ActiveChat(true);
                    }
                }

                switch ((ESaveType)save_type)
                {
                    case ESaveType.None:
                        break;
                    // FinishServer waits for server confirmation, then finishes the group and
                    // closes the popup.
                    case ESaveType.FinishServer:
                        SaveTutoToServer(tutorial_no, delegate ()
                        {
                            Finish();
                            if (ui != null)
                            {
                                ui.doClose();
                            }
                            // ui is dropped only when no group became current during Finish, so a
                            // reference set by a tutorial started from OnComplete is kept.
                            if (mCurrentTutorial == null)
                            {
                                ui = null;
                            }
                        });
                        break;
                    // StartServer groups were already saved before their steps began, so they
                    // finish locally here.
                    default:
                        Finish();
                        if (ui != null)
                        {
                            ui.doClose();
                        }
                        if (mCurrentTutorial == null)
                        {
                            ui = null;
                        }

                        break;
                }
            }
        };

        // With StartServer, ui.StartTuto is passed as the save callback, so the steps begin only
        // after the server confirms, or on the next frame if the tutorial is already confirmed.
        switch ((ESaveType)save_type)
        {
            case ESaveType.StartServer:
                SaveTutoToServer(tutorial_no, ui.StartTuto);
                break;
            default:
                ui.StartTuto();
                break;
        }
    }

    public DataFormTutorialGroup GetPossibleTutorial(string custom_id, bool force_start)
    {
        if (IsSkipTutorial)
        {
            return null;
        }

        List<DataFormTutorialGroup> tuto_list = GameData.Instance.mTutorialGroup.GetList();
        // Table order sets priority: the earliest group that passes every check wins.
        for (int i = 0; i < tuto_list.Count; i++)
        {
            if (CheckTutorialCondition(tuto_list[i], custom_id, force_start))
            {
                return tuto_list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 민감한 부분. 이전 완료된 튜토리얼이 있는지 확인하고, 특수한 몇몇 상황에서도 완료 처리중인지도 확인한다.
    /// </summary>
    public bool IsCompleteTutorial(int tutorial_no)
    {
        // A tutorial counts as complete in three ways: skip mode is on, its clear stage is
        // cleared, or the server confirmed it and every group after it along next_tutorial_no is
        // complete.
        if (IsSkipTutorial)
        {
            return true;
        }

        DataFormTutorialGroup form = GameData.Instance.mTutorialGroup.Get(tutorial_no);
        if (form != null)
        {
            // A clear_stage_info_no of 0 means the group has no stage shortcut.
            if (form.clear_stage_info_no != 0)
            {
                if (GlobalData.Instance.UserInfo.mField.isStageClear(form.clear_stage_info_no))
                {
                    return true;
                }
            }
        }

        // Recurses with IsNextTutorialComplete along next_tutorial_no, so the next links must not
        // form a cycle. Example: if A's next is B and B's next is 0, A is complete only when the
        // server has confirmed both A and B.
        return mClearTutorialNoWithServer.ContainsKey(tutorial_no) && IsNextTutorialComplete(tutorial_no);
    }

    public bool IsCompleteTutorialSingle(int tutorial_no)
    {
        if (IsSkipTutorial)
        {
            return true;
        }

        // Numbers of 0 or below count as complete, so a ClearTutorialNo condition with such a
        // value always passes. Unlike IsCompleteTutorial, this check ignores chains and stage
        // shortcuts.
        if (tutorial_no <= 0)
        {
            return true;
        }
        return mClearTutorialNoWithServer.ContainsKey(tutorial_no);
    }

    public bool IsLocalComplete(int tutorial_no)
    {
        if (IsSkipTutorial)
        {
            return true;
        }
        return mClearTutorialNoWithLocal.ContainsKey(tutorial_no);
    }

    /// <summary>
    /// Returns true when any group later in table order (higher index) in the same chain is already
    /// complete. Example: if groups at index 3 and 5 share a last_tutorial_no and the one at 5 is
    /// complete, the one at 3 is not replayed.
    /// </summary>
    public bool IsPastTutorialComplete(DataFormTutorialGroup form)
    {
        List<DataFormTutorialGroup> tuto_list = GameData.Instance.mTutorialGroup.GetList();
        for (int i = 0; i < tuto_list.Count; i++)
        {
            if (tuto_list[i].index <= form.index)
            {
                continue;
            }

            if (tuto_list[i].last_tutorial_no != form.last_tutorial_no)
            {
                continue;
            }

            if (IsCompleteTutorial(tuto_list[i].tutorial_no))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A missing group, a next_tutorial_no of 0 or below, or a next number absent from the table
    /// all end the chain and count as complete.
    /// </summary>
    private bool IsNextTutorialComplete(int tutorial_no)
    {
        if (IsSkipTutorial)
        {
            return true;
        }

        DataFormTutorialGroup form = GameData.Instance.mTutorialGroup.Get(tutorial_no);
        if (form == null)
        {
            return true;
        }

        if (form.next_tutorial_no <= 0)
        {
            return true;
        }

        DataFormTutorialGroup next_form = GameData.Instance.mTutorialGroup.Get(form.next_tutorial_no);
        if (next_form == null)
        {
            return true;
        }
        return IsCompleteTutorial(form.next_tutorial_no);
    }

    public bool CheckTutorialCondition(DataFormTutorialGroup form, string custom_id, bool force_start)
    {
        // A fixed rule for groups whose chain ends at 10205: they are blocked while 10204 is
        // incomplete and shop entry 10518 exists with a buy_count above zero. If GetShop returns
        // null, the rule does not apply.
        MetaData.tShopListData setting = GameInfo.Instance.netShopManager.GetShop(10518);
        if (form.last_tutorial_no == 10205 && Instance.IsCompleteTutorial(10204) == false && setting != null && setting.buy_count > 0)
        {
            return false;
        }

        // force_start bypasses both completion checks and the later-group check, so a finished
        // tutorial can be replayed.
        if (!force_start)
        {
            if (IsLocalComplete(form.tutorial_no) || IsCompleteTutorial(form.tutorial_no))
            {
                return false;
            }
        }

        if (!force_start && IsPastTutorialComplete(form))
        {
            return false;
        }

        // Records whether a CustomID condition matched, which is checked after the loop.
        bool custom_id_equal = false;

        // 숫자가 0이면 종료
        for (int j = 0; j < form.type.Length; j++)
        {
            if (form.type[j] == 0)
            {
                break;
            }

            // Any failing condition rejects the group at once; type numbers not listed in the enum
            // match no case and pass. Numeric conditions use int.Parse, which throws
            // FormatException on a value that is not integer text.
            switch ((ETutorialConditionType)form.type[j])
            {
                case ETutorialConditionType.SceneName:
                    if (!CheckSceneName(form.value[j]))
                    {
                        return false;
                    }
                    break;
                case ETutorialConditionType.PopupName:
                    if (!CheckPopupName(form.value[j]))
                    {
                        return false;
                    }
                    break;
                case ETutorialConditionType.LordLevel:
                    if (!CheckLordLevel(int.Parse(form.value[j])))
                    {
                        return false;
                    }
                    break;
                case ETutorialConditionType.StageClearInfoNo:
                    // 인포 번호로 튜토리얼이 나오는 경우는 로컬에서 재할당해주지 않는다.
                    if (!CheckStageClear(int.Parse(form.value[j])))
                    {
                        return false;
                    }
                    break;
                case ETutorialConditionType.OpenStageInfoNo:
                    //로컬 자체 처리
                    if (!CheckOpenStage(int.Parse(form.value[j])))
                    {
                        return false;
                    }
                    break;
                case ETutorialConditionType.WaveStart:
                    if (!CheckWaveStart(int.Parse(form.value[j])))
                    {
                        return false;
                    }
                    break;
                case ETutorialConditionType.WaveEnd:
                    if (!CheckWaveEnd(int.Parse(form.value[j])))
                    {
                        return false;
                    }
                    break;
                case ETutorialConditionType.GetItemInfoNo:
                    if (!CheckGetItem(int.Parse(form.value[j])))
                    {
                        return false;
                    }
                    break;
                case ETutorialConditionType.GetEquipInfoNo:
                    if (!CheckGetEquip(int.Parse(form.value[j])))
                    {
                        return false;
                    }
                    break;
                case ETutorialConditionType.GetGold:
                    if (!CheckGetGold(int.Parse(form.value[j])))
                    {
                        return false;
                    }
                    break;
                case ETutorialConditionType.GetStar:
                    if (!CheckGetStar(int.Parse(form.value[j])))
                    {
                        return false;
                    }
                    break;
                case ETutorialConditionType.ClearTutorialNo:
                    if (!CheckTutorialClear(int.Parse(form.value[j])))
                    {
                        return false;
                    }
                    break;
                // A plain string comparison, so a null custom_id never matches a non-null value.
                case ETutorialConditionType.CustomID:
                    if (form.value[j] != custom_id)
                    {
                        return false;
                    }
                    custom_id_equal = true;
                    break;
                case ETutorialConditionType.GetHeroInfoNo:
                    if (!CheckGetHero(int.Parse(form.value[j])))
                    {
                        return false;
                    }
                    break;
                case ETutorialConditionType.UnlockMenu:
                    if (!IsUnlockMenu(int.Parse(form.value[j])))
                    {
                        return false;
                    }
                    break;
                case ETutorialConditionType.NOT_ClearTutorial:
                    // 값에 해당하는 튜토리얼이 완료 되어있지 않는지 체크
                    if (CheckTutorialClear(int.Parse(form.value[j])))
                    {
                        return false;
                    }
                    break;
                case ETutorialConditionType.CurrentStageInfoNo:
                    if (!CheckCurrentStage(int.Parse(form.value[j])))
                    {
                        return false;
                    }
                    break;
                case ETutorialConditionType.CoreType:
                    if (!CheckCoreType(int.Parse(form.value[j])))
                    {
                        return false;
                    }
                    break;
                case ETutorialConditionType.LastOpenStageInfoNo:
                    if (!CheckLastOpenStage(int.Parse(form.value[j])))
                    {
                        return false;
                    }
                    break;
				case ETutorialConditionType.BattleFieldType:
					if( !CheckBattleFieldType(int.Parse(form.value[j])))
					{
						return false;
					}
					break;
            }
        }

        // When the caller passes a custom id, only groups that list a matching CustomID condition
        // may start. Groups without one are rejected even if every other condition passes.
        if (custom_id != null && !custom_id_equal)
        {
            return false;
        }

        return true;
    }

    private bool CheckSceneName(string scene_name)
    {
        // Compares scene names case-insensitively and also requires that no popup is open.
        return (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.ToLower() == scene_name.ToLower()) && PopupBase.PopupCount == 0;
    }

    private bool CheckPopupName(string popup_name)
    {
        PopupBase popup = PopupBase.GetTopPopup();
        if (popup == null)
        {
            return false;
        }

        // Strips the "(Clone)" suffix Unity adds to instantiated objects, then compares the
        // topmost popup's name case-insensitively.
        string name = popup.name.Replace("(Clone)", string.Empty);
        return name.ToLower() == popup_name.ToLower();
    }

    private bool CheckLordLevel(int level)
    {
        // The threshold is inclusive: a lord at exactly the given level passes.
        return GlobalData.Instance.LordInfo.Level >= level;
    }

    public bool CheckStageClear(int stage_info_no)
    {
		DataFormStage stage_data = GameData.Instance.mStages.GetStage(stage_info_no);

        // Reads the clear state by stage number from the user's field data.
        return GlobalData.Instance.UserInfo.mField.isStageClear(stage_info_no);
    }

    private bool CheckOpenStage(int stage_info_no)
    {
        DataFormStage stage_data = GameData.Instance.mStages.GetStage(stage_info_no);
        // IsOpenStage takes the stage form looked up from the table, not the number.
        return GlobalData.Instance.UserInfo.mField.IsOpenStage(stage_data);
    }

    private bool CheckWaveStart(int wave_no)
    {
        // Passes only inside a battle scene when the current wave equals wave_no exactly.
        if (!GameInfo.isBattleScene)
        {
            return false;
        }
        return GlobalData.Instance.WaveNo == wave_no;
    }

    /// <summary>
    /// Uses the same battle-scene and exact-wave comparison as CheckWaveStart.
    /// </summary>
    private bool CheckWaveEnd(int wave_no)
    {
        if (!GameInfo.isBattleScene)
        {
            return false;
        }
        return GlobalData.Instance.WaveNo == wave_no;
    }

    private bool CheckGetItem(int item_info_no)
    {
		cItemInfo item_data = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(item_info_no);
        if (item_data == null)
        {
            return false;
        }
        // An item that is missing, or held with a count of zero, fails the condition.
        return item_data.mCount > 0;
    }

    private bool CheckGetEquip(int equip_info_no)
    {
		cEquipInfo equip_data = GlobalData.Instance.UserInfo.GetEquipByInfoNo(equip_info_no);
        // Owning at least one equip with this info number passes.
        return (equip_data != null);
    }

    private bool CheckGetGold(int gold)
    {
        // Inclusive threshold on the user's gold.
        return GlobalData.Instance.UserInfo.mGold >= gold;
    }

    private bool CheckGetStar(int star)
    {
        // Inclusive threshold on the user's star count.
        return GlobalData.Instance.UserInfo.mStar >= star;
    }

    private bool CheckTutorialClear(int tutorial_no)
    {
        // A server-only check on a single tutorial, ignoring chains, so a condition value of 0 or
        // below passes.
        return IsCompleteTutorialSingle(tutorial_no);
    }

    private bool CheckGetHero(int hero_info_no)
    {
		cHeroInfo hero = GlobalData.Instance.UserInfo.GetHeroByInfoNo(hero_info_no);
        return (hero != null);
    }

    private bool CheckCurrentStage(int stage_info_no)
    {
        // Passes only in the Normal core type, and only when the current stage setting's number
        // equals stage_info_no.
        if (GlobalData.Instance.CoreType != ECoreType.Normal)
        {
            return false;
        }

        DataFormStage stage_data = GlobalStageSetting.Instance().GetStage();
        if (stage_data == null)
        {
            return false;
        }

        return (stage_data.stage_info_no == stage_info_no);
    }

    private bool CheckCoreType(int core_type)
    {
        // Casts the raw number to ECoreType and compares it with the current core type.
        var t_core_type = (ECoreType)core_type;
        return (GlobalData.Instance.CoreType == t_core_type);
    }

    /// <summary>
    /// 기존 CheckStageClear 함수를 재활용하고 마지막 튜토 완료 스테이지가 자신에게 맞는 지만 체크해줍니다.
    /// 스테이지 번호를 가지고 특정 튜토리얼이 있는지 찾을 수 없으며, 기존의 연계된 튜토리얼 to_do를 신경쓰지 않아도 되는 튜토리얼을
    /// 체크하기 위해 만들었습니다.
    /// </summary>
    private bool CheckLastOpenStage(int stage_info_no)
    {
        // 열린 스테이지인지.
        DataFormStage form = GameData.Instance.mStages.GetStage(stage_info_no);
        // Passes only for the frontier stage: one that is open but not yet cleared.
        if (GlobalData.Instance.UserInfo.mField.IsOpenStage(form) == false)
        {
            return false;
        }
        // 클리어 되지 않은 스테이지인지.
        return (GlobalData.Instance.UserInfo.mField.isStageClear(stage_info_no) == false);
    }
	
	private bool CheckBattleFieldType(int FieldType )
	{
		// Passes only when the current scene is a cBattleField whose mFieldType equals FieldType.
		cBattleField battle_field = (SceneManager.currentScene as cBattleField);
		if( battle_field == null )
			return false ;

		if( FieldType != battle_field.mFieldType )
			return false ;

		return true ;
	}

    private bool IsUnlockMenu(int lock_info_no)
    {
        // True when the lock manager reports the menu as unlocked.
        return !cLockMenuManager.Instance.IsLock(lock_info_no);
    }

    public void Finish()
    {
        if (mCurrentTutorial != null)
        {
            // Only the last group of a chain leaves tutorial mode and drops the restore callbacks
            // without running them. A mid-chain finish keeps mIsTutorial and mLastTutorialNo, so
            // IsTutorialCheckLastTutorialNo still matches the chain.
            if (mCurrentTutorial.tutorial_no == mCurrentTutorial.last_tutorial_no)
            {
                mIsTutorial = false;
                mLastTutorialNo = -1;
                cTutorialCallbackManager.RestoreCallbackList.Clear();
            }
        }
        mCurrentTutorial = null;

        if (OnComplete != null)
        {
            // The callback is copied and the field cleared before the call, so a callback that
            // re-enters LoadTutorial or sets a new OnComplete is not fired twice.
            TutoManagerDelegate call_back = OnComplete;
            OnComplete = null;
            call_back();
        }
    }

    public void skipFinish()
    {
        // Unlike Finish, a skip runs every restore callback before clearing the list, and it
        // always ends the whole chain.
        for (int i = 0; i < cTutorialCallbackManager.RestoreCallbackList.Count; ++i)
        {
            cTutorialCallbackManager.RestoreCallbackList[i]();
        }

        cTutorialCallbackManager.RestoreCallbackList.Clear();

        mIsTutorial = false;
        mLastTutorialNo = -1;
        mCurrentTutorial = null;

        if (OnComplete != null)
        {
            TutoManagerDelegate call_back = OnComplete;
            OnComplete = null;
            call_back();
        }

        // Also drops any registered tutorial_focus_click delegate.
        cDelegateManager.Instance.ClearDelegate("tutorial_focus_click");
    }

    /// <summary>
    /// Adding the same number again changes nothing; only_server leaves the local set untouched.
    /// </summary>
    public void AddCompleteTutorial(int tutorial_no, bool only_server = false)
    {
        if (!mClearTutorialNoWithServer.ContainsKey(tutorial_no))
        {
            mClearTutorialNoWithServer.Add(tutorial_no, true);
        }

        if (!only_server)
        {
            if (!mClearTutorialNoWithLocal.ContainsKey(tutorial_no))
            {
                mClearTutorialNoWithLocal.Add(tutorial_no, true);
            }
        }
    }

    public void SaveTutoToServer(int tutorial_no, TutoManagerDelegate callback = null)
    {
        ScreenLock.Instance.LockNetwork();

        // A tutorial the server already confirmed sends no request: it is marked locally as well,
        // and the lock is released and the callback run on the next frame.
        if (IsCompleteTutorialSingle(tutorial_no))
        {
            AddCompleteTutorial(tutorial_no);
            StartCoroutine(LocalDefine.NextFrameRun(delegate ()
            {
                ScreenLock.Instance.UnLock();
                if (callback != null)
                {
                    callback();
                }
            }));
        }
        else
        {
            // The key includes the tutorial number so ResultSaveTutoToServer can find the delegate
            // from the number the server echoes back.
            cDelegateManager.Instance.AddDelegate("tutorial_save_delegate" + tutorial_no, delegate (object[] param)
            {
                UIButtonMessage.IgnoreAllEvent = false;
                ScreenLock.Instance.UnLock();
                if (callback != null)
                {
                    callback();
                }
            });

            // The request is sent on the next frame, after the delegate is registered.
            StartCoroutine(LocalDefine.NextFrameRun(delegate ()
            {
                SendTutorialQuery(tutorial_no);
            }));
        }
    }

    /// <summary>
    /// Coroutine that shows one reward popup per entry, in order, and waits until each popup's
    /// prevCloseCallback fires before showing the next. The callback runs after the last popup
    /// closes.
    /// </summary>
    IEnumerator ShowTutorialReward(JsonData reward_list, cBattleControllerLoader.VoidDelegate callback)
    {
        bool finish_popup = false;
        for (int i = 0; i < reward_list.Count; i++)
        {
            // The flag is reset for every popup so each wait starts fresh.
            finish_popup = false;
            JsonData reward_data = reward_list[i];
            int target_type = (int)reward_data["target_type"];
            int target_info_no = (int)reward_data["target_info_no"];
            int target_cnt = (int)reward_data["target_cnt"];

            GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Tutorial_Reward_Get");
            GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
            cUIPopupTutorialReward ui = obj.GetComponent<cUIPopupTutorialReward>();
            ui.SetData(target_type, target_info_no, target_cnt);
            ui.prevCloseCallback = delegate ()
            {
                finish_popup = true;
            };

            while (!finish_popup)
            {
                // Yields once per frame until the current popup closes.
                yield return 0;
            }
        }

        if (callback != null)
        {
            callback();
        }
    }

    void SendTutorialQuery(int tutorial_no)
    {
        // AutoRetry is passed to the network manager through the receiver.
        Protocol.TutorialComplete(tutorial_no, new tNetworkReceiver(this, ResultSaveTutoToServer, cNetworkManager.ERetryType.AutoRetry));
    }

    void ResultSaveTutoToServer(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int tResult = res.Status;
        // On a status other than 200, buttons are re-enabled and the queue is advanced with 0. For
        // errors that are not global, this happens only after the player confirms the error popup.
        if (tResult != 200)
        {
            UIButtonMessage.IgnoreAllEvent = false;

            if (res.is_global_error)
            {
                next_step_callback(0);
            }
            else
            {
                Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                popup.clickOk = delegate ()
                {
                    next_step_callback(0);
                };
            }

            return;
        }

        JsonData jdata = res.ResultJson;

        // Uses the tutorial number from the reply, which also selects the delegate run below.
        int tutorial_no = (int)jdata["tutorial_no"];
        AddCompleteTutorial(tutorial_no);

        // jumping_reward is optional in the reply; when present, its integer is cast to
        // EReceiveReward.
        if (jdata.ContainKey("jumping_reward"))
        {
            int jumpingRewardFlag = (int)res.ResultJson["jumping_reward"];
            SetJumpingRewardFlag((EReceiveReward)jumpingRewardFlag);
        }

        // Runs the delegate registered by SaveTutoToServer, which unlocks the screen, re-enables
        // buttons and calls the caller's callback; the queue is then advanced with 1.
        cDelegateManager.Instance.RunDelegate("tutorial_save_delegate" + tutorial_no, true, null);
        next_step_callback(1);
    }

    public void RemoveTutorialHero()
    {
		cUserInfo user_info = GlobalData.Instance.UserInfo;
		// Removes the placeholder hero by its fixed id.
		user_info.RemoveHero (TUTORIAL_HERO_NO);
    }

    public void AddTutorialHero()
    {
        // No placeholder hero is added once tutorial 10810 or 10811 is complete, or once stage
        // 10108 is cleared.
        if (IsCompleteTutorial(10810) || IsCompleteTutorial(10811))
        {
            return;
        }

        if (CheckStageClear(10108))
        {
            return;
        }

		cUserInfo user_info = GlobalData.Instance.UserInfo;
		int hero_info_no = GetTutorialHeroInfoNo();
		cHeroInfo hero = user_info.AddOldHero(TUTORIAL_HERO_NO, hero_info_no);
        // The placeholder hero starts at its maximum level.
        hero.LevelInfo.Level = hero.LevelInfo.MaxLevel;

        if (!IsCompleteTutorial(10105) && !IsCompleteTutorial(205))
        {
            // The lobby zooms out while neither tutorial 10105 nor 205 is complete.
            cLobby.ZoomState = cLobby.LobbyZoomState.ZOOM_OUT;
        }
        // The strengthen level is 4, or 5 once tutorial 10629 is complete.
        int strengthen_level = 4;
        if (IsCompleteTutorial(10629))
        {
            strengthen_level = 5;
        }

        hero.UpgradeLevelInfo.mCurrStrengthenLevel = strengthen_level;
        // For level 4, current exp is GetStrenthenExp(3, …) and next exp is GetStrenthenExp(4, …);
        // the else branch below also sets previous exp to GetStrenthenExp(3, …).
        hero.UpgradeLevelInfo.mCurrStrengthenExp = GameData.Instance.mLevelUpExp.GetStrenthenExp(strengthen_level - 1, hero.hero_data.strengthen_exp_rate, hero.hero_data.grade);
        hero.UpgradeLevelInfo.mNextStrengthenExp = GameData.Instance.mLevelUpExp.GetStrenthenExp(strengthen_level, hero.hero_data.strengthen_exp_rate, hero.hero_data.grade);
        if (strengthen_level <= 0)
        {
            hero.UpgradeLevelInfo.mPreStrengthenExp = 0;
        }
        else
        {
            hero.UpgradeLevelInfo.mPreStrengthenExp = GameData.Instance.mLevelUpExp.GetStrenthenExp(strengthen_level - 1, hero.hero_data.strengthen_exp_rate, hero.hero_data.grade);
        }
    }

    public int GetTutorialHeroInfoNo()
    {
        // Starts at 1001, which is kept when lordInfoNo is not 1000, 1001 or 1002. Missing user,
        // lord or form data uses the same constant as lord 1000.
        int hero_info_no = 1001;
        if (GlobalData.Instance.UserInfo == null ||
            GlobalData.Instance.UserInfo.LordInfo == null ||
            GlobalData.Instance.UserInfo.LordInfo.Form == null)
        {
            hero_info_no = cDataUtil.GetConstant("tutorial_ch_hero_info_no");
        }
        else
        {
            switch (GlobalData.Instance.UserInfo.LordInfo.Form.lordInfoNo)
            {
                case 1000:
                    hero_info_no = cDataUtil.GetConstant("tutorial_ch_hero_info_no");
                    break;
                case 1001:
                    hero_info_no = cDataUtil.GetConstant("tutorial_no_hero_info_no");
                    break;
                case 1002:
                    hero_info_no = cDataUtil.GetConstant("tutorial_ho_hero_info_no");
                    break;
            }
        }

        return hero_info_no;
    }

    public int GetPartnerHeroInfoNo()
    {
        // Same lord mapping with fixed numbers: 1000 gives 1124, 1001 gives 1136, 1002 gives 1142,
        // and any other value keeps 1001. Missing user data gives 1124.
        int hero_info_no = 1001;
        if (GlobalData.Instance.UserInfo == null ||
            GlobalData.Instance.UserInfo.LordInfo == null ||
            GlobalData.Instance.UserInfo.LordInfo.Form == null)
        {
            hero_info_no = 1124;
        }
        else
        {
            switch (GlobalData.Instance.UserInfo.LordInfo.Form.lordInfoNo)
            {
                case 1000:
                    hero_info_no = 1124;
                    break;
                case 1001:
                    hero_info_no = 1136;
                    break;
                case 1002:
                    hero_info_no = 1142;
                    break;
            }
        }

        return hero_info_no;
    }

    public bool CheckTutorialStageInfo(int stage_info_no)
    {
        List<DataFormTutorialGroup> tuto_list = GameData.Instance.mTutorialGroup.GetList();
        for (int i = 0; i < tuto_list.Count; ++i)
        {
            // Only groups with a stage shortcut are considered.
            if (tuto_list[i].clear_stage_info_no == 0)
            {
                continue;
            }
            // True when such a group is not server-confirmed and the given stage number is at or
            // beyond its clear stage. Example: with clear_stage_info_no 100 unconfirmed, stages
            // 100 and 101 return true and 99 returns false.
            if (!IsCompleteTutorialSingle(tuto_list[i].tutorial_no) && stage_info_no >= tuto_list[i].clear_stage_info_no)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsPossibleReceiveJumpingReward
    {
        get
        {
            // Requires tutorial 11604 to be complete (chain-aware) and the server flag to be
            // ReceivePossible.
            if (!IsCompleteTutorial(11604))
            {
                return false;
            }

            if (JumpingRewardFlag != EReceiveReward.ReceivePossible)
            {
                return false;
            }

            return true;
        }
    }
}

public class cTutorialServerData
{


}

/// <summary>
/// Holds the jumping-reward entries parsed from a JSON reply.
/// </summary>
public class tTutoJumpingReward
{
    public List<tRewardData> reward_list = new List<tRewardData>();

    public void Build(JsonData data)
    {
        // Build replaces the previous entries rather than appending to them.
        reward_list.Clear();

        // Expects a reward_list array and builds one tRewardData per element, in order.
        JsonData rewardList = data["reward_list"];
        for (int i = 0; i < rewardList.Count; i++)
        {
            tRewardData reward = new tRewardData();
            reward.Build(rewardList[i]);
            reward_list.Add(reward);
        }
    }

    public class tRewardData
    {
        public int target_type = 0;
        public int target_no = 0;
        public int target_info_no = 0;
        public int target_cnt = 0;

        public int extra_additive_info_no1 = 0;
        public int extra_additive_info_no2 = 0;

        public void Build(JsonData data)
        {
            // The four target fields are read and cast to int unconditionally.
            target_type = (int)data["target_type"];
            target_no = (int)data["target_no"];
            target_info_no = (int)data["target_info_no"];
            target_cnt = (int)data["target_cnt"];

            // The two extra fields are optional and stay 0 when absent.
            if (data.ContainKey("extra_additive_info_no1"))
            {
                extra_additive_info_no1 = (int)data["extra_additive_info_no1"];
            }

            if (data.ContainKey("extra_additive_info_no2"))
            {
                extra_additive_info_no2 = (int)data["extra_additive_info_no2"];
            }
        }
    }
}
