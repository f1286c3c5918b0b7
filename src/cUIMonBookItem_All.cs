/*
 * Fills one row of a scrolling list from an encoded index: index / 100 picks a battle-type group,
 * and index % 100 picks the group's title row (0) or a page of hero buttons (1 and up). The
 * per-type hero lists and owned counts are static, shared by all rows. They are rebuilt from
 * GameData.Instance.mHeros on first use and whenever a title row is set. setData then sorts the
 * lists and calls updateData, which uses setType to select the list and draw the row.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIMonBookItem_All : cUIScrollListBase
{
	public UILabel mLblTitle;
	public UILabel mLblInfo;
	/// <summary>
	/// Slots per content row; the array length sets the page size, nine unless changed in the
	/// inspector.
	/// </summary>
	public cUIMonBookItemButton[] mMonBookItemBtn = new cUIMonBookItemButton[9];
	public GameObject mTitle;
	public GameObject mButtons;

	public cUIMonBookItem_All ()
	{
	}

	public int mIndex;
	private cBattleType.EBattleType mType;
	private List<DataFormHero> mList;
	static private DataHero mDataHero = null;

	static private List<DataFormHero> mListFire = new List<DataFormHero> ();
	static private List<DataFormHero> mListWater = new List<DataFormHero> ();
	static private List<DataFormHero> mListWood = new List<DataFormHero> ();
	static private List<DataFormHero> mListSpecial = new List<DataFormHero> ();
	static private List<DataFormHero> mListLight = new List<DataFormHero> ();
	static private int mFireCnt = 0;
	static private int mWaterCnt = 0;
	static private int mWoodCnt = 0;
	static private int mSpecialCnt = 0;
	static private int mLightCnt = 0;
	private int mCnt;
	private int mId;

	public void setData (int index)
	{
		this.mIndex = index;
		this.mId = mIndex % 100;

		// Content rows only read lists built by an earlier call; any title row rebuilds all five
		// lists and counts, replacing the shared instances.
		if (mDataHero == null || mId == 0) {
			mDataHero = GameData.Instance.mHeros;
			mListFire = new List<DataFormHero> ();
			mListWater = new List<DataFormHero> ();
			mListWood = new List<DataFormHero> ();
			mListSpecial = new List<DataFormHero> ();
			mListLight = new List<DataFormHero> ();

			mFireCnt = 0;
			mWaterCnt = 0;
			mWoodCnt = 0;
			mSpecialCnt = 0;
			mLightCnt = 0;


			foreach (var hr in mDataHero.list) {
				// Heroes with heroInfoNo of 10000 or more, or a monbook_sort_no of 0, are left out
				// of every list and count.
				if (hr.Value.heroInfoNo >= 10000 || hr.Value.monbook_sort_no == 0)
					continue;
				// battleType 1 to 4 go to water, wood, fire and special; any other value lands in
				// the light list.
				if (hr.Value.battleType == 1) {
					mListWater.Add (hr.Value);
					if (hr.Value.isHave4MonBook)
						mWaterCnt++;
				} else if (hr.Value.battleType == 2) {
					mListWood.Add (hr.Value);
					if (hr.Value.isHave4MonBook)
						mWoodCnt++;
				} else if (hr.Value.battleType == 3) {
					mListFire.Add (hr.Value);
					if (hr.Value.isHave4MonBook)
						mFireCnt++;
				} else if (hr.Value.battleType == 4) {
					mListSpecial.Add (hr.Value);
					if (hr.Value.isHave4MonBook)
						mSpecialCnt++;
				} else {
					mListLight.Add (hr.Value);
					if (hr.Value.isHave4MonBook)
						mLightCnt++;
				}
			}
		}

		// Sorted ascending by monbook_sort_no on every setData call, which fixes which hero each
		// button slot shows.
		mListFire.Sort ((DataFormHero s1, DataFormHero s2) => {
			return s1.monbook_sort_no.CompareTo (s2.monbook_sort_no);
		});
		mListWater.Sort ((DataFormHero s1, DataFormHero s2) => {
			return s1.monbook_sort_no.CompareTo (s2.monbook_sort_no);
		});
		mListWood.Sort ((DataFormHero s1, DataFormHero s2) => {
			return s1.monbook_sort_no.CompareTo (s2.monbook_sort_no);
		});
		mListSpecial.Sort ((DataFormHero s1, DataFormHero s2) => {
			return s1.monbook_sort_no.CompareTo (s2.monbook_sort_no);
		});
		mListLight.Sort ((DataFormHero s1, DataFormHero s2) => {
			return s1.monbook_sort_no.CompareTo (s2.monbook_sort_no);
		});

		updateData ();
	}

	public void updateData ()
	{
		setType ();

		mTitle.SetActive (mId == 0);
		mButtons.SetActive (mId != 0);

		if (mId == 0) {
			mLblInfo.enabled = true;
			switch (mType) {
			case cBattleType.EBattleType.Fire:
				mLblTitle.text = DataString.Get ("UI_LABEL_BATTLE_TYPE_FIRE");
				break;
			case cBattleType.EBattleType.Water:
				mLblTitle.text = DataString.Get ("UI_LABEL_BATTLE_TYPE_WATER");
				break;
			case cBattleType.EBattleType.Wood:
				mLblTitle.text = DataString.Get ("UI_LABEL_BATTLE_TYPE_WOOD");
				break;
			case cBattleType.EBattleType.Special:
				mLblTitle.text = DataString.Get ("UI_LABEL_BATTLE_TYPE_SPECIAL");
				break;
			case cBattleType.EBattleType.Light:
				mLblTitle.text = DataString.Get ("UI_LABEL_BATTLE_TYPE_LIGHT");
				break;
			default:
				mLblTitle.text = string.Empty;
				break;
			}
			// Shows owned count over group size, e.g. 3 owned of 12 heroes.
			mLblInfo.text = "  <9ce123>" + mCnt.ToString () + " <ffffff>/ " + mList.Count.ToString ();
		} else {
			mLblInfo.enabled = false;
			// First list index for this page, e.g. mId 2 with 9 buttons gives m = 9, covering
			// entries 9 to 17; slots past the list end are hidden.
			int m = (mId - 1) * mMonBookItemBtn.Length;
			mButtons.SetActive (true);

			int cnt;

			for (int i = 0; i < mMonBookItemBtn.Length; i++) {
				cnt = m + i;

				if (mList.Count <= m + i) {
					mMonBookItemBtn [i].gameObject.SetActive (false);
					continue;
				} else {
					mMonBookItemBtn [i].gameObject.SetActive (true);
				}


				if (mMonBookItemBtn [i] != null) {
					mMonBookItemBtn [i].setData (mList [cnt]);
				}
			}
		}
	}

	private void setType ()
	{
		// Groups 0 and anything outside 1 to 4 fall back to fire, and this numbering differs from
		// the battleType values used in setData; e.g. index 203 gives group 2 (wood) with mId 3.
		int type = mIndex / 100;
		mType = cBattleType.EBattleType.Fire;
		mList = mListFire;
		mCnt = mFireCnt;

		switch (type) {
		case 1:
			mType = cBattleType.EBattleType.Water;
			mList = mListWater;
			mCnt = mWaterCnt;
			break;
		case 2:
			mType = cBattleType.EBattleType.Wood;
			mList = mListWood;
			mCnt = mWoodCnt;
			break;
		case 3:
			mType = cBattleType.EBattleType.Special;
			mList = mListSpecial;
			mCnt = mSpecialCnt;
			break;
		case 4:
			mType = cBattleType.EBattleType.Light;
			mList = mListLight;
			mCnt = mLightCnt;
			break;
		}
	}
}
