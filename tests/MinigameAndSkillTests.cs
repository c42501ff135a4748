/*
 * These tests drive a started game through Play.Do command strings, such as presses, runs of a
 * number of seconds and screen dumps, and then read the singletons' fields directly.
 * UndergroundTests plays the underground minigame until the party falls and checks that each aura
 * level raises damage, health and gold by 5%, then checks its cooldown, wave and connection gates.
 * AcademiaTests checks the pages that waves give: new pages against old ones, what survives a
 * restart or a prestige, and the cap of 100 pages per tome. SkillTests uses CastAndWatch to
 * measure a cast skill's damage ticks frame by frame. Every test ends by asserting
 * Play.NoExceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class UndergroundTests
{
	[Fact]
	public void PlayingUntilThePartyFallsPaysAuraLevels()
	{
		Play.StartPlayed();
		GameManager gm = GameManager.Instance;
		TheUnderground ug = TheUnderground.Instance;
		Hero hero = HeroManager.Instance.heroList[0];
		// These baselines are taken before any aura is earned, so the later checks can expect
		// exactly 1 + 0.05 × level times each value.
		double dps = hero.getActDps(hero.baseDps, true), hp = hero.getActMaxHp(hero.baseDps), gold = gm.getActGoldDrop(false, true);
		Play.Do("press TheUnderground.uiButton", "press TheUnderground.playButton", "run 4");
		Assert.True(ug.playingMiniGame);
		string hud = "";
		// The loop allows up to 90 one-second steps for the party to fall. Screen dumps pile up in
		// hud so that wave texts shown during play can still be searched after the minigame ends.
		for (int i = 0; i < 90 && ug.playingMiniGame; i++) {
			hud += Play.Do("run 1", "screen");
		}
		Assert.False(ug.playingMiniGame);
		Assert.Contains("EnemyOverviewMenu.waveDesc: Evil Monsters!", hud);
		Assert.Contains("EnemyOverviewMenu.waveNum: Wave 2", hud);
		Assert.True(ug.endgamePanel.activeInHierarchy);
		Assert.True(ug.rewardDmgAura + ug.rewardHpAura + ug.rewardGoldAura > 0);
		// Equality between the rewards and the GameManager levels means a fresh game starts every
		// aura at zero, and one play pays the whole level.
		Assert.Equal((ug.rewardDmgAura, ug.rewardHpAura, ug.rewardGoldAura), (gm.auraDmgLvl, gm.auraHpLvl, gm.auraGoldLvl));
		Assert.Equal("x" + gm.auraHpLvl, ug.endgameAura2Lvl.text);
		// The tolerance is 0.01% of the value plus 1. Example: at damage aura level 3, the new dps
		// must be 1.15 times the baseline.
		Assert.Equal(dps * (1 + gm.auraDmgLvl * 0.05), hero.getActDps(hero.baseDps, true), dps * 1e-4 + 1);
		Assert.Equal(hp * (1 + gm.auraHpLvl * 0.05), hero.getActMaxHp(hero.baseDps), hp * 1e-4 + 1);
		Assert.Equal(gold * (1 + gm.auraGoldLvl * 0.05), gm.getActGoldDrop(false, true), gold * 1e-4 + 1);

		string table = Play.Do("press TheUndergroundCloseButton", "press InventoryButton", "screen");
		Assert.Contains("MinigamesTable.aura1Lvl: x" + gm.auraDmgLvl, table);
		// The gold aura's amount shows its level times 5, so level 2 reads "+10%".
		Assert.Contains("MinigamesTable.aura3Amt: +" + gm.auraGoldLvl * 5 + "%", table);

		// Again before the cooldown: no play button to click.
		Play.Do("press ExitMenuButton", "press TheUnderground.uiButton");
		Assert.False(ug.playButton.activeSelf);
		Assert.True(ug.replayButton.activeSelf);
		// Play.Try reports pressing a hidden button as text containing "error:" rather than
		// throwing, and no loading may begin.
		Assert.Contains("error:", Play.Try("press TheUnderground.playButton", "run 4"));
		Assert.False(ug.loadingMiniGame || ug.playingMiniGame);
		Play.NoExceptions();
	}

	[Fact]
	public void ReadinessNeedsTheCooldownTheWaveAndTheServer()
	{
		Play.StartPlayed();
		GameManager gm = GameManager.Instance;
		TheUnderground ug = TheUnderground.Instance;

		gm.lastUndergroundTime = Convert.ToString(gm.currServerTime.AddHours(-3));
		gm.gemsAmt = 200;
		Play.Do("press TheUnderground.uiButton");
		Assert.False(ug.playButton.activeSelf);
		Assert.Equal("1小 时 0分 钟 ", ug.uiButtonTimer.text);
		Play.Do("press TheUnderground.replayButton");
		// The replay button costs 150 gems (200 becomes 50) and restores the play button at once.
		Assert.Equal(50, gm.gemsAmt);
		Assert.True(ug.playButton.activeSelf);

		gm.lastUndergroundTime = Convert.ToString(gm.currServerTime.AddHours(-4));
		gm.enemyWaveNum = 1;
		Play.Do("press TheUnderground.uiButton");
		Assert.False(ug.playButton.activeSelf);
		Assert.True(ug.cantPlayButton.activeSelf);
		Assert.StartsWith("Wave 1", ug.cantPlayText.text);

		gm.enemyWaveNum = 2;
		Play.Do("press TheUnderground.uiButton");
		Assert.True(ug.playButton.activeSelf);
		// With the connection flag cleared, the play press is refused and both texts show the
		// not-connected state.
		LoginManager.Instance.isConnectedPlayfab = false;
		Play.Do("press TheUnderground.uiButton");
		Assert.Contains("error:", Play.Try("press TheUnderground.playButton"));
		Assert.Equal("未 连 接 至 服 务 器 ", ug.cantPlayText.text);
		Assert.Equal("N/A", ug.uiButtonTimer.text);
		Assert.False(ug.loadingMiniGame);
		Play.NoExceptions();
	}
}

public class AcademiaTests
{
	static List<Academia> Tomes => AcademiaManager.Instance.listAcademia;

	static string LastNotif()
	{
		// This returns the description text of the newest notification, which the tests use to
		// tell new pages from old ones.
		return NotificationsMenu.Instance.notifList.Last().GetComponent<Notification>().descText.text;
	}

	[Fact]
	public void EveryFifthWaveGivesAPageThatLastsOverQuitAndStart()
	{
		Play.StartPlayed();
		string screens = Play.Do("press HeroMenuButton", "run 1");
		// The loop runs at most 40 rounds, or until the wave passes 10. Play.Try lets the loop go
		// on when a hero cell's button isn't offered yet.
		for (int i = 0; i < 40 && GameManager.Instance.enemyWaveNum <= 10; i++) {
			screens += Play.Try("press HeroCell1/HeroCell.levelButton", "press HeroCell2/HeroCell.employButton", "press HeroCell2/HeroCell.levelButton", "run 10", "screen");
		}
		Assert.Contains("新 的 一 页 ", screens);
		// Waves 5 and 10 each give one new page worth 2 bonus, so the totals are 2 pages and 4
		// bonus.
		Assert.Equal(2, Tomes.Sum(t => t.pagesFound));
		Assert.Equal(4, Tomes.Sum(t => t.totalBonus));
		string[] saved = Tomes.Select(t => t.pagesFound + "/" + t.totalBonus).ToArray();

		Play.Do("quit");
		// Restarting over the same data folder must reload every tome's pages and bonus unchanged.
		Play.Start(dataDir: Play.DataDir);
		Play.Do("run 5");
		Assert.Equal(saved, Tomes.Select(t => t.pagesFound + "/" + t.totalBonus).ToArray());
		Play.NoExceptions();
	}

	[Fact]
	public void NewPagesOldPagesAndTheFiftiethWave()
	{
		Play.Start();
		Play.Login();
		GameManager gm = GameManager.Instance;
		gm.badge23Lvl = 2;

		// Wave 5 on a fresh login gives 1 new page worth 2 bonus. It records wave 5 as the highest
		// and wave 10 as the next claimable.
		AcademiaManager.Instance.getNewAcademiaPages(5);
		Assert.Equal((1, 2), (Tomes.Sum(t => t.pagesFound), Tomes.Sum(t => t.totalBonus)));
		Assert.Contains("新 的 一 页 ", LastNotif());
		Assert.Equal((5, 10), (gm.highestAcademiaWave, gm.nextWaveClaimedAcademia));

		// Claiming the same wave again adds nothing.
		AcademiaManager.Instance.getNewAcademiaPages(5);
		Assert.Equal(1, Tomes.Sum(t => t.pagesFound));

		// With the highest wave raised to 100, wave 10 counts as already passed, so its page is
		// old and adds 1 bonus rather than 2 (bonus goes from 2 to 3).
		gm.highestAcademiaWave = 100;
		AcademiaManager.Instance.getNewAcademiaPages(10);
		Assert.Equal((2, 3), (Tomes.Sum(t => t.pagesFound), Tomes.Sum(t => t.totalBonus)));
		Assert.Contains("旧 的 一 页 ", LastNotif());

		// Wave 50, still below 100, gives 7 old pages: pages go 2 → 9 and bonus 3 → 10.
		AcademiaManager.Instance.getNewAcademiaPages(50);
		Assert.Equal((9, 10), (Tomes.Sum(t => t.pagesFound), Tomes.Sum(t => t.totalBonus)));
		Assert.Contains("7旧 内 容 ", LastNotif());

		// Wave 150 is past the highest wave, so its 7 pages are new at 2 each: bonus goes 10 → 24,
		// and the notification shows "+14%".
		AcademiaManager.Instance.getNewAcademiaPages(150);
		Assert.Equal((16, 24), (Tomes.Sum(t => t.pagesFound), Tomes.Sum(t => t.totalBonus)));
		Assert.Contains("7新 内 容 ", LastNotif());
		Assert.Equal("+14%", NotificationsMenu.Instance.notifList.Last().GetComponent<Notification>().amtText.text);
		Play.NoExceptions();
	}

	[Fact]
	public void AHundredPagesCompleteATomeAndFinishedTomesGetNoMore()
	{
		Play.Start();
		Play.Login();
		foreach (Academia tome in Tomes) {
			tome.pagesFound = 100;
		}
		// Every tome starts full except tome 5, which is two short of 100.
		Tomes[5].pagesFound = 98;

		// The 50th wave's 5 pages: only the 2 that fit are found, and counted.
		AcademiaManager.Instance.getNewAcademiaPages(50);
		// The two new pages give 4. The other tomes' bonus stays at zero (the sum at 165 is also
		// 104), so the other 100 comes from completing this tome.
		Assert.Equal((100, 104), (Tomes[5].pagesFound, Tomes[5].totalBonus));
		// The pages notification is second-to-last because the completion notification follows it.
		Notification pages = NotificationsMenu.Instance.notifList[NotificationsMenu.Instance.notifList.Count - 2].GetComponent<Notification>();
		Assert.Contains("几 页 2新 内 容 ", pages.descText.text);
		Assert.Equal("+4%", pages.amtText.text);
		Assert.Equal("<color=yellow>完 成 </color><color=cyan>智 慧 之 书 .</color>", LastNotif());

		AcademiaManager.Instance.getNewAcademiaPages(55);
		// Six full tomes hold 600 pages, and wave 55 adds no page and no bonus to any of them.
		Assert.Equal(600, Tomes.Sum(t => t.pagesFound));
		Assert.Equal(104, Tomes.Sum(t => t.totalBonus));
		Play.NoExceptions();
	}

	[Fact]
	public void APrestigeKeepsTheTomesAndReopensTheReplayedWaves()
	{
		Play.StartPlayed();
		GameManager.Instance.enemyWaveNum = 121;
		AcademiaManager.Instance.getNewAcademiaPages(120);
		// Claiming wave 120 sets the next claimable wave to 125.
		Assert.Equal(125, GameManager.Instance.nextWaveClaimedAcademia);

		Play.Do("press HeroMenuButton", "run 0.1", "press HeroTable.prestigeButton", "press PartialPrestigeButton", "run 7");
		// After the partial prestige, the next claimable wave drops to 15. The tomes keep the
		// single page and 2 bonus from wave 120.
		Assert.Equal(15, GameManager.Instance.nextWaveClaimedAcademia);
		Assert.Equal((1, 2), (Tomes.Sum(t => t.pagesFound), Tomes.Sum(t => t.totalBonus)));

		GameManager.Instance.enemyWaveNum = 15;
		// Advancing from wave 15 claims a wave below the recorded highest of 120, so its page is
		// old and adds 1 bonus.
		GameManager.Instance.doNextWave();
		Assert.Equal((2, 3), (Tomes.Sum(t => t.pagesFound), Tomes.Sum(t => t.totalBonus)));
		Assert.Contains("旧 的 一 页 ", LastNotif());
		Play.NoExceptions();
	}
}

public class SkillTests
{
	/// <summary>
	/// Hires the hero of this tier as the whole party. When the wave's boss comes, the hero is held
	/// back (pacifist stance) so only its second skill hurts the boss: the hero walks up to the boss,
	/// the player taps it and casts, and while the skill lasts each second must take pct of its health.
	/// Benched instead, the hero's effect ends on that frame.
	/// </summary>
	static void CastAndWatch(int tier, string effectName, double pct, bool aroundHero, bool bench = false)
	{
		Play.StartPlayed();
		Hero hero = HeroManager.Instance.heroList[tier - 1];
		// This much gold lets every hire and level press below succeed.
		GameManager.Instance.goldAmt = 1e40;
		HeroManager.Instance.heroList[tier - 2].level = 1;
		string cell = "HeroCell" + tier + "/HeroCell.";
		// An empty result from Play.Do means every command in the chain ran without reporting
		// anything.
		Assert.Empty(Play.Do("press HeroMenuButton", "run 1", "press " + cell + "employButton", "run 0.1", "press " + cell + "levelButton",
			"press HeroCell1", "press HeroDetailsPanel.tagButton", "press ExitMenuButton", "press ActiveHero0"));
		// Forty-five waves are advanced, then the wave is restarted. The loop that follows waits
		// up to 30 seconds for a boss to appear in the enemy list.
		for (int i = 0; i < 45; i++) {
			GameManager.Instance.doNextWave();
		}
		GameManager.Instance.restartWave();
		Func<Enemy> boss = () => EnemyManager.Instance.enemyList.FirstOrDefault(e => e.isBoss);
		for (int i = 0; i < 60 && boss() == null; i++) {
			Play.Do("run 0.5");
		}
		Enemy foe = boss();
		Play.Do("press SelectedHeroMenu.stanceButton4");
		// The hero is given up to 15 seconds to come within the boss's range plus 0.1.
		for (int i = 0; i < 30 && (foe.transform.position - hero.transform.position).magnitude > foe.range + 0.1f; i++) {
			Play.Do("run 0.5");
		}
		// The player taps the floor at the boss to walk the hero up to it, then taps the boss and casts.
		string tap = FormattableString.Invariant($"mouse {foe.transform.position.x} {foe.transform.position.y}");
		Assert.Empty(Play.Do(tap, "tap Floor", "run 2", tap, "tap " + foe.name, "press SelectedHeroMenu.castButton2", "run 0.1"));
		GameObject effect = HeadlessPlayer.Find(effectName + "(Clone)");
		Assert.NotNull(effect);
		if (bench) {
			// Hero 1 (its details still open) joins so that the caster may leave the party; the
			// caster's effect ends at once.
			Play.Do("press HeroMenuButton", "press HeroDetailsPanel.tagButton", "press HeroCell" + tier, "press HeroDetailsPanel.tagButton");
			Assert.False(hero.isActiveHero);
			HeadlessPlayer.Frame();
			// A destroyed Unity object compares equal to null, so this checks that benching
			// removed the effect.
			Assert.True(effect == null);
			Play.NoExceptions();
			return;
		}

		// One tick's damage is the boss's maximum health times pct, rounded. Example: 123456 ×
		// 0.01 gives 1235.
		double burn = Math.Round(foe.maxHp * pct);
		int ticks = 0, sinceTick = 0;
		// The loop spans the skill's duration less half a second at 30 frames each. Example: a
		// duration of 10 gives 285 frames.
		for (int f = 0; f < (hero.getSkillNums(2, 2) - 0.5f) * 30; f++) {
			Assert.True((foe.transform.position - (aroundHero ? hero.transform.position : effect.transform.position)).magnitude < 1.9f);
			double hp = foe.currHp;
			HeadlessPlayer.Frame();
			// A frame counts as a tick only when the health drop equals the burn exactly, so other
			// damage is not counted.
			ticks += hp - foe.currHp == burn ? 1 : 0;
			sinceTick = hp - foe.currHp == burn ? 0 : sinceTick + 1;
			// No more than 31 frames may pass between ticks, so the burn lands about once a
			// second.
			Assert.InRange(sinceTick, 0, 31);
		}
		// Example: a duration of 10 must give 9 or 10 ticks.
		Assert.InRange(ticks, (int)hero.getSkillNums(2, 2) - 1, (int)hero.getSkillNums(2, 2));
		Assert.True(effect != null);
		// The effect must survive the whole duration and be gone one second later.
		Play.Do("run 1");
		Assert.True(effect == null);
		Play.NoExceptions();
	}

	[Fact]
	public void ToxicFumesPoisonFoesWhereCastThenVanish()
	{
		CastAndWatch(12, "particlesToxicFumes", 0.01, false);
	}

	[Fact]
	public void ToxicFumesEndWhenTheMysticIsBenched()
	{
		CastAndWatch(12, "particlesToxicFumes", 0.01, false, true);
	}

	[Fact]
	public void FireCoatBurnsFoesAroundTheChampionThenVanishes()
	{
		CastAndWatch(15, "particlesFireCoat", 0.01, true);
	}
}
