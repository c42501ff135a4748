/*
 * Exercises progression after the tutorial through the headless command runner. The first group of
 * tests covers one feature each, and the later group pins the numeric rules those features rest
 * on. StartOn launches a played game on a frozen server clock, and ServerClock moves that clock
 * and runs past the game's 30-second check so date-driven features react. Strong hires a second
 * hero and buys levels so waves clear quickly, and RunUntil steps whole seconds until a condition
 * holds or a cap runs out. Tests set GameManager fields directly to reach a case, then read the
 * effects back from the singletons and from the "screen" dump of UI texts.
 */
using System;
using System.Linq;
using PlayFab;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Progression after the tutorial: skill tree, commander, prestige, achievements, missions, daily bonus, offline gold, farm wave.</summary>
public class ProgressionTests
{
	/// <summary>
	/// The start time for StartOn; later server times in these tests fall on the same day, the next
	/// day, or after a gap of days.
	/// </summary>
	const string Day1 = "2026-12-13T12:00:00Z";

	/// <summary>
	/// Reads Instance on every access, so after a prestige reload or a relaunch G points at the new
	/// GameManager. The partial-prestige test compares it with a held reference.
	/// </summary>
	static GameManager G { get { return GameManager.Instance; } }

	/// <summary>A played desktop game on a frozen server clock.</summary>
	static void StartOn(string serverNow)
	{
		Play.Start(serverNow: serverNow);
		Play.Login();
		Play.Tutorial();
	}

	/// <summary>A party that clears a wave in seconds: a second hero hired, gold spent on levels through the hero menu.</summary>
	static void Strong()
	{
		// A large gold sum for the max-buy button to spend on the active heroes' levels. The menu
		// steps add 1.2 seconds of play in total, which later timing ranges allow for.
		G.goldAmt = 2e11;
		Play.Do("press HeroMenuButton", "run 0.1", "press HeroCell2/HeroCell.employButton", "run 0.1", "press BuyMaxActiveButton",
			"press ExitMenuButton", "run 1");
	}

	/// <summary>The server clock moves on; the game reads it at its next 30 s check.</summary>
	static void ServerClock(DateTime now)
	{
		PlayFabStandIn.Now = now;
		Play.Do("run 31");
	}

	static void RunUntil(Func<bool> done, int seconds)
	{
		// The condition is checked before each second, so the loop stops as soon as it holds and
		// runs at most the given number of seconds. A condition that is never met simply ends at
		// the cap, and the caller's assert then fails.
		for (int i = 0; i < seconds && !done(); i++) {
			Play.Do("run 1");
		}
	}

	// ---- the jobs, one each ----

	[Fact]
	public void SkillTreeUpgradePaysPointsAndRaisesHeroStats()
	{
		Play.StartPlayed();
		Hero hero = HeroManager.Instance.hero1;
		// Baseline DPS before any skill point is spent.
		double dps = hero.getActDps(hero.baseDps, true);
		G.spAmt = 3;
		Play.Do("press TechButton", "run 1");
		// Nothing selected yet: the upgrade button is refused.
		Assert.Contains("covered by", Play.Try("press SkillTreeManager.upgButton"));
		// Node 0 is selected first; until a node is selected, the upgrade button is covered.
		Play.Do("press SkillTreeSkill0", "press SkillTreeManager.upgButton", "run 1");
		// The first level of node 0 costs one point: 3 becomes 2.
		Assert.Equal(2, G.spAmt);
		Assert.Equal(1, G.treeAll1Lvl);
		Assert.Equal(1, SkillTreeManager.Instance.skillTreeList[0].level);
		// One level of the first node multiplies this hero's DPS by 1.25; the comparison is to
		// zero decimal places.
		Assert.Equal(Math.Round(dps * 1.25), hero.getActDps(hero.baseDps, true), 0);
		string screen = Play.Do("screen");
		Assert.Contains("SkillTreeManager.selLevel: 等 级 1", screen);
		// The button now shows 2, the cost of the next level, and the counter shows the 2 points
		// left.
		Assert.Contains("SkillTreeManager.buttonCost: 2", screen);
		Assert.Contains("UIManager.spAmtText: 2", screen);
		// The next node of the branch now shows its level badge.
		Assert.True(SkillTreeManager.Instance.skillTreeList[1].transform.GetChild(1).gameObject.activeSelf);
		Play.NoExceptions();
	}

