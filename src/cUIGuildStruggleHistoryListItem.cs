/*
 * Fills one row of the guild struggle battle history list and can start a replay of that battle.
 * SetData stores the record, and BuildUI passes it to eight cUIHistoryInfo panels; each panel
 * shows itself only when its HistorySuccessType equals the record's type. BuildUI then fills the
 * opposing side's hero face, guild icon and guild name, the remaining-days label and the play
 * time. OnShowReplay uses the stored record to request replay data and compares the replay's
 * version with the client's battle simulator version. When they match, it fills the damage meter,
 * seeds the battle random source and runs the simulation, then loads the battle scene.
 */
using UnityEngine;

public class cUIGuildStruggleHistoryListItem : cUIScrollListBase
{
    /// <summary>
    /// One result-specific panel whose fields are set in the Unity inspector through Serializable;
    /// HistorySuccessType decides which history records this panel displays.
    /// </summary>
    [System.Serializable]
    public class cUIHistoryInfo
    {
        public tGuildStruggleHistory.EHistorySuccessType    HistorySuccessType;
        public GameObject                                   Parent;
        public UILabel                                      EnemyLevel;
        public UILabel                                      EnemyName;
        public UILabel                                      MemberLevel;
        public UILabel                                      MemberName;
        public UILabel                                      CastleName;
        public UILabel                                      EtcDesc;

        public void Build(tGuildStruggleHistory.tHistoryData t_history_data)
        {
            // A panel whose type does not match hides itself and returns, so of the eight panels
            // only those whose type equals the record's stay visible.
            if (t_history_data.history_success_type != HistorySuccessType)
            {
                Parent.SetActive(false);
                return;
            }

            Parent.SetActive(true);

            // For attack types the enemy is the defender and our member is the attacker; defence
            // types swap the two. MemberLevel and MemberName are null-checked, so a panel may
            // leave them unassigned, while EnemyLevel and EnemyName must be set.
            switch (t_history_data.history_success_type)
            {
                case tGuildStruggleHistory.EHistorySuccessType.MyAttackSuccess:
                case tGuildStruggleHistory.EHistorySuccessType.MyAttackFailed:
                case tGuildStruggleHistory.EHistorySuccessType.MyGuildAttackSuccess:
                case tGuildStruggleHistory.EHistorySuccessType.MyGuildAttackFailed:
                    EnemyLevel.text = LocalDefine.GetConcatString("Lv", t_history_data.defender_user_level);
                    EnemyName.text = t_history_data.defender_nick_name;

                    if (MemberLevel != null)
                    {
                        MemberLevel.text = LocalDefine.GetConcatString("Lv", t_history_data.attacker_user_level);
                    }

                    if (MemberName != null)
                    {
                        MemberName.text = t_history_data.attacker_nick_name;
                    }
                    break;
                case tGuildStruggleHistory.EHistorySuccessType.MyDefenceSuccess:
                case tGuildStruggleHistory.EHistorySuccessType.MyDefenceFailed:
                case tGuildStruggleHistory.EHistorySuccessType.MyGuildDefenceSuccess:
                case tGuildStruggleHistory.EHistorySuccessType.MyGuildDefenceFailed:
                    EnemyLevel.text = LocalDefine.GetConcatString("Lv", t_history_data.attacker_user_level);
                    EnemyName.text = t_history_data.attacker_nick_name;

                    if (MemberLevel != null)
                    {
                        MemberLevel.text = LocalDefine.GetConcatString("Lv", t_history_data.defender_user_level);
                    }

                    if (MemberName != null)
                    {
                        MemberName.text = t_history_data.defender_nick_name;
                    }
                    break;
            }

            // The castle name is looked up in game data by castle_info_no; when no row is found
            // the label keeps whatever text it had.
            DataFormGuildCastleInfo data = GameData.Instance.mGuildCastleInfo.Get(t_history_data.castle_info_no);
            if (data != null)
            {
                CastleName.text = data.castle_name;
            }
            
            // The personal and guild variants of the same outcome share one description string.
            switch(t_history_data.history_success_type)
            {
                case tGuildStruggleHistory.EHistorySuccessType.MyAttackSuccess:
                case tGuildStruggleHistory.EHistorySuccessType.MyGuildAttackSuccess:
                    EtcDesc.text = DataString.Get("UI_TEXT_GUILD_STRUGGLE_ATTACK_SUCCESS_DESC");
                    break;
                case tGuildStruggleHistory.EHistorySuccessType.MyAttackFailed:
                case tGuildStruggleHistory.EHistorySuccessType.MyGuildAttackFailed:
                    EtcDesc.text = DataString.Get("UI_TEXT_GUILD_STRUGGLE_ATTACK_FAIL_DESC");
                    break;
                case tGuildStruggleHistory.EHistorySuccessType.MyDefenceSuccess:
                case tGuildStruggleHistory.EHistorySuccessType.MyGuildDefenceSuccess:
                    EtcDesc.text = DataString.Get("UI_TEXT_GUILD_STRUGGLE_DEFENCE_SUCCESS_DESC");
                    break;
                case tGuildStruggleHistory.EHistorySuccessType.MyDefenceFailed:
                case tGuildStruggleHistory.EHistorySuccessType.MyGuildDefenceFailed:
                    EtcDesc.text = DataString.Get("UI_TEXT_GUILD_STRUGGLE_DEFENCE_FAIL_DESC");
                    break;
            }
        }
    }

