/*
 * Shows one guild's row in the guild war ranking and opens that guild's details on request.
 * SetData keeps the entry and fills the rank, name, score, icon and own-guild marker. OnInfoButton
 * locks the screen, sets the finish handler and asks the server for the guild. ResultGuildInfo
 * then stores the parsed guild in the shared guild data before it advances the network queue.
 */
using System.Collections.Generic;
/*---------------------------------------------------------------------------------------*/
using UnityEngine;
using LitJson;
/*---------------------------------------------------------------------------------------*/


/*---------------------------------------------------------------------------------------*/
public class cUIGuildWarGuildRankListItem : cUIScrollListBase
{
	public UILabel Rank;
	public UISprite RankImg;
	public UILabel Nickname;
	public UILabel Score;
	public UISprite GuildIcon;
	public GameObject MyGuild;
	
	cGuildWarGuildRankList.List mInfo;

	public void SetData(cGuildWarGuildRankList.List info)
	{
		mInfo = info;

		SetRank(info.rank);
		Nickname.text = info.guild_name;
		// Groups thousands, so 1234567 becomes "1,234,567" under a culture that uses commas.
		Score.text = info.score.ToString("#,##0");
		GuildIcon.spriteName = "cs_guild_mark_" + info.guild_icon;
		MyGuild.SetActive(info.guild_no == GlobalData.Instance.UserInfo.mGuildNo);
	}

	/// <summary>
	/// Ranks 1 to 3 replace the number label with a pixel-perfect number sprite; any other rank
	/// hides the sprite and prints the number.
	/// </summary>
	private void SetRank(int rank)
	{
		if (rank == 1)
		{
			RankImg.gameObject.SetActive(true);
			RankImg.spriteName = "cs_guild_number_1";
			RankImg.MakePixelPerfect();
			Rank.gameObject.SetActive(false);
		}
		else if (rank == 2)
		{
			RankImg.gameObject.SetActive(true);
			RankImg.spriteName = "cs_guild_number_2";
			RankImg.MakePixelPerfect();
			Rank.gameObject.SetActive(false);
		}
		else if (rank == 3)
		{
			RankImg.gameObject.SetActive(true);
			RankImg.spriteName = "cs_guild_number_3";
			RankImg.MakePixelPerfect();
			Rank.gameObject.SetActive(false);
		}
		else
		{
			RankImg.gameObject.SetActive(false);
			Rank.gameObject.SetActive(true);
			Rank.text = rank.ToString();
		}
	}

	void OnInfoButton()
	{
		ScreenLock.Instance.LockNetwork();
		// The handler is set before the request is sent. It always releases the lock and changes
		// scene only on success.
		Protocol.OnFinish = (bool is_success) =>
		{
			ScreenLock.Instance.UnLock();
			if (is_success)
			{
				SceneChanger.LoadLevel("GuildInfo");
			}
		};
		Protocol.GuildInfo(mInfo.guild_no, new tNetworkReceiver(this, ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry));
	}

	private void ResultGuildInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int Status = res.Status;
		if(Status != 200)
		{
			// Non-global errors wait for the popup's OK before advancing the queue with 0.
			if( res.is_global_error )
			{
				next_step_callback(0);
			}
			else
			{
				Popup.ShowUpFader( DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg( res), Popup.Type.OK ).clickOk = () =>
				{
					next_step_callback(0);
				};
			}
			return;
		}

		GuildInfo guildInfo = new GuildInfo();
		guildInfo.Build(res.ResultJson);

		// When the viewed guild is the player's own, the own-guild data is also rebuilt from the
		// same response.
		if (guildInfo.guild_no == GlobalData.Instance.UserInfo.mGuildNo)
		{
			GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build(res.ResultJson);
			GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo = guildInfo;
		}

		GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo = guildInfo;

		next_step_callback(1);
	}
}
