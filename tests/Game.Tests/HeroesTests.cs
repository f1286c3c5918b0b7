using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The account of the heroes jobs: its first five heroes in its teams (101-105), free heroes to grow them with, items and money
// to spend, a lord past the talents' levels.
public class HeroesFixture : LobbyFixture
{
    // Exp at level 30 and 40 of a hero of exp rate 100 (exp_per_level_info's levels 29 and 39).
    public const int Level30 = 43500, Level40 = 78000;

    protected override void Give(GameServer.Account a)
    {
        a.Gold = 100000;
        a.Star = 60000;                     // a talent point's 50000 among them
        a.DragonOrb = 100;
        a.LordLevel = 20;
        a.TalentMaxPoint = 10;
        Hero(a, 101, 1001, 0);
        Hero(a, 102, 1002, 0);
        Hero(a, 103, 1003, Level30).Strengthen = 5;   // Dorak, at his most before a limit break
        Hero(a, 104, 1004, 0);
        Hero(a, 105, 1005, 0);
        Hero(a, 106, 2002, 0);              // the goblins, sold together
        Hero(a, 107, 2003, 0);
        Hero(a, 108, 1003, 0);              // a Dorak to feed, one to break his limit with, a Selin to evolve Baran with
        Hero(a, 109, 1003, 0);
        Hero(a, 110, 1002, 0);
        foreach (int no in new[] { 111, 112 })
            Hero(a, no, 1005, Level40).Strengthen = 5;  // two Kestrels at their most, to merge
        foreach (int no in new[] { 123, 124 })
            Hero(a, no, 1005, Level40).Strengthen = 5;  // and two whose merge's list is sorted
        Hero(a, 113, 1004, 0);              // a Hana to sell alone
        Hero(a, 114, 1001, Level30).Strengthen = 5;     // a Baran ready to evolve
        Hero(a, 115, 2001, 0);              // two trolls to fuse
        Hero(a, 116, 2001, 0);
        Hero(a, 117, 1249, 0);              // the Pinewood Lady, to join the first team
        Hero(a, 118, 2001, Level30);        // a troll (two active skills) to preview, the strongest (a combo set takes it)
        foreach (int no in new[] { 119, 120, 121, 122 })
            Hero(a, no, 2001, 0);           // four trolls to fuse high
        a.Items.Add(new GameServer.Account.Item { No = 1, InfoNo = 20011, Count = 10 });   // hero exp potions
        a.Items.Add(new GameServer.Account.Item { No = 2, InfoNo = 20002, Count = 150 });  // skill scrolls
        a.Items.Add(new GameServer.Account.Item { No = 3, InfoNo = 70101, Count = 20 });   // whetstones
        a.Items.Add(new GameServer.Account.Item { No = 4, InfoNo = 60101, Count = 10 });   // Hana's pieces
        a.Equips.Add(new GameServer.Account.Equip { No = 1, InfoNo = 5901 });               // a costume thread
        a.PartyTalents[3] = 1;              // the second team's talent section
    }

    static GameServer.Account.Hero Hero(GameServer.Account a, int no, int info, int exp)
    {
        var hero = new GameServer.Account.Hero { No = no, InfoNo = info, Exp = exp };
        a.Heroes.Add(hero);
        return hero;
    }
}

public class HeroesTests : IClassFixture<HeroesFixture>
{
    readonly HeroesFixture mGame;

    public HeroesTests(HeroesFixture game)
    {
        mGame = game;
        mGame.ToLobby();
    }

    static string Texts(Component screen)
    {
        return string.Join(" | ", screen.GetComponentsInChildren<UILabel>(true).Select(l => l.text));
    }

    // A player's tap on the row of a list that shows what is chosen, dragging the list along until the row is shown.
    void TapRow<T>(Func<T, bool> which, string handler) where T : Component
    {
        var lists = UnityEngine.Object.FindObjectsOfType(typeof(UIDraggablePanel2)).Cast<UIDraggablePanel2>().ToList();
        for (int step = 0; step <= 10; step++)
        {
            if (step > 0) foreach (var list in lists) list.ScrollRatio = step / 10f;
            T row = UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().FirstOrDefault(which);
            if (row == null) continue;
            row.SendMessage(handler);
            mGame.Frames(30);
            return;
        }
        throw new Exception("no row of " + typeof(T).Name + " shows it");
    }

