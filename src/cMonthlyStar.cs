/*
 * Shows the monthly subscription popup with its daily reward slots. Awake looks up the product
 * from the user's monthly shop info. If both that info and the daily reward table are present, it
 * builds the UI at once. Otherwise it requests the user info and then the daily rewards, and each
 * finish callback continues the chain until BuildUI runs. BuildUI shows the remaining days and,
 * when few remain, the renewal button. MakeItemList picks a window of days from the reward
 * sequence, using max_sequence and remain_day. It totals the rewards with status "S" plus any
 * bonus slots shown. ShowAskPopup opens the purchase popup and passes BuildUI as its refresh
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class cMonthlyStar : PopupBase
{
    /// <summary>
    /// Used as both the length of one monthly period and the number of day slots in a full window.
    /// </summary>
    readonly int MAX_MONTHLY = 30;
    public UILabel mRemainCount;
    public UILabel mRewardCount;
    public UILabel mPlusReward;
    public GameObject mRenewalButton;
    public cMonthlyStarItem mDayObject;
    public UIGrid mGrid;

    List<cMonthlyStarItem> mItemList;
    /// <summary>
    /// Stays null until the user's monthly shop info is known; BuildUI resolves it if Awake could
    /// not.
    /// </summary>
    MetaData.tMonthlyShopData monthlyData = null;

    public override void Awake()
    {
        base.Awake();
       mItemList = new List<cMonthlyStarItem>();
        // The user info may not exist yet, before the network request has run.
        if (GlobalData.Instance.UserInfo.MyMonthlyShopInfoData != null)
        {
            int product_no = GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.monthly_cash_item_info_no;
            monthlyData = GameInfo.Instance.netShopManager.GetMonthlyShop(product_no);
        }
        if (HaveMyMonthlyData())
        {
            BuildUI();
        }
        else
        {
            RequestMyMonthlyShopInfo();
        }
    }

    public override void Start()
    {
        base.Start();

        // Releases the screen lock after the frame-drop wait and then reports that the popup has
        // finished creating.
        LocalDefine.WaitFrameDrop(() =>
        {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }

    public void BuildUI()
    {
        if (HaveMyMonthlyData())
        {
            if (monthlyData == null)
            {
                // Covers the case where the user info arrived over the network after Awake ran.
                monthlyData = GameInfo.Instance.netShopManager.GetMonthlyShop(GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.monthly_cash_item_info_no);
            }
            MakeItemList();

            mRemainCount.text = DataString.Get("UI_TEXT_MONTHLY_REMAIN_REWARD", "<>DAY<>", GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.remain_day);
            // With remain_day 5 and renewal_bonus_day 7, the renewal button and the plus-bonus
            // text appear.
            if (GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.remain_day < monthlyData.renewal_bonus_day)
            {
                mRenewalButton.SetActive(true);
                mPlusReward.text = DataString.Get("UI_TEXT_MONTHLY_PLUSBONUS", "<>ITEM<>", monthlyData.renewal_bonus1_cnt);
            }
            else
            {
                mRenewalButton.SetActive(false);
            }
        }
        else
        {
            NoneUI();
        }
    }

    public void ShowAskPopup()
    {
        GameObject popupGo = LocalDefine.GetPopupPrefab("Popup_Buy_Shop_Item");
        GameObject newPopup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupGo);
        cUIPopupShopItem popup = newPopup.GetComponent<cUIPopupShopItem>();
        // The purchase popup gets BuildUI so that it can refresh this view after a purchase.
        popup.setData(monthlyData, BuildUI);
    }

    #region MONTHLY_ITEMINIT
    void MakeItemList()
    {
        if (HaveMyMonthlyData() == false) return;
        // Earlier slots are destroyed first so that a rebuild does not duplicate them.
        ClearItems();

        List<MetaData.tMyMonthlyShopInfoData.tRewardSequenceData> rewardSequenceList = GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.reward_sequence_list;
        // Both lists are sorted in place by sequence so that index i lines up between them; the
        // sort reorders the shared lists themselves.
        rewardSequenceList.Sort(delegate (MetaData.tMyMonthlyShopInfoData.tRewardSequenceData x, MetaData.tMyMonthlyShopInfoData.tRewardSequenceData y)
        {
            return x.sequence.CompareTo(y.sequence);
        });
        List<MetaData.tMonthlyShopItemDailyRewardData> dailyRewardSequenceList = GameInfo.Instance.netShopManager.MonthlyItemDailyRewardDataList;
        dailyRewardSequenceList.Sort(delegate (MetaData.tMonthlyShopItemDailyRewardData x, MetaData.tMonthlyShopItemDailyRewardData y)
        {
            return x.sequence.CompareTo(y.sequence);
        });

        int rewardCount = 0;
        int startNum = 0;
        int endNum = 0;
        int monthNum;
        cMonthlyStarItem monthlyItem;
        cMonthlyStarItem.eSlotTYPE repeat;
        int current = GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.current_sequence;

        repeat = 0;     //초기화
        monthlyItem = null; //초기화
        int _current = GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.current_sequence;
        int _sequence = GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.max_sequence;
        // Counts full periods in max_sequence; 37 gives 1 and 60 gives 2.
        monthNum = _sequence / MAX_MONTHLY;
        /************************* 1달 넘은 지점 ************************/
        if (_sequence > MAX_MONTHLY && monthNum == 1 && GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.remain_day >= MAX_MONTHLY)
        {
            for (int i = 0; i < 7; i++)
            { 
                monthlyItem = CreateMonthlyItem();
                monthlyItem.name = "DayObject_" + i;
                // current_sequence is 1-based, so the slot at zero-based index current_sequence -
                // 1 is marked as today.
                if (_current - 1 == i)
                {
                    repeat = cMonthlyStarItem.eSlotTYPE.Today;
                }
                else
                {
                    repeat = cMonthlyStarItem.eSlotTYPE.Normal;
                }
                monthlyItem.SetItemData(rewardSequenceList[i], dailyRewardSequenceList[i], (i + 1).ToString(), repeat);
                mItemList.Add(monthlyItem);
                // Only days with status "S" add their reward to the total.
                if (rewardSequenceList[i].status == "S")
                {
                    rewardCount += dailyRewardSequenceList[i].rewardCount1;
                }
            }

            //플러스보너스 마지막에 하나 생성
            if (GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.remain_day >= MAX_MONTHLY)
            {
                // The plus-bonus slot goes at the end, and its count is added to the total.
                monthlyItem = CreateMonthlyItem();
                monthlyItem.name = "DayObject_BonusPlus";
                monthlyItem.SetItemData(cMonthlyStarItem.eSlotTYPE.BonusPlus, monthlyData.renewal_bonus1_cnt);
                rewardCount += monthlyData.renewal_bonus1_cnt;
                mItemList.Add(monthlyItem);
            }

            // Asks the grid to lay out its children again.
            mGrid.repositionNow = true;

            mRewardCount.text = DataString.Get("UI_COUNT_TEXT", "<>COUNT<>", rewardCount.ToString());
        }
        /************************* 1달 이상인 구간 ************************/
        else if (_sequence >= MAX_MONTHLY)
        {
            monthNum = _sequence / MAX_MONTHLY;
            if (GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.remain_day >= MAX_MONTHLY)
            {
                // With a full period still left, the period on screen is the one before it. It
                // never goes below 1.
                monthNum--;
                if (monthNum < 1)
                {
                    monthNum = 1;
                }
            }

            // With max_sequence 60 and remain_day 5, monthNum stays 2 and the window is 30 to 60.
            // With max_sequence 67 and remain_day 10, the window is 30 to 60 before the shift
            // below.
            startNum = MAX_MONTHLY * (monthNum - 1);
            endNum = MAX_MONTHLY * monthNum;
            if (_sequence % MAX_MONTHLY > 0)
            {
                // When max_sequence is not a multiple of 30, the window moves by seven days: 30 to
                // 60 becomes 37 to 67. With a full period left it is 7 to 37 instead.
                startNum += 7;
                endNum += 7;
            }

            int saveNum;
            repeat = cMonthlyStarItem.eSlotTYPE.Normal;
            //즉시지급 보너스 맨 앞에 하나 생성
            monthlyItem = CreateMonthlyItem();
            monthlyItem.name = "DayObject_ImmediatelyBonus";
            // The immediate bonus count is part of the total shown.
            monthlyItem.SetItemData(cMonthlyStarItem.eSlotTYPE.Bonus, monthlyData.buy_bonus1_cnt);
            mItemList.Add(monthlyItem);
            rewardCount += monthlyData.buy_bonus1_cnt;
            for (int i = startNum; i < endNum; i++)
            {
                monthlyItem = CreateMonthlyItem();
                monthlyItem.name = "DayObject_" + i;
                if (_current - 1 == i)
                {
                    repeat = cMonthlyStarItem.eSlotTYPE.Today;
                }
                else
                {
                    repeat = cMonthlyStarItem.eSlotTYPE.Normal;
                }

                if (_sequence % MAX_MONTHLY > 0)
                {
                    // In shifted windows the label restarts at 1 from the window start; i = 37
                    // gives (30 % 30) + 1 = "1".
                    saveNum = (i - 7) % MAX_MONTHLY;
                }
                else
                {
                    saveNum = i % MAX_MONTHLY;
                }
                // The user sequence is indexed directly by i, while the 30-entry daily table
                // repeats each period through i % 30; i = 37 reads daily entry 7.
                // rewardSequenceList needs at least endNum entries.
                monthlyItem.SetItemData(rewardSequenceList[i], dailyRewardSequenceList[i % MAX_MONTHLY], (saveNum + 1).ToString(), repeat);
                mItemList.Add(monthlyItem);
                if (rewardSequenceList[i].status == "S")
                {
                    rewardCount += dailyRewardSequenceList[i % MAX_MONTHLY].rewardCount1;
                }
            }

            //플러스보너스 마지막에 하나 생성
            if (GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.remain_day >= MAX_MONTHLY)
            {
                monthlyItem = CreateMonthlyItem();
                monthlyItem.name = "DayObject_BonusPlus";
                monthlyItem.SetItemData(cMonthlyStarItem.eSlotTYPE.BonusPlus, monthlyData.renewal_bonus1_cnt);
                rewardCount += monthlyData.renewal_bonus1_cnt;
                mItemList.Add(monthlyItem);
            }

            mGrid.repositionNow = true;

            mRewardCount.text = DataString.Get("UI_COUNT_TEXT", "<>COUNT<>", rewardCount.ToString());
        }
        else
        {
            for (int i = 0; i < 7; i++)
            {
                monthlyItem = CreateMonthlyItem();
                monthlyItem.name = "DayObject_" + i;
                // current holds the same current_sequence value as _current in the other branches.
                if (current - 1 == i)
                {
                    repeat = cMonthlyStarItem.eSlotTYPE.Today;
                }
                else
                {
                    repeat = cMonthlyStarItem.eSlotTYPE.Normal;
                }
                monthlyItem.SetItemData(rewardSequenceList[i], dailyRewardSequenceList[i], (i + 1).ToString(), repeat);
                mItemList.Add(monthlyItem);
                if (rewardSequenceList[i].status == "S")
                {
                    rewardCount += dailyRewardSequenceList[i].rewardCount1;
                }
            }

            //플러스보너스 마지막에 하나 생성
            if (GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.remain_day >= MAX_MONTHLY)
            {
                monthlyItem = CreateMonthlyItem();
                monthlyItem.name = "DayObject_BonusPlus";
                monthlyItem.SetItemData(cMonthlyStarItem.eSlotTYPE.BonusPlus, monthlyData.renewal_bonus1_cnt);
                rewardCount += monthlyData.renewal_bonus1_cnt;
                mItemList.Add(monthlyItem);
            }

            mGrid.repositionNow = true;

            mRewardCount.text = DataString.Get("UI_COUNT_TEXT", "<>COUNT<>", rewardCount.ToString());
        }
    }

    cMonthlyStarItem CreateMonthlyItem()
    {
        cMonthlyStarItem monthlyItem;
        // Clones the mDayObject template under the grid with unit scale and zero position, then
        // activates it so the clone shows even if the template is inactive.
        GameObject textureGo = Instantiate<GameObject>(mDayObject.gameObject);

        textureGo.transform.parent = mGrid.transform;
        textureGo.transform.localScale = Vector3.one;
        textureGo.transform.localPosition = Vector3.zero;

        textureGo.SetActive(true);

        monthlyItem = textureGo.GetComponent<cMonthlyStarItem>();
        return monthlyItem;
    }

    void ClearItems()
    {
        if (mItemList == null) return;
        // Destroys each slot's GameObject, then empties the list so that MakeItemList starts from
        // an empty list.
        for (int i = mItemList.Count - 1; i >= 0; --i)
        {
            Destroy(mItemList[i].gameObject);
        }
        mItemList.Clear();
    }
    #endregion
    void NoneUI()
    {
        mRemainCount.text = string.Empty;
        mRewardCount.text = string.Empty;
    }

    #region PRIVATE NETWORK
    /// <summary>
    /// Both the user's monthly info and a non-empty daily reward table are required before any slot
    /// can be built.
    /// </summary>
    bool HaveMyMonthlyData()
    {
        return (GlobalData.Instance.UserInfo.MyMonthlyShopInfoData != null &&
            GameInfo.Instance.netShopManager.MonthlyItemDailyRewardDataList != null && GameInfo.Instance.netShopManager.MonthlyItemDailyRewardDataList.Count > 0);
    }

    void RequestMyMonthlyShopInfo()
    {
        // OnFinish is assigned before each request. If the user info arrived, the chain goes on to
        // fetch the daily rewards; otherwise BuildUI runs and, with no data, falls back to NoneUI.
        Protocol.OnFinish = (bool is_success) =>
        {
            if (is_success)
            {
                if (GlobalData.Instance.UserInfo.MyMonthlyShopInfoData != null)
                {
                    RequestMonthlyShopItemDailyReward();
                }
                else
                {
                    BuildUI();
                }
            }
        };
        // The request is sent with the ForceRetry retry type.
        Protocol.GetMyMonthlyShopInfo(new tNetworkReceiver(this, ResultGetMyMonthlyShopInfo, cNetworkManager.ERetryType.ForceRetry));
    }

    void RequestMonthlyShopItemDailyReward()
    {
        // Only a successful finish rebuilds the view; on failure the popup keeps its current
        // state.
        Protocol.OnFinish = (bool is_success) =>
        {
            if (is_success)
            {
                BuildUI();
            }
        };
        Protocol.MonthlyShopItemDailyReward(GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.monthly_cash_item_info_no,
            new tNetworkReceiver(this, ResultMonthlyShopItemDailyReward, cNetworkManager.ERetryType.ForceRetry));
    }

    void ResultGetMyMonthlyShopInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int StatusCode = res.Status;
        // On a non-200 status, a global error passes 0 to the next step and any other failure
        // passes 1.
        if (StatusCode != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            // 캐쉬 구매 정보 조회에 실패했습니다.
            next_step_callback(1);
            return;
        }

        LitJson.JsonData data = res.ResultJson;

        // A new info object replaces any previous one, then is filled from the response JSON.
        GlobalData.Instance.UserInfo.MyMonthlyShopInfoData = new MetaData.tMyMonthlyShopInfoData();
        GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.Build(data);

        next_step_callback(1);
    }

    void ResultMonthlyShopItemDailyReward(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int StatusCode = res.Status;
        if (StatusCode != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            // 월정대 데일리 정보 조회에 실패했습니다..
            next_step_callback(1);
            return;
        }

        LitJson.JsonData data = res.ResultJson;
        // The shop manager rebuilds its daily reward table from the response, which
        // HaveMyMonthlyData then checks.
        GameInfo.Instance.netShopManager.BuildMonthlyItemDailyRewardDataList(data);
        next_step_callback(1);
    }
    #endregion
}
