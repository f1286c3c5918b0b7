using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

public class cGuildBattleInfo
{
    public int is_open;            // 2017.08.15 길드전 오픈 여부, 이값이 참일때만 모든 값이 유효함
    public int stage_info_no;      // 2017.08.15 스테이지 번호
    public int guild_score;        // 2017.08.15 길드 점수
    public int my_score;           // 2017.08.15 내 점수
    public int max_play_cnt;       // 2017.08.15 최대 플레이가능 횟수
    public int use_play_cnt;       // 2017.08.15 소모 플레이 횟수
    public int add_play_cnt;       // 2017.08.15 추가 플레이 횟수
    public int add_play_cnt_cost_1_step;  // 2017.08.15 추가 가능 실행 횟수 원가 1구간
    public int add_play_cnt_1_step;       // 2017.08.15 추가 가능 실행 횟수 구간1 횟수
    public int add_play_cnt_cost_2_step;  // 2017.08.15 추가 가능 실행 횟수 원가 2구간
    public int add_play_cnt_2_step;       // 2017.08.15 추가 가능 실행 횟수 구간2 횟수
    public int add_play_cnt_cost_3_step;  // 2017.08.15 추가 가능 실행 횟수 원가 3구간
    public int max_add_play_cnt_cost;     // 2017.08.15 추가 플레이 최대 가격
    public int subjugation_today_left_second; // 2017.08.15 토벌 종료까지 남은 초

    public JsonData GuildBattle_data; // 2017.08.15 길드전 원본 데이터
    public cGuildBattleGuildRankList guild_rank_list = new cGuildBattleGuildRankList();  // 2017.08.15 길드 랭킹 리스트
    public cGuildBattleUserRankList guild_members_rank_list = new cGuildBattleUserRankList();   // 2017.08.15 길드내 멤버 랭킹 리스트
    public cGuildBattleGuildRankList guild_rank_list_prevDay = new cGuildBattleGuildRankList();  // 2017.08.18 전날 길드 랭킹 리스트
    public cGuildBattleUserRankList guild_members_rank_list_prevDay = new cGuildBattleUserRankList();   // 2017.08.18 전날 길드내 멤버 랭킹 리스트

    public int end_dt; // 2017.08.21 길드전 종료 시간

    /// <summary>
    /// Entry needs both the open flag and a local clock still before end_dt; end_dt is only set
    /// when Build saw is_open above zero.
    /// </summary>
    public bool isEnterGuildBattle
    {
        get
        {
            if (is_open != 1) return false;

            if (end_dt < cTime.Now_Unix) return false;

            return true;
        }
    }

    /// <summary>
    /// Star cost of one extra play. It is 0 while free plays remain; after that the tier depends on
    /// plays used plus plays already added.
    /// </summary>
    public int add_play_cost_star
    {
        get
        {
            if (remain_play_cnt > 0) return 0;

            int cost = 0;

            // Tier bounds are compared with the running total, not with added plays alone.
            int add_cnt = use_play_cnt + add_play_cnt;

            if (add_cnt <= add_play_cnt_1_step)
                cost = add_play_cnt_cost_1_step;
            else if (add_cnt <= add_play_cnt_2_step)
                cost = add_play_cnt_cost_2_step;
            else
                cost = (add_cnt - add_play_cnt_2_step) * add_play_cnt_cost_3_step;

            // The result never exceeds 1000, whatever the tiers give.
            return (cost <= 1000) ? cost : 1000;
        }
    }

    public int remain_play_cnt
    {
        get
        {
            // Clamped at 0 so that using more plays than the maximum never shows a negative count.
            return Mathf.Max(0, possible_max_play_cnt - use_play_cnt);
        }
    }

    public int possible_max_play_cnt
    {
        get
        {
            return this.max_play_cnt;
        }
    }

    /// <summary>
    /// Returns a new list, so the caller may reorder or trim it without touching the stored
    /// ranking. The entries themselves are shared.
    /// </summary>
    public List<cGuildBattleUserRankList.GuildUserRankData> GetMemberRankWithAllUser()
    {
        List<cGuildBattleUserRankList.GuildUserRankData> reList = new List<cGuildBattleUserRankList.GuildUserRankData>();

        if (this.guild_members_rank_list.list != null)
        {
            for (int i = 0; i < this.guild_members_rank_list.list.Count; ++i)
            {
                reList.Add(this.guild_members_rank_list.list[i]);
            }
        }

        return reList;
    }

