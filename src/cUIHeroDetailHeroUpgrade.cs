/*
 * Runs a hero upgrade screen. The player picks a base hero, fills the material slots in mHeroMats,
 * previews the resulting upgrade level and gold cost, and then sends the upgrade to the server.
 * Adding or removing a material changes a pre-experience total kept in the base hero's
 * UpgradeLevelInfo, and the preview gauges, labels and predicted level mSucStrengthLev are
 * recalculated from that total. When the server accepts, UpgradeHero writes the new level and
 * experience into the user's hero, removes the material heroes and starts ieHeroMatRemove. That
 * coroutine animates each material into the actor and then sets isProgress, so Update animates the
 * gauge one upgrade level per fill until AfterStrengthEffect unlocks the screen and runs the
 * completion callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Upgrade panel of the hero detail screen. Most of its private fields are shared state between the
/// material-selection path (addMaterial, deleteMaterial, updateCost, doReset) and the per-frame
/// gauge animation that runs after a successful upgrade.
/// </summary>
public class cUIHeroDetailHeroUpgrade : cUIHeroDetailParent
{
    /// <summary>
    /// Parameterless callback type used by both callback fields below.
    /// </summary>
    delegate void HeroUpgradeDelegate();
    /// <summary>
    /// Completion callback handed to ieHeroMatRemove. It is invoked and cleared only when the
    /// roulette popup closes, which happens only when the upgrade level changed.
    /// </summary>
    private HeroUpgradeDelegate HeroUpgradePlayCallback;
    /// <summary>
    /// Assigned at the end of ieHeroMatRemove. AfterStrengthEffect runs it once after the gauge
    /// animation finishes and then clears it.
    /// </summary>
    private HeroUpgradeDelegate ProgressCompleteCallback;

    /// <summary>
    /// Values of the server's "result" field stored in mSuccessResult. NORMAL_SUCCESS is also the
    /// value ShowSuccessType resets to, so the big and super-big effects are shown at most once per
    /// upgrade.
    /// </summary>
    private const int NORMAL_SUCCESS = 0;
    private const int BIG_SUCCESS = 1;
    private const int SUPER_BIG_SUCCESS = 2;

	public Camera mEffectCamera;

	/// <summary>
	/// Material slots. The slot index matters elsewhere: doMatEquipItemN removes slot N,
	/// ieHeroUpgradeDirection picks curve offsets for indexes 0 to 11, and the three effect arrays
	/// below are sized 12 to match.
	/// </summary>
	public cUIHeroMaterial[] mHeroMats = new cUIHeroMaterial[12];
    /// <summary>
    /// Hero numbers of the equipped materials. doHeroUpgrade collects them, QueryHeroUpgrade sends
    /// them, and UpgradeHero removes those heroes from the user. ieHeroMatRemove also drops each
    /// entry as its slot is animated.
    /// </summary>
    private List<int> hero_no2_list = new List<int>();                      // 2단계 ~ 4단계
	public cUIHeroMaterial mHeroBase;

    public UIScrollView mHeroMatScroll;                             // 재료용 영웅 리스트
    private const int HEROMAT_MAX = 12;                             // 영웅 재료 최대수:12개

    public UILabel mLblHeroBaseName;                                // 강화 대상 -영웅 이름
    public UILabel mLblHeroBaseLevelInfo;                           // 강화 대상 -영웅 레벨 정보 (30/50)
    public UISlider mSliderLevel;                                   // 강화 대상 -영웅 레벨 % 게이지바
    public UISlider mSliderUpLevel;                                 // 강화 대상 -강화 레벨 경험치 게이지바
    public UISlider mSliderpreUpLevel;                              // 강화 대상 -사전레벨업 경험치 게이지바
    public UISlider mSliderpreUpLevelDepthOver;                     // 사전레벨업 경험치 게이지바
    public UISprite mPreUpBackGround;                               // 사전레벨업 경험치 게이지바
    public UISprite mPreUpForeGround;                               // 사전레벨업 경험치 게이지바
    public UILabel mLblLevelPer;                                    // 강화 대상 -% 확률
    public UILabel mLblUpExp;                                       // 강화 대상 -강화 경험치 상세 (1300 / 18000)
    public UILabel mLblcurrUpLevel;                                 // 강화 대상 -영웅 강화 레벨 (12레벨)
    public UILabel mLblnextUpLevel;                                 // 강화 대상 -강화 후 영웅 강화 레벨 (13레벨)
    public UILabel mLblcurrCapaPer;                                 // 강화 대상 -영웅 강화에 따른 능력치 % (12%)
    public UILabel mLblnextCapaPer;                                 // 강화 대상 -강화 후 영웅 강화에 따른 능력치 % (13%)
    public UILabel mLblUpgradeCost;                                 // 강화 소모 비용
    public UISprite mSprHeroBattleType;                             // 영웅 전투 유형
    public UISprite mHeroGrade;                                     // 영웅 등급 스프라이트
    public UISprite mGagePoint;                                     // 강화 진행 안내용 에셋

	// 3d value
    public GameObject mHeroDetailPos;                               // 캐릭터 3D모델 출력할 위치
    public GameObject mUpgradeEffectPos;                            // 강화연출 이펙트를 출력할 위치
    public GameObject mButtonBack;                                  // 강화 취소 버튼 콜라이더 비활성
	
	public GameObject mBaseListParent;							    // 강화 재료 -리스트 패널
	public UIButton mBaseListButton;							    // 강화 재료 -리스트 버튼
	public UISprite mBaseListMark;							        // 강화 재료 -리스트 버튼 모양
	public GameObject mBtnSelectHeroBase;						    // 강화 재료 - 영웅 선택 버튼
    public GameObject mLevUpEffect;                                 // 영웅 강화시 등장하는 이펙트
    public GameObject mSuccessParent;                               // 강화 대성공시 등장하는 표식
    public GameObject mSuccessPlay;                                 // 강화 성공시 등장하는 표식
    public GameObject[] mBigSuccessPlay;                                 // 강화 대성공시 등장하는 표식
    public GameObject[] mSuperBigSuccessPlay;                                 // 강화 초대성공시 등장하는 표식

    public UIDraggablePanel2 mBaseScrollView;                           // 재료용 영웅 리스트

    // 강화 시스템 관련 변수 정리
    private int heromat_count;                                  // 강화 재료 수치
    /// <summary>
    /// Set only by setData when a non-null main is passed.
    /// </summary>
    private cHeroDetail mMain;                                  // 영웅 배치창 메인 스크립트
    [HideInInspector]
    public cPopupHeroDetailHeroUpgrade mUpgradeMain;            // 영웅 강화창 메인 스크립트
    private cActor mActor;                                      // 영웅 캐릭터
    private cHeroInfo mHero;                                    // 강화 대상
    /// <summary>
    /// Base-hero candidates built by MakeHeroBaseList and read by index in the scroll view row
    /// callback.
    /// </summary>
    List<cHeroInfo> mList;										// 강화 시킬 영웅 목록
    /// <summary>
    /// Row controls, filled as the scroll view initializes each row. ChoiceCheckReset walks this
    /// array, so rows that were never initialized stay null and are skipped.
    /// </summary>
    private cHeroUpgradeBaseList[] mHeroBaseList;               // 강화 대상 리스트
    [HideInInspector]
    public cHeroInfo mTempHeroBase;						        // 강화 재료 영웅

    /// <summary>
    /// Counts rows stored into mHeroBaseList and caps them at mList.Count.
    /// </summary>
    private int mHeroBaseCount;                                 // 강화 대상 리스트 수치

    /// <summary>
    /// Tracks whether the base list panel is slid open, and is toggled by doOpenHeroBase.
    /// </summary>
    private bool IsOpenHeroBaseList;

    public UILabel VipBonusText;						// 영웅강화 Vip 보너스 획득량 텍스트

    private bool isPreProgress = false;                         // 강화 미리보기 게이지 진행상태 토글
    private bool isProgress = false;                            // 강화 진행상태 토글
    private float PreProAcc = 0f;                               // 강화 미리보기 게이지 진행 비율
    private float ProAcc = 0f;                                  // 강화 진행 비율
    /// <summary>
    /// The upgrade level the gauge animation is currently showing. UpgradeHero sets it to the level
    /// before the upgrade, and NextStrengthLevUpPlay raises it by one each time the gauge fills,
    /// until it equals the hero's real current level.
    /// </summary>
    private int mStepStrengthLev;                               // 강화 단계 레벨
    /// <summary>
    /// Predicted level after the upgrade. GetStrengthenLevel derives it from mSucStrengthExp, and
    /// it is recomputed whenever materials change.
    /// </summary>
    private int mSucStrengthLev;                                // 강화 예정 레벨
    /// <summary>
    /// Absolute pre-experience, meaning current experience plus the experience of the equipped
    /// materials, as returned by GetPreNextStrengthenExpByAbs.
    /// </summary>
    private int mSucStrengthExp;                                // 다음 강화 레벨에 도전하기 1단계 이전 경험치
    private int mSuccessResult;                                 // 강화성공 판단
    private bool isNormalSuccessActive = false;                 // 1초 이상 강화 성공 UI 출력
    private bool isNormalPreBarSetting = false;                 // 강화 성공시 강화 진행바 일정 목표 이동 
    private bool isBigSuccessPreBarSetting = false;             // 대성공/초대성공시 강화 진행바 일정 목표 이동
    /// <summary>
    /// While true, GageProgressing returns at once, so the gauge freezes for the 0.8 second pause
    /// in SuccessEffectPlay.
    /// </summary>
    private bool isWaitProgress = false;						// 강화 진행 웨이트 상태 토글
    private const float DEFAULT_FACTOR = 0.5f;
    /// <summary>
    /// Multiplier for the per-frame gauge step. SetAccelator raises it by 0.05 every frame, so the
    /// gauge speeds up. It is reset only in SuccessEffectPlay and AfterStrengthEffect, not between
    /// levels.
    /// </summary>
    private float Factor = DEFAULT_FACTOR;

    /// <summary>
    /// Effect instances per material slot, indexed like mHeroMats. ieHeroUpgradeDirection destroys
    /// each one after its timed wait.
    /// </summary>
    private GameObject[] mInchantProEffect = new GameObject[12];
    private GameObject[] mInchantMatEffect = new GameObject[12];
    private GameObject[] mInchantBombEffect = new GameObject[12];

    AnimationState mCurrentAnimationState;

    /// <summary>
    /// Opens the panel with no base hero: clears the base slot and every material slot, then builds
    /// the base candidate list. It does not touch mHero or call doReset.
    /// </summary>
    public void setData_NoneBase( cPopupHeroDetailHeroUpgrade upgrade_main )
	{
		mUpgradeMain = upgrade_main;
		mHeroBase.setData( null );

		for( int i=0; i<mHeroMats.Length; i++ )
			mHeroMats[i].setData( null );

		MakeHeroBaseList();
        SetVipText();
    }

	/// <summary>
	/// Selects hero_base as the upgrade target. mHero must be assigned before the gauge, cost and
	/// reset calls below, because they all read it. The main and upgrade_main arguments only
	/// replace the stored references when they are non-null.
	/// </summary>
	public void setData( cHeroInfo hero_base, cPopupHeroDetailHeroUpgrade upgrade_main = null, cHeroDetail main = null )
	{	
        if (main != null)
        {
			mMain = main;
			// The base list panel starts hidden whenever a main screen is supplied. doOpenHeroBase
			// slides it back in.
			mBaseListParent.SetActive(false);
        }

		if(upgrade_main != null)
			mUpgradeMain = upgrade_main;

		mHero = hero_base;
		mHeroBase.setData(hero_base);
        mTempHeroBase = hero_base;

		makeActor(hero_base, mHeroDetailPos);
        // The colour tag sets the colour of the "+level" suffix. For example, level 3 shows "Name
        // +3".
        mLblHeroBaseName.text = hero_base.hero_data.mRealName + " <01f97c>+" + hero_base.UpgradeLevelInfo.mCurrStrengthenLevel;

        int maxLev = hero_base.LevelInfo.MaxLevel;
        // Shows whichever is smaller, the max level or the current level, as the current value.
        int lev = Mathf.Min(maxLev, hero_base.LevelInfo.Level);

        mLblHeroBaseLevelInfo.text = "LV." + lev + " / " + maxLev;

        float per = hero_base.getExpPer();
        mSliderLevel.value = per;
        // The fraction is printed as a percentage, so 0.375 is shown as "37.5%".
        mLblLevelPer.text = (per * 100f) + "%";	
		
        float upgradePer = hero_base.getUpgradeExpValue();
        mSliderUpLevel.value = upgradePer;

        float preUpgradePer = mHero.getPreUpgradeExpValue();
        mSliderpreUpLevel.value = preUpgradePer;
        // True makes the overlay gauge follow the current pre-experience count (see
        // ActiveSliderPreUpLevelDepthOver).
        ActiveSliderPreUpLevelDepthOver( true );
    
        mLblcurrUpLevel.text = "+" + hero_base.UpgradeLevelInfo.mCurrStrengthenLevel;
        // Ability bonus is ten times the upgrade level, so +3 shows "30%)". The closing
        // parenthesis is part of the label text.
        mLblcurrCapaPer.text = (hero_base.UpgradeLevelInfo.mCurrStrengthenLevel * 10) + "%)";

        mHeroGrade.spriteName = hero_base.getIconGradeforHeroEvo1();
        mHeroGrade.MakePixelPerfect();
        mSprHeroBattleType.spriteName = hero_base.getIconBattleType3();
        mSprHeroBattleType.MakePixelPerfect();

        // updateCost runs before doReset. doReset then clears the materials, restores the
        // pre-experience and refreshes the labels again.
        updateCost();
        doReset();
        ActiveSelectHeroBaseBtn( false );

        MakeHeroBaseList();
        SetVipText();
    }

    void SetVipText()
    {
        // Fills the localized format string with the player's VIP level and the maximum bonus
        // count for HeroUpgradeSuccessLevel1Rate.
        string currentString = string.Format(DataString.Get("UI_TEXT_HERO_UPGRADE_VIP_TEXT1"),                                         // 강화 승급시 VIP 보너스 텍스트
                                            cVIPManager.Instance.GetMyVipLevel(),                                                      // 1.{VIP} :  내 VIP 레벨
                                            cVIPManager.Instance.GetVipBonusMaxCount(cVIPManager.EType.HeroUpgradeSuccessLevel1Rate)            // 2.{MAX} : 최대 보너스 적용치
                                            );


        VipBonusText.text = currentString;
    }

    /// <summary>
    /// Refreshes the name, level and percentage labels from the hero's real current level. The next
    /// level shown here is always current plus one, while updateCost and deleteMaterial show the
    /// predicted level instead.
    /// </summary>
    private void UpdateShow()
    {
        if(mHero != null)
        {
            mLblHeroBaseName.text       = mHero.hero_data.mRealName + " <01f97c>+" + mHero.UpgradeLevelInfo.mCurrStrengthenLevel;
            mLblUpExp.text              = GetPreStrengthenExpDesc();
            mLblcurrUpLevel.text        = "+" + mHero.UpgradeLevelInfo.mCurrStrengthenLevel;
            mLblnextUpLevel.text        = "+" + (mHero.UpgradeLevelInfo.mCurrStrengthenLevel + 1);
            mLblcurrCapaPer.text        = (mHero.UpgradeLevelInfo.mCurrStrengthenLevel * 10) + "%)";
            mLblnextCapaPer.text        = ((mHero.UpgradeLevelInfo.mCurrStrengthenLevel + 1) * 10) + "%)";
            mLblUpExp.text              = GetPreStrengthenExpDesc();
        }
    }

    private string GetPreStrengthenExpDesc()
    {
        // Shows pre-experience relative to the current level over the experience still needed to
        // reach the predicted level's threshold. When the pre-experience exceeds that remaining
        // amount, both sides show the remaining amount: with 500 remaining and 800 pre-experience
        // the label reads "500 / 500".
        if (mHero.UpgradeLevelInfo.GetPreNextStrengthenExpByRelative() > GetStrengthenRemainExp() )
        {
            return "<f1b842>" + GetStrengthenRemainExp() + " <ffffff>/ " + GetStrengthenRemainExp();
        }
        return "<f1b842>" + mHero.UpgradeLevelInfo.GetPreNextStrengthenExpByRelative() + " <ffffff>/ " + GetStrengthenRemainExp();
    }

//====
	/// <summary>
	/// 재료 영웅 추가
	/// </summary>
	/// <param name="hero_mat">재료 영웅</param>
	public void addMaterial(cHeroInfo hero_mat, cHeroChoiceBig item)
	{
		// Toggles a material. If the hero is already in a slot, it is unchecked and removed.
		// Otherwise it goes into the first empty slot, which the same loop finds. The search over
		// all slots is done before any empty slot is used.
		int emptyIndex = -1;

		for( int i=0; i<mHeroMats.Length; i++ )
		{
			if( mHeroMats[i].mHero != null && mHeroMats[i].mHero.hero_no == hero_mat.hero_no )
			{
				// Unchecks the list item first, so the list and the slots stay in step after
				// deleteMaterial clears the slot.
				item.SetCheck(false);

				deleteMaterial( i );
				return;
			}

			if( mHeroMats[i].mHero == null && emptyIndex == -1 )            // 3.8.1부터 여러개의 영웅을 강화재료로 장착할 수 있기 때문에
				emptyIndex = i;                                             // 우선적으로 비어있는 장착칸을 비교해준다.
		}

		if( emptyIndex != -1 )
		{
			// The base hero may refuse further materials. In that case a popup explains why and
			// nothing is changed, so heromat_count and the slots stay untouched.
			if(!mHero.UpgradeLevelInfo.IsInsertMaterialHero())
			{
				Popup.Show( DataString.Get( "UI_LABEL_HERO_DETAIL_UPGRADE_MAT_IMPOSSIBLE" ), DataString.Get( "UI_LABEL_HERO_DETAIL_UPGRADE_MAT_IMPOSSIBLE_DESC" ) );
				return;
			}

			heromat_count++;
			item.SetCheck(true);

			mHeroMats[emptyIndex].setData( hero_mat );
		    // The slot must be filled before this line, because the experience is read from the
		    // slot's hero. The value is mercenary_exp plus mercenary_exp times (Level - 1) / 50 in
		    // integer math, so 100 base experience gives 100 at level 1, 148 at level 25 and 200
		    // at level 51.
		    int exp = SetStrengthenExpPoint( mHeroMats[emptyIndex].mHero );					    // 장착된 재료 경험치 점수
			// Adds this material's experience to the hero's pre-experience total. deleteMaterial
			// subtracts the same amount with SetUpPreNextExpRestore.
			mHero.UpgradeLevelInfo.SetUpPreNextExp( exp );			                            // 총 사전 경험치 설정

            // Recomputes the preview gauge, predicted level and gold cost from the updated total.
            updateCost();

		}

		else
			Popup.Show( DataString.Get( "UI_LABEL_MATERIAL_HERO_TITLE" ), DataString.Get( "UI_LABEL_NOT_SELECT" ) );		// 강화 재료 슬롯 만원시 노 티켓 안내
	}
//====
    void Update()
    {
        // isProgress is set at the end of ieHeroMatRemove and cleared by AfterStrengthEffect, so
        // the gauge only animates after a server-confirmed upgrade.
        if (isProgress == true)
            GageProgressing();
    }
    /// <summary>
    /// Grows PreProAcc by 0.05 per call and scales the preview slider by it. Once PreProAcc reaches
    /// 1, it stores the full preview value in PreProAcc and clears isPreProgress.
    /// </summary>
    private void PreGageProgressing()
    {
        if (PreProAcc >= 1f)
        {
            PreProAcc = mHero.getPreUpgradeExpValue();
            isPreProgress = false;
            return;
        }
        else
        {
            PreProAcc += 0.05f;
            mSliderpreUpLevel.value = mHero.getPreUpgradeExpValue() * PreProAcc;
            return;
        }
    }
    private void GageProgressing()
    {
        // The gauge holds its value while SuccessEffectPlay waits. Factor was reset just before
        // the wait, so motion resumes slowly.
        if (isWaitProgress == true)
            return;

        // A full fill of the current level means one of two things. If the displayed level is
        // still below the real level, the gauge advances one level and refills from zero.
        // Otherwise the animation ends.
        if (ProAcc >= 1f)
        {
            if(mStepStrengthLev < mHero.UpgradeLevelInfo.mCurrStrengthenLevel)
            {
                NextStrengthLevUpPlay();
                return;
            }
            // The first part of AfterStrengthEffect runs synchronously and clears isProgress, so
            // Update never starts it twice.
            StartCoroutine( AfterStrengthEffect() );
            return;
        }
        // Each frame: advance the accelerated fraction, set the success preview once, check for
        // the success effect, then move the gauge. SetAccelator returns the fraction from before
        // its increment, so the gauge trails ProAcc by one step.
        ProgressPlaying();
    }
    // 강화 진행도 재생 작동 구문
    void ProgressPlaying()
    {
        // 강화 진행도 가속 연산
        float per = SetAccelator();

        // 강화 성공 레벨에서만 강화 미리보기 진행도 가속 연산
        SetSuccessPreGage();

        // 계산된 per 로 강화 성공 이펙트가 일정 이상 포멧되면 진행젼환
        StartCoroutine( SuccessEffectPlay( per ) );

        // 계산된 per 로 강화 진행
        SetSlider( per );
    }
    // 강화 갱신 변환
    void SetSlider( float per )
    {
        // 이미 레벨치 이상으로 강화 상승치에서 넘어간다면 패스
        if(mStepStrengthLev < mHero.UpgradeLevelInfo.mCurrStrengthenLevel)
        {
            // While stepping through intermediate levels, the gauge simply fills to the fraction.
            // Reaching 1 then triggers NextStrengthLevUpPlay on the next frame.
            mSliderUpLevel.value = per;
            return;
        }
        else
        {
            // 1초 이상일 경우 VFX 가 출력되는 경우만 동작
            // 강화 성공 시그널 테크를 검사하고, 강화 성공 게이지 1회 교체 이상인지를 파악하는 불리언 값이 참일 경우
            if( mSuccessResult != NORMAL_SUCCESS && isBigSuccessPreBarSetting == false )
            {
                // For big or super-big results, once the normal success marker is showing and no
                // pause is running, the preview bar jumps to its final target. The flag below
                // ensures this happens only once.
                if ( isNormalSuccessActive == true && isWaitProgress == false )
                {
                    // 강화 성공 레벨 달성 위치를 대체하도록 강화 성공 테크를 기동함
                    SetBigOrSuperBigPreGage();

                    // 대성공 이펙트 세팅 불린 참
                    isBigSuccessPreBarSetting = true;
                }
            }

            // 강화 경험치 충족시 정지
            if( per >= mHero.getUpgradeExpValue() )
            {
                // On the final level the gauge stops at the hero's real relative experience.
                // Forcing ProAcc to 1 makes the next frame end the animation through
                // AfterStrengthEffect.
                mSliderUpLevel.value = mHero.getUpgradeExpValue();
                ProAcc = 1f;
                ShowSuccessType();
            }
            else
                mSliderUpLevel.value = per;
        }
    }
    // 강화 진행 가속
    float SetAccelator()
    {
        // Returns the old fraction and then advances it. With Factor 0.5 the first step adds
        // 0.0125 (Factor becomes 0.55) and the second adds 0.01375, so each frame's step is larger
        // than the last.
        float per = 1f * ProAcc;
        ProAcc = ProAcc + 0.025f * Factor;
        Factor = Factor + 0.05f;
        return per;
    }
    // 강화 성공 사운드 예외처리 동작
    IEnumerator SuccessEffectPlay( float per )
    {
        // Started every frame, but it acts only once per upgrade, because isNormalSuccessActive
        // latches. It triggers on the predicted level when the gauge passes the success point, or
        // immediately if that level is the hero's maximum.
        if(mStepStrengthLev == mSucStrengthLev)                             // 강화 성공레벨에서 강화 사운드 처리
        {
            if(per >= mHero.getSuccessUpgradeExpValue( mSucStrengthLev, mSucStrengthExp ) || mStepStrengthLev == mHero.LevelInfo.maxStrengthenLevel)   // 강화 성공레벨에서 최대 레벨에서 강화사운드 처리
            {
                if(isNormalSuccessActive == false)
                {
                    mSuccessPlay.SetActive(true);
                    isNormalSuccessActive = true;
                    StartCoroutine( StartAnimation() );
                    // 강화 성공시 > 1초이상 대/초대 선 출력 > 강화 단계 > 강화 대상 단계 예외 처리
                    if ( mSuccessResult != NORMAL_SUCCESS && mStepStrengthLev != mHero.LevelInfo.maxStrengthenLevel )
                    {
                        // For big or super-big results below the maximum level, the gauge pauses
                        // for 0.8 seconds with Factor reset, then the preview bar is moved to its
                        // big-success target.
                        isWaitProgress = true;
                        Factor = DEFAULT_FACTOR;
                        yield return new WaitForSeconds(0.8f);
                        isWaitProgress = false;
                        SetBigOrSuperBigPreGage();

                    }
                }
            }
        }
    }
    /// <summary>
    /// Preview target for big or super-big results: full while the displayed level is below the
    /// real level, otherwise the hero's actual relative upgrade experience.
    /// </summary>
    void SetBigOrSuperBigPreGage()
    {
        if ( mStepStrengthLev < mHero.UpgradeLevelInfo.mCurrStrengthenLevel )
            mSliderpreUpLevel.value = 1f;


        else if( mStepStrengthLev == mHero.UpgradeLevelInfo.mCurrStrengthenLevel )
            mSliderpreUpLevel.value = mHero.getUpgradeExpValue();



    }
    /// <summary>
    /// Once per upgrade, on reaching the predicted level, places the preview bar at the success
    /// point for mSucStrengthLev and mSucStrengthExp, the same point SuccessEffectPlay compares
    /// against.
    /// </summary>
    void SetSuccessPreGage()
    {
        // 강화 성공 애니메이션도의 상대 경험치 그래프 퍼센티지와 동일하게 구성
        if ( mStepStrengthLev == mSucStrengthLev && isNormalPreBarSetting == false )
        {
            mSliderpreUpLevel.value = mHero.getSuccessUpgradeExpValue( mSucStrengthLev, mSucStrengthExp );
            isNormalPreBarSetting = true;
        }


    }
    // 강화 성공 타입 처리
    void ShowSuccessType()
    {
        // 강화 성공
        switch(mSuccessResult)
        {

            // A normal result needs nothing here, because SuccessEffectPlay already showed
            // mSuccessPlay. Big and super-big results replace that marker with their own objects
            // and replay the success animation.
            case BIG_SUCCESS :
                isNormalSuccessActive = false;
                mSuccessPlay.SetActive(false);
                for( int i = 0; i < mBigSuccessPlay.Length; i++ ) mBigSuccessPlay[i].SetActive(true);
                StartCoroutine( StartAnimation() );
                break;
            case SUPER_BIG_SUCCESS :
                isNormalSuccessActive = false;
                mSuccessPlay.SetActive(false);
                for (int i = 0; i < mSuperBigSuccessPlay.Length; i++) mSuperBigSuccessPlay[i].SetActive(true);
                StartCoroutine( StartAnimation() );
                break;
        }

        // Clearing the result means later calls show no further effects.
        mSuccessResult = NORMAL_SUCCESS;

    }
    // 표시되는 강화 레벨에 도달하면 강화 수치에 따라 단계 조정
    void NextStrengthLevUpPlay()
    {
        // 강화 레벨 업 이펙트 규정에 따라서 단계별 상승 이펙트 출력
        ShowStrengthLevUpEffect();

        // Raises the displayed level and refills from zero. Factor is left as it is, so the fill
        // speed keeps increasing across levels.
        mStepStrengthLev = mStepStrengthLev + 1;

        ProAcc = 0f;
    }
    // 강화 단계가 규정 레벨에 도달하면 강화 후처리
    IEnumerator AfterStrengthEffect()
    {
        // Everything up to the yield runs at once: progress stops, the success flags and Factor
        // are reset, and doReset clears the materials. One second later the screen lock taken by
        // UpgradeHero is released, the completion callback runs once, and the success markers are
        // hidden.
        ProAcc = mHero.getUpgradeExpValue();
        isProgress = false;
        isNormalSuccessActive = false;
        isNormalPreBarSetting = false;
        isBigSuccessPreBarSetting = false;
        Factor = DEFAULT_FACTOR;
        doReset();
        yield return new WaitForSeconds(1f);
        ScreenLock.Instance.UnLock();

        if (ProgressCompleteCallback != null)
        {
            ProgressCompleteCallback();
            ProgressCompleteCallback = null;
        }
        SuccessPlayDiabled();

    }
    void ShowStrengthLevUpEffect()
    {
        // Switching the object off and then on restarts its effect even when it is already active.
        mLevUpEffect.SetActive(false);
        mLevUpEffect.SetActive(true);

    }
    // 강화 성공시 미리보기 단계에서 강화 성공 도달시 출현한 이펙트 초기화 
    void SuccessPlayDiabled()
    {
        // Hides the normal marker and the big and super-big success objects, so the next upgrade
        // starts with none of them showing.
        mSuccessPlay.SetActive(false);
        for (int i = 0; i < mBigSuccessPlay.Length; i++)
        {
            mBigSuccessPlay[i].SetActive(false);
            mSuperBigSuccessPlay[i].SetActive(false);
        }

    }
    // 강화 비용/결과 예상표시 갱신 - 결과는 2단계~4단계
    private void updateCost()
    {
        // Gathers the equipped materials for the cost calculation, then recomputes the preview
        // gauge, the predicted level and the labels from the hero's current pre-experience total.
        int emptyIndex = 0;

        List<cHeroInfo> mats = new List<cHeroInfo>();
        for (int i = 0; i < mHeroMats.Length; i++)
        {
            if (mHeroMats[i].mHero != null)
            {
                mats.Add(mHeroMats[i].mHero);
                emptyIndex = i;
            }
        }


        // 장착된 재료가 총 몇 개의 경험치 점수인지 계산
        // 총 경험치 점수에 따라서 몇 단계의 강화 레벨에 몇 퍼센티지 도달하는지 계산
        float preUpgradePer = mHero.getPreUpgradeExpValue();
        mSliderpreUpLevel.value = preUpgradePer;
        ActiveSliderPreUpLevelDepthOver( true );


        // The absolute total (current plus materials) must be used, because GetStrengthenLevel
        // compares it against absolute level thresholds.
        mSucStrengthExp = mHero.UpgradeLevelInfo.GetPreNextStrengthenExpByAbs();
        mSucStrengthLev = GetStrengthenLevel( mSucStrengthExp );        

        // 총 재료 경험치 점수를 토대로 몇 퍼센티지에 강화에 도전하는지 계산
        // 단, 기하급수적으로 레벨단계에 도전하기 때문에 진행 슬라이드는 사용될 수 없다.
        int upgradeCost = mHeroBase.mHero.getUpgradeCost(mats);
        // Cost is calculated by the base hero from the material list and shown with thousands
        // separators.
        mLblUpgradeCost.text = Util.getValueWithCommaToString(upgradeCost);

        int lev = 0;
        // 강화후 레벨(2단계~4단계)
        if (mSucStrengthLev > mHero.UpgradeLevelInfo.MaxStrengthenLevel)
        {
            // The predicted level is clamped for display. For example, a prediction of 9 with a
            // maximum of 7 shows "+7" and "70%)".
            lev = mHero.UpgradeLevelInfo.MaxStrengthenLevel;
        }
        else
        {
            lev = mSucStrengthLev;
        }


        // 강화 후 예상 레벨 표시
        mLblnextUpLevel.text = "+" + lev;

        // 강화 후 % 표시
        mLblnextCapaPer.text = (lev * 10) + "%)";

        // 레벨별 경험치 %에 따른 경험치 상세 설명
        mLblUpExp.text = GetPreStrengthenExpDesc();
    }
    // 강화에 사용되는 재료 경험치 포인트 연산처리
    private int SetStrengthenExpPoint( cHeroInfo _heroInfo )
    {
        //  기본 영웅 경험치 :        item.mercenary_exp
        int item_exp = _heroInfo.hero_data.mercenary_exp;

        //  영웅 LV.1 : 기본 경험치 :  item.mercenary_exp
        //  영웅 LV.50 : 기본 경험치 :  item.mercenary_exp + item.mercenary_exp

        return item_exp + ( item_exp * ( _heroInfo.LevelInfo.Level - 1) / 50 );
    }


    /// <summary>
    /// doMatEquipItem0 to doMatEquipItem11 each remove the material in their fixed slot through
    /// deleteMaterial. The slot number is built into each handler's name.
    /// </summary>
    private void doMatEquipItem0()
    {
        deleteMaterial( 0 );
    }

    private void doMatEquipItem1()
    {
        deleteMaterial( 1 );
    }

    private void doMatEquipItem2()
    {
        deleteMaterial( 2 );
    }

    private void doMatEquipItem3()
    {
        deleteMaterial( 3 );
    }

    private void doMatEquipItem4()
    {
        deleteMaterial( 4 );
    }

    private void doMatEquipItem5()
    {
        deleteMaterial( 5 );
    }

    private void doMatEquipItem6()
    {
        deleteMaterial( 6 );
    }

    private void doMatEquipItem7()
    {
        deleteMaterial( 7 );
    }

    private void doMatEquipItem8()
    {
        deleteMaterial( 8 );
    }

    private void doMatEquipItem9()
    {
        deleteMaterial( 9 );
    }

    private void doMatEquipItem10()
    {
        deleteMaterial( 10 );
    }

    private void doMatEquipItem11()
    {
        deleteMaterial( 11 );
    }

	/// <summary>
	/// 강화재료 영웅 리스트 슬롯 에뮬레이팅 강화
	/// </summary>
	/// <param name="pos">에뮬 해제 슬롯 번호</param>
    public void deleteMaterial( int pos )
    {
        // An empty slot is a no-op, so heromat_count and the pre-experience only change for a real
        // material.
        if(mHeroMats[pos].mHero == null)
			return;

        // Unchecks the matching item in the material list. The match is by hero object reference,
        // and only the first match is unchecked.
        if(mUpgradeMain != null && mUpgradeMain.mHeroDetailHeroListUpgrade.HeroChoiceBig != null)
        {
            for(int i = 0; i < mUpgradeMain.mHeroDetailHeroListUpgrade.HeroChoiceBig.Length; i++)
            {
                if (mUpgradeMain.mHeroDetailHeroListUpgrade.HeroChoiceBig[i] == null) continue;

                if (mHeroMats[pos].mHero == mUpgradeMain.mHeroDetailHeroListUpgrade.HeroChoiceBig[i].mHeroInfo)
                {
                    mUpgradeMain.mHeroDetailHeroListUpgrade.HeroChoiceBig[i].SetCheck(false);
                    break;
                }
            }
        }

        // Experience is computed from the slot's hero and subtracted before the slot is cleared,
        // because clearing it would lose the hero.
        int exp = SetStrengthenExpPoint( mHeroMats[pos].mHero );                                    // 장착된 재료 경험치 점수
        mHero.UpgradeLevelInfo.SetUpPreNextExpRestore( exp );                                       // 총 사전 경험치 설정

        float preUpgradePer = mHero.getPreUpgradeExpValue();
        mSliderpreUpLevel.value = preUpgradePer;
        ActiveSliderPreUpLevelDepthOver( true );
        PreProAcc = mHero.getPreUpgradeExpValue();

        // Predicted level is recomputed from the reduced total. Unlike updateCost, the value shown
        // below is not clamped to MaxStrengthenLevel.
        mSucStrengthExp = mHero.UpgradeLevelInfo.GetPreNextStrengthenExpByAbs();
        mSucStrengthLev = GetStrengthenLevel( mSucStrengthExp );                                    // 강화 수치에 따른 강화 레벨 도출         

        mHeroMats[pos].setData(null);
        heromat_count--;

		List<cHeroInfo> mats = new List<cHeroInfo>();						                        // 재료 리스트 임시 할당
        for (int i = 0; i < mHeroMats.Length; i++)
        {
            if (mHeroMats[i].mHero != null) mats.Add(mHeroMats[i].mHero);
        }


        int upgradeCost = mHeroBase.mHero.getUpgradeCost(mats);
        mLblUpgradeCost.text = Util.getValueWithCommaToString(upgradeCost);

        // 강화 후 예상 레벨 표시
        mLblnextUpLevel.text = "+" + mSucStrengthLev;

        // 강화 후 % 표시
        mLblnextCapaPer.text = (mSucStrengthLev * 10) + "%)";

        // 레벨별 경험치 %에 따른 경험치 상세 설명
        mLblUpExp.text = GetPreStrengthenExpDesc();
    }

	public void doReset()
	{
        // Returns the panel to "no materials": empties every slot, unchecks every list item, and
        // rolls the hero's pre-experience back with doBackPreNextExp before refreshing the preview
        // and the cost for an empty material list.
        heromat_count = 0;
        for (int i = 0; i < mHeroMats.Length; i++)
			mHeroMats[i].setData( null );

        if (mUpgradeMain != null && mUpgradeMain.mHeroDetailHeroListUpgrade.HeroChoiceBig != null)
        {
            for (int i = 0; i < mUpgradeMain.mHeroDetailHeroListUpgrade.HeroChoiceBig.Length; i++)
            {
                if (mUpgradeMain.mHeroDetailHeroListUpgrade.HeroChoiceBig[i] == null) continue;

                mUpgradeMain.mHeroDetailHeroListUpgrade.HeroChoiceBig[i].SetCheck(false);
            }
        }

        if (mHero != null)
        {
            mHero.UpgradeLevelInfo.doBackPreNextExp();                                      // 이전 경험치 복귀 연산

            mSucStrengthExp = mHero.UpgradeLevelInfo.GetPreNextStrengthenExpByAbs();
            mSucStrengthLev = GetStrengthenLevel(mSucStrengthExp);                                    // 강화 수치에 따른 강화 레벨 도출         

            float preUpgradePer = mHero.getPreUpgradeExpValue();
            mSliderpreUpLevel.value = preUpgradePer;
            ActiveSliderPreUpLevelDepthOver( true );
            PreProAcc = mHero.getPreUpgradeExpValue();

            // Cost is read from mHeroBase.mHero even though the guard checks mHero. setData keeps
            // both pointing at the same hero.
            mLblUpgradeCost.text = Util.getValueWithCommaToString(mHeroBase.mHero.getUpgradeCost(null));
        }
        // UpdateShow runs even without a hero and does nothing when mHero is null.
        UpdateShow();
    }
    private void ActiveSliderPreUpLevelDepthOver( bool tf )
    {
        const bool OPEN = true;
        const bool CLOSE = false;



        // False always shows the plain upgrade gauge and hides the overlay; ResulteUpgradeHero
        // uses this after the server reply. True picks a layout from PreUpCnt: 0 gives the plain
        // gauge, 1 the overlay with the plain gauge visible only while the preview is below the
        // current value, and 2 or more the overlay alone.
        if (CLOSE == tf)
        {
            mSliderUpLevel.gameObject.SetActive(true);
            mLevUpEffect.SetActive(false);
            mSliderpreUpLevelDepthOver.gameObject.SetActive(false);
        }
        else if (OPEN == tf)
        {
            // 강화 수치 경험치가 존재 하지 않을 때
            if ( mHero.UpgradeLevelInfo.PreUpCnt <= 0 )
            {
                mSliderUpLevel.gameObject.SetActive(true);
                mLevUpEffect.SetActive(false);
                mSliderpreUpLevelDepthOver.gameObject.SetActive(false);
            }
            // 일반 경험치만 있을 때
            else if ( mHero.UpgradeLevelInfo.PreUpCnt == 1 )
            {
                float upgradeExp = mHero.getUpgradeExpValue();
                float preUpExp = mHero.getPreUpgradeExpValueByLevUp();

                if (preUpExp < upgradeExp)
                {
                    mSliderUpLevel.gameObject.SetActive(true);
              }
                else
                {
                    mSliderUpLevel.gameObject.SetActive(false);
                }

                mSliderpreUpLevelDepthOver.gameObject.SetActive(true);
                SetPreUpSliderColor();
                preUpExp = mHero.getPreUpgradeExpValueByLevUp();
                mSliderpreUpLevelDepthOver.value = preUpExp;
            }
            // 추가 레벨 경험치가 존재 할 때
            else
            {
                mSliderUpLevel.gameObject.SetActive(false);
                mSliderpreUpLevelDepthOver.gameObject.SetActive(true);
                SetPreUpSliderColor();
                float preUpExp = mHero.getPreUpgradeExpValueByLevUp();
                mSliderpreUpLevelDepthOver.value = preUpExp;
            }
        }

    }

    void SetPreUpSliderColor()
    {

        // Colours the overlay for the preview count. Each count's background reuses the previous
        // count's foreground colour, so the bar seems to fill with a new colour over the old one.
        // Count 4 and above share the last pair.
        switch( mHero.UpgradeLevelInfo.PreUpCnt )
        {
            case 0 :
                mPreUpBackGround.gameObject.SetActive(false);
                break;
            case 1:
                mPreUpBackGround.gameObject.SetActive(true);
                mPreUpBackGround.color = new Color(51 / 255f, 240 / 255f, 123 / 255f); // 33F07B
                mPreUpForeGround.color = new Color(015 / 255f, 245 / 255f, 255 / 255f);

               break;
            case 2:
                mPreUpBackGround.gameObject.SetActive(true);
                mPreUpBackGround.color = new Color(015 / 255f, 245 / 255f, 255 / 255f);
                mPreUpForeGround.color = new Color(025 / 255f, 137 / 255f, 248 / 255f);
                break;
            case 3:
                mPreUpBackGround.gameObject.SetActive(true);
                mPreUpBackGround.color = new Color(25 / 255f, 137 / 255f, 248 / 255f);
                mPreUpForeGround.color = new Color(205 / 255f, 55 / 255f, 248 / 255f);
                break;
            default :
                mPreUpBackGround.gameObject.SetActive(true);
                mPreUpBackGround.color = new Color(205 / 255f, 55 / 255f, 248 / 255f);
                mPreUpForeGround.color = new Color(242 / 255f, 52 / 255f, 52 / 255f);
            break;
        }
    }

    /// <summary>
    /// 강화 재료 리스트에 3등급 이상의 영웅이 존재하는지 체크
    /// </summary>
    /// <returns></returns>
    bool IsUpgradeOverThreeGrade()
    {
        // Returns true if any equipped material has hero_data.grade 3 or higher. Empty slots are
        // skipped. The result chooses the warning shown before sending the upgrade.
        for (int i = 0; i < mHeroMats.Length; i++)
        {
            if (mHeroMats[i].mHero == null) continue;
            if (mHeroMats[i].mHero.hero_data.grade >= 3)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 강화 재료 리스트 갱신 및 강화시작 준비
    /// </summary>
    private void doHeroUpgrade()
    {
        // Prepares the upgrade in order: collect the material numbers, stop if there are none or
        // no base hero, take the -999 path, check the gold, then show the warning popup whose OK
        // button sends the query.
        hero_no2_list.Clear();
        List<cHeroInfo> mats = new List<cHeroInfo>();

        for ( int i = 0; i < mHeroMats.Length; i++ )
        {
            if (mHeroMats[i].mHero == null) continue;
            hero_no2_list.Add(mHeroMats[i].mHero.hero_no);
            mats.Add(mHeroMats[i].mHero);
        }

        if ( hero_no2_list.Count == 0 ) return;

		// -999 -> 자동배치 설정
        if(mHeroBase.mHero == null)return;

        
        // A base hero numbered -999 skips the server. UpgradeHero is applied locally with the
        // user's current gold, result 0 and level 5, with experience at the level 4 threshold.
        if(mHeroBase.mHero.hero_no == -999)
        {
            int debug_strength = 5;
            int debug_strength_exp = GameData.Instance.mLevelUpExp.GetStrenthenExp(debug_strength-1, mHeroBase.mHero.hero_data.strengthen_exp_rate, mHeroBase.mHero.hero_data.grade);

            UpgradeHero(mHeroBase.mHero.hero_no, GlobalData.Instance.UserInfo.mGold, 0, 5, debug_strength_exp,0,0,0);           // 테스트용 - 영웅강화
            return;
        }

            // 강화에 필요한 Gold 가 부족할 경우
        if( GlobalData.Instance.UserInfo.mGold < mHeroBase.mHero.getUpgradeCost( mats ) )
        {
            // With too little gold, the gold charge popup opens instead of the warning, and
            // nothing is sent.
            LocalDefine.ShowPopupShopCharge( cPopupCharge.CHARGE_TYPE.GOLD );
            return;
        }
		
		ShowPopupHeroUpgradeWarning ( IsUpgradeOverThreeGrade () );
    }

    void ShowPopupHeroUpgradeWarning( bool is_three_grade_over )
    {
        GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_HeroUpgrade_Warning");          //팝업창 프리팹 경로
        // The popup is added under the popup event handler's object, so it appears above this
        // panel.
        GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);

        cUIAskHeroUpgradeWarning ui = popupObject.GetComponent<cUIAskHeroUpgradeWarning>();

        ui.SetData(is_three_grade_over, cUIAskHeroUpgradeWarning.EWarningType.HeroUpgrade, false);
        // Only the OK button continues to the server request.
        ui.clickOk = DoSendHeroUpgrade;
    }

    void DoSendHeroUpgrade()
    {
        QueryHeroUpgrade();
    }

    void ResultRegistLeaderHero( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
    {
        // Status 200 continues the network queue with 1. A global error stops it with 0 and no
        // local popup. Any other error shows the server message and stops the queue with 0 once
        // the user presses OK.
        int result = res.Status;

        if ( result == 200 )
            next_step_callback(1);

        else
        {
            // 글로벌 오류
            if ( res.is_global_error == true )
            {
                next_step_callback(0);
                return;
            }
            Popup.ShowUpFader( DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK ).clickOk = () => { next_step_callback(0); };
            return;
        }
    }

    private void ResultSaveParty( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
    {
        // Same outcome handling as ResultRegistLeaderHero: 200 continues with 1, and a failure
        // ends the queue with 0 after an optional error popup.
        int result = res.Status;

        if ( result == 200 )
            next_step_callback(1);

        else
        {
            // 글로벌 오류
            if ( res.is_global_error == true )
            {
                next_step_callback(0);
                return;
            }
            Popup.ShowUpFader( DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK ).clickOk = () => { next_step_callback(0); };
            return;
        }

    }

	/// <summary>
	/// 강화 쿼리 시작 : 서버 동기화 쿼리
	/// </summary>
    private void QueryHeroUpgrade()
    {
        // Locks the screen for the request. OnFinish releases it only on failure. On success the
        // screen stays locked, UpgradeHero locks again without the image, and AfterStrengthEffect
        // unlocks after the animation.
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = ( bool is_success ) => {
            if ( is_success == false ) {
                ScreenLock.Instance.UnLock();
                return;
            }
        };
        // Sends the base hero number and the material numbers collected by doHeroUpgrade.
        // ForceRetry is passed as the retry type, and ResulteUpgradeHero receives the reply.
        Protocol.HeroUpgrade( mHeroBase.mHero.hero_no, hero_no2_list.ToArray(), new tNetworkReceiver ( this, ResulteUpgradeHero, cNetworkManager.ERetryType.ForceRetry ) );
		// 강화 쿼리 시작
    }

    private void ResulteUpgradeHero( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
    {
        int result = res.Status;

        // 강화 쿼리 하위 분류
        if ( result == 200 )
        {
            // Disables the back button's collider so the panel can't be left mid-animation. The
            // completion lambda in UpgradeHero enables it again.
            mButtonBack.GetComponent<BoxCollider>().enabled = false;

            // Each field is cast directly to int, so the reply is expected to contain all eight
            // keys.
            int heroNo                      = (int)res.ResultJson["mercenary_no"];
            int gold                        = (int)res.ResultJson["gold"];
            int resultType                  = (int)res.ResultJson["result"];
            int strength                    = (int)res.ResultJson["strengthen"];                            // 강화 후 레벨 결과 값
            int strengthExp                 = (int)res.ResultJson["strengthen_exp"];                        // 강화 경험치
            int refundRedBallCnt            = (int)res.ResultJson["refund_red_ball_cnt"];                   // 보유 초과 단위 스킬
            int currentRedBallCnt           = (int)res.ResultJson["current_red_ball_cnt"];                  // 보유 초과 단위 스킬
            int redBallNo                   = (int)res.ResultJson["red_ball_no"];                           // 보유 초과 강화석 환원 %

            // 영웅 강화 상태 처리
            cHeroManagement2D.IsChangeParty = false;
            // The server's level and experience are applied before the gauge mode is switched,
            // because ActiveSliderPreUpLevelDepthOver reads the updated hero state.
            UpgradeHero(heroNo, gold, resultType, strength, strengthExp, redBallNo, refundRedBallCnt, currentRedBallCnt);
            // False selects the plain upgrade gauge for the animation that follows.
            ActiveSliderPreUpLevelDepthOver(false);             // 사전에 갖고오는 강화 게이지를 활성화
            cUIRootPopup.checkAchieveAlert();
            next_step_callback(1);

            return;         // 서브 분류 종료
        }

        // 에러처리
        else
        {
            // 글로벌 오류
            if ( res.is_global_error == true )
            {
                next_step_callback(0);
                return;
            }
            Popup.ShowUpFader( DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK ).clickOk = () => { next_step_callback(0); };
            return;
        }


    }

    /// <summary>
    /// Applies the server result to the user's hero and starts the material animation. The level
    /// before the upgrade is saved first, because the gauge animation starts from it in
    /// mStepStrengthLev.
    /// </summary>
    private void UpgradeHero( int hero_no, int gold, int result, int strength, int strength_exp, int red_ball_no, int refund_red_ball_cnt, int current_red_ball_cnt )
    {
        ScreenLock.Instance.LockWithoutImg();
        
        // 강화 단계 판단 변수
        mSuccessResult = result;

        // init material
        cUserInfo user = GlobalData.Instance.UserInfo;
        // The hero is looked up by the returned number in the user's data, so the changes apply to
        // the user's stored hero.
        cHeroInfo hero = user.GetHero(hero_no);


        int preStrengthenLevel = hero.UpgradeLevelInfo.mCurrStrengthenLevel;

        // apply material
        mStepStrengthLev = preStrengthenLevel;
        // mNextStrengthenExp becomes the threshold of the new level, and mPreStrengthenExp the
        // threshold of the level below it (0 at level 0). At level 3 these are GetStrenthenExp(2)
        // and GetStrenthenExp(3).
        hero.UpgradeLevelInfo.mCurrStrengthenLevel = strength;
        hero.UpgradeLevelInfo.mCurrStrengthenExp = strength_exp;
        hero.UpgradeLevelInfo.mNextStrengthenExp = GameData.Instance.mLevelUpExp.GetStrenthenExp(strength, hero.hero_data.strengthen_exp_rate, hero.hero_data.grade);
        // StrengthenExp
        if( strength <= 0 )
            hero.UpgradeLevelInfo.mPreStrengthenExp = 0;
        else
            hero.UpgradeLevelInfo.mPreStrengthenExp = GameData.Instance.mLevelUpExp.GetStrenthenExp(strength - 1, hero.hero_data.strengthen_exp_rate, hero.hero_data.grade);


        // Consumed materials are removed from the user by number. The slots themselves are cleared
        // later, one by one, in ieHeroMatRemove.
        for( int i=0; i<hero_no2_list.Count; i++ )
        {
            user.RemoveHero(hero_no2_list[i]);
        }
		//====
        user.mGold = gold;

        // Moves the material scroll to 1 and then back to 0, each with and without updating the
        // scroll bars, so the material list starts at its top position.
        mHeroMatScroll.SetDragAmount(0, 1, false);
        mHeroMatScroll.SetDragAmount(0, 1, true);
        mHeroMatScroll.SetDragAmount(0, 0, false);
        mHeroMatScroll.SetDragAmount(0, 0, true);

		// hero_info, pre, curr, UpgradeSuccess Type
        StartCoroutine(ieHeroMatRemove( hero, preStrengthenLevel, strength, ()=>
        {
            mButtonBack.GetComponent<BoxCollider>().enabled = true;
            // At the maximum upgrade level the panel closes through doBack, because nothing can be
            // upgraded further.
            if (hero.UpgradeLevelInfo.mCurrStrengthenLevel >= hero.LevelInfo.maxStrengthenLevel) {
                doBack();
            }

            ShowRefundSkillExpPotion(red_ball_no, refund_red_ball_cnt, current_red_ball_cnt);
			
			/* 영웅 강화 시 레벨 변화가 있으면 팝업 (강화석 ,궁합에 따른 특수 옵션 해금 등등)
				 - 3.7 버전 : 페스티벌 항목 개편 이벤트에 따른 스텟 프리뷰 UI 추가. 강화레벨 저장 url : my/mercenaryList
			 */ 

			if(preStrengthenLevel != strength){
				// The stat comparison popup appears only when the level actually changed.
				ShowUpgradeStatusPopup(preStrengthenLevel,strength); // 스텟 비교해서 보여줌
            }

          }));
	}

    private void ShowUpgradeStatusPopup(int pre_strengthen_level, int curr_strengthen_level)
    {
        Popup.Show(DataString.Get("UI_TITLE_NOTICE"), GetUpgradeStatusDesc(pre_strengthen_level, curr_strengthen_level));
    }

    /// <summary>
    /// Builds one line per status, showing the stat before and after in colour tags. status_name is
    /// indexed by the same loop counter, so its order must follow EStatusLabelIndex.
    /// </summary>
    private string GetUpgradeStatusDesc(int pre_strengthen_level, int curr_strengthen_level)
    {
        string msg = string.Empty;

        string[] status_name = { DataString.Get("UI_LABEL_HP"), DataString.Get("UI_LABEL_STR"), DataString.Get("UI_LABEL_DEF")
                                , DataString.Get("UI_LABEL_DEX"), DataString.Get("UI_LABEL_INT")};

        int[] pre_status = new int[(int)cHeroInfo.EStatusLabelIndex.CNT];
        int[] curr_status = new int[(int)cHeroInfo.EStatusLabelIndex.CNT];

        pre_status[(int)cHeroInfo.EStatusLabelIndex.HP] = mHeroBase.mHero.status.BaseStatus.GetStatusHPByStrengthenLevel(pre_strengthen_level);
        pre_status[(int)cHeroInfo.EStatusLabelIndex.STR] = mHeroBase.mHero.status.BaseStatus.GetStatusSTRByStrengthenLevel(pre_strengthen_level);
        pre_status[(int)cHeroInfo.EStatusLabelIndex.DEF] = mHeroBase.mHero.status.BaseStatus.GetStatusDEFByStrengthenLevel(pre_strengthen_level);
        pre_status[(int)cHeroInfo.EStatusLabelIndex.DEX] = mHeroBase.mHero.status.BaseStatus.GetStatusDEXByStrengthenLevel(pre_strengthen_level);
        pre_status[(int)cHeroInfo.EStatusLabelIndex.INT] = mHeroBase.mHero.status.BaseStatus.GetStatusINTByStrengthenLevel(pre_strengthen_level);

        curr_status[(int)cHeroInfo.EStatusLabelIndex.HP] = mHeroBase.mHero.status.BaseStatus.GetStatusHPByStrengthenLevel(curr_strengthen_level);
        curr_status[(int)cHeroInfo.EStatusLabelIndex.STR] = mHeroBase.mHero.status.BaseStatus.GetStatusSTRByStrengthenLevel(curr_strengthen_level);
        curr_status[(int)cHeroInfo.EStatusLabelIndex.DEF] = mHeroBase.mHero.status.BaseStatus.GetStatusDEFByStrengthenLevel(curr_strengthen_level);
        curr_status[(int)cHeroInfo.EStatusLabelIndex.DEX] = mHeroBase.mHero.status.BaseStatus.GetStatusDEXByStrengthenLevel(curr_strengthen_level);
        curr_status[(int)cHeroInfo.EStatusLabelIndex.INT] = mHeroBase.mHero.status.BaseStatus.GetStatusINTByStrengthenLevel(curr_strengthen_level);



        for (int i = 0; i < (int)cHeroInfo.EStatusLabelIndex.CNT; i++)
        {
            msg += status_name[i] + " : <ffff00>" + pre_status[i] + "<-> >> <ff0000>" + curr_status[i] + "<->\n";
        }

        return msg;
    }

    private void ShowRefundSkillExpPotion(int red_ball_no, int refund_red_ball_cnt, int current_red_ball_cnt)
    {
        // Nothing happens without a refund. Otherwise the owned item count is set to the server's
        // current total rather than increased, and when the item isn't owned yet it is added only
        // if that total is positive.
        if (refund_red_ball_cnt <= 0) return;

        cItemInfo itemInfo = GlobalData.Instance.UserInfo.GetItemByItemType(cItemInfo.EItemType.SKILL_EXP_POINT);

        if(itemInfo == null)
        {
            if(current_red_ball_cnt > 0)
            {
                GlobalData.Instance.UserInfo.AddItem(red_ball_no, MetaData.RED_BALL_ITEM_INFO_NO, current_red_ball_cnt);
            }         
        }
        else
        {
            itemInfo.mCount = current_red_ball_cnt;
        }

        // Tells the user how many were refunded by substituting the count for the <>CNT<> token.
        Popup.Show(DataString.Get("UI_LABEL_SKILL_LEVEL_POTION_REFUND"), DataString.Get("UI_LABEL_SKILL_LEVEL_POTION_REFUND_DESC", "<>CNT<>", refund_red_ball_cnt));
    }

    private int GetStrengthenRemainExp()
    {

        int upExp = 0;

        // 강화대상 최대 도달 시 역으로 전강화 대상 도달치를 표시
        if (mSucStrengthLev < mHero.LevelInfo.maxStrengthenLevel)
            upExp = GameData.Instance.mLevelUpExp.GetStrenthenExp(mSucStrengthLev, mHero.hero_data.strengthen_exp_rate, mHero.hero_data.grade);
        else
            upExp = GameData.Instance.mLevelUpExp.GetStrenthenExp(mSucStrengthLev - 1, mHero.hero_data.strengthen_exp_rate, mHero.hero_data.grade);


        return upExp - mHero.UpgradeLevelInfo.mCurrStrengthenExp;
    }

    private int GetStrengthenLevel( int exp )
    {
        // Returns the first level whose threshold is above exp, checking levels 0 to 8 and
        // returning 9 when none is. With thresholds 100, 300 and 600, an exp of 350 fails at 0 and
        // 1 and returns 2.
        int lev;

        for ( lev=0; lev<9; lev++ )
        {
                int NextStrengthenExp = GameData.Instance.mLevelUpExp.GetStrenthenExp( lev, mHero.hero_data.strengthen_exp_rate, mHero.hero_data.grade );
                if ( exp < NextStrengthenExp ) return lev;
        }

        // Error case
        return 9;
    }

    private IEnumerator ieHeroMatRemove( cHeroInfo hero_info, int pre_level, int curr_level, HeroUpgradeDelegate Callback = null)
    {

        // Kept in a field because the roulette popup's close handler runs after this coroutine has
        // finished.
        HeroUpgradePlayCallback = Callback;

        // Limits the auto-scroll of the material list to the first time it is needed.
        bool mustNextMatPlay = true;

        for ( int i = 0; i < mHeroMats.Length; i++ )
        {

            if ( mHeroMats[i].mHero == null )
                continue;


            // 사전 재료 재생
            StartCoroutine( ieHeroUpgradeDirection( i ) );

            // Each slot is cleared as its flight starts, 0.35 seconds apart, so materials
            // disappear one at a time.
            hero_no2_list.Remove( mHeroMats[i].mHero.hero_no );

            mHeroMats[i].setData( null );

            yield return new WaitForSeconds( 0.35f );

            // 재료 창 강제 스크롤 비율로 변경 : 5번 인덱스 시 다음 아이템 존재 유무 판단
            if( mustNextMatPlay == true && i >= 5 && i + 1 < mHeroMats.Length && mHeroMats[i+1].mHero != null )
            {
                // After slot 5, if the next slot is filled, the list scrolls to its end in 20
                // steps of about one frame each, so the later materials are visible while they
                // animate.
                yield return new WaitForSeconds(0f);

                mustNextMatPlay = false;
                // 0.35 * 20 frame = 7.0f
                // 강화소재 재생 기본 딜레이 0.35f 에 0.05초 프레임 속도를 19공정 절 = 약 0.018초 속도로 진행시키기
                for( int m = 1; m < 21; m++ )
                {
                    mHeroMatScroll.SetDragAmount(0, m/20f, false);
                    mHeroMatScroll.SetDragAmount(0, m/20f, true);
                    // A near-zero wait resumes on a following frame, so each scroll step takes
                    // about one frame.
                    yield return new WaitForSeconds(0.000000001f);
                }
            }
        }

        // The extra second lets the last flight finish before the gauge animation starts.
        yield return new WaitForSeconds(1f);

        // 강화 단계에 따른 진행 테크 공급 설계        
        isProgress = true;
        // isProgress is set just before this, so Update starts the gauge on the next frame. The
        // victory pose plays during it.
        mActor.Victory(false);

        // Built here but run later by AfterStrengthEffect. It resets the scroll and refreshes the
        // base slot and the material list. When the level changed, it also opens the roulette
        // popup, and Callback runs only when that popup closes; otherwise Callback runs directly
        // at the end.
        ProgressCompleteCallback = ()=> {
                                            mHeroMatScroll.SetDragAmount(0, 0, false);
                                            mHeroMatScroll.SetDragAmount(0, 0, true);

                                            // 연출 시작                    
                                            if ( pre_level != curr_level ) 
                                            {
                                                // The upgrade panel is hidden while the roulette
                                                // popup is open and shown again by its close
                                                // handler.
                                                mUpgradeMain.gameObject.SetActive(false);

                                                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_RoulleteCharacter");          //팝업창 프리팹 경로
                                                GameObject roulette_obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

                                                cRoulleteCharacter ui = roulette_obj.GetComponent<cRoulleteCharacter>();
                                                ui.OnClickCallback = () =>
                                                {
                                                    ui.ClosePopup();
                                                };

                                                // Callback is moved into the close handler and the
                                                // captured variable is cleared, so the final "if
                                                // (Callback != null)" below does not run it a second
                                                // time.
                                                if ( Callback != null )
                                                {
                                                    ui.closedCallback = () => {
                                                        mUpgradeMain.gameObject.SetActive(true);
                                                        mActor.RestoreShaderSetNo();        // actor.victory 구문에 의해 실행됨 - current_shader_no를 변경시켜서 SaveshaderSetNo()가 실행되지 않게 하므로
                                                        // 다시 지정해주도록한다.

                                                        HeroUpgradePlayCallback();
                                                        HeroUpgradePlayCallback = null;
                                                    };

                                                    Callback = null;
                                                }

                                                ui.setData_HeroUpgrade( hero_info.hero_data, true, hero_info.LevelInfo.Level, pre_level, curr_level, hero_info.CostumeInfo.costume_info_no, 255);
                                            }

                                            // Runs in both branches, after any popup has been set
                                            // up.
                                            mHeroBase.update();
                                            mUpgradeMain.mHeroDetailHeroListUpgrade.resetList();
                                            if (Callback != null) Callback();
                                        };
    }

    private void SoundMaterialPlay()
    {
        ESoundManager.Instance.Play(1781);
    }

    /// <param name="_index">재료목록 인덱스</param>
    private IEnumerator ieHeroUpgradeDirection( int _index )
    {
        // Flies one material's effect from its slot to the upgrade point along a cubic Bezier
        // curve with ten tween segments of 0.1 seconds, each delayed by i/10 seconds. After one
        // second the trail effects are destroyed, the actor flashes grey, and a hit effect plays
        // for 1.5 seconds.
        SoundMaterialPlay();

        mInchantProEffect[_index] = MakeEffect("ui_cha_inchant_pro", mEffectCamera.gameObject, mHeroMats[_index].gameObject, 0f, 0f, 0f );
        mInchantMatEffect[_index] = MakeEffect("ui_cha_inchant_mat", mEffectCamera.gameObject, mHeroMats[_index].gameObject, 0f, 0f, 0f);

        Vector3[] _point = new Vector3[4];
        // Control points 0 to 2 start at the slot and point 3 is the target. The switch then moves
        // points 1 and 2 by slot group, so each group gets its own curve shape.
        for (int i = 0; i < _point.Length - 1; i++) _point[i] = mHeroMats[_index].transform.position;
        _point[3] = mUpgradeEffectPos.transform.position;

        switch (_index)
        {
            case 0 :
            case 1 :
            case 6 :
            case 7 :
                _point[1] += new Vector3(0, 0.2f, 0);
                _point[2] += new Vector3(-0.5f, 0.2f, 0);                
                break;
            case 2 :
            case 3 :
            case 8 :
            case 9 : 
                _point[1] += new Vector3(-0.25f, 0.2f, 0);
                _point[2] += new Vector3(-0.5f, -0.2f, 0);
                break;
            case 4:
            case 5:
            case 10 :
            case 11 :
                _point[1] += new Vector3(0, -0.2f, 0);
                _point[2] += new Vector3(-0.5f, -0.2f, 0);
                break;
        }
        
        // Samples mu from 0 to 0.9, so the last tween ends at the curve's 0.9 point. The effect is
        // destroyed before reaching the target.
        for (int i = 0; i < 10; i++) 
        { 
            Vector3 curr_point = Bezier(3, i/10f, _point);
            iTween.MoveTo(mInchantProEffect[_index], iTween.Hash("x", curr_point.x, "y", curr_point.y, "time",  0.1f, "delay", (i/10f) , "easetype", iTween.EaseType.linear));
        }

        yield return new WaitForSeconds(1f);

        if (mInchantProEffect[_index] != null) GameObject.Destroy(mInchantProEffect[_index]);
        if (mInchantMatEffect[_index] != null) GameObject.Destroy(mInchantMatEffect[_index]);
        mActor.StartCoroutine(mActor.HitColorChange(new Color(0.55f, 0.55f, 0.55f)));
        mInchantBombEffect[_index] = MakeEffect("ui_cha_inchant_hit", mEffectCamera.gameObject, mUpgradeEffectPos, 0f, 0f, 0f);

        yield return new WaitForSeconds(1.5f);
        if (mInchantBombEffect[_index] != null) GameObject.Destroy(mInchantBombEffect[_index]);
    }

    Vector3 Bezier(int n, float mu, params Vector3[] p)
    {
        // Evaluates the Bernstein form of an n-degree Bezier curve at mu. Each weight is mu^k
        // times (1-mu)^(n-k) times the binomial count built up in the while loop. For n=3 and k=1
        // the loop multiplies by 3 and 2 and divides by 2, giving 3. mu must be below 1, because
        // munk is divided by (1 - mu).
        int k, kn, nn, nkn;  float blend, muk, munk;
        Vector3 b = new Vector3();

        muk = 1; munk = Mathf.Pow(1 - mu, n);
        for (k = 0; k <= n; k++)
        {
            nn = n; kn = k; nkn = n - k;
            blend = muk * munk;
            muk *= mu; munk /= (1 - mu);
            while (nn >= 1) { blend *= nn; nn--; if (kn > 1) { blend /= kn; kn--; } if (nkn > 1) { blend /= nkn; nkn--; } }
            b.x += p[k].x * blend; b.y += p[k].y * blend; b.z += p[k].z * blend;
        }
        return b;
    }

	// 강화 대상 리스트 업데이트
    private void MakeHeroBaseList()
    {
        // Rebuilds the base-hero candidates from all user heroes, skipping any that can limit
        // break and any whose status is not Active. Then it refreshes the scroll list.
        mList = new List<cHeroInfo>();
        mHeroBaseCount = 0;

        cUserInfo mUser = GlobalData.Instance.UserInfo;

        // 임시 출현 수치 제한 도입
        foreach (KeyValuePair<int, cHeroInfo> hero in mUser.mMercenaries)
        {
            if (hero.Value.LevelInfo.IsPossibleLimitBreak)
                continue;

            if (hero.Value.hero_status != cHeroInfo.EHeroStatus.Active) continue;

            {
                mList.Add(hero.Value);
            }
        }
     
        UpdateBaseList();

    }

    // 강화 ㅗ아이템 리스트 입력
    private void UpdateBaseList()
    {
        // Does nothing until MakeHeroBaseList has run once.
        if (mList == null) return;

        mHeroBaseList = new cHeroUpgradeBaseList[mList.Count];

        // The callback runs as the scroll view sets up each visible row. It binds the row to its
        // hero, records the control the first time each index is seen, and checks the row whose
        // hero is mTempHeroBase.
        mBaseScrollView.Init(mList.Count, (item, index) =>
        {
            cHeroUpgradeBaseList ctrl = item.Target.GetComponent<cHeroUpgradeBaseList>();

            // 강화 대상 리스트 세팅
            cHeroInfo mHeroBase = mList[index];
            ctrl.setData(index, mHeroBase, this);

            if (mHeroBaseCount < mList.Count)
            {
                mHeroBaseList[index] = ctrl;
                mHeroBaseCount++;
            }

            bool check = false;
            if (mTempHeroBase == ctrl.mHeroInfo) check = true;
            ctrl.SetChoiceCheck(check);
        });

        // Puts the scroll list back at its start after every rebuild.
        mBaseScrollView.ScrollRatio = 0f;
    }

    // 강화창 내 영웅 선택 버튼 온/오프
    public void ActiveSelectHeroBaseBtn( bool tf )
	{
		// Shows or hides the hero-select button. setData hides it once a base hero is chosen.
		mBtnSelectHeroBase.SetActive( tf );
	}
