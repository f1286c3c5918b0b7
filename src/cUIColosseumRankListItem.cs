/*
 * Shows one row of a ranking list and lets the player visit the ranked user or, through the match
 * path, start a friend battle against them. SetData stores the rank entry, and the visit and match
 * handlers later read its user number, so SetData must succeed first. Each request assigns
 * Protocol.OnFinish to unlock the screen and continue on success, then sends a receiver. The
 * receiver's result method parses the reply and calls the next-step callback with 1 on success or
 * 0 on failure.
 */
using UnityEngine;
using System;

public class cUIColosseumRankListItem : cUIScrollListBase
{
	//順位
	public UILabel Rank;
	
	//ランク1,2,3のスプライト
	public UISprite RankImg;

	//キャラのアイコン
	public UISprite Icon;

	//ニックネーム
	public UILabel Nickname;
	
	//現在のスコア
	public UILabel Score;

	private cBattleRankInfo mInfo;

	/// <summary>
	/// 対戦ボタン
	/// </summary>
	public UIImageButton MatchButton;
	/// <summary>
	/// 訪問ボタン
	/// </summary>
	public UIImageButton VisitButton;
	
	public void SetData(cBattleRankInfo info)
	{
		// A null entry leaves mInfo and every label as they were, so the row keeps showing its
		// previous contents.
		if(info == null)
			return;
		
		mInfo = info;
		SetRank( info.rank );
		
		DataFormHero dfh = cDataUtil.GetDataFormHero( info.leader_mercenary_info_no );
		// When the leader's hero data isn't found, the icon keeps its previous sprite.
		if(dfh != null)
		{
			Icon.spriteName = dfh.face;
		}
		
		Nickname.text = info.nickname;
		// "#,##0" groups thousands with the current culture's separator; for example, 1234567
		// becomes 1,234,567 under an English culture.
		Score.text = info.score.ToString("#,##0");
		
		// The match button is hidden each time SetData runs.
		MatchButton.gameObject.SetActive(false);
		// Visiting is disabled on the player's own row, found by comparing with the logged-in user
		// number.
		VisitButton.isEnabled = (info.user_no == GlobalData.Instance.UserInfo.mUserNo) ? false : true;
	}
	
