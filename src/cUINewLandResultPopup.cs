/*
 * Result screen for new-land battles (plunder, occupy and reclaim) and their replays. A caller
 * runs exactly one SetData* method between Awake and Start. That method sets mAttackType, fills
 * the labels, the axes and the reward boxes, and works out mGetExpValue. Start then runs
 * StartAnimation, which plays the clip for the attack type. If there is an exp gain, it tweens the
 * home-land exp bar from the previous total through ExpChangeUpdate; otherwise it goes straight to
 * AnimationAfter. AnimationAfter plays the closing clip, locks input briefly and then calls
 * CreateFinished.
 */
using System.Collections;
using UnityEngine;

public class cUINewLandResultPopup : cGameResultPopupBase
{
    public UISprite ChangeImageLabel1;
    public UISprite ChangeImageLabel2;
    public UILabel LaneName;
    public UILabel LandGrade;

    public UILabel MakeResourceTitle;
    
    public UILabel AttackHP;

    public UISprite ResourceIcon;

    public GameObject[] Axe;
    public GameObject[] AxeEffect;

    public UILabel EmptyText;
    public UILabel ReplayOmitText;
    
    public UIGrid Grid;

    public GameObject Result_Effect;
    
    public GameObject[] RewardBoxParent;

    public cUIMissionRewardBoxNew[] RewardBox;

    public UILabel HomeLandLevel;
    public GameObject HomeLandExpParent;
    public UISlider HomeLandExpSlider;
    public UILabel HomeLandExpPercent;
    public UILabel HomeLandExpValue;

    public UILabel mLblRewardInfo;
    public GameObject mRewardInfoObject;
    public GameObject mHelpBtnObject;

    /// <summary>
    /// Counts the reward boxes activated by addRewardBox and is also the next free slot.
    /// StartAnimation and ShowResultEffect read it as the number of boxes in use.
    /// </summary>
    private int mRewardBoxIndex = 0;
    /// <summary>
    /// Exp gained in this battle. It stays 0 for hot-land battles and replays, which makes
    /// StartAnimation skip the exp tween.
    /// </summary>
    private int mGetExpValue = 0;
    
    /// <summary>
    /// Must be set by a SetData* call before Start runs, because StartAnimation picks its clip from
    /// this value.
    /// </summary>
    private AttackResultType mAttackType = AttackResultType.Plunder;

    /// <summary>
    /// Set true only by ShowReal, through OnAnimationPause. StartAnimation clears it after each
    /// clip.
    /// </summary>
    private bool mAnimationComplete = false;

    private bool IsPlunderUI = true;

    /// <summary>
    /// Each replay value plays the same clip as its live counterpart. ShowResultEffect treats
    /// Replay_Plunder separately.
    /// </summary>
    enum AttackResultType
    {
        Plunder,
        Occupy,
        Reclaim,

        Replay_Plunder,
        Replay_Occupy,
        Replay_Reclaim,
    }

    public override void Awake()
    {
        base.Awake();

        // Hides every reward box parent, so only those activated later by addRewardBox become
        // visible.
        initRewardBox();

        if( mHelpBtnObject != null )
        {
            mHelpBtnObject.SetActive( false );
        }

        if( Result_Effect != null )
        {
            // The effect is enabled once and then disabled in the same call, so it ends hidden
            // until ShowResultEffect turns it on.
            Result_Effect.SetActive( true );
            Result_Effect.SetActive( false );
        }

        for( int i=0; i<Axe.Length; i++ )
        {
            Axe[ i ].SetActive( false );
        }

        for( int i=0; i<AxeEffect.Length; i++ )
        {
            AxeEffect[ i ].SetActive( false );
        }

        // WaitForSeconds in StartAnimation uses scaled time. If the time scale were left at 0 from
        // the battle, those waits would never finish.
        Time.timeScale = 1.0f;
        HideInfo();
    }

    public override void Start()
    {
        base.Start();
    
        // Unity calls Start after Awake and after any SetData* call made right after
        // instantiation, so mAttackType is already set when the coroutine reads it.
        StartCoroutine( StartAnimation() );
    }

    private bool IsFinalStageWithWorld()
    {
        DataFormStage dataForm = GlobalStageSetting.Instance().GetStage();            
        DataFormStage dataForm_Next = GameData.Instance.mStages.GetNextStage( dataForm );
        // True when there is no next stage, or when the next stage belongs to a different
        // field_info_no.
        if( dataForm_Next == null || dataForm.field_info_no != dataForm_Next.field_info_no )
        {
            return true;
        }
        return false;
    }

