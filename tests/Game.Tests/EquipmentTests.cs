/*
 * Drives the game's equipment screens end to end against one account. EquipmentFixture stocks that
 * account once for the whole class. Each test starts from the Lobby, taps buttons by handler name
 * and waits for the screen it expects. It then checks both the account held by the server
 * (mGame.Account) and the client's copy in GlobalData.Instance.UserInfo. Because the account is
 * shared, a test either uses pieces no other test touches or reads counts just before acting and
 * compares against them afterwards. TapRow and Row find list rows on the front screen by a
 * predicate, and OpenInventory, OpenHeroDetail and OpenMake are the entry paths the tests start
 * from.
 */
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The account of the equipment jobs: gold and stars, an item of each inventory kind, pieces in the bag and a hero to wear them.
public class EquipmentFixture : LobbyFixture
{
    /// <summary>
    /// Item numbers, used with AddItem and ItemOf and matched against the rows' mItemInfoNo.
    /// </summary>
    public const int Piece = 81001, Stone = 70001, Ore = 81101, Ruby = 81201, Shard = 81102, Scrap = 81103, PineStone = 70002;
    /// <summary>
    /// Equipment numbers, used with AddEquip and matched against the rows' form.mEquipInfoNo and
    /// the account's InfoNo.
    /// </summary>
    public const int Sword = 5001, Mail = 5002, Ring = 5003, Bow = 5004, Steel = 5101, Knight = 5102, Drill = 5103, Necklace = 5105,
        Blade = 5106, Spear = 5109, LongSpear = 5110, GuardMail = 5111, Shield = 5112, DragonMail = 5113;
    /// <summary>
    /// The No of the hero Give adds, which the hero list rows and an equipment's HeroNo refer to.
    /// </summary>
    public const int Hero = 101;
    /// <summary>
    /// The InfoNo the hero-piece exchange is expected to yield.
    /// </summary>
    public const int PieceHero = 1002;

    // Each job its own pieces, so that the jobs run in any order.
    protected override void Give(Account a)
    {
        // Several jobs draw these down across the class; the two socket jobs alone take 100000
        // gold each.
        a.Gold = 500000;
        a.Star = 1000;
        // Five of each item: the piece exchange expects 5/5, and the sell job sells all five Scrap
        // at 20 gold each.
        foreach (int item in new[] { Piece, Stone, Ore, Ruby, Shard, Scrap }) a.AddItem(item, 5);
        // Ore is given a second time, since both making jobs consume two of it.
        a.AddItem(Ore, 5);
        // Three Swords for the enchant job (one enchanted, two used up) and the long-touch card,
        // two Rings for auto-sell, two Bows for making and the evolution line.
        foreach (int equip in new[] { Sword, Sword, Sword, Ring, Ring, Bow, Bow }) a.AddEquip(equip);
        // Two Steel at enchant 5 for the build-up job, which merges them into one Knight.
        a.AddEquip(Steel).Enchant = 5;
        a.AddEquip(Steel).Enchant = 5;
        // Mail has no socket yet; the drill job opens its first one.
        a.AddEquip(Mail);
        // One Drill for each of the two socket jobs.
        a.AddEquip(Drill);
        a.AddEquip(Drill);
        // DragonMail starts with two sockets, one of them added, for the emperor-socket job, which
        // must leave Sockets at 2.
        Account.Equip dragon = a.AddEquip(DragonMail);
        dragon.Sockets = 2;
        dragon.SocketAdd = 1;
        // The Necklace's single socket takes the ruby in the jewel job.
        a.AddEquip(Necklace).Sockets = 1;
        // The jewel job's discharge costs 30 of these orbs.
        a.DragonOrb = 100;
        a.LordLevel = 5;	// equipment making opens
        a.Heroes.Add(new Account.Hero { No = Hero, InfoNo = 1001 });
        // Spear and LongSpear are worn in turn and Shield is sold, all from the hero detail's bag.
        foreach (int equip in new[] { Spear, LongSpear, Shield }) a.AddEquip(equip);
        // GuardMail starts on the hero, as the armor the take-off job removes.
        a.AddEquip(GuardMail).HeroNo = Hero;
    }
}

