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
	}
}
