/*
 * Renders one entry of the land battle history and handles its reward claim and replay. SetData
 * hides every outcome panel, picks one by the entry's history type and fills its details and
 * provocation line. It then fills the header with the opponent's name, level and leader face, the
 * play time, the reward state and the remaining days. UpdageRewardState decides whether a
 * claimable reward or the remaining-time label is visible, and OnReceiveRewardItem claims the
 * reward and marks the entry. OnShowReplay fetches the battle record, checks its version, seeds
 * the random generator and starts a replay that ends by loading the battle scene.
 */
using System;
using UnityEngine;

public class cUINewLandHistoryListItem : cUIScrollListBase {
    /// <summary>
    /// Each nested group holds the panel and labels for one outcome family, and being serializable
    /// lets Unity show them as grouped fields in the inspector.
    /// </summary>
    [Serializable]
    public class cUIHistoryPlunderAttackInfo {
        public cUINewLandHistoryListItemBase PlunderSuccess;
        /// <summary>
        /// SetData writes indexes 0 to 4 of both plunder groups' arrays in the order water, fire,
        /// wood, none, gold, so each array needs at least five labels.
        /// </summary>
        public UILabel[] PlunderItems;
        public cUINewLandHistoryListItemBase PlunderFailed;

    }
    [Serializable]
    public class cUIHistoryPlunderDefenceInfo {
        public cUINewLandHistoryListItemBase PlunderSuccess;
        public cUINewLandHistoryListItemBase PlunderFailed;
        public UILabel[] PlunderItems;
    }

    [Serializable]
    public class cUIHistoryOccupyAttackInfo {
        public cUINewLandHistoryListItemBase OccupySuccess;
        public UILabel LandNameSuccess;
        public cUINewLandHistoryListItemBase OccupyFailed;
        public UILabel LandNameFailed;
    }

    [Serializable]
    public class cUIHistoryOccupyDefenceInfo {
        public cUINewLandHistoryListItemBase OccupySuccess;
        public UILabel LandNameSuccess;
        public cUINewLandHistoryListItemBase OccupyFailed;
        public UILabel LandNameFailed;
    }

    [Serializable]
    public class cUIHistoryReclaimInfo {
        public cUINewLandHistoryListItemBase ReclaimSuccess;
        public UILabel LandNameSuccess;
        public cUINewLandHistoryListItemBase ReclaimFailed;
        public UILabel LandNameFailed;
    }

    [Serializable]
    public class cUIHistoryReclaimEncounterInfo {
        public cUINewLandHistoryListItemBase ReclaimEncounter;
        public UILabel EncounterLandName;

        public cUINewLandHistoryListItemBase ReclaimEncounterDefence;
        public UILabel EncounterDefenceLandName;
    }
    /// <summary>
    /// UpdageRewardState shows RewardParent and the outer ReaminTime as opposites, and RewardActive
    /// must be active for a claim to be sent.
    /// </summary>
    [Serializable]
    public class cUIHistoryRewardInfo {
        public GameObject RewardParent;
        public UILabel RewardAmount;
        public GameObject RewardActive;
        public UISprite RewardIcon;
        public UILabel ReaminTime;
    }

    public cUIHistoryPlunderAttackInfo PlunderAttackInfo;
    public cUIHistoryPlunderDefenceInfo PlunderDefenceInfo;
    public cUIHistoryOccupyAttackInfo OccupyAttackInfo;
    public cUIHistoryOccupyDefenceInfo OccupyDefenceInfo;
    public cUIHistoryReclaimInfo ReclaimInfo;
    public cUIHistoryReclaimEncounterInfo ReclaimEncounterInfo;
    public cUIHistoryRewardInfo RewardInfo;
    /// <summary>
    /// Outer remaining-time label, shown whenever the reward group is hidden.
    /// </summary>
    public UILabel ReaminTime;
    public UITexture TargetIcon;
    public UILabel ProvokeMessage;
    public UILabel PlayTime;
    
    /// <summary>
    /// Holds the entry set by SetData; the reward and replay handlers read it, and a successful
    /// claim changes its status in place.
    /// </summary>
    public cNewLandHistoryData m_historyData;
    /// <summary>
    /// Caches the outcome type read from the entry; OnShowReplay hands it to the history manager.
    /// </summary>
    private cNewLandHistoryData.HistoryType m_emHistoryType;
    
