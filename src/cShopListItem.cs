/*
 * Drives one row of a scrolling shop list. It fills labels, sprites and overlays from either a
 * basic shop entry or a monthly subscription entry, decides whether the buy button is enabled, and
 * runs the purchase flow. SetData or SetDataByMonthlyShop stores the entry and builds the row; for
 * basic entries, Update then refreshes the free-draw gauge, the limited-time countdown and the
 * step-shop state every frame. A purchase passes through doBuyShopItem, GoBuyShopItem and
 * BuyShopItem, which check limits, levels and balances, then open a confirmation popup or a
 * roulette popup, or send the buy request directly. Server replies land in ResultBuyShopItem and
 * ResultGetShopList, which update the shared user data and shop manager and then advance the
 * network queue; mDataType decides which data field the shared methods read.
 */
using UnityEngine;

/// <summary>
/// UIScrollView 에서 쓰는 ShopListItem
/// 상점 상품 정보를 화면에 뿌릴 목록 항목에 세팅해줌
/// </summary>
public class cShopListItem : cUIScrollListBase
{
    /// <summary>
    /// Selects which data field the row reads: Basic rows use mShopData set by SetData, Monthly
    /// rows use mMonthlyData set by SetDataByMonthlyShop. CheckEnableButton, GetMoneyType,
    /// IsLackMoney, doShowInfoDetail, ShowAskPopup and GoBuyShopItem all branch on it.
    /// </summary>
    public enum DataType
    {
        Basic = 0,
        Monthly = 1
    }

    /// <summary>
    /// Result of the first stage of CheckEnableButton; the second stage maps each value to a
    /// combination of the buy collider, the sold-out and not-buyable overlays, DisableObject and
    /// ButtonLock. CLOSE shows neither overlay but still disables the button, and it is only chosen
    /// while a nickname change cooldown is running.
    /// </summary>
    private enum OPEN_TYPE
    {
        OPEN,               // 클릭하면 구매 유도
        CLOSE,
        SELL_COMPLETE,      // 재고 없음	
        CANNOT_BUY,         // 현재 유저 레벨로 구매 불가능
    }

    /** 무료 추첨 주기 (몇초 마다 체크할 것인가?) 영웅 - 일반 */
    const int FREE_HERO_NORMAL_INTERVAL = 86400;

    /** 무료 추첨 주기 (몇초 마다 체크할 것인가?) 영웅 - 희귀 */
    const int FREE_HERO_RARE_INTERVAL   = 259200;
    /// <summary>
    /// Four groups of product code strings holding six, five, six and three entries; the
    /// _dPRODUCT_SHOP_* values 0 to 3 match its four outer indexes.
    /// </summary>
    static string[][] product_codes = new string[][] {
        new string[] {
            "shop.jewel.0001",
            "shop.jewel.0002",
            "shop.jewel.0003",
            "shop.jewel.0004",
            "shop.jewel.0005",
            "shop.jewel.0006"
        },
        new string[] {
            "shop.ap.0001",
            "shop.ap.0002",
            "shop.ap.0003",
            "shop.ap.0004",
            "shop.ap.0005"
        },
        new string[] {
            "shop.gold.0001",
            "shop.gold.0002",
            "shop.gold.0003",
            "shop.gold.0004",
            "shop.gold.0005",
            "shop.gold.0006"
        },
        new string[] {
            "shop.set.0001",
            "shop.set.0002",
            "shop.set.0003"
        }
    };
    /// <summary>
    /// Five tab index constants numbered 0 through 4.
    /// </summary>
    const int _dTAB_GOTCHA				= 0;
    const int _dTAB_STAR				= 1;
    const int _dTAB_AP					= 2;
    const int _dTAB_GOLD				= 3;
    const int _dTAB_PACKAGE				= 4;

    const int _dPRODUCT_SHOP_JEWEL	= 0;
    const int _dPRODUCT_SHOP_AP		= 1;
    const int _dPRODUCT_SHOP_GOLD	= 2;
    const int _dPRODUCT_SHOP_SET	= 3;

    // 외부 콜백 처리
    public delegate void ShopListDelegate(cPopupCharge.CHARGE_TYPE charge_type);                        // 상점 충전 창 띄우기
    /// <summary>
    /// Optional hook used by AskChargeMoney: when set, the charge popup opens in its callback mode
    /// and confirming it forwards the chosen charge type here; when null, the popup opens without
    /// it.
    /// </summary>
    public ShopListDelegate                 ShowChargeShopCallback;

    /// <summary>
    /// Invoked after a successful purchase request and handed to the ask popup in ShowAskPopup; it
    /// may be null, and both call sites in OnBuyShopItem check for that before invoking it.
    /// </summary>
    public cPurchaseManager.ShopListItemDelegate      BuyCompleteCallback;                                // 구매 완료

    /// <summary>
    /// Set by both SetData and SetDataByMonthlyShop, but each of those sets only its own data
    /// field, so a row switched from one type to the other keeps the old entry in the other field.
    /// </summary>
    private DataType mDataType;
    /// <summary>
    /// Basic shop entry; when it is null, SetData stops before building anything and Update skips
    /// its per-frame refresh. ResultBuyShopItem changes its buy_count in place.
    /// </summary>
    private MetaData.tShopListData mShopData;


    /* Pacakge 상품 이미지 Atlas */
    public UIAtlas[] mPackageThumnailAtals;

    /* 타이틀 */
    public UILabel mLblTitle;
    /// <summary>
    /// Always receives the same text as mLblTitle.
    /// </summary>
    public UILabel EventTitle;
    /* 설명 */
    public UILabel mLblDesc;

    /// <summary>
    /// Shown only for shop item 10001 in BuildUI.
    /// </summary>
    public GameObject mFourStars;

    /* 상품 이미지 */
    public UISprite mSprThumbnail;

    /* 구매 버튼 아이콘 */
    public UISprite mSprBtnIcon;
    /* 구매 버튼 가격 */
    public UILabel mLblBtnCost;

    /// <summary>
    /// BuildUI shows it only for certain shop groups, while monthly rows always show it.
    /// </summary>
    public GameObject mBtnInfoDetailObject;      // SetBuyInfo 화면에서 구매시 상세 정보 버튼 숨기기

    /* 무료 뽑기 시간 게이지 */
    public UISlider mRewardFree;
    /// <summary>
    /// Receives text from FreeRemainTime, written only while the free-draw gauge is shown for items
    /// 10003 and 10004.
    /// </summary>
    public UILabel mFreeRemainTime;

    // 무료 추첨 주기 체킹
    int mCurrentTime;
    /// <summary>
    /// mCurrentTime is the unix time captured in SetData, which GetFreeRemainTime uses to subtract
    /// the seconds elapsed since then; mFreeTime holds the last computed remaining free-draw
    /// seconds and is read again by the hero gacha methods when the pull happens.
    /// </summary>
    int mFreeTime;

    /// <summary>
    /// Its tag is switched by SetTutorial.
    /// </summary>
    public UISprite mSprBtnBG;

    public GameObject BonusParent;
    /// <summary>
    /// Text is a plus sign followed by the bonus amount computed in BuildUI.
    /// </summary>
    public UILabel BonusCount;

    public GameObject DisableObject;
    /// <summary>
    /// Enabled or disabled by both CheckEnableButton and SetStepShopUI; since the step-shop method
    /// runs later and again every frame, its choice wins for step-shop groups.
    /// </summary>
    public BoxCollider BuyButtonCollider;
    public GameObject SellComplete;             // 재고 없음
    public GameObject NotBuyable;               // 구입 불가

    public GameObject HotTimeObject;

    public GameObject mMonthlyBullet;   // tMonthlyShopData 에 맞춰 처리
    public GameObject mLordGrowthBullet;// rMetaData.LordGrowthPackage 에 맞춰 처리
    /// <summary>
    /// Hard-coded sale percent and price texts, filled only for the three lord growth group values
    /// in BuildUI.
    /// </summary>
    public UILabel mSalePercent;
    public UILabel mSalePrice;

    public GameObject NormalFrame;
    public GameObject EventFrame;

    public GameObject RemainEndShopParent;
    public UILabel RemainEndShopTime; //한정 상점 일때만 동작

    public GameObject BuyCountLimitParent;
    /// <summary>
    /// Shows the bought count over the limit, for example "2 / 5".
    /// </summary>
    public UILabel BuyCountLimit;

    public GameObject StepBuyParent;
    public GameObject StepBuyComplete;
    public GameObject StepBuyPossible;
    public GameObject StepBuyImpossible;
    public GameObject StepBuyTimeLimit;
    public UILabel StepPossibleRemainTime;
    /// <summary>
    /// Optional lock overlay; every write to it checks for null first.
    /// </summary>
    public GameObject ButtonLock;

    /// <summary>
    /// Captures the current unix time first, so that GetFreeRemainTime measures elapsed time from
    /// this call. A null entry leaves the earlier UI untouched. SetStepShopUI runs after
    /// CheckEnableButton, so its collider and lock settings override the general ones for step-shop
    /// groups.
    /// </summary>
    public void SetData(DataType data_type, MetaData.tShopListData shop_data)
    {
        mCurrentTime   = GameInfo.Instance.GetCurrentUnixTime();

        mDataType = data_type;
        mShopData = shop_data;

        if (mShopData == null)
            return;

        BuildUI();
        CheckFreeGacha(shop_data.shop_item_info_no); // 무료 추첨 정보
        CheckEnableButton();
        SetStepShopUI();
    }

