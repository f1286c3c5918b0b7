/*
 * Drives one row of the summon shop list, drawn either as an event gacha or as a pair of normal
 * gacha buttons. An event entry's data is written into parallel label arrays. SetDataByEventGacha
 * or SetDataByNormalGacha stores the shop data and rebuilds the row, toggling which parent object
 * is visible, and the normal path also decides whether each free-summon gauge is shown. Update
 * then refreshes the gauges and countdown text every half second from the shop manager's free-try
 * data. Button handlers check hot-time expiry, then route by client_buy_type to an Enter method
 * that checks funds, may record free-summon timing, and opens the roulette popup whose close
 * forwards to GachaBackCallback.
 */
using UnityEngine;
using static MetaData;

public class cUISummonShopListItem : cUIScrollListBase
{
    /// <summary>
    /// Cycle lengths in seconds. A gauge's fill is the elapsed fraction of one of these, computed
    /// from remain_free_second.
    /// </summary>
    const int FREE_HERO_NORMAL_INTERVAL = 86400; // 1 day;
    const int FREE_HERO_RARE_INTERVAL = 259200; // 3day

    public delegate void SummonShopListItemDelegate();
    /// <summary>
    /// Invoked when any roulette popup opened from this row closes. If it is left null, the close
    /// is not forwarded.
    /// </summary>
    public SummonShopListItemDelegate GachaBackCallback = null;

    public UISprite NormalBG1 = null;
    public UISprite NormalBG2 = null;

    public UIAtlas ThumbNailAtlas1 = null;
    public UIAtlas ThumbNailAtlas2 = null;

    public GameObject EventGachaParent = null;
    public GameObject PremiumGachaParent = null;
    public GameObject EventEquipGachaParent = null;
    public GameObject NormalGachaParent = null;

    public GameObject NormalGachaButton1 = null;
    public GameObject NormalGachaButton2 = null;

    public UISprite[] EventThumbNail;
    public UILabel[] EventTitle;
    public UISprite[] EventCostIcon;
    public UILabel[] EventCost;
    public UILabel[] EventDesc;

    public UISprite NormalThumbNail1 = null;
    public UILabel NormalTitle1 = null;
    public UISprite NormalCostIcon1 = null;
    public UILabel NormalCost1 = null;
    public GameObject NormalFourStar1 = null;
    public UISlider RewardFreeGage1 = null;
    public UILabel RemainFreeTime1 = null;

    public UISprite NormalThumbNail2 = null;
    public UILabel NormalTitle2 = null;
    public UISprite NormalCostIcon2 = null;
    public UILabel NormalCost2 = null;
    public GameObject NormalFourStar2 = null;
    public UISlider RewardFreeGage2 = null;
    public UILabel RemainFreeTime2 = null;

    /// <summary>
    /// Set only by SetDataByEventGacha. The two normal fields are set only by SetDataByNormalGacha,
    /// and each build method reads just its own fields.
    /// </summary>
    private tShopListData mEventShopData = null;


    private tShopListData mNormalShopData1 = null;
    private tShopListData mNormalShopData2 = null;

    /// <summary>
    /// Game time of the next gauge refresh. Starting at 0 means the first refresh runs on the first
    /// frame where Time.time is above 0.
    /// </summary>
    private float mNextUpdateTime = 0.0f;

    void Update()
    {
        if (mNextUpdateTime < UnityEngine.Time.time)
        {
            // Refreshes are throttled to one every 0.5 seconds rather than running every frame.
            mNextUpdateTime = UnityEngine.Time.time + 0.5f;

            UpdateRemainFreeGacha();
        }
    }