// The equipment jobs, from the Lobby's buttons: the inventory, selling, slots, equipping, enchanting, build-up, making, jewels,
// sockets and the item exchange; each checked on the screen and in the account on the server.
public class EquipmentTests : IClassFixture<EquipmentFixture>
{
    readonly EquipmentFixture mGame;

    /// <summary>
    /// xUnit builds a new EquipmentTests for each fact but shares one fixture across the class, so
    /// ToLobby returns every test to the Lobby while the account keeps what earlier tests did.
    /// </summary>
    public EquipmentTests(EquipmentFixture game)
    {
        mGame = game;
        mGame.ToLobby();
    }

    /// <summary>
    /// Opens the inventory from the Lobby and returns its screen once it exists.
    /// </summary>
    cUIInventory OpenInventory()
    {
        mGame.Tap("DoShowInventory");
        return mGame.WaitFor<cUIInventory>();
    }

    [Fact]
    public void InventorySellsAnItem()
    {
        cUIInventory inventory = OpenInventory();
        // kinds is the count the inventory shows before the sale; selling every Scrap should
        // remove one kind.
        int gold = mGame.Account.Gold, kinds = int.Parse(inventory.CurrentItemCount.text);
        mGame.Tap("DoShowMaterial");
        mGame.Tap("DoSetChoiceTypeSell");
        TapRow<cUIInventoryListItem>(r => r.ItemInfo.mItemInfoNo == EquipmentFixture.Scrap, "OnClickItem");
        cUIInventorySellItem sell = mGame.WaitFor<cUIInventorySellItem>();
        Assert.Equal("Scrap Iron", sell.ItemName.text);
        // AddAllCount picks the whole stack, so all five Scrap go and ItemOf returns null.
        mGame.Tap("AddAllCount");
        mGame.Tap("DoSell", 60);
        Assert.Null(mGame.Account.ItemOf(EquipmentFixture.Scrap));
        // Five Scrap at 20 gold each: gold + 100.
        Assert.Equal(gold + 5 * 20, mGame.Account.Gold);
        Assert.Equal(mGame.Account.Gold, GlobalData.Instance.UserInfo.mGold);
        Assert.Equal((kinds - 1).ToString(), inventory.CurrentItemCount.text);
    }

    // The hero detail of the fixture's hero, from the hero management's list (a tap selects it, a second opens its detail).
    cHeroDetail OpenHeroDetail()
    {
        mGame.Tap("doHero");
        mGame.WaitFor<cUIHeroManagementHeroList>();
        mGame.Frames(30);
        TapRow<cUIHeroManagementHeroListItem>(r => r.Hero != null && r.Hero.hero_no == EquipmentFixture.Hero, "OnDetailButton");
        TapRow<cUIHeroManagementHeroListItem>(r => r.Hero != null && r.Hero.hero_no == EquipmentFixture.Hero, "OnDetailButton");
        cHeroDetail detail = mGame.WaitFor<cHeroDetail>();
        mGame.Frames(60);
        return detail;
    }

    // A tap on the row that shows what the test names, in the front screen's lists, scrolling them as a player would to find it.
    T TapRow<T>(System.Func<T, bool> which, string handler) where T : Component
    {
        // Lets the screen lay its rows out before the first look.
        mGame.Frames(10);
        T row = Row(which);
        // Only when no row matches yet: each draggable list of the front screen is stepped from 0
        // towards 1 in twentieths until the row appears.
        foreach (UIDraggablePanel2 list in Taps.Front()[0].GetComponentsInChildren<UIDraggablePanel2>())
            for (float ratio = 0f; row == null && ratio <= 1f; ratio += 0.05f)
            {
                list.ScrollRatio = ratio;
                row = Row(which);
            }
        // On failure the message adds the text of Taps.Look().
        Assert.True(row != null, "no such " + typeof(T).Name + ":\n" + Taps.Look());
        // The row's handler is called by name with SendMessage, and 30 frames are given to what it
        // opens.
        row.SendMessage(handler);
        mGame.Frames(30);
        return row;
    }

