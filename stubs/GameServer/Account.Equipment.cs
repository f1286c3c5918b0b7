// The game server's stand-in: the account's equipment (each piece's enchant, sockets, jewels and the hero wearing it) and its
// item and equipment slots.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Account
	{
		public const int StartSlots = 100;

		public partial class Equip
		{
			public int HeroNo, Enchant, BonusPoint;									// HeroNo 0: in the inventory
			public int Sockets, SocketAdd, EmperorSockets, EmperorSocketAdd;			// sockets open, sockets added by a drill
			public int[] Jewels = new int[2], EmperorJewels = new int[1];				// item_info_no of the jewel in each socket, 0 when empty
			public int[] ExtraAdditive = new int[2];
		}

		public int EquipSlots = StartSlots, ItemSlots = StartSlots;
		int mLastItemNo, mLastEquipNo;	// numbers once handed out are not handed out again

		public Equip FindEquip(int no) { return Equips.FirstOrDefault(e => e.No == no); }
		public Item FindItem(int no) { return Items.FirstOrDefault(i => i.No == no); }
		public Item ItemOf(int infoNo) { return Items.FirstOrDefault(i => i.InfoNo == infoNo); }

		// Adds count of an item (a new item number for a kind the account has none of); returns it.
		public Item AddItem(int infoNo, int count)
		{
			Item item = ItemOf(infoNo);
			if (item == null)
				Items.Add(item = new Item { No = mLastItemNo = Items.Select(i => i.No).Concat(new[] { mLastItemNo }).Max() + 1, InfoNo = infoNo });
			item.Count += count;
			return item;
		}

		// Takes count of an item away; the item goes when none is left.
		public void TakeItem(Item item, int count)
		{
			item.Count -= count;
			if (item.Count <= 0) Items.Remove(item);
		}

		public Equip AddEquip(int infoNo)
		{
			Equip equip = new Equip { No = mLastEquipNo = Equips.Select(e => e.No).Concat(new[] { mLastEquipNo }).Max() + 1, InfoNo = infoNo };
			Equips.Add(equip);
			return equip;
		}

		public IEnumerable<Equip> EquipsOf(int heroNo) { return Equips.Where(e => e.HeroNo == heroNo); }
	}
}