//====
	// 강화 대상 선택창 출현
    public void doOpenHeroBase()
    {
        // Slides the base list panel in to local x 0 or out to local x -685 over one second and
        // flips the open flag. The list button is hidden while the panel is open.
        if ( IsOpenHeroBaseList == false )
        {
            iTween.MoveTo(mBaseListParent, iTween.Hash("x", 0, "islocal", true, "time", 1f, "easetype", iTween.EaseType.easeOutExpo));
            IsOpenHeroBaseList = !IsOpenHeroBaseList;
			
			mBaseListButton.gameObject.SetActive(false);
        }
        else
        {
            iTween.MoveTo(mBaseListParent, iTween.Hash("x", -685, "islocal", true, "time", 1f, "easetype", iTween.EaseType.easeOutExpo));
            IsOpenHeroBaseList = !IsOpenHeroBaseList;
			
			mBaseListButton.gameObject.SetActive(true);
        }
    }

	// 강화 대상 선택창내 영웅 리스트 체크 표시 리셋
    public void ChoiceCheckReset()
    {
        // Unchecks every stored row. Rows that were never initialized are null and are skipped.
        if (mHeroBaseList == null) return;
        for (int i = 0; i < mHeroBaseList.Length; i++)
        {
            if (mHeroBaseList[i] == null) continue;
            mHeroBaseList[i].SetChoiceCheck(false);
        }
    }

    /// <summary>
    /// Replaces the 3D actor for hero. The previous actor is destroyed first, then the new one is
    /// loaded, created, scaled, turned toward the camera and put on the slot's layer. It also gets
    /// input forwarding and a collider so OnClick and OnDrag on this object receive touches on the
    /// model.
    /// </summary>
    void makeActor( cHeroInfo hero, GameObject ActorPos )
	{
		if( mActor != null ) {
			GameObject.Destroy( mActor.gameObject );	// 액터 메모리 문제 해결을 위해 삭제 처리
		}

		cActorManager inManager = cActorManager.Instance;

		inManager.LoadActorImmediately( hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no );
		mActor = inManager.MakeActor( hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no );

		if( mActor != null )
		{
			mActor.SetBattleView( null );

			mActor.transform.parent = ActorPos.transform;
			mActor.transform.localPosition = Vector3.zero;
			mActor.transform.localScale = new Vector3(360f, 360f, 360f);
			mActor.transform.localEulerAngles = new Vector3(0f, 160f, 0f);
            NGUITools.SetLayer(mActor.gameObject, ActorPos.layer );
            mActor.SetActorInfo( hero );
            GlobalData.TempSetScalePlacement( mActor );
            GlobalData.SetHeroDefaultShader( mActor );
            GlobalData.TempSetUseLightProbes( mActor, false );

			UIForwardEvents events = mActor.gameObject.AddComponent<UIForwardEvents>();
			// Clicks, presses and drags on the model are forwarded to this object.
			events.target = gameObject;
			events.onClick = events.onPress = events.onDrag = true;

			BoxCollider boxCollider = mActor.gameObject.AddComponent<BoxCollider>();
			boxCollider.center = new Vector3(0f, 1f, 0);
			boxCollider.size = new Vector3(1f, 1.6f, 1f);
		}

		if( mActor != null )
			mActor.Victory( false );
	}

	/// <summary>
	/// Destroys the current actor and clears the reference, so later calls do nothing until
	/// makeActor runs again.
	/// </summary>
	public void removeActor()
	{
		if( mActor != null ) {
			GameObject.Destroy( mActor.gameObject );	// 액터 메모리 문제 해결을 위해 삭제 처리
			mActor = null;
		}
	}

	public void OnDrag(Vector2 delta)
	{
		// Turns the actor's parent by the horizontal drag distance, in degrees, so dragging spins
		// the model.
		mHeroDetailPos.transform.Rotate(Vector3.down, delta.x);
	}

	public void OnClick()
	{
		// A tap on the model plays one of the actor's random actions.
		mActor.randomAction();
	}
    //======
    // 강화창 초기화
    void doBack()
    {
        // Clears the materials and then closes the upgrade popup if one is linked.
        doReset();

        if ( mUpgradeMain != null )
        {
            mUpgradeMain.ClosePopup();
        }
    }
 
    //===================================
    GameObject MakeEffect(string Eff_Name, GameObject _layerObj, GameObject _ParentObj, float _x, float _y, float _z)
    {
        // Instantiates the named effect prefab, active, on _layerObj's layer and under _ParentObj
        // at the given local offset, with shadows turned off. The caller owns the result and
        // destroys it.
        GameObject effPrefab = cEffectManager.GetEffect(Eff_Name);
        GameObject newEffObj = GameObject.Instantiate(effPrefab) as GameObject;
        newEffObj.SetActive(true);
        NGUITools.SetLayer(newEffObj, _layerObj.layer);
        newEffObj.transform.parent = _ParentObj.transform;
        newEffObj.transform.localPosition = new Vector3(_x, _y, _z);
        Util.offShadows(newEffObj);
        return newEffObj;
    }

    IEnumerator StartAnimation()
    {
        // Restarts the success animation from the start on mSuccessParent, stores its state, then
        // waits for the clip's length. The wait has no further steps.
        string anim_name = GetAnimationName();

        AnimationClip clip = mSuccessParent.GetComponent<Animation>().GetClip(anim_name);
        mSuccessParent.GetComponent<Animation>().Stop();
        mSuccessParent.GetComponent<Animation>().Play(anim_name);

        mCurrentAnimationState = mSuccessParent.GetComponent<Animation>()[anim_name];

        yield return new WaitForSeconds(clip.length);  
    }
    // 강화 성공 애니메이션 명
    private string GetAnimationName()
    {
        // Single clip name used by StartAnimation for every success type.
        return "success_ani";
    }
}
