using System.Linq;
using UnityEngine;
using Xunit;

// The account of the heroes jobs: heroes to manage, items and money to spend.
public class HeroesFixture : LobbyFixture
{
    protected override void Give(GameServer.Account a)
    {
        a.Gold = 100000;
        a.Star = 1000;
        a.DragonOrb = 100;
        a.LordLevel = 20;
        a.TalentMaxPoint = 10;
        foreach (int info in new[] { 1001, 1002, 1003, 1004, 1005, 2002, 2003 })
            a.Heroes.Add(new GameServer.Account.Hero { No = a.Heroes.Count + 1, InfoNo = info });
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

    [Fact]
    public void TalentPointsAreSavedToTheLordsSection()
    {
        mGame.Tap("doLord");
        var talent = mGame.WaitFor<cCallevoLordTalent>();
        // The popup opens with the first talent picked: each tap on it spends a point; then the save and its question.
        mGame.Tap("OnTalentItemClick");
        mGame.Tap("OnTalentItemClick");
        mGame.Tap("OnUpgradeTalent");
        mGame.Tap("OkClick");
        Assert.Contains("UI_TALENT_POPUP_SAVE_DESC", Taps.Look());
        var saved = mGame.Account.Talents.Single();
        Assert.Equal(new[] { 2, 1, 2 }, new[] { saved.Section, saved.InfoNo, saved.Count });
        Assert.Contains("2/5", Texts(talent));
        Assert.Equal("8", talent.mLblRemainPoint.text);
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
    public void ACostumeIsBoughtAndWorn()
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
        Assert.Equal(mGame.Account.Heroes.Single(h => h.InfoNo == 1001).No, coat.HeroNo);
        Assert.Equal(orbs - 50, mGame.Account.DragonOrb);
        Assert.Equal(9101, cCostumeManager.Instance.SelectHero.CostumeInfo.costume_info_no);
        Assert.True(screen.WearingButton.activeSelf);
        Assert.False(screen.BuyCostumeButton.activeSelf);
    }
}