    // The hero detail of a hero from the Lobby's hero list: its row tapped twice.
    cHeroDetail Detail(int heroNo)
    {
        mGame.Tap("doHero");
        mGame.WaitFor<cUIHeroManagementHeroList>();
        TapRow<cUIHeroManagementHeroListItem>(r => r.Hero != null && r.Hero.hero_no == heroNo, "OnDetailButton");
        TapRow<cUIHeroManagementHeroListItem>(r => r.Hero != null && r.Hero.hero_no == heroNo, "OnDetailButton");
        var detail = mGame.WaitFor<cHeroDetail>();
        Assert.Equal(heroNo, detail.mActor.HeroInfo.hero_no);     // its model, made for it
        return detail;
    }

    GameServer.Account.Hero Hero(int no)
    {
        return mGame.Account.Heroes.SingleOrDefault(h => h.No == no);
    }

    static cHeroInfo ClientHero(int no)
    {
        return GlobalData.Instance.UserInfo.GetHero(no);
    }

    [Fact]
    public void TalentPointsAreSavedToTheLordsSectionAndATeamTakesAnother()
    {
        mGame.Tap("doLord");
        var talent = mGame.WaitFor<cCallevoLordTalent>();
        int remain = int.Parse(talent.mLblRemainPoint.text);
        // The popup opens with the first talent picked: each tap on it spends a point; then the save and its question.
        mGame.Tap("OnTalentItemClick");
        mGame.Tap("OnTalentItemClick");
        Assert.Contains("Points to apply: 2", Texts(talent));
        mGame.Tap("OnUpgradeTalent");
        Assert.Contains("Apply the new talent points (2)?", Taps.Look());
        mGame.Tap("OkClick");
        Assert.Contains("The talents were saved.", Taps.Look());
        var saved = mGame.Account.Talents.Single();
        Assert.Equal(new[] { 2, 1, 2 }, new[] { saved.Section, saved.InfoNo, saved.Count });
        Assert.Contains("2/5", Texts(talent));
        Assert.Equal((remain - 2).ToString(), talent.mLblRemainPoint.text);

        // Another of the three sections for the first team: saved for it on the way out.
        mGame.Tap("OkClick");
        mGame.Tap("OnTalentSection1");
        mGame.Tap("doBack");
        int sort = cPlacementGroupManager.Instance.getCurrentGroupInfo().mSortNo;
        Assert.Equal(0, mGame.Account.PartyTalents[sort]);
        Assert.Equal(0, cPlacementGroupManager.Instance.getCurrentGroupInfo().mTalentSection);
    }

    [Fact]
    public void ATalentPointIsBoughtAndASectionResetForStars()
    {
        int stars = mGame.Account.Star, bought = mGame.Account.TalentBonusPoint;
        mGame.Tap("doLord");
        var talent = mGame.WaitFor<cCallevoLordTalent>();
        int remain = int.Parse(talent.mLblRemainPoint.text);
        mGame.Tap("OnTalentBuy");
        mGame.WaitFor<cPopupTalentBuy>();
        mGame.Tap("OnBuyButton");
        Assert.Equal(bought + 1, mGame.Account.TalentBonusPoint);
        Assert.Equal(stars - 50000, mGame.Account.Star);        // talent_max_price while no shop lists the points
        Assert.Equal((remain + 1).ToString(), talent.mLblRemainPoint.text);

        // A point spent and saved in the lord's section, then the section reset for 100 stars.
        int section = (int)GlobalData.Instance.UserInfo.TalentSectionManager.CurrentSection;
        mGame.Tap("OnTalentItemClick");
        mGame.Tap("OnUpgradeTalent");
        mGame.Tap("OkClick");
        mGame.Tap("OkClick");
        Assert.Contains(mGame.Account.Talents, t => t.Section == section);
        // One more point on the picked talent through its upgrade popup: saved at once.
        mGame.Tap("OnUpgradeButton");
        mGame.WaitFor<cPopupTalentUpgrade>();
        mGame.Tap("OnUpgradeButton");
        Assert.Equal(2, mGame.Account.Talents.Single(t => t.Section == section).Count);
        mGame.Tap("doInitTalentPoint");
        mGame.WaitFor<cPopupTalentInit>();
        mGame.Tap("OnInitButton");
        Assert.DoesNotContain(mGame.Account.Talents, t => t.Section == section);
        Assert.Equal(stars - 50100, mGame.Account.Star);
        Assert.Equal(stars - 50100, GlobalData.Instance.UserInfo.mStar);
        Assert.Equal(0, GlobalData.Instance.UserInfo.TalentSectionManager.CurrentTalentList.SubmitPoint);
    }