    private bool IsSecretDungeon()
    {
        DataFormStage dataForm = GlobalStageSetting.Instance().GetStage();
        if( LocalDefine.IsSecretStage( dataForm.type ) )
        {
            return true;
        }
        return false;
    }

    private void OnAnimationPause()
    {
        ShowReal();
    }

    private void ShowReal()
    {
        mAnimationComplete = true;
    }

    /// <summary>
    /// Each case waits for the full clip length before continuing. Only the plunder path shows
    /// reward boxes and plays a second clip.
    /// </summary>
    private IEnumerator StartAnimation()
    {
        switch( mAttackType )
        {
            case AttackResultType.Plunder:
            case AttackResultType.Replay_Plunder:
                {
                    AnimationClip clip = GetComponent<Animation>().GetClip( "mission_result_win_plunder" );
                    GetComponent<Animation>().Play( "mission_result_win_plunder" );
                    AnimationState state =  GetComponent<Animation>()[ "mission_result_win_plunder" ];
                    state.speed = 1.0f;
                    yield return new WaitForSeconds( clip.length );
                    // Only slots filled by addRewardBox are visited. Slots whose parent is
                    // inactive are skipped.
                    for( int i=0; i<mRewardBoxIndex; i++ )
                    {
                        if( RewardBoxParent[ i ].activeSelf == false )
                        {
                            continue;
                        }

                        RewardBox[ i ].ShowAnimation();
                    }
            
                    mAnimationComplete = false;

                    {
                        clip = GetComponent<Animation>().GetClip( "mission_result_win_new_2" );
                        GetComponent<Animation>().Play( "mission_result_win_new_2" );
                        state =  GetComponent<Animation>()[ "mission_result_win_new_2" ];
                        state.speed = 1.0f;
                        yield return new WaitForSeconds( clip.length );
                    }

                    // Runs over the whole RewardBox array, including boxes that were never
                    // activated.
                    for( int i=0; i<RewardBox.Length; i++ )
                    {
                        RewardBox[ i ].setRewardTypeBox( false );
                    }
                }
                break;
            
            case AttackResultType.Occupy:
            case AttackResultType.Replay_Occupy:
                {
                    AnimationClip clip = GetComponent<Animation>().GetClip( "mission_result_win_plunder Occupat" );
                    GetComponent<Animation>().Play( "mission_result_win_plunder Occupat" );
                    AnimationState state =  GetComponent<Animation>()[ "mission_result_win_plunder Occupat" ];
                    state.speed = 1.0f;
                    yield return new WaitForSeconds( clip.length );

                    mAnimationComplete = false;
                }
                break;
            
            case AttackResultType.Reclaim:
            case AttackResultType.Replay_Reclaim:
                {
                    AnimationClip clip = GetComponent<Animation>().GetClip( "mission_result_win_plunder Reclaim" );
                    GetComponent<Animation>().Play( "mission_result_win_plunder Reclaim" );
                    AnimationState state =  GetComponent<Animation>()[ "mission_result_win_plunder Reclaim" ];
                    state.speed = 1.0f;
                    yield return new WaitForSeconds( clip.length );

                    mAnimationComplete = false;
                }
                break;
        }

        // Waits one frame when the flag is false. It does not loop until ShowReal sets the flag.
        if( mAnimationComplete == false )
        {
            yield return 0;
        }

        // A positive gain tweens the bar for one second and finishes in AnimationAfter through
        // iTween's oncomplete. A gain of zero calls AnimationAfter directly.
        if( mGetExpValue > 0 )
        {
            SoundExpUpPlay();
            StartAnimationExpBar( 1.0f );
        }
        else
        {
            AnimationAfter();
        }
    }

    public void StartAnimationExpBar( float time )
    {
        // iTween calls ExpChangeUpdate and AnimationAfter by name, so renaming either method
        // breaks the tween. The value goes linearly from 0 to mGetExpValue.
        iTween.ValueTo( gameObject,
        iTween.Hash( 
            "from", 0, 
            "to", mGetExpValue, 
            "time", time, 
            "easetype", iTween.EaseType.linear, 
            "onupdate", "ExpChangeUpdate", 
            "oncomplete", "AnimationAfter" ) );
    }

