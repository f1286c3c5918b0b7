/*
 * Parses a list of past colosseum matches from JSON and sorts it by pvp_date, largest values
 * first.
 */
using LitJson;
using System;
using System.Collections.Generic;

public class cColosseumHistoryList
{
	public class cColosseumHistoryInfo
	{
        public int result;
        public string enemy_nickname;
        public int leader_mercenary_info_no;
        public int enemy_level;
        public int changed_my_rank;
        public string pvp_date;

        public void Build(JsonData data)
        {
            result = Util.ParseInt(data["result"]);
            enemy_nickname = (string)data["enemy_nickname"];
            leader_mercenary_info_no = Util.ParseInt(data["leader_mercenary_info_no"]);
            enemy_level = Util.ParseInt(data["enemy_level"]);
            changed_my_rank = Util.ParseInt(data["changed_my_rank"]);
            pvp_date = (string)data["pvp_date"];
        }
    }

    public List<cColosseumHistoryInfo> list = new List<cColosseumHistoryInfo>();

    public cColosseumHistoryList()
    {
    }

    public void Build(JsonData data)
    {
        // Each entry in list becomes one cColosseumHistoryInfo; the previous contents are cleared
        // first.
        JsonData jsonData = data["list"];

        list.Clear();
        for (int i = 0; i < jsonData.Count; i++)
        {
            cColosseumHistoryInfo info = new cColosseumHistoryInfo();
            info.Build(jsonData[i]);
            list.Add(info);
        }

        // Compares three numeric slices of pvp_date, characters 0–5, then 7–8, then 10–11, each in
        // descending order, moving to the next slice only on a tie. Every date must be at least 12
        // characters long with digits in those slices, or Substring or int.Parse throws.
        // Characters outside the slices are never compared, so entries equal in all three slices
        // have no guaranteed order.
        list.Sort((cColosseumHistoryInfo x, cColosseumHistoryInfo y) =>
        {
            int x_year = int.Parse(x.pvp_date.Substring(0, 6));
            int y_year = int.Parse(y.pvp_date.Substring(0, 6));
            if (y_year.CompareTo(x_year) != 0) return y_year.CompareTo(x_year);
            else
            {
                int x_day = int.Parse(x.pvp_date.Substring(7, 2));
                int y_day = int.Parse(y.pvp_date.Substring(7, 2));
                if (y_day.CompareTo(x_day) != 0) return y_day.CompareTo(x_day);
                else
                {
                    int x_hour = int.Parse(x.pvp_date.Substring(10, 2));
                    int y_hour = int.Parse(y.pvp_date.Substring(10, 2));

                    return y_hour.CompareTo(x_hour);
                }
            }
        });
    }
}
