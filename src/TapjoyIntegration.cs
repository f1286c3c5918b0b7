/*
 * Wires the game to the Tapjoy SDK: static handlers are subscribed to SDK and placement events,
 * placement content is requested by name, and purchase and reward actions coming from placements
 * are forwarded into the game's shop and gift UI. Placements are cached in mDic by name;
 * ShowPlacement requests content, and HandleOnPlacementContentReady then shows it as soon as it
 * arrives. The APP_CLOSE placement is created after a successful connect and held back until Quit;
 * dismissing it ends the app on non-iPhone platforms. Background music on bgmObject is paused
 * while placement content shows and resumed on dismiss, so SetBGMObject must run before that can
 * happen.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Holds placement names as public static strings whose values equal their own field names; callers
/// pass them to TryShowPlacement or ShowPlacement.
/// </summary>
internal class TapjoyPlacementID
{
    public static string TestPlaceMent1 = "TestPlaceMent1";
    public static string TestPlaceMent2 = "TestPlaceMent2";
    public static string TeamLevel = "TeamLevel";
    public static string GrowthPack = "GrowthPack";
    public static string GrowthPack2 = "GrowthPack2";
    public static string JewelPack = "JewelPack";
    public static string GrowthPack_2th = "GrowthPack_2th";
    public static string EnterLobby = "EnterLobby";
    public static string monarchClick = "monarchClick";
    public static string PvpClick = "PvpClick";
    public static string PvpFail = "PvpFail";
    public static string powerfulenemyClick = "powerfulenemyClick";
    public static string SearchClick = "SearchClick";
    public static string MailClick = "MailClick";
    public static string GiftClick = "GiftClick";
    public static string BossClick = "BossClick";
    public static string SubjugationClick = "SubjugationClick";
    public static string GuildClick = "GuildClick";
    public static string ScrambleClick = "ScrambleClick";
    public static string InfiniteGatewayClick = "InfiniteGatewayClick";
    public static string TrialGateway = "TrialGateway";
    public static string ChallengeGateway = "ChallengeGateway";
    public static string NewLand = "NewLand";
    public static string FriendsClick = "FriendsClick";
    public static string BookClick = "BookClick";
    public static string MissionClick = "MissionClick";
    public static string DailyDungeonClick = "DailyDungeonClick";
    public static string EliteMissionClick = "EliteMissionClick";
    public static string MissionFail = "MissionFail";
    public static string EnterHero = "EnterHero";
    public static string ComposeClick = "ComposeClick";
    public static string EvolutionClick = "EvolutionClick";
    public static string ReinforceClick = "ReinforceClick";
    public static string CharacterSkill = "CharacterSkill";
    public static string EquipMentClick = "EquipMentClick";
    public static string EquipMentMakeClick = "EquipMentMakeClick";
    public static string ShopClick = "ShopClick";
    public static string ShopClick2 = "ShopClick2";
    public static string normalSummon1 = "normalSummon1";
    public static string PremiumSummon1 = "PremiumSummon1";
    public static string normalSummon10 = "normalSummon10";
    public static string PremiumSummon10 = "PremiumSummon10";
    public static string Purchasejewels = "Purchasejewels";
    public static string Purchasestamina = "Purchasestamina";
    public static string Purchasegold = "Purchasegold";
    public static string RedballPack = "RedballPack";
}

public class TapjoyIntegration
{

    /// <summary>
    /// Created once in HandleOnConnectSuccess and kept apart from mDic, so its content is requested
    /// early but shown only from Quit.
    /// </summary>
    public static TapjoyUnity.TJPlacement placementAppClose;
    /// <summary>
    /// When null or destroyed, the show and dismiss handlers skip the pause and resume; otherwise
    /// its AudioSource is fetched on each event, so the object must carry one.
    /// </summary>
    public static GameObject bgmObject;

    // tapjoy 매체 코드를 (딕셔너리의 key와 value 형태로) 저장해놓음
    public static Dictionary<string, TapjoyUnity.TJPlacement> mDic = new Dictionary<string, TapjoyUnity.TJPlacement>();



    /// <summary>
    /// Subscribes every handler to the static SDK events; C# events keep duplicates, so calling
    /// this twice makes each handler run twice per event.
    /// </summary>
    public static void Init()
    {
        TapjoyUnity.Tapjoy.OnConnectSuccess += HandleOnConnectSuccess;
        TapjoyUnity.Tapjoy.OnConnectFailure += HandleOnConnectFailure;
        TapjoyUnity.Tapjoy.OnVideoStart += HandleOnVideoStart;
        TapjoyUnity.Tapjoy.OnVideoError += HandleOnVideoError;
        TapjoyUnity.Tapjoy.OnVideoComplete += HandleOnVideoComplete;
        TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponse += HandleOnGetCurrencyBalanceResponse;
        TapjoyUnity.Tapjoy.OnEarnedCurrency += HandleOnEarnedCurrency;

        TapjoyUnity.TJPlacement.OnRequestSuccess += HandleOnPlacementRequestSuccess;
        TapjoyUnity.TJPlacement.OnRequestFailure += HandleOnPlacementRequestFailure;
        TapjoyUnity.TJPlacement.OnContentReady += HandleOnPlacementContentReady;
        TapjoyUnity.TJPlacement.OnContentShow += HandleOnPlacementContentShow;
        TapjoyUnity.TJPlacement.OnContentDismiss += HandleOnPlacementContentDismiss;
        TapjoyUnity.TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
        TapjoyUnity.TJPlacement.OnRewardRequest += HandleOnRewardRequest;
    }

    /// <summary>
    /// Unsubscribes the seven placement handlers added in Init; both quit paths call it right
    /// before Application.Quit.
    /// </summary>
    public static void Destroy()
    {
        TapjoyUnity.TJPlacement.OnContentDismiss -= HandleOnPlacementContentDismiss;
        TapjoyUnity.TJPlacement.OnContentReady -= HandleOnPlacementContentReady;
        TapjoyUnity.TJPlacement.OnContentShow -= HandleOnPlacementContentShow;
        TapjoyUnity.TJPlacement.OnRequestFailure -= HandleOnPlacementRequestFailure;
        TapjoyUnity.TJPlacement.OnRequestSuccess -= HandleOnPlacementRequestSuccess;
        TapjoyUnity.TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
        TapjoyUnity.TJPlacement.OnRewardRequest -= HandleOnRewardRequest;
    }

    public static void TryShowPlacement(string id)
    {
        // Goes through the anti-spam gate instead of requesting content directly as ShowPlacement
        // does.
        TapjoyPlacementAntiSpammer.Instance.TryShowPlacement(id);
    }

    //바로 보여주기
    public static void ShowPlacement(string id)
    {
        // A placement is created once per id and reused until DeletePlacement removes it; its
        // content appears only later, when HandleOnPlacementContentReady fires and shows it.
        if (!mDic.ContainsKey(id)) // 저장되있는 매체 코드인지 검증
            mDic.Add(id, TapjoyUnity.TJPlacement.CreatePlacement(id));// 저장되있지 않으면 저장

        if (mDic[id] != null) // 혹시라도 딕셔너리에 없을수도 있으니 검증
            mDic[id].RequestContent(); // 해당되는 매체 보여주기
    }
    /// <summary>
    /// If the app-close content is loaded it is shown first and the exit happens later in
    /// HandleOnPlacementContentDismiss; otherwise the app exits right away.
    /// </summary>
    public static void Quit()
    {
        if (placementAppClose != null && placementAppClose.IsContentReady())
        {
            placementAppClose.ShowContent();
        }
        else
        {
            // On iPhone neither path calls Application.Quit.
            if (Application.platform != RuntimePlatform.IPhonePlayer)
            {
                Destroy();
                Application.Quit();
            }
        }
    }

    static void HandleOnGetCurrencyBalanceResponse(string currencyName, int amount)
    {
        ShowMessage("Currency Balance: " + currencyName + " " + amount);
    }

    static void HandleOnEarnedCurrency(string currencyName, int amount)
    {
        ShowMessage("Earned: " + currencyName + " " + amount);
    }

    static void HandleOnVideoComplete()
    {
        ShowMessage("HandleOnVideoComplete");
    }

    static void HandleOnVideoError(string error)
    {
        ShowMessage("HandleOnVideoError");
    }

    static void HandleOnVideoStart()
    {
        ShowMessage("HandleOnVideoStart");
    }

    static void HandleOnConnectSuccess()
    {
        ShowMessage("cTapjoyIntegration.HandleOnConnectSuccess");

        // The null check keeps APP_CLOSE a one-time creation even if connect succeeds more than
        // once; requesting content now lets it be ready by the time Quit checks IsContentReady.
        if (placementAppClose == null)
        {
            placementAppClose = TapjoyUnity.TJPlacement.CreatePlacement("APP_CLOSE");
            if (placementAppClose != null)
            {
                placementAppClose.RequestContent();
            }
        }
    }

    static void HandleOnConnectFailure()
    {
        ShowMessage("HandleOnConnectFailure");
    }

    static void HandleOnPlacementRequestSuccess(TapjoyUnity.TJPlacement placement)
    {
        // The request handlers only pass messages to ShowMessage; showing content is left to
        // HandleOnPlacementContentReady.
        ShowMessage("HandleOnPlacementRequestSuccess({0}), isAvailable={1}, isReady={2}", placement.GetName(), placement.IsContentAvailable(), placement.IsContentReady());
    }

    static void HandleOnPlacementRequestFailure(TapjoyUnity.TJPlacement placement, string error)
    {
        ShowMessage("HandleOnPlacementRequestFailure({0}, {1})", placement.GetName(), error);
    }

    static void HandleOnPlacementContentReady(TapjoyUnity.TJPlacement placement)
    {
        ShowMessage("HandleOnPlacementContentReady({0})", placement.GetName());
        // Any placement whose content becomes ready is shown immediately, except the app-close
        // one, which waits for Quit.
        if (placement != placementAppClose)
            placement.ShowContent();
    }

    static void HandleOnPlacementContentShow(TapjoyUnity.TJPlacement placement)
    {
        ShowMessage("HandleOnPlacementContentShow({0})", placement.GetName());

        // Unity's bool check on GameObject also treats a destroyed object as false, not just null.
        if (bgmObject)
        {
            AudioSource source = bgmObject.GetComponent<AudioSource>();
            source.Pause();
        }
    }

    static void HandleOnPlacementContentDismiss(TapjoyUnity.TJPlacement placement)
    {
        if (placement == null)
            return;

        ShowMessage("HandleOnPlacementContentDismiss({0})", placement.GetName());

        // Dismissing the app-close placement completes the exit that Quit began.
        if (placement == placementAppClose)
        {
            if (Application.platform != RuntimePlatform.IPhonePlayer)
            {
                Destroy();
                Application.Quit();
            }
        }

        // Resumes the music paused in HandleOnPlacementContentShow.
        if (bgmObject)
        {
            AudioSource source = bgmObject.GetComponent<AudioSource>();
            source.Play();
        }
    }


    /// <summary>
    /// Routes a placement's purchase action by productId, tried in order as a regular shop item, a
    /// lord growth package, then a monthly item; the first match decides the branch, and any
    /// exception inside is swallowed.
    /// </summary>
    static void HandleOnPurchaseRequest(TapjoyUnity.TJPlacement placement, TapjoyUnity.TJActionRequest actionRequest, string productId)
    {
        try
        {
            MetaData.tShopListData shopData = GameInfo.Instance.netShopManager.getShopData(productId);
            MetaData.tLordGrowthPackageData growthData = GameInfo.Instance.netShopManager.getLordGrowthPackageData(productId);

            //일반 상품에서 온 경우
            if (shopData != null)
            {
                // A limit of zero or less means unlimited; with limit 3 and buy_count 3 the notice
                // shows and the handler stops.
                if (shopData.buy_count_limit > 0 && shopData.buy_count >= shopData.buy_count_limit)
                {
				    Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_SHOP_BUY_LIMIT"));
				    return;
                }

                // Only money_type 4 opens the in-game buy popup; other types skip the popup and go
                // straight to Completed.
                if (shopData.money_type == 4)
                {
                    cUIPopupShopItem scr = ShowAskPopup();
                    if (scr != null)
                    {
                        scr.setData(shopData);
                    }
                }
            }
            //주인어스 성장서비스
            else if (growthData != null)
            {
                // A growth package can be bought once; if is_already_buy is set, a notice shows
                // and the handler stops.
                if (growthData.is_already_buy == true)
                {
                    Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_LORD_GROWTH_IS_ALREADY_BUY"));
                    return;
                }

                if (growthData.money_type == 4)
                {
                    cUIPopupShopItem scr = ShowAskPopup();
                    if (scr != null)
                    {
                        scr.setData(growthData);
                    }
                }
            }
            //월정액에서 온 경우
            else
            {
                MetaData.tMonthlyShopData monthlyShopData = GameInfo.Instance.netShopManager.getMonthlyShopData(productId);

                // A productId that matches none of the three kinds ends the handler here.
                if (monthlyShopData == null) { return; }

                // Only a monthly item still in progress can block the purchase; with no info or
                // one no longer in progress, the flow falls through to the money_type check.
                if(GlobalData.Instance.UserInfo.IsHaveMyMonthlyShopInfo)
                {
                    MetaData.tMyMonthlyShopInfoData myMonthlyShopInfoData = GlobalData.Instance.UserInfo.MyMonthlyShopInfoData;
                    // Looked up by the user's own item number; in the same-item branch this is
                    // also the item being requested.
                    MetaData.tMonthlyShopData myMonthlyShopData = GameInfo.Instance.netShopManager.GetMonthlyShop(myMonthlyShopInfoData.monthly_cash_item_info_no);

                    //진행중이며
                    if(myMonthlyShopInfoData.is_progress == true)
                    {
                        //같은 상품일때
                        if(myMonthlyShopInfoData.monthly_cash_item_info_no == monthlyShopData.monthly_cash_item_info_no)
                        {
                            // Renewing the same item is allowed only once remaining days drop
                            // below the renewal bonus days: with renewal_bonus_day 5, remain_day 7
                            // blocks and remain_day 3 allows.
                            if(myMonthlyShopInfoData.remain_day >= myMonthlyShopData.renewal_bonus_day)
                            {
                                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_MONTHLY_REWARD_IS_ALREADY_BUY"));
				                return;
                            }
                        }
                        //다른 상품일때 (알림팝업 띄우고 return. 구매는 클라이언트 설정이겠지만 서버에서도 판단후 보낼것)
                        else
                        {
                            // While any monthly item is in progress, a different one is always
                            // refused here.
                            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_MONTHLY_REWARD_IS_ALREADY_BUY"));
				            return;
                        }
                    }
                }
                
                if (monthlyShopData.money_type == 4)
                {
                    cUIPopupShopItem scr = ShowAskPopup();
                    if (scr != null)
                    {
                        scr.setData(monthlyShopData);
                    }
                }
            }

            // Tells the SDK the action was handled.
            actionRequest.Completed();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Instantiates the buy popup prefab under the popup event handler's object and returns its
    /// cUIPopupShopItem, or null if any step throws, in which case callers skip setData.
    /// </summary>
    static cUIPopupShopItem ShowAskPopup()
    {
        try
        {
            GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Buy_Shop_Item");
            GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
            cUIPopupShopItem pop = popup.GetComponent<cUIPopupShopItem>();
            return pop;
        }
        catch (Exception)
        {

        }
        return null;
    }

    /// <summary>
    /// Passes itemId to cUIRootPopup.GetTapjoyGift, then marks the action completed; an exception
    /// skips Completed.
    /// </summary>
    static void HandleOnRewardRequest(TapjoyUnity.TJPlacement placement, TapjoyUnity.TJActionRequest actionRequest, string itemId, int quantity)
    {
        try
        {
            cUIRootPopup.GetTapjoyGift(itemId);

            actionRequest.Completed();
        }
        catch (Exception)
        {
        }
    }

    public static void ShowMessage(string format, params object[] args)
    {
    }

    public static void SetBGMObject(GameObject _bgmObject)
    {
        bgmObject = _bgmObject;
    }

    public static void Connect()
    {
        // The IsConnected guard keeps a repeat call from starting a second connect.
        if (!TapjoyUnity.Tapjoy.IsConnected)
        {
            TapjoyUnity.Tapjoy.Connect();
        }
    }

    public static void DeletePlacementLobbyNotice()
    {
        DeletePlacement("LOBBY_NOTICE");
    }
    /// <summary>
    /// Removes the cached placement so the next ShowPlacement with this id creates a fresh one; an
    /// unknown id is ignored.
    /// </summary>
    public static void DeletePlacement(string id)
    {
        if (!mDic.ContainsKey(id)) // 해당되는 key에 해당되는 
            return;// 해당되는 값이 없으면 리턴

        mDic.Remove(id);
    }

    public static void TrackPurchase(string skuDetails, string purchaseData, string dataSignature, string campaignId = null)
    {
    }

    /// <summary>
    /// Reports a purchase with the currency fixed to KRW; value is passed through unchanged.
    /// </summary>
    public static void TrackPurchaseKRW(string product_id, double value)
    {
        TapjoyUnity.Tapjoy.TrackPurchase(product_id, "KRW", value, null);
    }

    /// <summary>
    /// Forwards to the SDK's TrackEvent with the same argument order; exceptions are dropped, so an
    /// analytics failure does not propagate into callers such as the talent popups.
    /// </summary>
    public static void TrackEvent
        (string event_category, string event_name
            , string event1, string event2, string value_name, int value)
    {
        try
        {
            TapjoyUnity.Tapjoy.TrackEvent
            (event_category, event_name
                , event1, event2, value_name, value);
        }
        catch (Exception)
        {
        }
    }
}
