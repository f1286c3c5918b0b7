/*
 * Runs a hero evolution screen: the player picks a base hero, sees a preview of the evolved hero,
 * fills two material slots and sends the evolution request. The base hero is either passed in
 * through setData or chosen from a slide-out list of eligible mercenaries. setData looks up the
 * evolved form, builds both 3D actors and fills the stat labels, then clears the material slots
 * through doReset and initEvo. addMaterial and deleteMaterial keep the slots in step with the
 * checkmarks of the hero list held by mEvoMain. doHeroEvolution runs its checks,
 * CheckQueryEvolution takes off any worn costume, SendEvolutionProtocol sends the request, and
 * ResultMerEvolution applies the server result and opens the evolution play popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

public class cUIHeroDetailHeroEvolution : cUIHeroDetailParent {
	
	public GameObject mHeroOriPos;
	public GameObject mHeroEvoPos;
	public cUIHeroMaterial mHeroBase;
	public cUIHeroMaterial mHeroNext;
	/// <summary>
	/// Material slots; slot i goes with the same index in mHeroMatSpr, mHeroMatGradeSpr,
	/// mHeroMatLevLbl, mNeedHeroInfoNo, mNeedHeroLevel and mHeroEvoMat.
	/// </summary>
	public cUIHeroMaterialEvo[] mHeroMats = new cUIHeroMaterialEvo[2];
    public UITexture[] mHeroMatSpr = new UITexture[2];
    public UISprite[] mHeroMatGradeSpr = new UISprite[2];
    public UILabel[] mHeroMatLevLbl = new UILabel[2];
    public UILabel mLblName;
    public UILabel mLblLevelInfo;
	
	public UILabel mLblHP;
	public UILabel mLblSTR;
	public UILabel mLblDEF;
	public UILabel mLblSP;
	public UILabel mLblSPD;
	public UILabel mLblINT;
	public UILabel mLblDEX;
	
	public UILabel mHeroName;
	public UILabel mHeroEvoName;
	public UISprite mHeroGrade;
	public UISprite mHeroEvoGrade;
	public UISprite mSprHeroBattleType;
	public UISprite mSprArrowRight;
	public UILabel mLblGoldcost;

    public GameObject mBaseListParent;
    public UIButton mBaseListButton;
    public UISprite mBaseListMark;
    public GameObject mBtnSelectHeroBase;
    public UIDraggablePanel2 mBaseScrollView;
    public GameObject ReSelect;
    public GameObject NoneReSelect; 

    private cHeroDetail mMain;
    private DataFormHeroEvo mHeroEvo;
    [HideInInspector]
    public cPopupHeroDetailEvolution mEvoMain;

    /// <summary>
    /// Hero info number each slot requires, copied from the evolution row by initEvo; 0 means that
    /// slot needs no hero.
    /// </summary>
    private int[] mNeedHeroInfoNo = new int[2];
    private int[] mNeedHeroLevel = new int[2];
    /// <summary>
    /// Set true by addMaterial when a slot is filled; initEvo resets every entry to false.
    /// </summary>
    private bool[] mbNeedHeroInsert = new bool[2];

    private bool IsOpenHeroBaseList;
    private List<cHeroInfo> mList;
    /// <summary>
    /// List item components cached by index as the scroll view binds them, so ChoiceCheckReset can
    /// clear their checkmarks.
    /// </summary>
    private cHeroUpgradeBaseList[] mHeroBaseList;
    [HideInInspector]
    public cHeroInfo mTempHeroBase;
    /// <summary>
    /// Number of cached list items; MakeHeroBaseList resets it to 0 so a rebuilt list fills the
    /// cache again.
    /// </summary>
    private int mHeroBaseCount;

    /// <summary>
    /// Preview actors; makeActor fills the first empty entry, so the base hero is built first and
    /// lands in 0 and the evolved hero lands in 1.
    /// </summary>
    private cActor[] mActor = new cActor[2];
    /// <summary>
    /// Table data for each required material, kept so HowToGetEvoMaterial can tell whether a slot
    /// has a requirement.
    /// </summary>
    private DataFormHero[] mHeroEvoMat = new DataFormHero[2];

    /// <summary>
    /// Gold cost after the event manager's adjustment; shown by updateCost and compared with the
    /// player's gold in doHeroEvolution.
    /// </summary>
    private int mNeedGold;
	/// <summary>
	/// Forwarded to the play popup after a successful evolution; setData only replaces it when a
	/// non-null callback is passed.
	/// </summary>
	private cPopupHeroDetailEvolutionPlay.showHeroDetailEvolutionDelegate mPlayCallback;

    void Awake()
    {
        // Both actor slots start empty so the first makeActor call uses slot 0.
        for (int i = 0; i < 2; ++i)
        {
            mActor[i] = null;
        }
    }

    /// <summary>
    /// Entry point when no base hero is given yet: clears both preview panels, builds the candidate
    /// list, hides the material faces and slides the list open. mEvoMain is kept so the reset and
    /// delete paths can reach its hero list.
    /// </summary>
    public void setData_NoneBase(cPopupHeroDetailEvolution evo_main)
    {
        mEvoMain = evo_main;

        mHeroBase.setData(null);
        mHeroNext.setData(null);

        MakeHeroBaseList();

        for (int i = 0; i < mHeroMatSpr.Length; ++i)
        {
            mHeroMatSpr[i].gameObject.SetActive(false);
        }

        doOpenHeroBase();
    }

	public void setData(cHeroInfo hero_base, DataFormHeroEvo hero_evo, cHeroDetail main = null, cPopupHeroDetailEvolution evo_main = null, cPopupHeroDetailEvolutionPlay.showHeroDetailEvolutionDelegate callback = null)
    {
		// Optional arguments only replace stored values when non-null, so a later call that passes
		// only a hero and a table row keeps the callback, parent and popup stored earlier.
		if (callback != null)
		{
			mPlayCallback = callback;
		}
        // Opening from a hero detail view fixes the base hero, so the base selection list is
        // hidden.
        if (main != null)
        {
            mMain = main;
            mBaseListParent.gameObject.SetActive(false);
        }
        if (evo_main != null)
        {
            mEvoMain = evo_main;
        }

        mHeroEvo = hero_evo;

        DataFormHero heroEvoTable = null;
        // If the lookup throws, heroEvoTable stays null and the preview hero is built from null.
        try
        {
            heroEvoTable = GameData.Instance.mHeros.GetHero(hero_evo.evoHeroInfoNo);
        }
        catch (Exception)
        {

        }
        // The preview hero uses -1 as its hero number and has its experience set to 0, so it shows
        // as a freshly evolved hero and not as one the player owns.
        cHeroInfo hero_next = new cHeroInfo(-1, heroEvoTable);
        hero_next.LevelInfo.Exp = 0;

        mHeroBase.setData(hero_base);
        mHeroNext.setData(hero_next);

        // On a repeat call both actor slots are full, so the first makeActor destroys both and
        // uses slot 0, and the second fills slot 1. The base actor always ends up in 0.
        makeActor(hero_base, mHeroOriPos);
        makeActor(hero_next, mHeroEvoPos);

        mHeroName.text = hero_base.hero_data.mRealName + " <01f97c>+" + hero_base.UpgradeLevelInfo.mCurrStrengthenLevel;
        mHeroEvoName.text = hero_next.hero_data.mRealName;

        mHeroGrade.spriteName = hero_base.getIconGradeforHeroEvo1();
        mHeroGrade.MakePixelPerfect();

        mHeroEvoGrade.spriteName = hero_next.getIconGradeforHeroEvo1();
        mHeroEvoGrade.MakePixelPerfect();

        mSprHeroBattleType.spriteName = hero_base.getIconBattleType();
        mSprHeroBattleType.MakePixelPerfect();

        mTempHeroBase = hero_base;

        mLblName.text = hero_next.hero_data.name;

        // The evolved hero always shows as level 1 of its maximum, for example "LV.1 / 60".
        int maxLevel = hero_next.LevelInfo.MaxLevel;
        mLblLevelInfo.text = "LV.1 / " + maxLevel.ToString();

        mLblHP.text = hero_next.status.MAX_HP.ToString();
        mLblSTR.text = hero_next.status.STR.ToString();
        mLblDEF.text = hero_next.status.DEF.ToString();
        mLblSP.text = hero_next.status.SP_SPEED.ToString();
        mLblSPD.text = hero_next.status.SPD.ToString();
        mLblINT.text = hero_next.status.INT.ToString();
        mLblDEX.text = hero_next.status.DEX.ToString();

        // The table's gold cost is passed through the event manager, and the result is the amount
        // that is shown and checked.
        mNeedGold = GlobalData.Instance.mEventManager.GetGold_DC(9, mHeroEvo.goldCost);

        updateCost();

        // doReset must run after mHeroEvo is assigned, because initEvo reads the new row to set
        // the slot requirements.
        doReset();

        ActiveSelectHeroBaseBtn(false);
        // The candidate list is rebuilt so its checkmark follows the new mTempHeroBase.
        MakeHeroBaseList();
    }

    /// <summary>
    /// Rebuilds the requirement arrays from mHeroEvo. For each slot, a nonzero info number shows
    /// the required hero's face, grade, level and battle type and hides the empty back sprite. A
    /// zero shows the empty slot instead.
    /// </summary>
    void initEvo()
    {
        if (mHeroEvo == null)
        {
            return;
        }

        // Fresh arrays clear requirements left by an earlier row; for example, if the old row
        // needed two heroes and the new row needs one, mNeedHeroInfoNo[1] goes back to 0.
        mNeedHeroInfoNo = new int[2];
        mNeedHeroLevel = new int[2];
        mbNeedHeroInsert = new bool[2];

        if (mHeroEvo.needHero1InfoNo != 0)
        {
            mNeedHeroInfoNo[0] = mHeroEvo.needHero1InfoNo;
            mNeedHeroLevel[0] = mHeroEvo.needHero1Level;
            mbNeedHeroInsert[0] = false;
            mHeroMatSpr[0].gameObject.SetActive(true);
            mHeroMatSpr[0].mainTexture = Util.getFaceTex(mHeroEvo.needHero1InfoNo, 0);

            // The hero table row is read at once for its grade and battle type icons, and is also
            // kept for HowToGetEvoMaterial.
            mHeroEvoMat[0] = GameData.Instance.mHeros.GetHero(mHeroEvo.needHero1InfoNo);
            mHeroMatGradeSpr[0].spriteName = cHeroInfo.GetIconGrade(mHeroEvoMat[0].grade);
            mHeroMatGradeSpr[0].MakePixelPerfect();
            mHeroMatGradeSpr[0].enabled = true;
            mHeroMatLevLbl[0].text = mHeroEvo.needHero1Level.ToString();
            mHeroMats[0].mSprBattleType.spriteName = cHeroInfo.GetIconAttribute(mHeroEvoMat[0].battleType);
            mHeroMats[0].mSprBack.SetActive(false);
        }
        else if (mHeroEvo.needHero1InfoNo == 0)
        {
            mbNeedHeroInsert[0] = false;
            mHeroMatSpr[0].gameObject.SetActive(false);
            mHeroMatSpr[0].mainTexture = null;
            mHeroMatGradeSpr[0].spriteName = string.Empty;
            mHeroMatGradeSpr[0].enabled = false;
            mHeroMatLevLbl[0].text = string.Empty;
            mHeroMats[0].mSprBattleType.spriteName = string.Empty;
            mHeroMats[0].mSprBack.SetActive(true);
        }

        if (mHeroEvo.needHero2InfoNo != 0)
        {
            mNeedHeroInfoNo[1] = mHeroEvo.needHero2InfoNo;
            mNeedHeroLevel[1] = mHeroEvo.needHero2Level;
            mbNeedHeroInsert[1] = false;
            mHeroMatSpr[1].gameObject.SetActive(true);
            mHeroMatSpr[1].mainTexture = Util.getFaceTex(mHeroEvo.needHero2InfoNo, 0);

            mHeroEvoMat[1] = GameData.Instance.mHeros.GetHero(mHeroEvo.needHero2InfoNo);
            mHeroMatGradeSpr[1].spriteName = cHeroInfo.GetIconGrade(mHeroEvoMat[1].grade);
            mHeroMatGradeSpr[1].MakePixelPerfect();
            mHeroMatGradeSpr[1].enabled = true;
            mHeroMatLevLbl[1].text = mHeroEvo.needHero2Level.ToString();
            mHeroMats[1].mSprBattleType.spriteName = cHeroInfo.GetIconAttribute(mHeroEvoMat[1].battleType);
            mHeroMats[1].mSprBack.SetActive(false);
        }
        else if (mHeroEvo.needHero2InfoNo == 0)
        {
            mbNeedHeroInsert[1] = false;
            mHeroMatSpr[1].gameObject.SetActive(false);
            mHeroMatSpr[1].mainTexture = null;
            mHeroMatGradeSpr[1].spriteName = string.Empty;
            mHeroMatGradeSpr[1].enabled = false;
            mHeroMatLevLbl[1].text = string.Empty;
            mHeroMats[1].mSprBattleType.spriteName = string.Empty;
            mHeroMats[1].mSprBack.SetActive(true);
        }
    }

	/// <summary>
	/// Toggles a material. A slot that already holds a hero with the same hero number is emptied
	/// and the item is unchecked. Otherwise the first empty slot whose required info number matches
	/// is filled and the item is checked. Slots holding other heroes are skipped. Example: if both
	/// slots need info number 101, the first 101 hero picked fills slot 0 and a second, different
	/// 101 hero fills slot 1. When no slot matches, a notice popup appears.
	/// </summary>
	public void addMaterial(cHeroInfo hero_mat, cHeroChoiceBig item)
	{
        for (int i = 0; i < mHeroMats.Length; ++i)
        {
			if (mHeroMats[i].mHero != null)
			{ 
                if (mHeroMats[i].mHero.hero_no == hero_mat.hero_no)
                {
                    item.SetCheck(false);
                    mHeroMats[i].setData(null);
                    updateCost();
                    SetReSelectButton();
                    return;
                }
			}
            else
            {
                if (mNeedHeroInfoNo[i] == hero_mat.hero_info_no)
                {
                    item.SetCheck(true);
                    mHeroMats[i].setData(hero_mat);
                    updateCost();
                    mbNeedHeroInsert[i] = true;
                    SetReSelectButton();
                    return;
                }
            }
        }
        Popup.Show(DataString.Get("UI_LABEL_MATERIAL_HERO_TITLE"), DataString.Get("UI_LABEL_NOT_SELECT"));
	}

    void updateCost()
    {
        // The displayed cost comes from mNeedGold alone, so it is the same whichever materials are
        // slotted.
        List<cHeroInfo> mats = new List<cHeroInfo>();

        for (int i = 0; i < mHeroMats.Length; ++i)
        {
            if (mHeroMats[i].mHero != null)
            {
                mats.Add(mHeroMats[i].mHero);
            }
        }
		// Formats the gold cost with thousands separators.
		mLblGoldcost.text = Util.getValueWithCommaToString(mNeedGold);
    }

    /// <summary>
    /// Shows ReSelect when at least one slot holds a hero, and NoneReSelect when every slot is
    /// empty.
    /// </summary>
    void SetReSelectButton()
    {
        for (int i = 0; i < mHeroMats.Length; ++i)
        {
            if (mHeroMats[i].mHero != null)
            {
                ReSelect.SetActive(true);
                NoneReSelect.SetActive(false);
                return;
            }
        }
        ReSelect.SetActive(false);
        NoneReSelect.SetActive(true);
    }

	/// <summary>
	/// Argument-free handlers, so one button per slot can call HowToGetEvoMaterial with its index.
	/// </summary>
	void doHowGetEvoMaterial0()
    {
        HowToGetEvoMaterial(0);
    }

	void doHowGetEvoMaterial1()
    {
        HowToGetEvoMaterial(1);
    }

    /// <summary>
    /// Only works for a slot that has table data. It reads that slot's navigation number from the
    /// evolution row, asks for confirmation, and on YES casts the number to the navigation enum and
    /// jumps there. The starting value 12 is always overwritten before use.
    /// </summary>
    void HowToGetEvoMaterial(int pos)
    {
        if (mHeroEvoMat[pos] == null)
        {
            return;
        }

        int navigation_info_no = 12;

        if (pos == 0)
        {
            navigation_info_no = mHeroEvo.navigation_info_no1;
        }
        else
        {
            navigation_info_no = mHeroEvo.navigation_info_no2;
        }

        Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_EVOLUTION_MAT_GAIN_PLACEMENT"), Popup.Type.YESNO).clickOk = delegate ()
        {
            cNavigationManager.Instance.GotoNavigation((cGotoNavigationManager.ENavigationInfo)navigation_info_no);
        };
    }

	public void doDeleteMaterial0()
	{
        deleteMaterial(0);
	}

	public void doDeleteMaterial1()
    {
        deleteMaterial(1);
    }

    /// <summary>
    /// Finds the list item whose hero is the same object as the slot's hero, unchecks it and stops
    /// at the first match, then empties the slot. Null list entries are skipped.
    /// </summary>
    public void deleteMaterial(int pos)
    {
        if (mEvoMain != null && mEvoMain.mHeroDetailHeroListEvolution.HeroChoiceBig != null)
        {
            for (int i = 0; i < mEvoMain.mHeroDetailHeroListEvolution.HeroChoiceBig.Length; ++i)
            {
                if (mEvoMain.mHeroDetailHeroListEvolution.HeroChoiceBig[i] == null)
                {
                    continue;
                }

                if (mHeroMats[pos].mHero == mEvoMain.mHeroDetailHeroListEvolution.HeroChoiceBig[i].mHeroInfo)
                {
                    mEvoMain.mHeroDetailHeroListEvolution.HeroChoiceBig[i].SetCheck(false);
                    break;
                }
            }
        }

        mHeroMats[pos].setData(null);
    }

    /// <summary>
    /// Collects owned mercenaries that can serve as a base: a hero is left out if it belongs to any
    /// placement group or the infinity tower group, or if its status is not Active.
    /// </summary>
    void MakeHeroBaseList()
    {
        mList = new List<cHeroInfo>();

        mHeroBaseCount = 0;

        cUserInfo user = GlobalData.Instance.UserInfo;

        List<cHeroInfo> mGroup = cPlacementGroupManager.Instance.getAllGroupHeroInfoList();
        List<cHeroInfo> mInfinity = cPlacementGroupManager.Instance.getInfinityTowerGroupHeroInfoList();

        foreach (KeyValuePair<int, cHeroInfo> heroinfo in user.mMercenaries)
        {
            if (mGroup.Contains(heroinfo.Value))
            {
                continue;
            }

            if (mInfinity.Contains(heroinfo.Value))
            {
                continue;
            }

            if (heroinfo.Value.hero_status != cHeroInfo.EHeroStatus.Active)
            {
                continue;
            }

            mList.Add(heroinfo.Value);
        }

        UpdateBaseList();
    }

    /// <summary>
    /// Sizes the item cache to the list and lets the scroll view call the delegate for each index
    /// it shows. Each call binds the hero, caches the component and checks the item if its hero is
    /// mTempHeroBase.
    /// </summary>
    void UpdateBaseList()
    {
        if (mList == null)
        {
            return;
        }

        mHeroBaseList = new cHeroUpgradeBaseList[mList.Count];

        mBaseScrollView.Init(mList.Count, delegate (UIListItem item, int index)
        {
            cHeroUpgradeBaseList comp = item.Target.GetComponent<cHeroUpgradeBaseList>();

            cHeroInfo hero = mList[index];

            comp.setData(index, hero, this);

            // Once mHeroBaseCount reaches the list size, later rebinds of recycled items no longer
            // update the cache.
            if (mHeroBaseCount < mList.Count)
            {
                mHeroBaseList[index] = comp;
                ++mHeroBaseCount;
            }

            bool tf = false;
            if (mTempHeroBase == comp.mHeroInfo)
            {
                tf = true;
            }
            comp.SetChoiceCheck(tf);
        });

        // Scrolls back to the start of the rebuilt list.
        mBaseScrollView.ScrollRatio = 0f;
    }

    /// <summary>
    /// Empties every slot, unchecks every item in the material list, switches to the no-selection
    /// buttons, then rebuilds the requirements with initEvo.
    /// </summary>
    void doReset()
	{
        for (int i = 0; i < mHeroMats.Length; ++i)
        {
            mHeroMats[i].setData(null);
        }

		if(mEvoMain != null && mEvoMain.mHeroDetailHeroListEvolution.HeroChoiceBig != null)
        {
			for(int i=0; i<mEvoMain.mHeroDetailHeroListEvolution.HeroChoiceBig.Length; ++i)
            {
                if (mEvoMain.mHeroDetailHeroListEvolution.HeroChoiceBig[i] == null)
                {
                    continue;
                }
                mEvoMain.mHeroDetailHeroListEvolution.HeroChoiceBig[i].SetCheck(false);
			}
		}

        SetReSelectButton();

		initEvo();
	}

	/// <summary>
	/// Checks run in this order, and the first one that fails shows its message and stops: base
	/// level, strengthen level, slot 0, slot 1 when it is required, party membership, infinity
	/// tower membership, posting or inactive state, and gold. A hero with limit breaks needs a YES
	/// before continuing. Example: with needLevel 40 and a level 39 hero, the level message appears
	/// with 40 in place of the &lt;&gt;LEVEL&lt;&gt; token.
	/// </summary>
	void doHeroEvolution()
    {
        if (mHeroBase.mHero.LevelInfo.Level < mHeroEvo.needLevel)
        {
            Popup.Show(DataString.Get("UI_LABEL_EVOLUTION_INFO"), DataString.Get("UI_LABEL_EVOLUTION_LEVEL_LOW", "<>LEVEL<>", mHeroEvo.needLevel), Popup.Type.OK).clickOk = delegate ()
            {
                return;
            };
            return;
        }

        // The base hero must be strengthened to at least +5.
        if (mHeroBase.mHero.UpgradeLevelInfo.mCurrStrengthenLevel < 5)
        {
            Popup.Show(DataString.Get("UI_LABEL_EVOLUTION_INFO"), DataString.Get("UI_LABEL_EVOLUTION_STRENGTHEN_LEVEL_LOW"));
            return;
        }

        // Slot 0 must always be filled. Slot 1 is checked only when the row requires a second
        // hero.
        if (mHeroMats[0].mHero == null)
        {
            Popup.Show(DataString.Get("UI_LABEL_EVOLUTION_INFO"), DataString.Get("UI_LABEL_EVOLUTION_MAT_NULL"), Popup.Type.OK).clickOk = delegate ()
            {
                return;
            };
            return;
        }

        if (mHeroMats[1].mHero == null && mNeedHeroInfoNo[1] != 0)
        {
            Popup.Show(DataString.Get("UI_LABEL_EVOLUTION_INFO"), DataString.Get("UI_LABEL_EVOLUTION_MAT_NULL"), Popup.Type.OK).clickOk = delegate ()
            {
                return;
            };
            return;
        }

        //파티에 들어있는 지 체크
        List<cHeroInfo> mGroup = cPlacementGroupManager.Instance.getAllGroupHeroInfoList();
        if (mGroup.Contains(mHeroBase.mHero))
        {
            Popup.Show(DataString.Get("UI_LABEL_EVOLUTION_INFO"), DataString.Get("UI_LABEL_EVOLUTION_HEROBASE_GROUP_CONTAIN"), Popup.Type.OK).clickOk = delegate ()
            {
                return;
            };
            return;
        }

        List<cHeroInfo> mInfinity = cPlacementGroupManager.Instance.getInfinityTowerGroupHeroInfoList();
        if (mInfinity.Contains(mHeroBase.mHero))
        {
            Popup.Show(DataString.Get("UI_LABEL_EVOLUTION_INFO"), DataString.Get("UI_LABEL_EVOLUTION_HEROBASE_GROUP_CONTAIN"), Popup.Type.OK).clickOk = delegate ()
            {
                return;
            };
            return;
        }

        // The same group-membership message also covers heroes posted through the new land manager
        // and heroes that are not active.
        if (cNewLandManager.Instance.IsContainPostingHero(mHeroBase.mHero.hero_no) || mHeroBase.mHero.IsNoneActive())
        {
            Popup.Show(DataString.Get("UI_LABEL_EVOLUTION_INFO"), DataString.Get("UI_LABEL_EVOLUTION_HEROBASE_GROUP_CONTAIN"), Popup.Type.OK).clickOk = delegate ()
            {
                return;
            };
            return;
        }

        // Too little gold opens the gold charge shop and the request is not sent.
        if (GlobalData.Instance.UserInfo.mGold < mNeedGold)
        {
            LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD, false);
            return;
        }

        if (mHeroBase.mHero.LevelInfo.LimitBreakCount > 0)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"),
                       DataString.Get("UI_LABEL_HERO_DETAIL_EVOLUTION_ASK_LIMIT_BREAK_HERO"),
                       Popup.Type.YESNO)
                .clickOk = delegate ()
                {
                    CheckQueryEvolution();
                };
            return;
        }

        CheckQueryEvolution();
    }

    void ResultRegistLeaderHero(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        // A status of 200 continues the network queue with 1. A global error continues with 0 at
        // once. Other errors show the server message first and continue with 0 once it is
        // dismissed.
        int res_cd = res.Status;
        if (res_cd == 200)
        {
            next_step_callback(1);
        }
        else
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
            }
            else
            {
                Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
                    {
                        next_step_callback(0);
                    };
            }
        }
    }

    void ResultSaveParty(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int res_cd = res.Status;
        // Same handling as ResultRegistLeaderHero: 200 continues with 1, and failures continue
        // with 0, after a message when the error is not global.
        if (res_cd == 200)
        {
            next_step_callback(1);
        }
        else
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
            }
            else
            {
                Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
                {
                    next_step_callback(0);
                };
            }
        }
    }

	//의장 풀린 후 진화 실행하는 구조
	void CheckQueryEvolution()
    {
        //의장 있으면 풀어서 진화
        if (mHeroBase.mHero.CostumeInfo.IsWearing)
        {
            // The unset callback ignores its result and always goes on to send the evolution
            // request.
            cCostumeManager.Instance.QueryUnSetCostume((mHeroBase.mHero.hero_no), result => {
                SendEvolutionProtocol();
            });
        }
        else//프로토콜 보냄
        {
            SendEvolutionProtocol();
        }
    }

	//진화 프로토콜 보냄
    void SendEvolutionProtocol()
    {
        // One entry per slot in slot order, with 0 for an empty slot, so the server receives the
        // materials by position.
        List<int> material = new List<int>();

        for (int i = 0; i < mHeroMats.Length; ++i)
        {
            if (mHeroMats[i].mHero == null)
            {
                material.Add(0);
            }
            else
            {
                material.Add(mHeroMats[i].mHero.hero_no);
            }
        }

        // The screen is locked for the request; both OnFinish and ResultMerEvolution unlock it.
        ScreenLock.Instance.LockNetwork();

        Protocol.OnFinish = delegate(bool is_success)
        {
            ScreenLock.Instance.UnLock();
        };

        // ForceRetry tells the network manager to retry this request.
        Protocol.HeroEvolution(mHeroBase.mHero.hero_no, material.ToArray(), new tNetworkReceiver(this, ResultMerEvolution, cNetworkManager.ERetryType.ForceRetry));
    }

    //진화결과
    void ResultMerEvolution(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        // On success, removes the base hero and both materials using the numbers the server
        // returns. It adds the new hero from the "mercenary" data, takes the gold value from the
        // server, and opens the play popup. The slots still hold the used materials at this point,
        // which is what the popup is given.
        ScreenLock.Instance.UnLock();

        int res_cd = res.Status;
        if (res_cd == 200)
        {
            cUIRootPopup.checkAchieveAlert();
            cUserInfo userInfo = GlobalData.Instance.UserInfo;

            userInfo.RemoveHero((int)res.ResultJson["mercenary_no"]);
            userInfo.RemoveHero((int)res.ResultJson["mercenary_no1"]);
            userInfo.RemoveHero((int)res.ResultJson["mercenary_no2"]);


            JsonData mercenary_list = res.ResultJson["mercenary"];
            cHeroInfo hero = null;

            int size = mercenary_list.Count;

            hero = LocalDefine.AddDetailHero(mercenary_list, true);

            userInfo.AddNewHero(hero);

            userInfo.mGold = (int)res.ResultJson["gold"];

            GameObject prefab;
            // A filled second slot picks the two-material prefab and mode 1. Otherwise the
            // one-material prefab is used with mode 0.
            if (mHeroMats[1].mHero != null)
            {
                prefab = LocalDefine.GetPopupPrefab("Popup_HeroDetailEvolutionPlay");
            }
            else
            {
                prefab = LocalDefine.GetPopupPrefab("Popup_HeroDetailEvolutionPlay_B");
            }
            GameObject go = NGUITools.AddChild(null, prefab);
			cPopupHeroDetailEvolutionPlay comp = go.GetComponent<cPopupHeroDetailEvolutionPlay>();

			if (mHeroMats[1].mHero != null)
			{
				// Both branches forward mPlayCallback, which may be null.
				if (mPlayCallback != null) {
					comp.setData(1, mHeroBase.mHero, mHeroNext.mHero, mHeroMats[0].mHero, mHeroMats[1].mHero, mPlayCallback);
				}
				else {
					comp.setData(1, mHeroBase.mHero, mHeroNext.mHero, mHeroMats[0].mHero, mHeroMats[1].mHero, null);
				}
			}
	        else
	        {
			   if (mPlayCallback != null) {
				   comp.setData(0, mHeroBase.mHero, mHeroNext.mHero, mHeroMats[0].mHero, null, mPlayCallback);
			   }
			   else {
				   comp.setData(0, mHeroBase.mHero, mHeroNext.mHero, mHeroMats[0].mHero, null, null);
			   }
	        }

	        cHeroManagement2D.IsChangeParty = false;

	        // The evolution popup is hidden so the play popup is what stays on screen.
	        if (mEvoMain != null)
	        {
				mEvoMain.gameObject.SetActive(false);
            }

			next_step_callback(1);
        }
        else
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
            }
            else
            {
                Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
                {
                    next_step_callback(0);
                };
            }
        }
    }

	//액터를 만들어주는 함수
    void makeActor(cHeroInfo hero, GameObject ActorPos)
	{
        int index = 0;

        cActorManager actorMgr = cActorManager.Instance;
        actorMgr.LoadActorImmediately(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no);

        if (mActor[0] == null)
        {
            index = 0;
        }
        else if (mActor[1] == null)
        {
            index = 1;
        }
        else
        {
            // When both slots are taken, both actors are destroyed and the new one takes slot 0.
            for (int i = 0; i < mActor.Length; ++i)
            {
                UnityEngine.Object.Destroy(mActor[i].gameObject);
                mActor[i] = null;
            }
            index = 0;
        }

        mActor[index] = actorMgr.MakeActor(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no, true);

		if (mActor[index] != null)
		{
            mActor[index].SetBattleView(null);
            mActor[index].transform.parent = ActorPos.transform;
			mActor[index].transform.localPosition = Vector3.zero;
			mActor[index].transform.localScale = new Vector3(360f, 360f, 360f);
            if (index == 0)
            {
                mActor[index].transform.localEulerAngles = new Vector3(0f, 160f, 0f);
            }
            else
            {
                mActor[index].transform.localEulerAngles = new Vector3(0f, 180f, 0f);
            }
            NGUITools.SetLayer(mActor[index].gameObject, ActorPos.layer);

            mActor[index].SetActorInfo(hero);

            GlobalData.TempSetScalePlacement(mActor[index]);
            GlobalData.SetHeroDefaultShader(mActor[index]);
			GlobalData.TempSetUseLightProbes(mActor[index], false);

			UIForwardEvents eve = mActor[index].gameObject.AddComponent<UIForwardEvents>();
			eve.target = this.gameObject;
			eve.onClick = true;
			eve.onPress = true;
			eve.onDrag = true;
			
			BoxCollider collider = mActor[index].gameObject.AddComponent<BoxCollider>();
			collider.center = new Vector3(0f, 1f, 0f);
			collider.size = new Vector3(1f, 1.6f, 1f);
		}

		if (mActor[index] != null)
			mActor[index].Victory(false);
	}

    /// <summary>
    /// Destroys both preview actors and frees their slots, so the next makeActor starts again at
    /// slot 0.
    /// </summary>
    public void removeActor()
    {
        for (int i = 0; i < 2; ++i)
        {
            if (mActor[i] != null)
            {
                UnityEngine.Object.Destroy(mActor[i].gameObject);
                mActor[i] = null;
            }
        }
    }

	/// <summary>
	/// Only the base hero's anchor turns, by the horizontal drag amount, around the down axis.
	/// </summary>
	public void OnDrag(Vector2 delta)
    {
        mHeroOriPos.transform.Rotate(Vector3.down, delta.x);
    }
	
	/// <summary>
	/// A click plays a random action on the base hero's actor in slot 0.
	/// </summary>
	public void OnClick()
    {
        mActor[0].randomAction();
    }

	public void doBack()
    {
        if (mEvoMain != null)
        {
            mEvoMain.ClosePopup();
        }
    }

    public void ActiveSelectHeroBaseBtn(bool tf)
    {
        mBtnSelectHeroBase.SetActive(tf);
    }

    /// <summary>
    /// Toggles the base list: it slides to local x 0 to open or -685 to close over one second. The
    /// arrow mark turns 180 degrees when the list opens and back to 0 when it closes.
    /// </summary>
    public void doOpenHeroBase()
    {
        if (!IsOpenHeroBaseList)
        {
            iTween.MoveTo(mBaseListParent, iTween.Hash(
                    "x", 0,
                    "islocal", true,
                    "time", 1f,
                    "easetype", iTween.EaseType.easeOutExpo));
            IsOpenHeroBaseList = !IsOpenHeroBaseList;
            Quaternion rot = Quaternion.identity;
            rot.eulerAngles = new Vector3(0f, 180f, 0f);
            mBaseListMark.gameObject.transform.rotation = rot;
        }
        else
        {
            iTween.MoveTo(mBaseListParent, iTween.Hash(
                    "x", -685,
                    "islocal", true,
                    "time", 1f,
                    "easetype", iTween.EaseType.easeOutExpo));
            IsOpenHeroBaseList = !IsOpenHeroBaseList;
            Quaternion rot = Quaternion.identity;
            rot.eulerAngles = new Vector3(0f, 0f, 0f);
            mBaseListMark.gameObject.transform.rotation = rot;
        }
    }

    /// <summary>
    /// Clears the checkmark on every cached list item and skips slots that were never bound.
    /// </summary>
    public void ChoiceCheckReset()
    {
        if (mHeroBaseList == null)
        {
            return;
        }

        for (int i = 0; i < mHeroBaseList.Length; ++i)
        {
            if (mHeroBaseList[i] == null)
            {
                continue;
            }

            mHeroBaseList[i].SetChoiceCheck(false);
        }
    }
}
