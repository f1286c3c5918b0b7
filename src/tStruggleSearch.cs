/*
 * Holds two search results for the guild struggle map. tGuildStruggleSearch parses
 * my_occupy_castle_list with token counts and the full castle list and answers lookups by castle
 * number; tGuildStruggleSpaceSearch parses the spaces of a castle and optional give-up records and
 * looks them up by space number. Both Build methods clear their lists first, so each call replaces
 * earlier results. Protection state in the space types is computed from shield_dt against
 * cTime.Now_Unix at each read rather than stored.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using LitJson;

public class tGuildStruggleSearch
{
    public List<tMyOccupyCastleData> my_occupy_castle_list = new List<tMyOccupyCastleData>();
    public List<tCastleDataBase> castle_list = new List<tCastleDataBase>();

    public void Build(JsonData data)
    {
        my_occupy_castle_list.Clear();
        castle_list.Clear();

        var my_castles = data["my_occupy_castle_list"];
        for (int i = 0; i < my_castles.Count; i++)
        {
            var my_castle = new tMyOccupyCastleData();
            my_castle.Build(my_castles[i]);
            my_occupy_castle_list.Add(my_castle);
        }

        var castles = data["castle_list"];
        for (int i = 0; i < castles.Count; i++)
        {
            var castle = new tCastleDataBase();
            castle.Build(castles[i]);
            castle_list.Add(castle);
        }
    }

    /// <summary>
    /// Returns the first entry for the castle, or null; castle_list may hold several entries for
    /// one castle, which GetOccypyingCastleData returns together.
    /// </summary>
    public tCastleDataBase GetCastleData(int castle_info_no)
    {
        for (int i = 0; i < castle_list.Count; i++)
        {
            if (castle_list[i].castle_info_no == castle_info_no)
                return castle_list[i];
        }

        return null;
    }

    public List<tCastleDataBase> GetOccypyingCastleData(int castle_info_no)
    {
        // Keeps entries for the castle that have an occupying guild or a first-ranked guild,
        // ordered by guild_no ascending; with guild_no values 7, 0 (rank_first_guild_no 3) and 2,
        // the order is 0, 2, 7, and an entry with both numbers 0 is dropped.
        return castle_list.Where(a => a.castle_info_no == castle_info_no && (a.guild_no > 0 || a.rank_first_guild_no > 0)).OrderBy(b => b.guild_no).ToList();
    }

    public tMyOccupyCastleData GetMyOccupyCastleData(int castle_info_no)
    {
        for (int i = 0; i < my_occupy_castle_list.Count; i++)
        {
            if (my_occupy_castle_list[i].castle_info_no == castle_info_no)
                return my_occupy_castle_list[i];
        }

        return null;
    }

    public class tMyOccupyCastleData
    {
        public int castle_info_no;
        public int token_cnt;

        public void Build(JsonData data)
        {
            castle_info_no = (int)data["castle_info_no"];
            token_cnt = (int)data["token_cnt"];
        }

        /// <summary>
        /// Overwrites the stored count with the caller's value rather than adding to it.
        /// </summary>
        public void UpdateTokenCount(int curr_token_cnt)
        {
            token_cnt = curr_token_cnt;
        }
    }

    public class tCastleDataBase
    {
        public int castle_info_no;
        public int guild_no;
        public string guild_name = string.Empty;
        public int guild_level;
        public int guild_icon;
        public string guild_master_nick_name;
        /// <summary>
        /// Stays -1 until Build assigns the server value.
        /// </summary>
        public int guild_member_cnt = -1;

        public int start_event_dt;
        public int end_event_dt;

        public int rank;
        public int rank_first_guild_no;
        public string rank_first_guild_name;
        public int rank_first_guild_icon;

        public void Build(JsonData data)
        {
            castle_info_no = (int)data["castle_info_no"];
            guild_no = (int)data["guild_no"];
            guild_name = (string)data["guild_name"];
            guild_level = (int)data["guild_level"];
            guild_icon = (int)data["guild_icon"];
            guild_master_nick_name = (string)data["guild_master_nick_name"];
            guild_member_cnt = (int)data["guild_member_cnt"];
            start_event_dt = (int)data["start_event_dt"];
            end_event_dt = (int)data["end_event_dt"];
            rank = (int)data["rank"];

            // The rank_first_* keys are optional; absent ones keep their current values, 0 or null
            // on a fresh instance.
            if (data.ContainKey("rank_first_guild_no"))
                rank_first_guild_no = (int)data["rank_first_guild_no"];

            if (data.ContainKey("rank_first_guild_name"))
                rank_first_guild_name = (string)data["rank_first_guild_name"];

            if (data.ContainKey("rank_first_guild_icon"))
                rank_first_guild_icon = (int)data["rank_first_guild_icon"];
        }
    }
}

public class tGuildStruggleSpaceSearch
{
    public List<tCastleSpaceData> space_list = new List<tCastleSpaceData>();
    public List<tGiveUpData> giveup_list = new List<tGiveUpData>();

    public void Build(JsonData data)
    {
        space_list.Clear();
        giveup_list.Clear();

        var spaces = data["space_list"];
        for (int i = 0; i < spaces.Count; i++)
        {
            var space = new tCastleSpaceData();
            space.Build(spaces[i]);
            space_list.Add(space);
        }

        // giveup_list is optional; without it the list stays empty after the Clear above.
        if (data.ContainKey("giveup_list"))
        {
            var giveup = data["giveup_list"];
            for (int i = 0; i < giveup.Count; i++)
            {
                var giveup_data = new tGiveUpData();
                giveup_data.Build(giveup[i]);
                giveup_list.Add(giveup_data);
            }
        }
    }

    /// <summary>
    /// Linear scan returning the first space with that number, or null.
    /// </summary>
    public tCastleSpaceData GetCastleSpaceData(int space_num)
    {
        for (int i = 0; i < space_list.Count; i++)
        {
            if (space_list[i].space_num == space_num)
                return space_list[i];
        }

        return null;
    }

    /// <summary>
    /// Same lookup over the give-up records, returning null when the space has none.
    /// </summary>
    public tGiveUpData GetGiveUpData(int space_num)
    {
        for (int i = 0; i < giveup_list.Count; i++)
        {
            if (giveup_list[i].space_num == space_num)
                return giveup_list[i];
        }

        return null;
    }

    public class tCastleSpaceData
    {
        public int space_num;
        public int user_no;
        public string nick_name;
        public int leader_mercenary_info_no;
        public int leader_costume_info_no;
        public int user_level;
        public int guild_no;
        public string guild_name;
        public int guild_icon;
        public int defence_count;
        public int shield_dt;

        /// <summary>
        /// Compares with the current user's guild number at each read; when the guild_no key was
        /// absent the field stays 0 on a fresh instance.
        /// </summary>
        public bool is_my_guild { get { return GlobalData.Instance.UserInfo.mGuildNo == guild_no; } }
        public bool is_protect { get { return remain_protect_seconds > 0; } }
        /// <summary>
        /// Seconds of shield left, never negative: with shield_dt 1000 and now 940 it is 60, and
        /// once now passes 1000 it is 0, which makes is_protect false.
        /// </summary>
        public int remain_protect_seconds { get { return Mathf.Max(0, shield_dt - cTime.Now_Unix); } }
        /// <summary>
        /// Five percent per defence, capped at 90: 3 defences give 15, 18 or more give 90.
        /// </summary>
        public int penalty_percent { get { return Mathf.Min(90, defence_count * 5); } }

        public void Build(JsonData data)
        {
            space_num = (int)data["space_num"];
            user_no = (int)data["user_no"];
            nick_name = (string)data["nick_name"];
            leader_mercenary_info_no = (int)data["leader_mercenary_info_no"];
            if (data.ContainKey("leader_costume_info_no"))
                leader_costume_info_no = (int)data["leader_costume_info_no"];

            user_level = (int)data["user_level"];
            // guild_name and guild_icon are read only together with guild_no, so a space without
            // guild_no leaves all three at their current values.
            if (data.ContainKey("guild_no"))
            {
                guild_no = (int)data["guild_no"];
                guild_name = (string)data["guild_name"];
                guild_icon = (int)data["guild_icon"];
            }
            defence_count = (int)data["defence_count"];
            if (data.ContainKey("shield_dt"))
                shield_dt = (int)data["shield_dt"];
        }
    }

    public class tGiveUpData
    {
        public int space_num;
        public int shield_dt;

        public bool is_protect { get { return remain_protect_seconds > 0; } }
        public int remain_protect_seconds { get { return Mathf.Max(0, shield_dt - cTime.Now_Unix); } }

        public void Build(JsonData data)
        {
            // Both keys are optional; a missing space_num leaves 0 on a fresh instance, which
            // GetGiveUpData would then match for space number 0.
            if (data.ContainKey("space_num"))
                space_num = (int)data["space_num"];
            if (data.ContainKey("shield_dt"))
                shield_dt = (int)data["shield_dt"];
        }
    }
}
