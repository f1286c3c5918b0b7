using UnityEngine;

using System;

/// <summary>
/// Shows the current and next level of a talent and spends one point on it. At MaxPoint only the
/// max view is shown.
/// </summary>
public class cPopupTalentUpgrade : PopupBase
{
    /// <summary>
    /// 서버에서 특성 업그레이드 성공 시 실행
    /// </summary>
    public ResultHandler TalentUpgradeSuccessCallback;

    /// <summary>
    /// 이름
    /// </summary>
    public UILabel Name;

    /// <summary>
    /// 지금 단계
    /// </summary>
    public UILabel CurrentLevel;

    /// <summary>
    /// 지금 단계 아이콘
    /// </summary>
    public UISprite CurrentIcon;

    /// <summary>
    /// 지금 단계 설명
    /// </summary>
    public UILabel CurrentDesc;

    /// <summary>
    /// 다음 단계
    /// </summary>
    public UILabel NextLevel;

    /// <summary>
    /// 다음 단계 아이콘
    /// </summary>
    public UISprite NextIcon;

    /// <summary>
    /// 다음 단계 설명
    /// </summary>
    public UILabel NextDesc;

    /// <summary>
    /// 최대 단계
    /// </summary>
    public UILabel MaxLevel;

    /// <summary>
    /// 최대 단계 아이콘
    /// </summary>
    public UISprite MaxIcon;

    /// <summary>
    /// 최대 단계 설명
    /// </summary>
    public UILabel MaxDesc;

    /// <summary>
    /// 업그레이드 가능한 아이템묶음
    /// </summary>
    public GameObject UpgradeParent;

    /// <summary>
    /// 최대 포인트 달성한 아이템 묶음
    /// </summary>
    public GameObject MaxParent;

    /// <summary>
    /// 특성 정보 번호
    /// </summary>
    int mTalentInfoNo;

    /// <summary>
    /// 특성 
    /// </summary>
    cTalent mTalent;

    /// <summary>
    /// Awake가 호출됩니다
    /// </summary>
    public override void Awake()
    {
        base.Awake ();
    }

    /// <summary>
    /// Start가 호출됩니다. 모든 초기화가 끝난 후 호출됩니다.
    /// </summary>
    public override void Start()
    {
        base.Start ();

        // Input stays blocked until WaitFrameDrop calls back, and CreateFinished runs after the
        // unlock.
        ScreenLock.Instance.LockWithoutImg ();
        LocalDefine.WaitFrameDrop ( delegate
        {
            ScreenLock.Instance.UnLock ();
            CreateFinished ();
        });
    }

    /// <summary>
    /// 데이터 설정
    /// </summary>
    public void SetData(int talent_info_no)
    {
        mTalentInfoNo = talent_info_no;

        cTalentManager talent_manager = GlobalData.Instance.UserInfo.TalentSectionManager.CurrentTalentList;
        cTalent talent = talent_manager.GetTalent ( mTalentInfoNo );
        mTalent = talent;

        // An unknown talent number leaves every label unchanged.
        if (mTalent == null)
            return;

        Name.text = mTalent.Name;

        // Only exact equality selects the max view. Any other value uses the normal view, where
        // the next level is clamped to MaxPoint.
        if (mTalent.CurrentPoint == mTalent.MaxPoint)
        {
            SetMaxData ();
            SetMaxPoint ();
        }
        else
        {
            SetNormalData ();
            SetNormal ();
        }
    }

    // 옵션 설정
    void SetNormal()
    {
        if ( UpgradeParent != null )
            UpgradeParent.SetActive ( true );

        if ( MaxParent != null )
            MaxParent.SetActive ( false );
    }

    void SetMaxPoint()
    {
        if ( UpgradeParent != null )
            UpgradeParent.SetActive ( false );

        if ( MaxParent != null )
            MaxParent.SetActive ( true );
    }

