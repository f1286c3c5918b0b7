/*
 * Drives a popup that fuses a chosen base hero with one material hero. SetData stores the base
 * hero, seeds the shared fusion material set in cHeroDetailManager with it, spawns its 3D actor,
 * and builds a filtered list of eligible material heroes for a scroll view. Clicking a row toggles
 * that hero in the shared set and swaps the displayed material actor. The sort menu reorders the
 * list in place with the nested comparers and rebuilds the view. OnHeroFusion runs gold and
 * placement checks, then opens a confirmation popup whose callback closes this popup and runs
 * AfterPlayCallback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 영웅 강화
public class cUIHeroDetailHeroFusion : PopupRootType {
	public PopupBase.ResultHandler AfterPlayCallback		= null; // 연출이 끝난 후 불려지는 함수

	public GameObject TopAddInfo		    = null;
	/// <summary>
	/// Parent objects for the base and material actors; MakeActor also copies their layer onto the
	/// actor it places there.
	/// </summary>
	public GameObject HeroOriPos		    = null;
	public GameObject HeroMatPos		    = null;
	
	public UILabel HeroBaseName		        = null;
	public UILabel HeroBaseLevel		    = null;
	public UISprite HeroBattleType		    = null;
	public UISprite HeroGrade			    = null;
	
	/// <summary>
	/// Shows the base hero's normal fusion cost, the same amount OnHeroFusion checks against the
	/// user's gold.
	/// </summary>
	public UILabel Gold         	        = null;
	
	public UIDraggablePanel2 MaterialScrollView     = null;
	/// <summary>
	/// Shown only when the filtered material list is empty or null, via ActiveEmptyMat.
	/// </summary>
	public GameObject DescEmpty                     = null;
	
	// 메뉴
	public cUISortMenu SortMenu			            = null;	
	
	/// <summary>
	/// Set in SetData; MakeActor compares every hero against it to pick the rotation, so it must be
	/// set before any actor is made.
	/// </summary>
	cHeroInfo mBaseHero				    = null;
	/// <summary>
	/// The material currently shown on screen; OnHeroFusion refuses to go on while it is null.
	/// </summary>
	cHeroInfo mMatHero				    = null;
	/// <summary>
	/// Candidate materials; sort handlers reorder it in place and the scroll view reads rows from
	/// it by index.
	/// </summary>
	List<cHeroInfo> mScrollList			= null;
    	
	cActor mBaseActor				    = null;
	cActor mMaterialActor			    = null;

    /// <summary>
    /// Row items returned by the scroll view's Init, kept so checkmarks can be refreshed without
    /// rebuilding the list.
    /// </summary>
    List<UIListItem> mMaterialItemList  = null;

    public cUIHeroDetailHeroFusion() : base() { }

	public override void Start() {
		base.Start();
		
		GameObject go = Util.makeTopAdd(TopAddInfo, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
		if(go != null) {
			// Resets the scale only when makeTopAdd actually created an object.
			go.transform.localScale	= Vector3.one;
		}
	}
	
	public void SetData(cHeroInfo base_hero, PopupBase.ResultHandler after_play_callback = null) {
		AfterPlayCallback = after_play_callback;
        mBaseHero = base_hero;

        // Clears the previous selection first, then adds the base hero's own number to the
        // material set.
        cHeroDetailManager.Instance.HeroFusion.ClearMaterialHeroNoByNormal();
        AddFusionMaterial(mBaseHero);
        // mBaseHero is assigned above because MakeActor reads it.
        mBaseActor = MakeActor(mBaseHero, HeroOriPos);
        // The list must exist before the scroll view is built from its count and before BuildUI
        // checks whether it is empty.
        MakeMaterialList();
		MakeMaterialScrollView();

        BuildUI();
		BuildSortMenu();
	}

	private void BuildUI()
	{
        //베이스 영웅
		HeroBaseName.text = LocalDefine.GetConcatString(mBaseHero.hero_data.mRealName, " <01f97c>+", mBaseHero.UpgradeLevelInfo.mCurrStrengthenLevel);
		HeroBaseLevel.text = mBaseHero.LevelInfo.Level.ToString();
		HeroGrade.spriteName = mBaseHero.getIconGradeforHeroEvo1();
		HeroGrade.MakePixelPerfect();
		HeroBattleType.spriteName = mBaseHero.getIconBattleType3();
		HeroBattleType.MakePixelPerfect();
		
		//금액정보
		Gold.text = Util.getValueWithCommaToString(mBaseHero.GetFusionNormalCost());

        // Shows the empty-state object when no candidate material survived the filters.
        ActiveEmptyMat(IsEmptyHeroMat());
	}

	void BuildSortMenu()
	{
		// Entry order sets the menu index; the index 0 passed to MakeMenu below refers to the
		// first entry.
		cUISortMenu.tSortData[] menu_data = new cUISortMenu.tSortData[]
		{
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_NEW"), SortMenuNew),
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_NAME"), SortMenuName),
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_GRADE"), SortMenuGrade),
            new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_LEVEL"), SortMenuLevel),
            new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_ENCHANT"), SortMenuEnchant),
            new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_ATTRIBUTE_FIRE"), SortMenuAttributeFire),
            new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_ATTRIBUTE_WATER"), SortMenuAttributeWater),
            new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_ATTRIBUTE_WOOD"), SortMenuAttributeWood),
            new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_ATTRIBUTE_DARK"), SortMenuAttributeDark),
            new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_ATTRIBUTE_LIGHT"), SortMenuAttributeLight),
		};
		
		SortMenu.MakeMenu(menu_data, 0);
	}

    private void MakeMaterialList()
    {
        // Replaced on each call, so older scroll rows must not keep references to the previous
        // list.
        mScrollList = new List<cHeroInfo>();

        // Both group lists are fetched once before the loop and only checked for membership inside
        // it.
        List<cHeroInfo> selected_heroInfo_list = cPlacementGroupManager.Instance.getAllGroupHeroInfoList();
        List<cHeroInfo> infinityTower_heroInfo_list = cPlacementGroupManager.Instance.getInfinityTowerGroupHeroInfoList();

        // 영웅만 걸러서
        var itr = GlobalData.Instance.UserInfo.mMercenaries.GetEnumerator();
        // Each mercenary must pass every check below; any failed check skips it.
        while (itr.MoveNext())
        {
            // The base hero can never be its own material.
            if (itr.Current.Value.hero_no == mBaseHero.hero_no)
                continue;

            // Only heroes whose data grade is exactly 6 can be listed.
            if (itr.Current.Value.hero_data.grade != 6)
            {
                continue;
            }

            // Locked heroes are excluded.
            if (cAutoSellAndRegisterManager.Instance.IsLockHero(itr.Current.Value.hero_no))
            {
                continue;
            }

            // Heroes placed in any group or in the infinity tower group are excluded, as are
            // heroes in the guild struggle party below.
            if (selected_heroInfo_list.Contains(itr.Current.Value))
            {
                continue;
            }

            if (infinityTower_heroInfo_list.Contains(itr.Current.Value))
            {
                continue;
            }

            if (cGuildStruggleManager.Instance.MyInfo.IsContainPartyHero(itr.Current.Value.hero_no))
            {
                continue;
            }

            // Only heroes whose status is Active are kept.
            if (itr.Current.Value.hero_status != cHeroInfo.EHeroStatus.Active)
            {
                continue;
            }

            mScrollList.Add(itr.Current.Value);
        }
    }

	void MakeMaterialScrollView()
	{
        // The callback binds one row per index; its checkmark comes from the shared material set,
        // not from mMatHero.
        mMaterialItemList = MaterialScrollView.Init(mScrollList.Count, (item, index) =>
        {
            cUIScrollHeroHeroFusion script = item.Target.GetComponent<cUIScrollHeroHeroFusion>();

            cHeroInfo hero_info = mScrollList[index];
            script.SetData(hero_info);
            script.ClickCallback = MaterialItemClickCallback;

            bool is_contain = cHeroDetailManager.Instance.HeroFusion.IsContainMaterialByNormal(hero_info.hero_no);
            script.SetCheck(is_contain);
        });

		// Rebuilding always scrolls back to the start, so each sort also resets the scroll
		// position.
		MaterialScrollView.ScrollRatio = 0f;
	}

    /// <summary>
    /// Toggles the clicked hero: adding replaces the shown material actor and mMatHero, removing
    /// clears both; other numbers already in the shared set are left as they are.
    /// </summary>
    void MaterialItemClickCallback(cHeroInfo hero_info)
    {
        if (cHeroDetailManager.Instance.HeroFusion.IsContainMaterialByNormal(hero_info.hero_no) == false)
        {
            AddFusionMaterial(hero_info);
            // The old actor is destroyed before a new one is made, so at most one material actor
            // exists.
            DestroyMaterialActor();
            mMatHero = hero_info;
            mMaterialActor = MakeActor(hero_info, HeroMatPos);
        }
        else
        {
            RemoveFusionMaterial(hero_info);
            DestroyMaterialActor();
            mMatHero = null;
        }
        // Refreshes all visible checkmarks, since the shared set has changed.
        UpdateCheckMaterialItem();
    }

	void UpdateCheckMaterialItem()
	{
		for(int i=0; i<mMaterialItemList.Count; ++i)
		{
            // Items whose Index is -1 are skipped before their HeroInfo is read.
            if (mMaterialItemList[i].Index == -1)
            {
                continue;
            }

			cUIScrollHeroHeroFusion script = mMaterialItemList[i].Target.GetComponent<cUIScrollHeroHeroFusion>();
            bool is_contain = cHeroDetailManager.Instance.HeroFusion.IsContainMaterialByNormal(script.HeroInfo.hero_no);
			script.SetCheck(is_contain);
		}
	}

    /// <summary>
    /// Guarded so the same hero number is never added twice.
    /// </summary>
    void AddFusionMaterial(cHeroInfo hero_info)
    {
        if (cHeroDetailManager.Instance.HeroFusion.IsContainMaterialByNormal(hero_info.hero_no))
            return;

        cHeroDetailManager.Instance.HeroFusion.AddMaterialHeroNoByNormal(hero_info.hero_no);
    }

    /// <summary>
    /// Guarded so only numbers already in the set are removed.
    /// </summary>
    void RemoveFusionMaterial(cHeroInfo hero_info)
    {
        if (cHeroDetailManager.Instance.HeroFusion.IsContainMaterialByNormal(hero_info.hero_no) == false)
            return;

        cHeroDetailManager.Instance.HeroFusion.RemoveMaterialHeroNoByNormal(hero_info.hero_no);
    }


	/// <summary>
	/// Loads the actor's resources synchronously, creates it, places it under ActorPos, and makes
	/// it clickable.
	/// </summary>
	cActor MakeActor(cHeroInfo hero, GameObject ActorPos)
	{
		cActorManager manager = cActorManager.Instance;
		
		manager.LoadActorImmediately(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no);
		cActor actor = manager.MakeActor(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no, true);
		if(actor != null)
		{
            actor.SetBattleView(null);
			actor.transform.parent			= ActorPos.transform;
			actor.transform.localPosition	= Vector3.zero;
			// Large scale compensates for the UI space the actor is parented into.
			actor.transform.localScale		= new Vector3(360f, 360f, 360f);

            // The base hero faces 160 degrees and any material faces 180, so the two are told
            // apart by hero number.
            if (hero.hero_no == mBaseHero.hero_no)
            {
                actor.transform.localEulerAngles = new Vector3(0f, 160f, 0f);
            }
            else
            {
                actor.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
            }
			
			// Without the parent's layer the UI camera would not render the actor.
			NGUITools.SetLayer(actor.gameObject, ActorPos.layer);
			
			actor.SetActorInfo(hero);
			
			GlobalData.TempSetScalePlacement(actor);
			GlobalData.SetHeroDefaultShader(actor);
			GlobalData.TempSetUseLightProbes(actor, false);
			
			// Forwards clicks, presses and drags on the actor to this popup's object.
			UIForwardEvents uf				= actor.gameObject.AddComponent<UIForwardEvents>();
			uf.target						= this.gameObject;
			uf.onClick = uf.onPress = uf.onDrag = true;

			// The collider is what lets the actor receive those events; its box is raised by 1 to
			// cover the body above the origin.
			BoxCollider box					= actor.gameObject.AddComponent<BoxCollider>();
			box.center						= new Vector3(0f, 1f, 0f);		        
			box.size						= new Vector3(1f, 1.6f, 1f);
		}
		// This call runs only when MakeActor returned an actor.
		if(actor != null)
			actor.Victory(false);
		
		// May return null when no actor was created; callers store it as is.
		return actor;
	}

    void ActiveEmptyMat(bool tf)
    {
        if (DescEmpty != null)
        {
            DescEmpty.SetActive(tf);
        }
    }

    /// <summary>
    /// A null list counts as empty, just like a count of zero.
    /// </summary>
    bool IsEmptyHeroMat()
    {
        if (mScrollList == null)
            return true;

        return mScrollList.Count <= 0;
    }

	// 강화
	void OnHeroFusion()
	{
		// The checks run in order, and each failure shows a notice or the gold shop and then
		// returns.
		if(mBaseHero == null)
		{
			return;
		}

        if (mMatHero == null)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HERO_FUSION_HEROMAT_NULL"));
            return;
        }

		// Gold must cover the same cost shown in the Gold label.
		if(GlobalData.Instance.UserInfo.mGold < mBaseHero.GetFusionNormalCost())
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD, false);
			return;
		}

		// 부대 영웅인지 체크
		List<cHeroInfo> selected_heroInfo_list = cPlacementGroupManager.Instance.getAllGroupHeroInfoList();
        // The base hero is rechecked here for group, infinity tower and new-land posting, unlike
        // the materials, which are filtered when the list is built.
        if (selected_heroInfo_list.Contains(mBaseHero))
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HEROBASE_GROUP_CONTAIN", "<>NAME<>", DataString.Get("UI_LABEL_HERO_DETAIL_FUSION")), Popup.Type.OK).clickOk = ()=>{};
            return;
        }

        // 무한의 탑 부대 영웅인지 체크
        List<cHeroInfo> infinityTower_heroInfo_list = cPlacementGroupManager.Instance.getInfinityTowerGroupHeroInfoList();
        if (infinityTower_heroInfo_list.Contains(mBaseHero))
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HEROBASE_INFINITE_CONTAIN", "<>NAME<>", DataString.Get("UI_LABEL_HERO_DETAIL_FUSION")), Popup.Type.OK).clickOk = () => { };
            return;
        }

		// 신대륙 등록 영웅인지 체크
		if(cNewLandManager.Instance.IsContainPostingHero(mBaseHero.hero_no))
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HEROBASE_NEWLAND_CONTAIN", "<>NAME<>", DataString.Get("UI_LABEL_HERO_DETAIL_FUSION")), Popup.Type.OK).clickOk = () => { };
			return;
		}
		
		// Heroes that are not active are also refused.
		if(mBaseHero.IsNoneActive() == true)
		{
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("U_LABEL_HEROBASE_ETC_CONTAIN", "<>NAME<>", DataString.Get("UI_LABEL_HERO_DETAIL_FUSION")), Popup.Type.OK).clickOk = () => { };
            return;
		}
				
		GameObject pop = LocalDefine.GetPopupPrefab("Popup_AskHeroMerge");
		// The confirmation popup is attached under the popup event handler, not under this popup.
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, pop);
		cUIHeroMergePopup script = obj.GetComponent<cUIHeroMergePopup>();
        // On confirmation this popup closes first, then AfterPlayCallback runs if one was given.
        script.SetData(cUIHeroMergePopup.EAskType.FusionNormal, mBaseHero, mMatHero, () => { ClosePopup(); if (AfterPlayCallback != null) { AfterPlayCallback(); } });
	}

	void OnReset()
	{
        // Clears the selection through the manager, then removes the material actor and updates
        // the checkmarks to match.
        cHeroDetailManager.Instance.HeroFusion.ResetMaterailHeroByNormal();
		DestroyMaterialActor();
		mMatHero = null;
		UpdateCheckMaterialItem();
	}

	/// <summary>
	/// The null check makes repeated calls harmless.
	/// </summary>
	void DestroyMaterialActor()
	{
		if(mMaterialActor != null)
		{
			Destroy(mMaterialActor.gameObject);
			mMaterialActor = null;
		}
	}



	/// <summary>
	/// Each sort handler sorts mScrollList in place and rebuilds the whole scroll view.
	/// </summary>
	void SortMenuNew(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mScrollList.Sort(new CompareNew(align));
		
		MakeMaterialScrollView();
	}
	
	void SortMenuName(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mScrollList.Sort(new CompareName(align));
		
		MakeMaterialScrollView();
	}
	void SortMenuStr(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mScrollList.Sort(new CompareStr(align));
		
		MakeMaterialScrollView();
	}
	void SortMenuDef(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mScrollList.Sort(new CompareDef(align));
		
		MakeMaterialScrollView();
	}
	void SortMenuHp(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mScrollList.Sort(new CompareHp(align));
		
		MakeMaterialScrollView();
	}
	void SortMenuGrade(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mScrollList.Sort(new CompareGrade(align));
		
		MakeMaterialScrollView();
	}
    void SortMenuLevel(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
    {
        mScrollList.Sort(new CompareLevel(align));
        
        MakeMaterialScrollView();
    }	
	void SortMenuEnchant(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mScrollList.Sort(new CompareEnchant(align));
		
		MakeMaterialScrollView();
	}
	void SortMenuAttributeFire(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mScrollList.Sort(new CompareAttributeFire(align));
		
		MakeMaterialScrollView();
	}
	void SortMenuAttributeWater(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mScrollList.Sort(new CompareAttributeWater(align));
		
		MakeMaterialScrollView();
	}
	void SortMenuAttributeWood(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mScrollList.Sort(new CompareAttributeWood(align));
		
		MakeMaterialScrollView();
	}
	void SortMenuAttributeDark(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mScrollList.Sort(new CompareAttributeDark(align));
		
		MakeMaterialScrollView();
	}
	void SortMenuAttributeLight(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mScrollList.Sort(new CompareAttributeLight(align));
		
		MakeMaterialScrollView();
	}

	/// <summary>
	/// Shared ordering: a tutorial comparison decides first, then the subclass key, then hero name
	/// as a tie-break.
	/// </summary>
	public abstract class CompareBase : IComparer<cHeroInfo>
	{
		private cUISortMenu.EAlign mAlign;
		public CompareBase(cUISortMenu.EAlign align)
		{
			mAlign = align;
		}

		protected abstract int CompareImpl(cHeroInfo s1, cHeroInfo s2);

		/// <summary>
		/// With is_align false the raw result is kept whatever the menu's direction; Descending
		/// flips the sign, so 5 becomes -1 and -2 becomes 1.
		/// </summary>
		protected int ParseAlign(int ret, bool is_align = true)
		{
			if(!is_align)
			{
				return ret;
			}

			switch(mAlign)
			{
			case cUISortMenu.EAlign.Ascending:
				return ret;
				
			case cUISortMenu.EAlign.Descending:
				if(ret < 0) return 1;
				if(ret > 0) return -1;
				return 0;
				
			default:
				return ret;
			}
		}

		public int Compare(cHeroInfo s1, cHeroInfo s2)
		{
            // Any non-zero tutorial result overrides the chosen sort key.
            int tutorial_compare = cTutorialCustomFucntions.TutorialHeroManagementCompare(s1, s2);
            if (tutorial_compare != 0)
            {
                return tutorial_compare;
            }

			int ret = CompareImpl(s1, s2);
			if(ret != 0)
			{
				return ret;
			}
			
			// The name tie-break still follows the menu direction, even for the attribute sorts
			// that ignore it.
			return DefaultCompare(s1, s2);
		}

		protected int DefaultCompare(cHeroInfo s1, cHeroInfo s2)
		{
			return ParseAlign(s1.hero_data.name.CompareTo(s2.hero_data.name));
		}
	}
	
	public class CompareNew : CompareBase
	{
		public CompareNew(cUISortMenu.EAlign align) : base(align) { }
		
		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			// Orders by hero number.
			return ParseAlign(s1.hero_no.CompareTo(s2.hero_no));
		}
	}
	
	public class CompareName : CompareBase
	{
		public CompareName(cUISortMenu.EAlign align) : base(align) { }
		
		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			return ParseAlign(s1.hero_data.name.CompareTo(s2.hero_data.name));
		}
	}
	public class CompareStr : CompareBase
	{
		public CompareStr(cUISortMenu.EAlign align) : base(align) { }
		
		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			return ParseAlign(s1.status.STR.CompareTo(s2.status.STR));
		}
	}
	public class CompareDef : CompareBase
	{
		public CompareDef(cUISortMenu.EAlign align) : base(align) { }
		
		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			return ParseAlign(s1.status.DEF.CompareTo(s2.status.DEF));
		}
	}
	public class CompareHp : CompareBase
	{
		public CompareHp(cUISortMenu.EAlign align) : base(align) { }
		
		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			return ParseAlign(s1.status.MAX_HP.CompareTo(s2.status.MAX_HP));
		}
	}
	public class CompareGrade : CompareBase
	{
		public CompareGrade(cUISortMenu.EAlign align) : base(align) { }
		
		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			return ParseAlign(s1.hero_data.grade.CompareTo(s2.hero_data.grade));
		}
	}
	public class CompareLevel : CompareBase
	{
		public CompareLevel(cUISortMenu.EAlign align) : base(align) { }
		
		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			return ParseAlign(s1.LevelInfo.Level.CompareTo(s2.LevelInfo.Level));
		}
	}
	public class CompareEnchant : CompareBase
	{
        public CompareEnchant(cUISortMenu.EAlign align)
			: base(align) { }
		
		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
            return ParseAlign(s1.UpgradeLevelInfo.mCurrStrengthenLevel.CompareTo(s2.UpgradeLevelInfo.mCurrStrengthenLevel));
		}
	}
	public class CompareAttributeFire : CompareBase
	{
		public CompareAttributeFire(cUISortMenu.EAlign align) : base(align) { }
		
		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			// Battle types below 3 are moved past the rest by adding 5, so types 3 and up come
			// first: 1 becomes 6 and 2 becomes 7, sorting after 3, 4 and 5.
			int sb1 = (s1.hero_data.battleType < 3) ? s1.hero_data.battleType + 5 : s1.hero_data.battleType;
			int sb2 = (s2.hero_data.battleType < 3) ? s2.hero_data.battleType + 5 : s2.hero_data.battleType;
			return ParseAlign(sb1.CompareTo(sb2), false);
		}
	}
	public class CompareAttributeWater : CompareBase
	{
		public CompareAttributeWater(cUISortMenu.EAlign align) : base(align) { }
		
		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			// Plain battle type order with no shift, so type 1 comes first.
			int sb1 = s1.hero_data.battleType;
			int sb2 = s2.hero_data.battleType;
			return ParseAlign(sb1.CompareTo(sb2), false);
		}
	}
	public class CompareAttributeWood : CompareBase
	{
		public CompareAttributeWood(cUISortMenu.EAlign align) : base(align) { }
		
		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			// Only type 1 is shifted to 6, so the order runs 2, 3, 4, 5, then 1.
			int sb1 = (s1.hero_data.battleType < 2) ? s1.hero_data.battleType + 5 : s1.hero_data.battleType;
			int sb2 = (s2.hero_data.battleType < 2) ? s2.hero_data.battleType + 5 : s2.hero_data.battleType;
			return ParseAlign(sb1.CompareTo(sb2), false);
		}
	}
	public class CompareAttributeDark : CompareBase
	{
		public CompareAttributeDark(cUISortMenu.EAlign align) : base(align) { }
		
		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			// Types 1 to 3 become 6 to 8, so 4 and 5 lead.
			int sb1 = (s1.hero_data.battleType < 4) ? s1.hero_data.battleType + 5 : s1.hero_data.battleType;
			int sb2 = (s2.hero_data.battleType < 4) ? s2.hero_data.battleType + 5 : s2.hero_data.battleType;
			return ParseAlign(sb1.CompareTo(sb2), false);
		}
	}
	public class CompareAttributeLight : CompareBase
	{
		public CompareAttributeLight(cUISortMenu.EAlign align) : base(align) { }
		
		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			// Types 1 to 4 become 6 to 9, so type 5 leads and the rest follow in their own order.
			int sb1 = (s1.hero_data.battleType < 5) ? s1.hero_data.battleType + 5 : s1.hero_data.battleType;
			int sb2 = (s2.hero_data.battleType < 5) ? s2.hero_data.battleType + 5 : s2.hero_data.battleType;
			return ParseAlign(sb1.CompareTo(sb2), false);
		}
	}
}