    private void SetStepShopUI()
    {
        // Groups that are not step shops only hide the step panel and keep the button state chosen
        // by CheckEnableButton.
        bool is_step_shop = GameInfo.Instance.netShopManager.IsStepShop(mShopData.shop_group_no);
        if(is_step_shop == false)
        {
            StepBuyParent.SetActive(false);
            return;
        }

        StepBuyParent.SetActive(true);     

        // Each case shows exactly one of the step overlays, with StepBuyTimeLimit being optional.
        // Only Possible enables the buy collider; the other three lock it. A value outside these
        // four cases changes nothing.
        cNetShopListManager.EStepBuyType step_type = GameInfo.Instance.netShopManager.GetStepBuyType(mShopData.shop_item_info_no);

        // 1. 단계샵 세팅
        switch(step_type)
        {
            case cNetShopListManager.EStepBuyType.Complete:
                StepBuyComplete.SetActive(true);
                StepBuyPossible.SetActive(false);
                StepBuyImpossible.SetActive(false);
                if(StepBuyTimeLimit != null)
                {
                    StepBuyTimeLimit.SetActive(false);
                }

                BuyButtonCollider.enabled = false;

                if (ButtonLock != null)
                {
                    ButtonLock.SetActive(true);
                }
                break;
            case cNetShopListManager.EStepBuyType.Possible:
                StepBuyComplete.SetActive(false);
                StepBuyPossible.SetActive(true);
                StepBuyImpossible.SetActive(false);
                if (StepBuyTimeLimit != null)
                {
                    StepBuyTimeLimit.SetActive(false);
                }

                BuyButtonCollider.enabled = true;

                if (ButtonLock != null)
                {
                    ButtonLock.SetActive(false);
                }

                // The next-step record carries remain_buy_limit_seconds. With a record, the
                // countdown label shows that value formatted by Util.GetRemainTime; without one,
                // the label is hidden.
                MetaData.tShopBuyNextStep next_step = GameInfo.Instance.netShopManager.GetShopBuyNextStep(mShopData.shop_group_no);
                if (next_step != null)
                {
                    if (StepPossibleRemainTime != null)
                    {
                        StepPossibleRemainTime.gameObject.SetActive(true);
                        StepPossibleRemainTime.text = Util.GetRemainTime(next_step.remain_buy_limit_seconds);
                    }                    
                }
                else
                {
                    if (StepPossibleRemainTime != null)
                    {
                        StepPossibleRemainTime.gameObject.SetActive(false);
                    }
                }
                
                break;
            case cNetShopListManager.EStepBuyType.Impossible:
                StepBuyComplete.SetActive(false);
                StepBuyPossible.SetActive(false);
                StepBuyImpossible.SetActive(true);
                if (StepBuyTimeLimit != null)
                {
                    StepBuyTimeLimit.SetActive(false);
                }

                BuyButtonCollider.enabled = false;

                if (ButtonLock != null)
                {
                    ButtonLock.SetActive(true);
                }
                break;
            // TimeLimit hides the other three overlays and shows only the optional time-limit
            // object, with the button locked.
            case cNetShopListManager.EStepBuyType.TimeLimit:
                StepBuyComplete.SetActive(false);
                StepBuyPossible.SetActive(false);
                StepBuyImpossible.SetActive(false);
                if (StepBuyTimeLimit != null)
                {
                    StepBuyTimeLimit.SetActive(true);
                }

                BuyButtonCollider.enabled = false;

                if (ButtonLock != null)
                {
                    ButtonLock.SetActive(true);
                }
                break;
        }        
    }

