using System.IO;
using System.Linq;
using Kongregate;
using PlayFab;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The browser's start: no consent, the page signs in (or not), then the tutorial.</summary>
static class Browser
{
	/// <summary>
	/// This page user is handed to Play.Start as the KONGREGATE_USER setting. Its first field
	/// becomes the server login "Kongregate:123", and its second field becomes the display name, as
	/// ASignedInUserSavesToTheServerAndResumesFromIt checks.
	/// </summary>
	public const string User = "123|alice|tok";

	/// <summary>
	/// There is no Play.Login step here, because the browser build shows no consent panel and signs
	/// in from the page user. Five seconds of play gives the sign-in time to finish before
	/// Play.Tutorial presses through its steps. A null dataDir makes Play.Start create a fresh
	/// temporary folder.
	/// </summary>
	public static void StartPlayed(string dataDir = null)
	{
		Play.Start("WebGLPlayer", dataDir, User);
		Play.Do("run 5");
		Play.Tutorial();
	}

	public static bool Called(string part)
	{
		// Substring match over every call the game made to the page since the last reset or Clear.
		// This lets a caller check a call's prefix without spelling out its trailing arguments.
		return KongregatePage.Calls.Any(c => c.Contains(part));
	}
}

public class PurchaseTests
{
	/// <summary>
	/// Joins the gem count, the purchase totals, every purchasable flag and q1Reward into one
	/// string. A single Assert.Equal between a snapshot and the end of a test then catches a change
	/// to any of them.
	/// </summary>
	static string Wallet()
	{
		GameManager g = GameManager.Instance;
		return string.Join(",", g.gemsAmt, g.amtBoughtFromIAPs, g.statMoneySpent, g.leadMoneySpent, g.iap2xGameSpeed, g.iap3xEmeralds,
			g.iapTournBoost, g.iapCommClass1, g.iapCommClass2, g.iapCommClass3, g.q1Reward);
	}

	/// <summary>
	/// Checks all three panels, so this catches a flow stuck on "purchasing" as well as one that
	/// wrongly reached success.
	/// </summary>
	static void AssertOnlyFailedPanel()
	{
		Assert.True(UIManager.Instance.iapFailed.activeSelf);
		Assert.False(UIManager.Instance.iapPurchasing.activeSelf);
		Assert.False(UIManager.Instance.iapSuccessful.activeSelf);
	}

	[Fact]
	public void MobileShopPurchasesAreRefused()
	{
		Play.StartPlayed();
		string wallet = Wallet();
		Play.Do("press ShopButton", "run 1");
		// A desktop start shows the mobile gem table. The hidden page table is checked with
		// activeSelf, which is false for the object itself regardless of its parents.
		Assert.True(HeadlessPlayer.Find("BuyGemsTable.tableMobileGems").activeInHierarchy);
		Assert.False(HeadlessPlayer.Find("BuyGemsTable.tableKongGems").activeSelf);
		Play.Do("press Gems250");
		// The purchasing panel opens at once on the press; the refusal only arrives during the
		// next second of play.
		Assert.True(UIManager.Instance.iapPurchasing.activeSelf);
		Play.Do("run 1");
		AssertOnlyFailedPanel();
		// Each remaining gem pack and both boosts are tried in turn. The previous failed panel is
		// closed first so the next button can be pressed.
		foreach (string button in "Gems600 Gems1750 Gems4000 Gems12500 BuyGemsTable.mobileSpeed2xButton BuyGemsTable.emeralds3xButton".Split(' ')) {
			Play.Do("press CloseIapButton", "press " + button, "run 1");
			AssertOnlyFailedPanel();
		}
		// The paid commander class is bought from its cell in the commander menu, so the shop is
		// left first.
		Play.Do("press CloseIapButton", "press ExitMenuButton", "press CommanderMenu", "press SpecialtyCell21/SpecialtyCell.iapButtonMobile", "run 1");
		AssertOnlyFailedPanel();
		Play.Do("press CloseIapButton");
		// Closing the last failed panel also takes down the shared dark backdrop.
		Assert.False(UIManager.Instance.iapBlackBg.activeSelf);
		// After seven refused purchases the wallet string must still match the snapshot taken
		// before any press.
		Assert.Equal(wallet, Wallet());
		Play.NoExceptions();
	}

