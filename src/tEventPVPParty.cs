// The player's parties for event PVP, one per season (event_pvp_seq).
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Keeps every season's party rows in one flat list and filters by event_pvp_seq on each query.
/// Build replaces the whole list from the server, while UpdateParty replaces only one season's
/// rows.
/// </summary>
public class tEventPVPParty
{
	public class tEventPartyData
	{
		public int event_pvp_seq;
		public int slot_no;
		public int is_leader;
		public int mercenary_no;
	}

	private List<tEventPartyData> mPartyList = new List<tEventPartyData>();

	public void Build(JsonData data)
	{
		mPartyList.Clear();
		if (!data.ContainKey("party_list"))
			return;

		JsonData list = data["party_list"];
		for (int i = 0; i < list.Count; i++)
		{
			tEventPartyData party = new tEventPartyData();
			// All four keys are read without defaults, so each row must carry them.
			party.event_pvp_seq	= (int)list[i]["event_pvp_seq"];
			party.slot_no		= (int)list[i]["slot_no"];
			party.is_leader		= (int)list[i]["is_leader"];
			party.mercenary_no	= (int)list[i]["mercenary_no"];
			mPartyList.Add(party);
		}
	}

	public List<tEventPartyData> GetEventParty(int event_pvp_seq)
	{
		return mPartyList.FindAll(obj => obj.event_pvp_seq == event_pvp_seq);
	}

	public bool IsContainParty(int event_pvp_seq)
	{
		return mPartyList.Exists(obj => obj.event_pvp_seq == event_pvp_seq);
	}

	// 리더가 없으면 -1
	public int GetLeaderNo(int event_pvp_seq)
	{
		tEventPartyData leader = mPartyList.Find(obj => obj.event_pvp_seq == event_pvp_seq && obj.is_leader == 1);
		return leader == null ? -1 : leader.mercenary_no;
	}

	/// <summary>
	/// Replaces the season's party with the rows [event_pvp_seq, slot_no, is_leader, mercenary_no, ...].
	/// </summary>
	public void UpdateParty(int event_pvp_seq, int[][] rows)
	{
		// Because rows are removed first, an empty rows array leaves the season with no party, and
		// IsContainParty then returns false.
		mPartyList.RemoveAll(obj => obj.event_pvp_seq == event_pvp_seq);
		for (int i = 0; i < rows.Length; i++)
		{
			tEventPartyData party = new tEventPartyData();
			party.event_pvp_seq	= event_pvp_seq;
			// Index 0 is not read; the season comes from the argument. Each row still needs at
			// least four elements.
			party.slot_no		= rows[i][1];
			party.is_leader		= rows[i][2];
			party.mercenary_no	= rows[i][3];
			mPartyList.Add(party);
		}
	}
}
