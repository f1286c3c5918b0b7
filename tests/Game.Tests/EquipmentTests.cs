using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The account of the equipment jobs: gold and stars, an item of each inventory kind, pieces in the bag and a hero to wear them.
public class EquipmentFixture : LobbyFixture
{
    public const int Piece = 81001, Stone = 70001, Ore = 81101, Ruby = 81201, Shard = 81102, PineStone = 70002;
    public const int Sword = 5001, Mail = 5002, Ring = 5003, Bow = 5004, Steel = 5101, Knight = 5102, Drill = 5103, Necklace = 5105;
    public const int PieceHero = 1002;

    // Each job its own pieces, so that the jobs run in any order.
    protected override void Give(Account a)
    {
        a.Gold = 500000;
        a.Star = 1000;
        foreach (int item in new[] { Piece, Stone, Ore, Ruby, Shard }) a.AddItem(item, 5);
        foreach (int equip in new[] { Sword, Sword, Sword, Ring, Ring, Bow }) a.AddEquip(equip);
        a.AddEquip(Steel).Enchant = 5;
        a.AddEquip(Steel).Enchant = 5;
        a.AddEquip(Mail);
        a.AddEquip(Drill);
        a.AddEquip(Necklace).Sockets = 1;
        a.DragonOrb = 100;
        a.Heroes.Add(new Account.Hero { No = 101, InfoNo = 1001 });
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
        Assert.Equal("5", inventory.CurrentItemCount.text);
        mGame.Tap("DoShowMaterial");
        mGame.Tap("DoSetChoiceTypeSell");
        TapRow<cUIInventoryListItem>(r => r.ItemInfo.mItemInfoNo == EquipmentFixture.Ore, "OnClickItem");
        cUIInventorySellItem sell = mGame.WaitFor<cUIInventorySellItem>();
        Assert.Equal("Iron Ore", sell.ItemName.text);
        mGame.Tap("AddAllCount");
        mGame.Tap("DoSell", 60);
        Assert.Null(mGame.Account.ItemOf(EquipmentFixture.Ore));
        Assert.Equal(500000 + 5 * 20, mGame.Account.Gold);
        Assert.Equal(mGame.Account.Gold, GlobalData.Instance.UserInfo.mGold);
        Assert.Equal("4", inventory.CurrentItemCount.text);
    }

    // A tap on the row that shows what the test names, in the front screen's lists, scrolling them as a player would to find it.
    T TapRow<T>(System.Func<T, bool> which, string handler) where T : Component
    {
        mGame.Frames(10);
        T row = Row(which);
        foreach (UIDraggablePanel2 list in Taps.Front()[0].GetComponentsInChildren<UIDraggablePanel2>())
            for (float ratio = 0f; row == null && ratio <= 1f; ratio += 0.05f)
            {
                list.ScrollRatio = ratio;
                row = Row(which);
            }
        Assert.True(row != null, "no such " + typeof(T).Name + ":\n" + Taps.Look());
        row.SendMessage(handler);
        mGame.Frames(30);
        return row;
    }

    static T Row<T>(System.Func<T, bool> which) where T : Component
    {
        return Taps.Front()[0].GetComponentsInChildren<T>().FirstOrDefault(which);
    }

    [Fact]
    public void InventoryBuysItemAndEquipmentSlots()
    {
        cUIInventory inventory = OpenInventory();
        int stars = mGame.Account.Star, items = mGame.Account.ItemSlots, equips = mGame.Account.EquipSlots;
        mGame.Tap("OnBuyItemSlot");
        mGame.Tap("OkClick", 60);
        Assert.Equal(items + 20, mGame.Account.ItemSlots);
        Assert.Equal((items + 20).ToString(), inventory.MaxItemCount.text);
        mGame.Tap("OkClick");
        mGame.Tap("DoShowEquip");
        mGame.Tap("OnBuyEquipSlot");
        mGame.Tap("OkClick", 60);
        Assert.Equal(equips + 20, mGame.Account.EquipSlots);
        Assert.Equal((equips + 20).ToString(), inventory.MaxEquipCount.text);
        Assert.Equal(stars - 200, mGame.Account.Star);
        Assert.Equal(mGame.Account.Star, GlobalData.Instance.UserInfo.mStar);
    }

