/*
 * Popup that resets all talent points of the current section for a fixed star cost. SetData shows
 * the count and price, OnInitButton checks the balance and sends the reset, and
 * ResultInitTalentPoint applies the server's star balance, clears the talent list and temporary
 * points, then closes.
 */
using UnityEngine;

public class cPopupTalentInit : PopupBase
{
    /// <summary>
    /// Used both for the shown price and for the client-side balance check, while the tracked
    /// amount comes from the server's use_star.
    /// </summary>
    private const int TALENT_REFRESH_COST = 100;

    /// <summary>
    /// UI - 텍스트
    /// </summary>
    public UILabel Desc;

    /// <summary>
    /// UI - 텍스트
    /// </summary>
    public UILabel mLblPrice;

    /// <summary>
    /// Awake가 호출됩니다
    /// </summary>
    public override void Awake()
    {
        base.Awake ();
    }

    /// <summary>
    /// 설정
    /// </summary>
    public void SetData ( int talent_count /* 지금 찍혀있는 특성 개수 */ )
    {
        Desc.text = DataString.Get ("UI_TALENT_POPUP_INIT_DESC", "<>COUNT<>", talent_count.ToString ());
        mLblPrice.text = LocalDefine.GetConcatString ( TALENT_REFRESH_COST, " ", DataString.Get ("UI_TEXT_WASTE") );
    }

    /// <summary>
    /// 버튼선택
    /// </summary>
    void OnInitButton()
    {
        // With fewer than 100 stars the charge shop opens instead and no request is sent.
        if ( GlobalData.Instance.UserInfo.mStar < TALENT_REFRESH_COST )
        {
            LocalDefine.ShowPopupShopCharge ( cPopupCharge.CHARGE_TYPE.STAR );
            return;
        }

        queryInitTalent ();
    }

    /// <summary>
    /// 초기화 특성-서버
    /// </summary>
    void queryInitTalent()
    {
        // Only the current section is reset; its enum value is sent as a number.
        int section_no = (int)GlobalData.Instance.UserInfo.TalentSectionManager.CurrentSection;

        ScreenLock.Instance.LockNetwork ();
        Protocol.OnFinish = delegate(bool is_success) 
        {
            ScreenLock.Instance.UnLock ();
        };
        Protocol.TalentInit ( section_no, new tNetworkReceiver(this,ResultInitTalentPoint, cNetworkManager.ERetryType.ForceRetry) );
    }

    void ResultInitTalentPoint ( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
    {
        int code = res.Status;
        if ( code != 200 )
        {
            // Global errors pass 0 to the queue callback; otherwise the OK button fires
            // clickCancel, closes the popup and passes 1, leaving local stars and talents
            // untouched.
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

        int current_star = (int)res.ResultJson ["current_star"];
        int use_star = (int)res.ResultJson ["use_star"];

        // The balance is set to the server's current_star, not reduced locally by the cost.
        GlobalData.Instance.UserInfo.mStar = current_star;              // 별초기화
        GlobalData.Instance.UserInfo.TalentSectionManager.CurrentTalentList.Init();     // 전체 초기화
        GlobalData.Instance.UserInfo.TalentSectionManager.AllReSetTempPoint ();         // 임시 포인트 초기화

        // 확인버튼 콜백 호출
        if ( clickOk != null )
            clickOk ();

        ClosePopup ();

        // 사용한 별 개수
        TapjoyIntegration.TrackEvent("Economy", "Talent", "InitTalent", string.Empty, "STAR", use_star);

        next_step_callback (1);
    }
}
