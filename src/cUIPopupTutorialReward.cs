/*
 * Popup that shows a single reward as an item, hero or equipment icon with a name-and-count line.
 * SetData chooses the branch from target_type. Each Set method turns on only the icons for that
 * kind and fills them from game data. The grade icon is shown for heroes and equipment and hidden
 * for items.
 */
using UnityEngine;

public class cUIPopupTutorialReward : PopupBase
{
	public UISprite mSprIconItem;
	public UITexture mSprIconHero;
	public UISprite mSprIconEquip;
	public UISprite mSprIconGrade;
	public UILabel mLblDesc;

	public void SetData(int target_type, int target_info_no, int count)
	{
		// Only types 1, 2 and 3 are handled; any other value changes nothing.
		switch (target_type)
		{
		case 1: // Item
			SetItem(target_info_no, count);
			break;
		case 2: // Hero
			SetHero(target_info_no, count);
			break;
		case 3: // Equip
			SetEquip(target_info_no, count);
			break;
		}
	}

	void SetItem(int item_info_no, int count)
	{
		mSprIconItem.gameObject.SetActive(true);
		mSprIconHero.gameObject.SetActive(false);
		mSprIconEquip.gameObject.SetActive(false);
		mSprIconGrade.gameObject.SetActive(false);

		DataFormItem item = GameData.Instance.mItems.Get(item_info_no);
		
		mSprIconItem.spriteName = item.icon;
		// The count is multiplied by item_amount, so count 2 of an item with amount 5 shows 10.
		mLblDesc.text = DataString.Get("UI_TEXT_REWARD_ITEM_NAME_COUNT", "<>NAME<>", item.name, "<>COUNT<>", (count * item.item_amount));
	}

	void SetHero(int hero_info_no, int count)
	{
		mSprIconItem.gameObject.SetActive(false);
		mSprIconHero.gameObject.SetActive(true);
		mSprIconEquip.gameObject.SetActive(false);
		mSprIconGrade.gameObject.SetActive(true);

		DataFormHero form_hero = GameData.Instance.mHeros.GetHero(hero_info_no);
		
		mSprIconHero.mainTexture = Util.getFaceTex(form_hero, 0);
		mLblDesc.text = DataString.Get("UI_TEXT_REWARD_ITEM_NAME_COUNT", "<>NAME<>", form_hero.name, "<>COUNT<>", count);
		mSprIconGrade.spriteName = cHeroInfo.GetIconGrade(form_hero.grade);
		// MakePixelPerfect resizes the grade sprite to match the newly assigned sprite.
		mSprIconGrade.MakePixelPerfect();
	}

	void SetEquip(int equip_info_no, int count)
	{
		mSprIconItem.gameObject.SetActive(false);
		mSprIconHero.gameObject.SetActive(false);
		mSprIconEquip.gameObject.SetActive(true);
		mSprIconGrade.gameObject.SetActive(true);

		DataFormEquip form_equip = GameData.Instance.mEquip.Get(equip_info_no);
		
		mSprIconEquip.spriteName = form_equip.mIcon;
		mLblDesc.text = DataString.Get("UI_TEXT_REWARD_ITEM_NAME_COUNT", "<>NAME<>", form_equip.mName, "<>COUNT<>", count);
		mSprIconGrade.spriteName = cHeroInfo.GetIconGrade(form_equip.mGrade);
		mSprIconGrade.MakePixelPerfect();
	}
	
	void doClose()
	{
		ClosePopup();
	}
}