	[Fact]
	public void KongregatePurchasesAreRefused()
	{
		Browser.StartPlayed();
		string wallet = Wallet();
		Play.Do("press ShopButton", "run 1");
		// The browser build swaps the tables: the page's gem table shows and the mobile one is
		// hidden.
		Assert.True(HeadlessPlayer.Find("BuyGemsTable.tableKongGems").activeInHierarchy);
		Assert.False(HeadlessPlayer.Find("BuyGemsTable.tableMobileGems").activeSelf);
		Play.Do("press KongGems250");
		Assert.True(UIManager.Instance.iapPurchasing.activeSelf);
		// The press is forwarded to the page as a purchaseItems call naming the 250-gem product.
		Assert.True(Browser.Called("purchaseItems(['idlehd.250gems']"));
		Play.Do("run 1");
		AssertOnlyFailedPanel();
		foreach (string button in "KongGems600 KongGems1750 KongGems4000 KongGems12500 KongSpeed2xButton KongEmeralds3xButton".Split(' ')) {
			Play.Do("press CloseIapButton", "press " + button, "run 1");
			AssertOnlyFailedPanel();
		}
		Play.Do("press CloseIapButton", "press KongKredsButton");
		// The kreds button asks the page to open its kred purchase dialog instead of running the
		// in-game purchase flow, so no panel check follows it.
		Assert.Contains("kongregate.mtx.showKredPurchaseDialog(\"offers\")", KongregatePage.Calls);
		Play.Do("press ExitMenuButton", "press CommanderMenu");
		// Cells 21 to 23 each carry a paid class. Each one is refused, and its failed panel is
		// closed before the next cell is tried.
		for (int cell = 21; cell <= 23; cell++) {
			Play.Do("press SpecialtyCell" + cell + "/SpecialtyCell.iapButtonKong", "run 1");
			AssertOnlyFailedPanel();
			Play.Do("press CloseIapButton");
		}
		Assert.False(UIManager.Instance.iapBlackBg.activeSelf);
		Assert.Equal(wallet, Wallet());
		Play.NoExceptions();
	}

	[Fact]
	public void ADesktopPlayerCannotReachTheBrowsersPurchaseButtons()
	{
		// Only a player signed in on the page reaches the browser's game, so its registration box is never asked for.
		Play.StartPlayed();
		// Clearing the page's log lets the final Assert.Empty show that none of the presses below
		// reached the page.
		KongregatePage.Calls.Clear();
		Play.Do("press ShopButton", "run 1");
		foreach (string button in new[] { "KongGems250", "KongSpeed2xButton", "KongKredsButton", "SettingsManager.gameSpeedIapButtonKong" }) {
			// Play.Try returns the printed refusal instead of asserting, so the "is not showing"
			// message can be checked for each browser-only button.
			Assert.Contains("is not showing", Play.Try("press " + button, "run 1"));
		}
		Assert.Empty(KongregatePage.Calls);
		Assert.False(UIManager.Instance.iapBlackBg.activeSelf);
		Assert.False(UIManager.Instance.iapPurchasing.activeSelf);
		Play.NoExceptions();
	}

	[Fact]
	public void APaidMobilePurchaseGrantsItsProductAndSaves()
	{
		Play.StartPlayed();
		// Only this launch succeeds, because the next Play.Start resets the flag to false.
		StandardPurchasingModule.PurchasesSucceed = true;
		int gems = GameManager.Instance.gemsAmt;
		// Blanking the save slot first lets the later NotEqual show that a save was written after
		// the purchase.
		PlayerPrefs.SetString("UserData1", string.Empty);
		Play.Do("press ShopButton", "press Gems250", "run 1");
		Assert.Equal(gems + 250, GameManager.Instance.gemsAmt);
		// On a fresh start this total is zero, so one 250-gem pack makes it exactly 250.
		Assert.Equal(250, GameManager.Instance.amtBoughtFromIAPs);
		Assert.True(UIManager.Instance.iapSuccessful.activeSelf);
		Assert.False(UIManager.Instance.iapPurchasing.activeSelf);
		Assert.NotEqual(string.Empty, PlayerPrefs.GetString("UserData1", string.Empty));
		// Buys 2x speed and the first paid class in one run. The asserts after it show that buying
		// 2x speed also switches the 2x setting on.
		Play.Do("press CloseIapButton", "press BuyGemsTable.mobileSpeed2xButton", "run 1",
			"press CloseIapButton", "press ExitMenuButton", "press CommanderMenu", "press SpecialtyCell21/SpecialtyCell.iapButtonMobile", "run 1");
		Assert.True(GameManager.Instance.iap2xGameSpeed);
		Assert.True(GameManager.Instance.settings2xGameSpeed);
		Assert.True(GameManager.Instance.iapCommClass1);
		Assert.False(UIManager.Instance.iapFailed.activeSelf);
		Play.NoExceptions();
	}

