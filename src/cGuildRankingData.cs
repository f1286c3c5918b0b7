/*
 * Defines one ranking row that serves both the guild ranking and the guild member ranking.
 * BuildGuildRankData and BuildMemberRankData fill the same fields from different JSON keys. Every
 * key is optional, so an absent key leaves the field's previous or default value.
 */
using UnityEngine;
using LitJson;



public class cGuildRankingData
{
	/// <summary>
	/// cGuildRankingManager may overwrite rank after a member build so that tied rows share a rank.
	/// </summary>
	public int rank;
	public int check_no;            // 길드 번호, 유저 번호 모두 이 변수를 사용한다.
	public string name;             // 길드 이름, 유저 닉네임 모두 이 변수를 사용한다.
	public int level;               // 길드 레벨, 유저 레벨 모두 이 변수를 사용한다.
	public int icon;
	public int rank_point;
	/// <summary>
	/// Set only by BuildMemberRankData, while icon is set only by BuildGuildRankData.
	/// </summary>
	public int leader_info;
    public int leader_costume_info_no;


	public cGuildRankingData()
	{

	}

	// 길드 랭킹 데이터 빌드
	public void BuildGuildRankData(JsonData json_data)
	{
		if (true == json_data.ContainKey("rank"))
		{
			rank = (int)json_data["rank"];			
		}
		
		if (true == json_data.ContainKey ("guild_no"))
		{
			check_no = (int)json_data["guild_no"];
		}

		if (true == json_data.ContainKey ("guild_name"))
		{
			name = (string)json_data["guild_name"];			
		}

		if (true == json_data.ContainKey ("guild_level"))
		{
			level = (int)json_data["guild_level"];
		}

		if (true == json_data.ContainKey("guild_icon"))
		{
			icon = (int)json_data["guild_icon"];			
		}

		if (true == json_data.ContainKey("rank_point"))
		{
			rank_point = (int)json_data["rank_point"];
		}		
	}

	// 길드원 랭킹 데이터 빌드
	public void BuildMemberRankData(JsonData json_data)
	{
		if (true == json_data.ContainKey("rank"))
		{
			rank = (int)json_data["rank"];			
		}
		
		if (true == json_data.ContainKey ("user_no"))
		{
			check_no = (int)json_data["user_no"];			
		}

		if (true == json_data.ContainKey ("nick_name"))
		{
			name = (string)json_data["nick_name"];
		}

		if (true == json_data.ContainKey ("user_level"))
		{
			level = (int)json_data["user_level"];
		}

		if (true == json_data.ContainKey("rank_point"))
		{
			rank_point = (int)json_data["rank_point"];
		}

		if (true == json_data.ContainKey("leader_mercenary_info_no"))
		{
			leader_info = (int)json_data["leader_mercenary_info_no"];
		}
        if (true == json_data.ContainKey("leader_costume_info_no"))
        {
            leader_costume_info_no = (int)json_data["leader_costume_info_no"];
        }
	}	
}
