/*
 * Drives one row of the shop list and its whole purchase flow. SetData fills the row and then sets
 * the count text and buy-button state from mShopData. A buy click goes through doBuyShopItem,
 * which rechecks the live purchase limit, and then GoBuyShopItem, which checks the hot-time window
 * and dispatches on client_buy_type to a plain purchase or a roulette popup. A plain purchase
 * checks the balance and then opens either the cash popup or a cUIShopBuyAsk confirmation whose OK
 * calls OnBuyShopItem. That sends Protocol.BuyShopItem, and ResultBuyShopItem applies the rewards
 * to the user data, logs analytics and raises the local buy count.
 */
using UnityEngine;

public class cUIShopListItemBase : cUIScrollListBase
{
    /// <summary>
    /// Forwarded to cUIPopupShopItem for cash purchases and invoked by OnBuyShopItem's finish
    /// handler after a successful non-cash purchase; null is allowed.
    /// </summary>
    public cPurchaseManager.ShopListItemDelegate BuyCompleteCallback;

    public UILabel Title;
    public UILabel EventTitle;
    public UILabel Desc;
    public UISprite ThumbNail;
    public UISprite MoneyTypeIcon;
    public UILabel MoneyCost;
    public GameObject DetailInfoButton;
    public GameObject BonusParent;
    public UILabel BonusCount;
    public BoxCollider BuyButtonCollider;
    public GameObject SellComplete;
    public GameObject HotTimeObject;

    public GameObject NormalFrame;
    public GameObject EventFrame;

    public UILabel BuyCountDesc;
    
    /// <summary>
    /// Slot 0 holds default icons and slot 1 icon names containing "cs2_". When the needed slot is
    /// null, BuildUI leaves the thumbnail's atlas as it was.
    /// </summary>
    public UIAtlas[] ShopIconAtlas = new UIAtlas[2];

    /// <summary>
    /// Read by every step of the purchase flow and changed by ResultBuyShopItem: the buy count
    /// rises on success, and on status 414 it is set to the limit.
    /// </summary>
    private MetaData.tShopListData mShopData;

    /// <summary>
    /// BuildUI runs before CheckEnableButton, and both read mShopData, so it has to be assigned
    /// first.
    /// </summary>
    public void SetData(MetaData.tShopListData shop_data)
    {
        mShopData = shop_data;
        BuildUI();
        CheckEnableButton();
    }

