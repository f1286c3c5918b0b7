/*
 * Tutorial popup describing a new land: SetData fills a battle-type icon, a reward icon and two
 * min–max ranges, and the register button runs clickOk.
 */
using UnityEngine;

public class cUIPopupTutorialNewLandAsk : PopupBase
{
	public UISprite BattleTypeIcon;
	public UISprite RewardIcon;
	public UILabel RewardText;
	public UILabel TaxText;

	public override void Start()
	{
		base.Start ();
		
		// The screen stays locked with no lock image until the frame drop wait ends; then it is
		// unlocked and CreateFinished runs.
		ScreenLock.Instance.LockNothingImage();
		LocalDefine.WaitFrameDrop(()=>{
			ScreenLock.Instance.UnLock();
			
			CreateFinished();
		});
	}
	
	public void SetData(cBattleType.EBattleType battle_type, int reward_item_info_no, int reward_cnt_min, int reward_cnt_max, int tax_cnt_min, int tax_cnt_max)
	{
		BattleTypeIcon.spriteName = GetBattleTypeIcon(battle_type);
		RewardIcon.spriteName = GetRewardIcon(reward_item_info_no);
		// Both strings take min then max, for example reward_cnt_min 3 and reward_cnt_max 5.
		RewardText.text = string.Format(DataString.Get("UI_TEXT_STRENGTHEN_STONE_PER_HOUR"), reward_cnt_min, reward_cnt_max);
		TaxText.text = string.Format(DataString.Get("UI_TEXT_MAIN_LAND_MINING_PER_30MIN"), tax_cnt_min, tax_cnt_max);
	}

	string GetBattleTypeIcon(cBattleType.EBattleType battle_type)
	{
		return cHeroInfo.GetIconAttribute(battle_type);
	}
	
	string GetRewardIcon(int reward_item_info_no)
	{
		return GameData.Instance.mItems.Get(reward_item_info_no).icon;
	}
	
	void OnRegisterButton()
	{
		if (clickOk != null)
			clickOk();
	}
}
