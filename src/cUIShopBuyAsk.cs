/*
 * Confirmation popup for buying a shop item. SetData stores the entry and fills in the icon, cost,
 * currency icon, name, description and remaining-purchase text. doBuy and doCancel close the popup
 * and then call the inherited clickOk or clickCancel handler, which callers such as
 * cUIShopListItemBase assign after SetData.
 */
using UnityEngine;

public class cUIShopBuyAsk : PopupBase {
    /// <summary>
    /// Index 0 is the default icon atlas and index 1 is used for icon names containing "cs2_".
    /// </summary>
    public UIAtlas[] ShopIconAtlas;

    public UILabel Title;
    public UILabel AskDesc;
    public UILabel Name;
    public UILabel Desc;
    public UISprite Icon;
    public UISprite SpendIcon;
    public UILabel Cost;
    public UILabel BuyCountDesc;

    private MetaData.tShopListData mData;

    public void SetData(MetaData.tShopListData data)
    {
        mData = data;
        BuildUI();
    }
    void BuildUI()
    {
        if (mData.icon.Contains("cs2_"))
        {
            Icon.atlas = ShopIconAtlas[1];
        }
        else
        {
            Icon.atlas = ShopIconAtlas[0];
        }
        Icon.spriteName = mData.icon;
        Cost.text = Util.getValueWithCommaToString(mData.sale_cost);
        SpendIcon.spriteName = SpendIconName(mData.money_type);
        Title.text = DataString.Get("UI_TEXT_EXCHANGE");
        AskDesc.text = DataString.Get("UI_TEXT_EXCHANGE_ASK");
        Name.text = mData.name;
        Desc.text = mData.description;
        CheckBuyCount();
    }

    void CheckBuyCount()
    {
        // The count line appears only when buying is possible and at least one purchase remains.
        // Entries with a reset time use the periodic wording and the others use the basic one,
        // both filled with the remaining and maximum counts.
        if (mData.is_possible_buy == true)
        {
            if (mData.remain_buy_count > 0)
            {
                BuyCountDesc.gameObject.SetActive(true);
                if (mData.is_have_reset_time)
                {
                    BuyCountDesc.text = DataString.Get("UI_TEXT_SHOP_POSSIBLE_BUY_COUNT", "<>CUR<>", mData.remain_buy_count, "<>MAX<>", mData.buy_count_limit);
                }
                else
                {
                    BuyCountDesc.text = DataString.Get("UI_TEXT_SHOP_POSSIBLE_BUY_COUNT_BASIC", "<>CUR<>", mData.remain_buy_count, "<>MAX<>", mData.buy_count_limit);
                }
            }
            else
            {
                BuyCountDesc.gameObject.SetActive(false);
            }
        }
        else
        {
            BuyCountDesc.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Maps money_type to a currency sprite name. Item-priced entries choose by item_info_no, and
    /// an unknown type or item gives an empty sprite name.
    /// </summary>
    string SpendIconName(int type_no)
    {
        switch (type_no)
        {
            case Types._dCOST_TYPE_CASH:
                return "cs_shop_won";
            case Types._dCOST_TYPE_STAR:
                return "cs_shop_cash";
            case Types._dCOST_TYPE_GOLD:
                return "cs_shop_money";
            case Types._dCOST_TYPE_ITEM:
                {
                    if (mData.item_info_no == 10601)
                        return "cs_shop_honor";
					else if(mData.item_info_no == 10352)
						return "icon_mileage"; // 대전 무기교환 마일리지
                    else
                        return string.Empty;
                }
            default:
                return string.Empty;
        }
    }

    public void doBuy()
    {
        // The popup closes first, and the handler runs only if one was assigned; with none, the
        // click just dismisses the popup.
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
