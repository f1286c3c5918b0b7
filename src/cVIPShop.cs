/*
 * A trade shop screen with one VIP tab, built from the VIP shop info in the global shop data.
 * setData rebuilds the top bar, the tab's item list with its matching slot infos and the
 * remaining-time label. It runs again after a purchase, a refresh confirmation or a shop reload.
 * Update refreshes the countdown twice a second, and when it reaches zero the shop info is
 * requested once; a successful reply rebuilds the screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class cVIPShop : cTradeShopBase
{
    private const int _dTAB_VIP = 0;
    /// <summary>
    /// One tab, so the tab count is 1.
    /// </summary>
    private const int _dTAB_MAX = _dTAB_VIP+1;

    public UILabel mRemainTime = null;

    float mNextUpdateTime = 0.0f;
    /// <summary>
    /// Holds the change time already requested, -1 before any request.
    /// </summary>
    int mRequestedChangeTime = -1;
    List<cShopData.cTradeShopInfo.cTradeShopSlotInfo> mSlotInfos = new List<cShopData.cTradeShopInfo.cTradeShopSlotInfo>();

    cShopData.cTradeShopInfo mVIPShopData = null;
    public override void setData(cNetShopListManager.ShoptListLoadComplete callback)
    {
        base.setData(callback);
        mVIPShopData = GlobalData.Instance.ShopData.VIPShopInfo;
        Init();

        // A pending completion callback runs once and is cleared, so later rebuilds do not call it
        // again.
        if (mDoNetCompCallback != null)
        {
            mDoNetCompCallback();
            mDoNetCompCallback = null;
        }
    }

    private void Init()
    {
        MakeTopAdd();

        MakeShopInfo(_dTAB_MAX);

        MakeScrollViews(_dTAB_MAX);

        BuildRemainTime();
    }

    void MakeTopAdd()
    {
        if (mTopAddObject != null)
        {
            // The old top bar is destroyed first so repeated setData calls do not stack copies.
            GameObject.Destroy(mTopAddObject);
        }

        mTopAddObject = Util.makeTopAdd(mTopInfoParentObject, MoneyCostType.HONOR, false, true, MoneyCostType.AP);
        if (mTopAddObject != null)
        {
            mTopAddInfo = mTopAddObject.GetComponent<cTopAddInfo>();
        }
    }

    /// <summary>
    /// Entries are matched to slots by index; MakeShopInfo fills the form list and mSlotInfos
    /// together, so skipped slots keep them aligned.
    /// </summary>
    protected override void SetUIShopListItem(UIListItem item, int type, int index)
    {
        var slot_list = mSlotInfos;

        cTradeShopListBase listItem = item.Target.GetComponent<cTradeShopListBase>();
        listItem.setData(index, mLists[type][index], slot_list[index]);
        // A purchase rebuilds the whole screen from the global shop data.
        listItem.OnBuyComplete = () =>
        {
            setData(null);
        };
    }

    void Update()
    {
        if (mNextUpdateTime < Time.time)
        {
            // Throttles the countdown to one refresh per 0.5 seconds.
            mNextUpdateTime = Time.time + 0.5f;
            BuildRemainTime();
        }
    }

    protected override void MakeShopInfo(int max)
    {
        base.MakeShopInfo(max);
        // Cleared alongside the form lists so both are rebuilt in step on every call.
        mSlotInfos.Clear();

        var slot_list = mVIPShopData.slot_list;

        for (int i = 0; i < slot_list.Count; i++)
        {
            // Slots with no matching form are skipped in both lists.
            DataFormTradeShop form = GameData.Instance.mTradeShop.GetbyVIP(slot_list[i].slot_no, slot_list[i].slot_seq);
            if (null != form)
            {
                mLists[_dTAB_VIP].Add(form);
                mSlotInfos.Add(slot_list[i]);
            }
        }
    }

    void BuildRemainTime()
    {
        int now = cTime.ToTimestamp();
        // next_change_left_sec is used as a timestamp here: a value of 1000 with now at 990 shows
        // 10 seconds left.
        int next_change_left_sec = mVIPShopData.next_change_left_sec - now;
        if (next_change_left_sec <= 0)
        {
            // Only once per change time, so the rebuild after the reply does not ask again.
            if (mRequestedChangeTime != mVIPShopData.next_change_left_sec)
            {
                mRequestedChangeTime = mVIPShopData.next_change_left_sec;
                GetShopInfo();
            }
            mRemainTime.text = Util.GetRemainTimeByColon(next_change_left_sec);
        }
        else
        {
            mRemainTime.text = Util.GetRemainTimeByColon(next_change_left_sec);
        }
    }

    void GetShopInfo()
    {
        // The screen stays locked until OnFinish runs, whatever the outcome.
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = (is_success) =>
        {
            ScreenLock.Instance.UnLock();
            if (is_success)
            {
                setData(null);
            }
        };
        Protocol.GetTradeShopInfo(3, new tNetworkReceiver(this, ResultGetTradeShopInfo, cNetworkManager.ERetryType.ForceRetry));
    }
    void ResultGetTradeShopInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error == true)
            {
                next_step_callback(0);
                return;
            }
            else
            {
                var popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                popup.clickOk = () =>
                {
                    next_step_callback(0);
                };
                return;
            }
        }

        LitJson.JsonData Input = LitJson.JsonMapper.ToObject(res.Input);
        // The shop type is read back from the request's input to pick which shop data to rebuild.
        int trade_shop_type = (int)Input["trade_shop_type"];

        GlobalData.Instance.ShopData.Build(trade_shop_type, res.ResultJson);
        next_step_callback(1);
    }

    private void doRefresh()
    {
        // A max_change_cnt of 0 skips the limit; with a max of 3 and 3 used today, the notice
        // shows and no prompt opens.
        if (mVIPShopData.max_change_cnt != 0 && mVIPShopData.today_use_change_cnt >= mVIPShopData.max_change_cnt)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_TRADE_SHOP_REFRESH_IMPOSSIBLE_DESC"));
            return;
        }

        ShowRefreshShopAsk();
    }

    void ShowRefreshShopAsk()
    {
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_TradeShopRefreshAsk");

        GameObject holder = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
        cUITradeShopRefreshAsk ask_popup = holder.GetComponent<cUITradeShopRefreshAsk>();
        ask_popup.SetData(cShopData.ShopType.VIP_SHOP);
        // Confirming rebuilds the screen from the shop data.
        ask_popup.clickOk = () =>
        {
            setData(null);
        };
    }


}