    // 2017.08.20 전날 길드 멤버 정보 리스트
    public List<cGuildBattleUserRankList.GuildUserRankData> GetMemberRankWithAllUser_PrevDay()
    {
        List<cGuildBattleUserRankList.GuildUserRankData> reList = new List<cGuildBattleUserRankList.GuildUserRankData>();

        if (this.guild_members_rank_list_prevDay.list != null)
        {
            for (int i = 0; i < this.guild_members_rank_list_prevDay.list.Count; ++i)
            {
                reList.Add(this.guild_members_rank_list_prevDay.list[i]);
            }
        }

        return reList;
    }

    /// <summary>
    /// Reads the guild battle payload. When is_open is 0 or below, it returns before any other
    /// field is read, so values from an earlier Build stay in place.
    /// </summary>
    public void Build(JsonData json_data)
    {
        // 길드 정보와 약간의 차이점 존재. 길드는 MyGuildInfo.is_open 이 파라미터인데, 길드전 오픈여부는 GuildBattleInfo.is_open가 파라미터임
        is_open = (int)json_data["is_open"];
        if (is_open <= 0) { return; }

        stage_info_no = (int)json_data["stage_info_no"];
        guild_score = (int)json_data["guild_score"];
        my_score = (int)json_data["my_score"];
        max_play_cnt = (int)json_data["max_play_cnt"];
        use_play_cnt = (int)json_data["use_play_cnt"];
        add_play_cnt = (int)json_data["add_play_cnt"];
        add_play_cnt_cost_1_step = (int)json_data["add_play_cnt_cost_1_step"];
        add_play_cnt_1_step = (int)json_data["add_play_cnt_1_step"];
        add_play_cnt_cost_2_step = (int)json_data["add_play_cnt_cost_2_step"];
        add_play_cnt_2_step = (int)json_data["add_play_cnt_2_step"];
        add_play_cnt_cost_3_step = (int)json_data["add_play_cnt_cost_3_step"];
        max_add_play_cnt_cost = (int)json_data["max_add_play_cnt_cost"];
        subjugation_today_left_second = (int)json_data["subjugation_today_left_second"]; // 2017.08.15 길드전 토벌 종료까지 남은 시간(초)
        int current_time = cTime.Now_Unix;
        // Turns the server's seconds-left into an absolute local time, one second early. For
        // example, now 1000 and 60 seconds left give end_dt 1059.
        end_dt = current_time + subjugation_today_left_second - 1; // 2017.08.20 종료시간 설정

        // 길드 랭킹 리스트
        CreateList_GuildRanking(json_data);
        // Guild ranks are built first, then member ranks. Both read the same json and rank by the
        // same local day.
        CreateList_UserRanking(json_data);

        // 원본 데이터
        GuildBattle_data = json_data;
    }

    // 2017.08.20 길드 랭킹 리스트 생성
    private void CreateList_GuildRanking(JsonData json_data)
    {
        // 2017.08.18 날짜 판단
        int n_Today = cTime.ToDateTime(cTime.Now_Unix).Day;

        cGuildBattleGuildRankList temp_guildbattle_guild_list = new cGuildBattleGuildRankList();
        temp_guildbattle_guild_list.Build(json_data, "guild_rank_list");

        // The full date is compared, so an entry from the previous month is counted as earlier.
        var list_PrevDayGuild = temp_guildbattle_guild_list.list.Where(a => a.subjugationDay < int.Parse(cTime.ToDateTime(cTime.Now_Unix).ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture)));

        // Ties are broken by higher guild level, then lower guild number, so that ranks are stable
        // across rebuilds.
        guild_rank_list_prevDay.list = list_PrevDayGuild.OrderByDescending(a => a.score)
                                                                .ThenByDescending(b => b.guild_level)
                                                                .ThenBy(c => c.guild_no).ToList();
        for (int i = 0; i < guild_rank_list_prevDay.list.Count; ++i)
        {
            // Rank is written onto the shared entry objects and runs 1..n in sorted order.
            guild_rank_list_prevDay.list[i].rank = i + 1;
        }

        var list_TodayGuild = temp_guildbattle_guild_list.list.Where(a => GetDay(a.subjugationDay) == n_Today);

