/*
 * Keeps the lobby's top currency bar in step with the player's data. Start and updateTopAdd write
 * the AP, star, gold and honor labels. Update then polls GlobalData every frame and rewrites a
 * label only when its value differs from the matching mLast cache field. Two optional slots can
 * each show one extra currency: SetFirstPointUI swaps the AP group for the first-point group, and
 * SetOtherUI swaps the medal group for the other-point group. Each stores a MoneyCostType that
 * RefreshFirstPoint and RefreshOtherPoint read every frame. The add handlers open the normal shop
 * on a tab, or a purchase confirmation for guild struggle battle AP, and tooltips show one at a
 * time and hide after five seconds.
 */
using UnityEngine;

public class cTopAddInfo : MonoBehaviour {
    /// <summary>
    /// Handed to each favorites popup that ShowFavoritePopup creates, and null until it is assigned
    /// from outside.
    /// </summary>
    public cMyFavoriteListItem.ParamResultHandlerDelegate PrevGotoFavoriteCallback = null;

    /// <summary>
    /// Seconds last written to mTimeAP. It starts at 0, so a zero remaining time on the first frame
    /// leaves the label text unset, although Update hides the label in that case anyway.
    /// </summary>
    private int mLastTime;
    /// <summary>
    /// Each mLast field caches the value last written to its label, so the per-frame refresh writes
    /// text only on change. The -1 start makes the first comparison differ for any non-negative
    /// value. The trailing numbers on the first four match the tooltip indices that doShowTooltip
    /// uses for AP, star, gold and honor.
    /// </summary>
    private int mLastAp = -1;                       // 0
    private int mLastStar = -1;                     // 1
    private int mLastHonor = -1;                    // 3
    private int mLastGold = -1;                     // 2
    private int mLastGuildPoint = -1;               // 근위영웅단 포인트
    /// <summary>
    /// The point caches from here down are read and written by both RefreshFirstPoint and
    /// RefreshOtherPoint, so when both slots show the same type they compare against one shared
    /// value.
    /// </summary>
    private int mLastPVPShopPoint = -1;             // KR_Escoffier Point
    private int mLastGuildShopPoint = -1;           // 길드 포인트
    private int mLastChallengeShopPoint = -1;       // 챌린지 상점 포인트
    private int mLastDragonOrb = -1;                // 드래곤 오브
    private int mLastOksaePoint = -1;               // 옥새 포인트
    private int mLastStruggleBattleAP = -1;         // 길드 난투전 배틀 포인트

    public UILabel mTimeAP;
    public UILabel mAP;
    public UILabel mDragonBall;
    public UILabel mGold;
    public UILabel mMedal;

    public GameObject APParent;

    /// <summary>
    /// Indexed by doShowTooltip, which leaves at most one entry active at a time; Update hides them
    /// all after five seconds.
    /// </summary>
    public GameObject[] mTooltips;
    public GameObject mMedalObject;
    public GameObject mOtherPointObject;
    public UISprite mOtherPointIcon;
    public UILabel mOtherPoint;

    public GameObject FirstPointParent;
    public UISprite FirstPointIcon;
    public UILabel FirstPoint;
    public UILabel FirstPointChargeTime;            // 배틀 포인트 차지 시간
    public GameObject FirstPointAddButton;

    /// <summary>
    /// All of these are switched on or off together by the bFavorites flag of SetOtherUI.
    /// </summary>
    public GameObject[] mFavoriteObjects;

    /// <summary>
    /// Shop registered through FeedBackClass. When it is set, the add handlers switch its tab
    /// instead of opening a new shop popup.
    /// </summary>
    private cUINormalShop mNormalShop;

    /// <summary>
    /// These types are read by the refresh methods every frame. Until SetFirstPointUI or SetOtherUI
    /// runs they hold the enum's default value, and a type with no case leaves the slot's label
    /// unchanged.
    /// </summary>
    private MoneyCostType mOtherPointType;
    private MoneyCostType mFirstPointType;

