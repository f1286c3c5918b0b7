using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

// The account's jobs (push key, alarms, a second install, the growth rewards, the event shop's limited row, the scheduled
// events), from the Lobby of an account with the shop tests' money.
public class AccountTests : IClassFixture<ShopFixture>
{
    readonly ShopFixture mGame;

    public AccountTests(ShopFixture game)
    {
        mGame = game;
        mGame.ToLobby();
    }

    // What another install of the account sends the server (the server's own answer, as the client reads it).
    JsonData Send(params object[] request)
    {
        lock (mGame.Server.Game) return JsonMapper.ToObject(mGame.Server.Game.Answer(GameServer.Json.Obj(request).ToJson()));
    }

    // From the title back to the Lobby as a player signs in again: the terms if asked, a notice's OK, the sign-in button,
    // "touch the screen".
    void SignInAgain()
    {
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == "Title_New"), "not back at the title");
        HashSet<UnityEngine.Object> tapped = new HashSet<UnityEngine.Object>();
        Assert.True(mGame.RunUntil(() => LobbyFixture.Scene == SceneLevel.LOBBY && UnityEngine.Object.FindObjectOfType(typeof(cLobby)) != null, 6000, f =>
        {
            cTermsNew terms = (cTermsNew)UnityEngine.Object.FindObjectOfType(typeof(cTermsNew));
            if (terms != null && tapped.Add(terms)) { terms.SendMessage("doAgreeAll"); terms.SendMessage("doAgreeOK"); }
            foreach (Popup popup in UnityEngine.Object.FindObjectsOfType(typeof(Popup)))
                if (!(popup is NetworkPopup) && tapped.Add(popup)) popup.OkClick();
            cCallevoTitle title = (cCallevoTitle)UnityEngine.Object.FindObjectOfType(typeof(cCallevoTitle));
            if (title != null && title.mBtnGooglePlusObject.activeSelf) title.SendMessage("doGoogleLogin");
            else if (title != null && title.mTouchTheScreenBox.activeSelf) title.SendMessage("doGoLobby");
        }), "the sign-in stopped:\n" + Taps.Look());
        mGame.ToLobby();
    }

    // After a logout the sign-in logs in with a session but no sns id: the push key is registered by the session.
    [Fact]
    public void ThePushKeyIsRegisteredAgainAfterALogoutAndALogin()
    {
        mGame.Change(a => a.PushKey = null);
        mGame.Tap("doOption");
        mGame.Tap("doLogout");
        SignInAgain();
        mGame.Frames(30);
        lock (mGame.Server.Game) Assert.Equal("push-" + Environment.MachineName, mGame.Account.PushKey);
    }

    // The night alarm (off by default) switched on and the second kind's alarm off in the options: the game's next sign-in
    // starts the switches from their defaults, as a new start does, and the login hands back what was sent.
    [Fact]
    public void TheNightAlarmSwitchedInTheOptionsIsKeptForTheNextStart()
    {
        mGame.Tap("doOption");
        mGame.Tap("doTabAlarm");
        mGame.Tap("doCheckToggleNightAlarmOn");
        Assert.True(Taps.Tap("doCheckToggleOn", 4));	// the second kind's off switch
        mGame.Frames(30);
        Assert.Contains("Alarm2Off (on)", Taps.Look("doCheckToggleOn"));
        Assert.DoesNotContain("Alarm2On (on)", Taps.Look("doCheckToggleOn"));
        cGameOption.DoLogOut(null, false);
        SignInAgain();

        mGame.Tap("doOption");
        mGame.Tap("doTabAlarm");
        Assert.Contains("NightAlarmOn (on)", Taps.Look("doCheckToggleNightAlarmOn"));
        string kinds = Taps.Look("doCheckToggleOn");
        Assert.Contains("Alarm2Off (on)", kinds);
        Assert.DoesNotContain("Alarm2On (on)", kinds);
        Assert.Contains("Alarm1On (on)", kinds);
        mGame.Tap("doCheckToggleNightAlarmOff");
        Assert.True(Taps.Tap("doCheckToggleOn", 3));
        mGame.Frames(30);
    }

    // Install 2 signs in to the account after install 1 changed the password in its options: its continue (the sign-in id as
    // its password, as a social device sends it) and login take the account; install 1's next request gets the session error
    // and goes back to the title. A wrong password is refused.
    [Fact]
    public void ASecondInstallTakesTheAccountOverAfterAPasswordChange()
    {
        string uid = mGame.Account.SnsUid;
        mGame.Tap("doOption");
        mGame.Tap("doPassword");
        PopupChangePw change = mGame.WaitFor<PopupChangePw>();
        change.txtPWCurrent.value = mGame.Account.Pw;
        change.txtPWNew1.value = change.txtPWNew2.value = "secret-2";
        mGame.Tap("OkClick");
        Assert.Equal("secret-2", mGame.Account.Pw);
        mGame.ToLobby();

        Assert.Equal(403, (int)Send("cmd", ServerCmd.LOGIN_CONTINUE_SNS, "sns_uid", uid, "pw", "wrong-pw")["status"]);
        JsonData cont = Send("cmd", ServerCmd.LOGIN_CONTINUE_SNS, "sns_uid", uid, "pw", uid);
        Assert.Equal(200, (int)cont["status"]);
        Assert.Equal(200, (int)Send("cmd", ServerCmd.LOGIN_SNS, "sns_uid", uid, "pw", (int)cont["data"]["device_pw"])["status"]);

        mGame.Tap("doEventShop");
        NetworkPopup error = mGame.WaitFor<NetworkPopup>();
        Assert.EndsWith("." + cNetworkManager.ERROR_SESSION, error.ErrorCode.text);
        error.OkClick();
        SignInAgain();	// install 1 takes it back the same way
    }

    // A new account's reward screen: the growth packages' tabs locked, with no rewards it could not take.
    [Fact]
    public void ANewAccountSeesNoGrowthPackageRewards()
    {
        mGame.Tap("doRewardPopup");
        cPopupReward popup = mGame.WaitFor<cPopupReward>();
        foreach (cPopupReward.EReward tab in new[] { cPopupReward.EReward.GrowthLordLevel, cPopupReward.EReward.GrowthLordLevel2 })
        {
            Assert.Empty(popup.Menu[(int)tab].ScrollView.GetComponentsInChildren<cUIGrowthLordLevelRewardListItem>());
            Assert.True(popup.Menu[(int)tab].MenuItem.Lock.activeSelf);
        }
    }

    // The Lobby's event shop: its chest (one a player) bought once reads 1 / 1; a second buy is the server's refusal (its 414),
    // in words, and the row stays sold out.
    [Fact]
    public void TheEventShopsChestBoughtOnceIsRefusedTheSecondTime()
    {
        int stars;
        lock (mGame.Server.Game) stars = mGame.Account.Star;
        mGame.OpenShop("doEventShop");
        mGame.TapRow(31001, "doBuyShopItem");
        mGame.Tap("OkClick");	// pay 100 stars
        mGame.Tap("OkClick");
        Assert.Contains("1 / 1", Taps.Look());

        mGame.TapRow(31001, "doBuyShopItem");
        mGame.Tap("OkClick");
        Assert.Contains("Network error | You have bought as many as you can.", Taps.Look());
        mGame.Tap("OkClick");
        Assert.Contains("1 / 1", Taps.Look());
        lock (mGame.Server.Game)
        {
            Assert.Equal(1, mGame.Account.Bought(31001));
            Assert.Equal(stars - 100, mGame.Account.Star);
        }
    }

    // The server's schedule (data/schedule.txt): the Lobby shows the hot-time and hero-buff buttons, and their popups list the
    // running exp event and the buffed hero.
    [Fact]
    public void TheLobbyShowsTheScheduledHotTimeAndHeroBuff()
    {
        cLobby lobby = mGame.WaitFor<cLobby>();
        Assert.True(lobby.mLeftButtonUI[cLobby.LEFT_UI_HOT_TIME].activeSelf);
        Assert.True(lobby.mLeftButtonUI[cLobby.LEFT_UI_HERO_BUFF].activeSelf);

        mGame.Tap("doHotTime");
        Assert.StartsWith(DataString.Get("UI_TEXT_HOTTIME_ALL_FIELD") + DataString.Get("UI_TEXT_HOTTIME_EVT_TYPE_1", "<>VALUE<>", 50),
            mGame.WaitFor<cUIPopupHotTime>().GetComponentsInChildren<cUIHotTimeItem>().Single().mDesc.text);
        mGame.ToLobby();

        mGame.Tap("doHeroBuff");
        cUIHeroBuffItem hero = mGame.WaitFor<cUIHeroBuff>().GetComponentsInChildren<cUIHeroBuffItem>().Single();
        Assert.StartsWith(GameData.Instance.mHeros.GetHero(1013).name, hero.mLblHeroName.text);
    }
}