    // The texts a screen shows, in its order.
    static string[] Texts(Component screen)
    {
        return screen.GetComponentsInChildren<UILabel>().Select(l => l.text).Where(t => !string.IsNullOrEmpty(t)).ToArray();
    }

    static T Row<T>(System.Func<T, bool> which) where T : Component
    {
        // Searches only the first screen of Taps.Front(); null when no row matches.
        return Taps.Front()[0].GetComponentsInChildren<T>().FirstOrDefault(which);
    }

    [Fact]
    public void InventoryBuysItemAndEquipmentSlots()
    {
        cUIInventory inventory = OpenInventory();
        // Read before buying: each purchase should add 20 slots, and the two together cost 200
        // stars.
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
        // shown counts the client's copy, which must lose the same two pieces as the server's
        // account.
        int gold = mGame.Account.Gold, count = mGame.Account.Equips.Count, shown = GlobalData.Instance.UserInfo.mEquips.Count;
        // The three checks pick grade 1, accessories and normal pieces; of the fixture's pieces
        // only the two Rings are expected to match.
        mGame.Tap("OnCheckEquipGrade1");
        mGame.Tap("OnCheckEquipTypeAccessory");
        mGame.Tap("OnCheckEquipSpecialNormal");
        mGame.Tap("OnEquipSell", 60);
        // The auto-sell popup must have closed after the sale.
        Assert.Null(Object.FindObjectOfType(typeof(cUIAutoSellEquip)));
        Assert.DoesNotContain(mGame.Account.Equips, e => e.InfoNo == EquipmentFixture.Ring);
        Assert.Equal(count - 2, mGame.Account.Equips.Count);
        // Two Rings at 100 gold each.
        Assert.Equal(gold + 2 * 100, mGame.Account.Gold);
        Assert.Equal(shown - 2, GlobalData.Instance.UserInfo.mEquips.Count);
    }

    [Fact]
    public void InventoryExchangesHeroPiecesForAHero()
    {
        OpenInventory();
        int heroes = mGame.Account.Heroes.Count;
        // Tapped without a row, so this test relies on the hero piece being the item this tap
        // reaches.
        mGame.Tap("OnClickItem");
        cUIInventoryItemTouchByHeroPiece touch = mGame.WaitFor<cUIInventoryItemTouchByHeroPiece>();
        // All five pieces are needed and used: 5/5 before, 0/5 after.
        Assert.Equal("5/5", touch.ItemCount[0].text);
        mGame.Tap("DoExchangeHero", 60);
        Assert.Null(mGame.Account.ItemOf(EquipmentFixture.Piece));
        Assert.Equal(heroes + 1, mGame.Account.Heroes.Count);
        // The new hero is the last in the account's list and has PieceHero's InfoNo.
        Assert.Equal(EquipmentFixture.PieceHero, mGame.Account.Heroes.Last().InfoNo);
        Assert.NotNull(GlobalData.Instance.UserInfo.GetHero(mGame.Account.Heroes.Last().No));
        Assert.Equal("0/5", touch.ItemCount[0].text);
    }

    [Fact]
    public void InventoryJewelIsShownAndTakenToTheHeroesToSetIt()
    {
        OpenInventory();
        mGame.Tap("DoShowJewel");
        TapRow<cUIInventoryListItem>(r => r.ItemInfo.mItemInfoNo == EquipmentFixture.Ruby, "OnClickItem");
        cUIInventoryItemTouchByJewel touch = mGame.WaitFor<cUIInventoryItemTouchByJewel>();
        Assert.Equal("Ruby", touch.Name.text);
        // The count is compared with the account's, since other jobs change the ruby count.
        Assert.Equal(mGame.Account.ItemOf(EquipmentFixture.Ruby).Count.ToString(), touch.Count.text);
        // A jewel is set from the heroes, so this tap must lead to hero management.
        mGame.Tap("DoInstallJewel");
        mGame.WaitFor<cUIHeroManagement>();
    }