    /// <summary>
    /// Write-only, so a shop can register itself here and the add buttons reuse it instead of
    /// opening another shop.
    /// </summary>
    public cUINormalShop FeedBackClass
    {
        set { mNormalShop = value; }
    }

    /// <summary>
    /// Each listed point type hides the AP group, shows the first-point group with its icon resized
    /// to the new sprite, and hides the charge timer until UpdateGuildStruggleBattleAPChargeTime
    /// shows it. Only STRUGGLE_BATTLE_AP enables the add button. Any other type restores the AP
    /// group. The closing RefreshFirstPoint uses its forced default, so the label is written even
    /// when the cached value already matches.
    /// </summary>
    public void SetFirstPointUI( MoneyCostType type )
    {
        mFirstPointType = type;
        switch ( type )
        {
            case MoneyCostType.PVP_SHOP_POINT: 
                APParent.SetActive( false );
                FirstPointParent.SetActive( true );
                FirstPointIcon.spriteName = "cs_lobby_icon_6";
                FirstPointIcon.MakePixelPerfect();
                FirstPointChargeTime.gameObject.SetActive( false );
                FirstPointAddButton.SetActive( false );
                break;
            case MoneyCostType.GUILD_SHOP_POINT:
                APParent.SetActive( false );
                FirstPointParent.SetActive( true );
                FirstPointIcon.spriteName = "cs_lobby_icon_guild";
                FirstPointIcon.MakePixelPerfect();
                FirstPointChargeTime.gameObject.SetActive( false );
                FirstPointAddButton.SetActive( false );
                break;
            case MoneyCostType.GUILD_POINT:
                APParent.SetActive( false );
                FirstPointParent.SetActive( true );
                FirstPointIcon.spriteName = string.Empty;
                FirstPointIcon.MakePixelPerfect();
                FirstPointChargeTime.gameObject.SetActive( false );
                FirstPointAddButton.SetActive( false );
                break;
            case MoneyCostType.CHALLENGE_SHOP_POINT:
                APParent.SetActive( false );
                FirstPointParent.SetActive( true );
                FirstPointIcon.spriteName = "cs_lobby_icon_infinite";
                FirstPointIcon.MakePixelPerfect();
                FirstPointChargeTime.gameObject.SetActive( false );
                FirstPointAddButton.SetActive( false );
                break;
            case MoneyCostType.DRAGON_ORB:
                APParent.SetActive( false );
                FirstPointParent.SetActive( true );
                FirstPointIcon.spriteName = "cs_lobby_icon_dragon";
                FirstPointIcon.MakePixelPerfect();
                FirstPointChargeTime.gameObject.SetActive( false );
                FirstPointAddButton.SetActive( false );
                break;
            case MoneyCostType.STRUGGLE_BATTLE_AP:
                APParent.SetActive( false );
                FirstPointParent.SetActive( true );
                FirstPointIcon.spriteName = "cs_guild_icon_ap";
                FirstPointIcon.MakePixelPerfect();
                FirstPointChargeTime.gameObject.SetActive( false );
                FirstPointAddButton.SetActive( true );
                break;
            case MoneyCostType.OKSAE_POINT:
                APParent.SetActive( false );
                FirstPointParent.SetActive( true );
                FirstPointIcon.spriteName = "cs_guild_icon_stamp";
                FirstPointIcon.MakePixelPerfect();
                FirstPointChargeTime.gameObject.SetActive( false );
                FirstPointAddButton.SetActive( false );
                break;
            default:
                APParent.SetActive( true );
                FirstPointParent.SetActive( false );
                FirstPointChargeTime.gameObject.SetActive( false );
                FirstPointAddButton.SetActive( false );
                break;
        }

        RefreshFirstPoint();
    }

