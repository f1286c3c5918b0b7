/*
 * Sell-quantity popup for one inventory item. SetData binds the item and draws icon, name, an
 * optional jewel description, unit price, count and total. Holding plus or minus steps the count
 * from Update, faster the longer it is held, and the count stays between 0 and the owned amount.
 * DoSell sends the count to the server. ResultSellItem applies the returned gold and item count,
 * and the OnFinish callback closes the popup and reports the gold on success.
 */
using UnityEngine;

public class cUIInventorySellItem : PopupBase
{
    public UISprite ItemIcon;
    public UILabel ItemName;
    public UILabel ItemDesc;
    public UILabel UnitCost;

    public UILabel Count;
    public UILabel TotalCost;

    private cItemInfo mItemInfo;
    /// <summary>
    /// Starts at 0, so a fresh popup shows 0 of the owned count and a total of 0.
    /// </summary>
    private int mSellCount;

    /// <summary>
    /// mfCheckTime and mFactor are shared by the add and remove repeaters.
    /// </summary>
    private float mfCheckTime = 0f;
    private bool mIsTouchAddSell = false;
    private bool mIsTouchRemoveSell = false;
    private int mFactor = 1;

    public void SetData( cItemInfo item_info )
    {
        mItemInfo = item_info;

        BuildUI();
    }

    private void BuildUI()
    {
        ItemIcon.spriteName = mItemInfo.mForm.icon;
        ItemName.text = mItemInfo.mForm.name;

        if(mItemInfo.ItemType == cItemInfo.EItemType.JEWEL) {
            ItemDesc.gameObject.SetActive(true);
            ItemDesc.text = LocalDefine.GetConcatString("(", mItemInfo.mForm.GetItemDesc(1), ")");
        }
        else {
            ItemDesc.gameObject.SetActive(false);
        }

        UnitCost.text = mItemInfo.mForm.sellGold.ToString("#,##0");
        Count.text = LocalDefine.GetConcatString(mSellCount, " / ", mItemInfo.mCount);
        TotalCost.text = (mSellCount * mItemInfo.mForm.sellGold).ToString("#,##0");
    }

    private void UpdateUI()
    {
        Count.text = LocalDefine.GetConcatString(mSellCount, " / ", mItemInfo.mCount);
        TotalCost.text = (mSellCount * mItemInfo.mForm.sellGold).ToString("#,##0");
    }

    private void Update()
    {
        TouchAddSellProcess();
        TouchRemoveSellProcess();
    }

    private void TouchAddSellProcess()
    {
        if(mIsTouchAddSell)
        {
            // Each frame adds mFactor squared, and a step fires once the timer reaches 150, then
            // the factor grows. The first step fires at once, since press sets 150. The second
            // comes after about 38 frames of +4, and the third after about 17 frames of +9.
            if(mfCheckTime < 150f) { mfCheckTime += mFactor * mFactor; }
            else {
                AddSellCount();
                mfCheckTime = 0f;
                ++mFactor;
            }
        }
    }

    private void TouchRemoveSellProcess()
    {
        if(mIsTouchRemoveSell)
        {
            // Uses the same shared timer and factor as TouchAddSellProcess.
            if(mfCheckTime < 150f) { mfCheckTime += mFactor * mFactor; }
            else {
                RemoveSellCount();
                mfCheckTime = 0f;
                ++mFactor;
            }
        }
    }

    private void AddSellCount()
    {
        // Caps at the owned count, just as RemoveSellCount floors at 0.
        if (mSellCount >= mItemInfo.mCount) { return; }
        ++mSellCount;
        UpdateUI();
    }

    private void RemoveSellCount()
    {
        if (mSellCount <= 0) { return; }
        --mSellCount;
        UpdateUI();
    }

    private void AddAllCount()
    {
        mSellCount = mItemInfo.mCount;
        UpdateUI();
    }

    private void OnPressAddSell()
    {
        mIsTouchAddSell = true;
        mFactor = 1;
        // Starting at 150 makes the first step fire on the next Update instead of after a delay.
        mfCheckTime = 150f;
    }

    private void OnPressRemoveSell()
    {
        mIsTouchRemoveSell = true;
        mFactor = 1;
        mfCheckTime = 150f;
    }

    private void OnReleaseSell()
    {
        mIsTouchAddSell = false;
        mIsTouchRemoveSell = false;
    }

    private void DoSell()
    {
        if (mSellCount <= 0) {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_DONT_SELL_ITEM"));
            return; 
        }

        // The screen stays locked until OnFinish runs; on failure it only unlocks and the popup
        // stays open.
        ScreenLock.Instance.LockNetwork();

        Protocol.OnFinish = (bool is_success) =>
        {
            ScreenLock.Instance.UnLock();

            if (is_success)
            {
                ClosePopup();
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"),
                    DataString.Get("UI_TEXT_REWARD_CMPT_GOLD", "<>GOLD<>", mSellCount * mItemInfo.mForm.sellGold));
            }
        };

        Protocol.SellItem(mItemInfo.mItemInfoNo, mSellCount,
            new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(ResultSellItem), cNetworkManager.ERetryType.ForceRetry));
    }

    private void ResultSellItem(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        switch (res.Status)
        {
            case 200:
                {
                    int ItemNo = (int)res.ResultJson["item_no"];
                    cUserInfo UserInfo = GlobalData.Instance.UserInfo;
                    UserInfo.mGold = (int)res.ResultJson["gold"];

                    cItemInfo ItemInfo = UserInfo.GetItem(ItemNo);

                    // item_cnt is treated as the count left, so the removed amount is the held
                    // count minus it; holding 10 with item_cnt 7 removes 3.
                    int ItemCount = ItemInfo.mCount - (int)res.ResultJson["item_cnt"];
                    UserInfo.RemoveItem(ItemNo, ItemCount);

                    next_step_callback(1);
                }
                break;

            default:
                // Global errors continue with 0 at once; others wait for the player to close the
                // error popup.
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

                break;
        }
    }
}