    // 데이터 설정
    void SetNormalData()
    {
        int cur_point = mTalent.CurrentPoint;
        // At 2 of 5 the view shows 2 and then 3. At 5 of 5 both would be 5.
        int next_point = Mathf.Min ( (cur_point + 1), mTalent.MaxPoint);

        CurrentLevel.text = DataString.Get ( "UI_TALENT_POPUP_POINT", "<>CURRENT<>", (cur_point), "<>MAX<>", mTalent.MaxPoint);
        CurrentIcon.spriteName = mTalent.spriteName;
        CurrentDesc.text = cTalent.GetDesc ( mTalent.form, cur_point );

        NextLevel.text = DataString.Get ( "UI_TALENT_POPUP_POINT", "<>CURRENT<>", next_point, "<>MAX<>", mTalent.MaxPoint);
        NextIcon.spriteName = mTalent.spriteName;
        NextDesc.text = cTalent.GetDesc ( mTalent.form, next_point );
    }

    void SetMaxData()
    {
        int cur_point = mTalent.CurrentPoint;

        MaxLevel.text = DataString.Get ( "UI_TALENT_POPUP_POINT", "<>CURRENT<>", cur_point, "<>MAX<>", mTalent.MaxPoint);
        MaxIcon.spriteName = mTalent.spriteName;
        MaxDesc.text = cTalent.GetDesc ( mTalent.form, cur_point );
    }

    /// <summary>
    /// 업그레이드 버튼
    /// </summary>
    void OnUpgradeButton()
    {
        cTalentManager t_manager = GlobalData.Instance.UserInfo.TalentSectionManager.CurrentTalentList;
        // With no points left, the buy popup opens in the NotEnough state. Its clickOk also closes
        // this popup through Callback.
        if( t_manager.RemainPoint <= 0 )
        {
            // 구매창 열기
            GameObject prefab = LocalDefine.GetPopupPrefab ( "Popup_TalentBuy" );
            GameObject popup = NGUITools.AddChild ( UICamera.popupEventHandler.gameObject, prefab );
            cPopupTalentBuy pop = popup.GetComponent<cPopupTalentBuy> ();
            pop.SetData ( cPopupTalentBuy.EType.NotEnough );
            pop.clickOk = delegate
            {
                Callback ();
            };
            return;
        }

        // The point is added locally before any server reply. ResultTalentSave takes it back on a
        // non-global error.
        t_manager.AddTalent ( mTalentInfoNo );
        mTalent = t_manager.GetTalent ( mTalentInfoNo );
        // 변경된 특성 설정
        if (mTalent == null)
            return;

        queryUpgrade ( mTalentInfoNo );
    }

    #region 서버 연결
    /// <summary>
    /// 특성 업그레이드 하려고 합니다.
    /// </summary>
    /// <param name="talent_info_no">특성 정보 번호</param>
    void queryUpgrade( int talent_info_no )
    {
        ScreenLock.Instance.LockNetwork ();
        // The unlock waits for a frame drop. TalentUpgradeSuccessCallback runs only when the
        // protocol reports success.
        Protocol.OnFinish = delegate(bool is_success) 
        {
            LocalDefine.WaitFrameDrop ( () => 
                {
                    ScreenLock.Instance.UnLock (); 
                } );

            if (is_success && TalentUpgradeSuccessCallback != null)
                TalentUpgradeSuccessCallback();
        };
        Protocol.TalentApply ( (int)GlobalData.Instance.UserInfo.TalentSectionManager.CurrentSection, GlobalData.Instance.UserInfo.TalentSectionManager.CurrentTalentList, new tNetworkReceiver ( this, ResultTalentSave, cNetworkManager.ERetryType.ForceRetry ) );
    }

    void ResultTalentSave ( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
    {
        int code = res.Status;
        if ( code != 200 )
        {
            if ( res.is_global_error == true ) //글로벌 에러면.
            {
                next_step_callback(0);
            }
            else
            {
                Popup p = Popup.ShowUpFader (DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK );
                p.clickOk = delegate 
                {
                    // Undoes the point added in OnUpgradeButton before the popup closes.
                    mTalent.CurrentPoint--;
                    Callback ();
                    next_step_callback(1);
                };
            }
            return;
        }

        // 업그레이드 표시해줌.
        Callback ();
        SetData ( mTalentInfoNo );

        next_step_callback(1);
    }
    #endregion

    /// <summary>
    /// 콜백 호출
    /// </summary>
    void Callback()
    {
        // clickOk runs before the close, while this popup is still open.
        if ( clickOk != null )
            clickOk ();
        // 팝업 종료
        ClosePopup ();
    }
}
