/*
 * Popup for buying one more talent point with stars. SetData computes the price of the next point,
 * shows it with the bought and maximum counts, and picks the normal or not-enough layout;
 * OnBuyButton then checks the cap and the star balance before queryBuy sends the request.
 * ResultTalentBuy applies the server's point and star values, fires clickOk, closes the popup and
 * reports the stars spent. SetData must run before OnBuyButton, because the star check uses the
 * price it stores.
 */
using UnityEngine;
using LitJson;

public class cPopupTalentBuy : PopupBase
{
    public enum EType
    {
        Normal,
        NotEnough,
    }

    public GameObject Normal;
    public GameObject NotEnough;
    public UILabel mLblPrice;            // 가격

    /// <summary>
    /// Price stored by SetData and read by OnBuyButton; it stays 0 until SetData runs.
    /// </summary>
    int mNeedCount;             // 필요한 가격
    public UILabel mBuyTalentCount;

    /// <summary>
    /// Awake가 호출됩니다
    /// </summary>
    public override void Awake()
    {
        base.Awake ();
    }

    /// <summary>
    /// 구매 별가격 받아오기
    /// </summary>
    int GetNeedCount()
    {
        int base_price = cDataUtil.GetConstant ("talent_base_price");
        int max_price = cDataUtil.GetConstant ("talent_max_price");

        // 다음에 살 포인트 의 가격으로.
        int next_point = GlobalData.Instance.UserInfo.TalentSectionManager.BuyPoint;

        int need_count = 0;
        // The shop entry is looked up by the fixed key 112 and the number of the point to buy, one
        // past BuyPoint.
        MetaData.cNetShopItemInfo net_shop = MetaData.GetNetShopInfo ( 112, (next_point+1) );
        if ( net_shop != null )
        {
            need_count = net_shop.sale_cost;
        }

        // 서버 패치 실패시 최대 가격
        if ( need_count <= 0 )
            need_count = max_price;

        // With max_price 500: sale_cost 300 gives 300, a missing entry or sale_cost 0 gives 500,
        // and sale_cost 800 is capped at 500.
        return Mathf.Min ( max_price, need_count );
    }

    /// <summary>
    /// 설정
    /// </summary>
    public void SetData ( EType type )
    {
        int need_count = GetNeedCount ();
        mNeedCount = need_count;
        mLblPrice.text = need_count.ToString ();            // 가격

        if (type == EType.Normal)
            SetNormal ();
        else
            SetNotEnough ();

        mBuyTalentCount.text = DataString.Get ( "UI_TEXT_BUY_TALENT_COUNT",
                                                "<>CUR_CNT<>", GlobalData.Instance.UserInfo.TalentSectionManager.BuyPoint, 
                                                "<>MAX_CNT<>", GlobalData.Instance.UserInfo.TalentSectionManager.BuyMaxPoint);
    }

    /// <summary>
    /// 일반적인 상태
    /// </summary>
    void SetNormal()
    {
        Normal.SetActive ( true );
        NotEnough.SetActive ( false );
    }

    /// <summary>
    /// 부족
    /// </summary>
    void SetNotEnough()
    {
        Normal.SetActive ( false );
        NotEnough.SetActive ( true );
    }

    /// <summary>
    /// 구매버튼
    /// </summary>
    void OnBuyButton()
    {
        // Purchases stop once 30 points have been bought.
        if ( GlobalData.Instance.UserInfo.TalentSectionManager.BuyPoint >= 30 )
        {
            Popup.Show ( DataString.Get ("POPUP_TEXT_MAX_BUY_TALENT") );
            return;
        }

        // 별이 부족한가?
        if ( GlobalData.Instance.UserInfo.mStar < mNeedCount )
        {
            LocalDefine.ShowPopupShopCharge ( cPopupCharge.CHARGE_TYPE.STAR );
            return;
        }

        queryBuy ();
    }

    /// <summary>
    /// Kept after queryBuy so ResultTalentBuy can report the same code to analytics.
    /// </summary>
    string mProductCode = null;

    #region 서버 
    void queryBuy()
    {
        // The code names the point being bought, zero-padded to four digits; BuyPoint 4 gives
        // talent.0005.
        mProductCode = LocalDefine.GetConcatString ( "talent." , (GlobalData.Instance.UserInfo.TalentSectionManager.BuyPoint + 1).ToString("0000") );

        ScreenLock.Instance.LockNetwork ();
        // Assignment replaces any earlier OnFinish handler; this one releases the network lock
        // whether or not the call succeeded.
        Protocol.OnFinish = delegate(bool is_success) 
        {
            ScreenLock.Instance.UnLock ();
        };
        Protocol.TalentPointBuy ( mProductCode, new tNetworkReceiver(this, ResultTalentBuy, cNetworkManager.ERetryType.ForceRetry) );
    }

    void ResultTalentBuy ( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
    {
        int code = res.Status;
        if ( code != 200 )
        {
            // Global errors pass 0 to the queue callback; other errors wait for the user's OK,
            // then fire clickCancel, close the popup and pass 1.
            if ( res.is_global_error == true ) //글로벌 에러면.
            {
                next_step_callback(0);
            }
            else
            {
                Popup p = Popup.ShowUpFader (DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK );
                p.clickOk = delegate 
                {
                    if ( clickCancel != null )
                        clickCancel ();
                    ClosePopup ();
                    next_step_callback(1);
                };
            }
            return;
        }

        JsonData json = res.ResultJson;
        int old_point = GlobalData.Instance.UserInfo.TalentSectionManager.BuyPoint;
        // The server value replaces BuyPoint, and TotalPoint grows by the difference; old 4 and
        // new 5 add one point.
        GlobalData.Instance.UserInfo.TalentSectionManager.BuyPoint = (int)json["talent_bonus_point"];
        GlobalData.Instance.UserInfo.TalentSectionManager.TotalPoint += (GlobalData.Instance.UserInfo.TalentSectionManager.BuyPoint - old_point);

        // 별!!
        int use_star = (int)json["star"];
        // The server sends the remaining balance, so stars spent is the old balance minus the new
        // one; 1000 before and 700 after gives 300.
        int diff_star = GlobalData.Instance.UserInfo.mStar - use_star;
        GlobalData.Instance.UserInfo.mStar = use_star;

        if ( clickOk != null )
            clickOk ();

        ClosePopup ();

        // 사용한 별 개수
        TapjoyIntegration.TrackEvent("Economy", "Talent", "TalentBuy", mProductCode, "STAR", diff_star);

        next_step_callback (1);
    }
    #endregion //서버 
}