    [Fact]
    public void InventoryExchangesShardsForAStone()
    {
        OpenInventory();
        mGame.Tap("DoShowMaterial");
        TapRow<cUIInventoryListItem>(r => r.ItemInfo.mItemInfoNo == EquipmentFixture.Shard, "OnClickItem");
        mGame.WaitFor<cUIInventoryItemTouchByMaterialStrengthenStone>();
        // All five shards go for one PineStone; no other job gives that stone, so exactly 1 is
        // expected.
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
        // no is the equipment number of the sword being enchanted, taken from the row tapped.
        int no = TapRow<cUIInventoryEquipListItem>(r => r.EquipInfo.form.mEquipInfoNo == EquipmentFixture.Sword, "OnClickEquipItem").EquipInfo.mEquipNo;
        mGame.WaitFor<cUIInventoryItemTouchByEquip>();
        mGame.Tap("DoTryEnchant");
        mGame.WaitFor<cPopupHeroDetailEquip>();
        int gold = mGame.Account.Gold, count = mGame.Account.Equips.Count;
        // The predicate skips rows whose check mark is showing, so the second tap below chooses a
        // different Sword than the first.
        TapRow<cEquipChoice_New>(r => r.mEquip != null && r.mEquip.form.mEquipInfoNo == EquipmentFixture.Sword && !r.mCheck.gameObject.activeSelf, "doChoiceItem");
        TapRow<cEquipChoice_New>(r => r.mEquip != null && r.mEquip.form.mEquipInfoNo == EquipmentFixture.Sword && !r.mCheck.gameObject.activeSelf, "doChoiceItem");
        mGame.Tap("doEnchant", 60);
        cPopupEquipEnchantResult result = mGame.WaitFor<cPopupEquipEnchantResult>();
        // Using two swords takes the enchant from 0 to 2 and removes those two pieces; the
        // expected cost is 1 * 200 + 2 * 200 = 600 gold.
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
        // Only one Steel is chosen here; the one tapped in the bag is the other, and both must be
        // gone afterwards.
        TapRow<cEquipChoice_New>(r => r.mEquip != null && r.mEquip.form.mEquipInfoNo == EquipmentFixture.Steel, "doChoiceItem");
        mGame.Tap("doMerge", 60);
        cRoulleteEquip made = mGame.WaitFor<cRoulleteEquip>(300);
        Assert.StartsWith("Knight Sword", made.mName.text);
        Assert.DoesNotContain(mGame.Account.Equips, e => e.InfoNo == EquipmentFixture.Steel);
        // Exactly one Knight, as the fixture gives none.
        Assert.Single(mGame.Account.Equips, e => e.InfoNo == EquipmentFixture.Knight);
        // The merge costs 3000 gold.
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
        // drills is counted now because the emperor-socket job takes a Drill too.
        int gold = mGame.Account.Gold, drills = mGame.Account.Equips.Count(e => e.InfoNo == EquipmentFixture.Drill);
        TapRow<cEquipChoice_New>(r => r.mEquip != null && r.mEquip.form.mEquipInfoNo == EquipmentFixture.Drill, "doChoiceItem");
        Assert.Contains("Success chance 100%", Texts(Taps.Front()[0].transform));      // the drill's socket_rate, 10000ths
        mGame.Tap("OnPressedTry");
        mGame.Tap("OkClick", 60);
        mGame.WaitFor<cPopupHeroDetailAddSocketResult>();
        // Mail had no socket: now one, counted in both Sockets and SocketAdd, for one Drill and
        // 100000 gold.
        Assert.Equal(1, mGame.Account.FindEquip(no).Sockets);
        Assert.Equal(1, mGame.Account.FindEquip(no).SocketAdd);
        Assert.Equal(drills - 1, mGame.Account.Equips.Count(e => e.InfoNo == EquipmentFixture.Drill));
        Assert.Equal(gold - 100000, mGame.Account.Gold);
        Assert.Equal(mGame.Account.Gold, GlobalData.Instance.UserInfo.mGold);
        // The client copy's socket count is checked only after the result popup is closed.
        mGame.Tap("doClose", 90);
        Assert.Equal(1, GlobalData.Instance.UserInfo.GetEquip(no).mSocketItemCnt);
    }

