/*
 * Shows the player's heroes in a scrolling list and keeps it in the order of the sort menu entry
 * picked last. SetData stores the full list, sorts it with the last comparer if one exists, and
 * splits it into a normal list and an evolution-only list. RefreshList sorts all three lists again
 * and rebuilds the scroll view from the list that the current scroll type selects. Every nested
 * comparer runs one pipeline in CompareBase: tutorial order first, then the subclass key, then a
 * fixed grade, enchant, level, name and number fallback. Buttons and list items report back
 * through public delegates that the owning controller assigns.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class cUIHeroManagementHeroList : MonoBehaviour
{
	/// <summary>
	/// Picks which split list BuildScrollView shows. The field starts at Normal (value 0), so the
	/// non-evolution list is shown until OnEvoHeroScroll runs.
	/// </summary>
	private enum eScrollType
	{
		Normal = 0,
		Evo = 1,
	}

	public UIDraggablePanel2 HeroListScrollView;

	public cMultiFire MultiFireUI;
	
	public cUISortMenu SortMenu;

	public GameObject Buttons;
	public GameObject MultiFireButton;
	public cUIHeroManagementStartGameButton StartButton;
	public UILabel CurHeroSlot;
	public UILabel MaxHeroSlot;

	public GameObject AutoFireButton;
	
	/// <summary>
	/// Full list from SetData, held by reference, so sorting it here reorders the caller's list
	/// too.
	/// </summary>
	private List<cHeroInfo> mHeroList;
	/// <summary>
	/// Copies of the heroes whose OnlyType is not Evolution. They are rebuilt only in SetData, so
	/// RefreshList must sort them separately.
	/// </summary>
	private List<cHeroInfo> mNormalHeroList;
	/// <summary>
	/// Copies of the heroes whose OnlyType is Evolution, built alongside mNormalHeroList in
	/// SetData.
	/// </summary>
	private List<cHeroInfo> mEvoHeroList;
	/// <summary>
	/// Items returned by the scroll view's Init. Null until the first BuildScrollView, which is why
	/// MakeDefault, DefaultMultiFire and SelectHero return early on null.
	/// </summary>
	private List<UIListItem> mItemList;


	/// <summary>
	/// Only read when items are filled: ShowDetailUI(true) goes to the item that is this same
	/// reference.
	/// </summary>
	private cUIHeroManagementHeroListItem mSelectListItem;

	public cUIHeroManagementController.HeroListItemDelegate OnHeroListItemSelectCallback;
	public cUIHeroManagementController.HeroListItemDelegate OnUpdateHeroListItemCallback;
	public cUIHeroManagementController.HeroListNoneParamDelegate OnMultiFireStartCallback;
	public cUIHeroManagementController.HeroMultiFireDelegate OnMultiFireCallback;
	public cUIHeroManagementController.HeroListNoneParamDelegate OnBuyHeroInvenCallback;
	public cUIHeroManagementHeroListItem.CheckTieDelegate IsActiveTieCallback;
	public cUIHeroManagementHeroListItem.CheckSubTieDelegate IsActiveSubTieCallback;
	public cUIHeroManagementHeroListItem.TieNameDelegate GroupTieNameCallback;

	/// <summary>
	/// Group type from the last BuildScrollView call, reused by RefreshList and MakeDefault so a
	/// rebuild keeps the same group view.
	/// </summary>
	private cUIHeroManagementController.tHeroManagementGroupData.EType mCurrentType;
	
	/// <summary>
	/// Comparer from the last sort menu choice. It is reapplied on every SetData and RefreshList so
	/// new or reloaded data keeps the chosen order, and it stays null until a menu entry fires.
	/// </summary>
	private CompareBase mLastCompare;
	private eScrollType ScrollType;

	public List<UIListItem> HeroItemList
	{
		get { return mItemList; }
	}
	
	void SetScrollType(eScrollType type)
	{
		ScrollType = type;
	}
	
	
	/// <summary>
	/// Base of every hero comparer, passed to List.Sort. Compare chains three stages and returns
	/// the first nonzero result, so a later stage only breaks ties left by an earlier one.
	/// </summary>
	public abstract class CompareBase : System.Collections.Generic.IComparer<cHeroInfo>
	{
		protected abstract int CompareImpl(cHeroInfo s1, cHeroInfo s2);
		private cUISortMenu.EAlign mAlign;
		public CompareBase(cUISortMenu.EAlign align)
		{
			mAlign = align;
		}
		/// <summary>
		/// Applies the stored direction to a comparison result. Ascending and any other direction
		/// return the result as is. Descending flips the sign and clamps it to -1, 0 or 1: for
		/// example, 7 becomes -1. With is_align false the direction is ignored, which the attribute
		/// comparers use for a fixed order.
		/// </summary>
		protected int ParseAlign(int ret, bool is_align = true)
		{
			if (is_align == false)
				return ret;

			switch (mAlign)
			{
				case cUISortMenu.EAlign.Ascending:
					return ret;
				case cUISortMenu.EAlign.Descending:
					if (ret < 0)
						return 1;
					if (ret > 0)
						return -1;
					return 0;
			}
			return ret;
		}
		public int Compare(cHeroInfo s1, cHeroInfo s2)
		{
			// Tutorial ordering wins over everything and is returned without ParseAlign, so the
			// sort direction cannot reverse it.
			int ret = cTutorialCustomFucntions.TutorialHeroManagementCompare(s1,s2);
			if (ret != 0)
				return ret;
			
			ret = CompareImpl(s1, s2);
			if (ret != 0)
				return ret;

			return DefaultCompare(s1, s2);
		}
		/// <summary>
		/// Tie-break chain: grade, then enchant level, then level, then name, then hero_no, each
		/// run through ParseAlign. Example in Descending: grades 5 and 3 give CompareTo 1, flipped
		/// to -1, so the grade-5 hero comes first. Only when all four earlier keys match does
		/// hero_no decide.
		/// </summary>
		protected int DefaultCompare(cHeroInfo s1, cHeroInfo s2)
		{
			if (s1.hero_data.grade != s2.hero_data.grade)
				return ParseAlign(s1.hero_data.grade.CompareTo(s2.hero_data.grade));

			if (s1.UpgradeLevelInfo.mCurrStrengthenLevel != s2.UpgradeLevelInfo.mCurrStrengthenLevel)
				return ParseAlign(s1.UpgradeLevelInfo.mCurrStrengthenLevel.CompareTo(s2.UpgradeLevelInfo.mCurrStrengthenLevel));

			if (s1.LevelInfo.Level != s2.LevelInfo.Level)
				return ParseAlign(s1.LevelInfo.Level.CompareTo(s2.LevelInfo.Level));


			if (s1.hero_data.name != s2.hero_data.name)
				return ParseAlign(s1.hero_data.name.CompareTo(s2.hero_data.name));

			return ParseAlign(s1.hero_no.CompareTo(s2.hero_no),true);
		}
	}

	/// <summary>
	/// Comparer for a group screen. Heroes are ordered by membership in the group at
	/// mCurrentGroupIndex, within the array stored for a group type. GroupData must hold an entry
	/// for every type a subclass looks up, and each array must reach CurrentGroupIndex, or the
	/// dictionary or array access throws.
	/// </summary>
	public abstract class CompareGroup : CompareBase
	{
		private Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> mGroupData;
		private int mCurrentGroupIndex;

		protected Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> GroupData
		{
			get { return mGroupData; }
		}

		protected int CurrentGroupIndex
		{
			get { return mCurrentGroupIndex; }
		}

		public CompareGroup(cUISortMenu.EAlign align, int current_group_index, Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> group_data)
			: base(align)
		{
			mCurrentGroupIndex = current_group_index;
			mGroupData = group_data;
		}

		/// <summary>
		/// Membership order alone, with no sort direction applied. Subclasses that also test hero
		/// status override this.
		/// </summary>
		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			int ret = IsContainGroup(s1, s2);
			if (ret != 0) return ret;
			return 0;
		}
		
		protected abstract int IsContainGroup(cHeroInfo s1, cHeroInfo s2);

		/// <summary>
		/// Pushes the hero that has the given status after one that does not, regardless of sort
		/// direction: 1 when only s1 has it, -1 when only s2 has it, 0 when both or neither do.
		/// </summary>
		protected int CompareStatus(cHeroInfo s1, cHeroInfo s2, cHeroInfo.EHeroStatus status)
		{
			if (s1.hero_status == status)
			{
				if (s2.hero_status == status) return 0;

				return 1;
			}
			else if (s2.hero_status == status)
			{
				return -1;
			}
			return 0;
		}
	}

	public class CompareWithMission : CompareGroup
	{
		public CompareWithMission(cUISortMenu.EAlign align, int current_group_index, Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> group_data) 
			: base(align, current_group_index, group_data)
		{
		}

		/// <summary>
		/// Heroes in the current mission group come first. Among the rest, a hero in any other
		/// mission group comes before one in none. The scan stops at the first index where either
		/// hero is found, so if s1 is found at an earlier index than s2, s1 sorts first and s2 is
		/// never looked up.
		/// </summary>
		protected override int IsContainGroup(cHeroInfo s1, cHeroInfo s2)
		{
			cUIHeroManagementController.tHeroManagementGroupData[] data_list = GroupData[cUIHeroManagementController.tHeroManagementGroupData.EType.Mission];
			cUIHeroManagementController.tHeroManagementGroupData data = data_list[CurrentGroupIndex];

			bool contains_s1 = data.IsContain(s1.hero_no);
			bool contains_s2 = data.IsContain(s2.hero_no);

			if (contains_s1 && contains_s2) return 0;
			if (contains_s1 && !contains_s2) return -1;
			if (!contains_s1 && contains_s2) return 1;

			for (int i = 0; i < data_list.Length; ++i)
			{
				if (i == CurrentGroupIndex) continue;

				if (contains_s1 == false)
					contains_s1 = data_list[i].IsContain(s1.hero_no);

				if (contains_s2 == false)
					contains_s2 = data_list[i].IsContain(s2.hero_no);

				if (contains_s1 || contains_s2) break;
			}
			
			if (contains_s1 && !contains_s2) return -1;
			if (!contains_s1 && contains_s2) return 1;
			return 0;
		}
	}

	public class CompareWithSocial : CompareGroup
	{
		public CompareWithSocial(cUISortMenu.EAlign align, int current_group_index, Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> group_data)
			: base(align, current_group_index, group_data)
		{
		}

		/// <summary>
		/// Heroes with Search status sort last, then heroes with Hire status, and group membership
		/// decides only among the remaining ties.
		/// </summary>
		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			int ret;

			ret = CompareStatus(s1, s2, cHeroInfo.EHeroStatus.Search);
			if (ret != 0) return ret;

			ret = CompareStatus(s1, s2, cHeroInfo.EHeroStatus.Hire);
			if (ret != 0) return ret;
			
			ret = IsContainGroup(s1, s2);
			if (ret != 0) return ret;

			return 0;
		}

		/// <summary>
		/// Heroes in the current social group come first. Unlike the mission rule, a hero found in
		/// a different social group sorts after one found in none. If neither hero is found there,
		/// a hero in any NewLand group is also pushed after one that is not. GroupData therefore
		/// needs both the Social and the NewLand keys.
		/// </summary>
		protected override int IsContainGroup(cHeroInfo s1, cHeroInfo s2)
		{
			cUIHeroManagementController.tHeroManagementGroupData[] data_list = GroupData[cUIHeroManagementController.tHeroManagementGroupData.EType.Social];
			cUIHeroManagementController.tHeroManagementGroupData data = data_list[CurrentGroupIndex];

			bool contains_s1 = data.IsContain(s1.hero_no);
			bool contains_s2 = data.IsContain(s2.hero_no);
			
			if (contains_s1 && contains_s2) return 0;
			if (contains_s1 && !contains_s2) return -1;
			if (!contains_s1 && contains_s2) return 1;

			for (int i = 0; i < data_list.Length; ++i)
			{
				if (i == CurrentGroupIndex) continue;

				if (contains_s1 == false)
					contains_s1 = data_list[i].IsContain(s1.hero_no);

				if (contains_s2 == false)
					contains_s2 = data_list[i].IsContain(s2.hero_no);

				if (contains_s1 || contains_s2) break;
			}
			
			// Sign is the reverse of the current-group test above: membership elsewhere moves s1
			// toward the end.
			if (contains_s1 && !contains_s2) return 1;
			if (!contains_s1 && contains_s2) return -1;

			// Reached only when the social scan found neither hero or found both in the same pass.
			// With both found, the loop below breaks at its first entry and the method returns 0.
			data_list = GroupData[cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand];

			for (int i = 0; i < data_list.Length; ++i)
			{
				if (contains_s1 == false)
					contains_s1 = data_list[i].IsContain(s1.hero_no);

				if (contains_s2 == false)
					contains_s2 = data_list[i].IsContain(s2.hero_no);

				if (contains_s1 || contains_s2) break;
			}
			
			if (contains_s1 && !contains_s2) return 1;
			if (!contains_s1 && contains_s2) return -1;
			return 0;
		}
	}
	
	public class CompareWithNewLand : CompareGroup
	{
		public CompareWithNewLand(cUISortMenu.EAlign align, int current_group_index, Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> group_data)
			: base(align, current_group_index, group_data)
		{
		}

		/// <summary>
		/// Same status-first rule as the social comparer: Search status sorts last, then Hire
		/// status, then NewLand group membership.
		/// </summary>
		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			int ret;

			ret = CompareStatus(s1, s2, cHeroInfo.EHeroStatus.Search);
			if (ret != 0) return ret;

			ret = CompareStatus(s1, s2, cHeroInfo.EHeroStatus.Hire);
			if (ret != 0) return ret;
			
			ret = IsContainGroup(s1, s2);
			if (ret != 0) return ret;
			
			return 0;
		}

		/// <summary>
		/// Mirror of the social rule with the two types swapped. The current NewLand group comes
		/// first, other NewLand groups sort after heroes in none, and Social groups are checked
		/// last, also pushing their members back.
		/// </summary>
		protected override int IsContainGroup(cHeroInfo s1, cHeroInfo s2)
		{
			cUIHeroManagementController.tHeroManagementGroupData[] data_list = GroupData[cUIHeroManagementController.tHeroManagementGroupData.EType.NewLand];
			cUIHeroManagementController.tHeroManagementGroupData data = data_list[CurrentGroupIndex];

			bool contains_s1 = data.IsContain(s1.hero_no);
			bool contains_s2 = data.IsContain(s2.hero_no);
			
			if (contains_s1 && contains_s2) return 0;
			if (contains_s1 && !contains_s2) return -1;
			if (!contains_s1 && contains_s2) return 1;

			for (int i = 0; i < data_list.Length; ++i)
			{
				if (i == CurrentGroupIndex) continue;

				if (contains_s1 == false)
					contains_s1 = data_list[i].IsContain(s1.hero_no);

				if (contains_s2 == false)
					contains_s2 = data_list[i].IsContain(s2.hero_no);

				if (contains_s1 || contains_s2) break;
			}
			
			if (contains_s1 && !contains_s2) return 1;
			if (!contains_s1 && contains_s2) return -1;

			data_list = GroupData[cUIHeroManagementController.tHeroManagementGroupData.EType.Social];

			for (int i = 0; i < data_list.Length; ++i)
			{
				if (contains_s1 == false)
					contains_s1 = data_list[i].IsContain(s1.hero_no);

				if (contains_s2 == false)
					contains_s2 = data_list[i].IsContain(s2.hero_no);

				if (contains_s1 || contains_s2) break;
			}
			
			if (contains_s1 && !contains_s2) return 1;
			if (!contains_s1 && contains_s2) return -1;
			return 0;
		}
	}

	public class CompareWithInfiniteChallenge : CompareGroup
	{
		public CompareWithInfiniteChallenge(cUISortMenu.EAlign align, int current_group_index, Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> group_data)
			: base(align, current_group_index, group_data)
		{
		}

		/// <summary>
		/// Group membership decides first. Among ties, heroes whose infinite challenge HP is zero
		/// move after the living ones.
		/// </summary>
		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			int ret = IsContainGroup(s1, s2);
			if (ret != 0) return ret;

			ret = CompareChallengeDead(s1, s2);
			if (ret != 0) return ret;
			return 0;
		}

		protected override int IsContainGroup(cHeroInfo s1, cHeroInfo s2)
		{
			// Same ordering as the mission rule: the current group first, then any other group in
			// the InfiniteChallenge array, then heroes in none. The scan stops at the first index
			// where either hero is found.
			cUIHeroManagementController.tHeroManagementGroupData[] data_list = GroupData[cUIHeroManagementController.tHeroManagementGroupData.EType.InfiniteChallenge];
			cUIHeroManagementController.tHeroManagementGroupData data = data_list[CurrentGroupIndex];

			bool contains_s1 = data.IsContain(s1.hero_no);
			bool contains_s2 = data.IsContain(s2.hero_no);

			if (contains_s1 && contains_s2) return 0;
			if (contains_s1 && !contains_s2) return -1;
			if (!contains_s1 && contains_s2) return 1;
			
			for (int i = 0; i < data_list.Length; ++i)
			{
				if (i == CurrentGroupIndex) continue;

				if (contains_s1 == false)
					contains_s1 = data_list[i].IsContain(s1.hero_no);

				if (contains_s2 == false)
					contains_s2 = data_list[i].IsContain(s2.hero_no);

				if (contains_s1 || contains_s2) break;
			}

			if (contains_s1 && !contains_s2) return -1;
			if (!contains_s1 && contains_s2) return 1;
			return 0;
		}
		
		
		/// <summary>
		/// Exactly zero counts as dead here, and the result ignores the sort direction.
		/// </summary>
		private int CompareChallengeDead(cHeroInfo s1, cHeroInfo s2)
		{
			if (s1.status.InfiniteChallengeHP == 0)
			{
				if (s2.status.InfiniteChallengeHP == 0) return 0;

				return 1;
			}
			else if (s2.status.InfiniteChallengeHP == 0)
			{
				return -1;
			}
			return 0;
		}
	}

	public class CompareNew : CompareBase
	{
		public CompareNew(cUISortMenu.EAlign align) : base(align)
		{
		}
	
		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			//오름차순이면 작은값
			//내림차순이면 큰 값 위로
			return ParseAlign(s1.hero_no.CompareTo(s2.hero_no));
		}
	}
	
	public class CompareName : CompareBase
	{
		public CompareName(cUISortMenu.EAlign align) : base(align)
		{
		}
	
		/// <summary>
		/// String.CompareTo on the names uses culture-sensitive ordering; a null name on s1 would
		/// throw.
		/// </summary>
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
	
	public class CompareAttributeFire : CompareBase
	{
		public CompareAttributeFire(cUISortMenu.EAlign align) : base(align)
		{
		}
	
		/// <summary>
		/// Builds a key that rotates battleType so that values 3 and up come first in their own
		/// order, and 0, 1 and 2 follow as 5, 6 and 7. Example: battleType 1 gives key 6 and sorts
		/// after battleType 4 with key 4. The is_align false argument keeps this rotation fixed
		/// whatever direction the menu shows, although DefaultCompare still applies the direction
		/// to ties.
		/// </summary>
		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			int key1 = s1.hero_data.battleType < 3 ? s1.hero_data.battleType + 5 : s1.hero_data.battleType;
			int key2 = s2.hero_data.battleType < 3 ? s2.hero_data.battleType + 5 : s2.hero_data.battleType;
			return ParseAlign(key1.CompareTo(key2), false);
		}
	}
	
	public class CompareAttributeWater : CompareBase
	{
		public CompareAttributeWater(cUISortMenu.EAlign align) : base(align)
		{
		}
	
		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			// No rotation here: battleType is compared directly, in fixed ascending order.
			int key1 = s1.hero_data.battleType;
			int key2 = s2.hero_data.battleType;
			return ParseAlign(key1.CompareTo(key2), false);
		}
	}
	
	public class CompareAttributeWood : CompareBase
	{
		public CompareAttributeWood(cUISortMenu.EAlign align) : base(align)
		{
		}
	
		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			// Rotation point is 2: values 0 and 1 become 5 and 6 and sort after every value from 2
			// up.
			int key1 = s1.hero_data.battleType < 2 ? s1.hero_data.battleType + 5 : s1.hero_data.battleType;
			int key2 = s2.hero_data.battleType < 2 ? s2.hero_data.battleType + 5 : s2.hero_data.battleType;
			return ParseAlign(key1.CompareTo(key2), false);
		}
	}
	
	public class CompareAttributeDark : CompareBase
	{
		public CompareAttributeDark(cUISortMenu.EAlign align) : base(align)
		{
		}
	
		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			// Rotation point is 4: values 0 to 3 become 5 to 8 and sort after values 4 and up.
			int key1 = s1.hero_data.battleType < 4 ? s1.hero_data.battleType + 5 : s1.hero_data.battleType;
			int key2 = s2.hero_data.battleType < 4 ? s2.hero_data.battleType + 5 : s2.hero_data.battleType;
			return ParseAlign(key1.CompareTo(key2), false);
		}
	}
	
	public class CompareAttributeLight : CompareBase
	{
		public CompareAttributeLight(cUISortMenu.EAlign align) : base(align)
		{
		}
	
		protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
		{
			// Rotation point is 5: values 0 to 4 become 5 to 9. A hero with battleType 5 also
			// keeps key 5 and so ties with battleType 0.
			int key1 = s1.hero_data.battleType < 5 ? s1.hero_data.battleType + 5 : s1.hero_data.battleType;
			int key2 = s2.hero_data.battleType < 5 ? s2.hero_data.battleType + 5 : s2.hero_data.battleType;
			return ParseAlign(key1.CompareTo(key2), false);
		}
	}
	
	/// <summary>
	/// The menu is built in Start, so the saved sort choice is applied only once the component is
	/// active in a scene.
	/// </summary>
	void Start()
	{
		BuildSortMenu();
	}

	public void SetData(List<cHeroInfo> hero_list)
	{
		mHeroList = hero_list;

		// Sorts in place before splitting, so both split lists start in the chosen order without
		// sorting them again.
		if(mLastCompare != null)
			mHeroList.Sort(mLastCompare);

		SetNormalHeroList();
		SetEvoHeroList();
	}

	/// <summary>
	/// Scans mHeroList in order, so the copy keeps the current sort order. SetData must have run
	/// first or mHeroList is null.
	/// </summary>
	void SetNormalHeroList()
	{
		mNormalHeroList = new List<cHeroInfo>();
		for( int i = 0 ; i < mHeroList.Count ; i ++ )
		{
			if( mHeroList[i].OnlyType != DataHero.OnlyType.Evolution )
			{
				mNormalHeroList.Add( mHeroList[i] );
			}
		}
	}

	void SetEvoHeroList()
	{
		mEvoHeroList = new List<cHeroInfo>();
		for( int i = 0 ; i < mHeroList.Count ; i ++ )
		{
			if( mHeroList[i].OnlyType == DataHero.OnlyType.Evolution )
			{
				mEvoHeroList.Add( mHeroList[i] );
			}
		}
	}

	void BuildSortMenu()
	{
		// Array position is the menu index saved in preferences, so reordering or inserting
		// entries changes which sort a stored index restores. The Str, Def and Hp handlers are not
		// listed here.
		cUISortMenu.tSortData[] data = new cUISortMenu.tSortData[]
		{
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_NEW"), SortMenuNew),
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_NAME"	), SortMenuName),
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_GRADE"	), SortMenuGrade),
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_LEVEL"	), SortMenuLevel),
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_ENCHANT"	), SortMenuEnchant),
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_ATTRIBUTE_FIRE"	), SortMenuAttributeFire),
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_ATTRIBUTE_WATER"	), SortMenuAttributeWater),
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_ATTRIBUTE_WOOD"	), SortMenuAttributeWood),
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_ATTRIBUTE_DARK"	), SortMenuAttributeDark),
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_ATTRIBUTE_LIGHT"	), SortMenuAttributeLight),
		};

		// Restores the saved index. Each later click writes the new index back under the same key.
		SortMenu.MakeMenu(data, cCustomPrefs.GetInt(PlayerPrefsString.GetSelectMenuIndex()));
		SortMenu.SelectMenuClickCallback = (int select_index) =>
		{
			cCustomPrefs.SetInt(PlayerPrefsString.GetSelectMenuIndex(), select_index);
		};
	}

	/// <summary>
	/// Rebuilds the visible list for the given group type from whichever split list ScrollType
	/// selects. Init receives the count and a fill callback that binds each item to
	/// hero_list[index]. The callback captures that list and type, so items filled later still read
	/// this call's data.
	/// </summary>
	public void BuildScrollView(cUIHeroManagementController.tHeroManagementGroupData.EType type)
	{
		mCurrentType = type;
		List<cHeroInfo> hero_list = GetScrollHeroList();
		
		// 스크롤 뷰 포지션 기억해 두기
		float cached_ratio = HeroListScrollView.ScrollRatio;
		
		mItemList = HeroListScrollView.Init(hero_list.Count, (item, index) =>
		{
			cUIHeroManagementHeroListItem list_item = item.Target.GetComponent<cUIHeroManagementHeroListItem>();
			list_item.SetData(hero_list[index]);
			list_item.BuildUI(type);

			// Only the item equal to mSelectListItem opens its detail view; all others are told to
			// hide it.
			list_item.ShowDetailUI(mSelectListItem != null && mSelectListItem == list_item);
			list_item.SetGroupTie(type);

			if (OnUpdateHeroListItemCallback != null)
				OnUpdateHeroListItemCallback(list_item, list_item.Hero);
		});

		// Puts back the ratio read before Init so the rebuild does not move the user's scroll
		// position.
		HeroListScrollView.ScrollRatio = cached_ratio;

		// Rewires every item's callbacks on each rebuild so they route through this component's
		// delegates, then applies the group tie for the new type.
		for (int i = 0; i < mItemList.Count; ++i )
		{
			cUIHeroManagementHeroListItem item = mItemList[i].Target.GetComponent<cUIHeroManagementHeroListItem>();
			item.OnSelectCallback = SelectHeriListItemCallback;
			item.IsActiveTieCallback = IsActiveTieHero;
			item.IsActiveSubTieCallback = IsActiveSubTieHero;
			item.GroupTieNameCallback = GetGroupTieNameHero;

			item.SetGroupTie(type);
		}

		HeroListScrollView.ResetPosition();
	}

	/// <summary>
	/// Returns the shared list objects, not copies, so the fill callback sees any later sort of
	/// them. mHeroList is returned only for a ScrollType outside the two enum members.
	/// </summary>
	List<cHeroInfo> GetScrollHeroList()
	{
		switch( ScrollType )
		{
			case eScrollType.Normal:		return mNormalHeroList;
			case eScrollType.Evo:			return mEvoHeroList;
		}

		return mHeroList;
	}


	public void SetHeroSlotCount()
	{
		// Current count comes from the user's mercenary collection, not from the length of the
		// displayed list.
		CurHeroSlot.text = GlobalData.Instance.UserInfo.mMercenaries.Count.ToString();
		MaxHeroSlot.text = GlobalData.Instance.UserInfo.mMaxHeroSlot.ToString();
	}



	/// <summary>
	/// Resets every item, reapplies the group tie for the last type, and leaves multi-fire mode.
	/// </summary>
	public void MakeDefault()
	{
		if (mItemList == null)
			return;

		for (int i = 0; i < mItemList.Count; ++i)
		{
			cUIHeroManagementHeroListItem item = mItemList[i].Target.GetComponent<cUIHeroManagementHeroListItem>();
			item.MakeDefault();
			item.SetGroupTie(mCurrentType);
		}

		SetMultiFireMode(false);
	}

	/// <summary>
	/// Unlike MakeDefault, this resets items without reapplying the group tie and turns multi-fire
	/// mode on.
	/// </summary>
	public void DefaultMultiFire()
	{
		if (mItemList == null)
			return;

		for (int i = 0; i < mItemList.Count; ++i)
		{
			cUIHeroManagementHeroListItem item = mItemList[i].Target.GetComponent<cUIHeroManagementHeroListItem>();
			item.MakeDefault();
		}

		SetMultiFireMode( true );
	}
	
	/// <summary>
	/// Each item is given the number and decides for itself how to react; nothing is selected if
	/// the list is empty.
	/// </summary>
	public void SelectHero(int hero_no)
	{
		if (mItemList == null)
			return;
		
		for (int i = 0; i < mItemList.Count; ++i)
		{
			cUIHeroManagementHeroListItem item = mItemList[i].Target.GetComponent<cUIHeroManagementHeroListItem>();
			item.SelectHero(hero_no);
		}
	}

	/// <summary>
	/// Sums the sell cost of each listed hero looked up from the user's data. An empty list gives
	/// 0.
	/// </summary>
	public int GetMultiFireCost(List<int> hero_no_list)
	{
		int cost = 0;
		
		cUserInfo UserInfo = GlobalData.Instance.UserInfo;

		for (int i = 0; i < hero_no_list.Count; ++i)
		{
			cHeroInfo hero = UserInfo.GetHero(hero_no_list[i]);
			cost += hero.getSellCost();
		}
		
		return cost;
	}

	public void SetMultiFireCost(int cost, int count)
	{
		MultiFireUI.UpdateCost( cost );
		// The limit 10 matches the one passed to MultiFireUI.Init in SetMultiFireMode; both
		// literals must change together.
		MultiFireUI.UpdateCount( count , 10 );
	}

	/// <summary>
	/// Shows the normal buttons or the multi-fire button, never both, toggles the multi-fire panel,
	/// and plays the named clip. Both clip names must exist on this object's Animation component.
	/// </summary>
	public void SetMultiFireMode( bool tf )
	{
    	Buttons.SetActive(!tf);
    	MultiFireButton.SetActive(tf);

		MultiFireUI.gameObject.SetActive( tf );

	
		if( tf )
		{
			MultiFireUI.Init( 10 );
			string animName = "Multi_Fire";
			GetComponent<Animation>().Play(animName);
		}
		else
		{
			string animName = "Multi_Fire_off";
			GetComponent<Animation>().Play(animName);
		}
	}

	/// <summary>
	/// Wrappers handed to list items; they return false or an empty string when the controller has
	/// not assigned the matching delegate.
	/// </summary>
	private bool IsActiveTieHero(int hero_no, params int[] param)
	{
		if (IsActiveTieCallback != null)
			return IsActiveTieCallback(hero_no, param);

		return false;
	}

	private bool IsActiveSubTieHero(cUIHeroManagementController.tHeroManagementGroupData.EType group_type, int hero_no)
	{
		if (IsActiveSubTieCallback != null)
			return IsActiveSubTieCallback(group_type, hero_no);

		return false;
	}

	private string GetGroupTieNameHero(int hero_no, params int[] param)
	{
		if (GroupTieNameCallback != null)
			return GroupTieNameCallback(hero_no, param);
		return string.Empty;
	}

	private void SelectHeriListItemCallback(cUIHeroManagementHeroListItem list_item, cHeroInfo hero)
	{
		if (OnHeroListItemSelectCallback != null)
		{
			OnHeroListItemSelectCallback(list_item, hero);
		}
	}

	void OnMultiFireStartButton()
	{
		if( OnMultiFireStartCallback != null )
			OnMultiFireStartCallback();
	}
	
	/// <summary>
	/// The flag tells the controller whether the action was a cancel: false here for confirm, true
	/// in the cancel handler below.
	/// </summary>
	private void OnMultiFireButton()
	{
		if (OnMultiFireCallback != null)
			OnMultiFireCallback(false);
	}

	private void OnMultiFireCancelButton()
	{
		if (OnMultiFireCallback != null)
			OnMultiFireCallback(true);
	}

	void OnBuyHeroInvenButton()
	{
		if( OnBuyHeroInvenCallback != null )
			OnBuyHeroInvenCallback();
	}


	/// <summary>
	/// Switches to the normal list, sets the auto-sell manager to the normal type, shows the
	/// auto-fire button if it is assigned, and rebuilds.
	/// </summary>
	void OnNormalHeroScroll()
	{
		SetScrollType( eScrollType.Normal );

		// 용병   분류 > 일반 용병 판매
		cAutoSellAndRegisterManager.Instance.SetHeroSellType( cAutoSellAndRegisterManager.EHeroSellType.Normal );

		if( AutoFireButton != null )
			AutoFireButton.SetActive( true );

		RefreshList();
	}

	/// <summary>
	/// Evolution counterpart: selects the evo list and evolution sell type, and hides the auto-fire
	/// button.
	/// </summary>
	void OnEvoHeroScroll()
	{
		SetScrollType( eScrollType.Evo );

		cAutoSellAndRegisterManager.Instance.SetHeroSellType( cAutoSellAndRegisterManager.EHeroSellType.Evolution );
		if( AutoFireButton != null )
			AutoFireButton.SetActive( false );

		RefreshList();
	}

	/// <summary>
	/// With a comparer set, SetData must have run first, because the split lists are sorted
	/// directly and would otherwise be null. Without one, the lists are shown in their existing
	/// order.
	/// </summary>
	public void RefreshList()
	{
		// 새로고침을 하는 경우 sort 했던걸 다시해야 함.
		if(mLastCompare != null)
		{
			mHeroList.Sort(mLastCompare);
			mNormalHeroList.Sort(mLastCompare);
			mEvoHeroList.Sort(mLastCompare);
		}

		BuildScrollView( mCurrentType );
		SetHeroSlotCount();
	}

	/// <summary>
	/// Each menu handler swaps in a fresh comparer carrying the chosen direction and rebuilds
	/// immediately; the data argument is not used.
	/// </summary>
	void SortMenuNew(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mLastCompare = new CompareNew(align);
		RefreshList();
	}
	void SortMenuName(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mLastCompare = new CompareName(align);
		RefreshList();
	}
	void SortMenuStr(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mLastCompare = new CompareStr(align);
		RefreshList();
	}
	void SortMenuDef(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mLastCompare = new CompareDef(align);
		RefreshList();
	}
	void SortMenuHp(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mLastCompare = new CompareHp(align);
		RefreshList();
	}
	void SortMenuGrade(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mLastCompare = new CompareGrade(align);
		RefreshList();
	}
	void SortMenuLevel(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mLastCompare = new CompareLevel(align);
		RefreshList();
	}
	void SortMenuEnchant(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mLastCompare = new CompareEnchant(align);
		RefreshList();
	}
	void SortMenuAttributeFire(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mLastCompare = new CompareAttributeFire(align);
		RefreshList();
	}
	void SortMenuAttributeWater(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mLastCompare = new CompareAttributeWater(align);
		RefreshList();
	}
	void SortMenuAttributeWood(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mLastCompare = new CompareAttributeWood(align);
		RefreshList();
	}
	void SortMenuAttributeDark(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mLastCompare = new CompareAttributeDark(align);
		RefreshList();
	}
	void SortMenuAttributeLight(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mLastCompare = new CompareAttributeLight(align);
		RefreshList();
	}
}
