/*
 * Caches the struggle attack and defence histories received from the server and filters them for
 * display from the local player's point of view. BuildByAttack and BuildByDefence each replace one
 * list and stamp its receive time, which the is_possible_* properties compare with a 300-second
 * interval. GetHistoryList picks a list by view type, keeps entries whose success type fits that
 * view, and sorts them. Each entry's success type is worked out on every read from the stored
 * result and the current user and guild numbers in GlobalData.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System.Linq;

public class tGuildStruggleHistory
{
    /// <summary>
    /// Seconds that must pass after a receive before the matching is_possible_* property turns
    /// true.
    /// </summary>
    private const int RECEIVE_INTERVAL_SECONDS = 300;

    public int receive_attack_unix;
    public int receive_defence_unix;

    public List<tHistoryData> attack_history_list = new List<tHistoryData>();
    public List<tHistoryData> defence_history_list = new List<tHistoryData>();

    /// <summary>
    /// Strictly greater than the interval: received at 1000, the value is false at 1300 and true at
    /// 1301. Both stamps start at 0, so the properties are true before the first build.
    /// </summary>
    public bool is_possible_attack_data { get { return cTime.Now_Unix - receive_attack_unix > RECEIVE_INTERVAL_SECONDS; } }
    public bool is_possible_defence_data { get { return cTime.Now_Unix - receive_defence_unix > RECEIVE_INTERVAL_SECONDS; } }

    public void BuildByAttack(JsonData data)
    {
        // The list is cleared before refilling, so each call replaces the previous attack history
        // rather than appending to it; an empty history_list leaves it empty but still stamps the
        // time.
        attack_history_list.Clear();
        var historys = data["history_list"];
        for (int i = 0; i < historys.Count; i++)
        {
            var history = new tHistoryData();
            history.Build(historys[i]);
            attack_history_list.Add(history);
        }
        receive_attack_unix = cTime.Now_Unix;
    }

    public void BuildByDefence(JsonData data)
    {
        // Same pattern as BuildByAttack, for the defence list and its own timestamp.
        defence_history_list.Clear();
        var historys = data["history_list"];
        for (int i = 0; i < historys.Count; i++)
        {
            var history = new tHistoryData();
            history.Build(historys[i]);
            defence_history_list.Add(history);
        }
        receive_defence_unix = cTime.Now_Unix;
    }

    public List<tHistoryData> GetHistoryList(EHistoryType history_type)
    {
        // The My and Guild views of one side read the same underlying list; only the success-type
        // filter below differs. EHistoryType.None matches neither branch and yields an empty list.
        List<tHistoryData> historys = null;
        if (history_type == EHistoryType.MyAttack || history_type == EHistoryType.GuildAttack)
            historys = attack_history_list;
        else if (history_type == EHistoryType.MyDefence || history_type == EHistoryType.GuildDefence)
            historys = defence_history_list;

        List<tHistoryData> list = new List<tHistoryData>();
        if (historys == null)
            return list;

        for (int i = 0; i < historys.Count; i++)
        {
            EHistorySuccessType success_type = historys[i].history_success_type;
            switch (history_type)
            {
                case EHistoryType.MyAttack:
                    if (success_type == EHistorySuccessType.MyAttackSuccess || success_type == EHistorySuccessType.MyAttackFailed)
                        list.Add(historys[i]);
                    break;

                case EHistoryType.MyDefence:
                    if (success_type == EHistorySuccessType.MyDefenceSuccess || success_type == EHistorySuccessType.MyDefenceFailed)
                        list.Add(historys[i]);
                    break;

                case EHistoryType.GuildAttack:
                    // The guild views are supersets: they also keep the player's own entries,
                    // because history_success_type reports a personal result before it checks
                    // guild membership.
                    if (success_type == EHistorySuccessType.MyAttackSuccess || success_type == EHistorySuccessType.MyAttackFailed || success_type == EHistorySuccessType.MyGuildAttackSuccess || success_type == EHistorySuccessType.MyGuildAttackFailed)
                        list.Add(historys[i]);
                    break;

                case EHistoryType.GuildDefence:
                    if (success_type == EHistorySuccessType.MyDefenceSuccess || success_type == EHistorySuccessType.MyDefenceFailed || success_type == EHistorySuccessType.MyGuildDefenceSuccess || success_type == EHistorySuccessType.MyGuildDefenceFailed)
                        list.Add(historys[i]);
                    break;
            }
        }

        // Newest first by play_dt; LINQ ordering is stable, so entries with equal play_dt keep
        // their list order.
        return list.OrderByDescending(a => a.play_dt).ToList();
    }

    public class tHistoryData
    {
        public int history_seq;
        public int castle_info_no;
        public int space_num;

        public int attacker_user_no;
        public int attacker_user_level;
        public string attacker_nick_name;
        public int attacker_leader_mercenary_info_no;
        public string attacker_guild_name;
        public int attacker_guild_no;
        public int attacker_guild_icon;

        public int defender_user_no;
        public int defender_user_level;
        public string defender_nick_name;
        public int defender_leader_mercenary_info_no;
        public string defender_guild_name;
        public int defender_guild_no;
        public int defender_guild_icon;

        public int result;
        public int play_dt;

        /// <summary>
        /// Personal roles take priority over guild roles: a user who is the attacker gets MyAttack*
        /// even if their guild is also the defender. result 1 means the attacker won, so for the
        /// defending side it maps to Failed.
        /// </summary>
        public EHistorySuccessType history_success_type
        {
            get
            {
                int user_no = GlobalData.Instance.UserInfo.mUserNo;
                if (user_no == attacker_user_no)
                {
                    if (result == 1)
                        return EHistorySuccessType.MyAttackSuccess;
                    else
                        return EHistorySuccessType.MyAttackFailed;
                }
                else if (user_no == defender_user_no)
                {
                    if (result == 1)
                        return EHistorySuccessType.MyDefenceFailed;
                    else
                        return EHistorySuccessType.MyDefenceSuccess;
                }

                // Reached only when the player is neither attacker nor defender; entries involving
                // neither the player nor their guild become None, which no history view keeps.
                int my_guild_no = GlobalData.Instance.UserInfo.mGuildNo;
                if (my_guild_no == attacker_guild_no)
                {
                    if (result == 1)
                        return EHistorySuccessType.MyGuildAttackSuccess;
                    else
                        return EHistorySuccessType.MyGuildAttackFailed;
                }
                else if (my_guild_no == defender_guild_no)
                {
                    if (result == 1)
                        return EHistorySuccessType.MyGuildDefenceFailed;
                    else
                        return EHistorySuccessType.MyGuildDefenceSuccess;
                }
                else
                {
                    return EHistorySuccessType.None;
                }
            }
        }

        public void Build(JsonData data)
        {
            // Every key is read without a presence check, so the server payload is expected to
            // carry all of them.
            history_seq = (int)data["history_seq"];
            castle_info_no = (int)data["castle_info_no"];
            space_num = (int)data["space_num"];

            attacker_user_no = (int)data["attacker_user_no"];
            attacker_user_level = (int)data["attacker_user_level"];
            attacker_nick_name = (string)data["attacker_nick_name"];
            attacker_leader_mercenary_info_no = (int)data["attacker_leader_mercenary_info_no"];
            attacker_guild_name = (string)data["attacker_guild_name"];
            attacker_guild_no = (int)data["attacker_guild_no"];
            attacker_guild_icon = (int)data["attacker_guild_icon"];

            defender_user_no = (int)data["defender_user_no"];
            defender_user_level = (int)data["defender_user_level"];
            defender_nick_name = (string)data["defender_nick_name"];
            defender_leader_mercenary_info_no = (int)data["defender_leader_mercenary_info_no"];
            defender_guild_name = (string)data["defender_guild_name"];
            defender_guild_no = (int)data["defender_guild_no"];
            defender_guild_icon = (int)data["defender_guild_icon"];

            result = (int)data["result"];
            play_dt = (int)data["play_dt"];
        }
    }

    /// <summary>
    /// Success and Failed are from the named side's view: MyDefenceSuccess means the attacker did
    /// not win.
    /// </summary>
    public enum EHistorySuccessType
    {
        MyAttackSuccess = 0,
        MyAttackFailed = 1,
        MyDefenceSuccess = 2,
        MyDefenceFailed = 3,
        MyGuildAttackSuccess = 4,
        MyGuildAttackFailed = 5,
        MyGuildDefenceSuccess = 6,
        MyGuildDefenceFailed = 7,
        None = 8,
    }

    public enum EHistoryType
    {
        MyAttack = 0,
        MyDefence = 1,
        GuildAttack = 2,
        GuildDefence = 3,
        None
    }
}