    [Fact]
    public void InventoryOpensTheEmperorSocketOfALegendPiece()
    {
        OpenInventory();
        mGame.Tap("DoShowEquip");
        int no = TapRow<cUIInventoryEquipListItem>(r => r.EquipInfo.form.mEquipInfoNo == EquipmentFixture.DragonMail, "OnClickEquipItem").EquipInfo.mEquipNo;
        mGame.WaitFor<cUIInventoryItemTouchByEquip>();
        mGame.Tap("OnTryEmperorSocket");
        mGame.WaitFor<cUIAddEmperorSocket>();
        int gold = mGame.Account.Gold, drills = mGame.Account.Equips.Count(e => e.InfoNo == EquipmentFixture.Drill);
        TapRow<cEquipChoice_New>(r => r.mEquip != null && r.mEquip.form.mEquipInfoNo == EquipmentFixture.Drill, "doChoiceItem");
        mGame.Tap("OnPressedTry");
        mGame.Tap("OkClick", 60);
        mGame.WaitFor<cPopupHeroDetailAddSocketResult>();
        // The emperor socket is counted apart: Sockets stays at the fixture's 2, at the same price
        // of one Drill and 100000 gold.
        Assert.Equal(1, mGame.Account.FindEquip(no).EmperorSockets);
        Assert.Equal(2, mGame.Account.FindEquip(no).Sockets);
        Assert.Equal(drills - 1, mGame.Account.Equips.Count(e => e.InfoNo == EquipmentFixture.Drill));
        Assert.Equal(gold - 100000, mGame.Account.Gold);
        mGame.Tap("doClose", 90);
        Assert.Equal(1, GlobalData.Instance.UserInfo.GetEquip(no).nEmperorSocketCnt);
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
        // rubies is read now, since the other jewel jobs change the ruby count.
        int rubies = mGame.Account.ItemOf(EquipmentFixture.Ruby).Count;
        TapRow<cUIJewelListItem>(r => r.ItemInfo != null && r.ItemInfo.mItemInfoNo == EquipmentFixture.Ruby, "doChoiceItem");
        // Slot 1 maps to index 0 of Jewels and of mSocketItemInfoNo.
        mGame.Tap("doInsertSlot1");
        mGame.WaitFor<cPopupAskInsertJewel>();
        mGame.Tap("doOK", 60);
        Assert.Equal(EquipmentFixture.Ruby, mGame.Account.FindEquip(no).Jewels[0]);
        Assert.Equal(rubies - 1, mGame.Account.ItemOf(EquipmentFixture.Ruby).Count);
        Assert.Equal(EquipmentFixture.Ruby, GlobalData.Instance.UserInfo.GetEquip(no).mSocketItemInfoNo[0]);
        // The necklace's one socket holds the ruby; its second reads closed; the emperor socket is not on this tab.
        Assert.Equal(new[] { "Ruby", "No sockets" }, Texts(jewels.mEquipBase).Where(t => t == "Ruby" || t.EndsWith(" socket") || t == "No sockets"));

        int orbs = mGame.Account.DragonOrb;
        mGame.Tap("doDischargeSlot1");
        // The confirmation must name the orb count held before paying.
        Assert.Contains("Dragon orb : " + orbs, string.Join(" ", Texts(mGame.WaitFor<cPopupAskDischargeJewel>())));
        mGame.Tap("doOK", 60);
        // An emptied socket reads 0 and the ruby goes back to the bag, for 30 dragon orbs.
        Assert.Equal(0, mGame.Account.FindEquip(no).Jewels[0]);
        Assert.Equal(rubies, mGame.Account.ItemOf(EquipmentFixture.Ruby).Count);
        Assert.Equal(orbs - 30, mGame.Account.DragonOrb);
        Assert.Equal(0, GlobalData.Instance.UserInfo.GetEquip(no).mSocketItemInfoNo[0]);
        Assert.Equal(rubies, GlobalData.Instance.UserInfo.GetItemByItemInfoNo(EquipmentFixture.Ruby).mCount);
        Assert.Equal(mGame.Account.DragonOrb, GlobalData.Instance.UserInfo.mDragonOrb);
    }

