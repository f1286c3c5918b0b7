/*
 * Runs a live guild-war siege battle through a series of server exchanges. The map and BGM come
 * from the stage of the selected siege. Waves come from the battle-start JSON, and each cleared
 * wave is reported to the server, whose reply either supplies the next wave or ends the battle.
 * The completion request returns a star count, scores and a result type that decide which ending
 * plays. State is shared through GlobalData (BattleNo, WaveNo, MaxWave, SelectedWeapon) and
 * MetaData's reward lists. The reward lists are cleared at battle start, filled per wave and then
 * assigned to random enemies of that wave.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cGuildWarBCLoader : cBattleControllerLoader
{
    protected override string GetUIScene()
    {
        return "BattleUIGuildWar";
    }

    protected override bool GetBattleAutoMode()
    {
        // Auto mode is on only when the saved preference equals 1; an unset preference defaults to
        // 0, which means manual.
        return cCustomPrefs.GetInt(PlayerPrefsString.GetBattleAutoMode(), 0) == 1;
    }

    public override void AllLoadGameResources()
    {
        // The summon hero is created before the shared resource load.
        CreateSummonHero();

        LoadGameResources();
    }

    public override IEnumerator LoadMap()
    {
        // Looks up the selected siege, then its stage, then the stage's map name; GetLoadMapData
        // and PlayBGM follow the same chain.
        DataFormSiegeInfo siegeInfo = GameData.Instance.mSiegeInfo.Get(GlobalData.Instance.GuildDataInfo.GuildWarInfo.SelectedSiegeInfoNo);
        DataFormStage stageInfo = GameData.Instance.mStages.GetStage(siegeInfo.stage_info_no);

        string mapName = stageInfo.map_name;
        int additionalData = -1;

        View.BattleMapManager = new cBattleMapManager(Controller);
        return View.BattleMapManager.LoadMap(mapName, additionalData);
    }

    public override void GetLoadMapData(ref string mapName, ref int additionalData)
    {
        DataFormSiegeInfo siegeInfo = GameData.Instance.mSiegeInfo.Get(GlobalData.Instance.GuildDataInfo.GuildWarInfo.SelectedSiegeInfoNo);
        DataFormStage stageInfo = GameData.Instance.mStages.GetStage(siegeInfo.stage_info_no);

        mapName = stageInfo.map_name;
        additionalData = -1;
    }

    private int[] GetItemInfo()
    {
        // Six slots start at 0, and only slot 0 receives the selected weapon's item number when a
        // weapon is chosen.
        int[] itemInfo = new int[6];

        if (GlobalData.Instance.GuildDataInfo.SelectedWeapon != null)
        {
            itemInfo[0] = GlobalData.Instance.GuildDataInfo.SelectedWeapon.item_info_no;
        }

        return itemInfo;
    }

    private int[] GetPartyInfo()
    {
        // Slots start at -1, except the last one at 0. Each placed hero who is not a friend writes
        // its hero_no into the slot computed from its grid coordinates.
        int[] partyInfo = new int[6] { -1, -1, -1, -1, -1, 0};
        
        // The current placement group is loaded into the global placement before its locations are
        // read.
        cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());
        List<cBattleLocationInfo> locations = cGlobalPlacement.Instance.GetLocations();

        for (int i = 0; i < locations.Count; ++i)
        {
            if (locations[i].Hero.IsFriend == true)
            {
                continue;
            }

            int position = LocalDefine.GetHeroPositionBySequence(locations[i].i, locations[i].j);

            partyInfo[position] = locations[i].Hero.hero_no;
        }

        return partyInfo;
    }

    protected override void InitBattle()
    {
        // Rewards from an earlier battle are cleared before the first wave registers its own.
        MetaData.ClearBattleReward();

        // The battle-start response supplies the battle number and wave count, and the first wave
        // sits under "next".
        LitJson.JsonData newData = LocalDefine.BattleStartData;
        GlobalData.Instance.BattleNo = (string)newData["battle_no"];
        GlobalData.Instance.MaxWave = (int)newData["wave_cnt"];

        LitJson.JsonData waveData = newData["next"];
        SetWaveData(waveData);
    }

    private void SetWaveData(LitJson.JsonData nextWaveData)
    {
        // The server's wave number is zero-based; SetCustomUI shows WaveNo + 1, so wave 0 appears
        // as 1 of MaxWave.
        GlobalData.Instance.WaveNo = (int)nextWaveData["wave_no"];

        // Each monster's slot is mapped through PositionIndex to a grid index, split as x = index
        // % 3 and y = index / 3; for example, index 7 gives (1, 2).
        int[] posIndex = LocalDefine.PositionIndex;
        LitJson.JsonData monsters = nextWaveData["monsters"];
        for (int i = 0, max = monsters.Count; i < max; ++i)
        {
            int monster_no = (int)monsters[i]["monster_no"];
            int monster_info_no = (int)monsters[i]["mercenary_info_no"];
            int pos_index = (int)monsters[i]["slot"];

            // The level is set before Init, and Init runs before default skill levels, position
            // and skill list are applied.
            cHeroInfo hero_info = new cHeroInfo(monster_no, cDataUtil.GetDataFormHero(monster_info_no));
            hero_info.IsEnemy = true;
            hero_info.LevelInfo.Level = (int)monsters[i]["level"];
            hero_info.Init();
            hero_info.SetDefaultSkillLevel();
            hero_info.position = new Point2D(posIndex[pos_index] % 3, posIndex[pos_index] / 3);

            hero_info.skillManager.SetSkill(GameData.Instance.mHeroSkills.Gets(hero_info.hero_info_no));

            Core.EnemyTeam.SetHero(hero_info);
        }

        // An item reward is recorded only when the key exists and item_info_no is non-zero; it is
        // tagged with the current wave and marked as not yet obtained.
        if (((System.Collections.IDictionary)nextWaveData).Contains("reward_item_info"))
        {
            LitJson.JsonData itemReward = nextWaveData["reward_item_info"];
            int item_info_no = (int)itemReward["item_info_no"];

            if (item_info_no != 0)
            {
                MetaData.AddBattleReward(new MetaData.cBattleRewardItem()
                {
                    WaveNo = GlobalData.Instance.WaveNo,
                    IsObtain = false,
                    ItemInfoNo = (int)itemReward["item_info_no"],
                    AddCount = (int)itemReward["cnt"],
                });
            }
        }

        // A capture reward follows the same rules: the key must be present, the value non-zero,
        // and it is tagged with the current wave.
        if (((System.Collections.IDictionary)nextWaveData).Contains("capture_mercenary_info_no"))
        {
            int herinfoNo = (int)nextWaveData["capture_mercenary_info_no"];

            if (herinfoNo != 0)
            {
                MetaData.AddBattleReward(new MetaData.cBattleRewardHero()
                {
                    WaveNo = GlobalData.Instance.WaveNo,
                    IsObtain = false,
                    HeroInfoNo = herinfoNo,
                });
            }
        }

        // Runs after this wave's enemies and rewards are registered, so reward holders are drawn
        // from the new enemy team.
        SetRewardToEnemy();
    }

    private void SetRewardToEnemy()
    {
        // Each reward for the current wave goes to an enemy whose list index comes from
        // cBattleRandom.Range(0, count), so one enemy can hold several rewards; with no rewards,
        // the method returns before the enemy list is read.
        MetaData.ClearEnemyReward();

        List<MetaData.cBattleReward> currentWaveReward = GetCurrentWaveReward(GlobalData.Instance.WaveNo);

        if (currentWaveReward.Count == 0)
        {
            return;
        }

        List<cHeroInfo> enemyModels = Core.EnemyTeam.GetHeroList();

        for (int i = 0; i < currentWaveReward.Count; ++i)
        {
            int range = cBattleRandom.Range(0, enemyModels.Count);

            MetaData.SetEnemyReward(enemyModels[range].hero_no, currentWaveReward[i]);
        }
    }
    
    /// <summary>
    /// Filters all recorded rewards down to those tagged with the given wave number.
    /// </summary>
    private List<MetaData.cBattleReward> GetCurrentWaveReward(int currentWaveNo)
    {
        List<MetaData.cBattleReward> currentReward = new List<MetaData.cBattleReward>();

        List<MetaData.cBattleReward> rewards = MetaData.GetBattleRewards();

        for (int i = 0; i < rewards.Count; i++)
        {
            if (rewards[i].WaveNo == currentWaveNo)
            {
                currentReward.Add(rewards[i]);
            }
        }

        return currentReward;
    }

    protected override void MakeEnemyActorComplete()
    {
        if (GlobalData.Instance.WaveNo == 0)
        {
            LoadGlobalResource();
            LoadCustomResource();
        }

        // Selection colliders are rebuilt for every wave, while global and custom resources load
        // only on wave 0.
        MakeEnemySelectCollider();

        cFader.FadeIn(false);
    }

    private void QueryWaveClear()
    {
        // Frozen, stun and paralyze effects are removed from the user team before the wave clear
        // is reported.
        RemoveFrozenStunParalyzeAdditive(Core.UserTeam);

        // Input is locked for the request, and OnFinish unlocks it whether the request succeeds or
        // fails.
        ScreenLock.Instance.LockNetwork();

        Protocol.OnFinish = delegate (bool is_success)
        {
            ScreenLock.Instance.UnLock();
        };
        
        Protocol.GuildWarWaveClear(GlobalData.Instance.BattleNo, GlobalData.Instance.WaveNo, new tNetworkReceiver(this, ResultWaveClear, cNetworkManager.ERetryType.ForceRetry));
    }

    private void ResultWaveClear(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        // On a non-200 status, a global error simply signals 0. Otherwise a popup's OK button
        // signals 0 and returns to the previous scene; either way the wave does not advance.
        int httpStatus = res.Status;
        if (httpStatus != 200)
        {
            if (res.is_global_error == true)
            {
                next_step_callback(0);
            }
            else
            {
                var popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                popup.clickOk = delegate
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                };
            }

            return;
        }

        LitJson.JsonData resultJson = res.ResultJson;

        LitJson.JsonData nextData = resultJson["next"];
        // A missing "next" object, or one without "wave_no", means the last wave is cleared, so
        // the battle is completed as a win; otherwise the next wave is swapped in.
        if (nextData == null || !((System.Collections.IDictionary)nextData).Contains("wave_no"))
        {
            QueryBattleComplete(true);
        }
        else
        {
            StartCoroutine(SetNextWave(nextData));
        }

        next_step_callback(1);
    }

    private IEnumerator SetNextWave(LitJson.JsonData nextWaveData)
    {
        float fadeTime = 0.25f;
        // Fades out over 0.25 seconds while the heroes run forward, then pauses briefly around an
        // immediate full fade before rebuilding the enemy side.
        cFader.FadeOut(fadeTime, false);

        HeroRunForward();
        yield return new WaitForSeconds(fadeTime);

        yield return new WaitForSeconds(0.08f);
        cFader.FadeOutImmediate();

        yield return new WaitForSeconds(0.08f);

        List<cHeroInfo> enemyModels = Core.EnemyTeam.GetHeroList();
        for (int i = 0; i < enemyModels.Count; ++i)
        {
            // Commands belonging to the old enemies are removed before the enemy team and its
            // actors are cleared.
            Core.BattleCommandManager.RemoveHeroCommand(enemyModels[i]);
        }

        Core.EnemyTeam.ClearHeros();
        cActorManager.Instance.ClearEnemyActor(false);

        // The next wave goes through the same setup as the first, then enemies are loaded and the
        // battle restarts.
        SetWaveData(nextWaveData);

        StartCoroutine(LoadEnemyAndStartBattle());
    }

    public override void QueryBattleComplete(bool isWin)
    {
        ScreenLock.Instance.LockNetwork();

        Protocol.OnFinish = delegate (bool is_success)
        {
            ScreenLock.Instance.UnLock();
        };

        // Sends 1 or 0 for the outcome, the elapsed time truncated to whole seconds and the
        // accumulated damage.
        Protocol.GuildWarBattleComplete(GlobalData.Instance.UserInfo.mGuildNo, GlobalData.Instance.BattleNo, (isWin == true) ? 1 : 0, (int)cBattleTimer.ElapseTime, GlobalData.Instance.DamageInfo.Damage, new tNetworkReceiver(this, ResultBattleComplete, cNetworkManager.ERetryType.ForceRetry));
    }

    private void ResultBattleComplete(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int httpStatus = res.Status;
        if (httpStatus != 200)
        {
            if (res.is_global_error == true)
            {
                next_step_callback(0);
            }
            else
            {
                var popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
                popup.clickOk = delegate
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevelPrev();
                };
            }

            return;
        }

        LitJson.JsonData resultData = res.ResultJson;

        cUserInfo tmp_user_info = GlobalData.Instance.UserInfo;
        // The star count is stored on the user info; the server's type, not the isWin that was
        // sent, chooses the ending: 1 plays the win, 0 the loss, anything else goes to the lobby.
        int current_star = (int)resultData["star"];
        tmp_user_info.mStar = current_star;
        int type = (int)resultData["type"];
        int current_score = (int)resultData["this_battle_my_score"];
        int total_score = (int)resultData["total_my_score"];
        int guild_score = (int)resultData["total_guild_score"];

        if (type == 1)
        {
            WinBattle(current_score, total_score, guild_score);
        }
        else if (type == 0)
        {
            LoseBattle(current_score, total_score, guild_score);
        }
        else
        {
            Controller.GotoLobby();
        }

        next_step_callback(1);
    }

    private void WinBattle(int current_score, int total_score, int guild_score)
    {
        StartCoroutine(_WinBattle(current_score, total_score, guild_score));
    }

    private IEnumerator _WinBattle(int current_score, int total_score, int guild_score)
    {
        List<cHeroInfo> heros = Controller.Core.UserTeam.GetHeroList();

        for (int i = 0; i < heros.Count; ++i)
        {
            if (!heros[i].IsDead)
            {
                cActor actor = cActorManager.Instance.GetActor(heros[i]);
                actor.Victory();
            }
        }

        bool is_finished = false;
        // The method yields frame by frame until the BattleEnd text reports that it has finished.
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.BattleEnd, 0, delegate
        {
            is_finished = true;
        });

        while (!is_finished)
        {
            yield return 0;
        }

        GameObject uiObj = null;
        // The popup is created inactive in the camera callback, then activated and filled with
        // scores; win and loss use the same prefab.
        yield return StartCoroutine(_LeaderCamera(Controller.Core.UserTeam, true, delegate
        {
            GameObject popupObj = LocalDefine.GetPopupPrefab("Popup_Result_GuildWar");
            uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupObj);
            uiObj.SetActive(false);
        }, false));

        uiObj.SetActive(true);

        cUIGuildWarPopup ui = uiObj.GetComponent<cUIGuildWarPopup>();
        ui.SetData(current_score, total_score, guild_score);
    }

    private void LoseBattle(int current_score, int total_score, int guild_score)
    {
        StartCoroutine(_LoseBattle(current_score, total_score, guild_score));
    }

    private IEnumerator _LoseBattle(int current_score, int total_score, int guild_score)
    {
        GameObject uiObj = null;
        // The loss path has no victory poses and no center text before the camera sequence.
        yield return StartCoroutine(_LeaderCamera(Controller.Core.UserTeam, false, delegate
        {
            GameObject popupObj = LocalDefine.GetPopupPrefab("Popup_Result_GuildWar");
            uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupObj);
            uiObj.SetActive(false);
        }, false));

        uiObj.SetActive(true);

        cUIGuildWarPopup ui = uiObj.GetComponent<cUIGuildWarPopup>();
        ui.SetData(current_score, total_score, guild_score);
    }

    public override IEnumerator UserTeamDefeat()
    {
        // A user-team defeat reports a lost battle after 1 second.
        cBattleTimer.Pause();

        yield return new WaitForSeconds(1f);

        QueryBattleComplete(false);
    }

    public override IEnumerator EnemyTeamDefeat()
    {
        cBattleTimer.Pause();

        yield return new WaitForSeconds(1f);

        // An enemy-team defeat ends only the wave: it is reported as a wave clear, and the
        // server's reply decides whether the battle continues.
        QueryWaveClear();
    }

    public override bool IsUserTeamDefeat()
    {
        return Core.UserTeam.IsAllDead;
    }

    public override bool IsEnemyTeamDefeat()
    {
        return Core.EnemyTeam.IsAllDead;
    }

    protected override void SetCustomUI()
    {
        View.BattleUI.BattleInfo.SetWave(GlobalData.Instance.WaveNo + 1, GlobalData.Instance.MaxWave);
    }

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
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.BattleStart, 0f, delegate
        {
            if (callback != null) { callback(); }
        });
    }

    /// <summary>
    /// Only the NextBattle text is shown; enemy loading for the new wave happens in SetNextWave.
    /// </summary>
    public override void NextWave(StageStartDelegate callback)
    {
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.NextBattle, 0f, delegate
        {
            if (callback != null) { callback(); }
        });
    }

    public override void PlayBGM()
    {
        DataFormSiegeInfo siegeInfo = GameData.Instance.mSiegeInfo.Get(GlobalData.Instance.GuildDataInfo.GuildWarInfo.SelectedSiegeInfoNo);
        DataFormStage stageInfo = GameData.Instance.mStages.GetStage(siegeInfo.stage_info_no);

        ESoundManager.Instance.Play(stageInfo.sound_info_no);
    }

    protected override void SetWeapon()
    {
        // The selected weapon is read and then cleared, so its bonus applies to a single battle.
        DataFormRaidWeapon weaponData = GlobalData.Instance.GuildDataInfo.SelectedWeapon;
        GlobalData.Instance.GuildDataInfo.SelectedWeapon = null;

        if (weaponData != null)
        {
            // atk_up is a percentage; for example, 15 adds 0.15 to both the physical and skill
            // attack rates of user heroes whose battle type matches the weapon.
            float add_atk_rate = weaponData.atk_up * 0.01f;

            List<cHeroInfo> allyHeroes = Core.UserTeam.GetHeroWithBattleType((cBattleType.EBattleType)weaponData.battle_type);

            for (int i = 0; i < allyHeroes.Count; ++i)
            {
                allyHeroes[i].status.CustomStatus.PHYSICS_ATTACK_RATE += add_atk_rate;
                allyHeroes[i].status.CustomStatus.SKILL_ATTACK_RATE += add_atk_rate;
            }

            if (Core.Helper != null)
            {
                // The helper gets the same bonus when the weapon's battle_type is 0 or equals the
                // helper's own type.
                if (weaponData.battle_type == 0 ||
                    Core.Helper.BattleType == (cBattleType.EBattleType)weaponData.battle_type)
                {
                    Core.Helper.status.CustomStatus.PHYSICS_ATTACK_RATE += add_atk_rate;
                    Core.Helper.status.CustomStatus.SKILL_ATTACK_RATE += add_atk_rate;
                }
            }
        }
    }
}