    [Fact]
    public void HeroSlotsAreBoughtWithStars()
    {
        int stars = mGame.Account.Star, slots = mGame.Account.HeroSlots;
        mGame.Tap("doHero");
        var list = mGame.WaitFor<cUIHeroManagementHeroList>();
        mGame.Tap("OnBuyHeroInvenButton");
        mGame.WaitFor<cUIBuySomething>();
        mGame.Tap("OnBuySomething");
        Assert.Equal(slots + 10, mGame.Account.HeroSlots);
        Assert.Equal(stars - 200, mGame.Account.Star);
        Assert.Equal((slots + 10).ToString(), list.MaxHeroSlot.text);
    }

    [Fact]
    public void TheMultipleSaleSellsTheFreeHeroesBelowGradeThree()
    {
        int gold = mGame.Account.Gold, heroes = mGame.Account.Heroes.Count;
        mGame.Tap("doHero");
        var list = mGame.WaitFor<cUIHeroManagementHeroList>();
        mGame.Tap("OnMultiFireStartButton");
        mGame.WaitFor<cUIAutoSellHero>();
        mGame.Tap("OnHeroSell");
        // The goblin (grade 1, 100 gold) and its chief (grade 2, 200 gold) go; the grade 3 and 4 heroes stay.
        Assert.DoesNotContain(mGame.Account.Heroes, h => h.InfoNo == 2002 || h.InfoNo == 2003);
        Assert.Equal(heroes - 2, mGame.Account.Heroes.Count);
        Assert.Equal(gold + 300, mGame.Account.Gold);
        Assert.Equal((heroes - 2 + 1).ToString(), list.CurHeroSlot.text);	// and the lord
        Assert.Equal(gold + 300, GlobalData.Instance.UserInfo.mGold);
    }

    [Fact]
    public void ACostumeIsBoughtWornHiddenTakenOffAndEnchantedAndThePackageLeavesOutItsPrice()
    {
        int orbs = mGame.Account.DragonOrb;
        mGame.Tap("OnCostume");
        mGame.WaitFor<cUICostume>();
        mGame.Tap("OnCostumeDetail");			// Baran's costumes, from the basic look
        var screen = mGame.WaitFor<cUICostumeHero>();
        mGame.Tap("OnRightCostume");			// the Winter Coat, 50 dragon orbs
        mGame.Tap("OnBuyCostume");
        mGame.Tap("OkClick");
        mGame.Tap("OnWearCostume");
        var coat = mGame.Account.Costumes.Single(c => c.InfoNo == 9101);
        cHeroInfo baran = cCostumeManager.Instance.SelectHero;     // the strongest Baran
        Assert.Equal(1001, baran.hero_data.character_no);
        Assert.Equal(baran.hero_no, coat.HeroNo);
        Assert.Equal(orbs - 50, mGame.Account.DragonOrb);
        Assert.Equal(9101, baran.CostumeInfo.costume_info_no);
        Assert.True(screen.WearingButton.activeSelf);
        Assert.False(screen.BuyCostumeButton.activeSelf);

        // Its look hidden, then taken off for the basic look and chosen again.
        mGame.Tap("OnSetCostumeVisible");
        Assert.False(coat.Visible);
        Assert.False(cCostumeManager.Instance.GetMyCostumeByInfoNo(9101).is_visible);
        mGame.Tap("OnLeftCostume");
        mGame.Tap("OnWearCostume");
        Assert.Equal(0, coat.HeroNo);
        Assert.Equal(0, baran.CostumeInfo.costume_info_no);
        mGame.Tap("OnRightCostume");

        // Enchanted with the costume thread (sure to take), for the costume enchant's 1000 gold.
        int gold = mGame.Account.Gold;
        mGame.Tap("OnEnchantCostume");
        mGame.WaitFor<cUICostumeEnchantNew>();
        TapRow<cUICostumeEnchantMaterialListItem>(r => r.Equip != null && r.Equip.form.mEquipInfoNo == 5901, "OnClick");
        mGame.Tap("OnEnchant");
        mGame.WaitFor<cUICostumeEnchantPlay>();
        Assert.Equal(1, coat.EnchantCount);
        Assert.Equal(gold - 1000, mGame.Account.Gold);
        Assert.DoesNotContain(mGame.Account.Equips, e => e.InfoNo == 5901);
        Assert.Equal(1, cCostumeManager.Instance.GetMyCostumeByInfoNo(9101).enchant_cnt);

        // The coat and cloak package, 60 orbs, less the coat's 50 now that it is owned.
        mGame.ToLobby();
        mGame.Tap("OnCostume");
        mGame.Tap("OnActivePackage");
        mGame.Tap("OnCostumePackage");
        mGame.WaitFor<cUICostumePackage>();
        mGame.Tap("OnBuyCostumePackage");
        Assert.Equal("10", mGame.WaitFor<cUIBuyCostumePackage>().TotalBuyCost[0].text);
        mGame.Tap("OnBuyCostumePackage");
        mGame.Tap("OkClick");
        Assert.Equal(orbs - 60, mGame.Account.DragonOrb);
        Assert.Contains(mGame.Account.Costumes, c => c.InfoNo == 9102);
        Assert.True(cCostumeManager.Instance.IsHaveCostume(9102));
    }