    public void SetData(cNewLandHistoryData historyData) {

        // Every outcome panel is switched off first, so a reused row shows only the one panel
        // chosen below.
        PlunderAttackInfo.PlunderSuccess.gameObject.SetActive(false);
        PlunderAttackInfo.PlunderFailed.gameObject.SetActive(false);

        PlunderDefenceInfo.PlunderSuccess.gameObject.SetActive(false);
        PlunderDefenceInfo.PlunderFailed.gameObject.SetActive(false);

        OccupyAttackInfo.OccupySuccess.gameObject.SetActive(false);
        OccupyAttackInfo.OccupyFailed.gameObject.SetActive(false);
        OccupyDefenceInfo.OccupySuccess.gameObject.SetActive(false);
        OccupyDefenceInfo.OccupyFailed.gameObject.SetActive(false);

        ReclaimInfo.ReclaimSuccess.gameObject.SetActive(false);
        ReclaimInfo.ReclaimFailed.gameObject.SetActive(false);

        ReclaimEncounterInfo.ReclaimEncounter.gameObject.SetActive(false);
        ReclaimEncounterInfo.ReclaimEncounterDefence.gameObject.SetActive(false);

        m_historyData = historyData;
        m_emHistoryType = m_historyData.GetHistoryType();

        // Decides whose details the header shows: the attacker sees the defender, and anyone else
        // sees the attacker.
        bool is_attacker = m_historyData.attacker_user_no == GlobalData.Instance.UserInfo.mUserNo;
        // Points at the one panel the switch activates; the header code after the switch writes
        // into its LV and Name labels.
        cUINewLandHistoryListItemBase info = null;

        switch ( m_emHistoryType) {
            case cNewLandHistoryData.HistoryType.PlunderAttackSuccess:
            {
                info = PlunderAttackInfo.PlunderSuccess;
                PlunderAttackInfo.PlunderSuccess.gameObject.SetActive(true);
                // Plunder counts are written only for the attacker's success and the defender's
                // failure; the other two plunder panels show none.
                PlunderAttackInfo.PlunderItems[0].text = m_historyData.plundered_water_item_pieces.ToString();
                PlunderAttackInfo.PlunderItems[1].text = m_historyData.plundered_fire_item_pieces.ToString();
                PlunderAttackInfo.PlunderItems[2].text = m_historyData.plundered_wood_item_pieces.ToString();
                PlunderAttackInfo.PlunderItems[3].text = m_historyData.plundered_none_item_pieces.ToString();
                PlunderAttackInfo.PlunderItems[4].text = m_historyData.plundered_gold_pieces.ToString();
                // Success types clear the provocation line, and the remaining cases each show one
                // side's provocation message.
                ProvokeMessage.text = string.Empty;
            }
            break;
            case cNewLandHistoryData.HistoryType.PlunderAttackFailed:
            {
                info = PlunderAttackInfo.PlunderFailed;
                PlunderAttackInfo.PlunderFailed.gameObject.SetActive(true);
                ProvokeMessage.text = m_historyData.defender_provocation_message;
            }
            break;
            case cNewLandHistoryData.HistoryType.PlunderDefenceSuccess:
            {
                info = PlunderDefenceInfo.PlunderSuccess;
                PlunderDefenceInfo.PlunderSuccess.gameObject.SetActive(true);
                ProvokeMessage.text = string.Empty;
            }
            break;
            case cNewLandHistoryData.HistoryType.PlunderDefenceFailed:
            {
                info = PlunderDefenceInfo.PlunderFailed;
                PlunderDefenceInfo.PlunderFailed.gameObject.SetActive(true);
                PlunderDefenceInfo.PlunderItems[0].text = m_historyData.plundered_water_item_pieces.ToString();
                PlunderDefenceInfo.PlunderItems[1].text = m_historyData.plundered_fire_item_pieces.ToString();
                PlunderDefenceInfo.PlunderItems[2].text = m_historyData.plundered_wood_item_pieces.ToString();
                PlunderDefenceInfo.PlunderItems[3].text = m_historyData.plundered_none_item_pieces.ToString();
                PlunderDefenceInfo.PlunderItems[4].text = m_historyData.plundered_gold_pieces.ToString();
                ProvokeMessage.text = m_historyData.attacker_provocation_message;
            }
            break;

            case cNewLandHistoryData.HistoryType.OccupyAttackSuccess:
            {
                info = OccupyAttackInfo.OccupySuccess;
                OccupyAttackInfo.OccupySuccess.gameObject.SetActive(true);
                OccupyAttackInfo.LandNameSuccess.text = m_historyData.land_name;
                // The land name is tinted by land type, and the occupy and reclaim cases below
                // repeat this for their own labels.
                OccupyAttackInfo.LandNameSuccess.color = NewLandDefine.GetLandColor(m_historyData.land_type);
                ProvokeMessage.text = string.Empty;
            }
            break;
            case cNewLandHistoryData.HistoryType.OccupyAttackFailed:
            {
                info = OccupyAttackInfo.OccupyFailed;
                OccupyAttackInfo.OccupyFailed.gameObject.SetActive(true);
                OccupyAttackInfo.LandNameFailed.text = m_historyData.land_name;
                OccupyAttackInfo.LandNameFailed.color = NewLandDefine.GetLandColor(m_historyData.land_type);
                ProvokeMessage.text = m_historyData.defender_provocation_message;
            }
            break;
            case cNewLandHistoryData.HistoryType.OccupyDefenceSuccess:
            {
                info = OccupyDefenceInfo.OccupySuccess;
                OccupyDefenceInfo.OccupySuccess.gameObject.SetActive(true);
                OccupyDefenceInfo.LandNameSuccess.text = m_historyData.land_name;
                OccupyDefenceInfo.LandNameSuccess.color = NewLandDefine.GetLandColor(m_historyData.land_type);
                ProvokeMessage.text = string.Empty;
            }
            break;
            case cNewLandHistoryData.HistoryType.OccupyDefenceFailed:
            {
                info = OccupyDefenceInfo.OccupyFailed;
                OccupyDefenceInfo.OccupyFailed.gameObject.SetActive(true);
                OccupyDefenceInfo.LandNameFailed.text = m_historyData.land_name;
                OccupyDefenceInfo.LandNameFailed.color = NewLandDefine.GetLandColor(m_historyData.land_type);
                ProvokeMessage.text = m_historyData.attacker_provocation_message;
            }
            break;

            case cNewLandHistoryData.HistoryType.ReclaimEncounter:
            {
                info = ReclaimEncounterInfo.ReclaimEncounter;
                ReclaimEncounterInfo.ReclaimEncounter.gameObject.SetActive(true);
                ReclaimEncounterInfo.EncounterLandName.text = m_historyData.land_name;
                ReclaimEncounterInfo.EncounterLandName.color = NewLandDefine.GetLandColor(m_historyData.land_type);
                ProvokeMessage.text = m_historyData.attacker_provocation_message;
            }
            break;
            case cNewLandHistoryData.HistoryType.ReclaimEncounterDeffence:
            {
                info = ReclaimEncounterInfo.ReclaimEncounterDefence;
                ReclaimEncounterInfo.ReclaimEncounterDefence.gameObject.SetActive(true);
                ReclaimEncounterInfo.EncounterDefenceLandName.text = m_historyData.land_name;
                ReclaimEncounterInfo.EncounterDefenceLandName.color = NewLandDefine.GetLandColor(m_historyData.land_type);
                ProvokeMessage.text = m_historyData.defender_provocation_message;
            }
            break;
            case cNewLandHistoryData.HistoryType.ReclaimSuccess:
            {
                info = ReclaimInfo.ReclaimSuccess;
                ReclaimInfo.ReclaimSuccess.gameObject.SetActive(true);
                ReclaimInfo.LandNameSuccess.text = m_historyData.land_name;
                ReclaimInfo.LandNameSuccess.color = NewLandDefine.GetLandColor(m_historyData.land_type);
                ProvokeMessage.text = string.Empty;
            }
            break;
            case cNewLandHistoryData.HistoryType.ReclaimFailed:
            {
                info = ReclaimInfo.ReclaimFailed;
                ReclaimInfo.ReclaimFailed.gameObject.SetActive(true);
                ReclaimInfo.LandNameFailed.text = m_historyData.land_name;
                ReclaimInfo.LandNameFailed.color = NewLandDefine.GetLandColor(m_historyData.land_type);
                ProvokeMessage.text = m_historyData.attacker_provocation_message;
            }
            break;

        }

        DataFormHero dataFormHero = null;
        if ( is_attacker) {
            // A null or empty guild name shows the nickname alone; otherwise nickname and guild
            // are joined, so nickname A in guild B shows "A | B".
            if ( m_historyData.defneder_guild_name == null || m_historyData.defneder_guild_name.Length == 0) {
                info.Name.text = m_historyData.defender_nickname;
            }
            else {
                info.Name.text = LocalDefine.GetConcatString(m_historyData.defender_nickname, " | ", m_historyData.defneder_guild_name);
            }

            info.LV.text = LocalDefine.GetConcatString("LV", m_historyData.defender_level.ToString());
            // The opponent side's leader mercenary supplies the face shown in TargetIcon.
            dataFormHero = cDataUtil.GetDataFormHero(m_historyData.defense_leader_mercenary_info_no);
        }

        else {
            if ( m_historyData.attacker_guild_name == null || m_historyData.attacker_guild_name.Length == 0) {
                info.Name.text = m_historyData.attacker_nickname;
            }
            else {
                info.Name.text = LocalDefine.GetConcatString(m_historyData.attacker_nickname, " | ", m_historyData.attacker_guild_name);
            }
            
            info.LV.text = LocalDefine.GetConcatString("LV", m_historyData.attacker_level.ToString());
            dataFormHero = cDataUtil.GetDataFormHero(m_historyData.attack_leader_mercenary_info_no);

        }

        // When no hero data is found, the icon keeps whatever texture it had before.
        if ( dataFormHero != null ) {
            TargetIcon.mainTexture = Util.getFaceTex(dataFormHero, 0);
        }

        // Play time is the DateTime converted from play_dt, shown with default ToString
        // formatting.
        PlayTime.text = cTime.ToDateTime(m_historyData.play_dt).ToString();

        // Reward visibility is refreshed from the new entry before the remaining-time text is set.
        UpdageRewardState();

        // The seconds elapsed since play are turned into a DateTime, and its Day component is
        // subtracted from 5 and floored at 0.
        DateTime historyTime = cTime.ToDateTime(cTime.Now_Unix - m_historyData.play_dt);
        int remainTime = Mathf.Max(0, 5 - historyTime.Day);
        // The same text is written to both remaining-time labels.
        string strRemainTime = DataString.Get("UI_TEXT_REMAIN_TIME_DAY", "<>TIME<>", remainTime.ToString()) + " " + DataString.Get("UI_TEXT_REMAIN_WORD");
        RewardInfo.ReaminTime.text = strRemainTime;
        ReaminTime.text = strRemainTime;
    }