    /// <summary>
    /// One panel per outcome, split by personal versus guild and attack versus defence; BuildUI
    /// feeds the same record to all of them.
    /// </summary>
    public cUIHistoryInfo MyAttackSuccess;
    public cUIHistoryInfo MyAttackFail;

    public cUIHistoryInfo MyDefenceSuccess;
    public cUIHistoryInfo MyDefenceFail;

    public cUIHistoryInfo GuildAttackSuccess;
    public cUIHistoryInfo GuildAttackFail;

    public cUIHistoryInfo GuildDefenceSuccess;
    public cUIHistoryInfo GuildDefenceFail;

    public UITexture EnemyHeroIcon;
    public UITexture EnemyGuildIcon;
    public UILabel   EnemyGuildName;
    public UILabel   RemainDay;
    public UILabel   PlayTime;

    /// <summary>
    /// Kept after SetData so that OnShowReplay can request the replay by history_seq and hand the
    /// record to the manager.
    /// </summary>
    private tGuildStruggleHistory.tHistoryData mHistoryData;

    //-------------------------------------------------------------------
    public void SetData(tGuildStruggleHistory.tHistoryData t_history_data)
    {
        mHistoryData = t_history_data;
        BuildUI();
    }

    private void BuildUI()
    {
        MyAttackSuccess.Build(mHistoryData);
        MyAttackFail.Build(mHistoryData);

        MyDefenceSuccess.Build(mHistoryData);
        MyDefenceFail.Build(mHistoryData);

        GuildAttackSuccess.Build(mHistoryData);
        GuildAttackFail.Build(mHistoryData);

        GuildDefenceSuccess.Build(mHistoryData);
        GuildDefenceFail.Build(mHistoryData);

        // The opposing side is the defender when the record is an attack and the attacker when it
        // is a defence, matching the split in cUIHistoryInfo.Build.
        switch (mHistoryData.history_success_type)
        {
            case tGuildStruggleHistory.EHistorySuccessType.MyAttackSuccess:
            case tGuildStruggleHistory.EHistorySuccessType.MyAttackFailed:
            case tGuildStruggleHistory.EHistorySuccessType.MyGuildAttackSuccess:
            case tGuildStruggleHistory.EHistorySuccessType.MyGuildAttackFailed:
                EnemyHeroIcon.mainTexture = Util.getFaceTex(mHistoryData.defender_leader_mercenary_info_no);
                EnemyGuildIcon.mainTexture = Util.getGuildSymbolTex(mHistoryData.defender_guild_icon);
                EnemyGuildName.text = mHistoryData.defender_guild_name;
                break;
            case tGuildStruggleHistory.EHistorySuccessType.MyDefenceSuccess:
            case tGuildStruggleHistory.EHistorySuccessType.MyDefenceFailed:
            case tGuildStruggleHistory.EHistorySuccessType.MyGuildDefenceSuccess:
            case tGuildStruggleHistory.EHistorySuccessType.MyGuildDefenceFailed:
                EnemyHeroIcon.mainTexture = Util.getFaceTex(mHistoryData.attacker_leader_mercenary_info_no);
                EnemyGuildIcon.mainTexture = Util.getGuildSymbolTex(mHistoryData.attacker_guild_icon);
                EnemyGuildName.text = mHistoryData.attacker_guild_name;
                break;
        }

        // Subtracts play_dt from the current Unix time, converts the difference with
        // cTime.ToDateTime and takes 5 minus its Day component, clamped at 0. For example, Day 3
        // leaves 2 days, and Day 7 gives 0.
        System.DateTime elapsedTime = cTime.ToDateTime(cTime.Now_Unix - mHistoryData.play_dt);
        int RemainDayCount = Mathf.Max(0, 5 - elapsedTime.Day);

        RemainDay.text = LocalDefine.GetConcatString(
            DataString.Get("UI_TEXT_REMAIN_TIME_DAY", "<>TIME<>", RemainDayCount.ToString()),
            " ", DataString.Get("UI_TEXT_REMAIN_WORD"));

        // Uses DateTime's default ToString formatting.
        PlayTime.text = cTime.ToDateTime(mHistoryData.play_dt).ToString();
    }
    