    [Fact]
    public void AHeroLevelsUpOnAnotherHero()
    {
        int gold = mGame.Account.Gold;
        Detail(102);
        mGame.Tap("DoHeroLevelUp");
        mGame.WaitFor<cPopupHeroDetailHeroLevelUp>();
        TapRow<cUIScrollHeroHeroLevelUp>(r => r.HeroInfo.hero_no == 108, "OnClickHero");   // a Dorak: 150 exp, 3000 gold
        mGame.Tap("OnLevelUp");
        Assert.Null(Hero(108));
        Assert.Equal(150, Hero(102).Exp);
        Assert.Equal(gold - 3000, mGame.Account.Gold);
        Assert.Equal(2, ClientHero(102).LevelInfo.Level);
        Assert.Null(ClientHero(108));
    }

    [Fact]
    public void AHeroLevelsUpOnExpPotions()
    {
        int potions = mGame.Account.Items.Single(i => i.InfoNo == 20011).Count;
        Detail(101);
        mGame.Tap("doPressHeroExpUp");      // held a moment, then let go
        mGame.Frames(20);
        mGame.Tap("doReleaseLevelExp");
        int used = potions - mGame.Account.Items.Single(i => i.InfoNo == 20011).Count;
        Assert.True(used > 0);
        Assert.Equal(300 * used, Hero(101).Exp);
        Assert.Equal(Hero(101).Exp, ClientHero(101).LevelInfo.Exp);
        Assert.Equal(potions - used, GlobalData.Instance.UserInfo.GetItemByItemType(cItemInfo.EItemType.HERO_EXP_POINT).mCount);
    }

    [Fact]
    public void AHeroIsStrengthenedWithStones()
    {
        int gold = mGame.Account.Gold;
        Detail(104);
        mGame.Tap("doHeroUpgrade");
        mGame.WaitFor<cPopupHeroDetailHeroUpgrade_New>();
        for (int i = 0; i < 4; i++)     // four whetstones of 100 exp: Hana's first strengthen level (400)
            TapRow<cUIScrollItemHeroUpgrade>(r => r.ItemInfo.mItemInfoNo == 70101, "OnClickItem");
        mGame.Tap("doHeroUpgrade");
        mGame.Tap("DoUpgrade", 1);
        // The new strengthen level shown on the hero, which closes by itself after its play and shows the upgrade again.
        var shown = mGame.WaitFor<cRoulleteCharacter>();
        Assert.True(mGame.RunUntil(() => shown.mStrengthLevel.text == "1", 60));
        Assert.True(mGame.RunUntil(() => shown == null, 300));
        Assert.True(mGame.WaitFor<cPopupHeroDetailHeroUpgrade_New>().gameObject.activeSelf);
        Assert.Equal(1, Hero(104).Strengthen);
        Assert.Equal(16, mGame.Account.Items.Single(i => i.InfoNo == 70101).Count);
        Assert.Equal(gold - 6000, mGame.Account.Gold);       // 4000 for grade 4, 2000 for the stones' slot
        Assert.Equal(1, ClientHero(104).UpgradeLevelInfo.mCurrStrengthenLevel);
    }

