/*
 * Runs the friend raid boss battle: it builds a single enemy boss from the battle start data,
 * reports the player's damage to the server about every ten seconds of battle time, and applies
 * the friends' damage that the server reports back. When either team falls, a defeat coroutine
 * stops the periodic reports and sends one final report. It then waits up to about five real
 * seconds for that report and for any completion call to set mIsQueryFinished. After that it
 * requests the player's rank, and Protocol.OnFinish unlocks the screen and shows the result popup.
 * The report path shares mQueryCallback, mSendDamage, mSendBossHP and mFriendDamage between
 * QueryAddDamage and ResultAddDamage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cFreindRaidBCLoader : cBattleControllerLoader
{
    /// <summary>
    /// States for the damage reporting loop driven by Update; only the UPDATE and LAST states do
    /// work there, and WAIT and END leave it idle.
    /// </summary>
    private const int _dBOSS_DAMAGE_UPDATE = 0;
    private const int _dBOSS_DAMAGE_UPDATE_WAIT = 1;
    private const int _dBOSS_DAMAGE_LAST = 2;
    private const int _dBOSS_DAMAGE_END = 3;

    /// <summary>
    /// Server status that means success; other statuses go to the error branches of the result
    /// handlers.
    /// </summary>
    private const int _dSTATUS_OK = 200;
    /// <summary>
    /// Values handed to the network queue's next-step callback: 0 halts the queue, 1 lets it
    /// continue.
    /// </summary>
    private const int _dNEXT_STEP_STOP = 0;
    private const int _dNEXT_STEP_NEXT = 1;

    private bool mUpdateBoss = true;
    /// <summary>
    /// Cleared by the defeat coroutines and set back to true by BattleCompleteImpl; the coroutines
    /// poll it with a five-second real-time limit.
    /// </summary>
    private bool mIsQueryFinished = true;
    private int mUpdateBossState = _dBOSS_DAMAGE_UPDATE;
    private float mLastQueryTime = 0f;
    /// <summary>
    /// One-shot action run after the next damage report finishes, whether it succeeds or fails with
    /// a non-global error; it is set to null after running.
    /// </summary>
    private QueryDelegate mQueryCallback;
    private long mSendBossHP = 0;
    private long mSendDamage = 0;
    /// <summary>
    /// Boss HP lost to other players, measured by a periodic report and taken off the boss in
    /// FriendDamage.
    /// </summary>
    private long mFriendDamage = 0;
    private cHeroInfo boss;

    public cFreindRaidBCLoader() {}

    private void Awake()
    {
        mLastQueryTime = 0;
        mUpdateBossState = _dBOSS_DAMAGE_UPDATE;
    }

    private void Update()
    {
        // Uses battle time rather than real time, so reports stop while cBattleTimer is paused.
        // For example, with mLastQueryTime at 20 a report is sent on the first frame after elapsed
        // time passes 30.
        switch (mUpdateBossState)
        {
            case _dBOSS_DAMAGE_UPDATE:
                if (mLastQueryTime + 10f < cBattleTimer.ElapseTime)
                {
                    mLastQueryTime = cBattleTimer.ElapseTime;
                    QueryAddDamage(true);
                }
                break;
            // The state moves to END before the report is sent, so this branch sends only one
            // final report.
            case _dBOSS_DAMAGE_LAST:
                mUpdateBossState = _dBOSS_DAMAGE_END;
                QueryAddDamage(false);
                break;
        }
    }

    protected override string GetUIScene()
    {
        return "BattleUIFriendRaid";
    }

    protected override bool GetBattleAutoMode()
    {
        // The stored preference is an int, and only the value 1 turns auto mode on.
        return cCustomPrefs.GetInt(PlayerPrefsString.GetBattleAutoMode(), 0) == 1;
    }

    public override void AllLoadGameResources()
    {
        CreateSummonHero();
        LoadFriendInfo();
    }

    private void LoadFriendInfo()
    {
        // Has no network step; it goes straight on to LoadGameResources through ResultFriendInfo.
        ResultFriendInfo(null);
    }

    void ResultFriendInfo(Result res)
    {
        LoadGameResources();
    }

    public override IEnumerator LoadMap()
    {
        string map_name = GlobalData.Instance.RaidInfo.CurrentRaid.map_name;
        // Passes -1 for the additional map data, the same value GetLoadMapData reports.
        int additionalData = -1;

        View.BattleMapManager = new cBattleMapManager(Controller);
        return View.BattleMapManager.LoadMap(map_name, additionalData);
    }

    public override void GetLoadMapData(ref string mapName, ref int additionalData)
    {
        mapName = GlobalData.Instance.RaidInfo.CurrentRaid.map_name;
        additionalData = -1;
    }

    /// <summary>
    /// Writes "items": [0,0,0,0,0,0], six zero entries, into the JSON being built.
    /// </summary>
    protected void WriteItemInfo(LitJson.JsonWriter writer)
    {
        writer.WritePropertyName("items");
        writer.WriteArrayStart();
        {
            for (int i = 0; i < 6; i++)
                writer.Write(0);
        }
        writer.WriteArrayEnd();
    }

    /// <summary>
    /// Returns six slots in which -1 marks an empty slot and the last entry defaults to 0. Friend
    /// heroes are skipped, and every other placed hero writes its hero_no into the slot that
    /// LocalDefine maps from its (i, j) placement.
    /// </summary>
    protected int[] GetPartyInfo()
    {
        int[] party_array = new int[] { -1, -1, -1, -1, -1, 0 };
        // Loads the current group into the global placement first, so GetLocations reflects the
        // selected group.
        cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());

        List<cBattleLocationInfo> placementHeroLists = cGlobalPlacement.Instance.GetLocations();
        for (int i=0; i<placementHeroLists.Count; i++)
        {
            if (placementHeroLists[i].Hero.IsFriend) continue;

            var position = LocalDefine.GetHeroPositionBySequence(
                placementHeroLists[i].i, placementHeroLists[i].j);
            party_array[position] = placementHeroLists[i].Hero.hero_no;
        }
        
        return party_array;
    }

    protected override void InitBattle()
    {
        Core.EnemyTeam.ClearHeros();
        
        cUserInfo user_info = GlobalData.Instance.UserInfo;

        MetaData.ClearBattleReward();
        LitJson.JsonData result = LocalDefine.BattleStartData;
        // The server's attack count seeds QueryCount, and QueryAddDamage sends QueryCount + 1 as
        // the number of each report.
        GlobalData.Instance.DamageInfo.QueryCount = (int)result["last_attack_cnt"];
        GlobalData.Instance.RaidInfo.IsFriendRaidFirstJoin = (int)result["is_first_field_boss_join"];

        SetBoss(result);
    }

    private void SetBoss(LitJson.JsonData data)
    {
        // The boss takes entry 2 of LocalDefine.PositionIndex and turns it into grid coordinates
        // as (value % 3, value / 3); a value of 4, for example, gives (1, 1).
        int[] position_temp = LocalDefine.PositionIndex;
        int raid_boss_seq = GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq;
        int boss_info_no = GlobalData.Instance.RaidInfo.CurrentRaid.boss_info_no;
        int boss_position = 2;

        cHeroInfo temp_hero;
        temp_hero = new cHeroInfo(raid_boss_seq, GameData.Instance.mHugeBoss.GetHero(boss_info_no));
        temp_hero.IsEnemy = true;
        temp_hero.LevelInfo.Level = GlobalData.Instance.RaidInfo.CurrentRaid.boss_level;
        temp_hero.Init();
        temp_hero.SetDefaultSkillLevel();
        // Turns off the HP limit and takes MAX_HP from the raid data, while current HP comes from
        // boss_hp in the battle start data, so the boss can begin already damaged.
        temp_hero.status.HP_LIMIT = false;
        temp_hero.status.MAX_HP = GlobalData.Instance.RaidInfo.CurrentRaid.boss_max_hp;
        temp_hero.status.HP = (long)data["boss_hp"];
        temp_hero.position = new Point2D(position_temp[boss_position] % 3, position_temp[boss_position] / 3);
        temp_hero.skillManager.SetSkill(GameData.Instance.mHeroSkills.Gets(temp_hero.hero_info_no));
        Core.EnemyTeam.SetHero(temp_hero, false);
        // Kept for the HP snapshot in QueryAddDamage, the boss animation wait, PlayBGM and
        // FriendDamage; PlayBGM and FriendDamage read it without a null check.
        boss = temp_hero;
        View.BattleUI.RaidBossInfo.SetGaugeWithFriendRaid(true);
    }

    protected override void MakeEnemyActorComplete()
    {
        // Global and custom resources load only when the wave number is 0.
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
        _LoadEffectImmediately("friend_damage", 1);
    }

    /// <summary>
    /// Saves the current rank before the rank request that follows in the defeat coroutines. Only a
    /// loss on the first join sends a completion request; every other case marks the query finished
    /// right away.
    /// </summary>
    public override void QueryBattleComplete(bool isWin)
    {
        GlobalData.Instance.RaidInfo.BackupCurrentRank();

        if (isWin == false && GlobalData.Instance.RaidInfo.IsFriendRaidFirstJoin == 1)
        {
            // Replaces any previous OnFinish handler with one that does nothing, so an earlier
            // handler does not run when this request ends.
            Protocol.OnFinish = delegate (bool is_success) {
            };

            Protocol.BattleCompleteRaidBoss(
                GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq,
                GlobalData.Instance.RaidInfo.IsFriendRaidFirstJoin,
                isWin ? 1 : 0,
                new tNetworkReceiver(this, ResultBattleComplete, cNetworkManager.ERetryType.ForceRetry));
        }
        else
        {
            BattleCompleteImpl();
        }
    }

    /// <summary>
    /// Handles the completion response with ForceRetry. It marks the query finished and lets the
    /// network queue continue, whatever the result status.
    /// </summary>
    private void ResultBattleComplete(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        BattleCompleteImpl();
        next_step_callback(_dNEXT_STEP_NEXT);
    }

    private void BattleCompleteImpl()
    {
        mIsQueryFinished = true;        
    }

    /// <summary>
    /// Both outcomes show TotalDamage, which ResultAddDamage updates for each successful report.
    /// </summary>
    private void Result(bool is_win)
    {
        if (is_win)
        {
            WinBattle(GlobalData.Instance.DamageInfo.TotalDamage);
        }
        else
        {
            LoseBattle(GlobalData.Instance.DamageInfo.TotalDamage);
        }
    }

    private void WinBattle(long damage)
    {
        StartCoroutine(_WinBattle(damage));
    }

    private IEnumerator _WinBattle(long damage)
    {
        // Only living heroes play the victory animation; dead heroes are left as they are.
        List<cHeroInfo> heros = Controller.Core.UserTeam.GetHeroList();
        for (int i = 0; i < heros.Count; i++)
        {
            if (heros[i].IsDead == false)
            {
                cActor actor = cActorManager.Instance.GetActor(heros[i]);
                actor.Victory(false);
            }
        }

        cBattleTimer.LockSpeed = true;//끝나면 Lock        
        // Sets time scale back to normal so the end text and the camera move play at normal speed
        // after any battle speed-up.
        Time.timeScale = 1f;
        bool is_finished = false;
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.BattleEnd,
                                     0f,
                                     delegate()
        {
            is_finished = true;
        });

        // Waits a frame at a time until the end text's callback sets the flag.
        while(is_finished == false)
        {
            yield return 0;
        }

        GameObject uiObj = null;
        yield return StartCoroutine(_LeaderCamera(Controller.Core.UserTeam, true,
            new cBattleControllerLoader.VoidDelegate(() => {

            // The popup is created inside the leader camera callback but kept inactive, and it is
            // shown only after the camera coroutine has finished.
            GameObject rewardDlg = LocalDefine.GetPopupPrefab("Popup_Result_FriendRaid_New");
            uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, rewardDlg);
            uiObj.SetActive(false);
        }), false));
        uiObj.SetActive(true);

        cUIFriendRaidWinPopup ui = uiObj.GetComponent<cUIFriendRaidWinPopup>();
        ui.SetData(true, damage);
        // Shows the rank saved by BackupCurrentRank in QueryBattleComplete. The lose path below
        // uses the same popup type with a false result.
        ui.SetRank(GlobalData.Instance.RaidInfo.PrevMyRankList);
    }

    private void LoseBattle(long damage)
    {
        StartCoroutine(_LoseBattle(damage));
    }

    private IEnumerator _LoseBattle(long damage)
    {
        GameObject uiObj = null;
        yield return StartCoroutine(_LeaderCamera(Controller.Core.UserTeam, false,
            new cBattleControllerLoader.VoidDelegate(() => {

            GameObject rewardDlg = LocalDefine.GetPopupPrefab("Popup_Result_FriendRaid_New");
            uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, rewardDlg);
            uiObj.SetActive(false);
        }), false));
        uiObj.SetActive(true);

        cUIFriendRaidWinPopup ui = uiObj.GetComponent<cUIFriendRaidWinPopup>();
        ui.SetData(false, damage);
        ui.SetRank(GlobalData.Instance.RaidInfo.PrevMyRankList);
    }

    public override IEnumerator UserTeamDefeat()
    {
        bool is_win = false;
        // Moving to WAIT stops the periodic reports in Update before the final report is sent.
        mUpdateBossState = _dBOSS_DAMAGE_UPDATE_WAIT;
        cBattleTimer.Pause();
        ScreenLock.Instance.LockWithoutImg();
        mIsQueryFinished = false;
        // The final report runs this callback on success or on a non-global error. That callback
        // then runs QueryBattleComplete, which sets mIsQueryFinished again.
        mQueryCallback = () => {
            QueryBattleComplete(is_win);
        };
        // Passes false so the final response does not set friend damage.
        QueryAddDamage(false);
        
        yield return new WaitForSeconds(1);
        float prev_time = TimeHelper.realtimeSinceStartup;
        // Stops waiting after about five real seconds even if the flag is still false, as happens
        // after a global error, when no callback runs.
        while (mIsQueryFinished == false)
        {
            if (prev_time + 5f < TimeHelper.realtimeSinceStartup)
                break;

            yield return 0;
        }
        
        // Unlocking and showing the result wait for the rank request to finish, so MyRankList is
        // rebuilt before the popup appears.
        Protocol.OnFinish = delegate (bool is_success) {
            ScreenLock.Instance.UnLock();
            Result(is_win);
        };

        Protocol.RaidBossMyRank(
        GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq,
        new tNetworkReceiver(this, ResultRaidBossMyRank, cNetworkManager.ERetryType.ForceRetry));            
    }

    private void ResultRaidBossMyRank(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;

        switch (status)
        {
            case _dSTATUS_OK:
                LitJson.JsonData result = res.ResultJson;
                // The rank list is replaced even when "rank" is missing, leaving it empty in that
                // case.
                GlobalData.Instance.RaidInfo.MyRankList = new List<cBattleRankInfo>();
                if (((IDictionary)result).Contains("rank"))
                {
                    var rank = result["rank"];
                    for (int i = 0; i < rank.Count; ++i)
                    {
                        cBattleRankInfo newRankData = new cBattleRankInfoWithRaid();
                        newRankData.Build(rank[i]);

                        GlobalData.Instance.RaidInfo.MyRankList.Add(newRankData);
                    }
                }
                GlobalData.Instance.RaidInfo.MyBossRaidRank.Build(result);

                next_step_callback(_dNEXT_STEP_NEXT);
                break;

            default:
                // A global error only halts the queue. Any other error shows a popup whose OK
                // stops the queue and returns to the previous scene.
                if (res.is_global_error)
                {
                    next_step_callback(_dNEXT_STEP_STOP);
                }
                else
                {
                    string desc = DataString.Get("NETWORK_ERROR_NOTICE");
                    string des = DataString.GetNetErrMsg(res);
                    Popup p = Popup.ShowUpFader(desc, des, Popup.Type.OK);
                    p.clickOk = () => {
                        next_step_callback(_dNEXT_STEP_STOP);
                        SceneChanger.LoadLevelPrev();
                    };
                }
                break;
        }
    }

    /// <summary>
    /// Same steps as UserTeamDefeat with a win result, except that the first wait lasts for the
    /// boss's current animation when its actor exists, and 1 second otherwise.
    /// </summary>
    public override IEnumerator EnemyTeamDefeat()
    {
        bool is_win = true;
        mUpdateBossState = _dBOSS_DAMAGE_UPDATE_WAIT;
        cBattleTimer.Pause();
        ScreenLock.Instance.LockWithoutImg();
        mIsQueryFinished = false;
        mQueryCallback = () => {
            QueryBattleComplete(is_win);
        };
        QueryAddDamage(false);

        cActor boss_actor = cActorManager.Instance.GetActor(boss);
        if (boss_actor == null)
            yield return new WaitForSeconds(1);
        else
            yield return new WaitForSeconds(boss_actor.GetCurrentAnimationTime());

        float prev_time = TimeHelper.realtimeSinceStartup;
        while (mIsQueryFinished == false)
        {
            if (prev_time + 5f < TimeHelper.realtimeSinceStartup)
                break;

            yield return 0;
        }

        Protocol.OnFinish = delegate (bool is_success) {
            ScreenLock.Instance.UnLock();
            Result(is_win);
        };

        Protocol.RaidBossMyRank(GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq,
            new tNetworkReceiver(this, ResultRaidBossMyRank, cNetworkManager.ERetryType.ForceRetry));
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
    /// Snapshots the boss HP and the damage counter, sends them with report number QueryCount + 1
    /// and no retry, and then calls DamageInfo.Init(false). The snapshots let ResultAddDamage
    /// compute friend damage and either add the sent damage to the total or put it back.
    /// </summary>
    private void QueryAddDamage(bool updateBoss)
    {
        mUpdateBoss = updateBoss;

        // With no boss there is nothing to report, so the pending callback runs at once and the
        // defeat flow can go on.
        if (boss == null)
        {
            if (mQueryCallback != null)
                mQueryCallback.Invoke();

            mQueryCallback = null;
            return;
        }

        mSendBossHP = boss.status.HP;
        mSendDamage = GlobalData.Instance.DamageInfo.Damage;

        Protocol.RaidBossAddDamage(
            GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq,
            GlobalData.Instance.DamageInfo.Damage,
            GlobalData.Instance.DamageInfo.QueryCount + 1,
            new tNetworkReceiver(this, ResultAddDamage, cNetworkManager.ERetryType.NoRetry));

        GlobalData.Instance.DamageInfo.Init(false);
    }

    private void ResultAddDamage(tResult res,cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        switch (status)
        {
            case _dSTATUS_OK:
                LitJson.JsonData result = res.ResultJson;
                
                
                int is_final_attack = (int)result["is_final_attack"];
                long bossHp = (long)result["boss_hp"];

                // Only changes is_final_attack from 0 to 1, so a later response cannot reset it
                // here.
                if (is_final_attack == 1 && GlobalData.Instance.RaidInfo.CurrentRaid.is_final_attack == 0)
                {
                    GlobalData.Instance.RaidInfo.CurrentRaid.is_final_attack = is_final_attack;
                }

                if (((IDictionary)result).Contains("last_attack_reward_data"))
                {
                    GlobalData.Instance.RaidInfo.LastAttackRewardInfo = new cLastAttackRewardInfo();
                    GlobalData.Instance.RaidInfo.LastAttackRewardInfo.Build(result["last_attack_reward_data"]);
                }

                if (mUpdateBoss)
                {
                    // Friend damage is the HP drop between this client's snapshot and the server's
                    // value, never below 0. For example, a snapshot of 1000 and a server HP of 700
                    // give 300, while a higher server HP leaves the previous value in place.
                    long damage_by_friend = LocalDefine.LongMax(0, mSendBossHP - bossHp);
                    if (damage_by_friend > 0)
                        mFriendDamage = damage_by_friend;
                }
                
                // Adds the damage captured at send time, not the live counter, which may have
                // grown since the request was sent.
                GlobalData.Instance.DamageInfo.TotalDamage += (int)mSendDamage;
                // Counts only successful reports, so after a failed report the next one reuses the
                // same number.
                GlobalData.Instance.DamageInfo.QueryCount++;

                if (mQueryCallback != null)
                    mQueryCallback.Invoke();

                mQueryCallback = null;                
                next_step_callback(_dNEXT_STEP_NEXT);
                break;
            default:
                if (res.is_global_error)
                {
                    // After a global error the callback does not run and the damage is not put
                    // back, so a defeat coroutine waiting on the flag relies on its five-second
                    // limit.
                    next_step_callback(_dNEXT_STEP_STOP);
                }
                else
                {
                    switch (status)
                    {
                        // For status 406, all of the boss's remaining HP is set as friend damage,
                        // so the next FriendDamage call drops it to zero, and the final attack
                        // flag is cleared.
                        case 406:
                            {
                                long currentBossHp = boss.status.HP;
                                mFriendDamage = currentBossHp;
                                GlobalData.Instance.RaidInfo.CurrentRaid.is_final_attack = 0;
                                break;
                            }

                    }
                    
                    // On failure the damage captured when the request was sent is put back into
                    // the per-interval counter, so the next report carries it again.
                    GlobalData.Instance.DamageInfo.Damage += (int)mSendDamage;

                    if (mQueryCallback != null)
                        mQueryCallback.Invoke();

                    mQueryCallback = null;                    
                    next_step_callback(_dNEXT_STEP_NEXT);
                    break;
                }

                break;
        }
    }

    protected override void SetCustomUI()
    {
    }

    public override void LoadStageEvent()
    {
        // Friend raids have no stage events.
        mStageEventManager = null;
    }

    /// <summary>
    /// Hero, SP, AP and BP updates are deliberately empty for this mode.
    /// </summary>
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
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.BattleStart,
                                     0f,
                                     delegate()
        {
            if (callback != null)
                callback.Invoke();
        });
    }

    public override void NextWave(StageStartDelegate callback)
    {
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.NextBattle,
                                     0f,
                                     delegate()
        {
            if (callback != null)
                callback.Invoke();
        });
    }

    public override void PlayBGM()
    {
        // Needs the boss set by SetBoss, since it looks up the boss battle info by the boss's
        // hero_info_no.
        DataFormBossBattleInfo raid_info = GameData.Instance.mBossBattleInfo.GetWithBossInfoNo(boss.hero_info_no);
        ESoundManager.Instance.Play(raid_info.sound_info_no, false);
    }

    public override void FriendDamage(VoidDelegate callback)
    {
        // Takes the stored friend damage off the boss, shows it, and resets it to 0 so the same
        // amount is applied only once.
        boss.status.ChangeHP(-mFriendDamage, false, false, false);
        View.BattleUI.RaidBossInfo.SetGaugeWithFriendRaid(false);
        MakeFriendAttackDamage(mFriendDamage, callback);
        mFriendDamage = 0;
    }

    private delegate void QueryDelegate();
}
