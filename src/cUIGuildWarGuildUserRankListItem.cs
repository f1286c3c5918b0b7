/*
 * Shows one member's row in the guild war user ranking and lets the player visit that member.
 * SetData fills the rank, nickname and score, and disables visiting on the player's own row.
 * OnVisitButton locks the screen, sets the finish handler and requests the member's data.
 * ResultVisitFriend builds a friend record with heroes from the response and hands it to
 * cLobbyVisitFriend before advancing the queue.
 */
using System.Collections.Generic;
using System.Collections;
/*---------------------------------------------------------------------------------------*/
using UnityEngine;
using LitJson;
/*---------------------------------------------------------------------------------------*/


/*---------------------------------------------------------------------------------------*/
public class cUIGuildWarGuildUserRankListItem : cUIScrollListBase
{
	public UILabel Rank;
	public UISprite RankImg;
	public UILabel Nickname;
	public UILabel Score;
	public UIImageButton VisitButton;
	
	cGuildWarUserRankList.List mInfo;

	public void SetData(cGuildWarUserRankList.List info)
	{
		mInfo = info;

		SetRank(info.rank);
		Nickname.text = info.nick_name;
		Score.text = info.score.ToString("#,##0");
		VisitButton.isEnabled = mInfo.user_no != GlobalData.Instance.UserInfo.mUserNo;
	}

	/// <summary>
	/// Uses the same layout as the guild rank row: number sprites for ranks 1 to 3 and a plain
	/// number label otherwise.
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

	void OnVisitButton()
	{
		int userno = mInfo.user_no;
		
		ScreenLock.Instance.LockNetwork();
		// Set before sending. It always unlocks the screen and opens the visit view only on
		// success.
		Protocol.OnFinish = (bool is_success) =>
		{
			ScreenLock.Instance.UnLock();
			if (is_success)
			{
				cLobbyVisitFriend.ShowVisitFriend(cLobbyVisitFriend.VisitType.GUILD_NORMAL, null);
			}
		};
		Protocol.VisitFriend(userno, new tNetworkReceiver(this, ResultVisitFriend, cNetworkManager.ERetryType.ForceRetry));
	}

	protected void ResultVisitFriend( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
	{
		int Status = res.Status;
		if(Status != 200)
		{
			if( res.is_global_error )
			{
				next_step_callback(0);
			}
			else
			{
				// Non-global errors advance the queue with 0 only after the player closes the
				// popup.
				Popup.ShowUpFader( DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg( res), Popup.Type.OK ).clickOk = () =>
				{
					next_step_callback(0);
				};
			}
			return;
		}

		JsonData json = res.ResultJson;
		if (json == null)
		{
			// A null body advances the queue as a failure, so OnFinish runs without showing the visit.
			next_step_callback(0);
			return;
		}

		// The fields below are read directly by the casts. Only guild_name is checked first, and
		// the name stays empty when the response lacks it.
		int user_no = (int)json["user_no"];
		string user_nick = (string)json["nick_name"];
		int hero_no = (int)json["hero_no"];
		int level = (int)json["level"];
		int leader_mercenary_no = (int)json["leader_mercenary_no"];
		int leader_mercenary_info_no = (int)json["leader_mercenary_info_no"];
		int leader_mercenary_exp = (int)json["leader_mercenary_exp"];

		string guild_name = string.Empty;
		if (((IDictionary)json).Contains("guild_name"))
		{
			guild_name = (string)json["guild_name"];
		}
		
		// Friend 정보 새팅하기
		cFriendInfo friend_Info = new cFriendInfo();
		// Only the response's user, hero, level and leader fields are filled; the other arguments
		// are passed as zero, empty or None.
		friend_Info.addFriend(user_no, user_nick, string.Empty,
		                      hero_no, 0, level, 0,
		                      leader_mercenary_no, leader_mercenary_info_no, leader_mercenary_exp,
		                      cFriendInfo.EFriendType.None, 0, 0);
		friend_Info.SetGuildName(guild_name);

		// 대표 Hero 세팅하기
		JsonData hero_list = LocalDefine.getSimpleHeroListWithJsonData(json);
		{
			int count = hero_list.Count;
			cHeroInfo temp_info;
			for( int i=0; i<count; ++i )
			{
				// Entries for which AddDetailHero returns null are skipped. The hero whose number
				// equals leader_mercenary_no becomes LeaderHero, and if none matches, LeaderHero
				// is not set here.
				temp_info = LocalDefine.AddDetailHero(hero_list[i], true);
				if( temp_info == null )
				{
					continue;
				}
				
				friend_Info.AddOldHero(temp_info);
				
				if( temp_info.hero_no == leader_mercenary_no )
				{
					friend_Info.LeaderHero = temp_info;
				}
			}
		}

		// Stored in cLobbyVisitFriend's static field ahead of the success call, so a visit opened
		// afterwards can find the record.
		cLobbyVisitFriend.mFriendInfo = friend_Info;

		next_step_callback(1);
	}
}