    /// <summary>
    /// Works in two stages: it picks an OPEN_TYPE from the entry, defaulting to OPEN, and then
    /// applies it to the widgets. Monthly rows read mMonthlyData here, and the nickname check reads
    /// mShopData behind a null check.
    /// </summary>
    private void CheckEnableButton()
    {
        // 1. 버튼 활성화 여부 체크
        OPEN_TYPE open_type = OPEN_TYPE.OPEN;
        switch (mDataType)
        {
            case DataType.Basic:
                // Groups 101 to 103 are growth packages. An already bought package is sold out;
                // otherwise the lord level must fall inside the range configured for that group.
                // Group 101 keeps a low bound of 0, so only its upper limit matters: with a limit
                // of 30, level 31 gives CANNOT_BUY.
                if(mShopData.shop_group_no >= 101 && mShopData.shop_group_no <= 103)        // 성장 상품일 경우
                {
                    MetaData.tLordGrowthPackageData growth_data = GameInfo.Instance.netShopManager.GetGrowthPackage(mShopData.shop_group_no);
                    if(growth_data.is_already_buy)
                        open_type = OPEN_TYPE.SELL_COMPLETE;
                    else
                    {
                        open_type = OPEN_TYPE.OPEN;

                        int buy_low_limit_level  = 0;
                        int buy_high_limit_level = 0;
                        int cur_level            = GlobalData.Instance.UserInfo.LordInfo.Level;
                        switch(mShopData.shop_group_no)
                        {
                            case 101:
                                buy_high_limit_level = cDataUtil.GetConstant("lord_growth_package_buy_limit_level");
                                if(cur_level < buy_low_limit_level || cur_level > buy_high_limit_level)
                                    open_type = OPEN_TYPE.CANNOT_BUY;
                                break;
                            case 102:
                                buy_low_limit_level  = cDataUtil.GetConstant("lord_growth_package2_buy_low_limit_level");
                                buy_high_limit_level = cDataUtil.GetConstant("lord_growth_package2_buy_high_limit_level");
                                if(cur_level < buy_low_limit_level || cur_level > buy_high_limit_level)
                                    open_type = OPEN_TYPE.CANNOT_BUY;
                                break;
                            case 103:
                                buy_low_limit_level  = cDataUtil.GetConstant("lord_growth_package3_buy_low_limit_level");
                                buy_high_limit_level = cDataUtil.GetConstant("lord_growth_package3_buy_high_limit_level");
                                if(cur_level < buy_low_limit_level || cur_level > buy_high_limit_level)
                                    open_type = OPEN_TYPE.CANNOT_BUY;
                                break;
                        }
                    }
                }
                else
                {
                    // Other groups are sold out once a positive limit is reached, for example
                    // buy_count 3 with limit 3; a limit of 0 or less never sells out. Item 10309
                    // also becomes unbuyable when the lord level is above the
                    // start_package_buy_limit_level constant.
                    if (mShopData.buy_count_limit > 0 && mShopData.buy_count >= mShopData.buy_count_limit)      // 구매 제한이 있을 경우
                        open_type = OPEN_TYPE.SELL_COMPLETE;
                    else
                    {
                        open_type = OPEN_TYPE.OPEN;

                        if(mShopData.shop_item_info_no == 10309)    // 스타트 패키지
                        {
                            int start_package_buy_limit_level = cDataUtil.GetConstant("start_package_buy_limit_level");
                            if (GlobalData.Instance.UserInfo.LordInfo.Level > start_package_buy_limit_level)
                            {
                                open_type = OPEN_TYPE.CANNOT_BUY;
                            }
                        }
                    }
                }
                break;
            case DataType.Monthly:
                // With an active subscription, the row is sold out when remain_day is at least the
                // entry's renewal_bonus_day. Below that, only the same monthly item stays open for
                // extension, and any other monthly item is sold out. Example: renewal_bonus_day 5
                // and remain_day 3 on the same item gives OPEN; remain_day 7 gives SELL_COMPLETE.
                // Without a subscription, every monthly row is open.
                if(GlobalData.Instance.UserInfo.IsHaveMyMonthlyShopInfo)    // 월정액 정보가 있다면
                {
                    if (GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.remain_day >= mMonthlyData.renewal_bonus_day)   // 동일 상품을 갱신 보너스 남은 날짜가 설정된 날짜 이하일 때만 구매 가능
                        open_type = OPEN_TYPE.SELL_COMPLETE;
                    else if(GlobalData.Instance.UserInfo.MyMonthlyShopInfoData.monthly_cash_item_info_no == mMonthlyData.monthly_cash_item_info_no)       // 내 월정액과 동일 한 상품이면 기간 연장으로 처리함
                        open_type = OPEN_TYPE.OPEN;
                    else
                        open_type = OPEN_TYPE.SELL_COMPLETE;
                }
                else
                    open_type = OPEN_TYPE.OPEN;
                break;
        }

        // 닉네임 변경 대기 시간이 남아 있으면 구매 불가
        if( mShopData != null && mShopData.client_buy_type == (int)DataCommon.BUY_SHOP_CLIENT_TYPE.CHANGE_NICKNAME ) {
			// Overrides any earlier result: a nickname-change item stays closed while the change
			// cooldown is above zero.
			if( GlobalData.Instance.UserInfo.RemainChangeNickNameTime > 0 ) {
				open_type = OPEN_TYPE.CLOSE;
			}
		}

        // 2. 결과 화면에 적용
        switch (open_type)
        {
            // OPEN clears every overlay. The other three disable the collider and show
            // DisableObject and ButtonLock; they differ only in which of SellComplete and
            // NotBuyable is shown, and CLOSE shows neither.
            case OPEN_TYPE.OPEN:
                BuyButtonCollider.enabled = true;
                SellComplete.SetActive(false);
                NotBuyable.SetActive(false);
                if(DisableObject != null)
                {
                    DisableObject.SetActive(false);
                }
                if (ButtonLock != null)
                {
                    ButtonLock.SetActive(false);
                }
                break;
            case OPEN_TYPE.SELL_COMPLETE:
                BuyButtonCollider.enabled = false;
                SellComplete.SetActive(true);
                NotBuyable.SetActive(false);
                if (DisableObject != null)
                {
                    DisableObject.SetActive(true);
                }
                if (ButtonLock != null)
                {
                    ButtonLock.SetActive(true);
                }
                break;
            case OPEN_TYPE.CANNOT_BUY:
                BuyButtonCollider.enabled = false;
                SellComplete.SetActive(false);
                NotBuyable.SetActive(true);
                if (DisableObject != null)
                {
                    DisableObject.SetActive(true);
                }
                if (ButtonLock != null)
                {
                    ButtonLock.SetActive(true);
                }
                break;
            
            case OPEN_TYPE.CLOSE:
                BuyButtonCollider.enabled = false;
                SellComplete.SetActive(false);
                NotBuyable.SetActive(false);
                if( DisableObject != null ) {
                    DisableObject.SetActive(true);
                }
                if (ButtonLock != null)
                {
                    ButtonLock.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// Fills every basic-row widget from mShopData, then calls the frame, countdown and buy-limit
    /// helpers, so those also run each time SetData runs.
    /// </summary>
    private void BuildUI()
    {
        if (mShopData.shop_group_no == (int)DataCommon.BUY_SHOP_GROUP_TYPE.CALL_GOLD)
        {
            int call_gold = mShopData.provide_item_cnt;
            // The event manager may raise the gold amount during an event. When the boosted value
            // differs from the base amount, the title shows the gold label with the boosted value
            // formatted by Util.getValueWithCommaToString, and the hot-time marker turns on;
            // otherwise the title shows the plain product name.
            int call_gold_value = GlobalData.Instance.mEventManager.GetGold_SHOP_BUFF(call_gold);

            if (call_gold != call_gold_value)
            {
                mLblTitle.text = DataString.Get("UI_LABEL_EXPLORE_GOLD") + " " + Util.getValueWithCommaToString(call_gold_value);
                EventTitle.text = DataString.Get("UI_LABEL_EXPLORE_GOLD") + " " + Util.getValueWithCommaToString(call_gold_value);
            }
            else
            {
                mLblTitle.text = mShopData.name;
                EventTitle.text = mShopData.name;
            }

            if (HotTimeObject != null)
                HotTimeObject.SetActive(call_gold_value != call_gold);
        }
        else
        {
            mLblTitle.text = mShopData.name;
            EventTitle.text = mShopData.name;

            HotTimeObject.SetActive(false);
        }

        // Package, benefit, growth (101 to 103) and 10000 to 19999 groups show the product name in
        // the description label instead of the description.
        bool notPrintDesc =
            mShopData.shop_group_no == (int)DataCommon.BUY_SHOP_GROUP_TYPE.PACKAGE ||
            mShopData.shop_group_no == (int)DataCommon.BUY_SHOP_GROUP_TYPE.BENEFIT ||
            (mShopData.shop_group_no >= 101 && mShopData.shop_group_no <= 103) ||
            (mShopData.shop_group_no >= 10000 && mShopData.shop_group_no <= 19999);

        // # 설명
        if (notPrintDesc)
        {
            mLblDesc.text = mShopData.name;
        }
        else
        {
            mLblDesc.text = mShopData.description;
        }

        // # 상품 이미지 세팅
        if (mShopData.icon.Contains("cs2"))
        {
            // Icons containing "cs2" come from the second atlas and all others from the first, so
            // the array needs two entries. The icon string must then match a sprite name in the
            // chosen atlas, which is why spriteName is set after the atlas.
            mSprThumbnail.atlas = mPackageThumnailAtals[1];
        }
        else
        {
            mSprThumbnail.atlas = mPackageThumnailAtals[0];
        }
        
        mSprThumbnail.spriteName = mShopData.icon;

        // # 구매 버튼
        mLblBtnCost.text            = Util.getValueWithCommaToString(mShopData.sale_cost);
        // BtnIconName returns an empty name for money types it does not map, which leaves the icon
        // blank; MakePixelPerfect then resizes the sprite to its native size.
        mSprBtnIcon.spriteName      = BtnIconName(mShopData.money_type);
        mSprBtnIcon.MakePixelPerfect();
        
        // The detail button appears for package, special and benefit groups, growth groups 101 to
        // 103, groups 10000 to 19999, and groups 90001 to 90004 (the bounds of the last range are
        // exclusive).
        bool isShowInfoDetail = mShopData.shop_group_no == (int)DataCommon.BUY_SHOP_GROUP_TYPE.PACKAGE ||
            mShopData.shop_group_no == (int)DataCommon.BUY_SHOP_GROUP_TYPE.SPECIAL ||
            (mShopData.shop_group_no >= 101 && mShopData.shop_group_no <= 103) ||
            (mShopData.shop_group_no >= 10000 && mShopData.shop_group_no <= 19999) ||
            (mShopData.shop_group_no > 90000 && mShopData.shop_group_no < 90005) ||
            mShopData.shop_group_no == (int)DataCommon.BUY_SHOP_GROUP_TYPE.BENEFIT;

        mBtnInfoDetailObject.SetActive(isShowInfoDetail);

        // 보너스 표시
        BonusParent.SetActive(false);
        // The bonus is only shown above 100 percent and when the provided item exists. The extra
        // amount is item_amount times provide_item_cnt times (percent minus 100) divided by 100,
        // floored. For example, 150 percent with amount 10 and count 2 gives 10 times 2 times 0.5,
        // which is 10, shown as "+10".
        if (mShopData.provide_bonus_percent > 100)
        {
            DataFormItem item_data = GameData.Instance.mItems.Get(mShopData.provide_item_info_no);
            if (item_data != null)
            {
                float percent = (mShopData.provide_bonus_percent - 100) / 100f;
                int bonus_count = Mathf.FloorToInt(item_data.item_amount * mShopData.provide_item_cnt * percent);

                BonusParent.SetActive(true);
                BonusCount.text = "+" + bonus_count;
            }
        }

        // # 4성 표시
        mFourStars.SetActive(mShopData.shop_item_info_no == 10001);

        // Only the three lord growth group values get sale texts; other groups leave whatever the
        // labels already held.
        switch(mShopData.shop_group_no)
        {
            case (int)DataCommon.BUY_LORD_GROWTH_GROUP_TYPE.BEGINNER:
                mSalePercent.text = "85";
                mSalePrice.text = "220,000";
                break;
            case (int)DataCommon.BUY_LORD_GROWTH_GROUP_TYPE.INTERMEDIATE:
                mSalePercent.text = "83";
                mSalePrice.text = "330,000";
                break;
            case (int)DataCommon.BUY_LORD_GROWTH_GROUP_TYPE.CHALLENGER:
                mSalePercent.text = "84";
                mSalePrice.text = "430,000";
                break;
        }

        // The growth bullet covers the range between the BEGINNER and CHALLENGER values inclusive;
        // the monthly bullet is always off for basic rows.
        mLordGrowthBullet.SetActive(mShopData.shop_group_no >= (int)DataCommon.BUY_LORD_GROWTH_GROUP_TYPE.BEGINNER &&
            mShopData.shop_group_no <= (int)DataCommon.BUY_LORD_GROWTH_GROUP_TYPE.CHALLENGER);

        mMonthlyBullet.SetActive(false);

        SetFrameUI();
        UpdateRemainEndShopTimeUI();
        SetBuyCountLimitUI();
    }

    /// <summary>
    /// Applies to Basic rows only: hot-time shops use the event frame and all others use the normal
    /// frame, and the two frames are always set opposite to each other.
    /// </summary>
    private void SetFrameUI()
    {
        if(mDataType != DataType.Basic)
        {
            return;
        }

        if(mShopData == null)
        {
            return;
        }

        NormalFrame.SetActive(!mShopData.IsHotTimeShop());
        EventFrame.SetActive(mShopData.IsHotTimeShop());
    }

    /// <summary>
    /// Called from BuildUI and every frame from Update. For a nickname item the countdown is the
    /// nickname cooldown; for any other item it is the entry's remain_end_shop_seconds. The panel
    /// shows only while that value is positive, so a value of 0 hides it.
    /// </summary>
    private void UpdateRemainEndShopTimeUI()
    {
        if(mDataType != DataType.Basic)
        {
            return;
        }

        if(mShopData == null)
        {
            return;
        }

        int remain_time = 0;
        if(mShopData.client_buy_type == (int)DataCommon.BUY_SHOP_CLIENT_TYPE.CHANGE_NICKNAME)
        {
            remain_time = GlobalData.Instance.UserInfo.RemainChangeNickNameTime;
        }
        else
        {
            remain_time = mShopData.remain_end_shop_seconds;
        }

        if (remain_time > 0)
        {                
            if (RemainEndShopParent != null)
            {
                RemainEndShopParent.SetActive(true);
            }

            if (RemainEndShopTime != null)
            {
                RemainEndShopTime.text = Util.GetRemainTime(remain_time);
            }
        }
        else
        {
            if (RemainEndShopParent != null)
            {
                RemainEndShopParent.SetActive(false);
            }
        }       
    }

    /// <summary>
    /// Monthly rows always hide the counter. Basic rows show "buy_count / buy_count_limit" only
    /// when the group is not a growth package and the limit is positive. ResultBuyShopItem calls
    /// this again after adding a purchase, so the counter updates at once.
    /// </summary>
    private void SetBuyCountLimitUI()
    {
        if(mDataType != DataType.Basic)
        {
            if(BuyCountLimitParent != null)
            {
                BuyCountLimitParent.SetActive(false);
            }
            return;
        }

        if(mShopData == null)
        {
            return;
        }

        if(IsCheckBuyCountLimit())
        {
            int buy_count_limit = mShopData.buy_count_limit;
            int buy_count = mShopData.buy_count;
            if (buy_count_limit > 0)
            {
                if (BuyCountLimitParent != null)
                {
                    BuyCountLimitParent.SetActive(true);
                }

                if (BuyCountLimit != null)
                {
                    BuyCountLimit.text = buy_count + " / " + buy_count_limit;
                }
            }
            else
            {
                if (BuyCountLimitParent != null)
                {
                    BuyCountLimitParent.SetActive(false);
                }
            }
        }
        else
        {
            if (BuyCountLimitParent != null)
            {
                BuyCountLimitParent.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns false for a null entry and for groups 101, 102 and 103, and true for every other
    /// group.
    /// </summary>
    private bool IsCheckBuyCountLimit()
    {
        if(mShopData == null)
        {
            return false;
        }

        for(int i = 101; i <= 103; ++i)
        {
            if(mShopData.shop_group_no == i)            // 성장 패키지는 구매 횟수 체크 AP 로 대체
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Tags the buy button background for the tutorial only on group 1 item 10003. Any other entry
    /// resets the tag, so a row reused for a different entry does not keep it.
    /// </summary>
    void SetTutorial()
    {
        if( mShopData.shop_group_no == 1 &&     // 별보석 상품 그룹
            mShopData.shop_item_info_no == 10003 )    // 5성 용사 뽑기
        {
            mSprBtnBG.tag = "TUTORIAL04";
        }
        else
        {
            mSprBtnBG.tag               = "Untagged";   // 태그 있을때 이배지 사용 불가 문제 있어서
        }

    }

	#region Monthly

	/// <summary>
	/// Monthly entry; it keeps its value when the row is later given basic data.
	/// </summary>
	MetaData.tMonthlyShopData mMonthlyData;
	/// <summary>
	/// Monthly rows skip the free-draw, step-shop, countdown and frame setup that SetData performs,
	/// and Update ignores them. Unlike SetData, there is no null check, so monthly_data must not be
	/// null.
	/// </summary>
	public void SetDataByMonthlyShop(DataType data_type, MetaData.tMonthlyShopData monthly_data)
	{
		mDataType = data_type;
		mMonthlyData = monthly_data;

		BuildUIByMonthlyShop();
		CheckEnableButton();
	}

	private void BuildUIByMonthlyShop()
	{
		// # 상품명
		mLblTitle.text = mMonthlyData.name;
        // The description label also receives the name; the description text is only shown through
        // doShowInfoDetail.
        EventTitle.text = mMonthlyData.name;

		// # 설명
		mLblDesc.text = mMonthlyData.name;

		// # 상품 이미지 세팅
		if (mMonthlyData.icon.Contains("cs2"))
			mSprThumbnail.atlas = mPackageThumnailAtals[1];
		else
			mSprThumbnail.atlas = mPackageThumnailAtals[0];

		// # 상품 이미지 (Icon 값은 아틀라스의 스프라이트 이름과 일치 해야 함)
		mSprThumbnail.spriteName = mMonthlyData.icon;

		// # 구매 버튼
		mLblBtnCost.text = Util.getValueWithCommaToString(mMonthlyData.sale_cost);
		// Same buy button setup as BuildUI, using the monthly price and money type.
		mSprBtnIcon.spriteName = BtnIconName(mMonthlyData.money_type);
		mSprBtnIcon.MakePixelPerfect();

        // # 월정액 리스트는 무조건 정보 아이콘 표시함
        mBtnInfoDetailObject.SetActive(true);

		// 보너스 표시
		BonusParent.SetActive(false);

		mLordGrowthBullet.SetActive(false);     // 군주 육성 패키지 아이템이 아님
		mMonthlyBullet.SetActive(true);     // 월정액 상품임
	}
	#endregion

	#region CharFree
    /// <summary>
    /// Runs every frame for basic rows that hold data. It re-evaluates the free-draw gauge, the
    /// end-of-sale countdown and the step-shop state, so the step state keeps overriding the button
    /// state chosen in SetData.
    /// </summary>
    void Update()
    {
        // 무료 추첨 시간 체크
        if (mDataType == DataType.Basic && mShopData != null)
        {
            CheckFreeGacha(mShopData.shop_item_info_no);
            UpdateRemainEndShopTimeUI();
            SetStepShopUI();
        }
    }

    /// <summary>
    /// 무료 뽑기 체크
    /// </summary>
	private void CheckFreeGacha(int shop_item_info_no)
    {
        // 무료 뽑기 여부 표시
        float value = 0;
        // Only items 10003 and 10004 have a free-draw gauge, and it is hidden while the
        // hero-summon menu is locked. The fill is the elapsed share of the interval: the rare item
        // with 86400 seconds left of 259200 gives 172800 divided by 259200, about 0.67, and the
        // normal item with 21600 left of 86400 gives 0.75. Every other item hides the gauge.
        switch (shop_item_info_no)
        {
            case 10003:
                if( cLockMenuManager.Instance.IsLock( (int)DataCommon.BUY_SHOP_GROUP_TYPE.CALL_CHAR ) ) {
                    mRewardFree.gameObject.SetActive( false );
                }
                else {
                    mRewardFree.gameObject.SetActive( true );
                    // mFreeTime is stored here so the hero gacha methods can tell whether the free
                    // draw is available when the pull happens.
                    mFreeTime = GetFreeRemainTime( GlobalData.Instance.UserInfo.mRareHeroFreeTime );
                    value = (float)(FREE_HERO_RARE_INTERVAL - mFreeTime) / FREE_HERO_RARE_INTERVAL;
                    mRewardFree.value = value;
                    mFreeRemainTime.text = FreeRemainTime( mFreeTime );
                }
                break;
            case 10004:
                if( cLockMenuManager.Instance.IsLock( (int)DataCommon.BUY_SHOP_GROUP_TYPE.CALL_CHAR ) ) {
                    mRewardFree.gameObject.SetActive( false );
                }
                else {
                    mRewardFree.gameObject.SetActive( true );
                    mFreeTime = GetFreeRemainTime( GlobalData.Instance.UserInfo.mNormalHeroFreeTime );
                    value = (float)(FREE_HERO_NORMAL_INTERVAL - mFreeTime) / FREE_HERO_NORMAL_INTERVAL;
                    mRewardFree.value = value;
                    mFreeRemainTime.text = FreeRemainTime( mFreeTime );
                }
                break;
            default:
                mRewardFree.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Splits the seconds into days, hours, minutes and seconds, then shows the largest nonzero
    /// unit and the one below it, followed by the free-summon text. Example: 90061 seconds is 1
    /// day, 1 hour, 1 minute and 1 second and shows day and hour; 3725 seconds is 1 hour, 2 minutes
    /// and 5 seconds and shows hour and minute; 0 shows the summon-possible text.
    /// </summary>
    private string FreeRemainTime(int remain_time)
    {
        int remain_day = remain_time / 60 / 60 / 24;
        int remain_hour = remain_time / 60 / 60 - (remain_day * 24);
        int remain_min = remain_time / 60 - (remain_day * 24 * 60) - (remain_hour * 60);
        int remain_sec = remain_time % 60;

        string remain_time_text;
        if (remain_day > 0)
        {
            remain_time_text = DataString.Get("UI_TEXT_REMAIN_TIME_DAY", "<>TIME<>", remain_day) + " "
                + DataString.Get("UI_TEXT_REMAIN_TIME_HOUR", "<>TIME<>", remain_hour) + " "
                + DataString.Get("UI_TEXT_FREE_AFTER_SUMMON");
        }
        else if (remain_hour > 0)
        {
            remain_time_text = DataString.Get("UI_TEXT_REMAIN_TIME_HOUR", "<>TIME<>", remain_hour) + " "
                + DataString.Get("UI_TEXT_REMAIN_TIME_MINUTE", "<>TIME<>", remain_min) + " "
                + DataString.Get("UI_TEXT_FREE_AFTER_SUMMON");
        }
        else if (remain_min > 0)
        {
            remain_time_text = DataString.Get("UI_TEXT_REMAIN_TIME_MINUTE", "<>TIME<>", remain_min) + " "
                + DataString.Get("UI_TEXT_REMAIN_TIME_SECOND", "<>TIME<>", remain_sec) + " "
                + DataString.Get("UI_TEXT_FREE_AFTER_SUMMON");
        }
        else if (remain_sec > 0)
        {
            remain_time_text = DataString.Get("UI_TEXT_REMAIN_TIME_SECOND", "<>TIME<>", remain_sec) + " "
                + DataString.Get("UI_TEXT_FREE_AFTER_SUMMON");
        }
        else
        {
            remain_time_text = DataString.Get("UI_TEXT_FREE_SUMMON_POSSIBLE");
        }

        return remain_time_text;
    }
    
    /// <summary>
    /// left_time is the remaining seconds stored in user data; subtracting the seconds since
    /// SetData captured mCurrentTime gives the live value, clamped at 0. For example, 3600 stored
    /// and 100 seconds elapsed gives 3500, and 50 stored with 100 elapsed gives 0.
    /// </summary>
    public int GetFreeRemainTime(int left_time)
    {
        return Mathf.Max(0,left_time - (GameInfo.Instance.GetCurrentUnixTime() - mCurrentTime));//사라진 시간빼야댐 
    }

	#endregion CharFree

    /// <summary>
    /// Maps a cost type to the sprite name used on the buy button; unknown types return an empty
    /// string.
    /// </summary>
    private string BtnIconName(int type_no)
    {
        switch (type_no)
        {
            case Types._dCOST_TYPE_CASH:         return "cs_shop_won";
            case Types._dCOST_TYPE_STAR:        return "cs_shop_cash";
            case Types._dCOST_TYPE_GOLD:        return "cs_shop_money";
            case Types._dCOST_TYPE_ITEM: return "cs_shop_honor";
            case Types._dCOST_TYPE_DRGN:  return "cs_shop_dragon";
        }

        return string.Empty;
    }

    /// <summary>
    /// Shows a popup with the name and description of whichever entry mDataType selects.
    /// </summary>
    private void doShowInfoDetail()
    {
        switch (mDataType)
        {
            case DataType.Basic:
                Popup.Show(mShopData.name, mShopData.description);
                break;
            case DataType.Monthly:
                Popup.Show(mMonthlyData.name, mMonthlyData.description);
                break;                
        }
    }

    /// <summary>
    /// 구매 버튼 클릭
    /// </summary>
    private void doBuyShopItem()
    {
        // 1. 현재 상품 구매 최대 갯수 넘었는지 체크
        if (mDataType == DataType.Basic)
        {
            // Growth packages look up their live record from the shop manager: a missing record
            // ends the purchase silently, and an already bought one shows a notice.
            if(mShopData.shop_group_no >= 101 && mShopData.shop_group_no <= 103)    // 성장 패키지 상품이라면...
            {
                MetaData.tLordGrowthPackageData growth_data = GameInfo.Instance.netShopManager.GetGrowthPackage(mShopData.shop_group_no);
                if (growth_data == null)
                    return;

                if (growth_data.is_already_buy)
                {
                    Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_LORD_GROWTH_IS_ALREADY_BUY"));
                    return;
                }                
            }
            else
            {
                // Other basic items check the limit against the shop manager's current copy of the
                // entry rather than mShopData. Monthly rows skip these checks and go straight to
                // GoBuyShopItem.
                var shopData = GameInfo.Instance.netShopManager.GetShop(mShopData.shop_item_info_no);
                if (shopData.buy_count_limit > 0 && shopData.buy_count >= shopData.buy_count_limit)
                {
                    Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_SHOP_BUY_LIMIT"));
                    return;
                }
            }            
        }

        // 2. 구매 진행
        GoBuyShopItem();
    }

    /// <summary>
    /// 구매 여부 팝업
    /// </summary>
    public void ShowAskPopup()
    {
        // Creates the confirmation popup under the popup event handler and passes it the entry
        // matching mDataType, together with BuyCompleteCallback.
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Buy_Shop_Item");
        GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

        cUIPopupShopItem com = popup.GetComponent<cUIPopupShopItem>();
        if (mDataType == DataType.Basic)        // 기본 상품
        {
            com.setData(mShopData, BuyCompleteCallback);
        }
        else
        {
            com.setData(mMonthlyData, BuyCompleteCallback);
        }
    }

	/// <summary>
	/// Used for dragon-orb prices, which IsLackMoney does not check, so the balance test happens
	/// only when OK is pressed. The trade-shop ask popup is reused: the entry is converted by
	/// DataFormTradeShop.Convert, and the popup's title, question text and 65 by 65 cost icon are
	/// replaced.
	/// </summary>
	void ShowAskPopup4DragonOrb()
	{
		// 키링커(드래곤) 일 경우 아이템 정보 및 엑스 버튼 없는 버전으로...
		GameObject prefab_ask = LocalDefine.GetPopupPrefab("Popup_TradeShopBuyAsk");
		GameObject popup_ask = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab_ask);

		cUITradeShopBuyAsk com_ask = popup_ask.GetComponent<cUITradeShopBuyAsk>();
		com_ask.SetData(DataFormTradeShop.Convert(mShopData));

        com_ask.mTitle.text = DataString.Get("UI_TEXT_POPUP_SHOP_SPECIAL_DRAGONORB");
		com_ask.mAskDesc.text = DataString.Get("UI_ITEM_BUY_ASK2");
		com_ask.mSpendIcon.spriteName = "Icon_876";
		com_ask.mSpendIcon.width = 65;
		com_ask.mSpendIcon.height = 65;


		// Too few orbs shows a notice; otherwise the purchase request goes out through
		// OnBuyShopItem.
		com_ask.clickOk = delegate()
		{
			// 가지고 있는 드래곤 오브 수량 체크
			if (GlobalData.Instance.UserInfo.mDragonOrb < mShopData.sale_cost)
			{
                Popup.Show( DataString.Get( "UI_TEXT_POPUP_SHOP_SPECIAL_DRAGONORB" ), DataString.Get( "UI_LABEL_DRAGONORB_INSUFFICIENT" ), Popup.Type.OK );
			}
			else
			{
				this.OnBuyShopItem();
			}
		};
	}

    /// <summary>
    /// 상품 구매
    /// </summary>
    public void GoBuyShopItem()
    {
        // Final client-side gate for basic items: an expired hot-time sale, a growth package
        // outside its level range and the start package level cap each end with a notice. After
        // that, client_buy_type picks the purchase path, and types that are not listed do nothing.
        // Monthly rows go straight to BuyShopItem.
        if (mDataType == DataType.Basic)
        {            
            if(mShopData.IsHotTimeShop() && LocalDefine.IsProgressHotTimeShop(mShopData) == false)
            {
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HOT_TIME_OVER_TIME_SHOP_DESC"));
                return;
            }

            if (mShopData.shop_group_no >= 101 && mShopData.shop_group_no <= 103)    // 성장 패키지 상품이라면...
            {
                int buy_low_limit_level = 0;
                int buy_high_limit_level = 0;
                int cur_level = GlobalData.Instance.UserInfo.LordInfo.Level;
                // The level block applies only when the package record exists and is not yet
                // bought. Group 101 has no lower bound because buy_low_limit_level stays 0.
                MetaData.tLordGrowthPackageData growth_data = (MetaData.tLordGrowthPackageData)mShopData;
                switch (mShopData.shop_group_no)
                {
                    case 101:
                        buy_high_limit_level = cDataUtil.GetConstant("lord_growth_package_buy_limit_level");
                        if (cur_level < buy_low_limit_level || cur_level > buy_high_limit_level)
                        {
                            if (growth_data != null && growth_data.is_already_buy == false)
                            {
                                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_LORD_GROWTH_PACKAGE_LIMIT_LEVEL_DONT_BUY", "<>LEV<>", buy_high_limit_level));
                                return;
                            }
                        }                            
                        break;
                    case 102:
                        buy_low_limit_level = cDataUtil.GetConstant("lord_growth_package2_buy_low_limit_level");
                        buy_high_limit_level = cDataUtil.GetConstant("lord_growth_package2_buy_high_limit_level");
                        if (cur_level < buy_low_limit_level || cur_level > buy_high_limit_level)
                        {
                            if (growth_data != null && growth_data.is_already_buy == false)
                            {
                                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_LORD_GROWTH_PACKAGE_LIMIT_LEVEL_DONT_BUY2", "<>LOW_LEV<>", buy_low_limit_level, "<>HIGH_LEV<>", buy_high_limit_level));
                                return;
                            }
                        }  
                        break;
                    case 103:
                        buy_low_limit_level = cDataUtil.GetConstant("lord_growth_package3_buy_low_limit_level");
                        buy_high_limit_level = cDataUtil.GetConstant("lord_growth_package3_buy_high_limit_level");
                        if (cur_level < buy_low_limit_level || cur_level > buy_high_limit_level)
                        {
                            if (growth_data != null && growth_data.is_already_buy == false)
                            {
                                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_LORD_GROWTH_PACKAGE_LIMIT_LEVEL_DONT_BUY2", "<>LOW_LEV<>", buy_low_limit_level, "<>HIGH_LEV<>", buy_high_limit_level));
                                return;
                            }
                        }  
                        break;
                }
            }

            // The same level cap as in CheckEnableButton applies: with a cap of 20, a level 21
            // lord sees the notice and nothing is bought.
            if (mShopData.shop_item_info_no == 10309)    // 스타트 패키지
            {
                int start_package_buy_limit_level = cDataUtil.GetConstant("start_package_buy_limit_level");
                if (GlobalData.Instance.UserInfo.LordInfo.Level > start_package_buy_limit_level)
                {
                    Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_START_PACKAGE_LIMIT_LEVEL_DONT_BUY", "<>LEV<>", start_package_buy_limit_level));
                    return;
                }
            }

            // Each gacha path does its own balance check, so BuyShopItem's confirmation branches
            // are used only for NORMAL items and monthly rows.
            switch(mShopData.client_buy_type)
            {
                case (int)DataCommon.BUY_SHOP_CLIENT_TYPE.NORMAL:
                    // 일반 상품 구매
                    BuyShopItem();
                    break;
                case (int)DataCommon.BUY_SHOP_CLIENT_TYPE.RARE_HERO_TEN:
                    // 희귀 영웅 10회 뽑기
                    doGotchaHeroRareTen();
                    break;
                case (int)DataCommon.BUY_SHOP_CLIENT_TYPE.RARE_HERO:
                    // 희귀 영웅 1회 뽑기
                    doGotchaHeroRare();
                    break;
                case (int)DataCommon.BUY_SHOP_CLIENT_TYPE.NOMAL_HERO_TEN:
                    doGotchaHeroNormalTen();
                    break;
                case (int)DataCommon.BUY_SHOP_CLIENT_TYPE.NOMAL_HERO:
                    doGotchaHeroNormal();
                    break;
                case (int)DataCommon.BUY_SHOP_CLIENT_TYPE.RARE_EQUIP:
                    doGotchaEquipRare();
                    break;
                case (int)DataCommon.BUY_SHOP_CLIENT_TYPE.NORMAL_EQUIP:
                    doGotchaEquipNormal();
                    break;
                case (int)DataCommon.BUY_SHOP_CLIENT_TYPE.RARE_EQUIP_TEN:
                    doGotchaEquipRareTen();
                    break;
                    case (int)DataCommon.BUY_SHOP_CLIENT_TYPE.CHANGE_NICKNAME:
                    doChangeNickName();
                    break;
            }
        }
        else if (mDataType == DataType.Monthly)
        {
            BuyShopItem();
        }
    }

    /// <summary>
    /// 상품 구매 시작
    /// </summary>
    private void BuyShopItem()
    {
        // The order of checks matters. A shortfall is handled first; then cash prices always ask
        // for confirmation, dragon-orb prices use their own popup, and any other type buys at
        // once. Monthly rows never count as short, because IsLackMoney returns false for them.
        if (IsLackMoney())  // 금액이 모자르다
        {
            AskChargeMoney();
        }
        else if(GetMoneyType() == Types._dCOST_TYPE_CASH)        // 실제 결재가 빈발하는 구입 형식. 이는 매번 ShowAskPopup을 통하여 또 물어보는 방식으로 처리.
        {
            ShowAskPopup();
        }
		else if (GetMoneyType() == Types._dCOST_TYPE_DRGN)	// 키링커(드래곤) 구매 시 아이템 정보 및 엑스 버튼 없는 버전
		{
			ShowAskPopup4DragonOrb();
		}
		else
        {
            OnBuyShopItem();   // 바로 구매
        }
    }

    private int GetMoneyType()
    {
        // Returns 0 when mDataType is neither Basic nor Monthly.
        int money_type = 0;
        if (mDataType == DataType.Basic)
        {
            money_type = mShopData.money_type;
        }
        else if (mDataType == DataType.Monthly)
        {
            money_type = mMonthlyData.money_type;
        }

        return money_type;
    }

    /// <summary>
    /// 즉시 구매
    /// </summary>
    private void OnBuyShopItem()
    {
        // 별보석으로 구매할 때는 확인 문구 보여줌
        if (mShopData.money_type == Types._dCOST_TYPE_STAR)
        {
            // Star prices first ask a yes/no question that shows the cost; the request is only
            // sent when Yes is pressed.
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_BUY_FROM_STAR", "<>STAR<>", mShopData.sale_cost), Popup.Type.YESNO).clickOk = delegate()
            {
                // The screen is locked for the network call, and OnFinish is assigned before the
                // request is sent; it unlocks the screen and, on success, fires
                // BuyCompleteCallback.
                ScreenLock.Instance.LockNetwork();

                // 콜백
                Protocol.OnFinish = delegate(bool is_success)
                {
                    ScreenLock.Instance.UnLock();

                    if( is_success )
                    {
                        // 구매 완료 외부 콜백 요청함
                        if (BuyCompleteCallback != null)
                        {
                            BuyCompleteCallback();
                        }
                    }
                };

                // Buys with quantity 1 and empty extra strings; the reply goes to
                // ResultBuyShopItem with forced retry.
                Protocol.BuyShopItem(mShopData.shop_item_info_no, 1, 1, string.Empty, string.Empty, new tNetworkReceiver(this, ResultBuyShopItem, cNetworkManager.ERetryType.ForceRetry));

                // Groups 10000 to 19999 also request a fresh list of their group, which
                // ResultGetShopList feeds into the shop manager.
                if(mShopData.shop_group_no >= 10000 && mShopData.shop_group_no <= 19999)
                {
                    Protocol.GetShopList(mShopData.shop_group_no, new tNetworkReceiver(this, ResultGetShopList, cNetworkManager.ERetryType.ForceRetry));
                }
            };    
        }
        else
        {
            // Non-star prices skip the confirmation but follow the same lock, callback and request
            // sequence; dragon-orb purchases also show a reward message popup on success.
            ScreenLock.Instance.LockNetwork();

            // 콜백
            Protocol.OnFinish = delegate (bool is_success)
            {
                ScreenLock.Instance.UnLock();

                if (is_success)
                {
                    // 구매 완료 외부 콜백 요청함
                    if (BuyCompleteCallback != null)
                    {
                        BuyCompleteCallback();
                    }

                    // 드래곤 오브로 결제한 경우 메시지 표시한다.
                    if( mShopData.money_type == Types._dCOST_TYPE_DRGN ) {
						Popup.Show( DataString.Get( "POPUP_ACHIEVE_REWARD_TO_MESSAGE" ) );
					}
                }
            };

            Protocol.BuyShopItem(mShopData.shop_item_info_no, 1, 1, string.Empty, string.Empty, new tNetworkReceiver(this, ResultBuyShopItem, cNetworkManager.ERetryType.ForceRetry));

            if (mShopData.shop_group_no >= 10000 && mShopData.shop_group_no <= 19999)
            {
                Protocol.GetShopList(mShopData.shop_group_no, new tNetworkReceiver(this, ResultGetShopList, cNetworkManager.ERetryType.ForceRetry));
            }
        }
    }

    /// <summary>
    /// 일반 상품 요청 응답 처리
    /// </summary>
    private void ResultBuyShopItem(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        // Global errors continue the queue with failure at once. Other errors show a popup and
        // continue only after its OK is pressed.
        int result_code = res.Status;

        if (result_code != 200)
        {
            if (res.is_global_error)
			{
                next_step_callback(0);
            }
            else
            {
				// 구매시 일일 구매 제한 걸릴 경우 (구매가 더 이상 불가능 하므로 수량 꽉 찬걸로 처리함)
				if (result_code == 414 && mShopData != null)
				{
					// Status 414 marks the entry as full, so CheckEnableButton and the limit
					// counter treat it as sold out the next time they run.
					mShopData.buy_count = mShopData.buy_count_limit;
				}

                Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate()
                {
                    next_step_callback(0);        // 큐가 남아있다면 계속 처리
                };
            }

            return;
        }

        // Success path. Util.ApplyCurrency receives the whole result before the item, hero and
        // equipment lists are read.
        cUIRootPopup.checkAchieveAlert();

        // 응답 처리
        LitJson.JsonData result = res.ResultJson;

		LitJson.JsonData body = result["result"];

        int gold = (int)body["add_gold"];
        int star = (int)body["add_star"];
        int ap = (int)body["add_ap"];
        int honor = (int)body["add_honor"];
        int hero_card = (int)body["add_hero_card"];
        
		Util.ApplyCurrency(result);			// 재화의 경우 꺼내자 마자 정보 저장해야 함
        LitJson.JsonData item_rows = body["items"];
        LitJson.JsonData mer_rows = body["mercenaries"];
        LitJson.JsonData equip_rows = body["equips"];
        LitJson.JsonData mail_box = body["mail_box"];        

        // 금액 계산
        if (gold > 0)
        {
            // Gold and AP grants each show their own popup with the amount granted.
            Popup.Show(DataString.Get("POPUP_GOLD_BUY_CMPT", "<>GOLD<>", gold));
        }
        if (ap > 0)
        {
            Popup.Show(DataString.Get("POPUP_AP_BUY_CMPT", "<>AP<>", ap));
        }

        // 명예 상점 리스트 갱신 (군주의 유산 처리용)
        if (mShopData.money_type == Types._dCOST_TYPE_ITEM)
        {
            // For exchange-item prices, the local stack count is reduced by sale_cost here; for
            // example, 12 held and a cost of 5 leaves 7.
            cItemInfo item_list = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mShopData.item_info_no);

            if (item_list != null)
                item_list.mCount -= mShopData.sale_cost;
        }

        // 아이템 계산
        for (int i = 0; i < item_rows.Count; ++i)
        {
            // Rows with add_count of 0 or less are skipped; every other row passes its item
            // numbers and count to AddItem.
            int add_count = (int)item_rows[i]["add_count"];

            if (add_count > 0)
            {
                int item_no = (int)item_rows[i]["item_no"];
                int item_info_no = (int)item_rows[i]["item_info_no"];
                int count = (int)item_rows[i]["count"];

                cItemInfo info = GlobalData.Instance.UserInfo.AddItem(item_no, item_info_no, count);
            }
        }

        for (int i = 0; i < mer_rows.Count; ++i)
        {
            // Each new hero gets its next strengthen exp computed for level 0 from its rate and
            // grade.
            cHeroInfo new_merc = GlobalData.Instance.UserInfo.AddNewHero((int)mer_rows[i]["mercenary_no"], (int)mer_rows[i]["mercenary_info_no"]);
            new_merc.UpgradeLevelInfo.mNextStrengthenExp = GameData.Instance.mLevelUpExp.GetStrenthenExp(0, new_merc.hero_data.strengthen_exp_rate, new_merc.hero_data.grade);
        }

        // 장비 계산
        for (int i = 0; i < equip_rows.Count; ++i)
        {
            cEquipInfo info = LocalDefine.GetEquipInfoWithJson(equip_rows[i]);
            GlobalData.Instance.UserInfo.AddEquip(info, true);
        }

        cVIPManager.Instance.Build(result);

        // 결제 완료 처리
        switch (mShopData.money_type)
        {
            case Types._dCOST_TYPE_GOLD:
            case Types._dCOST_TYPE_STAR:
            case Types._dCOST_TYPE_ITEM:
                // Analytics depend on the price type: gold, star and item prices log a Tapjoy
                // economy event, while cash prices also log a KRW purchase and an Adjust event
                // keyed by adjust_code.
                TapjoyIntegration.TrackEvent("Economy", "SHOP", mShopData.name, mShopData.product_code, "" + mShopData.money_type + "_" + mShopData.item_info_no, mShopData.sale_cost);
                break;
            case Types._dCOST_TYPE_CASH:
                TapjoyIntegration.TrackPurchaseKRW(mShopData.product_code, mShopData.sale_cost);
                TapjoyIntegration.TrackEvent("Economy", "SHOP", mShopData.name, mShopData.product_code, "cash", mShopData.sale_cost);

                cAdjustManager.Instance.TrackEventForPrice(mShopData.adjust_code, mShopData.sale_cost);
                break;
        }

        // The local buy count rises by one and the counter label is refreshed before the queue
        // moves on with success.
        mShopData.AddBuyCount(1);
        SetBuyCountLimitUI();

        next_step_callback(1);
    }

    /// <summary>
    /// Unlike ResultBuyShopItem, a non-global error continues the queue immediately, without
    /// waiting for the popup's OK.
    /// </summary>
    private void ResultGetShopList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int result_code = res.Status;

        if (result_code != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
            }
            else
            {
                Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate()
                {
                };

                next_step_callback(0);        // 큐가 남아있다면 계속 처리
            }
            return;
        }

        LitJson.JsonData list = res.ResultJson["list"];

        // Every list row and every free-try row is handed to the shop manager.
        for(int i = 0; i < list.Count; ++i)
        {
            GameInfo.Instance.netShopManager.AddShopList(list[i]);
        }
        
        LitJson.JsonData free_try_list = res.ResultJson["free_try_list"];
        for(int i = 0; i < free_try_list.Count; ++i)
        {
            GameInfo.Instance.netShopManager.AddFreeTryShopList(free_try_list[i]);

            int shop_item_info_no = (int)free_try_list[i]["shop_item_info_no"];
            int remain_try_second = (int)free_try_list[i]["remain_try_second"];

            // For items 10003 and 10004, the remaining free-draw seconds are stored in user data.
            // They are also stored as an absolute unix time (now plus remaining) in slot 0 or 1 of
            // the navigation new-content timer, which is then saved.
            switch(shop_item_info_no)
            {
                case 10003:
                    GlobalData.Instance.UserInfo.mRareHeroFreeTime = remain_try_second;                    
                    cNavNewContentManager.SetFreeGachaTime(0,GameInfo.Instance.GetCurrentUnixTime() + remain_try_second);                
                    cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Shop);          
                    
                    break;
                case 10004:
                    GlobalData.Instance.UserInfo.mNormalHeroFreeTime = remain_try_second;
                    cNavNewContentManager.SetFreeGachaTime(1, GameInfo.Instance.GetCurrentUnixTime() + remain_try_second);
                    cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Shop);
                    break;
            }
        }

        // The next-step record is optional in the response and is only passed on when present.
        if(res.ResultJson.ContainKey("shop_buy_next_step"))
        {
            GameInfo.Instance.netShopManager.AddShopBuyNextStepList(res.ResultJson["shop_buy_next_step"]);
        }

        next_step_callback(1);
    }

    // 가지고 있는 돈 중에 어느 한가지라도 금액 미달하는 경우가 있는가?
    private bool IsLackMoney()
    {
        // Monthly rows always return false. Star and gold compare the held amount with sale_cost.
        // Exchange items compare the held stack count, which is 0 when the item is not owned; for
        // example, 3 held for a cost of 5 is short. Cash, dragon-orb and unknown types return
        // false.
        int money_type = GetMoneyType();

        if (mDataType != DataType.Basic)
            return false;

        switch(money_type)
        {
            case Types._dCOST_TYPE_STAR:
                return GlobalData.Instance.UserInfo.mStar < mShopData.sale_cost;
            case Types._dCOST_TYPE_GOLD:
                return GlobalData.Instance.UserInfo.mGold < mShopData.sale_cost;
            case Types._dCOST_TYPE_ITEM:
                // 보유 보유량을 비교해야 되므로 가격만 체크하는 형태로는 변경 불가
                int exchange_item_count = 0;
                if (GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mShopData.item_info_no) != null)
                    exchange_item_count = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mShopData.item_info_no).mCount;
                return exchange_item_count < mShopData.sale_cost;
		}

        return false;
    }

    /// <summary>
    /// 상점 충전 창 띄우기
    /// </summary>
    private void AskChargeMoney()
    {
        // Star and gold shortfalls open the charge popup. With ShowChargeShopCallback set, the
        // popup opens in callback mode and OK forwards STAR or GOLD to the callback. Exchange-item
        // shortfalls only show a notice, and other types do nothing.
        int money_type = GetMoneyType();

        switch (money_type)
        {
            case Types._dCOST_TYPE_STAR:       // 별보석 상점 부르기
                if (ShowChargeShopCallback != null)
                {
                    cPopupCharge popup = LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR, true);
                    popup.clickOk = delegate
                    {
                        if (ShowChargeShopCallback != null)
                        {
                            ShowChargeShopCallback(cPopupCharge.CHARGE_TYPE.STAR);
                        }
                    };
                }
                else
                {
                    LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR, false);
                }
                break;
            case Types._dCOST_TYPE_GOLD:       // 골드 상점 부르기
                if (ShowChargeShopCallback != null)
                {
                    cPopupCharge popup = LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD, true);
                    popup.clickOk = delegate
                    {
                        if (ShowChargeShopCallback != null)
                        {
                            ShowChargeShopCallback(cPopupCharge.CHARGE_TYPE.GOLD);
                        }
                    };
                }
                else
                {
                    LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD, false);
                }
                break;
            case Types._dCOST_TYPE_ITEM:      // 교환 아이템 부족 안내
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_EXCHANGE_ITEM_LACK"));
                break;
        }
    }

    /// <summary>
    /// 골드 상품 구매하기
    /// </summary>
    private void buyGold()
    {
        // Same shortfall-then-buy check as BuyShopItem, without the confirmation branches.
        if (IsLackMoney())      // 골드가 부족하다
        {
            AskChargeMoney();   // 상점 불러옴
        }
        else
        {
            OnBuyShopItem();
        }
    }

    /// <summary>
    /// 패키지 상품 구매하기
    /// </summary>
    private void buyPackage()
    {
        switch (mShopData.shop_item_info_no)
        {
            case 24:
            case 25:
            case 26:
                break;
        }

        // Hands the entry's product_code to onBuyPackage.
        onBuyPackage(mShopData.product_code);
    }

    private void onBuyPackage(string product_code)
    {
    }

    /// <summary>
    /// Error handling matches ResultBuyShopItem. On success, the response holds new star, gold and
    /// AP totals, and the message reports each increase against the stored values: 100 stars stored
    /// and 150 returned reports 50. A positive item count adds a line about items.
    /// </summary>
    private void ResultOnBuyPackage(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int result_code = res.Status;

        if (result_code != 200)
        {
            if (res.is_global_error)
			{
                next_step_callback(0);
            }
            else
            {
                Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate()
                {
                    next_step_callback(0);        // 큐가 남아있다면 계속 처리
                };
            }
            return;
        }

        // 응답 처리
        LitJson.JsonData result = res.ResultJson;

        cUserInfo user_info = GlobalData.Instance.UserInfo;

        int star = Util.ParseInt(result["star"]);
        int gold = Util.ParseInt(result["gold"]);
        int ap = Util.ParseInt(result["ap"]);

        string train_msg = DataString.Get("POPUP_PACKAGE_BUY_CMPT")+ "\n";        // 구입이 완료되었습니다.
        bool is_prefix = false;

        if (star - user_info.mStar > 0)
        {
            train_msg += DataString.Get("UI_TEXT_REWARD_CMPT_STAR", "<>STAR<>", star - user_info.mStar);
            is_prefix = true;
        }
        if (gold - user_info.mGold > 0)
        {
            train_msg += is_prefix ? string.Empty : ", ";
            train_msg += DataString.Get("UI_TEXT_REWARD_CMPT_GOLD", "<>GOLD<>", gold - user_info.mGold);
            is_prefix = true;
        }
        if (ap - user_info.mAp > 0)
        {
            train_msg += is_prefix ? string.Empty : ", ";
            train_msg += DataString.Get("UI_TEXT_REWARD_CMPT_AP", "<>AP<>", ap - user_info.mAp);
            is_prefix = true;
        }

        LitJson.JsonData item_rows = result["items"];

        int item_cnt = item_rows.Count;
        if( item_cnt > 0 ) {
            train_msg += "\n" + DataString.Get( "POPUP_PACKAGE_BUY_CMPT_ITEMS" );
            is_prefix = true;
        }

        Popup.Show(train_msg);

        // The stored totals are overwritten only after the message is built, because the
        // differences need the old values.
        user_info.mStar = star;
        user_info.mGold = gold;
        user_info.mAp = ap;

        // Package purchases are logged as cash purchases priced at sale_cost.
        TapjoyIntegration.TrackPurchaseKRW(mShopData.product_code, mShopData.sale_cost);
        TapjoyIntegration.TrackEvent("Economy", "SHOP", "BuyPackage", mShopData.product_code, "KRW", mShopData.sale_cost);
        cAdjustManager.Instance.TrackEventForPrice(mShopData.adjust_code, mShopData.sale_cost);

        next_step_callback(1);
    }

    /// <summary>
    /// 가챠 : 희귀 10
    /// </summary>
    private void doGotchaHeroRareTen()
    {
        // The seven gacha methods share one pattern: check the balance, then instantiate the
        // roulette prefab without a parent and pass it a mode number and the entry. This one
        // passes 4, and its close callback is empty.
        if (IsLackMoney())
        {
            AskChargeMoney();
        }
        else
        {            
            GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Roullete1");
            GameObject popup = UnityEngine.Object.Instantiate(prefab) as GameObject;

            cRoullete com = popup.GetComponent<cRoullete>();
            com.setData(4, mShopData);
            com.prevCloseCallback = delegate ()
            {
			};
        }
    }

    private void doGotchaHeroNormalTen()
    {
        if (IsLackMoney())
		{
            AskChargeMoney();
        }
        else
        {
            GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Roullete1");
            GameObject popup = UnityEngine.Object.Instantiate(prefab) as GameObject;

            cRoullete com = popup.GetComponent<cRoullete>();
            // Passes mode 5; otherwise it matches the rare ten-pull.
            com.setData(5, mShopData);
            com.prevCloseCallback = delegate ()
            {
            };
        }
    }



    /// <summary>
    /// 가챠 : 희귀 1
    /// </summary>
    private void doGotchaHeroRare()
    {
        // Item 10003 has a free draw. During the tutorial no balance is checked; otherwise money
        // is checked only while the timer still runs (mFreeTime above 0) or when the stored free
        // time is -1. When the timer has reached 0, the draw goes ahead without a balance check.
        if(mShopData.shop_item_info_no == 10003)
        {
            if(cTutorialManager.Instance.IsTutorial())
            {
                // 튜토리얼에서는 무료 뽑기 체크 넘어감..
            }
            else if (mFreeTime > 0 || GlobalData.Instance.UserInfo.mRareHeroFreeTime == -1)     // 무료 횟수가 0이 아닐 경우 일반 가격으로 전환해서 금액 체크...
            {
                if (IsLackMoney())
                {
                    AskChargeMoney();
                    return;
                }
            }
        }
        else
        {
            if (IsLackMoney())
            {
                AskChargeMoney();
                return;
            }
        }

        // 무료 뽑기를 한번했으면 GlobalData의 시간을 업데이트 해준다
        if (mShopData.shop_item_info_no == 10003 && GlobalData.Instance.UserInfo.mRareHeroFreeTime != -1)
        {
            // Unless the stored time is -1, user data and the navigation timer are synced to the
            // elapsed-adjusted mFreeTime, which is 0 right after a free draw.
            GlobalData.Instance.UserInfo.mRareHeroFreeTime = mFreeTime;
            cNavNewContentManager.SetFreeGachaTime(0,GameInfo.Instance.GetCurrentUnixTime() + mFreeTime);
            cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Shop);
        }

        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Roullete1");
        GameObject popup = UnityEngine.Object.Instantiate(prefab) as GameObject;

        cRoullete com = popup.GetComponent<cRoullete>();
        // Passes mode 1.
        com.setData(1, mShopData);
        com.prevCloseCallback = delegate()
        {
        };        
    }

    private void doGotchaHeroNormal()
    {
        // Mirrors doGotchaHeroRare for item 10004, using the normal free time, navigation slot 1
        // and mode 0.
        if (mShopData.shop_item_info_no == 10004)
        {
            if (cTutorialManager.Instance.IsTutorial())
            {
                // 튜토리얼에서는 무료 뽑기 체크 넘어감..
            }
            else if (mFreeTime > 0 || GlobalData.Instance.UserInfo.mNormalHeroFreeTime == -1)   // 무료 횟수가 0이 아닐 경우 일반 가격으로 전환해서 금액 체크...
            {
                if (IsLackMoney())
                {
                    AskChargeMoney();
                    return;
                }
            }
        }
        else
        {
            if (IsLackMoney())
            {
                AskChargeMoney();
                return;
            }
        }

        // 무료 뽑기를 한번했으면 GlobalData의 시간을 업데이트 해준다
        if (mShopData.shop_item_info_no == 10004 && GlobalData.Instance.UserInfo.mNormalHeroFreeTime != -1)
        {
            GlobalData.Instance.UserInfo.mNormalHeroFreeTime = mFreeTime;
            cNavNewContentManager.SetFreeGachaTime(1, GameInfo.Instance.GetCurrentUnixTime() + mFreeTime);
            cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Shop);
        }

        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Roullete1");
        GameObject popup = UnityEngine.Object.Instantiate(prefab) as GameObject;

        cRoullete com = popup.GetComponent<cRoullete>();
        com.setData(0, mShopData);
        com.prevCloseCallback = delegate()
        {
        };
    }

    /// <summary>
    /// 가챠:무기 희귀한거
    /// </summary>
    private void doGotchaEquipRare()
    {
        // Equipment draws have no free variant; this one passes mode 3.
        if (IsLackMoney())
        {
            AskChargeMoney();
        }
        else
        {
            GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Roullete1");
            GameObject popup = UnityEngine.Object.Instantiate(prefab) as GameObject;

            cRoullete com = popup.GetComponent<cRoullete>();
            com.setData(3, mShopData);
            com.prevCloseCallback = delegate ()
            {
            };
        }        
    }

    /// <summary>
    /// Passes mode 6 after the same balance check.
    /// </summary>
    private void doGotchaEquipRareTen()
    {
        if (IsLackMoney())
        {
            AskChargeMoney();
        }
        else
        {
            GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Roullete1");
            GameObject popup = UnityEngine.Object.Instantiate(prefab) as GameObject;

            cRoullete com = popup.GetComponent<cRoullete>();
            com.setData(6, mShopData);
            com.prevCloseCallback = delegate ()
            {
            };
        }
    }

    /// <summary>
    /// Passes mode 2 after the same balance check.
    /// </summary>
    private void doGotchaEquipNormal()
    {
        if (IsLackMoney())
        {
            AskChargeMoney();
        }
        else
        {
            GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Roullete1");
            GameObject popup = UnityEngine.Object.Instantiate(prefab) as GameObject;

            cRoullete com = popup.GetComponent<cRoullete>();
            com.setData(2, mShopData);
            com.prevCloseCallback = delegate ()
            {
            };
        }
    }

    // 이름 변경 요청 팝업
    private void doChangeNickName()
    {
        // Opens the nickname change popup without a balance check. On OK, the lobby user info is
        // refreshed when the lobby is the current scene, and SetData rebuilds this row so that a
        // newly running cooldown closes the button and shows its countdown.
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Change_Name");
        GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

        cUIPopupBuyChangeNickName com = popup.GetComponent<cUIPopupBuyChangeNickName>();
        com.clickOk = delegate ()
        {
            if (SceneManager.currentScene != null && SceneManager.currentScene is cLobby)
            {
                cLobby loby = SceneManager.currentScene as cLobby;
                if(loby != null)
                    loby.RefreshUserInfoUI();
            }

            SetData(this.mDataType, this.mShopData);
            return;
        };
    }

    /// <summary>
    /// The getters return the stored fields unchanged; after a type switch, the field for the other
    /// type can still hold the previous entry.
    /// </summary>
    public DataType GetDataType()
    {
        return mDataType;
    }

    public MetaData.tShopListData GetShopData()
    {
        return mShopData;
    }

    public MetaData.tMonthlyShopData GetMonthlyData()
    {
        return mMonthlyData;
    }

}
