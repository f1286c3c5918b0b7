/*
 * Shows one row of a guild battle user ranking and lets the player visit that user's lobby.
 * SetData keeps the row data and fills in the rank, the leader hero's face, the nickname and the
 * score. It also disables the visit button on the player's own row. OnVisitButton locks the
 * screen, assigns Protocol.OnFinish and then sends VisitFriend. ResultVisitFriend builds a
 * cFriendInfo from the reply and stores it in cLobbyVisitFriend.mFriendInfo before reporting
 * success, and OnFinish then opens the visit screen.
 */
using UnityEngine;
using System;

public class cUIGuildBattleUserRankListItem : cUIScrollListBase
{
	public UILabel			Rank;
	public UISprite			RankImg;
	public UITexture		Icon;
	public UILabel			Nickname;
	public UILabel			Score;
	public UIButton			VisitButton;

	/// <summary>
	/// Set by SetData and read by OnVisitButton to find the user to visit.
	/// </summary>
	private cGuildBattleUserRankList.GuildUserRankData mInfo = null;

	public void SetData(cGuildBattleUserRankList.GuildUserRankData info)
	{
		this.mInfo = info;

		this.SetRank(info.rank);

		// The face texture is only replaced when the hero lookup succeeds; otherwise the icon
		// keeps whatever texture it already had.
		DataFormHero hero_data = cDataUtil.GetDataFormHero(info.leader_mercenary_info_no);

		if (hero_data != null)
		{
			this.Icon.mainTexture = Util.getFaceTex(hero_data, info.leader_costume_info_no);
		}

		this.Nickname.text = info.nick_name;

		// A score of 0 or less shows "-"; for example, 12345 shows as "12,345".
		if (info.score > 0)
		{
			this.Score.text = info.score.ToString("#,##0");
		}
		else
		{
			this.Score.text = "-";
		}

		// 자신이면 방문 못 하게...
		this.VisitButton.isEnabled = this.mInfo.user_no != GlobalData.Instance.UserInfo.mUserNo;
	}

	private void SetRank(int rank)
	{
		// Ranks 1 to 3 use a sprite resized by MakePixelPerfect and hide the text label; every
		// other rank uses the label and hides the sprite.
		if (rank == 1)
		{
			this.RankImg.gameObject.SetActive(true);
			this.RankImg.spriteName = "cs_hero_vs_racode_number_00";
			this.RankImg.MakePixelPerfect();

			this.Rank.gameObject.SetActive(false);
		}
		else if (rank == 2)
		{
			this.RankImg.gameObject.SetActive(true);
			this.RankImg.spriteName = "cs_hero_vs_racode_number_01";
			this.RankImg.MakePixelPerfect();

			this.Rank.gameObject.SetActive(false);
		}
		else if (rank == 3)
		{
			this.RankImg.gameObject.SetActive(true);
			this.RankImg.spriteName = "cs_hero_vs_racode_number_02";
			this.RankImg.MakePixelPerfect();

			this.Rank.gameObject.SetActive(false);
		}
		else
		{
			// A negative rank shows "-", while 0 falls to the else branch and shows "0".
			if (rank < 0)
			{
				this.RankImg.gameObject.SetActive(false);
				this.Rank.gameObject.SetActive(true);
				this.Rank.text = "-";
			}
			else
			{
				this.RankImg.gameObject.SetActive(false);
				this.Rank.gameObject.SetActive(true);
				this.Rank.text = rank.ToString();
			}
		}
	}

	private void OnVisitButton()
	{
		int user_no = this.mInfo.user_no;

		// OnFinish unlocks the screen on both success and failure, but it opens the visit screen
		// only on success.
		ScreenLock.Instance.LockNetwork();
		
		Protocol.OnFinish = delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
			if (is_success)
			{
				cLobbyVisitFriend.ShowVisitFriend(cLobbyVisitFriend.VisitType.NORMAL, null);
			}
		};

		Protocol.VisitFriend(user_no, new tNetworkReceiver(this, this.ResultVisitFriend, cNetworkManager.ERetryType.ForceRetry));
	}

	protected void ResultVisitFriend(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int hr = res.Status;

		// Any status other than 200 ends the step with 0. A global error passes 0 on at once; any
		// other error first shows a popup and passes 0 only after OK is pressed.
		if (hr != 200)
		{
			if (res.is_global_error == true)
			{
				next_step_callback(0);
			}
			else
			{
				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk =
				delegate
				{
					next_step_callback(0);
				};
			}
			return;
		}
		
		LitJson.JsonData json = res.ResultJson;

		// An empty reply reports failure and leaves cLobbyVisitFriend.mFriendInfo unchanged.
		if (json == null)
		{
			next_step_callback(0);
			return;
		}

		int user_no = (Int32)json["user_no"];
		string nickname = (string)json["nick_name"];
		int hero_no = (Int32)json["hero_no"];
		int level = (Int32)json["level"];
		int leader_hero_no = (Int32)json["leader_mercenary_no"];
		int leader_hero_info_no = (Int32)json["leader_mercenary_info_no"];
		int leader_hero_exp = (Int32)json["leader_mercenary_exp"];

		// guild_name is optional in the reply and defaults to an empty string.
		string guild_name = string.Empty;
		
		if (json.Contains("guild_name") == true)
		{
			guild_name = (string)json["guild_name"];
		}
		
		cFriendInfo friend_info = new cFriendInfo();
		
		friend_info.addFriend(user_no, nickname, string.Empty,
			hero_no, 0, level, 0, leader_hero_no, leader_hero_info_no,
			leader_hero_exp, cFriendInfo.EFriendType.None, 0, 0);

		friend_info.SetGuildName(guild_name);
		
		LitJson.JsonData mercenary_array = LocalDefine.getSimpleHeroListWithJsonData(json);
		int hero_count = mercenary_array.Count;
		// Heroes that AddDetailHero returns as null are skipped. The leader is the hero whose
		// hero_no equals leader_mercenary_no; if none matches, LeaderHero is not assigned here.
		for (int i = 0; i < hero_count; i++)
		{
			cHeroInfo hero_info = LocalDefine.AddDetailHero(mercenary_array[i], true);
			if (hero_info == null)
			{
				continue;
			}
			friend_info.AddOldHero(hero_info);
			
			if (hero_info.hero_no == leader_hero_no)
			{
				friend_info.LeaderHero = hero_info;
			}
		}
		
		// Stored before the success callback so it is already in place when the queue finishes.
		cLobbyVisitFriend.mFriendInfo = friend_info;
		next_step_callback(1);
	}
}
