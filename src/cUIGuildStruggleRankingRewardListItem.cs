/*
 * Fills one row of the ranking reward list with the rank text and a single reward, shown as an
 * item, equipment or hero according to target_type. Each call clears the click action and hides
 * all three parents, then enables only the matching one. Items with a positive jangumai_info_no
 * get a click action that opens a reward popup listing that entry's janggumai targets.
 */
using UnityEngine;

public class cUIGuildStruggleRankingRewardListItem : cUIScrollListBase
{
	public UILabel Rank;

	public GameObject HeroParent;
	public UITexture HeroIcon;
	public UISprite HeroGrade;

	public GameObject EquipParent;
	public UISprite EquipIcon;
	public UISprite EquipGrade;

	public GameObject ItemParent;
	public UISprite ItemIcon;
	public UILabel ItemCount;

	public UILabel RewardName;

	private System.Action func_OnClick;

	public void SetRewardInfo(cUIGuildStruggleRankingReward.tTempRewardData reward_data)
	{
		Rank.text = reward_data.rank.ToString();
		// Clearing the action stops a reused row from keeping an earlier row's click.
		func_OnClick = null;

		// All parents start hidden, so a target_type that matches no case shows only the rank.
		HeroParent.SetActive(false);
		EquipParent.SetActive(false);
		ItemParent.SetActive(false);

		switch(reward_data.target_type)
		{
		case Types.REWARD_TYPE_ITEM:
			var item_form = GameData.Instance.mItems.Get(reward_data.target_info_no);
			if (item_form != null) {
				ItemParent.SetActive(true);
				ItemIcon.spriteName = item_form.icon;
				// The displayed count is the item's own amount times the reward count, so amount
				// 10 and target_cnt 3 show 30.
				ItemCount.text = (item_form.item_amount * reward_data.target_cnt).ToString();

				RewardName.text = item_form.name;

				if (item_form.jangumai_info_no > 0) {
					// The closure captures item_form, so the target lookup runs only when the row
					// is clicked.
					func_OnClick = () => {
						var janggumaiTarget = GameData.Instance.mJanggumaiTargetInfo.GetWithJanggumaiInfoNo(item_form.jangumai_info_no);
						ShowDetailPopup(item_form.name, janggumaiTarget);
					};
				}
			}
			break;
		case Types.REWARD_TYPE_EQUIP:
			cEquipInfo equip_info = new cEquipInfo(-1, GameData.Instance.mEquip.Get(reward_data.target_info_no), 0, 0, 0, 0, null, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, cEquipInfo.INIT_EXTRA_ADDITIVE, true);
			if (equip_info != null) {
				EquipParent.SetActive(true);
				EquipIcon.spriteName = equip_info.getIcon();
				EquipGrade.spriteName = equip_info.getIconGrade2();
				EquipGrade.MakePixelPerfect();
				// The 0.8 scale is applied after MakePixelPerfect, so it shrinks the pixel-perfect
				// size.
				EquipGrade.transform.localScale = new Vector3(0.8f, 0.8f);

				RewardName.text = equip_info.getUIName();
			}
			break;
		case Types.REWARD_TYPE_HERO:
			cHeroInfo hero_info = new cHeroInfo(-1, GameData.Instance.mHeros.GetHero(reward_data.target_info_no));
			if (hero_info != null) {
				HeroParent.SetActive(true);
				HeroIcon.mainTexture = Util.getFaceTex(hero_info.hero_data, hero_info.CostumeInfo.costume_info_no);
				HeroGrade.spriteName = hero_info.getUIIconGrade();
				HeroGrade.MakePixelPerfect();
				HeroGrade.transform.localScale = new Vector3(0.8f, 0.8f);

				RewardName.text = hero_info.hero_data.mRealName;
			}
			break;
		}
	}

	private void OnClick()
	{
		if (func_OnClick != null) {
			func_OnClick();
		}
	}
	
	private void ShowDetailPopup(string titleName, System.Collections.Generic.List<DataFormJanggumaiTargetInfo> gachaList)
	{
		var rewardList = new System.Collections.Generic.List<DataFormRewardItemInfo>();

		for(int i = 0; i < gachaList.Count; ++i)
		{
			var item = GameData.Instance.mItems.Get(gachaList[i].target_no);
			
			var reward = new DataFormRewardItemInfo();

			// A target found in mItems uses its itemInfoNo; otherwise the raw target_no is kept.
			reward.item_info_no = item != null ? item.itemInfoNo : gachaList[i].target_no;
			reward.item_type_no = gachaList[i].janggumai_target_type;
			reward.item_cnt = gachaList[i].amount;

			rewardList.Add(reward);
		}

		var prefab = LocalDefine.GetPopupPrefab("Popup_Guild_Struggle_Reward");
		var obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		
		cGuildRankingRewardPopup ctrl = obj.GetComponent<cGuildRankingRewardPopup>();
		ctrl.SetRewardListData(titleName, rewardList, false);
		// The description is set after the reward list data.
		ctrl.SetDesc(DataString.Get("UI_TEXT_DESC_STRUGGLE_OCCUPY_REWARD"));
	}
}
