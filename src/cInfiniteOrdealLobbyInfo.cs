/*
 * Fills the infinite ordeal info panel for the current stage: restriction text, mission type text
 * and the completion reward. BuildUI looks up the ordeal entry for the current stage id and then
 * the stage it points to, and the mission text is derived from that stage's mission. The nested
 * cRewardInfoUI shows the single reward picked by the shop's reward selection.
 */
using System;
using LitJson;

public class cInfiniteOrdealLobbyInfo : UnityEngine.MonoBehaviour
{
	public UILabel RestrictionText;

	public UILabel MissionText;

	public cInfiniteOrdealLobbyInfo.cRewardInfoUI CompleteReward;

	public void SetData()
	{
		this.BuildUI();
	}

	private void BuildUI()
	{
		// Everything on the panel comes from the current ordeal stage; the stage lookup uses
		// stage_info_no from that entry.
		DataFormInfiniteOrdeal dataFormInfiniteOrdeal = GameData.Instance.mInfiniteOrdeal.Get(GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id);
		DataFormStage stage = GameData.Instance.mStages.GetStage(dataFormInfiniteOrdeal.stage_info_no);
		this.SetRestrictionType(dataFormInfiniteOrdeal.restriction, dataFormInfiniteOrdeal.restriction_count);
		this.SetMissionType(stage);
		this.CompleteReward.SetRewardInfo(dataFormInfiniteOrdeal);
	}

	private void SetRestrictionType(int restriction, int restriction_count)
	{
		string restrictionTypeText = LocalDefine.GetRestrictionTypeText(restriction, restriction_count);
		this.RestrictionText.text = string.Format(restrictionTypeText, new object[0]);
	}

	private void SetMissionType(DataFormStage stage_form)
	{
		DataFormMission dataFormMission = GameData.Instance.mMission.Get(stage_form.mission_info_no);
		string missionTypeString = cUIMissionInfoPopup.GetMissionTypeString((DataFormMission.EMissionType)dataFormMission.mission_type);
		this.MissionText.text = string.Format(missionTypeString, new object[0]);
	}

	[Serializable]
	public class cRewardInfoUI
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

		public UILabel RewardDesc;

		/// <summary>
		/// Hides all three display groups and then shows only the one for the chosen reward's type.
		/// An item is shown only when its data is found, and an unknown type leaves every group
		/// hidden.
		/// </summary>
		public void SetRewardInfo(DataFormInfiniteOrdeal data)
		{
			this.HeroParent.SetActive(false);
			this.EquipParent.SetActive(false);
			this.ItemParent.SetActive(false);
			// Turns the selection into a zero-based array index and clamps it at 0: a selection of
			// 3 reads entry 2, and both 0 and 1 read entry 0.
			int rewardIndex = UnityEngine.Mathf.Max(0, GlobalData.Instance.InfiniteShopInfo.SelectRewardIndex - 1);
			DataFormInfiniteOrdeal.tRewardData reward = data.reward_info[rewardIndex];
			switch (reward.type)
			{
			case Types.REWARD_TYPE_ITEM:
			{
				DataFormItem dataFormItem = GameData.Instance.mItems.Get(reward.info_no);
				if (dataFormItem != null)
				{
					this.ItemParent.SetActive(true);
					this.ItemIcon.spriteName = dataFormItem.icon;
					this.ItemCount.text = (dataFormItem.item_amount * reward.count).ToString();
					// The description text is built from the reward count, while the count label
					// shows item amount times count, so 10 per item times 3 shows "30".
					this.RewardDesc.text = dataFormItem.GetItemDesc(reward.count);
					return;
				}
				break;
			}
			case Types.REWARD_TYPE_EQUIP:
			{
				cEquipInfo equip = new cEquipInfo(-1, GameData.Instance.mEquip.Get(reward.info_no), 0, 0, 0, 0, null, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, cEquipInfo.INIT_EXTRA_ADDITIVE, true);
				if (equip != null)
				{
					this.EquipParent.SetActive(true);
					this.EquipIcon.spriteName = equip.getIcon();
					this.EquipGrade.spriteName = equip.getIconGrade6();
					this.EquipGrade.MakePixelPerfect();
					this.RewardDesc.text = equip.getSimpleDesc();
					return;
				}
				break;
			}
			case Types.REWARD_TYPE_HERO:
			{
				cHeroInfo hero = new cHeroInfo(-1, GameData.Instance.mHeros.GetHero(reward.info_no));
				if (hero != null)
				{
					this.HeroParent.SetActive(true);
					this.HeroIcon.mainTexture = Util.getFaceTex(hero.hero_data, hero.CostumeInfo.costume_info_no);
					this.HeroGrade.spriteName = hero.getUIIconGrade3();
					this.HeroGrade.MakePixelPerfect();
					// Heroes show the table description, while equipment shows its short
					// description.
					this.RewardDesc.text = hero.hero_data.mDesc;
				}
				break;
			}
			default:
				return;
			}
		}
	}
}
