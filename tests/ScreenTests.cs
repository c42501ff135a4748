/*
 * Drives the game headless through Play and HeadlessPlayer: it presses named buttons, runs frames
 * or seconds, then checks game flags, UI objects and the text the screen command prints. Each test
 * starts the game afresh, most through Play.StartPlayed, and many reach a wanted state by setting
 * GameManager fields directly before pressing. The helpers share one pattern: Shown parses a line
 * of the screen dump, and NextSpawn compares the object list before and after each frame.
 * PressAllToggles and AssertTogglesFlipped press and verify the same eight settings buttons, so
 * one test and the restart test can both use them. Most tests end with Play.NoExceptions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The screen's jobs after the tutorial: settings, music and sound, notifications, menus and tabs,
/// the HUD, the enemy overview, links and panels.
/// </summary>
public class ScreenTests
{
	/// <summary>
	/// Fetches the SettingsManager component from the object of that name; the lookup runs on each
	/// call, so it resolves against whatever scene is loaded at that moment.
	/// </summary>
	static SettingsManager Settings()
	{
		return HeadlessPlayer.Find("SettingsManager").GetComponent<SettingsManager>();
	}

	/// <summary>The text `screen` prints for the first object of that name, or null.</summary>
	static string Shown(string name)
	{
		// Only the first matching line counts, and the colon and space in the prefix keep a longer
		// name from matching. Example: for name UIManager.goldAmtText and the line
		// "UIManager.goldAmtText: 1.23M", Substring skips the name plus two characters and returns
		// "1.23M".
		string line = Play.Do("screen").Split('\n').FirstOrDefault(l => l.StartsWith(name + ": "));
		// Splitting on line feed alone leaves a carriage return on CRLF output, which TrimEnd
		// removes.
		return line == null ? null : line.Substring(name.Length + 2).TrimEnd('\r');
	}

	/// <summary>Plays frame by frame until a new object of that name appears (null if none in time).</summary>
	static GameObject NextSpawn(string name, float seconds)
	{
		// Records the objects that already have the name, so an existing one is not taken for the
		// new spawn.
		HashSet<GameObject> old = new HashSet<GameObject>(HeadlessPlayer.AllObjects().Where(g => g.name == name));
		// The loop bound counts 30 frames per second of play, so 90 seconds allow 2700 frames.
		for (int i = 0; i < seconds * 30; i++) {
			HeadlessPlayer.Frame();
			// Checking after every frame returns the first new object seen, at the earliest frame
			// it exists.
			GameObject made = HeadlessPlayer.AllObjects().FirstOrDefault(g => g.name == name && !old.Contains(g));
			if (made != null) {
				return made;
			}
		}
		return null;
	}

	static void LevelUpFirstHero(int times)
	{
		// Gold is set to ten million before the menu opens, so the level presses below have funds.
		// The run 1 gives the menu a second before its cell is pressed.
		GameManager.Instance.goldAmt = 1e7;
		Play.Do("press HeroMenuButton", "run 1");
		for (int i = 0; i < times; i++) {
			Play.Do("press HeroCell1/HeroCell.levelButton");
		}
		Play.Do("press ExitMenuButton");
	}

	/// <summary>
	/// The eight settings buttons in one space-separated string. PressAllToggles presses each once
	/// in this order, and AssertTogglesFlipped checks the state those single presses leave.
	/// </summary>
	const string AllToggles = "GameSpeedButton ParticlesButton BarsButton CombatTextsButton ScientificButton MusicButton SoundButton SettingsFarmButton";

	static void PressAllToggles()
	{
		Play.Do("press SettingsButton", "run 1");
		// All eight presses go in one Play.Do call, with no run between them.
		Play.Do(AllToggles.Split(' ').Select(t => "press " + t).ToArray());
	}

	/// <summary>
	/// Each check ties a GameManager flag to its check mark. Toggles expected on need both the flag
	/// and the mark, and toggles expected off need neither. Music and sound off must also disable
	/// their AudioSource, the song label must show its fixed no-song text, and the farm toggle must
	/// set isFarmingWave.
	/// </summary>
	static void AssertTogglesFlipped()
	{
		GameManager g = GameManager.Instance;
		SettingsManager s = Settings();
		Assert.True(g.settings2xGameSpeed && s.gameSpeedCheck.activeSelf);
		Assert.False(g.settingsParticleEffects || s.particlesCheck.activeSelf);
		Assert.False(g.settingsHpManaBars || s.barsCheck.activeSelf);
		Assert.False(g.settingsCombatTexts || s.textCheck.activeSelf);
		Assert.True(g.settingScientificNotation && s.scientificCheck.activeSelf);
		Assert.False(g.settingsBgMusic || s.musicCheck.activeSelf || MusicManager.Instance.GetComponent<AudioSource>().enabled);
		Assert.False(g.settingsSoundFx || s.soundCheck.activeSelf || SoundManager.Instance.GetComponent<AudioSource>().enabled);
		Assert.Equal("当 前 进 行 ：  / 无 ", Shown("MusicManager.songNameText"));
		Assert.True(g.isFarmingWave);
	}

	[Fact]
	public void SettingsTogglesFlipTheirFlagsRedrawTheChecksAndTakeEffect()
	{
		Play.StartPlayed();
		GameManager g = GameManager.Instance;
		UIManager ui = UIManager.Instance;
		bool texts = false, particles = false;
		// Ninety frames of default play must first produce at least one damage text and one
		// particle, with both bar parents active. The zero counts later can then be credited to
		// the toggles.
		for (int i = 0; i < 90; i++) {
			HeadlessPlayer.Frame();
			texts |= ui.dmgTextParent.transform.childCount > 0;
			particles |= ui.particlesParent.transform.childCount > 0;
		}
		Assert.True(texts && particles && ui.heroBarsParent.activeSelf && ui.enemyBarsParent.activeSelf);

		// Unbought, 2x speed's purchase button lies over its toggle; unpaid, it fails, and its panel closes.
		Play.Do("press SettingsButton", "run 1");
		// Play.Try is used because this press is expected to be refused; its output carries the
		// "covered by" error.
		Assert.Contains("covered by", Play.Try("press GameSpeedButton"));
		Play.Do("press SettingsManager.gameSpeedIapButtonMobile", "run 1");
		Assert.True(ui.iapFailed.activeSelf);
		Assert.False(g.iap2xGameSpeed);
		Play.Do("press CloseIapButton");
		Assert.False(ui.iapBlackBg.activeSelf || ui.iapFailed.activeSelf);
		Assert.Contains("covered by", Play.Try("press GameSpeedButton"));
		// Bought, it turns 2x speed on and uncovers the toggle, which turns it off.
		UnityEngine.Purchasing.StandardPurchasingModule.PurchasesSucceed = true;
		Play.Do("press SettingsManager.gameSpeedIapButtonMobile", "run 1", "press CloseIapButton");
		Assert.True(g.iap2xGameSpeed && g.settings2xGameSpeed);
		// The purchase already turned 2x speed on, so this press turns it off. PressAllToggles
		// then turns it back on, as AssertTogglesFlipped expects.
		Play.Do("press GameSpeedButton");
		Assert.False(g.settings2xGameSpeed || Settings().gameSpeedCheck.activeSelf);
		PressAllToggles();
		AssertTogglesFlipped();

		// In play: no bars, texts or particles, scientific gold, and a farmed wave never brings its boss.
		g.goldAmt = 2e15;
		Play.Do("press ExitMenuButton");
		int wave = g.enemyWaveNum;
		int kills = g.statEnemiesKilled;
		bool boss = false;
		// Fifty seconds of play with farming on. No second may leave a damage text or particle,
		// and no boss may appear.
		for (int i = 0; i < 50; i++) {
			Play.Do("run 1");
			boss |= EnemyManager.Instance.enemyList.Any(e => e.isBoss);
			Assert.Equal(0, ui.dmgTextParent.transform.childCount);
			Assert.Equal(0, ui.particlesParent.transform.childCount);
		}
		Assert.False(ui.heroBarsParent.activeSelf || ui.enemyBarsParent.activeSelf);
		Assert.Equal("2.00E+15", Shown("UIManager.goldAmtText"));
		// At least ten more kills show that waves kept being fought while the wave number stayed
		// the same.
		Assert.True(g.statEnemiesKilled >= kills + 10);
		Assert.False(boss);
		Assert.Equal(wave, g.enemyWaveNum);

		// Music on plays the song and names it; the next song does the same; sound comes back.
		MusicManager music = MusicManager.Instance;
		// MusicButton turns music back on, because PressAllToggles turned it off.
		Play.Do("press SettingsButton", "run 1", "press MusicButton");
		Assert.True(g.settingsBgMusic && Settings().musicCheck.activeSelf && music.GetComponent<AudioSource>().enabled);
		// lastOneShot on the AudioSource holds the clip that was played, compared by reference
		// with the song at settingsOnSongNum.
		Assert.Same(music.listMusic[g.settingsOnSongNum], music.GetComponent<AudioSource>().lastOneShot);
		Assert.Equal("当 前 进 行 ：  / " + music.listNames[g.settingsOnSongNum], Shown("MusicManager.songNameText"));
		// A second MusicButton press turns music off. NextMusicButton then leaves it on with the
		// following song, as the asserts below require.
		Play.Do("press MusicButton", "press NextMusicButton");
		Assert.True(g.settingsBgMusic && music.GetComponent<AudioSource>().enabled);
		Assert.Equal("当 前 进 行 ：  / " + music.listNames[g.settingsOnSongNum], Shown("MusicManager.songNameText"));
		Play.Do("press SoundButton");
		Assert.True(g.settingsSoundFx && Settings().soundCheck.activeSelf && SoundManager.Instance.GetComponent<AudioSource>().enabled);
		Play.NoExceptions();
	}

	[Fact]
	public void SettingsSurviveQuitAndStart()
	{
		Play.StartPlayed();
		// Owning 2x speed uncovers its toggle, so PressAllToggles can reach it.
		GameManager.Instance.iap2xGameSpeed = true;
		PressAllToggles();
		Play.Do("quit");
		// Starting with the same DataDir reloads what quit saved, so after five seconds the
		// settings must match the pressed state.
		Play.Start(dataDir: Play.DataDir);
		Play.Do("run 5", "press SettingsButton", "run 1");
		AssertTogglesFlipped();
		Assert.True(UIManager.Instance.farmWaveCheck.activeSelf);
		Play.NoExceptions();
	}

	[Fact]
	public void ASongPlaysAtStartAndTheNextFollowsAfterTheClipsLength()
	{
		Play.Start();
		Play.Login();
		MusicManager music = MusicManager.Instance;
		AudioSource source = music.GetComponent<AudioSource>();
		// Right after login the first song is playing. The raw label holds a line break, while the
		// screen dump read by Shown prints it as " / ", hence the two forms.
		Assert.Same(music.listMusic[0], source.lastOneShot);
		Assert.Equal("当 前 进 行 ： \n" + music.listNames[0], music.songNameText.text);

		Play.Tutorial();
		Play.Do("press SettingsButton", "run 1", "press NextMusicButton");
		AudioClip clip = music.listMusic[GameManager.Instance.settingsOnSongNum];
		Assert.Same(clip, source.lastOneShot);
		// Clearing the label lets the test see when a new song is announced.
		music.songNameText.text = string.Empty;
		// One second short of the clip's length the label must still be empty. Two more seconds
		// pass the end, and the next song must then be playing.
		Play.Do("run " + (clip.length - 1));
		Assert.Equal(string.Empty, music.songNameText.text);
		Play.Do("run 2");
		int next = GameManager.Instance.settingsOnSongNum;
		Assert.Same(music.listMusic[next], source.lastOneShot);
		Assert.Equal("当 前 进 行 ：  / " + music.listNames[next], Shown("MusicManager.songNameText"));
		Play.NoExceptions();
	}

	[Theory]
	[InlineData("LinuxPlayer")]
	[InlineData("Android")]
	[InlineData("WebGLPlayer")]
	public void EachPlatformShowsItsSpeedButtonAndOpensLinksItsWay(string platform)
	{
		Play.Start(platform, kongregateUser: "7|Bob|tok");
		Play.Login();
		Play.Tutorial();
		Play.Do("press SettingsButton", "run 1");
		// Only the WebGL run shows the Kongregate purchase button; the other platforms show the
		// mobile one.
		Assert.Equal(platform == "WebGLPlayer", Settings().gameSpeedIapButtonKong.activeSelf);
		Assert.Equal(platform != "WebGLPlayer", Settings().gameSpeedIapButtonMobile.activeSelf);

		Play.Do("press RedditButton", "press FacebookButton", "press TwitterButton", "press DiscordButton");
		string[] urls = { "http://www.reddit.com/r/ExampleGame", "https://www.facebook.com/ExampleGame", "https://twitter.com/ExampleStudio", "https://discord.gg/EXAMPLE" };
		// On WebGL the links go out as page calls beginning with window.open; on other platforms
		// they land in HeadlessPlayer.OpenedUrls.
		List<string> opened = platform == "WebGLPlayer"
			? Kongregate.KongregatePage.Calls.Where(c => c.StartsWith("window.open")).ToList() : HeadlessPlayer.OpenedUrls;
		// The Linux player opens no link, while Android and WebGL open all four in press order.
		Assert.Equal(platform == "LinuxPlayer" ? 0 : 4, opened.Count);
		for (int i = 0; i < opened.Count; i++) {
			Assert.StartsWith(platform == "WebGLPlayer" ? "window.open(\"" + urls[i] : urls[i], opened[i]);
		}
		Play.NoExceptions();
	}

	[Fact]
	public void EveryThirdPrestigeOnAndroidAsksForARatingThatOpensTheStore()
	{
		Play.Start("Android");
		Play.Login();
		Play.Tutorial();
		// With two prestiges already counted, the one made here is the third. Wave 60 is set
		// before prestiging, as in the menus test.
		GameManager.Instance.statPrestiges = 2;
		GameManager.Instance.enemyWaveNum = 60;
		// run 8 lets the prestige finish before the rating panel is checked.
		Play.Do("press HeroMenuButton", "run 1", "press HeroTable.prestigeButton", "press PartialPrestigeButton", "run 8");
		Assert.True(UIManager.Instance.rateMePanel.activeSelf);
		Play.Do("press RateButton");
		Assert.False(UIManager.Instance.rateMePanel.activeSelf);
		Assert.True(GameManager.Instance.hasRatedYet);
		Assert.Equal("market://details?id=YOUR_ANDROID_PACKAGE_NAME", HeadlessPlayer.OpenedUrls.Last());

		// Both panels are forced open so their close buttons can be checked directly.
		UIManager.Instance.rateMePanel.SetActive(true);
		UIManager.Instance.newUpdatePanel.SetActive(true);
		Play.Do("press CloseRateButton", "press CloseUpdateButton");
		Assert.False(UIManager.Instance.rateMePanel.activeSelf || UIManager.Instance.newUpdatePanel.activeSelf);
		Play.NoExceptions();
	}

	[Fact]
	public void GearEvolveAndAcademiaToastsShowAndGoAfterTheirTime()
	{
		Play.StartPlayed();
		LevelUpFirstHero(15);
		Hero hero = HeroManager.Instance.heroList[0];
		// Gear and evolve experience sit one short of their next levels, so the next gains produce
		// the two toasts.
		hero.equipCurrExp = hero.equipNextExp - 1;
		hero.evolveCurrExp = hero.evolveNextExp - 1;
		// The wave under way is finished as the fifth, whose boss brings academia pages.
		GameManager.Instance.enemyWaveNum = 5;
		List<GameObject> toasts = NotificationsMenu.Instance.notifList;
		// Runs for up to 30 seconds, or until two toasts exist.
		for (int i = 0; i < 30 && toasts.Count < 2; i++) {
			Play.Do("run 1");
		}
		string screen = Play.Do("screen");
		Assert.Contains("Notification.descText: <color=cyan>warrior</color>达 到 <color=yellow>进 化 等 级 1!</color>", screen);
		Assert.Contains("Notification.descText: <color=cyan>warrior</color>发 现 并 ", screen);
		GameObject first = toasts[0];
		// The first toast must still exist after 14 seconds and be gone 1.5 seconds later. The
		// null checks rely on Unity's overloaded equality, which is true once the object is
		// destroyed.
		Play.Do("run 14");
		Assert.True(first != null);
		Play.Do("run 1.5");
		Assert.True(first == null);

		// Waits up to 120 seconds for the page toast's text to appear in the screen dump.
		for (int i = 0; i < 120 && !Play.Do("screen").Contains("新 的 一 页 "); i++) {
			Play.Do("run 1");
		}
		Assert.Contains("Notification.descText: <color=yellow>恢 复 </color><color=yellow>新 的 一 页 </color>", Play.Do("screen"));
		// The page's bonus reads +2%, and the wave counter has moved from 5 to 6.
		Assert.Equal("+2%", Shown("Notification.amtText"));
		Assert.Equal(6, GameManager.Instance.enemyWaveNum);
		Play.NoExceptions();
	}

	[Fact]
	public void AtMostThreeToastsStayAndOlderOnesMoveUp()
	{
		Play.StartPlayed();
		NotificationsMenu menu = NotificationsMenu.Instance;
		// Base height for a toast, taken from the equip prefab.
		float y = menu.equipPrefab.transform.localPosition.y;
		for (int i = 0; i < 4; i++) {
			// Four toasts are created in one burst but only three may remain, so the one for index
			// 0 is dropped.
			menu.createNotif(2, "warrior", "剑 " + i, "普 通 ", i, string.Empty, i);
		}
		Play.Do("run 0.1");
		Assert.Equal(3, menu.notifList.Count);
		Assert.Equal(3, menu.notifPanel.transform.childCount);
		for (int i = 0; i < 3; i++) {
			Assert.Contains("剑 " + (i + 1), menu.notifList[i].GetComponent<Notification>().descText.text);
			// Older toasts sit higher: index 0 is 40 above the base, index 1 is 20 above, and the
			// newest sits at the base.
			Assert.Equal(y + 20 * (2 - i), menu.notifList[i].transform.localPosition.y);
		}
		// A page of a known tome shows that tome's icon; the finished tome's bonus is shortened.
		menu.createNotif(3, string.Empty, string.Empty, string.Empty, 0, "毁 灭 之 书 ", 2);
		menu.createNotif(7, string.Empty, string.Empty, string.Empty, 0, "智 慧 之 书 ", 1500);
		Assert.Same(menu.dpsIcon, menu.notifList[1].GetComponent<Notification>().bonusIcon.sprite);
		Assert.Same(menu.bpIcon, menu.notifList[2].GetComponent<Notification>().bonusIcon.sprite);
		// 1500 goes through the number format as 1.50K, which gives +1.50K%.
		Assert.Equal("+1.50K%", menu.notifList[2].GetComponent<Notification>().amtText.text);
		Play.NoExceptions();
	}

	[Fact]
	public void TheMainBadgeFollowsAchievementsMissionsAndQuests()
	{
		Play.StartPlayed();
		GameManager g = GameManager.Instance;
		UIManager ui = UIManager.Instance;
		Assert.False(ui.notifIconMain.activeSelf);

		// An hour's play completes the first achievement; claiming it clears both badges.
		Achievement hour = AchievementManager.Instance.listAch[0];
		// The achievement sits one short of its target, so the next counted amount completes it
		// within the run.
		hour.currAmt = hour.nextAmt - 1;
		Play.Do("run 2");
		Assert.True(ui.notifIconAchievements.activeSelf && ui.notifIconMain.activeSelf);
		Play.Do("press AchievementsButton", "run 1", "press AchievementCell0/AchievementCell.claimButton", "run 0.1");
		Assert.False(ui.notifIconAchievements.activeSelf || ui.notifIconMain.activeSelf);

		// Mission 1 is marked complete and re-checked directly, without being played to
		// completion.
		g.m1CurrVal = g.m1NeedVal;
		g.checkMissionStatus();
		Play.Do("run 0.1");
		Assert.True(ui.notifIconMissions.activeSelf && ui.notifIconMain.activeSelf);
		Play.Do("press MissionsHeaderButton", "press MissionsManager.m1ClaimButton", "run 0.1");
		Assert.False(ui.notifIconMissions.activeSelf || ui.notifIconMain.activeSelf);

		// The first quest is set complete the same way and re-checked.
		g.q1Num = 1;
		g.q1CurrVal = g.q1NeedVal;
		g.checkQuestStatus();
		Play.Do("run 0.1");
		Assert.True(ui.notifIconQuests.activeSelf && ui.notifIconMain.activeSelf);
		Play.NoExceptions();
	}

	[Fact]
	public void MenusOpenFromTheHudAndClose()
	{
		Play.StartPlayed();
		UIManager ui = UIManager.Instance;
		string[] buttons = { "HeroMenuButton", "SettingsButton", "ShopButton", "AchievementsButton", "TechButton", "InventoryButton" };
		GameObject[] menus = { ui.heroMenu, ui.settingsMenu, ui.iapMenu, ui.achMenu, ui.techMenu, ui.invMenu };
		// Each HUD button must open the shared menu with its own page active in the hierarchy, and
		// ExitMenuButton must close both.
		for (int i = 0; i < menus.Length; i++) {
			Play.Do("press " + buttons[i]);
			Assert.True(ui.menu.activeSelf && menus[i].activeInHierarchy);
			Play.Do("press ExitMenuButton");
			Assert.False(ui.menu.activeSelf || menus[i].activeSelf);
		}
		Play.Do("press HeroMenuButton", "run 1");
		Assert.StartsWith("时 间 ： ", Shown("UIManager.prestigeTimeText"));
		Play.Do("press ExitMenuButton");

		GameManager.Instance.enemyWaveNum = 60;
		Play.Do("press HeroMenuButton", "run 1", "press HeroTable.prestigeButton");
		Assert.True(ui.blackbg.activeSelf && ui.prestigePanel.activeSelf);
		// The prestige panel and its black background are closed by pressing the background and
		// then the exit button.
		Play.Do("press UIManager.blackbg", "press ExitMenuButton");
		Assert.False(ui.blackbg.activeSelf || ui.prestigePanel.activeSelf);

		// An unpaid purchase shows the failed panel, which closes.
		Play.Do("press ShopButton", "run 1", "press Gems250", "run 1");
		Assert.True(ui.iapBlackBg.activeSelf && ui.iapFailed.activeSelf);
		Play.Do("press CloseIapButton");
		Assert.False(ui.iapBlackBg.activeSelf || ui.iapFailed.activeSelf || ui.iapPurchasing.activeSelf);
		Play.NoExceptions();
	}

	[Fact]
	public void TabsAndHeaderButtonsOpenTheirMenus()
	{
		Play.StartPlayed();
		UIManager ui = UIManager.Instance;
		Play.Do("press SettingsButton", "run 1", "press heroMenuTab");
		Assert.True(ui.heroMenu.activeSelf);
		Assert.False(ui.settingsMenu.activeSelf);
		Assert.Equal("warrior", Shown("HeroCell.heroName"));
		Play.Do("press achMenuTab", "run 1");
		Assert.True(ui.achMenu.activeSelf);
		Assert.False(ui.heroMenu.activeSelf);

		Play.Do("press MissionsHeaderButton");
		GameObject achievements = HeadlessPlayer.Find("AchievementsPanel");
		GameObject missions = HeadlessPlayer.Find("MissionsManager");
		Assert.True(missions.activeSelf);
		Assert.False(achievements.activeSelf || HeadlessPlayer.Find("LeaderboardsNew").activeSelf);
		// The selected header gets the yellow sprite and the other header gets the green one.
		Assert.Same(ui.button_yellow_full, HeadlessPlayer.Find("MissionsHeaderButton").GetComponent<Image>().sprite);
		Assert.Same(ui.button_green_full, HeadlessPlayer.Find("AchievementsHeaderButton").GetComponent<Image>().sprite);
		Assert.NotNull(Shown("MissionsManager.m1Title"));
		Play.Do("press AchievementsHeaderButton");
		Assert.True(achievements.activeSelf);
		Assert.False(missions.activeSelf);
		Play.Do("press AchCloseButton");
		Assert.False(ui.menu.activeSelf);
		Play.NoExceptions();
	}

	[Fact]
	public void HudTextsFollowTheAmountsAndThePartyTotals()
	{
		Play.StartPlayed();
		GameManager g = GameManager.Instance;
		UIManager ui = UIManager.Instance;
		g.goldAmt = 1234567;
		g.bpAmt = 999;
		g.scrapsAmt = 1000;
		g.spAmt = 45678;
		g.medAmt = 12345;
		g.gemsAmt = 1500;
		Play.Do("run 0.1");
		Assert.Equal("1.23M", Shown("UIManager.goldAmtText"));
		Assert.Equal("1.23M", Shown("UIManager.goldAmtBigText"));
		Assert.Equal("999", Shown("UIManager.bpAmtText"));
		Assert.Equal("1.00K", Shown("UIManager.scrapsAmtText"));
		Assert.Equal("45.68K", Shown("UIManager.spAmtText"));
		Assert.Equal("12,345", Shown("UIManager.medAmtText"));
		Assert.Equal("1,500", Shown("UIManager.gemsAmtText"));

		// Hiring the archer adds its dps and hp to the party's totals.
		string dps = Shown("UIManager.aggHeroDPS");
		Play.Do("press HeroMenuButton", "run 1");
		// The warrior's cell line starts with its number, so the first space-separated word is
		// parsed.
		int warriorDps = int.Parse(Shown("HeroCell.dpsText").Split(' ')[0]);
		int warriorHp = int.Parse(Shown("HeroCell.hpText").Split(' ')[0]);
		// Before hiring, the party's dps text equals the warrior's dps run through the same
		// formatter.
		Assert.Equal(dps, ui.convertNumberFormat(warriorDps.ToString()));
		Play.Do("press HeroCell2/HeroCell.employButton", "run 1");
		string[] cells = Play.Do("screen").Split('\n');
		// With two hero cells, the second dps and hp lines are the archer's, and their value is
		// read from word index 1.
		int archerDps = int.Parse(cells.Where(l => l.StartsWith("HeroCell.dpsText")).ElementAt(1).Split(' ')[1]);
		int archerHp = int.Parse(cells.Where(l => l.StartsWith("HeroCell.hpText")).ElementAt(1).Split(' ')[1]);
		Play.Do("press ExitMenuButton");
		Assert.Equal(ui.convertNumberFormat((warriorDps + archerDps).ToString()), Shown("UIManager.aggHeroDPS"));
		Assert.Equal(ui.convertNumberFormat((warriorHp + archerHp).ToString()), Shown("UIManager.aggHeroHP"));
		Play.NoExceptions();
	}

	[Fact]
	public void NumbersShortenInThousandStepsAndScientificFrom1e15()
	{
		Play.StartPlayed();
		UIManager ui = UIManager.Instance;
		(string, string)[] steps = {
			("0", "0"), ("999", "999"), ("1000", "1.00K"), ("999990", "999.99K"), ("1000000", "1.00M"),
			("1000000000", "1.00B"), ("1000000000000", "1.00T"), ("999990000000000", "999.99T"),
			("1000000000000000", "1.00aa"), ("1000000000000000000", "1.00ab"), ("1" + new string('0', 90), "1.00az"),
			("1" + new string('0', 93), "1.00ba"), ("1" + new string('0', 306), "1.00dt"),
		};
		// Each suffix step is 1000 times the previous one, shown with two decimals. After T the
		// suffixes are two letters: aa at 1e15 and ab at 1e18. The second letter rolls over from
		// az at 1e90 to ba at 1e93, and 1e306 gives dt.
		foreach ((string number, string shown) in steps) {
			Assert.Equal(shown, ui.convertNumberFormat(number));
		}
		// With scientific notation on, values below 1e15 keep the suffix form, and from 1e15 they
		// show as mantissa and exponent: 123e18 gives 1.23E+20.
		GameManager.Instance.settingScientificNotation = true;
		Assert.Equal("999.99T", ui.convertNumberFormat("999990000000000"));
		Assert.Equal("1.00E+15", ui.convertNumberFormat("1000000000000000"));
		Assert.Equal("1.23E+20", ui.convertNumberFormat("123000000000000000000"));
	}

	[Fact]
	public void ThePrestigeTimerShowsSecondsMinutesHoursAndDays()
	{
		Play.StartPlayed();
		Play.Do("press HeroMenuButton");
		Dictionary<int, string> shown = new Dictionary<int, string> {
			{ 59, "59s" }, { 60, "1m 0s" }, { 61, "1m 1s" }, { 3599, "59m 59s" }, { 3600, "1h 0m 0s" }, { 3601, "1h 0m 1s" },
			{ 86399, "23h 59m 59s" }, { 86400, "1d 0h 0m 0s" }, { 86401, "1d 0h 0m 1s" },
		};
		// Only values on either side of a unit boundary are set. The dictionary also holds the
		// values one higher, because the frame may add a second to the timer.
		foreach (int seconds in new[] { 59, 60, 3599, 3600, 86399, 86400 }) {
			GameManager.Instance.statCurrPrestigeTime = seconds;
			HeadlessPlayer.Frame();
			// A frame may end a second of play, which the timer counts.
			Assert.Equal("时 间 ： " + shown[GameManager.Instance.statCurrPrestigeTime], Shown("UIManager.prestigeTimeText"));
		}
	}

	[Fact]
	public void FloatingTextsGoAwayAfterTheirTime()
	{
		Play.StartPlayed();
		LevelUpFirstHero(15);
		// Each floating text kind, paired with its lifetime in seconds.
		foreach ((string name, float life) in new[] { ("DmgText(Clone)", 0.75f), ("CoinDropText(Clone)", 1f), ("CommExpText(Clone)", 1.75f) }) {
			GameObject text = NextSpawn(name, 90);
			Assert.NotNull(text);
			Assert.NotEqual(string.Empty, text.GetComponent<Text>().text);
			Assert.Same(UIManager.Instance.dmgTextParent.transform, text.transform.parent);
			// Checked 0.1 seconds on each side of the lifetime: for 0.75 the runs are 0.65 and
			// then 0.2.
			Play.Do("run " + (life - 0.1f));
			Assert.True(text != null);
			Play.Do("run 0.2");
			Assert.True(text == null);
		}
		Play.NoExceptions();
	}

	[Fact]
	public void TheEnemyOverviewShowsTheWaveItsFoesTheBossAndTheMinigame()
	{
		Play.StartPlayed();
		LevelUpFirstHero(15);
		Play.Do("run 0.1");
		// waveDesc shows the live enemies out of ten.
		Assert.Equal("Wave 2", Shown("EnemyOverviewMenu.waveNum"));
		Assert.Equal(EnemyManager.Instance.enemyList.Count + "/10", Shown("EnemyOverviewMenu.waveDesc"));
		// The hp label is getActEnemyHp(false) rounded to a whole number, then formatted.
		Assert.Equal(UIManager.Instance.convertNumberFormat(GameManager.Instance.getActEnemyHp(false).ToString("0")), Shown("EnemyOverviewMenu.hpText"));
		for (int i = 0; i < 60 && !EnemyManager.Instance.enemyList.Any(e => e.isBoss); i++) {
			Play.Do("run 1");
		}
		// Once a boss is present, it must be the first entry in the enemy list.
		Enemy boss = EnemyManager.Instance.enemyList[0];
		Assert.True(boss.isBoss);
		Assert.Equal("BOSS", Shown("EnemyOverviewMenu.waveDesc"));
		Assert.Equal(UIManager.Instance.convertNumberFormat(boss.dps.ToString("0")), Shown("EnemyOverviewMenu.dpsText"));
		Assert.Equal(UIManager.Instance.convertNumberFormat(boss.maxHp.ToString("0")), Shown("EnemyOverviewMenu.hpText"));

		GameManager.Instance.enemyWaveNum = 60;
		// During the underground minigame, the overview shows the minigame's wave number and its
		// own description.
		Play.Do("press TheUnderground.uiButton", "press TheUnderground.playButton", "run 10");
		Assert.True(TheUnderground.Instance.playingMiniGame);
		Assert.Equal("Wave " + TheUnderground.Instance.onWaveNum, Shown("EnemyOverviewMenu.waveNum"));
		Assert.Equal("Evil Monsters!", Shown("EnemyOverviewMenu.waveDesc"));
		Play.NoExceptions();
	}

	[Fact]
	public void TheFontSwapGivesBoldArialTextsTheBoldFont()
	{
		Play.StartPlayed();
		UIManager ui = UIManager.Instance;
		// fontArialBold is the font held by FontChanger. The big gold text gets it with Bold
		// style, the plain gold text stays Arial, and a newly spawned damage text gets it too.
		Font bold = HeadlessPlayer.Find("FontChanger").GetComponent<FontChanger>().fontArialBold;
		Assert.Same(bold, ui.goldAmtBigText.font);
		Assert.Equal(FontStyle.Bold, ui.goldAmtBigText.fontStyle);
		Assert.Equal("Arial", ui.goldAmtText.font.name);
		Assert.Same(bold, NextSpawn("DmgText(Clone)", 30).GetComponent<Text>().font);
		Play.NoExceptions();
	}
}
