/*
 * Confirmation popup for the high fusion of a base hero with material heroes. SetData stores the
 * heroes and fills the display slots. OnTouchConfirm either starts the fusion query directly or
 * first sends one costume-removal request per hero that is wearing a costume. Protocol.OnFinish is
 * set before those requests so the fusion runs only after the batch reports success, while
 * ResultUnSetCostume updates the local hero and costume after each reply. A successful fusion
 * closes this popup and opens the fusion play popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIAskHeroFusionHigh : PopupBase {

    public UITexture[] Face;
    public UISprite[] Grade;
    public UISprite[] BattleType;
    public UILabel[] Name;
    public UILabel[] Level;

    cHeroInfo mBaseHero = null;
    List<cHeroInfo> mMatHeroList = null;

    cPopupHeroDetailHeroMergePlay.showHeroDetailHeroMergeDelegate mPlayCallback = null;

    /// <summary>
    /// A null play_callback keeps any callback set by an earlier call instead of clearing it.
    /// </summary>
    public void SetData( cHeroInfo base_hero, List<cHeroInfo> mat_hero_list, cPopupHeroDetailHeroMergePlay.showHeroDetailHeroMergeDelegate play_callback = null )
    {
        if ( play_callback != null )
        {
            mPlayCallback = play_callback;
        }

        mBaseHero = base_hero;
        mMatHeroList = mat_hero_list;
        
        BuildUI();
    }

    /// <summary>
    /// Slot 0 holds the base hero and slot i+1 the i-th material, so every UI array needs at least
    /// one more entry than the material list.
    /// </summary>
    private void BuildUI()
    {
        SetUIHero( 0, mBaseHero );

        for ( int i = 0; i < mMatHeroList.Count; ++i )
        {
            SetUIHero( i + 1, mMatHeroList[i] );
        }
    }

    /// <summary>
    /// A null hero hides the face, grade and battle type and blanks both texts; otherwise every
    /// field is filled from the hero and its costume.
    /// </summary>
    private void SetUIHero( int i, cHeroInfo hero )
    {
        if ( hero == null )
        {
            Face[i].gameObject.SetActive( false );
            Grade[i].gameObject.SetActive( false );
            BattleType[i].gameObject.SetActive( false );

            Name[i].text = string.Empty;
            Level[i].text = string.Empty;
        }
        else
        {    
            Face[i].mainTexture = Util.getFaceTex(hero.hero_data, hero.CostumeInfo.costume_info_no);

            Grade[i].spriteName = hero.getIconGradeforHeroEvo1();
            Grade[i].MakePixelPerfect();

            BattleType[i].spriteName = hero.getIconBattleType3();

            Name[i].text = hero.hero_data.name;
            Level[i].text = "Lv." + hero.getUILevel();
        }
    }

    private void OnTouchConfirm()
    {
        List<cHeroInfo> m_cost_costume_hero = new List<cHeroInfo>();

        // 하위 영웅의 의상이 착용중이면 탈착 후 합성
        if ( mBaseHero.CostumeInfo.IsWearing )
        {
            m_cost_costume_hero.Add( mBaseHero );
        }

        for ( int i = 0; i < mMatHeroList.Count; ++i )
        {
            if ( mMatHeroList[i].CostumeInfo.IsWearing )
            {
                m_cost_costume_hero.Add( mMatHeroList[i] );
            }
        }
        
        if ( m_cost_costume_hero.Count <= 0 )
        {
            // 합성 쿼리
            QueryFusionHigh();
        }
        else
        {
            ScreenLock.Instance.LockNetwork();
            // The screen unlocks when the batch finishes, and the fusion query runs only when the
            // batch succeeded.
            Protocol.OnFinish = ( bool is_success ) => 
            {
                ScreenLock.Instance.UnLock();

                if ( is_success == true )
                {
                    // 합성 쿼리
                    QueryFusionHigh();
                }
            };

            for ( int i = 0; i < m_cost_costume_hero.Count; ++i )
            {
                Protocol.UnSetCostume( m_cost_costume_hero[i].hero_no, new tNetworkReceiver( this, ResultUnSetCostume, cNetworkManager.ERetryType.ForceRetry ) );
            }
        }
    }

    /// <summary>
    /// Status 200 means success. A global error reports 0 at once, and any other error reports 0
    /// after the player closes the error popup. On success, mercenary_no and costume_no from the
    /// reply locate the hero and costume, each is cleared locally when found, and 1 continues the
    /// queue.
    /// </summary>
    private void ResultUnSetCostume( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
    {
        int statusCode = res.Status;
        if ( statusCode != 200 )
        {
            if ( res.is_global_error == true )
            {
                next_step_callback( 0 );
                return;
            }

            Popup popup = Popup.ShowUpFader( DataString.Get( "NETWORK_ERROR_NOTICE" ), DataString.GetNetErrMsg( res ), Popup.Type.OK );
            popup.clickOk = () => 
            {
                next_step_callback( 0 );
            };
            return;
        }

        LitJson.JsonData json = res.ResultJson;

        int hero_no = (int)json["mercenary_no"];
        int costume_info_no = (int)json["costume_no"];

        cHeroInfo user_hero = GlobalData.Instance.UserInfo.GetHero( hero_no );
        tCostumeData my_costume_data = cCostumeManager.Instance.GetMyCostume( costume_info_no );

        // 영웅의 데이터 변경
        if( user_hero != null )
        {
            user_hero.UnSetCostume();
        }

        if(my_costume_data != null)
        {
            // 의상 정보 초기화
            my_costume_data.UpdateUseHeroData( 0 );
            my_costume_data.UpdateStatus( tCostumeData.eStatus.Active );
        }

        next_step_callback( 1 );
    }

    // 합성 쿼리
    private void QueryFusionHigh()
    {
        // Only a Success result continues to the play popup; any other result leaves this popup
        // open.
        cHeroDetailManager.Instance.HeroFusion.OnHeroFusionHigh( ( cHeroFusionController.EResult result, cHeroInfo new_hero, int refund_red_ball_cnt ) => 
        {
            if ( result == cHeroFusionController.EResult.Success )
            {
                DoHeroFusionHighPlay( new_hero, refund_red_ball_cnt );
            }
        } );
    }

    private void DoHeroFusionHighPlay( cHeroInfo new_hero, int refund_red_ball_cnt )
    {
        // 합성 연출
        {
            ClosePopup();

            GameObject prefab = LocalDefine.GetPopupPrefab( "Popup_HeroDetailHeroFusionHighPlay" );
            GameObject inst = NGUITools.AddChild( null, prefab );    // 이벤트 처리 다음에 하기 위해

            cUIHeroDetailHeroFusionHighPlay new_popup = inst.GetComponent<cUIHeroDetailHeroFusionHighPlay>();
            // Passes the pre-fusion base hero alongside the new hero, the materials and the
            // refunded count.
            new_popup.SetData( mBaseHero, new_hero, mMatHeroList, refund_red_ball_cnt, true, mPlayCallback );
        }
    }
}