        guild_rank_list.list = list_TodayGuild.OrderByDescending(a => a.score)
                                                         .ThenByDescending(b => b.guild_level)
                                                         .ThenBy(c => c.guild_no).ToList();
        for (int i = 0; i < guild_rank_list.list.Count; ++i)
        {
            guild_rank_list.list[i].rank = i + 1;
        }
    }

    // 2017.08.20 유저 랭킹 리스트 생성
    private void CreateList_UserRanking(JsonData json_data)
    {
        // Builds the member rankings for yesterday and today. Each starts from the current roster
        // and appends players who scored but are no longer listed.
        cGuildBattleUserRankList temp_list = new cGuildBattleUserRankList();
        temp_list.Build(json_data, "guild_members_rank_list");

        // 기본 현재 기준으로
        DateTime dtToday = cTime.ToDateTime(cTime.Now_Unix);
        int n_Today = dtToday.Day;

        // 2017.08.20 전체 중 전날 데이터
        List<cGuildBattleUserRankList.GuildUserRankData> list_PrevDayMember = temp_list.list.Where(a => a.subjugationDay < int.Parse(dtToday.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture))).ToList();

        // 2017.08.20 새롭게 리스트 생성
        List<cGuildBattleUserRankList.GuildUserRankData> newList = new List<cGuildBattleUserRankList.GuildUserRankData>();

        // 2017.08.20 현 길드 유저와 전날 길드전 유저 포함 전체 리스트 생성
        for (int i = 0; i < GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.MemberList.list.Count; ++i)
        {
            // Every current member appears even without a score. Such a member keeps whatever
            // score Convert gives.
            GuildMemberList.List currentMember = GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.MemberList.list[i];

            cGuildBattleUserRankList.GuildUserRankData makeUser = cGuildBattleUserRankList.GuildUserRankData.Convert(currentMember);

            // 2017.08.20 이미 리스트에 추가 되어있다면?
            cGuildBattleUserRankList.GuildUserRankData existsInfo = list_PrevDayMember.Find(a => a.user_no == currentMember.user_no);

            if (existsInfo != null)
            {
                // 2017.08.20 이미 있다면 스코어 값 업데이트
                makeUser.score = existsInfo.score;
            }

            newList.Add(makeUser);
        }

        // 2017.08.20 전날 데이터 중 다 보내지 못한 유저들 추가하기
        for(int i = 0; i < list_PrevDayMember.Count; ++i)
        {
            // A scored entry is appended only when no current member has that user_no, so nobody
            // is listed twice.
            GuildMemberList.List current = GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.MemberList.list.Find(a => a.user_no == list_PrevDayMember[i].user_no);

            // 2017.08.20 이미 추가 되었다면
            if (current != null) continue;

            newList.Add(list_PrevDayMember[i]);
        }

        // 2017.08.20 전날 정보 삽입
        guild_members_rank_list_prevDay.list = newList.OrderByDescending(a => a.score).ThenByDescending(b => b.level).ThenBy(c => c.nick_name).ToList();

        for (int i = 0; i < guild_members_rank_list_prevDay.list.Count; ++i)
        {
            guild_members_rank_list_prevDay.list[i].rank = i + 1;
        }

        // 2017.08.20 전체 중 금일 데이터
        List<cGuildBattleUserRankList.GuildUserRankData> list_TodayMember = temp_list.list.Where(a => GetDay(a.subjugationDay) == n_Today).ToList();

        // 2017.08.20 새롭게 리스트 생성
        newList = new List<cGuildBattleUserRankList.GuildUserRankData>();

        // 2017.08.20 현 길드 유저와 금일 길드전 유저 포함 전체 리스트 생성
        for (int i = 0; i < GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.MemberList.list.Count; ++i)
        {
            GuildMemberList.List currentMember = GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.MemberList.list[i];

            cGuildBattleUserRankList.GuildUserRankData makeUser = cGuildBattleUserRankList.GuildUserRankData.Convert(currentMember);

            // 2017.08.20 이미 리스트에 추가 되어있다면?
            cGuildBattleUserRankList.GuildUserRankData existsInfo = list_TodayMember.Find(a => a.user_no == currentMember.user_no);

            if (existsInfo != null)
            {
                // 2017.08.20 이미 있다면 스코어 값 업데이트
                makeUser.score = existsInfo.score;
            }

            newList.Add(makeUser);
        }

        // 2017.08.20 금일 데이터 중 다 보내지 못한 유저들 추가하기
        for (int i = 0; i < list_TodayMember.Count; ++i)
        {
            GuildMemberList.List current = GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.MemberList.list.Find(a => a.user_no == list_TodayMember[i].user_no);

            // 2017.08.20 이미 추가 되었다면
            if (current != null) continue;

            newList.Add(list_TodayMember[i]);
        }

        // 2017.08.20 금일 정보 삽입
        guild_members_rank_list.list = newList.OrderByDescending(a => a.score).ThenByDescending(b => b.level).ThenBy(c => c.nick_name).ToList();

        for (int i = 0; i < guild_members_rank_list.list.Count; ++i)
        {
            guild_members_rank_list.list[i].rank = i + 1;
        }
    }

    // 2017.08.20 날짜 구하기
    private static int GetDay(int subjugationDay)
    {
        // 2017.08.20 데이터에서 날짜를 얻어 옴
        DateTime dt = DateTime.ParseExact(subjugationDay.ToString(), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);

        return dt.Day;
    }
}
