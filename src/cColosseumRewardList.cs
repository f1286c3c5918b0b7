/*
 * Holds reward rows for ranking ranges, parsed from the list array of a JSON reply.
 */
using LitJson;

public class cColosseumRewardList
{
    public class cColosseumRewardInfo
    {
        public int start_ranking;
        public int end_ranking;
        public int item_info_no;
        public int item_cnt;

        public void Build(JsonData data)
        {
            // Direct int casts from JsonData throw InvalidCastException unless the value was read
            // as an integer.
            start_ranking = (int)data["start_ranking"];
            end_ranking = (int)data["end_ranking"];
            item_info_no = (int)data["item_info_no"];
            item_cnt = (int)data["item_cnt"];
        }
    }

    public cColosseumRewardInfo[] list;

    public cColosseumRewardList()
    {
    }

    public void Init()
    {
        // Gives list an empty array so it can be looped over before any Build.
        list = new cColosseumRewardInfo[0];
    }

    public void Build(JsonData data)
    {
        JsonData jsonData = data["list"];
        list = new cColosseumRewardInfo[jsonData.Count];
        for (int i = 0; i < jsonData.Count; i++)
        {
            list[i] = new cColosseumRewardInfo();
            list[i].Build(jsonData[i]);
        }
    }
}
