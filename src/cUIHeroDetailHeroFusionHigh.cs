/*
 * Lets the player pick material heroes for a high-tier fusion of one base hero, then opens a
 * confirmation popup to run it. SetData does the setup. It clears the shared high-fusion material
 * set in cHeroDetailManager.Instance.HeroFusion and registers the base hero in it. It then spawns
 * the base hero's 3D actor, builds the filtered candidate list, fills the labels and sort menu,
 * and empties the local selection and slots. Clicks from scroll items and from HeroMat slots both
 * reach MaterialItemClickCallback. That callback updates the shared set, mMatHeroList and the
 * slots together, then refreshes the checkmarks. Sort entries re-sort the candidate list in place
 * with the nested comparers and rebuild the scroll view.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class cUIHeroDetailHeroFusionHigh : PopupRootType
{
	/// <summary>
	/// Within this class it is invoked only from the confirmation popup's completion callback,
	/// after this popup has been closed.
	/// </summary>
	public PopupBase.ResultHandler AfterPlayCallback;

	public GameObject TopAddInfo;
	public GameObject HeroOriPos;

	public UILabel HeroBaseName;
	public UILabel HeroBaseLevel;

	public UISprite HeroBattleType;
	public UISprite HeroGrade;

	public cUIFusionHighHeroMat [] HeroMat;

	public UILabel Star;

	public UIDraggablePanel2 MaterialScrollView;

	public GameObject DescEmpty;

	public cUISortMenu SortMenu;

	private cHeroInfo mBaseHero;
	/// <summary>
	/// Heroes picked as materials, in pick order, kept in step with the manager's set and the
	/// HeroMat slots. After SetData it is empty even though the base hero's number stays in the
	/// manager's set, so the base hero does not count toward the minimum of three checked in
	/// OnHeroFusion.
	/// </summary>
	private List<cHeroInfo> mMatHeroList = new List<cHeroInfo>();
	/// <summary>
	/// Candidates shown in the scroll view, built by MakeMaterialList and reordered in place by the
	/// sort callbacks; item indices index straight into it.
	/// </summary>
	private List<cHeroInfo> mScrollList;
	private cActor mBaseActor;
	/// <summary>
	/// Item wrappers returned by MaterialScrollView.Init, replaced on every rebuild and walked by
	/// UpdateCheckMaterialItem.
	/// </summary>
	private List<UIListItem> mMaterialItemList;

	public override void Start()
	{
		base.Start();

		// The top bar shows HONOR and AP; makeTopAdd may return null, so the scale reset is
		// guarded.
		GameObject topAdd = Util.makeTopAdd(TopAddInfo, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
		if (topAdd != null)
		{
			topAdd.transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Must run before any click, sort or fusion callback, since those read mBaseHero, mScrollList
	/// and mMaterialItemList, which are only set here.
	/// </summary>
	public void SetData(cHeroInfo base_hero, PopupBase.ResultHandler after_play_callback = null)
	{
		AfterPlayCallback = after_play_callback;

		mBaseHero = base_hero;

		// Clears the shared set before the base hero is registered; AddFusionMaterial skips any
		// hero the set already contains.
		cHeroDetailManager.Instance.HeroFusion.ClearMaterialHeroNoByHigh();

		// Puts the base hero in the shared set so IsContainMaterialByHigh reports it; it also
		// lands in mMatHeroList and a slot, which ResetMatHeroList empties at the end of this
		// method.
		AddFusionMaterial(mBaseHero);

		mBaseActor = MakeActor(mBaseHero, HeroOriPos);

		// MakeMaterialList has to precede BuildUI, because IsEmptyHeroMat treats a null
		// mScrollList as empty and would show the empty notice.
		MakeMaterialList();
		MakeMaterialScrollView();

		BuildUI();

		BuildSortMenu();

		// Removes the base hero's local entry and slot added above while leaving it in the shared
		// set.
		ResetMatHeroList();
		// Slots call the same handler as scroll items, so touching a filled slot toggles its hero
		// just as a list click does.
		InitHeroMat();
	}

	private void InitHeroMat()
	{
		for (int i = 0; i < HeroMat.Length; i++) 
		{
			HeroMat[i].TouchCallback = MaterialItemClickCallback;
		}
	}

	private void BuildUI()
	{
		HeroBaseName.text = LocalDefine.GetConcatString(mBaseHero.hero_data.mRealName, " <01f97c>+", mBaseHero.UpgradeLevelInfo.mCurrStrengthenLevel);
		HeroBaseLevel.text = mBaseHero.LevelInfo.Level.ToString();

		// grade icon
		HeroGrade.spriteName = mBaseHero.getIconGradeforHeroEvo1();
		HeroGrade.MakePixelPerfect();

		// battle type icon 
		HeroBattleType.spriteName = mBaseHero.getIconBattleType3();
		HeroBattleType.MakePixelPerfect();

		// Shows the same GetFusionHighCost value that OnHeroFusion compares against the player's
		// mStar.
		Star.text = Util.getValueWithCommaToString(mBaseHero.GetFusionHighCost());

		// DescEmpty appears only when no hero passed the filters in MakeMaterialList.
		ActiveEmptyMat(IsEmptyHeroMat());
	}

	private void BuildSortMenu()
	{
		cUISortMenu.tSortData[] menu = new cUISortMenu.tSortData[]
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

		// Array order is the order shown; each entry's callback re-sorts mScrollList and rebuilds
		// the scroll view.
		SortMenu.MakeMenu(menu, 0);
	}

	/// <summary>
	/// Keeps a mercenary only if it is not the base hero, has grade 6, and is not locked by
	/// cAutoSellAndRegisterManager. It must also be outside every placement and infinity tower
	/// group, absent from the guild party, and have Active status. Order follows dictionary
	/// enumeration until a sort is chosen.
	/// </summary>
	private void MakeMaterialList()
	{
		mScrollList = new List<cHeroInfo>();

		List<cHeroInfo> groupHeroList = cPlacementGroupManager.Instance.getAllGroupHeroInfoList();
		List<cHeroInfo> infinityTowerHeroList = cPlacementGroupManager.Instance.getInfinityTowerGroupHeroInfoList();

		foreach (KeyValuePair<int, cHeroInfo> info in GlobalData.Instance.UserInfo.mMercenaries)
		{
			// 자기 자신
			if (info.Value.hero_no == mBaseHero.hero_no)
			{
				continue;
			}

			if(info.Value.hero_data.grade != 6)
			{
				continue;
			}

			// 자동판매 / 즐겨찾기
			if (cAutoSellAndRegisterManager.Instance.IsLockHero(info.Value.hero_no))
				continue;

			// 그룹
			if (groupHeroList.Contains(info.Value))
			{
				continue;
			}

			// 무한의 탑
			if (infinityTowerHeroList.Contains(info.Value))
			{
				continue;
			}

			//길드 - 길드전, 토벌전에 가져가도 합성 재료로 쓰이기 때문에 추가
			if (cGuildStruggleManager.Instance.MyInfo.IsContainPartyHero(info.Value.hero_no))
			{
				continue;
			}
			
			if (info.Value.hero_status != cHeroInfo.EHeroStatus.Active)
			{
				continue;
			}
			mScrollList.Add(info.Value);
		}
	}

	private void MakeMaterialScrollView()
	{
		// Init makes items for mScrollList.Count entries. The lambda binds the hero at that index
		// and sets its checkmark from the shared set, so checks survive the rebuild after sorting.
		mMaterialItemList = MaterialScrollView.Init(mScrollList.Count, (item, index) =>
		{
			cUIScrollHeroHeroFusion target = item.Target.GetComponent<cUIScrollHeroHeroFusion>();

			var info = mScrollList[index];
			target.SetData(info);
			target.ClickCallback = MaterialItemClickCallback;

			bool contain = cHeroDetailManager.Instance.HeroFusion.IsContainMaterialByHigh(info.hero_no);

			target.SetCheck(contain);
		});

		// Returns to the start, so each sort shows the top of the new order.
		MaterialScrollView.ScrollRatio = 0.0f;
	}

	/// <summary>
	/// Adds the hero when the shared set allows it and otherwise tries removal.
	/// RemoveFusionMaterial ignores heroes not in the set, so a refused add on an unpicked hero
	/// changes nothing.
	/// </summary>
	private void MaterialItemClickCallback(cHeroInfo hero_info)
	{
		if (hero_info == null)
		{
			return;
		}

		if (cHeroDetailManager.Instance.HeroFusion.IsPossibleAddMaterialHeroByHigh(hero_info.hero_no) == true)
		{
			AddFusionMaterial(hero_info);
		}
		else
		{
			RemoveFusionMaterial(hero_info);
		}

		// Every item is rechecked, not just the clicked one, since the same hero may have been
		// toggled from a slot.
		UpdateCheckMaterialItem();
	}

	private void UpdateCheckMaterialItem()
	{
		for (int i = 0; i < mMaterialItemList.Count; i++)
		{
			// Items with Index -1 are skipped before their Target's HeroInfo is read.
			if (mMaterialItemList[i].Index == -1)
			{
				continue;
			}

			var target = mMaterialItemList[i].Target.GetComponent<cUIScrollHeroHeroFusion>();
			bool contain = cHeroDetailManager.Instance.HeroFusion.IsContainMaterialByHigh(target.HeroInfo.hero_no);
			target.SetCheck(contain);
		}
	}

	/// <summary>
	/// Guarded by the shared set rather than mMatHeroList, so a hero already in the set, such as
	/// the base hero after SetData, is not added again.
	/// </summary>
	private void AddFusionMaterial(cHeroInfo hero_info)
	{
		if (hero_info == null)
		{
			return;
		}

		if (cHeroDetailManager.Instance.HeroFusion.IsContainMaterialByHigh(hero_info.hero_no) == true)
		{
			return;
		}

		cHeroDetailManager.Instance.HeroFusion.AddMaterialHeroNoByHigh(hero_info.hero_no);

		if (mMatHeroList.Contains(hero_info) == false)
		{
			mMatHeroList.Add(hero_info);
		}
		AddHeroMatUI(hero_info);
	}

	private void RemoveFusionMaterial(cHeroInfo hero_info)
	{
		if (hero_info == null)
		{
			return;
		}

		if (cHeroDetailManager.Instance.HeroFusion.IsContainMaterialByHigh(hero_info.hero_no) == false)
		{
			return;
		}

		cHeroDetailManager.Instance.HeroFusion.RemoveMaterialHeroNoByHigh(hero_info.hero_no);
		mMatHeroList.Remove(hero_info);
		RemoveHeroMatUI(hero_info);
	}

	/// <summary>
	/// Builds the hero into the first slot whose HeroInfo is null; when every slot is filled, no
	/// slot shows it.
	/// </summary>
	private void AddHeroMatUI(cHeroInfo hero_info)
	{
		for (int i = 0; i < HeroMat.Length; i++)
		{
			if (HeroMat[i].HeroInfo == null)
			{
				HeroMat[i].Build(hero_info);
				break;
			}
		}
	}

	/// <summary>
	/// Matches on hero_no rather than reference and resets every matching slot, not only the first.
	/// </summary>
	private void RemoveHeroMatUI(cHeroInfo hero_info)
	{
		for (int i = 0; i < HeroMat.Length; i++)
		{
			if (HeroMat[i].HeroInfo == null)
			{
				continue;
			}

			if (HeroMat[i].HeroInfo.hero_no == hero_info.hero_no)
			{
				HeroMat[i].Reset();
			}
		}
	}

	private void ResetHeroMatUI()
	{
		for (int i = 0; i < HeroMat.Length; i++)
		{
			HeroMat[i].Reset();
		}
	}

	/// <summary>
	/// LoadActorImmediately is called first with the same hero_data, BossType and costume number
	/// that MakeActor then uses.
	/// </summary>
	private cActor MakeActor(cHeroInfo hero, GameObject ActorPos)
	{
		cActorManager am = cActorManager.Instance;
		am.LoadActorImmediately(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no);
		cActor actor = am.MakeActor(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no, true);

		if (actor != null)
		{
			actor.SetBattleView(null);
			actor.transform.parent = ActorPos.transform;
			actor.transform.localPosition = Vector3.zero;
			actor.transform.localScale = new Vector3(360f, 360f, 360f);
			// The base hero faces 160 degrees around Y and any other hero 180; the shown code only
			// builds the base hero.
			if (hero.hero_no == mBaseHero.hero_no)
				actor.transform.localEulerAngles = new Vector3(0f, 160f, 0f);
			else
				actor.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
			// Moves the actor's objects onto ActorPos's layer, so it is drawn by whatever camera
			// renders that layer.
			NGUITools.SetLayer(actor.gameObject, ActorPos.layer);
			
			actor.SetActorInfo(hero);
			
			GlobalData.TempSetScalePlacement(actor);
			GlobalData.SetHeroDefaultShader(actor);
			
			GlobalData.TempSetUseLightProbes(actor, false);
			
			// Forwards clicks, presses and drags on the actor to this popup's GameObject; the
			// BoxCollider added next gives the actor something to hit.
			UIForwardEvents fe = actor.gameObject.AddComponent<UIForwardEvents>();
			fe.target = gameObject;
			fe.onClick = fe.onPress = fe.onDrag = true;
			
			BoxCollider collider = actor.gameObject.AddComponent<BoxCollider>();
			collider.center = new Vector3(0f, 1f, 0f);
			collider.size = new Vector3(1f, 1.6f, 1f);
		}
		
		// A null actor skips all setup and is returned as is.
		if (actor != null)
			actor.Victory(false);
		return actor;
	}

	private void ActiveEmptyMat(bool tf)
	{
		if (DescEmpty != null)
		{
			DescEmpty.SetActive(tf);
		}
	}

	/// <summary>
	/// True when the list was never built or holds no entries.
	/// </summary>
	private bool IsEmptyHeroMat()
	{
		if (mScrollList == null)
		{
			return true;
		}

		return (mScrollList.Count <= 0);
	}

	#region -- Callback --

	//합성 실행 버튼 
	private void OnHeroFusion()
	{
		if (mBaseHero == null)
		{
			return;
		}

		// Counts only mMatHeroList, so three heroes must be picked besides the base hero left in
		// the shared set by SetData.
		if (mMatHeroList.Count < 3)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HERO_FUSION_HEROMAT_NULL"));
			return;
		}

		// Too few stars opens the star charge shop rather than a notice.
		if (GlobalData.Instance.UserInfo.mStar < mBaseHero.GetFusionHighCost())
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR, false);
			return;
		}

		// The checks from here on apply to the base hero only. Placement group, infinity tower
		// group, new-land posting and IsNoneActive each show a notice naming the fusion action and
		// stop; the OK handlers do nothing further.
		var groupHeroList = cPlacementGroupManager.Instance.getAllGroupHeroInfoList();
		if (groupHeroList.Contains(mBaseHero))
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HEROBASE_GROUP_CONTAIN", "<>NAME<>", DataString.Get("UI_LABEL_HERO_DETAIL_FUSION")), Popup.Type.OK).clickOk
			= delegate {
				return;
			};
			return;
		}

		var infinityTowerHeroList = cPlacementGroupManager.Instance.getInfinityTowerGroupHeroInfoList();

		if (infinityTowerHeroList.Contains(mBaseHero))
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HEROBASE_INFINITE_CONTAIN", "<>NAME<>", DataString.Get("UI_LABEL_HERO_DETAIL_FUSION")), Popup.Type.OK).clickOk
			= delegate {
				return;
			};
			return;
		}

		// 신대륙 모험 등록 체크
		if (cNewLandManager.Instance.IsContainPostingHero(mBaseHero.hero_no))
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HEROBASE_NEWLAND_CONTAIN", "<>NAME<>", DataString.Get("UI_LABEL_HERO_DETAIL_FUSION")), Popup.Type.OK).clickOk
			= delegate {
				return;
			};
			return;
		}

		if (mBaseHero.IsNoneActive())
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("U_LABEL_HEROBASE_ETC_CONTAIN", "<>NAME<>", DataString.Get("UI_LABEL_HERO_DETAIL_FUSION")), Popup.Type.OK).clickOk
			= delegate {
				return;
			};
			return;
		}

		// The confirmation popup is created as a child of the popup event handler's object and
		// receives the mMatHeroList object itself, not a copy.
		GameObject popupObj = LocalDefine.GetPopupPrefab("Popup_AskHeroFusionHigh");
		GameObject tPopup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupObj);
		cUIAskHeroFusionHigh popup = tPopup.GetComponent<cUIAskHeroFusionHigh>();

		popup.SetData(mBaseHero, mMatHeroList, delegate() {
			
			// On completion this popup closes first, then AfterPlayCallback runs if one was given.
			ClosePopup();
			if (AfterPlayCallback != null)
			{
				AfterPlayCallback();
			}
		});
	}
	
	/// <summary>
	/// Clears the shared set through the manager, then the local list and slots, then recomputes
	/// checkmarks so the items reflect the cleared set.
	/// </summary>
	private void OnReset()
	{
		cHeroDetailManager.Instance.HeroFusion.ResetMaterailHeroByHigh();
		ResetMatHeroList();

		UpdateCheckMaterialItem();
	}

	private void ResetMatHeroList()
	{
		mMatHeroList.Clear();
		ResetHeroMatUI();
	}

	#endregion

	#region Sort Callback

	private void SortMenuNew(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		// List.Sort is not stable, but ties fall through to the name comparison in
		// CompareBase.Compare, so only heroes with equal keys and names can change places.
		mScrollList.Sort(new CompareNew(align));
		MakeMaterialScrollView();
	}

	private void SortMenuName(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mScrollList.Sort(new CompareName(align));
		MakeMaterialScrollView();
	}

	private void SortMenuStr(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mScrollList.Sort(new CompareStr(align));
		MakeMaterialScrollView();
	}

	private void SortMenuDef(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mScrollList.Sort(new CompareDef(align));
		MakeMaterialScrollView();
	}

	private void SortMenuHp(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mScrollList.Sort(new CompareHp(align));
		MakeMaterialScrollView();
	}

	private void SortMenuGrade(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mScrollList.Sort(new CompareGrade(align));
		MakeMaterialScrollView();
	}

	private void SortMenuLevel(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mScrollList.Sort(new CompareLevel(align));
		MakeMaterialScrollView();
	}

	private void SortMenuEnchant(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mScrollList.Sort(new CompareEnchant(align));
		MakeMaterialScrollView();
	}

	private void SortMenuAttributeFire(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mScrollList.Sort(new CompareAttributeFire(align));
		MakeMaterialScrollView();
	}

	private void SortMenuAttributeWater(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mScrollList.Sort(new CompareAttributeWater(align));
		MakeMaterialScrollView();
	}

	private void SortMenuAttributeWood(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mScrollList.Sort(new CompareAttributeWood(align));
		MakeMaterialScrollView();
	}

	private void SortMenuAttributeDark(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mScrollList.Sort(new CompareAttributeDark(align));
		MakeMaterialScrollView();
	}

	private void SortMenuAttributeLight(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mScrollList.Sort(new CompareAttributeLight(align));
		MakeMaterialScrollView();
	}

	#endregion

	/// <summary>
	/// Comparer for the candidate list. A tutorial comparison is consulted first, then the subclass
	/// key, then hero name as a tie-break. mAlign is fixed at construction, so each sort callback
	/// builds a new comparer.
	/// </summary>
	public abstract class CompareBase : IComparer<cHeroInfo>
	{
		private cUISortMenu.EAlign mAlign;

		protected abstract int CompareImpl(cHeroInfo s1, cHeroInfo s2);

		public CompareBase(cUISortMenu.EAlign align)
		{
			mAlign = align;
		}

		/// <summary>
		/// Returns ret unchanged for Ascending or any other value and flips its sign for
		/// Descending, e.g. -7 becomes 1 and 4 becomes -1; is_align false skips the flip.
		/// </summary>
		protected int ParseAlign(int ret, bool is_align = true)
		{
			if (is_align == false)
			{
				return ret;
			}

			switch (mAlign)
			{
			case cUISortMenu.EAlign.Ascending:
				return ret;
			case cUISortMenu.EAlign.Descending:
				if (ret < 0)
				{
					return 1;
				}
				else if (ret > 0)
				{
					return -1;
				}
				else
				{
					return 0;
				}
			default:
				return ret;
			}
		}
		#region IComparer implementation
		public int Compare(cHeroInfo s1, cHeroInfo s2)
		{
			//퀘스트 도우미
			int tutorialRet = cTutorialCustomFucntions.TutorialHeroManagementCompare(s1, s2);
			// A non-zero tutorial result wins outright, bypassing both the subclass key and
			// alignment.
			if (tutorialRet != 0)
				return tutorialRet;
			int ret = CompareImpl(s1, s2);

			if (ret != 0)
			{
				return ret;
			}

			return DefaultCompare(s1, s2);
		}

		/// <summary>
		/// The name tie-break honors alignment even under the attribute sorts, whose own keys do
		/// not.
		/// </summary>
		protected int DefaultCompare(cHeroInfo s1, cHeroInfo s2)
		{
			return ParseAlign(s1.hero_data.name.CompareTo(s2.hero_data.name));
		}

		#endregion
	}
	public class CompareNew : CompareBase
	{
		public CompareNew(cUISortMenu.EAlign align) : base(align)
		{
		}

		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			// Orders by hero_no; the menu labels this entry as the newest sort.
			return ParseAlign(s1.hero_no.CompareTo(s2.hero_no));
		}
	}

	public class CompareName : CompareBase
	{
		public CompareName(cUISortMenu.EAlign align) : base(align)
		{
		}

		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			return ParseAlign(s1.hero_data.name.CompareTo(s2.hero_data.name));
		}
	}

	public class CompareStr : CompareBase
	{
		public CompareStr(cUISortMenu.EAlign align) : base(align)
		{
		}

		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			return ParseAlign(s1.status.STR.CompareTo(s2.status.STR));
		}
	}

	public class CompareDef : CompareBase
	{
		public CompareDef(cUISortMenu.EAlign align) : base(align)
		{
		}

		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			return ParseAlign(s1.status.DEF.CompareTo(s2.status.DEF));
		}
	}

	public class CompareHp : CompareBase
	{
		public CompareHp(cUISortMenu.EAlign align) : base(align)
		{
		}

		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			return ParseAlign(s1.status.MAX_HP.CompareTo(s2.status.MAX_HP));
		}
	}

	public class CompareGrade : CompareBase
	{
		public CompareGrade(cUISortMenu.EAlign align) : base(align)
		{
		}

		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			return ParseAlign(s1.hero_data.grade.CompareTo(s2.hero_data.grade));
		}
	}

	public class CompareLevel : CompareBase
	{
		public CompareLevel(cUISortMenu.EAlign align) : base(align)
		{
		}

		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			return ParseAlign(s1.LevelInfo.Level.CompareTo(s2.LevelInfo.Level));
		}
	}

	public class CompareEnchant : CompareBase
	{
		public CompareEnchant(cUISortMenu.EAlign align) : base(align)
		{
		}

		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			return ParseAlign(s1.UpgradeLevelInfo.mCurrStrengthenLevel.CompareTo(s2.UpgradeLevelInfo.mCurrStrengthenLevel));
		}
	}

	/// <summary>
	/// The attribute comparers rotate battleType before comparing. Values below a threshold get 5
	/// added so they sort after the rest, and alignment is ignored (is_align false), so each sorts
	/// one way only.
	/// </summary>
	public class CompareAttributeFire : CompareBase
	{
		public CompareAttributeFire(cUISortMenu.EAlign align) : base(align)
		{
		}

		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			// With threshold 3, types 1, 2, 3, 4 become 6, 7, 3, 4 and sort as 3, 4, 1, 2.
			int att1 = s1.hero_data.battleType < 3 ? s1.hero_data.battleType + 5 : s1.hero_data.battleType;
			int att2 = s2.hero_data.battleType < 3 ? s2.hero_data.battleType + 5 : s2.hero_data.battleType;
			return ParseAlign(att1.CompareTo(att2), false);
		}
	}

	public class CompareAttributeWater : CompareBase
	{
		public CompareAttributeWater(cUISortMenu.EAlign align) : base(align)
		{
		}

		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			// Uses battleType unshifted, so the types sort in plain numeric order.
			int att1 = s1.hero_data.battleType;
			int att2 = s2.hero_data.battleType;
			return ParseAlign(att1.CompareTo(att2), false);
		}
	}

	public class CompareAttributeWood : CompareBase
	{
		public CompareAttributeWood(cUISortMenu.EAlign align) : base(align)
		{
		}

		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			// With threshold 2, types 1, 2, 3 become 6, 2, 3 and sort as 2, 3, 1.
			int att1 = s1.hero_data.battleType < 2 ? s1.hero_data.battleType + 5 : s1.hero_data.battleType;
			int att2 = s2.hero_data.battleType < 2 ? s2.hero_data.battleType + 5 : s2.hero_data.battleType;
			return ParseAlign(att1.CompareTo(att2), false);
		}
	}

	public class CompareAttributeDark : CompareBase
	{
		public CompareAttributeDark(cUISortMenu.EAlign align) : base(align)
		{
		}

		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			// With threshold 4, types 1 to 4 become 6, 7, 8, 4, so 4 comes first, then 1, 2, 3.
			int att1 = s1.hero_data.battleType < 4 ? s1.hero_data.battleType + 5 : s1.hero_data.battleType;
			int att2 = s2.hero_data.battleType < 4 ? s2.hero_data.battleType + 5 : s2.hero_data.battleType;
			return ParseAlign(att1.CompareTo(att2), false);
		}
	}

	public class CompareAttributeLight : CompareBase
	{
		public CompareAttributeLight(cUISortMenu.EAlign align) : base(align)
		{
		}

		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			// With threshold 5, types 1 to 5 become 6, 7, 8, 9, 5, so 5 comes first, then 1 to 4.
			int att1 = s1.hero_data.battleType < 5 ? s1.hero_data.battleType + 5 : s1.hero_data.battleType;
			int att2 = s2.hero_data.battleType < 5 ? s2.hero_data.battleType + 5 : s2.hero_data.battleType;
			return ParseAlign(att1.CompareTo(att2), false);
		}
	}
}