	[Fact]
	public void CommanderExperienceFromWavesRaisesLevelAndGoldBonus()
	{
		Play.StartPlayed();
		Strong();
		// One experience short of the next level, so the first wave cleared by the strong party
		// levels the commander up.
		G.commCurrExp = G.commNextExp - 1;
		int wave = G.enemyWaveNum;
		RunUntil(() => G.enemyWaveNum > wave, 60);
		Assert.Equal(2, G.commLevel);
		Assert.Equal(2, G.commBonus);
		// At level 2 the next level needs 30 + 45 = 75 experience, and the bonus of 2 shows on the
		// panel as +2%.
		Assert.Equal(30 + 45, G.commNextExp);
		// One more second lets the menu text refresh before the screen dump.
		Assert.Contains("CommanderMenu.commLvl: 2", Play.Do("run 1", "screen"));
		string panel = Play.Do("press CommanderMenu", "run 1", "screen");
		Assert.Contains("CommUpdateMenu.commLevelText: 等 级 2", panel);
		Assert.Contains("CommUpdateMenu.commBonusText: +2%", panel);
		Play.NoExceptions();
	}

	[Fact]
	public void CommanderNameTypedIsKeptAndSentToTheServer()
	{
		Play.StartPlayed();
		Play.Do("press CommanderMenu", "run 1");
		Assert.True(UIManager.Instance.updateCommPanel.activeInHierarchy);
		// Types into the name field. Leaving the panel keeps the name and also sets it as the
		// server display name.
		Play.Do("type CommUpdateMenu.commNameField Captain Zed", "press CommExitButton", "run 1");
		Assert.False(UIManager.Instance.updateCommPanel.activeInHierarchy);
		Assert.Equal("Captain Zed", G.commName);
		Assert.Equal("Captain Zed", PlayFabStandIn.Session.DisplayName);
		Assert.Contains("CommanderMenu.commName: 专 长 0 Captain Zed", Play.Do("screen"));
		Play.NoExceptions();
	}

	[Fact]
	public void CommanderClassIsPickedWhenTheLevelAllowsIt()
	{
		Play.StartPlayed();
		// Adds the experience missing to the next level plus 45 more, which lands on level 3. That
		// lights the commander notification icon, and opening the menu clears it.
		G.addNewCommExp(G.commNextExp - G.commCurrExp + 45);
		Assert.Equal(3, G.commLevel);
		Assert.True(UIManager.Instance.commNotifIcon.activeSelf);
		Play.Do("press CommanderMenu", "run 1");
		Assert.False(UIManager.Instance.commNotifIcon.activeSelf);
		SpecialtyCell cell1 = HeadlessPlayer.Find("SpecialtyCell1").GetComponent<SpecialtyCell>();
		// Picking class 1 sets commIcon to 1 and ticks the cell. After the panel is left, the
		// class is sent to the server as the avatar value "1".
		Play.Do("press SpecialtyCell1/SpecialtyCell.buttonGo", "run 1");
		Assert.Equal(1, G.commIcon);
		Assert.True(cell1.buttonCheck.activeSelf);
		Play.Do("press CommExitButton", "run 1");
		Assert.Contains("CommanderMenu.commName: 专 长 1 ", Play.Do("screen"));
		Assert.Equal("1", PlayFabStandIn.Session.AvatarUrl);
		Play.NoExceptions();
	}

