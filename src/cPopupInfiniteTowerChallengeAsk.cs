/*
 * Shows a prompt built from the player's current challenge stage. It displays the rewards of the
 * stage before current_stage_id, the next stage's number and rewards, and the target's enemy
 * roster. Start calls BuidUI, which reads stage data by id and fills the reward slots and the
 * enemy scroll list. The stop button assigns a Protocol.OnFinish handler and then sends two
 * force-retry requests: a reward claim first, then a challenge info fetch. Their result handlers
 * update shared global user data. On success, the OnFinish handler runs the reset callback, closes
 * this popup and shows a message.
 */
using UnityEngine;

public class cPopupInfiniteTowerChallengeAsk : PopupBase {

    public cUIInfiniteTowerRewardItem[] CurrentRewards;

    public UILabel NextStageName;
    public cUIInfiniteTowerRewardItem[] NextRewards;

    public UIDraggablePanel2 EnemyHeroListView;

    /// <summary>
    /// Optional. It is invoked only after a successful stop sequence, before the popup closes.
    /// </summary>
    public cBattleControllerLoader.VoidDelegate OnResetCallback;

    public override void Start()
    {
        base.Start();
        BuidUI();
    }

    public void BuidUI() {
        // current_stage_id minus one is used for the current rewards. For example,
        // current_stage_id 7 shows stage 6's rewards here and stage 7's rewards in the next-stage
        // slots.
        DataFormInfiniteChallenge current_data = GameData.Instance.mInfiniteChallenge.Get(GlobalData.Instance.UserInfo.InfiniteChallengeInfo.current_stage_id -1);
        SetReward(CurrentRewards, current_data.reward_info);

        DataFormInfiniteChallenge next_data = GameData.Instance.mInfiniteChallenge.Get(GlobalData.Instance.UserInfo.InfiniteChallengeInfo.current_stage_id);
        
        // The format string receives the next stage's stage_no, not its stage_id, as placeholder
        // 0.
        NextStageName.text = string.Format(DataString.Get("UI_TEXT_INFINITE_COMPLETE_CHALLENGE"), next_data.stage_no);
        SetReward(NextRewards, next_data.reward_info);

        // The enemy rows are filled from the stored challenge info's target hero list.
        SetEnemyList(next_data.stage_id);
    }

    private void SetEnemyList(int stage_id) {
        // enemy_list and mercenary_list both read the same "mercenary_list" node of that target
        // list.
        LitJson.JsonData hero_list = GlobalData.Instance.UserInfo.InfiniteChallengeInfo.GetHeroListWithTarget();
        LitJson.JsonData enemy_list = hero_list["mercenary_list"];

        int leader_hero_no = 0;
        LitJson.JsonData mercenary_list = hero_list["mercenary_list"];
        // Scans for entries with is_leader == 1. If several are flagged, the last one wins. If
        // none is flagged, leader_hero_no stays 0, so only an entry whose mercenary_no is 0 would
        // be shown as leader.
        for (int i = 0; i < mercenary_list.Count; i++)
        {
            if ((int)mercenary_list[i]["is_leader"] == 1)
            {
                leader_hero_no = (int)mercenary_list[i]["mercenary_no"];
            }
        }

        // Init creates one row per enemy and calls this lambda to fill the row at each index from
        // the matching JSON entry.
        EnemyHeroListView.Init(enemy_list.Count, (UIListItem item, int index) =>
        {
		    cUIInfiniteTowerChallengeEnemyInfo enemy_info = item.Target.GetComponent<cUIInfiniteTowerChallengeEnemyInfo>();
		    LitJson.JsonData mercenary_data = enemy_list[index];
		    int mercenary_no = (int)mercenary_data["mercenary_no"];
		    int mercenary_info_no = (int)mercenary_data["mercenary_info_no"];
		    int level = (int)mercenary_data["level"];
		    int strengthen = (int)mercenary_data["strengthen"];
		    int hp = (int)mercenary_data["hp"];
		    // max_hp defaults to 1 when the entry has no max_hp key. In that case the ratio is hp
		    // divided by 1.
		    int max_hp = 1;
                                      
		    if (mercenary_data.ContainKey("max_hp"))
		    {
			    max_hp = (int)mercenary_data["max_hp"];
		    }
            int costume_info_no = 0;

            if (mercenary_data.ContainKey("costume_info_no"))
            {
                costume_info_no = (int)mercenary_data["costume_info_no"];
            }

		    // A negative hp is shown as a full bar: hp and max_hp both become 1, giving ratio 1
		    // and not dead. An hp of exactly 0 gives ratio 0 and the dead flag. For example, hp
		    // 500 with max_hp 1000 gives 0.5.
		    if (hp < 0)
		    {
                
                    hp = 1;
                    max_hp = 1;
                
		    }
		    enemy_info.SetMonster(mercenary_info_no, level, strengthen, mercenary_no == leader_hero_no, ((float)hp) / max_hp, hp == 0, costume_info_no);
        });
    }