    /// <summary>
    /// Fills the bar from the current total, with no tween. The bar shows progress inside the
    /// current level band. For example, if level 3 needs 100, level 4 needs 250 and the total is
    /// 160, it shows 60/150 = 40%.
    /// </summary>
    private void ExpChangeUpdateByReplay()
    {
        float expValue = cNewLandManager.Instance.NewLandMyInfo.level_up_point;
        DataHomeLandInfo hlInfo = GameData.Instance.mHomeLandInfo;        
        int gradeIndex = hlInfo.GetByLevelUpPoint( (int)expValue ).land_level;
        int nextExpValue = 1;
        int prevExpValue = 0;
        float changeExpValue = 1;
        // At max level the defaults give 1/1, a full bar.
        if( gradeIndex < hlInfo.GetMaxLevel() )
        {
            nextExpValue = hlInfo.Get( gradeIndex + 1 ).need_level_up_point;
            prevExpValue = hlInfo.Get( gradeIndex ).need_level_up_point;
            changeExpValue = expValue - prevExpValue;
        }

        SetExpBar( changeExpValue, nextExpValue - prevExpValue );
    }

    private void ExpChangeUpdate( float v )
    {
        // The tween value v is added to the previous total. With a previous total of 90 and a gain
        // of 30, v = 15 shows the bar at 105.
        float expValue = cNewLandManager.Instance.PrevResultLevelUpPoint + v;
        cNewLandResultInfo resultInfo = cNewLandManager.Instance.mResultInfo;
        DataFormHomeLandInfo currentHomeLandInfo = GameData.Instance.mHomeLandInfo.Get( resultInfo.home_land_level + 1 );
        DataHomeLandInfo hlInfo = GameData.Instance.mHomeLandInfo;        
        // The level is looked up again on every update, so the bar resets into the next band when
        // the total crosses a level boundary.
        int gradeIndex = hlInfo.GetByLevelUpPoint( (int)expValue ).land_level;
        int nextExpValue = 1;
        int prevExpValue = 0;
        float changeExpValue = 1;
        if( gradeIndex < hlInfo.GetMaxLevel() )
        {
            nextExpValue = hlInfo.Get( gradeIndex + 1 ).need_level_up_point;
            prevExpValue = hlInfo.Get( gradeIndex ).need_level_up_point;
            changeExpValue = expValue - prevExpValue;
        }

        SetExpBar( changeExpValue, nextExpValue - prevExpValue );
    }

    private void SetExpBar( float current, int max )
    {
        // Fraction of the band. "##0.##" prints 40 as "40" and 33.333 as "33.33".
        float value = (float)current / max; 
        HomeLandExpSlider.value = value;
        HomeLandExpPercent.text = ( value * 100.0f ).ToString( "##0.##" ) + "%";
    }

    private void AnimationAfter()
    {
        GetComponent<Animation>().Play( "mission_result_win_new_3" );

        // Input stays locked until WaitFrameDrop runs its callback. Only then is the popup
        // finished and the help button shown.
        ScreenLock.Instance.LockWithoutImg();
        LocalDefine.WaitFrameDrop( delegate()
        {
            ScreenLock.Instance.UnLock();

            CreateFinished();

            if( mHelpBtnObject != null )
            {
                mHelpBtnObject.SetActive( true );
            }
        } );
    }

    public void SetDataReclaim( tNewLandReclaimLandInfo reclaim_land )
    {
        // Used for a live reclaim result. The gold rate takes precedence over the item rate. If
        // both rates are zero, the icon and AttackHP keep their prefab values.
        mAttackType = AttackResultType.Reclaim;

        // 지역 이름
        LaneName.text = reclaim_land.land_name;
        NewLandDefine.SetLandGradeLabel( LandGrade, reclaim_land.land_type );
        // 생산 자원
        if( reclaim_land.mining_gold_cnt_by_min > 0 )
        {
            // The gold branch always uses the icon of item 10300, whatever the land produces.
            DataFormItem dataForm = GameData.Instance.mItems.Get( 10300 );

            ResourceIcon.spriteName = dataForm.icon;
            AttackHP.text = string.Format( DataString.Get( "UI_TEXT_MINING_PER_MINUTE" ), reclaim_land.mining_gold_cnt_by_min );
        }
        else if( reclaim_land.mining_item_cnt_by_min > 0 )
        {
            DataFormItem dataForm = GameData.Instance.mItems.Get( reclaim_land.mining_item_info_no );

            ResourceIcon.spriteName = dataForm.icon;
            AttackHP.text = string.Format( DataString.Get( "UI_TEXT_MINING_PER_MINUTE" ), reclaim_land.mining_item_cnt_by_min );
        }

        SetHomeLandExp();
    }