	[Fact]
	public void PartialPrestigePaysAndRestartsAtTheShareOfTheWave()
	{
		Play.StartPlayed();
		// Wave 51 with a highest wave of 50: the panel offers 50 blueprints, 3 skill points and a
		// restart at wave 5.
		G.enemyWaveNum = 51;
		G.statHighestWave = 50;
		string panel = Play.Do("press HeroMenuButton", "run 1", "press HeroTable.prestigeButton", "run 1", "screen");
		Assert.Contains("PrestigePanel.bpAmtText: +50 blueprints", panel);
		Assert.Contains("PrestigePanel.spAmtText: +3 skillpoints", panel);
		Assert.Contains("PrestigePanel.partialResetWaveText: 回 至 回 合 5", panel);
		Play.Do("press PartialPrestigeButton", "run 1");
		// Right after the press the game pauses and removes the party. Six seconds later the scene
		// has reloaded, so G is a new instance.
		Assert.True(G.prestigePause);
		Assert.Empty(G.activeHeroes);
		GameManager before = G;
		Play.Do("run 6");
		Assert.NotSame(before, G);
		Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
		// After the reload the wave is 5 and the rewards have landed. This is the first prestige,
		// and the map number is 1.
		Assert.Equal((5, 50d, 3, 1, 1), (G.enemyWaveNum, G.bpAmt, G.spAmt, G.statPrestiges, G.onMapNum));
		// Only the second entry of listMaps is shown.
		Assert.Equal(new[] { false, true }, UIManager.Instance.listMaps.Take(2).Select(m => m.activeSelf));
		Assert.Equal(1, HeroManager.Instance.hero1.level);
		Assert.Single(G.activeHeroes);
		// Gold restarts at 25 plus 25 times the current gold-drop multiplier.
		Assert.Equal(25 + 25 * G.getActGoldDrop(false, true), G.goldAmt);
		Assert.Contains("EnemyOverviewMenu.waveNum: Wave 5", Play.Do("run 1", "screen"));
		Play.NoExceptions();
	}

	[Fact]
	public void PrestigeTutorialShowsOnReachingWave51()
	{
		Play.StartPlayed();
		Strong();
		G.enemyWaveNum = 50;
		// The strong party clears wave 50 within the 60-second cap. Reaching wave 51 opens the
		// prestige tutorial, which pauses play until it is closed.
		RunUntil(() => G.enemyWaveNum == 51, 60);
		Assert.True(UIManager.Instance.tutPrestigePanel.activeSelf);
		Assert.True(UIManager.Instance.tutv2Pause);
		Assert.True(G.showedPrestigeTut);
		Play.Do("press ClosePrestigeTutButton", "run 1");
		Assert.False(UIManager.Instance.tutPrestigePanel.activeSelf);
		Assert.False(UIManager.Instance.tutv2Pause);
		Play.NoExceptions();
	}

	[Fact]
	public void AchievementCountersRiseAndAClaimPaysGems()
	{
		Play.StartPlayed();
		// Entry 0 advances with play time, and entry 10 reaches its target from the levels bought
		// by Strong.
		Achievement played = AchievementManager.Instance.listAch[0], levels = AchievementManager.Instance.listAch[10];
		double seconds = played.currAmt;
		Assert.False(UIManager.Instance.notifIconAchievements.activeSelf);
		Strong();
		Play.Do("run 10");
		// Strong's own 1.2 seconds plus the 10 seconds run come to about 11.2, inside the range of
		// 10 to 12.
		Assert.InRange(played.currAmt - seconds, 10, 12);
		Assert.True(levels.currAmt >= levels.nextAmt);
		Assert.True(UIManager.Instance.notifIconAchievements.activeSelf);
		AchievementCell cell = HeadlessPlayer.Find("AchievementCell10").GetComponent<AchievementCell>();
		Play.Do("press AchievementsButton", "run 1");
		// Only the achievements panel shows at first.
		Assert.Equal((true, false, false), (cell.gameObject.activeInHierarchy, HeadlessPlayer.Find("MissionsManager").activeInHierarchy,
			HeadlessPlayer.Find("LeaderboardsNew").activeInHierarchy));
		// The claim amount shows +5 before the claim, and the button is enabled.
		Assert.Equal("+5", cell.claimAmt.text);
		Assert.True(cell.claimButton.GetComponent<Button>().enabled);
		// An unfinished one (an hour played) is refused.
		Assert.Contains("not clickable", Play.Try("press AchievementCell0/AchievementCell.claimButton"));
		Play.Do("press AchievementCell10/AchievementCell.claimButton", "run 1");
		// Claiming moves the achievement to level 1 with a next target of 1000 and pays 5 gems
		// from zero. The amount then shows +10, the button disables and the notification icon goes
		// out.
		Assert.Equal((1, 1000d, 5), (levels.level, levels.nextAmt, G.gemsAmt));
		Assert.Equal("+10", cell.claimAmt.text);
		Assert.False(cell.claimButton.GetComponent<Button>().enabled);
		Assert.False(UIManager.Instance.notifIconAchievements.activeSelf);
		Play.NoExceptions();
	}

