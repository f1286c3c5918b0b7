/*
 * Keeps per-castle guild rankings for today and yesterday, keyed by castle_info_no. The outer
 * Build either updates the existing entry for that castle or adds a new one, so filling only
 * through it keeps one entry per castle. Each entry trims its lists to ranks below 31, sorts them,
 * and records its refresh time so callers can tell when the data is older than 600 seconds.
 */
using System.Collections.Generic;
using LitJson;
using System.Linq;

public class tGuildStruggleRank
{
    public List<tCastleRankData> castle_rank_list = new List<tCastleRankData>();

    public void Build(int castle_info_no, JsonData data)
    {
        tCastleRankData castle_data = GetCastleRankData(castle_info_no);
        if (castle_data == null)
        {
            var data_new = new tCastleRankData();
            data_new.Build(castle_info_no, data);
            castle_rank_list.Add(data_new);
        }
        else
        {
            castle_data.Build(castle_info_no, data);
        }
    }

    /// <summary>
    /// Linear search returning the first match, or null when that castle has not been built yet.
    /// </summary>
    public tCastleRankData GetCastleRankData(int castle_info_no)
    {
        for (int i = 0; i < castle_rank_list.Count; i++)
        {
            if (castle_rank_list[i].castle_info_no == castle_info_no)
                return castle_rank_list[i];
        }

        return null;
    }

    public class tCastleRankData
    {
        public int castle_info_no;
        public List<tGuildData> today_guild_list = new List<tGuildData>();
        public List<tGuildData> yesterday_guild_list = new List<tGuildData>();

        private int refresh_unix_time;

        public bool is_must_refresh_data
        {
            // refresh_unix_time starts at 0, so this is true before the first Build; afterwards it
            // turns true once more than 600 seconds have passed.
            get { return cTime.Now_Unix - refresh_unix_time > 600; }
        }

        public void Build(int info_no, JsonData data)
        {
            today_guild_list.Clear();
            yesterday_guild_list.Clear();

            castle_info_no = info_no;

            var today_guilds = data["today_guild_list"];
            // One buffer serves both lists; ToList makes a new list each time, so clearing the
            // buffer before the yesterday pass leaves today_guild_list intact.
            List<tGuildData> buff_today_guild = new List<tGuildData>();
            for (int i = 0; i < today_guilds.Count; i++)
            {
                var guild_data = new tGuildData();
                guild_data.Build(today_guilds[i]);
                buff_today_guild.Add(guild_data);
            }
            // Keeps entries with struggle_rank up to 30, orders them by rank ascending and breaks
            // ties by higher occupy_point first; for ranks 2, 1, 31 and 1 the result is the two
            // rank-1 guilds then rank 2, with 31 dropped.
            today_guild_list = buff_today_guild.Where(a => a.struggle_rank < 31).OrderBy(b => b.struggle_rank).ThenByDescending(c => c.occupy_point).ToList();

            var yesterday_guilds = data["yesterday_guild_list"];
            buff_today_guild.Clear();
            for (int i = 0; i < yesterday_guilds.Count; i++)
            {
                var guild_data = new tGuildData();
                guild_data.Build(yesterday_guilds[i]);
                buff_today_guild.Add(guild_data);
            }
            yesterday_guild_list = buff_today_guild.Where(a => a.struggle_rank < 31).OrderBy(b => b.struggle_rank).ThenByDescending(c => c.occupy_point).ToList();

            refresh_unix_time = cTime.Now_Unix;
        }

        /// <summary>
        /// Returns the first guild with that rank, or null when none exists, including any rank of
        /// 31 or above since Build filtered those out.
        /// </summary>
        public tGuildData GetTodayGuildDataByRank(int rank)
        {
            for (int i = 0; i < today_guild_list.Count; i++)
            {
                if (today_guild_list[i].struggle_rank == rank)
                    return today_guild_list[i];
            }

            return null;
        }

        public class tGuildData
        {
            public int guild_no;
            public int guild_level;
            public string guild_name;
            public int guild_icon;
            public int struggle_rank;
            public string guild_master_nick_name;
            public int occupy_point;
            public void Build(JsonData data)
            {
                guild_no = (int)data["guild_no"];
                guild_level = (int)data["guild_level"];
                guild_name = (string)data["guild_name"];
                guild_icon = (int)data["guild_icon"];
                struggle_rank = (int)data["struggle_rank"];
                guild_master_nick_name = (string)data["guild_master_nick_name"];
                occupy_point = (int)data["occupy_point"];
            }
        }
    }
}
