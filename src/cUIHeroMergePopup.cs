/*
 * Confirmation popup for merging two heroes or running a normal fusion. SetData stores the base
 * and material heroes, fills the title, question and warning labels for the chosen mode, and shows
 * both heroes in slots 0 and 1. On confirm, either hero that is wearing a costume first has it
 * removed through server requests, and the merge or fusion runs only once the protocol reports
 * success. A merge whose base hero_no is -999 instead goes through a direct coupon request, and
 * the reply reaches a handler registered under "coupon_query_result". Each successful path closes
 * this popup and spawns a separate play popup, passing the stored callback on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
public class cUIHeroMergePopup : PopupBase
{
    public enum EAskType
    {
        Merge,
        FusionNormal,
    }

    /// <summary>
    /// Slot 0 holds the base hero and slot 1 the material; every UI array here is sized 2, so
    /// setHero accepts only indices 0 and 1.
    /// </summary>
    public cHeroInfo[] mHero = new cHeroInfo[2];
    public UITexture[] mFace = new UITexture[2];
    public UISprite[] mGrade = new UISprite[2];
    public UISprite[] mBattleType = new UISprite[2];
    public UILabel[] mName = new UILabel[2];
    public UILabel[] mLevel = new UILabel[2];
    public UILabel  Title;
    public UILabel Ask;
    public UILabel Desc;

    /// <summary>
    /// Set by SetData and read by every confirm path; mHeroBase and mHeroMat are dereferenced there
    /// without null checks, so SetData must run with both heroes before the confirm button is used.
    /// </summary>
    private EAskType mAskType;
    private cHeroInfo mHeroBase;
    private cHeroInfo mHeroMat;

    /// <summary>
    /// Kept across SetData calls when a later call passes null, and handed to whichever play popup
    /// is spawned.
    /// </summary>
    private cPopupHeroDetailHeroMergePlay.showHeroDetailHeroMergeDelegate mPlayCallback;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
        // Input stays locked, without the lock image, until the frame wait ends; then the lock is
        // released and CreateFinished runs.
        ScreenLock.Instance.LockWithoutImg();
        LocalDefine.WaitFrameDrop(() =>
        {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }

    public void SetData( EAskType ask_type, cHeroInfo hero_base, cHeroInfo hero_mat, cPopupHeroDetailHeroMergePlay.showHeroDetailHeroMergeDelegate callback = null )
    {
        // A null callback leaves any previously stored one in place rather than clearing it.
        if( callback != null ) 
        {
            mPlayCallback = callback;
        }

        mAskType = ask_type;
        mHeroBase = hero_base;
        mHeroMat = hero_mat;

        BuildDesc();

        setHero( 0, hero_base );
        setHero( 1, hero_mat );

    }

    void BuildDesc()
    {
        // An ask type outside the two cases leaves the labels as they were.
        switch( mAskType )
        {
        case EAskType.Merge:
            Title.text = DataString.Get( "UI_LABEL_HERO_MERGE_START" );
            Ask.text = DataString.Get( "UI_LABEL_HERO_MERGE_ASK" );
            Desc.text = DataString.Get( "UI_LABEL_MERGE_WARNING" );
            break;
        case EAskType.FusionNormal:
            Title.text = DataString.Get( "UI_LABEL_HERO_FUSION_START" );
            Ask.text = DataString.Get( "UI_LABEL_HERO_FUSION_ASK" );
            Desc.text = DataString.Get( "UI_LABEL_FUSION_WARNING" );
            break;
        }
    }

    private void OnTouchConfirm()
    {
        switch( mAskType )
        {
        case EAskType.Merge: // 영웅 진화
            DoHeroMerge();
            break;
        case EAskType.FusionNormal: // 영웅 환생            
            CheckQueryFusionNormal();
            break;
        }
    }

    #region 영웅 환생
    private void CheckQueryFusionNormal()
    {
        // Each hero wearing a costume is added here, so the list holds zero, one or two entries.
        List<cHeroInfo> unset_list = new List<cHeroInfo>();
        
        if( mHeroBase.CostumeInfo.IsWearing )
        {
            unset_list.Add( mHeroBase );
        }

        if( mHeroMat.CostumeInfo.IsWearing )
        {
            unset_list.Add( mHeroMat );
        }

        if( unset_list.Count <= 0 )
        {
            // 로컬 만 처리
            DoHeroFusionNormal();
        }
        else
        {
            // The completion handler is installed before the unset requests are queued, and fusion
            // runs only from it on success; on failure the lock is released and nothing else
            // happens.
            ScreenLock.Instance.LockNetwork();
            // 서버로 처리해줘야 한다.
            Protocol.OnFinish = delegate (bool is_success)
            {
                ScreenLock.Instance.UnLock();
                if( is_success )
                {
                    DoHeroFusionNormal();
                }
            };

            for( int i = 0; i < unset_list.Count; ++i )
            {
                // Each request is sent with forced retry, and its reply is applied by
                // ResultUnSetCostume, which reports 1 or 0 to the queue.
                Protocol.UnSetCostume( unset_list[ i ].hero_no, new tNetworkReceiver( this, ResultUnSetCostume, cNetworkManager.ERetryType.ForceRetry ) );
            }
            
        }
    }

    void DoHeroFusionNormal()
    {
        // The controller reports a result, the new hero and a refund count; only Success moves on
        // to the play popup, and any other result leaves this popup open.
        cHeroDetailManager.Instance.HeroFusion.OnHeroFusionNormal( delegate(cHeroFusionController.EResult result, cHeroInfo new_hero, int refund_red_ball_cnt)
        {
            if( result == cHeroFusionController.EResult.Success )
            {                
                DoHeroFusionNormalPlay( new_hero, refund_red_ball_cnt );
            }
        } );
    }
    #endregion

    #region 영웅 진화

    void DoHeroMerge()
    {
        // A base hero_no of -999 takes the coupon route instead of the merge protocol, and the
        // costume check is skipped for it.
        if( mHeroBase.hero_no == -999 )
        {
            SendTutoMergeProtocol();
        }
        else
        {
            CheckQueryMerge();
        }
    }

    private void CheckQueryMerge()
    {
        // Same costume gate as CheckQueryFusionNormal, but success leads to SendMergeProtocol.
        List<cHeroInfo> unset_list = new List<cHeroInfo>();

        if( mHeroBase.CostumeInfo.IsWearing )
        {
            unset_list.Add( mHeroBase );
        }

        if( mHeroMat.CostumeInfo.IsWearing )
        {
            unset_list.Add( mHeroMat );
        }

        if( unset_list.Count <= 0 )
        {
            // 로컬 만 처리
            SendMergeProtocol();
        }
        else
        {
            ScreenLock.Instance.LockNetwork();
            // 서버로 처리해줘야 한다.
            Protocol.OnFinish = delegate( bool is_success )
            {
                ScreenLock.Instance.UnLock();
                if( is_success )
                {
                    SendMergeProtocol();
                }
            };

            for( int i = 0; i < unset_list.Count; ++i )
            {
                Protocol.UnSetCostume( unset_list[ i ].hero_no, new tNetworkReceiver( this, ResultUnSetCostume, cNetworkManager.ERetryType.ForceRetry ) );
            }
        }
    }

    /// <summary>
    /// Applies one unset-costume reply. A non-200 status with a global error reports 0 at once, and
    /// other failures report 0 only after the error popup's OK. On success, the hero named by
    /// mercenary_no loses its costume and the costume named by costume_no is set to hero 0 and
    /// Active; each step is skipped if its lookup returns null.
    /// </summary>
    private void ResultUnSetCostume(tResult res,cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int iStatus = res.Status;

        if( iStatus != 200 )
        {
            if( res.is_global_error )
            {
                next_step_callback( 0 );
                return;
            }
            Popup popup = Popup.ShowUpFader( DataString.Get( "NETWORK_ERROR_NOTICE" ), DataString.GetNetErrMsg( res ), Popup.Type.OK );
            popup.clickOk = delegate()
            {
                next_step_callback( 0 );
            };

            return;
        }

        JsonData json_data = res.ResultJson;

        int merc_no = (int)json_data[ "mercenary_no" ];
        int costume_no = (int)json_data[ "costume_no" ];

        cHeroInfo wear_hero = GlobalData.Instance.UserInfo.GetHero( merc_no );
        tCostumeData costume = cCostumeManager.Instance.GetMyCostume( costume_no );

        if( wear_hero != null )
        {
            wear_hero.UnSetCostume();
        }

        if( costume != null )
        {
            costume.UpdateUseHeroData(0);
            costume.UpdateStatus( tCostumeData.eStatus.Active );
        }

        next_step_callback( 1 );
    }

    /// <summary>
    /// Only relays success or failure to the queue, with the same error handling as
    /// ResultUnSetCostume and no local changes.
    /// </summary>
    private void ResultRegistLeaderHero( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
    {
        int iStatus = res.Status;

        if( iStatus != 200 )
        {
            if( res.is_global_error )
            {
                next_step_callback( 0 );
                return;
            }
            Popup popup = Popup.ShowUpFader( DataString.Get( "NETWORK_ERROR_NOTICE" ), DataString.GetNetErrMsg( res ), Popup.Type.OK );
            popup.clickOk = delegate()
            {
                next_step_callback( 0 );
            };

            return;
        }

        next_step_callback( 1 );

    }

    /// <summary>
    /// Same as ResultRegistLeaderHero: no data is read, and only 1 or 0 goes to the queue.
    /// </summary>
    private void ResultSaveParty( tResult res ,cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int iStatus = res.Status;

        if( iStatus != 200 )
        {
            if( res.is_global_error )
            {
                next_step_callback( 0 );
                return;
            }
            Popup popup = Popup.ShowUpFader( DataString.Get( "NETWORK_ERROR_NOTICE" ), DataString.GetNetErrMsg( res ), Popup.Type.OK );
            popup.clickOk = delegate()
            {
                next_step_callback( 0 );
            };

            return;
        }

        next_step_callback( 1 );
    }

    private void SendTutoMergeProtocol()
    {
        // The handler is registered before the request is sent because ResultUseCouponWithDirect
        // runs it by key; a null or empty param marks the failure case.
        cDelegateManager.Instance.AddDelegate( "coupon_query_result", ( object[] param ) =>
        {
            if( param == null || param.Length == 0 )
            {
                // Without reward data, both source heroes are removed locally, and a new cHeroInfo
                // numbered -9999 from hero data 1001 is shown as the result.
                GlobalData.Instance.UserInfo.RemoveHero( mHeroBase.hero_no );
                GlobalData.Instance.UserInfo.RemoveHero( mHeroMat.hero_no );

                cHeroInfo hero = new cHeroInfo( -9999, cDataUtil.GetDataFormHero(1001) );
                DoHeroMergePlay( hero, 0 );
            }
            else
            {
                JsonData json_data = param[ 0 ] as JsonData;
                JsonData coupon_reward = json_data[ "coupon_reward_list" ];

                // Only the first entry of coupon_reward_list is read; its target_no and
                // target_info_no become the new hero's number and info number, and the refund
                // passed on is 0.
                int target_no = (int)coupon_reward[ 0 ][ "target_no" ];
                int target_info_no = (int)coupon_reward[ 0 ][ "target_info_no" ];

                MergeResult( target_no, target_info_no, 0 );
            }
        } );

        string code = GetTutoCouponCode();

        ScreenLock.Instance.LockNetwork();
        // This handler only releases the lock; the result work happens in
        // ResultUseCouponWithDirect and the registered handler.
        Protocol.OnFinish = delegate( bool is_success )
        {
            ScreenLock.Instance.UnLock();
            if( is_success )
            {
            }
        };

        Protocol.UseCouponWithDirect( code, new tNetworkReceiver( this, ResultUseCouponWithDirect, cNetworkManager.ERetryType.ForceRetry ) );
    }

    private void ResultUseCouponWithDirect( tResult res ,cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int iStatus = res.Status;

        if( iStatus != 200 )
        {
            // On failure, a registered handler takes priority: it is run with no data, which drops
            // into the local fallback, and no error popup is shown.
            if( cDelegateManager.Instance.IsContainDelegate( "coupon_query_result" ) )
            {
                cDelegateManager.Instance.RunDelegate( "coupon_query_result", true, null );
                next_step_callback( 0 );
                return;
            }

            if( res.is_global_error )
            {
                next_step_callback( 0 );
                return;
            }
            Popup popup = Popup.ShowUpFader( DataString.Get( "NETWORK_ERROR_NOTICE" ), DataString.GetNetErrMsg( res ), Popup.Type.OK );
            popup.clickOk = delegate()
            {
                next_step_callback( 0 );
            };

            return;
        }

        JsonData json_data = res.ResultJson;

        // The reply json goes to the handler, which reads it as its first parameter.
        cDelegateManager.Instance.RunDelegate( "coupon_query_result", true, json_data );
        next_step_callback( 1 );
    }

    private string GetTutoCouponCode()
    {
        string[] COUPON = new string[] { "TUTO_MER_COMP_COUPON_CH", "TUTO_MER_COMP_COUPON_NO", "TUTO_MER_COMP_COUPON_HO" };
        int step1_no = 0;
        cUserInfo user = GlobalData.Instance.UserInfo;

        // Maps lordInfoNo onto the three codes cyclically: 1 gives index 0, 2 gives 1, 3 gives 2
        // and 4 wraps to 0. Values below 1 give a negative remainder in C#, so lordInfoNo is
        // expected to be at least 1.
        step1_no = ( user.LordInfo.Form.lordInfoNo - 1 ) % 3;

        return COUPON[ step1_no ];
    }

    private void SendMergeProtocol()
    {
        ScreenLock.Instance.LockNetwork();
        // The handler here only releases the lock; the result work happens in ResultHeroMerge.
        Protocol.OnFinish = delegate( bool is_success )
        {
            ScreenLock.Instance.UnLock();
            if( is_success )
            {
            }
        };
        Protocol.HeroMerge( mHeroBase.hero_no, mHeroMat.hero_no, new tNetworkReceiver( this, ResultHeroMerge, cNetworkManager.ERetryType.ForceRetry ) );
    }

    private void ResultHeroMerge(tResult res,cNetworkManager.NextQueueDelegate next_step_callback)
    {
        // The lock is released on entry, so it is already off when an error popup appears.
        ScreenLock.Instance.UnLock();
        int iStatus = res.Status;
        if( iStatus != 200 )
        {
            if( res.is_global_error )
            {
                next_step_callback( 0 );
                return;
            }
            Popup popup = Popup.ShowUpFader( DataString.Get( "NETWORK_ERROR_NOTICE" ), DataString.GetNetErrMsg( res ), Popup.Type.OK );
            popup.clickOk = delegate()
            {
                next_step_callback( 0 );
            };

            return;
        }

        JsonData json_data = res.ResultJson;

        int mercenary_info_no = Util.ParseInt( json_data[ "mercenary_info_no" ] );
        int mercenary_no = Util.ParseInt( json_data[ "mercenary_no" ] );

        // Gold is overwritten with the server's total rather than adjusted locally.
        GlobalData.Instance.UserInfo.mGold = Util.ParseInt( json_data[ "current_gold" ] );

        int refund_red_ball_cnt = Util.ParseInt( json_data[ "refund_red_ball_cnt" ] );
        int current_red_ball_cnt = Util.ParseInt( json_data[ "current_red_ball_cnt" ] );
        int red_ball_no = Util.ParseInt( json_data[ "red_ball_no" ] );

        // 로컬 레드볼 개수
        if( GlobalData.Instance.UserInfo != null )
        {
            // The red ball count is set to the server's current_red_ball_cnt. An existing
            // SKILL_EXP_POINT item gets the new count; when none exists, one is added under
            // red_ball_no only if the count is positive.
            cItemInfo item_info = GlobalData.Instance.UserInfo.GetItemByItemType( cItemInfo.EItemType.SKILL_EXP_POINT );

            if( item_info == null )
            {
                if( current_red_ball_cnt > 0 )
                {
                    GlobalData.Instance.UserInfo.AddItem( red_ball_no, 50006, current_red_ball_cnt );
                }
            }
            else
            {
                item_info.mCount = current_red_ball_cnt;
            }
        }

        cHeroManagement2D.IsChangeParty = false;

        MergeResult( mercenary_no, mercenary_info_no, refund_red_ball_cnt );
        next_step_callback( 1 );
    }

    void MergeResult( int hero_no, int hero_info_no, int refund_red_ball_cnt )
    {
        // Both source heroes are removed before the new one is added, using the numbers stored by
        // SetData.
        GlobalData.Instance.UserInfo.RemoveHero( mHeroBase.hero_no );
        GlobalData.Instance.UserInfo.RemoveHero( mHeroMat.hero_no );

        cHeroInfo hero = GlobalData.Instance.UserInfo.AddNewHero( hero_no, hero_info_no );
        // The next strengthen exp is recomputed by GetStrenthenExp from 0, the hero data's
        // strengthen_exp_rate and its grade.
        hero.UpgradeLevelInfo.mNextStrengthenExp = GameData.Instance.mLevelUpExp.GetStrenthenExp( 0, hero.hero_data.strengthen_exp_rate, hero.hero_data.grade );

        DoHeroMergePlay( hero, refund_red_ball_cnt );
    }

    void DoHeroMergePlay( cHeroInfo new_hero, int refund_red_ball_cnt )
    {
        // This popup closes first; the play popup is then instantiated from its prefab through
        // NGUITools.AddChild with a null parent.
        this.ClosePopup();

        GameObject origin_obj = LocalDefine.GetPopupPrefab( "Popup_HeroDetailHeroMergePlay" );
        GameObject merge_play_obj = NGUITools.AddChild( null, origin_obj );

        cPopupHeroDetailHeroMergePlay play = merge_play_obj.GetComponent<cPopupHeroDetailHeroMergePlay>();
        // The flag comes from the base hero's grade before the merge; for example, grade 5 gives
        // true and grade 4 gives false.
        bool is5star = (mHeroBase.hero_data.grade == 5);

        if( mPlayCallback != null )
        {
            play.setData( mHeroBase, new_hero, mHeroMat, refund_red_ball_cnt, is5star, mPlayCallback );
        }
        else
        {
            play.setData( mHeroBase, new_hero, mHeroMat, refund_red_ball_cnt, is5star, null );
        }
    }

    #endregion

    #region 환생
    void DoHeroFusionNormalPlay( cHeroInfo new_hero, int refund_red_ball_cnt )
    {
        this.ClosePopup();

        GameObject origin_obj = LocalDefine.GetPopupPrefab( "Popup_HeroDetailHeroFusionNormalPlay" );
        GameObject fusion_play_obj = NGUITools.AddChild( null, origin_obj );

        cUIHeroDetailHeroFusionNormalPlay play = fusion_play_obj.GetComponent<cUIHeroDetailHeroFusionNormalPlay>();

        // The fusion play popup always receives true where the merge path passes the grade-based
        // flag.
        play.SetData( mHeroBase, new_hero, mHeroMat, refund_red_ball_cnt, true, mPlayCallback );
    }
    #endregion

    public void setHero( int i, cHeroInfo hero )
    {
        mHero[ i ] = hero;
        // A null hero hides the face, grade and battle-type icons and clears the name and level
        // labels.
        if( hero == null )
        {
            mFace[ i ].gameObject.SetActive( false );
            mGrade[ i ].gameObject.SetActive( false );
            mBattleType[ i ].gameObject.SetActive( false );
            mName[ i ].text = string.Empty;
            mLevel[ i ].text = string.Empty;
        }
        else
        {

            // The face texture is looked up from the hero data together with the worn
            // costume_info_no.
            mFace[ i ].mainTexture = Util.getFaceTex( mHero[ i ].hero_data, mHero[ i ].CostumeInfo.costume_info_no );
            mGrade[ i ].spriteName = mHero[ i ].getIconGradeforHeroEvo1();
            // MakePixelPerfect resizes the grade sprite to the native size of its newly assigned
            // sprite.
            mGrade[ i ].MakePixelPerfect();

            mBattleType[ i ].spriteName = mHero[ i ].getIconBattleType3();

            mName[ i ].text = mHero[ i ].hero_data.name;
            mLevel[ i ].text = "Lv." + mHero[ i ].getUILevel();
        }
    }

	private void doClose()
	{
		this.ClosePopup();
	}
    
    public override void ClosePopup()
    {
        base.ClosePopup();
    }
}