	[Fact]
	public void DailyMissionsAreSetOnANewDayAdvanceInPlayAndPay()
	{
		StartOn(Day1);
		// Everything is first marked claimed and far past any target, so the new-day reset shows
		// in every field.
		G.m1Claimed = G.m2Claimed = G.m3Claimed = G.m4Claimed = G.m5Claimed = true;
		G.m1CurrVal = G.m2CurrVal = G.m3CurrVal = G.m4CurrVal = G.m5CurrVal = 100000;
		// Moving the server clock just past midnight into the next day sets the new mission date
		// and rolls all five missions.
		ServerClock(new DateTime(2026, 12, 14, 0, 0, 5, DateTimeKind.Utc));
		Assert.Equal("2026/12/14", G.currMissionDate);
		Assert.Equal(new[] { false, false, false, false, false }, new[] { G.m1Claimed, G.m2Claimed, G.m3Claimed, G.m4Claimed, G.m5Claimed });
		Assert.True(new[] { G.m1CurrVal, G.m2CurrVal, G.m3CurrVal, G.m4CurrVal, G.m5CurrVal }.All(v => v < 100));
		Assert.True(new[] { G.m1NeedVal, G.m2NeedVal, G.m3NeedVal, G.m4NeedVal, G.m5NeedVal }.All(n => n > 0));
		// Kills and play time (the mission kinds a save may hold) advance as the party plays.
		G.m1Num = 0;
		G.m5Num = 3;
		G.m5NeedVal = 10800;
		G.m5CurrVal = 0;
		G.m1CurrVal = G.m1NeedVal - 1;
		Strong();
		Play.Do("run 15");
		// The 15 seconds run plus Strong's 1.2 give about 16, inside the range of 14 to 17.
		Assert.InRange(G.m5CurrVal, 14, 17);
		Assert.True(G.m1CurrVal >= G.m1NeedVal);
		Assert.True(UIManager.Instance.notifIconMissions.activeSelf);
		Play.Do("press AchievementsButton", "press MissionsHeaderButton", "run 1");
		MissionsManager missions = HeadlessPlayer.Find("MissionsManager").GetComponent<MissionsManager>();
		Assert.True(missions.m1ClaimButton.GetComponent<Button>().enabled);
		Assert.False(missions.m5ClaimButton.GetComponent<Button>().enabled);
		// Mission 5 is far from its 10800 target, so its claim button is refused.
		Assert.Contains("not clickable", Play.Try("press MissionsManager.m5ClaimButton"));
		Play.Do("press MissionsManager.m1ClaimButton", "run 1");
		// The claim pays 20 gems from zero and adds one to achievement 9.
		Assert.Equal(20, G.gemsAmt);
		Assert.True(G.m1Claimed);
		Assert.Equal(1d, AchievementManager.Instance.listAch[9].currAmt);
		Assert.False(missions.m1ClaimButton.GetComponent<Button>().enabled);
		Assert.Equal("认 领 ", missions.m1ClaimTitle.text);
		Play.NoExceptions();
	}

