/*
 * One row of the inventory list. SetData stores an item and fills the icon, name, new marker,
 * count and grade badge according to the item's group. A click clears the item's new mark and
 * hands the item to ClickItemCallback. Hero pieces and some materials show the held count against
 * the count needed to exchange.
 */
using UnityEngine;

public class cUIInventoryListItem : cUIScrollListBase
{
	public delegate void InventoryItemDelegate(cItemInfo item_info);

	public cUIInventoryListItem.InventoryItemDelegate ClickItemCallback;

	[SerializeField]
	public UISprite BG;

	[SerializeField]
	public UISprite Icon;

	[SerializeField]
	public UISprite Grade;

	[SerializeField]
	public UILabel Name;

	[SerializeField]
	public UILabel Count;

	[SerializeField]
	public GameObject NewIcon;

	[SerializeField]
	public GameObject PossibleExchange;

	private cItemInfo mItemInfo;

	public cItemInfo ItemInfo
	{
		get
		{
			return this.mItemInfo;
		}
	}

	public void SetData(cItemInfo item)
	{
		this.mItemInfo = item;
		this.UpdateUI();
	}

	/// <summary>
	/// Returns 0 when the row is filled, -1 for a hero piece with no exchange entry and -2 for a
	/// plunder material with no exchange entry; SetData ignores the value.
	/// </summary>
	private int UpdateUI()
	{
		this.Icon.spriteName = this.mItemInfo.mForm.icon;
		this.Name.text = this.mItemInfo.mForm.name;
		int needCount = 0;
		this.NewIcon.SetActive(cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Item, new int[]
		{
			this.mItemInfo.mItemNo
		}));
		switch (this.mItemInfo.ItemGroupType)
		{
		case cItemInfo.EItemGroupType.HERO_PIECE:
		{
			cExchangeItemInfoList.cExchangeItemInfo exchangeInfoItem = GlobalData.Instance.mHeroPieceExchangeInfo.GetExchangeInfoItem(this.mItemInfo.mItemInfoNo);
			// needCount is -1 when there is no exchange entry, so 4 held then shows "4 / -1".
			needCount = ((exchangeInfoItem == null) ? -1 : exchangeInfoItem.material_item_cnt);
			this.Count.text = LocalDefine.GetConcatString(new object[]
			{
				this.mItemInfo.mCount,
				" / ",
				needCount
			});
			if (this.PossibleExchange != null)
			{
				this.PossibleExchange.SetActive(this.mItemInfo.mCount >= needCount);
			}
			if (exchangeInfoItem != null)
			{
				// Only hero pieces set the grade badge from the exchange reward; every other group
				// hides it.
				this.SetUIByRewardType(exchangeInfoItem.target_type, exchangeInfoItem.target_info_no);
			}
			else
			{
				return -1;
			}
			break;
		}
		case cItemInfo.EItemGroupType.STRENGTHEN_STONE:
			this.Grade.gameObject.SetActive(false);
			this.Count.text = this.mItemInfo.mCount.ToString();
			break;
		case cItemInfo.EItemGroupType.MATERIAL:
			this.Grade.gameObject.SetActive(false);
			if (this.mItemInfo.ItemType == cItemInfo.EItemType.PLUNDER)
			{
				// Plunder materials compare against mEvoPieceExchangeInfo; without an entry, the
				// count label is left unchanged.
				cExchangeItemInfoList.cExchangeItemInfo exchangeInfoItem = GlobalData.Instance.mEvoPieceExchangeInfo.GetExchangeInfoItem(this.mItemInfo.mItemInfoNo);
				if (exchangeInfoItem == null)
				{
					return -2;
				}
				this.Count.text = LocalDefine.GetConcatString(new object[]
				{
					this.mItemInfo.mCount,
					" / ",
					exchangeInfoItem.material_item_cnt
				});
			}
			else if (this.mItemInfo.ItemType == cItemInfo.EItemType.SIEGE_MATERIAL)
			{
				// Siege materials compare against the raid weapon whose needed item is this one:
				// 30 held of 50 needed shows "30 / 50" with PossibleExchange off.
				DataFormRaidWeapon dataFormRaidWeapon = GameData.Instance.mRaidWeapon.GetFormByNeedItemInfoNo(this.mItemInfo.mItemInfoNo);
				this.Count.text = LocalDefine.GetConcatString(new object[]
				{
					this.mItemInfo.mCount,
					" / ",
					dataFormRaidWeapon.need_item_count
				});
				if (this.PossibleExchange != null)
				{
					this.PossibleExchange.SetActive(this.mItemInfo.mCount >= dataFormRaidWeapon.need_item_count);
				}
			}
			else
			{
				this.Count.text = this.mItemInfo.mCount.ToString();
			}
			break;
		case cItemInfo.EItemGroupType.JEWEL:
			this.Grade.gameObject.SetActive(false);
			this.Count.text = this.mItemInfo.mCount.ToString();
			break;
		default:
			this.Grade.gameObject.SetActive(false);
			this.Count.text = this.mItemInfo.mCount.ToString();
			break;
		}
		return 0;
	}

	private void SetUIByRewardType(int target_type, int target_info_no)
	{
		// Item rewards hide the grade badge, while equipment and hero rewards show it with the
		// reward's grade. A missing hero form leaves the badge visible with its previous sprite.
		switch (target_type)
		{
		case Types.REWARD_TYPE_ITEM:
			this.Grade.gameObject.SetActive(false);
			break;
		case Types.REWARD_TYPE_EQUIP:
		{
			DataFormEquip dataFormEquip = GameData.Instance.mEquip.Get(target_info_no);
			this.Grade.gameObject.SetActive(true);
			this.Grade.spriteName = cEquipInfo.GetIconGrade(dataFormEquip.mGrade);
			this.Grade.MakePixelPerfect();
			break;
		}
		case Types.REWARD_TYPE_HERO:
		{
			DataFormHero hero = GameData.Instance.mHeros.GetHero(target_info_no);
			this.Grade.gameObject.SetActive(true);
			if (hero != null)
			{
				this.Grade.spriteName = cHeroInfo.GetIconGrade(hero.grade);
				this.Grade.MakePixelPerfect();
			}
			break;
		}
		}
	}

	private void OnClickItem()
	{
		// Clears the new-content mark for this item number before the callback runs; NewIcon
		// itself changes only on the next UpdateUI.
		cNavigationManager.Instance.ReleaseNewContent(cNavNewContentManager.EContent.Item, new int[]
		{
			this.mItemInfo.mItemNo
		});
		if (this.ClickItemCallback != null)
		{
			this.ClickItemCallback(this.mItemInfo);
		}
	}
}