    /// <summary>
    /// Same layout as SetDataReclaim, filled from an occupied land's info.
    /// </summary>
    public void SetDataOccupy( tNewLandInfo land )
    {
        mAttackType = AttackResultType.Occupy;

        // 지역 이름
        LaneName.text = land.land_name;
        NewLandDefine.SetLandGradeLabel( LandGrade, land.land_type );
        // 생산 자원
        if( land.mining_gold_cnt_by_min > 0 )
        {
            DataFormItem dataForm = GameData.Instance.mItems.Get( 10300 );

            ResourceIcon.spriteName = dataForm.icon;
            AttackHP.text = string.Format( DataString.Get( "UI_TEXT_MINING_PER_MINUTE" ), land.mining_gold_cnt_by_min );
        }
        else if( land.mining_item_cnt_by_min > 0 )
        {
            DataFormItem dataForm = GameData.Instance.mItems.Get( land.mining_item_info_no );

            ResourceIcon.spriteName = dataForm.icon;
            AttackHP.text = string.Format( DataString.Get( "UI_TEXT_MINING_PER_MINUTE" ), land.mining_item_cnt_by_min );
        }

        SetHomeLandExp();
    }

    /// <summary>
    /// Live plunder. The name comes from the event data during an event plunder, otherwise from the
    /// target's nickname.
    /// </summary>
    public void SetDataPlunder( int nAttackHP )
    {
        mAttackType = AttackResultType.Plunder;

        // 지역 이름
        if( cNewLandManager.Instance.m_bEventPlunder )
        {
            LaneName.text = cNewLandManager.Instance.EventPlunderInfo.GetCurrentEventDataInfo().land_name;

        }
        else
        {
            LaneName.text = cNewLandManager.Instance.PlunderTargetInfo.m_targetInfo.target_user_nickname;
        }

        //  자원 점령 도끼       
        AttackHP.text = string.Format( DataString.Get( "UI_TEXT_PERCENT" ), nAttackHP );

        // Adds the reward boxes before the exp is set. Plunder is the only path that fills reward
        // boxes.
        SetRewardItems();

        int killCount = GlobalData.Instance.DamageInfo.DeadCount;

        if( mAttackType == AttackResultType.Plunder )
        {
            cNewLandResultInfo result = cNewLandManager.Instance.mResultInfo;
            bool isWin = ( result.result_type != 0 );
            // On a win, the axe count drops with units lost: 0 deaths show three, 1 shows two, and
            // 2 or more show one. A loss shows none. Axe and AxeEffect need at least three
            // elements.
            if( isWin )
            {
                if( killCount <= 0 )
                {
                    Axe[ 0 ].SetActive( true );
                    Axe[ 1 ].SetActive( true );
                    Axe[ 2 ].SetActive( true );

                    AxeEffect[ 0 ].SetActive( true );
                    AxeEffect[ 1 ].SetActive( true );
                    AxeEffect[ 2 ].SetActive( true );
                }
                else if( killCount == 1 )
                {
                    Axe[ 0 ].SetActive( true );
                    Axe[ 1 ].SetActive( true );
                    Axe[ 2 ].SetActive( false );

                    AxeEffect[ 0 ].SetActive( true );
                    AxeEffect[ 1 ].SetActive( true );
                    AxeEffect[ 2 ].SetActive( false );
                }
                else
                {
                    Axe[ 0 ].SetActive( true );
                    Axe[ 1 ].SetActive( false );
                    Axe[ 2 ].SetActive( false );

                    AxeEffect[ 0 ].SetActive( true );
                    AxeEffect[ 1 ].SetActive( false );
                    AxeEffect[ 2 ].SetActive( false );
                }
            }
            else
            {
                Axe[ 0 ].SetActive( false );
                Axe[ 1 ].SetActive( false );
                Axe[ 2 ].SetActive( false );

                AxeEffect[ 0 ].SetActive( false );
                AxeEffect[ 1 ].SetActive( false );
                AxeEffect[ 2 ].SetActive( false );
            }
        }

        SetHomeLandExp();
    }

