/*
 * Holds one reward entry: its kind, a count and an optional item form. It maps the kind to an icon
 * sprite name and a localized label. TotalCount gives the amount to show, which is the count times
 * the item's per-unit amount when an item form is present. AddCount changes the count in place.
 */
using System;

[Serializable]
public class cRewardMultiData
{
	/// <summary>
	/// The first member is pinned to 1, so GOLD=1, STAR=2 and so on up to DRGNORB=8. Other popups
	/// cast these to int and compare them with raw target_type values.
	/// </summary>
	public enum RewardType {
		GOLD = 1,
		STAR,
		AP,
		HONOR,
		HERO,
		HERO_CARD,
		ETC,
		DRGNORB
	}

	private RewardType mType;
	private int mCount;
	private DataFormItem mItemData;
	
	public cRewardMultiData(RewardType reward_type, 
	                        int count, DataFormItem item_data)
	{
		mType = reward_type;
		mCount = count;
		mItemData = item_data;
	}
	
	public RewardType Type { get { return mType; } }
	
	public int Count { get { return mCount; } }

	public DataFormItem ItemData { get { return mItemData; } }
	
	/// <summary>
	/// With an item form, count 3 and item_amount 10 give 30. With no form the count itself is
	/// returned.
	/// </summary>
	public int TotalCount {
		get {
			if(mItemData == null)
			{
				return Count;
			}
			
			int amount = ItemData.item_amount * Count;
			
			return amount;
		}
	}
	
	public void AddCount(int add_count) { mCount += add_count; }

	/// <summary>
	/// HERO has no case of its own, so it falls to default and gets an empty name. ETC takes the
	/// icon from the item form, or empty when there is none.
	/// </summary>
	public string GetIconName()
	{
		switch (Type)
		{
		case RewardType.GOLD:
			return "Icon_03";
		case RewardType.STAR:
			return "Icon_04";
		case RewardType.AP:
			return "Icon_05";
		case RewardType.HONOR:
			return "Icon_43";
		case RewardType.HERO_CARD:
			return "Icon_44";
		case RewardType.DRGNORB:
			return "Icon_876";
		case RewardType.ETC:
			if (ItemData != null)
				return ItemData.icon;
			else
				return string.Empty;
		default:
			return string.Empty;
		}
	}
	
	/// <summary>
	/// The cases match GetIconName. Fixed kinds use localized string keys, while ETC uses the item
	/// form's own name.
	/// </summary>
	public string GetName()
	{
		switch (Type)
		{
		case RewardType.GOLD:
			return DataString.Get("UI_LABEL_SHOP_GOLD");
		case RewardType.STAR:
			return DataString.Get("UI_LABEL_SHOP_STAR");
		case RewardType.AP:
			return DataString.Get("UI_LABEL_SHOP_AP");
		case RewardType.HONOR:
			return DataString.Get("UI_LABEL_HONOR");
		case RewardType.HERO_CARD:
			return DataString.Get("UI_LABEL_HERO_CARD");
		case RewardType.DRGNORB:
			return DataString.Get("UI_LABEL_SHOP_DRAGONORB");
		case RewardType.ETC:
			if (ItemData != null)
				return ItemData.name;
			else
				return string.Empty;
		default:
			return string.Empty;
		}
	}
}
