using System;
using System.Linq;
using UnityEngine;
using Xunit;

// What the shop jobs need on the account: stars to spend.
public class ShopFixture : LobbyFixture
{
    public const int Stars = 10000;

    protected override void Give(GameServer.Account account)
    {
        account.Star = Stars;
    }

    // Opens a shop screen from the front screen and waits for its rows (the server's list).
    public void OpenShop(string handler)
    {
        Tap(handler);
        if (!RunUntil(() => UnityEngine.Object.FindObjectsOfType(typeof(cUIScrollListBase)).Length > 0))
            throw new Exception(handler + " showed no rows:\n" + Taps.Look());
    }

    // A player scrolls the front screen's list to the shop row and taps its button (handler).
    public void TapRow(int shopItemNo, string handler)
    {
        foreach (UIDraggablePanel2 list in UnityEngine.Object.FindObjectsOfType(typeof(UIDraggablePanel2)))
        {
            if (!list.gameObject.activeInHierarchy) continue;
            for (int step = 0; step <= 20; step++)
            {
                list.ScrollRatio = step / 20f;
                cShopListItem row = list.GetComponentsInChildren<cShopListItem>().FirstOrDefault(r => r.GetShopData() != null && r.GetShopData().shop_item_info_no == shopItemNo);
                if (row == null) continue;
                row.SendMessage(handler);
                Frames(30);
                return;
            }
        }
        throw new Exception("no list shows the shop row " + shopItemNo + ":\n" + Taps.Look());
    }

    // Pulls the summon machine's lever down and lets it go (its press and drag, as the screen sends them), then waits the spin out.
    public void PullLever()
    {
        cRoullete machine = WaitFor<cRoullete>();
        machine.SendMessage("OnPress", true);
        machine.SendMessage("OnDrag", new Vector2(0f, -100f));
        machine.SendMessage("OnPress", false);
        Frames(150);
    }
}

public class ShopTests : IClassFixture<ShopFixture>
{
    readonly ShopFixture mGame;

    public ShopTests(ShopFixture game)
    {
        mGame = game;
        mGame.ToLobby();
    }

    int Stars { get { lock (mGame.Server.Game) return mGame.Account.Star; } }

    [Fact]
    public void TheMainShopSellsGoldForStars()
    {
        int stars = Stars, gold = mGame.Account.Gold;
        mGame.OpenShop("doShop");
        mGame.Tap("doTabD");
        mGame.TapRow(30401, "doBuyShopItem");
        mGame.Tap("OkClick");	// pay 50 stars
        Assert.Contains(DataString.Get("POPUP_GOLD_BUY_CMPT", "<>GOLD<>", 10000), Taps.Look());
        mGame.Tap("OkClick");

        Assert.Equal(stars - 50, Stars);
        Assert.Equal(gold + 10000, mGame.Account.Gold);
        Assert.Equal(gold + 10000, GlobalData.Instance.UserInfo.mGold);
        Assert.Contains((gold + 10000).ToString("#,##0"), Taps.Look());
    }

    [Fact]
    public void AStarPackForMoneyAnswersUnpaidAndBuysNothing()
    {
        int stars = Stars;
        mGame.OpenShop("doShop");
        mGame.Tap("doTabB");
        mGame.TapRow(30201, "doBuyShopItem");
        mGame.WaitFor<cUIPopupShopItem>();
        mGame.Tap("doBuy");

        Assert.Contains(DataString.Get("UI_TEXT_BILLING_ERR_TITLE"), Taps.Look());
        Assert.Equal(stars, Stars);
        Assert.Equal(0, mGame.Account.Bought(30201));
    }

    // Bought out elsewhere since the list came: the server's 414, and the row then shows sold out.
    [Fact]
    public void ARowBoughtToItsLimitIsRefusedAndShownSoldOut()
    {
        int stars = Stars;
        mGame.OpenShop("doShop");
        mGame.Tap("doTabD");
        mGame.Change(a => a.ShopBuys[30402] = 1);
        mGame.TapRow(30402, "doBuyShopItem");
        mGame.Tap("OkClick");
        Assert.Contains(DataString.Get("NETWORK_ERROR_NOTICE"), Taps.Look());
        mGame.Tap("OkClick");	// the refusal goes on the network queue only when the player has read it

        Assert.Equal(stars, Stars);
        MetaData.tShopListData row = GameInfo.Instance.netShopManager.GetShop(30402);
        Assert.Equal(row.buy_count_limit, row.buy_count);
    }