    // The inventory's equipment tab, its make button, the recipe choice's own: the make screen.
    cPopupProductEquip OpenMake()
    {
        OpenInventory();
        mGame.Tap("DoShowEquip");
        mGame.Tap("OnMakeEquip");
        mGame.WaitFor<cUIChoiceMakeRecipe>();
        mGame.Tap("OnMakeEquip");
        return mGame.WaitFor<cPopupProductEquip>();
    }

    [Fact]
    public void InventoryMakesAPieceFromARecipe()
    {
        cPopupProductEquip make = OpenMake();
        int gold = mGame.Account.Gold, ore = mGame.Account.ItemOf(EquipmentFixture.Ore).Count, bows = mGame.Account.Equips.Count(e => e.InfoNo == EquipmentFixture.Bow);
        // Recipe 8101 turns one Bow and two Ore into a Blade for 1000 gold, which the cost label
        // shows with a thousands separator.
        TapRow<cUIEquipRecipeListItem>(r => r.Form != null && r.Form.equip_make_info_no == 8101, "doSetEquipMake");
        Assert.Equal("1,000", make.mLblCost.text);
        mGame.Tap("doProductEquip", 60);
        cRoulleteEquip made = mGame.WaitFor<cRoulleteEquip>(300);
        Assert.StartsWith("Hunter Blade", made.mName.text);
        Assert.Single(mGame.Account.Equips, e => e.InfoNo == EquipmentFixture.Blade);
        Assert.Equal(bows - 1, mGame.Account.Equips.Count(e => e.InfoNo == EquipmentFixture.Bow));
        Assert.Equal(gold - 1000, mGame.Account.Gold);
        // ItemOf gives null once the last Ore is used, counted here as 0.
        Assert.Equal(ore - 2, mGame.Account.ItemOf(EquipmentFixture.Ore) == null ? 0 : mGame.Account.ItemOf(EquipmentFixture.Ore).Count);
        Assert.Single(GlobalData.Instance.UserInfo.GetEquipList(), e => e.form.mEquipInfoNo == EquipmentFixture.Blade);
        Assert.Equal(mGame.Account.Gold, GlobalData.Instance.UserInfo.mGold);
    }

    // A piece of grade 4 made: the game tells every player on the chat's obtain channel, the maker too; a tap on the line shows
    // the piece.
    [Fact]
    public void ARarePieceMadeShowsInTheChatAndATapShowsIt()
    {
        cPopupProductEquip make = OpenMake();
        mGame.Tap("doTabArmor");
        // The kind buttons are fields of the make screen, so the Mail one is found by KindType in
        // make.TapItem rather than with TapRow.
        make.TapItem.First(t => t.KindType == DataFormEquip.EKindType.Mail).SendMessage("OnTouchItem");
        mGame.Frames(30);
        // Recipe 8106 makes the Dragon Mail.
        TapRow<cUIEquipRecipeListItem>(r => r.Form != null && r.Form.equip_make_info_no == 8106, "doSetEquipMake");
        mGame.Tap("doProductEquip", 60);
        mGame.WaitFor<cRoulleteEquip>(300);
        mGame.Tap("doClose");
        mGame.Tap("OnShowChattButton");
        cChattingLine_New line = null;
        // The notice is waited for rather than expected at once: the first line of the normal chat
        // whose mObtainChat is active.
        Assert.True(mGame.RunUntil(() => (line = cChatManager.Instance.chat.NormalChat.ChatView.GetComponentsInChildren<cChattingLine_New>()
            .FirstOrDefault(l => l.mObtainChat.activeSelf)) != null), Taps.Look());
        // The name arrives wrapped in colour markup.
        Assert.Equal("<92d050>Dragon Mail<->", line.mObtainItem.text);
        line.SendMessage("DoSelectItem");
        Assert.Equal("Dragon Mail", mGame.WaitFor<cUISimpleEquipInfo>().mEquipItemInfo.mLblName.text);
    }

