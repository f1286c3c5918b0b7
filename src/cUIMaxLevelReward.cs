/*
 * Fills a popup announcing that a hero has reached max level and showing the reward this grants.
 * SetData stores the reward record, looks up the hero by hero_info_no and calls UpdateUI. UpdateUI
 * shows the post-button group, fills the two labels through string templates and passes the same
 * record to the nested cUIReward for the icon. The reward's target_type picks the data table and
 * the icon group: 1 is an item, 2 is equipment and 3 is a hero.
 */
using System;
using UnityEngine;

public class cUIMaxLevelReward : PopupBase
{
	public UILabel NameDesc;
	public UILabel RewardDesc;

	[System.Serializable]
	public class cUIReward
	{
		public GameObject Parent;
		public GameObject Hero;
		public UISprite HeroIcon;
		public UISprite HeroGrade;
		public GameObject Item;
		public UISprite ItemIcon;
		public UILabel ItemCount;
		public GameObject Equip;
		public UISprite EquipIcon;
		public UISprite EquipGrade;
		
		/// <summary>
		/// For types 1 to 3 exactly one of the three icon groups stays active with Parent shown;
		/// any other target_type hides Parent and all three groups.
		/// </summary>
		public void SetReward(MetaData.HeroMaxLevelRewardInfo reward)
		{
			if(reward.target_type == 1)
			{
				Parent.SetActive(true);
				Item.SetActive(true);
				Hero.SetActive(false);
				Equip.SetActive(false);
				ItemIcon.spriteName = GameData.Instance.mItems.Get(reward.target_info_no).icon;
				// The shown count is the item's per-unit amount times target_cnt, so an item with
				// item_amount 10 granted with target_cnt 3 shows 30.
				ItemCount.text = (GameData.Instance.mItems.Get(reward.target_info_no).item_amount * reward.target_cnt).ToString();
			}
			else if(reward.target_type == 2)
			{
				Parent.SetActive(true);
				Item.SetActive(false);
				Hero.SetActive(false);
				Equip.SetActive(true);
				DataFormEquip equip_data = GameData.Instance.mEquip.Get(reward.target_info_no);
				EquipIcon.spriteName = equip_data.mIcon;
				// The grade sprite name is built from the fixed prefix and the equipment's mGrade;
				// MakePixelPerfect then resizes the sprite to its new art.
				EquipGrade.spriteName = LocalDefine.GetConcatString("Character_Star0", equip_data.mGrade);
				EquipGrade.MakePixelPerfect();
			}
			else if(reward.target_type == 3)
			{
				Parent.SetActive(true);
				Item.SetActive(false);
				Hero.SetActive(true);
				Equip.SetActive(false);
				DataFormHero mHeroData = GameData.Instance.mHeros.GetHero(reward.target_info_no);
				HeroIcon.spriteName = mHeroData.face;
				HeroGrade.spriteName = cHeroInfo.GetIconGrade(mHeroData.grade);
				HeroGrade.MakePixelPerfect();
			}
			else
			{
				Parent.SetActive(false);
				Item.SetActive(false);
				Hero.SetActive(false);
				Equip.SetActive(false);
			}
		}
	}
	public cUIReward Reward;
	public GameObject HasPostParent;
	public GameObject OnlyOkParent;

	private MetaData.HeroMaxLevelRewardInfo mData;
	private DataFormHero mHeroData;

	public void SetData(MetaData.HeroMaxLevelRewardInfo data)
	{
		mData = data;
		mHeroData = GameData.Instance.mHeros.GetHero(data.hero_info_no);
		UpdateUI();
	}

	private void UpdateUI()
	{
		// UpdateUI always resets to the post-button layout; ActiveMessagePostButton(false) is what
		// switches to the OK-only group.
		ActiveMessagePostButton(true);
		NameDesc.text = DataString.Get("UI_LABEL_MAX_LEVEL_ACHIEVEMENT", "<>HERO<>", mHeroData.mRealName);
		RewardDesc.text = DataString.Get("UI_LABEL_REWARD_ITEM_INFO_DESC", "<>NAME<>", GetRewardName());
		Reward.SetReward(mData);
	}

	/// <summary>
	/// Uses the same target_type mapping as SetReward, so the name and the icon come from the same
	/// table; an unknown type puts an empty name into the template.
	/// </summary>
	private string GetRewardName()
	{
		switch (mData.target_type)
		{
		case 1:
			return GameData.Instance.mItems.Get(mData.target_info_no).name;
		case 2:
			return GameData.Instance.mEquip.Get(mData.target_info_no).mName;
		case 3:
			return GameData.Instance.mHeros.GetHero(mData.target_info_no).mRealName;
		}
		return string.Empty;
	}

	private void ShowPopupMessage()
	{
		GameObject goMsg = LocalDefine.GetPopupPrefab("Popup_Message");
		GameObject goPopup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, goMsg);
		if (goPopup != null)
		{
			cUIMessage _cUIMessage = goPopup.GetComponent<cUIMessage>();
			_cUIMessage.setData();
		}
	}

	public void ActiveMessagePostButton(bool tf)
	{
		// The two button groups are always set to opposite states.
		HasPostParent.SetActive(tf);
		OnlyOkParent.SetActive(!tf);
	}

	public override void ClosePopup ()
	{
		base.ClosePopup ();
	}
}
