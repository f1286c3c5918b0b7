using System;
using System.Linq;
using UnityEngine;
using Xunit;

// What the shop jobs need on the account, set by the test's own call at register: money, a pass, mileage, tokens, a past stay.
public class ShopFixture : LobbyFixture
{
    public const int Stars = 10000, Mileage = 1000;

    protected override void Give(GameServer.Account account)
    {
        account.Star = Stars;
        account.ClearedStages.Add(10101);	// the money bar's shop shortcuts open after the first stage
        account.MonthlyPass = 33001;		// a monthly pass bought two days ago
        account.MonthlyPassFrom = GameServer.Account.Today - 2;
        account.KeepAliveReached.Add(5);	// a stay of five minutes in an earlier session
        account.DragonOrb = 50;
        account.AccumMileage = 65000;		// mileage earned before, enough for the mileage gift
        account.Items.Add(new GameServer.Account.Item { No = 1, InfoNo = 10352, Count = Mileage });	// mileage, as earned in the store before
        account.Items.Add(new GameServer.Account.Item { No = 2, InfoNo = 60001, Count = 1000 });		// arena tokens, as won in the arena
    }

    public int Count(int itemInfoNo) { lock (Server.Game) return Account.Items.Where(i => i.InfoNo == itemInfoNo).Sum(i => i.Count); }
    public int MileageLeft { get { return Count(10352); } }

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
        cShopListItem row = FindRow<cShopListItem>(r => r.GetShopData() != null && r.GetShopData().shop_item_info_no == shopItemNo);
        if (row == null) throw new Exception("no list shows the shop row " + shopItemNo + ":\n" + Taps.Look());
        row.SendMessage(handler);
        Frames(30);
    }

    // The row of the front screen's lists (scrolled through) that matches; null when none does.
    public T FindRow<T>(Func<T, bool> match) where T : Component
    {
        foreach (UIDraggablePanel2 list in UnityEngine.Object.FindObjectsOfType(typeof(UIDraggablePanel2)))
        {
            if (!list.gameObject.activeInHierarchy) continue;
            for (int step = 0; step <= 20; step++)
            {
                list.ScrollRatio = step / 20f;
                T row = list.GetComponentsInChildren<T>().FirstOrDefault(match);
                if (row != null) return row;
            }
        }
        return null;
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
        int stars = Stars, bought = mGame.Account.Bought(30201);
        mGame.OpenShop("doShop");
        mGame.Tap("doTabB");
        mGame.TapRow(30201, "doBuyShopItem");
        mGame.WaitFor<cUIPopupShopItem>();
        mGame.Tap("doBuy");

        Assert.Contains(DataString.Get("UI_TEXT_BILLING_ERR_TITLE"), Taps.Look());
        Assert.Equal(stars, Stars);
        Assert.Equal(bought, mGame.Account.Bought(30201));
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
        Assert.Contains("Network error | You have bought as many as you can.", Taps.Look());	// net_desc_info's text of the purchase's 414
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
        Assert.Equal("cs_plunde_map_bg_jewely_icon", mGame.WaitFor<cRoullete>().mSprMoneyType.spriteName);	// priced in stars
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

    // Paid in the store by the test's own call: the stars come, their VIP level with them, and the row's mileage.
    [Fact]
    public void AStarPackPaidInTheStoreRaisesTheVipLevelAndGivesMileage()
    {
        InAppPurchase.TestStore = code => "{\"result_code\":1,\"order_id\":\"order-1\",\"product_id\":\"" + code + "\",\"purchase_state\":\"0\",\"auth_key\":\"receipt-1\"}";
        try
        {
            int stars = Stars, mileage = mGame.MileageLeft;
            mGame.OpenShop("doShop");
            mGame.Tap("doTabB");
            mGame.TapRow(30201, "doBuyShopItem");
            mGame.WaitFor<cUIPopupShopItem>();
            mGame.Tap("doBuy");
            Assert.Contains(DataString.Get("POPUP_STAR_BUY_CMPT", "<>STAR<>", 120), Taps.Look());
            mGame.Tap("OkClick");

            Assert.Equal(stars + 120, Stars);
            Assert.Equal(120, mGame.Account.TotalPaidStar);
            Assert.Equal(1, mGame.Account.VipLevel);
            Assert.Equal(mileage + 1200, mGame.MileageLeft);
            Assert.Equal(1, cVIPManager.Instance.GetMyVipLevel());
            Assert.Equal(mileage + 1200, GlobalData.Instance.UserInfo.Mileage);
            mGame.WaitFor<cUIPopupVIPLevelUp>();
            Assert.Contains("VIP 1", Taps.Look());
        }
        finally
        {
            InAppPurchase.TestStore = null;
        }
    }

    [Fact]
    public void TheMileageShopSellsScrollsForMileage()
    {
        int mileage = mGame.MileageLeft, stars = Stars;
        mGame.OpenShop("doShop");
        mGame.Tap("OnMileageShop");
        cUIMileageShopNew shop = mGame.WaitFor<cUIMileageShopNew>();
        mGame.Tap("doBuyShopItem");
        mGame.Tap("doBuy");

        Assert.Equal(mileage - 300, mGame.MileageLeft);
        Assert.Equal(5, mGame.Account.Items.Single(i => i.InfoNo == 20002).Count);
        Assert.Equal(5, GlobalData.Instance.UserInfo.GetItemByItemInfoNo(20002).mCount);
        Assert.Equal(stars, Stars);
        Assert.Equal((mileage - 300).ToString("#,##0"), shop.MileagePoint.text);

        // The mileage earned reached the gift: it comes by mail, and the gauge starts again.
        int mails = mGame.Account.Mails.Count;
        Assert.True(shop.ReceiveAccumGift.activeSelf);
        mGame.Tap("OnReceiveAccumMileageGift");
        Assert.Contains(DataString.Get("UI_TEXT_ACCUM_MILEAGE_RECEIVE_REWARD"), Taps.Look());
        Assert.Equal(65000, mGame.Account.MileageGiftsUsed);
        Assert.Equal(new[] { 1, 70003, 5 }, new[] { mGame.Account.Mails.Last().TargetType, mGame.Account.Mails.Last().InfoNo, mGame.Account.Mails.Last().Count });
        Assert.Equal(mails + 1, mGame.Account.Mails.Count);
        Assert.False(shop.ReceiveAccumGift.activeSelf);
    }

    // The arena's trade shop: a slot's goods for arena tokens go to the mailbox; new goods for stars.
    [Fact]
    public void TheArenaTradeShopSellsASlotForTokensAndChangesItsGoodsForStars()
    {
        int tokens = mGame.Count(60001), mails = mGame.Account.Mails.Count, stars = Stars;
        mGame.Tap("OnShopSelect");
        mGame.Tap("OnNormalShop");
        mGame.Tap("OnTabPvp");
        cTradeShopListItem row = mGame.WaitFor<cTradeShopListItem>();
        DataFormTradeShop goods = row.mForm;
        mGame.Tap("doBuyShopItem");
        mGame.Tap("doBuy");
        Assert.Contains(DataString.Get("POPUP_ACHIEVE_REWARD_TO_MESSAGE"), Taps.Look());
        mGame.Tap("OkClick");

        Assert.Equal(tokens - goods.cost, mGame.Count(60001));
        GameServer.Account.Mail mail = mGame.Account.Mails.Last();
        Assert.Equal(mails + 1, mGame.Account.Mails.Count);
        Assert.Equal(new[] { goods.target_type, goods.target_info_no, goods.target_cnt }, new[] { mail.TargetType, mail.InfoNo, mail.Count });
        Assert.Equal(tokens - goods.cost, GlobalData.Instance.UserInfo.GetItemByItemInfoNo(60001).mCount);
        Assert.True(mGame.WaitFor<cTradeShopListItem>().mSprSellComplete.gameObject.activeSelf);

        mGame.Tap("OnRefreshPVPShop");
        mGame.Tap("doRefreshShop");
        Assert.Equal(stars - 50, Stars);
        Assert.Equal(1, GlobalData.Instance.ShopData.PVPShopInfo.today_use_change_cnt);
        Assert.False(mGame.WaitFor<cTradeShopListItem>().mSprSellComplete.gameObject.activeSelf);
    }

    // The arena's trade shop shows the goods its reload after a purchase brings (slot 1's goods changed, as on a new day).
    [Fact]
    public void TheArenaTradeShopShowsTheGoodsOfItsReload()
    {
        mGame.Tap("OnShopSelect");
        mGame.Tap("OnNormalShop");
        mGame.Tap("OnTabPvp");
        mGame.WaitFor<cTradeShopListItem>();
        int seq = 3 - GlobalData.Instance.ShopData.PVPShopInfo.slot_list[0].slot_seq;
        mGame.Change(a => a.TradeShops[1].Slots[1] = seq);
        mGame.FindRow<cTradeShopListItem>(r => r.mForm.slot_no == 2).SendMessage("doBuyShopItem");
        mGame.Tap("doBuy");
        mGame.Tap("OkClick");

        Assert.Equal(GameData.Instance.mTradeShop.GetbyPVP(1, seq).cost.ToString(), mGame.FindRow<cTradeShopListItem>(r => r.mForm.slot_no == 1).mLblBtnCost.text);
        mGame.Change(a => a.TradeShops.Remove(1));	// the next visit draws the day's goods afresh
    }

    // The money bar's shortcut opens the top-up shop on its gold tab; a summon the stars don't cover offers the star tab.
    [Fact]
    public void TheMoneyBarsShortcutsOpenTheTopUpShop()
    {
        int stars = Stars, gold = mGame.Account.Gold;
        mGame.Tap("doGlodAdd");
        mGame.WaitFor<cUINormalShop>();
        mGame.TapRow(30401, "doBuyShopItem");
        mGame.Tap("OkClick");	// pay 50 stars
        mGame.Tap("OkClick");
        Assert.Equal(stars - 50, Stars);
        Assert.Equal(gold + 10000, mGame.Account.Gold);

        mGame.ToLobby();
        mGame.Change(a => a.Star = 100);
        mGame.OpenShop("doShop");
        mGame.Tap("doTabC");
        mGame.TapRow(30301, "doBuyShopItem");	// 30 stamina for 30 stars: the reply tells the client the 70 stars left
        mGame.Tap("OkClick");
        mGame.Tap("OkClick");
        mGame.Tap("doTabA");
        mGame.TapRow(10005, "doBuyShopItem");	// 2700 stars
        mGame.WaitFor<cPopupCharge>();
        mGame.Tap("OnChargeButton");
        cUINormalShop shop = mGame.WaitFor<cUINormalShop>();
        Assert.True(shop.ScrollView[(int)cUINormalShop.ETabType.Star].gameObject.activeSelf);
        Assert.Contains("120 Stars", Taps.Look());

        // The stars back as before; the trade shops' lists tell the client.
        mGame.Change(a => a.Star = stars - 50);
        mGame.ToLobby();
        mGame.Tap("OnShopSelect");
        mGame.Tap("OnNormalShop");
        Assert.Equal(stars - 50, GlobalData.Instance.UserInfo.mStar);
    }

    // A coupon of the server's table sends its rewards to the mailbox, once; the second use is refused.
    [Fact]
    public void ACouponSendsItsRewardsToTheMailboxOnce()
    {
        int mails = mGame.Account.Mails.Count;
        mGame.Tap("doOption");
        mGame.Tap("doCoupon");
        cGameOptionCoupon popup = mGame.WaitFor<cGameOptionCoupon>();
        Assert.True(Taps.Type("WELCOME2026"));
        mGame.Tap("doCouponInput");

        Assert.True(popup == null);	// closed on the coupon's success, its rewards shown by GlobalData.rewardSimple
        if (UnityEngine.Object.FindObjectOfType(typeof(cUIPopupSimpleRewardAlram)) != null)
            mGame.Tap("doClose");	// the player closes the rewards (GlobalData shows one such popup at a time, until it is closed)
        Assert.Equal(mails + 2, mGame.Account.Mails.Count);
        Assert.Equal(new[] { "1:20001x5", "1:70001x2" }, mGame.Account.Mails.Skip(mails).Select(m => m.TargetType + ":" + m.InfoNo + "x" + m.Count));

        mGame.ToLobby();
        mGame.Tap("doOption");
        mGame.Tap("doCoupon");
        Assert.True(Taps.Type("WELCOME2026"));
        mGame.Tap("doCouponInput");
        Assert.Contains(DataString.Get("NETWORK_ERROR_NOTICE"), Taps.Look());
        mGame.Tap("OkClick");
        Assert.Equal(mails + 2, mGame.Account.Mails.Count);
    }

    // A choice coupon in the mailbox: its claim opens its heroes, the one picked and confirmed comes in place of the coupon.
    [Fact]
    public void AChoiceCouponFromTheMailboxGivesTheHeroPicked()
    {
        GameServer.Account.Mail coupon = null;
        mGame.Change(a => coupon = a.SendMail(11, null, "Pick a hero", 1, 95021, 1));
        int heroes = mGame.Account.Heroes.Count;
        mGame.Tap("doMessage");
        mGame.WaitFor<cUIMessage>();
        mGame.Frames(30);
        mGame.FindRow<cUIMessageListItem>(r => r.mMessageItem != null && r.mMessageItem.message_no == coupon.No).SendMessage("doClick");
        mGame.WaitFor<cUIChoiceCouponCharacter>();
        mGame.Frames(30);
        mGame.FindRow<cUIChoiceCouponCharacterListItem>(r => r.HeroInfo.hero_data.heroInfoNo == 1005).OnTouchItem();
        mGame.Tap("OnSelectHero");
        mGame.WaitFor<cUIAskChoiceCouponHero>();
        mGame.Tap("OnConfirm", 1);
        mGame.WaitFor<cRoulleteCharacter>();	// the hero shown (it closes by itself)
        string screen = Taps.Look();

        Assert.Equal(heroes + 1, mGame.Account.Heroes.Count);
        GameServer.Account.Hero hero = mGame.Account.Heroes.Last();
        Assert.Equal(1005, hero.InfoNo);
        Assert.DoesNotContain(coupon, mGame.Account.Mails);
        Assert.DoesNotContain(mGame.Account.Items, i => i.InfoNo == 95021);
        Assert.Equal(1005, GlobalData.Instance.UserInfo.GetHero(hero.No).hero_info_no);
        Assert.Null(mGame.FindRow<cUIMessageListItem>(r => r.mMessageItem != null && r.mMessageItem.message_no == coupon.No));
        Assert.Contains(GlobalData.Instance.UserInfo.GetHero(hero.No).hero_data.mRealName, screen);
    }

    // The monthly pass the account holds (the test's own call): the day's item came to the mailbox at login, and the board shows
    // today taken and the two days before missed.
    [Fact]
    public void TheMonthlyPassSendsTodaysItemAndItsBoardShowsIt()
    {
        Assert.Contains(mGame.Account.Mails, m => m.TargetType == Types.REWARD_TYPE_ITEM && m.InfoNo == 20003 && m.Count == 1);
        Assert.Equal(new[] { 3 }, mGame.Account.MonthlyPassDays);
        mGame.Tap("OnMonthlyReward");
        cMonthlyStar board = mGame.WaitFor<cMonthlyStar>();

        cMonthlyStarItem[] days = board.mGrid.GetComponentsInChildren<cMonthlyStarItem>();
        Assert.Equal("img_month_circle", days.Single(d => d.name == "DayObject_2").mCheck.spriteName);
        Assert.Equal("img_month_X", days.Single(d => d.name == "DayObject_0").mCheck.spriteName);
        Assert.Contains(DataString.Get("UI_TEXT_MONTHLY_REMAIN_REWARD", "<>DAY<>", 27), Taps.Look());
    }

    // The keep-alive reward the account's stay reached: the reward popup's keep-alive tab takes it into the mailbox.
    [Fact]
    public void AKeepAliveRewardReachedIsTakenIntoTheMailbox()
    {
        int mails = mGame.Account.Mails.Count;
        mGame.Tap("doRewardPopup");
        mGame.WaitFor<cPopupReward>();
        mGame.Tap("OnKeepAliveRewardMenu");
        cUIKeepAliveRewardListItem row = UnityEngine.Object.FindObjectsOfType(typeof(cUIKeepAliveRewardListItem)).Cast<cUIKeepAliveRewardListItem>()
            .Single(r => r.gameObject.activeInHierarchy && r.Success.activeSelf);
        row.SendMessage("doClick");
        mGame.Frames(30);

        Assert.Contains(DataString.Get("UI_LABEL_ACHIEVE_CONFIRM"), Taps.Look());
        Assert.Equal(mails + 1, mGame.Account.Mails.Count);
        Assert.Equal(new[] { 1, 20003, 1 }, new[] { mGame.Account.Mails.Last().TargetType, mGame.Account.Mails.Last().InfoNo, mGame.Account.Mails.Last().Count });
        Assert.True(row.Complete.activeSelf);
        Assert.Contains("4:5", mGame.Account.EventRewardsTaken);
    }

    // The reward popup's VIP detail opens on the account's VIP level (from the stars it paid, GetVIPInfo at login) and pages on.
    [Fact]
    public void TheVipDetailPageShowsTheAccountsVipLevel()
    {
        int level = mGame.Account.VipLevel;
        Assert.Equal(level, cVIPManager.Instance.GetMyVipLevel());
        mGame.Tap("doRewardPopup");
        mGame.Tap("OnVipDetail");
        cUIPopupVIPDetailPage page = mGame.WaitFor<cUIPopupVIPDetailPage>();
        Assert.Equal("VIP " + level, page.Level.text);
        mGame.Tap("OnNext");
        Assert.Equal("VIP " + (level + 1), page.Level.text);
    }

    // A growth package paid in the store (the test's own call): its stars, the package marked bought on the screen and its lord
    // level rewards opened.
    [Fact]
    public void AGrowthPackagePaidInTheStoreOpensItsLordLevelRewards()
    {
        Assert.False(GameInfo.Instance.netShopManager.GetGrowthPackage(101).is_already_buy);	// CheckGrowthLordPackage at login
        InAppPurchase.TestStore = code => "{\"result_code\":1,\"order_id\":\"order-growth\",\"product_id\":\"" + code + "\",\"purchase_state\":\"0\",\"auth_key\":\"receipt-2\"}";
        try
        {
            int stars = Stars;
            mGame.OpenShop("doShop");
            mGame.TapRow(34001, "doBuyShopItem");
            mGame.WaitFor<cUIPopupShopItem>();
            mGame.Tap("doBuy");
            Assert.Contains(DataString.Get("UI_TEXT_BUY_LORD_GROWTH_PACKAGE_DESC", "<>STAR<>", 300), Taps.Look());

            Assert.Equal(stars + 300, Stars);
            Assert.Contains(101, mGame.Account.GrowthPackages);
            Assert.True(GameInfo.Instance.netShopManager.GetGrowthPackage(101).is_already_buy);
            tEventRewardDatailInfo rewards = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.GrowthLordLevel);
            Assert.Equal(tEventRewardDatailInfo.ERewardStatus.RewardWait, rewards.GetReward(1).RewardStaus);
            Assert.Equal(tEventRewardDatailInfo.ERewardStatus.DontAchieve, rewards.GetReward(10).RewardStaus);
        }
        finally
        {
            InAppPurchase.TestStore = null;
        }
    }

    // An offer completed in the offerwall (the test's own call raises its reward): its gift comes to the mailbox.
    [Fact]
    public void AnOfferwallRewardBringsItsGiftToTheMailbox()
    {
        int mails = mGame.Account.Mails.Count;
        TapjoyUnity.TJPlacement.TestReward("offerwall", "TJ_OFFER_1", 1);
        mGame.Frames(30);

        Assert.Equal(mails + 1, mGame.Account.Mails.Count);
        Assert.Equal(new[] { 1, 20001, 2 }, new[] { mGame.Account.Mails.Last().TargetType, mGame.Account.Mails.Last().InfoNo, mGame.Account.Mails.Last().Count });
        Assert.Contains("TJ_OFFER_1", mGame.Account.UsedCoupons);
        mGame.Tap("doMessage");
        mGame.WaitFor<cUIMessage>();
        mGame.Frames(30);
        Assert.NotNull(mGame.FindRow<cUIMessageListItem>(r => r.mMessageItem != null && r.mMessageItem.message_no == mGame.Account.Mails.Last().No));
    }

    // The special shop's dragon orb tab: a row for dragon orbs, its goods sent to the mailbox.
    [Fact]
    public void TheDragonOrbShopSendsItsGoodsToTheMailbox()
    {
        int orbs = mGame.Account.DragonOrb, mails = mGame.Account.Mails.Count;
        mGame.Tap("OnShopSelect");
        mGame.OpenShop("OnSpecialShop");
        mGame.Tap("OnTabDragonShop");
        mGame.TapRow(35001, "doBuyShopItem");
        mGame.WaitFor<cUITradeShopBuyAsk>();
        mGame.Tap("doBuy");
        Assert.Contains(DataString.Get("POPUP_ACHIEVE_REWARD_TO_MESSAGE"), Taps.Look());

        Assert.Equal(orbs - 20, mGame.Account.DragonOrb);
        Assert.Equal(orbs - 20, GlobalData.Instance.UserInfo.mDragonOrb);
        Assert.Equal(mails + 1, mGame.Account.Mails.Count);
        Assert.Equal(new[] { 1, 70002, 2 }, new[] { mGame.Account.Mails.Last().TargetType, mGame.Account.Mails.Last().InfoNo, mGame.Account.Mails.Last().Count });
    }
}

