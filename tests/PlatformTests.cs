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
	public const string User = "123|alice|tok";

	public static void StartPlayed(string dataDir = null)
	{
		Play.Start("WebGLPlayer", dataDir, User);
		Play.Do("run 5");
		Play.Tutorial();
	}

	public static bool Called(string part)
	{
		return KongregatePage.Calls.Any(c => c.Contains(part));
	}
}

public class PurchaseTests
{
	static string Wallet()
	{
		GameManager g = GameManager.Instance;
		return string.Join(",", g.gemsAmt, g.amtBoughtFromIAPs, g.statMoneySpent, g.leadMoneySpent, g.iap2xGameSpeed, g.iap3xEmeralds,
			g.iapTournBoost, g.iapCommClass1, g.iapCommClass2, g.iapCommClass3, g.q1Reward);
	}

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
		Assert.True(HeadlessPlayer.Find("BuyGemsTable.tableMobileGems").activeInHierarchy);
		Assert.False(HeadlessPlayer.Find("BuyGemsTable.tableKongGems").activeSelf);
		Play.Do("press Gems250");
		Assert.True(UIManager.Instance.iapPurchasing.activeSelf);
		Play.Do("run 1");
		AssertOnlyFailedPanel();
		foreach (string product in new[] { "idlehd.2xspeed", "idlehd.3xemeralds", "idlehd.tournboost", "idlehd.commclass1", "idlehd.nosuchthing" }) {
			Play.Do("press UIManager closeIapPanel", "press IAPManagerMobile clickedBuyProductButton " + product, "run 1");
			AssertOnlyFailedPanel();
		}
		Assert.Equal(wallet, Wallet());
		Play.NoExceptions();
	}

	[Fact]
	public void KongregatePurchasesAreRefused()
	{
		Browser.StartPlayed();
		string wallet = Wallet();
		Play.Do("press ShopButton", "run 1");
		Assert.True(HeadlessPlayer.Find("BuyGemsTable.tableKongGems").activeInHierarchy);
		Assert.False(HeadlessPlayer.Find("BuyGemsTable.tableMobileGems").activeSelf);
		Play.Do("press KongGems250");
		Assert.True(UIManager.Instance.iapPurchasing.activeSelf);
		Assert.True(Browser.Called("purchaseItems(['idlehd.250gems']"));
		Play.Do("run 1");
		AssertOnlyFailedPanel();
		foreach (string buy in "buy2xGameSpeed buy3xEmeralds buyTournBoost buyCommClass1 buyCommClass2 buyCommClass3 buy600Gems buy1750Gems buy4000Gems buy12500Gems".Split(' ')) {
			Play.Do("press UIManager closeIapPanel", "press IAPManagerKong " + buy, "run 1");
			AssertOnlyFailedPanel();
		}
		Assert.Equal(wallet, Wallet());
		Play.Do("press IAPManagerKong getKongKreds");
		Assert.Contains("kongregate.mtx.showKredPurchaseDialog(\"offers\")", KongregatePage.Calls);
		Play.NoExceptions();
	}

	[Fact]
	public void APlayerNotSignedInToKongregateGetsTheRegistrationBox()
	{
		Play.StartPlayed();
		foreach (string buy in new[] { "buy250Gems", "buy2xGameSpeed", "getKongKreds" }) {
			KongregatePage.Calls.Clear();
			Play.Do("press IAPManagerKong " + buy, "run 1");
			Assert.Equal("kongregate.services.showRegistrationBox();", Assert.Single(KongregatePage.Calls));
		}
		Assert.False(UIManager.Instance.iapBlackBg.activeSelf);
		Assert.False(UIManager.Instance.iapPurchasing.activeSelf);
		Play.NoExceptions();
	}

	[Fact]
	public void APaidMobilePurchaseGrantsItsProductAndSaves()
	{
		Play.StartPlayed();
		StandardPurchasingModule.PurchasesSucceed = true;
		int gems = GameManager.Instance.gemsAmt;
		PlayerPrefs.SetString("UserData1", string.Empty);
		Play.Do("press ShopButton", "press Gems250", "run 1");
		Assert.Equal(gems + 250, GameManager.Instance.gemsAmt);
		Assert.Equal(250, GameManager.Instance.amtBoughtFromIAPs);
		Assert.True(UIManager.Instance.iapSuccessful.activeSelf);
		Assert.False(UIManager.Instance.iapPurchasing.activeSelf);
		Assert.NotEqual(string.Empty, PlayerPrefs.GetString("UserData1", string.Empty));
		Play.Do("press IAPManagerMobile clickedBuyProductButton idlehd.2xspeed",
			"press IAPManagerMobile clickedBuyProductButton idlehd.commclass1",
			"press IAPManagerMobile clickedBuyProductButton idlehd.tournboost", "run 1");
		Assert.True(GameManager.Instance.iap2xGameSpeed);
		Assert.True(GameManager.Instance.settings2xGameSpeed);
		Assert.True(GameManager.Instance.iapCommClass1);
		Assert.True(GameManager.Instance.iapTournBoost);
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
		Assert.True(Browser.Called("kongregate.mtx.requestUserItemList"));
		Play.Do("press IAPManagerKong buyCommClass2", "run 1");
		Assert.True(GameManager.Instance.iapCommClass2);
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
		Play.Do("run 0.04");
		Assert.True(UIManager.Instance.videoAdsPanel2.activeInHierarchy);
		PlayerPrefs.SetString("UserData1", string.Empty);
		Play.Do("press CollectAdRewardButton");
		Assert.Equal(1, GameManager.Instance.statAdsWatched);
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
		Play.Start(serverNow: "2026-12-16T08:00:00Z");
		Play.Login();
		Play.Tutorial();
		Play.Do("quit");
		Play.Start(dataDir: Play.DataDir, serverNow: "2026-12-16T09:00:00Z");
		Play.Do("run 3");
		Assert.True(UIManager.Instance.offlineGoldPanel.activeSelf);
		double gold = GameManager.Instance.goldAmt;
		Play.Do("press CollectOfflineGoldButton");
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
		Assert.False(HeadlessPlayer.Find("LoginManager.dataGDPRPanel").activeSelf);
		Assert.True(Browser.Called("kongregateUnitySupport.initAPI('LoginManager', 'OnKongregateAPILoaded')"));
		Assert.Contains("Kongregate:123", PlayFabStandIn.Session.Logins);
		Assert.Equal("alice", PlayFabStandIn.Session.DisplayName);
		Assert.True(GameManager.Instance.doneTutorial);
		Play.Do("press HeroCell1 clickedLevelButton", "run 30");
		int wave = GameManager.Instance.enemyWaveNum;
		int level = HeroManager.Instance.heroList[0].level;
		KongregatePage.Calls.Clear();
		Play.Do("quit");
		Assert.NotEmpty(PlayFabStandIn.Session.Data["UserData1"].Value);
		Assert.Equal(string.Empty, PlayFabStandIn.Session.Data["UserData2"].Value);
		Assert.Equal(5, KongregatePage.Calls.Count(c => c.StartsWith("kongregate.stats.submit(")));
		Assert.Contains("kongregate.stats.submit(\"最 高 几 率 \", " + GameManager.Instance.statHighestWave + ")", KongregatePage.Calls);

		File.Delete(Path.Combine(Play.DataDir, "playerprefs.json"));
		Play.Start("WebGLPlayer", Play.DataDir, Browser.User);
		Play.Do("run 5");
		Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
		Assert.True(GameManager.Instance.doneTutorial);
		Assert.Equal(wave, GameManager.Instance.enemyWaveNum);
		Assert.Equal(level, HeroManager.Instance.heroList[0].level);
		Play.NoExceptions();
	}

	[Fact]
	public void AGuestSeesTheGuestPanelUntilSigningInOnThePage()
	{
		Play.Start("WebGLPlayer");
		Play.Do("run 5");
		Assert.True(HeadlessPlayer.Find("LoginManager.kongGuestPanel").activeSelf);
		Assert.Null(PlayFabStandIn.Session);
		Assert.Equal("IntroScene", SceneManager.GetActiveScene().name);
		KongregatePage.SignIn("7|bob|t");
		Play.Do("run 5");
		Assert.False(HeadlessPlayer.Find("LoginManager.kongGuestPanel").activeSelf);
		Assert.Contains("Kongregate:7", PlayFabStandIn.Session.Logins);
		Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
		Play.NoExceptions();
	}

	[Fact]
	public void AnOutdatedBuildShowsTheUpdateTextAndLinksOpenThroughThePage()
	{
		Play.Start("WebGLPlayer", null, Browser.User);
		PlayFabStandIn.TitleData["VersionNumber"] = "6";
		PlayFabStandIn.TitleData["VersionNumberTest"] = "6";
		Play.Do("run 5");
		Assert.True(UIManager.Instance.updateGameText.activeSelf);
		Play.Do("press UIManager redditButtonClicked", "press UIManager discordButtonClicked");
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
		Play.Do("press SettingsButton", "run 1");
		UIManager.Instance.blackbg.SetActive(true);
		Play.Do("key Escape", "run 0.04");
		Assert.False(UIManager.Instance.blackbg.activeSelf);
		Assert.True(UIManager.Instance.menu.activeSelf);
		Play.Do("key Escape", "run 0.04");
		Assert.False(UIManager.Instance.menu.activeSelf);
		Assert.False(HeadlessPlayer.QuitRequested);
		Play.Do("key Escape", "run 0.04");
		Assert.True(HeadlessPlayer.QuitRequested);
		Play.NoExceptions();
	}
}