	[Fact]
	public void APaidKongregatePurchaseGrantsItsProductAndIsConsumed()
	{
		Browser.StartPlayed();
		KongregatePage.PurchasesSucceed = true;
		int gems = GameManager.Instance.gemsAmt;
		Play.Do("press ShopButton", "press KongGems600", "run 1");
		Assert.Equal(gems + 600, GameManager.Instance.gemsAmt);
		Assert.True(UIManager.Instance.iapSuccessful.activeSelf);
		// After the paid pack the game requests the user's item list from the page.
		Assert.True(Browser.Called("kongregate.mtx.requestUserItemList"));
		// Once 2x speed is owned, its cover lies over the button.
		Play.Do("press CloseIapButton", "press KongSpeed2xButton", "run 1", "press CloseIapButton");
		Assert.True(GameManager.Instance.iap2xGameSpeed);
		// Play.Try reports the cover, so the owned product is not offered for purchase again.
		Assert.Contains("is covered by", Play.Try("press KongSpeed2xButton"));
		Play.Do("press ExitMenuButton", "press CommanderMenu", "press SpecialtyCell22/SpecialtyCell.iapButtonKong", "run 1");
		Assert.True(GameManager.Instance.iapCommClass2);
		// Gems still equal the post-pack count, so neither the speed boost nor the class was paid
		// for in gems.
		Assert.Equal(gems + 600, GameManager.Instance.gemsAmt);
		Play.NoExceptions();
	}
}

public class AdTests
{
	[Fact]
	public void TheAdButtonAppearsAfter250SecondsAndTheAdRewardPays()
	{
		Play.StartPlayed();
		Play.Do("run 200");
		// Hidden after 200 seconds and shown by 260; the two checks bracket the 250-second
		// threshold.
		Assert.False(UIManager.Instance.videoAdsButton.activeSelf);
		Play.Do("run 60");
		Assert.True(UIManager.Instance.videoAdsButton.activeSelf);
		Play.Do("press UIManager.videoAdsButton");
		Assert.True(UIManager.Instance.videoAdsPanel1.activeInHierarchy);
		double gold = GameManager.Instance.goldAmt;
		int gems = GameManager.Instance.gemsAmt;
		double reward = UIManager.Instance.videoAdRewardAmt;
		Play.Do("press WatchVideoAdButton");
		Assert.False(UIManager.Instance.videoAdsPanel1.activeInHierarchy);
		// A run of 0.04 seconds lets the watched ad finish and the reward panel open.
		Play.Do("run 0.04");
		Assert.True(UIManager.Instance.videoAdsPanel2.activeInHierarchy);
		// Blanking the slot makes the NotEqual after "run 11" show that a save was written within
		// those seconds.
		PlayerPrefs.SetString("UserData1", string.Empty);
		Play.Do("press CollectAdRewardButton");
		Assert.Equal(1, GameManager.Instance.statAdsWatched);
		// The reward is paid either in gems, truncated to int, or in gold, so the assert accepts
		// either. The separate reward > 0 check stops a zero reward from passing both sides.
		Assert.True(GameManager.Instance.gemsAmt == gems + (int)reward || GameManager.Instance.goldAmt == gold + reward);
		Assert.True(reward > 0);
		Assert.False(UIManager.Instance.videoAdsPanel2.activeInHierarchy);
		Play.Do("run 11");
		Assert.NotEqual(string.Empty, PlayerPrefs.GetString("UserData1", string.Empty));
		Play.NoExceptions();
	}

