/*---------------------------------------------------------------------------------------*/
using UnityEngine;
using System.Collections.Generic;
using LitJson;
/*---------------------------------------------------------------------------------------*/

/*---------------------------------------------------------------------------------------*/
public class cUIGuildWarCastle : MonoBehaviour
{
	/// <summary>
	/// Set in the inspector. Start draws the castle from it, and OnCastleSelect stores it as the
	/// chosen siege, which cUIGuildWarInfo.BuildUI reads back.
	/// </summary>
	public int SiegeInfoNo;
	public UILabel GuildName;
	public UILabel CastleName;
	public UISprite Star;
	public GameObject Selected;
	public GameObject GuildWarNewIcon;

	private cGuildWarTopRankList.List mCurrentTopRankGuild;
	
	void Start ()
	{
		SetData(SiegeInfoNo);
	}

	public void SetData(int siege_info_no)
	{
		// Must run before GetGuildName, which reads mCurrentTopRankGuild rather than its argument.
		mCurrentTopRankGuild = GetCurrentTopRankGuild(siege_info_no);
		GuildName.text = GetGuildName(siege_info_no);

		DataFormSiegeInfo CurrentCastleData = GameData.Instance.mSiegeInfo.Get(siege_info_no);
		CastleName.text = CurrentCastleData.siege_name;
		Star.spriteName = GetStar(CurrentCastleData.grade);
		Star.MakePixelPerfect();

		// The marker and the new icon are shown only on the castle that matches the guild's
		// selected siege number.
		if (GlobalData.Instance.GuildDataInfo.GuildWarInfo.SelectedSiegeInfoNo == siege_info_no)
		{
			GuildWarNewIcon.SetActive(true);
			Selected.SetActive(true);
		}
		else
		{
			GuildWarNewIcon.SetActive(false);
			Selected.SetActive(false);
		}
	}

	/// <summary>
	/// Searches the top-rank list by siege number. It returns null when no entry holds this castle,
	/// and GetGuildName turns that into a fixed label.
	/// </summary>
	private cGuildWarTopRankList.List GetCurrentTopRankGuild(int siege_info_no)
	{
		cGuildWarTopRankList.List[] lists = GlobalData.Instance.GuildDataInfo.GuildWarInfo.TopRankList.list;
		for (int i = 0; i < lists.Length; i++)
		{
			if (lists[i].siege_info_no == siege_info_no)
			{
				return lists[i];
			}
		}

		return null;
	}

	private string GetGuildName(int siege_info_no)
	{
		if (mCurrentTopRankGuild == null)
		{
			return "Empty Castle";
		}

		return mCurrentTopRankGuild.guild_name;
	}

	/// <summary>
	/// Grades 1 and 2 get their own sprite; any other grade, including 0 or above 3, uses the class
	/// 3 sprite.
	/// </summary>
	private string GetStar(int grade)
	{
		switch (grade)
		{
			case 1:
			return "cs_guild_suppression_class_1";
			case 2:
			return "cs_guild_suppression_class_2";
			default:
			return "cs_guild_suppression_class_3";
		}
	}

	/// <summary>
	/// Writes the inspector SiegeInfoNo, not any value passed to SetData. It then opens the lobby
	/// while the siege is open and the info scene otherwise.
	/// </summary>
	void OnCastleSelect()
	{
		GlobalData.Instance.GuildDataInfo.GuildWarInfo.SiegeInfoNo = SiegeInfoNo;

		if (IsBattleTime())
		{
			SceneChanger.LoadLevel("GuildWarLobby");
		}
		else
		{
			SceneChanger.LoadLevel("GuildWarInfo");
		}
	}

	private bool IsBattleTime()
	{
		return GlobalData.Instance.GuildDataInfo.GuildWarInfo.TopRankList.siege_open == 1;
	}

	private bool IsMyGuildSelected()
	{
		return GlobalData.Instance.GuildDataInfo.GuildWarInfo.SelectedSiegeInfoNo != 0;
	}
}