	[Fact]
	public void DailyBonusShowsOnANewDayAndPaysByTheStreak()
	{
		StartOn(Day1);
		Assert.False(UIManager.Instance.dailyBonusButton.activeSelf);
		ServerClock(new DateTime(2026, 12, 14, 9, 0, 0, DateTimeKind.Utc));
		Assert.True(UIManager.Instance.dailyBonusButton.activeSelf);
		// The expected payout, computed before the press: 500 times the gold-drop multiplier plus
		// 5 times the chest-gold multiplier.
		double gold = G.goldAmt, reward = 500 * G.getActGoldDrop(false, true) + 5 * G.getActChestGold(false, true);
		int exp = G.commCurrExp, heroExp = HeroManager.Instance.hero1.equipCurrExp;
		Play.Do("press UIManager.dailyBonusButton");
		Assert.False(UIManager.Instance.dailyBonusButton.activeSelf);
		Assert.True(UIManager.Instance.dailyBonusPanel.activeInHierarchy);
		Assert.Equal(1, G.consecDaysPlayed);
		// A streak of 1 pays 15 gems, 25 commander experience and 75 hero experience, at the 1x
		// multiplier.
		Assert.Equal(15, G.gemsAmt);
		Assert.Equal(gold + reward, G.goldAmt, 0);
		Assert.Equal(exp + 25, G.commCurrExp);
		Assert.Equal(heroExp + 75, HeroManager.Instance.hero1.equipCurrExp);
		Assert.Equal("2026/12/14", G.lastDailyDate);
		Assert.Contains("UIManager.dailyBonusMultiplierText: 1x Multiplier", Play.Do("run 1", "screen"));
		// Paid once a day: the next check the same day shows no button.
		Play.Do("press UIManager.blackbg", "run 31");
		Assert.False(UIManager.Instance.dailyBonusButton.activeSelf);
		Play.NoExceptions();
	}

	[Fact]
	public void OfflineGoldIsOfferedOnReturnAndCollected()
	{
		StartOn(Day1);
		Play.Do("quit");
		// The relaunch comes ten minutes after the quit. The panel reports 10m 0s, 60 kills and 60
		// times the gold-drop multiplier in gold.
		Play.Start(dataDir: Play.DataDir, serverNow: "2026-12-13T12:10:00Z");
		Play.Do("run 5");
		Assert.True(UIManager.Instance.offlineGoldPanel.activeInHierarchy);
		double gold = G.goldAmt, offline = 60 * G.getActGoldDrop(false, true);
		string screen = Play.Do("screen");
		Assert.Contains("UIManager.offlineGoldTime: 10m 0s", screen);
		Assert.Contains("UIManager.offlineGoldStats: 击 杀 60敌 人  / 赚 取 " + offline + "金 币 ", screen);
		Play.Do("press CollectOfflineGoldButton");
		Assert.Equal(gold + offline, G.goldAmt);
		Assert.False(UIManager.Instance.offlineGoldPanel.activeSelf);
		Play.NoExceptions();
	}

	[Fact]
	public void FarmWaveReplaysTheWaveFromEveryToggle()
	{
		Play.StartPlayed();
		Strong();
		// With farming on, the wave number stays fixed while kills keep rising. Turning it off
		// lets the next clear advance the wave by exactly one.
		Play.Do("press UIManager.farmWaveButton", "run 1");
		Assert.True(G.isFarmingWave);
		Assert.True(UIManager.Instance.farmWaveCheck.activeSelf);
		int wave = G.enemyWaveNum, kills = G.statEnemiesKilled;
		Play.Do("run 30");
		Assert.Equal(wave, G.enemyWaveNum);
		Assert.True(G.statEnemiesKilled >= kills + 10);
		Play.Do("press UIManager.farmWaveButton");
		Assert.False(UIManager.Instance.farmWaveCheck.activeSelf);
		RunUntil(() => G.enemyWaveNum > wave, 40);
		Assert.Equal(wave + 1, G.enemyWaveNum);
		// The other toggles flip the same flag.
		Play.Do("press SettingsButton", "press SettingsFarmButton", "press ExitMenuButton");
		Assert.True(G.isFarmingWave);
		Play.Do("press WaveFarmButton");
		Assert.False(G.isFarmingWave);
		// Turned back on, the wave stays at wave + 1 through 20 seconds of play.
		Play.Do("press UIManager.farmWaveButton", "run 20");
		Assert.Equal(wave + 1, G.enemyWaveNum);
		Play.NoExceptions();
	}

	// ---- the rules they rest on ----