    [Fact]
    public void InventoryAutoSellsTheChosenKinds()
    {
        OpenInventory();
        mGame.Tap("DoShowEquip");
        mGame.Tap("DoSetChoiceTypeSell");
        mGame.WaitFor<cUIAutoSellEquip>();
        int gold = mGame.Account.Gold, count = mGame.Account.Equips.Count;
        mGame.Tap("OnCheckEquipGrade1");
        mGame.Tap("OnCheckEquipTypeAccessory");
        mGame.Tap("OnCheckEquipSpecialNormal");
        mGame.Tap("OnEquipSell", 60);
        Assert.Null(Object.FindObjectOfType(typeof(cUIAutoSellEquip)));
        Assert.DoesNotContain(mGame.Account.Equips, e => e.InfoNo == EquipmentFixture.Ring);
        Assert.Equal(count - 2, mGame.Account.Equips.Count);
        Assert.Equal(gold + 2 * 100, mGame.Account.Gold);
        Assert.Equal(count - 2, GlobalData.Instance.UserInfo.mEquips.Count);
    }

    [Fact]
    public void InventoryExchangesHeroPiecesForAHero()
    {
        OpenInventory();
        int heroes = mGame.Account.Heroes.Count;
        mGame.Tap("OnClickItem");
        cUIInventoryItemTouchByHeroPiece touch = mGame.WaitFor<cUIInventoryItemTouchByHeroPiece>();
        Assert.Equal("5/5", touch.ItemCount[0].text);
        mGame.Tap("DoExchangeHero", 60);
        Assert.Null(mGame.Account.ItemOf(EquipmentFixture.Piece));
        Assert.Equal(heroes + 1, mGame.Account.Heroes.Count);
        Assert.Equal(EquipmentFixture.PieceHero, mGame.Account.Heroes.Last().InfoNo);
        Assert.NotNull(GlobalData.Instance.UserInfo.GetHero(mGame.Account.Heroes.Last().No));
        Assert.Equal("0/5", touch.ItemCount[0].text);
    }

    [Fact]
    public void InventoryExchangesShardsForAStone()
    {
        OpenInventory();
        mGame.Tap("DoShowMaterial");
        TapRow<cUIInventoryListItem>(r => r.ItemInfo.mItemInfoNo == EquipmentFixture.Shard, "OnClickItem");
        mGame.WaitFor<cUIInventoryItemTouchByMaterialStrengthenStone>();
        mGame.Tap("DoExchangeStrengthenStone", 60);
        Assert.Null(mGame.Account.ItemOf(EquipmentFixture.Shard));
        Assert.Equal(1, mGame.Account.ItemOf(EquipmentFixture.PineStone).Count);
        Assert.Equal(1, GlobalData.Instance.UserInfo.GetItemByItemInfoNo(EquipmentFixture.PineStone).mCount);
    }

    [Fact]
    public void InventoryEnchantsAPieceWithTwoOthers()
    {
        OpenInventory();
        mGame.Tap("DoShowEquip");
        int no = TapRow<cUIInventoryEquipListItem>(r => r.EquipInfo.form.mEquipInfoNo == EquipmentFixture.Sword, "OnClickEquipItem").EquipInfo.mEquipNo;
        mGame.WaitFor<cUIInventoryItemTouchByEquip>();
        mGame.Tap("DoTryEnchant");
        mGame.WaitFor<cPopupHeroDetailEquip>();
        int gold = mGame.Account.Gold, count = mGame.Account.Equips.Count;
        TapRow<cEquipChoice_New>(r => r.mEquip != null && r.mEquip.form.mEquipInfoNo == EquipmentFixture.Sword && !r.mCheck.gameObject.activeSelf, "doChoiceItem");
        TapRow<cEquipChoice_New>(r => r.mEquip != null && r.mEquip.form.mEquipInfoNo == EquipmentFixture.Sword && !r.mCheck.gameObject.activeSelf, "doChoiceItem");
        mGame.Tap("doEnchant", 60);
        cPopupEquipEnchantResult result = mGame.WaitFor<cPopupEquipEnchantResult>();
        Assert.Equal("2", result.enchantAfter.text);
        Assert.Equal(2, mGame.Account.FindEquip(no).Enchant);
        Assert.Equal(count - 2, mGame.Account.Equips.Count);
        Assert.Equal(gold - (1 * 200 + 2 * 200), mGame.Account.Gold);
        Assert.Equal(2, GlobalData.Instance.UserInfo.GetEquip(no).mEnchant);
        Assert.Equal(mGame.Account.Gold, GlobalData.Instance.UserInfo.mGold);
    }

