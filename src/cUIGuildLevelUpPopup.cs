/*
 * Popup announcing a guild level-up, showing the old and new level side by side with their gold
 * and item buff percentages. SetData stores both levels and then fills every label from the guild
 * table.
 */
using UnityEngine;

public class cUIGuildLevelUpPopup : PopupBase
{
	public UILabel Title;
	public UILabel PreLevel;
	public UILabel CurrLevel;
	public UILabel PreGainGold;
	public UILabel CurrGainGold;
	public UILabel PreGainItem;
	public UILabel CurrGainItem;
	public UILabel BossSummonDesc;

	private int mPreLevel;
	private int mCurrLevel;
	
	public void SetData(int pre_level, int curr_level)
	{
		mPreLevel = pre_level;
		mCurrLevel = curr_level;
		SetUI();
	}
	
	void SetUI()
	{
		// Both rows are used without a null check, so each level must exist in the table.
		DataFormGuildInfo pre_data		= GameData.Instance.mGuildInfo.Get(mPreLevel);
		DataFormGuildInfo curr_data	= GameData.Instance.mGuildInfo.Get(mCurrLevel);
		
		// The "<>LEVEL<>" token in the string is replaced with the new level.
		Title.text				= DataString.Get("UI_GUILD_LEVEL_ACHIEVEMENT", new object[] { "<>LEVEL<>", mCurrLevel } );
		PreLevel.text			= LocalDefine.GetConcatString(mPreLevel, "Lv");
		CurrLevel.text			= LocalDefine.GetConcatString(mCurrLevel, "Lv");
		PreGainGold.text	= LocalDefine.GetConcatString(pre_data.gold_buff, "%");
		CurrGainGold.text	= LocalDefine.GetConcatString(curr_data.gold_buff, "%");
		PreGainItem.text	= LocalDefine.GetConcatString(pre_data.item_buff, "%");
		CurrGainItem.text	= LocalDefine.GetConcatString(curr_data.item_buff, "%");

		BossSummonDesc.text	= string.Empty;
	}

	string GetBossSummonDesc()
	{
		switch(mCurrLevel)
		{
			case 2:
				return DataString.Get("UI_GUILD_BOSS_SUMMON_POSSIBLE_GREEN");
			case 3:
				return DataString.Get("UI_GUILD_BOSS_SUMMON_POSSIBLE_ICE");
			case 4:
				return DataString.Get("UI_GUILD_BOSS_SUMMON_POSSIBLE_FIRE");
			case 5:
				return DataString.Get("UI_GUILD_BOSS_SUMMON_POSSIBLE_DARK");
		}
		return string.Empty;
	}
	
	#region Function
	
	public override void ClosePopup()
	{
		base.ClosePopup();
	}
	#endregion
}
