/*
 * Fills one row of the guild struggle occupation point ranking. SetData shows the rank as a medal
 * sprite for the top three or as text otherwise, along with the leader hero's face, the nickname
 * with level and the formatted score. It disables the visit button on the player's own row. The
 * visit button requests that member's data under a network lock. ResultVisitFriend parses the
 * reply into a cFriendInfo, stores it on cLobbyVisitFriend and signals the network queue.
 */
using UnityEngine;
using System.Collections;

public class cUIStruggleOccupyPointRankListItem : cUIScrollListBase
{
    public UILabel Rank = null;
    public UISprite RankImg = null;
    public UITexture Icon = null;
    public UILabel Nickname = null;
	public UILabel Score = null;
    public UIButton VisitButton = null;

    /// <summary>
    /// Kept so OnVisitButton knows whose data to request.
    /// </summary>
    private tGuildStruggleOccupyRank.tMemberData mInfo;

    public void SetData(tGuildStruggleOccupyRank.tMemberData info, int rank)
    {
        mInfo = info;

        SetRank(rank);

        Icon.mainTexture = Util.getFaceTex(cDataUtil.GetDataFormHero(info.leader_mercenary_info_no), info.leader_costume_info_no);

        // The level prefix appears only for positive levels: level 7 with "abc" becomes "Lv.7
        // abc". Otherwise the bare nickname is shown.
        if (info.user_level > 0)
        {
            Nickname.text = LocalDefine.GetConcatString(new object[] { "Lv.", info.user_level, " ", info.nick_name });
        }
        else
        {
            Nickname.text = info.nick_name;
        }
		// Uses group separators with at least one digit: 12345 shows as "12,345" and 0 as "0".
		Score.text = info.occupy_point.ToString("#,##0");
        // Disabled when the row's user_no is the player's own.
        VisitButton.isEnabled = !(mInfo.user_no == GlobalData.Instance.UserInfo.mUserNo);
    }

    private void SetRank(int rank)
    {
        // Ranks 1, 2 and 3 map to sprites 00, 01 and 02 and hide the number label. Any other
        // value, including 0 or a negative one, is shown as text.
        if (rank == 1)
        {
            RankImg.gameObject.SetActive(true);
            RankImg.spriteName = "cs_hero_vs_racode_number_00";
            RankImg.MakePixelPerfect();
            Rank.gameObject.SetActive(false);
        }
        else if (rank == 2)
        {
            RankImg.gameObject.SetActive(true);
            RankImg.spriteName = "cs_hero_vs_racode_number_01";
            RankImg.MakePixelPerfect();
            Rank.gameObject.SetActive(false);
        }
        else if (rank == 3)
        {
            RankImg.gameObject.SetActive(true);
            RankImg.spriteName = "cs_hero_vs_racode_number_02";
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
		int visitTargetId = this.mInfo.user_no;

		ScreenLock.Instance.LockNetwork();
		// OnFinish is assigned before the request is sent. It releases the screen lock in every
		// case, but opens the visit screen only when is_success is true.
		Protocol.OnFinish = delegate (bool is_success)
		{
			ScreenLock.Instance.UnLock();
			if (is_success == true)
				cLobbyVisitFriend.ShowVisitFriend(cLobbyVisitFriend.VisitType.NORMAL);
		};

		Protocol.VisitFriend(	visitTargetId, 
			new tNetworkReceiver(
				this, 
				ResultVisitFriend, 
				cNetworkManager.ERetryType.ForceRetry));
	}

	//	친구 눌렀을때 해당 친구 정보 받아오는 네트워크 세팅
	protected void ResultVisitFriend(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int		statusCode = res.Status;

		// For a non-200 status, a global error passes 0 immediately. Otherwise an error popup
		// appears, and 0 is passed only once OK is pressed.
		if (statusCode != 200)
		{
			if (res.is_global_error == true)
			{
				next_step_callback(0);
				return;
			}

			Popup popup = Popup.ShowUpFader(  DataString.Get("NETWORK_ERROR_NOTICE"),
				DataString.GetNetErrMsg(res),
				Popup.Type.OK);

			popup.clickOk = delegate ()
			{
				next_step_callback(0);
			};

			return;
		}

		LitJson.JsonData resultJson = res.ResultJson;
		if (resultJson == null)
		{
			next_step_callback(0);
			return;
		}

		// These keys are cast directly from the JSON. Only guild_name is checked first, and it
		// defaults to an empty string when absent.
		int			nickUserNo					=	(int)	resultJson["user_no"];
		string		nickName					=	(string)resultJson["nick_name"];
		int			favoriteHeroInfoNo			=	(int)	resultJson["hero_no"];
		int			lv							=	(int)	resultJson["level"];
		int			leaderMercenaryNo			=	(int)	resultJson["leader_mercenary_no"];
		int			leaderMercenaryInfoNo		=	(int)	resultJson["leader_mercenary_info_no"];
		int			leaderMercenaryExp			=	(int)	resultJson["leader_mercenary_exp"];
		string		guildName					=	string.Empty;

		if (((IDictionary)resultJson).Contains("guild_name"))
			guildName = (string)resultJson["guild_name"];

		cFriendInfo result	=	new	cFriendInfo();
		result.addFriend(nickUserNo,
							nickName,
							string.Empty,
							favoriteHeroInfoNo,
							0,
							lv,
							0,
							leaderMercenaryNo,
							leaderMercenaryInfoNo,
							leaderMercenaryExp);

		result.SetGuildName(guildName);

		LitJson.JsonData	herolist			= LocalDefine.getSimpleHeroListWithJsonData(resultJson);

		int count = herolist.Count;

		// Heroes for which AddDetailHero returns null are skipped. The hero whose hero_no equals
		// leader_mercenary_no becomes LeaderHero.
		for ( int i = 0; i < count; ++i )
		{
			cHeroInfo	hero		=	LocalDefine.AddDetailHero(herolist[i], true);

			if (hero == null)
				continue;

			result.AddOldHero(hero);
			if (hero.hero_no == leaderMercenaryNo)
				result.LeaderHero = hero;
		}

		// The parsed friend is stored in the static field before 1 is passed to the queue.
		cLobbyVisitFriend.mFriendInfo = result;

		next_step_callback(1);
	}
}