    private void UpdateRemainFreeGacha()
    {
        if (mNormalShopData1 != null)
        {
            // Stays 0 for any item other than 10003 or 10004, but the switch below only writes the
            // gauge for those two anyway.
            float temp_percent = 0;
            var free_data = GameInfo.Instance.netShopManager.GetFreeTryShop(mNormalShopData1.shop_item_info_no);
            if (free_data != null)
            {
                // The fill is the elapsed part of the cycle. With item 10004 and 64800 seconds
                // left, (86400 - 64800) / 86400 = 0.25. The float cast stops the division from
                // truncating to 0.
                if (mNormalShopData1.shop_item_info_no == 10003)
                {
                    // 레어 영웅
                    temp_percent = (FREE_HERO_RARE_INTERVAL - free_data.remain_free_second) / (float)FREE_HERO_RARE_INTERVAL;
                }
                else if (mNormalShopData1.shop_item_info_no == 10004)
                {
                    // 일반 영웅
                    temp_percent = (FREE_HERO_NORMAL_INTERVAL - free_data.remain_free_second) / (float)FREE_HERO_NORMAL_INTERVAL;
                }

                switch (mNormalShopData1.shop_item_info_no)
                {
                    case 10003:
                    case 10004:
                        // While the gacha content is locked, the gauge and label keep their last
                        // values; CheckActiveFreeGacha hides the gauge in that state.
                        if (cLockMenuManager.Instance.IsLock((int)LocalDefine.eContents.GACHA) ||
                            free_data == null)
                        {
                        }
                        else
                        {
                            RewardFreeGage1.value = temp_percent;
                            RemainFreeTime1.text = GetFreeRemainTimeDesc(free_data.remain_free_second);
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
            }
        }

        // The same steps for the right-hand slot, writing RewardFreeGage2 and RemainFreeTime2.
        if (mNormalShopData2 != null)
        {
            float temp_percent = 0;
            var free_data = GameInfo.Instance.netShopManager.GetFreeTryShop(mNormalShopData2.shop_item_info_no);
            if (free_data != null)
            {
                if (mNormalShopData2.shop_item_info_no == 10003)
                {
                    // 레어 영웅
                    temp_percent = (FREE_HERO_RARE_INTERVAL - free_data.remain_free_second) / (float)FREE_HERO_RARE_INTERVAL;
                }
                else if (mNormalShopData2.shop_item_info_no == 10004)
                {
                    // 일반 영웅
                    temp_percent = (FREE_HERO_NORMAL_INTERVAL - free_data.remain_free_second) / (float)FREE_HERO_NORMAL_INTERVAL;
                }

                switch (mNormalShopData2.shop_item_info_no)
                {
                    case 10003:
                    case 10004:
                        if (cLockMenuManager.Instance.IsLock((int)LocalDefine.eContents.GACHA) ||
                            free_data == null)
                        {
                        }
                        else
                        {
                            RewardFreeGage2.value = temp_percent;
                            RemainFreeTime2.text = GetFreeRemainTimeDesc(free_data.remain_free_second);
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
            }
        }
    }

    /// <summary>
    /// Splits the seconds into parts and shows only the two largest units, followed by the
    /// free-after text. 90061 gives days 1, hours 25 - 24 = 1, minutes 1501 - 1440 - 60 = 1 and
    /// seconds 1, so day and hour are shown. 3725 gives hour 1 and minute 2, and its 5 seconds are
    /// dropped.
    /// </summary>
    private string GetFreeRemainTimeDesc(int remain_time)
    {
        int days = remain_time / 60 / 60 / 24;
        int hours = (remain_time / 60 / 60) - (days * 24);
        int minutes = remain_time / 60 - (days * 24 * 60) - (hours * 60);
        int seconds = remain_time % 60;

        string result;
        if (days > 0)
        {
            result = DataString.Get("UI_TEXT_REMAIN_TIME_DAY", "<>TIME<>", days) + " " + DataString.Get("UI_TEXT_REMAIN_TIME_HOUR", "<>TIME<>", hours) + " " + DataString.Get("UI_TEXT_FREE_AFTER_SUMMON");
        }
        else if (hours > 0)
        {
            result = DataString.Get("UI_TEXT_REMAIN_TIME_HOUR", "<>TIME<>", hours) + " " + DataString.Get("UI_TEXT_REMAIN_TIME_MINUTE", "<>TIME<>", minutes) + " " + DataString.Get("UI_TEXT_FREE_AFTER_SUMMON");
        }
        else if (minutes > 0)
        {
            result = DataString.Get("UI_TEXT_REMAIN_TIME_MINUTE", "<>TIME<>", minutes) + " " + DataString.Get("UI_TEXT_REMAIN_TIME_SECOND", "<>TIME<>", seconds) + " " + DataString.Get("UI_TEXT_FREE_AFTER_SUMMON");
        }
        else if (seconds > 0)
        {
            result = DataString.Get("UI_TEXT_REMAIN_TIME_SECOND", "<>TIME<>", seconds) + " " + DataString.Get("UI_TEXT_FREE_AFTER_SUMMON");
        }
        else
        {
            // Zero or any negative count reaches this branch, so the label switches to the
            // summon-possible text once the countdown ends.
            result = DataString.Get("UI_TEXT_FREE_SUMMON_POSSIBLE");
        }

        return result;
    }

    public void SetDataByEventGacha(tShopListData event_shop_data)
    {
        mEventShopData = event_shop_data;
        BuildUIByEventGacha();
    }

    private void BuildUIByEventGacha()
    {
        // The normal layout is hidden before the null check, so a null entry leaves the normal
        // parent hidden and the event parents as they were.
        NormalGachaParent.SetActive(false);
        if (mEventShopData == null)
        {
            return;
        }

        CheckEventGachaParent();

        // The atlas has to match the sprite name. Icons containing cs2_ or cs3 use the second
        // atlas and all others use the first. If that atlas reference is missing, the thumbnails
        // keep whatever atlas they already had.
        if (mEventShopData.icon.Contains("cs2_") || mEventShopData.icon.Contains("cs3"))
        {
            if (ThumbNailAtlas2 != null)
            {
                for (int i = 0; i < EventThumbNail.Length; ++i)
                {
                    EventThumbNail[i].atlas = ThumbNailAtlas2;
                }
            }
        }
        else {
            if (ThumbNailAtlas1 != null)
            {
                for (int i = 0; i < EventThumbNail.Length; ++i)
                {
                    EventThumbNail[i].atlas = ThumbNailAtlas1;
                }
            }
        }
        
        DataFormShopItem shop_item_table = GameData.Instance.mShopItem.Get(mEventShopData.shop_item_info_no);

        // EventThumbNail's length drives the loop, so EventTitle, EventCostIcon, EventCost and
        // EventDesc must each have at least as many elements. Every copy gets the same entry's
        // data.
        for (int i = 0; i < EventThumbNail.Length; ++i)
        {
            EventThumbNail[i].spriteName = mEventShopData.icon;
            EventTitle[i].text = mEventShopData.name;
            EventCostIcon[i].spriteName = GetCostIcon(mEventShopData.money_type);
            // The #,##0 format adds group separators and still prints 0 for a zero cost; for
            // example, 12500 becomes 12,500 in a culture that groups with commas.
            EventCost[i].text = mEventShopData.sale_cost.ToString("#,##0");

            if (shop_item_table != null)
            {
                // An empty description or the literal "0" means none, and the label is hidden. A
                // shop entry with no matching item row hides it too.
                if (string.IsNullOrEmpty(shop_item_table.button_description)
                    || shop_item_table.button_description == "0")
                {
                    EventDesc[i].gameObject.SetActive(false);
                }
                else
                {
                    EventDesc[i].gameObject.SetActive(true);
                    EventDesc[i].text = shop_item_table.button_description;
                }
            }
            else
            {
                EventDesc[i].gameObject.SetActive(false);
            }
        }
    }

    private void CheckEventGachaParent()
    {
        // These two item numbers always get the premium layout. The check runs before
        // client_buy_type, so their buy type never chooses the layout.
        if (mEventShopData.shop_item_info_no == 10531 || mEventShopData.shop_item_info_no == 10593)
        {
            EventGachaParent.SetActive(false);
            PremiumGachaParent.SetActive(true);
            EventEquipGachaParent.SetActive(false);

            return;
        }

        // The three equipment buy types share the equipment layout; every other value, including
        // unknown ones, gets the plain event layout.
        DataCommon.BUY_SHOP_CLIENT_TYPE buy_type = (DataCommon.BUY_SHOP_CLIENT_TYPE)mEventShopData.client_buy_type;

        switch( buy_type )
        {
            case DataCommon.BUY_SHOP_CLIENT_TYPE.RARE_EQUIP:
            case DataCommon.BUY_SHOP_CLIENT_TYPE.NORMAL_EQUIP:
            case DataCommon.BUY_SHOP_CLIENT_TYPE.RARE_EQUIP_TEN:
                EventGachaParent.SetActive(false);
                PremiumGachaParent.SetActive(false);
                EventEquipGachaParent.SetActive(true);
            break;

            default:
                EventGachaParent.SetActive(true);
                PremiumGachaParent.SetActive(false);
                EventEquipGachaParent.SetActive(false);
            break;
        }
    }

    public void SetDataByNormalGacha(tShopListData normal_shop_data1, tShopListData normal_shop_data2)
    {
        mNormalShopData1 = normal_shop_data1;
        mNormalShopData2 = normal_shop_data2;

        // Gauge visibility is set after the build, because BuildUIByNormalGacha fills only labels
        // and button visibility and never touches the gauges.
        BuildUIByNormalGacha();

        CheckActiveFreeGacha();
    }

    private void CheckActiveFreeGacha()
    {
        if (mNormalShopData1 != null)
        {
            var free_data = GameInfo.Instance.netShopManager.GetFreeTryShop(mNormalShopData1.shop_item_info_no);
            if (free_data != null)
            {
                switch (mNormalShopData1.shop_item_info_no)
                {
                    case 10003:
                    case 10004:
                        // A gauge is shown only for item 10003 or 10004 when free-try data exists
                        // and the gacha content is unlocked. Every other case hides it, so a gauge
                        // from an earlier call does not stay visible.
                        if (cLockMenuManager.Instance.IsLock((int)LocalDefine.eContents.GACHA) ||
                            free_data == null)
                        {
                            RewardFreeGage1.gameObject.SetActive(false);
                        }
                        else
                        {
                            RewardFreeGage1.gameObject.SetActive(true);
                        }
                        break;
                    default:
                        RewardFreeGage1.gameObject.SetActive(false);
                        break;
                }
            }
            else
            {
                RewardFreeGage1.gameObject.SetActive(false);
            }
        }

        // A null slot leaves its gauge untouched; BuildUIByNormalGacha hides that slot's button
        // instead.
        if (mNormalShopData2 != null)
        {
            var free_data = GameInfo.Instance.netShopManager.GetFreeTryShop(mNormalShopData2.shop_item_info_no);
            if (free_data != null)
            {
                switch (mNormalShopData2.shop_item_info_no)
                {
                    case 10003:
                    case 10004:
                        if (cLockMenuManager.Instance.IsLock((int)LocalDefine.eContents.GACHA) ||
                            free_data == null)
                        {
                            RewardFreeGage2.gameObject.SetActive(false);
                        }
                        else
                        {
                            RewardFreeGage2.gameObject.SetActive(true);
                        }
                        break;
                    default:
                        RewardFreeGage2.gameObject.SetActive(false);
                        break;
                }
            }
            else
            {
                RewardFreeGage2.gameObject.SetActive(false);
            }
        }
    }

    private void BuildUIByNormalGacha()
    {
        // All event layouts are hidden so only the normal pair shows, the reverse of
        // BuildUIByEventGacha.
        EventGachaParent.SetActive(false);
        PremiumGachaParent.SetActive(false);
        EventEquipGachaParent.SetActive(false);
        NormalGachaParent.SetActive(true);

        // 좌측
        if (mNormalShopData1 != null)
        {
            NormalGachaButton1.SetActive(true);
            NormalThumbNail1.spriteName = mNormalShopData1.icon;
            NormalTitle1.text = mNormalShopData1.name;
            NormalCostIcon1.spriteName = GetCostIcon(mNormalShopData1.money_type);
            NormalCost1.text = mNormalShopData1.sale_cost.ToString("#,##0");

            // The four-star marker is shown only for item 10001 and is hidden for every other
            // item.
            NormalFourStar1.SetActive(mNormalShopData1.shop_item_info_no == 10001);

            // The TUTORIAL04 tag goes on the background only for item 10003 in shop group 1. The
            // Untagged branch clears it when the same row is rebuilt with other data.
            if (mNormalShopData1.shop_group_no == 1 && mNormalShopData1.shop_item_info_no == 10003)
            {
                NormalBG1.tag = "TUTORIAL04";
            }
            else
            {
                NormalBG1.tag = "Untagged";
            }
        }
        else
        {
            // A null slot hides its button, and OnNormalGacha1 also returns early for it.
            NormalGachaButton1.SetActive(false);
        }

        // 우측
        if (mNormalShopData2 != null)
        {
            NormalGachaButton2.SetActive(true);
            NormalThumbNail2.spriteName = mNormalShopData2.icon;
            NormalTitle2.text = mNormalShopData2.name;
            NormalCostIcon2.spriteName = GetCostIcon(mNormalShopData2.money_type);
            NormalCost2.text = mNormalShopData2.sale_cost.ToString("#,##0");

            NormalFourStar2.SetActive(mNormalShopData2.shop_item_info_no == 10001);

            if (mNormalShopData2.shop_group_no == 1 && mNormalShopData2.shop_item_info_no == 10003)
            {
                NormalBG2.tag = "TUTORIAL04";
            }
            else
            {
                NormalBG2.tag = "Untagged";
            }
        }
        else
        {
            NormalGachaButton2.SetActive(false);
        }
    }

    /// <summary>
    /// Maps a cost type to a sprite name. An unrecognised type gives an empty name, which leaves
    /// the cost icon blank.
    /// </summary>
    string GetCostIcon(int money_type)
    {
        switch (money_type)
        {
            case Types._dCOST_TYPE_CASH:
                return "cs_shop_won";
            case Types._dCOST_TYPE_STAR:
                return "cs_shop_cash";
            case Types._dCOST_TYPE_GOLD:
                return "cs_shop_money";
            case Types._dCOST_TYPE_ITEM:
                return "cs_shop_honor";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Compares the matching balance with sale_cost: stars and gold come from UserInfo, and for the
    /// item type it uses the count held of item_info_no, taken as 0 when the user holds none. Cash
    /// and any other type never count as lacking.
    /// </summary>
    bool IsLackMoney(tShopListData shop_data)
    {
        int money_type = shop_data.money_type;
        switch (money_type)
        {
            case Types._dCOST_TYPE_STAR: return GlobalData.Instance.UserInfo.mStar < shop_data.sale_cost;
            case Types._dCOST_TYPE_GOLD: return GlobalData.Instance.UserInfo.mGold < shop_data.sale_cost;
            case Types._dCOST_TYPE_ITEM:
                int my_count = 0;
                if (GlobalData.Instance.UserInfo.GetItemByItemInfoNo(shop_data.item_info_no) != null)
                {
                    my_count = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(shop_data.item_info_no).mCount;
                }
                return my_count < shop_data.sale_cost;
        }
        return false;
    }

    /// <summary>
    /// A star or gold shortfall opens the charge popup for that currency. An item shortfall shows a
    /// notice instead, and cash or other types do nothing.
    /// </summary>
    void AskChargeMoney(tShopListData shop_data)
    {
        int money_type = shop_data.money_type;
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
    #region hero
    void EnterGachaHeroRareTen(tShopListData shop_data)
    {
        // Each Enter method checks funds first and stops after offering a top-up, so no roulette
        // opens when the user cannot pay.
        if (IsLackMoney(shop_data))
        {
            AskChargeMoney(shop_data);
            return;
        }
        // The roulette is created from the prefab and given the draw type and shop data. Its close
        // callback reads GachaBackCallback when the popup closes, so an assignment made later
        // still takes effect.
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Roullete1");
        GameObject popup = GameObject.Instantiate(prefab) as GameObject;
        cRoullete roullete = popup.GetComponent<cRoullete>();
        roullete.setData(cRoullete._dTYPE_HERO_SP_TEN, shop_data);
        roullete.prevCloseCallback = delegate
        {
            if (GachaBackCallback != null)
            {
                GachaBackCallback();
            }
        };        
    }

    void EnterGachaHeroNormalTen(tShopListData shop_data)
    {
        if (IsLackMoney(shop_data))
        {
            AskChargeMoney(shop_data);
            return;
        }
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Roullete1");
        GameObject popup = GameObject.Instantiate(prefab) as GameObject;
        cRoullete roullete = popup.GetComponent<cRoullete>();
        roullete.setData(cRoullete._dTYPE_HERO_NORMAL_TEN, shop_data);
        roullete.prevCloseCallback = delegate
        {
            if (GachaBackCallback != null)
            {
                GachaBackCallback();
            }
        };
    }

    void EnterGachaHeroRare(tShopListData shop_data)
    {
        var free_data = GameInfo.Instance.netShopManager.GetFreeTryShop(shop_data.shop_item_info_no);

        // Only item 10003 can skip the funds check. It always skips during the tutorial, and
        // outside it only while the free-try data marks a free draw. Any other item number always
        // needs enough money.
        if (shop_data.shop_item_info_no != 10003)
        {
            // 레어 영웅뽑기

            if (IsLackMoney(shop_data))
            {
                AskChargeMoney(shop_data);
                return;
            }
        }
        else
        {
            // 튜토리얼 상황에서는 돈이 없어도 뽑게 만든다.
            if (cTutorialManager.Instance.IsTutorial())
            {
            }
            else
            {
                // 무료 가챠가 아닐때
                if (free_data == null || free_data.is_free_gacha == false)
                {
                    if (IsLackMoney(shop_data))
                    {
                        AskChargeMoney(shop_data);
                        return;
                    }
                }
            }
        }

        // Before the draw, the remaining free seconds are stored on the user and the next free
        // time is set to the current unix time plus that amount in slot 0. The shop entry of the
        // local new-content data is then saved.
        if (shop_data.shop_item_info_no == 10003 &&
            free_data != null)
        {
            GlobalData.Instance.UserInfo.mRareHeroFreeTime = free_data.remain_free_second;
            cNavNewContentManager.SetFreeGachaTime(0, GameInfo.Instance.GetCurrentUnixTime() + free_data.remain_free_second);
            cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Shop);

        }

        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Roullete1");
        GameObject popup = GameObject.Instantiate(prefab) as GameObject;
        cRoullete roullete = popup.GetComponent<cRoullete>();
        roullete.setData(cRoullete._dTYPE_HERO_SP, shop_data);
        roullete.prevCloseCallback = delegate
        {
            if (GachaBackCallback != null)
            {
                GachaBackCallback();
            }
        };
    }

    /// <summary>
    /// Mirrors EnterGachaHeroRare for item 10004. It writes mNormalHeroFreeTime and slot 1 and
    /// opens the normal draw type.
    /// </summary>
    void EnterGachaHeroNormal(tShopListData shop_data)
    {
        var free_data = GameInfo.Instance.netShopManager.GetFreeTryShop(shop_data.shop_item_info_no);

        if (shop_data.shop_item_info_no != 10004)
        {
            // 일반 영웅뽑기
            if (IsLackMoney(shop_data))
            {
                AskChargeMoney(shop_data);
                return;
            }
        }
        else
        {
            // 튜토리얼 상황에서는 돈이 없어도 뽑게 만든다.
            if (cTutorialManager.Instance.IsTutorial())
            {
            }
            else
            {
                // 무료 가챠가 아닐때
                if (free_data == null || free_data.is_free_gacha == false)
                {
                    if (IsLackMoney(shop_data))
                    {
                        AskChargeMoney(shop_data);
                        return;
                    }
                }
            }
        }

        if (shop_data.shop_item_info_no == 10004 &&
            free_data != null)
        {
            GlobalData.Instance.UserInfo.mNormalHeroFreeTime = free_data.remain_free_second;
            cNavNewContentManager.SetFreeGachaTime(1, GameInfo.Instance.GetCurrentUnixTime() + free_data.remain_free_second);
            cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Shop);
        }

        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Roullete1");
        GameObject popup = GameObject.Instantiate(prefab) as GameObject;
        cRoullete roullete = popup.GetComponent<cRoullete>();
        roullete.setData(cRoullete._dTYPE_HERO_NORMAL, shop_data);
        roullete.prevCloseCallback = delegate
        {
            if (GachaBackCallback != null)
            {
                GachaBackCallback();
            }
        };
    }
    #endregion
    #region Equip
    /// <summary>
    /// Equipment draws have no free path. Each one checks funds and then opens the roulette with
    /// its own draw type.
    /// </summary>
    void EnterGachaEquipRare(tShopListData shop_data)
    {
        if (IsLackMoney(shop_data))
        {
            AskChargeMoney(shop_data);
            return;
        }
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Roullete1");
        GameObject popup = GameObject.Instantiate(prefab) as GameObject;
        cRoullete roullete = popup.GetComponent<cRoullete>();
        roullete.setData(cRoullete._dTYPE_EQUIP_SP, shop_data);
        roullete.prevCloseCallback = delegate
        {
            if (GachaBackCallback != null)
            {
                GachaBackCallback();
            }
        };
    }

    void EnterGachaEquipRareTen(tShopListData shop_data)
    {
        if (IsLackMoney(shop_data))
        {
            AskChargeMoney(shop_data);
            return;
        }
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Roullete1");
        GameObject popup = GameObject.Instantiate(prefab) as GameObject;
        cRoullete roullete = popup.GetComponent<cRoullete>();
        roullete.setData(cRoullete._dTYPE_EQUIP_RARE_TEN, shop_data);
        roullete.prevCloseCallback = delegate
        {
            if (GachaBackCallback != null)
            {
                GachaBackCallback();
            }
        };
    }

    void EnterGachaEquipNormal(tShopListData shop_data)
    {
        if (IsLackMoney(shop_data))
        {
            AskChargeMoney(shop_data);
            return;
        }
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Roullete1");
        GameObject popup = GameObject.Instantiate(prefab) as GameObject;
        cRoullete roullete = popup.GetComponent<cRoullete>();
        roullete.setData(cRoullete._dTYPE_EQUIP_NORMAL, shop_data);
        roullete.prevCloseCallback = delegate
        {
            if (GachaBackCallback != null)
            {
                GachaBackCallback();
            }
        };
    }
    #endregion


    void OnEventGacha()
    {
        if (mEventShopData == null)
        {
            return;
        }


        // 핫타임 남아있는지 검사
        if (mEventShopData.IsHotTimeShop())
        {
            if (LocalDefine.IsProgressHotTimeShop(mEventShopData) == false)
            {
                // 여기까지 오면 핫타임 시간에 넘어온거임. 팝업을 다시 한번 찍어서 종료 해준다.
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HOT_TIME_OVER_TIME_SHOP_DESC"));

                return;
            }
        }
        // Event entries also stop at the purchase limit, with the limit placed into the message by
        // string.Format. The normal handlers have no such step.
        if (!mEventShopData.is_possible_buy)
        {
            string message = string.Format(DataString.Get("UI_TEXT_POPUP_SHOP_LIMIT_BUY_COUNT"),
                                        mEventShopData.buy_count_limit);
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), message);
            return;
        }

        // Buy types 1 to 7 each select an Enter method, and any other value does nothing.
        switch (mEventShopData.client_buy_type)
        {
            case 1:
                EnterGachaHeroRareTen(mEventShopData);
                break;
            case 2:
                EnterGachaHeroRare(mEventShopData);
                break;
            case 3:
                EnterGachaHeroNormalTen(mEventShopData);
                break;
            case 4:
                EnterGachaHeroNormal(mEventShopData);
                break;
            case 5:
                EnterGachaEquipRare(mEventShopData);
                break;
            case 6:
                EnterGachaEquipNormal(mEventShopData);
                break;
            case 7:
                EnterGachaEquipRareTen(mEventShopData);
                break;
        }
    }

    /// <summary>
    /// Handler for the left button. It matches OnEventGacha except for the purchase-limit step, and
    /// OnNormalGacha2 does the same for the right slot.
    /// </summary>
    void OnNormalGacha1()
    {
        if (mNormalShopData1 == null)
        {
            return;
        }

        // 핫타임 남아있는지 검사
        if (mNormalShopData1.IsHotTimeShop())
        {
            if (LocalDefine.IsProgressHotTimeShop(mNormalShopData1) == false)
            {
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HOT_TIME_OVER_TIME_SHOP_DESC"));

                return;
            }
        }

        switch (mNormalShopData1.client_buy_type)
        {
            case 1:
                EnterGachaHeroRareTen(mNormalShopData1);
                break;
            case 2:
                EnterGachaHeroRare(mNormalShopData1);
                break;
            case 3:
                EnterGachaHeroNormalTen(mNormalShopData1);
                break;
            case 4:
                EnterGachaHeroNormal(mNormalShopData1);
                break;
            case 5:
                EnterGachaEquipRare(mNormalShopData1);
                break;
            case 6:
                EnterGachaEquipNormal(mNormalShopData1);
                break;
            case 7:
                EnterGachaEquipRareTen(mNormalShopData1);
                break;
        }
    }

    void OnNormalGacha2()
    {
        if (mNormalShopData2 == null)
        {
            return;
        }

        // 핫타임 남아있는지 검사
        if (mNormalShopData2.IsHotTimeShop())
        {
            if (LocalDefine.IsProgressHotTimeShop(mNormalShopData2) == false)
            {
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HOT_TIME_OVER_TIME_SHOP_DESC"));

                return;
            }
        }

        switch (mNormalShopData2.client_buy_type)
        {
            case 1:
                EnterGachaHeroRareTen(mNormalShopData2);
                break;
            case 2:
                EnterGachaHeroRare(mNormalShopData2);
                break;
            case 3:
                EnterGachaHeroNormalTen(mNormalShopData2);
                break;
            case 4:
                EnterGachaHeroNormal(mNormalShopData2);
                break;
            case 5:
                EnterGachaEquipRare(mNormalShopData2);
                break;
            case 6:
                EnterGachaEquipNormal(mNormalShopData2);
                break;
            case 7:
                EnterGachaEquipRareTen(mNormalShopData2);
                break;
        }
    }
}