    /// <summary>
    /// Shows a claimable reward only for a success-type entry whose status is 0 and whose honor or
    /// gold reward is nonzero; honor wins when both are set. Example: reward_gold 100 with
    /// reward_honor 0 shows "100" with sprite Icon_03. In every other case the reward group is
    /// hidden and the outer remaining-time label is shown instead.
    /// </summary>
    public void UpdageRewardState() {

        // Returns early when the component's object has been destroyed or no entry has been set
        // yet.
        if (gameObject == null) {
            return;
        }

        if (m_historyData == null) {
            return;
        }

        if (m_historyData.IsSuccessType() && m_historyData.status == 0) {
            if (m_historyData.reward_gold != 0 || m_historyData.reward_honor != 0) {
                if (m_historyData.reward_honor != 0) {
                    RewardInfo.RewardAmount.text = m_historyData.reward_honor.ToString();
                    RewardInfo.RewardIcon.spriteName = "Icon_43";
                }
                else {
                    RewardInfo.RewardAmount.text = m_historyData.reward_gold.ToString();
                    RewardInfo.RewardIcon.spriteName = "Icon_03";
                }

                RewardInfo.RewardParent.SetActive(true);
                ReaminTime.gameObject.SetActive(false);
            }
            else {
                RewardInfo.RewardParent.SetActive(false);
                ReaminTime.gameObject.SetActive(true);
            }
        }
        else {
            RewardInfo.RewardParent.SetActive(false);
            ReaminTime.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Claims only an unclaimed entry whose RewardActive object is active, sending a one-element
    /// array with this entry's sequence number. On Success it refreshes the lobby's top menu, swaps
    /// the reward group for the remaining-time label and sets status to 1. A second tap then
    /// returns at the first guard; on any other result nothing changes.
    /// </summary>
    public void OnReceiveRewardItem() {
        if (m_historyData.status != 0) {
            return;
        }

        if (RewardInfo.RewardActive.activeSelf == false) {
            return;
        }

        int[] history_datas = new int[] { m_historyData.land_plunder_history_seq };
        cNewLandManager.Instance.QueryReceiveHistoryReward(history_datas, (result) => {
            if (result == cNewLandManager.EResult.Success) {
                cNewLandManager.Instance.m_uiPlunderLobby.UpdataTopMenu();
                RewardInfo.RewardParent.SetActive(false);
                ReaminTime.gameObject.SetActive(true);
                m_historyData.status = 1;
            }
        });
    }

    /// <summary>
    /// The history type and the selected entry are recorded on the history manager before the query
    /// is sent.
    /// </summary>
    public void OnShowReplay() {
        cNewLandManager.Instance.NewLandHistory.emSearchHistoryType = m_emHistoryType;
        cNewLandManager.Instance.NewLandHistory.SelectHistoryData(m_historyData);

        cNewLandManager.Instance.QueryGetHistoryData(m_historyData.land_plunder_history_seq, (result) => {
            if (result != cNewLandManager.EResult.Success) {
                return;
            }

            // The fetched history's version must equal the local battle simulation version. A
            // missing history counts as version 0 here, but the null check rejects it either way.
            float curr_history_version = GlobalData.Instance.CurrentHistory != null ? GlobalData.Instance.CurrentHistory.GetCurrentVersion() : 0f;
            float my_simulate_version = GlobalData.Instance.BattleSimulateVersion;
            
            if (GlobalData.Instance.CurrentHistory == null || curr_history_version != my_simulate_version) {
                // On rejection the player gets a notice and CurrentHistory is cleared, so no
                // unusable history is left behind.
                Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_REPLAY_DONTSHOW_MESSAGE"), Popup.Type.OK);
                GlobalData.Instance.CurrentHistory = null;
                return;
            }

            // Attacker and defender levels and names go to the damage meter before the battle
            // starts.
            SetDamageMeterUserInfo(GlobalData.Instance.CurrentHistory);

            // The random generator is seeded with the stored seed, and the core type is set to
            // Replay, before the simulation controller is created, so the replay starts from that
            // seed.
            cBattleRandom.SetRandomSeed(GlobalData.Instance.CurrentHistory.random_seed);
            GlobalData.Instance.CoreType = ECoreType.Replay;
            cBattleSimulateController battle_simulate_controller = new cBattleSimulateController();
            // FinishSimulate is passed as the completion callback and loads the BattleNormal
            // scene.
            battle_simulate_controller.CreateBattleReplayData(gameObject, FinishSimulate, false);
        });

    }

    private void SetDamageMeterUserInfo(cBattleHistoryInfo history_info) {
        cDamageMeterManager.Instance.AttackerInfo.Build(history_info.attack_user_level, history_info.attack_user_name);
        cDamageMeterManager.Instance.DefenderInfo.Build(history_info.defense_user_level, history_info.defense_user_name);
    }

    private void FinishSimulate() {
        SceneChanger.LoadLevelPPL("BattleNormal");
    }
}
/// <summary>
/// Common part of every outcome panel: the level and name labels that SetData fills through one
/// reference whatever the outcome.
/// </summary>
public class cUINewLandHistoryListItemBase : MonoBehaviour {
    public UILabel LV;
    public UILabel Name;
}
