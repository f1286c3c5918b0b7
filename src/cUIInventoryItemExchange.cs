/*
 * A popup that trades a material item for a target reward. SetData finds exchange data of type 1
 * for the material's item info number, and BuildUI fills the description, icons and owned counts
 * for PLUNDER and STRENGTHEN_STONE items. The chosen count mTargetAddCount rises or falls through
 * press-and-hold buttons timed from Update, and the shown material cost is material_item_cnt times
 * that count. DoExchange sends the trade request, or in the tutorial shows a simulated reward.
 * ResultExchangItemTrade then applies the server result to the user's inventory and opens a popup
 * that matches the reward type.
 */
using UnityEngine;
/// <summary>
/// 인벤토리 아이템 구매 & 획득 처리
/// </summary>
public class cUIInventoryItemExchange : PopupBase
{
    public UILabel Title;
    public UILabel ExchangeDesc;
    public UISprite MaterialItemIcon;
    public UISprite TargetItemIcon;
    public UILabel MaterialHaveCount;
    public UILabel MaterialUseCount;
    public UILabel TargetHaveCount;
    public UILabel TargetAddCount;

    private cItemInfo mItemInfo;
    private int mTargetAddCount;       //!< 구매할 수량
    /// <summary>
    /// This is the acceleration step for held buttons: each repeat raises it by one, and a new
    /// press resets it to 1.
    /// </summary>
    private int mFactor = 1;
    private DataFormItemExchangeInfo mExchangeData;

    // 누르고 있는 시간 체크
    private float mfCheckTime;
    private bool mIsTouchAddTarget;
    private bool mIsTouchRemoveTarget;

    // 필요한 소모 수량
    private int mMaterialRemoveCount
    {
        get
        {
            // Example: material_item_cnt 10 and mTargetAddCount 3 give a cost of 30. This property
            // needs mExchangeData to be set.
            return mExchangeData.material_item_cnt * mTargetAddCount;
        }
    }

    #region mono

