/*
 * Shows one trade-shop slot. setData stores the user, the slot's table form and its server slot
 * record, then TargetUpdateUI fills the row. The price icon comes from the trade item, and the
 * thumbnail atlas is chosen from the icon name. The sold-out marker follows the slot's is_buy
 * flag. Title and description both get the target's name, looked up in the item, equip or hero
 * table according to target_type, and buying is left to subclasses through doBuyShopItem.
 */
using UnityEngine;
using LitJson;

public abstract class cTradeShopListBase : cUIScrollListBase
{
	/// <summary>
	/// These are the values compared against mForm.target_type in TargetUpdateUI; any other value
	/// leaves the title and description labels as they were.
	/// </summary>
	public const int TARGET_TYPE_ITEM = 1;
	public const int TARGET_TYPE_EQUIP = 2;
	public const int TARGET_TYPE_HERO = 3;

	public delegate void DelegateTradeShopList();
	public DelegateTradeShopList OnBuyComplete;
	private cUserInfo mUser;
	public UnityEngine.GameObject mBtnInfoDetailObject;
	public UILabel mLblTitle;
	public UILabel mLblDesc;
	public UISprite mSprThumbnail;
	public UISprite mSprBtnIcon;
	public UISprite mSprBtnBG;
	public UILabel mLblBtnCost;
	public UIAtlas ThumNailAtlas1;
	public UIAtlas ThumNailAtlas2;
	public UISprite mSprSellComplete;

	protected cShopSlotInfoBase mSlotData;

	public DataFormTradeShop mForm;

	private int mPos;
	private string mProductCode;
	private int mKRW;

	public virtual void setData(int pos, DataFormTradeShop form, cShopSlotInfoBase slot_data)
	{
		mUser = GlobalData.Instance.UserInfo;
		this.mForm = form;
		this.mSlotData = slot_data;
		this.mPos = pos;

		TargetUpdateUI();
	}

	protected virtual void TargetUpdateUI()
	{
		DataFormItem price_item = GameData.Instance.mItems.Get(mForm.trade_item_no);

		mSprBtnIcon.spriteName = price_item.icon;
		// Icons whose name contains "cs2_" use the second atlas and all others use the first; if
		// that atlas field is null, the sprite keeps whatever atlas it already has.
		if(mForm.icon.Contains("cs2_"))
		{
			if(ThumNailAtlas2 != null)
			{
				mSprThumbnail.atlas = ThumNailAtlas2;
			}
		}
		else
		{
			if(ThumNailAtlas1 != null)
			{
				mSprThumbnail.atlas = ThumNailAtlas1;
			}
		}
		mSprThumbnail.spriteName = mForm.icon;
		mLblBtnCost.text = Util.getValueWithCommaToString(mForm.cost);

		mBtnInfoDetailObject.SetActive(false);

		// Only is_buy == 1 counts as sold, the same test the subclass uses to refuse a purchase.
		mSprSellComplete.gameObject.SetActive(mSlotData.is_buy == 1);

		switch(mForm.target_type)
		{
			case TARGET_TYPE_ITEM: {
					DataFormItem item = GameData.Instance.mItems.Get(mForm.target_info_no);
					UpdateUIForItem(item);
				}
				break;
			case TARGET_TYPE_EQUIP: {
					DataFormEquip item = GameData.Instance.mEquip.Get(mForm.target_info_no);
					UpdateUIForEquip(item);
				}
				break;
			case TARGET_TYPE_HERO: {
					DataFormHero item = GameData.Instance.mHeros.GetHero(mForm.target_info_no);
					UpdateUIForHero(item);
				}
				break;
		}
	}
	private void UpdateUIForItem(DataFormItem data)
	{
		mLblTitle.text = data.name;
		mLblDesc.text = data.name;
	}
	private void UpdateUIForEquip(DataFormEquip data)
	{
		mLblTitle.text = data.mName;
		mLblDesc.text = data.mName;
	}
	private void UpdateUIForHero(DataFormHero data)
	{
		mLblTitle.text = data.name;
		mLblDesc.text = data.name;
	}
	protected abstract void doBuyShopItem();
}
