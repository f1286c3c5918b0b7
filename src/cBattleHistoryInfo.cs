/*
 * Holds one battle history record parsed from server JSON and prepares it for replay. Build reads
 * a PVP record entirely from the JSON. BuildForNewLand takes player identity and result from an
 * already parsed cNewLandHistoryData and reads only the replay inputs from the JSON. Both pass the
 * seed, the two replay info strings and the sequence to GlobalData's BattleSimulateGASData. Both
 * decode the compressed sequence through BuildSequenceData, which fills the land buff levels and
 * the replay version that GetCurrentVersion returns.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class cBattleHistoryInfo 
{
	public enum HistoryType
	{
		PVP,
		Plunder,			// 영토 공격
		Occupy,
		Reclaim
	}

    /// <summary>
    /// Numerically Both equals Attacker | Defender (1 | 2 = 3).
    /// </summary>
    public enum SearchCondition
    {
        Attacker = 1,
        Defender = 2,
        Both = 3
    }

    public enum SearchType
    {
        PVP = 1,
        NewLand = 2,
        Event_PVP = 3,
    }

    public int random_seed;
    public string sequence;
    public string attacker_replay_info;
    public string defender_replay_info;
    public int attack_user_no;
    public string attack_user_name;
    public int attack_leader_mercenary_info_no;
    public int attack_user_level;
    public int defense_user_no;
    public string defense_user_name;
    public int defense_leader_mercenary_info_no;
    public int defense_user_level;
    public int play_time_unix_timestamp;
    public int result;
    public int pvp_attack_user_rank;
    public int pvp_defense_user_rank;
    public int land_seq;
    public string land_name;
    public int event_pvp_attack_user_rank;
    public int event_pvp_defense_user_rank;

    public int attacker_buy_buff_type;
    public int defender_attack_plus_level;
    public int defender_defense_plus_level;
    public int defender_hp_plus_level;

    /// <summary>
    /// Stays 0.0 until BuildSequenceData decodes a non-empty sequence. After that it holds the
    /// sequence's version, or 1.0 when the decoded JSON has no version key.
    /// </summary>
    private float replayVersion = 0.0f;
    public float GetCurrentVersion() { return replayVersion; }

    private cNewLandHistoryData newLandHistoryData = null;
	public cNewLandHistoryData NewLandHistoryData { get { return newLandHistoryData; } }

	/// <summary>
	/// Defaults to PVP and is overwritten by both build methods.
	/// </summary>
	HistoryType history_type = HistoryType.PVP;

	public HistoryType historyType
	{
		get { return history_type; }
	}

	// 지금은 PVP용...
	public bool Build(JsonData data)
	{
		// Set before the random_seed check, so a record that fails the check still reports PVP.
		history_type = HistoryType.PVP;

		// Without random_seed the record is rejected, and neither the other fields nor the shared
		// simulate data are touched; a caller can use the false result to skip the entry.
		if (((IDictionary)data).Contains("random_seed") == false) return false;

        // These keys are read without a presence check, so the JSON must carry all of them. Only
        // the land, event rank and sequence keys below are optional, and each keeps its previous
        // value when absent.
        this.random_seed = Util.ParseInt(data["random_seed"]);
        this.attacker_replay_info = (string)data["attacker_replay_info"];
        this.defender_replay_info = (string)data["defender_replay_info"];
        this.attack_user_no = Util.ParseInt(data["attack_user_no"]);
        this.attack_user_name = (string)data["attack_user_name"];
        this.attack_leader_mercenary_info_no = Util.ParseInt(data["attack_user_leader_mercenary_info_no"]);
        this.attack_user_level = Util.ParseInt(data["attack_user_level"]);
        this.defense_user_no = Util.ParseInt(data["defense_user_no"]);
        this.defense_user_name = (string)data["defense_user_name"];
        this.defense_leader_mercenary_info_no = Util.ParseInt(data["defense_user_leader_mercenary_info_no"]);
        this.defense_user_level = Util.ParseInt(data["defense_user_level"]);
        this.play_time_unix_timestamp = Util.ParseInt(data["play_time_unix_timestamp"]);
        this.result = Util.ParseInt(data["result"]);
        this.pvp_attack_user_rank = Util.ParseInt(data["pvp_attack_user_rank"]);
        this.pvp_defense_user_rank = Util.ParseInt(data["pvp_defense_user_rank"]);

        if (((IDictionary)data).Contains("land_seq"))
        {
            this.land_seq = Util.ParseInt(data["land_seq"]);
        }

        if (((IDictionary)data).Contains("land_name"))
        {
            land_name = (string)data["land_name"];
        }     

        if (((IDictionary)data).Contains("event_pvp_attack_user_rank"))
        {
            this.event_pvp_attack_user_rank = Util.ParseInt(data["event_pvp_attack_user_rank"]);
        }

        if (((IDictionary)data).Contains("event_pvp_defense_user_rank"))
        {
            this.event_pvp_defense_user_rank = Util.ParseInt(data["event_pvp_defense_user_rank"]);
        }

        if (((IDictionary)data).Contains("sequence"))
        {
            this.sequence = (string)data["sequence"];

            // Runs only after sequence is assigned, because it decodes that field.
            BuildSequenceData();
        }

        // Runs for every accepted record, so the shared GAS data reflects the last record built.
        // sequence is still null here if this instance never received one.
        GlobalData.Instance.BattleSimulateGASData.SetSimulateData(random_seed, attacker_replay_info, defender_replay_info, sequence);
        
        return true;
	}

	// ******************************영지 관라 히스토리 빌드
	public void BuildForNewLand(JsonData data, cNewLandHistoryData historyData, HistoryType emType)
	{
		// Both values are stored before the random_seed check, so a record without replay inputs
		// still carries its type and land history for display.
		history_type = emType;
		this.newLandHistoryData = historyData;

        if (((IDictionary)data).Contains("random_seed") == false) return;
        // 상대가 초보방패 적용중이라면 random_seed, attacker_replay_info, defender_replay_info 은 빠져있습니다.

        this.random_seed = Util.ParseInt(data["random_seed"]);
        this.attacker_replay_info = (string)data["attacker_replay_info"];
        this.defender_replay_info = (string)data["defender_replay_info"];

        // Identity, level, time and result come from historyData, not from data; data supplies
        // only the replay inputs and the sequence.
        this.attack_user_no = historyData.attacker_user_no;
        this.attack_user_name = historyData.attacker_nickname;
        this.attack_user_level = historyData.attacker_level;
        this.defense_user_no = historyData.defender_user_no;
        this.defense_user_name = historyData.defender_nickname;
        this.defense_user_level = historyData.defender_level;
        this.play_time_unix_timestamp = historyData.play_dt;
        this.result = historyData.result;
		this.attack_leader_mercenary_info_no = historyData.attack_leader_mercenary_info_no;
		this.defense_leader_mercenary_info_no = historyData.defense_leader_mercenary_info_no;

		if (((IDictionary)data).Contains("sequence"))
		{
			this.sequence = (string)data["sequence"];

            BuildSequenceData();
		}

        // Only reached when random_seed was present, so a record without replay inputs leaves the
        // shared GAS data as the previous record set it.
        GlobalData.Instance.BattleSimulateGASData.SetSimulateData(random_seed, attacker_replay_info, defender_replay_info, sequence);
    }

    /// <summary>
    /// Decompresses sequence with LocalDefine.DeCompressString, parses the result as JSON and reads
    /// the optional NewLandBuffInfo object, copying each of its four buff keys only when present. A
    /// null or empty sequence returns at once and leaves replayVersion unchanged. Example: a
    /// decoded sequence with version 1.5 sets replayVersion to 1.5f, and one without a version key
    /// sets 1.0f.
    /// </summary>
    void BuildSequenceData()
    {
        if (this.sequence == null || this.sequence.Length == 0)
            return;

        string jsonData = LocalDefine.DeCompressString(this.sequence);
        JsonData decompress = LitJson.JsonMapper.ToObject(jsonData);
        if(decompress.ContainKey("NewLandBuffInfo"))
        {
            JsonData buff = decompress["NewLandBuffInfo"];                 
            if (buff.ContainKey("attacker_buy_buff_type")) this.attacker_buy_buff_type = (int)buff["attacker_buy_buff_type"];
            if (buff.ContainKey("defender_attack_plus_level")) this.defender_attack_plus_level = (int)buff["defender_attack_plus_level"];
            if (buff.ContainKey("defender_defense_plus_level")) this.defender_defense_plus_level = (int)buff["defender_defense_plus_level"];
            if (buff.ContainKey("defender_hp_plus_level")) this.defender_hp_plus_level = (int)buff["defender_hp_plus_level"];
        }
        if (decompress.ContainKey("version"))
        {
            replayVersion = (float)Util.ParseDouble(decompress["version"]);
        }
        else
        {
            replayVersion = 1.0f;
        }
    }

	public string GetTimeString()
	{
		// Converts the stored timestamp with cTime.ToDateTime and formats it with DateTime's
		// default ToString.
		return cTime.ToDateTime(play_time_unix_timestamp).ToString();
	}
}