    [Fact]
    public void InventoryShowsAPiecesLineOfEvolution()
    {
        OpenInventory();
        mGame.Tap("DoShowEquip");
        TapRow<cUIInventoryEquipListItem>(r => r.EquipInfo.form.mEquipInfoNo == EquipmentFixture.Bow, "OnClickEquipItem");
        mGame.WaitFor<cUIInventoryItemTouchByEquip>();
        mGame.Tap("OnEquipEvoInfo");
        cUIEquipEvolution tree = mGame.WaitFor<cUIEquipEvolution>();
        mGame.Frames(10);
        // Read at each end of the scroll: Hunting Bow starts the line and Hunter Blade, which
        // recipe 8101 makes from a Bow, ends it.
        tree.ScrollView.ScrollRatio = 0f;
        Assert.Equal("Hunting Bow", tree.GetComponentsInChildren<cUIEquipEvolutionListItem>().First().MatEquip.EquipName.text);
        tree.ScrollView.ScrollRatio = 1f;
        Assert.Equal("Hunter Blade", tree.GetComponentsInChildren<cUIEquipEvolutionListItem>().Last().MatEquip.EquipName.text);
    }

    [Fact]
    public void InventoryMakesAJewelFromOre()
    {
        OpenInventory();
        mGame.Tap("DoShowJewel");
        mGame.Tap("OnMakeEquip");
        mGame.WaitFor<cUIChoiceMakeRecipe>();
        mGame.Tap("OnMakeJewel");
        mGame.WaitFor<cUIProductJewelStone>();
        int gold = mGame.Account.Gold, ore = mGame.Account.ItemOf(EquipmentFixture.Ore).Count, rubies = mGame.Account.ItemOf(EquipmentFixture.Ruby).Count;
        // Recipe 8104 takes two Ore and 300 gold and gives one Ruby.
        TapRow<cUIRecipeListItem>(r => r.RecipeData != null && r.RecipeData.equip_make_info_no == 8104, "OnSetRecipe");
        mGame.Tap("OnProductJewelStone", 60);
        cUIPopupRewardItem made = mGame.WaitFor<cUIPopupRewardItem>(300);
        Assert.Equal("Ruby x1", made.mLblDesc.text);	// one jewel, its item_amount 1
        Assert.Equal(rubies + 1, mGame.Account.ItemOf(EquipmentFixture.Ruby).Count);
        Assert.Equal(ore - 2, mGame.Account.ItemOf(EquipmentFixture.Ore).Count);
        Assert.Equal(gold - 300, mGame.Account.Gold);
        Assert.Equal(rubies + 1, GlobalData.Instance.UserInfo.GetItemByItemInfoNo(EquipmentFixture.Ruby).mCount);
        Assert.Equal(mGame.Account.Gold, GlobalData.Instance.UserInfo.mGold);
    }

