/*
 * Drives a hero strengthening screen in which stone items are queued as materials, sent to the
 * server, and the result is played back as an animated gauge. Materials arrive through
 * UpdateSubject, which adds or removes pending exp on mHero.UpgradeLevelInfo and then lets
 * updateCost recompute the predicted level, the preview sliders and the gold cost. doHeroUpgrade
 * checks gold and materials and opens a warning popup whose OK runs QueryHeroUpgrade;
 * ResulteUpgradeHero then hands the server result to UpgradeHero. UpgradeHero writes the new
 * level, exp and gold and starts ieHeroMatRemove, which consumes the slots with effects and then
 * sets isProgress. Update then runs GageProgressing every frame until AfterStrengthEffect resets
 * the shared gauge state (ProAcc, Factor, the one-shot flags), unlocks the screen and runs
 * ProgressCompleteCallback.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

/// <summary>
/// 용병 강화 UI컨테이너 클래스
/// </summary>
public class cUIHeroDetailHeroUpgrade_New : cUIHeroDetailParent, IObserver
{
    /// <summary>
    /// Parameterless callback type used for the two post-upgrade hooks below; both are run at most
    /// once and then cleared.
    /// </summary>
    private delegate void HeroUpgradeDelegate();

    /// <summary>
    /// Result codes compared with the server's "result" field stored in mSuccessResult;
    /// ShowSuccessType sets it back to NORMAL_SUCCESS after playing, and the tutorial path passes
    /// NORMAL_SUCCESS directly.
    /// </summary>
    private const int NORMAL_SUCCESS    =  0;
    private const int BIG_SUCCESS       =  1;
    private const int SUPER_BIG_SUCCESS =  2;
            
    /// <summary>
    /// Material slot widgets; index i here lines up with MaterialEffect[i] and the three per-slot
    /// effect arrays below, and the ieHeroUpgradeDirection curve offsets are chosen by this same
    /// index.
    /// </summary>
    public cUIHeroUpgradeMaterial[] mItemMaterials = new cUIHeroUpgradeMaterial[12];

    /// <summary>
    /// Completion hook passed to ieHeroMatRemove; when the level changed it is run from the
    /// character popup's close callback and then cleared.
    /// </summary>
    private HeroUpgradeDelegate               HeroUpgradePlayCallback;
    /// <summary>
    /// Set at the end of ieHeroMatRemove and run and cleared by AfterStrengthEffect once the gauge
    /// animation ends.
    /// </summary>
    private HeroUpgradeDelegate               ProgressCompleteCallback;
    private List<int>                         material_no_list       = new List<int>();
    private GameObject[]                      mInchantProEffect      = new GameObject[12];
    private GameObject[]                      mInchantMatEffect      = new GameObject[12];
    /// <summary>
    /// Hit effect instances spawned per slot by ActiveMaterialEffect and ieHeroUpgradeDirection,
    /// each destroyed 1.5 seconds after creation.
    /// </summary>
    private GameObject[]                      mInchantBombEffect     = new GameObject[12];
    private const int                         MAT_MAX                = 12;
    /// <summary>
    /// Starting multiplier for the gauge speed; SetAccelator grows Factor by 0.05 per frame, and it
    /// is restored here after the big-success pause and at the end of the animation.
    /// </summary>
    private const float                       DEFAULT_FACTOR         = 0.5f;
    private float                             Factor                 = DEFAULT_FACTOR;

    public Camera                             mEffectCamera;                       // 용병 강화 캐릭터 이펙트용 카메라
    public cUIHeroMaterial                    mHeroBase;                           // 선택한 용병
    public UIScrollView                       mHeroMatScroll;                      // 선택한 용병 스크롤 Drag
    
    public UILabel                            mLblHeroBaseName;                    // 선택한 용병 이름
    public UISlider                           mSliderUpLevel;                      // 선택한 용병의 강화 게이지
    public UISlider                           mSliderpreUpLevel;                   // 선택한 용병의 강화 전 게이지(다음 경험을 미리 보여준다)
    public UISlider                           mSliderpreUpLevelDepthOver;          // 중첩될 강화 전 슬라이더
    public UISprite                           mPreUpBackGround;                    // 중첩될 강화 전 슬라이더 뒷배경
    public UISprite                           mPreUpForeGround;                    // 중첩될 강화 전 슬라이더 앞배경
    
    public UILabel                            mLblUpExp;                           // 선택한 용병의 강화 경험치
    public UILabel                            mLblcurrUpLevel;                     // 선택한 용병의 현재 강화 수치
    public UILabel                            mLblnextUpLevel;                     // 선택한 용병의 강화 경험치로 인해 강화될 수치
    public UILabel                            mLblcurrCapaPer;                     // 선택한 용병의 강화 수치에 따른 대미지 증가 퍼센티지
    public UILabel                            mLblnextCapaPer;                     // 선택한 용병의 강화 수치에 따른 대미지 증가 퍼센티지
    public UILabel                            mLblUpgradeCost;                     // 필요한 강화 GOLD 코스트

    public UISprite                           mSprHeroBattleType;                  // 선택한 용병의 Battle Type 아이콘
    public UISprite                           mHeroGrade;                          // 선택한 용병의 등급 아이콘. 별 이미지
    public UISprite                           mGagePoint;

    public GameObject                         mHeroDetailPos;                      // 용병의 캐릭터 씬이 로딩될 포지션
    public GameObject                         mUpgradeEffectPos;                   // 용병 강화석이 빨려들어가는 위치
    public GameObject                         mButtonBack;
    public GameObject                         mBaseListParent;

    public UIButton                           mBaseListButton;                     // BaseList를 Open할 버튼
    public UISprite                           mBaseListMark;                       // BaseList를 Open할 버튼의 마크 모양
    public GameObject                         mBtnSelectHeroBase;

    public GameObject                         mLevUpEffect;                        // 강화 레벨 업 이펙트 오브젝트
    public GameObject                         mSuccessParent;                      // Success 연출 오브젝트 컨테이너
    public GameObject                         mSuccessPlay;                        // 일반 성공 연출 게임 오브젝트
    public GameObject[]                       mBigSuccessPlay;                     // 큰 성공 연출 게임 오브젝트
    public GameObject[]                       mSuperBigSuccessPlay;                // 매우 큰 에너지 충성공 연출 게임 오브젝트

    public UIDraggablePanel2                  mBaseScrollView;
    public GameObject[]                       MaterialEffect;

    /// <summary>
    /// Toggled by doOpenHeroBase on each call; false means the list panel is at its closed
    /// position.
    /// </summary>
    private bool                              IsOpenHeroBaseList;                  // BaseList가 Open중인지 여부
    
    /// <summary>
    /// Caps how many binder calls in UpdateBaseList are recorded into mHeroBaseList, so recycled
    /// list items do not overwrite the first entries.
    /// </summary>
    private int                               mHeroBaseCount = 0;                  // Hero 리스트 인스턴스 생성 카운트(스크롤 애니메이션 제어를 위함)
    private List<cHeroInfo>                   mList;
    private cHeroUpgradeBaseList[]            mHeroBaseList;
        
    /// <summary>
    /// Compared by reference in UpdateBaseList to decide which list entry shows the choice check.
    /// </summary>
    [HideInInspector] public cHeroInfo        mTempHeroBase = null;
    
    cHeroDetail                               mMain;
    [HideInInspector] public
    cPopupHeroDetailHeroUpgrade_New           mUpgradeMain;
    cActor                                    mActor;
    /// <summary>
    /// Hero being upgraded; set only by SetData, so setData_NoneBase leaves it unset, and doReset
    /// and UpdateShow guard against null.
    /// </summary>
    cHeroInfo                                 mHero;


    public UILabel                            VipBonusText;

    private int                               heromat_count;                       // 강화용 장착 카운트

    private bool                              isPreProgress = false;               // 강화 전 게이지 재생 여부
    private bool                              isProgress    = false;               // 강화 스트롱 게이지 재생 여부
    private float                             PreProAcc     = 0f;                  // 강화 전 게이지 가속도
    /// <summary>
    /// Gauge fill fraction within the currently displayed strengthen level; SetData starts it at
    /// the hero's exp fraction, NextStrengthLevUpPlay restarts it at 0, and reaching 1 ends a step
    /// in GageProgressing.
    /// </summary>
    private float                             ProAcc        = 0f;                  // 강화 스트롱 게이지 가속도
    
    /// <summary>
    /// Starts at the pre-upgrade level in UpgradeHero and is raised by one per full gauge until it
    /// equals the hero's real mCurrStrengthenLevel.
    /// </summary>
    private int                               mStepStrengthLev;                    // 강화 경험치에 의해 증가한 강화 레벨(UI단에서 증가만 시킴)
    /// <summary>
    /// Level predicted from mSucStrengthExp by GetStrengthenLevel; the normal success effect and
    /// the preview gauge key off the animation reaching this level.
    /// </summary>
    private int                               mSucStrengthLev;                     // 강화 경험치에 의해 증가할 강화 레벨
    private int                               mSucStrengthExp;                     // 강화 경험치
    private int                               mSuccessResult;                      // 강화 석에 따른 확률 결과

    /// <summary>
    /// These flags make each effect or preview step fire once per animation run;
    /// AfterStrengthEffect clears the first three, and isWaitProgress freezes GageProgressing
    /// during the 0.8 second big-success pause.
    /// </summary>
    private bool                              isNormalSuccessActive      = false;  // 게이지 게이지에 전플수치를 1회만 적용 시킬수 있게함
    private bool                              isNormalPreBarSetting      = false;
    private bool                              isBigSuccessPreBarSetting  = false;
    private bool                              isWaitProgress             = false;

    private AnimationState                    mCurrentAnimationState;


    /// <summary>
    /// 일단 나왓다 치고..
    /// </summary>
    /// <param name="upgrade_main"></param>
    public void setData_NoneBase(cPopupHeroDetailHeroUpgrade_New upgrade_main)
    {
        // Entry point used when no hero is chosen yet: slots are cleared and the candidate list is
        // opened, while mHero stays unset until SetData.
        mUpgradeMain = upgrade_main;

        mHeroBase.setData(null);
        for (int i = 0; i < mItemMaterials.Length; ++i)
        {
            mItemMaterials[i].SetData(null, 0);
            // A click on a slot routes to DeleteMaterialItem, which removes one unit of that item
            // through the shared upgrade controller.
            mItemMaterials[i].ClickCallback = DeleteMaterialItem;
        }
        
        MakeHeroBaseList();
        SetVipText();

        // doOpenHeroBase toggles, so with the panel starting closed this call slides the list in.
        doOpenHeroBase();
    }

	/// <summary>
	/// 일단 나왓다 치고..
	/// </summary>
	/// <param name="hero_base"></param>
	/// <param name="upgrade_main"></param>
	/// <param name="main"></param>
    public void SetData(cHeroInfo hero_base, cPopupHeroDetailHeroUpgrade_New upgrade_main = null, cHeroDetail main = null)
    {
        // When called from the hero detail screen, the candidate list is hidden because the hero
        // is already fixed.
        if(main != null)
        {
            mMain = main;
            mBaseListParent.SetActive(false);
        }

        if(upgrade_main != null)
            mUpgradeMain = upgrade_main;

        mHero = hero_base;
        mHeroBase.setData(hero_base);
        
        for (int i = 0; i < mItemMaterials.Length; ++i)
        {
            mItemMaterials[i].SetData(null, 0);
            mItemMaterials[i].ClickCallback = DeleteMaterialItem;
        }

        // makeActor destroys any previous actor before building the one for this hero.
        makeActor(hero_base, mHeroDetailPos);
        
        mLblHeroBaseName.text       = hero_base.hero_data.mRealName + " <01f97c>+" + hero_base.UpgradeLevelInfo.mCurrStrengthenLevel;
        
        int maxLev                  = hero_base.LevelInfo.MaxLevel;
        int currLev                 = Mathf.Max(maxLev, hero_base.LevelInfo.Level);
        float currHeroLevExp        = hero_base.getUpgradeExpValue();

        // ProAcc starts at the same fraction as the slider so the later gauge animation resumes
        // from what is already shown.
        mSliderUpLevel.value        = currHeroLevExp;
        ProAcc                      = currHeroLevExp;

        float currHeroPreLevExp     = mHero.getPreUpgradeExpValue();
        mSliderpreUpLevel.value     = currHeroPreLevExp;

        // Picks which slider layers to show from the hero's PreUpCnt.
        ActiveSliderPreUpLevelDepthOver(true);

        mLblcurrUpLevel.text        = "+"           + hero_base.UpgradeLevelInfo.mCurrStrengthenLevel.ToString();
        // Shown damage bonus is the strengthen level times 10, so +3 gives "30%)".
        mLblcurrCapaPer.text        = (hero_base.UpgradeLevelInfo.mCurrStrengthenLevel * 10).ToString() + "%)";

        mHeroGrade.spriteName       = hero_base.getIconGradeforHeroEvo1();
        mHeroGrade.MakePixelPerfect();
        mSprHeroBattleType.spriteName = hero_base.getIconBattleType();
        mSprHeroBattleType.MakePixelPerfect();

        // doReset runs after updateCost and clears any pending material exp, filled slots and the
        // controller's list, so the screen opens with nothing queued.
        updateCost();
        doReset();

        ActiveSelectHeroBaseBtn(false);
        // Rebuilds the candidate list so the check mark and entries reflect the current heroes.
        MakeHeroBaseList();
        SetVipText();
    }

    private void SetVipText()
    {
        // Fills the localized template with the player's VIP level and the VIP bonus count for
        // HeroUpgradeSuccessLevel1Rate.
        string VipText = string.Format(DataString.Get("UI_TEXT_HERO_UPGRADE_VIP_TEXT1"), cVIPManager.Instance.GetMyVipLevel(), cVIPManager.Instance.GetVipBonusMaxCount(cVIPManager.EType.HeroUpgradeSuccessLevel1Rate));
        VipBonusText.text = VipText;
    }

    //=== private functions ===================================================
	private void UpdateShow()
	{
		// Current and next labels are both set to the current level here; updateCost is what
		// writes the predicted next level once materials are pending.
		if(mHero != null)
		{
            mLblHeroBaseName.text       = LocalDefine.GetConcatString(mHero.hero_data.mRealName, " <01f97c>+", mHero.UpgradeLevelInfo.mCurrStrengthenLevel);
            mLblUpExp.text              = GetPreStrengthenExpDesc();
            mLblcurrUpLevel.text        = LocalDefine.GetConcatString("+", mHero.UpgradeLevelInfo.mCurrStrengthenLevel.ToString());
            mLblnextUpLevel.text        = LocalDefine.GetConcatString("+", mHero.UpgradeLevelInfo.mCurrStrengthenLevel.ToString());
            mLblcurrCapaPer.text        = (mHero.UpgradeLevelInfo.mCurrStrengthenLevel * 10).ToString() + "%)";
            mLblnextCapaPer.text        = (mHero.UpgradeLevelInfo.mCurrStrengthenLevel * 10).ToString() + "%)";
            mLblUpExp.text              = GetPreStrengthenExpDesc();
		}
	}

    /// <summary>
    /// Builds the "pending / required" label, clamping the pending exp to the remaining
    /// requirement; with 150 pending and 100 remaining it shows "100 / 100", with 40 pending "40 /
    /// 100". It depends on mSucStrengthLev being current, which updateCost sets before calling it.
    /// </summary>
    private string GetPreStrengthenExpDesc()
    {
        if (mHero.UpgradeLevelInfo.GetPreNextStrengthenExpByRelative() > GetStrengthenRemainExp())
        {
            return LocalDefine.GetConcatString("<f1b842>", GetStrengthenRemainExp(), " <ffffff>/ ", GetStrengthenRemainExp());
        }
        else
        {
            return LocalDefine.GetConcatString("<f1b842>", mHero.UpgradeLevelInfo.GetPreNextStrengthenExpByRelative(), " <ffffff>/ ",  GetStrengthenRemainExp());
        }        
    }

    /// <summary>
    /// Observer entry point; only material item params are handled and any other param type is
    /// ignored.
    /// </summary>
    public void UpdateSubject(cSubjectParam param)
    {
        if(param is cHeroUpgradeMaterialItemParam)
            UpdateHeroUpgradeMaterialItem(param as cHeroUpgradeMaterialItemParam);
    }

    /// <summary>
    /// 강화용 재료 아이템 추가 / 해제 시 총 강화 경험치 증/감
    /// </summary>
    /// <param name="param"></param>
    private void UpdateHeroUpgradeMaterialItem(cHeroUpgradeMaterialItemParam param)
    {
        cItemInfo item  = GlobalData.Instance.UserInfo.GetItem(param.ItemNo);
        // Stone exp is doubled when the stone's battle type equals the hero's, or when the stone
        // is Special and the hero is Light; a 100 exp matching stone adds 200.
        int exp         = item.mForm.exp;

        if(item.mForm.battleType == (int)mHero.BattleType)
            exp *= 2;
        else if (item.mForm.battleType == (int)cBattleType.EBattleType.Special && mHero.BattleType == cBattleType.EBattleType.Light)
            exp *= 2;

        // Insertion adds the exp to the hero's pending exp and removal gives it back, so inserting
        // and removing the same stone leaves the pending total unchanged.
        if (param.IsInsert)
            mHero.UpgradeLevelInfo.SetUpPreNextExp(exp);
        else
            mHero.UpgradeLevelInfo.SetUpPreNextExpRestore(exp);
            
        // updateCost runs before the slot update so the predicted level, labels and cost reflect
        // the new pending exp.
        updateCost();

        UpdateSetMaterialItem(param);
    }

    private void UpdateSetMaterialItem(cHeroUpgradeMaterialItemParam param)
    {
        // Removals return here and leave the slot widgets as they are.
        if (param.IsInsert == false) {return;}

        cItemInfo find_item = GlobalData.Instance.UserInfo.GetItem(param.ItemNo);
        if(find_item == null) { return; }

        // 해당 스톤이 등록 가능한 스톤인지 체크. 용병강화 스톤 제한(2개, 5개, 10개)
        if (IsPossibleInsertMaterialToOccupySlot(find_item))  { return; }

        // 빈 슬롯이 있으면 데이터 셋팅
        for (int i = 0; i < mItemMaterials.Length; i++)
        {
            if (mItemMaterials[i].ItemInfo == null)
            {
                mItemMaterials[i].SetData(find_item, 1);
                return;
            }
        }
    }

    // 해당 스톤이 등록 가능한 스톤인지 체크. 용병강화 스톤 제한(2개, 5개, 10개)
    private bool IsPossibleInsertMaterialToOccupySlot(cItemInfo item_info)
    {
        // Per-slot stack cap by stone grade: 0 or 1 stack to 10, 2 to 5, 3 to 2, and 4, 5 or any
        // other grade take one slot per unit.
        int max_slot_cnt = 1;
        switch (item_info.mForm.grade)
        {
            case 0: case 1 : max_slot_cnt = 10; break;
            case 2: max_slot_cnt =  5; break;
            case 3: max_slot_cnt =  2; break;
            case 4: case 5 : default: max_slot_cnt =  1; break;
        }

        // Stacks into the first slot holding the same item number that is below the cap; a grade 2
        // stone in a slot already at 5 is skipped, and returning false then makes the caller open
        // a new slot.
        for (int i = 0; i < mItemMaterials.Length; ++i)
        {
            if (mItemMaterials[i].ItemInfo != null && mItemMaterials[i].ItemInfo.mItemNo == item_info.mItemNo)
            {
                int curr_item_slot_cnt = mItemMaterials[i].ItemCount;
                if (curr_item_slot_cnt < max_slot_cnt) // 해당 아이템 등록 등록만 해주면됨
                {
                    // The count is incremented before SetData, so a slot at 3 is redrawn with 4.
                    mItemMaterials[i].SetData(item_info, ++curr_item_slot_cnt);
                    return true;
                }
            }
        }

        return false;
    }
    
    // 특정 강화 아이템 삭제
    private void DeleteMaterialItem(cItemInfo item_info)
    {
        // A click on an empty slot passes null and does nothing.
        if (item_info == null) { return; }

        cHeroDetailManager.Instance.HeroUpgrade.DeleteItem(item_info.mItemNo, 1);
    }

    private void OnSortMaterialItemUI()
    {
        cHeroUpgradeController cur_hero_upgrade = cHeroDetailManager.Instance.HeroUpgrade;
        Dictionary<int, cHeroUpgradeController.tMaterialData> mMaterialList = cur_hero_upgrade.MaterialList;
        List<cHeroUpgradeController.tMaterialData> mBeSortMaterialList      = new List<cHeroUpgradeController.tMaterialData>();

        foreach (var material_data in mMaterialList)
        {
            if (material_data.Value.item_cnt <= 0) { continue; }

            // Each material's count is split into slot-sized chunks by grade; for a grade 1 stone
            // with 23 units and GetSlotCount returning 3, the chunks are 10, 10 and the remainder
            // 23 - 10 * 2 = 3.
            int max_slot_cnt = cur_hero_upgrade.GetSlotCount(material_data.Value.item_grade, material_data.Value.item_cnt);
            for (int j = 0; j < max_slot_cnt; ++j)
            {
                cHeroUpgradeController.tMaterialData tmp_material_data;
                switch (material_data.Value.item_grade)
                {
                    case 0: case 1 :
                        if (j < max_slot_cnt - 1)
                        {
                            tmp_material_data = new cHeroUpgradeController.tMaterialData(material_data.Value.item_no, material_data.Value.item_info_no, material_data.Value.item_grade, 10);
                        }
                        else
                        {
                            int resetCnt = material_data.Value.item_cnt - (10 * (max_slot_cnt - 1));
                            tmp_material_data = new cHeroUpgradeController.tMaterialData(material_data.Value.item_no, material_data.Value.item_info_no, material_data.Value.item_grade, resetCnt);
                        }
                        break;

                    case 2:
                        if (j < max_slot_cnt - 1)
                        {
                            tmp_material_data = new cHeroUpgradeController.tMaterialData(material_data.Value.item_no, material_data.Value.item_info_no, material_data.Value.item_grade,  5);
                        }
                        else
                        {
                            int resetCnt = material_data.Value.item_cnt - (5 * (max_slot_cnt - 1));
                            tmp_material_data = new cHeroUpgradeController.tMaterialData(material_data.Value.item_no, material_data.Value.item_info_no, material_data.Value.item_grade, resetCnt);
                        }
                        break;

                    case 3:
                        if (j < max_slot_cnt - 1)
                        {
                            tmp_material_data = new cHeroUpgradeController.tMaterialData(material_data.Value.item_no, material_data.Value.item_info_no, material_data.Value.item_grade,  2);
                        }
                        else
                        {
                            int resetCnt = material_data.Value.item_cnt - (2 * (max_slot_cnt - 1));
                            tmp_material_data = new cHeroUpgradeController.tMaterialData(material_data.Value.item_no, material_data.Value.item_info_no, material_data.Value.item_grade, resetCnt);
                        }
                        break;
                  // Grades above 3 get one unit per slot.
                  default:
                            tmp_material_data = new cHeroUpgradeController.tMaterialData(material_data.Value.item_no, material_data.Value.item_info_no, material_data.Value.item_grade,  1);
                        break;
                }

                if (tmp_material_data != null)  mBeSortMaterialList.Add(tmp_material_data);
            }
        }

        // 리스트 초기화(전부 NULL로 )
        for (int i = 0; i < mItemMaterials.Length; ++i)
        {
            if (mItemMaterials[i] == null) { continue; }
            mItemMaterials[i].SetData(null, 0);
        }

        // 재료 아이템 갱신
        for (int i = 0; i < mBeSortMaterialList.Count; ++i)
        {
            if (mItemMaterials[i] == null) { continue; }
            cItemInfo item_info = GlobalData.Instance.UserInfo.GetItem(mBeSortMaterialList[i].item_no);
            if (item_info == null){ continue; }
            mItemMaterials[i].SetData(item_info, mBeSortMaterialList[i].item_cnt);
        }
    }

    // 자동으로 최적화된 강화 아이템 셋팅
    private void OnAutoMaterial()
    {
        // Picks stones for the hero automatically, or shows a notice and stops when the user owns
        // no strengthening stones.
        List<cItemInfo> stone_info_list = GlobalData.Instance.UserInfo.GetItemListByItemType(cItemInfo.EItemType.STRENGTHEN_STONE);
        if (stone_info_list.Count == 0)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_EQUIP_HEROUPGRADE_DSC"), Popup.Type.OK);
            return;
        }

        // Sort order: stones with battle type 0 first, then stones matching the hero's type (Light
        // counts as matching Special, the same pairing that doubles exp), then lower grade, then
        // larger stacks.
        stone_info_list = stone_info_list.OrderByDescending(a => a.mForm.battleType == 0)            // No속성이 우선 적으로 올라오개
             .ThenByDescending(a =>
            {
                int battleType = 0;
                switch(mHero.BattleType)
                {
                    case cBattleType.EBattleType.Light:
                        battleType = (int)cBattleType.EBattleType.Special;
                        break;
                    default:
                        battleType = (int)mHero.BattleType;
                        break;
                }

                return a.mForm.battleType == battleType;
            })
            .ThenBy(a    => a.mForm.grade)
            .ThenByDescending(d => d.mCount).ToList();

        // 최적화된 강화 아이템을 장착
        for (int i = 0; i < stone_info_list.Count; ++i)
        {
            // Units are inserted one at a time; a break here only leaves the current stone, so the
            // loop moves on to the next stone in sorted order.
            for (int j = 0; j < stone_info_list[i].mCount; ++j)
            {
                if (cHeroDetailManager.Instance.HeroUpgrade.IsPossibleInsertItem(stone_info_list[i].mItemNo, 1))
                {
                    // Once the hero accepts no more material, each following stone breaks on its
                    // first unit.
                    if (!mHero.UpgradeLevelInfo.IsInsertMaterialHero())
                        break;
                    else
                        cHeroDetailManager.Instance.HeroUpgrade.InsertItem(stone_info_list[i].mItemNo, stone_info_list[i].mItemInfoNo, stone_info_list[i].mForm.grade, 1);
                }
                else
                {
                    break;
                }
            }
        }
    }

    void Update()
    {
        // isProgress is set by ieHeroMatRemove after the material effects and cleared by
        // AfterStrengthEffect, bounding the per-frame gauge animation.
        if (isProgress)
        {
            GageProgressing();
        }
    }

    // 강화 전  연출용
    void PreGageProgressing()
    {
        // Ramps the preview slider from zero up to the hero's preview fraction in steps of 0.05
        // per call, then leaves PreProAcc at that fraction and stops.
        if (PreProAcc >= 1f)
        {
            PreProAcc = mHero.getPreUpgradeExpValue();
            isPreProgress = false;
            return;
        }

        PreProAcc += 0.05f;
        mSliderpreUpLevel.value = mHero.getPreUpgradeExpValue() * PreProAcc;
    }
    // 강화 게이지 연출
    void GageProgressing()
    {
        // Frozen while SuccessEffectPlay waits out the big-success pause.
        if (isWaitProgress) { return; }

        // 전체 경험치의 퍼센트 Total == 1f
        if (ProAcc >= 1f)
        {
            // A full bar below the real level plays a level-up and restarts at 0; a full bar at
            // the real level finishes the animation. AfterStrengthEffect is started once because
            // it clears isProgress before the next Update.
            if (mStepStrengthLev < mHero.UpgradeLevelInfo.mCurrStrengthenLevel)
            {
                NextStrengthLevUpPlay();
            }
            else
            {
                // 최대 경험치 도달. 연출 종료
                StartCoroutine(AfterStrengthEffect());
            }     
            return;
        }

        ProgressPlaying();
    }
    // 강화 게이지 연출 파라미터 갱신
    private void ProgressPlaying()
    {
        // Order matters: SetAccelator returns the fraction before advancing ProAcc, the preview
        // gauge is set before the success check reads the same fraction, and SetSlider runs last
        // because it may force ProAcc to 1.
        float percentage = SetAccelator();
        SetSuccessPreGage();
        // Started every frame, but the coroutine does nothing unless the animation is at the
        // predicted level and the normal success has not yet played.
        StartCoroutine(SuccessEffectPlay(percentage));
        SetSlider(percentage);
    }

    // 갲화 게이지 연출시필요한 강화 경험치 퍼센트
    private void SetSlider(float per)
    {
        // While catching up through intermediate levels, the slider follows the raw fraction up to
        // full.
        if (mStepStrengthLev < mHero.UpgradeLevelInfo.mCurrStrengthenLevel)  // 강화 레벨이 증가한 후에는 값 고정
        {
            mSliderUpLevel.value = per;
        }
        else
        {
            // 대성공 일 때 강화경험치 게이지를 100%로 만들고, 프리 강화 게이지를 100% 만들어 줌( NORMAL_SUCCESS 일때는 로직 전혀 타지 않음 )
            if (mSuccessResult != NORMAL_SUCCESS && isBigSuccessPreBarSetting == false && isNormalSuccessActive == true && !isWaitProgress)
            {
                SetBigOrSuperBigPreGage();
                isBigSuccessPreBarSetting = true;
            }

            // 최대 강화 경험치에 도달한 경우
            if (per >= mHero.getUpgradeExpValue())
            {
                mSliderUpLevel.value = mHero.getUpgradeExpValue();
                ProAcc = 1f;                
                ShowSuccessType();
            }
            else
            {
                mSliderUpLevel.value = per;
            }
        }
    }
    // 단계별 강화 게이지 연출 시간 처리
    private float SetAccelator()
    {
        // Returns the fraction for this frame and then advances it by 0.025 * Factor * deltaTime *
        // 100; at 60 fps with Factor 0.5 that is about 0.021 per frame, and after ten frames
        // Factor is 1.0 and the step about 0.042. The step scales with frame time, but Factor's
        // growth is per frame.
        float per = 1f * ProAcc;

        ProAcc += (0.025f * Factor * (Time.deltaTime * 100f));
        Factor += 0.05f;

        return per;
    }
    // 강화 게이지 연출 시 설정해줘야 하는 상위 레벨 이펙트 수치 적용
    private IEnumerator SuccessEffectPlay(float per)
    {
        // 강화석에 의해 증가 할 강화치와 강화수치에 따른 경험치가 같을 경우에만 발생
        if (mStepStrengthLev == mSucStrengthLev)
        {
            // Fires once the animation is at the predicted level and the fraction passes the
            // predicted exp fraction, or immediately when that level is the max strengthen level.
            if (per >= mHero.getSuccessUpgradeExpValue(mSucStrengthLev, mSucStrengthExp) || mStepStrengthLev == mHero.LevelInfo.maxStrengthenLevel)
            {
                if (isNormalSuccessActive == false)
                {
                    mSuccessPlay.SetActive(true);
                    isNormalSuccessActive = true;
                    StartCoroutine(StartAnimation());

                    // For a big or super-big result below the max level, the gauge pauses 0.8
                    // seconds and restarts slowly from DEFAULT_FACTOR before the preview gauge is
                    // raised.
                    if (mSuccessResult != NORMAL_SUCCESS && mStepStrengthLev != mHero.LevelInfo.maxStrengthenLevel)
                    {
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
    private void SetBigOrSuperBigPreGage()
    {
        // Preview is full while the animation is still below the real level, and equals the real
        // exp fraction once they match.
        if (mStepStrengthLev < mHero.UpgradeLevelInfo.mCurrStrengthenLevel) { mSliderpreUpLevel.value = 1f; }
        else if (mStepStrengthLev == mHero.UpgradeLevelInfo.mCurrStrengthenLevel) { mSliderpreUpLevel.value = mHero.getUpgradeExpValue(); }
    }
    // 강화석에 의해 추가 될 수치에 딸라 강화 게이지를 로딩하는 방식에 대한 시간 처리
    private void SetSuccessPreGage()
    {
        // Sets the preview to the predicted exp fraction once per run, when the animation reaches
        // the predicted level.
        if (mStepStrengthLev == mSucStrengthLev)
        {
            if (isNormalPreBarSetting == false)
            {
                mSliderpreUpLevel.value = mHero.getSuccessUpgradeExpValue(mSucStrengthLev, mSucStrengthExp);
                isNormalPreBarSetting = true;
            }
        }
    }
    // 강화 성공 타입(일반, 큰성공, 매우 큰 성공에 대한 연출 처리)
    private void ShowSuccessType()
    {
        // Big and super-big results hide the normal success object, show their own objects and
        // replay the success clip; a normal result leaves the effects as they are.
        switch (mSuccessResult)
        {
            case BIG_SUCCESS:
                isNormalSuccessActive = false;
                mSuccessPlay.SetActive(false);
                for (int i = 0; i < mBigSuccessPlay.Length; i++)
                {
                    mBigSuccessPlay[i].SetActive(true);
                }
                StartCoroutine(StartAnimation());
                break;

            case SUPER_BIG_SUCCESS:
                isNormalSuccessActive = false;
                mSuccessPlay.SetActive(false);
                for (int i = 0; i < mSuperBigSuccessPlay.Length; i++)
                {
                    mSuperBigSuccessPlay[i].SetActive(true);
                }
                StartCoroutine(StartAnimation());
                break;
        }
        // Resetting to NORMAL_SUCCESS stops the big-success branches in SetSlider and
        // ShowSuccessType from firing again during the same run.
        mSuccessResult = NORMAL_SUCCESS;
    }
    // 강화 레벨업에 대한 연출 처리
    private void NextStrengthLevUpPlay()
    {
        ShowStrengthLevUpEffect();
        // The one-shot flags are not cleared here, so the normal success effect can only trigger
        // at the predicted level.
        mStepStrengthLev++;
        ProAcc = 0f;
    }
    // 강화 경험치에 대한 강화 게이지 연출 후 처리 사항들
    private IEnumerator AfterStrengthEffect()
    {
        // Leaves ProAcc at the real exp fraction so a later run starts the bar where it stopped.
        ProAcc                      = mHero.getUpgradeExpValue();
        isProgress                  = false;
        isNormalSuccessActive       = false;
        isNormalPreBarSetting       = false;
        isBigSuccessPreBarSetting   = false;
        Factor                      = DEFAULT_FACTOR;
        // doReset clears pending exp, slots and the controller's materials before the screen is
        // released.
        doReset();

        yield return new WaitForSeconds(1f);
        // Releases the lock taken by UpgradeHero, one second after the gauge finishes.
        ScreenLock.Instance.UnLock();

        if (ProgressCompleteCallback != null)
        {
            ProgressCompleteCallback();
            ProgressCompleteCallback = null;
        }

        SuccessPlayDiabled();
    }
    // 강화 레벨업 연출 이펙트 활성
    private void ShowStrengthLevUpEffect()
    {
        // Turning the effect off and on restarts it even when it is already active.
        mLevUpEffect.SetActive(false);
        mLevUpEffect.SetActive(true);
    }
    // 성공 연출에 대한 각 성공타입대로 비활성 처리
    private void SuccessPlayDiabled()
    {
        mSuccessPlay.SetActive(false);
        for (int i = 0; i < mBigSuccessPlay.Length; ++i)
        {
            mBigSuccessPlay[i].SetActive(false);
            mSuperBigSuccessPlay[i].SetActive(false);
        }
    }
    // 강화 MATERIAL에 따른 강화 비용 갱신
    private void updateCost()
    {
        // Recomputes the preview slider, the overlay layers, the predicted exp and level, and the
        // cost from the controller's current material list.
        float currHeroPreLevExp     = mHero.getPreUpgradeExpValue();
        mSliderpreUpLevel.value     = currHeroPreLevExp;

        ActiveSliderPreUpLevelDepthOver(true);

        mSucStrengthExp             = mHero.UpgradeLevelInfo.GetPreNextStrengthenExpByAbs();
        mSucStrengthLev             = GetStrengthenLevel(mSucStrengthExp);
        
        int[][] material_list  = cHeroDetailManager.Instance.HeroUpgrade.GetMaterialListToArray();
        
        int     cost = mHeroBase.mHero.GetStrengthenCost(material_list);
        mLblUpgradeCost.text        = Util.getValueWithCommaToString(cost);

        int currSucLev = 0;
        // The shown next level is clamped to MaxStrengthenLevel, so a prediction of 12 with a max
        // of 10 shows "+10" and "100%)".
        if (mSucStrengthLev > mHero.UpgradeLevelInfo.MaxStrengthenLevel)
        {
             currSucLev = mHero.UpgradeLevelInfo.MaxStrengthenLevel;
        }
        else
        {
             currSucLev = mSucStrengthLev;
        }

        mLblnextUpLevel.text        = LocalDefine.GetConcatString("+", currSucLev);
        mLblnextCapaPer.text        = LocalDefine.GetConcatString(currSucLev * 10, "%)");

        mLblUpExp.text              = GetPreStrengthenExpDesc();
    }
    // 용병 강화시 필요한 강화 경험치 포인트
    private int SetStrengthenExpPoint(cHeroInfo _heroInfo)
    {
        // Scales base exp by hero level with integer division: base 100 at level 26 gives 100 +
        // 100 * 25 / 50 = 150, and level 1 gives the base exp.
        int exp = _heroInfo.hero_data.mercenary_exp;
        return exp + (exp * (_heroInfo.LevelInfo.Level - 1) / 50);
    }

    /// <summary>
    /// 초기화
    /// </summary>
    public void doReset()
    {
        // Resets every pending part of an upgrade; the slot and controller reset still run when no
        // hero is set.
        heromat_count = 0;

        if (mHero != null)
        {
            // Pending exp is rolled back through doBackPreNextExp before the predicted exp and
            // level are read again.
            mHero.UpgradeLevelInfo.doBackPreNextExp();

            mSucStrengthExp             = mHero.UpgradeLevelInfo.GetPreNextStrengthenExpByAbs();
            mSucStrengthLev             = GetStrengthenLevel(mSucStrengthExp);

            float currHeroPreLevExp     = mHero.getPreUpgradeExpValue();
            mSliderpreUpLevel.value     = currHeroPreLevExp;

            ActiveSliderPreUpLevelDepthOver(true);

            PreProAcc                   = mHero.getPreUpgradeExpValue();
            // Cost shown with no material list.
            mLblUpgradeCost.text        = Util.getValueWithCommaToString(mHeroBase.mHero.getUpgradeCost(null));
        }

        for (int i = 0; i < mItemMaterials.Length; ++i)
        {
            if (mItemMaterials[i].ItemInfo != null)
                mItemMaterials[i].Reset();
        }

        cHeroDetailManager.Instance.HeroUpgrade.Reset();

        UpdateShow();
    }

    /// <summary>
    /// false restores the plain layout after an upgrade; true picks layers from PreUpCnt: at 0 or
    /// below only the main slider shows, at 1 the overlay shows and the main slider hides if the
    /// overlay fraction is not below the current one, and at 2 or more only the overlay shows.
    /// </summary>
    void ActiveSliderPreUpLevelDepthOver(bool tf)
    {
        if (tf == false)
        {
            mSliderUpLevel.gameObject.SetActive(true);
            mLevUpEffect.SetActive(false);
            mSliderpreUpLevelDepthOver.gameObject.SetActive(false);
        }
        else
        {
            if (mHero.UpgradeLevelInfo.PreUpCnt <= 0)
            {
                mSliderUpLevel.gameObject.SetActive(true);
                mLevUpEffect.SetActive(false);
                mSliderpreUpLevelDepthOver.gameObject.SetActive(false);
            }
            else if(mHero.UpgradeLevelInfo.PreUpCnt == 1)
            {
                // Check Value
                float currHeroLevExp     = mHero.getUpgradeExpValue();;
                float currHeroPreLevExp  = mHero.getPreUpgradeExpValueByLevUp();

                // 프리 레벨 업 수치가 강화 경험치 보다 높을 시에 작동
                if (currHeroPreLevExp < currHeroLevExp)
                {
                    mSliderUpLevel.gameObject.SetActive(true);
                }
                else
                {                    
                    mSliderUpLevel.gameObject.SetActive(false);
                }

                mSliderpreUpLevelDepthOver.gameObject.SetActive(true);

                SetPreUpSliderColor();

                float dept_over_per      = mHero.getPreUpgradeExpValueByLevUp();
                mSliderpreUpLevelDepthOver.value = dept_over_per;           
            }
            else
            {
                mSliderUpLevel.gameObject.SetActive(false);

                // 덧셈 결과 나온 Value값을 +1 Lev 시켜준 수치
                mSliderpreUpLevelDepthOver.gameObject.SetActive(true);

                SetPreUpSliderColor();

                float dept_over_per      = mHero.getPreUpgradeExpValueByLevUp();
                mSliderpreUpLevelDepthOver.value = dept_over_per;
            }
        }
    }

    void SetPreUpSliderColor()
    {
        // Each count's foreground colour becomes the next count's background, so stacked previews
        // read as successive layers; counts of 4 or more and negative counts share the default
        // pair.
        switch (mHero.UpgradeLevelInfo.PreUpCnt)
        {
            case 0:
                {
                    mPreUpBackGround.gameObject.SetActive(false);
                }
                break;

            case 1:
                {
                    mPreUpBackGround.gameObject.SetActive(true);
                    mPreUpBackGround.color     = new Color(0.2f,    0.9411765f, 0.48235294f);
                    mPreUpForeGround.color     = new Color(0.05882353f, 0.9607843f, 1f);
                }
                break;

            case 2:
                {
                    mPreUpBackGround.gameObject.SetActive(true);
                    mPreUpBackGround.color     = new Color(0.05882353f, 0.9607843f, 1f);
                    mPreUpForeGround.color     = new Color(0.09803922f, 0.5372549f, 0.972549f);
                }
                break;

            case 3:
                {
                    mPreUpBackGround.gameObject.SetActive(true);
                    mPreUpBackGround.color     = new Color(0.09803922f, 0.5372549f, 0.972549f);
                    mPreUpForeGround.color     = new Color(0.8039216f,  0.21568628f, 0.972549f);
                }
                break;

            default:
                {
                    mPreUpBackGround.gameObject.SetActive(true);
                    mPreUpBackGround.color     = new Color(0.8039216f,  0.21568628f, 0.972549f);
                    mPreUpForeGround.color     = new Color(0.9490196f,  0.20392157f, 0.20392157f);
                }
                break;
        }
    }

    /// <summary>
    /// 용병 강화
    /// </summary>
    private void doHeroUpgrade()
    {
        if (mHeroBase.mHero != null)
        {
            // Hero number -999 can only be upgraded during the tutorial, where no request is sent:
            // it goes to level 5 with the exp threshold of level 4, the current gold and a normal
            // result.
            if (mHeroBase.mHero.hero_no == -999)
            {
                if (cTutorialManager.Instance.IsTutorial())
                {
                    int tmpStrengthLevel        = 5;
                    int tmpUpExp                = GameData.Instance.mLevelUpExp.GetStrenthenExp(tmpStrengthLevel - 1, mHeroBase.mHero.hero_data.strengthen_exp_rate, mHeroBase.mHero.hero_data.grade);

                    UpgradeHero(mHeroBase.mHero.hero_no, GlobalData.Instance.UserInfo.mGold, NORMAL_SUCCESS, tmpStrengthLevel, tmpUpExp);
                }
                else
                {
                    Popup.Show(DataString.Get("UI_ALERT_IMPOSSIBLE_UPGRADE_HERO"));
                }
            }
            else
            {
                // Gold is checked before materials, so a user short of gold is sent to the gold
                // shop even with no materials queued.
                if (GlobalData.Instance.UserInfo.mGold < mHeroBase.mHero.GetStrengthenCost(cHeroDetailManager.Instance.HeroUpgrade.GetMaterialListToArray()))
                {
                    LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD, false);
                }
                else if (cHeroDetailManager.Instance.HeroUpgrade.GetTotalMaterialItemCount() <= 0)
                {
                    Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_NOT_HERO_UPGRADE_BY_NONE_MATERIAL"));
                }
                else
                {
                    // The warning popup's OK starts the server request through QueryHeroUpgrade.
                    ShowPopupHeroUpgradeWarning(false);
                }
            }
        }
    }

    void ShowPopupHeroUpgradeWarning(bool is_three_grade_over)
    {
        GameObject popup    = LocalDefine.GetPopupPrefab("Popup_HeroUpgrade_Warning");
        // Instantiated under the popup event handler's object so it sits on the popup layer.
        GameObject go       = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);

        cUIAskHeroUpgradeWarning script = go.GetComponent<cUIAskHeroUpgradeWarning>();
        script.SetData(is_three_grade_over, cUIAskHeroUpgradeWarning.EWarningType.HeroUpgrade, false);
        script.clickOk = QueryHeroUpgrade;
    }
    /// <summary>
    /// Reports 1 to the network queue on status 200; on error it reports 0, directly for global
    /// errors and otherwise after the user closes the error popup.
    /// </summary>
    void ResultRegistLeaderHero(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error == true)
            {
                next_step_callback(0);
            }
            else
            {
                Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                popup.clickOk = () =>
                {
                    next_step_callback(0);
                };
            }
            return;
        }

        next_step_callback(1);
    }

    /// <summary>
    /// Same status handling as ResultRegistLeaderHero: 1 on status 200, otherwise 0 after a popup
    /// unless the error is global.
    /// </summary>
    void ResultSaveParty(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error == true)
            {
                next_step_callback(0);
            }
            else
            {
                Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                popup.clickOk = () =>
                {
                    next_step_callback(0);
                };
            }
            return;
        }

        next_step_callback(1);
    }

    void QueryHeroUpgrade()
    {
        // Stores the request time, locks the screen and sends the hero number with the
        // controller's material list, retried by the network manager with ForceRetry.
        cCustomPrefs.SetInt(PlayerPrefsString.GetHeroUpgradeActionTime(), cTime.Now_Unix, true);
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = delegate(bool is_success)
        {
            // Only a failed request unlocks here; on success the lock is held through the
            // animation and released by AfterStrengthEffect.
            if (!is_success)
            {
                ScreenLock.Instance.UnLock();
            }
        };
        Protocol.HeroUpgradeByItem(mHeroBase.mHero.hero_no, cHeroDetailManager.Instance.HeroUpgrade.GetMaterialListToArray(), new tNetworkReceiver(this, ResulteUpgradeHero, cNetworkManager.ERetryType.ForceRetry));
    }

    void ResulteUpgradeHero(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error == true)
            {
                next_step_callback(0);
            }
            else
            {
                Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                popup.clickOk = () =>
                {
                    next_step_callback(0);
                };
            }
        }
        else
        {
            // The back button is disabled until UpgradeHero's completion callback re-enables it,
            // so the animation cannot be left halfway.
            mButtonBack.GetComponent<BoxCollider>().enabled = false;
            int hero_no = (int)res.ResultJson["mercenary_no"];
            int gold = (int)res.ResultJson["current_gold"];
            int result = (int)res.ResultJson["result"];
            int strength = (int)res.ResultJson["strengthen"]; // 강화 레벨
            int strength_exp = (int)res.ResultJson["strengthen_exp"]; // 강화 경험치

            JsonData used_item_list = res.ResultJson["used_item_list"];

            // Writes each listed item_cnt into that item's local mCount.
            for (int i = 0; i < used_item_list.Count; ++i)
            {
                int item_no = (int)used_item_list[i]["item_no"]; // 아이템 넘버
                int item_cnt = (int)used_item_list[i]["item_cnt"]; // 사용한 아이템 갯수

                cItemInfo item_info = GlobalData.Instance.UserInfo.GetItem(item_no);
                item_info.mCount = item_cnt;
            }

            // 용병 강화 관련 처리
            cHeroDetailManager.Instance.HeroUpgrade.Reset();
            cHeroManagement2D.IsChangeParty = false;
            UpgradeHero(hero_no, gold, result, strength, strength_exp);
            // Restores the plain slider layout after the new level and exp are written.
            ActiveSliderPreUpLevelDepthOver(false);
            cUIRootPopup.checkAchieveAlert();

            next_step_callback(1);
        }
    }

    /// <summary>
    /// 용병 강화 처리
    /// </summary>
    ///<param name="hero_no">용병 강화 대상 하이어 인스턴스번호</param>
    ///<param name="gold">강화 후 보유 골드</param> 
    ///<param name="result">강화 성공 타입</param>
    ///<param name="strength">강화 후 강화 레벨</param>
    ///<param name="strength_exp">강화 후 강화 경험치</param> 
    private void UpgradeHero(int hero_no, int gold, int result, int strength, int strength_exp)
    {
        // Applies a result from the server or the tutorial: writes level, exp and gold into the
        // user's hero, then animates from the old level.
        ScreenLock.Instance.LockWithoutImg();

        // 강화 결과 타입 정보 태우기
        mSuccessResult = result;
        
        cUserInfo userInfo  = GlobalData.Instance.UserInfo;
        cHeroInfo hero_info = userInfo.GetHero(hero_no);

        int tmpStrengthLev = hero_info.UpgradeLevelInfo.mCurrStrengthenLevel;

        // UI상 강화 레벨 증가를 위한 현재 강화 레벨 저장
        mStepStrengthLev                                    = tmpStrengthLev;

        hero_info.UpgradeLevelInfo.mCurrStrengthenLevel     = strength;
        hero_info.UpgradeLevelInfo.mCurrStrengthenExp       = strength_exp;
        // Exp thresholds come from GetStrenthenExp by level: for strength 3, next is the threshold
        // of level 3 and previous that of level 2; at level 0 the previous is 0.
        hero_info.UpgradeLevelInfo.mNextStrengthenExp       = GameData.Instance.mLevelUpExp.GetStrenthenExp(strength, hero_info.hero_data.strengthen_exp_rate, hero_info.hero_data.grade);

        if (strength <= 0) { hero_info.UpgradeLevelInfo.mPreStrengthenExp = 0; }
        else { hero_info.UpgradeLevelInfo.mPreStrengthenExp = GameData.Instance.mLevelUpExp.GetStrenthenExp(strength - 1, hero_info.hero_data.strengthen_exp_rate, hero_info.hero_data.grade); }
        userInfo.mGold                                      = gold;

        // Moves the material scroll to its end and back to the start, each with and without the
        // scrollbar update, leaving it at the top before slots are consumed.
        mHeroMatScroll.SetDragAmount(0, 1, false);
        mHeroMatScroll.SetDragAmount(0, 1, true);
        mHeroMatScroll.SetDragAmount(0, 0, false);
        mHeroMatScroll.SetDragAmount(0, 0, true);

        StartCoroutine(ieHeroMatRemove(hero_info, tmpStrengthLev, strength, () =>
        {
            mButtonBack.GetComponent<BoxCollider>().enabled = true;
            // Reaching the max strengthen level closes the popup through doBack once the sequence
            // ends.
            if (hero_info.UpgradeLevelInfo.mCurrStrengthenLevel >= hero_info.LevelInfo.maxStrengthenLevel)
            {
                doBack();
            }
        }));
    }

    void ShowUpgradeStatusPopup(int pre_strengthen_level, int curr_strengthen_level)
    {
        // Shows the five-stat comparison built by GetUpgradeStatusDesc in a notice popup.
        Popup.Show(DataString.Get("UI_TITLE_NOTICE"), GetUpgradeStatusDesc(pre_strengthen_level, curr_strengthen_level));
    }

    string GetUpgradeStatusDesc(int pre_strengthen_level, int curr_strengthen_level)
    {
        string   str                = string.Empty;

        string[] status_name_arr    = {DataString.Get("UI_LABEL_HP"),
                                       DataString.Get("UI_LABEL_STR"),
                                       DataString.Get("UI_LABEL_DEF"),
                                       DataString.Get("UI_LABEL_DEX"),
                                       DataString.Get("UI_LABEL_INT")};

        int[]    pre_status_value   = new int[5];
                 pre_status_value[0] = mHeroBase.mHero.status.BaseStatus.GetStatusHPByStrengthenLevel(pre_strengthen_level);
                 pre_status_value[1] = mHeroBase.mHero.status.BaseStatus.GetStatusSTRByStrengthenLevel(pre_strengthen_level);
                 pre_status_value[2] = mHeroBase.mHero.status.BaseStatus.GetStatusDEFByStrengthenLevel(pre_strengthen_level);
                 pre_status_value[3] = mHeroBase.mHero.status.BaseStatus.GetStatusDEXByStrengthenLevel(pre_strengthen_level);
                 pre_status_value[4] = mHeroBase.mHero.status.BaseStatus.GetStatusINTByStrengthenLevel(pre_strengthen_level);

        int[]    curr_status_value  = new int[5];
                 curr_status_value[0] = mHeroBase.mHero.status.BaseStatus.GetStatusHPByStrengthenLevel(curr_strengthen_level);
                 curr_status_value[1] = mHeroBase.mHero.status.BaseStatus.GetStatusSTRByStrengthenLevel(curr_strengthen_level);
                 curr_status_value[2] = mHeroBase.mHero.status.BaseStatus.GetStatusDEFByStrengthenLevel(curr_strengthen_level);
                 curr_status_value[3] = mHeroBase.mHero.status.BaseStatus.GetStatusDEXByStrengthenLevel(curr_strengthen_level);
                 curr_status_value[4] = mHeroBase.mHero.status.BaseStatus.GetStatusINTByStrengthenLevel(curr_strengthen_level);
                  

        for (int i = 0; i < 5; ++i)
        {
            // One line per stat in HP, STR, DEF, DEX, INT order, old value then new value for the
            // given strengthen levels.
            str += status_name_arr[i] + " : " + "<ffff00>" + pre_status_value[i] + "<-> >> " + "<ff0000>" + curr_status_value[i] + "<->\n";
        }

        return str;
    }

    void ShowRefundSkillExpPotion(int red_ball_no, int refund_red_ball_cnt, int current_red_ball_cnt)
    {
        // Nothing is shown when no potions are refunded.
        if (refund_red_ball_cnt <= 0) return;
        
        cItemInfo item_info = GlobalData.Instance.UserInfo.GetItemByItemType(cItemInfo.EItemType.SKILL_EXP_POINT);

        // Without an existing potion item the remaining count is added as a new item; otherwise
        // the existing item's count is overwritten with the current count.
        if (item_info == null)
        {
            if (current_red_ball_cnt > 0)
            {
                GlobalData.Instance.UserInfo.AddItem(red_ball_no, 50006, current_red_ball_cnt);
            }
        }
        else
        {
            item_info.mCount = current_red_ball_cnt;
        }

        Popup.Show(DataString.Get("UI_LABEL_SKILL_LEVEL_POTION_REFUND"), DataString.Get("UI_LABEL_SKILL_LEVEL_POTION_REFUND_DESC", "<>CNT<>", refund_red_ball_cnt));
    }

    // 필요 경험치
    private int GetStrengthenRemainExp()
    {
        // Requirement is the threshold of the predicted level, or of the last level below max when
        // the prediction is at or above max, minus the hero's current exp; a threshold of 500 with
        // 320 current exp gives 180.
        int getStrengthenExp                = 0;
        if (mSucStrengthLev < mHero.LevelInfo.maxStrengthenLevel)          { getStrengthenExp  = GameData.Instance.mLevelUpExp.GetStrenthenExp(mSucStrengthLev,                                    mHero.hero_data.strengthen_exp_rate, mHero.hero_data.grade); }
        else                                                               { getStrengthenExp  = GameData.Instance.mLevelUpExp.GetStrenthenExp(Mathf.Min(mHero.LevelInfo.maxStrengthenLevel -1, mSucStrengthLev -1), mHero.hero_data.strengthen_exp_rate, mHero.hero_data.grade); }

        return getStrengthenExp - mHero.UpgradeLevelInfo.mCurrStrengthenExp;
    }

    private int GetStrengthenLevel(int exp)
    {
        int stregthenExp = 0;

        // Returns the first level from 0 to 8 whose threshold exceeds exp, else 9; with thresholds
        // 100 and 250, exp 120 gives 1 and exp 99 gives 0.
        for (int i = 0; i < 9; ++i)
        {
            stregthenExp = GameData.Instance.mLevelUpExp.GetStrenthenExp(i, mHero.hero_data.strengthen_exp_rate, mHero.hero_data.grade);

            if (exp < stregthenExp)
            {
                return i;
            }
        }

        return 9;
    }

    IEnumerator ieHeroMatRemove(cHeroInfo hero_info, int pre_level, int curr_level, HeroUpgradeDelegate Callback = null)
    {
        // Stored so the roulette popup's close callback can run it.
        HeroUpgradePlayCallback = Callback;

        bool    mustNextMatPlay = true;

        // Back key is ignored while the materials are consumed and stays ignored until one of the
        // completion branches restores it.
        if (mUpgradeMain != null)
            mUpgradeMain.IgnoreBackKey = true;


        for (int i = 0; i < mItemMaterials.Length; i++)
        {
            if(mItemMaterials[i].ItemInfo == null) continue;

            // Effects run 0.25 seconds apart and overlap, since each ActiveMaterialEffect lasts
            // about 2.7 seconds.
            StartCoroutine(ActiveMaterialEffect(i));
            material_no_list.Remove(mItemMaterials[i].ItemInfo.mItemNo);
            mItemMaterials[i].SetData(null, 0);

            yield return new WaitForSeconds(0.25f);

            // 마테리얼 수가 12개 이하일때는 무시.
            if (i + 1 >= mItemMaterials.Length)
            {
                break;
            }

            // The first time slot 5 or later is consumed while the next slot holds an item, the
            // scroll pauses one second and then slides to its end in 20 steps to bring the
            // remaining slots into view.
            if (mustNextMatPlay == true &&
                i >= 5 && mItemMaterials[i + 1].ItemInfo != null)
            {                
                yield return new WaitForSeconds(1f);
                mustNextMatPlay = false;
                for (int j = 1; j < 21; ++j)
                {
                    mHeroMatScroll.SetDragAmount(0, (j / 20f), false);
                    mHeroMatScroll.SetDragAmount(0, (j / 20f), true);
                    yield return new WaitForSeconds(0.000000001f);
                }
            }

        }

        yield return new WaitForSeconds(1f);
        // Hands control to Update and GageProgressing.
        isProgress = true;
        mActor.Victory(false);

        ProgressCompleteCallback = () =>
        {
            mHeroMatScroll.SetDragAmount(0, 0, false);
            mHeroMatScroll.SetDragAmount(0, 0, true);

            // A level change hides the upgrade popup and shows the character popup; its close
            // callback restores the popup and the actor shader and runs the stored hook.
            if (pre_level != curr_level)
            {
                mUpgradeMain.gameObject.SetActive(false);
                var popup = LocalDefine.GetPopupPrefab("Popup_RoulleteCharacter");
                var go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);

                cRoulleteCharacter ui = go.GetComponent<cRoulleteCharacter>();    // 의인화로인해 ui 명칭 변경. ROULLETE는 사이즈만 변경하여 공용으로 사용
                ui.OnClickCallback = () =>
                {
                    ui.ClosePopup();
                };

                if (Callback != null)
                {
                    ui.closedCallback = () =>
                    {
                        mUpgradeMain.gameObject.SetActive(true);
                        mActor.RestoreShaderSetNo();
                        HeroUpgradePlayCallback();
                        HeroUpgradePlayCallback = null;
                    };
                    // Clearing the captured Callback keeps the hook from also running immediately
                    // below, so it runs once, from the popup close.
                    Callback = null;
                    if (mUpgradeMain != null)
                        mUpgradeMain.IgnoreBackKey = false;
                }

                ui.setData_HeroUpgrade(hero_info.hero_data, true, hero_info.LevelInfo.Level, pre_level, curr_level, hero_info.CostumeInfo.costume_info_no, 255f, 2);
            }

            mHeroBase.update();

            // Without a level change, the hook runs right after the base widget refreshes.
            if (Callback != null)
            {
                Callback();
                if (mUpgradeMain != null)
                    mUpgradeMain.IgnoreBackKey = false;
            }
        };
    }

    void SoundMaterialPlay()
    {
        ESoundManager.Instance.Play(1781, false);
    }

    void SoundMaterial2Play()
    {
        ESoundManager.Instance.Play(1832, false);
    }

    IEnumerator ActiveMaterialEffect(int index)
    {
        SoundMaterialPlay();
        // Per-slot sequence: sound and slot effect, then after 1.2 seconds an actor hit tint, a
        // second sound and a hit effect at mUpgradeEffectPos, removed after another 1.5 seconds.
        MaterialEffect[index].SetActive(true);

        yield return new WaitForSeconds(1.2f);
        mActor.StartCoroutine(mActor.HitColorChange(new Color(.55f, .55f, .55f)));
        MaterialEffect[index].SetActive(false);
        SoundMaterial2Play();
        mInchantBombEffect[index] = MakeEffect(
            "ui_cha_inchant_hit2",
             mEffectCamera.gameObject,
             mUpgradeEffectPos,
             0f, 0f, 0f);
        
        yield return new WaitForSeconds(1.5f);

        if (mInchantBombEffect[index] != null)
        {
            Destroy(mInchantBombEffect[index]);
        }
    }

    IEnumerator ieHeroUpgradeDirection(int _index)
    {
        SoundMaterialPlay();
        // Both effects are created on the effect camera's layer at the slot; the pro effect is
        // then flown to mUpgradeEffectPos.
        mInchantProEffect[_index] = MakeEffect(
            "ui_cha_inchant_pro",
            mEffectCamera.gameObject,
            mItemMaterials[_index].gameObject,
            0f, 0f, 0f);

        mInchantMatEffect[_index] = MakeEffect(
            "ui_cha_inchant_mat",
            mEffectCamera.gameObject,
            mItemMaterials[_index].gameObject,
            0f, 0f, 0f);

        Vector3 _startPos       = mItemMaterials[_index].transform.position;
        Vector3 _endPos         = mUpgradeEffectPos.transform.position;
        Vector3 _controllPos1   = mItemMaterials[_index].transform.position;
        Vector3 _controllPos2   = mItemMaterials[_index].transform.position;

        // Control points are offset by slot group (0, 1, 6, 7 / 2, 3, 8, 9 / 4, 5, 10, 11), giving
        // each group a different curve shape.
        switch (_index)
        {
            case 0:
            case 1:
            case 6:
            case 7:
                _controllPos1   += new Vector3(0f, .2f, 0f);
                _controllPos2   += new Vector3(-0.5f, .2f, 0);
                break;

            case 2:
            case 3:
            case 8:
            case 9:
                _controllPos1   += new Vector3(-0.25f, .2f, 0);
                _controllPos2   += new Vector3(-0.5f, -.2f, 0);

                break;

            case 4:
            case 5:
            case 10:
            case 11:
                _controllPos1   += new Vector3(0, -.2f, 0);
                _controllPos2   += new Vector3(-0.5f, -.2f, 0);

                break;
        }

        Vector3[]   totalPoint  = new Vector3[] { _startPos, _controllPos1, _controllPos2, _endPos };

        // Ten linear tweens of 0.1 seconds with delays 0 to 0.9 move the effect through curve
        // points at mu 0 to 0.9, about one second in total.
        for (int currIdx = 0; currIdx < 10; ++currIdx)
        {
            Vector3 currPoint = Bezier(3, currIdx / 10f, totalPoint);
            iTween.MoveTo(mInchantProEffect[_index], iTween.Hash("x", currPoint.x, "y", currPoint.y, "time", 0.1f, "delay", (currIdx / 10f), "easetype", iTween.EaseType.linear));
        }

        yield return new WaitForSeconds(1f);

        if (mInchantProEffect[_index] != null)
        {
            Destroy(mInchantProEffect[_index]);
        }

        if (mInchantMatEffect[_index] != null)
        {
            Destroy(mInchantMatEffect[_index]);
        }

        // Once the effect has arrived, it is replaced by a hit tint on the actor and a 1.5 second
        // hit effect.
        mActor.StartCoroutine(mActor.HitColorChange(new Color(.55f, .55f, .55f)));

        mInchantBombEffect[_index] = MakeEffect(
            "ui_cha_inchant_hit",
            mEffectCamera.gameObject,
            mUpgradeEffectPos,
            0f, 0f, 0f);

        yield return new WaitForSeconds(1.5f);

        if (mInchantBombEffect[_index] != null)
        {
            Destroy(mInchantBombEffect[_index]);
        }
    }

    /// <summary>
    /// Evaluates a degree-n Bezier curve in Bernstein form, summing C(n,k) * mu^k * (1-mu)^(n-k) *
    /// p[k]; for n 3 and mu 0.5 the weights are 1/8, 3/8, 3/8, 1/8. It needs n + 1 points and mu
    /// below 1, since munk is divided by 1 - mu.
    /// </summary>
    private Vector3 Bezier(int n, float mu, params Vector3[] p)
    {
        int         k, kn, nn, nkn;
        float       blend, muk, munk;
        Vector3     b       = new Vector3();
                    muk     = 1;
                    munk    = Mathf.Pow(1 - mu, n);

        for (k = 0; k <= n; k++)
        {
            nn      = n;
            kn      = k;
            nkn     = n - k;
            blend   = muk * munk;
            muk     *= mu;
            munk    /= (1 - mu);

            // Builds the binomial coefficient by multiplying in n, n-1, ..., 1 while dividing out
            // k! and (n-k)! as it goes, keeping intermediate values small.
            while (nn >= 1)
            {
                blend   *= nn;
                nn--;
                if (kn > 1)
                {
                    blend   /= kn;
                    kn--;
                }
                if (nkn > 1)
                {
                    blend   /= nkn;
                    nkn--;
                }
            }

            b.x += p[k].x * blend;
            b.y += p[k].y * blend;
            b.z += p[k].z * blend;

        }

        return b;
    }

    void MakeHeroBaseList()
    {
        mList = new List<cHeroInfo>();
        mHeroBaseCount = 0;

        cUserInfo userInfo = GlobalData.Instance.UserInfo;

        // Keeps heroes that can be upgraded, are not at the limit-break stage and are not hero
        // number -999.
        foreach (var hero in userInfo.mMercenaries)
        {
            // 진화/일반 강화 가능한 용병
            if(hero.Value.LevelInfo.IsPossibleLimitBreak)
            {
                continue;
            }

            if(hero.Value.LevelInfo.IsPossibleUpgrade == false)
            {
                continue;
            }

            if(hero.Value.hero_no == -999)
            {
                continue;
            }

            mList.Add(hero.Value);
        }

        UpdateBaseList();
    }

    void UpdateBaseList()
    {
        if (mList == null) { return; }

        mHeroBaseList = new cHeroUpgradeBaseList[mList.Count];

        // The binder can run many times as list items are recycled; only the first mList.Count
        // calls fill mHeroBaseList, in the order they arrive.
        mBaseScrollView.Init(mList.Count, (UIListItem item, int index) =>
        {
            cHeroUpgradeBaseList obj = item.Target.GetComponent<cHeroUpgradeBaseList>();
            cHeroInfo hero = mList[index];

            obj.setData(index, hero, this);

            if (mHeroBaseCount < mList.Count)
            {
                mHeroBaseList[index] = obj;
                mHeroBaseCount++;
            }

            bool sameTmpBase = false;
            if (mTempHeroBase == obj.mHeroInfo)
                sameTmpBase = true;

            obj.SetChoiceCheck(sameTmpBase);
        });
        // Returns the list to its start after every rebuild.
        mBaseScrollView.ScrollRatio = 0;
    }

    public void ActiveSelectHeroBaseBtn(bool tf)
    {
        mBtnSelectHeroBase.SetActive(tf);
    }

    public void doOpenHeroBase()
    {
        // Each call flips the panel: open slides it to local x 0 and turns the mark 180 degrees,
        // closed slides it to x -685 with the mark unrotated, both over one second.
        if (IsOpenHeroBaseList == false)
        {
            iTween.MoveTo(mBaseListParent, iTween.Hash("x", 0, "islocal", true, "time", 1f, "easetype", iTween.EaseType.easeOutExpo));
            IsOpenHeroBaseList          = !IsOpenHeroBaseList;

            Quaternion rotate           = Quaternion.identity;
                       rotate.eulerAngles = new Vector3(0, 180f, 0);
            mBaseListMark.gameObject.transform.rotation = rotate;
        }
        else
        {
            iTween.MoveTo(mBaseListParent, iTween.Hash("x", -685, "islocal", true, "time", 1f, "easetype", iTween.EaseType.easeOutExpo));
            IsOpenHeroBaseList          = !IsOpenHeroBaseList;

            Quaternion rotate           = Quaternion.identity;
                       rotate.eulerAngles = new Vector3(0, 0, 0);
            mBaseListMark.gameObject.transform.rotation = rotate;
        }
    }

	void makeActor(cHeroInfo hero, GameObject ActorPos)
    {
        if (mActor != null)
        {
            Destroy(mActor.gameObject);
        }

        cActorManager actorManager = cActorManager.Instance;
        // The actor's assets are loaded synchronously before it is created, so MakeActor can build
        // it right away.
        actorManager.LoadActorImmediately(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no);
        mActor = actorManager.MakeActor(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no, true);

        if (mActor != null)
        {
            mActor.SetBattleView(null);
            mActor.transform.parent         = ActorPos.transform;
            mActor.transform.localPosition  = Vector3.zero;
            mActor.transform.localScale     = new Vector3(360f, 360f, 360f);
            mActor.transform.localEulerAngles = new Vector3(0, 160f, 0);

            // Takes the holder's layer so the actor renders with the holder's camera.
            NGUITools.SetLayer(mActor.gameObject, ActorPos.layer);
            mActor.SetActorInfo(hero);
            GlobalData.TempSetScalePlacement(mActor);
            GlobalData.SetHeroDefaultShader(mActor);
            GlobalData.TempSetUseLightProbes(mActor, false); // 공용에서는 조명을 안 붙이므로 false로 고정.

            // 드래그 기능 추가
            UIForwardEvents script = mActor.gameObject.AddComponent<UIForwardEvents>();
            script.target = gameObject;
            script.onClick = script.onPress = script.onDrag = true;

            // 컬리젼 설정
            BoxCollider collider = mActor.gameObject.AddComponent<BoxCollider>();
            collider.center = new Vector3(0, 1f, 0);
            collider.size = new Vector3(1, 1.6f, 1f);
        }

        if (mActor != null)
            mActor.Victory(false);
    }

    public void removeActor()
    {
        if (mActor != null)
        {
            Destroy(mActor.gameObject);
            mActor = null;
        }
    }

    public void OnDrag(Vector2 delta)
    {
        // Rotates the holder by the horizontal drag in degrees around the down axis, so the actor
        // turns with the drag.
        mHeroDetailPos.transform.Rotate(Vector3.down, delta.x);
    }

    public void OnClick()
    {
        mActor.randomAction();
    }

    void doBack()
    {
        // Pending exp and materials are cleared before the popup closes.
        doReset();

        if (mUpgradeMain != null)
            mUpgradeMain.ClosePopup();
    }

    GameObject MakeEffect(string Eff_Name, GameObject _layerObj, GameObject _ParentObj, float _x, float _y, float _z)
    {
        GameObject effPrefab = cEffectManager.GetEffect(Eff_Name);

        // The caller owns the returned instance and destroys it when the effect is done.
        GameObject effObj = GameObject.Instantiate(effPrefab) as GameObject;
        effObj.SetActive(true);
        // Layer comes from _layerObj, the effect camera in the callers, while position comes from
        // the parent.
        NGUITools.SetLayer(effObj, _layerObj.layer);

        effObj.transform.parent = _ParentObj.transform;
        effObj.transform.localPosition = new Vector3(_x, _y, _z);
        Util.offShadows(effObj);

        return effObj;
    }
    
    IEnumerator StartAnimation()
    {
        string clipName = GetAnimationName();
        AnimationClip clip = mSuccessParent.GetComponent<Animation>().GetClip(clipName);
        // Stopping first makes the clip restart from its beginning even if it is still playing.
        mSuccessParent.GetComponent<Animation>().Stop();
        mSuccessParent.GetComponent<Animation>().Play(clipName);
        mCurrentAnimationState = mSuccessParent.GetComponent<Animation>()[clipName];

        yield return new WaitForSeconds(clip.length);
    }

    string GetAnimationName()
    {
        return "success_ani";
    }

    private void OnExchangeFireStone()
    {
        
    }

    private void OnExchangeWaterStone()
    {
       
    }

    private void OnExchangeEarthStone()
    {
       
    }

    private void OnExchangeDarkStone()
    {
        
    }
}
