// Column indexes of the item_exchange_info table, as DBReaderItemExchangeInfo reads them (8 columns).
public enum eItemExchangeInfoType
{
	ITEM_EXCHANGE_INFO,
	ITEM_EXCHANGE_TYPE,
	MATERIAL_ITEM_INFO_NO,
	MATERIAL_ITEM_CNT,
	TARGET_TYPE,
	TARGET_INFO_NO,
	TARGET_CNT,
	WORLD_NO,
}
