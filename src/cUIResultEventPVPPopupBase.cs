/*
 * Base for the win and lose event PVP result popups: subclasses supply two animation clip names
 * and fill ListItem, while this class plays the animations and handles the buttons. Awake resets
 * Time.timeScale to 1 and calls the Init hook. Start launches a coroutine that plays the first
 * clip and then the second. The event PVP button fetches the event list, has cEventPVPManager
 * build it and then adds the list popup. The visit button loads the targeted enemy's data into
 * cLobbyVisitFriend.mFriendInfo before opening the visit popup.
 */
using System.Collections;
using UnityEngine;

public abstract class cUIResultEventPVPPopupBase : cGameResultPopupBase
{
    /// <summary>
    /// One serialized result row: leader face, level, nickname and rank.
    /// </summary>
    [System.Serializable]
    public class cListItem
    {
        public UITexture LeaderIcon;
        public UILabel Level;
        public UILabel Name;
        public UILabel Rank;
        public UISprite Rank_Img;

        /// <summary>
        /// The face comes from the hero data for leader_mercenary_info_no and costume_info_no,
        /// which defaults to 0.
        /// </summary>
        public void SetData(int leader_mercenary_info_no, int level, string nickname, int rank, bool is_me, int costume_info_no = 0)
        {
            LeaderIcon.mainTexture = Util.getFaceTex(cDataUtil.GetDataFormHero(leader_mercenary_info_no), costume_info_no);
            Level.text = "Lv " + level;
            Name.text = nickname;
            SetRank(rank);
        }

        /// <summary>
        /// Ranks 1 to 3 show a sprite and fill the rank text with an empty rank value; other ranks
        /// hide the sprite and put the number into the rank text.
        /// </summary>
        private void SetRank(int rank)
        {
            switch (rank)
            {
                case 1:
                    Rank_Img.gameObject.SetActive(true);
                    Rank_Img.spriteName = "raid_ranking_list_one";
                    Rank_Img.MakePixelPerfect();
                    Rank.text = DataString.Get("UI_TEXT_RANK", "<>RANK<>", string.Empty);
                    break;
                case 2:
                    Rank_Img.gameObject.SetActive(true);
                    Rank_Img.spriteName = "raid_ranking_list_two";
                    Rank_Img.MakePixelPerfect();
                    Rank.text = DataString.Get("UI_TEXT_RANK", "<>RANK<>", string.Empty);
                    break;
                case 3:
                    Rank_Img.gameObject.SetActive(true);
                    Rank_Img.spriteName = "raid_ranking_list_three";
                    Rank_Img.MakePixelPerfect();
                    Rank.text = DataString.Get("UI_TEXT_RANK", "<>RANK<>", string.Empty);
                    break;
                default:
                    Rank_Img.gameObject.SetActive(false);
                    Rank.text = DataString.Get("UI_TEXT_RANK", "<>RANK<>", rank);
                    break;
            }
        }
    }

    /// <summary>
    /// Rows filled by subclasses: the win popup uses two and the lose popup one.
    /// </summary>
    public cListItem[] ListItem;
    /// <summary>
    /// Clip played first when the popup starts.
    /// </summary>
    protected abstract string GetAnimationName();
    /// <summary>
    /// Clip played once the first clip's length has elapsed.
    /// </summary>
    protected abstract string GetAnimationName2();

    private UnityEngine.AnimationState mCurrentAnimationState;

	#region member func

    public override void Awake()
	{
        base.Awake();
        // WaitForSeconds in StartAnimation uses scaled time, so timeScale is reset to 1 before
        // Init and before the coroutine starts.
        Time.timeScale = 1f;
        Init();
	}

    public override void Start()
    {
        base.Start();
        StartCoroutine(StartAnimation());
    }

    protected virtual void Init()
    {
    }

    private void OnLobbyButton()
    {
        SceneChanger.LoadLevel("Lobby");
    }

    IEnumerator StartAnimation()
    {
        string anim_name = GetAnimationName();

        AnimationClip anim_clip = GetComponent<Animation>().GetClip(anim_name);

        GetComponent<Animation>().Play(anim_name);

        mCurrentAnimationState = GetComponent<Animation>()[anim_name];

        // Waits the first clip's full length so the second clip starts as the first ends.
        yield return new WaitForSeconds(anim_clip.length);

        anim_name = GetAnimationName2();

        anim_clip = GetComponent<Animation>().GetClip(anim_name);

        GetComponent<Animation>().Play(anim_name);

        mCurrentAnimationState = GetComponent<Animation>()[anim_name];
    }

    /// <summary>
    /// Rotates the object to 90 degrees on x over 0.15 seconds, turning it edge-on; FlipComplete
    /// rotates it back to 0 over the same time.
    /// </summary>
    private void FlipHalf(GameObject obj)
    {
        float time = 0.15f;
        iTween.RotateTo(obj, iTween.Hash("x", 90, "time", time, "easetype", iTween.EaseType.linear));
    }

    private void FlipComplete(GameObject obj)
    {
        float time = 0.15f;
        iTween.RotateTo(obj, iTween.Hash("x", 0, "time", time, "easetype", iTween.EaseType.linear));
    }

    private void OnEventPVPButton()
    {
        // The list popup is added under UICamera.popupEventHandler only after
        // ResultEventPVPGetList reports success.
        Protocol.OnFinish = delegate(bool is_success)
        {
            if (is_success)
            {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_EventPVPInfoList");
                GameObject event_list = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
            }
        };

        Protocol.EventPVPGetList(new tNetworkReceiver(this, ResultEventPVPGetList, cNetworkManager.ERetryType.ForceRetry));
    }

    private void ResultEventPVPGetList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        if(status != 200)
        {
            // A global error reports failure and returns to the previous scene.
            if(res.is_global_error)
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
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
        // The manager's list is rebuilt before success is reported, so the popup opened in
        // OnFinish sees the new data.
        cEventPVPManager.Instance.BuildPVPList(result);

        next_step_callback(1);
    }

    private void OnVisitButton()
    {
        // The visit target is the enemy at TargetIndex in the manager's enemy list.
        tEventPVPEnemyData target_data = cEventPVPManager.Instance.EventPVPEnemyList.enemy_list[cEventPVPManager.Instance.TargetIndex];
        int targetUserNo = target_data.user_no;

        ScreenLock.Instance.LockNetwork();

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
    /// Parses the reply the same way as the rank list item: builds a cFriendInfo and stores it in
    /// cLobbyVisitFriend.mFriendInfo before reporting success with 1.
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
        if (((System.Collections.IDictionary)result).Contains("guild_name"))
        {
            guildName = (string)result["guild_name"];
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

            // The leader is the hero whose hero_no equals leader_mercenary_no; without a match
            // LeaderHero stays unset here.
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

        if (cLobby.mRootHeroCamera != null)
        {
            cLobby.mRootHeroCamera.gameObject.SetActive(false);
        }

        GameObject inst = GameObject.Instantiate(popup) as GameObject;
        cLobbyVisitFriend popupInfo = inst.GetComponent<cLobbyVisitFriend>();

        popupInfo.setData(cLobbyVisitFriend.VisitType.NORMAL);

        LocalDefine.WaitFrameDropWithTweenAutoTouchLock(inst, popupInfo);
    }

    /// <summary>
    /// Empty hook for subclasses.
    /// </summary>
    protected virtual void RunCustom() { }
    #endregion
}