    //-------------------------------------------------------------------
    private void OnShowReplay()
    {
        // Cleared before the request so that a failed or mismatched replay leaves no record
        // selected; it is set again only after the version check passes.
        cGuildStruggleManager.Instance.CurrentHistoryData = null;

        cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleReplayData(
            mHistoryData.history_seq, (result) =>
        {
            if (result == cGuildStruggleQuery.EResult.Success)
            {
                float ReplayClientVersion = cGuildStruggleManager.Instance.ReplayData.replay_version;
                float UseClientVersion = GlobalData.Instance.BattleSimulateVersion;

                // A replay recorded with a different battle simulation version is refused with a
                // notice popup, and GlobalData's CurrentHistory is cleared before returning.
                if (ReplayClientVersion != UseClientVersion)
                {
                    Popup.Show(
                        DataString.Get("UI_TITLE_NOTICE"),
                        DataString.Get("UI_TEXT_REPLAY_DONTSHOW_MESSAGE"),
                        Popup.Type.OK);

                    GlobalData.Instance.CurrentHistory = null;
                    return;
                }

                // Must be set before SetDamageMeterInfo, which reads the attacker and defender
                // from CurrentHistoryData rather than from mHistoryData.
                cGuildStruggleManager.Instance.CurrentHistoryData = mHistoryData;

                SetDamageMeterInfo();

                // Seeds the battle random source with the replay's stored seed and switches the
                // core type to replay before the simulator is created.
                cBattleRandom.SetRandomSeed(cGuildStruggleManager.Instance.ReplayData.random_seed);
                GlobalData.Instance.CoreType = ECoreType.GuildStruggleReplay;

                cBattleSimulateController SimulateController = new cBattleSimulateController();
                // FinishSimulate is passed as the completion callback and loads the BattleNormal
                // scene.
                SimulateController.CreateBattleReplayData(gameObject, FinishSimulate);
            }
        });
    }

    /// <summary>
    /// Copies the attacker's and defender's level and nickname into the damage meter's two info
    /// blocks.
    /// </summary>
    private void SetDamageMeterInfo()
    {
        tGuildStruggleHistory.tHistoryData Data = cGuildStruggleManager.Instance.CurrentHistoryData;

        int attackerUserLevel = Data.attacker_user_level;
        string attackerNickName = Data.attacker_nick_name;

        int defenderUserLevel = Data.defender_user_level;
        string defenderNickName = Data.defender_nick_name;

        cDamageMeterManager.Instance.AttackerInfo.Build(attackerUserLevel, attackerNickName);
        cDamageMeterManager.Instance.DefenderInfo.Build(defenderUserLevel, defenderNickName);
    }

    private void FinishSimulate()
    {
        SceneChanger.LoadLevelPPL("BattleNormal");
    }
}
