/*
 * Fills one row of a raid rank list and lets the player visit the ranked user. SetData keeps the
 * entry in mInfo, shows ranks 1 to 3 as medal sprites and others as plain numbers, and disables
 * the visit button on the player's own row. OnVisitButton locks the screen, installs a
 * Protocol.OnFinish handler and sends VisitFriend. ResultVisitFriend parses the reply into a
 * cFriendInfo stored in cLobbyVisitFriend.mFriendInfo, and the finish handler then unlocks the
 * screen and opens the visit screen on success.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class cUIGlobalRaidRankListItem : cUIScrollListBase
{
	public UILabel Rank;
	public UISprite RankImg;
	public UISprite Icon;
	public UILabel Nickname;
	public UILabel BattleCount;
	public UILabel Score;
	public UIButton VisitButton;

	private cBattleRankInfo mInfo;

	public void SetData(cBattleRankInfo info)
	{
		mInfo = info;

		SetRank(info.rank);
		Icon.spriteName = cDataUtil.GetDataFormHero(info.leader_mercenary_info_no).face;
		Nickname.text = info.nickname;
		// The entry must be a cBattleRankInfoWithRaid, because the cast throws
		// InvalidCastException for a plain cBattleRankInfo.
		BattleCount.text = DataString.Get("UI_FRIEND_RAID_BATTLE_COUNT", "<>BATTLE_COUNT<>", ((cBattleRankInfoWithRaid)info).battle_count);
		// For example, 1234567 shows as "1,234,567" and 0 shows as "0".
		Score.text = info.score.ToString("#,##0");
		// Disabled when the row's user_no equals the logged-in user's number.
		VisitButton.isEnabled = !(info.user_no == GlobalData.Instance.UserInfo.mUserNo);
	}

	private void SetRank(int rank)
	{
		// Ranks 1, 2 and 3 each swap the number label for a pixel-perfect medal sprite; any other
		// value, including 0 or a negative, shows as text.
		if (rank == 1)
		{
			RankImg.gameObject.SetActive(true);
			RankImg.spriteName = "raid_ranking_list_one";
			RankImg.MakePixelPerfect();
			Rank.gameObject.SetActive(false);
		}
		else if (rank == 2)
		{
			RankImg.gameObject.SetActive(true);
			RankImg.spriteName = "raid_ranking_list_two";
			RankImg.MakePixelPerfect();
			Rank.gameObject.SetActive(false);
		}
		else if (rank == 3)
		{
			RankImg.gameObject.SetActive(true);
			RankImg.spriteName = "raid_ranking_list_three";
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

	private void OnVisitButton()
	{
		int user_no = mInfo.user_no;
		ScreenLock.Instance.LockNetwork();
		// The finish handler is installed before the request is sent, and it unlocks the screen
		// whether or not the visit succeeded.
		Protocol.OnFinish = delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
			if (is_success)
			{
				cLobbyVisitFriend.ShowVisitFriend(cLobbyVisitFriend.VisitType.NORMAL);
			}
		};

		Protocol.VisitFriend(user_no, new tNetworkReceiver(this, ResultVisitFriend, cNetworkManager.ERetryType.ForceRetry));
	}

	protected void ResultVisitFriend(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			// Global errors skip the local popup; otherwise the error popup holds the queue until
			// OK is pressed, and then reports 0.
			if (res.is_global_error == true)
			{
				next_step_callback(0);
				return;
			}
			
			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () => { next_step_callback(0); };
		}
		else
		{
			JsonData value = res.ResultJson;
			// A 200 reply with no JSON body still reports 0, the same value as the error paths.
			if (value == null)
			{
				next_step_callback(0);
				return;
			}

			int device_uuid = (int)value["user_no"];
			string nick_name = (string)value["nick_name"];
			int hero_no = (int)value["hero_no"];
			int level = (int)value["level"];

			int leader_mercenary_no = (int)value["leader_mercenary_no"];
			int leader_mercenary_info_no = (int)value["leader_mercenary_info_no"];
			int leader_mercenary_exp = (int)value["leader_mercenary_exp"];

			string guild_name = string.Empty;
			// guild_name is optional in the reply and stays empty when absent.
			if (((IDictionary)value).Contains("guild_name") == true)
			{
				guild_name = (string)value["guild_name"];
			}

			cFriendInfo info = new cFriendInfo();
			info.addFriend(device_uuid, nick_name, string.Empty, hero_no, 0,
				level, 0, leader_mercenary_no, leader_mercenary_info_no, leader_mercenary_exp,
				cFriendInfo.EFriendType.None);
			info.SetGuildName(guild_name);

			JsonData hero_list = LocalDefine.getSimpleHeroListWithJsonData(value);

			// Entries that AddDetailHero cannot build (null) are skipped. The entry whose hero_no
			// matches leader_mercenary_no also becomes LeaderHero.
			for (int i = 0; i < hero_list.Count; ++i)
			{
				cHeroInfo detail_hero_info = LocalDefine.AddDetailHero(hero_list[i], true);
				if (detail_hero_info == null)
				{
					continue;
				}

				info.AddOldHero(detail_hero_info);
				if (detail_hero_info.hero_no == leader_mercenary_no)
				{
					info.LeaderHero = detail_hero_info;
				}
			}

			// The parsed friend is left in the static cLobbyVisitFriend.mFriendInfo, where the
			// visit screen opened by the finish handler can read it.
			cLobbyVisitFriend.mFriendInfo = info;

			next_step_callback(1);
		}
	}
}
