/*
 * Fills one reward row from reward data: the reward type picks the data table, the Atlas entry,
 * the icon and the name text, and the fix flag appends a fixed label.
 */
using UnityEngine;

public class cGuildRewardDetailItem : cUIScrollListBase
{
	public UIAtlas[] Atlas;
	public UISprite Icon;
	public UILabel Name;
	public GameObject mEquip;
	public UISprite mStar;
	public UILabel mRare;

	public void SetData(DataFormRewardItemInfo rewardData, bool fix)
	{
		// Reset first so a row reused from an equip reward does not keep the equip panel.
		mEquip.SetActive(false);
		if (rewardData.item_type_no == Types.REWARD_TYPE_ITEM)
		{
			DataFormItem data = GameData.Instance.mItems.Get(rewardData.item_info_no);
			Icon.atlas = Atlas[0];
			Icon.spriteName = data.icon;
			// A negative item_amount shows MAX; otherwise the count is multiplied by the amount,
			// so 2 of an item with amount 10 reads x20.
			Name.text = string.Concat(data.name, (data.item_amount < 0 ? " MAX" : " x" + (rewardData.item_cnt * data.item_amount)));
		}
		else if (rewardData.item_type_no == Types.REWARD_TYPE_EQUIP)
		{
			mEquip.SetActive(true);
			DataFormEquip data = GameData.Instance.mEquip.Get(rewardData.item_info_no);
			Icon.atlas = Atlas[1];
			Icon.spriteName = data.mIcon;
			Name.text = data.mName + " x" + rewardData.item_cnt;
			mRare.text = LocalDefine.GetEquipSpecialTypeString(data.mSpecial);
			// The star sprite name is the prefix plus the grade, so grade 3 gives
			// Character_Star03.
			mStar.spriteName = LocalDefine.GetConcatString("Character_Star0", data.mGrade);
			mStar.MakePixelPerfect();
		}
		else if (rewardData.item_type_no == Types.REWARD_TYPE_HERO)
		{
			DataFormHero data = cDataUtil.GetDataFormHero(rewardData.item_info_no);
			Icon.atlas = Atlas[2];
			Icon.spriteName = data.face;
			Name.text = data.name + " x" + rewardData.item_cnt;
		}
		else if (rewardData.item_type_no == 4)
		{
			DataFormItem data = GameData.Instance.mItems.Get(rewardData.item_info_no);
			Icon.atlas = Atlas[0];
			Icon.spriteName = data.icon;
			Name.text = data.name + " x" + rewardData.item_cnt;
		}
        else if (rewardData.item_type_no == 5) {
            DataFormItem data = GameData.Instance.mItems.Get(rewardData.item_info_no);
            Icon.atlas = Atlas[0];
            Icon.spriteName = data.icon;
            Name.text = data.name + " x" + rewardData.item_cnt;
        }

        if (fix)
			Name.text += " " + DataString.Get("UI_TEXT_FIX");
    }
}
