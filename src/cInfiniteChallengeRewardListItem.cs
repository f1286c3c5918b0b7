/*
 * Shows one infinite challenge reward in a scroll-list row. All three display groups (hero,
 * equipment, item) are hidden first, and then only the one matching the reward type is shown and
 * filled. An item is shown only when its data is found, and an unknown type leaves every group
 * hidden.
 */
using LitJson;

public class cInfiniteChallengeRewardListItem : cUIScrollListBase
{
	public UnityEngine.GameObject HeroParent;

	public UITexture HeroIcon;

	public UISprite HeroGrade;

	public UnityEngine.GameObject EquipParent;

	public UISprite EquipIcon;

	public UISprite EquipGrade;

	public UnityEngine.GameObject ItemParent;

	public UISprite ItemIcon;

	public UILabel ItemCount;

	public UILabel RewardName;

	public void SetRewardInfo(DataFormInfiniteChallenge.tRewardData reward_data)
	{
		this.HeroParent.SetActive(false);
		this.EquipParent.SetActive(false);
		this.ItemParent.SetActive(false);
		switch (reward_data.type)
		{
		case Types.REWARD_TYPE_ITEM:
		{
			DataFormItem dataFormItem = GameData.Instance.mItems.Get(reward_data.info_no);
			if (dataFormItem != null)
			{
				this.ItemParent.SetActive(true);
				this.ItemIcon.spriteName = dataFormItem.icon;
				// The displayed count is the item's own amount times the reward count, so 10 per
				// item times 3 shows "30".
				this.ItemCount.text = (dataFormItem.item_amount * reward_data.count).ToString();
				this.RewardName.text = dataFormItem.name;
				return;
			}
			break;
		}
		case Types.REWARD_TYPE_EQUIP:
		{
			// Builds a display-only equipment object from the table entry, with -1 as its number
			// and zero or default values for the rest, just to read its icon, grade and name.
			cEquipInfo equipInfo = new cEquipInfo(-1, GameData.Instance.mEquip.Get(reward_data.info_no), 0, 0, 0, 0, null, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, cEquipInfo.INIT_EXTRA_ADDITIVE, true);
			if (equipInfo != null)
			{
				this.EquipParent.SetActive(true);
				this.EquipIcon.spriteName = equipInfo.getIcon();
				this.EquipGrade.spriteName = equipInfo.getIconGrade6();
				this.EquipGrade.MakePixelPerfect();
				this.RewardName.text = equipInfo.getUIName();
				return;
			}
			break;
		}
		case Types.REWARD_TYPE_HERO:
		{
			// Builds a display-only hero object (number -1) from the hero table entry, so the face
			// texture, grade frame and real name come from that table data.
			cHeroInfo heroInfo = new cHeroInfo(-1, GameData.Instance.mHeros.GetHero(reward_data.info_no));
			if (heroInfo != null)
			{
				this.HeroParent.SetActive(true);
				this.HeroIcon.mainTexture = Util.getFaceTex(heroInfo.hero_data, heroInfo.CostumeInfo.costume_info_no);
				this.HeroGrade.spriteName = heroInfo.getUIIconGrade3();
				this.HeroGrade.MakePixelPerfect();
				this.RewardName.text = heroInfo.hero_data.mRealName;
			}
			break;
		}
		default:
			return;
		}
	}
}
