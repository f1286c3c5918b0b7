// Choice-coupon contents: the rewards a player may pick from for one item, in table order.
using System.Collections.Generic;

public class DataGachaSelect : IZenreroData
{
	private List<DataFormGachaSelect> mList = new List<DataFormGachaSelect>();

	public bool Add(DataFormGachaSelect form)
	{
		mList.Add(form);
		return true;
	}

	public List<DataFormGachaSelect> ToListByItemInfoNo(int item_info_no)
	{
		List<DataFormGachaSelect> list = new List<DataFormGachaSelect>();
		for (int i = 0; i < mList.Count; i++)
		{
			if (mList[i].item_info_no == item_info_no) list.Add(mList[i]);
		}
		return list;
	}

	public void Format()
	{
		mList = new List<DataFormGachaSelect>();
	}
}
