// The event PVP seasons listed by the server.
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Build clears the list first, so each call replaces it, and a response without "event_pvp_list"
/// leaves it empty.
/// </summary>
public class tEventPVPDataList
{
	public List<tEventPVPData> event_pvp_list = new List<tEventPVPData>();

	public void Build(JsonData data)
	{
		event_pvp_list.Clear();
		if (!data.ContainKey("event_pvp_list"))
			return;

		JsonData list = data["event_pvp_list"];
		for (int i = 0; i < list.Count; i++)
		{
			tEventPVPData info = new tEventPVPData();
			info.Build(list[i]);
			event_pvp_list.Add(info);
		}
	}

	public tEventPVPData GetEventPVPData(int event_pvp_seq)
	{
		// Returns the first season with that seq, or null when none matches.
		return event_pvp_list.Find(obj => obj.event_pvp_seq == event_pvp_seq);
	}
}
