/*
 * Loads eight-column item_exchange_info rows into DataItemExchangeInfo. Each
 * DataFormItemExchangeInfo pairs a material item and count with a target type, target number and
 * count, plus a world number.
 */
using UnityEngine;

public class DBReaderItemExchangeInfo : DBReader<DataItemExchangeInfo>
{
	public DBReaderItemExchangeInfo(DataItemExchangeInfo data) : base(data) { }

    public override string file_name { get { return "item_exchange_info"; } }

	protected override bool MakeData(string[] arr)
    {
        if (arr.Length != 8)
        {
            ShowLengthError(arr);
            return false;
        }


        DataFormItemExchangeInfo form = new DataFormItemExchangeInfo();
        // All eight fields are read as integers through eItemExchangeInfoType positions, so every
        // cell must hold whole-number text; a blank cell throws rather than reading as zero.
        form.item_exchange_info = int.Parse(arr[(int)eItemExchangeInfoType.ITEM_EXCHANGE_INFO]);
        form.item_exchange_type = int.Parse(arr[(int)eItemExchangeInfoType.ITEM_EXCHANGE_TYPE]);
        form.material_item_info_no = int.Parse(arr[(int)eItemExchangeInfoType.MATERIAL_ITEM_INFO_NO]);
        form.material_item_cnt = int.Parse(arr[(int)eItemExchangeInfoType.MATERIAL_ITEM_CNT]);
        form.target_type = int.Parse(arr[(int)eItemExchangeInfoType.TARGET_TYPE]);
        form.target_info_no = int.Parse(arr[(int)eItemExchangeInfoType.TARGET_INFO_NO]);
        form.target_cnt = int.Parse(arr[(int)eItemExchangeInfoType.TARGET_CNT]);
        form.world_no = int.Parse(arr[(int)eItemExchangeInfoType.WORLD_NO]);


        return mData.Add(form);
    }
}
