/*
 * Plain data types for guild war screens: a top ranking with siege open and time fields, a castle
 * summary, and user and guild rankings, each filled by its Build method from fixed JSON keys. The
 * list builders allocate a new array sized to the "list" array, so each Build replaces the
 * previous contents. The two rank lists add SetRank, which must run after Build, because Build
 * resets every rank to 0 and SetRank derives ranks from array order and scores.
 */
using LitJson;
using System.Collections.Generic;

/// <summary>
/// Groups the war data for one screen; nothing here builds its members, and the constructor leaves
/// them at their defaults.
/// </summary>
public class cGuildWarInfo
{
    public int SiegeInfoNo;
    public cGuildWarTopRankList TopRankList;
    public cGuildWarCastleInfo CastleInfo;
    public int SelectedSiegeInfoNo;
    public cGuildWarUserRankList UserRankList;
    public cGuildWarGuildRankList GuildRankList;
    public cGuildWarInfo()
    {
    }
}
public class cGuildWarTopRankList
{
    public int siege_open;
    public int siege_start_dt;
    public int siege_end_dt;
    /// <summary>
    /// Null until Build runs; Build then allocates a new array matching the JSON array's length.
    /// </summary>
    public List[] list;

    public cGuildWarTopRankList()
    {

    }
    public void Build(JsonData json_data)
    {
        siege_open = (int)json_data["siege_open"];
        siege_start_dt = (int)json_data["siege_start_dt"];
        siege_end_dt = (int)json_data["siege_end_dt"];
        JsonData data = json_data["list"];
        list = new List[data.Count];
        for (int i = 0; i < data.Count; i++)
        {
            list[i] = new List();
            list[i].Build(data[i]);
        }
    }
    public class List
    {
        public int siege_info_no;
        public int guild_no;
        public string guild_name;
        public int guild_icon;
        public int score;
        public List()
        {

        }
        public void Build(JsonData json_data)
        {
            siege_info_no = (int)json_data["siege_info_no"];
            guild_no = (int)json_data["guild_no"];
            guild_name = (string)json_data["guild_name"];
            guild_icon = (int)json_data["guild_icon"];
            score = (int)json_data["score"];
        }
    }
}

/// <summary>
/// Castle summary: guild count and the previous week's top guild, read from fixed keys.
/// </summary>
public class cGuildWarCastleInfo
{
    public int guild_count;
    public int last_week_top_guild_no;
    public string last_week_top_guild_name;
    public cGuildWarCastleInfo()
    {

    }
    public void Build(JsonData json_data)
    {
        guild_count = (int)json_data["guild_count"];
        last_week_top_guild_no = (int)json_data["last_week_top_guild_no"];
        last_week_top_guild_name = (string)json_data["last_week_top_guild_name"];
    }
}
public class cGuildWarUserRankList
{
    public List[] list;
    public cGuildWarUserRankList()
    {

    }
    /// <summary>
    /// Assigns competition-style ranks in array order. Ties are detected only between adjacent
    /// entries and copy the rank of the first entry in the run; the next distinct score resumes at
    /// its index plus one. Example: scores 90, 90, 80 get ranks 1, 1, 3.
    /// </summary>
    public void SetRank()
    {
        int data = 1;
        List prev_list = null;
        // list is null until Build runs, so Build must come first.
        for (int i = 0; i < list.Length; i++)
        {
            if (prev_list != null && list[i].score == prev_list.score)
                list[i].rank = prev_list.rank;
            else
            {
                list[i].rank = data + i;
                prev_list = list[i];
            }
        }
    }
    public void Build(JsonData json_data)
    {
        JsonData data = json_data["list"];
        list = new List[data.Count];
        for (int i = 0; i < data.Count; i++)
        {
            list[i] = new List();
            list[i].Build(data[i]);
        }
    }
    public class List
    {
        public int score;
        public int user_no;
        public string nick_name;
        public int leader_mercenary_no;
        public int mercenary_info_no;
        public int rank;
        public List()
        {

        }
        public void Build(JsonData json_data)
        {
            score = (int)json_data["score"];
            user_no = (int)json_data["user_no"];
            nick_name = (string)json_data["nick_name"];
            leader_mercenary_no = (int)json_data["leader_mercenary_no"];
            mercenary_info_no = (int)json_data["mercenary_info_no"];
            // Rank starts at 0 and is filled only by SetRank.
            rank = 0;
        }
    }
}
public class cGuildWarGuildRankList
{
    public List[] list;
    public cGuildWarGuildRankList()
    {

    }
    /// <summary>
    /// Same ranking rule as the user list: adjacent equal scores share a rank, and the next
    /// distinct score takes its index plus one.
    /// </summary>
    public void SetRank()
    {
        int data = 1;
        List prev_list = null;
        for (int i = 0; i < list.Length; i++)
        {
            if (prev_list != null && list[i].score == prev_list.score)
                list[i].rank = prev_list.rank;
            else
            {
                list[i].rank = data + i;
                prev_list = list[i];
            }
        }
    }
    public void Build(JsonData json_data)
    {
        JsonData data = json_data["list"];
        list = new List[data.Count];
        for (int i = 0; i < data.Count; i++)
        {
            list[i] = new List();
            list[i].Build(data[i]);
        }
    }
    public class List
    {
        public int score;
        public int guild_no;
        public string guild_name;
        public int guild_icon;
        public string guild_boss_nick_name;
        public int rank;
        public List()
        {

        }
        public void Build(JsonData json_data)
        {
            score = (int)json_data["score"];
            guild_no = (int)json_data["guild_no"];
            guild_name = (string)json_data["guild_name"];
            guild_icon = (int)json_data["guild_icon"];
            guild_boss_nick_name = (string)json_data["guild_boss_nick_name"];
            // Reset to 0 here so that a rank from before this Build is never shown until SetRank
            // runs.
            rank = 0;
        }
    }
}
