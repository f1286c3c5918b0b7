/*
 * Base for PVP result popups. Start plays two subclass-named clips in sequence, and list items
 * show the leader face, level, name and rank. The visit button picks the opponent's user number
 * from the colosseum enemy list or the replay record and sends a VisitFriend request.
 * ResultVisitFriend parses the reply into a cFriendInfo held in the static
 * cLobbyVisitFriend.mFriendInfo. The OnFinish handler then unlocks the screen and, on success,
 * opens the visit popup.
 */
using UnityEngine;
using System.Collections;

public abstract class cUIResultPVPPopupBase : cGameResultPopupBase
{
    [System.Serializable]
    public class cListItem
    {
        public UITexture LeaderIcon;
        public UILabel Level;
        public UILabel Name;
        public UILabel Rank;
        public UISprite Rank_Img;

        public void SetData(int leader_mercenary_info_no, int level, string nickname, int rank, bool is_me, int costume_info_no = 0)
        {
           
            LeaderIcon.mainTexture = Util.getFaceTex(cDataUtil.GetDataFormHero(leader_mercenary_info_no), costume_info_no);
            // Shows the level with a "Lv " prefix, for example "Lv 12".
            Level.text = "Lv " + level;
            Name.text = nickname;
            SetRank( rank );
        }

        private void SetRank( int rank )
        {            
            // Ranks 1 to 3 show a medal sprite and pass an empty value for the <>RANK<> argument;
            // every other rank hides the sprite and passes the number itself.
            switch( rank )
            {
                case 1:
                {
                    Rank_Img.gameObject.SetActive(true);
                    Rank_Img.spriteName = "raid_ranking_list_one";
                    Rank_Img.MakePixelPerfect();
                    Rank.text = DataString.Get("UI_TEXT_RANK", "<>RANK<>", string.Empty);
                }
                break;
                case 2:
                {
                    Rank_Img.gameObject.SetActive(true);
                    Rank_Img.spriteName = "raid_ranking_list_two";
                    Rank_Img.MakePixelPerfect();
                    Rank.text = DataString.Get("UI_TEXT_RANK", "<>RANK<>", string.Empty);
                }
                break;
                case 3:
                {
                    Rank_Img.gameObject.SetActive(true);
                    Rank_Img.spriteName = "raid_ranking_list_three";
                    Rank_Img.MakePixelPerfect();
                    Rank.text = DataString.Get("UI_TEXT_RANK", "<>RANK<>", string.Empty);
                }
                break;
                default:
                {
                    Rank_Img.gameObject.SetActive(false);
                    Rank.text = DataString.Get("UI_TEXT_RANK", "<>RANK<>", rank);
                }
                break;
            }
        }
    }

    public cListItem[] ListItem;    
    /// <summary>
    /// Holds the state of whichever clip StartAnimation started last.
    /// </summary>
    private AnimationState mCurrentAnimationState;

    public override void Awake()
    {
        base.Awake();

        // IronSource를 위해 timeScale을 여기에 필요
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
    
    protected abstract string GetAnimationName();

    protected abstract string GetAnimationName2();

    private void OnLobbyButton()
    {
        SceneChanger.LoadLevel("Lobby");
    }

    private IEnumerator StartAnimation()
    {
        string anim_name = GetAnimationName();

        AnimationClip clip = GetComponent<Animation>().GetClip(anim_name);
        GetComponent<Animation>().Play(anim_name);
        mCurrentAnimationState = GetComponent<Animation>()[anim_name];
        // WaitForSeconds counts scaled time, so with the timeScale of 1 set in Awake the second
        // clip starts when the first clip's length has passed.
        yield return new WaitForSeconds(clip.length);

        anim_name = GetAnimationName2();

        clip = GetComponent<Animation>().GetClip(anim_name);
        GetComponent<Animation>().Play(anim_name);
        mCurrentAnimationState = GetComponent<Animation>()[anim_name];
    }


    private void FlipHalf(GameObject obj)
    {
        float anim_time = 0.15f;
        iTween.RotateTo(obj, iTween.Hash("x", 90, "time", anim_time, "easetype", iTween.EaseType.linear));
    }

    private void FlipComplete(GameObject obj)
    {
        float anim_time = 0.15f;
        iTween.RotateTo(obj, iTween.Hash("x", 0, "time", anim_time, "easetype", iTween.EaseType.linear));
    }
    
    private void OnColosseumButton()
    {
        SceneChanger.LoadLevel("ColosseumLobby");
    }

    private void OnVisitButton()
    {
        int enemy_user_no = 0;

        // In colosseum mode the opponent is the enemy at the stored target index. In replay mode
        // it is the defender, unless the defender is the current user, in which case it is the
        // attacker. Any other core type leaves the number at 0.
        if (GlobalData.Instance.CoreType == ECoreType.Colosseum)
        {
            cColosseumEnemyList.cColosseumEnemyInfo enemyinfo = GlobalData.Instance.ColosseumEnemyList.list[GlobalData.Instance.ColosseumTargetEnemyIndex];

            enemy_user_no = enemyinfo.user_no;
        }
        else if (GlobalData.Instance.CoreType == ECoreType.Replay)
        {
            enemy_user_no = GlobalData.Instance.CurrentHistory.defense_user_no;

            if (GlobalData.Instance.UserInfo.mUserNo == enemy_user_no)
            {
                enemy_user_no = GlobalData.Instance.CurrentHistory.attack_user_no;
            }
        }

        // A user number of zero or less shows a notice and sends no request.
        if (enemy_user_no <= 0)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_PVP_ENEMY_VISIT_IMPOSSIBLE"));
            return;
        }
 
        // The screen is locked before the request; OnFinish unlocks it whatever the outcome and
        // opens the popup only when is_success is true.
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = (bool is_success) =>
        {
            ScreenLock.Instance.UnLock();

            if(is_success)
            {
                ShowVisitFriend();
            }
        };

        // The request is sent with the ForceRetry retry type, and ResultVisitFriend handles the
        // reply.
        Protocol.VisitFriend(enemy_user_no, new tNetworkReceiver(this, ResultVisitFriend, cNetworkManager.ERetryType.ForceRetry));
    }