    [Fact]
    public void AHeroBreaksItsLimitWithACopy()
    {
        int gold = mGame.Account.Gold;
        Detail(103);
        mGame.Tap("doPressHeroExpUp");      // at his highest level, potions in the bag
        Assert.Contains("This hero is at its highest level.", Taps.Look());
        mGame.Tap("OkClick");
        mGame.Tap("doHeroUpgrade");         // strengthened to the most: the limit break
        mGame.WaitFor<cPopupHeroDetailHeroLimitBreak>();
        TapRow<cHeroChoiceBig>(r => r.mHeroInfo.hero_no == 109, "selectHeroItem");
        mGame.Tap("doHeroLimitBreak");
        Assert.Equal(1, Hero(103).LimitBreak);
        Assert.Null(Hero(109));
        Assert.Equal(gold - 15, mGame.Account.Gold);         // once, grade 3, hero_limit_break_const 5
        Assert.Equal(1, ClientHero(103).LevelInfo.LimitBreakCount);
        mGame.WaitFor<cPopupHeroDetailLimitBreakPlay>();
    }

    [Fact]
    public void AHeroEvolvesWithItsMaterial()
    {
        int gold = mGame.Account.Gold;
        Detail(114);
        mGame.Tap("doHeroEvolution");
        mGame.WaitFor<cPopupHeroDetailEvolution>();
        TapRow<cHeroChoiceBig>(r => r.mHeroInfo.hero_no == 110, "selectHeroItem");
        mGame.Tap("doHeroEvolution");
        var evolved = mGame.Account.Heroes.Single(h => h.InfoNo == 1101);
        Assert.Null(Hero(114));
        Assert.Null(Hero(110));
        Assert.Equal(gold - 10000, mGame.Account.Gold);
        Assert.Equal(1101, ClientHero(evolved.No).hero_info_no);
        mGame.WaitFor<cPopupHeroDetailEvolutionPlay>();
    }

    [Fact]
    public void TwoHeroesMergeIntoOneOfTheNextGrade()
    {
        int gold = mGame.Account.Gold;
        Detail(111);
        mGame.Tap("doHeroMerge");
        mGame.WaitFor<cPopupHeroDetailHeroMerge>();
        TapRow<cHeroChoiceBig>(r => r.mHeroInfo.hero_no == 112, "selectHeroItem");
        mGame.Tap("doHeroMerge");
        mGame.Tap("OnTouchConfirm");
        Assert.Null(Hero(111));
        Assert.Null(Hero(112));
        var merged = mGame.Account.Heroes.OrderBy(h => h.No).Last();
        Assert.Equal(5, ClientHero(merged.No).hero_data.grade);
        Assert.Equal(gold - 8000, mGame.Account.Gold);      // hero_merge_cost_grade4
        mGame.WaitFor<cPopupHeroDetailHeroMergePlay>();
    }

    [Fact]
    public void TheMergesListSortedAgainStillUnchecksItsMaterial()
    {
        Detail(123);
        mGame.Tap("doHeroMerge");
        mGame.WaitFor<cPopupHeroDetailHeroMerge>();
        mGame.Tap("OnSelectMenuButton");
        mGame.Tap("OnMenuSelectButton");    // the sort by the newest picked again
        TapRow<cHeroChoiceBig>(r => r.mHeroInfo.hero_no == 124, "selectHeroItem");
        GameObject check = mGame.WaitFor<cPopupHeroDetailHeroMerge>().GetComponentsInChildren<cHeroChoiceBig>().Single(r => r.mHeroInfo.hero_no == 124).mSprCheck.gameObject;
        Assert.True(check.activeSelf);
        mGame.Tap("doReset");               // the material taken off
        Assert.False(check.activeSelf);
    }