    [Fact]
    public void HeroDetailPutsAPieceOnAndChangesIt()
    {
        OpenHeroDetail();
        mGame.Tap("DoShowTapEquip");
        // The hero wears no weapon yet, so the empty-slot popup is expected; the LongSpear below
        // replaces the Spear through the change popup.
        int spear = TapRow<cUIEquipChoiceRenewal>(r => r.EquipInfo != null && r.EquipInfo.form.mEquipInfoNo == EquipmentFixture.Spear, "OnTouchEquipItem").EquipInfo.mEquipNo;
        mGame.WaitFor<cUIUpgradeEquipItemPopup>();
        mGame.Tap("doEquipItem");
        mGame.WaitFor<cUIEmptyChangeEquipItemPopup>();
        mGame.Tap("doChangeEquipItem", 60);
        Assert.Equal(EquipmentFixture.Hero, mGame.Account.FindEquip(spear).HeroNo);
        Assert.Equal(spear, cHeroDetail.mHero.getWeapon().mEquipNo);
        // A worn piece is no longer in the client's bag.
        Assert.Null(GlobalData.Instance.UserInfo.GetEquip(spear));

        int longSpear = TapRow<cUIEquipChoiceRenewal>(r => r.EquipInfo != null && r.EquipInfo.form.mEquipInfoNo == EquipmentFixture.LongSpear, "OnTouchEquipItem").EquipInfo.mEquipNo;
        mGame.WaitFor<cUIUpgradeEquipItemPopup>();
        mGame.Tap("doEquipItem");
        mGame.WaitFor<cUIChangeEquipItemPopup>();
        mGame.Tap("doChangeEquipItem", 60);
        Assert.Equal(EquipmentFixture.Hero, mGame.Account.FindEquip(longSpear).HeroNo);
        // The replaced Spear is expected to leave the account, not go back to the bag.
        Assert.Null(mGame.Account.FindEquip(spear));
        Assert.Equal(longSpear, cHeroDetail.mHero.getWeapon().mEquipNo);
    }

    [Fact]
    public void HeroDetailTakesAPieceOffForStars()
    {
        OpenHeroDetail();
        // mail is the GuardMail the fixture put on the hero.
        int stars = mGame.Account.Star, mail = cHeroDetail.mHero.getArmor().mEquipNo;
        mGame.Tap("doArmorUpgrade");
        mGame.WaitFor<cUIUpgradeEquipItemPopup>();
        // DoReleaseEquip is tapped twice: once on the upgrade popup, then again to confirm the
        // question it opens.
        mGame.Tap("DoReleaseEquip");
        Assert.Equal("Take off this equipment for 100 stars?", mGame.WaitFor<cUIAskEquipItemRelease>().AskDesc.text);
        mGame.Tap("DoReleaseEquip", 60);
        Assert.Equal(0, mGame.Account.FindEquip(mail).HeroNo);
        Assert.Equal(stars - 100, mGame.Account.Star);
        Assert.Null(cHeroDetail.mHero.getArmor());
        // Taken off, the piece is back in the client's bag.
        Assert.NotNull(GlobalData.Instance.UserInfo.GetEquip(mail));
        Assert.Equal(mGame.Account.Star, GlobalData.Instance.UserInfo.mStar);
    }

    [Fact]
    public void HeroDetailSellsAPieceOfTheBag()
    {
        OpenHeroDetail();
        mGame.Tap("DoShowTapEquip");
        int gold = mGame.Account.Gold;
        int shield = TapRow<cUIEquipChoiceRenewal>(r => r.EquipInfo != null && r.EquipInfo.form.mEquipInfoNo == EquipmentFixture.Shield, "OnTouchEquipItem").EquipInfo.mEquipNo;
        mGame.WaitFor<cUIUpgradeEquipItemPopup>();
        mGame.Tap("doTrySell");
        mGame.WaitFor<cUIAskUpgradeEquipItemPopup>();
        mGame.Tap("doSell", 60);
        Assert.Null(mGame.Account.FindEquip(shield));
        // The Shield sells for 100 gold.
        Assert.Equal(gold + 100, mGame.Account.Gold);
        Assert.Null(GlobalData.Instance.UserInfo.GetEquip(shield));
        Assert.Equal(mGame.Account.Gold, GlobalData.Instance.UserInfo.mGold);
    }

    // A long touch on a piece of the bag shows its card: its name, and under it its description.
    [Fact]
    public void InventoryLongTouchShowsAPiecesNameAndDescription()
    {
        OpenInventory();
        mGame.Tap("DoShowEquip");
        TapRow<cUIInventoryEquipListItem>(r => r.EquipInfo.form.mEquipInfoNo == EquipmentFixture.Sword, "OnLongTouch");
        cUICommonEquipItemInfo card = mGame.WaitFor<cUICommonEquipItemInfo>();
        Assert.Equal("Iron Sword", card.mName.text);
        Assert.Equal("A plain iron sword.", card.mDesc.text);
    }
}