    protected void ResultVisitFriend(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int statue = res.Status;

        // Non-200 replies call next_step_callback(0). A global error does this at once; other
        // errors first show an error popup and call it when OK is pressed.
        if (statue != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
            popup.clickOk = () =>
            {
                next_step_callback(0);
            };

            return;
        }

        LitJson.JsonData receive_data_json = res.ResultJson;
        if( receive_data_json == null )
        {
            next_step_callback(0);
            return;
        }

        // These keys are read without a check, unlike guild_name, which is read only when Contains
        // finds it.
        int receive_user_no = (int)receive_data_json["user_no"];                        // 유저번호
        string receive_nick_name = (string)receive_data_json["nick_name"];              // 유저명
        int receive_hero_no = (int)receive_data_json["hero_no"];                        // 대표 용병 no

        int receive_user_level = (int)receive_data_json["level"];                        // 계급(유저레벨)
        int receive_leader_mercenary_no = (int)receive_data_json["leader_mercenary_no"];
        int receive_leader_mercenary_info_no = (int)receive_data_json["leader_mercenary_info_no"];
        int receive_leader_mercenary_exp = (int)receive_data_json["leader_mercenary_exp"];

        string receive_guild_name = string.Empty;
        if( receive_data_json.Contains("guild_name") )
        {
            receive_guild_name = (string)receive_data_json["guild_name"];
        }

        // 플레이어 정보 입력           
        cFriendInfo data = new cFriendInfo();

        data.addFriend(receive_user_no, receive_nick_name, string.Empty, receive_hero_no, 0, receive_user_level, 0, receive_leader_mercenary_no, receive_leader_mercenary_info_no, receive_leader_mercenary_exp, cFriendInfo.EFriendType.None, 0, 0);
        data.SetGuildName( receive_guild_name );

        // 보유하고 있는 용병 입력
        LitJson.JsonData hero_json = LocalDefine.getSimpleHeroListWithJsonData(receive_data_json);

        {
            // Heroes for which AddDetailHero returns null are skipped. The hero whose hero_no
            // matches leader_mercenary_no becomes LeaderHero; if none matches, this loop leaves
            // LeaderHero unset.
            int cnt = hero_json.Count;

            for (int i = 0; i < cnt; ++i)
            {
                cHeroInfo hero_info = LocalDefine.AddDetailHero(hero_json[i], true);

                if (hero_info == null)
                {
                    continue;
                }

                data.AddOldHero(hero_info);

                //대표 용병인경우 FriendInfo에 저장해둔다
                if (hero_info.hero_no == receive_leader_mercenary_no)
                {
                    data.LeaderHero = hero_info;
                }
            }
        }

        //static으로 선언해둔다.
        cLobbyVisitFriend.mFriendInfo = data;

        // Reached only after the friend data has been stored; every earlier exit passes 0 instead.
        next_step_callback(1);
    }

    private void ShowVisitFriend()
    {
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_VisitFriend");

        // Hides the lobby hero camera, if one exists, before the visit popup is created.
        if (cLobby.mRootHeroCamera != null)
        {
            cLobby.mRootHeroCamera.gameObject.SetActive(false);
        }

        GameObject popupObj = Instantiate(prefab) as GameObject;

        cLobbyVisitFriend frined_popup = popupObj.GetComponent<cLobbyVisitFriend>();
        frined_popup.setData(cLobbyVisitFriend.VisitType.NORMAL);

        // 팝업 관련 초기화를 해둔다.
        LocalDefine.WaitFrameDropWithTweenAutoTouchLock(popupObj, frined_popup);
    }

    /// <summary>
    /// Override point for subclasses; empty by default.
    /// </summary>
    protected virtual void RunCustom()
    {
        
    }
}
