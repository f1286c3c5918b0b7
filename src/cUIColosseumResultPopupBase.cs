using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Shared base for the colosseum win and loss popups. SetData formats the score and honor gains.
/// getCurrentRank supplies the target ranking list, and SetRank sorts it, renumbers it and binds it
/// to the ListItem rows. The visit button loads the target user's data from the server before
/// opening the visit screen, and RunCustom marks creation finished after the base steps.
/// </summary>
public abstract class cUIColosseumResultPopupBase : cUIRankResultPopupBase
{
    public UILabel TotalScore;
    public UILabel GetScore;
    public UILabel TotalHonor;
    public UILabel GetHonor;

    protected override void Init()
    {
		base.Init();
    }

    /// <summary>
    /// A positive gain gets an explicit plus sign, and zero or a negative value is printed as it
    /// is. For example, 15 gives "(+15)", -8 gives "(-8)" and 0 gives "(0)". TotalScore is not
    /// written here.
    /// </summary>
    public virtual void SetData(int add_bp, int add_honor)
    {
        if (add_bp > 0)
        {
            GetScore.text = "(+" + add_bp + ")";
        }
        else
        {
            GetScore.text = "(" + add_bp.ToString() + ")";
        }

        TotalHonor.text = UIUtil.GetCommaNumber(GlobalData.Instance.UserInfo.mHonor, ",", 3);

        if (add_honor > 0)
        {
            GetHonor.text = "+" + add_honor;
        }
        else
        {
            GetHonor.text = add_honor.ToString();
        }
    }

    protected override List<cBattleRankInfo> getCurrentRank()
    {
        return GlobalData.Instance.ColosseumCurrentTargetRankList.list;
    }

    public override void SetRank(List<cBattleRankInfo> rank_list)
    {
        // The sort puts higher scores first and breaks ties by the lower existing rank. For
        // example, scores 500 (rank 4), 500 (rank 2) and 300 come out as rank 2, rank 4, then 300.
        rank_list.Sort((cBattleRankInfo x, cBattleRankInfo y) =>
        {
            if (x.score == y.score)
            {
                return x.rank.CompareTo(y.rank);
            }
            return y.score.CompareTo(x.score);
        });
        
        setMyRank(rank_list);
        
        // ListItem must have at least as many rows as the list has entries, because each entry is
        // written to the row with the same index. Rows past the list are hidden.
        for (int i = 0; i < rank_list.Count; ++i)
        {
            ListItem[i].Parent.SetActive(true);
            ListItem[i].SetData(rank_list[i].rank, rank_list[i].leader_mercenary_info_no, 12, rank_list[i].nickname, rank_list[i].score, rank_list[i].user_no == GlobalData.Instance.UserInfo.mUserNo, rank_list[i].leader_costume_info_no);
        }
        
        for (int i = rank_list.Count; i < ListItem.Length; ++i)
        {
            ListItem[i].Parent.SetActive(false);
        }
    }

    /// <summary>
    /// The stored rank fields are overwritten with consecutive numbers. If the player is first,
    /// numbering starts one below the second entry's rank, otherwise at the first entry's rank,
    /// with a floor of 1. For example, a second entry at rank 8 gives 7, 8, 9. The list must not be
    /// empty, and it needs two entries when the player is first.
    /// </summary>
    private void setMyRank(List<cBattleRankInfo> rank_list)
    {
        bool am_i_first = rank_list[0].user_no == GlobalData.Instance.UserInfo.mUserNo;
        int start_rank = am_i_first ? rank_list[1].rank - 1 : rank_list[0].rank;
        
        if (start_rank <= 0)
        {
            start_rank = 1;
        }
        
        for (int i = 0; i < rank_list.Count; ++i)
        {
            rank_list[i].rank = start_rank++;
        }
    }

    private void OnVisitButton()
    {
        var user_no = GlobalData.Instance.ColosseumTargetUserNo;
		ScreenLock.Instance.LockNetwork();

		// The screen is unlocked on every completion, but the visit screen opens only on success.
		Protocol.OnFinish = (bool is_success) =>
        {
			ScreenLock.Instance.UnLock();
			if(is_success)
			{
				cLobbyVisitFriend.ShowVisitFriend(cLobbyVisitFriend.VisitType.NORMAL);
			}
        };
		
		Protocol.VisitFriend(user_no, new tNetworkReceiver(this, ResultVisitFriend, cNetworkManager.ERetryType.ForceRetry));
    }
    
    /// <summary>
    /// A 200 status needs a non-null result JSON, or it passes 0. The required fields are read by
    /// cast, and "guild_name" is optional with an empty default.
    /// </summary>
    protected void ResultVisitFriend(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        var status = res.Status;
        switch (status)
        {
            case 200:
                var visitJson = res.ResultJson;
                if (visitJson == null)
                {
                    next_step_callback(0);
                    return;
                }
                
                int user_no = (int)visitJson["user_no"];
                string nickname = (string)visitJson["nick_name"];
                int hero_no = (int)visitJson["hero_no"];
                int level = (int)visitJson["level"];
                int mercenaryNo = (int)visitJson["leader_mercenary_no"];
                int mercenaryCostume = (int)visitJson["leader_mercenary_info_no"];
                int mercenaryExp = (int)visitJson["leader_mercenary_exp"];
                string guildName = string.Empty;

				if(((IDictionary)visitJson).Contains("guild_name"))
				{
                    guildName = (string)visitJson["guild_name"];
				}
				
                cFriendInfo friendInfo = new cFriendInfo();
                friendInfo.addFriend(user_no, nickname, string.Empty, hero_no, 0, level, 0, mercenaryNo, mercenaryCostume, mercenaryExp, cFriendInfo.EFriendType.None, 0, 0);
                friendInfo.SetGuildName(guildName);
				
                // Each simple hero becomes a detailed hero. Null results are skipped, and the hero
                // whose number equals the leader mercenary number becomes LeaderHero.
                var friendHeroList = LocalDefine.getSimpleHeroListWithJsonData(visitJson);
                {
                    var count = friendHeroList.Count;
                    for (int i = 0; i < count; ++i)
                    {
                        var hero = LocalDefine.AddDetailHero(friendHeroList[i], true);
                        if (hero == null)
                        {
                            continue;
                        }
					
                        friendInfo.AddOldHero(hero);
					if (hero.hero_no == mercenaryNo)
					{
						friendInfo.LeaderHero = hero;
					}
				}
				}
				
				// The friend data is stored in the static field before the queue continues, so the
				// OnFinish callback can open the visit screen with it.
				cLobbyVisitFriend.mFriendInfo = friendInfo;
				
				next_step_callback(1);
				return;
            default:
                // A global error passes 0 at once. Other errors wait for the player to press OK
                // before passing 0.
                if (res.is_global_error)
				{
	                next_step_callback(0);
					return;
				}
				else
				{
                    Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
                    {
						next_step_callback(0);
					};
				}
                break;
        }
    }

    private void OnColosseumButton()
    {
		var script = "ColosseumLobby";
        SceneChanger.LoadLevel(script);
    }

    protected override void RunCustom()
    {
		base.RunCustom();
		// CreateFinished runs after the base RunCustom steps.
		CreateFinished();
    }
}
