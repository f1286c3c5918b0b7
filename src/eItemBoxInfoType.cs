// Column indexes of the item_box_info table, as DBReaderItemBoxInfo reads them (4 columns).
public enum eItemBoxInfoType
{
	ITEM_BOX_INFO_NO,
	TARGET_TYPE,
	TARGET_INFO_NO,
	TARGET_CNT,
}
