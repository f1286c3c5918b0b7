// The social area's screens: friends, visits, chat, mail, attendance, event rewards, achievements, monster book, options, help,
// speech bubbles, the damage meter and the hub.
using System;
using UnityEngine;

public static partial class Prefabs
{
	static partial void FillSocial()
	{
		// Attendance board: one row a day; a row's icon atlas is picked by reward type (item, equip).
		Popup("UI/Popup_Attendance", go =>
		{
			UIDraggablePanel2 list = go.GetComponent<cAttendanceBoard>().mScrollView;
			Row(list, typeof(cAttendanceListItem));
			list.Template.GetComponent<cAttendanceListItem>().mAtlas = Items<UIAtlas>(list.Template, "Atlas", 2);
		}, typeof(cAttendanceBoard));

		// Mailbox: one list per tab, a row's reward icon atlas by kind (item, equip); the reward popup its rewards open.
		Popup("UI/Popup_Message", go =>
		{
			foreach (UIDraggablePanel2 list in go.GetComponent<cUIMessage>().mScrollViews)
			{
				Row(list, typeof(cUIMessageListItem));
				list.Template.GetComponent<cUIMessageListItem>().mAtlas = Items<UIAtlas>(list.Template, "Atlas", 2);
			}
		}, typeof(cUIMessage));
		Popup("UI/Popup_Reward_Get", typeof(cUIPopupRewardItem), typeof(Animation));
	}
}
