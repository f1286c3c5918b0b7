/*
 * Parses a guild's struggle status into three lists (occupied castles with their points, guild
 * members, and occupied spaces) and offers a lookup of the spaces a given member holds. Build
 * clears all three lists before refilling them, so each call reflects only the latest payload;
 * each nested type reads one JSON object.
 */
using System.Collections.Generic;
using LitJson;
public class tGuildStruggleInfo
{
    public List<tOccupyCastleData> occupy_castle_list = new List<tOccupyCastleData>();
    public List<tGuildMemberData> guild_member_list = new List<tGuildMemberData>();
    public List<tOccupySpaceData> occupy_space_list = new List<tOccupySpaceData>();
    public void Build(JsonData data)
    {
        occupy_castle_list.Clear();
        guild_member_list.Clear();
        occupy_space_list.Clear();
        // The three arrays are read without key checks, so each must be present in data, though
        // any may be empty.
        var occupy_castles = data["occupy_castle_list"];
        for (int i = 0; i < occupy_castles.Count; i++)
        {
            var castle_data = new tGuildStruggleInfo.tOccupyCastleData();
            castle_data.Build(occupy_castles[i]);
            occupy_castle_list.Add(castle_data);
        }

        var guild_members = data["guild_member_list"];
        for (int i = 0; i < guild_members.Count; i++)
        {
            var guild_member = new tGuildMemberData();
            guild_member.Build(guild_members[i]);
            guild_member_list.Add(guild_member);
        }

        var occupy_spaces = data["occupy_space_list"];
        for (int i = 0; i < occupy_spaces.Count; i++)
        {
            var occupy_space_data = new tOccupySpaceData();
            occupy_space_data.Build(occupy_spaces[i]);
            occupy_space_list.Add(occupy_space_data);
        }
    }

    /// <summary>
    /// Returns a new list on each call, empty when the member holds no space; changing it does not
    /// alter occupy_space_list.
    /// </summary>
    public List<tOccupySpaceData> GetOccupySpaceListByMember(int user_no)
    {
        List<tOccupySpaceData> occupy_spaces = new List<tOccupySpaceData>();
        for (int i = 0; i < occupy_space_list.Count; i++)
        {
            if (occupy_space_list[i].user_no == user_no)
                occupy_spaces.Add(occupy_space_list[i]);
        }
        return occupy_spaces;
    }

    public class tOccupyCastleData
    {
        public int castle_info_no;
        public int occupy_point;
        public void Build(JsonData data)
        {
            castle_info_no = (int)data["castle_info_no"];
            occupy_point = (int)data["occupy_point"];
        }
    }

    public class tGuildMemberData
    {
        public int user_no;
        public string nick_name;
        public int level;
        public string grade;
        public int leader_mercenary_info_no;
        public int leader_costume_info_no;
        public int last_access_dt;

        public void Build(JsonData data)
        {
            user_no = (int)data["user_no"];
            nick_name = (string)data["nick_name"];
            level = (int)data["level"];
            grade = (string)data["grade"];
            leader_mercenary_info_no = (int)data["leader_mercenary_info_no"];
            // Optional key: when absent the field keeps its current value, which is 0 for the
            // fresh instances Build creates.
            if (data.ContainKey("leader_costume_info_no"))
                leader_costume_info_no = (int)data["leader_costume_info_no"];
            last_access_dt = (int)data["last_access_dt"];
        }

        /// <summary>
        /// Maps the one-letter grade code: "M" is Master, "E" is Elder, and any other value,
        /// including null, falls back to Normal.
        /// </summary>
        public EGuildGrade GetGrade()
        {
            if (grade == "M")
                return EGuildGrade.Master;
            else if (grade == "E")
                return EGuildGrade.Elder;
            else
                return EGuildGrade.Normal;
        }
    }

    public class tOccupySpaceData
    {
        public int castle_info_no;
        public int occupy_time;
        public int user_no;
        public int spaceNum;

        public void Build(JsonData data)
        {
            castle_info_no = (int)data["castle_info_no"];

            // Unlike the optional field in tGuildMemberData, a missing occupy_time is reset to 0,
            // so a reused instance does not keep an old value.
            if (data.ContainKey("occupy_time"))
                occupy_time = (int)data["occupy_time"];
            else
                occupy_time = 0;

            user_no = (int)data["user_no"];
            // The JSON key space_num is stored under the field name spaceNum.
            spaceNum = (int)data["space_num"];
        }
    }
}