    /// <summary>
    /// Makes two independent decisions: whether the remaining-count label is shown, and whether the
    /// buy button still accepts clicks.
    /// </summary>
    void CheckEnableButton()
    {
        if (mShopData.is_possible_buy == true)
        {
            if (mShopData.remain_buy_count > 0)
            {
                BuyCountDesc.gameObject.SetActive(true);
                if (mShopData.is_have_reset_time)
                {
                    BuyCountDesc.text = DataString.Get("UI_TEXT_SHOP_POSSIBLE_BUY_COUNT", "<>CUR<>", mShopData.remain_buy_count, "<>MAX<>", mShopData.buy_count_limit);
                }
                else
                {
                    BuyCountDesc.text = DataString.Get("UI_TEXT_SHOP_POSSIBLE_BUY_COUNT_BASIC", "<>CUR<>", mShopData.remain_buy_count, "<>MAX<>", mShopData.buy_count_limit);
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

        // A limit of 0 means there is no cap. Example: limit 3 with buy_count 3 disables the
        // button collider and shows SellComplete, while limit 0 with any count keeps the button
        // enabled.
        if (mShopData.buy_count_limit>0 && mShopData.buy_count >= mShopData.buy_count_limit)
        {
            BuyButtonCollider.enabled = false;
            SellComplete.SetActive(true);
        }
        else
        {
            BuyButtonCollider.enabled = true;
            SellComplete.SetActive(false);
        }
    }

    void BuildUI()
    {
        if (mShopData.icon.Contains("cs2_"))
        {
            if (ShopIconAtlas[1] != null)
            {
                ThumbNail.atlas = ShopIconAtlas[1];
            }
        }
        else
        {
            if (ShopIconAtlas[0] != null)
            {
                ThumbNail.atlas = ShopIconAtlas[0];
            }
        }
        Title.text = mShopData.name;
        EventTitle.text = mShopData.name;
        Desc.text = mShopData.description;
        ThumbNail.spriteName = mShopData.icon;
        MoneyCost.text = Util.getValueWithCommaToString(mShopData.sale_cost);
        MoneyTypeIcon.spriteName = BtnIconName(mShopData.money_type);
        // MakePixelPerfect resizes the widget to the newly chosen currency sprite.
        MoneyTypeIcon.MakePixelPerfect();
        // The hot-time marker and detail button are hidden for every row; hot-time status is shown
        // instead by the frame that SetFrameUI picks.
        HotTimeObject.SetActive(false);
        DetailInfoButton.SetActive(false);

        BonusParent.SetActive(false);
        // The bonus shows only above 100 percent and only when the provided item exists in
        // GameData. Example: provide_bonus_percent 150, item_amount 100 and provide_item_cnt 2
        // give bonus_rate 0.5 and the text "+100". Dividing by 100f keeps the rate fractional, and
        // FloorToInt rounds the product down.
        if (mShopData.provide_bonus_percent > 100)
        {
            DataFormItem item = GameData.Instance.mItems.Get(mShopData.provide_item_info_no);
            if (item != null)
            {
                float bonus_rate = (mShopData.provide_bonus_percent - 100) / 100f;
                int plusbin_count = Mathf.FloorToInt(item.item_amount * mShopData.provide_item_cnt * bonus_rate);
                BonusParent.SetActive(true);
                BonusCount.text = LocalDefine.GetConcatString("+", plusbin_count);
            }
        }

        SetFrameUI();
    }

    void SetFrameUI()
    {
        if (mShopData == null) return;

        // Exactly one of the two frames is active, chosen by IsHotTimeShop.
        NormalFrame.SetActive(!mShopData.IsHotTimeShop());
        EventFrame.SetActive(mShopData.IsHotTimeShop());
    }

    /// <summary>
    /// Same mapping as cUIShopBuyAsk.SpendIconName, except that item-priced entries are compared
    /// against MetaData.HONOR_ITEM_INFONO and MetaData.MILEAGE_INFO_NO.
    /// </summary>
    string BtnIconName(int type_no)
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
                    if (mShopData.item_info_no == MetaData.HONOR_ITEM_INFONO)
                        return "cs_shop_honor";
					else if(mShopData.item_info_no == MetaData.MILEAGE_INFO_NO)
						return "icon_mileage"; // 대전 무기교환 마일리지
                    else
                        return string.Empty;
                }
            default:
                return string.Empty;
        }
    }

    void doShowInfoDetail()
    {
        Popup.Show(mShopData.name, mShopData.description);
    }

