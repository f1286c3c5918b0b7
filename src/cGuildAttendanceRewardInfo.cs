/*
 * Shows the guild attendance rewards for one guild level. SetData loads that level's reward rows
 * from game data, writes the level label and then builds the draggable list with one entry per
 * row. Each entry is filled by its list item component from the row at the same index. SetData
 * must run before MakeScroll, which reads mRewardList.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class cGuildAttendanceRewardInfo : PopupBase 
{

	public UIDraggablePanel2                      InfoScrollView;
	public UILabel                                GuildLevel;

	private List<DataFormGuildAttendanceRewardInfo> mRewardList;

	public override void Awake() 
	{
		base.Awake ();
	}

	public void SetData(int guild_level)
	{
		mRewardList = GameData.Instance.mGuildAttendanceRewardInfo.GetGuildLevelList (guild_level);

		SetUI (guild_level);
		MakeScroll ();
	}

	private void SetUI(int guild_level)
	{
		GuildLevel.text = DataString.Get ("UI_LABEL_GUILD") + " Lv " + guild_level;
	}

	private void MakeScroll()
	{
		InfoScrollView.Init (mRewardList.Count, 
			(UIListItem item , int index) =>
			{
				var list_item = item.Target.GetComponent<cGuildAttendanceRewardInfoListItem>();

				list_item.SetData(mRewardList[index]);	
			}
		);
	}



	void doClose()
	{
		ClosePopup ();
	}
}
