/*
 * Runs a guild battle: it loads the map and background music from the guild battle stage, applies
 * a one-time shop buff to the user team, and builds each wave's enemies from
 * LocalDefine.BattleStartData. Rewards from the start data and from each wave are registered in
 * MetaData, and the current wave's rewards are then handed to randomly chosen enemies. When the
 * enemy team falls, the wave counter advances and either the next wave is built in a coroutine,
 * keeping actors whose hero info numbers reappear, or the result is sent to the server. The battle
 * is lost when the time limit runs out or the mission manager reports defeat. Mission rules are
 * delegated to a cMissionManager created in Init, so Init must run before the other overrides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cGuildBattleBCLoader : cBattleControllerLoader
{
    /// <summary>
    /// Built in Init from Core and used by nearly every override below, so none of them may run
    /// before Init.
    /// </summary>
    protected cMissionManager mMissionManager;

    private bool mIsShowResult;
    /// <summary>
    /// Filled only by ResultWaveClear from the "next" field of a successful wave-clear reply.
    /// </summary>
    private LitJson.JsonData mNextWaveData;

    protected override string GetUIScene()
    {
        return "BattleUIGuildBattle";
    }

    protected override bool GetBattleAutoMode()
    {
        // The preference is stored as an int: 1 means auto mode is on, and the default of 0 means
        // off.
        return (cCustomPrefs.GetInt(PlayerPrefsString.GetBattleAutoMode(), 0) == 1);
    }

    /// <summary>
    /// NPC creation and the stat buff both run before LoadGameResources.
    /// </summary>
    public override void AllLoadGameResources()
    {
        CreateSummonHero();
        mMissionManager.CreateNPC();
        SetBuff();
        LoadGameResources();
    }

    public override void Init()
    {
        // The mission manager is created only after base.Init and the raid reset, and it is handed
        // the Core at that point.
        base.Init();
        GlobalData.Instance.RaidInfo.InitRaid();
        mMissionManager = new cMissionManager(Core);
    }

    /// <summary>
    /// Only the rate picked by the shop info type becomes nonzero; any other type leaves all three
    /// at zero, so the loop changes nothing. The constants are percentages, so a constant of 10
    /// becomes a rate of 0.1.
    /// </summary>
    private void SetBuff()
    {
        float atkRate = 0;
        float defRate = 0;
        float hpRate = 0;
        switch (GlobalData.Instance.SubjugationShopInfo.Type)
        {
            case tSubjugationShopInfo.EType.AtkUp:
                atkRate = cDataUtil.GetConstant("subjugation_buff_atk") * 0.01f;
                break;
            case tSubjugationShopInfo.EType.DefUp:
                defRate = cDataUtil.GetConstant("subjugation_buff_def") * 0.01f;
                break;
            case tSubjugationShopInfo.EType.HpUp:
                hpRate = cDataUtil.GetConstant("subjugation_buff_hp") * 0.01f;
                break;
        }

        // Only heroes already in UserTeam when this runs get the buff.
        List<cHeroInfo> userHeroList = Core.UserTeam.GetHeroList();
        for (int i = 0; i < userHeroList.Count; i++)
        {
            userHeroList[i].status.CustomStatus.PHYSICS_ATTACK_RATE += atkRate;
            userHeroList[i].status.CustomStatus.SKILL_ATTACK_RATE += atkRate;
            userHeroList[i].status.CustomStatus.PHYSICS_DEF_RATE += defRate;
            userHeroList[i].status.CustomStatus.MAGIC_DEF_RATE += defRate;
            userHeroList[i].status.CustomStatus.HP_RATE += hpRate;
            // Current HP also grows by the HP rate, truncated to an int: HP 1234 with rate 0.1
            // gains 123.
            userHeroList[i].status.HP += (int)(userHeroList[i].status.HP * hpRate);
        }
        GlobalData.Instance.SubjugationShopInfo.Init();
    }

    public override IEnumerator LoadMap()
    {
        DataFormStage stageInfo = GameData.Instance.mStages.GetStage(GlobalData.Instance.GuildDataInfo.GuildBattleInfo.stage_info_no);
        string map_file_name = stageInfo.map_name;
        // -1 is passed as the map detail number, the same value GetLoadMapData reports as
        // additionalData.
        int mapDetail_no = -1;

        // A new map manager is created on every call, replacing the previous one on View.
        View.BattleMapManager = new cBattleMapManager(Controller);
        return View.BattleMapManager.LoadMap(map_file_name, mapDetail_no);
    }

    /// <summary>
    /// Reports the same map name and -1 detail value that LoadMap uses, so both stay in step.
    /// </summary>
    public override void GetLoadMapData(ref string mapName, ref int additionalData)
    {
        DataFormStage stageInfo = GameData.Instance.mStages.GetStage(GlobalData.Instance.GuildDataInfo.GuildBattleInfo.stage_info_no);
        mapName = stageInfo.map_name;
        additionalData = -1;
    }

    /// <summary>
    /// Writes "items" as an array of six zeros.
    /// </summary>
    protected void WriteItemInfo(LitJson.JsonWriter writer)
    {
        writer.WritePropertyName("items");
        writer.WriteArrayStart();
        for (int i = 0; i < 6; i++)
        {
            writer.Write(0);
        }

        writer.WriteArrayEnd();
    }

    /// <summary>
    /// Writes "party" as six slots. A slot with no hero stays -1, except the last slot, which
    /// defaults to 0.
    /// </summary>
    protected void WritePartyInfo(LitJson.JsonWriter writer)
    {
        int[] partyInfo = new int[] { -1, -1, -1, -1, -1, 0 };

        writer.WritePropertyName("party");
        writer.WriteArrayStart();
        // The placement is refreshed from the current group before it is read, so the party
        // reflects the selected group.
        cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());

        var locationList = cGlobalPlacement.Instance.GetLocations();
        for (int i = 0; i < locationList.Count; i++)
        {
            // Friend heroes are left out, so their grid cells keep the default value.
            if (locationList[i].Hero.IsFriend) continue;
            // The grid cell (i, j) is mapped to a slot index in the six-entry array, which then
            // holds that hero's hero_no.
            int pos_index = LocalDefine.GetHeroPositionBySequence(locationList[i].i, locationList[i].j);
            partyInfo[pos_index] = locationList[i].Hero.hero_no;
        }
        for (int i = 0; i < 6; i++)
        {
            writer.Write(partyInfo[i]);
        }

        writer.WriteArrayEnd();
    }

    protected override void InitBattle()
    {//static 초기화
        cUserInfo userInfo = GlobalData.Instance.UserInfo;
        MetaData.ClearBattleReward();

        // battle_no, the wave count, the battle-wide rewards and wave 0 are all read from the same
        // start data.
        LitJson.JsonData battleInitInfo = LocalDefine.BattleStartData;
        GlobalData.Instance.BattleNo = (string)battleInitInfo["battle_no"];
        GlobalData.Instance.MaxWave = LocalDefine.BattleStartData["wave_list"].Count;

        LitJson.JsonData rewardInfo = battleInitInfo["reward_info"];
        // Rewards must be registered before SetWaveData, because SetRewardToEnemy picks out the
        // registered rewards by wave number.
        SetRewardInfo(rewardInfo);

        GlobalData.Instance.WaveNo = 0;
        LitJson.JsonData nextWaveData = LocalDefine.BattleStartData["wave_list"][GlobalData.Instance.WaveNo];
        // SetWaveData overwrites WaveNo with the wave's own "wave_no" field, so the 0 set above
        // only selects the list entry.
        SetWaveData(nextWaveData);
    }

    private void SetRewardInfo(LitJson.JsonData reward_info)
    {
        // Every reward starts as not obtained. Type 1 is an item with the given count, type 2 is
        // equipment with a count of 1, and any other type is skipped.
        for (int i = 0; i < reward_info.Count; i++)
        {
            LitJson.JsonData reward = reward_info[i];
            int info_no = (int)reward["info_no"];
            // An info number of 0 marks an empty reward entry.
            if (info_no == 0) continue;

            int wave_no = (int)reward["wave_no"];
            int type = (int)reward["type"];
            int add_cnt = (int)reward["cnt"];

            if (type == 1)
            {
                MetaData.AddBattleReward(new MetaData.cBattleRewardItem() { WaveNo = wave_no, IsObtain = false, ItemInfoNo = info_no, AddCount = add_cnt });
            }
            else if (type == 2)
            {
                MetaData.AddBattleReward(new MetaData.cBattleRewardEquip() { WaveNo = wave_no, IsObtain = false, EquipInfoNo = info_no, AddCount = 1 });
            }
        }
    }

    /// <summary>
    /// Gathers each distinct mercenary_info_no from the given wave index to the end of wave_list,
    /// keeping first-seen order.
    /// </summary>
    private int[] GetHeroInfoNoWithNextWaveData(int wave_no)
    {// 다음 조우에 있는 적이 현재 있다면 유지
        List<int> result = new List<int>();
        LitJson.JsonData waveData = LocalDefine.BattleStartData["wave_list"];
        for (int i = wave_no; i < waveData.Count; i++)
        {//다음 조우 포함 이후로 등장하는 적의 피구분
            LitJson.JsonData nextWaveData = waveData[i];

            int[] posIndex = LocalDefine.PositionIndex;
            LitJson.JsonData monsterInfo = nextWaveData["monsters"];
            for (int j = 0, max = monsterInfo.Count; j < max; j++)
            {
                int hero_info_no = (int)monsterInfo[j]["mercenary_info_no"];
                if (!result.Contains(hero_info_no))
                {
                    result.Add(hero_info_no);
                }
            }
        }
        return result.ToArray();
    }

    private void SetWaveData(LitJson.JsonData nextWaveData)
    {
        // QueryWaveClear later adds one to this value and uses the result as the next index into
        // wave_list.
        GlobalData.Instance.WaveNo = (int)nextWaveData["wave_no"];

        int[] posIndex = LocalDefine.PositionIndex;
        LitJson.JsonData monsterInfo = nextWaveData["monsters"];
        for (int i = 0, max = monsterInfo.Count; i < max; i++)
        {
            int monsterUID = (int)monsterInfo[i]["monster_no"];
            int hero_info_no = (int)monsterInfo[i]["mercenary_info_no"];
            int slot = (int)monsterInfo[i]["slot"];
            int strengthen = (int)monsterInfo[i]["strengthen"];

            // Each enemy is built from its monster_no as its unique id plus the hero data for its
            // mercenary_info_no, then marked as an enemy before level and strengthen are applied
            // and Init runs.
            cHeroInfo monster = new cHeroInfo(monsterUID, cDataUtil.GetDataFormHero(hero_info_no));
            monster.IsEnemy = true;
            monster.LevelInfo.Level = (int)monsterInfo[i]["level"];
            monster.UpgradeLevelInfo.mCurrStrengthenLevel = strengthen;
            monster.Init();
            monster.SetDefaultSkillLevel();
            // The slot is mapped through PositionIndex onto a three-column grid: a position index
            // of 5 gives x = 5 % 3 = 2 and y = 5 / 3 = 1.
            monster.position = new Point2D(posIndex[slot] % 3, posIndex[slot] / 3);
            monster.skillManager.SetSkill(GameData.Instance.mHeroSkills.Gets(monster.hero_info_no));
            Core.EnemyTeam.SetHero(monster, false);
        }

        // The key is checked through IDictionary because this wave entry may lack the field. An
        // item number of 0 means no item.
        if (((IDictionary)nextWaveData).Contains("reward_item_info"))
        {
            LitJson.JsonData rewardInfo = nextWaveData["reward_item_info"];
            int reward_item = (int)rewardInfo["item_info_no"];
            if (reward_item != 0)
            {
                MetaData.AddBattleReward(new MetaData.cBattleRewardItem() { WaveNo = GlobalData.Instance.WaveNo, IsObtain = false, ItemInfoNo = (int)rewardInfo["item_info_no"], AddCount = (int)rewardInfo["cnt"] });
            }
        }

        // A nonzero capture_mercenary_info_no registers a hero reward for this wave.
        if (((IDictionary)nextWaveData).Contains("capture_mercenary_info_no"))
        {
            int reward_hero = (int)nextWaveData["capture_mercenary_info_no"];
            if (reward_hero != 0)
            {
                MetaData.AddBattleReward(new MetaData.cBattleRewardHero() { WaveNo = GlobalData.Instance.WaveNo, IsObtain = false, HeroInfoNo = reward_hero });
            }
        }

        // This runs after every enemy has been added, so the random pick covers the whole wave.
        SetRewardToEnemy();
        mMissionManager.CreateNPC();
    }

    private void SetRewardToEnemy()
    {//보상을 조우에 등장한 Enemy에게 설정한다.

        // Enemy rewards from the previous wave are cleared first, even when this wave has none.
        MetaData.ClearEnemyReward();

        List<MetaData.cBattleReward> currentWaveReward = GetCurrentWaveReward(GlobalData.Instance.WaveNo);
        if (currentWaveReward.Count == 0) return;

        List<cHeroInfo> heroList = Core.EnemyTeam.GetHeroList();
        for (int i = 0; i < currentWaveReward.Count; i++)
        {
            // Each reward is drawn on its own, so one enemy can carry more than one reward.
            int r_index = cBattleRandom.Range(0, heroList.Count);
            MetaData.SetEnemyReward(heroList[r_index].hero_no, currentWaveReward[i]);
        }
    }

    /// <summary>
    /// Returns the registered rewards whose WaveNo matches, in registration order. This covers both
    /// the start-data rewards and those added by SetWaveData.
    /// </summary>
    private List<MetaData.cBattleReward> GetCurrentWaveReward(int currentWaveNo)
    {
        List<MetaData.cBattleReward> result = new List<MetaData.cBattleReward>();

        List<MetaData.cBattleReward> rawRewardData = MetaData.GetBattleRewards();
        for (int i = 0; i < rawRewardData.Count; i++)
        {
            if (rawRewardData[i].WaveNo == currentWaveNo)
            {
                result.Add(rawRewardData[i]);
            }
        }
        return result;
    }

    protected override void SetMission()
    {
        base.SetMission();
        mMissionManager.SetBlockCommand();
    }

    protected override void MakeEnemyActorComplete()
    {
        // Global, custom and reward-object resources are loaded only while WaveNo is 0, so later
        // waves skip them.
        if (GlobalData.Instance.WaveNo == 0)
        {
            LoadGlobalResource();
            LoadCustomResource();
            View.LoadRewardObject();
        }
        MakeEnemySelectCollider();
        cFader.FadeIn(false);
    }

    protected override void LoadCustomResource()
    {
        base.LoadCustomResource();

        // The stage here comes from GlobalStageSetting, not from the guild battle stage number
        // used by LoadMap. A null stage skips the check.
        DataFormStage stageInfo = GlobalStageSetting.Instance().GetStage();
        if (stageInfo != null)
        {
            DataFormMission mission = GameData.Instance.mMission.Get(stageInfo.mission_info_no);
            if (mission.mission_type == 10)
            {
                _LoadEffectImmediately("ballista_count", 1);
            }
        }
    }

    protected override void SetCustomUI()
    {
    }

    /// <summary>
    /// Called after the enemy team is defeated. With three waves, clearing the wave at index 2
    /// makes WaveNo 3, which is not below the count of 3, so the battle is reported as won.
    /// </summary>
    private void QueryWaveClear()
    {
        GlobalData.Instance.WaveNo++;
        // Frozen, stun and paralyze effects are removed from the user team before the next wave or
        // the result.
        RemoveFrozenStunParalyzeAdditive(Core.UserTeam);

        LitJson.JsonData nextWaveData;

        LitJson.JsonData waveData = LocalDefine.BattleStartData["wave_list"];
        if (waveData.Count <= GlobalData.Instance.WaveNo)
        {
            QueryBattleComplete(true);
        }
        else
        {
            nextWaveData = waveData[GlobalData.Instance.WaveNo];
            StartCoroutine(SetNextWave(nextWaveData));
        }
        // Runs in both branches, so rewards are collected whether or not another wave follows.
        View.GetRewardObject();
    }

    /// <summary>
    /// A status other than 200 answers the queue with 0. A global error does so at once; any other
    /// error first shows a popup, and pressing OK returns to the previous scene.
    /// </summary>
    private void ResultWaveClear(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }
            else
            {
                Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                popup.clickOk = () =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                };
                return;
            }
        }

        // On success the "next" wave data is stored and the queue is told to continue with 1.
        mNextWaveData = res.ResultJson["next"];
        next_step_callback(1);
    }

    private IEnumerator SetNextWave(LitJson.JsonData nextWaveData)
    {
        // The screen fades out over 0.25 s while the heroes run forward. After that and a further
        // 0.08 s the fade is made immediate, and after another 0.08 s the enemies are swapped.
        float wait_time = 0.25f;
        cFader.FadeOutNextWaveUI(wait_time, false);

        HeroRunForward();

        yield return new WaitForSeconds(wait_time);

        yield return new WaitForSeconds(0.08f);
        cFader.FadeOutImmediate();

        yield return new WaitForSeconds(0.08f);
        // Commands are removed using the list taken before ClearHeros, so no queued command keeps
        // pointing at a cleared enemy.
        List<cHeroInfo> heroList = Core.EnemyTeam.GetHeroList();
        for (int i = 0; i < heroList.Count; i++)
        {
            Core.BattleCommandManager.RemoveHeroCommand(heroList[i]);
        }
        Core.EnemyTeam.ClearHeros();

        int[] wave_hero_info_no = GetHeroInfoNoWithNextWaveData(nextWaveData);
        // Enemy actors whose hero info numbers appear in the next wave are kept, and all others
        // are cleared.
        cActorManager.Instance.ClearEnemyActorWithoutHeroInfoNo(false, wave_hero_info_no);

        // The next wave's enemies and rewards are set up before LoadEnemyAndStartBattle starts.
        SetWaveData(nextWaveData);
        StartCoroutine(LoadEnemyAndStartBattle());
    }

    /// <summary>
    /// Same as the int overload, but reads only the single wave passed in.
    /// </summary>
    private int[] GetHeroInfoNoWithNextWaveData(LitJson.JsonData nextWaveData)
    {// 다음 조우에 있는 적이 현재 있다면 유지
        List<int> result = new List<int>();
        int[] posIndex = LocalDefine.PositionIndex;
        LitJson.JsonData monsterInfo = nextWaveData["monsters"];
        for (int i = 0, max = monsterInfo.Count; i < max; i++)
        {
            int hero_info_no = (int)monsterInfo[i]["mercenary_info_no"];
            if (!result.Contains(hero_info_no))
            {
                result.Add(hero_info_no);
            }
        }
        return result.ToArray();
    }

    public override void QueryBattleComplete(bool isWin)
    {
        // The screen stays locked until OnFinish runs. Saved retry data is deleted only on success
        // while the core type is still GuildBattle.
        ScreenLock.Instance.LockNetwork();

        Protocol.OnFinish = delegate (bool is_success)
        {
            ScreenLock.Instance.UnLock();
            if (is_success && GlobalData.Instance.CoreType == ECoreType.GuildBattle)
                cCustomRetryData.Instance.DeleteBattleData();
        };

        // WaveNo is sent as reached, so on a win it equals the wave count. Elapsed time is
        // truncated to an int, and the request uses forced retry.
        Protocol.GuildBattleComplete(
                        GlobalData.Instance.UserInfo.mGuildNo,
                        GlobalData.Instance.BattleNo,
                        (isWin ? 1 : 0),
                        (int)cBattleTimer.ElapseTime,
                        GlobalData.Instance.DamageInfo.Damage,
                        GlobalData.Instance.WaveNo,
                        new tNetworkReceiver(this, ResultBattleComplete, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// Error handling matches ResultWaveClear. On success, "type" 1 means a win, 0 a loss, and any
    /// other value goes to the lobby without a popup.
    /// </summary>
    private void ResultBattleComplete(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }
            else
            {
                Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                popup.clickOk = () =>
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                };
                return;
            }
        }

        LitJson.JsonData jsonData = res.ResultJson;

        int is_win = (int)jsonData["type"];
        long current_score = (long)jsonData["score"];
        long total_score = (long)jsonData["total_score"];
        cUserInfo userInfo = GlobalData.Instance.UserInfo;

        LitJson.JsonData reward_item = jsonData["reward_item"];
        // Items are added to the inventory here, before the win or loss branch, so this also
        // happens when the reply goes to the lobby.
        cItemInfo[] add_reward = GetRewardItem(reward_item);

        int add_gold = (int)jsonData["add_gold"];
        // Gold is replaced with the server's current total only when some gold was added.
        if (add_gold > 0) GlobalData.Instance.UserInfo.mGold = (int)jsonData["current_gold"];

        if (is_win == 1)
        {
            WinBattle(current_score, total_score, add_reward, add_gold);
        }
        else if (is_win == 0)
        {
            LoseBattle(current_score, total_score, add_reward, add_gold);
        }
        else
        {
            Controller.GotoLobby();
        }

        next_step_callback(1);
    }

    /// <summary>
    /// Only entries that have target_type equal to 1 are taken. The inventory gets the total count,
    /// while the popup item shows the added count: owning 5 and gaining 3 stores 8 and displays 3.
    /// </summary>
    private cItemInfo[] GetRewardItem(LitJson.JsonData reward_list)
    {
        var result = new List<cItemInfo>();

        for (int i = 0; i < reward_list.Count; i++)
        {
            if (!reward_list[i].ContainKey("target_type"))
            {
                continue;
            }

            var target_type = (int)reward_list[i]["target_type"];
            if (target_type != 1)
            {
                continue;
            }

            var resource_uid = (int)reward_list[i]["target_no"];
            var item_info_no = (int)reward_list[i]["target_info_no"];
            var add_count = (int)reward_list[i]["add_item_cnt"];
            var total_count = (int)reward_list[i]["current_item_cnt"];

            GlobalData.Instance.UserInfo.AddItem(resource_uid, item_info_no, total_count);
            var reward = new cItemInfo(0, item_info_no, true);
            reward.mCount = add_count;

            result.Add(reward);
        }

        return result.ToArray();
    }

    void WinBattle(long current_score, long total_score, cItemInfo[] add_reward, int add_gold)
    {
        StartCoroutine(_WinBattle(current_score, total_score, add_reward, add_gold));
    }

    IEnumerator _WinBattle(long current_score, long total_score, cItemInfo[] add_reward, int add_gold)
    {
        // Only living user heroes play the victory animation.
        List<cHeroInfo> heros = Controller.Core.UserTeam.GetHeroList();
        for (int i = 0; i < heros.Count; i++)
        {
            if (!heros[i].IsDead)
            {
                cActor actor = cActorManager.Instance.GetActor(heros[i]);
                actor.Victory(false);
            }
        }

        bool is_finished = false;
        // Polls every frame until the BattleEnd center text calls back.
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.BattleEnd, 0.0f, () => is_finished = true);
        while (!is_finished)
        {
            yield return 0;
        }

        GameObject uiObj = null;
        // The popup is created hidden inside the camera callback and shown only after the leader
        // camera coroutine ends.
        yield return StartCoroutine(_LeaderCamera(Controller.Core.UserTeam, true, () =>
        {
            GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Result_GuildBattle");
            uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
            uiObj.SetActive(false);
        }, false));

        uiObj.SetActive(true);
        cUIGuildBattlePopup ui = uiObj.GetComponent<cUIGuildBattlePopup>();
        ui.SetData(current_score, total_score, add_reward, add_gold);
    }

    void LoseBattle(long current_score, long total_score, cItemInfo[] add_reward, int add_gold)
    {
        StartCoroutine(_LoseBattle(current_score, total_score, add_reward, add_gold));
    }

    /// <summary>
    /// Same popup flow as a win, but without the victory animations or the center text.
    /// </summary>
    IEnumerator _LoseBattle(long current_score, long total_score, cItemInfo[] add_reward, int add_gold)
    {
        GameObject uiObj = null;
        yield return StartCoroutine(_LeaderCamera(Controller.Core.UserTeam, true, () =>
        {
            GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Result_GuildBattle");
            uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
            uiObj.SetActive(false);
        }, false));

        uiObj.SetActive(true);
        cUIGuildBattlePopup ui = uiObj.GetComponent<cUIGuildBattlePopup>();
        ui.SetData(current_score, total_score, add_reward, add_gold);
    }

    public override bool DefeatCheck()
    {
        // Remaining time is the limit constant minus elapsed time: with a limit of 180 and 180.5
        // elapsed it is -0.5, so defeat starts and true is returned.
        float rest_time = cDataUtil.GetConstant("guildbattle_limit_time") - cBattleTimer.ElapseTime;
        if (rest_time <= 0.0f)
        {
            StartCoroutine(UserTeamDefeat());
            return true;
        }

        return base.DefeatCheck();
    }

    public override IEnumerator UserTeamDefeat()
    {
        cBattleTimer.Pause();
        // The wait is 1 s plus the extra time the mission manager returns, and then the loss is
        // sent to the server.
        float wait_time = mMissionManager.UserTeamDefeat();
        yield return new WaitForSeconds(1.0f + wait_time);
        QueryBattleComplete(false);
    }

    public override IEnumerator EnemyTeamDefeat()
    {
        mMissionManager.EnemyTeamDefeat();
        cBattleTimer.Pause();
        // After a fixed 1 s the wave is counted as cleared, which leads to the next wave or the
        // final result.
        yield return new WaitForSeconds(1.0f);
        QueryWaveClear();
    }

    public override bool IsUserTeamDefeat()
    {
        return mMissionManager.IsUserTeamDefeat();
    }

    public override bool IsEnemyTeamDefeat()
    {
        return mMissionManager.IsEnemyTeamDefeat();
    }

    public override void LoadStageEvent()
    {
        // Guild battles use no stage event manager.
        mStageEventManager = null;
    }

    public override void UpdateHero(cHeroInfo hero)
    {
        mMissionManager.UpdateHero(hero);
    }

    public override void UpdateHeroSP(cHeroInfo hero)
    {
        // For user heroes on a stage whose mission type is 7, a skill-blocked hero has its SP
        // forced to 0.
        if (!hero.IsEnemy)
        {
            var stageInfo = GlobalStageSetting.Instance().GetStage();
            if (stageInfo != null)
            {
                var mission = GameData.Instance.mMission.Get(stageInfo.mission_info_no);
                if (mission.mission_type == 7)
                {
                    if (hero.IsBlockSkill)
                        hero.status.SP = 0;
                    return;
                }
            }
        }
    }

    public override void UpdateHeroAP(cHeroInfo hero)
    {
        if (!hero.IsEnemy)
        {
            var stageInfo = GlobalStageSetting.Instance().GetStage();
            if (stageInfo != null)
            {
                var mission = GameData.Instance.mMission.Get(stageInfo.mission_info_no);
                if (mission.mission_type == 7)
                {
                    if (hero.IsBlockSkill)
                        hero.status.BP = 0;
                    return;
                }
            }
        }
    }

    public override void UpdateHeroBP(cHeroInfo hero)
    {
        if (!hero.IsEnemy)
        {
            var stageInfo = GlobalStageSetting.Instance().GetStage();
            if (stageInfo != null)
            {
                var mission = GameData.Instance.mMission.Get(stageInfo.mission_info_no);
                if (mission.mission_type == 7)
                {
                }
            }
        }
    }

    /// <summary>
    /// The callback runs after the mission manager's NextWave, its StageStart and the start effect,
    /// in that order. A null callback is allowed.
    /// </summary>
    public override void StageStart(StageStartDelegate callback)
    {
        mMissionManager.NextWave(() =>
        {
            mMissionManager.StageStart(() =>
            {
                mMissionManager.ShowStartEffect(() =>
                {
                    if (callback != null)
                        callback();
                });
            });
        });
    }

    /// <summary>
    /// Like StageStart, but shows the NextBattle center text in place of the mission manager's
    /// StageStart step.
    /// </summary>
    public override void NextWave(StageStartDelegate callback)
    {
        mMissionManager.NextWave(() =>
        {
            View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.NextBattle, 0.0f, () =>
            {
                mMissionManager.ShowStartEffect(() =>
                {
                    if (callback != null)
                        callback();
                });
            });
        });
    }

    public override void PlayBGM()
    {
        // Music comes from the guild battle stage number, the same stage LoadMap uses.
        DataFormStage stageInfo = GameData.Instance.mStages.GetStage(GlobalData.Instance.GuildDataInfo.GuildBattleInfo.stage_info_no);
        ESoundManager.Instance.Play(stageInfo.sound_info_no, false);
    }

    /// <summary>
    /// IsMissionExist, RunMission and GetMissionType pass straight through to the mission manager.
    /// </summary>
    public override bool IsMissionExist()
    {
        return mMissionManager.IsMissionExist();
    }

    public override void RunMission(cHeroInfo hero, VoidDelegate callback)
    {
        mMissionManager.Run(hero, callback);
    }

    public override DataFormMission.EMissionType GetMissionType()
    {
        return mMissionManager.GetMissionType();
    }
}