	[Fact]
	public void AnAdDoublesOfflineGold()
	{
		// The first session runs on a frozen server clock. The second starts one hour later on the
		// same data folder, and that gap is what produces the offline gold.
		Play.Start(serverNow: "2026-12-16T08:00:00Z");
		Play.Login();
		Play.Tutorial();
		Play.Do("quit");
		Play.Start(dataDir: Play.DataDir, serverNow: "2026-12-16T09:00:00Z");
		Play.Do("run 3");
		Assert.True(UIManager.Instance.offlineGoldPanel.activeSelf);
		double gold = GameManager.Instance.goldAmt;
		Play.Do("press CollectOfflineGoldButton");
		// offline is what the collect button paid. The ad pays it once more, so the final gold is
		// gold + 2 * offline.
		double offline = GameManager.Instance.goldAmt - gold;
		Assert.True(offline > 0);
		Assert.True(UIManager.Instance.offlineAdPanel.activeSelf);
		Play.Do("press WatchOfflineAdButton", "run 0.04");
		Assert.True(UIManager.Instance.offlineAdRewardPanel.activeSelf);
		Play.Do("press CollectOfflineAdGoldButton");
		Assert.Equal(gold + 2 * offline, GameManager.Instance.goldAmt);
		Assert.False(UIManager.Instance.offlineGoldBlackBg.activeSelf);
		Play.NoExceptions();
	}
}

public class BrowserTests
{
	[Fact]
	public void ASignedInUserSavesToTheServerAndResumesFromIt()
	{
		Browser.StartPlayed();
		// No consent panel appears in the browser build. The page's API is initialised with
		// LoginManager as its callback target.
		Assert.False(HeadlessPlayer.Find("LoginManager.dataGDPRPanel").activeSelf);
		Assert.True(Browser.Called("kongregateUnitySupport.initAPI('LoginManager', 'OnKongregateAPILoaded')"));
		Assert.Contains("Kongregate:123", PlayFabStandIn.Session.Logins);
		Assert.Equal("alice", PlayFabStandIn.Session.DisplayName);
		Assert.True(GameManager.Instance.doneTutorial);
		// Gold is raised so the two hero level purchases below can be afforded.
		GameManager.Instance.goldAmt = 1000;
		// A level bought just before quitting, after the last timed save.
		Play.Do("press HeroMenuButton", "run 1", "press HeroCell1/HeroCell.levelButton", "run 30", "press HeroCell1/HeroCell.levelButton");
		int wave = GameManager.Instance.enemyWaveNum;
		int level = HeroManager.Instance.heroList[0].level;
		double gold = GameManager.Instance.goldAmt;
		// Clearing the log here makes the count of stats submissions come from the quit alone.
		KongregatePage.Calls.Clear();
		Play.Do("quit");
		// The quit writes the first slot to the server and leaves the second one empty.
		Assert.NotEmpty(PlayFabStandIn.Session.Data["UserData1"].Value);
		Assert.Equal(string.Empty, PlayFabStandIn.Session.Data["UserData2"].Value);
		// Quitting submits five stats to the page, one of which carries the highest wave.
		Assert.Equal(5, KongregatePage.Calls.Count(c => c.StartsWith("kongregate.stats.submit(")));
		Assert.Contains("kongregate.stats.submit(\"最 高 几 率 \", " + GameManager.Instance.statHighestWave + ")", KongregatePage.Calls);

		// Deleting the local prefs file leaves the server's copy as the only source of the save on
		// relaunch.
		File.Delete(Path.Combine(Play.DataDir, "playerprefs.json"));
		Play.Start("WebGLPlayer", Play.DataDir, Browser.User);
		// The quit's save reached the server: the game resumes with exactly what it had.
		for (int i = 0; i < 100 && !(GameManager.Instance != null && GameManager.Instance.doneTutorial); i++) {
			HeadlessPlayer.Frame();
		}
		Assert.Equal(gold, GameManager.Instance.goldAmt);
		Play.Do("run 5");
		Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
		Assert.Equal(wave, GameManager.Instance.enemyWaveNum);
		Assert.Equal(level, HeroManager.Instance.heroList[0].level);
		Play.NoExceptions();
	}