    private void SetHomeLandExp()
    {
        // Hot-land battles show the level from the player's own info and no gain.
        // ExpChangeUpdate(0) still draws the bar at the previous total.
        if( cNewLandManager.Instance.BattleType == cNewLandManager.EBattleType.HotLand )
        {
            cNewLandResultInfo resultInfo = cNewLandManager.Instance.mResultInfo;

            HomeLandLevel.text = LocalDefine.GetConcatString( "Lv", cNewLandManager.Instance.NewLandMyInfo.m_baseInfo.home_land_level );
            mGetExpValue = 0;
            HomeLandExpValue.text = LocalDefine.GetConcatString( "+", mGetExpValue.ToString() );

            ExpChangeUpdate( 0.0f );
        }
        else
        {
            cNewLandResultInfo resultInfo = cNewLandManager.Instance.mResultInfo;

            HomeLandLevel.text = LocalDefine.GetConcatString( "Lv", resultInfo.home_land_level.ToString() );
            // The gain is the difference between totals. For example, 340 after the battle minus
            // 300 before gives +40.
            mGetExpValue = resultInfo.level_up_point - cNewLandManager.Instance.PrevResultLevelUpPoint;
            HomeLandExpValue.text = LocalDefine.GetConcatString( "+", mGetExpValue.ToString() );

            // Draws the bar at the previous total, so the tween in StartAnimation starts from
            // there.
            ExpChangeUpdate( 0.0f );
        }
    }

    /// <summary>
    /// The name comes from the stored history. SetRewardItems is not called, so mRewardBoxIndex
    /// stays 0 and ShowResultEffect shows ReplayOmitText. The axes follow the kill count without a
    /// win check.
    /// </summary>
    public void SetDataPlunderReplay( int nAttackHP )
    {
        mAttackType = AttackResultType.Replay_Plunder;

        // 지역 이름
        LaneName.text = GlobalData.Instance.CurrentHistory.defense_user_name;

        //  자원 점령 도끼       
        AttackHP.text = string.Format( DataString.Get( "UI_TEXT_PERCENT" ), nAttackHP );

        int killCount = GlobalData.Instance.DamageInfo.DeadCount;

        if( killCount <= 0 )
        {
            Axe[ 0 ].SetActive( true );
            Axe[ 1 ].SetActive( true );
            Axe[ 2 ].SetActive( true );

            AxeEffect[ 0 ].SetActive( true );
            AxeEffect[ 1 ].SetActive( true );
            AxeEffect[ 2 ].SetActive( true );
        }
        else if( killCount == 1 )
        {
            Axe[ 0 ].SetActive( true );
            Axe[ 1 ].SetActive( true );
            Axe[ 2 ].SetActive( false );

            AxeEffect[ 0 ].SetActive( true );
            AxeEffect[ 1 ].SetActive( true );
            AxeEffect[ 2 ].SetActive( false );
        }
        else
        {
            Axe[ 0 ].SetActive( true );
            Axe[ 1 ].SetActive( false );
            Axe[ 2 ].SetActive( false );

            AxeEffect[ 0 ].SetActive( true );
            AxeEffect[ 1 ].SetActive( false );
            AxeEffect[ 2 ].SetActive( false );
        }

        SetHomeLandExpReplay();
    }

    public void SetDataOccupyReplay()
    {
        cNewLandHistoryData history = cNewLandManager.Instance.NewLandHistory.GetSelectHistoryData();        
        mAttackType = AttackResultType.Replay_Occupy;

        // 지역 이름
        LaneName.text = history.land_name;
        NewLandDefine.SetLandGradeLabel( LandGrade, history.land_type );

        if( MakeResourceTitle != null )
        {
            MakeResourceTitle.gameObject.SetActive( false );
        }
        AttackHP.gameObject.SetActive( false );

        // When the viewer was not the attacker, the title sprites switch to the defence variants.
        if( history.attacker_user_no != GlobalData.Instance.UserInfo.mUserNo )
        {
            ChangeImageLabel1.spriteName = "cs_result_plunder_defence_00";
            ChangeImageLabel2.spriteName = "cs_result_plunder_defence_01";
        }

        SetHomeLandExpReplay();
    }