    void doBuyShopItem()
    {
        // 한번 더 구매 제한 수량 체크
        MetaData.tShopListData realtime = GameInfo.Instance.netShopManager.GetShop(mShopData.shop_item_info_no);
        // Tests the live entry from netShopManager rather than mShopData, so a count recorded
        // there blocks the purchase even if this row was not redrawn. As in CheckEnableButton, a
        // limit of 0 means unlimited.
        if (realtime.buy_count_limit> 0 && realtime.buy_count >= realtime.buy_count_limit)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_SHOP_BUY_LIMIT"));
            return;
        }
        GoBuyShopItem();
    }

    /// <summary>
    /// Adds the cash purchase popup under the popup event handler's object and passes
    /// BuyCompleteCallback along; that popup then hands the purchase to purchaseManager.
    /// </summary>
    public void ShowAskPopup()
    {
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Buy_Shop_Item");
        GameObject instObj= NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

        cUIPopupShopItem item = instObj.GetComponent<cUIPopupShopItem>();
        item.setData(mShopData, BuyCompleteCallback);
    }

    /// <summary>
    /// A hot-time item is refused with a notice when LocalDefine.IsProgressHotTimeShop returns
    /// false. client_buy_type 0 goes to BuyShopItem, values 1 to 7 each open the roulette with a
    /// different cRoullete type, and any other value does nothing.
    /// </summary>
    public void GoBuyShopItem()
    {
        if (mShopData.IsHotTimeShop())
        {
            if (LocalDefine.IsProgressHotTimeShop(mShopData) == false)
            {
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HOT_TIME_OVER_TIME_SHOP_DESC"));
                return;
            }
        }
        switch (mShopData.client_buy_type)
        {
            case 0:
                BuyShopItem();
                break;
            case 1: // 영웅뽑기 신화 10연
                doGotchaHeroRareTen();
                break;
            case 2: //영웅뽑기 신화 1회
                doGotchaHeroRare();
                break;
            case 3: //영웅뽑기 영웅 10연
                doGotchaHeroNormalTen();
                break;
            case 4: //영웅뽑기 영웅 1회
                doGotchaHeroNormal();
                break;
            case 5: //무기뽑기 신화 1회
                doGotchaEquipRare();
                break;
            case 6: //무기뽑기 영웅 1회
                doGotchaEquipNormal();
                break;
            // Opens the roulette with the equip rare ten-draw type.
            case 7:
                doGotchaEquipRareTen();
                break;
            default:
                break;
        }
    }

    void BuyShopItem()
    {
        // A shortage stops here and offers a way to get more currency. Otherwise cash items open
        // the cash popup, and every other currency opens a cUIShopBuyAsk confirmation whose OK
        // runs OnBuyShopItem.
        if (IsLackMoney() == true) { AskChargeMoney(); return; }
        int money_type = GetMoneyType();
        switch (money_type)
        {
            case Types._dCOST_TYPE_CASH:
                ShowAskPopup();
                break;
            default:
                {
                    GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ShopBuyAsk");
                    GameObject instObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

                    cUIShopBuyAsk ask = instObj.GetComponent<cUIShopBuyAsk>();
                    ask.SetData(mShopData);
                    ask.clickOk = () =>
                    {
                        OnBuyShopItem();
                    };
                }
                break;
        }
    }

    int GetMoneyType()
    {
        return mShopData.money_type;
    }

    void OnBuyShopItem()
    {
        // Star prices ask once more with a YES/NO popup that shows the star cost, while other
        // currencies send at once. In both branches OnFinish is assigned before
        // Protocol.BuyShopItem, and the handler unlocks the screen and runs BuyCompleteCallback
        // only when is_success is true.
        if (mShopData.money_type == Types._dCOST_TYPE_STAR)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_BUY_FROM_STAR", "<>STAR<>", mShopData.sale_cost), Popup.Type.YESNO).clickOk = () =>
            {
                ScreenLock.Instance.LockNetwork();
                Protocol.OnFinish = (is_success) =>
                {
                    ScreenLock.Instance.UnLock();
                    if (is_success)
                    {
                        if (BuyCompleteCallback != null)
                        {
                            BuyCompleteCallback.Invoke();
                        }
                    }
                };
                // Asks for one unit and routes the response to ResultBuyShopItem with the
                // ForceRetry retry type.
                Protocol.BuyShopItem(mShopData.shop_item_info_no, 1, 1, string.Empty, string.Empty, new tNetworkReceiver(this, ResultBuyShopItem, cNetworkManager.ERetryType.ForceRetry));
            };
        }
        else
        {
            ScreenLock.Instance.LockNetwork();
            Protocol.OnFinish = (is_success) =>
            {
                ScreenLock.Instance.UnLock();
                if (is_success)
                {
                    if (BuyCompleteCallback != null)
                    {
                        BuyCompleteCallback.Invoke();
                    }
                }
            };
            Protocol.BuyShopItem(mShopData.shop_item_info_no, 1, 1, string.Empty, string.Empty, new tNetworkReceiver(this, ResultBuyShopItem, cNetworkManager.ERetryType.ForceRetry));
        }
    }

    /// <summary>
    /// Global errors pass 0 immediately. Other non-200 statuses show an error popup and pass 0 only
    /// once OK is pressed, and none of the rewards below are applied.
    /// </summary>
    void ResultBuyShopItem(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var errorCode = res.Status;
        if (errorCode != 200)
        {
            if (res.is_global_error) { next_step_callback(0); return; }
            // Forcing buy_count up to buy_count_limit makes CheckEnableButton's sold-out test true
            // the next time it runs, provided the limit is above 0.
            if (errorCode == 414 && mShopData != null)
            {
                // 서버 오류 수정 전까지 최대 수량 구매임에도 에러 발생시 구매 불가하게 처리
                mShopData.buy_count = mShopData.buy_count_limit;
            }
            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk =
                () =>
                {
                    next_step_callback(0);
                };
            return;
        }

        cUIRootPopup.checkAchieveAlert ();

        // The keys below and the items, mercenaries and equips arrays are read without presence
        // checks.
        LitJson.JsonData result_json = res.ResultJson;
        LitJson.JsonData result = result_json["result"];
        int add_gold = (int)result["add_gold"];
        int add_star = (int)result["add_star"];
        int add_ap = (int)result["add_ap"];
        int add_honor = (int)result["add_honor"]; // 명예는 없는 상품이다.

        int add_hero_card = (int)result["add_hero_card"];

        // Util.ApplyCurrency receives the whole result object; only gold and AP gains get a popup
        // below.
        Util.ApplyCurrency(result);

        LitJson.JsonData items = result["items"];

        LitJson.JsonData mercenaries = result["mercenaries"];

        LitJson.JsonData equips = result["equips"];

        LitJson.JsonData mailes = result["mail_box"];

        if (add_gold > 0)
        {
            Popup.Show(DataString.Get("POPUP_GOLD_BUY_CMPT", "<>GOLD<>", add_gold));
        }
        if (add_ap > 0)
        {
            Popup.Show(DataString.Get("POPUP_AP_BUY_CMPT", "<>AP<>", add_ap));
        }

        // For item-priced purchases the cost is subtracted from the locally held exchange item. If
        // the player has no entry for that item, nothing is deducted.
        if (mShopData.money_type == Types._dCOST_TYPE_ITEM)
        {
            cItemInfo exchange_item = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mShopData.item_info_no);
            if (exchange_item != null)
            {
                exchange_item.mCount -= mShopData.sale_cost;
            }
        }

        // Only entries with add_count above 0 are added, and each passes the count field from the
        // response to AddItem.
        for (int i = 0; i < items.Count; i++)
        {
            int add_count = (int)items[i]["add_count"];
            if (add_count > 0)
            {
                int item_no = (int)items[i]["item_no"];
                int item_info_no = (int)items[i]["item_info_no"];
                int count = (int)items[i]["count"];
                cItemInfo item = GlobalData.Instance.UserInfo.AddItem(item_no, item_info_no, count);
            }
        }

        // Each new hero's next strengthen exp is computed from level 0 using its hero data's rate
        // and grade.
        for (int i = 0; i < mercenaries.Count; i++)
        {
            cHeroInfo hero = GlobalData.Instance.UserInfo.AddNewHero((int)mercenaries[i]["mercenary_no"], (int)mercenaries[i]["mercenary_info_no"]);
            hero.UpgradeLevelInfo.mNextStrengthenExp = GameData.Instance.mLevelUpExp.GetStrenthenExp(0, hero.hero_data.strengthen_exp_rate, hero.hero_data.grade);
        }

        for (int i = 0; i < equips.Count; i++)
        {
            cEquipInfo equip = LocalDefine.GetEquipInfoWithJson(equips[i]);
            GlobalData.Instance.UserInfo.AddEquip(equip, true);
        }

        cVIPManager.Instance.Build(result_json); //vip정보는 진입점 여러군데에 존재함. 상점에서 온것도 있으니 거름.

        
        // Gold, star and item prices log an economy event whose label is money_type, an underscore
        // and item_info_no. Cash prices log a purchase with sale_cost as KRW, an economy event
        // labelled "cash", and an Adjust price event using adjust_code.
        switch (mShopData.money_type)
        {
            case Types._dCOST_TYPE_GOLD:
            case Types._dCOST_TYPE_STAR:
            case Types._dCOST_TYPE_ITEM:
                TapjoyIntegration.TrackEvent("Economy", "SHOP", mShopData.name, mShopData.product_code, mShopData.money_type + "_" + mShopData.item_info_no, mShopData.sale_cost);
                break;
            case Types._dCOST_TYPE_CASH:
                TapjoyIntegration.TrackPurchaseKRW(mShopData.product_code, mShopData.sale_cost);
                TapjoyIntegration.TrackEvent("Economy", "SHOP", mShopData.name, mShopData.product_code, "cash", mShopData.sale_cost);
                // Adjust track
                cAdjustManager.Instance.TrackEventForPrice(mShopData.adjust_code, mShopData.sale_cost);
                break;
        }        
        //성공시 구매횟수 증가로 직접판매제한 체크
        mShopData.AddBuyCount(1);
        // 1 is passed only after every reward and analytics step has run.
        next_step_callback(1);
    }

    /// <summary>
    /// Compares the local balance with sale_cost, and a missing exchange item counts as 0. Example:
    /// gold 900 against a cost of 1000 returns true. Cash and unknown types never count as short.
    /// </summary>
    bool IsLackMoney()
    {
        int money_type = GetMoneyType();
        switch (money_type)
        {
            case Types._dCOST_TYPE_STAR:
                return (GlobalData.Instance.UserInfo.mStar < mShopData.sale_cost);
            case Types._dCOST_TYPE_GOLD:
                return (GlobalData.Instance.UserInfo.mGold < mShopData.sale_cost);
            case Types._dCOST_TYPE_ITEM:
                int item_count = 0;
                if (GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mShopData.item_info_no) != null)
                {
                    item_count = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mShopData.item_info_no).mCount;
                }
                
                return (item_count < mShopData.sale_cost);
            default:
                return false;
        }
    }

    /// <summary>
    /// Stars and gold open the charge popup for that currency, an item shortage shows a notice, and
    /// other types do nothing.
    /// </summary>
    void AskChargeMoney()
    {
        int money_type = GetMoneyType();
        switch (money_type)
        {
            case Types._dCOST_TYPE_STAR:
                LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR, false);
                break;
            case Types._dCOST_TYPE_GOLD:
                LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD, false);
                break;
            case Types._dCOST_TYPE_ITEM:
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_EXCHANGE_ITEM_LACK"));
                break;
        }
    }

    /// <summary>
    /// Uses the same shortage check as BuyShopItem but skips the cUIShopBuyAsk confirmation and
    /// buys at once; OnBuyShopItem still asks YES/NO for star prices.
    /// </summary>
    void buyGold()
    {
        if (IsLackMoney() == true) { AskChargeMoney(); return; }
        OnBuyShopItem();
    }
    //10연
    void doGotchaHeroRareTen()
    {
        if (IsLackMoney() == true) { AskChargeMoney(); return; }
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Roullete1");
        GameObject inst_obj = (GameObject)GameObject.Instantiate(prefab);

        cRoullete roulete = inst_obj.GetComponent<cRoullete>();
        roulete.setData(cRoullete._dTYPE_HERO_SP_TEN, mShopData);// 영웅 신화 10회
    }
    void doGotchaHeroNormalTen()
    {
        if (IsLackMoney() == true) { AskChargeMoney(); return; }
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Roullete1");
        GameObject inst_obj = (GameObject)GameObject.Instantiate(prefab);

        cRoullete roulete = inst_obj.GetComponent<cRoullete>();
        roulete.setData(cRoullete._dTYPE_HERO_NORMAL_TEN, mShopData);// 영웅 영웅 10회
    }
    //1회
    void doGotchaHeroRare()
    {
        if (IsLackMoney() == true) { AskChargeMoney(); return; }
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Roullete1");
        GameObject inst_obj = (GameObject)GameObject.Instantiate(prefab);

        cRoullete roulete = inst_obj.GetComponent<cRoullete>();
        roulete.setData(cRoullete._dTYPE_HERO_SP, mShopData);// 영웅 신화 1회
    }
    void doGotchaHeroNormal()
    {
        if (IsLackMoney() == true) { AskChargeMoney(); return; }
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Roullete1");
        GameObject inst_obj = (GameObject)GameObject.Instantiate(prefab);

        cRoullete roulete = inst_obj.GetComponent<cRoullete>();
        roulete.setData(cRoullete._dTYPE_HERO_NORMAL, mShopData);// 영웅 영웅 1회
    }
    void doGotchaEquipRare()
    {
        if (IsLackMoney() == true) { AskChargeMoney(); return; }
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Roullete1");
        GameObject inst_obj = (GameObject)GameObject.Instantiate(prefab);

        cRoullete roulete = inst_obj.GetComponent<cRoullete>();
        roulete.setData(cRoullete._dTYPE_EQUIP_SP, mShopData);// 악세 신화 1회
    }
    //악세사리 10회
    void doGotchaEquipRareTen()
    {
        if (IsLackMoney() == true) { AskChargeMoney(); return; }
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Roullete1");
        GameObject inst_obj = (GameObject)GameObject.Instantiate(prefab);

        cRoullete roulete = inst_obj.GetComponent<cRoullete>();
        roulete.setData(cRoullete._dTYPE_EQUIP_RARE_TEN, mShopData);// 악세 신화 10회
    }
    void doGotchaEquipNormal()
    {
        if (IsLackMoney() == true) { AskChargeMoney(); return; }
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Roullete1");
        GameObject inst_obj = (GameObject)GameObject.Instantiate(prefab);

        cRoullete roulete = inst_obj.GetComponent<cRoullete>();
        roulete.setData(cRoullete._dTYPE_EQUIP_NORMAL, mShopData);// 악세 보통 1회
    }
}