    [Fact]
    public void TheSummonShopDrawsAHeroWithTheFreeSummon()
    {
        int stars = Stars, heroes = mGame.Account.Heroes.Count;
        mGame.OpenShop("OnSummonShop");
        mGame.Tap("OnNormalGacha1");	// the rare summon, free once every three days
        mGame.PullLever();

        GameServer.Account.Hero hero = mGame.Account.Heroes.Last();
        Assert.Equal(heroes + 1, mGame.Account.Heroes.Count);
        Assert.Contains(hero.InfoNo, new[] { 1004, 1005 });
        Assert.Equal(stars, Stars);
        Assert.NotNull(mGame.WaitFor<cRoulleteCharacter>());
        Assert.Equal(hero.InfoNo, GlobalData.Instance.UserInfo.GetHero(hero.No).hero_info_no);
        Assert.Contains(GlobalData.Instance.UserInfo.GetHero(hero.No).hero_data.mRealName, Taps.Look());
    }

    [Fact]
    public void TheTenSummonDrawsElevenHeroesForStars()
    {
        int stars = Stars, heroes = mGame.Account.Heroes.Count;
        mGame.OpenShop("doShop");
        mGame.Tap("doTabA");
        mGame.TapRow(10005, "doBuyShopItem");
        mGame.PullLever();

        Assert.Equal(stars - 2700, Stars);
        Assert.Equal(heroes + 11, mGame.Account.Heroes.Count);
        cHeroCardTen cards = mGame.WaitFor<cHeroCardTen>();
        Assert.True(cards.gameObject.activeInHierarchy);
        Assert.All(mGame.Account.Heroes.Skip(heroes), h => Assert.NotNull(GlobalData.Instance.UserInfo.GetHero(h.No)));
    }

    [Fact]
    public void TheSpecialShopSellsTheEventShopsChest()
    {
        int stars = Stars, gold = mGame.Account.Gold;
        Assert.True(((cLobby)UnityEngine.Object.FindObjectOfType(typeof(cLobby))).mEventShopButton.activeSelf);	// the event shop is open
        mGame.Tap("OnShopSelect");
        mGame.OpenShop("OnSpecialShop");
        mGame.Tap("OnTabSpecialEvent");
        mGame.TapRow(31001, "doBuyShopItem");
        mGame.Tap("OkClick");	// pay 100 stars
        mGame.Tap("OkClick");

        Assert.Equal(stars - 100, Stars);
        Assert.Equal(gold + 30000, mGame.Account.Gold);
        Assert.Equal(1, mGame.Account.Bought(31001));
        Assert.Contains("1 / 1", Taps.Look());
    }

    // A nick another player has is refused (405) and the input emptied; a free one is bought for the row's stars.
    [Fact]
    public void TheNameChangeRowRenamesTheLordForStars()
    {
        mGame.Server.Game.Answer("{\"cmd\":" + ServerCmd.REGISTER_SNS + ",\"sns_uid\":\"other-player\",\"nick\":\"Taken\",\"pw\":\"pw\",\"device_id\":\"d\",\"adid\":\"\"}");
        int stars = Stars;
        mGame.OpenShop("doShop");
        mGame.TapRow(30502, "doBuyShopItem");
        mGame.WaitFor<cUIPopupBuyChangeNickName>();
        Assert.True(Taps.Type("Taken"));
        mGame.Tap("OnClickChangeNickName");
        mGame.Tap("OkClick");
        Assert.Contains(DataString.Get("UI_TEXT_POPUP_ALREAY_REGISTERED_NICK_NAME"), Taps.Look());
        mGame.Tap("OkClick");
        Assert.Equal("", mGame.WaitFor<cUIPopupBuyChangeNickName>().NickNameInput.value);
        Assert.Equal(stars, Stars);

        Assert.True(Taps.Type("Renamed"));
        mGame.Tap("OnClickChangeNickName");
        mGame.Tap("OkClick");
        mGame.Tap("OkClick");

        Assert.Equal("Renamed", mGame.Account.Nick);
        Assert.Equal(stars - 100, Stars);
        mGame.ToLobby();
        Assert.Contains("Renamed", Taps.Look());
    }

    // The options' password change: a wrong current password is refused (403) and the popup stays for another try.
    [Fact]
    public void TheOptionsChangeThePassword()
    {
        string current = mGame.Account.Pw;
        mGame.Tap("doOption");
        mGame.Tap("doPassword");
        PopupChangePw popup = mGame.WaitFor<PopupChangePw>();
        popup.txtPWCurrent.value = "wrong-pw";
        popup.txtPWNew1.value = popup.txtPWNew2.value = "new-pw-1";
        popup.txtPWMail.value = "lord@example.com";
        mGame.Tap("OkClick");
        Assert.Contains(DataString.Get("POPUP_PASSWORD_INPUT_WRONG"), Taps.Look());
        mGame.Tap("OkClick");
        Assert.Equal(current, mGame.Account.Pw);

        popup.txtPWCurrent.value = current;
        mGame.Tap("OkClick");

        Assert.Equal("new-pw-1", mGame.Account.Pw);
        Assert.Equal("lord@example.com", mGame.Account.MailAddress);
        Assert.Contains(DataString.Get("POPUP_PASSWORD_CHANGED"), Taps.Look());
        Assert.True(popup == null);
    }
}
