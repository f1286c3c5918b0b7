/*
 * Popup listing the guild members who attended today. Start filters the player's guild member list
 * with IsTodayAttendance, then hands the filtered list to the scroll view, whose per-row callback
 * fills a member list item.
 */
using System.Collections.Generic;
using UnityEngine;

public class cUIGuildAttendanceMemberBoard : PopupBase 
{
	public UIDraggablePanel2 ScrollView;
	private GuildInfo mMyGuildDetailInfo;

	private List<GuildMemberList.List> mAttendanceMemberList = new List<GuildMemberList.List>();

	public override void Start()
	{
		base.Start();
		MakeAttendanceMemberList();
		MakeScrollView();
	}

	private void MakeAttendanceMemberList()
	{
		mAttendanceMemberList.Clear();

		mMyGuildDetailInfo = GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo;

		// Without a detail record the list stays empty, and the scroll view is built with 0 rows.
		if(mMyGuildDetailInfo == null)
		{
			return;
		}

		for(int i = 0; i < mMyGuildDetailInfo.MemberList.list.Count; ++i)
		{
			if(mMyGuildDetailInfo.MemberList.list[i].IsTodayAttendance())
			{
				mAttendanceMemberList.Add(mMyGuildDetailInfo.MemberList.list[i]);
			}
		}
	}

	private void MakeScrollView()
	{
		ScrollView.Init(mAttendanceMemberList.Count,
		delegate(UIListItem item, int index) {
			cUIGuildAttendanceMemberListItem member_item = item.Target.GetComponent<cUIGuildAttendanceMemberListItem>();

			member_item.SetData(mAttendanceMemberList[index]);
		});
	}
}
