using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The account of the equipment jobs: gold and stars, an item of each inventory kind, pieces in the bag and a hero to wear them.
public class EquipmentFixture : LobbyFixture
{
    public const int Piece = 81001, Stone = 70001, Ore = 81101, Ruby = 81201;
    public const int Sword = 5001, Mail = 5002, Ring = 5003, Bow = 5004;

    protected override void Give(Account a)
    {
        a.Gold = 500000;
        a.Star = 1000;
        foreach (int item in new[] { Piece, Stone, Ore, Ruby }) a.AddItem(item, 5);
        foreach (int equip in new[] { Sword, Mail, Ring, Bow, Sword, Sword }) a.AddEquip(equip);
        a.Heroes.Add(new Account.Hero { No = 1, InfoNo = 1001 });
    }
}

// The equipment jobs, from the Lobby's buttons: the inventory, selling, slots, equipping, enchanting, build-up, making, jewels,
// sockets and the item exchange; each checked on the screen and in the account on the server.
public class EquipmentTests : IClassFixture<EquipmentFixture>
{
    readonly EquipmentFixture mGame;

    public EquipmentTests(EquipmentFixture game)
    {
        mGame = game;
        mGame.ToLobby();
    }

    cUIInventory OpenInventory()
    {
        mGame.Tap("DoShowInventory");
        return mGame.WaitFor<cUIInventory>();
    }

    // The front popup of type T, once it is open.
    T Front<T>() where T : Component
    {
        T found = null;
        Assert.True(mGame.RunUntil(() => (found = Taps.Popups().Select(p => p.GetComponent<T>()).FirstOrDefault(c => c != null)) != null, 300),
            "no " + typeof(T).Name + ":\n" + Taps.Look());
        return found;
    }

    [Fact]
    public void InventorySellsAnItem()
    {
        cUIInventory inventory = OpenInventory();
        Assert.Equal("4", inventory.CurrentItemCount.text);
        mGame.Tap("DoShowMaterial");
        mGame.Tap("DoSetChoiceTypeSell");
        mGame.Tap("OnClickItem");
        cUIInventorySellItem sell = mGame.WaitFor<cUIInventorySellItem>();
        Assert.Equal("Iron Ore", sell.ItemName.text);
        mGame.Tap("AddAllCount");
        mGame.Tap("DoSell", 60);
        Assert.Null(mGame.Account.ItemOf(EquipmentFixture.Ore));
        Assert.Equal(500000 + 5 * 20, mGame.Account.Gold);
        Assert.Equal(mGame.Account.Gold, GlobalData.Instance.UserInfo.mGold);
        Assert.Equal("3", inventory.CurrentItemCount.text);
    }
}
