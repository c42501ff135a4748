/*
 * These tests start the game on a chosen platform with a fresh data folder, server title data and
 * a server clock. They drive it through Play.Do and read the uploaded statistics and accounts held
 * by PlayFabStandIn. Played starts and logs in a new player past the tutorial. SetServerNow moves
 * the server clock forward, and Rival adds other accounts to the leaderboards. The Jobs tests
 * cover periodic server checks, version notices, tournaments, leaderboards, the pirate raid and
 * purchases. The Rules tests cover the tournament day, join and claim rules, leaderboard layout,
 * raid readiness and the ban thresholds.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Kongregate;
using PlayFab;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The jobs that talk to the server stand-in: server checks, tournaments, leaderboards and the pirate raid.
/// </summary>
public class OnlineTests
{
	const string Sunday = "2026-12-13T12:00:00Z";
	/// <summary>
	/// Monday is the day after the Sunday that the tournament title data names, so setting it turns
	/// a joined tournament into one that can be claimed.
	/// </summary>
	const string Monday = "2026-12-14T09:00:00Z";

	/// <summary>A fresh data folder; the server's title data as given.</summary>
	static string DataDir(string titleData)
	{
		// The "N" format gives a GUID of 32 hex digits with no dashes, so each call makes a folder
		// of its own.
		string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		if (titleData != null) {
			// titleData is pasted in as raw JSON members. For example, "\"TournamentType\":\"2\""
			// becomes {"TitleData":{"TournamentType":"2"}}. A null titleData writes no file at
			// all.
			File.WriteAllText(Path.Combine(dir, "playfab-title.json"), "{\"TitleData\":{" + titleData + "}}");
		}
		return dir;
	}

	/// <summary>A new player past the tutorial (on the desktop, or signed in on the browser), the server's clock at now and its title data as given.</summary>
	static void Played(string now, string titleData = null, string platform = "LinuxPlayer")
	{
		// Only the browser platform gets the sign-in argument. Every other platform starts with
		// null.
		Play.Start(platform, DataDir(titleData), platform == "WebGLPlayer" ? "77|alice|tok" : null, serverNow: now);
		Play.Login();
		Play.Tutorial();
	}

	static void SetServerNow(string now)
	{
		PlayFabStandIn.Now = DateTime.Parse(now).ToUniversalTime();
		// The 31-second run lets the periodic server check pick up the new clock.
		// ServerCheckBringsTheTimeAndUploadsTheStatistics shows that this is enough.
		Play.Do("run 31");
	}

	static int Stat(string name)
	{
		// The dictionary indexer throws KeyNotFoundException if the statistic was never uploaded.
		return PlayFabStandIn.Session.Statistics[name];
	}

	static string Cell(string cell, int child)
	{
		Transform t = HeadlessPlayer.Find(cell).transform.GetChild(child);
		// In column 0, the text sits one child deeper than in the other columns.
		return (child == 0 ? t.GetChild(0) : t).GetComponent<Text>().text;
	}

	/// <summary>A rival on the server holding the statistic, as another player's uploads leave it.</summary>
	static void Rival(string statistic, int value)
	{
		// The rival shares the session's title ID, so it ranks on the same leaderboards. Its ID is
		// 16 random hex digits.
		var rival = new PlayFabStandIn.Account { TitleId = PlayFabStandIn.Session.TitleId, PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16), DisplayName = "Rival" };
		rival.Statistics[statistic] = value;
		PlayFabStandIn.Accounts.Add(rival);
	}

	static void LevelFirstHero(int clicks)
	{
		GameManager.Instance.goldAmt = 1e9;
		Play.Do("press HeroMenuButton", "run 1");
		HeroCell cell = HeadlessPlayer.Find("HeroCell1").GetComponent<HeroCell>();
		for (int i = 0; i < clicks; i++) {
			// The cell offers its trait or mastery in place of a level when one is due.
			string button = cell.traitButton.activeSelf ? "traitButton" : cell.masteryButton.activeSelf ? "masteryButton" : "levelButton";
			Play.Do("press HeroCell1/HeroCell." + button, "run 0.1");
		}
		Play.Do("press ExitMenuButton");
	}

	static void JoinTournament()
	{
		// Wave 60 passes the wave 51 requirement shown in
		// ATournamentNeedsAWavePastThePrestigeWave. Joining then needs the 8 seconds run after it.
		GameManager.Instance.enemyWaveNum = 60;
		Play.Do("press TournamentManager.uiButton", "run 1", "press TournamentManager.joinButton", "run 8");
	}

	// ---- Jobs ----

	[Fact]
	public void ServerCheckBringsTheTimeAndUploadsTheStatistics()
	{
		Played(Sunday);
		Play.Do("run 31");
		// Within 31 seconds, currServerTime takes the server's clock as given to Played.
		Assert.Equal(new DateTime(2026, 12, 13, 12, 0, 0), GameManager.Instance.currServerTime);
		// The first upload sends 8 statistics.
		Assert.Equal(8, PlayFabStandIn.Session.Statistics.Count);
		// The kills are summed on the server; those since the last upload wait in leadEnemiesKilled.
		Assert.InRange(Stat("击 杀 敌 人 "), 1, GameManager.Instance.statEnemiesKilled);
		Assert.True(GameManager.Instance.leadEnemiesKilled < GameManager.Instance.statEnemiesKilled);
		Play.NoExceptions();
	}

	[Theory]
	[InlineData("8", "9", true)]
	[InlineData("8", "7", false)]
	public void TheBrowserBuildNoticesAVersionUnlikeItsOwn(string version, string testVersion, bool noticed)
	{
		// With VersionNumber 8, a VersionNumberTest of 9 shows the update text, while 7 does not.
		Play.Start("WebGLPlayer", DataDir("\"VersionNumber\":\"" + version + "\",\"VersionNumberTest\":\"" + testVersion + "\""), "77|alice|tok");
		Play.Do("run 5");
		Assert.Equal(noticed, UIManager.Instance.updateGameText.activeSelf);
		Play.NoExceptions();
	}

	[Theory]
	[InlineData("")]
	// A device of another calendar reads the server's date alike.
	[InlineData("th-TH")]
	public void ATournamentIsJoinedPlayedAndItsScoreUploaded(string culture)
	{
		// An empty name selects the invariant culture. th-TH uses a different calendar by default,
		// and the tournament date must still be read as the same day.
		CultureInfo.CurrentCulture = new CultureInfo(culture);
		Played(Sunday, "\"TournamentDate\":\"2026/12/13\",\"TournamentType\":\"2\"");
		Assert.Equal("开 始 ！ ", TournamentManager.Instance.uiButtonText.text);
		GameManager.Instance.enemyWaveNum = 60;
		Play.Do("press TournamentManager.uiButton", "run 1");
		Assert.True(TournamentManager.Instance.joinButton.activeSelf);
		Assert.Equal("Bracket 9奖 励 ", TournamentManager.Instance.rewardBracketTitleText.text);
		Play.Do("press TournamentManager.joinButton", "run 8");
		Assert.True(GameManager.Instance.tournamentActive);
		// Joining counts as one prestige and starts the score and its statistic at zero.
		Assert.Equal(1, GameManager.Instance.statPrestiges);
		Assert.Equal(0, GameManager.Instance.tournamentScore);
		Assert.Equal(0, Stat("Tourn B9"));
		int wave = GameManager.Instance.enemyWaveNum;
		LevelFirstHero(30);
		Play.Do("run 60");
		// For type 2, the score equals the waves climbed since joining.
		Assert.Equal(GameManager.Instance.enemyWaveNum - wave, GameManager.Instance.tournamentScore);
		// Type 2 counts the waves; the score is uploaded every 30 s.
		Assert.InRange(Stat("Tourn B9"), 1, GameManager.Instance.tournamentScore);
		Play.NoExceptions();
	}

	[Fact]
	public void TheNextDayTheRewardIsClaimedAndTheResultsClosed()
	{
		Played(Sunday, "\"TournamentDate\":\"2026/12/13\"");
		JoinTournament();
		SetServerNow(Monday);
		Assert.Equal("获 得 \n奖 励 ！ ", TournamentManager.Instance.uiButtonText.text);
		Play.Do("press TournamentManager.uiButton", "run 1");
		Assert.True(TournamentManager.Instance.claimButton.activeSelf);
		int gems = GameManager.Instance.gemsAmt;
		Play.Do("press TournamentManager.claimButton");
		// As the only entrant, the player takes first place, which pays 500 gems and 5 tournament
		// artifact levels.
		Assert.Equal(500, GameManager.Instance.gemsAmt - gems);
		GameManager g = GameManager.Instance;
		Assert.Equal(5, g.tournArtLvl1 + g.tournArtLvl2 + g.tournArtLvl3 + g.tournArtLvl4 + g.tournArtLvl5 + g.tournArtLvl6 + g.tournArtLvl7 + g.tournArtLvl8 + g.tournArtLvl9);
		Assert.True(TournamentManager.Instance.pvpResultsPanel.activeSelf);
		Assert.Equal("+500 gems", TournamentManager.Instance.resultsGemsText.text);
		Play.Do("press TournamentCollectButton", "run 1");
		Assert.False(TournamentManager.Instance.pvpResultsPanel.activeSelf);
		// Once the results are collected, the button has nothing left to offer for this
		// tournament.
		Assert.Equal("N/A", TournamentManager.Instance.uiButtonText.text);
		Play.NoExceptions();
	}

	[Fact]
	public void TheTournamentTableTogglesScoreAndTimeAndShowsItsHelp()
	{
		Played(Sunday, "\"TournamentDate\":\"2026/12/13\",\"TournamentType\":\"1\"");
		JoinTournament();
		LevelFirstHero(30);
		Play.Do("run 31", "press TournamentManager.uiButton", "run 1");
		int score = Stat("Tourn B9");
		// The score packs two figures. Example: a score of 600150 shows "3", and after the toggle
		// it shows 86400 − 150 = 86250 seconds as "23:57:30".
		Assert.Equal((score / 200000).ToString("n0"), Cell("TournamentCell0", 2));
		Play.Do("press ScoreTimeToggle");
		Assert.Equal(TimeSpan.FromSeconds(86400 - score % 200000).ToString(@"hh\:mm\:ss"), Cell("TournamentCell0", 2));
		Play.Do("press PvpHelpButton");
		Assert.True(TournamentManager.Instance.pvpHelpPanel.activeSelf);
		Play.Do("press ClosePvpHelpButton");
		Assert.False(TournamentManager.Instance.pvpHelpPanel.activeSelf);
		Play.NoExceptions();
	}

	[Fact]
	public void ASecondAccountRanksBesideTheFirstOnEveryLeaderboard()
	{
		Played(null);
		Play.Do("run 31");
		string first = PlayFabStandIn.Session.PlayFabId;
		string store = Path.Combine(Play.DataDir, "playfab.json");
		string dir = DataDir(null);
		// Copying the account store and starting on Android with a different device ID makes a
		// second account on the same server.
		File.Copy(store, Path.Combine(dir, "playfab.json"));
		Play.Start("Android", dir, androidId: "b2b2b2b2b2b2b2b2");
		Play.Login();
		Play.Tutorial();
		// The new device's login must produce a different PlayFab ID from the first account's.
		Assert.NotEqual(first, LoginManager.Instance.playFabID);
		Play.Do("press CommanderMenu", "type CommUpdateMenu.commNameField Bob", "press CommExitButton");
		LevelFirstHero(30);
		Play.Do("run 60", "press AchievementsButton", "press LeaderboardsHeaderButton", "run 1");
		string[] titles = { "最 高 几 率 ", "总 回 合 ", "总 分 数 ", "总 声 望 ", "击 杀 敌 人 " };
		for (int b = 1; b <= 5; b++) {
			Play.Do("press LeaderboardsNew.button" + b);
			Assert.Equal(titles[b - 1], HeadlessPlayer.Find("LeaderboardsNew.leaderboardsTitle").GetComponent<Text>().text);
			int theirs = PlayFabStandIn.Accounts.Single(a => a.PlayFabId == first).Statistics[titles[b - 1]];
			// Rows are ordered by value, so the named player may be first or second on each board.
			int myRow = Cell("LeaderboardCell0", 1) == "Bob" ? 0 : 1;
			Assert.Equal("Bob", Cell("LeaderboardCell" + myRow, 1));
			// The first account never set a name and is shown as "Nobody".
			Assert.Equal("Nobody", Cell("LeaderboardCell" + (1 - myRow), 1));
			Assert.Equal(theirs.ToString("n0"), Cell("LeaderboardCell" + (1 - myRow), 2));
			Assert.Equal("1", Cell("LeaderboardCell0", 0));
			Assert.Equal("2", Cell("LeaderboardCell1", 0));
			// AllowThousands lets the "n0" group separators parse, so the check confirms that row
			// 0 holds the higher value.
			Assert.True(int.Parse(Cell("LeaderboardCell0", 2), System.Globalization.NumberStyles.AllowThousands) >= int.Parse(Cell("LeaderboardCell1", 2), System.Globalization.NumberStyles.AllowThousands));
		}
		Play.NoExceptions();
	}

	[Fact]
	public void APirateRaidIsPlayedToTheDeathAndPaysRunes()
	{
		Played(Monday);
		// Wave 520 passes the raid's minimum of 500.
		GameManager.Instance.enemyWaveNum = 520;
		Play.Do("press PirateRaid.uiButton", "run 1");
		Assert.True(PirateRaid.Instance.playButton.activeSelf);
		Hero hero = HeroManager.Instance.hero1;
		// A huge dps clears raid waves quickly. Dropping health and dps later makes the party
		// fall.
		hero.baseDps = 1e40;
		Play.Do("press PirateRaid.playButton", "run 4");
		Assert.True(PirateRaid.Instance.playingMiniGame);
		Assert.True(PirateRaid.Instance.mapDocks.activeSelf);
		Play.Do("run 20");
		Assert.True(PirateRaid.Instance.onWaveNum > 5);
		Assert.All(EnemyManager.Instance.enemyList, e => Assert.Contains("Pirate", e.name));
		hero.currHp = 1;
		hero.baseDps = 1;
		for (int i = 0; i < 60 && PirateRaid.Instance.playingMiniGame; i++) {
			Play.Do("run 1");
		}
		Assert.False(PirateRaid.Instance.playingMiniGame);
		GameManager g = GameManager.Instance;
		// The runes paid equal the waves reached beyond 5. Example: falling on wave 9 pays 4
		// levels, spread over the three runes.
		Assert.Equal(PirateRaid.Instance.onWaveNum - 5, g.artifact1Lvl + g.artifact2Lvl + g.artifact3Lvl);
		Assert.True(PirateRaid.Instance.endgamePanel.activeSelf);
		Assert.Equal("力 量 符 文 (x" + g.artifact1Lvl + ")", PirateRaid.Instance.endgameTitleRune1.text);
		Play.Do("press PirateRaidCloseButton", "press InventoryButton", "run 1");
		Assert.Equal("x" + g.artifact3Lvl, HeadlessPlayer.Find("MinigamesTable.rune3Lvl").GetComponent<Text>().text);
		// After the raid, the main game's wave and party are restored.
		Assert.Equal(520, g.enemyWaveNum);
		Assert.Contains(hero, g.activeHeroes);
		Play.Do("press ExitMenuButton");
		g.gemsAmt = 200;
		Play.Do("press PirateRaid.uiButton", "run 1");
		Assert.False(PirateRaid.Instance.playButton.activeSelf);
		Assert.True(PirateRaid.Instance.replayButton.activeSelf);
		Play.Do("press PirateRaid.replayButton");
		// As with the underground, a replay costs 150 gems.
		Assert.Equal(50, g.gemsAmt);
		Assert.True(PirateRaid.Instance.playButton.activeSelf);
		Play.NoExceptions();
	}

	[Theory]
	[InlineData("LinuxPlayer", "UIManager.mobileTournIAPButton")]
	[InlineData("WebGLPlayer", "UIManager.kongTournIAPButton")]
	public void TheTournamentBoostIsRefusedUnpaidAndGrantedPaid(string platform, string buy)
	{
		Played(Sunday, "\"TournamentDate\":\"2026/12/13\"", platform);
		JoinTournament();
		Play.Do("press TournamentManager.uiButton", "run 1", "press TournamentManager.boostButton", "press " + buy, "run 1");
		Assert.True(UIManager.Instance.iapFailed.activeSelf);
		// The browser's buy closes the boost panel itself; the mobile one is closed by its button.
		Play.Do("press CloseIapButton");
		// Play.Try is used because the boost panel's close button is already gone on the browser.
		Play.Try("press CloseTournBoostButton");
		Assert.False(UIManager.Instance.iapBlackBg.activeSelf || UIManager.Instance.tournPanel.activeSelf);
		Assert.False(GameManager.Instance.iapTournBoost);
		Assert.Equal(0, GameManager.Instance.statMoneySpent);
		// Both flags are set so the same line serves either platform's buy button.
		StandardPurchasingModule.PurchasesSucceed = KongregatePage.PurchasesSucceed = true;
		Play.Do("press TournamentManager.boostButton", "press " + buy, "run 1");
		Assert.True(GameManager.Instance.iapTournBoost);
		Assert.False(TournamentManager.Instance.boostButton.activeSelf);
		Play.NoExceptions();
	}

	// ---- Rules ----

	[Theory]
	[InlineData("2026-12-16T08:00:00Z", "2026/12/16", "开 始 ！ ", "joinButton")]
	[InlineData("2026-12-13T08:00:00Z", "2026/12/16", "N/A", "pvpForgotToHostPanel")]
	[InlineData("2026-12-15T08:00:00Z", "2026/12/16", "N/A", "pvpNextPanel")]
	public void TheTournamentButtonAndPanelFollowTheDay(string now, string date, string text, string shown)
	{
		// Rows: on the tournament day, the join button shows. Three days before, the
		// forgot-to-host panel shows. The day before, the next-tournament panel shows. Away from
		// the day, the button reads N/A.
		Played(now, "\"TournamentDate\":\"" + date + "\"");
		GameManager.Instance.enemyWaveNum = 60;
		Assert.Equal(text, TournamentManager.Instance.uiButtonText.text);
		Play.Do("press TournamentManager.uiButton", "run 1");
		Assert.True(HeadlessPlayer.Find("TournamentManager." + shown).activeSelf);
		Play.NoExceptions();
	}

	[Fact]
	public void ATournamentNeedsAWavePastThePrestigeWave()
	{
		Played(Sunday, "\"TournamentDate\":\"2026/12/13\"");
		Play.Do("press TournamentManager.uiButton", "run 1");
		Assert.False(TournamentManager.Instance.joinButton.activeSelf);
		Assert.True(TournamentManager.Instance.cantJoinButton.activeSelf);
		// Without a wave set, the new player falls short of the wave 51 requirement.
		Assert.Equal("Wave 51要 求 ", TournamentManager.Instance.cantJoinReqText.text);
		Play.NoExceptions();
	}

	[Theory]
	[InlineData(1, 400, 3)]
	[InlineData(3, 350, 2)]
	public void TheClaimPaysByPlace(int ahead, int gems, int artifacts)
	{
		Played(Sunday, "\"TournamentDate\":\"2026/12/13\",\"TournamentType\":\"2\"");
		JoinTournament();
		for (int i = 0; i < ahead; i++) {
			// Each rival's score of 100 or more beats the player's score of zero, so the player
			// places ahead + 1. Second place pays 400 gems and 3 artifacts; fourth place pays 350
			// gems and 2.
			Rival("Tourn B9", 100 + i);
		}
		SetServerNow(Monday);
		Play.Do("press TournamentManager.uiButton", "run 1");
		int before = GameManager.Instance.gemsAmt;
		Play.Do("press TournamentManager.claimButton");
		Assert.Equal((ahead + 1).ToString(), TournamentManager.Instance.resultsPlaceText.text);
		Assert.Equal(gems, GameManager.Instance.gemsAmt - before);
		Assert.Equal("+" + artifacts + " artifacts", TournamentManager.Instance.resultsArtifactsText.text);
		Play.NoExceptions();
	}

	[Fact]
	public void APlayerOutsideTheTopSeesTheTopAndTheRowsAroundThem()
	{
		Played(null);
		for (int i = 0; i < 30; i++) {
			// The thirty rivals hold 1000 down to 971, so the player ranks 31st.
			Rival("最 高 几 率 ", 1000 - i);
		}
		Play.Do("run 31", "press AchievementsButton", "press LeaderboardsHeaderButton", "run 1");
		for (int i = 0; i < 25; i++) {
			Assert.Equal((i + 1).ToString(), Cell("LeaderboardCell" + i, 0));
			Assert.Equal((1000 - i).ToString("n0"), Cell("LeaderboardCell" + i, 2));
		}
		// Then the nine places up to the player's own, the 31st.
		Assert.Equal("23", Cell("LeaderboardCell25", 0));
		// Cells 25 to 33 hold places 23 to 31.
		Assert.Equal("31", Cell("LeaderboardCell33", 0));
		Assert.Equal("Nobody", Cell("LeaderboardCell33", 1));
		// A tab of fewer rows hides the cells past them.
		Play.Do("press LeaderboardsNew.button2");
		Assert.False(HeadlessPlayer.Find("LeaderboardCell1").activeSelf);
		Play.NoExceptions();
	}

	[Fact]
	public void RankingsTheServerRefusesStillCloseTheLoadingPanel()
	{
		Played(null);
		// The server forgets the session, as when its ticket expires: each request is refused.
		PlayFabStandIn.Reset();
		Play.Do("press AchievementsButton", "press LeaderboardsHeaderButton", "run 1");
		Assert.False(HeadlessPlayer.Find("LeaderboardsNew.loadingPanel").activeSelf);
		Play.NoExceptions();
	}

	[Theory]
	[InlineData(0, 501, 5, true)]
	[InlineData(0, 500, 5, false)]
	[InlineData(1200, 560, 5, false)]
	[InlineData(0, 501, 3, false)]
	public void TheRaidNeedsItsWaveAndFourHoursOfServerTime(int highest, int wave, int hoursSinceRaid, bool ready)
	{
		Played(Monday);
		GameManager.Instance.statHighestWave = highest;
		GameManager.Instance.enemyWaveNum = wave;
		GameManager.Instance.lastPirateRaidTime = Convert.ToString(GameManager.Instance.currServerTime.AddHours(-hoursSinceRaid));
		Play.Do("press PirateRaid.uiButton", "run 1");
		Assert.Equal(ready, PirateRaid.Instance.playButton.activeSelf);
		// The wave threshold is the larger of 500 and half the highest wave. Example: a highest of
		// 1200 sets 600, so wave 560 can't play.
		Assert.Equal(wave <= Math.Max(500, highest / 2), PirateRaid.Instance.cantPlayButton.activeSelf);
		// Replay shows only when the wave passes the threshold but the four-hour cooldown still
		// runs, as in the 3-hour row.
		Assert.Equal(!ready && wave > Math.Max(500, highest / 2), PirateRaid.Instance.replayButton.activeSelf);
		Play.NoExceptions();
	}

	[Fact]
	public void TheRaidCooldownEndsAfterFourHoursOfServerTime()
	{
		Played(Monday);
		GameManager.Instance.enemyWaveNum = 501;
		GameManager.Instance.lastPirateRaidTime = Convert.ToString(GameManager.Instance.currServerTime);
		// At one minute short of four hours after the raid, the timer still shows one minute left.
		// At exactly four hours, it shows ready.
		SetServerNow("2026-12-14T12:59:00Z");
		Assert.Equal("0小 时 1分 钟 ", PirateRaid.Instance.uiButtonTimer.text);
		SetServerNow("2026-12-14T13:00:00Z");
		Assert.Equal("开 始 ！ ", PirateRaid.Instance.uiButtonTimer.text);
		Play.NoExceptions();
	}

	[Theory]
	[InlineData("statHighestWave", 4501, true)]
	[InlineData("enemyWaveNum", 4501, true)]
	[InlineData("highestGemAmt", 350000, true)]
	[InlineData("leadMoneySpent", 1601, true)]
	[InlineData("statHighestWave", 4500, false)]
	public void TheBanRuleKeepsAPlayerOfflineAndOffTheLeaderboards(string field, int value, bool banned)
	{
		Played(null);
		Play.Do("run 31");
		// Reflection sets the public GameManager field by name, so each row tests a different
		// limit with the same steps.
		typeof(GameManager).GetField(field).SetValue(GameManager.Instance, value);
		// Seven pending kills would change the uploaded total. A banned player's total must stay
		// the same.
		GameManager.Instance.leadEnemiesKilled += 7;
		int kills = Stat("击 杀 敌 人 ");
		Play.Do("run 31");
		Assert.Equal(banned, GameManager.Instance.isBanned);
		Assert.Equal(!banned, LoginManager.Instance.isConnectedPlayfab);
		Assert.Equal(banned, Stat("击 杀 敌 人 ") == kills);
		Play.Do("press AchievementsButton", "press LeaderboardsHeaderButton", "run 1");
		Assert.Equal(banned, HeadlessPlayer.Find("LeaderboardsNew.notConnectedPanel").activeSelf);
		Play.NoExceptions();
	}

	[Fact]
	public void ABanOutlastsARestart()
	{
		Played(null);
		GameManager.Instance.enemyWaveNum = 4501;
		// Wave 4501 passes the limit. The 31-second run lets the check record the ban before
		// quitting.
		Play.Do("run 31", "quit");
		Play.Start(dataDir: Play.DataDir);
		Play.Do("run 5");
		Assert.True(GameManager.Instance.isBanned);
		Assert.False(LoginManager.Instance.isConnectedPlayfab);
		// After restarting from the same folder, the ban still holds: the player stays offline and
		// the tournament button reads N/A.
		Assert.Equal("N/A", TournamentManager.Instance.uiButtonText.text);
		Play.NoExceptions();
	}
}