    /// <summary>
    /// Reads the current amount for mFirstPointType and writes it to FirstPoint through
    /// Util.getValueWithCommaToString. With isForce false, as Update passes it, the label is
    /// rewritten only when the amount differs from its cache field. Item-backed points count as 0
    /// when the item lookup returns null, and guild points count as 0 when any link of the
    /// GlobalData guild chain is null.
    /// </summary>
    private void RefreshFirstPoint( bool isForce = true )
    {
        switch ( mFirstPointType )
        {
            case MoneyCostType.PVP_SHOP_POINT: 
                {
                    int point = 0;
                    if ( GlobalData.Instance.UserInfo.GetItemByItemInfoNo( 60001 ) != null )
                    {
                        point = GlobalData.Instance.UserInfo.GetItemByItemInfoNo( 60001 ).mCount;
                    }

                    if ( isForce == true || mLastPVPShopPoint != point )
                    {
                        FirstPoint.text = Util.getValueWithCommaToString( point );
                        mLastPVPShopPoint = point;
                    }
                } 
                break;

            case MoneyCostType.GUILD_SHOP_POINT:
                {
                    int point = 0;
                    if ( GlobalData.Instance.UserInfo.GetItemByItemInfoNo( 60002 ) != null )
                    {
                        point = GlobalData.Instance.UserInfo.GetItemByItemInfoNo( 60002 ).mCount;
                    }

                    if ( isForce == true || mLastGuildShopPoint != point )
                    {
                        FirstPoint.text = Util.getValueWithCommaToString( point );
                        mLastGuildShopPoint = point;
                    }
                }
                break;

            case MoneyCostType.GUILD_POINT:
                {
                    int point = 0;
                    if ( GlobalData.Instance != null &&
                         GlobalData.Instance.GuildDataInfo != null &&
                         GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo != null )
                    {
                        point = GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.gp;
                    }

                    if ( isForce == true || mLastGuildPoint != point)
                    {
                        FirstPoint.text = Util.getValueWithCommaToString( point );
                        mLastGuildPoint = point;
                    }
                }
                break;
            case MoneyCostType.CHALLENGE_SHOP_POINT:
                {
                    int point = 0;
                    cItemInfo itemInfo = GlobalData.Instance.UserInfo.GetItemByItemType( cItemInfo.EItemType.CHALLENGE_SHOP_POINT );
                    if ( itemInfo != null )
                    {
                        point = itemInfo.mCount;
                    }

                    if ( isForce == true || mLastChallengeShopPoint != point )
                    {
                        FirstPoint.text = Util.getValueWithCommaToString( point );
                        mLastChallengeShopPoint = point;
                    }
                }
                break;

            case MoneyCostType.DRAGON_ORB:
                {
                    int point = GlobalData.Instance.UserInfo.mDragonOrb;

                    if ( isForce == true || mLastDragonOrb != point )
                    {
                        FirstPoint.text = Util.getValueWithCommaToString( point );
                        mLastDragonOrb = point;
                    }
                }
                break;

            case MoneyCostType.STRUGGLE_BATTLE_AP:
                {
                    int point = cGuildStruggleManager.Instance.MyInfo.curr_battle_ap;

                    if ( isForce == true || mLastStruggleBattleAP != point )
                    {
                        // Shown as a fraction over 5; for example, 3 becomes the formatted 3
                        // followed by " / 5". The same 5 bounds the charge-timer display in
                        // UpdateGuildStruggleBattleAPChargeTime.
                        FirstPoint.text = Util.getValueWithCommaToString( point ) + " / " + 5;
                        mLastStruggleBattleAP = point;
                    }
                }
                break;
            case MoneyCostType.OKSAE_POINT:
                {
                    int point = 0;
                    if ( GlobalData.Instance.UserInfo.GetItemByItemInfoNo(60005) != null )
	                {
		                point = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(60005).mCount;
	                }

                    if ( isForce == true || mLastOksaePoint != point)
                    {
                        FirstPoint.text = Util.getValueWithCommaToString( point );
                        mLastOksaePoint = point;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Follows the same pattern as SetFirstPointUI, but for the slot that replaces the medal group.
    /// A listed type hides the medal object and shows mOtherPointObject with that type's icon, and
    /// anything else shows the medal again. bFavorites is applied to every favorite object whatever
    /// the type, and the forced refresh writes the label at once.
    /// </summary>
    public void SetOtherUI( MoneyCostType type, bool bFavorites )
    {
        mOtherPointType = type;

        switch ( type )
        {
            case MoneyCostType.PVP_SHOP_POINT:          // KR_Escoffier 포인트
                mMedalObject.SetActive( false );
                mOtherPointObject.SetActive( true );
                mOtherPointIcon.spriteName = "cs_lobby_icon_6";
                mOtherPointIcon.MakePixelPerfect();
                break;
            case MoneyCostType.GUILD_SHOP_POINT:        // 왕실 길드 포인트
                mMedalObject.SetActive( false );
                mOtherPointObject.SetActive( true );
                mOtherPointIcon.spriteName = "cs_lobby_icon_guild";
                mOtherPointIcon.MakePixelPerfect();
                break;
            case MoneyCostType.GUILD_POINT:        // 근위 영웅단 포인트
                mMedalObject.SetActive( false );
                mOtherPointObject.SetActive( true );
                mOtherPointIcon.spriteName = string.Empty;
                mOtherPointIcon.MakePixelPerfect();
                break;
            case MoneyCostType.CHALLENGE_SHOP_POINT:    // 챌린지 상점 포인트
                mMedalObject.SetActive( false );
                mOtherPointObject.SetActive( true );
                mOtherPointIcon.spriteName = "cs_lobby_icon_infinite";
                mOtherPointIcon.MakePixelPerfect();
                break;
            case MoneyCostType.DRAGON_ORB:              // 드래곤 오브
                mMedalObject.SetActive( false );
                mOtherPointObject.SetActive( true );
                mOtherPointIcon.spriteName = "cs_lobby_icon_dragon";
                mOtherPointIcon.MakePixelPerfect();
                break;
            case MoneyCostType.STRUGGLE_BATTLE_AP:      // 길드 난투전 배틀 포인트
                mMedalObject.SetActive( false );
                mOtherPointObject.SetActive( true );
                mOtherPointIcon.spriteName = "cs_guild_icon_ap";
                mOtherPointIcon.MakePixelPerfect();
                break;
            case MoneyCostType.OKSAE_POINT:             // 옥새 포인트
                mMedalObject.SetActive( false );
                mOtherPointObject.SetActive( true );
                mOtherPointIcon.spriteName = "cs_guild_icon_stamp";
                mOtherPointIcon.MakePixelPerfect();
                break;
            default:
                mMedalObject.SetActive( true );
                mOtherPointObject.SetActive( false );
                break;
        }

        foreach ( GameObject obj in mFavoriteObjects )
        {
            obj.SetActive( bFavorites );
        }

        RefreshOtherPoint();
    }

    /// <summary>
    /// Uses the same sources, zero defaults and cache fields as RefreshFirstPoint, but writes the
    /// result to mOtherPoint.
    /// </summary>
    private void RefreshOtherPoint( bool isForce = true )
    {
        switch ( mOtherPointType )
        {
            case MoneyCostType.PVP_SHOP_POINT: 
                {
                    int point = 0;
                    if ( GlobalData.Instance.UserInfo.GetItemByItemInfoNo( 60001 ) != null )
                    {
                        point = GlobalData.Instance.UserInfo.GetItemByItemInfoNo( 60001 ).mCount;
                    }

                    if ( isForce == true || mLastPVPShopPoint != point )
                    {
                        mOtherPoint.text = Util.getValueWithCommaToString( point );
                        mLastPVPShopPoint = point;
                    }
                } 
                break;

            case MoneyCostType.GUILD_SHOP_POINT:
                {
                    int point = 0;
                    if ( GlobalData.Instance.UserInfo.GetItemByItemInfoNo( 60002 ) != null )
                    {
                        point = GlobalData.Instance.UserInfo.GetItemByItemInfoNo( 60002 ).mCount;
                    }

                    if ( isForce == true || mLastGuildShopPoint != point )
                    {
                        mOtherPoint.text = Util.getValueWithCommaToString( point );
                        mLastGuildShopPoint = point;
                    }
                }
                break;

            case MoneyCostType.GUILD_POINT:
                {
                    int point = 0;
                    if ( GlobalData.Instance != null && 
                         GlobalData.Instance.GuildDataInfo != null && 
                         GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo != null )
                    {
                        point = GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.gp;
                    }

                    if ( isForce == true || mLastGuildPoint != point )
                    {
                        mOtherPoint.text = Util.getValueWithCommaToString( point );
                        mLastGuildPoint = point;
                    }
                }
                break;
            case MoneyCostType.CHALLENGE_SHOP_POINT:
                {
                    int point = 0;
                    cItemInfo itemInfo = GlobalData.Instance.UserInfo.GetItemByItemType( cItemInfo.EItemType.CHALLENGE_SHOP_POINT );
                    if ( itemInfo != null )
                    {
                        point = itemInfo.mCount;
                    }

                    if ( isForce == true || mLastChallengeShopPoint != point )
                    {
                        mOtherPoint.text = Util.getValueWithCommaToString( point );
                        mLastChallengeShopPoint = point;
                    }
                }
                break;

            case MoneyCostType.DRAGON_ORB:
                {
                    int point = GlobalData.Instance.UserInfo.mDragonOrb;

                    if ( isForce == true || mLastDragonOrb != point )
                    {
                        mOtherPoint.text = Util.getValueWithCommaToString( point );
                        mLastDragonOrb = point;
                    }
                }
                break;

            case MoneyCostType.STRUGGLE_BATTLE_AP:
                {
                    int point = cGuildStruggleManager.Instance.MyInfo.curr_battle_ap;

                    if ( isForce == true || mLastStruggleBattleAP != point )
                    {
                        mOtherPoint.text = Util.getValueWithCommaToString( point ) + " / " + 5;
                        mLastStruggleBattleAP = point;
                    }
                }
                break;
            case MoneyCostType.OKSAE_POINT:
                {
                    int point = 0;
                    if ( GlobalData.Instance.UserInfo.GetItemByItemInfoNo(60005) != null )
	                {
		                point = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(60005).mCount;
	                }

                    if ( isForce == true || mLastOksaePoint != point)
                    {
                        mOtherPoint.text = Util.getValueWithCommaToString( point );
                        mLastOksaePoint = point;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Fills the four base labels from UserInfo and hides every tooltip. The mLast caches stay at
    /// -1, so the first Update rewrites the same labels from the same data.
    /// </summary>
    void Start()
    {
        cUserInfo u = GlobalData.Instance.UserInfo;
        
        updateTopAdd(u.mAp, u.mApMax, u.mStar, u.mGold, u.mHonor);

        hideTooltipAll();
    }

    void hideTooltipAll() 
    {
        for ( int i = 0; i < mTooltips.Length; i++ )
        {
            mTooltips[i].SetActive(false);
        }
    }

    /// <summary>
    /// Convenience overload that re-reads the player's current values from GlobalData.
    /// </summary>
    public void updateTopAdd() 
    {
        cUserInfo u = GlobalData.Instance.UserInfo;

        updateTopAdd( u.mAp, u.mApMax, u.mStar, u.mGold, u.mHonor );
    }

    /// <summary>
    /// Writes the labels directly without touching the mLast caches. The dragonball argument fills
    /// mDragonBall and medal fills mMedal. AP is shown raw as current/max, so 30 and 50 give
    /// "30/50", while the other three go through Util.getValueWithCommaToString.
    /// </summary>
    public void updateTopAdd(int ap, int max_ap, int dragonball, int gold, int medal)
    {
        // Positions the label from UserInfo's AP values, not from the ap and max_ap arguments.
        MoveLocationAPLabel();
        mAP.text = ap + "/" + max_ap;
        
        mDragonBall.text = Util.getValueWithCommaToString( dragonball );
        mGold.text = Util.getValueWithCommaToString( gold );
        mMedal.text = Util.getValueWithCommaToString( medal );
    }

    /// <summary>
    /// Moves the AP label to x 175 when current AP is at or above the maximum and to x 124
    /// otherwise, keeping its y and z. Returns early when the label is not assigned.
    /// </summary>
    private void MoveLocationAPLabel()
    {
        if ( mAP == null ) 
        {
            return;
        }
        
        Vector3 position = mAP.transform.localPosition;
        if ( GlobalData.Instance.UserInfo.mAp >= GlobalData.Instance.UserInfo.mApMax )
        {
            position.x = 175f;         // 숫자가 길어서 앞으로 땡김
        }
        else
        {
            position.x = 124f;
        }

        mAP.transform.localPosition = position;
    }

    /// <summary>
    /// Sets the timer text directly; Update overwrites it the next time the remaining seconds
    /// change.
    /// </summary>
    public void updateTopAddTimeAP( string time )
    {
        mTimeAP.text = time;
    }

    /// <summary>
    /// Acts only when the first slot shows guild struggle battle AP. The price defaults to 100 and
    /// is replaced by the sale cost of shop entry (117, 1) when that lookup succeeds, and the
    /// confirmation text shows this price.
    /// </summary>
    private void OnAddFirstPoint()
    {
        MoneyCostType type = mFirstPointType;
        if ( type == MoneyCostType.STRUGGLE_BATTLE_AP )
        {
            int need_price = 100;
            MetaData.cNetShopItemInfo net_shop_info = MetaData.GetNetShopInfo( 117, 1 );
            if ( net_shop_info != null )
            {
                need_price = net_shop_info.sale_cost;
            }

            Popup popup = Popup.Show( DataString.Get( "UI_TITLE_NOTICE" ),
                                      DataString.Get( "UI_TEXT_GUILD_STRUGGLE_ASK_BUY_BATTLE_AP_DESC", "<>NUM<>", need_price ),
                                      Popup.Type.YESNO );
            // On confirm, a star balance below the price opens the star charge popup instead of
            // buying. With no shop entry nothing is sent, so the default price is only ever
            // displayed. A successful purchase forces a first-point refresh.
            popup.clickOk = () =>
                            {
                                if ( GlobalData.Instance.UserInfo.mStar < need_price )
                                {
                                    // 스타 부족
                                    LocalDefine.ShowPopupShopCharge( cPopupCharge.CHARGE_TYPE.STAR, false );
                                    return;
                                }

                                if ( net_shop_info == null )
                                {
                                    return;
                                }

                                cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleBuyBattlePoint( net_shop_info.product_code, 
                                    ( cGuildStruggleQuery.EResult result ) =>
                                    {
                                        if ( result == cGuildStruggleQuery.EResult.Success )
                                        {
                                           RefreshFirstPoint();
                                        }
                                    } );
                            };
        }
    }

    /// <summary>
    /// Flow shared by the three add handlers. It hides tooltips and shows a refusal popup until
    /// isStageClear(10101) holds. It then either switches the registered shop to the matching tab,
    /// or instantiates the normal shop popup under the popup event handler, centres it and opens it
    /// on that tab.
    /// </summary>
    private void doAPAdd()
    {
        hideTooltipAll();

        if ( false == GlobalData.Instance.UserInfo.mField.isStageClear( 10101 ) )
        {
            Popup.Show( DataString.Get( "UI_LABEL_SHOP_IMPOSSIBLE_TITLE" ), DataString.Get( "UI_LABEL_SHOP_IMPOSSIBLE_ISNOT_CLEAR_STAGE" ) );
            return;
        }

        if ( mNormalShop != null )
        {
            mNormalShop.OnTabAp();
        }
        else
        {
            GameObject o = LocalDefine.GetPopupPrefab( "Popup_Shop_Normal" );
            GameObject p = NGUITools.AddChild( UICamera.popupEventHandler.gameObject, o );
            p.transform.localPosition = Vector3.zero;
            cUINormalShop shop = p.GetComponent<cUINormalShop>();
            shop.SetData( cUINormalShop.ETabType.Ap );
        }
    }

    /// <summary>
    /// Same flow as doAPAdd, opening the star tab.
    /// </summary>
    private void doDragonBall()
    {
        hideTooltipAll();

        if( false == GlobalData.Instance.UserInfo.mField.isStageClear( 10101 ) )
        {
            Popup.Show( DataString.Get( "UI_LABEL_SHOP_IMPOSSIBLE_TITLE" ), DataString.Get( "UI_LABEL_SHOP_IMPOSSIBLE_ISNOT_CLEAR_STAGE") );
            return;
        }

        if ( mNormalShop != null )
        {
            mNormalShop.OnTabStar();
        }
        else
        {
            GameObject o = LocalDefine.GetPopupPrefab( "Popup_Shop_Normal" );
            GameObject p = NGUITools.AddChild( UICamera.popupEventHandler.gameObject, o );
            p.transform.localPosition = Vector3.zero;
            cUINormalShop shop = p.GetComponent<cUINormalShop>();
            shop.SetData( cUINormalShop.ETabType.Star );
        }
    }

    /// <summary>
    /// Same flow as doAPAdd, opening the gold tab.
    /// </summary>
    private void doGlodAdd()
    {
        hideTooltipAll();

        if ( false == GlobalData.Instance.UserInfo.mField.isStageClear( 10101 ) )
        {
            Popup.Show( DataString.Get( "UI_LABEL_SHOP_IMPOSSIBLE_TITLE" ), DataString.Get( "UI_LABEL_SHOP_IMPOSSIBLE_ISNOT_CLEAR_STAGE" ) );
            return;
        }

        if ( mNormalShop != null )
        {
            mNormalShop.OnTabGold();
        }
        else
        {
            GameObject o = LocalDefine.GetPopupPrefab( "Popup_Shop_Normal" );
            GameObject p = NGUITools.AddChild( UICamera.popupEventHandler.gameObject, o );
            p.transform.localPosition = Vector3.zero;
            cUINormalShop shop = p.GetComponent<cUINormalShop>();
            shop.SetData( cUINormalShop.ETabType.Gold );
        }
    }

    /// <summary>
    /// Runs every frame. The guild struggle charge timer updates before the mTimeAP check, so it
    /// still runs when that label is missing. Everything below needs both mTimeAP and UserInfo.
    /// </summary>
    void Update()
    {
        UpdateGuildStruggleBattleAPChargeTime();

        if ( mTimeAP == null )
        {
            return;
        }

        cUserInfo u = GlobalData.Instance.UserInfo;
        if ( u == null )
            return;

        if ( mbShowToolTip == true )
        {
            // Adds frame time since the last doShowTooltip call. Once the total reaches 5 seconds,
            // every tooltip is hidden and the timer stops counting.
            mShowTime += Time.deltaTime;
            if ( mShowTime >= 5 )
            {
                mbShowToolTip = false;
                hideTooltipAll();
            }
        }

        // Negative remaining times clamp to 0, and the label is hidden at 0. The text is rebuilt
        // only on change as two-digit minutes and seconds, so 125 gives "02:05" and 3600 gives
        // "60:00", since hours are not split out.
        int remind_time = Mathf.Max(0, GameInfo.Instance.GetRemindApTime());
        mTimeAP.gameObject.SetActive(remind_time != 0);
        if ( mLastTime != remind_time )
        {
            mLastTime = remind_time;
            mTimeAP.text = (remind_time / 60).ToString("00") + ":" + (remind_time % 60).ToString("00");
        }
        // Repositions the AP label every frame so it follows AP crossing the maximum.
        MoveLocationAPLabel();
        
        if ( remind_time <= 0 )
        {
            MoveLocationAPLabel();
        }
        
        // Each base label is rewritten only when its value differs from the cache. Star feeds
        // mDragonBall and honor feeds mMedal.
        if (mLastAp != u.mAp)
        {
            mLastAp = u.mAp;
            mAP.text = u.mAp + "/" + u.mApMax;
        }
        
        if (mLastStar != u.mStar)
        {
            mLastStar = u.mStar;
            mDragonBall.text = Util.getValueWithCommaToString( u.mStar );
        }

        if (mLastGold != u.mGold)
        {
            mLastGold = u.mGold;
            mGold.text = Util.getValueWithCommaToString( u.mGold );
        }

        if (mLastHonor != u.mHonor)
        {
            mLastHonor = u.mHonor;
            mMedal.text = Util.getValueWithCommaToString( u.mHonor );
        }

        // Passes isForce false, so the extra slots also write only on change.
        RefreshFirstPoint( false );
        RefreshOtherPoint( false );
    }

    /// <summary>
    /// Applies only to the battle AP slot. The countdown shows while AP is below 5 and seconds
    /// remain, formatted by Util.GetRemainTimeByMinuteSeconds; at 5 or more, or with no time left,
    /// it is hidden.
    /// </summary>
    private void UpdateGuildStruggleBattleAPChargeTime()
    {
        if ( mFirstPointType != MoneyCostType.STRUGGLE_BATTLE_AP )
        {
            return;
        }

        tGuildStruggleMyInfo my_info = cGuildStruggleManager.Instance.MyInfo;
        if ( my_info.curr_battle_ap < 5 )
        {
            if ( my_info.charge_remain_seconds > 0 )
            {
                FirstPointChargeTime.gameObject.SetActive( true );
                FirstPointChargeTime.text = Util.GetRemainTimeByMinuteSeconds( my_info.charge_remain_seconds );
            }
            else
            {
                FirstPointChargeTime.gameObject.SetActive( false );
            }
        }
        else
        {
            FirstPointChargeTime.gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// Uses tooltip index 10 while the first slot shows battle AP, since that slot then stands in
    /// place of the AP group; otherwise uses index 0.
    /// </summary>
    public void doShowTooltipAP()
    {
        if ( mFirstPointType == MoneyCostType.STRUGGLE_BATTLE_AP )
        {
            doShowTooltip( 10 );        // Battle AP
        }
        else
        {
            doShowTooltip( 0 ); 
        }
    }

    public void doShowTooltipGold()
    {
        doShowTooltip(2);
    }

    public void doShowTooltipDragonBall()
    {
        doShowTooltip(1);
    }

    public void doShowTooltipMedal()
    {
        doShowTooltip(3);
    }
    
    /// <summary>
    /// Uses the numeric value of mOtherPointType as the tooltip index, so mTooltips has to be
    /// ordered to match that enum's values.
    /// </summary>
    public void doShowTooltipOtherPoint()
    {
        doShowTooltip( (int)mOtherPointType );
    }

    /// <summary>
    /// Auto-hide state for the tooltips, reset by doShowTooltip and advanced in Update.
    /// </summary>
    bool mbShowToolTip = false;
    float mShowTime = 0f;
    /// <summary>
    /// Activates only the tooltip at index type and restarts the five-second timer. An index
    /// outside the array leaves all of them hidden.
    /// </summary>
    void doShowTooltip(int type)
    {
        mShowTime = 0f;
        mbShowToolTip = true;
        
        for ( int i = 0; i < mTooltips.Length; i++ )
        {
            mTooltips[i].SetActive( i == type );
        }
    }

    /// <summary>
    /// Creates the favorites popup under the popup event handler and passes
    /// PrevGotoFavoriteCallback before calling SetData. It then registers the popup with
    /// cFavoritesManager.
    /// </summary>
    private void ShowFavoritePopup()
    {
        GameObject prefab = LocalDefine.GetPopupPrefab( "Popup_Favorites" );
        GameObject go = NGUITools.AddChild( UICamera.popupEventHandler.gameObject, prefab );
        cUIFavoritePopup cFavoritePopup = go.GetComponent<cUIFavoritePopup>();
        cFavoritePopup.PrevGotoFavoriteCallback = PrevGotoFavoriteCallback;
        cFavoritePopup.SetData();

        cFavoritesManager.Instance.AddFavoritePopup( cFavoritePopup );
    }
}