    public override void Start()
    {
        base.Start();

        // Touch is blocked until the frame-drop wait ends; the callback then unlocks the screen
        // and signals CreateFinished.
        ScreenLock.Instance.LockWithoutImg();

        LocalDefine.WaitFrameDrop(() =>
        {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }

    #endregion mono

    /// <summary>
    /// 데이터 셋팅
    /// </summary>
    public void SetData(cItemInfo item_info)
    {
        mItemInfo = item_info;
        // The lookup may return null; BuildUI then returns early and leaves the labels unset.
        mExchangeData = GameData.Instance.mItemExchangeInfo.GetDataByTypeAndMaterialItemInfoNo(1, mItemInfo.mItemInfoNo);
        BuildUI();
    }

    /// <summary>
    /// UI 생성
    /// </summary>
    private void BuildUI()
    {
        // Only these two item types fill the popup; any other type leaves the prefab labels
        // untouched.
        switch (mItemInfo.ItemType)
        {
            case cItemInfo.EItemType.PLUNDER://약탈 퀘스트의 아이템 획득
            case cItemInfo.EItemType.STRENGTHEN_STONE:    // 강화석 획득
                {
                    if (mExchangeData == null)
                    {
                        return;
                    }

                    if (mExchangeData.target_type != Types.REWARD_TYPE_ITEM)
                    {
                        return;
                    }

                    cItemInfo targetItem = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mExchangeData.target_info_no);
                    if (targetItem == null)
                    {
                        // If the user does not own the target, a placeholder with number -1 is
                        // built from item data so its name, icon and count can still be shown.
                        targetItem = new cItemInfo(-1, GameData.Instance.mItems.Get(mExchangeData.target_info_no));
                    }

                    Title.text = DataString.Get("UI_LABEL_STRENGTHEN_STONE_INFO_EXCHANGE");
                    ExchangeDesc.text = LocalDefine.GetConcatString(mItemInfo.mForm.name, " ", mExchangeData.material_item_cnt, DataString.Get("UI_TEXT_A_POP"), " ",
                                                                    targetItem.mForm.name, DataString.Get("UI_COUNT_TEXT", "<>COUNT<>", mExchangeData.target_cnt));

                    MaterialItemIcon.spriteName = mItemInfo.mForm.icon;
                    MaterialHaveCount.text = mItemInfo.mCount.ToString("#,##0");
                    // The use count is blank and the add count shows "+0" until the first
                    // UpdateUI.
                    MaterialUseCount.text = string.Empty;

                    TargetItemIcon.spriteName = targetItem.mForm.icon;
                    TargetHaveCount.text = targetItem.mCount.ToString("#,##0");
                    TargetAddCount.text = "+0";
                }
                break;
        }
    }

    /// <summary>
    /// UI에 체크되는 양 감소/추가 시 표시 갱신
    /// </summary>
    private void UpdateUI()
    {
        // Example: count 3 with cost 10 per unit shows "(-30)" and "+3".
        MaterialUseCount.text = LocalDefine.GetConcatString("(-", mMaterialRemoveCount, ")");
        TargetAddCount.text = LocalDefine.GetConcatString("+", mTargetAddCount);
    }

    #region method

    /// <summary>
    /// Both processes run every frame but share mfCheckTime and mFactor, and each acts only while
    /// its own flag is set.
    /// </summary>
    void Update()
    {
        TouchAddTargetProcess();
        TouchRemoveTargetProcess();
    }

    /// <summary>
    /// 구입 수량 누르고 있을 경우 체크
    /// </summary>
    private void TouchAddTargetProcess()
    {
        if (mIsTouchAddTarget)
        {
            // Trace: a press sets the timer to 150, so the first frame steps at once. With mFactor
            // 2 the timer gains 4 per frame and needs 38 frames to pass 150. With mFactor 3 it
            // gains 9 and needs 17 frames, so repeats speed up while the button is held.
            if (mfCheckTime < 150)
            {
                mfCheckTime += mFactor * mFactor;
            }
            else
            {
                AddTargetCount();
                mfCheckTime = 0;
                mFactor++;
            }
        }
    }

    /// <summary>
    /// 차감 수량 누르고 있을 경우 체크
    /// </summary>
    private void TouchRemoveTargetProcess()
    {
        if (mIsTouchRemoveTarget)
        {

            // This uses the same timing and acceleration as the add path.
            if (mfCheckTime < 150)
            {
                mfCheckTime += mFactor * mFactor;
            }
            else
            {
                RemoveTargetCount();
                mfCheckTime = 0;
                mFactor++;
            }
        }
    }

    /// <summary>
    /// 구입 수량 추가하기
    /// </summary>
    private void AddTargetCount()
    {
        //필요한 재료아이템보다 가지고 있는게 작으면 추가 불가
        if (mExchangeData == null || mItemInfo.mCount < mMaterialRemoveCount + mExchangeData.material_item_cnt)
        {
            return;
        }

        // One more unit is allowed only if the owned count covers the cost of the current count
        // plus one. Example: owned 25 at cost 10 stops at 2, because a third unit needs 30.
        mTargetAddCount++;
        UpdateUI();
    }

    /// <summary>
    /// 구입 수량 줄이기
    /// </summary>
    private void RemoveTargetCount()
    {
        // The count never drops below zero.
        if (mTargetAddCount <= 0)
        {
            return;
        }

        mTargetAddCount--;
        UpdateUI();
    }

    private void AddAllTargetCount()
    {
        if (mItemInfo.mCount <= 0)
        {
            return;
        }

        // Integer division sets the most units the owned amount can pay for. Example: 25 owned at
        // cost 10 gives 2.
        mTargetAddCount = mItemInfo.mCount / mExchangeData.material_item_cnt;
        UpdateUI();
    }

    /// <summary>
    /// 구입 수량 추가 버튼 눌렀을 경우
    /// </summary>
    private void OnPressAddTarget()
    {
        // Setting the timer to 150 makes the next Update take the first step at once, and mFactor
        // 1 restarts the acceleration.
        mIsTouchAddTarget = true;
        mFactor = 1;
        mfCheckTime = 150;
    }

    /// <summary>
    /// 구입 수량 줄이기 버튼 눌렀을 경여우
    /// </summary>
    private void OnPressRemoveTarget()
    {
        mIsTouchRemoveTarget = true;
        mFactor = 1;
        mfCheckTime = 150;
    }

    /// <summary>
    /// 버튼에서 손 땟을때
    /// </summary>
    private void OnReleaseTarget()
    {
        // Releasing either button stops both repeat paths; the timer and factor are reset by the
        // next press.
        mIsTouchAddTarget = false;
        mIsTouchRemoveTarget = false;
    }

    private void OnHelpButton()
    {
    }

    /// <summary>
    /// 표식 조각 구입 처리
    /// </summary>
    private void DoExchange()
    {
        // 튜토리얼인 경우 가짜로 받아주기
        if (cTutorialManager.Instance.IsTutorial())
        {
            // In the tutorial nothing is sent and the inventory is unchanged. The shown reward is
            // all owned material divided by the cost, ignoring mTargetAddCount. Example: 25 owned
            // at cost 10 shows 2.
            DataFormItemExchangeInfo giveData = GameData.Instance.mItemExchangeInfo.GetDataByTypeAndMaterialItemInfoNo(1, mItemInfo.mItemInfoNo);

            GameObject popupInfo = LocalDefine.GetPopupPrefab("Popup_Reward_Get");
            GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupInfo);

            cUIPopupRewardItem ui = popup.GetComponent<cUIPopupRewardItem>();
            DataFormItem dItem = GameData.Instance.mItems.Get(giveData.target_info_no);
            cItemInfo getItem = new cItemInfo(-1, dItem);
            getItem.mCount = mItemInfo.mCount / giveData.material_item_cnt;
            ui.setData(DataString.Get("UI_TEXT_GAIN_INFO"), getItem);

            // ESC 금지
            ui.IgnoreBackKey = true;
            // The popup waits for its tween under a touch lock and calls CreateFinished when
            // ready.
            LocalDefine.WaitFrameDropWithTweenAutoTouchLock(popup, ui, true, (listener) =>
            {
                listener.CreateFinished();
            });
            return; 
        }

        // No request is sent while the chosen count is zero.
        if (mTargetAddCount <= 0)
        {
            return;
        }
        ScreenLock.Instance.LockNetwork();
        // OnFinish is set before the request so the network lock is lifted when it completes; the
        // count is reset only on success.
        Protocol.OnFinish = delegate (bool is_success)
        {
            ScreenLock.Instance.UnLock();
            if (is_success)
            {
                mTargetAddCount = 0;
            }
        };

        Protocol.ExchangeItemTrade(mExchangeData.item_exchange_type, mExchangeData.item_exchange_info, mTargetAddCount, new tNetworkReceiver(this, ResultExchangItemTrade, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// 교환 아이템 응답
    /// </summary>
    private void ResultExchangItemTrade(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int Status = res.Status;

        if (Status != 200)
        {
            // Global errors go straight to the next queue step with 0. Other errors show a notice
            // and continue only after OK is pressed.
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }
            Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
            popup.clickOk = () =>
            {
                next_step_callback(0);
            };
            return;
        }
        LitJson.JsonData resultJson = res.ResultJson;

        int iTargetType = Util.ParseInt(resultJson["target_type"]);
        int itemNo = Util.ParseInt(resultJson["target_no"]);
        int itemInfoNo = Util.ParseInt(resultJson["target_info_no"]);
        int iCount = Util.ParseInt(resultJson["target_cnt"]);

        // The shared default array is cloned so the writes below do not change
        // INIT_EXTRA_ADDITIVE; an extra additive key missing from the reply keeps its default.
        int[] arrAdditiveNo = (int[])cEquipInfo.INIT_EXTRA_ADDITIVE.Clone();
        if (resultJson.ContainKey("extra_additive_info_no1"))
        {
            arrAdditiveNo[0] = Util.ParseInt(resultJson["extra_additive_info_no1"]);
        }
        if (resultJson.ContainKey("extra_additive_info_no2"))
        {
            arrAdditiveNo[1] = Util.ParseInt(resultJson["extra_additive_info_no2"]);
        }

        int itemUpdateno = Util.ParseInt(resultJson["material_item_no"]);
        int iUpdateCount = Util.ParseInt(resultJson["material_item_cnt"]);

        // 소모된 아이템 차감
        cItemInfo updateItem = GlobalData.Instance.UserInfo.GetItem(itemUpdateno);
        // The info number comes from the user's current copy of the material, so that item must
        // still be in the inventory when the reply arrives.
        GlobalData.Instance.UserInfo.AddItem(itemUpdateno, updateItem.mItemInfoNo, iUpdateCount);

        // 획득 처리
        if (iTargetType == Types.REWARD_TYPE_EQUIP)
        {
            DataFormEquip EquipForm = GameData.Instance.mEquip.Get(itemInfoNo);
            if (EquipForm != null)
            {
                //팝업창의 기본 리소스를 로드
                GameObject popupInfo = LocalDefine.GetPopupPrefab("Popup_RoulleteEquip");
                //팝업창 리소스를 통해서 오브젝트를 생성한다
                GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupInfo);

                cRoulleteEquip RoulletEquip = popupObject.GetComponent<cRoulleteEquip>();

                // The new equipment takes the server's number and count, default normal and
                // emperor sockets, and the extra additive numbers read above, then is added to the
                // user before the popup shows it.
                cEquipInfo EquipInfo = new cEquipInfo(itemNo, EquipForm, 0, 0, 0, iCount, cEquipInfo.INIT_SOCKET_ITEMS, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, arrAdditiveNo, true);
                GlobalData.Instance.UserInfo.AddEquip(EquipInfo);
                RoulletEquip.setDataFromProductEquip(EquipInfo, false, 255);
                // 지급후 처리
                RoulletEquip.closedCallback = delegate
                {
                };
            }
            else
            {
                // 지급할 아이템이 없습니다.
            }
        }
        else if (iTargetType == Types.REWARD_TYPE_HERO)
        {
            DataFormHero HeroForm = cDataUtil.GetDataFormHero(itemInfoNo);
            if (HeroForm != null)
            {
                GameObject popupInfo = LocalDefine.GetPopupPrefab("Popup_RoulleteCharacter");
                GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupInfo);

                cRoulleteCharacter RoulletHero = popupObject.GetComponent<cRoulleteCharacter>();
                RoulletHero.OnClickCallback = delegate
                {
                    RoulletHero.ClosePopup();
                };

                // The hero is added to user data before the reveal popup is filled.
                GlobalData.Instance.UserInfo.AddNewHero(itemNo, itemInfoNo);
                RoulletHero.setData(HeroForm, true, 220.0f, 2);
                RoulletHero.closedCallback = delegate
                {
                };
            }
            else
            {
                // 지급할 아이템이 없습니다.
            }
        }
        else //일반 아이템 지급
        {
            cItemInfo rewardItem = new cItemInfo(itemNo, itemInfoNo);
            rewardItem.mCount = iCount;

            if (rewardItem != null)
            {
                //팝업창의 기본 리소스를 로드
                GameObject popupInfo = LocalDefine.GetPopupPrefab("Popup_Reward_Get");
                //팝업창 리소스를 통해서 오브젝트를 생성한다
                GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupInfo);
                //팝업창에 붙어있는 cPopup을 가져온다
                cUIPopupRewardItem ui = popupObject.GetComponent<cUIPopupRewardItem>();

                GlobalData.Instance.UserInfo.AddItem(rewardItem);
                ui.setData(DataString.Get("UI_LABEL_GET_REWARD_TITLE"), rewardItem);

                LocalDefine.WaitFrameDropWithTweenAutoTouchLock(popupObject, ui);

                ui.closedCallback = delegate
                {
                    // When the reward popup closes, BuildUI redraws the owned counts for both
                    // items.
                    BuildUI();
                };
            }
            else
            {
                // 지급할 아이템이 없습니다.
            }
        }
        // Success is reported to the queue on every path past the status check, including when the
        // equipment or hero form was not found.
        next_step_callback(1);
    }

    #endregion method
}
