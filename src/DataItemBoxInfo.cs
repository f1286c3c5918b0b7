// Item box contents: each row is one target a box item gives, in table order.
using System.Collections.Generic;

public class DataItemBoxInfo : IZenreroData
{
	private List<DataFormItemBoxInfo> mList = new List<DataFormItemBoxInfo>();

	public bool Add(DataFormItemBoxInfo form)
	{
		mList.Add(form);
		return true;
	}

	/// <summary>
	/// Contents of the box item item_info_no; an empty list when it is no box.
	/// </summary>
	public List<DataFormItemBoxInfo> ToListByItemInfoNo(int item_info_no)
	{
		List<DataFormItemBoxInfo> list = new List<DataFormItemBoxInfo>();
		for (int i = 0; i < mList.Count; i++)
		{
			if (mList[i].item_box_info_no == item_info_no) list.Add(mList[i]);
		}
		return list;
	}

	public void Format()
	{
		mList = new List<DataFormItemBoxInfo>();
	}
}