	/// <summary>
	/// 順位を設定します
	/// </summary>
	/// <param name="rank"></param>
	private void SetRank( int rank )
	{
		// Ranks 1 to 3 show a medal sprite and hide the number label; any other value, including 0
		// or a negative, shows the plain number instead.
		if( rank == 1 )
		{
			RankImg.gameObject.SetActive(true);
			RankImg.spriteName = "raid_ranking_list_one";
			RankImg.MakePixelPerfect();
			Rank.gameObject.SetActive(false);
		}
		else if( rank == 2 )
		{
			RankImg.gameObject.SetActive(true);
			RankImg.spriteName = "raid_ranking_list_two";
			RankImg.MakePixelPerfect();
			Rank.gameObject.SetActive(false);
		}
		else if( rank == 3 )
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
	
	// 訪問ボタン
	private void OnVisitButton()
	{
		int userNo = mInfo.user_no;
		ScreenLock.Instance.LockNetwork();
		// OnFinish is assigned before the request is sent, so the screen lock taken just above is
		// released whether or not the visit succeeded.
		Protocol.OnFinish = delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
			if(is_success)
			{
				cLobbyVisitFriend.ShowVisitFriend(cLobbyVisitFriend.VisitType.NORMAL, null);
			}
		};

		Protocol.VisitFriend(userNo, new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(ResultVisitFriend),
			cNetworkManager.ERetryType.ForceRetry));
	}
	
	protected void ResultVisitFriend(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		// Any status other than 200 is a failure. Global errors report 0 at once, while other
		// errors first show a popup and report 0 only after the player presses OK.
		if(status != 200)
		{
			if(res.is_global_error)
			{
				next_step_callback(0);
				return;
			}

			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res),
				Popup.Type.OK).clickOk = delegate()
				{
					next_step_callback(0);
				};
		}
		else
		{
			LitJson.JsonData  json = res.ResultJson;
			
			if( json == null )
			{
				next_step_callback(0);
				return;
			}
			// Each of these fields is cast directly from the reply; only guild_name is checked
			// with Contains first, and it stays empty when absent.
			int user_no = (int)json["user_no"];
			string name = (string)json["nick_name"];
			int hero_no = (int)json["hero_no"];
			int level = (int)json["level"];
			int leader_Mercenary_no = (int)json["leader_mercenary_no"];
			int leader_mercenary_info_no = (int)json["leader_mercenary_info_no"];
			int leader_mercenary_exp = (int)json["leader_mercenary_exp"];
			string guild_name = string.Empty;
			if(json.Contains("guild_name"))
			{
				guild_name = (string)json["guild_name"];
			}
			
			cFriendInfo friendInfo = new cFriendInfo();
			friendInfo.addFriend(user_no, name, string.Empty, hero_no, 0, level, 0, leader_Mercenary_no, leader_mercenary_info_no, leader_mercenary_exp,
				cFriendInfo.EFriendType.None, 0, 0);
			friendInfo.SetGuildName(guild_name);
			
			LitJson.JsonData  heroList = LocalDefine.getSimpleHeroListWithJsonData(json);
			int heroCount = heroList.Count;
			for(int i = 0; i < heroCount; i++)
			{
				cHeroInfo detailHero = LocalDefine.AddDetailHero(heroList[i], true);
				if(detailHero == null)
					continue;
				
				friendInfo.AddOldHero(detailHero);
				// The hero whose number matches the leader number becomes LeaderHero; if none
				// matches, LeaderHero is not set here.
				if(detailHero.hero_no == leader_Mercenary_no )
					friendInfo.LeaderHero = detailHero;
			}
			// The parsed friend is published through a static field on cLobbyVisitFriend before
			// success is reported.
			cLobbyVisitFriend.mFriendInfo = friendInfo;
			
			next_step_callback(1);
		}
	}
	
	
	
	// 対戦ボタンを押した
	void OnMatchButton()
	{
		doMatch();
	}
	
	private void doMatch()
	{
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
			if(is_success)
			{
				GlobalData.Instance.CoreType = ECoreType.FriendMatch;
				SceneChanger.LoadLevelPPL(GlobalData.Instance.GetBattleScene());
			}
		};
		Protocol.FriendMatch(mInfo.user_no, new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(ResultMatch),
			cNetworkManager.ERetryType.ForceRetry));
	}
	
	private void ResultMatch(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		ScreenLock.Instance.UnLock();
		int status = res.Status;
		if(status != 200)
		{
			if(res.is_global_error)
			{
				next_step_callback(0);
				return;
			}

			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res),
				Popup.Type.OK).clickOk = delegate()
				{
					next_step_callback(0);
				};
		}
		else
		{
			cFriendInfo dataFriend = new cFriendInfo();
			dataFriend.clearHeros();
			
			LitJson.JsonData  json = res.ResultJson;
			// The whole reply is kept as battle start data, while only its "target" section
			// supplies the opponent's heroes.
			LocalDefine.BattleStartData = json;
			LitJson.JsonData  heroList = LocalDefine.getSimpleHeroListWithJsonData(json["target"]);
			int heroCount = heroList.Count;
			for(int i = 0; i < heroCount; i++)
			{
				cHeroInfo detailHero = LocalDefine.AddDetailHero(heroList[i], true);
				if(detailHero != null)
				{
					dataFriend.AddOldHero(detailHero);
				}
			}
					
			// Replaces GlobalData's friend info with the opponent's team before reporting success.
			GlobalData.Instance.FriendInfo = dataFriend;

			next_step_callback(1);
		}
	}	
}
