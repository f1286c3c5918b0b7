// Hero upgrade (strengthen) material picker: the chosen strengthen stones by item number, and the slots they fill.
using System.Collections.Generic;

public class cHeroUpgradeController
{
	const int MAX_SLOT_COUNT = 6;

	public class tMaterialData
	{
		public int item_no;
		public int item_info_no;
		public int item_grade;
		public int item_cnt;

		public tMaterialData(int no, int info_no, int grade, int cnt)
		{
			item_no = no;
			item_info_no = info_no;
			item_grade = grade;
			item_cnt = cnt;
		}
	}

	cSubject mNotifier = new cSubject();
	Dictionary<int, tMaterialData> mMaterialList = new Dictionary<int, tMaterialData>();

	public void AddObserver(IObserver observer)	{ mNotifier.Attach(observer); }
	public void ClearObserver()					{ mNotifier.Clear(); }

	public Dictionary<int, tMaterialData> MaterialList { get { return mMaterialList; } }

	public tMaterialData GetMaterialData(int item_no)
	{
		tMaterialData data;
		return mMaterialList.TryGetValue(item_no, out data) ? data : null;
	}

	/// <summary>
	/// Adds to an existing entry or creates one; grade and info number are only taken on creation.
	/// </summary>
	public void InsertItem(int item_no, int item_info_no, int item_grade, int item_cnt)
	{
		tMaterialData data = GetMaterialData(item_no);
		if (data != null)
			data.item_cnt += item_cnt;
		else
			mMaterialList.Add(item_no, new tMaterialData(item_no, item_info_no, item_grade, item_cnt));

		mNotifier.Notify(new cHeroUpgradeMaterialItemParam(item_no, true));
	}

	/// <summary>
	/// Lowers the count, not below zero; the entry stays. Unknown items send no notice.
	/// </summary>
	public void DeleteItem(int item_no, int item_cnt)
	{
		tMaterialData data = GetMaterialData(item_no);
		if (data == null)
			return;

		data.item_cnt = System.Math.Max(0, data.item_cnt - item_cnt);
		mNotifier.Notify(new cHeroUpgradeMaterialItemParam(item_no, false));
	}

	/// <summary>
	/// Slots a count of one grade fills: 10 per slot for grade 0 (C) and 1 (B), 5 for 2 (A),
	/// 2 for 3 (S), one item per slot above that; 0 for no items.
	/// </summary>
	public int GetSlotCount(int material_grade, int material_cnt)
	{
		if (material_cnt <= 0)
			return 0;

		int limit;
		switch (material_grade)
		{
			case 0:
			case 1:		limit = 10;	break;
			case 2:		limit = 5;	break;
			case 3:		limit = 2;	break;
			default:	limit = 1;	break;
		}
		return ((material_cnt - 1) / limit) + 1;
	}

	int GetNeedSlotCount()
	{
		int count = 0;
		foreach (KeyValuePair<int, tMaterialData> item in mMaterialList)
			count += GetSlotCount(item.Value.item_grade, item.Value.item_cnt);
		return count;
	}

	/// <summary>
	/// True when the stones fit the MAX_SLOT_COUNT slots after the add (with all slots used, only
	/// a chosen stone may grow within its last slot) and no more are chosen than the user owns.
	/// </summary>
	public bool IsPossibleInsertItem(int item_no, int item_cnt)
	{
		cItemInfo user_item = GlobalData.Instance.UserInfo.GetItem(item_no);
		if (user_item == null)
			return false;

		tMaterialData data = GetMaterialData(item_no);
		int chosen = data == null ? 0 : data.item_cnt;
		int grade = data == null ? user_item.mForm.grade : data.item_grade;

		int need = GetNeedSlotCount() + GetSlotCount(grade, chosen + item_cnt) - GetSlotCount(grade, chosen);
		if (need > MAX_SLOT_COUNT)
			return false;

		return user_item.mCount >= chosen + item_cnt;
	}

	public int GetTotalMaterialItemCount()
	{
		int count = 0;
		foreach (KeyValuePair<int, tMaterialData> item in mMaterialList)
			count += item.Value.item_cnt;
		return count;
	}

	/// <summary>
	/// Each entry as [item_no, count], in dictionary order; zero-count entries are kept.
	/// </summary>
	public int[][] GetMaterialListToArray()
	{
		List<int[]> material_list = new List<int[]>();
		foreach (KeyValuePair<int, tMaterialData> item in mMaterialList)
			material_list.Add(new int[] { item.Value.item_no, item.Value.item_cnt });
		return material_list.ToArray();
	}

	/// <summary>
	/// Clears all chosen stones and tells observers to show plain owned counts.
	/// </summary>
	public void Reset()
	{
		mMaterialList.Clear();
		mNotifier.Notify(new cHeroUpgradeMaterialResetParam());
	}
}
