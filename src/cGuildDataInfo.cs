/*
 * Holds the client's guild state and fills it from server JSON with LitJson. cGuildDataInfo groups
 * the guild objects; some start null and others are created up front. Each Build method copies
 * JSON keys into plain fields. GuildInfo and GuildMyInfo reuse the name, number, level and icon
 * parsing in GuildInfoBase. GuildProtocolTimeCheck limits guild info refreshes to one per minute,
 * and GuildMyInfo reconnects the chat's guild channel when the guild number changes.
 */
using System.Collections.Generic;
using LitJson;


public class cGuildDataInfo
{
    /// <summary>
    /// These fields stay null until the matching data is assigned. The fields after the blank line
    /// are created up front and are never null at start.
    /// </summary>
    public GuildRecommendList RecommendGuildList = null;
    public GuildJoinRequestList JoinRequestList = null;
    public GuildInfo MyGuildDetailInfo = null;
    public GuildInfo CurrentGuildDetailInfo = null;
    public GuildSearchList GuildSearchList = null;
    public GuildJoinRequestUserList JoinRequestUserList = null;
    public cGuildBattleInfo GuildBattleInfo = null;
    public cNetherWorldValue NetherWorldValue = null;
    public DataFormRaidWeapon SelectedWeapon = null;
    public tGuildAttendanceData GuildAttendanceData = null;

    public cGuildWarInfo GuildWarInfo = new cGuildWarInfo();
    public GuildMyInfo MyGuildInfo = new GuildMyInfo();
    public GuildWeaponMakeList WeaponMakeList = new GuildWeaponMakeList();
    public GuildProtocolTimeCheck GuildProtocolTimeCheck = new GuildProtocolTimeCheck();
    public cGuildRankingManager GuildRankingManager = new cGuildRankingManager();
}

// 길드 프로토콜 콜 시간제한
public class GuildProtocolTimeCheck
{
    /// <summary>
    /// Starts at 0, so the first check passes. Each SetPrevConnectTime call restarts the 60-second
    /// window.
    /// </summary>
    int prev_connect_time = 0;

    public bool is_possible_connect_guild_info
    {
        // Example: after a refresh at time 1000, this stays false until the clock passes 1060. At
        // exactly 1060 it is still false.
        get { return cTime.Now_Unix > this.prev_connect_time + 60.0f; }
    }

    /// <summary>
    /// 길드 정보 갱신요청 시 시간 저장 SetPrevConnectTime
    /// </summary>
    public void SetPrevConnectTime()
    {
        this.prev_connect_time = cTime.Now_Unix;    
    }
}


public class GuildCreate
{
    public int guild_no;
    public string guild_name;
    public int gold;
}

public class GuildRecommendList
{
    public class List
    {
        public int guild_no;
        public int level;
        public int exp;
        public int gp;
        public string guild_name;
        public int guild_icon;
        public int master_user_no;
        public string master_nick_name;
        public int member_cnt;
        public int max_member_cnt;
        public int join_type;

        /// <summary>
        /// Only exp is optional and defaults to 0. Every other key is read without a presence
        /// check.
        /// </summary>
        public void Build(JsonData json_data)
        {
            guild_no = (int)json_data["guild_no"];
            level = (int)json_data["level"];
            exp = (json_data.ContainKey("exp")) ? (int)json_data["exp"] : 0;
            gp = (int)json_data["gp"];
            guild_name = (string)json_data["guild_name"];
            guild_icon = (int)json_data["guild_icon"];
            master_user_no = (int)json_data["master_user_no"];
            master_nick_name = (string)json_data["master_nick_name"];
            member_cnt = (int)json_data["member_cnt"];
            max_member_cnt = (int)json_data["max_member_cnt"];
            join_type = (int)json_data["join_type"];
        }
    }

    public List<List> list = new List<List>();
    public List<int> list_no = new List<int>();

    /// <summary>
    /// Takes the whole "list" array first, then adds "new_list" entries whose guild_no is not
    /// already present. Only if fewer than 10 remain does it add "random_list" entries, stopping at
    /// 10. Example: 6 from list and 2 new leave room for 2 random guilds. The first two arrays are
    /// not capped, so the result can exceed 10.
    /// </summary>
    public void Build(LitJson.JsonData json_data)
    {
        LitJson.JsonData guild_array = json_data["list"];

        // list_no mirrors the guild numbers in list for the duplicate checks below, so both are
        // cleared together.
        list.Clear();
        list_no.Clear();
        for (int i = 0; i < guild_array.Count; i++)
        {
            List guild = new List();
            guild.Build(guild_array[i]);
            list.Add(guild);
            list_no.Add(guild.guild_no);
        }

        guild_array = json_data["new_list"];

        for (int i = 0; i < guild_array.Count; i++)
        {
            List guild = new List();
            guild.Build(guild_array[i]);
            if (false == list_no.Contains(guild.guild_no))
            {
                list.Add(guild);
                list_no.Add(guild.guild_no);
            }
        }

        if (10 > list.Count)
        {
            guild_array = json_data["random_list"];

            for (int i = 0; i < guild_array.Count; i++)
            {
                List guild = new List();
                guild.Build(guild_array[i]);
                if (false == list_no.Contains(guild.guild_no))
                {
                    list.Add(guild);
                }

                if (10 <= list.Count) break;
            }
        }
    }
}