	[Fact]
	public void AGuestSeesTheGuestPanelUntilSigningInOnThePage()
	{
		// With no page user, the game stays in the intro scene behind the guest panel and opens no
		// server session.
		Play.Start("WebGLPlayer");
		Play.Do("run 5");
		Assert.True(HeadlessPlayer.Find("LoginManager.kongGuestPanel").activeSelf);
		Assert.Null(PlayFabStandIn.Session);
		Assert.Equal("IntroScene", SceneManager.GetActiveScene().name);
		// The signin command signs in on the page mid-run. The game then logs in with that user
		// and moves on to the game scene.
		Play.Do("signin 12345|Bob|tok", "run 5");
		Assert.False(HeadlessPlayer.Find("LoginManager.kongGuestPanel").activeSelf);
		Assert.Contains("Kongregate:12345", PlayFabStandIn.Session.Logins);
		Assert.Equal("Bob", PlayFabStandIn.Session.DisplayName);
		Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
		Play.Tutorial();
		Assert.True(GameManager.Instance.doneTutorial);
		Play.NoExceptions();
	}

	[Fact]
	public void AnOutdatedBuildShowsTheUpdateTextAndLinksOpenThroughThePage()
	{
		Play.Start("WebGLPlayer", null, Browser.User);
		// Both version entries are set before the five-second run so the version check reads them.
		PlayFabStandIn.TitleData["VersionNumber"] = "6";
		PlayFabStandIn.TitleData["VersionNumberTest"] = "6";
		Play.Do("run 5");
		Assert.True(UIManager.Instance.updateGameText.activeSelf);
		Play.Tutorial();
		// In the browser both links are sent to the page as window.open calls, and HeadlessPlayer
		// records no URL opened by the engine itself.
		Play.Do("press SettingsButton", "press RedditButton", "press DiscordButton");
		Assert.Contains("window.open(\"http://www.reddit.com/r/ExampleGame\")", KongregatePage.Calls);
		Assert.Contains("window.open(\"https://discord.gg/EXAMPLE\")", KongregatePage.Calls);
		Assert.Empty(HeadlessPlayer.OpenedUrls);
		Play.NoExceptions();
	}
}

public class AndroidTests
{
	[Fact]
	public void TheSameDeviceIdReachesTheSameAccount()
	{
		// The device id is the login key. A relaunch with the same id and data folder finds the
		// existing account, while a different id reaches a different PlayFab id.
		Play.Start("Android", androidId: "dev-1");
		Play.Login();
		Assert.Contains("Android:dev-1", PlayFabStandIn.Session.Logins);
		Assert.True(LoginManager.Instance.newAccount);
		string id = LoginManager.Instance.playFabID;
		Play.Do("quit");
		Play.Start("Android", Play.DataDir, androidId: "dev-1");
		Play.Do("run 5");
		Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
		Assert.Equal(id, LoginManager.Instance.playFabID);
		Assert.False(LoginManager.Instance.newAccount);
		// The same data folder is used with another device id, so only the id differs from the
		// previous launch.
		Play.Start("Android", Play.DataDir, androidId: "dev-2");
		Play.Do("run 5");
		Assert.NotEqual(id, LoginManager.Instance.playFabID);
		Play.NoExceptions();
	}

	[Fact]
	public void EscapeClosesTheOverlayThenTheMenuThenQuits()
	{
		Play.Start("Android");
		Play.Login();
		Play.Tutorial();
		// The settings menu is opened with the commander panel over it, so three presses of Escape
		// unwind the overlay, then the menu, then the app.
		Play.Do("press SettingsButton", "run 1", "press CommanderMenu");
		Assert.True(UIManager.Instance.blackbg.activeSelf);
		Play.Do("key Escape", "run 0.04");
		Assert.False(UIManager.Instance.blackbg.activeSelf);
		Assert.True(UIManager.Instance.menu.activeSelf);
		Play.Do("key Escape", "run 0.04");
		Assert.False(UIManager.Instance.menu.activeSelf);
		// After two presses of Escape nothing has asked to quit yet; only the third press does.
		Assert.False(HeadlessPlayer.QuitRequested);
		Play.Do("key Escape", "run 0.04");
		Assert.True(HeadlessPlayer.QuitRequested);
		Play.NoExceptions();
	}
}
