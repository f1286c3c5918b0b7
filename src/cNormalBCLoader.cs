/*
 * Runs a normal stage battle from the server's start data, through each enemy wave, to the final
 * result. InitBattle reads LocalDefine.BattleStartData, registers the planned rewards and builds
 * the first wave. Each enemy defeat runs QueryWaveClear, which adds experience locally, records
 * the party and then either builds the next wave through SetNextWave or reports completion to the
 * server. The server's reply reaches BattleCompleteCallback, which writes rewards, lord level,
 * currency and first-clear items into global user state and then plays the win or loss
 * presentation. Hero experience cached at battle start is written back on destroy unless a
 * successful completion reply emptied the cache first.
 */
using System.Collections;
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class cNormalBCLoader : cBattleControllerLoader
{
    //어둠의 드래곤 스테이지 
    public const int DARK_DRAGON_STAGE = 10820;
    /// <summary>
    /// Paired with the stage number above. On that stage SetWaveData builds every monster from this
    /// hero data, and LoadMap and GetLoadMapData pass its ReferenceHeroInfoNo to the map loader.
    /// The red and blue pairs below work the same way.
    /// </summary>
    public const int DARK_DRAGON_INFO_NO = 900021;
    //붉은 드래곤 스테이지 
    public const int RED_DRAGON_STAGE = 11020;
    public const int RED_DRAGON_INFO_NO = 900037;
    //물의 드래곤 스테이지
    public const int BLUE_DRAGON_STAGE = 13018;
    public const int BLUE_DRAGON_INFO_NO = 900046;
    /// <summary>
    /// On the three dragon stages this holds the mercenary_info_no that the wave data gave, before
    /// SetWaveData swapped it for the dragon's own number. GetAddExp reads this number's hero data
    /// to price dragon kills. Each monster overwrites it, so it holds the value from the last
    /// monster of the latest wave.
    /// </summary>
    private int mTempBossInfoNo = 0;

    /// <summary>
    /// Receives how many cards the player flipped in the card-choice popup; CardChoice passes 0
    /// when it shows no popup.
    /// </summary>
    public delegate void CardSelectResultDelegate(int flip_count);
    /// <summary>
    /// Receives the result JSON of a finished query: ResultBattleComplete passes the completion
    /// reply, while the friend boss path passes null.
    /// </summary>
    public delegate void QueryDelegate(JsonData result);

    /// <summary>
    /// Created in Init. Supplies NPCs, defeat checks, wave transitions and mission runs, and many
    /// overrides below only forward to it, so they need Init to have run first.
    /// </summary>
    protected cMissionManager mMissionManager;
    /// <summary>
    /// One six-slot array per cleared wave, filled by MyHeroExpChange(int) with the hero_no at each
    /// formation slot or -1. The whole list is sent with BattleCompleteNormal and emptied after a
    /// 200 reply.
    /// </summary>
    private List<int[]> mWavePartyList = new List<int[]>();
    /// <summary>
    /// Star count taken just before a win writes the server's star value into the user info;
    /// CardChoice gives it to the card popup.
    /// </summary>
    private int mPreStar = 0;
    /// <summary>
    /// Maps hero_no to experience at battle start. SetStartExp fills it and RollbackHeroExp reads
    /// it; a 200 completion reply clears it, and after that the rollback changes nothing.
    /// </summary>
    private Dictionary<int, int> mOriginalExp = new Dictionary<int, int>();
    /// <summary>
    /// Experience multiplier taken from the start data's boost.exp divided by 10 and used by
    /// GetAddExp; it stays 1 when there is no start data.
    /// </summary>
    private float mBoostExp = 1f;

    public cNormalBCLoader()
        : base()
    {

    }

    private void OnDestroy()
    {
        // Clears the start data together with the loader, then restores the cached experience.
        // ResultBattleComplete empties mOriginalExp on a 200 reply, so the rollback rewrites
        // experience only when no successful completion reply arrived.
        LocalDefine.BattleStartData = null;
        RollbackHeroExp();
    }

    /// <summary>
    /// 전투로 인해 경험치를 획득하기 전 경험치로 롤백시킨다.
    /// </summary>
    private void RollbackHeroExp()
    {
        // Looks up each cached hero_no in the user's heroes and skips any that are missing.
        // Writing Exp directly undoes what MyHeroExpChange added during the waves: a hero cached
        // at 500 who gained 120 goes back to 500.
        cUserInfo user_info = GlobalData.Instance.UserInfo;
        foreach (KeyValuePair<int, int> kvp in mOriginalExp)
        {
            cHeroInfo hero = user_info.GetHero(kvp.Key);
            if (hero == null)
                continue;

            hero.LevelInfo.Exp = kvp.Value;
        }
    }

    /// <summary>
    /// 획득한 경험치를 보여주기 목적이었는데, 몬스터의 경험치도 포함되는 문제로 이를 해결하기 위해 처음 케릭터의 경험치를 캐싱해둔다.
    /// 향후 몬스터의 경험치가 변경되더라도 고려되지 않도록 하기 위해 별도로 캐싱해둔다.
    /// </summary>
    private void SetStartExp()
    {
        // Cleared first because Dictionary.Add throws on a key that is already present; a hero_no
        // listed twice in the team would still throw. It captures the user team as it stands when
        // InitBattle runs, before any wave experience is added.
        mOriginalExp.Clear();

        List<cHeroInfo> heroList = Core.UserTeam.GetHeroList();
        for (int i = 0; i < heroList.Count; i++)
            mOriginalExp.Add(heroList[i].hero_no, heroList[i].LevelInfo.Exp);
    }

    public override void Init()
    {
        // Resets raid state at battle start and creates the mission manager on the core after the
        // base setup has run.
        base.Init();

        GlobalData.Instance.RaidInfo.InitRaid();
        mMissionManager = new cMissionManager(Core);
    }

    protected override string GetUIScene()
    {
        return "BattleUINormal";
    }

    protected override bool GetBattleAutoMode()
    {
        // With the macro enabled the controller is forced into auto mode whatever the saved
        // preference says. The return value still comes only from the stored preference: 1 means
        // auto on, and a missing key counts as 0.
        if (cMacroAutoPlay.Instance.mbEnabled)
            Controller.AutoMode = true;

        return (cCustomPrefs.GetInt(PlayerPrefsString.GetBattleAutoMode(), 0) == 1);
    }

    public override void AllLoadGameResources()
    {
        // Summoned heroes, mission NPCs and the helper are all placed before LoadGameResources
        // starts loading. A non-real helper is handled entirely inside CheckHelperInfo, and only a
        // real one reaches UpdateHelperLeaderHero.
        CreateSummonHero();
        mMissionManager.CreateNPC();

        // 4번째 팀원 생성
        if (CheckHelperInfo())
            UpdateHelperLeaderHero();

        //이 함수는 전투에 필요한 각종 리소스들을 비동기로 로드 및 카운팅 하며
        //비동기 로딩이 모두 끝나면 AfterLoadGameResources 함수가 호출되게 됨.
        LoadGameResources();
    }

    protected override void CustomControllerSetting()
    {
        base.CustomControllerSetting();
    }

    private bool CheckHelperInfo()
    {
        // Returns true only for a real helper. With no helper, the core's helper slot is cleared.
        // A non-real helper gets its leader hero and skills attached here and false is returned,
        // so the caller skips UpdateHelperLeaderHero and the recommend penalty never applies to
        // it. An Experience-type helper also sets its usage preference to 1.
        if (GlobalData.Instance.mHelperInfo == null)
        {
            Core.Helper = null;
            return false;
        }

        if (!GlobalData.Instance.mHelperInfo.is_real)
        {
            if (GlobalData.Instance.mHelperInfo.mFriendType == cFriendInfo.EFriendType.Experience)
                cCustomPrefs.SetInt(PlayerPrefsString.GetExperienceFriendUse(), 1, true);

            Core.Helper = GlobalData.Instance.mHelperInfo.LeaderHero;

            // LeaderHero may be null, so skills are attached only when a hero exists.
            if (Core.Helper != null)
                Core.Helper.skillManager.SetSkill(GameData.Instance.mHeroSkills.Gets(Core.Helper.hero_info_no));

            return false;
        }

        return true;
    }

    private void UpdateHelperLeaderHero()
    {
        // MyFriend helpers get the current timestamp stored under their user number. Recommend
        // helpers lose a percentage from all five stat rates. The `else if` belongs to the
        // MyFriend check, so at most one of the two branches runs.
        Core.Helper = GlobalData.Instance.mHelperInfo.LeaderHero;

        if (GlobalData.Instance.mHelperInfo.mFriendType == cFriendInfo.EFriendType.MyFriend)
            cCustomPrefs.SetInt(PlayerPrefsString.GetMyFriendUpdateTime(GlobalData.Instance.mHelperInfo.mUserNo),
                cTime.ToTimestamp(), true);

        // 추천친구 디메리트 처리
        else if (GlobalData.Instance.mHelperInfo.mFriendType == cFriendInfo.EFriendType.Recommend
            && Core.Helper != null)
        {
            // The constant is a percentage: a value of 10 becomes 0.1, which is subtracted from
            // each of the STR, DEF, INT, DEX and SPD rates.
            float penaltyValue = cDataUtil.GetConstant("recommend_panelty_value") * 0.01f;
            Core.Helper.status.CustomStatus.STR_RATE -= penaltyValue;
            Core.Helper.status.CustomStatus.DEF_RATE -= penaltyValue;
            Core.Helper.status.CustomStatus.INT_RATE -= penaltyValue;
            Core.Helper.status.CustomStatus.DEX_RATE -= penaltyValue;
            Core.Helper.status.CustomStatus.SPD_RATE -= penaltyValue;
        }

        // Skills are attached after any penalty, for every helper type that has a leader hero.
        if (Core.Helper != null)
            Core.Helper.skillManager.SetSkill(GameData.Instance.mHeroSkills.Gets(Core.Helper.hero_info_no));
    }

    public override IEnumerator LoadMap()
    {
        // Returns without loading when there is no stage or when the stage's map is already
        // View.MapName, so the existing map manager is kept. Otherwise a new cBattleMapManager
        // replaces View.BattleMapManager before the load.
        DataFormStage form = GlobalStageSetting.Instance().GetStage();
        if (form == null)
            yield break;

        string mapName = form.map_name;
        if (mapName == View.MapName)
            yield break;

        // -1 means no background hero; on the three dragon stages the map receives the dragon's
        // ReferenceHeroInfoNo instead. GetLoadMapData repeats the same choice, so the two methods
        // must change together.
        int info_no = -1;
        if (form.stage_info_no == DARK_DRAGON_STAGE)
            info_no = GameData.Instance.mHugeBoss.GetHero(DARK_DRAGON_INFO_NO).ReferenceHeroInfoNo;
        else if (form.stage_info_no == RED_DRAGON_STAGE)
            info_no = GameData.Instance.mHugeBoss.GetHero(RED_DRAGON_INFO_NO).ReferenceHeroInfoNo;
        else if (form.stage_info_no == BLUE_DRAGON_STAGE)
            info_no = GameData.Instance.mHugeBoss.GetHero(BLUE_DRAGON_INFO_NO).ReferenceHeroInfoNo;

        int additionalData = info_no;

        View.BattleMapManager = new cBattleMapManager(Controller);
        yield return View.BattleMapManager.LoadMap(mapName, additionalData);
    }

    public override void GetLoadMapData(ref string mapName, ref int additionalData)
    {
        // Reports the same decision as LoadMap through ref parameters without loading anything. An
        // empty mapName means there is nothing to load, either because no stage is set or because
        // the map is already current. additionalData is still filled when mapName was emptied, and
        // it is -1 for a missing stage or any stage other than the three dragon stages.
        DataFormStage form = GlobalStageSetting.Instance().GetStage();
        if (form == null)
            mapName = string.Empty;
        else
            mapName = form.map_name;

        if (mapName == View.MapName)
            mapName = string.Empty;

        //대천사 스테이지의 경우 배경Hero의 정보를 같이 넘겨줌.
        if (form == null)
            additionalData = -1;
        else if (form.stage_info_no == DARK_DRAGON_STAGE)
            additionalData = GameData.Instance.mHugeBoss.GetHero(DARK_DRAGON_INFO_NO).ReferenceHeroInfoNo;
        else if (form.stage_info_no == RED_DRAGON_STAGE)
            additionalData = GameData.Instance.mHugeBoss.GetHero(RED_DRAGON_INFO_NO).ReferenceHeroInfoNo;
        else if (form.stage_info_no == BLUE_DRAGON_STAGE)
            additionalData = GameData.Instance.mHugeBoss.GetHero(BLUE_DRAGON_INFO_NO).ReferenceHeroInfoNo;
        else
            additionalData = -1;
    }

    /// <summary>
    /// 전투에 필요한 맵 파티클 생성
    /// </summary>
    /// <param name="stage_info_no"></param>
    private void MapEffectCreate(int stage_info_no)
    {
        // Reads the stage effect table for this stage number. A null list ends the method, and an
        // entry whose effect resource cannot be found is skipped without affecting the others.
        List<DataFormStageEffectInfo> effect_list = GameData.Instance.mStageEffectInfo.ToList(stage_info_no);
        if (effect_list == null)
            return;

        for (int i = 0; i < effect_list.Count; ++i)
        {
            GameObject resource = cEffectManager.GetEffect(effect_list[i].effect_name);
            if (resource == null)
                continue;

            // Each table entry gets its own instance, so two entries with the same effect name
            // give two separate objects.
            GameObject effect = (GameObject)GameObject.Instantiate(resource);
            effect.SetActive(true);

            Transform tr = effect.transform;
            // The effect is parented to the map's particle root when one exists and to the scene
            // root otherwise. The local position, rotation and scale below are therefore read in
            // that parent's space.
            tr.parent = View.BattleMapManager.MapParticles == null ? null : View.BattleMapManager.MapParticles.transform;
            tr.localPosition = new Vector3(effect_list[i].pos_x, effect_list[i].pos_y, effect_list[i].pos_z);
            tr.localEulerAngles = new Vector3(effect_list[i].rot_x, effect_list[i].rot_y, effect_list[i].rot_z);
            tr.localScale = new Vector3(effect_list[i].scale_x, effect_list[i].scale_y, effect_list[i].scale_z);
	  		#region	예외처리
        	// Runs after the table's position, rotation and scale have been written.
        	cEffectManager.SetEffectScale(effect);
        	#endregion
        }
    }

    protected override void LoadMapComplete()
    {
        // Creates map particles only when the stage's map name differs from View.MapName at this
        // point; with no stage, nothing is created.
        DataFormStage form = GlobalStageSetting.Instance().GetStage();
        if (form == null)
            return;

        if (form.map_name != View.MapName)
            MapEffectCreate(form.stage_info_no);
    }

    protected override void InitBattle()
    {
        // Experience is cached first, so the rollback and all later gains start from the
        // pre-battle values. Rewards are cleared and the placed reward objects dropped before the
        // start data is read.
        SetStartExp();

        MetaData.ClearBattleReward();

        //전투시작에 배치되었었던 보상용 오브젝트 목록 초기화
        if (View != null)
            View.ClearRewardObjectList();

        // Without start data nothing more is set: battle number, wave count, boost and enemies
        // stay as they were.
        JsonData nextWaveData = LocalDefine.BattleStartData;
        if (nextWaveData != null)
        {
            GlobalData.Instance.BattleNo = (string)nextWaveData["battle_no"];
            GlobalData.Instance.MaxWave = (int)nextWaveData["wave_cnt"];

            if (View != null)
                View.BattleUI.BattleInfo.MakeWaveCountIcon(GlobalData.Instance.MaxWave);

            // boost.exp is stored in tenths: 15 gives 1.5 and 10 gives 1.0; 0 would give 0 and
            // remove all wave experience.
            mBoostExp = (int)nextWaveData["boost"]["exp"] / 10f;

            JsonData reward_info = nextWaveData["reward_info"];
            SetRewardInfo(reward_info);

            // WaveNo must be 0 before SetWaveData, because SetRewardToEnemy inside it picks
            // rewards by the current WaveNo.
            GlobalData.Instance.WaveNo = 0;
            JsonData firstWave = nextWaveData["wave"][GlobalData.Instance.WaveNo];
            SetWaveData(firstWave);
        }
    }

    private void SetRewardInfo(JsonData reward_info)
    {
        // Registers each planned reward as not yet obtained, tagged with its wave number so
        // SetRewardToEnemy can hand each wave's share to enemies. Entries with info_no 0 are
        // skipped, and types other than item and equipment are ignored.
        for (int i = 0; i < reward_info.Count; i++)
        {
            JsonData item = reward_info[i];

            int info_no = (int)item["info_no"];
            if (info_no == 0)
                continue;

            int wave = (int)item["wave_no"];
            int type = (int)item["type"];
            int cnt = (int)item["cnt"];

            if (type == Types.REWARD_TYPE_ITEM)
            {
                MetaData.AddBattleReward(new MetaData.cBattleRewardItem()
                {
                    WaveNo = wave,
                    IsObtain = false,
                    ItemInfoNo = info_no,
                    AddCount = cnt,
                });
            }
            else if (type == Types.REWARD_TYPE_EQUIP)
            {
                // Equipment counts as one piece in the planned list, whatever cnt says.
                MetaData.AddBattleReward(new MetaData.cBattleRewardEquip()
                {
                    WaveNo = wave,
                    IsObtain = false,
                    EquipInfoNo = info_no,
                    AddCount = 1, //장비는 무조건 1개만 올림.
                });
            }
        }
    }

    /// <summary>
    /// Collects the distinct mercenary_info_no values of wave wave_no and every later wave.
    /// SetNextWave passes the already advanced WaveNo: with waves [101,102] and [102,103] and
    /// WaveNo 1 the result is {102,103}, which goes to ClearEnemyActorWithoutHeroInfoNo. These are
    /// the raw numbers from the data, before any dragon swap.
    /// </summary>
    private int[] GetHeroInfoNoWithNextWaveData(int wave_no)
    {
        List<int> info_no = new List<int>();
        JsonData wave_data = LocalDefine.BattleStartData["wave"];

        //wave_no부터 시작하게 한 것은 현재 PoolObject에 적재된 웨이브에 대해서는 제외하기 목적이다. 
        for (int j = wave_no; j < wave_data.Count; ++j)
        {
            JsonData waveData = wave_data[j];

            int[] pos = LocalDefine.PositionIndex;
            JsonData monsters = waveData["monsters"];
            for (int i = 0, count = monsters.Count; i < count; ++i)
            {
                int mercenary_info_no = (int)monsters[i]["mercenary_info_no"];
                if (!info_no.Contains(mercenary_info_no))
                    info_no.Add(mercenary_info_no);
            }
        }

        return info_no.ToArray();
    }

    /// <summary>
    /// wave데이터를 이용해 몬스터 팀을 만들어 냅니다.
    /// </summary>
    /// <param name="nextWaveData"></param>
    private void SetWaveData(JsonData nextWaveData)
    {
        // Builds one wave's enemy heroes into Core.EnemyTeam. With no stage or no monsters key
        // nothing is built and no rewards are attached. Monster entries missing monster_no,
        // mercenary_info_no or slot are skipped one at a time.
        DataFormStage form = GlobalStageSetting.Instance().GetStage();
        if (form == null)
            return;

        int[] positionIndex = LocalDefine.PositionIndex;

        if (!Util.ContainsJsonKey(nextWaveData, "monsters"))
            return;

        // monsters 정보를 없데이트 한다.
        JsonData monsters = nextWaveData["monsters"];
        for(int i = 0, count = monsters.Count; i < count; ++i)
        {
            if (!Util.ContainsJsonKey(monsters[i], new string[] { "monster_no", "mercenary_info_no", "slot"}))
                continue;

            int monster_no = (int)monsters[i]["monster_no"];
            int mercenary_info_no = (int)monsters[i]["mercenary_info_no"];   // 몬스터 캐릭터 번호
            int slot = (int)monsters[i]["slot"];

            double gold = 0;
            // gold is optional, is parsed as a double and defaults to 0; it is stored as the
            // monster's hunt_gold after narrowing to float.
            if (Util.ContainsJsonKey(monsters[i], "gold"))
                gold = Util.ParseDouble(monsters[i]["gold"]);

            //드래곤 대천사 stage일 경우 
            //배경용으로 pool을 채우기 때문에 해당하는 monster가 pool에 적재되야하기 때문에 
            if (form.stage_info_no == DARK_DRAGON_STAGE)
            {
                // The wave's own number is kept in mTempBossInfoNo for GetAddExp before being
                // replaced by the dragon data number.
                mTempBossInfoNo = mercenary_info_no;
                mercenary_info_no = DARK_DRAGON_INFO_NO;
            }
            else if (form.stage_info_no == RED_DRAGON_STAGE)
            {
                mTempBossInfoNo = mercenary_info_no;
                mercenary_info_no = RED_DRAGON_INFO_NO;
            }
            else if (form.stage_info_no == BLUE_DRAGON_STAGE)
            {
                mTempBossInfoNo = mercenary_info_no;
                mercenary_info_no = BLUE_DRAGON_INFO_NO;
            }
            // Hero 생성시 나머지 정보를 업데이트 한다.
            cHeroInfo monster = new cHeroInfo(monster_no, cDataUtil.GetDataFormHero(mercenary_info_no));
            monster.IsEnemy = true;

            // Level and strengthen are optional. They are written before Init and
            // SetDefaultSkillLevel run, so those calls see the wave's values.
            if (Util.ContainsJsonKey(monsters[i], "level"))
                monster.LevelInfo.Level = (int)monsters[i]["level"];

            if (Util.ContainsJsonKey(monsters[i], "strengthen"))
                monster.UpgradeLevelInfo.mCurrStrengthenLevel = (int)monsters[i]["strengthen"];

            monster.Init();
            monster.SetDefaultSkillLevel();

            // The slot picks an entry of LocalDefine.PositionIndex, read as a cell on a
            // three-column grid: 7 gives x = 7 % 3 = 1 and y = 7 / 3 = 2.
            monster.position = new Point2D(positionIndex[slot] % 3, positionIndex[slot] / 3);
            monster.skillManager.SetSkill(GameData.Instance.mHeroSkills.Gets(monster.hero_info_no));
            monster.hunt_gold = (float)gold;

            Core.EnemyTeam.SetHero(monster, false);
        }


        //대천사 스테이지일 경우 기존리스트를 비우고 Mission관련 몬스터를 채운다.
        if (form.stage_info_no == DARK_DRAGON_STAGE
            || form.stage_info_no == RED_DRAGON_STAGE
            || form.stage_info_no == BLUE_DRAGON_STAGE)
        {
            // The boss gauge is switched on only on the three dragon stages, and only when the
            // view, battle UI and raid boss panel are all non-null.
            if (View != null && View.BattleUI != null && View.BattleUI.RaidBossInfo != null)
                View.BattleUI.RaidBossInfo.SetGaugeWithNormalDarkDragon(true);
        }

        // Rewards are attached after the loop, so the enemy list is complete when holders are
        // drawn. NPCs are created again for every wave.
        SetRewardToEnemy();

        if (mMissionManager != null)
            mMissionManager.CreateNPC();
    }

    private void SetRewardToEnemy()
    {
        // Clears earlier holders, then gives each reward of the current wave to an enemy chosen by
        // cBattleRandom. Each draw is independent, so one enemy can carry several rewards. When
        // the wave has no reward, the enemy list is not read.
        MetaData.ClearEnemyReward();

        List<MetaData.cBattleReward> wave_reward = GetCurrentWaveReward(GlobalData.Instance.WaveNo);
        if (wave_reward.Count == 0)
            return;

        List<cHeroInfo> enemyList = Core.EnemyTeam.GetHeroList();
        for (int i = 0; i < wave_reward.Count; i++)
        {
            int r = cBattleRandom.Range(0, enemyList.Count);
            MetaData.SetEnemyReward(enemyList[r].hero_no, wave_reward[i]);
        }
    }

    private List<MetaData.cBattleReward> GetCurrentWaveReward(int currentWaveNo)
    {
        // Filters all battle rewards by WaveNo, keeping the stored order; it returns an empty list
        // when nothing matches.
        List<MetaData.cBattleReward> current_wave_reward = new List<MetaData.cBattleReward>();

        List<MetaData.cBattleReward> reward = MetaData.GetBattleRewards();
        for (int i = 0; i < reward.Count; i++)
        {
            if (reward[i].WaveNo == currentWaveNo)
                current_wave_reward.Add(reward[i]);
        }

        return current_wave_reward;
    }

    protected override void SetMission()
    {
        // The mission manager's command blocking is applied after the base mission setup.
        base.SetMission();

        // 필요한 미션 처리
        mMissionManager.SetBlockCommand();
    }

    /// <summary>
    /// 최초 1회 몬스터가 전부 로드 된 후 스킬이 로드가 전부 된 이후에 호출됨
    /// </summary>
    protected override void MakeEnemyActorComplete()
    {
        //첫 웨이브의 경우 
        //최초 1회만 호출되어야 할 코드들
        if (GlobalData.Instance.WaveNo == 0)
        {
            LoadGlobalResource();

            LoadCustomResource();

            View.LoadRewardObject();
        }

        // Select colliders are rebuilt after every wave's enemies, while the global, custom and
        // reward loads run only on wave 0.
        MakeEnemySelectCollider();
    }

    protected override void LoadCustomResource()
    {
        base.LoadCustomResource();

        DataFormStage form = GlobalStageSetting.Instance().GetStage();
        if (form != null)
        {
            // The mission data is used without a null check, so the stage's mission_info_no has to
            // resolve. Only DeathCounter missions preload a single ballista_count effect.
            DataFormMission missionData = GameData.Instance.mMission.Get(form.mission_info_no);
            //발리스타 미션일 경우 
            //발리스타 UI에 필요한 총탄수 표시를 위한 이펙트 로딩
            if (missionData.mission_type == (int)DataFormMission.EMissionType.DeathCounter)
                _LoadEffectImmediately("ballista_count", 1);
        }
    }

    /// <summary>
    /// Runs once per cleared wave from EnemyTeamDefeat. It advances the wave, adds experience,
    /// shows reward pickup and hands over to the NextWave coroutine.
    /// </summary>
    private void QueryWaveClear()
    {
        //이 호출을 통해 몬스터쪽의 Frozen, Stun, Paralyze 상태에 대해 해제해줌.
        //이렇게 처리하는 최초의 이유는 3웨이브의 몬스터가 2웨이브의 상태를 물려받는 문제때문인데.. 
        //이에 대한 문제가 발생했을 때는 해당부분에서 예외를 넣어주면 됨.
        RemoveFrozenStunParalyzeAdditive(Core.UserTeam);

        // Advancing WaveNo first lets the bounds check pick the next wave. With three waves,
        // clearing index 2 makes WaveNo 3, so no wave is read, nextWaveData stays null and
        // NextWave reports the battle complete.
        GlobalData.Instance.WaveNo++;

        JsonData nextWaveData = null;
        if (GlobalData.Instance.WaveNo < LocalDefine.BattleStartData["wave"].Count)
            nextWaveData = LocalDefine.BattleStartData["wave"][GlobalData.Instance.WaveNo];

        // Experience comes from the enemies still in EnemyTeam, so this must run before
        // SetNextWave clears the team.
        int add_exp = GetAddExp();
        bool is_level_up = MyHeroExpChange(add_exp);

        if (View != null)
            View.GetRewardObject();

        StartCoroutine(NextWave(nextWaveData, is_level_up));
    }

    /// <summary>
    /// Sums floor(huntExp × level × huntExpRate% × stageRate) over the current enemies, where
    /// stageRate is hunt_exp_rate% × mBoostExp. Example: hunt_exp_rate 100 and boost 1.0 give a
    /// stageRate of 1.0, and an enemy with huntExp 20, level 5 and huntExpRate 100 adds
    /// floor(20×5×1×1.0) = 100. Each enemy is floored separately before it is added.
    /// </summary>
    private int GetAddExp()
    {
        DataFormStage stage = GlobalStageSetting.Instance().GetStage();
        float stageRate = stage.hunt_exp_rate * mBoostExp * 0.01f;

        int result = 0;
        List<cHeroInfo> heroList = Core.EnemyTeam.GetHeroList();

        for (int i = 0; i < heroList.Count; i++)
        {
            // Dragon enemies are priced from the hero data of mTempBossInfoNo rather than the
            // dragon data they were built from, still using the enemy's own level.
            if (heroList[i].hero_info_no == DARK_DRAGON_INFO_NO
                || heroList[i].hero_info_no == RED_DRAGON_INFO_NO 
                || heroList[i].hero_info_no == BLUE_DRAGON_INFO_NO)
            {
                DataFormHero bossForm = cDataUtil.GetDataFormHero(mTempBossInfoNo);
                result += Mathf.FloorToInt(bossForm.huntExp * heroList[i].LevelInfo.Level * bossForm.huntExpRate * 0.01f * stageRate);
            }
            else
            {
                result += Mathf.FloorToInt(heroList[i].hero_data.huntExp * heroList[i].LevelInfo.Level * heroList[i].hero_data.huntExpRate * 0.01f * stageRate);
            }
        }

        return result;
    }

    /// <summary>
    /// 내 캐릭터의 변경된 경험치를 처리한다.
    /// </summary>
    /// <returns></returns>
    private bool MyHeroExpChange(JsonData party)
    {
        // Sets each listed hero's experience to the exact value from the mercenary_no and exp
        // pairs instead of adding to it, skipping heroes the user does not own. A level rise is
        // found by comparing Level before and after the write. It then restores HP to maximum,
        // plays the level-up sound and runs the victory pose.
        bool isLevelup = false;

        for (int i = 0; i < party.Count; i++)
        {
            JsonData hero = party[i];
            int hero_no = (int)hero["mercenary_no"];
            int exp = (int)hero["exp"];

            cHeroInfo userHero = GlobalData.Instance.UserInfo.GetHero(hero_no);

            if (userHero == null)
                continue;

            int preLv = userHero.LevelInfo.Level;
            userHero.LevelInfo.Exp = exp;
            int curLv = userHero.LevelInfo.Level;

            cActor actor = cActorManager.Instance.GetActor(userHero);
            if (preLv < curLv)
            {
                SoundHeroLevelUpPlay();
                userHero.status.HP = userHero.status.MAX_HP;
                isLevelup = true;
                actor.Victory(true);
            }

            actor.ActorUI.ShowExpBar(true);
            actor.ActorUI.ShowExpBarWithTime(false, 1f);
            actor.ActorUI.SetExp(exp, false, true);
        }

        return isLevelup;
    }

    /// <summary>
    /// 내 캐릭터의 변경된 경험치를 처리한다.
    /// </summary>
    /// <returns></returns>
    private bool MyHeroExpChange(int add_exp)
    {
        // Adds the same amount to each living Normal-type user hero with a positive hero_no and
        // records those heroes in a six-slot snapshot where empty slots stay -1. Returns true when
        // any of them gained a level.
        bool isLevelup = false;
        int[] preParty = new int[] { -1, -1, -1, -1, -1, -1 };

        List<cHeroInfo> heroList = Core.UserTeam.GetHeroListWithAlive();

        for (int i = 0; i < heroList.Count; i++)
        {
            cHeroInfo userHero = heroList[i];

            if (userHero.HeroType != cHeroInfo.EHeroType.Normal)
                continue;

            if (userHero.hero_no <= 0)
                continue;

            // Turns the grid position into a slot index for the snapshot; a second hero mapping to
            // the same slot overwrites the first.
            int pos = LocalDefine.GetHeroPositionBySequence(userHero.position.x, userHero.position.y);
            preParty[pos] = userHero.hero_no;

            int preLv = userHero.LevelInfo.Level;
            userHero.LevelInfo.Exp = userHero.LevelInfo.Exp + add_exp;
            // Level is read back after Exp is written, so comparing it with preLv shows whether
            // the added amount crossed a level.
            int curLv = userHero.LevelInfo.Level;

            cActor actor = cActorManager.Instance.GetActor(userHero);
            if (preLv < curLv)
            {
                SoundHeroLevelUpPlay();
                userHero.status.HP = userHero.status.MAX_HP;
                isLevelup = true;
                actor.Victory(true);
            }

            // 최대 레벨 달성시 초기화, 다음 사냥허용시 0부터 시작하도록 처리.
            if (!userHero.LevelInfo.IsPossibleLevelUp)
            {
                // Exp is fixed at the value GetHeroExpWithRate gives for the current level and the
                // hero's levelUpExpRate.
                userHero.LevelInfo.Exp = LocalDefine.GetHeroExpWithRate(
                    userHero.LevelInfo.Level, userHero.hero_data.levelUpExpRate);
            }

            actor.ActorUI.ShowExpBar(true);
            actor.ActorUI.ShowExpBarWithTime(false, 1f);
            actor.ActorUI.SetExp(userHero.LevelInfo.Exp, false, true);
        }

        // One snapshot is added per cleared wave, including waves where no hero qualified and all
        // six slots are -1.
        mWavePartyList.Add(preParty);
        return isLevelup;
    }

    private void SoundHeroLevelUpPlay()
    {
        ESoundManager.Instance.Play(1833, false);
    }

    private void SoundEndBattlePlay()
    {
        ESoundManager.Instance.Play(10, false);
    }

    /// <summary>
    /// 다음 웨이브로 넘어가는 프로세스를 진행합니다.
    /// </summary>
    /// <returns></returns>
    private IEnumerator NextWave(JsonData nextWaveData, bool is_level_up)
    {
        // Waits 2.5 seconds after a level-up and 1 second otherwise. A missing next wave, or one
        // without a wave_no key, ends the battle as a win through BattleCompleteCallback.
        // Otherwise stage event 100 + WaveNo plays (102 before the third wave), its heroes are
        // restored, and only then does SetNextWave run.
        if (is_level_up)
            yield return new WaitForSeconds(1.5f);
        yield return new WaitForSeconds(1f);

        if (nextWaveData == null || !((IDictionary)nextWaveData).Contains("wave_no"))
        {
            QueryBattleComplete(true, new QueryDelegate(BattleCompleteCallback));
        }
        else
        {
            int event_time = 100 + GlobalData.Instance.WaveNo;
            PlayStageEvent(event_time, delegate
            {
                StartCoroutine(RestoreStageEventHero(event_time, delegate
                {
                    StartCoroutine(SetNextWave(nextWaveData));
                }));
            });
        }
    }

    /// <summary>
    /// Fade and forward run take 0.25 seconds, followed by two pauses of 0.08 seconds around the
    /// immediate fade-out, about 0.41 seconds in all before the enemies are swapped.
    /// </summary>
    private IEnumerator SetNextWave(JsonData nextWaveData)
    {
        float time = 0.25f;
        cFader.FadeOutNextWaveUI(time, false);
        HeroRunForward();

        yield return new WaitForSeconds(time);

        yield return new WaitForSeconds(0.08f);
        cFader.FadeOutImmediate();

        yield return new WaitForSeconds(0.08f);

        List<cHeroInfo> enemyHero = Core.EnemyTeam.GetHeroList();
        // Old enemies' commands are removed before ClearHeros, while the team can still list them.
        for (int i = 0; i < enemyHero.Count; ++i)
            Core.BattleCommandManager.RemoveHeroCommand(enemyHero[i]);

        Core.EnemyTeam.ClearHeros();

        // WaveNo already points at the next wave, so the list passed to
        // ClearEnemyActorWithoutHeroInfoNo covers the wave about to be built and every later one.
        int[] wave_hero_info_no = GetHeroInfoNoWithNextWaveData(GlobalData.Instance.WaveNo);
        cActorManager.Instance.ClearEnemyActorWithoutHeroInfoNo(false, wave_hero_info_no);

        // The new enemies are built only after the old ones are gone, then loaded and started by
        // LoadEnemyAndStartBattle.
        SetWaveData(nextWaveData);
        StartCoroutine(LoadEnemyAndStartBattle());
    }
    
    public void QueryBattleComplete(bool isWin, QueryDelegate callback)
    {
        // Stores the callback for ResultBattleComplete. An active macro stays on only after a win.
        // The user team's ignore-dead count is reverted before the request is sent.
        mBattleCompleteCallback = callback;

        if (cMacroAutoPlay.Instance.mbEnabled)
            cMacroAutoPlay.Instance.mbEnabled = isWin;

        if (Core != null) Core.UserTeam.RevertIgnoreDeadCount();
        
        QueryBattleComplete(isWin);
    }
    
    public override void QueryBattleComplete(bool isWin)
    {
            // In this loader every completion, win or loss, goes through the normal-stage request.
            QueryBattleCompleteNormal(isWin);
    }

    /// <summary>
    /// Set by QueryBattleComplete(bool, QueryDelegate) and called by ResultBattleComplete with the
    /// reply JSON on a 200 status.
    /// </summary>
    private QueryDelegate mBattleCompleteCallback;
    /// <summary>
    /// Set by QueryFriendBossCreate and called with null once creation, or the raid info queries
    /// that follow it, have finished.
    /// </summary>
    private QueryDelegate mFriendBossCreateCallback;

    private bool IsDailyDungeon()
    {
        // True for both daily stages and gold-and-experience dungeons. For these a special field
        // refresh is also sent, and a win goes through WinBattleDaily.
        DataFormStage form = GlobalStageSetting.Instance().GetStage();
        return (form.type == Types._dSTAGE_TYPE_DAILY || form.type == Types._dSTAGE_TYPE_GOLD_AND_EXP_DUNGEON);
    }

    private void QueryBattleCompleteNormal(bool isWin)
    {
        // The screen is locked for the network and unlocked in OnFinish whatever the outcome. The
        // request sends the battle number, 1 or 0 for win or loss, elapsed time truncated to an
        // int, the rank (0 on a loss) and the per-wave formation snapshots, with forced retry.
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = delegate(bool is_success)
        {
            ScreenLock.Instance.UnLock();
        };

        Protocol.BattleCompleteNormal(GlobalData.Instance.BattleNo, isWin ? 1 : 0, (int)cBattleTimer.ElapseTime,
            isWin ? GetClearRank() : 0, mWavePartyList.ToArray(), new tNetworkReceiver(this, ResultBattleComplete, cNetworkManager.ERetryType.ForceRetry));

        if (IsDailyDungeon())
            Protocol.SpecialFieldData(new tNetworkReceiver(this, ResultSpecialFieldData, cNetworkManager.ERetryType.ForceRetry));
    }

    private int GetClearRank()
    {
        // Rank by deaths: no deaths give 3, exactly one gives 2, two or more give 1.
        if (GlobalData.Instance.DamageInfo.DeadCount == 0)
            return 3;
        else if (GlobalData.Instance.DamageInfo.DeadCount == 1)
            return 2;
        return 1;
    }

    private void ResultBattleComplete(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        // Elite-stage retry data is deleted before the status is checked, so it is removed whether
        // or not the request succeeded.
        DataFormStage form = GlobalStageSetting.Instance().GetStage();
        if (form != null && LocalDefine.IsEliteStage(form.type))
            cCustomRetryData.Instance.DeleteBattleData();

        int status = res.Status;
        // A global error ends the step at once. Status 402 shows a popup whose OK reports failure
        // and then loads the lobby, and any other error only reports failure after OK. The
        // completion callback never runs on these paths.
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            if (status == 402)
            {
                Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                    DataString.GetNetErrMsg(res), Popup.Type.OK
                ).clickOk = delegate
                {
                    next_step_callback(0);
                    SceneChanger.LoadLevel("Lobby");
                };       
            }
            else
            {
                Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                    DataString.GetNetErrMsg(res), Popup.Type.OK
                ).clickOk = delegate { next_step_callback(0); };
            }
            return;
        }

        // Only a 200 reply clears the wave snapshots and the cached start experience; once the
        // cache is empty, RollbackHeroExp on destroy leaves the gained experience in place.
        mWavePartyList.Clear();
        mOriginalExp.Clear();

        JsonData json_result = res.ResultJson;

        // The stored callback runs before field clear counts are updated and before this step
        // reports success with 1.
        if (mBattleCompleteCallback != null)
            mBattleCompleteCallback(json_result);

        GlobalData.Instance.UserInfo.FieldClearCountRewardInfo.UpdateFieldClearCountRewardInfoByCount(cFieldData.lastFieldNo, json_result);

        next_step_callback(1);
    }

    private void ResultSpecialFieldData(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        // On success the field list and the special field summary are both rebuilt from the same
        // reply.
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                DataString.GetNetErrMsg(res), Popup.Type.OK
            ).clickOk = delegate { next_step_callback(0); };
            return;
        }

        JsonData result_json = res.ResultJson;
        MetaData.SetSpecialFieldDataList(result_json["fields"]);
        GlobalData.Instance.SpecialField.Build(result_json);

        next_step_callback(1);
    }

    /// <summary>
    /// CurrentRaid is cleared first so that OnFinish can tell whether ResultFriendBossCreate stored
    /// a raid. With a raid, GetFriendBossInfo fetches its details before the callback runs; without
    /// one, or on failure, the callback runs at once with null. The world number comes from the
    /// stage's field.
    /// </summary>
    private void QueryFriendBossCreate(QueryDelegate callback)
    {
        GlobalData.Instance.RaidInfo.CurrentRaid = null;
        mFriendBossCreateCallback = callback;
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = delegate(bool is_success)
        {
            ScreenLock.Instance.UnLock();

            if (is_success)
            {
                if (GlobalData.Instance.RaidInfo.CurrentRaid != null)
                    GetFriendBossInfo();
                else if (mFriendBossCreateCallback != null)
                    mFriendBossCreateCallback(null);
            }
            else
            {
                if (mFriendBossCreateCallback != null)
                    mFriendBossCreateCallback(null);
            }
        };
        DataFormStage stage = GlobalStageSetting.Instance().GetStage();
        Protocol.FriendBossCreate(stage.map_name, GameData.Instance.mField.Get(stage.field_info_no).worldNo, stage.stage_info_no,
            new tNetworkReceiver(this, ResultFriendBossCreate, cNetworkManager.ERetryType.NoRetry));
    }

    private void ResultFriendBossCreate(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            // 403, 405 and 406 are reported with 1 but store no raid, so OnFinish finds
            // CurrentRaid null and goes straight to the callback.
            if (status == 403 || status == 405 || status == 406)
            {
                next_step_callback(1);
                return;
            }
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            // Other errors show a popup whose OK reports failure and returns to the previous
            // scene.
            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                DataString.GetNetErrMsg(res), Popup.Type.OK
            ).clickOk = delegate
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
            };
            return;
        }

        JsonData result_json = res.ResultJson;
        cRaidBossInfo raid = new cRaidBossInfo();
        raid.raid_boss_seq = (int)result_json["raid_boss_seq"];
        raid.owner_user_no = (int)result_json["owner_user_no"];

        GlobalData.Instance.RaidInfo.CurrentRaid = raid;

        next_step_callback(1);
    }

    /// <summary>
    /// Queues the raid boss info and the user's rank for the raid just created, both with forced
    /// retry, and replaces OnFinish so the stored callback runs afterwards with null either way. On
    /// failure CurrentRaid is reset to null, so the win popup is not flagged as a friend raid.
    /// </summary>
    private void GetFriendBossInfo()
    {
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = delegate(bool is_success)
        {
            ScreenLock.Instance.UnLock();

            if (is_success)
            {
                if (mFriendBossCreateCallback != null)
                    mFriendBossCreateCallback(null);
            }
            else
            {
                GlobalData.Instance.RaidInfo.CurrentRaid = null;
                if (mFriendBossCreateCallback != null)
                    mFriendBossCreateCallback(null);
            }
        };
        Protocol.RaidBossInfo(GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq,
            new tNetworkReceiver(this, ResultRaidBossInfo, cNetworkManager.ERetryType.ForceRetry));
        Protocol.RaidBossMyRank(GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq,
            new tNetworkReceiver(this, ResultRaidBossMyRank, cNetworkManager.ERetryType.ForceRetry));
    }

    private void ResultRaidBossInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        // InitRaid runs before the status check, so it runs on failure as well. On success, the
        // raid built from the full reply replaces the one holding only the sequence and owner.
        GlobalData.Instance.RaidInfo.InitRaid();

        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
            DataString.GetNetErrMsg(res), Popup.Type.OK
            ).clickOk = delegate
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
            };
            return;
        }

        JsonData result_json = res.ResultJson;
        cRaidBossInfo raid = new cRaidBossInfo();
        raid.Build(result_json);

        GlobalData.Instance.RaidInfo.CurrentRaid = raid;
        next_step_callback(1);
    }

    private void ResultRaidBossMyRank(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
            DataString.GetNetErrMsg(res), Popup.Type.OK
            ).clickOk = delegate
            {
                next_step_callback(0);
                SceneChanger.LoadLevelPrev();
            };
            return;
        }

        JsonData result_json = res.ResultJson;

        // The rank list is replaced with a new empty list before parsing, so a reply without a
        // rank key leaves it empty.
        GlobalData.Instance.RaidInfo.MyRankList = new List<cBattleRankInfo>();
        if (((IDictionary)result_json).Contains("rank"))
        {
            JsonData rankList = result_json["rank"];
            for (int i = 0; i < rankList.Count; i++)
            {
                cBattleRankInfo rank = new cBattleRankInfoWithRaid();
                rank.Build(rankList[i]);
                GlobalData.Instance.RaidInfo.MyRankList.Add(rank);
            }
        }

        GlobalData.Instance.RaidInfo.MyBossRaidRank.Build(result_json);
        next_step_callback(1);
    }

    private void CardChoice(cCardSelectInfo[] select_card_info, int ticket_no, CardSelectResultDelegate close_callback)
    {
        // Reports 0 flips without a popup when the ticket number is negative or when the first
        // card offers neither a hero nor gold. Otherwise it reads three cards from
        // select_card_info, which therefore needs at least three entries, and passes mPreStar, the
        // star count from before the server update.
        if (ticket_no < 0 || (select_card_info[0].mercenary_info_no <= 0 && select_card_info[0].gold <= 0))
        {
            if (close_callback != null)
                close_callback(0);
            return;
        }

        cUIMissionCardChoice.cCardData left_card = cUIMissionCardChoice.cCardData.GetCardData(select_card_info[0]);
        cUIMissionCardChoice.cCardData mid_card = cUIMissionCardChoice.cCardData.GetCardData(select_card_info[1]);
        cUIMissionCardChoice.cCardData right_card = cUIMissionCardChoice.cCardData.GetCardData(select_card_info[2]);

        GameObject prefab
            = LocalDefine.GetPopupPrefab("Popup_Result_Card_Choice");

        GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

        cUIMissionCardChoice ui = obj.GetComponent<cUIMissionCardChoice>();
        ui.SetData(left_card, mid_card, right_card, ticket_no, mPreStar);
        // The flip count is read from the popup when it closes; CardAutoSelect is given 10.
        ui.closedCallback = delegate { close_callback(ui.GetFlipCount()); };
        ui.CardAutoSelect(10f);
    }

    private IEnumerator WinBattleMotion()
    {
        // Clears effects on both teams. Then, for each living user hero, it clears additives,
        // plays the victory pose, completes every cPoolObject under the actor, hides its UI and
        // pops its shader with 0. The coroutine ends only when the BattleEnd center text reports
        // that it has finished, so callers chained through CoroutineWithCallback wait for it.
        Core.UserTeam.ClearEffect();
        Core.EnemyTeam.ClearEffect();

        List<cHeroInfo> heros = Controller.Core.UserTeam.GetHeroList();
        for (int i = 0; i < heros.Count; i++)
        {
            if (heros[i].IsDead)
                continue;

            heros[i].HeroAdditiveManager.Clear();

            cActor actor = cActorManager.Instance.GetActor(heros[i]);
            actor.Victory(false);

            cPoolObject[] timers = actor.gameObject.GetComponentsInChildren<cPoolObject>();

            for (int j = 0; j < timers.Length; ++j)
                timers[j].Complete();

            // actor UI를 비활성화 한다.
            actor.ShowUI(false);
            actor.PopShaderSetNo(0);
        }

        bool is_finished = false;
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.BattleEnd, 0f, delegate
        {
            is_finished = true;
        });

        SoundEndBattlePlay();

        while (!is_finished)
            yield return 0;
    }

    private void WinBattle(int rank, int myStar, int hunt_gold, int getExp, int first_perfect_clear, cCardSelectInfo[] card_info, int flip_count, int prev_vip_level, int current_vip_level)
    {
        StartCoroutine(_WinBattle(rank, myStar, hunt_gold, getExp, first_perfect_clear, card_info, flip_count, prev_vip_level, current_vip_level));
    }

    private IEnumerator _WinBattle(int rank, int myStar, int hunt_gold, int getExp, int first_perfect_clear, cCardSelectInfo[] card_info, int flip_count, int prev_vip_level, int current_vip_level)
    {
        // The result popup is created, filled and deactivated inside the leader camera callback,
        // then activated only after _LeaderCamera returns. A non-null CurrentRaid marks the win as
        // a friend boss raid.
        GameObject popupObj = null;
        yield return StartCoroutine(_LeaderCamera(Controller.Core.UserTeam, true, delegate
        {
            bool isFriendBossRaid = GlobalData.Instance.RaidInfo.CurrentRaid != null;
            GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ResultWin_New_New");
            popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
            cUIMissionSuccessPopupNew popup = popupObj.GetComponent<cUIMissionSuccessPopupNew>();

            popup.SetData((int)cBattleTimer.ElapseTime, getExp, hunt_gold, rank, first_perfect_clear, card_info, flip_count, prev_vip_level, current_vip_level);
            popup.SetFriendRaidData(isFriendBossRaid);
            popupObj.SetActive(false);
        }, false));

        popupObj.SetActive(true);
    }

    private void LoseBattle()
    {
        // Shown from BattleCompleteCallback when the reply's type is 0.
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ResultLose_New");
        GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
    }

    public override IEnumerator UserTeamDefeat()
    {
        // Pauses the battle timer and waits as long as the mission manager's defeat handling
        // returns before showing the loss popup; the macro and macro mode are switched off.
        cBattleTimer.Pause();
        float wait_time = mMissionManager.UserTeamDefeat();
        yield return new WaitForSeconds(wait_time);
        //앱스토리 타입: 미션 패배 시 출력
        TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.MissionFail);

        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ResultLose_New");
        cMacroAutoPlay.Instance.mbEnabled = false;
        Controller.MacroMode = false;

        GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

        cUIMissionFailPopup ui = obj.GetComponent<cUIMissionFailPopup>();
        // Giving up reports a loss to the server and, when the reply arrives, loads the scene the
        // popup names.
        ui.BattleCompleteCallback = delegate
        {
            QueryBattleComplete(false, delegate
            {
                SceneChanger.LoadLevel(ui.NextSceneName);
            });
        };
        // Continuing takes two steps: OK sets closedCallback, and the revive runs only when the
        // popup closes. It unlocks the screen and speed, revives the team, waits until
        // Core.IsRevive is false, lets the mission manager continue, then restarts the timer and
        // returns the core to Normal.
        ui.clickOk = delegate
        {
            ui.closedCallback = delegate
            {
                ScreenLock.Instance.UnLock();
                cBattleTimer.LockSpeed = false;
                cBattleTimer.SetSpeedOnly(cBattleTimer.Speed);
                Core.UserTeam.ReviveAll();

                StartCoroutine(CoroutineManager.CoroutineWithCallback(Controller, WaitRevive(), delegate
                {
                    mMissionManager.ContinueGame(delegate
                    {
                        cBattleTimer.Start();
                        Core.SetState(cBattleCoreBase.EState.Normal);
                    });
                }));
            };
        };
    }

    private IEnumerator WaitRevive()
    {
        // Yields once per frame while the core is reviving.
        while (Core.IsRevive)
            yield return 0;
    }


    public override IEnumerator EnemyTeamDefeat()
    {
        // The mission manager handles the defeat first and the timer is paused; after 0.2 seconds
        // the wave-clear flow adds experience and moves on.
        mMissionManager.EnemyTeamDefeat();
        cBattleTimer.Pause();
        yield return new WaitForSeconds(0.2f);
        QueryWaveClear();
    }

    public override bool IsUserTeamDefeat()
    {
        // Both defeat checks are decided entirely by the mission manager.
        return mMissionManager.IsUserTeamDefeat();
    }

    public override bool IsEnemyTeamDefeat()
    {
        return mMissionManager.IsEnemyTeamDefeat();
    }

    protected override void SetCustomUI()
    {
        // Shows the wave counter one-based, for example WaveNo 0 of 3 displays as 1 of 3, for
        // every mission type except Defence; with no stage nothing is set.
        DataFormStage form = GlobalStageSetting.Instance().GetStage();
        if(form != null)
        {
            DataFormMission missionData = GameData.Instance.mMission.Get(form.mission_info_no);
            //발리스타 미션이 아닌 경우 기존 흐름처럼 웨이브 처리
            if(missionData.mission_type != (int)DataFormMission.EMissionType.Defence)
                View.BattleUI.BattleInfo.SetWave(GlobalData.Instance.WaveNo + 1, GlobalData.Instance.MaxWave);
        }
    }

    /// <summary>
    /// 전투시나리오 이벤트 리소스를 로딩
    /// </summary>
    public override void LoadStageEvent()
    {
        // Loads the full scenario when isShowScenario is set and only the mission events
        // otherwise. PreLoad runs even without a stage, and the manager is stored in
        // mStageEventManager.
        DataFormStage form = GlobalStageSetting.Instance().GetStage();
        
        cStageEventManager manager = new cStageEventManager();
        manager.SetCore(Core);

        if (GlobalData.Instance.isShowScenario)
        {
            if (form != null)
                manager.Load(form.stage_event_no);
        }
        else
        {
            if (form != null)
                manager.LoadMission(form.stage_event_no);
        }

        manager.PreLoad();

        mStageEventManager = manager;
    }

    public override void UpdateHero(cHeroInfo hero)
    {
        mMissionManager.UpdateHero(hero);
    }

    public override void UpdateHeroSP(cHeroInfo hero)
    {
        // In SkillBlock missions a user hero flagged IsBlockSkill has SP set to 0 on each update
        // it gets; enemies and other mission types are untouched.
        if (!hero.IsEnemy)
        {
            DataFormStage stage_form = GlobalStageSetting.Instance().GetStage();
            if (stage_form != null)
            {
                DataFormMission missionData = GameData.Instance.mMission.Get(stage_form.mission_info_no);
                if (missionData.mission_type == (int)DataFormMission.EMissionType.SkillBlock)
                {
                    if(hero.IsBlockSkill)
                        hero.status.SP = 0f;
                }
            }
        }
    }

    public override void UpdateHeroBP(cHeroInfo hero)
    {
        // Same rule as UpdateHeroSP, applied to BP.
        if (!hero.IsEnemy)
        {
            DataFormStage stage_form = GlobalStageSetting.Instance().GetStage();
            if (stage_form != null)
            {
                DataFormMission missionData = GameData.Instance.mMission.Get(stage_form.mission_info_no);
                if (missionData.mission_type == (int)DataFormMission.EMissionType.SkillBlock)
                {
                    if (hero.IsBlockSkill)
                        hero.status.BP = 0f;
                }
            }
        }
    }

    public override void UpdateHeroAP(cHeroInfo hero)
    {
        if (!hero.IsEnemy)
        {
            DataFormStage stage_form = GlobalStageSetting.Instance().GetStage();
            if (stage_form != null)
            {
                DataFormMission missionData = GameData.Instance.mMission.Get(stage_form.mission_info_no);
                if (missionData.mission_type == (int)DataFormMission.EMissionType.SkillBlock)
                {
                }
            }
        }
    }

    public override void StageStart(StageStartDelegate callback)
    {
        // Runs the mission manager's wave setup, then stage start, then the start effect, each
        // inside the previous callback, and calls the caller's callback last.
        mMissionManager.NextWave(delegate
        {
            mMissionManager.StageStart(delegate
            {
                mMissionManager.ShowStartEffect(delegate
                {
                    if (callback != null)
                        callback();
                });
            });
        });
    }

    public override void NextWave(StageStartDelegate callback)
    {
        // Later waves show a center text chosen by Core.IsBossWave between the mission's wave
        // setup and the start effect.
        mMissionManager.NextWave(delegate
        {
            cUIBattleMain.ECenterTextKey key = Core.IsBossWave() ?
                cUIBattleMain.ECenterTextKey.BossBattle : cUIBattleMain.ECenterTextKey.NextBattle;
            View.BattleUI.ShowCenterText(key, 0f, delegate
            {
                mMissionManager.ShowStartEffect(delegate
                {
                    if (callback != null)
                        callback();
                });
            });
        });
    }

    private void BattleCompleteCallback(JsonData battle_complete_data)
    {
        // Marks the stage cleared and hides additive icons on each actor of both teams. It then
        // acts on the reply's type: 1 is a win (daily or normal), 0 is a loss, and any other value
        // returns to the lobby.
        cFieldData field_data = GlobalData.Instance.UserInfo.mField;
        field_data.AddClearStage(GlobalStageSetting.Instance().GetStage().stage_info_no);

        List<cHeroInfo> heroList = View.BattleController.Core.UserTeam.GetHeroList();
        cActor actor;
        for (int i = 0; i < heroList.Count; i++)
        {
            actor = cActorManager.Instance.GetActor(heroList[i]);
            if (actor == null)
                continue;

            actor.ActorUI.ShowAddtiveIcon(false);
        }

        heroList = View.BattleController.Core.EnemyTeam.GetHeroList();
        for (int i = 0; i < heroList.Count; i++)
        {
            actor = cActorManager.Instance.GetActor(heroList[i]);
            // Enemy actors are also skipped when they have no ActorUI.
            if (actor == null || actor.ActorUI == null)
                continue;

            actor.ActorUI.ShowAddtiveIcon(false);
        }

        int status = (int)battle_complete_data["type"];
        if (status == 1)
        {
            if (IsDailyDungeon())
                WinBattleDaily(battle_complete_data);
            else
                WinBattleNormal(battle_complete_data);
        }
        else if (status == 0)
        {
            LoseBattle();
        }
        else
        {
            Controller.GotoLobby();
        }
    }

    private void WinBattleNormal(JsonData battle_complete_data)
    {
        // Writes the whole win reply into local state before any presentation: wave rewards, card
        // choices, VIP level, first-clear items and reward, lord level and experience, gold,
        // stars, AP and honor. It then plays stage event 99 and the win motion, and finally shows
        // the result popup, in one branch only after a friend boss query.
        cCardSelectInfo[] select_card_info = null;

        //보상 받아오기
        JsonData reward_info = battle_complete_data["reward_info"];
        WinBattleForReward(reward_info);

        //보상에 대한 카드 선택지 받기(기존에 티켓만 받게 되있었는데 카드쪽이랑 겹쳐서 이렇게 처리하는 것으로 변경함)
        string ticket_no = WinBattleForTicketNo(battle_complete_data);
        // The ticket is a string, and the reply may carry the literal text null, which counts as
        // no ticket.
        if (ticket_no != null && ticket_no != "null")
            select_card_info = WinBattleForCardSelect(battle_complete_data);

        int rank = (int)battle_complete_data["clear_rank"];
        //퍼팩트 클리어 보상 여부를 가져온다.
        int first_perfect_clear = (int)battle_complete_data["first_perfect_clear"];

        int level = (int)battle_complete_data["hero_level"];
        int exp = (int)battle_complete_data["hero_exp"];
        int hunt_gold = (int)battle_complete_data["hunt_gold"];

        //추가적인 Vip 레벨의 갱신처리가 있을 경우 적용함
        bool is_vip_level_up = false;
        // Without a vip_level key both values stay at the current level and no VIP step runs. With
        // current 3 and reply 4, the new level is stored and the forced clear count is fetched
        // before the popup.
        int prev_vip_level = cVIPManager.Instance.GetMyVipLevel();
        int current_vip_level = cVIPManager.Instance.GetMyVipLevel();
        if (((IDictionary)battle_complete_data).Contains("vip_level"))
        {
            current_vip_level = (int)battle_complete_data["vip_level"];
            prev_vip_level = cVIPManager.Instance.GetMyVipLevel();
            is_vip_level_up = prev_vip_level < current_vip_level;

            if (is_vip_level_up)
                cVIPManager.Instance.SetMyVipLevel(current_vip_level);
        }

        List<cItemInfo> itemlist = new List<cItemInfo>();

        JsonData first_clear_reward = battle_complete_data["first_clear_reward"];
        if (((IDictionary)first_clear_reward).Contains("receive_item_info_list"))
        {
            JsonData dataItemList = first_clear_reward["receive_item_info_list"];
            for (int i = 0; i < dataItemList.Count; ++i)
            {
                JsonData item = dataItemList[i];
                int item_no = 0;
                // item_no defaults to 0 and is_open to 1. Only entries with is_open 0 and a
                // non-zero item_no are added to the inventory here, but every entry is listed for
                // display.
                if (((IDictionary)item).Contains("item_no"))
                    item_no = (int)item["item_no"];
                int item_info_no = (int)item["item_info_no"];
                int item_cnt = (int)item["item_cnt"];

                int is_open = 1;
                if (((IDictionary)item).Contains("is_open"))
                    is_open = (int)item["is_open"];

                if (is_open == 0 && item_no != 0)
                    GlobalData.Instance.UserInfo.AddItemAddCount(item_no, item_info_no, item_cnt);

                cItemInfo itemInfo = new cItemInfo(item_no, item_info_no, true);
                itemInfo.mCount = item_cnt;
                itemlist.Add(itemInfo);
            }
            MetaData.mMissionFieldClearReward.mItemList = itemlist;
        }

        if (battle_complete_data.ContainKey("first_clear_reward_info"))
            SetFirstClearRewardInfo(battle_complete_data["first_clear_reward_info"]);

        LocalDefine.SetHeroMaxLevelRewardInfoList(battle_complete_data);

        cUserInfo myInfo = GlobalData.Instance.UserInfo;
        cLordInfo lordInfo = GlobalData.Instance.LordInfo;

        // Gained lord experience is computed before lordInfo.Exp is overwritten: a reply of 1500
        // against a local 1200 gives 300.
        int getExp = exp - lordInfo.Exp;

        // A non-empty first-clear item list saves the stage number per world. When the next stage
        // lies in another field, that field is flagged as new mission content.
        if (itemlist.Count > 0)
        {
            DataFormStage stage = GlobalStageSetting.Instance().GetStage();
            int worldNo = GameData.Instance.mField.Get(stage.field_info_no).worldNo;
            cCustomPrefs.SetInt(PlayerPrefsString.GetFirstStageClear(worldNo), stage.stage_info_no, true);
            if (stage.field_info_no != stage.next_field_info_no)
            {
                cNavNewContentManager.SetMissionNewMapOpen(stage.next_field_info_no, true);
                cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Mission);
            }
        }

        // These keys are read without checks, so first_clear_reward must carry every one of them.
        int current_gold = (int)first_clear_reward["current_gold"];
        int add_gold = (int)first_clear_reward["add_gold"];
        int current_star = (int)first_clear_reward["current_star"];
        int add_star = (int)first_clear_reward["add_star"];
        int current_ap = (int)first_clear_reward["current_ap"];
        int ap_charge_dt = (int)first_clear_reward["ap_charge_dt"];
        int add_ap = (int)first_clear_reward["add_ap"];
        int max_ap = (int)first_clear_reward["max_ap"];
        int current_honor = (int)first_clear_reward["current_honor"];
        int add_honor = (int)first_clear_reward["add_honor"];
        int honor_item_no = (int)first_clear_reward["honor_item_no"];
        int search_bonus_item_info_no = (int)first_clear_reward["search_bonus_item_info_no"];
        int search_bonus_item_cnt = (int)first_clear_reward["search_bonus_item_cnt"];

        //미션 클리어 보상 정보 저장(이건 어디서도 한꺼번에 체크해서 보여줘야하기때문에 따로 처리함)
        MetaData.mMissionFieldClearReward.setDataItem(first_clear_reward);

        // mPreStar keeps the old star count before mStar takes the server value.
        mPreStar = myInfo.mStar;

        int preLv = lordInfo.Level;

        lordInfo.Level = level;
        lordInfo.Exp = exp;
        myInfo.mGold = current_gold;
        myInfo.mStar = current_star;
        myInfo.mAp = current_ap;
        myInfo.mApUpdateTime = ap_charge_dt;
        myInfo.mApMax = max_ap;
        myInfo.AddItem(honor_item_no, 10601, current_honor);

        // Each lord level gained adds one talent point: going from level 10 to 12 adds 2.
        if (preLv < level)
            myInfo.TalentSectionManager.TotalPoint += (level - preLv);

        cFieldData field_data = myInfo.mField;
        field_data.AddClearStage(GlobalStageSetting.Instance().GetStage().stage_info_no);
        // 친구 보스 처리
        int clear_stage_no = cDataUtil.GetConstant("friend_raid_boss_no_show");
        DataFormStage stage_info = GlobalStageSetting.Instance().GetStage();

        // Friend boss creation is skipped for stages numbered at or below the
        // friend_raid_boss_no_show constant and for worlds without an appearing boss; only the
        // other branch queries the server before the win flow.
        if (GlobalStageSetting.Instance().GetStage().stage_info_no <= clear_stage_no
            || !IsExistFriendBoss(GameData.Instance.mField.Get(stage_info.field_info_no).worldNo))
        {
            int event_time = 99;
            PlayStageEvent(event_time, delegate
            {
                StartCoroutine(RestoreStageEventHero(event_time, delegate
                {
                    StartCoroutine(CoroutineManager.CoroutineWithCallback(this, WinBattleMotion(), delegate
                    {
                        // Vibration is on by default: a missing preference counts as 1.
                        if (cCustomPrefs.GetInt(PlayerPrefsString.GetBattleVibrate(), 1) == 1)
                            Handheld.Vibrate();

                        if (is_vip_level_up)
                        {
                            QueryGetForcedClearStageCount(delegate
                            {
                                WinBattle(rank, myInfo.mStar, hunt_gold, getExp, first_perfect_clear, select_card_info, 1, prev_vip_level, current_vip_level);
                            });
                        }
                        else
                            WinBattle(rank, myInfo.mStar, hunt_gold, getExp, first_perfect_clear, select_card_info, 1, prev_vip_level, current_vip_level);
                    }));
                }));
            });
        }
        else
        {
            // The friend boss branch runs the same win flow after creation finishes, whatever the
            // outcome, but without the vibration step.
            QueryFriendBossCreate(delegate(JsonData boss_create_data)
            {
                int event_time = 99;
                PlayStageEvent(event_time, delegate
                {
                    StartCoroutine(RestoreStageEventHero(event_time, delegate
                    {
                        StartCoroutine(CoroutineManager.CoroutineWithCallback(this, WinBattleMotion(), delegate
                        {
                            if (is_vip_level_up)
                            {
                                QueryGetForcedClearStageCount(delegate
                                {
                                    WinBattle(rank, current_star, hunt_gold, getExp, first_perfect_clear, select_card_info, 1, prev_vip_level, current_vip_level);
                                });
                            }
                            else
                                WinBattle(rank, current_star, hunt_gold, getExp, first_perfect_clear, select_card_info, 1, prev_vip_level, current_vip_level);
                        }));
                    }));
                });
            });
        }            
    }

    /// <summary>
    /// 강제 클리어 남은 카운드 체크
    /// </summary>
    public void QueryGetForcedClearStageCount(cStageEventManager.FinishDelegte finish_callback)
    {
        // finish_callback runs from OnFinish whether or not the request succeeded, so the win
        // popup still follows.
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = delegate(bool is_success)
        {
            ScreenLock.Instance.UnLock();
            if (finish_callback != null)
                finish_callback();
        };
        Protocol.DungeonForceClearInfo(new tNetworkReceiver(this, ResultGetForceClearInfo, cNetworkManager.ERetryType.ForceRetry));
    }

    private void ResultGetForceClearInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        // Any non-200 status ends the step with 0 and shows no popup; success rebuilds
        // ForceClearInfo from the reply.
        int status = res.Status;
        if (status != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }

            next_step_callback(0);
            return;
        }

        GlobalData.Instance.UserInfo.ForceClearInfo.Build(res.ResultJson);
        next_step_callback(1);
    }

    private void WinBattleDaily(JsonData battle_complete_data)
    {
        // Handles the reply like WinBattleNormal but without the VIP step, friend boss check,
        // first-stage preferences or vibration. It adds a first-clear hero, a reward hero and one
        // daily play count. The popup gets 0 flips and the same VIP level as before and after.
        cCardSelectInfo[] select_card_info = null;

        //보상 받아오기
        JsonData reward_info = battle_complete_data["reward_info"];
        WinBattleForReward(reward_info);

        //보상에 대한 카드 선택지 받기(기존에 티켓만 받게 되있었는데 카드쪽이랑 겹쳐서 이렇게 처리하는 것으로 변경함)
        string ticket_no = WinBattleForTicketNo(battle_complete_data);
        if (ticket_no != null && ticket_no != "null")
            select_card_info = WinBattleForCardSelect(battle_complete_data);

        int rank = (int)battle_complete_data["clear_rank"];
        //퍼팩트 클리어 보상 여부를 가져온다.
        int first_perfect_clear = (int)battle_complete_data["first_perfect_clear"];

        int level = (int)battle_complete_data["hero_level"];
        int exp = (int)battle_complete_data["hero_exp"];
        int hunt_gold = (int)battle_complete_data["hunt_gold"];

        List<cItemInfo> itemlist = new List<cItemInfo>();

        // 퍼펙트 클리어 아이템 정보
        JsonData first_clear_reward = battle_complete_data["first_clear_reward"];
        if (((IDictionary)first_clear_reward).Contains("receive_item_info_list"))
        {
            JsonData dataItemList = first_clear_reward["receive_item_info_list"];
            for (int i = 0; i < dataItemList.Count; ++i)
            {
                JsonData item = dataItemList[i];
                int item_no = 0;
                if (((IDictionary)item).Contains("item_no"))
                    item_no = (int)item["item_no"];
                int item_info_no = (int)item["item_info_no"];
                int item_cnt = (int)item["item_cnt"];

                int is_open = 1;
                if (((IDictionary)item).Contains("is_open"))
                    is_open = (int)item["is_open"];

                if (is_open == 0 && item_no != 0)
                    GlobalData.Instance.UserInfo.AddItemAddCount(item_no, item_info_no, item_cnt);

                cItemInfo itemInfo = new cItemInfo(item_no, item_info_no, true);
                itemInfo.mCount = item_cnt;
                itemlist.Add(itemInfo);
            }
            MetaData.mMissionFieldClearReward.mItemList = itemlist;
        }

        // 퍼펙트 클리어 영웅 정보
        JsonData first_clear_mercenary = null;
        int hero_no = 0;
        int hero_info_no = 0;
        int hero_grade = 0;
        int hero_exp = 0;

        // Each mercenary field is optional and defaults to 0. A hero is added only for a positive
        // info number, and its experience is set when AddNewHero returns the hero.
        if (((IDictionary)battle_complete_data).Contains("first_clear_mercenary"))
            first_clear_mercenary = battle_complete_data["first_clear_mercenary"];
        
        if (first_clear_mercenary != null)
        {
            if (((IDictionary)first_clear_mercenary).Contains("mercenary_no"))
                hero_no = (int)first_clear_mercenary["mercenary_no"];
            if (((IDictionary)first_clear_mercenary).Contains("mercenary_info_no"))
                hero_info_no = (int)first_clear_mercenary["mercenary_info_no"];
            if (((IDictionary)first_clear_mercenary).Contains("mercenary_level"))
                hero_grade = (int)first_clear_mercenary["mercenary_level"];
            if (((IDictionary)first_clear_mercenary).Contains("mercenary_exp"))
                hero_exp = (int)first_clear_mercenary["mercenary_exp"];

            if (hero_info_no > 0)
            {
                cHeroInfo heroData = GlobalData.Instance.UserInfo.AddNewHero(hero_no, hero_info_no);
                if (heroData != null)
                    heroData.LevelInfo.Exp = hero_exp;

                MetaData.mMissionFieldClearReward.setDataHero(hero_no, hero_info_no, hero_grade, hero_exp);
            }
        }

        // 미션 보상 영웅 정보
        JsonData first_clear_reward_info = null;
        int target_type = 0;
        int target_no = 0;
        int target_info_no = 0;

        if (((IDictionary)battle_complete_data).Contains("first_clear_reward_info"))
            first_clear_reward_info = battle_complete_data["first_clear_reward_info"];

        if (first_clear_reward_info != null)
        {
            if (((IDictionary)first_clear_reward_info).Contains("target_type"))
                target_type = (int)first_clear_reward_info["target_type"];
            if (((IDictionary)first_clear_reward_info).Contains("target_no"))
                target_no = (int)first_clear_reward_info["target_no"];
            if (((IDictionary)first_clear_reward_info).Contains("target_info_no"))
                target_info_no = (int)first_clear_reward_info["target_info_no"];

            if (target_type == Types.REWARD_TYPE_HERO || target_info_no > 0)
            {
                cHeroInfo heroData = GlobalData.Instance.UserInfo.AddNewHero(target_no, target_info_no);
                if (heroData != null)
                {
                    // A reward hero starts at 0 experience, and the level LevelInfo then reports
                    // is what gets recorded for display.
                    heroData.LevelInfo.Exp = 0;

                    MetaData.mMissionFieldClearReward.setDataHero(target_no, target_info_no, heroData.LevelInfo.Level, heroData.LevelInfo.Exp);
                }
            }
        }

        cUserInfo myInfo = GlobalData.Instance.UserInfo;
        cLordInfo lordInfo = GlobalData.Instance.LordInfo;

        int getExp = exp - lordInfo.Exp;

        // 퍼펙트 클리어 아이템 정보
        int current_gold = (int)first_clear_reward["current_gold"];
        int add_gold = (int)first_clear_reward["add_gold"];
        int current_star = (int)first_clear_reward["current_star"];
        int add_star = (int)first_clear_reward["add_star"];
        int current_ap = (int)first_clear_reward["current_ap"];
        int ap_charge_dt = (int)first_clear_reward["ap_charge_dt"];
        int add_ap = (int)first_clear_reward["add_ap"];
        int max_ap = (int)first_clear_reward["max_ap"];
        int current_honor = (int)first_clear_reward["current_honor"];
        int add_honor = (int)first_clear_reward["add_honor"];
        int honor_item_no = (int)first_clear_reward["honor_item_no"];
        int search_bonus_item_info_no = (int)first_clear_reward["search_bonus_item_info_no"];
        int search_bonus_item_cnt = (int)first_clear_reward["search_bonus_item_cnt"];

        // 미션 클리어 보상 정보 저장(이건 어디서도 한꺼번에 체크해서 보여줘야하기때문에 따로 처리함)
        MetaData.mMissionFieldClearReward.setDataItem(first_clear_reward);

        mPreStar = myInfo.mStar;

        int preLv = lordInfo.Level;

        lordInfo.Level = level;
        lordInfo.Exp = exp;
        myInfo.mGold = current_gold;
        myInfo.mStar = current_star;
        myInfo.mAp = current_ap;
        myInfo.mApUpdateTime = ap_charge_dt;
        myInfo.mApMax = max_ap;
        myInfo.AddItem(honor_item_no, 10601, current_honor);
        // Each daily win adds one to the day's field play count.
        GlobalData.Instance.SpecialField.AddUseDayFieldPlayCount(1);
        if (preLv < level)
            myInfo.TalentSectionManager.TotalPoint += (level - preLv);

        cFieldData field_data = myInfo.mField;
        field_data.AddClearStage(GlobalStageSetting.Instance().GetStage().stage_info_no);

        int event_time = 99;
        PlayStageEvent(event_time, delegate
        {
            StartCoroutine(RestoreStageEventHero(event_time, delegate
            {
                StartCoroutine(CoroutineManager.CoroutineWithCallback(this, WinBattleMotion(), delegate
                {
                    int vipLevel = cVIPManager.Instance.GetMyVipLevel();
                    WinBattle(rank, current_star, hunt_gold, getExp, first_perfect_clear, select_card_info, 0, vipLevel, vipLevel);
                }));
            }));
        });
    }

    private void WinBattleForReward(JsonData reward_info)
    {
        // Replaces the planned wave rewards with the obtained ones from the reply and adds each to
        // the user's inventory at once. Items add cnt of info_no under target_no. Equipment is
        // listed as one piece, but AddEquip receives cnt. Other types are skipped.
        MetaData.ClearBattleReward();

        for (int i = 0; i < reward_info.Count; i++)
        {
            JsonData item = reward_info[i];

            int wave = (int)item["wave_no"];
            int type = (int)item["type"];
            int info_no = (int)item["info_no"];
            int target_no = (int)item["target_no"];
            int cnt = (int)item["cnt"];
            // Clone gives a separate array, so writing the two optional extra additive slots
            // leaves cEquipInfo.INIT_EXTRA_ADDITIVE unchanged.
            int[] extra_additive_info_no = (int[])cEquipInfo.INIT_EXTRA_ADDITIVE.Clone();
            if(item.ContainKey("extra_additive_info_no1")) extra_additive_info_no[0] = Util.ParseInt(item["extra_additive_info_no1"]);
            if(item.ContainKey("extra_additive_info_no2")) extra_additive_info_no[1] = Util.ParseInt(item["extra_additive_info_no2"]);

            if (type == Types.REWARD_TYPE_ITEM)
            {
                MetaData.AddBattleReward(new MetaData.cBattleRewardItem()
                {
                    WaveNo = wave, 
                    IsObtain = true, 
                    ItemInfoNo = info_no,
                    ItemNo = target_no,
                    AddCount = cnt,
                });

                int add_count = cnt;
                GlobalData.Instance.UserInfo.AddItemAddCount(target_no, info_no, add_count);
            }
            else if (type == Types.REWARD_TYPE_EQUIP)
            {
                MetaData.AddBattleReward(new MetaData.cBattleRewardEquip()
                {
                    WaveNo = wave,
                    IsObtain = true,
                    EquipInfoNo = info_no,
                    EquipNo = target_no,
                    ExtraAdditiveInfoNo = extra_additive_info_no,
                    AddCount = 1, //장비는 무조건 1개만 올림.
                });
                
                GlobalData.Instance.UserInfo.AddEquip(target_no, info_no, 0, 0, 0, cnt,
                    cEquipInfo.INIT_SOCKET_ITEMS, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, extra_additive_info_no, true);
            }
        }
    }

    private void SetFirstClearRewardInfo(JsonData first_clear_reward_info)
    {
        // Adds a single first-clear reward to the battle reward list under wave 0 and to the
        // inventory, for items, equipment or heroes. All four target keys are read without checks.
        JsonData item = first_clear_reward_info;
        int type = (int)item["target_type"];
        int target_no = (int)item["target_no"];
        int info_no = (int)item["target_info_no"];
        int cnt = (int)item["target_cnt"];
        int[] extra_additive_info_no = (int[])cEquipInfo.INIT_EXTRA_ADDITIVE.Clone();
        if (item.ContainKey("extra_additive_info_no1")) extra_additive_info_no[0] = Util.ParseInt(item["extra_additive_info_no1"]);
        if (item.ContainKey("extra_additive_info_no2")) extra_additive_info_no[1] = Util.ParseInt(item["extra_additive_info_no2"]);

        if (type == Types.REWARD_TYPE_ITEM)
        {
            MetaData.AddBattleReward(new MetaData.cBattleRewardItem()
            {
                WaveNo = 0,
                IsObtain = true,
                ItemInfoNo = info_no,
                ItemNo = target_no,
                AddCount = cnt,
            });

            int add_count = cnt;
            GlobalData.Instance.UserInfo.AddItemAddCount(target_no, info_no, add_count);
        }
        else if (type == Types.REWARD_TYPE_EQUIP)
        {
            MetaData.AddBattleReward(new MetaData.cBattleRewardEquip()
            {
                WaveNo = 0,
                IsObtain = true,
                EquipInfoNo = info_no,
                EquipNo = target_no,
                ExtraAdditiveInfoNo = extra_additive_info_no,
                AddCount = 1, //장비는 무조건 1개만 올림.
            });

            GlobalData.Instance.UserInfo.AddEquip(target_no, info_no, 0, 0, 0, cnt,
                cEquipInfo.INIT_SOCKET_ITEMS, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, extra_additive_info_no, true);
        }
        else if (type == Types.REWARD_TYPE_HERO)
        {
            MetaData.AddBattleReward(new MetaData.cBattleRewardHero()
            {
                WaveNo = 0,
                IsObtain = true,
                HeroInfoNo = info_no,
            });

            GlobalData.Instance.UserInfo.AddNewHero(target_no, info_no);
        }
    }

    private cCardSelectInfo[] WinBattleForCardSelect(JsonData battle_complete_data)
    {
        // Builds the three card offers from fixed keys. Only the first card's hero is given to the
        // user, and only when its mercenary_info_no is positive.
        cCardSelectInfo[] card_info = new cCardSelectInfo[3];
        card_info[0] = new cCardSelectInfo(battle_complete_data["first_card_info"]);
        card_info[1] = new cCardSelectInfo(battle_complete_data["second_card_info"]);
        card_info[2] = new cCardSelectInfo(battle_complete_data["third_card_info"]);

        if (card_info[0].mercenary_info_no > 0)
            GlobalData.Instance.UserInfo.AddNewHero(card_info[0].mercenary_no, card_info[0].mercenary_info_no);

        return card_info;
    }

    private string WinBattleForTicketNo(JsonData battle_complete_data)
    {
        // Returns null when the key is absent; callers then skip the card choice.
        if (((IDictionary)battle_complete_data).Contains("ticket_no"))
            return (string)battle_complete_data["ticket_no"];

        return null;
    }

    private bool IsExistFriendBoss(int world_no)
    {
        return GameData.Instance.mBossBattleInfo.IsExistAppearBoss(world_no);
    }

    public override void PlayBGM()
    {
        // Plays the stage's sound entry; with no stage no music starts.
        DataFormStage form = GlobalStageSetting.Instance().GetStage();
        if (form != null)
            ESoundManager.Instance.Play(form.sound_info_no, false);
    }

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
