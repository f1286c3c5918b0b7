/*
 * Fills one row of the guild attendance reward list from a reward record. The row shows a
 * member-count title and up to two rewards. Each reward's type code picks an item, equipment or
 * hero table and the atlas its icon comes from. Whether a second reward exists decides which of
 * the two RewardKind layouts is active.
 */
using UnityEngine;
using System;

public class cGuildAttendanceRewardInfoListItem : cUIScrollListBase 
{
	public UIAtlas[]      Atlas;
	public UILabel        MemberTitle;
	public GameObject[]   RewardKind;

	/// <summary>
	/// Serializable so each icon and count pair can be set up as an array element in the inspector.
	/// </summary>
	[Serializable]
	public class cRewardItem
	{
		public UISprite 	RewardIcon;
		public UILabel      RewardCount;

		public void SetData(UIAtlas atlas , string icon , int count)
		{
			RewardIcon.atlas = atlas;
			RewardIcon.spriteName = icon;
			RewardCount.text = count.ToString();
		}
	}
	/// <summary>
	/// Slots are indexed 0, 1 and 2 by SetRewardUI, so this array needs at least three entries, as
	/// does Atlas.
	/// </summary>
	public cRewardItem[]  RewardItem;

	private DataFormGuildAttendanceRewardInfo mRewardData;

	public void SetData(DataFormGuildAttendanceRewardInfo data)
	{
		mRewardData = data;

		SetRewardUI();
	}

	private void SetRewardUI()
	{
		// The localized title has its <>CNT<> token replaced by attendance_member.
		MemberTitle.text = DataString.Get ("UI_LABEL_GUILD_ATTENDANCE_MEMBER_OVER", "<>CNT<>" , mRewardData.attendance_member);

		// Type codes select table and atlas: 1 is items with Atlas[0], 2 is equipment with
		// Atlas[1], 3 is heroes with Atlas[2]. Any other code leaves slots 0 and 1 with their
		// previous contents. The first reward goes to both slot 0 and slot 1.
		if (mRewardData.target_type1 == 1) {
			var item = GameData.Instance.mItems.Get (mRewardData.target_info_no1);
			RewardItem [0].SetData (Atlas [0], item.icon, mRewardData.target_cnt1);
			RewardItem [1].SetData (Atlas [0], item.icon, mRewardData.target_cnt1);
		} else if (mRewardData.target_type1 == 2) {
			var equip = GameData.Instance.mEquip.Get(mRewardData.target_info_no1);
			RewardItem[0].SetData(Atlas[1] , equip.mIcon , mRewardData.target_cnt1);
			RewardItem [1].SetData (Atlas [1], equip.mIcon, mRewardData.target_cnt1);
		} else if (mRewardData.target_type1 == 3) {
			var hero = cDataUtil.GetDataFormHero (mRewardData.target_info_no1);
			RewardItem[0].SetData(Atlas[2] , hero.face , mRewardData.target_cnt1);
			RewardItem [1].SetData (Atlas [2], hero.face, mRewardData.target_cnt1);
		}

		// A target_info_no2 of zero or less means there is no second reward. In that case slot 2
		// is left untouched and RewardKind[0] is shown instead of RewardKind[1].
		if (mRewardData.target_info_no2 > 0) {
			if (mRewardData.target_type2 == 1) {
				var item = GameData.Instance.mItems.Get (mRewardData.target_info_no2);
				RewardItem [2].SetData (Atlas [0], item.icon, mRewardData.target_cnt2);
			} else if (mRewardData.target_type2 == 2) {
				var equip = GameData.Instance.mEquip.Get(mRewardData.target_info_no2);
				RewardItem[2].SetData(Atlas[1] , equip.mIcon, mRewardData.target_cnt2);
			} else if (mRewardData.target_type2 == 3) {
				var hero = cDataUtil.GetDataFormHero (mRewardData.target_info_no2);
				RewardItem[2].SetData(Atlas[2] , hero.face, mRewardData.target_cnt2);
			}

			RewardKind [0].SetActive (false);
			RewardKind [1].SetActive (true);
		} else {
			RewardKind [0].SetActive (true);
			RewardKind [1].SetActive (false);
		}
	}
}