    [Fact]
    public void ASkillLevelsUpOnScrolls()
    {
        int scrolls = mGame.Account.Items.Single(i => i.InfoNo == 20002).Count;
        Detail(105);
        mGame.Tap("doShowTapSkill");
        mGame.Tap("OnFullSkillLevelExp1");   // Swift Cut to level 2: 100 scrolls
        Assert.Equal(2, Hero(105).SkillLevel[0]);
        Assert.Equal(100, Hero(105).SkillExp[0]);
        Assert.Equal(scrolls - 100, mGame.Account.Items.Single(i => i.InfoNo == 20002).Count);
        Assert.Equal(2, ClientHero(105).mSkillLevel[0]);
    }

    [Fact]
    public void ARefusedSkillLevelUpLeavesTheScrollCountAsItWas()
    {
        var scrolls = mGame.Account.Items.Single(i => i.InfoNo == 20002);
        int kept = scrolls.Count;
        UILabel count = Detail(101).mHeroDetailInfo.mSkillLevelItem_Cnt;
        mGame.Tap("doShowTapSkill");
        string shown = count.text;
        mGame.Change(a => scrolls.Count = 1);     // spent elsewhere: the server refuses the 100 of Shield Bash's level 2
        try
        {
            mGame.Tap("OnFullSkillLevelExp1");
            mGame.Tap("OkClick");                  // the refusal
            Assert.Equal(1, Hero(101).SkillLevel[0]);
            Assert.Equal(shown, count.text);
        }
        finally
        {
            mGame.Change(a => scrolls.Count = kept);
        }
    }

    [Fact]
    public void AHeroIsSoldFromItsDetail()
    {
        int gold = mGame.Account.Gold;
        Detail(113);
        mGame.Tap("doHeroFire");
        mGame.WaitFor<cUIHeroFirePopup>();
        mGame.Tap("doHeroFire");
        Assert.Contains("You sold Spring Hana for 400 gold.", Taps.Look());
        Assert.Null(Hero(113));
        Assert.Equal(gold + 400, mGame.Account.Gold);
        Assert.Null(ClientHero(113));
        Assert.Equal(gold + 400, GlobalData.Instance.UserInfo.mGold);
    }

    [Fact]
    public void TenPiecesCallTheirHero()
    {
        int hanas = mGame.Account.Heroes.Count(h => h.InfoNo == 1004);
        mGame.Tap("doHeroPiece");
        var piece = mGame.WaitFor<cUIHeroPieceListItem>();
        Assert.Equal("10 / 10", piece.mLblCount.text);
        mGame.Tap("doExchangeItem");
        Assert.DoesNotContain(mGame.Account.Items, i => i.InfoNo == 60101 && i.Count > 0);
        Assert.Equal(hanas + 1, mGame.Account.Heroes.Count(h => h.InfoNo == 1004));
        Assert.NotNull(ClientHero(mGame.Account.Heroes.Max(h => h.No)));
        Assert.Equal("0 / 10", piece.mLblCount.text);
    }

    [Fact]
    public void TwoGradeSixHeroesFuseIntoAnother()
    {
        int gold = mGame.Account.Gold;
        Detail(115);
        mGame.Tap("doHeroMerge");           // grade 6: the fusion's choice
        mGame.Tap("OnNormalFusion");
        mGame.WaitFor<cUIHeroDetailHeroFusion>();
        TapRow<cUIScrollHeroHeroFusion>(r => r.HeroInfo.hero_no == 116, "OnClickHero");
        mGame.Tap("OnHeroFusion");
        mGame.Tap("OnTouchConfirm");
        Assert.Null(Hero(115));
        Assert.Null(Hero(116));
        var fused = mGame.Account.Heroes.OrderBy(h => h.No).Last();
        Assert.Equal(6, ClientHero(fused.No).hero_data.grade);
        Assert.Equal(gold - 5000, mGame.Account.Gold);      // hero_fusion_normal_gold_cost
        mGame.WaitFor<cUIHeroDetailHeroFusionNormalPlay>();
    }

