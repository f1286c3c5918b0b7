/*
 * Parses ranking rows from JSON. cBattleRankInfo reads the fields every row shares. The raid and
 * colosseum subclasses call its Build first and then read their extra fields. cBossRaidMyRankInfo
 * holds the current user's own boss raid standing, and every one of its keys is optional.
 */
using LitJson;
using UnityEngine;


public class cBattleRankInfo
{
    public int rank;
    public int user_no;
    public int level;
    public string nickname;
    public int leader_mercenary_info_no;
    public int leader_costume_info_no;
    public long score;

    public virtual void Build(JsonData data)
    {
        this.rank = (int)data["rank"];
        this.user_no = (int)data["user_no"];
        // leader_costume_info_no is optional and stays 0 when absent; rank, user_no,
        // leader_mercenary_info_no and nickname are required. Neither level nor score is read
        // here.
        this.leader_mercenary_info_no = (int)data["leader_mercenary_info_no"];
        if (data.ContainKey("leader_costume_info_no"))
        {
            this.leader_costume_info_no = (int)data["leader_costume_info_no"];
        }
        this.nickname = (string)data["nickname"];
    }
}

public class cBattleRankInfoWithRaid : cBattleRankInfo
{
    public int level;
    public int battle_count;

    public override void Build(JsonData data)
    {
        // Base fields are read first; this subclass adds level, battle_count and score.
        base.Build(data);
        this.level = (int)data["level"];
        this.battle_count = (int)data["battle_count"];
        this.score = (long)data["score"];


    }
}

public class cBattleRankInfoWithColosseum : cBattleRankInfo
{
    public int hero_level;


    public override void Build(JsonData data)
    {
        base.Build(data);
        this.hero_level = (int)data["hero_level"];
    }
}

// 보스레이드 나의 랭킹 정보
public class cBossRaidMyRankInfo
{
    public long my_score = 0;
    public int my_battle_cnt = 0;
    public int my_rank;

    public bool is_known_my_rank
    {
        get
        {
            // Only -1 marks an unknown rank. If my_rank is missing from the JSON it stays at 0 and
            // counts as known.
            return (my_rank == -1) ? false : true;
        }
    }

    public void Build(JsonData data)
    {
        // Each key is optional, and an absent key leaves its field at its current value.
        if (data.ContainKey("my_score"))
        {
            this.my_score = (long)data["my_score"];
        }

        if (data.ContainKey("my_battle_cnt"))
        {
            this.my_battle_cnt = (int)data["my_battle_cnt"];
        }
        
        if (data.ContainKey("my_rank"))
        {
            this.my_rank = (int)data["my_rank"];
        }
    }
}
