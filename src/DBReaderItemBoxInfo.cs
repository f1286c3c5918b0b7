/*
 * Turns four-column item_box_info rows into DataFormItemBoxInfo entries of DataItemBoxInfo, each
 * holding an item box number with one target type, target number and count. Any non-integer cell
 * makes int.Parse throw.
 */
using UnityEngine;

public class DBReaderItemBoxInfo : DBReader<DataItemBoxInfo>
{
	public DBReaderItemBoxInfo(DataItemBoxInfo data) : base(data) { }

	public override string file_name { get { return "item_box_info"; } }

    protected override bool MakeData(string[] arr)
	{
		if (arr.Length != 4)
		{
			ShowLengthError(arr);
			return false;
		}

		DataFormItemBoxInfo form = new DataFormItemBoxInfo();
		form.item_box_info_no	= int.Parse(arr[(int)eItemBoxInfoType.ITEM_BOX_INFO_NO]);
		form.target_type		= int.Parse(arr[(int)eItemBoxInfoType.TARGET_TYPE]);
		form.target_info_no		= int.Parse(arr[(int)eItemBoxInfoType.TARGET_INFO_NO]);
		form.target_cnt			= int.Parse(arr[(int)eItemBoxInfoType.TARGET_CNT]);

		return mData.Add(form);
	}
}
