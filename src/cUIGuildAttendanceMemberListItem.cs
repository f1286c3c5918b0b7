/*
 * One row of the attendance member board, showing a member's leader hero face, level, nickname,
 * time since last connection, and a tie badge for a master or elder.
 */
using System.Collections.Generic;
using UnityEngine;

public class cUIGuildAttendanceMemberListItem : cUIScrollListBase 
{
	public UITexture HeroFace;
	public UILabel Level;
	public UILabel NickName;
	public UILabel LastConnect;
	public GameObject MasterTie;
	public GameObject ElderTie;

	private GuildMemberList.List mMemberData;

	public void SetData(GuildMemberList.List member_data)
	{
		mMemberData = member_data;
		BuildUI();
	}

	private void BuildUI()
	{
		DataFormHero heroData = cDataUtil.GetDataFormHero(mMemberData.leader_mercenary_info_no);

		if(heroData == null)
		{
			// An unknown leader hero id falls back to a fixed hero entry so that a face can still
			// be shown.
			heroData = cDataUtil.GetDataFormHero(1001);
		}

		HeroFace.mainTexture = Util.getFaceTex(heroData, 0);
		Level.text = LocalDefine.GetConcatString("Lv", mMemberData.level);
		NickName.text = mMemberData.nick_name;
		// Passes the seconds elapsed since the last connection: a current time of 10000 and a last
		// connect of 6400 pass 3600.
		LastConnect.text = Util.GetRemainTime((cTime.Now_Unix - mMemberData.last_connect_time));
		// Both ties are hidden first so that only the one matching the grade shows; other grades
		// show no tie.
		MasterTie.SetActive(false);
		ElderTie.SetActive(false);

		switch(mMemberData.GetGrade())
		{
			case EGuildGrade.Master:
				MasterTie.SetActive(true);
				break;
			case EGuildGrade.Elder:
				ElderTie.SetActive(true);
				break;
		}
	}
}