	[Fact]
	public void PrestigeRewardsAndShareFollowTheWaveAndTech()
	{
		Play.StartPlayed();
		// Tech 22 and badge 4 are raised before both prestiges below.
		G.tech22Lvl = 5;
		G.badge4Lvl = 1;
		// A full reset at wave 51 pays as well and starts again at wave 1 with 25 gold.
		G.enemyWaveNum = 51;
		Play.Do("press HeroMenuButton", "run 1", "press HeroTable.prestigeButton", "press FullPrestigeButton", "run 6");
		// A full reset from wave 51 gives wave 1, 50 blueprints, 3 skill points and 25 gold, with
		// the next prestige wave at 50.
		Assert.Equal((1, 50d, 3, 25d, 1, 50), (G.enemyWaveNum, G.bpAmt, G.spAmt, G.goldAmt, G.statPrestiges, G.nextPrestigeWave));
		// The full reset also puts the enemy base values back to 1.
		Assert.Equal((1d, 1d), (G.enemyBaseDps, G.enemyBaseGold));

		G.enemyWaveNum = 201;
		string panel = Play.Do("press HeroMenuButton", "run 1", "press HeroTable.prestigeButton", "run 1", "screen");
		// Waves 1-50 count 1 each, then the step rises by 1, 2, 1, 2... each 25 waves.
		double bp = 50 * 1 + 25 * 2 + 25 * 4 + 25 * 5 + 25 * 7 + 25 * 8 + 25 * 10;
		Assert.Contains("PrestigePanel.bpAmtText: +" + bp + " blueprints", panel);
		Assert.Contains("PrestigePanel.spAmtText: +16 skillpoints", panel);
		Assert.Contains("PrestigePanel.partialResetWaveText: 回 至 回 合 30", panel);
		Play.Do("press PartialPrestigeButton", "run 6");
		// The partial reset from wave 201 restarts at wave 30, moves the next prestige wave to 79
		// and sets academia claims to 30.
		Assert.Equal((30, 50 + bp, 3 + 16, 79, 2), (G.enemyWaveNum, G.bpAmt, G.spAmt, G.nextPrestigeWave, G.statPrestiges));
		Assert.Equal(30, G.nextWaveClaimedAcademia);
		Play.NoExceptions();
	}

	[Fact]
	public void DailyStreakGrowsDayByDayCapsAtTenAndResetsAfterAGap()
	{
		StartOn(Day1);
		// A streak of 10 becomes 11 and pays 150 gems, but the multiplier text caps at 10x.
		G.consecDaysPlayed = 10;
		ServerClock(new DateTime(2026, 12, 14, 9, 0, 0, DateTimeKind.Utc));
		Play.Do("press UIManager.dailyBonusButton");
		Assert.Equal((11, 150), (G.consecDaysPlayed, G.gemsAmt));
		Assert.Equal("10x Multiplier", UIManager.Instance.dailyBonusMultiplierText.text);

		Play.Do("press UIManager.blackbg");
		// A skipped server day resets the streak to 1, which pays 15 more gems, for 165.
		ServerClock(new DateTime(2026, 12, 16, 9, 0, 0, DateTimeKind.Utc));
		Assert.True(UIManager.Instance.dailyBonusButton.activeSelf);
		Play.Do("press UIManager.dailyBonusButton");
		Assert.Equal((1, 165), (G.consecDaysPlayed, G.gemsAmt));
		Play.NoExceptions();
	}

	[Fact]
	public void MissionsRollOverOnlyOnALaterServerDay()
	{
		StartOn(Day1);
		Assert.Equal("2026/12/13", G.currMissionDate);
		// Progress and a claim are set so the checks below can see whether the missions rolled.
		G.m2CurrVal = 100000;
		G.m3Claimed = true;
		int kind = G.m2Num;
		// Later the same day, also after a restart: kept.
		Play.Do("quit");
		Play.Start(dataDir: Play.DataDir, serverNow: "2026-12-13T23:59:00Z");
		Play.Do("run 5");
		Assert.Equal((true, kind), (G.m3Claimed, G.m2Num));
		Assert.True(G.m2CurrVal >= 100000);
		// A clock behind the missions' date only moves the date back.
		ServerClock(new DateTime(2026, 12, 12, 10, 0, 0, DateTimeKind.Utc));
		Assert.Equal(("2026/12/12", true), (G.currMissionDate, G.m3Claimed));
		Assert.True(G.m2CurrVal >= 100000);
		// The next day: all five set again.
		ServerClock(new DateTime(2026, 12, 13, 0, 0, 1, DateTimeKind.Utc));
		Assert.Equal(("2026/12/13", false), (G.currMissionDate, G.m3Claimed));
		Assert.True(G.m2CurrVal < 100);
		// After the roll, the third mission's kind falls between 1 and 4.
		Assert.InRange(G.m3Num, 1, 4);
		Play.NoExceptions();
	}