// An account that paid stars in the store before: VIP 1 (vip_level_info), set by the test's own call at register.
public class VipRewardFixture : LobbyFixture
{
    protected override void Give(GameServer.Account account)
    {
        account.TotalPaidStar = 100;
        account.VipLevel = 1;
    }
}

public class VipRewardTests : IClassFixture<VipRewardFixture>
{
    readonly VipRewardFixture mGame;

    public VipRewardTests(VipRewardFixture game)
    {
        mGame = game;
        mGame.ToLobby();
    }

    // The reward popup's VIP tabs: the level reward VIP 1 reached (not VIP 2's) and today's VIP reward, each taken into the mailbox.
    [Fact]
    public void TheVipTabsGiveTheRewardsOfTheAccountsVipLevel()
    {
        mGame.Tap("doRewardPopup");
        mGame.WaitFor<cPopupReward>();
        foreach (Type rowType in new[] { typeof(cUIVipLevelRewardListItem), typeof(cUIVipDailyRewardListItem) })
        {
            bool daily = rowType == typeof(cUIVipDailyRewardListItem);
            int mails = mGame.Account.Mails.Count;
            mGame.Tap(daily ? "OnVIPDailyMenu" : "OnVIPLevelRewardMenu");
            cUIRewardListItemBase[] rows = UnityEngine.Object.FindObjectsOfType(rowType).Cast<cUIRewardListItemBase>()
                .Where(r => r.gameObject.activeInHierarchy).ToArray();
            Assert.Equal(daily ? 1 : 2, rows.Length);
            cUIRewardListItemBase row = rows.Single(r => r.Success.activeSelf);
            row.SendMessage("doClick");
            mGame.Frames(30);

            Assert.Contains(DataString.Get("UI_LABEL_ACHIEVE_CONFIRM"), Taps.Look());
            mGame.Tap("OkClick");
            Assert.True(row.Complete.activeSelf);
            Assert.Equal(mails + 1, mGame.Account.Mails.Count);
            GameServer.Account.Mail mail = mGame.Account.Mails.Last();
            Assert.Equal(daily ? new[] { 1, 20003, 1 } : new[] { 1, 20002, 5 }, new[] { mail.TargetType, mail.InfoNo, mail.Count });
        }
        Assert.Contains("6:1", mGame.Account.EventRewardsTaken);
        Assert.Contains("7:1:" + GameServer.Account.Today, mGame.Account.EventRewardsTaken);
    }
}
