// A land taken from the player that can still be reclaimed: who took it, its mining and the time left to reclaim.
using LitJson;

public class tNewLandReclaimLandInfo
{
	public int		land_seq;
	public int		land_position;
	public int		land_type;
	public string	land_name;
	public string	land_icon;
	public int		reward_info_no;
	public string	nick_name;				// 빼앗은 유저
	public string	provocation_message;

	public int		mining_gold_cnt_by_min;
	public int		mining_item_info_no;
	public int		mining_item_cnt_by_min;

	/// <summary>
	/// End of the reclaim period in cTime.Now_Unix seconds. Build sets it once, and the remaining
	/// time is counted from it on each read.
	/// </summary>
	int reclaim_end_time;

	public tNewLandReclaimLandInfo() { }

	public void Build(JsonData data)
	{
		if (data.ContainKey("land_seq"))				land_seq = (int)data["land_seq"];
		if (data.ContainKey("land_position"))			land_position = (int)data["land_position"];
		if (data.ContainKey("land_type"))				land_type = (int)data["land_type"];
		if (data.ContainKey("land_name"))				land_name = (string)data["land_name"];
		if (data.ContainKey("land_icon"))				land_icon = (string)data["land_icon"];
		if (data.ContainKey("reward_info_no"))			reward_info_no = (int)data["reward_info_no"];
		if (data.ContainKey("nick_name"))				nick_name = (string)data["nick_name"];
		if (data.ContainKey("provocation_message"))		provocation_message = (string)data["provocation_message"];
		if (data.ContainKey("mining_gold_cnt_by_min"))	mining_gold_cnt_by_min = (int)data["mining_gold_cnt_by_min"];
		if (data.ContainKey("mining_item_info_no"))		mining_item_info_no = (int)data["mining_item_info_no"];
		if (data.ContainKey("mining_item_cnt_by_min"))	mining_item_cnt_by_min = (int)data["mining_item_cnt_by_min"];
		// Turns the relative seconds into an end time: with Now_Unix 1000 and reclaim_remain_sec
		// 300, reclaim_end_time becomes 1300.
		if (data.ContainKey("reclaim_remain_sec"))		reclaim_end_time = cTime.Now_Unix + (int)data["reclaim_remain_sec"];
	}

	/// <summary>
	/// Recomputed on every read: in the example, at Now_Unix 1120 it gives 180. It turns negative
	/// once the end has passed. Without the key in the entry, reclaim_end_time stays 0, so this
	/// gives minus Now_Unix.
	/// </summary>
	public int reclaim_remain_sec { get { return reclaim_end_time - cTime.Now_Unix; } }

	/// <summary>
	/// The resource type is looked up from mining_item_info_no alone; land_type plays no part.
	/// </summary>
	public NewLandDefine.LandResourceType GetLandType()
	{
		return NewLandDefine.GetLandResourceType(mining_item_info_no);
	}

	/// <summary>
	/// Passes the mined item and its per-minute count; the remaining three arguments are always 0,
	/// and mining_gold_cnt_by_min is not passed.
	/// </summary>
	public cUILandResource.tResourceData GetResourceData()
	{
		return new cUILandResource.tResourceData(mining_item_info_no, mining_item_cnt_by_min, 0, 0, 0);
	}
}
