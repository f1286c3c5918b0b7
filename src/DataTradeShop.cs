// Trade shop goods keyed by trade_shop_info_no, with one slot list per shop (PVP, guild, VIP, mileage, challenge, oksae).
using System.Collections.Generic;

/// <summary>
/// Holds trade shop goods twice over: every row by trade_shop_info_no in mList, and separately in
/// one list per shop that the AddForX methods fill. The GetbyX methods look a good up by slot_no
/// and slot_seq in their shop's list only. Format resets all seven collections together.
/// </summary>
public class DataTradeShop : IZenreroData
{
	private Dictionary<int, DataFormTradeShop> mList = new Dictionary<int, DataFormTradeShop>();
	/// <summary>
	/// The per-shop lists are independent of mList. A row is in a shop list only if its AddForX
	/// method was called, and Add alone never puts it there.
	/// </summary>
	private List<DataFormTradeShop> mPVPList = new List<DataFormTradeShop>();
	private List<DataFormTradeShop> mGuildList = new List<DataFormTradeShop>();
	private List<DataFormTradeShop> mVIPList = new List<DataFormTradeShop>();
	private List<DataFormTradeShop> mMileageList = new List<DataFormTradeShop>();
	private List<DataFormTradeShop> mChallengeList = new List<DataFormTradeShop>();
	private List<DataFormTradeShop> mOksaeList = new List<DataFormTradeShop>();

	public bool Add(DataFormTradeShop form)
	{
		if (mList.ContainsKey(form.trade_shop_info_no)) return false;

		mList.Add(form.trade_shop_info_no, form);
		return true;
	}

	/// <summary>
	/// AddForX methods skip the duplicate check, so the same good or the same slot can be listed
	/// twice. GetBySlot then returns whichever was added first.
	/// </summary>
	public void AddForPVP(DataFormTradeShop form) { mPVPList.Add(form); }
	public void AddForGuild(DataFormTradeShop form) { mGuildList.Add(form); }
	public void AddForVIP(DataFormTradeShop form) { mVIPList.Add(form); }
	public void AddForMileage(DataFormTradeShop form) { mMileageList.Add(form); }
	public void AddForChallenge(DataFormTradeShop form) { mChallengeList.Add(form); }
	public void AddForOksae(DataFormTradeShop form) { mOksaeList.Add(form); }

	public DataFormTradeShop GetbyPVP(int slot_no, int slot_seq) { return GetBySlot(mPVPList, slot_no, slot_seq); }
	public DataFormTradeShop GetbyGuild(int slot_no, int slot_seq) { return GetBySlot(mGuildList, slot_no, slot_seq); }
	public DataFormTradeShop GetbyVIP(int slot_no, int slot_seq) { return GetBySlot(mVIPList, slot_no, slot_seq); }
	public DataFormTradeShop GetbyMileage(int slot_no, int slot_seq) { return GetBySlot(mMileageList, slot_no, slot_seq); }
	public DataFormTradeShop GetbyChallenge(int slot_no, int slot_seq) { return GetBySlot(mChallengeList, slot_no, slot_seq); }
	public DataFormTradeShop GetbyOksae(int slot_no, int slot_seq) { return GetBySlot(mOksaeList, slot_no, slot_seq); }

	/// <summary>
	/// The first good of a shop's list in that slot and sequence, or null.
	/// </summary>
	private DataFormTradeShop GetBySlot(List<DataFormTradeShop> list, int slot_no, int slot_seq)
	{
		// This is a linear scan in insertion order. An empty list, or a slot with no good, gives
		// null.
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].slot_no == slot_no && list[i].slot_seq == slot_seq) return list[i];
		}
		return null;
	}

	public void Format()
	{
		// All seven collections are replaced together, so no shop list keeps rows after mList is
		// emptied.
		mList = new Dictionary<int, DataFormTradeShop>();
		mPVPList = new List<DataFormTradeShop>();
		mGuildList = new List<DataFormTradeShop>();
		mVIPList = new List<DataFormTradeShop>();
		mMileageList = new List<DataFormTradeShop>();
		mChallengeList = new List<DataFormTradeShop>();
		mOksaeList = new List<DataFormTradeShop>();
	}
}
