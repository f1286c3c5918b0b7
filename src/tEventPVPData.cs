// One event PVP season: name, period, who may join (lord level, nation, hero limits) and its join cost.
using LitJson;

/// <summary>
/// Holds one season as read from the server's JSON. Build assigns every field on each call: numbers
/// go through GetInt, and strings become empty when their key is absent. A reused object therefore
/// keeps nothing from a previous entry. Start and end times stay as unix seconds in int fields.
/// </summary>
public class tEventPVPData
{
	public int		event_pvp_seq;
	public string	event_pvp_name;
	public string	event_pvp_desc;
	public int		event_start_unix_timestamp;
	public int		event_end_unix_timestamp;

	// 참가 제한 (비트 플래그: nation, mercenary_grade, attribute, type, attack_type)
	public int		min_user_level;
	public int		max_user_level;
	public int		nation;
	public int		mercenary_grade;
	public int		attribute;
	public int		type;
	public int		attack_type;
	/// <summary>
	/// These are three separate excluded slots; a zero in any of them is what a missing key
	/// produces.
	/// </summary>
	public int		except_mercenary_info_no_1;
	public int		except_mercenary_info_no_2;
	public int		except_mercenary_info_no_3;

	// 참가 비용
	public int		join_cost_type;
	public int		join_cost;
	public int		join_cost_item_info_no;
	public int		need_ap;				// 1회 전투에 드는 AP

	public void Build(JsonData data)
	{
		event_pvp_seq					= GetInt(data, "event_pvp_seq");
		event_pvp_name					= data.ContainKey("event_pvp_name") ? (string)data["event_pvp_name"] : string.Empty;
		event_pvp_desc					= data.ContainKey("event_pvp_desc") ? (string)data["event_pvp_desc"] : string.Empty;
		event_start_unix_timestamp		= GetInt(data, "event_start_unix_timestamp");
		event_end_unix_timestamp		= GetInt(data, "event_end_unix_timestamp");
		min_user_level					= GetInt(data, "min_user_level");
		max_user_level					= GetInt(data, "max_user_level");
		nation							= GetInt(data, "nation");
		mercenary_grade					= GetInt(data, "mercenary_grade");
		attribute						= GetInt(data, "attribute");
		type							= GetInt(data, "type");
		attack_type						= GetInt(data, "attack_type");
		except_mercenary_info_no_1		= GetInt(data, "except_mercenary_info_no_1");
		except_mercenary_info_no_2		= GetInt(data, "except_mercenary_info_no_2");
		except_mercenary_info_no_3		= GetInt(data, "except_mercenary_info_no_3");
		join_cost_type					= GetInt(data, "join_cost_type");
		join_cost						= GetInt(data, "join_cost");
		join_cost_item_info_no			= GetInt(data, "join_cost_item_info_no");
		need_ap							= GetInt(data, "need_ap");
	}

	static int GetInt(JsonData data, string key)
	{
		// A missing key reads as 0, so absent limits, costs and timestamps all become 0 rather
		// than failing.
		return data.ContainKey(key) ? (int)data[key] : 0;
	}
}
