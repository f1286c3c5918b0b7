/*
 * Keeps this week's and last week's guild and member rankings, built from server JSON. Each Build
 * method clears its list and refills it from the response. The my-guild and rival entries are
 * objects reused across builds. Member lists are adjusted so rows with equal rank points share a
 * rank. Helper methods then find the user's own row and the row ranked one place above it. Init
 * empties the four lists only.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class cGuildRankingManager
{
    public List<cGuildRankingData> m_listCurrentGuildRanking = new List<cGuildRankingData>();
    public List<cGuildRankingData> m_listPastGuildRanking = new List<cGuildRankingData>();
    public cGuildRankingData m_CurrentMyGuildRank = null;               // 랭크 페이지 에서 1행에 렌더링 되는 내길드 정보
    public cGuildRankingData m_CurrentRivalGuildRank = null;            // 랭크 페이지 에서 하단 길드 정보
    public int m_PastMyGuildRank = 0;                                      // 히스토리 페이지 에서 1행에 렌더링 되는 내길드 랭킹 (이 값이 0 이면 히스토리 페이지 내길드 슬롯 비우기.)
    public int m_PastMyGuildRankPoint = 0;                                 // 히스토리 페이지 에서 1행에 렌더링 되는 내길드 랭킹 포인트
    public cGuildRankingData m_PastRivalGuildRank = null;               // 히스토리 페이지 에서 하단 길드 정보

    public List<cGuildRankingData> m_listCurrentMemberRanking = new List<cGuildRankingData>();
    public List<cGuildRankingData> m_listPastMemberRanking = new List<cGuildRankingData>();

    // 길드 랭킹 리스트에 정보가 있는지
    public bool IsHaveCurrentGuildRank
    {
        get
        {
            return (null == this.m_listCurrentGuildRanking || 0 == this.m_listCurrentGuildRanking.Count) ? false : true;
        }
    }
    
    public bool IsHavePastGuildRank
    {
        get
        {
            return (null == this.m_listPastGuildRanking || 0 == this.m_listPastGuildRanking.Count) ? false : true;
        }
    }

    // 길드원 랭킹 리스트에 정보가 있는지
    public bool IsHaveCurrentMemberRank
    {
        get
        {
            return (null == this.m_listCurrentMemberRanking || 0 == this.m_listCurrentMemberRanking.Count) ? false : true;
        }
    }

    public bool IsHavePastMemberRank
    {
        get
        {
            return (null == this.m_listPastMemberRanking || 0 == this.m_listPastMemberRanking.Count) ? false : true;
        }
    }

    // 금주 길드 랭킹 데이터 빌드
    public void BuildCurrentGuildRankinfo(JsonData json_data)
    {
        // Only the list is cleared. The my-guild and rival entries keep their earlier contents
        // when the response omits them.
        m_listCurrentGuildRanking.Clear();

        // 길드 랭킹 리스트
        if (json_data.ContainKey("guild_rank_list"))
        {
            JsonData listRankJsonData = json_data["guild_rank_list"];

            for (int i = 0; i < listRankJsonData.Count; ++i)
            {
                cGuildRankingData rankingData = new cGuildRankingData();
                rankingData.BuildGuildRankData(listRankJsonData[i]);
                m_listCurrentGuildRanking.Add(rankingData);
            }
        }

        // 내 길드 정보
        if (json_data.ContainKey("my_guild_rank_info"))
        {
            var rankData = json_data["my_guild_rank_info"];

            // An empty my-guild entry returns from the whole method, so the rival entry in the
            // same response is not read.
            if (null == rankData || 0 >= rankData.Count)
            {
                return;
            }

            // The object is created once and refilled in place on later builds. Keys that are
            // absent keep their earlier values.
            if (null == m_CurrentMyGuildRank)
            {
                m_CurrentMyGuildRank = new cGuildRankingData();
            }

            m_CurrentMyGuildRank.BuildGuildRankData(rankData);            
        }

        // 상대 길드 정보
        if (json_data.ContainKey("comp_guild_rank_info"))
        {
            var rankData = json_data["comp_guild_rank_info"];

            if (null == rankData || 0 >= rankData.Count)
            {
                return;
            }

            if (null == m_CurrentRivalGuildRank)
            {
                m_CurrentRivalGuildRank = new cGuildRankingData();
            }

            m_CurrentRivalGuildRank.BuildGuildRankData(rankData);           
        }
    }    

    // 지난주 길드 랭킹 데이터 빌드
    public void BuildPastGuildRankinfo(JsonData json_data)
    {
        m_listPastGuildRanking.Clear();

        // 길드 랭킹 리스트
        if (json_data.ContainKey("guild_rank_list"))
        {
            JsonData listRankJsonData = json_data["guild_rank_list"];
            for (int i = 0; i < listRankJsonData.Count; ++i)
            {
                cGuildRankingData rankingData = new cGuildRankingData();
                rankingData.BuildGuildRankData(listRankJsonData[i]);
                m_listPastGuildRanking.Add(rankingData);
            }
        }

        // 내 길드 정보
        if (json_data.ContainKey("my_guild_rank_info"))
        {
            var rankData = json_data["my_guild_rank_info"];

            // An empty entry here also returns before the rival entry is read. In that case
            // m_PastMyGuildRank and m_PastMyGuildRankPoint keep their old values.
            if (null == rankData || 0 >= rankData.Count)
            {
                return;
            }

            // Only the rank and point are kept for the history page, so this week's row is left
            // as it is; a rank of 0 empties that slot.
            if (rankData.ContainKey("rank"))
            {
                m_PastMyGuildRank = (int)rankData["rank"];
            }

            if (rankData.ContainKey("rank_point"))
            {
                m_PastMyGuildRankPoint = (int)rankData["rank_point"];
            }
        }

        // 상대 길드 정보
        if (json_data.ContainKey("comp_guild_rank_info"))
        {
            var rankData = json_data["comp_guild_rank_info"];

            if (null == rankData || 0 >= rankData.Count)
            {
                return;
            }

            if (null == m_PastRivalGuildRank)
            {
                m_PastRivalGuildRank = new cGuildRankingData();
            }

            m_PastRivalGuildRank.BuildGuildRankData(rankData);
        }
    }

    // 금주 길드원 랭킹 데이터 빌드
    public void BuildCurrentMemberRankinfo(JsonData json_data)
    {
        // Rows are kept in response order. Each new row is compared only with the row added just
        // before it.
        m_listCurrentMemberRanking.Clear();

        // 길드원 랭킹 리스트
        if (true == json_data.ContainKey("guild_members_rank_list"))
        {
            JsonData listRankJsonData = json_data["guild_members_rank_list"];
            for (int i = 0; i < listRankJsonData.Count; ++i)
            {
                cGuildRankingData rankingData = new cGuildRankingData();
                rankingData.BuildMemberRankData(listRankJsonData[i]);

                if (0 < m_listCurrentMemberRanking.Count)
                {
                    // 현재 데이터의 랭킹 포인트와 이전에 빌드된 데이터의 랭킹 포인트가 동일하면 이전 데이터의 랭킹을 삽입한다.
                    if (rankingData.rank_point == m_listCurrentMemberRanking[m_listCurrentMemberRanking.Count - 1].rank_point)
                    {
                        // Ties chain through: points 500, 500, 500 with server ranks 1, 2, 3
                        // become 1, 1, 1. A following 300 at rank 4 stays 4.
                        rankingData.rank = m_listCurrentMemberRanking[m_listCurrentMemberRanking.Count - 1].rank;
                    }
                }
                m_listCurrentMemberRanking.Add(rankingData);
            }
        }
    }

    // 지난주 길드원 랭킹 데이터 빌드
    public void BuildPastMemberRankinfo(JsonData json_data)
    {
        m_listPastMemberRanking.Clear();

        // 길드원 랭킹 리스트
        if (true == json_data.ContainKey("guild_members_rank_list"))
        {
            JsonData listRankJsonData = json_data["guild_members_rank_list"];
            for (int i = 0; i < listRankJsonData.Count; ++i)
            {
                cGuildRankingData rankingData = new cGuildRankingData();
                rankingData.BuildMemberRankData(listRankJsonData[i]);

                if (0 < m_listPastMemberRanking.Count)
                {
                    // 현재 데이터의 랭킹 포인트와 이전에 빌드된 데이터의 랭킹 포인트가 동일하면 이전 데이터의 랭킹을 삽입한다.
                    if (rankingData.rank_point == m_listPastMemberRanking[m_listPastMemberRanking.Count - 1].rank_point)
                    {
                        // Same tie rule as the current list: points 900, 800, 800 ranked 1, 2, 3
                        // become 1, 2, 2.
                        rankingData.rank = m_listPastMemberRanking[m_listPastMemberRanking.Count - 1].rank;
                    }
                }
                m_listPastMemberRanking.Add(rankingData);
            }
        }
    }

    #region Helpers

    /// <summary>
    /// Compares check_no with the logged-in user's number, so this fits member rows, where check_no
    /// holds user_no.
    /// </summary>
    public cGuildRankingData GetMyCurrentRankInGuildData()
    {
        for (int i = 0; i < this.m_listCurrentMemberRanking.Count; ++i)
        {
            if (this.m_listCurrentMemberRanking[i].check_no == GlobalData.Instance.UserInfo.mUserNo)
            {
                return this.m_listCurrentMemberRanking[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the row whose rank is exactly one less than the user's. Returns null when the user
    /// is absent or ranked 1. Ties can leave a gap: with ranks 1, 1, 3 there is no rank 2 for a
    /// user at 3, so the result is null.
    /// </summary>
    public cGuildRankingData GetRivalCurrentRankInGuildData()
    {
        if (null == this.GetMyCurrentRankInGuildData() || 1 == this.GetMyCurrentRankInGuildData().rank)
        {
            return null;
        }

        for (int i = 0; i < m_listCurrentMemberRanking.Count; ++i)
        {
            // When several rows share the wanted rank, the first in list order is returned.
            if (this.m_listCurrentMemberRanking[i].rank == this.GetMyCurrentRankInGuildData().rank - 1)
            {
                return this.m_listCurrentMemberRanking[i];
            }
        }
        return null;
    }

    
    /// <summary>
    /// Same lookup as GetMyCurrentRankInGuildData, run on last week's member list.
    /// </summary>
    public cGuildRankingData GetMyPastRankInGuildData()
    {
        for (int i = 0; i < this.m_listPastMemberRanking.Count; ++i)
        {
            if (this.m_listPastMemberRanking[i].check_no == GlobalData.Instance.UserInfo.mUserNo)
            {
                return this.m_listPastMemberRanking[i];
            }
        }
        return null;
    }

    
    /// <summary>
    /// Same rule as GetRivalCurrentRankInGuildData, so the same tie gap can give null here.
    /// </summary>
    public cGuildRankingData GetRivalPastRankInGuildData()
    {
        if (null == this.GetMyPastRankInGuildData() || 1 == this.GetMyPastRankInGuildData().rank)
        {
            return null;
        }

        for (int i = 0; i < m_listPastMemberRanking.Count; ++i)
        {
            if (this.m_listPastMemberRanking[i].rank == this.GetMyPastRankInGuildData().rank - 1)
            {
                return this.m_listPastMemberRanking[i];
            }
        }
        return null;
    }

    /// <summary>
    /// m_CurrentMyGuildRank, the two rival entries and the past rank and point values are left as
    /// they are.
    /// </summary>
    public void Init()
    {
        // 금주 길드 랭킹
        if (null != this.m_listCurrentGuildRanking)
        {
            this.m_listCurrentGuildRanking.Clear();
        }

        // 지난주 길드 랭킹
        if (null != this.m_listPastGuildRanking)
        {
            this.m_listPastGuildRanking.Clear();
        }

        // 금주 길드원 랭킹
        if (null != this.m_listCurrentMemberRanking)
        {
            this.m_listCurrentMemberRanking.Clear();
        }

        // 지난주 길드원 랭킹
        if (null != this.m_listPastMemberRanking)
        {
            this.m_listPastMemberRanking.Clear();
        }
    }
    #endregion
}
