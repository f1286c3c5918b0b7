/*
 * Shows one hero as a result popup. It builds a cHeroInfo from a DataFormHero, spawns the hero's
 * 3D actor under mHeroPos and fills the name and grade widgets. It can also show up to two
 * combo-skill panels and a particle effect under mEffectPos. The three public entry points
 * (roulette draw, plain result, strengthen result) all set mType and then call the five-argument
 * setData, which hides the lobby's root hero camera; ClosePopup turns that camera back on. The
 * popup closes on click or 2.5 s after AutoDestroy starts. When a roulette window was passed in,
 * closing also rebuilds that window's current page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cRoulleteCharacter : PopupBase
{
    /// <summary>
    /// Actor source used by makeActor: the shared cActorManager, the caller-supplied mListActorMgr,
    /// or an immediate load into the shared manager followed by MakeActor. Any other value gives no
    /// actor, so the hero model is skipped.
    /// </summary>
    public const int PRELOAD_ACTOR = 0;
    public const int PRELOAD_ACTORLIST = 1;
    public const int IMMEDIATLYLOAD_ACTOR = 2;

    private cActor mActor;
    private cActorManager mActorManager;
    private cUserInfo mUserInfo;
    protected cHeroInfo mHero;


    public Camera mEffectCamera;
    public GameObject mHeroPos;
    public GameObject mEffectPos;
    public UILabel mHeroName;
    public UISprite mGrade;
    public UISprite mAlphaBG;

    public GameObject mHeroUpgradeAni;            // 영웅 강화 성공 시 재생시킬 애니..
    public UILabel mStrengthLevel;                // 강화 수치 1.

    public GameObject mChangeLevelParent;
    public UILabel mPrevStrengthLevel;            // 강화 수치 2
    public UILabel mAfterStrengthLevel;           // 강화 후의 수치




    public cHeroComboSet[] mHeroComboSet;


    public UILabel[] PreStatus;
    public UILabel[] CurrStatus;

    cRoullete mRoullete;
    int mType;
    cActorManager mListActorMgr;

    // 영웅 강화로 얻은 캐릭터는 Alpha UI 셋팅 다음에 버튼 이벤트를 셋팅 해야 한다.
    int mStrengThenLevel;

    /// <summary>
    /// Invoked by OnClick only when no roulette window was given; the popup then stays open unless
    /// the callback closes it.
    /// </summary>
    public cBattleControllerLoader.VoidDelegate OnClickCallback;


    // Roullete에서 실행되는 연출
    //[즉시 로딩] - 진정한 데이터의 히어로를 불러옵니다. - 뽑기에서부터 사용되는 연출
    //[즉시 로딩] - 진정한 데이터의 히어로를 불러옵니다. - 히어로 강화에서부터 사용되는 연출
    public void setData(DataFormHero form, bool _bshowAlphaBG = false, float _alpha = 255f, int _type = IMMEDIATLYLOAD_ACTOR)
    {
        // mType has to be set before setData, because makeActor reads it while building the actor.
        mType = _type;
        // A null roulette means OnClick runs OnClickCallback instead of closing, and ClosePopup
        // skips RevertRoullete.
        setData(form, null, _bshowAlphaBG, _alpha, true);

        string effect_name = "";
        // Grades 1–2 pick the silver effect, 3–4 the gold one, and anything higher the special
        // one; e.g. grade 3 falls to the gold branch.
        if (form.grade <= 2)
            effect_name = "gacha_hero_silver_result";
        else if (form.grade <= 4)
            effect_name = "gacha_hero_gold_result";
        else
            effect_name = "gacha_hero_special_result";
        GameObject effect = makeEffect(effect_name);
        SetEffect(effect);

        // This entry point closes itself 2.5 s later.
        StartCoroutine("AutoDestroy");
    }

    // 히어로 강화 연출이 들어간다. 
    /// <summary>
    ///  form : 현재 캐릭터,
    ///  _bshowAlphaBG : 현재 창 Alpha BG 보이기 / 안보이기,
    ///  hero_level : 강화 전 캐릭터 레벨,
    ///  prestrengthen_level : 강화 전 캐릭터 강화 수치,
    ///  strengthen_level : 강화 된 캐릭터 강화 수치,
    ///  costume_info_no : 표현될 캐릭터의 의상,
    ///  _alpha : 히어로 강화 창 렌더 될 때의 알파,
    ///  _type : 액터 생성타입
    /// </summary>
    public void setData_HeroUpgrade(DataFormHero form, bool _bshowAlphaBG, int hero_level, int prestrengthen_level, int strengthen_level, int costume_info_no, float _alpha = 255f, int _type = IMMEDIATLYLOAD_ACTOR)
    {
        // 강화 연출 너무 빠르면 영웅 소환연출 때문에 묻힐수 있어서 약간 텀을 준다.
        StartCoroutine(ieHeroUpgradePlay(strengthen_level));

        mType = _type;
        // Must be set before setData, which appends "+level" to the hero name whenever this value
        // is non-zero.
        mStrengThenLevel = strengthen_level;
        // Combo panels stay hidden here, and a costume number above zero is applied to the new
        // cHeroInfo.
        setData(form, null, _bshowAlphaBG, _alpha, false, costume_info_no);

        // Both label setters run after setData because SetStrengthenStatusLabel reads mHero, which
        // setData creates.
        SetStrengthChangeLevelUI(prestrengthen_level, strengthen_level);
        SetStrengthenStatusLabel(hero_level, prestrengthen_level, strengthen_level);

        // One fixed effect regardless of grade; the automatic close is started by
        // ieHeroUpgradePlay after its 0.5 s delay, so the popup lasts about 3 s.
        string effect_name_first = "ui_cha_inchant_result";
        GameObject effect = makeEffect(effect_name_first);
        SetEffect(effect);
    }

    // 히어로 강화 창에서 쓰일 강화 레벨 표기 함수
    void SetStrengthChangeLevelUI(int prev_strenth, int strength)
    {
        mChangeLevelParent.SetActive(true);
        // "+###0" prints a plus sign and at least one digit: 0 → "+0", 7 → "+7", 12 → "+12".
        mPrevStrengthLevel.text = prev_strenth.ToString("+###0");
        mAfterStrengthLevel.text = strength.ToString("+###0");
    }

    // 히어로 강화 창에서 쓰일 표기될 스탯 정보 강화 레벨 함수
    void SetStrengthenStatusLabel(int hero_level, int pre_strengthen_level, int curr_strengthen_level)
    {
        // 현재 히어로 레벨 셋팅
        mHero.LevelInfo.Level = hero_level;

        mChangeLevelParent.SetActive(true);
        // Index order in both arrays is HP, STR, DEF, DEX, INT, so each needs at least five
        // labels; each row shows the base status evaluated at the old and the new strengthen
        // level.
        PreStatus[0].text = mHero.status.BaseStatus.GetStatusHPByStrengthenLevel(pre_strengthen_level).ToString();
        PreStatus[1].text = mHero.status.BaseStatus.GetStatusSTRByStrengthenLevel(pre_strengthen_level).ToString();
        PreStatus[2].text = mHero.status.BaseStatus.GetStatusDEFByStrengthenLevel(pre_strengthen_level).ToString();
        PreStatus[3].text = mHero.status.BaseStatus.GetStatusDEXByStrengthenLevel(pre_strengthen_level).ToString();
        PreStatus[4].text = mHero.status.BaseStatus.GetStatusINTByStrengthenLevel(pre_strengthen_level).ToString();

        CurrStatus[0].text = mHero.status.BaseStatus.GetStatusHPByStrengthenLevel(curr_strengthen_level).ToString();
        CurrStatus[1].text = mHero.status.BaseStatus.GetStatusSTRByStrengthenLevel(curr_strengthen_level).ToString();
        CurrStatus[2].text = mHero.status.BaseStatus.GetStatusDEFByStrengthenLevel(curr_strengthen_level).ToString();
        CurrStatus[3].text = mHero.status.BaseStatus.GetStatusDEXByStrengthenLevel(curr_strengthen_level).ToString();
        CurrStatus[4].text = mHero.status.BaseStatus.GetStatusINTByStrengthenLevel(curr_strengthen_level).ToString();
    }

    // 히어로 뽑기에서 쓰이며 사용된다.

    /// <summary>
    /// form : 현재 캐릭터,
    /// _Roullete : Roullete (뽑기창),
    /// _bshowAlphaBG : Alpha 배경 보이기/안보이기,
    /// _type : 캐릭터 불러오는 타입
    /// _alpha : 현재 캐릭터의 Alpha 값
    /// </summary>
    public void bcSetData(DataFormHero form, cRoullete _Roullete, bool _bshowAlphaBG = false, int _type = IMMEDIATLYLOAD_ACTOR, float _alpha = 255f, cActorManager _actorlist = null)
    {
        mType = _type;
        mListActorMgr = _actorlist;

        // mListActorMgr must be supplied when _type is PRELOAD_ACTORLIST, since makeActor then
        // builds the actor from it.
        setData(form, _Roullete, _bshowAlphaBG, _alpha);
        GameObject effect;
        // Same grade-to-effect mapping as setData above, but no AutoDestroy: this popup waits for
        // a click.
        if (form.grade <= 2)
        {
            effect = makeEffect("gacha_hero_silver_result");
        }
        else if (form.grade <= 4)
        {
            effect = makeEffect("gacha_hero_gold_result");
        }
        else
        {
            effect = makeEffect("gacha_hero_special_result");
        }
        SetEffect(effect);


    }

    // 뽑기에서부터 사용되는 
    // cRoulletecharacter 생성 함수
    public void setData(DataFormHero form, cRoullete _Roullete, bool _bshowAlphaBG, float _alpha, bool isShowComboSet = true, int costume_info_no = 0)
    {
        // Hides the lobby's hero camera while this popup renders; ClosePopup reactivates it.
        if(cLobby.mRootHeroCamera != null){
            // 뽑기 창 Render를 위해서 하우스 시작 카메라와 랜더링 되는 캐릭터를 OFF 시키자
            cLobby.mRootHeroCamera.gameObject.SetActive(false);
        }

        mRoullete = _Roullete;
        // A fresh cHeroInfo is built on every call, with -1 as its first argument.
        mHero = new cHeroInfo(-1, form);

        // Zero, the default, leaves the hero's own costume in place.
        if(costume_info_no > 0){
            mHero.SetCostumeWithStatus(costume_info_no, 0);
        }



        mAlphaBG.gameObject.SetActive(_bshowAlphaBG);
        // _alpha is on a 0–255 scale: 255 → 1.0, 128 → about 0.5.
        mAlphaBG.alpha = _alpha / 255f;

        mActorManager = cActorManager.Instance;
        mUserInfo = GlobalData.Instance.UserInfo;

        if (mHero != null)
        {
            // An earlier actor is destroyed and unloaded before a new one is made, so calling
            // setData again replaces the model.
            if (mActor != null)
            {
                GameObject.Destroy(mActor.gameObject);
                if (mActor.HeroData != null)
                {
                    mActorManager.UnloadActor(mActor.HeroInfo.hero_data, mActor.HeroInfo.CostumeInfo.costume_info_no);
                }

                mActor = null;
            }

            // E.g. level 3 gives the real name followed by " <01f97c>+3"; level 0 gives the bare
            // name.
            if (mStrengThenLevel == 0)
            {
                mHeroName.text = mHero.hero_data.mRealName;
            }
            else
            {
                mHeroName.text = mHero.hero_data.mRealName + " <01f97c>+" + mStrengThenLevel.ToString();
            }

            mGrade.spriteName = mHero.getIconGrade();
            mGrade.MakePixelPerfect();

            // makeActor returns null for an unknown mType; then the scale, events and collider
            // below are skipped.
            mActor = makeActor(mHero);
            if (mActor != null)
            {
                GlobalData.TempSetScale(mActor, 1.15f);
                GlobalData.SetHeroDefaultShader(mActor);
                GlobalData.TempSetUseLightProbes(mActor, false);

                mActor.transform.parent = mHeroPos.transform;
                mActor.transform.localPosition = Vector3.zero;
                // Turned 180° about Y inside mHeroPos.
                mActor.transform.localEulerAngles = new Vector3(0, 180, 0);

                // Forwards click, press and drag from the model to this popup, so touching the
                // hero reaches OnClick here; the BoxCollider below is what the touch hits, 5×5×1
                // and raised one unit.
                var ev = mActor.gameObject.AddComponent<UIForwardEvents>();
                ev.target = gameObject;
                ev.onClick = ev.onPress = ev.onDrag = true;

                var col = mActor.gameObject.AddComponent<BoxCollider>();
                col.center = new Vector3(0, 1, 0);
                col.size = new Vector3(5, 5, 1);

                // Put on mHeroPos's layer so the model is drawn by the same camera as its anchor.
                NGUITools.SetLayer(mActor.gameObject, mHeroPos.layer);


                mActor.Victory(false);
            }


            if (isShowComboSet)
            {
                ShowComboSet();
            }
        }

    }

    private void ShowComboSet()
    {
        List<DataFormComboSkill> ComboList = new List<DataFormComboSkill>(); 
        // The list built on the line above is replaced by this result.
        ComboList = GameData.Instance.mComboSkill.GetContainHeroComboSkill(mHero.hero_info_no);

        int ListCount = 0;
        // At most two panels are filled: a count of 2 gives 2, 5 gives 2, 1 gives 1. mHeroComboSet
        // needs at least as many entries as the count used.
        if (ComboList.Count >= 3)
        {
            ListCount = 2;
        }
        else
        {
            ListCount = ComboList.Count;
        }

        for (int i = 0; i < ListCount; i++)
        {
            mHeroComboSet[i].gameObject.SetActive(true);
            mHeroComboSet[i].setData(ComboList[i], mHero.hero_info_no);
        }
    }

    private void SetEffect(GameObject effect)
    {
        // Put on the effect camera's layer and parented under mEffectPos, then moved one unit
        // further along world Z.
        NGUITools.SetLayer(effect, mEffectCamera.gameObject.layer);

        effect.transform.parent = mEffectPos.transform;
        effect.transform.position += new Vector3(0, 0, 1);
    }

    protected cActor makeActor(cHeroInfo hero)
    {
        cActor ret;
        if (mType == PRELOAD_ACTOR)
        {
            ret = mActorManager.MakeActor(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no, true);
        }
        else if (mType == PRELOAD_ACTORLIST)
        {
            ret = mListActorMgr.MakeActor(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no, true);
        }
        else if (mType == IMMEDIATLYLOAD_ACTOR)
        {
            // Loads the hero's assets first so MakeActor can build the actor right away.
            mActorManager.LoadActorImmediately(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no);

            ret = mActorManager.MakeActor(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no, true);
        }
        else
        {
            ret = null;
        }

        if (ret != null)
        {
            // Each actor made here gets no battle view, the hero's info and the default hero
            // shader.
            ret.SetBattleView(null);
            ret.SetActorInfo(hero);
            GlobalData.SetHeroDefaultShader(ret);
        }
        return ret;
    }

    public void OnClick()
    {
        // A popup opened from the roulette closes; otherwise only the callback runs.
        if (mRoullete != null)
        {
            ClosePopup();
        }
        else
        {
            // callback
            if (OnClickCallback != null)
                OnClickCallback();
        }
    }

    public override void ClosePopup()
    {

        // The roulette window is rebuilt before the base close runs.
        if (mRoullete != null)
        {
            // 뽑기로 소환된 경우 이전 되돌리는게 필요하다.
            RevertRoullete();
        }

        base.ClosePopup();

        // 뽑기 창 닫으며 하우스 카메라와 캐릭터 복구 시킨다.
        if(cLobby.mRootHeroCamera != null){
            cLobby.mRootHeroCamera.gameObject.SetActive(true);
        }
    }

    void RevertRoullete()
    {
        // Normal draws hide the blue decoration, special draws the red one; both then rebuild the
        // roulette with its current type and shop data. Any other type leaves the roulette window
        // unchanged.
        if (mRoullete.mType == cRoullete._dTYPE_HERO_NORMAL || mRoullete.mType == cRoullete._dTYPE_EQUIP_NORMAL)
        {
            mRoullete.mDecoBackBlue_Up.SetActive(false);
            mRoullete.setData(mRoullete.mType, mRoullete.ShopData);
        }
        else if (mRoullete.mType == cRoullete._dTYPE_HERO_SP || mRoullete.mType == cRoullete._dTYPE_EQUIP_SP)
        {
            mRoullete.mDecoBackRed_Up.SetActive(false);
            mRoullete.setData(mRoullete.mType, mRoullete.ShopData);
        }
    }

    IEnumerator AutoDestroy()
    {
        yield return new WaitForSeconds(2.5f);
        ClosePopup();
    }

    GameObject makeEffect(string effect_name)
    {
        GameObject effect = cEffectManager.GetEffect(effect_name);
        GameObject result = GameObject.Instantiate(effect) as GameObject;
        result.SetActive(true);
        // Shadows are turned off on each effect made by this popup.
        Util.offShadows(result);
        return result;
    }

    IEnumerator ieHeroUpgradePlay(int strength_lev)
    {
        // Waits 0.5 s, then shows the strengthen animation with the new level, then starts the 2.5
        // s close.
        yield return new WaitForSeconds(0.5f);

        mHeroUpgradeAni.SetActive(true);
        mStrengthLevel.text = strength_lev.ToString();
        mHeroUpgradeAni.GetComponent<Animation>().Play("upgrade");
        StartCoroutine("AutoDestroy");
    }

}
