// One hero of a guild struggle party: slot, leader flag and the hero number.
using LitJson;

public class tStruggleMercenaryData
{
	public int mercenary_no;
	public int slot_no;
	public int is_leader;		// 1 = 리더

	public void Build(JsonData data)
	{
		if (data.ContainKey("mercenary_no"))	mercenary_no = (int)data["mercenary_no"];
		if (data.ContainKey("slot_no"))			slot_no = (int)data["slot_no"];
		if (data.ContainKey("is_leader"))		is_leader = (int)data["is_leader"];
	}
}