	[Fact]
	public void OfflineGoldNeedsAtLeast150Seconds()
	{
		StartOn(Day1);
		Play.Do("quit");
		// The relaunch comes 149 seconds after the quit, so no panel shows.
		Play.Start(dataDir: Play.DataDir, serverNow: "2026-12-13T12:02:29Z");
		Play.Do("run 5");
		Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
		Assert.False(UIManager.Instance.offlineGoldPanel.activeSelf);
		Play.Do("quit");
		// The second relaunch comes 150 seconds after the second quit, so offline time counts from
		// the latest quit and the panel shows 2m 30s.
		Play.Start(dataDir: Play.DataDir, serverNow: "2026-12-13T12:04:59Z");
		Play.Do("run 5");
		Assert.True(UIManager.Instance.offlineGoldPanel.activeSelf);
		Assert.Equal("2m 30s", UIManager.Instance.offlineGoldTime.text);
		Play.NoExceptions();
	}

	[Fact]
	public void LockedSkillNodesAndCommanderClassesAreRefused()
	{
		Play.StartPlayed();
		// One point is enough for the first level of node 0, which leaves the second level
		// unaffordable.
		G.spAmt = 1;
		Play.Do("press TechButton", "run 1", "press SkillTreeSkill1");
		// Node 1 is still locked, so its button title changes and the upgrade is not clickable.
		Assert.Equal("锁 定 ", SkillTreeManager.Instance.buttonTitle.text);
		Assert.Contains("not clickable", Play.Try("press SkillTreeManager.upgButton"));
		// The first node is open, but its second level costs more points than are left.
		Play.Do("press SkillTreeSkill0", "press SkillTreeManager.upgButton");
		Assert.Contains("not clickable", Play.Try("press SkillTreeManager.upgButton"));
		Assert.Equal((0, 0, 1), (G.spAmt, G.treeAll2Lvl, G.treeAll1Lvl));
		Play.Do("press ExitMenuButton");

		Play.Do("press CommanderMenu", "run 1");
		// Class 1 cannot be picked yet. The paid cells show only their mobile purchase button, and
		// their go buttons are hidden.
		Assert.Contains("error:", Play.Try("press SpecialtyCell1/SpecialtyCell.buttonGo"));
		for (int i = 21; i <= 23; i++) {
			SpecialtyCell paid = HeadlessPlayer.Find("SpecialtyCell" + i).GetComponent<SpecialtyCell>();
			Assert.Contains("error:", Play.Try("press SpecialtyCell" + i + "/SpecialtyCell.buttonGo"));
			Assert.Equal((false, true), (paid.buttonGo.activeInHierarchy, paid.iapButtonMobile.activeInHierarchy));
		}
		// Unpaid: the failed panel shows and closes; the class stays locked.
		Play.Do("press SpecialtyCell21/SpecialtyCell.iapButtonMobile", "run 1");
		Assert.True(UIManager.Instance.iapFailed.activeInHierarchy);
		Play.Do("press CloseIapButton");
		Assert.False(UIManager.Instance.iapFailed.activeInHierarchy);
		Assert.False(G.iapCommClass1);
		Assert.False(UIManager.Instance.iapCommClass1.buttonGo.activeInHierarchy);
		Assert.Equal(0, G.commIcon);

		// With purchases succeeding, class 21 is bought and then picked, which sets commIcon to
		// 21.
		StandardPurchasingModule.PurchasesSucceed = true;
		Play.Do("press SpecialtyCell21/SpecialtyCell.iapButtonMobile", "run 1", "press CloseIapButton", "press SpecialtyCell21/SpecialtyCell.buttonGo");
		Assert.Equal(21, G.commIcon);
		Play.NoExceptions();
	}
}
