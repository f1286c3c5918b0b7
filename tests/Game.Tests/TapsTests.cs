using System.Linq;
using Xunit;

// The new land's player (its rival holds lands), who has cleared Riverlands 1.
public class TapsFixture : NewLandFixture
{
    protected override void Give(GameServer.Account a)
    {
        base.Give(a);
        a.ClearedStages.Add(10101);
    }
}

// The player's own taps (player/Taps) on a row, a field and a tab, each picked by its number as "look NAME" shows them.
public class TapsTests : IClassFixture<TapsFixture>
{
    readonly TapsFixture mGame;

    public TapsTests(TapsFixture game)
    {
        mGame = game;
        mGame.ToLobby();
    }

    [Fact]
    public void TheSecondStageRowOfTheWorldMapIsPicked()
    {
        mGame.Tap("doGoBattleField");
        mGame.Tap("OnMission");
        Assert.True(mGame.RunUntil(() => Taps.Look("doSelectItem").Contains("Riverlands 2")), Taps.Look());
        mGame.Frames(60);
        string row = Taps.Look("doSelectItem").Split('\n').First(l => l.EndsWith("Riverlands 2"));

        Assert.True(Taps.Tap("doSelectItem", int.Parse(row.Substring(0, row.IndexOf('.')))));
        mGame.WaitFor<cUIStageInfo>();
        Assert.Contains("Riverlands 2 - ", Taps.Look());
    }

    [Fact]
    public void TheChatsSecondFieldIsSubmitted()
    {
        mGame.Tap("OnShowChattButton");
        Assert.True(Taps.Type("46", 2));
        mGame.Tap("OnChannelChange");

        Assert.True(mGame.RunUntil(() => Taps.Look().Contains("Joined chat channel 46.")), Taps.Look());
    }

    [Fact]
    public void TheHotLandsRareTabShowsTheRareLands()
    {
        mGame.RivalLand(3000, 3000, "Rare Rock");
        mGame.Change(a => mGame.Rival.Lands.Last().Type = 3);
        mGame.Tap("OnNewLandButton");
        mGame.WaitFor<cUIPlunderLobby>();
        mGame.Tap("OnHotLandList");
        mGame.WaitFor<cUIPopupNewLandHotList>();
        Assert.DoesNotContain("Rare Rock", Taps.Look());

        Assert.True(Taps.Tap("OnChangeTab", 2));
        mGame.Frames(30);
        Assert.Contains("Rare Rock", Taps.Look());
        Assert.Contains("2. RareButton (on)", Taps.Look("OnChangeTab"));
    }
    [Fact]
    public void EveryTeamSlotIsNumberedBesideTheOneATutorialWired()
    {
        mGame.Tap("doHero");
        mGame.WaitFor<cUIHeroManagement>();
        mGame.Frames(30);

        string slots = Taps.Look("OnItemClick");
        Assert.Equal(5, slots.Split('\n').Length);
        Assert.StartsWith("1. Hero0: ", slots);
    }

    [Fact]
    public void ASummonRowIsShownWithItsRowsTexts()
    {
        mGame.Tap("OnSummonShop");
        mGame.WaitFor<cUISummonShop>();
        mGame.Frames(30);

        Assert.StartsWith("1. NormalGachaButton1: Rare Summon", Taps.Look("OnNormalGacha1"));
    }
}