    /// <summary>
    /// Fills the slots pairwise by index. reward_data must not have more entries than reward has
    /// slots, and any extra slots keep whatever they showed before.
    /// </summary>
    private void SetReward(cUIInfiniteTowerRewardItem[] reward, DataFormInfiniteChallenge.tRewardData[] reward_data) {
        for (int i = 0; i < reward_data.Length; i++)
        {
            reward[i].SetReward(reward_data[i]);
        }
    }

    private void OnStopButton() {
        // The lock is released inside OnFinish, whether or not the requests succeed.
        ScreenLock.Instance.LockNetwork();
        // The handler is assigned before the requests are sent, so it is in place when they
        // complete.
        Protocol.OnFinish = (bool is_success) =>
        {
            ScreenLock.Instance.UnLock();
            if (is_success)
            {
                if (OnResetCallback != null)
                {
                    OnResetCallback();
                }

                ClosePopup();
                Popup.Show(DataString.Get("POPUP_ACHIEVE_REWARD_TO_MESSAGE"));
            }
        };

        // The reward claim is sent first and the info fetch second. ResultInfiniteChallengeInfo
        // then replaces the stored challenge info with the response.
        Protocol.InfiniteChallengeGetReward(new tNetworkReceiver(this,
                                                                 new cNetworkManager.ResultDelegate(ResultInfiniteChallengeGetReward),
                                                                 cNetworkManager.ERetryType.ForceRetry));
        Protocol.InfiniteChallengeInfo(new tNetworkReceiver(this,
                                                            new cNetworkManager.ResultDelegate(ResultInfiniteChallengeInfo),
                                                            cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// For a non-200 status, a global error passes 0 at once. Any other error shows an error popup
    /// and passes 0 only when OK is tapped. On success, every hero's InfiniteChallengeHP is set to
    /// 10000 and 1 is passed so the next step runs.
    /// </summary>
    private void ResultInfiniteChallengeGetReward(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        if (res.Status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
            }
            else
            {
                Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                popup.clickOk = () =>
                {
                    next_step_callback(0);
                };
            }

            return;
        }

        System.Collections.Generic.List<cHeroInfo> hero_list = GlobalData.Instance.UserInfo.GetAllHeros();
        for (int i = 0; i < hero_list.Count; i ++ ) {
            hero_list[i].status.InfiniteChallengeHP = 10000;
        }

        next_step_callback(1);
    }

    /// <summary>
    /// Error handling matches the reward handler. On success it swaps in a new
    /// tInfiniteChallengelInfo parsed from the response JSON.
    /// </summary>
    private void ResultInfiniteChallengeInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        if (res.Status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
            }
            else
            {
                Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                popup.clickOk = () =>
                {
                    next_step_callback(0);
                };
            }

            return;
        }

        GlobalData.Instance.UserInfo.InfiniteChallengeInfo = new tInfiniteChallengelInfo();
        GlobalData.Instance.UserInfo.InfiniteChallengeInfo.GetWithJsonData(res.ResultJson);

        next_step_callback(1);
    }

    private void OnGoButton() {

    }

    /// <summary>
    /// Error handling matches the other handlers. On success it sets the stored challenge status to
    /// 1.
    /// </summary>
    private void ResultInfiniteChallengeGo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        if (res.Status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
            }
            else
            {
                Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                popup.clickOk = () =>
                {
                    next_step_callback(0);
                };
            }

            return;
        }

        GlobalData.Instance.UserInfo.InfiniteChallengeInfo.status = 1;

        next_step_callback(1);
    }
}