    [Fact]
    public void FourGradeSixHeroesFuseHighForStars()
    {
        int stars = mGame.Account.Star;
        Detail(119);
        mGame.Tap("doHeroMerge");
        mGame.Tap("OnHighFusion");
        mGame.WaitFor<cUIHeroDetailHeroFusionHigh>();
        foreach (int no in new[] { 120, 121, 122 })
            TapRow<cUIScrollHeroHeroFusion>(r => r.HeroInfo.hero_no == no, "OnClickHero");
        mGame.Tap("OnHeroFusion");
        mGame.WaitFor<cUIAskHeroFusionHigh>();
        mGame.Tap("OnTouchConfirm");
        foreach (int no in new[] { 119, 120, 121, 122 })
        {
            Assert.Null(Hero(no));
            Assert.Null(ClientHero(no));
        }
        var fused = mGame.Account.Heroes.OrderBy(h => h.No).Last();
        Assert.Equal(6, ClientHero(fused.No).hero_data.grade);
        Assert.Equal(stars - 100, mGame.Account.Star);      // hero_fusion_high_star_cost
        Assert.Equal(stars - 100, GlobalData.Instance.UserInfo.mStar);
        mGame.WaitFor<cUIHeroDetailHeroFusionHighPlay>();
    }

    [Fact]
    public void AHeroTakenOutOfEveryTeamLeavesTheTeamsTheirTalentSections()
    {
        Detail(105);
        mGame.Tap("OnRemoveAllDeck", 60);
        Assert.DoesNotContain(mGame.Account.Parties, p => p.HeroNo == 105);
        Assert.Equal(1, mGame.Account.PartyTalents[3]);
        Assert.Equal(1, cPlacementGroupManager.Instance.getGroupInfo(3).mTalentSection);
    }

    [Fact]
    public void AHeroJoinsTheTeamAndLeadsIt()
    {
        mGame.Tap("doHero");
        mGame.WaitFor<cUIHeroManagementHeroList>();
        TapRow<cUIHeroManagementHeroListItem>(r => r.Hero != null && r.Hero.hero_no == 117, "OnHeroClickButton");   // the Pinewood Lady
        TapRow<cUIHeroManagementTeamHero>(r => r.Hero != null && r.Hero.hero_no == 102, "OnItemClick");            // in Selin's place
        mGame.Tap("OnLeaderChangeButton");
        TapRow<cUIHeroManagementTeamHero>(r => r.Hero != null && r.Hero.hero_no == 117, "OnItemClick");
        mGame.WaitFor<cUIChangeLeaderPopup>();
        mGame.Tap("doChangeLeader");
        mGame.Tap("ClosePopup");            // the teams are saved on the way out
        var team = mGame.Account.Parties.Where(p => p.SortNo == cPlacementGroupManager.GROUP_1).ToList();
        Assert.Contains(team, p => p.HeroNo == 117 && p.SlotNo == 1 && p.IsLeader == 1);
        Assert.DoesNotContain(team, p => p.HeroNo == 102);
        var group = cPlacementGroupManager.Instance.getGroupInfo(cPlacementGroupManager.GROUP_1);
        Assert.Equal(117, group.mHeroNos[1]);
        Assert.Equal(117, group.mLeaderHeroNo);
    }

    [Fact]
    public void ALordCommandIsBoughtAndSetBeforeABattle()
    {
        int gold = mGame.Account.Gold;
        // The world map's stage button opens the stage's team lobby; its start asks for the helper and the commands.
        cBattleField.stGotoBattleWithData(GameData.Instance.mStages.GetStage(10101), false);
        mGame.WaitFor<cMissionLobby>();
        mGame.Tap("OnStartButton");
        mGame.WaitFor<cCommandFriendChoice>();
        mGame.Tap("doSetCommand1");         // the set's attack slot: the twelve attack commands
        var select = mGame.WaitFor<cCommandSelect>();
        select.SendMessage("doSetCommand5");    // Charge II, not had yet: 30000 gold
        mGame.Frames(30);
        mGame.WaitFor<cPopupCommandLimitMoney>();
        mGame.Tap("doBuyCommand", 60);
        select.SendMessage("doSetCommand5");
        mGame.Frames(30);
        Assert.Contains(105, mGame.Account.PaidCommands);
        Assert.Equal(gold - 30000, mGame.Account.Gold);
        Assert.Equal(105, GlobalData.Instance.UserInfo.mCommandSkill[0][0]);
        mGame.Tap("doBattleStart", 60);     // the changed set is saved before the battle
        Assert.Equal(new[] { 105, 201, 301 }, mGame.Account.CommandSets[0]);
    }

