using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The monster book scene: heroes by battle type, equipment by kind and the hero sets with their
/// rewards, one tab each. A hero or equipment row's index is its group times mDividValue plus its
/// row in the group, row 0 being the group's title (cUIMonBookItem_All, cUIMonBookEquipItem_All).
/// </summary>
public class cMonBook : SceneManager
{
	public static int mDividValue = 100;

	public const int _dHERO = 0;
	public const int _dEQUIP = 1;
	public const int _dSET = 2;
	public const int _dMAX = 3;

	public UIDraggablePanel2 mHeroScrollView;
	public UIDraggablePanel2 mEquipScrollView;
	public UIDraggablePanel2 mSetScrollView;
	public GameObject[] mTabOn = new GameObject[_dMAX];
	public GameObject[] mNewIcons = new GameObject[_dMAX];
	public GameObject mTopInfoObject;

	private List<int> mHeroRows;
	private List<int> mEquipRows;
	private List<DataFormMonBook> mSets;

	public override void Start()
	{
		base.Start();

		Util.makeTopAdd(mTopInfoObject, MoneyCostType.HONOR, true, true, MoneyCostType.AP);

		BuildHeroList();
		BuildEquipList();
		BuildSetList();
		SetTab(_dHERO);

		ScreenLock.Instance.LockWithoutImg();
		LocalDefine.WaitFrameDrop(delegate
		{
			ScreenLock.Instance.UnLock();
			this.CreateFinished();
		});
	}

	/// <summary>
	/// Heroes in the book's order of groups (fire, water, wood, special, light), as the rows count
	/// them: a title row, then one row per button row of the group's heroes.
	/// </summary>
	void BuildHeroList()
	{
		int[] counts = new int[5];
		foreach (KeyValuePair<int, DataFormHero> kv in GameData.Instance.mHeros.list)
		{
			if (kv.Value.heroInfoNo >= 10000 || kv.Value.monbook_sort_no == 0)
				continue;
			switch (kv.Value.battleType)
			{
				case 3: counts[0]++; break;
				case 1: counts[1]++; break;
				case 2: counts[2]++; break;
				case 4: counts[3]++; break;
				default: counts[4]++; break;
			}
		}
		mHeroRows = MakeRows(counts, mHeroScrollView.Template.GetComponent<cUIMonBookItem_All>().mMonBookItemBtn.Length);
		mHeroScrollView.Init(mHeroRows.Count, delegate(UIListItem item, int index)
		{
			item.Target.GetComponent<cUIMonBookItem_All>().setData(mHeroRows[index]);
		});
	}

	/// <summary>
	/// Equipment by kind (weapon, armor, accessory), counted as the rows count them.
	/// </summary>
	void BuildEquipList()
	{
		int[] counts = new int[3];
		foreach (KeyValuePair<int, DataFormEquip> kv in GameData.Instance.mEquip.list)
		{
			switch (kv.Value.mType)
			{
				case (int)cEquipInfo.EType.Weapon:
				case 3:
					counts[0]++;
					break;
				case (int)cEquipInfo.EType.Armor:
					counts[1]++;
					break;
				case (int)cEquipInfo.EType.Accessory:
					counts[2]++;
					break;
			}
		}
		mEquipRows = MakeRows(counts, mEquipScrollView.Template.GetComponent<cUIMonBookEquipItem_All>().mImgBtnList.Length);
		mEquipScrollView.Init(mEquipRows.Count, delegate(UIListItem item, int index)
		{
			item.Target.GetComponent<cUIMonBookEquipItem_All>().setData(mEquipRows[index]);
		});
	}

	void BuildSetList()
	{
		mSets = GameData.Instance.mMonBook.ToListBySortNo();
		mSetScrollView.Init(mSets.Count, delegate(UIListItem item, int index)
		{
			item.Target.GetComponent<cUIMonBookSetItem>().setData(mSets[index]);
		});
	}

	/// <summary>
	/// The row indexes of the groups that have entries: the title row, then ceil(count / per_row)
	/// rows; e.g. 10 heroes of group 1 at 9 a row give 100, 101, 102.
	/// </summary>
	List<int> MakeRows(int[] counts, int per_row)
	{
		List<int> rows = new List<int>();
		for (int group = 0; group < counts.Length; group++)
		{
			if (counts[group] == 0)
				continue;
			int lines = (counts[group] + per_row - 1) / per_row;
			for (int line = 0; line <= lines; line++)
				rows.Add(group * mDividValue + line);
		}
		return rows;
	}

	void SetTab(int tab)
	{
		mHeroScrollView.gameObject.SetActive(tab == _dHERO);
		mEquipScrollView.gameObject.SetActive(tab == _dEQUIP);
		mSetScrollView.gameObject.SetActive(tab == _dSET);
		for (int i = 0; i < _dMAX; i++)
			mTabOn[i].SetActive(i == tab);
		UpdateNewIcon();
	}

	void UpdateNewIcon()
	{
		mNewIcons[_dHERO].SetActive(cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Monbook, new int[] { (int)cNavNewContentManager.EMonbookType.Hero }));
		mNewIcons[_dEQUIP].SetActive(cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Monbook, new int[] { (int)cNavNewContentManager.EMonbookType.Equip }));
		mNewIcons[_dSET].SetActive(cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Monbook, new int[] { (int)cNavNewContentManager.EMonbookType.SetHero }));
	}

	public override void onResume()
	{
		base.onResume();
		UpdateNewIcon();
	}

	void doHero()
	{
		SetTab(_dHERO);
	}

	void doEquip()
	{
		SetTab(_dEQUIP);
	}

	void doSet()
	{
		SetTab(_dSET);
	}

	void doBack()
	{
		SceneChanger.LoadLevelPrev();
	}
}
