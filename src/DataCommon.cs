// Shop defines shared by the shop screens: client buy types (client_buy_type), shop group numbers (shop_group_no), lord growth package groups.
public static class DataCommon
{
	// client_buy_type: 0 일반 구매, 1 ~ 7 뽑기
	public enum BUY_SHOP_CLIENT_TYPE
	{
		NORMAL			= 0,
		RARE_HERO_TEN	= 1,	// 영웅뽑기 신화 10연
		RARE_HERO		= 2,	// 영웅뽑기 신화 1회
		NOMAL_HERO_TEN	= 3,	// 영웅뽑기 영웅 10연
		NOMAL_HERO		= 4,	// 영웅뽑기 영웅 1회
		RARE_EQUIP		= 5,	// 무기뽑기 신화 1회
		NORMAL_EQUIP	= 6,	// 무기뽑기 영웅 1회
		RARE_EQUIP_TEN	= 7,
		CHANGE_NICKNAME	= 8,
	}

	// shop_group_no (소환, 골드, 스페셜 = MetaData.tShopListData.EShopGroup)
	public enum BUY_SHOP_GROUP_TYPE
	{
		CALL_CHAR	= (int)MetaData.tShopListData.EShopGroup.Summon,
		CALL_GOLD	= (int)MetaData.tShopListData.EShopGroup.Gold,
		SPECIAL		= (int)MetaData.tShopListData.EShopGroup.Special,
		PACKAGE		= 6,
		BENEFIT		= 7,
	}

	// 영주 성장 패키지 상품 그룹 (101 ~ 103)
	public enum BUY_LORD_GROWTH_GROUP_TYPE
	{
		BEGINNER		= 101,
		INTERMEDIATE	= 102,
		CHALLENGER		= 103,
	}
}