    [Fact]
    public void AHeroIsPreviewedInBattleAgainstItsCopy()
    {
        Detail(118);
        mGame.Tap("doHeroPreview");
        var preview = mGame.WaitFor<cHeroPreviewController>(3000);
        Assert.True(mGame.RunUntil(() => preview.UserActor != null, 3000));
        Assert.Equal(118, preview.UserActor.HeroInfo.hero_no);
        var copy = preview.ListEnemyHeroInfo.Single();
        Assert.Equal(2001, copy.hero_info_no);
        Assert.Equal(4, preview.UI.SkillBox.Count(b => b.gameObject.activeSelf));     // attack, critical and its two skills

        // The attack plays on the copy, the buttons locked until it is done.
        long hp = copy.status.HP;
        var button = preview.UI.SkillBox[0].GetComponent<BoxCollider>();
        mGame.Tap("OnSkillButton", 1);
        Assert.False(button.enabled);
        Assert.True(mGame.RunUntil(() => button.enabled, 600));
        Assert.True(copy.status.HP < hp);

        mGame.Tap("OnExitButton");
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.LOBBY, 3000));
    }

    [Fact]
    public void AComboSetTakesItsHeroesIntoTheSecondTeam()
    {
        mGame.Tap("doHero");
        var team = mGame.WaitFor<cUIHeroManagement>().HeroManagementController.TeamUI;
        team.GroupButtons[1].SendMessage("OnGroupButton");
        mGame.Frames(30);
        int sort = cPlacementGroupManager.Instance.getCurrentGroupInfo().mSortNo;
        mGame.Tap("OnTakeSetPlacementButton");
        var set = mGame.WaitFor<cUIComboSetItem>();
        Assert.Equal("Frost and Pine", set.mLblGroupName.text);
        mGame.Tap("doSetApply");            // the Pinewood Lady and a troll in, the combo's skill shown
        Assert.Contains("Frost and Pine", team.SkillSetInfo.mLblTooltips[0].text);
        team.GroupButtons[0].SendMessage("OnGroupButton");     // back on the first team
        mGame.Frames(30);
        mGame.Tap("ClosePopup");            // the teams are saved on the way out
        var infos = mGame.Account.Parties.Where(p => p.SortNo == sort).Select(p => Hero(p.HeroNo)?.InfoNo ?? 0).ToList();
        Assert.Contains(1249, infos);
        Assert.Contains(2001, infos);
        var group = cPlacementGroupManager.Instance.getGroupInfo(sort).mHeroNos.Select(ClientHero).Where(h => h != null).Select(h => h.hero_info_no).ToList();
        Assert.Contains(1249, group);
        Assert.Contains(2001, group);
    }

    // The monster book's hero detail: an evolving hero's evolution, as hero_info's CAN_EVO marks it.
    [Fact]
    public void TheMonsterBookShowsAnEvolvingHerosLine()
    {
        mGame.Tap("doMonBook");
        mGame.WaitFor<cMonBook>();
        mGame.Frames(30);
        TapRow<cUIMonBookItemButton>(b => b.gameObject.activeInHierarchy && b.mLblName.text == "Shield Baran", "doSelectItem");
        mGame.WaitFor<cUIMonBookDetail>();
        mGame.Tap("doEvolutionInfo");
        var evolution = mGame.WaitFor<cUIMonBookHeroEvolution>();
        mGame.Frames(30);
        // Baran and his evolved form (hero_info_evo), each with its grade's stars, and the step's materials.
        Assert.Equal(new[] { "Shield Baran hero_star_3", "Shield Baran hero_star_4" },
            evolution.GetComponentsInChildren<cEvoNameGrade>().Select(g => g.mName.text + " " + g.mGrade.spriteName));
        Assert.Equal("2 step material", evolution.GetComponentInChildren<cEvoInfoBox>().mLblStep.text);
    }
}