    [Fact]
    public void InventoryBuildsUpTwoPiecesIntoOneOfTheNextGrade()
    {
        OpenInventory();
        mGame.Tap("DoShowEquip");
        TapRow<cUIInventoryEquipListItem>(r => r.EquipInfo.form.mEquipInfoNo == EquipmentFixture.Steel, "OnClickEquipItem");
        mGame.WaitFor<cUIInventoryItemTouchByEquip>();
        mGame.Tap("DoEquipMerge");
        mGame.WaitFor<cPopupHeroDetailEquip>();
        int gold = mGame.Account.Gold;
        TapRow<cEquipChoice_New>(r => r.mEquip != null && r.mEquip.form.mEquipInfoNo == EquipmentFixture.Steel, "doChoiceItem");
        mGame.Tap("doMerge", 60);
        cRoulleteEquip made = mGame.WaitFor<cRoulleteEquip>(300);
        Assert.StartsWith("Knight Sword", made.mName.text);
        Assert.DoesNotContain(mGame.Account.Equips, e => e.InfoNo == EquipmentFixture.Steel);
        Assert.Single(mGame.Account.Equips, e => e.InfoNo == EquipmentFixture.Knight);
        Assert.Equal(gold - 3000, mGame.Account.Gold);
        Assert.Single(GlobalData.Instance.UserInfo.GetEquipList(), e => e.form.mEquipInfoNo == EquipmentFixture.Knight);
        Assert.Equal(mGame.Account.Gold, GlobalData.Instance.UserInfo.mGold);
    }

    [Fact]
    public void InventoryOpensASocketWithADrill()
    {
        OpenInventory();
        mGame.Tap("DoShowEquip");
        int no = TapRow<cUIInventoryEquipListItem>(r => r.EquipInfo.form.mEquipInfoNo == EquipmentFixture.Mail, "OnClickEquipItem").EquipInfo.mEquipNo;
        mGame.WaitFor<cUIInventoryItemTouchByEquip>();
        mGame.Tap("DoTrySocket");
        mGame.WaitFor<cPopupHeroDetailEquip>();
        int gold = mGame.Account.Gold;
        TapRow<cEquipChoice_New>(r => r.mEquip != null && r.mEquip.form.mEquipInfoNo == EquipmentFixture.Drill, "doChoiceItem");
        mGame.Tap("OnPressedTry");
        mGame.Tap("OkClick", 60);
        mGame.WaitFor<cPopupHeroDetailAddSocketResult>();
        Assert.Equal(1, mGame.Account.FindEquip(no).Sockets);
        Assert.Equal(1, mGame.Account.FindEquip(no).SocketAdd);
        Assert.DoesNotContain(mGame.Account.Equips, e => e.InfoNo == EquipmentFixture.Drill);
        Assert.Equal(gold - 100000, mGame.Account.Gold);
        Assert.Equal(mGame.Account.Gold, GlobalData.Instance.UserInfo.mGold);
        mGame.Tap("doClose", 90);
        Assert.Equal(1, GlobalData.Instance.UserInfo.GetEquip(no).mSocketItemCnt);
    }

    [Fact]
    public void InventoryPutsAJewelInASocketAndTakesItOut()
    {
        OpenInventory();
        mGame.Tap("DoShowEquip");
        int no = TapRow<cUIInventoryEquipListItem>(r => r.EquipInfo.form.mEquipInfoNo == EquipmentFixture.Necklace, "OnClickEquipItem").EquipInfo.mEquipNo;
        mGame.WaitFor<cUIInventoryItemTouchByEquip>();
        mGame.Tap("DoEquipJewel");
        cPopupEquipInsertJewel jewels = mGame.WaitFor<cPopupEquipInsertJewel>();
        int rubies = mGame.Account.ItemOf(EquipmentFixture.Ruby).Count;
        TapRow<cUIJewelListItem>(r => r.ItemInfo != null && r.ItemInfo.mItemInfoNo == EquipmentFixture.Ruby, "doChoiceItem");
        mGame.Tap("doInsertSlot1");
        mGame.WaitFor<cPopupAskInsertJewel>();
        mGame.Tap("doOK", 60);
        Assert.Equal(EquipmentFixture.Ruby, mGame.Account.FindEquip(no).Jewels[0]);
        Assert.Equal(rubies - 1, mGame.Account.ItemOf(EquipmentFixture.Ruby).Count);
        Assert.Equal(EquipmentFixture.Ruby, GlobalData.Instance.UserInfo.GetEquip(no).mSocketItemInfoNo[0]);

        int orbs = mGame.Account.DragonOrb;
        mGame.Tap("doDischargeSlot1");
        mGame.WaitFor<cPopupAskDischargeJewel>();
        mGame.Tap("doOK", 60);
        Assert.Equal(0, mGame.Account.FindEquip(no).Jewels[0]);
        Assert.Equal(rubies, mGame.Account.ItemOf(EquipmentFixture.Ruby).Count);
        Assert.Equal(orbs - 30, mGame.Account.DragonOrb);
        Assert.Equal(0, GlobalData.Instance.UserInfo.GetEquip(no).mSocketItemInfoNo[0]);
        Assert.Equal(rubies, GlobalData.Instance.UserInfo.GetItemByItemInfoNo(EquipmentFixture.Ruby).mCount);
        Assert.Equal(mGame.Account.DragonOrb, GlobalData.Instance.UserInfo.mDragonOrb);
    }
}
