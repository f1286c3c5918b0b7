/*
 * Lists the player's heroes that can be registered as hire soldiers, lets the player sort them,
 * and shows the soldiers already registered in fixed slots. SetData builds mHeroList from the
 * active heroes, then BuildUI draws the sort menu, the scrollable hero list and the registered
 * slots. The scroll view reads mHeroList by index, so each change to the list (sorting,
 * unregistering, resuming) is followed by a rebuild of the view. Clicking a hero opens a confirm
 * popup whose OK sends the register query, and unregistering from a slot calls back here to
 * refresh both the list and the slots.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class cUIPopupNewLandRegisterHireSoldier : PopupBase
{
	public UILabel MyHeroCount;
	public UILabel MaxHeroCount;

	public cUISortMenu SortMenu;
	public UIDraggablePanel2 ScrollView;

	public cUILandRegisterHireSoldierInfo[] RegisteredHeroInfo;
	public GameObject TopInfo;

	private List<cHeroInfo> mHeroList = new List<cHeroInfo>();

	/// <summary>
	/// Hooks each registered slot's UnregisterCallback here, so removing a soldier refreshes the
	/// available hero list and the slots together.
	/// </summary>
	public override void Start ()
	{
		base.Start ();

		Util.makeTopAdd(TopInfo, MoneyCostType.GUILD_SHOP_POINT, true, true, MoneyCostType.AP);

		for (int i = 0; i < RegisteredHeroInfo.Length; ++i)
		{
			RegisteredHeroInfo[i].UnregisterCallback = UnregisterHireSoldierCallback;
		}
	}
    
    // 영입 가능한 용병 설정
	public void SetData ()
	{
		// The list must be filled first, because BuildUI sizes the scroll view from
		// mHeroList.Count.
		SetSoldierList();

		// Shows the number of owned mercenaries against the maximum hero slots.
		MyHeroCount.text = GlobalData.Instance.UserInfo.mMercenaries.Count.ToString();
		MaxHeroCount.text = GlobalData.Instance.UserInfo.mMaxHeroSlot.ToString();

		BuildUI();
	}

	/// <summary>
	/// Rebuilds mHeroList from scratch. An active hero is kept only if it is in no placement group
	/// or infinity tower group, its hero_no is above 0, it is not already posted in the new land,
	/// and it is not in the player's guild struggle party.
	/// </summary>
	private void SetSoldierList ()
	{
		mHeroList.Clear();

		List<cHeroInfo> myhero_list = GlobalData.Instance.UserInfo.GetHeroListWithStatus(cHeroInfo.EHeroStatus.Active);
		List<cHeroInfo> partylist = cPlacementGroupManager.Instance.getAllGroupHeroInfoList();
		List<cHeroInfo> infinitylist = cPlacementGroupManager.Instance.getInfinityTowerGroupHeroInfoList();
		
		for (int i = 0; i < myhero_list.Count; ++i)
		{
			if (!partylist.Contains(myhero_list[i]) && !infinitylist.Contains(myhero_list[i]))
			{
                if(myhero_list[i].hero_no > 0 && !cNewLandManager.Instance.IsContainPostingHero(myhero_list[i].hero_no) && !cGuildStruggleManager.Instance.MyInfo.IsContainPartyHero(myhero_list[i].hero_no))
					mHeroList.Add(myhero_list[i]);
			}
		}
	}

	private void BuildUI ()
	{
		BuildSortMenu();
		BuildHeroScrollView();
		BuildRegisteredHireSoldier();
	}

	/// <summary>
	/// Builds seven sort entries with name first. Each callback sorts mHeroList in the chosen
	/// direction and then rebuilds the scroll view.
	/// </summary>
	private void BuildSortMenu ()
	{
		cUISortMenu.tSortData[] sorts = new cUISortMenu.tSortData[] {
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_NAME"), SortMenuName),
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_STR"), SortMenuStr),
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_DEF"), SortMenuDef),
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_HP"), SortMenuHp),
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_GRADE"), SortMenuGrade),
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_LEVEL"), SortMenuLevel),
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_NEW"), SortMenuNew),
		};

		SortMenu.MakeMenu(sorts, 0);
	}

	/// <summary>
	/// Init creates list items for mHeroList.Count rows and fills each row through
	/// ScrollViewSetListDataCallback. The click callback is attached to every item it returns.
	/// </summary>
	private void BuildHeroScrollView ()
	{
		List<UIListItem> data = ScrollView.Init(mHeroList.Count, ScrollViewSetListDataCallback);

		for (int i = 0; i < data.Count; ++i)
		{
			cUILandRegisterHireSoldierListItem item = data[i].Target.GetComponent<cUILandRegisterHireSoldierListItem>();
			item.ClickCallback = OnHeroListItemClickCallback;
		}
	}

	/// <summary>
	/// Index is the row position in mHeroList, so the list must not change between Init and this
	/// callback without a rebuild.
	/// </summary>
	private void ScrollViewSetListDataCallback (UIListItem item, int index)
	{
		var item_info = item.Target.GetComponent<cUILandRegisterHireSoldierListItem>();
		item_info.SetData(mHeroList[index]);
	}

	/// <summary>
	/// Refuses the click when two or more soldiers are already hired out or the hero number is
	/// -999. Otherwise it opens the confirm popup as a child of the popup event handler.
	/// </summary>
	private void OnHeroListItemClickCallback (cHeroInfo hero)
	{
		cNewLandManager mgr = cNewLandManager.Instance;

		int count = mgr.GetMyHireSoldierCount();
		if(count >= 2) // 임시로 2로 고정 
		{
			Popup.Show(DataString.Get("UI_TEXT_MAX_HIRE_SOLDIER_COUNT"));
			return;
		}

		if(hero.hero_no == -999)
		{
			Popup.Show(DataString.Get("UI_TEXT_TUTORIAL_HERO_DONT_HIRE_SOLDIER"));
			return;
		}

		GameObject popup = LocalDefine.GetPopupPrefab("Popup_Mercenary_Apply");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);

		cUIPopupNewLandRegisterHireSoldierAsk ui = obj.GetComponent<cUIPopupNewLandRegisterHireSoldierAsk>();
		ui.SetData(hero);
        ui.clickCancel = () => {
			ui.ClosePopup();
		};
		// On a successful register only the registered slots are rebuilt. If the query does not
		// succeed, the confirm popup stays open.
		ui.clickOk = () => {
			mgr.QueryRegisterHireSoldier(hero.hero_no, (result) => {
				if (result == cNewLandManager.EResult.Success)
				{
					ui.ClosePopup();
                    BuildRegisteredHireSoldier();
                }
			});
		};
	}

	private void BuildRegisteredHireSoldier ()
	{
		// Slots are filled by index; more returned soldiers than RegisteredHeroInfo entries would
		// overrun the array. Slots past the returned count are emptied.
		tNewLandMyHireSoldierInfo[] soldiers = cNewLandManager.Instance.GetMyHireSoldierList();
		for (int i = 0; i < soldiers.Length; ++i)
		{
			RegisteredHeroInfo[i].SetData(soldiers[i]);
		}
		for (int i = soldiers.Length; i < RegisteredHeroInfo.Length; ++i)
		{
			RegisteredHeroInfo[i].SetData(null);
		}
	}

	/// <summary>
	/// Called from a slot after it unregisters. The freed hero becomes eligible again, so the list
	/// is recomputed before the views are rebuilt.
	/// </summary>
	private void UnregisterHireSoldierCallback ()
	{
		SetSoldierList();
		BuildHeroScrollView();
		BuildRegisteredHireSoldier();
	}

	/// <summary>
	/// Redraws the hero list and slots from the current mHeroList without recomputing it.
	/// </summary>
	private void OnBuyHeroSlotButton ()
	{
		BuildHeroScrollView();
		BuildRegisteredHireSoldier();
    }

	#region SortFunction
    
    // Sort

	private void SortMenuName (cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mHeroList.Sort(new CompareName(align));
		BuildHeroScrollView();
	}

	private void SortMenuStr (cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mHeroList.Sort(new CompareStr(align));
		BuildHeroScrollView();
	}

	private void SortMenuDef (cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mHeroList.Sort(new CompareDef(align));
		BuildHeroScrollView();
	}

	private void SortMenuHp (cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mHeroList.Sort(new CompareHp(align));
		BuildHeroScrollView();
	}

	private void SortMenuGrade (cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mHeroList.Sort(new CompareGrade(align));
		BuildHeroScrollView();
	}

	private void SortMenuLevel (cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mHeroList.Sort(new CompareLevel(align));
		BuildHeroScrollView();
	}

	private void SortMenuNew (cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mHeroList.Sort(new CompareNew(align));
		BuildHeroScrollView();
	}

	/// <summary>
	/// Shared comparer: a tutorial-hero ordering decides first, then the subclass's key, then hero
	/// name as a tie-break.
	/// </summary>
	public abstract class CompareBase : IComparer<cHeroInfo>
	{
		private cUISortMenu.EAlign mAlign;

		protected abstract int CompareImpl (cHeroInfo s1, cHeroInfo s2);

		public CompareBase (cUISortMenu.EAlign align)
		{
			mAlign = align;
		}

		/// <summary>
		/// Flips the sign for Descending and normalises it to -1, 0 or 1, so a raw -7 becomes 1 and
		/// 4 becomes -1. Ascending, and any other value, return ret unchanged.
		/// </summary>
		protected int ParseAlign (int ret)
		{
			switch (mAlign)
			{
			case cUISortMenu.EAlign.Ascending:
				return ret;
			case cUISortMenu.EAlign.Descending:
				return ret < 0 ? 1 : ret > 0 ? -1 : 0;
			}
			return ret;
		}

		public int Compare (cHeroInfo s1, cHeroInfo s2)
		{
			// This result is not passed through ParseAlign, so the tutorial ordering is the same
			// in both directions.
			int ret = cTutorialCustomFucntions.TutorialHeroManagementCompare(s1, s2);
			if (ret != 0) return ret;
			ret = CompareImpl(s1, s2);
			if (ret != 0) return ret;

			return DefaultCompare(s1, s2);
		}

		/// <summary>
		/// The name tie-break also follows the chosen direction.
		/// </summary>
		protected int DefaultCompare (cHeroInfo s1, cHeroInfo s2)
		{
			return ParseAlign(s1.hero_data.name.CompareTo(s2.hero_data.name));
		}
	}

	public class CompareNew : CompareBase
	{
		public CompareNew (cUISortMenu.EAlign align) : base(align)
		{ }

		/// <summary>
		/// Sorts by hero_no; with Descending, larger numbers come first.
		/// </summary>
		protected override int CompareImpl (cHeroInfo s1, cHeroInfo s2)
		{
			return ParseAlign(s1.hero_no.CompareTo(s2.hero_no));
		}
	}

	public class CompareName : CompareBase
	{
		public CompareName (cUISortMenu.EAlign align) : base(align)
		{ }

		/// <summary>
		/// This is the same comparison as DefaultCompare, so the name tie-break never changes the
		/// result here.
		/// </summary>
		protected override int CompareImpl (cHeroInfo s1, cHeroInfo s2)
		{
			return ParseAlign(s1.hero_data.name.CompareTo(s2.hero_data.name));
		}
	}

	public class CompareStr : CompareBase
	{
		public CompareStr (cUISortMenu.EAlign align) : base(align)
		{ }

		protected override int CompareImpl (cHeroInfo s1, cHeroInfo s2)
		{
			return ParseAlign(s1.status.STR.CompareTo(s2.status.STR));
		}
	}

	public class CompareDef : CompareBase
	{
		public CompareDef (cUISortMenu.EAlign align) : base(align)
		{ }
		
		protected override int CompareImpl (cHeroInfo s1, cHeroInfo s2)
		{
			return ParseAlign(s1.status.DEF.CompareTo(s2.status.DEF));
		}
	}

	public class CompareHp : CompareBase
	{
		public CompareHp (cUISortMenu.EAlign align) : base(align)
		{ }
		
		protected override int CompareImpl (cHeroInfo s1, cHeroInfo s2)
		{
			return ParseAlign(s1.status.MAX_HP.CompareTo(s2.status.MAX_HP));
		}
	}

	public class CompareGrade : CompareBase
	{
		public CompareGrade (cUISortMenu.EAlign align) : base(align)
		{ }
		
		protected override int CompareImpl (cHeroInfo s1, cHeroInfo s2)
		{
			return ParseAlign(s1.hero_data.grade.CompareTo(s2.hero_data.grade));
		}
	}

	public class CompareLevel : CompareBase
	{
		public CompareLevel (cUISortMenu.EAlign align) : base(align)
		{ }
		
		protected override int CompareImpl (cHeroInfo s1, cHeroInfo s2)
		{
			return ParseAlign(s1.LevelInfo.Level.CompareTo(s2.LevelInfo.Level));
		}
	}

	#endregion

	public void doBack ()
	{
		ClosePopup();
	}

    /// <summary>
    /// Returning to this popup recomputes the hero list, asks the sort menu to re-sort it and
    /// rebuilds the scroll view. The registered slots are not redrawn here.
    /// </summary>
    protected override void onResume()
    {
        base.onResume();
		SetSoldierList();
		SortMenu.ReSortMenu();
		BuildHeroScrollView();
	}
}