    public void SetDataReclaimReplay()
    {
        cNewLandHistoryData history = cNewLandManager.Instance.NewLandHistory.GetSelectHistoryData();
        mAttackType = AttackResultType.Replay_Reclaim;

        // 지역 이름
        LaneName.text = history.land_name;
        NewLandDefine.SetLandGradeLabel( LandGrade, history.land_type );

        if( MakeResourceTitle != null )
        {
            MakeResourceTitle.gameObject.SetActive( false );
        }
        AttackHP.gameObject.SetActive( false );

        if( history.attacker_user_no != GlobalData.Instance.UserInfo.mUserNo )
        {
            ChangeImageLabel1.spriteName = "cs_result_plunder_defence_00";
            ChangeImageLabel2.spriteName = "cs_result_plunder_defence_01";
        }

        SetHomeLandExpReplay();
    }

    /// <summary>
    /// The gain is 0 and the "+" label is hidden, so StartAnimation skips the tween. The bar comes
    /// from the player's current total instead.
    /// </summary>
    private void SetHomeLandExpReplay()
    {        
        HomeLandLevel.text = LocalDefine.GetConcatString( "Lv", cNewLandManager.Instance.MyHomeLandInfo.home_land_level );
        mGetExpValue = 0;
        if( HomeLandExpValue != null )
        {
            HomeLandExpValue.gameObject.SetActive( false );
        }

        ExpChangeUpdateByReplay();
    }
    
    /// <summary>
    /// Null entries are skipped, so parents may be left unassigned.
    /// </summary>
    private void initRewardBox()
    {        
        for( int i=0; i<RewardBoxParent.Length; i++ )
        {
            if( RewardBoxParent[ i ] == null )
            {
                continue;
            }

            RewardBoxParent[ i ].SetActive( false );
        }
    }

    /// <summary>
    /// RewardBoxParent and RewardBox are parallel arrays. Each call activates the next parent and
    /// returns the box in the same slot, then advances the index.
    /// </summary>
    private cUIMissionRewardBoxNew addRewardBox()
    {
        RewardBoxParent[ mRewardBoxIndex ].SetActive( true );

        return RewardBox[ mRewardBoxIndex++ ];
    }

    /// <summary>
    /// Adds up to five boxes in a fixed order: gold, then fire, water, wood and none items, each
    /// mapped to its own item id. Each must have a positive amount, and both arrays must have
    /// enough slots.
    /// </summary>
    public void SetRewardItems()
    {
        int rewardBoxIndex = 0;

        cNewLandResultInfo result = cNewLandManager.Instance.mResultInfo;
        bool isWin = ( result.result_type != 0 );

        // 보상 골드
        if( result.plunder_gold_amount > 0 )
        {
            cUIMissionRewardBoxNew rewardBox = addRewardBox();
            rewardBoxIndex++;
            // The local counter names boxes "1_reward", "2_reward" and so on, in the order they
            // were added.
            rewardBox.name = rewardBoxIndex + "_reward";
            rewardBox.SetGold( result.plunder_gold_amount );
            // Each block declares its own rewardBox, so each tooltip delegate shows the box it
            // belongs to.
            rewardBox.ShowTooltipCallback = delegate()
            {
                ShowInfo( rewardBox );
            };
            rewardBox.HideTooltipCallback = delegate()
            {
                HideInfo();
            };
        }

        // 보상 자원 부족자원
        if( result.plunder_fire_item_amount > 0 )
        {
            cUIMissionRewardBoxNew rewardBox = addRewardBox();
            rewardBoxIndex++;
            rewardBox.name = rewardBoxIndex + "_reward";
            rewardBox.SetItem( 70001, result.plunder_fire_item_amount );
            rewardBox.ShowTooltipCallback = delegate()
            {
                ShowInfo( rewardBox );
            };
            rewardBox.HideTooltipCallback = delegate()
            {
                HideInfo();
            };
        }

        if( result.plunder_water_item_amount > 0 )
        {
            cUIMissionRewardBoxNew rewardBox = addRewardBox();
            rewardBoxIndex++;
            rewardBox.name = rewardBoxIndex + "_reward";
            rewardBox.SetItem( 70002, result.plunder_water_item_amount );
            rewardBox.ShowTooltipCallback = delegate()
            {
                ShowInfo( rewardBox );
            };
            rewardBox.HideTooltipCallback = delegate()
            {
                HideInfo();
            };
        }

        if( result.plunder_wood_item_amount > 0 )
        {
            cUIMissionRewardBoxNew rewardBox = addRewardBox();
            rewardBoxIndex++;
            rewardBox.name = rewardBoxIndex + "_reward";
            rewardBox.SetItem( 70003, result.plunder_wood_item_amount );
            rewardBox.ShowTooltipCallback = delegate()
            {
                ShowInfo( rewardBox );
            };
            rewardBox.HideTooltipCallback = delegate()
            {
                HideInfo();
            };
        }

        if( result.plunder_none_item_amount > 0 )
        {
            cUIMissionRewardBoxNew rewardBox = addRewardBox();
            rewardBoxIndex++;
            rewardBox.name = rewardBoxIndex + "_reward";
            rewardBox.SetItem( 70004, result.plunder_none_item_amount );
            rewardBox.ShowTooltipCallback = delegate()
            {
                ShowInfo( rewardBox );
            };
            rewardBox.HideTooltipCallback = delegate()
            {
                HideInfo();
            };
        }

        // The grid is repositioned first, then shifted to centre fewer than six boxes.
        Grid.Reposition();

        if( rewardBoxIndex < 6 )
        {
            Vector3 pos = Grid.transform.localPosition;
            // The grid moves half a cell for each empty slot out of six. For example, two boxes
            // give (6 - 2) * 0.5 = 2 cell widths. The shift is added to the current position, so
            // this expects one call per popup.
            pos.x += Grid.cellWidth * (( 6 - rewardBoxIndex ) * 0.5f);
            Grid.transform.localPosition = pos;
        }
    }

