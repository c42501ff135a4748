/*
 * Drives the headless game through Play's text lines (press, run, tap, mouse, key, screen) the way
 * a player would, then checks hero, gold, gear and UI state through the game's singletons. Each
 * test starts a fresh played game, most through StartWithGold, acts, asserts, and ends with
 * Play.NoExceptions. Play.Try is used instead of Do where a line is expected to be refused, and
 * its result carries the refusal text ("not clickable", "not showing"). The "run" lines let game
 * time pass, 0.04 s being longer than one 1/30 s frame, so panels and buttons refresh after a test
 * sets a field directly.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The hero jobs, each as a player does it after the tutorial, then the rules they rest on.
/// </summary>
public class HeroTests
{
	/// <summary>
	/// Each accessor looks its object up again on every use, so it still reaches the live objects
	/// after the game is quit and started again, as in the save test.
	/// </summary>
	static GameManager Gm => GameManager.Instance;
	/// <summary>
	/// Tiers count from 1 and heroList from 0, so H(1) is heroList[0].
	/// </summary>
	static Hero H(int tier) => HeroManager.Instance.heroList[tier - 1];
	static HeroCell Cell(int tier) => HeadlessPlayer.Find("HeroCell" + tier).GetComponent<HeroCell>();
	static HeroDetailsPanel Panel => UIManager.Instance.heroDetailsPanel.GetComponent<HeroDetailsPanel>();
	static SelectedHeroMenu Selected => HeadlessPlayer.Find("SelectedHeroMenu").GetComponent<SelectedHeroMenu>();

	/// <summary>Plays the lines; none may be refused.</summary>
	static string Do(params string[] lines)
	{
		return Play.Do(lines);
	}

	static string Mouse(Component at)
	{
		// Invariant culture keeps the decimal point a point, so x = -1.5 is written "-1.5"
		// whatever the machine's locale.
		return "mouse " + at.transform.position.x.ToString(CultureInfo.InvariantCulture) + " " + at.transform.position.y.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>A new player past the tutorial, the hero menu open, with gold.</summary>
	static void StartWithGold(double gold)
	{
		// Gold is set after the menu opens and a frame is then run, so the hero cells show their
		// buttons for the new amount before anything is pressed.
		Play.StartPlayed();
		Do("press HeroMenuButton", "run 0.1");
		Gm.goldAmt = gold;
		Do("run 0.04");
	}

	static void Hire(int tier)
	{
		// The run comes first so the employ button reflects the gold the test just set.
		Do("run 0.04", "press HeroCell" + tier + "/HeroCell.employButton");
	}

	/// <summary>Hero tier's details, through its cell unless they show already (the cell then closes them).</summary>
	static void Details(int tier)
	{
		// Pressing the cell of the hero already shown would close the panel, as the details test
		// checks, so the press is skipped then.
		if (!UIManager.Instance.heroDetailsPanel.activeSelf || Panel.thisHero != H(tier)) {
			Do("press HeroCell" + tier);
		}
	}

	static void Swap(int tier)
	{
		Details(tier);
		// The tag button toggles the shown hero between the party and the bench.
		Do("press HeroDetailsPanel.tagButton");
	}

	/// <summary>The cost of n levels from cost, each level's cost rounded, and the cost after them.</summary>
	static double Levels(double cost, int n, out double next)
	{
		// Mirrors the 1.12 growth per level, rounding each step: cost 100 and n = 2 give total 100
		// + 112 = 212 and next = Math.Round(125.44) = 125.
		double total = 0;
		for (int i = 0; i < n; i++) {
			total += cost;
			cost = Math.Round(cost * 1.12);
		}
		next = cost;
		return total;
	}

	[Fact]
	public void HiringPaysAndFillsThePartyThenTheBench()
	{
		StartWithGold(1e9);
		for (int t = 2; t <= 6; t++) {
			// Gold and cost are read before the hire so the exact deduction can be checked after
			// it.
			double gold = Gm.goldAmt, cost = H(t).lvlUpCost;
			Hire(t);
			Assert.Equal(gold - cost, Gm.goldAmt);
			Assert.Equal(1, H(t).level);
		}
		// Tier 1 starts in the party, so hires 2 to 5 fill it to five and tier 6 lands on the
		// bench at (0, 30).
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Gm.activeHeroes.Select(h => h.tier));
		Assert.Equal(5, Gm.numAliveHeroes);
		Assert.False(H(6).isActiveHero);
		Assert.Equal(new Vector3(0, 30), H(6).transform.position);
		string screen = Do("run 0.1", "screen");
		// The details panel now shows the last hire, whose tag button is refused because the party
		// is full.
		Assert.Contains("HeroDetailsPanel.heroName: " + H(6).heroName, screen);
		Assert.Contains("HeroDetailsPanel.cantTagDescText: 最 多 5位 英 雄 ", screen);
		Play.NoExceptions();
	}

	[Fact]
	public void LevelButtonPaysAndRaisesAtEachMultiplier()
	{
		StartWithGold(1e9);
		Hero h = H(1);
		// x1, then x10
		foreach (int n in new[] { 1, 10 }) {
			int level = h.level;
			double gold = Gm.goldAmt, dps = h.baseDps, hp = h.getActMaxHp(h.baseDps);
			// The expected cost and next cost are worked out before the press, since the press
			// changes lvlUpCost.
			double cost = Levels(h.lvlUpCost, n, out double next);
			Assert.Contains("HeroCell.levelAmountText: Lvl +" + n, Do("screen"));
			Do("press HeroCell1/HeroCell.levelButton");
			Assert.Equal(level + n, h.level);
			Assert.Equal(gold - cost, Gm.goldAmt);
			Assert.Equal(next, h.lvlUpCost);
			Assert.True(h.baseDps > dps && h.getActMaxHp(h.baseDps) > hp);
			// On the second pass the press moves x10 to x100, whose label "等 级 x100" still
			// contains "等 级 x10", so one check serves both passes.
			Assert.Contains("等 级 x10", Do("press LvlMultButton", "run 0.04", "screen"));
		}
		// max (past x100): as many levels as the gold pays for
		Do("press LvlMultButton");
		Assert.Equal("等 级 x最 大 ", HeroTable.Instance.heroMenuLvlMultText.text);
		// Gold for five levels plus half the sixth: the max multiplier must buy exactly five, and
		// the half left is less than the sixth's cost.
		double five = Levels(h.lvlUpCost, 5, out double sixth);
		Gm.goldAmt = five + sixth / 2;
		Assert.Contains("HeroCell.levelAmountText: Lvl +5", Do("run 0.04", "screen"));
		int before = h.level;
		Do("press HeroCell1/HeroCell.levelButton");
		Assert.Equal(before + 5, h.level);
		Assert.True(Gm.goldAmt < h.lvlUpCost);
		// x100, round to x1 and back
		Do("press LvlMultButton", "press LvlMultButton", "press LvlMultButton");
		// Three presses from max go round through x1 and x10 to x100, which lvlMultID reports as
		// 3.
		Assert.Equal(3, HeroTable.Instance.lvlMultID);
		Gm.goldAmt = 1e9;
		Do("run 0.04");
		Do("press HeroCell1/HeroCell.levelButton");
		// Five levels from max and then one hundred from x100.
		Assert.Equal(before + 105, h.level);
		Assert.Contains("HeroCell.level: 等 级 " + h.level, Do("screen"));
		Play.NoExceptions();
	}

	[Fact]
	public void BuyMaxSpendsOnThePartyThenOnTheOthers()
	{
		StartWithGold(1e15);
		for (int t = 2; t <= 6; t++) {
			Hire(t);
		}
		// Gold is topped up again after the hires so the buy is limited by costs and traits, not
		// by what hiring spent.
		Gm.goldAmt = 1e15;
		Do("press BuyMaxActiveButton");
		foreach (Hero h in Gm.activeHeroes) {
			Assert.True(h.level > 100);
			// Each stops where the gold left can't pay its next level, or at a trait it can't pay.
			Assert.True(h.lvlUpCost > Gm.goldAmt || h.level >= h.nextTraitLvl);
		}
		// Tier 6 sits on the bench, so buying for the party leaves it at level 1.
		Assert.Equal(1, H(6).level);
		// The others: the next hero is hired onto the bench, then the bench levels up.
		Gm.goldAmt = 1e15;
		Do("run 0.04", "press BuyMaxOthersButton");
		Assert.True(H(6).level > 100 && H(7).level > 100);
		Assert.False(H(7).isActiveHero);
		// Only one new hero is hired: tier 8 stays unhired.
		Assert.Equal(0, H(8).level);
		Assert.Equal(5, Gm.activeHeroes.Count);
		Play.NoExceptions();
	}

	[Fact]
	public void TraitAndMasteryComeAtTheirLevels()
	{
		StartWithGold(1e40);
		Hero h = H(1);
		HeroCell c = Cell(1);
		// Two presses go from x1 to x100.
		Do("press LvlMultButton", "press LvlMultButton", "run 0.04");
		Do("press HeroCell1/HeroCell.levelButton");
		// Past level 25 the trait replaces the level button.
		Assert.True(c.traitButton.activeSelf && !c.levelButton.activeSelf);
		// nextTraitTitle indexes the six counts in this order, so taking the trait must raise
		// exactly the count it names.
		int kind = h.nextTraitTitle;
		int[] counts = { h.numTraitDps, h.numTraitHp, h.numTraitMana, h.numTraitCritChance, h.numTraitCritDmg, h.numTraitAttSpeed };
		Do("press HeroCell1/HeroCell.traitButton");
		Assert.Equal(1, h.numTraits);
		Assert.Equal(50, h.nextTraitLvl);
		Assert.Equal(counts[kind] + 1, new[] { h.numTraitDps, h.numTraitHp, h.numTraitMana, h.numTraitCritChance, h.numTraitCritDmg, h.numTraitAttSpeed }[kind]);
		// Refills the gold every turn and takes a trait whenever one is offered, else levels,
		// until the mastery button appears.
		while (!c.masteryButton.activeSelf) {
			Gm.goldAmt = 1e40;
			Do("run 0.04");
			if (c.traitButton.activeSelf) {
				Do("press HeroCell1/HeroCell.traitButton");
			} else {
				Do("press HeroCell1/HeroCell.levelButton");
			}
		}
		Assert.True(h.level >= 500);
		Assert.Equal(550, h.nextTraitLvl);
		double dps = h.getActDps(h.baseDps, true), gold = Gm.goldAmt, cost = h.lvlUpCost;
		// Recovers the level-500 cost by dividing out one 1.12 step, rounded, per level above 500;
		// mastery costs 25 times that.
		for (int i = 0; i < h.level - 500; i++) {
			cost = Math.Round(cost / 1.12);
		}
		Do("press HeroCell1/HeroCell.masteryButton");
		Assert.Equal(gold - cost * 25, Gm.goldAmt);
		Assert.Equal(1, h.numMastery);
		Assert.Equal(1000, h.nextMasteryLvl);
		// Mastery multiplies the DPS by 100; the tolerance is one millionth of the old DPS.
		Assert.Equal(dps * 100, h.getActDps(h.baseDps, true), dps * 1e-6);
		Play.NoExceptions();
	}

	[Fact]
	public void DetailsPanelOpensClosesAndSwapsAHero()
	{
		StartWithGold(1e6);
		Hire(2);
		Do("press HeroCell1");
		Assert.Same(H(1), Panel.thisHero);
		string screen = Do("run 0.04", "screen");
		Assert.Contains("HeroDetailsPanel.heroLevel: 等 级 " + H(1).level + " / 英 雄 #1", screen);
		Assert.Contains("HeroDetailsPanel.tagTitleText: 出 局 ", screen);
		Do("press HeroDetailsPanel.tagButton");
		Assert.False(H(1).isActiveHero);
		// A benched hero is parked at (0, 30), off the field.
		Assert.Equal(new Vector3(0, 30), H(1).transform.position);
		Assert.Equal(new[] { H(2) }, Gm.activeHeroes);
		Assert.Equal(1, Gm.numAliveHeroes);
		Assert.Contains("HeroDetailsPanel.tagTitleText: 加 入 ", Do("run 0.04", "screen"));
		Do("press HeroDetailsPanel.tagButton");
		// A rejoining hero goes to the end of the party list and back onto the field at (-1.5, 5).
		Assert.Equal(new[] { H(2), H(1) }, Gm.activeHeroes);
		Assert.Equal(new Vector3(-1.5f, 5), H(1).transform.position);
		Assert.Equal(2, Gm.numAliveHeroes);
		// The same hero's cell again closes the panel.
		Do("press HeroCell1");
		Assert.False(UIManager.Instance.heroDetailsPanel.activeSelf);
		Assert.True(UIManager.Instance.heroDetailsPanelNone.activeSelf);
		Play.NoExceptions();
	}

	[Fact]
	public void GearSlotsShowUpgradeWithScrapsAndReforgeAtLevel100()
	{
		StartWithGold(100);
		Hero h = H(1);
		// Shield power and rarity are set before the panel opens so its texts are built from them.
		h.shieldPower = 30;
		h.shieldRarity = 2;
		Gm.scrapsAmt = 1000;
		Details(1);
		// The slot button names and their titles are in the same order, so names[i - 1] is the
		// title for slots[i - 1].
		string[] slots = "weapon knife bracers gauntlets shield cloak boots belt necklace ring".Split(' ');
		string[] names = { "主 武 器 ", "服 务 器 ", "护 腕 ", "臂 铠 ", "护 盾 ", "斗 篷 ", "靴 子 ", "皮 带 ", "项 链 ", "指 环 " };
		for (int i = 1; i <= 10; i++) {
			Do("press HeroDetailsPanel." + slots[i - 1]);
			Assert.True(Panel.selectedPanel.activeSelf && !Panel.overviewPanel.activeSelf);
			Assert.Equal(names[i - 1], Panel.selectedTitleText.text);
		}
		// Pressing the slot already selected, the ring, goes back to the overview.
		Do("press HeroDetailsPanel.ring");
		Assert.True(Panel.overviewPanel.activeSelf && !Panel.selectedPanel.activeSelf);
		Assert.Contains("血 量 ： +750%", Panel.overviewText2.text);
		Do("press HeroDetailsPanel.shield");
		Assert.Equal("（ 罕 见 ） ", Panel.selectedRarityText.text);
		Assert.Equal("1", Panel.upgradeButtonCost.text);
		Do("press HeroDetailsPanel.upgradeButton");
		// A level costs 1 scrap here: 1000 - 1 = 999, and power rises by one.
		Assert.Equal((1, 31, 999), (h.shieldLevel, h.shieldPower, Gm.scrapsAmt));
		// From level 99 the next level costs double, then the slot reforges.
		h.shieldLevel = 99;
		// The first press closes the shield slot and the second reopens it, so the panel reads the
		// level just set to 99.
		Do("press HeroDetailsPanel.shield", "press HeroDetailsPanel.shield");
		Assert.Equal("200", Panel.upgradeButtonCost.text);
		Do("press HeroDetailsPanel.upgradeButton");
		// 999 - 200 = 799; at level 100 the upgrade button gives way to reforging.
		Assert.Equal((100, 32, 799), (h.shieldLevel, h.shieldPower, Gm.scrapsAmt));
		Assert.False(Panel.upgradeButton.activeSelf);
		Assert.Equal("500", Panel.reforgeButtonCost.text);
		Do("press HeroDetailsPanel.reforgeButton");
		// Reforge costs 500: 799 - 500 = 299.
		Assert.Equal(299, Gm.scrapsAmt);
		Assert.Equal(1, h.shieldRefLvl);
		Assert.True(h.shieldRefAmt > 0);
		// Length - 1 counts the line breaks, two after one reforge.
		Assert.Equal(2, Panel.selectedStatsText.text.Split('\n').Length - 1);
		Assert.Equal("600", Panel.reforgeButtonCost.text);
		Play.NoExceptions();
	}

	[Fact]
	public void KillsExperienceDropsGearAndEvolvesWithNotices()
	{
		StartWithGold(1e6);
		// One press moves to x10, so the level button buys ten levels.
		Do("press LvlMultButton", "run 0.04");
		Do("press HeroCell1/HeroCell.levelButton");
		Hero h = H(1);
		// Both counters start one short of their threshold, so the next kill that gives experience
		// reaches both.
		h.equipCurrExp = h.equipNextExp - 1;
		h.evolveCurrExp = h.evolveNextExp - 1;
		// Up to 60 s of play, stopping as soon as the hero evolves.
		for (int i = 0; i < 60 && h.evolveLvl == 0; i++) {
			Do("run 1");
		}
		Assert.Equal((1, 2.5f, 4550), (h.evolveLvl, h.evolveEffect, h.evolveNextExp));
		Assert.Equal((2, 225), (h.equipOnTier, h.equipNextExp));
		Assert.True(h.wepPower + h.knifePower + h.bracersPower + h.gauntletsPower + h.shieldPower + h.cloakPower
			+ h.bootsPower + h.beltPower + h.necklacePower + h.ringPower > 0);
		string screen = Do("screen");
		Assert.Contains("达 到 <color=yellow>进 化 等 级 1!</color>", screen);
		Assert.Contains("Notification.amtText: +250%", screen);
		Assert.Contains("发 现 并 <color=yellow>留 下 了 </color>", screen);
		Play.NoExceptions();
	}

	[Fact]
	public void StancesAndAutocastSetFromEveryPanel()
	{
		StartWithGold(100);
		Hero h = H(1);
		// Buttons count from 1 and battleStyle from 0: stanceButton3 gives 2, StyleButton2 gives
		// 1, StanceButton4 gives 3.
		Do("press ActiveHero0", "run 0.04", "press SelectedHeroMenu.stanceButton3");
		Assert.Equal(2, h.battleStyle);
		Do("press StyleButton2");
		Assert.Equal(1, h.battleStyle);
		Assert.True(HeadlessPlayer.Find("CombatStylePanel").GetComponent<CombatStylePanel>().check2.activeSelf);
		Details(1);
		Do("press StanceButton4");
		Assert.Equal(3, h.battleStyle);
		Assert.True(Panel.stance4Check.activeSelf && !Panel.stance2Check.activeSelf);
		Do("press Skill2AutoButton");
		Assert.Equal(2, h.activeSkillAutocastNum);
		Assert.True(Panel.skill2AutoCheck.activeSelf);
		// Pressing the autocast of the skill already set clears it to 0.
		Do("press AutocastButton2");
		Assert.Equal(0, h.activeSkillAutocastNum);
		Do("press AutocastButton1");
		Assert.True(Selected.autocastCheckImage1.activeSelf);
		// Autocast casts once skill 1 is ready and paid for; the pacifist stays put.
		h.activeSkill1CooldownTimer = 0;
		h.currMana = 10;
		Vector3 place = h.transform.position;
		Do("run 1");
		// Skill 1 costs 6 mana, the cost shown in the cast test: 10 - 6 = 4.
		Assert.Equal(4, h.currMana);
		Assert.True(h.activeSkill1CooldownTimer > 0);
		Assert.Equal(place, h.transform.position);
		Play.NoExceptions();
	}

	[Fact]
	public void CastPaysManaStartsTheCooldownAndHeals()
	{
		StartWithGold(100);
		Hero h = H(1);
		// The max is read before the hero is selected; hp is set to 10% of it after, so the frame
		// run cannot change it.
		double max = h.getActMaxHp(h.baseDps);
		h.activeSkill1CooldownTimer = 0;
		h.currMana = 10;
		Do("press ActiveHero0", "run 0.04");
		h.currHp = Math.Round(max * 0.1);
		Assert.Equal("6", Selected.castButtonCost1.text);
		Do("press SelectedHeroMenu.castButton1");
		Assert.Equal(4, h.currMana);
		Assert.Equal(h.getActSkillCooldown(), h.activeSkill1CooldownTimer);
		// The cast heals half the max onto the 10% left; precision 1 compares to one decimal
		// place.
		Assert.Equal(Math.Round(max * 0.1) + max * 0.5, h.currHp, 1);
		string screen = Do("run 0.04", "screen");
		// While cooling down the cast cost is hidden and the cooldown text shows in its place.
		Assert.Contains("SelectedHeroMenu.cantCastDesc1: 冷 却 ", screen);
		Assert.DoesNotContain("SelectedHeroMenu.castButtonCost1", screen);
		Play.NoExceptions();
	}

	[Fact]
	public void KeysCastOnTheBrowser()
	{
		// The browser platform labels the cast button with its key, and the Alpha1 key casts skill
		// 1.
		Play.Start("WebGLPlayer", kongregateUser: "7|kim|token");
		Play.Login();
		Play.Tutorial();
		Hero h = H(1);
		h.activeSkill1CooldownTimer = 0;
		h.currMana = 10;
		Do("mouse 0 0", "tap Hero1", "run 0.04");
		Assert.Equal("Cast (1)", Selected.castButton1Text.text);
		Do("key Alpha1", "run 0.04");
		Assert.Equal(4, h.currMana);
		Assert.True(h.activeSkill1CooldownTimer > 0);
		Play.NoExceptions();
	}

	[Fact]
	public void InstantSkillsLandByTier()
	{
		StartWithGold(1e200);
		for (int t = 2; t <= 32; t++) {
			Hire(t);
		}
		// Each tag press toggles: 3, 4 and 5 leave the party and 8, 13 and 32 take their places,
		// in that order at its end.
		foreach (int t in new[] { 3, 4, 5, 8, 13, 32 }) {
			Swap(t);
		}
		Assert.Equal(new[] { 1, 2, 8, 13, 32 }, Gm.activeHeroes.Select(x => x.tier));
		foreach (Hero x in Gm.activeHeroes) {
			// Style 3 is the one under which the hero stayed put in the stance test, and full mana
			// lets each cast be paid.
			x.battleStyle = 3;
			x.currMana = x.getActMaxMana();
		}
		// Waits up to 60 s for two foes in the game area.
		for (int i = 0; i < 60 && EnemyManager.Instance.enemyList.Count(e => e.isInGameArea) < 2; i++) {
			Do("run 1");
		}
		Enemy[] foes = EnemyManager.Instance.enemyList.Where(e => e.isInGameArea).Take(2).ToArray();
		for (int i = 0; i < 2; i++) {
			foes[i].name = "Foe" + i;
			// A huge hp keeps both alive, so any hit shows as a drop below 1e12.
			foes[i].currHp = foes[i].maxHp = 1e12;
		}
		// Fire bomb: foes within 2 of the warrior.
		foes[0].transform.position = H(1).transform.position + new Vector3(1, 0);
		foes[1].transform.position = H(1).transform.position + new Vector3(4, 0);
		Do("press ActiveHero0", "run 0.04", "press SelectedHeroMenu.castButton2");
		Assert.True(foes[0].currHp < 1e12);
		Assert.Equal(1e12, foes[1].currHp);
		// Lightning: around the archer's tapped foe.
		foes[1].transform.position = foes[0].transform.position + new Vector3(1, 0);
		double hp0 = foes[0].currHp, hp1 = foes[1].currHp;
		// The archer, slot 1, takes the tapped foe as its target; the lightning then also hits foe
		// 1, set 1 away from it.
		Do("press ActiveHero1", "run 0.04", Mouse(foes[0]), "tap Foe0");
		Assert.Same(foes[0], H(2).targetEnemy);
		Do("press SelectedHeroMenu.castButton2");
		Assert.True(foes[0].currHp < hp0 && foes[1].currHp < hp1);
		// Stun: foes within 2 of the rogue.
		foes[0].transform.position = H(8).transform.position + new Vector3(1, 0);
		Do("press ActiveHero2", "run 0.04", "press SelectedHeroMenu.castButton2");
		Assert.True(foes[0].isStunned);
		// Revive: the fallen at 35%.
		H(1).takeDamage(1e300);
		Assert.Equal(4, Gm.numAliveHeroes);
		Do("press ActiveHero3", "run 0.04", "press SelectedHeroMenu.castButton2");
		// The revive restores 35% of max hp, rounded.
		Assert.Equal(Math.Round(H(1).getActMaxHp(H(1).baseDps) * 0.35f), H(1).currHp);
		Assert.Equal(5, Gm.numAliveHeroes);
		// Mana refill: the others get half their max.
		foreach (Hero x in Gm.activeHeroes) {
			x.currMana = 0;
		}
		// The caster's 30 mana pays for the refill and leaves it at 0.
		H(32).currMana = 30;
		Do("press ActiveHero4", "run 0.04", "press SelectedHeroMenu.castButton2");
		foreach (Hero x in Gm.activeHeroes.Where(x => x.tier != 32)) {
			Assert.Equal(x.getActMaxMana() / 2, x.currMana);
		}
		Assert.Equal(0, H(32).currMana);
		Play.NoExceptions();
	}

	[Fact]
	public void TapsSelectMoveAndTargetAndPortraitsFollowTheParty()
	{
		StartWithGold(1e6);
		Hire(2);
		Do("press ExitMenuButton", "mouse 0 0", "tap Hero1", "run 0.04");
		Assert.Same(H(1), Gm.selectedHero);
		Assert.Contains("SelectedHeroMenu.nameText: " + H(1).heroName, Do("screen"));
		// Tapping the floor with a hero selected sends that hero to the tapped point.
		Do("mouse -3 4", "tap Floor");
		Assert.True(H(1).clickedToMove);
		Assert.Equal(new Vector3(-3, 4), H(1).targetPosition);
		// Walks for up to 10 s; the hero counts as arrived within 0.7 of the point.
		for (int i = 0; i < 100 && H(1).clickedToMove; i++) {
			Do("run 0.1");
		}
		Assert.True((H(1).transform.position - new Vector3(-3, 4)).magnitude < 0.7f);
		for (int i = 0; i < 60 && !EnemyManager.Instance.enemyList.Any(e => e.isInGameArea && e.currHp > 0); i++) {
			Do("run 1");
		}
		Enemy foe = EnemyManager.Instance.enemyList.First(e => e.isInGameArea && e.currHp > 0);
		foe.name = "Foe";
		Do(Mouse(foe), "tap Foe");
		Assert.Same(foe, H(1).targetEnemy);
		ActiveHero slot1 = HeadlessPlayer.Find("ActiveHero1").GetComponent<ActiveHero>();
		Assert.Same(H(2), slot1.thisHero);
		// Portraits follow the party order, and heroIcons is indexed by tier - 1.
		Assert.Equal(UIManager.Instance.heroIcons[1], slot1.icon.sprite);
		Do("press ActiveHero1", "run 0.04");
		Assert.Same(H(2), Gm.selectedHero);
		Play.NoExceptions();
	}

	[Fact]
	public void APlayedSaveKeepsThePartyTheBenchAndTheGear()
	{
		StartWithGold(1e9);
		for (int t = 2; t <= 6; t++) {
			Hire(t);
		}
		// Tier 1 leaves and tier 6 joins at the end, giving the party 2 to 6 and leaving tier 6's
		// details open.
		Swap(1);
		Swap(6);
		// On tier 6's panel: stance button 3 gives battleStyle 2 and autocast takes skill 1,
		// checked after reload.
		Do("press StanceButton3", "press Skill1AutoButton");
		H(6).ringPower = 40;
		// Quitting writes the saved state; starting again with the same data folder reads it back.
		HeadlessPlayer.Quit();
		Play.Start(dataDir: Play.DataDir);
		Play.Login();
		Assert.Equal(new[] { 2, 3, 4, 5, 6 }, Gm.activeHeroes.Select(h => h.tier));
		Assert.Equal((1, 2, 1, 40), (H(6).level, H(6).battleStyle, H(6).activeSkillAutocastNum, H(6).ringPower));
		Assert.False(H(1).isActiveHero);
		Assert.Equal(new Vector3(0, 30), H(1).transform.position);
		// Jobs go on in the played game: level up the benched warrior.
		Gm.goldAmt = 1e9;
		Do("press HeroMenuButton", "run 0.1");
		int level = H(1).level;
		Do("press HeroCell1/HeroCell.levelButton");
		Assert.Equal(level + 1, H(1).level);
		Play.NoExceptions();
	}

	// ---- The rules the jobs rest on ----

	[Fact]
	public void CostsFollowTheTierTheWaveAndTheDiscount()
	{
		StartWithGold(150);
		// Hiring costs compound by tier; a cell can't hire what the gold doesn't cover.
		Assert.Equal(new double[] { 200, 2000, 24000, 360000, 9000000 }, new[] { 2, 3, 4, 5, 6 }.Select(t => H(t).lvlUpCost));
		// 150 gold can't pay the 200 hire, so the press is refused and nothing changes.
		Assert.Contains("not clickable", Play.Try("press HeroCell2/HeroCell.employButton"));
		Assert.Equal((150d, 0), (Gm.goldAmt, H(2).level));
		Gm.goldAmt = 1e6;
		Hire(2);
		// Past wave 500 a level costs 12.25% more than the one before; tech 21 takes 2% a level off.
		Gm.enemyWaveNum = 501;
		Gm.tech21Lvl = 5;
		Gm.goldAmt = 2e6;
		Do("run 0.04");
		double gold = Gm.goldAmt, cost = H(2).lvlUpCost;
		Do("press HeroCell2/HeroCell.levelButton");
		// Tech 21 at level 5 takes 5 × 0.02 = 10% off, so 90% of the cost is paid, rounded.
		Assert.Equal(gold - Math.Round(cost * (1 - 5 * 0.02f)), Gm.goldAmt);
		Assert.Equal(Math.Round(cost * 1.1225), H(2).lvlUpCost);
		Play.NoExceptions();
	}

	[Fact]
	public void TraitsCostFiveLevelsCountedBackAndComeFurtherApart()
	{
		StartWithGold(1e12);
		Hero h = H(1);
		HeroCell c = Cell(1);
		Do("press LvlMultButton");
		// The gaps grow by 25 each time (25, 50, 75, 100), so after 275 the next trait level is
		// 400.
		int[] thresholds = { 25, 50, 100, 175, 275 };
		foreach (int threshold in thresholds) {
			Assert.Equal(threshold, h.nextTraitLvl);
			while (!c.traitButton.activeSelf) {
				Gm.goldAmt = 1e30;
				Do("run 0.04");
				Do("press HeroCell1/HeroCell.levelButton");
			}
			double cost = h.lvlUpCost;
			// The trait's price is five times the cost of the threshold level, recovered by
			// dividing one 1.12 step, rounded, per level past it.
			for (int i = 0; i < h.level - threshold; i++) {
				cost = Math.Round(cost / 1.12);
			}
			Gm.goldAmt = 1e30;
			Do("run 0.04");
			// The expected text goes through the game's own number formatting.
			Assert.Equal(UIManager.Instance.convertNumberFormat((cost * 5).ToString("0")), c.traitCostText.text);
			double gold = Gm.goldAmt;
			Do("press HeroCell1/HeroCell.traitButton");
			Assert.Equal(gold - cost * 5, Gm.goldAmt);
		}
		Assert.Equal(400, h.nextTraitLvl);
		Play.NoExceptions();
	}

	[Fact]
	public void ThePartyHoldsOneToFiveAndKeepsALivingHero()
	{
		StartWithGold(1e9);
		// The only hero can't leave.
		Details(1);
		// The only hero has no tag button, as the party can't be empty.
		Assert.False(Panel.tagButton.activeSelf);
		Assert.Equal("只 显 示 活 跃 英 雄 ", Panel.cantTagDescText.text);
		for (int t = 2; t <= 6; t++) {
			Hire(t);
		}
		// A sixth can't join.
		Assert.False(Panel.tagButton.activeSelf);
		Assert.Equal("最 多 5位 英 雄 ", Panel.cantTagDescText.text);
		// The last living hero can't leave; a fallen one can, and the living count stays right.
		foreach (int t in new[] { 2, 3, 4, 5 }) {
			H(t).takeDamage(1e300);
		}
		Assert.Equal(1, Gm.numAliveHeroes);
		Details(1);
		// With four of five fallen the one living hero can't leave.
		Assert.Equal("只 显 示 未 死 亡 英 雄 ", Panel.cantTagDescText.text);
		Do("press ActiveHero1", "run 0.04");
		// The selected hero, tier 2, is fallen and may leave; leaving also clears the selection.
		Swap(2);
		Assert.Equal(1, Gm.numAliveHeroes);
		Assert.Null(Gm.selectedHero);
		// Tier 6 joins alive, raising the living count to 2 and the party back to 5.
		Swap(6);
		Assert.Equal(2, Gm.numAliveHeroes);
		Assert.Equal(5, Gm.activeHeroes.Count);
		Play.NoExceptions();
	}

	[Fact]
	public void NewGearIsKeptWhenStrongerElseSoldForScraps()
	{
		StartWithGold(100);
		Hero h = H(1);
		// Empty slots keep whatever drops, and an empty slot sells for nothing.
		EquipmentManager.Instance.getNewEquip(h);
		int[] powers = { h.wepPower, h.knifePower, h.bracersPower, h.gauntletsPower, h.shieldPower, h.cloakPower, h.bootsPower, h.beltPower, h.necklacePower, h.ringPower };
		Assert.Equal(1, powers.Count(p => p > 0));
		Assert.Equal(0, Gm.scrapsAmt);
		Assert.Contains("留 下 了 ", NotificationsMenu.Instance.notifList.Last().GetComponent<Notification>().descText.text);
		// Stronger gear everywhere: the drop is sold, for its rarity at tier 2 power.
		h.wepPower = h.knifePower = h.bracersPower = h.gauntletsPower = h.shieldPower = h.cloakPower = h.bootsPower
			= h.beltPower = h.necklacePower = h.ringPower = 1000;
		EquipmentManager.Instance.getNewEquip(h);
		// The drop is weaker than every slot, so it is sold for 1 to 6 scraps and no slot changes.
		Assert.InRange(Gm.scrapsAmt, 1, 6);
		Assert.Equal(1000, new[] { h.wepPower, h.knifePower, h.bracersPower, h.gauntletsPower, h.shieldPower, h.cloakPower, h.bootsPower, h.beltPower, h.necklacePower, h.ringPower }.Max());
		Assert.Equal(1000, new[] { h.wepPower, h.knifePower, h.bracersPower, h.gauntletsPower, h.shieldPower, h.cloakPower, h.bootsPower, h.beltPower, h.necklacePower, h.ringPower }.Min());
		Notification sold = NotificationsMenu.Instance.notifList.Last().GetComponent<Notification>();
		Assert.Contains("卖 出 了 ", sold.descText.text);
		Assert.Equal("+" + Gm.scrapsAmt, sold.amtText.text);
		// Gear without power can't be upgraded; reforging costs 100 more each time, up to 2500.
		h.cloakPower = 0;
		Gm.scrapsAmt = 5000;
		Details(1);
		Do("press HeroDetailsPanel.cloak");
		Assert.Contains("not clickable", Play.Try("press HeroDetailsPanel.upgradeButton"));
		Assert.Equal("N/A", Panel.upgradeButtonCost.text);
		// At reforge level 25 the rise of 100 each time would give 500 + 2500 = 3000; the cost
		// stops at 2500.
		h.ringLevel = 100;
		h.ringRefLvl = 25;
		Do("press HeroDetailsPanel.ring");
		Assert.Equal("2500", Panel.reforgeButtonCost.text);
		Play.NoExceptions();
	}

	[Fact]
	public void ACastIsRefusedWithoutManaWhileCoolingOrWhenFallen()
	{
		StartWithGold(100);
		Hero h = H(1);
		// Full mana stops the regen clock, so none comes back while the test runs. (The tutorial's
		// pause held the cooldown of its cast.)
		h.activeSkill1CooldownTimer = 0;
		h.currMana = 10;
		Do("press ActiveHero0", "run 0.04");
		// 5 mana is under the cost of 6.
		h.currMana = 5;
		Do("run 0.04");
		Assert.Contains("not clickable", Play.Try("press SelectedHeroMenu.castButton1"));
		Assert.Equal(5, h.currMana);
		// Autocast waits for the mana too.
		Do("press AutocastButton1", "run 0.5");
		// With autocast on and too little mana, neither the mana nor the cooldown moves.
		Assert.Equal((5, 0f), (h.currMana, h.activeSkill1CooldownTimer));
		h.currMana = 10;
		Do("run 0.04");
		Assert.Equal(4, h.currMana);
		// Cooling down, the cast button gives way to the timer.
		h.currMana = 10;
		// The second press turns autocast off again, so the refilled mana is not spent before the
		// fallen check.
		Do("press AutocastButton1", "run 0.04");
		Assert.False(Selected.castButton1.activeSelf);
		Assert.Contains("not showing", Play.Try("press SelectedHeroMenu.castButton1"));
		// Fallen, with mana and no cooldown, nothing casts.
		h.activeSkill1CooldownTimer = 0;
		h.takeDamage(1e300);
		Do("run 0.04");
		Assert.Contains("SelectedHeroMenu.hpText: 死 亡 ", Do("screen"));
		Assert.Contains("not clickable", Play.Try("press SelectedHeroMenu.castButton1"));
		// The refused cast leaves the mana at 10.
		Assert.Equal(10, h.currMana);
		Play.NoExceptions();
	}

	[Fact]
	public void AFoeDiesOnceThoughHitAgainBeforeItsBodyGoes()
	{
		StartWithGold(100);
		// Waits up to 60 s for a living foe that is not a boss.
		for (int i = 0; i < 60 && !EnemyManager.Instance.enemyList.Any(e => e.isInGameArea && e.currHp > 0 && !e.isBoss); i++) {
			Do("run 1");
		}
		Enemy foe = EnemyManager.Instance.enemyList.First(e => e.isInGameArea && e.currHp > 0 && !e.isBoss);
		int kills = Gm.statEnemiesKilled;
		foe.takeDamage(foe.currHp, H(1), false);
		// Experience is read after the kill, so only the second hit is measured.
		int exp = H(1).evolveCurrExp;
		// A second arrow or tick lands on the body before it is destroyed.
		foe.takeDamage(1, H(1), false);
		Assert.Equal((kills + 1, exp), (Gm.statEnemiesKilled, H(1).evolveCurrExp));
		Play.NoExceptions();
	}
}
