/*
 * Shared base for friend match result popups. Start plays the subclass's first animation, waits
 * for its clip length and then plays the second. OnLobbyButton clears the core type and loads the
 * lobby. OnVisitButton opens the friend's visit screen, either straight from cached data for fake
 * friends or after a VisitFriend request. ResultVisitFriend parses the reply into a new
 * cFriendInfo and stores it on cLobbyVisitFriend.mFriendInfo. It signals the queue with 1 after
 * parsing and with 0 on every failure path.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public abstract class cUIFriendMatchPopupBase : cGameResultPopupBase {
    AnimationState mCurrentAnimationState;
    protected abstract string GetAnimationName();
    protected abstract string GetAnimationName2();

    public override void Awake()
    {
        base.Awake();

        // Resetting timeScale to 1 makes the scaled WaitForSeconds in StartAnimation match the
        // first clip's real length.
        Time.timeScale = 1f;
    }

    public override void Start()
    {
        base.Start();

        StartCoroutine(this.StartAnimation());
    }

    
    /// <summary>
    /// The AnimationState fields are only recorded here; the second clip is played without waiting
    /// for it to end.
    /// </summary>
    IEnumerator StartAnimation()
    {
        string anim_name = GetAnimationName();
        AnimationClip c = this.GetComponent<Animation>().GetClip(anim_name);
        this.GetComponent<Animation>().Play(anim_name);
        this.mCurrentAnimationState = this.GetComponent<Animation>()[anim_name];
        yield return new WaitForSeconds(c.length);

        anim_name = GetAnimationName2();
        c = this.GetComponent<Animation>().GetClip(anim_name);
        this.GetComponent<Animation>().Play(anim_name);
        this.mCurrentAnimationState = this.GetComponent<Animation>()[anim_name];
    }

    protected void OnLobbyButton()
    {
        GlobalData.Instance.CoreType = ECoreType.None;
        SceneChanger.LoadLevel("Lobby");
    }

    protected void OnVisitButton()
    {
        // Fake friends need no request: the hero list is cleared and refilled with the leader hero
        // alone before the visit screen opens.
        if (GlobalData.Instance.FriendInfo.mFriendType == cFriendInfo.EFriendType.FakeFriend)
        {
            GlobalData.Instance.FriendInfo.clearHeros();
            GlobalData.Instance.FriendInfo.AddOldHero(GlobalData.Instance.FriendInfo.LeaderHero);
            cLobbyVisitFriend.mFriendInfo = GlobalData.Instance.FriendInfo;
            cLobbyVisitFriend.ShowVisitFriend(cLobbyVisitFriend.VisitType.NORMAL, null);
        }
        else
        {
            int userNo = GlobalData.Instance.FriendInfo.mUserNo;
            ScreenLock.Instance.LockNetwork();
            // OnFinish is set before the request is sent; it always releases the network lock and
            // opens the visit screen only when isSuccess is true.
            Protocol.OnFinish = (bool isSuccess) =>
            {
                ScreenLock.Instance.UnLock();
                if (isSuccess)
                {
                    this.ShowVisitFriend();
                }
            };
            Protocol.VisitFriend(userNo, new tNetworkReceiver(this, this.ResultVisitFriend, cNetworkManager.ERetryType.ForceRetry));
        }
    }

    protected void ResultVisitFriend(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int responseCode = res.Status;
        // Global errors report 0 at once, while other failures report 0 only after the user closes
        // the error popup.
        if (200 != responseCode)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }
            else
            {
                Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE") , DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate()
                {
                    next_step_callback(0);
                };
                return;
            }
        }

        JsonData resultData = res.ResultJson;
        if (null == resultData)
        {
            next_step_callback(0);
            return;
        }

        // These keys are read with direct casts, so the reply must contain all of them; guild_name
        // alone is optional and falls back to an empty string.
        int visit_user_no = (int)resultData["user_no"];
        string nickname = (string)resultData["nick_name"];
        int leaderHero = (int)resultData["hero_no"];
        int lvl = (int)resultData["level"];
        int leader_mercenary_no = (int)resultData["leader_mercenary_no"];
        int leader_mercenary_info_no = (int)resultData["leader_mercenary_info_no"];
        int leader_mercenary_exp = (int)resultData["leader_mercenary_exp"];
        string guild_name = string.Empty;
        if (resultData.Contains("guild_name"))
        {
            guild_name = (string)resultData["guild_name"];
        }
        
        cFriendInfo friend_info = new cFriendInfo();
        // This entry is built with type None, unlike the FakeFriend path, which reuses
        // GlobalData's FriendInfo.
        friend_info.addFriend(visit_user_no, nickname, string.Empty, leaderHero, 0, lvl, 0, leader_mercenary_no, leader_mercenary_info_no, leader_mercenary_exp, cFriendInfo.EFriendType.None);
        friend_info.SetGuildName(guild_name);

        JsonData hero_list = LocalDefine.getSimpleHeroListWithJsonData(resultData);
        int hl_cnt = hero_list.Count;
        for (int i = 0; i < hl_cnt; i++)
        {
            // Heroes that AddDetailHero returns as null are skipped and are never candidates for
            // leader.
            cHeroInfo hero_data = LocalDefine.AddDetailHero(hero_list[i], true);
            if (null == hero_data)
            {
                continue;
            }
            friend_info.AddOldHero(hero_data);

            // The leader becomes the hero whose hero_no equals leader_mercenary_no; if none
            // matches, LeaderHero is not changed here.
            if (hero_data.hero_no == leader_mercenary_no)
            {
                friend_info.LeaderHero =  hero_data;
            }
        }

        cLobbyVisitFriend.mFriendInfo = friend_info;

        next_step_callback(1);
    }

    protected void ShowVisitFriend()
    {
        GameObject vfp = LocalDefine.GetPopupPrefab("Popup_VisitFriend");
        // The lobby hero camera, when present, is deactivated before the visit prefab is
        // instantiated.
        if (null != cLobby.mRootHeroCamera)
        {
            cLobby.mRootHeroCamera.gameObject.SetActive(false);
        }
        GameObject fp = UnityEngine.GameObject.Instantiate(vfp) as GameObject;
        cLobbyVisitFriend vf = fp.GetComponent<cLobbyVisitFriend>();
        vf.setData(cLobbyVisitFriend.VisitType.NORMAL);
        LocalDefine.WaitFrameDropWithTweenAutoTouchLock<cLobbyVisitFriend>(fp, vf);
    }
}