    private void OnNewLandDetail()
    {        
        // The flag is set on the manager before the lobby scene loads.
        cNewLandManager.Instance.mIsShowDetailMenu = true;
        SceneChanger.LoadLevel( "NewLandLobby_New" );
    }

    private void OnGotoTownButton()
    {
        SceneChanger.LoadLevel( "Lobby" );
    }

    private void OnInventoryButton()
    {
        cNavigationManager.Instance.GotoNavigation(
                    cGotoNavigationManager.ENavigationInfo.Inventory,
                    cItemInfo.EItemGroupType.STRENGTHEN_STONE );
    }

    public void ShowInfo( cUIMissionRewardBoxNew box )
    {
        if( mRewardInfoObject != null )
        {
            // mLblRewardInfo is only touched when the info object exists, so both must be assigned
            // together.
            mLblRewardInfo.text = box.getDesc();
            mRewardInfoObject.SetActive( true );
        }
    }

    public void HideInfo()
    {
        if( mRewardInfoObject != null )
        {
            mRewardInfoObject.SetActive( false );
        }
    }

    public void ShowResultEffect()
    {
        // With any reward box the result effect plays. Otherwise a plunder replay shows
        // ReplayOmitText, and every other type shows EmptyText.
        if( mRewardBoxIndex > 0 )
        {
            if( Result_Effect != null )
            {
                Result_Effect.SetActive( true );
            }
        }
        else
        {
            switch( mAttackType )
            {
                case AttackResultType.Replay_Plunder:
                    if( ReplayOmitText != null )
                    {
                        ReplayOmitText.gameObject.SetActive( true );
                    }
                    break;

                default:
                    if( EmptyText != null )
                    {
                        EmptyText.gameObject.SetActive( true );
                    }
                    break;
            }
        }
    }

    private void SoundAxePlay( int idx )
    {
        // idx counts from 1, so idx 1 checks Axe[0]. The sound and the shake run only for an axe
        // that SetData* activated.
        if( Axe[ idx - 1 ].activeSelf )
        {
            ESoundManager.Instance.Play( 1774, false );
            ShakeThisGameObject();
        }
    }

    private void SoundMissionResult1Play()
    {
        ESoundManager.Instance.Play( 1785, false );
    }

    private void SoundMissionResult2Play()
    {
        ESoundManager.Instance.Play( 1786, false );
    }

    private void SoundExpUpPlay()
    {
        ESoundManager.Instance.Play( 169, false );
    }

    private void SoundOccupySwordPlay()
    {
        ESoundManager.Instance.Play( 2145, false );
    }

    private void SoundOccupyTextPlay()
    {
        ESoundManager.Instance.Play( 2146, false );
    }

    private void SoundOccupyShowLandPlay()
    {
        ESoundManager.Instance.Play( 2147, false );
    }

    private void ShakeThisGameObject()
    {
        // A shake of 0.1 units on each axis for 0.05 seconds.
        iTween.ShakePosition( gameObject, new Vector3( 0.1f, 0.1f, 0.1f ), 0.05f );
    }
}