public class GuildInfoBase
{
    public string guild_name;
    public int guild_no;
    public int level;
    public int icon;

    public virtual void Build(JsonData json_data)
    {
        guild_no = (int)json_data["guild_no"];
        guild_name = (string)json_data["guild_name"];
        // guild_level takes priority over level. With neither key, level keeps its previous value.
        if (json_data.ContainKey("guild_level"))
        {
            level = (int)json_data["guild_level"];
        }
        else if (json_data.ContainKey("level"))
        {
            level = (int)json_data["level"];
        }        
        icon = (int)json_data["guild_icon"];
    }
}

public class GuildMyInfo : GuildInfoBase
{
    public bool IsTodayAttendance
    { 
        // The server sends attendance as an int flag, and only 1 counts as attended.
        get { return this.is_today_attendance == 1; }
    }

    public string grade;
    public int total_attendance_count;
	public int is_today_attendance = 0;

    public override void Build(JsonData json_data)
    {
        // The user's stored guild number is read first so it can be compared with the number just
        // received.
        int before_guild_no = GlobalData.Instance.UserInfo.mGuildNo;

        base.Build(json_data);

        // Optional keys keep their previous values when absent.
        if (json_data.ContainKey("grade"))
        {
            grade = (string)json_data["grade"];
        }
        if (json_data.ContainKey("total_attendance_count"))
        {
            total_attendance_count = (int)json_data["total_attendance_count"];
        }
		if(json_data.ContainKey("is_today_attendance"))
		{
            is_today_attendance = (int)json_data["is_today_attendance"];
		}

        // 응답받은 길드 번호가 이전 길드 번호와 다를 경우 (0 포함)
        if (0 < this.guild_no && this.guild_no != before_guild_no)
        {
            // 길드를 탈퇴하거나, 길드 정보를 받은 이후
            // 채팅UI에 길드 채널을 새로 연결한다.
            string channelName = cChatManager.Instance.GetGuildChannel(this.guild_no);
            cChatManager.Instance.ConnectChannel(channelName);
        }
    }

    public EGuildGrade GetGrade()
    {
        // Any other grade string, including null, maps to Normal.
        if (grade == "M")
        {
            return EGuildGrade.Master;
        }
        else if (grade == "E")
        {
            return EGuildGrade.Elder;
        }
        return EGuildGrade.Normal;
    }
}

public class GuildInfo : GuildInfoBase
{
    public int exp;
    public int gp;
    public int master_user_no;
    public string master_nick_name;
    public int member_cnt;
    public int max_member_cnt;
    public int join_type;
    public string notice;
    public string description;
    public int send_guild_message_cost;
    public int left_second_for_attendance;
    public int today_attendance_cnt;
    public int yesterday_attendance_cnt;
    public int is_received_today_attendance_reward;

    public int fame_exp;
    public int peace_exp;
    public int research_exp;

    public int contribution_exp
    {
        get
        {
            // Example: 100 fame, 50 peace and 25 research give 175.
            return this.fame_exp + this.peace_exp + this.research_exp;
        }
    }

    public GuildMemberList MemberList = null;

    public bool IsMaster
    {
        get
        {
            return (master_user_no == GlobalData.Instance.UserInfo.mUserNo) ? true : false;
        }
    }

    public override void Build(JsonData json_data)
    {
        base.Build(json_data);

        gp = (int)json_data["gp"];
        if (json_data.ContainKey("exp"))
        {
            exp = (int)json_data["exp"];
        }
        master_user_no = (int)json_data["master_user_no"];
        master_nick_name = (string)json_data["master_nick_name"];
        member_cnt = (int)json_data["member_cnt"];
        max_member_cnt = (int)json_data["max_member_cnt"];
        join_type = (int)json_data["join_type"];
        notice = (string)json_data["notice"];
        description = (string)json_data["description"];

        send_guild_message_cost = (int)json_data["send_guild_message_cost"];
        // Holds an absolute time rather than a duration: the server's remaining seconds plus
        // cTime.ToTimestamp(). Example: 3600 seconds left at timestamp 1000 becomes 4600.
        left_second_for_attendance = (int)json_data["left_second_for_attendance"] + cTime.ToTimestamp();
        today_attendance_cnt = (int)json_data["today_attendance_cnt"];
        yesterday_attendance_cnt = (int)json_data["yesterday_attendance_cnt"];
        is_received_today_attendance_reward = (int)json_data["is_received_today_attendance_reward"];

        this.fame_exp = (int)json_data["fame_exp"];
        this.peace_exp = (int)json_data["peace_exp"];
        this.research_exp = (int)json_data["research_exp"];

        // Each Build replaces the member list with a fresh one instead of merging into it.
        MemberList = new GuildMemberList();
        MemberList.Build(json_data["guild_member_list"]);
    }

    /// <summary>
    /// member_cnt drops only when MemberList reports a removal. MemberList is null until Build has
    /// run.
    /// </summary>
    public void RemoveUser(int user_no)
    {
        bool is_removed = this.MemberList.RemoveUser(user_no);
        if (is_removed)
        {
            member_cnt--;
        }
    }
}
