/*
 * Turns a server JSON reply into a list of colosseum opponents, each with its mercenary roster, or
 * fills three fixed opponents for the tutorial. The outer Build walks enemy_list and has each
 * cColosseumEnemyInfo parse one opponent. That opponent has each cEnemyInfoList parse one
 * mercenary entry and copies the leader's numbers up to itself. Every Build clears its list first,
 * so calling it again replaces the earlier content, and opponents end up ordered by region.
 */
using LitJson;
using System;
using System.Collections.Generic;

public class cColosseumEnemyList
{
	public class cColosseumEnemyInfo
	{
		public class cEnemyInfoList
		{
            public int mercenary_info_no;
            public int costume_info_no;
            public int level;
            public int strengthen;
            public bool isLeader;

            public void Build(JsonData data)
            {
                mercenary_info_no = Util.ParseInt(data["mercenary_info_no"]);
                // costume_info_no is optional; when the key is missing the field keeps its earlier
                // value, which is 0 on a new instance.
                if (data.ContainKey("costume_info_no"))
                {
                    costume_info_no = Util.ParseInt(data["costume_info_no"]);
                }
                level = Util.ParseInt(data["level"]);
                strengthen = Util.ParseInt(data["strengthen"]);
                // Only an is_leader value of exactly 1 marks the leader; 0, 2 or any other number
                // leaves isLeader false.
                if (Util.ParseInt(data["is_leader"]) == 1)
                    isLeader = true;
                else
                    isLeader = false;
            }

            /// <summary>
            /// Sets only the roster number, level and strengthen; costume_info_no and isLeader stay
            /// at their defaults.
            /// </summary>
            public void BuildTutorial(int mer_info_no, int lv, int str)
            {
                mercenary_info_no = mer_info_no;
                level = lv;
                strengthen = str;
            }
        }

        public int region;
		public int user_no;
        public int level;
        public string nickname;
        public int leader_mercenary_info_no;
        public int costume_info_no;
        public int rank;
        public int is_protected;
        public List<cEnemyInfoList> mer_list = new List<cEnemyInfoList>();

        public JsonData battleInfoJson;

        public void Build(JsonData data)
        {
            // Keeps the whole raw entry alongside the parsed fields.
            battleInfoJson = data;

            region = Util.ParseInt(data["region"]);
            user_no = Util.ParseInt(data["user_no"]);
            level = Util.ParseInt(data["level"]);
            nickname = (string)data["nickname"];
            rank = Util.ParseInt(data["rank"]);
            if (data.ContainKey("is_protected"))
            {
                is_protected = Util.ParseInt(data["is_protected"]);
            }
            JsonData jsonData = data["mercenary_list"];

            mer_list.Clear();
            for (int i = 0; i < jsonData.Count; i++)
            {
                cEnemyInfoList info = new cEnemyInfoList();
                info.Build(jsonData[i]);
                mer_list.Add(info);

                // If several entries carry the leader flag, the last one wins; if none does, the
                // leader fields keep their previous values.
                if (info.isLeader)
                {
                    leader_mercenary_info_no = info.mercenary_info_no;
                    costume_info_no = info.costume_info_no;
                }
            }
        }

        /// <summary>
        /// index must be 0, 1 or 2 because it indexes user_name; for index 2 this gives user_no
        /// -1002 and rank 1034236. The five mercenaries are appended without clearing mer_list.
        /// </summary>
        public void BuildTutorial(int index)
        {
            string[] user_name = { "TUTO1", "TUTO2", "TUTO3" };

            region = index;
            user_no = -1000 - index;
            level = 1;
            nickname = user_name[index];
            leader_mercenary_info_no = 1001;
            rank = 1034234 + index;
            is_protected = 0;

            int[] mer_info_no = { 1001, 1005, 1009, 1109, 1013 };

            for (int i = 0; i < mer_info_no.Length; i++)
            {
                cEnemyInfoList info = new cEnemyInfoList();
                info.BuildTutorial(mer_info_no[i], 1, 0);
                mer_list.Add(info);
            }
        }
    }

    public List<cColosseumEnemyInfo> list = new List<cColosseumEnemyInfo>();

    public cColosseumEnemyList()
    {
    }

    public void Build(JsonData data)
    {
        JsonData jsonData = data["enemy_list"];
        
        list.Clear();
        for (int i = 0; i < jsonData.Count; i++)
        {
            cColosseumEnemyInfo info = new cColosseumEnemyInfo();
            info.Build(jsonData[i]);
            list.Add(info);
        }

        // Sorts ascending by region; List.Sort is not stable, so opponents sharing a region may
        // change their relative order.
        list.Sort((cColosseumEnemyInfo x, cColosseumEnemyInfo y) =>
        {
            return x.region.CompareTo(y.region);
        });
    }

    public void BuildTutorial()
    {
        list.Clear();
        for (int i = 0; i < 3; i++)
        {
            cColosseumEnemyInfo info = new cColosseumEnemyInfo();
            info.BuildTutorial(i);
            list.Add(info);
        }
    }
}
