/*
 * Shows one row of the event PVP ranking list and lets the player open another user's visit popup
 * from it. SetData fills the row and keeps the data in mInfo, which doVisit later reads for the
 * target user. doVisit sets Protocol.OnFinish, locks the screen and sends VisitFriend.
 * ResultVisitFriend turns the reply into a cFriendInfo in the static
 * cLobbyVisitFriend.mFriendInfo, and on success the OnFinish handler unlocks and calls
 * ShowVisitFriend, which opens the popup that uses that data.
 */
using UnityEngine;

public class cUIEventPVPRankInfoListItem : cUIScrollListBase
{
    public UILabel Rank;
    public UILabel Lv;
    public UISprite RankImg;
    public UITexture Icon;
    public UILabel Nickname;

    private tEventPVPRank.tEventPVPRankData mInfo;
    private cFriendInfo mFriendInfo;

    public UIButton VisitButton;
    private DataFormHero mHeroData;

	/// <summary>
	/// A null info returns early and leaves the row's previous contents in place.
	/// </summary>
	public void SetData(tEventPVPRank.tEventPVPRankData info)
	{
		if (info == null)
			return;
		
		mInfo = info;
		
		SetRank(info.rank);

        DataFormHero data = cDataUtil.GetDataFormHero(info.leader_mercenary_info_no);
		if (data != null)
		{
            Icon.mainTexture = Util.getFaceTex(data, info.leader_costume_info_no);
		}

        Nickname.text = info.nickname;

        Lv.text = string.Format("LV.{0}", mInfo.hero_level);

        // The visit button is disabled on the player's own row.
        VisitButton.isEnabled = info.user_no != GlobalData.Instance.UserInfo.mUserNo;
	}

	/// <summary>
	/// Ranks 1 to 3 show a medal sprite and hide the number label; any other rank, including 0 or
	/// negatives, shows the number as text.
	/// </summary>
	private void SetRank(int rank)
	{
		if(rank == 1)
		{
			RankImg.gameObject.SetActive(true);
			RankImg.spriteName = "cs_hero_vs_racode_number_00";
            RankImg.MakePixelPerfect();
			Rank.gameObject.SetActive(false);
		}
		else if(rank == 2)
		{
			RankImg.gameObject.SetActive(true);
			RankImg.spriteName = "cs_hero_vs_racode_number_01";
            RankImg.MakePixelPerfect();
			Rank.gameObject.SetActive(false);
		}
		else if(rank == 3)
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
	
	protected void doVisit()
    {
        int targetUserNo = mInfo.user_no;

        ScreenLock.Instance.LockNetwork();

        // The handler unlocks the screen whatever the outcome and opens the popup only on success.
        Protocol.OnFinish = delegate(bool is_success)
        {
            ScreenLock.Instance.UnLock();
            if (is_success)
            {
                ShowVisitFriend();
            }
        };

        Protocol.VisitFriend(targetUserNo, new tNetworkReceiver(this, ResultVisitFriend, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// Every failure path calls next_step_callback(0) and the success path calls it with 1; an
    /// error status shows a popup and reports only when it is dismissed, while a global error
    /// reports at once.
    /// </summary>
    protected void ResultVisitFriend(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        if (res.Status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                DataString.GetNetErrMsg(res),
                Popup.Type.OK)
                .clickOk = delegate
                {
                    next_step_callback(0);
                };
            return;
        }

        LitJson.JsonData result = res.ResultJson;
        if (result == null)
        {
            next_step_callback(0);
            return;
        }

        //lobby visit friend data
        int userNo = (int)result["user_no"];
        string nickName = (string)result["nick_name"];
        int heroNo = (int)result["hero_no"];
        int level = (int)result["level"];
        int mercenaryNo = (int)result["leader_mercenary_no"];
        int leaderMercenaryInfoNo = (int)result["leader_mercenary_info_no"];
        int exp = (int)result["leader_mercenary_exp"];
        string guildName = string.Empty;
        // guild_name may be absent from the reply, in which case the guild name stays empty.
        if (((System.Collections.IDictionary)result).Contains("guild_name"))
        {
            guildName = (string) result["guild_name"];
        }

        cFriendInfo friendInfo = new cFriendInfo();
        friendInfo.addFriend(userNo, nickName, string.Empty, heroNo, 0, level, 0, mercenaryNo, leaderMercenaryInfoNo, exp, cFriendInfo.EFriendType.None, 0, 0);
        friendInfo.SetGuildName(guildName);

        LitJson.JsonData heroes = LocalDefine.getSimpleHeroListWithJsonData(result);

        int heroCount = heroes.Count;
        for (int i = 0; i < heroCount; ++i)
        {
            cHeroInfo hero = LocalDefine.AddDetailHero(heroes[i], true);

            if (hero == null) continue;

            friendInfo.AddOldHero(hero);

            // The leader is the hero whose hero_no equals leader_mercenary_no; if none matches,
            // LeaderHero is not set here.
            if (hero.hero_no == mercenaryNo)
            {
                friendInfo.LeaderHero = hero;
            }
        }

        cLobbyVisitFriend.mFriendInfo = friendInfo;

        next_step_callback(1);
    }

    private void ShowVisitFriend()
    {
        GameObject popup = LocalDefine.GetPopupPrefab("Popup_VisitFriend");

        // Hides the lobby's hero camera, when it exists, before the popup is created.
        if (cLobby.mRootHeroCamera != null)
        {
            cLobby.mRootHeroCamera.gameObject.SetActive(false);
        }

        GameObject inst = GameObject.Instantiate(popup) as GameObject;
        cLobbyVisitFriend popupInfo = inst.GetComponent<cLobbyVisitFriend>();

        popupInfo.setData(cLobbyVisitFriend.VisitType.NORMAL);

        LocalDefine.WaitFrameDropWithTweenAutoTouchLock(inst, popupInfo);
    }
}
