/*
 * Confirmation popup for a trade-shop exchange. SetData stores a table row, fills the shared
 * fields, then fills the target's name and description from the item, equipment or hero table
 * chosen by target_type. doBuy and doCancel close the popup and then invoke the matching callback
 * inherited from PopupBase.
 */
using UnityEngine;
using static MetaData;

public class cUITradeShopBuyAsk : PopupBase
{
    public UILabel mTitle = null;
    public UILabel mAskDesc = null;
    public UILabel mName = null;
    public UILabel mDesc = null;
    public UIAtlas ThumNailAtlas1 = null;
    public UIAtlas ThumNailAtlas2 = null;
    public UISprite mIcon = null;
    public UISprite mSpendIcon = null;
    public UILabel mCost = null;
    DataFormTradeShop mForm = null;
    
    public void SetData(DataFormTradeShop form)
    {
        mForm = form;
        TargetUpdateUI();
    }
    void TargetUpdateUI()
    {
        SetStandardUI();
        // SetStandardUI runs first, so the icon, cost and title are set for every target. An
        // unknown target type leaves the name and description as they were.
        switch (mForm.target_type)
        {
            case Types.REWARD_TYPE_ITEM:
                DataFormItem form_item = GameData.Instance.mItems.Get(mForm.target_info_no);
                UpdateUIForItem(form_item);
                break;
            case Types.REWARD_TYPE_EQUIP:
                DataFormEquip form_equip = GameData.Instance.mEquip.Get(mForm.target_info_no);
                UpdateUIForEquip(form_equip);
                break;
            case Types.REWARD_TYPE_HERO:
                DataFormHero f = GameData.Instance.mHeros.GetHero(mForm.target_info_no);
                UpdateUIForHero(f);
                break;
        }
    }
    void SetStandardUI()
    {
        // Only icons containing cs2_ use the second atlas here, whereas the summon list also
        // checks for cs3.
        if (mForm.icon.Contains("cs2_"))
        {
            if (ThumNailAtlas2 != null) mIcon.atlas = ThumNailAtlas2;
        }
        else
        {
            if (ThumNailAtlas1 != null) mIcon.atlas = ThumNailAtlas1;
        }

        mIcon.spriteName = mForm.icon;
        mCost.text = Util.getValueWithCommaToString(mForm.cost);
        // The spent currency is an item row. Its icon fills the cost sprite, and its name replaces
        // <>TRADE<> in both the title and the question.
        DataFormItem item = GameData.Instance.mItems.Get(mForm.trade_item_no);
        mSpendIcon.spriteName = item.icon;
        mTitle.text = DataString.Get("UI_LABEL_TRADE_SHOP_CHANGE", "<>TRADE<>", item.name);
        mAskDesc.text = DataString.Get("UI_LABEL_TRADE_SHOP_CHANGE_DESC", "<>TRADE<>", item.name);

    }
    void UpdateUIForItem(DataFormItem data)
    {
        mName.text = data.name;
        // The item description is requested with an argument of 1.
        mDesc.text = data.GetItemDesc(1);
    }
    void UpdateUIForEquip(DataFormEquip data)
    {
        mName.text = data.mName;
        mDesc.text = data.mDesc;
    }
    void UpdateUIForHero(DataFormHero data)
    {
        mName.text = data.name;
        mDesc.text = data.mDesc;
    }
    public void doBuy()
    {
        // The popup is closed whether or not a callback is set, and any callback runs after
        // ClosePopup returns.
        ClosePopup();
        if (clickOk != null)
        {
            clickOk();
        }
    }
    public void doCancel()
    {
        ClosePopup();
        if (clickCancel != null)
        {
            clickCancel();
        }
    }
}
