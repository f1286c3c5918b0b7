/*
 * Popup that shows achievement lists in six tabbed scroll views and claims their rewards. Update
 * calls setData to rebuild the whole view once the popup is enabled or comes back to the top of
 * the popup stack. A claim starts either for one row through popupBaseClick or for a whole tab
 * through doRewardGetAll. mReceiveType blocks new claims until ResultRecieveAchieveReward resets
 * it to -1. On success, Protocol.OnFinish calls getAchieveList, which reloads notifications and
 * achievement data and then calls setData again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.Linq;

public class cUIAchieve : cPopupBaseListener
{
    /// <summary>
    /// Per-tab arrays indexed by tab index 0 to _dMAX-1; the rebuild and tab-styling loops read
    /// each of the six entries.
    /// </summary>
    [SerializeField] public UIDraggablePanel2[] mScrollViews = new UIDraggablePanel2[_dMAX];
    [SerializeField] public UIImageButton[] mImgBtns = new UIImageButton[_dMAX];
    [SerializeField] public UISprite[] mImgBtnIcons = new UISprite[_dMAX];
    [SerializeField] public UILabel[] mImgBtnLables = new UILabel[_dMAX];
    /// <summary>
    /// Indexed by tab index in initScrollView, so the inspector must supply one entry per tab.
    /// </summary>
    [SerializeField] public GameObject[] mTabNewObject = null;
    [SerializeField] public GameObject mMessageNewObject = null;
    [SerializeField] public GameObject mGOBtnGetAll;
    [SerializeField] public GameObject mTopInfoObject;
    [SerializeField] public GameObject mNPCObjectParent;
    private GameObject mNPCObject;

    /// <summary>
    /// mHideAchieve records that another popup is on top. mRefresh asks Update for one setData
    /// call.
    /// </summary>
    private bool mHideAchieve = false;
    private bool mRefresh = false;

    /// <summary>
    /// Group numbers sent to the server. The do* tab handlers also use them as tab indices, and
    /// mTabState starts at _dREPEAT.
    /// </summary>
    private const int _dHERO = 0;
    private const int _dBATTLE = 1;
    private const int _dEQUIPITEM = 2;
    private const int _dREPEAT = 3;
    private const int _dSNS = 4;
    private const int _dEVENT = 5;
    
    /// <summary>
    /// Receive types sent with AchieveReceiveReward. _dRECEIVE_TYPE_EACH also selects the
    /// single-reward description.
    /// </summary>
    private const int _dRECEIVE_TYPE_EACH = 1;
    private const int _dRECEIVE_TYPE_GROUP_ALL = 2;

    public const int _dMAX = 6;

    /// <summary>
    /// -1 means no claim is in flight; any other value makes both claim entry points return at
    /// once.
    /// </summary>
    private int mReceiveType = -1;
    
    /// <summary>
    /// Row being claimed; only read to build the single-reward description.
    /// </summary>
    private cUIAchieveListItem mRewardAchieveListItem;
    
    private int mTabState = _dREPEAT;

    public override void Awake()
    {
        base.Awake();
        
        // The NPC stays hidden until ActiveNPCAfterFrame turns it on after setData.
        this.mNPCObjectParent.SetActive(false);
    }

    public override void Start()
    {

        base.Start();
        // Touch is locked until the frame-drop wait finishes and CreateFinished runs.
        ScreenLock.Instance.LockWithoutImg();
        LocalDefine.WaitFrameDrop(() =>
        {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }

    private void OnEnable()
    {
        this.mRefresh = true;
    }

    private void OnDisable()
    {
        this.mRefresh = false;
    }
    
    /// <summary>
    /// Reacts only to changes: when something else covers this popup, a pending refresh is dropped;
    /// when this popup is on top again, one refresh is queued. Any cUIAchieve on top counts as this
    /// popup.
    /// </summary>
    public override void Update()
    {
        cUIAchieve achieve = PopupBase.GetTopPopup() as cUIAchieve;

        if (!mHideAchieve && achieve == null)
        {
            mHideAchieve = true;
            mRefresh = false;
        }
        else if (mHideAchieve && achieve != null)
        {
            mHideAchieve = false;
            mRefresh = true;
        }

        if (mRefresh)
        {
            this.setData();
            mRefresh = false;
        }
    }

    /// <summary>
    /// Rebuild order: top bar, every tab's list, the selected tab's styling, the message badge, and
    /// last the NPC after the end of the frame.
    /// </summary>
    public void setData()
    {
        mRefresh = false;
        Util.makeTopAdd(this.mTopInfoObject, MoneyCostType.HONOR, true, true, MoneyCostType.AP);

        initScrollViewAll();
        doSetScrollList(mTabState);
        UpdateMessageNewIcon();
        this.StartCoroutine(ActiveNPCAfterFrame());
    }

    private IEnumerator ActiveNPCAfterFrame()
    {
        yield return new WaitForEndOfFrame();
        this.mNPCObjectParent.SetActive(true);
    }

    private void initScrollViewAll()
    {
        for (int i = 0; i < _dMAX; i++)
        {
            initScrollView(i);
        }
    }

    /// <summary>
    /// The list length comes from the achievement list at the same index as state, and each row is
    /// bound through setUIAchieveListItem. groupNo only picks the badge branch: states 0 to 4 map
    /// to a group and state 5 has its own branch, and both update the tab's new badge.
    /// </summary>
    private void initScrollView(int state)
    {
        int groupNo = -1;
        switch (state)
        {
            case 0: groupNo = _dREPEAT; break;
            case 1: groupNo = _dEQUIPITEM; break;
            case 2: groupNo = _dSNS; break;
            case 3: groupNo = _dBATTLE; break;
            case 4: groupNo = _dEVENT; break;
        }

        List<cAchieveItem>[] achieveLists = GlobalData.Instance.UserInfo.mAchieve.GetList();
        this.mScrollViews[state].Init(achieveLists[state].Count, delegate(UIListItem item, int index)
        {
            setUIAchieveListItem(item, state, index);
        });

        // Every rebuild scrolls the list back to ratio 0.
        this.mScrollViews[state].ScrollRatio = 0;
        
        if (groupNo != -1)
        {
            this.UpdateNewIcon(state);
        }
        else if (state == 5)
        {
            UpdateNewIcon(state);
        }
        else
        {
            this.mTabNewObject[state].SetActive(false);
        }
        
    }
    
    private void UpdateNewIcon(int tab_index)
    {
        this.mTabNewObject[tab_index].SetActive(cNavigationManager.Instance.IsNewContent(
            cNavNewContentManager.EContent.Achieve, tab_index));
    }

    private void UpdateMessageNewIcon()
    {
        if (this.mMessageNewObject != null)
        {
            this.mMessageNewObject.SetActive(cNavigationManager.Instance.IsNewContent(
                cNavNewContentManager.EContent.Message));
        }
    }

    /// <summary>
    /// Binds a row only while index &lt; Count, for example index 4 needs at least 5 entries.
    /// Returning from a row's navigation calls RefreshUI, which rebuilds the current tab.
    /// </summary>
    private void setUIAchieveListItem(UIListItem item, int type, int index)
    {
        cUIAchieveListItem achieveListItem;

        achieveListItem = item.Target.GetComponent<cUIAchieveListItem>();

        List<cAchieveItem>[] achieveLists = GlobalData.Instance.UserInfo.mAchieve.GetList();
        if (achieveLists[type].Count >= index + 1)
        {
            achieveListItem.setData(this, achieveLists[type][index], false);
            achieveListItem.NavigationPrevClosedCallback = this.RefreshUI;
        }
    }

    /// <summary>
    /// Tab button handlers; each one only switches tabs through doSetScrollList.
    /// </summary>
    private void doHero()
    {
        doSetScrollList(_dHERO);
    }

    private void doBattle()
    {
        doSetScrollList(_dBATTLE);
    }

    private void doEquipItem()
    {
        doSetScrollList(_dEQUIPITEM);
    }

    private void doRepeat()
    {
        doSetScrollList(_dREPEAT);
    }

    private void doSNS()
    {
        doSetScrollList(_dSNS);
    }

    private void doEvent()
    {
        this.doSetScrollList(_dEVENT);
    }

    private void doSetScrollList(int idx)
    {
        setScrollList(idx);
    }

    /// <summary>
    /// Stores the tab, then styles every tab. Tab 4 uses its own active button image. Icons, where
    /// assigned, take column 0 of word_spr when selected and column 1 otherwise. Only the selected
    /// list is active, and only its label gets white text with an outline; the others get a grey
    /// colour with no effect.
    /// </summary>
    private void setScrollList(int idx)
    {
        String[,] word_spr = new string[,] {
            { "achieve_icon_hero_active" ,"achieve_icon_hero_inactive"},
            { "achieve_icon_war_active" ,"achieve_icon_war_inactive"},
            { "achieve_icon_weapon_active" ,"achieve_icon_weapon_inactive"},
            { "achieve_icon_day_active" ,"achieve_icon_day_inactive"}
        };
        this.mTabState = idx;

        // The get-all button is shown whatever tab is selected.
        this.mGOBtnGetAll.SetActive(true);
        
        for (int i = 0; i < _dMAX; ++i)
        {
            if (i == 4)
            {
                this.mImgBtns[i].SetImages(i == idx ? "tap_normal_yellowl" : "tap_none");
            }
            else
            {
                this.mImgBtns[i].SetImages(i == idx ? "tap_normal" : "tap_none");
            }

            if (this.mImgBtnIcons[i] != null)
            {
                this.mImgBtnIcons[i].spriteName = word_spr[i, (i == idx) ? 0 : 1];
            }

            this.mScrollViews[i].gameObject.SetActive(i == idx);

            if (i == idx)
            {
                this.mImgBtnLables[i].color = Color.white;
                this.mImgBtnLables[i].effectStyle = UILabel.Effect.Outline;
                this.mImgBtnLables[i].effectColor = new Color(11.0f / 255.0f, 65.0f / 255.0f, 122.0f / 255.0f);
                this.mImgBtnLables[i].effectDistance = new Vector2(1, 1);
            }
            else
            {
                this.mImgBtnLables[i].effectStyle = UILabel.Effect.None;
                this.mImgBtnLables[i].color = new Color(181.0f / 255.0f, 185.0f / 255.0f, 187.0f / 255.0f);
            }
        }
    }

    private void doClose()
    {
        this.ClosePopup();
    }
    
    /// <summary>
    /// Hides the NPC before the base close runs.
    /// </summary>
    protected override void CloseEvent()
    {
        this.mNPCObjectParent.SetActive(false);
        
        base.CloseEvent();
    }
    
    /// <summary>
    /// Maps the selected tab to the group number the server expects; for example tab 1 sends
    /// _dEQUIPITEM (2) and tab 5 sends _dMAX (6). Any other tab shows an error and nothing is sent.
    /// The receive type is set before the request so the result handler can choose the group-reward
    /// text.
    /// </summary>
    private void doRewardGetAll()
    {
        if (mReceiveType != -1)
        {
            return;
        }
        
        int groupNo = -1;
        switch (mTabState)
        {
            case 0: groupNo = _dREPEAT; break;
            case 1: groupNo = _dEQUIPITEM; break;
            case 2: groupNo = _dSNS; break;
            case 3: groupNo = _dBATTLE; break;
            case 4: groupNo = _dEVENT; break;
            case 5: groupNo = _dMAX; break;
        }
        
        if (groupNo == -1)
        {
            Popup.Show(DataString.Get("UI_TEXT_RECEIVE_ALL_ACHIEVE_ERROR"));
            return;
        }
        this.mReceiveType = _dRECEIVE_TYPE_GROUP_ALL;

        ScreenLock.Instance.LockNetwork();
        // Assignment replaces whatever OnFinish held before. On success the achievement list is
        // reloaded; the screen unlocks here whatever the outcome.
        Protocol.OnFinish = delegate(bool isSuccess)
        {
            ScreenLock.Instance.UnLock();
            if (isSuccess)
            {
                this.getAchieveList();
            }
        };
        Protocol.AchieveReceiveReward(mReceiveType, groupNo, new tNetworkReceiver(this, ResultRecieveAchieveReward, cNetworkManager.ERetryType.ForceRetry));
    }
    
    /// <summary>
    /// Opens the message popup; when it closes, the message badge is checked again because reading
    /// messages may have changed it.
    /// </summary>
    private void doMessageBox()
    {
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Message");
        GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

        if (popup != null)
        {
            cUIMessage messageBox =popup.GetComponent<cUIMessage>();
            messageBox.setData();
            
            messageBox.closedCallback = delegate()
            {
                this.UpdateMessageNewIcon();
            };
        }
    }
    
    /// <summary>
    /// Every failure resets mReceiveType first so another claim can start. On 403, pressing OK
    /// reports 0 and reloads the list. 401 and 408 show their text and report 0 at once. A global
    /// error reports 0 silently; other errors show a network error and report 0 on OK.
    /// </summary>
    private void ResultRecieveAchieveReward(tResult res, cNetworkManager.NextQueueDelegate nextStepCallback)
    {
        int status = res.Status;
        if (status != 200)
        {
            mReceiveType = -1;
            if (status == 403)
            {
                Popup popup = Popup.Show(DataString.Get("UI_TEXT_ALREADY_COMPLETE"));
                popup.clickOk = delegate
                {
                    nextStepCallback(0);
                    this.getAchieveList();
                };
            }
            else if (status == 401)
            {
                Popup.Show(DataString.Get("UI_TEXT_NOT_REGISTERED_ACHIEVE"));
                nextStepCallback(0);
            }
            else if (status == 408)
            {
                Popup.Show(DataString.Get("UI_TEXT_NO_COMPLETE_ACHIEVE"));
                nextStepCallback(0);
            }
            else
            {
                if (res.is_global_error)
                {
                    nextStepCallback(0);
                }
                else
                {
                    Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                    popup.clickOk = delegate
                    {
                        nextStepCallback(0);
                    };
                }
            }
        }
        else
        {
            JsonData data = res.ResultJson;
            JsonData itemInfo = null;
            // A 200 response is still treated as "nothing completed" when reward_list is missing
            // or empty: the claim flag is reset and 0 is reported.
            if (data.ContainKey("reward_list"))
            {
                itemInfo = data["reward_list"];
                if (itemInfo.Count <= 0)
                {
                    mReceiveType = -1;
                    Popup.Show(DataString.Get("UI_TEXT_NO_COMPLETE_ACHIEVE"));
                    nextStepCallback(0);
                    return;
                }
            }
            else
            {
                mReceiveType = -1;
                Popup.Show(DataString.Get("UI_TEXT_NO_COMPLETE_ACHIEVE"));
                nextStepCallback(0);
                return;
            }

            String strDesc = null;

            // For a single claim, the row's achievement name replaces the "<>REWARD_NAME<>" token;
            // group claims use a fixed text.
            if (mReceiveType == _dRECEIVE_TYPE_EACH)
            {
                strDesc = DataString.Get("UI_LABEL_SINGLE_SIMPLE_REWARD_DESC", "<>REWARD_NAME<>",
                    mRewardAchieveListItem.mAchieveItem.Name);
            }
            else
            {
                strDesc = DataString.Get("UI_LABEL_MULTI_SIMPLE_REWARD_DESC");
            }

            GlobalData.Instance.rewardSimple(DataString.Get("UI_LABEL_ACHIEVE_REWARD_TITLE"), strDesc,
                data, null);
            mReceiveType = -1;
            nextStepCallback(1);
        }
    }

    /// <summary>
    /// Reached from a row's doClick; the cast assumes every clicked row is a cUIAchieveListItem.
    /// </summary>
    public override void popupBaseClick(cUIScrollListBase _item)
    {
        cUIAchieveListItem item = (cUIAchieveListItem)_item;

        recieveAchieveRewardItem(item);
    }

    /// <summary>
    /// Claims one row: stores it for the result text and sends its GroupNo with
    /// _dRECEIVE_TYPE_EACH, with forced retry.
    /// </summary>
    private void recieveAchieveRewardItem(cUIAchieveListItem item)
    {
        if (mReceiveType != -1)
        {
            return;
        }

        this.mRewardAchieveListItem = item;
        this.mReceiveType = _dRECEIVE_TYPE_EACH;

        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = delegate(bool isSuccess)
        {
            ScreenLock.Instance.UnLock();
            if (isSuccess)
            {
                this.getAchieveList();
            }
        };
        Protocol.AchieveReceiveReward(mReceiveType, (int)item.mAchieveItem.GroupNo,
            new tNetworkReceiver(this, ResultRecieveAchieveReward, cNetworkManager.ERetryType.ForceRetry));
    }
    
    /// <summary>
    /// Runs after a successful claim or after a 403 is confirmed. It replaces OnFinish again.
    /// Whatever the notify result, it reloads achievements, and only then unlocks and rebuilds with
    /// setData.
    /// </summary>
    private void getAchieveList()
    {
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = delegate(bool isSuccess)
        {
            GlobalData.Instance.UserInfo.mAchieve.AchieveList(delegate
            {
                ScreenLock.Instance.UnLock();
                this.setData();
            });
        };
        Protocol.GetAllNotifyList(new tNetworkReceiver(this, ResultNotiList, cNetworkManager.ERetryType.NoRetry));
    }

    /// <summary>
    /// The notify dictionary is created or emptied before the status is checked, so a failed
    /// request leaves it empty. 401 is reported as 1. Other non-global failures show an error, and
    /// pressing OK returns to the previous scene.
    /// </summary>
    void ResultNotiList(tResult res, cNetworkManager.NextQueueDelegate nextStepCallback)
    {
        if (GlobalData.Instance.mNotifyInfo.mNotifyDic == null)
            GlobalData.Instance.mNotifyInfo.mNotifyDic = new Dictionary<int, int>();
        else
            GlobalData.Instance.mNotifyInfo.mNotifyDic.Clear();

        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                nextStepCallback(0);
            }
            else if (status == 401)
            {
                nextStepCallback(1);
            }
            else
            {
                Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                popup.clickOk = delegate
                {
                    nextStepCallback(0);

                    SceneChanger.LoadLevelPrev();
                };
            }
            return;
        }

        JsonData data = res.ResultJson;

        if (data.ContainKey("list"))
        {
            JsonData notifyList = data["list"];
            int count = notifyList.Count;

            // Each entry's noti_type is parsed and added one by one; duplicates are handled by
            // addNotifyType.
            for (int i = 0; i < count; i++)
            {
                GlobalData.Instance.mNotifyInfo.addNotifyType(Util.ParseInt(notifyList[i]["noti_type"]));
            }
        }
        nextStepCallback(1);
    }

    /// <summary>
    /// Rebuilds only the selected tab's list and badge, not the other tabs or the top bar.
    /// </summary>
    public override void RefreshUI()
    {
        base.RefreshUI();
        
        this.initScrollView(this.mTabState);
    }
}
