/*
 * Runs a guild raid boss battle: the boss is built from the current raid data and the battle start
 * response, and the map and music come from the same raid data. The player's damage is reported to
 * the server in batches, and Update sends one every ten seconds of battle time. A reply can show
 * that the server's boss HP is lower than the local HP at send time, and that gap is stored for
 * FriendDamage to apply to the boss. At the end (UserTeamDefeat or EnemyTeamDefeat) a final report
 * is sent with a completion callback, waited on for up to five real seconds, and then the player's
 * raid rank is fetched before the shared result popup is shown. btt, mFriendDamage, mQueryCallback
 * and mIsQueryFinished carry state between these steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using seltanex.BattleAnimation;

public class cGuildRaidBCLoader : cBattleControllerLoader
{
    #region cBattleControllerLoader override

    protected override string GetUIScene()
    {
        return "BattleUIGuildRaid";
    }

    protected override bool GetBattleAutoMode()
    {
        // A stored value of 1 means auto mode; a missing key reads as 0, so auto is off by
        // default.
        return cCustomPrefs.GetInt(PlayerPrefsString.GetBattleAutoMode(), 0) == 1;
    }

    public override void AllLoadGameResources()
    {
        // The summon hero is created before LoadGameResources runs.
        CreateSummonHero();
        LoadGameResources();
    }

    /// <summary>
    /// Uses the same raid map name and boss info number that GetLoadMapData reports, with the boss
    /// number passed as the map's extra data.
    /// </summary>
    public override IEnumerator LoadMap()
    {
        string map_name = GlobalData.Instance.RaidInfo.CurrentRaid.map_name;
        int boss_info_no = GlobalData.Instance.RaidInfo.CurrentRaid.boss_info_no;


        View.BattleMapManager = new cBattleMapManager(Controller);
        return View.BattleMapManager.LoadMap(map_name, boss_info_no);
    }

    public override void GetLoadMapData(ref string mapName, ref int additionalData)
    {
        mapName = GlobalData.Instance.RaidInfo.CurrentRaid.map_name;
        additionalData = GlobalData.Instance.RaidInfo.CurrentRaid.boss_info_no;
    }

    /// <summary>
    /// Writes an "items" array of six numbers: the selected weapon's item_info_no, or 0 with no
    /// weapon, then five zeros. With weapon 1203 selected the output is "items":[1203,0,0,0,0,0].
    /// </summary>
    protected void WriteItemInfo(JsonWriter writer)
    {
        writer.WritePropertyName("items");
        writer.WriteArrayStart();
        if (GlobalData.Instance.GuildDataInfo.SelectedWeapon != null)
        {
            writer.Write(GlobalData.Instance.GuildDataInfo.SelectedWeapon.item_info_no);
        }
        else
        {
            writer.Write(0);
        }
        for (int i = 0; i < 5; ++i)
            writer.Write(0);
        writer.WriteArrayEnd();
    }

    /// <summary>
    /// Builds six slots with -1 in the first five and 0 in the sixth. Each non-friend hero's grid
    /// cell (i, j) is turned into a slot index by LocalDefine.GetHeroPositionBySequence, and that
    /// slot gets the hero's hero_no. Friend heroes are skipped, so their slots keep -1 unless
    /// another hero maps there.
    /// </summary>
    protected int[] GetPartyInfo()
    {
        int[] party_info_no_list = new int[] { -1, -1, -1, -1, -1, 0 };

        // The placement is refreshed from the current group before locations are read, so the
        // result follows the active group.
        cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());
        List<cBattleLocationInfo> locations = cGlobalPlacement.Instance.GetLocations();

        for (int i = 0; i < locations.Count; ++i)
        {
            if (locations[i].Hero.IsFriend)
                continue;

            int position_index = LocalDefine.GetHeroPositionBySequence(locations[i].i, locations[i].j);
            party_info_no_list[position_index] = locations[i].Hero.hero_no;
        }

        return party_info_no_list;
    }

    protected override void InitBattle()
    {
        Core.EnemyTeam.ClearHeros();

        cUserInfo my_user_info = GlobalData.Instance.UserInfo;

        MetaData.ClearBattleReward();

        JsonData json = LocalDefine.BattleStartData;
        // The server's attack count seeds QueryCount; each damage report sends QueryCount + 1 and
        // a successful reply increments it. With last_attack_cnt 3 the first report sends 4, and
        // the next sends 5.
        GlobalData.Instance.DamageInfo.QueryCount = (int)json["last_attack_cnt"];
        SetBoss(json);
    }

    /// <summary>
    /// Builds the single enemy, the raid boss, and keeps it in btt. The damage reports, boss
    /// entrance, BGM and FriendDamage all read btt.
    /// </summary>
    private void SetBoss(JsonData data)
    {
        int[] LocalDefine_PositionIndex = LocalDefine.PositionIndex;

        int hero_no = GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq;
        int hero_info_no = GlobalData.Instance.RaidInfo.CurrentRaid.boss_info_no;

        // Index 2 of PositionIndex sets the boss cell. The cell value becomes x = value % 3 and y
        // = value / 3, so a value of 4 puts the boss at (1, 1).
        int j = 2;
        cHeroInfo cost_hero_info = new cHeroInfo(hero_no, GameData.Instance.mHugeBoss.GetHero(hero_info_no));
        cost_hero_info.Init();
        cost_hero_info.SetDefaultSkillLevel();

        cost_hero_info.IsEnemy = true;
        // MAX_HP comes from the raid data, while the current HP comes from the start response's
        // boss_hp. This lets the battle begin with the boss already damaged.
        cost_hero_info.status.HP_LIMIT = false;
        cost_hero_info.LevelInfo.Level = GlobalData.Instance.RaidInfo.CurrentRaid.boss_level;
        cost_hero_info.status.MAX_HP = GlobalData.Instance.RaidInfo.CurrentRaid.boss_max_hp;
        cost_hero_info.status.HP = (long)data["boss_hp"];
        cost_hero_info.position = new Point2D(LocalDefine_PositionIndex[j] % 3, LocalDefine_PositionIndex[j] / 3);

        cost_hero_info.skillManager.SetSkill(GameData.Instance.mHeroSkills.Gets(cost_hero_info.hero_info_no));

        Core.EnemyTeam.SetHero(cost_hero_info);
        btt = cost_hero_info;

        View.BattleUI.RaidBossInfo.SetGaugeWithGuildRaid(true);
    }

    protected override void MakeEnemyActorComplete()
    {
        // Global and custom resources are loaded only on wave 0. The fade-in runs on every call.
        if (GlobalData.Instance.WaveNo == 0)
        {
            LoadGlobalResource();
            LoadCustomResource();
        }

        cFader.FadeIn(false);
    }

    protected override void LoadCustomResource()
    {
        base.LoadCustomResource();

        // Also loads the "friend_damage" effect right away.
        _LoadEffectImmediately("friend_damage");
    }

    public override void QueryBattleComplete(bool isWin)
    {
        // Backs up the current rank, then marks the final query finished. This releases the wait
        // loop in UserTeamDefeat or EnemyTeamDefeat.
        GlobalData.Instance.RaidInfo.BackupCurrentRank();
        mIsQueryFinished = true;
    }

    private delegate void QueryDelegate();
    private QueryDelegate mQueryCallback;

    /// <summary>
    /// Battle-timer time of the last periodic report. Awake resets it to 0, so the first report
    /// goes out once ElapseTime passes 10.
    /// </summary>
    private float mLastQueryTime = 0f;

    private void Awake()
    {
        mLastQueryTime = 0f;
    }

    private void Update()
    {
        // A final report sets mUpdateBoss to false, which stops the periodic reports for the rest
        // of the battle.
        if (mUpdateBoss == false)
            return;

        // Sends a report every ten seconds of battle time. For example, with mLastQueryTime 10.5
        // the next report fires once ElapseTime exceeds 20.5. Passing true keeps mUpdateBoss on,
        // so the reply may set friend damage.
        if (mLastQueryTime + 10f < cBattleTimer.ElapseTime)
        {
            mLastQueryTime = cBattleTimer.ElapseTime;

            QueryAddDamage(true);
        }
    }

    /// <summary>
    /// Both outcomes show TotalDamage, which holds only the batches the server accepted.
    /// </summary>
    private void Result(bool is_win)
    {
        if (is_win == true)
            WinBattle(GlobalData.Instance.DamageInfo.TotalDamage);
        else
            LoseBattle(GlobalData.Instance.DamageInfo.TotalDamage);
    }

    private void WinBattle(long damage)
    {
        StartCoroutine(_WinBattle(damage));
    }

    /// <summary>
    /// Living heroes play their victory pose and the speed is forced to 1. The routine waits for
    /// the BattleEnd center text to finish, then runs the leader camera. The popup is created
    /// inactive inside the camera callback and shown only after the camera coroutine ends.
    /// </summary>
    private IEnumerator _WinBattle(long damage)
    {
        List<cHeroInfo> heros = Controller.Core.UserTeam.GetHeroList();
        for (int i = 0; i < heros.Count; ++i)
        {
            if (!heros[i].IsDead)
            {
                cActor actor = cActorManager.Instance.GetActor(heros[i]);
                actor.Victory(false);
            }
        }

        cBattleTimer.LockSpeed = true;
        Time.timeScale = 1f;

        bool is_finished = false;
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.BattleEnd, 0f, () =>
        {
            is_finished = true;
        });

        while (!is_finished)
        {
            yield return 0;
        }

        GameObject uiObj = null;

        yield return StartCoroutine(_LeaderCamera(Controller.Core.UserTeam, true, () =>
        {
            GameObject result_raid_boss_obj = LocalDefine.GetPopupPrefab("Popup_Result_GuildRaid_New");
            uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, result_raid_boss_obj);
            uiObj.SetActive(false);
        }));

        uiObj.SetActive(true);
        cUIGuildRaidWinPopup ui = uiObj.GetComponent<cUIGuildRaidWinPopup>();
        ui.SetData(true, damage);
        ui.SetRank(GlobalData.Instance.RaidInfo.PrevMyRankList);
    }

    private void LoseBattle(long damage)
    {
        StartCoroutine(_LoseBattle(damage));
    }

    /// <summary>
    /// Like the win path, but without victory poses or center text. The same popup is used, with
    /// SetData's flag set to false.
    /// </summary>
    private IEnumerator _LoseBattle(long damage)
    {
        GameObject uiObj = null;

        yield return StartCoroutine(_LeaderCamera(Controller.Core.UserTeam, false, () =>
        {
            GameObject result_raid_boss_obj = LocalDefine.GetPopupPrefab("Popup_Result_GuildRaid_New");
            uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, result_raid_boss_obj);
            uiObj.SetActive(false);
        }));

        uiObj.SetActive(true);
        cUIGuildRaidWinPopup ui = uiObj.GetComponent<cUIGuildRaidWinPopup>();
        ui.SetData(false, damage);
        ui.SetRank(GlobalData.Instance.RaidInfo.PrevMyRankList);
    }

    public override bool DefeatCheck()
    {
        // Once the elapsed time reaches huge_raid_boss_play_time the battle ends through the
        // user-defeat path. For example, with a limit of 180 it ends at ElapseTime 180 (180 - 180
        // <= 0).
        if (cDataUtil.GetConstant("huge_raid_boss_play_time") - cBattleTimer.ElapseTime <= 0.0f)
        {
            StartCoroutine(UserTeamDefeat());
            return true;
        }

        return base.DefeatCheck();
    }

    /// <summary>
    /// Pauses the timer, then queues QueryBattleComplete(false) as the callback of a final damage
    /// report. It waits 1 second, then polls for mIsQueryFinished for at most 5 real seconds. After
    /// that it locks the screen for the network and requests the player's rank. The result popup is
    /// shown only from Protocol.OnFinish, after the rank call ends.
    /// </summary>
    public override IEnumerator UserTeamDefeat()
    {
        cBattleTimer.Pause();

        bool is_win = false;

        // Cleared before the report is sent, because QueryAddDamage may run the callback at once
        // when btt is null. That callback sets the flag back to true.
        mIsQueryFinished = false;
        mQueryCallback = () =>
        {
            QueryBattleComplete(is_win);
        };
        QueryAddDamage(false);
        yield return new WaitForSeconds(1f);

        float prev_time = TimeHelper.realtimeSinceStartup;
        while (!mIsQueryFinished)
        {
            if (prev_time + 5f < TimeHelper.realtimeSinceStartup)
                break;

            yield return 0;
        }

        ScreenLock.Instance.LockNetwork();
        // OnFinish is assigned before the rank request is sent, so the unlock and the result run
        // when that request completes.
        Protocol.OnFinish = (bool is_success) => {
            ScreenLock.Instance.UnLock();

            Result(is_win);
        };
        Protocol.RaidBossMyRank(GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq, new tNetworkReceiver(this, ResultRaidBossMyRank, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On a non-global error, a popup is shown, and pressing OK goes back to the previous scene. On
    /// success, MyRankList is rebuilt from the "rank" array as cBattleRankInfoWithRaid entries. It
    /// stays empty when that key is absent. MyBossRaidRank is built from the whole response.
    /// </summary>
    private void ResultRaidBossMyRank(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int code = res.Status;
        if (code != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
            };

            return;
        }

        JsonData data = res.ResultJson;

        GlobalData.Instance.RaidInfo.MyRankList = new List<cBattleRankInfo>();
        if (data.Contains("rank"))
        {
            JsonData my_ranking = data["rank"];
            for (int i = 0; i < my_ranking.Count; ++i)
            {
                cBattleRankInfo info = new cBattleRankInfoWithRaid();
                info.Build(my_ranking[i]);

                GlobalData.Instance.RaidInfo.MyRankList.Add(info);
            }
        }

        GlobalData.Instance.RaidInfo.MyBossRaidRank.Build(data);

        next_step_callback(1);
    }

    /// <summary>
    /// Same flow as UserTeamDefeat, with is_win true. Here the screen is locked before the final
    /// report, and the routine waits for the boss death animation. If there is no boss actor, it
    /// waits 1 second instead.
    /// </summary>
    public override IEnumerator EnemyTeamDefeat()
    {
        cBattleTimer.Pause();

        bool is_win = true;

        ScreenLock.Instance.LockWithoutImg();

        mIsQueryFinished = false;
        mQueryCallback = () =>
        {
            QueryBattleComplete(is_win);
        };
        QueryAddDamage(false);

        cActor boss = cActorManager.Instance.GetActor(btt);

        if (boss == null)
        {
            yield return new WaitForSeconds(1f);
        }
        else
        {
            boss.Die(true, false, 0f);

            yield return new WaitForSeconds(boss.GetCurrentAnimationTime());
        }

        float prev_time = TimeHelper.realtimeSinceStartup;
        while (!mIsQueryFinished)
        {
            if (prev_time + 5f < TimeHelper.realtimeSinceStartup)
                break;

            yield return 0;
        }

        Protocol.OnFinish = (bool is_success) => {
            ScreenLock.Instance.UnLock();

            Result(is_win);
        };
        Protocol.RaidBossMyRank(GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq, new tNetworkReceiver(this, ResultRaidBossMyRank, cNetworkManager.ERetryType.ForceRetry));
    }

    public override bool IsUserTeamDefeat()
    {
        return Core.UserTeam.IsAllDead;
    }

    public override bool IsEnemyTeamDefeat()
    {
        return Core.EnemyTeam.IsAllDead;
    }

    /// <summary>
    /// Snapshots the boss HP and the pending damage, then sends the damage with attack number
    /// QueryCount + 1 and NoRetry. DamageInfo is reset right after the send, so mSendDamage keeps
    /// the sent amount for ResultAddDamage. With no boss, nothing is sent: the pending callback
    /// runs at once and is cleared.
    /// </summary>
    private void QueryAddDamage(bool updateBoss)
    {
        mUpdateBoss = updateBoss;

        // Clearing the callback after one call makes each queued completion run only once.
        if (btt == null)
        {
            if (mQueryCallback != null)
                mQueryCallback();

            mQueryCallback = null;
            return;
        }

        mSendBossHP = btt.status.HP;
        mSendDamage = GlobalData.Instance.DamageInfo.Damage;

        Protocol.RaidBossAddDamage(GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq,
                                   GlobalData.Instance.DamageInfo.Damage,
                                   GlobalData.Instance.DamageInfo.QueryCount + 1,
                                   new tNetworkReceiver(this, ResultAddDamage, cNetworkManager.ERetryType.NoRetry));

        GlobalData.Instance.DamageInfo.Init(false);
    }

    /// <summary>
    /// Local boss HP at send time, compared with the server's boss_hp in the reply.
    /// </summary>
    private long mSendBossHP;
    private long mSendDamage;
    private bool mUpdateBoss = true;
    /// <summary>
    /// Damage waiting for FriendDamage to apply to the boss. It is reset to 0 once applied.
    /// </summary>
    private long mFriendDamage;
    /// <summary>
    /// Starts true so that nothing waits before a final report is queued.
    /// </summary>
    private bool mIsQueryFinished = true;

    /// <summary>
    /// Both paths run and clear mQueryCallback, then call next_step_callback(1), so a final report
    /// always completes the battle unless the error is global.
    /// </summary>
    private void ResultAddDamage(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int code = res.Status;
        if (code != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            // On 406 the whole local boss HP is queued as friend damage, so FriendDamage takes the
            // boss to 0. The final-attack flag is also reset.
            if (code == 406)
            {
                long boss_hp = btt.status.HP;
                mFriendDamage = boss_hp;

                GlobalData.Instance.RaidInfo.CurrentRaid.is_final_attack = 0;
            }

            // On 402 the local counter is replaced with the server's attack_cnt, so the next
            // report uses the server's sequence.
            if (code == 402)
                GlobalData.Instance.DamageInfo.QueryCount = (int)res.ResultJson["attack_cnt"];

            // On failure the unsent batch is put back into DamageInfo.Damage so it goes out with
            // the next report. TotalDamage is left as it is, since the batch was never added to it.
            GlobalData.Instance.DamageInfo.Damage += (int)mSendDamage;

            if (mQueryCallback != null)
                mQueryCallback();

            mQueryCallback = null;
            next_step_callback(1);
            return;
        }

        JsonData json = res.ResultJson;
        int is_final_attack = (int)json["is_final_attack"];
        long server_boss_hp = (long)json["boss_hp"];

        // The final-attack flag only moves from 0 to 1 here and is never cleared by a later
        // success.
        if (is_final_attack == 1 && GlobalData.Instance.RaidInfo.CurrentRaid.is_final_attack == 0)
            GlobalData.Instance.RaidInfo.CurrentRaid.is_final_attack = is_final_attack;

        if (json.Contains("last_attack_reward_data"))
        {
            GlobalData.Instance.RaidInfo.LastAttackRewardInfo = new cLastAttackRewardInfo();
            GlobalData.Instance.RaidInfo.LastAttackRewardInfo.Build(json["last_attack_reward_data"]);
        }

        // On periodic reports only, the server's HP is compared with the snapshot. For example, a
        // sent HP of 9000 against a server HP of 7000 stores 2000 friend damage. A negative gap
        // counts as 0 and leaves the previous value in place.
        if (mUpdateBoss)
        {
            int damage = (int)LocalDefine.LongMax(0, mSendBossHP - server_boss_hp);

            if (damage > 0)
                mFriendDamage = damage;
        }

        // Only accepted batches are added to TotalDamage and counted in QueryCount.
        GlobalData.Instance.DamageInfo.TotalDamage += (int)mSendDamage;
        ++GlobalData.Instance.DamageInfo.QueryCount;

        if (mQueryCallback != null)
            mQueryCallback();

        mQueryCallback = null;
        next_step_callback(1);
    }

    protected override void SetCustomUI()
    {
    }

    #endregion

    #region IBattleControllerLoader

    public override void LoadStageEvent()
    {
        mStageEventManager = null;
    }

    public override void UpdateHero(cHeroInfo hero)
    {

    }

    public override void UpdateHeroSP(cHeroInfo hero)
    {
    }

    public override void UpdateHeroAP(cHeroInfo hero)
    {

    }

    public override void UpdateHeroBP(cHeroInfo hero)
    {
    }

    public override void StageStart(StageStartDelegate callback)
    {
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.BattleStart, 0f, () =>
        {
            if (callback != null)
                callback();
        });
    }

    public override void NextWave(StageStartDelegate callback)
    {
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.NextBattle, 0f, () =>
        {
            if (callback != null)
                callback();
        });
    }

    /// <summary>
    /// Locks the speed at 1 during the entrance. The first raid battle plays the scene start and
    /// then the appear animation, and later battles play a reappear. After the last animation, the
    /// speed lock is released and the stored speed is reapplied.
    /// </summary>
    private IEnumerator BossAppear()
    {
        Time.timeScale = 1f;
        cBattleTimer.LockSpeed = true;

        cActor actor = cActorManager.Instance.GetActor(btt);

        if (GlobalData.Instance.RaidInfo.GetBattleCount() == 0)
        {
            actor.SceneStart(true);
            View.AnimationManager.PlayWithCamerAction(cCameraAnimationData.EAnimationType.BossSceneStart);

            yield return new WaitForSeconds(actor.GetCurrentAnimationTime());
            actor.Appear(true);
            View.AnimationManager.PlayWithCamerAction(cCameraAnimationData.EAnimationType.BossAppear);
        }
        else
        {
            actor.ReAppear(true);
            View.AnimationManager.PlayWithCamerAction(cCameraAnimationData.EAnimationType.BossReAppear);
        }
        
        yield return new WaitForSeconds(actor.GetCurrentAnimationTime());

        cBattleTimer.LockSpeed = false;
        cBattleTimer.SetSpeedOnly(cBattleTimer.Speed);
    }

    public override void PlayBGM()
    {
        // The track is looked up from the boss battle info whose boss matches btt's hero_info_no.
        DataFormBossBattleInfo boss_info = GameData.Instance.mBossBattleInfo.GetWithBossInfoNo(btt.hero_info_no);
        ESoundManager.Instance.Play(boss_info.sound_info_no, false);
    }

    public override IEnumerator PreActorposition()
    {
        // Both UI cameras are hidden during the boss entrance and shown again after it.
        cBattleView.ViewInstance.BattleUI.MainUICamera.gameObject.SetActive(false);
        cBattleView.ViewInstance.BattleUI.HudUICamera.gameObject.SetActive(false);

        yield return StartCoroutine(BossAppear());

        cBattleView.ViewInstance.BattleUI.MainUICamera.gameObject.SetActive(true);
        cBattleView.ViewInstance.BattleUI.HudUICamera.gameObject.SetActive(true);
    }

    protected override void SetWeapon()
    {
    }

    /// <summary>
    /// Subtracts the stored friend damage from the boss, refreshes the gauge and plays the damage
    /// display. The value is then zeroed so the same damage is not applied twice.
    /// </summary>
    public override void FriendDamage(VoidDelegate callback)
    {
        btt.status.ChangeHP(-mFriendDamage);
        View.BattleUI.RaidBossInfo.SetGaugeWithGuildRaid(false);

        MakeFriendAttackDamage(mFriendDamage, callback);
        mFriendDamage = 0;
    }

    public override void SetInitStatus(cHeroInfo hero, bool is_enemy)
    {
        if (is_enemy == true)
        {
            // The constants are percentages scaled by 0.01. For example, a min of 30 and a max of
            // 50 give a factor between 0.3 and 0.5. The boss uses the boss_* constants and the
            // user's heroes use the user_* constants.
            float ap = cBattleRandom.Range(cDataUtil.GetConstant("boss_init_ap_min"), cDataUtil.GetConstant("boss_init_ap_max")) * 0.01f;
            hero.status.AP = cHeroStatus.MAX_AP * ap;

            float sp = cBattleRandom.Range(cDataUtil.GetConstant("boss_init_sp_min"), cDataUtil.GetConstant("boss_init_sp_max")) * 0.01f;
            hero.status.SP = hero.status.MAX_SP * sp;

            float bp = cBattleRandom.Range(cDataUtil.GetConstant("boss_init_bp_min"), cDataUtil.GetConstant("boss_init_bp_max")) * 0.01f;
            hero.status.SetBP(hero.status.MAX_BP * bp, false);
        }
        else
        {
            float ap = cBattleRandom.Range(cDataUtil.GetConstant("user_init_ap_min"), cDataUtil.GetConstant("user_init_ap_max")) * 0.01f;
            hero.status.AP = cHeroStatus.MAX_AP * ap;

            float sp = cBattleRandom.Range(cDataUtil.GetConstant("user_init_sp_min"), cDataUtil.GetConstant("user_init_sp_max")) * 0.01f;
            hero.status.SP = hero.status.MAX_SP * sp;

            float bp = cBattleRandom.Range(cDataUtil.GetConstant("user_init_bp_min"), cDataUtil.GetConstant("user_init_bp_max")) * 0.01f;
            hero.status.SetBP(hero.status.MAX_BP * bp, false);
        }
    }

    #endregion
}
