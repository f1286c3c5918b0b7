/*
 * A banner cell that keeps its carousel index and shows a shop item's icon and optional
 * description.
 */
using UnityEngine;

public class cUISummonShopBannerListItem : cUIScrollListBase
{
	public UIAtlas BannerAtlas1;
	public UIAtlas BannerAtlas2;
	public UIAtlas BannerAtlas3;
	public UISprite MainBanner;
	public UILabel Desc;

	private int mIndex;
	private DataFormShopItem mShopItemData;

	public int Index
	{
		get { return mIndex; }
	}

	public void SetData(int index, DataFormShopItem shop_item_data)
	{
		mIndex = index;
		mShopItemData = shop_item_data;
		BuildUI();
	}

	private void BuildUI()
	{
		if (mShopItemData == null) return;

		// The atlas is picked by icon name: "cs2_" selects atlas 2, "cs3" atlas 3, and anything
		// else atlas 1; an unassigned atlas keeps the sprite's current one.
		if (mShopItemData.icon.Contains("cs2_"))
		{
			if (BannerAtlas2 != null)
			{
				MainBanner.atlas = BannerAtlas2;
			}
		}
		else if (mShopItemData.icon.Contains("cs3"))
		{
			if (BannerAtlas3 != null)
			{
				MainBanner.atlas = BannerAtlas3;
			}
		}
		else
		{
			if (BannerAtlas1 != null)
			{
				MainBanner.atlas = BannerAtlas1;
			}
		}
		MainBanner.spriteName = mShopItemData.icon;

		// 배너 설명
		if (string.IsNullOrEmpty(mShopItemData.banner_description) || mShopItemData.banner_description == "0")
		{
			// An empty description or "0" hides the label.
			Desc.gameObject.SetActive(false);
		}
		else
		{
			Desc.gameObject.SetActive(true);
			Desc.text = mShopItemData.banner_description;
		}
	}
}
