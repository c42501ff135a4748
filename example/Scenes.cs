/*
 * Builds IntroScene and GameScene in code as object trees. Register passes each build method to
 * HeadlessPlayer under its scene name, and each build starts by emptying Covers. A build adds
 * GameObjects and components with Add and Child, and fills inspector fields by reflection through
 * Obj, which makes a field's object the first time it is asked for and returns that same object
 * afterwards. Click wires each Button to a game handler. Put and Nest move objects under their
 * panels, so hiding a panel hides what it holds. Over records cover pairs in Covers, which
 * Commands.Reach checks before it presses a Button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// IntroScene and GameScene as their scene files hold them: the objects, components and inspector
/// values the code reads. The engine's blank placeholders stand in for the art; everything starts
/// as a player finds it at launch (menus, overlays and popups closed, the HUD showing).
/// </summary>
public static class Scenes
{
	/// <summary>
	/// What lies over what in the scenes' layout: while a cover shows, the controls below `under`
	/// (but not on the cover itself) cannot be clicked.
	/// </summary>
	public static readonly List<(GameObject cover, GameObject under)> Covers = new List<(GameObject, GameObject)>();

	/// <summary>
	/// Program.Launch calls this before it loads IntroScene, so both builders are handed over
	/// before any scene is loaded.
	/// </summary>
	public static void Register()
	{
		HeadlessPlayer.RegisterScene("IntroScene", BuildIntro);
		HeadlessPlayer.RegisterScene("GameScene", BuildGame);
	}

	/// <summary>
	/// Builds the login screen: the consent panel and its buttons, wired to LoginManager's
	/// handlers.
	/// </summary>
	static void BuildIntro()
	{
		// Empties the cover list so that Commands.Reach checks only this scene's pairs and none
		// left from GameScene.
		Covers.Clear();
		Add<DataManager>("DataManager");
		LoginManager login = Add<LoginManager>("LoginManager");
		// Each name is a LoginManager field; Hide makes the field's object under LoginManager if
		// the field is still unset, then deactivates it. The names must be separated by single
		// spaces, because each piece is looked up as a field name.
		Hide(login, "blackBg kongGuestPanel playfabPanel dataGDPRPanel checkImage");
		// The consent panel: the box, and the agree button with agreeButtonNo over it while unticked.
		GameObject consent = Obj(login, "dataGDPRPanel");
		// Click returns the checkbox's Button, and Put moves checkImage under that object and
		// returns it, so the tick shows and hides with the checkbox.
		Put(login, Click(Child("AgreeCheckbox", consent), login.clickedAgreeCheckbox).gameObject, "checkImage");
		// Records agreeButtonNo as a cover over AgreeButton: while agreeButtonNo is active in the
		// hierarchy, Reach refuses AgreeButton. AgreeButton counts as below itself, because Below
		// starts its walk at the object.
		Over(Obj(login, "agreeButtonNo"), Click(Child("AgreeButton", consent), login.clickedPoliciesAgree).gameObject);
		// With agreeButtonNo under the consent panel, a hidden panel also hides the cover, so the
		// cover cannot refuse anything while the panel is closed.
		Nest(login, "dataGDPRPanel", "agreeButtonNo");
		Click(Child("EulaButton", consent), login.clickedViewEULA);
		Click(Child("PoliciesButton", consent), login.clickedViewPolicies);
		Add<IntroManager>("IntroManager");
	}

	// Hero.loadData's tier table, hero types (1 melee, 2 ranged, 3 mage) and class labels, by tier.
	static readonly float[] attSpeeds = { 1f, 1.25f, 1.5f, 0.5f, 2f, 1.75f, 2f, 1.25f, 0.8f, 1.25f, 0.6f, 1.25f, 1.5f, 1.6f, 1.9f, 1.1f, 0.9f, 1.75f, 1.75f, 1.5f, 1.5f, 2f, 1.7f, 1f, 1f, 2f, 1.25f, 1.5f, 1.5f, 1.75f, 1.25f, 0.85f, 0.9f, 1f, 1.1f };
	/// <summary>
	/// The tables are indexed by tier minus one. For example, tier 2 reads attSpeeds[1] = 1.25,
	/// maxManas[1] = 10 and ranges[1] = 3.75.
	/// </summary>
	static readonly int[] maxManas = { 10, 10, 20, 12, 24, 12, 14, 16, 14, 16, 18, 28, 32, 18, 36, 20, 20, 40, 22, 44, 22, 48, 24, 26, 24, 26, 52, 28, 28, 56, 30, 30, 32, 32, 60 };
	static readonly float[] ranges = { 1.25f, 3.75f, 2.75f, 1.25f, 2.8f, 3.8f, 1.25f, 1.25f, 3.85f, 3.9f, 1.25f, 2.85f, 2.9f, 3.95f, 2.95f, 4f, 1.25f, 3f, 4.05f, 3.05f, 1.25f, 3.1f, 4.1f, 4.15f, 1.25f, 1.25f, 3.15f, 4.2f, 1.25f, 3.2f, 1.25f, 4.25f, 1.25f, 4.3f, 3.25f };
	/// <summary>
	/// One digit per tier; BuildGame turns a digit into its number by subtracting '0'. For example,
	/// types[1] is '2', which becomes 2.
	/// </summary>
	const string types = "12313211221332321323132211321312123";
	/// <summary>
	/// Splits only on commas, so two-word names such as "dark knight" stay whole; the string yields
	/// 35 names, one per tier.
	/// </summary>
	static readonly string[] heroNames = ("warrior,archer,cleric,knight,barbarian,hunter,spectre,rogue,vampire,crusader,berserker," +
		"mystic,healer,warlord,champion,marauder,slaughterer,shogun,silver assassin,overlord,dark knight,warlock,diamond assassin," +
		"high priest,nimble assassin,assassin,divine healer,fiery warlord,vampire warlord,supreme champion,dragon king,royal monk," +
		"knife master,ranger master,giga barbarian").Split(',');
	// The commander levels GameManager.addNewCommExp flags; cells 21-23 are bought, not earned.
	static readonly int[] commReqLvls = { 1, 3, 5, 10, 15, 20, 25, 35, 50, 75, 100, 125, 150, 175, 200, 250, 300, 350, 400, 450, 500, 1, 1, 1 };
	// Level-0 targets of the 26 achievements (claimReward sets the later ones).
	static readonly double[] firstAchAmts = { 3600, 2, 1, 50, 500, 50, 250, 10, 3, 5, 250, 10, 50, 10, 10, 2, 1e6, 250, 10, 5, 10, 25, 2, 2, 100, 1 };

	/// <summary>
	/// Builds GameScene in a fixed order. Later steps read fields that earlier Obj, Nest and Click
	/// calls have filled, so moving a block can leave a field unset when it is read.
	/// </summary>
	static void BuildGame()
	{
		Covers.Clear();
		// First in the scene and first added (Starts run in that order): its Start restores the save
		// before the other Starts read it.
		GameManager gm = Add<GameManager>("GameManager");
		// The values a new game starts with, set on the manager before any Start runs.
		gm.enemyWaveNum = 1;
		gm.enemyBaseDps = 1;
		gm.enemyBaseGold = 1;
		gm.nextPrestigeWave = 50;
		gm.goldAmt = 25;
		gm.commLevel = 1;
		gm.commNextExp = 30;
		// A chained assignment runs right to left, so all four fields get 1.
		gm.iap3xGoldBonus = gm.iap3xComboBonus = gm.iap3xDpsHpBonus = gm.iap3xBlueprintBonus = 1;
		// Every setting in this chain starts switched on.
		gm.settingsParticleEffects = gm.settingsCombatTexts = gm.settingsHpManaBars = gm.settingsBgMusic = gm.settingsSoundFx = gm.settingsRandomMusic = true;

		GameObject camera = new GameObject("MainCamera");
		// The MainCamera tag is what Unity's Camera.main looks for.
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		// x and y match the centre (0, 4) of the two play boxes; z -10 puts the camera in front of
		// them.
		camera.transform.position = new Vector3(0, 4, -10);
		// The ground a selected hero is sent to, and the trigger that marks foes as arrived: both
		// hold the party (x -1.5..1.5, y 3..5) and the foes' places, not where they come from. A
		// pointer off both (as at 0,0) selects heroes.
		Box(Add<Floor>("Floor").gameObject, false);
		// The same box as the floor, but as a trigger, so it detects foes without blocking them.
		Box(new GameObject("PlayArea"), true);

		UIManager ui = Add<UIManager>("UIManager");
		// Eight bare map objects, Map0 to Map7, with no parent.
		ui.listMaps = Enumerable.Range(0, 8).Select(i => new GameObject("Map" + i)).ToList();
		ui.listCommIcons = Sprites("CommIcon", 24);
		// A second list of 24 sprites with the same names as listCommIcons, held apart from it.
		ui.commIcons = Sprites("CommIcon", 24);
		// Builds 24 names, one for each index 0 to 23.
		ui.listCommNames = Enumerable.Range(0, 24).Select(i => "专 长 " + i).ToList();
		// ToList copies the list, so commIconNames holds the same strings in a list of its own.
		ui.commIconNames = ui.listCommNames.ToList();
		ui.heroIcons = Sprites("HeroIcon", 35);
		ui.typeIcons = Sprites("TypeIcon", 3);
		// Menus, their contents, and the popups, closed.
		// The main menu's tabs (ButtonHeaderMenu): the tab buttons, then their menus, side by side.
		GameObject menuTabs = Child("MenuTabs", Obj(ui, "menu"));
		// The order of this array sets both the order of the tabs and the order of the menus.
		string[] menus = { "heroMenu", "settingsMenu", "iapMenu", "achMenu", "techMenu", "invMenu" };
		foreach (string m in menus) {
			// The tab buttons are made explicitly with a Button and a ButtonHeaderMenu, because
			// Child makes a bare object.
			Child(m + "Tab", menuTabs).AddComponent<Button>().gameObject.AddComponent<ButtonHeaderMenu>();
		}
		// Runs after every tab is made, so the six menus follow the six tabs: heroMenuTab is child
		// 0 of MenuTabs and heroMenu is child 6.
		foreach (string m in menus) {
			// Obj first makes the menu under UIManager if it is unset; SetParent then moves it
			// under MenuTabs and keeps its local position.
			Obj(ui, m).transform.SetParent(menuTabs.transform, false);
		}
		// Moves these fields' objects under heroMenu, so closing the menu hides them too.
		Nest(ui, "heroMenu", "heroTableContent", "heroDetailsPanelNone", "prestigeTimeText");
		Nest(ui, "settingsMenu", "uniqueIdentifierText");
		Nest(ui, "offlineGoldPanel", "offlineGoldTime", "offlineGoldStats");
		Nest(ui, "offlineAdPanel", "offlineAdBonusAmt");
		Nest(ui, "offlineAdRewardPanel", "offlineAdRewardAmt");
		Nest(ui, "dailyBonusPanel", "dailyBonusConsecDaysText", "dailyBonusMultiplierText", "dailyBonusRewardsText");
		// The trailing * takes every field whose name starts with the prefix. The panel's own
		// field also matches, but Nest skips it so that it is not placed under itself.
		Nest(ui, "videoAdsPanel2Sub1", "videoAdsPanel2Sub1*");
		Nest(ui, "videoAdsPanel2Sub2", "videoAdsPanel2Sub2*");
		Nest(ui, "videoAdsPanel2", "videoAdsPanel2*");
		Nest(ui, "videoAdsPanel1", "videoAdsPanel1*");
		Nest(ui, "tournPanel", "mobileTournIAPButton", "kongTournIAPButton");
		Nest(ui, "farmWaveButton", "farmWaveCheck");
		// Popups shown over the black background, which UIManager.closeBlackBg closes.
		GameObject blackbg = Obj(ui, "blackbg");
		// These popups show only while blackbg shows, and 294 starts blackbg hidden.
		Nest(ui, "blackbg", "dailyBonusPanel", "videoAdsPanel1", "videoAdsPanel2");
		// Every name is a UIManager field. Fields that are not yet made are made here and hidden,
		// so the launch screen shows only the HUD.
		Hide(ui, "menu heroMenu settingsMenu iapMenu achMenu techMenu invMenu heroStopIcon prestigeHelpMenu commNotifIcon " +
			"heroDetailsPanelBar notifIconMain notifIconAchievements notifIconMissions notifIconQuests notifIconTech notifIconTechSub " +
			"notifIconBadge notifIconBadgeSub iapBlackBg iapPurchasing iapSuccessful iapFailed iap2xAdBoostPanel iap2xAdBoostActiveStars " +
			"offlineGoldBlackBg offlineGoldPanel offlineAdPanel offlineAdRewardPanel dailyBonusButton dailyBonusPanel videoAdsButton " +
			"videoAdsPanel1 videoAdsPanel2 blackbg deathBlackBg deathImage deathUpgradeText prestigeWhiteBg newUpdatePanel rateMePanel " +
			"updateGameText tournPanel farmWaveCheck tutMuteCheck tutv2Bg tutv2Panel1 tutv2Panel2 tutv2Panel3 tutv2Panel4 tutv2Panel5 " +
			"tutv2Panel6 tutv2Panel7 tutv2Panel8 tutv2Panel9 tutv2Panel10 tutv2ArrowToUpgMenu tutv2ArrowToLvlButton " +
			"tutv2ArrowToActiveHero tutv2ArrowToSkill tutPrestigePanel");
		// The tutorial panels that only explain have a button that goes on.
		foreach (string panel in "tutv2Panel1 tutv2Panel2 tutv2Panel5 tutv2Panel8 tutv2Panel9 tutv2Panel10".Split(' ')) {
			// Each explaining panel's own Button calls doTutorialScreensV2.
			Click(Obj(ui, panel), ui.doTutorialScreensV2);
		}
		Click(Child("ExitMenuButton", Obj(ui, "menu")), ui.exitMainMenu);
		// Clicking the black background itself calls closeBlackBg.
		Click(blackbg, ui.closeBlackBg);
		Click(Obj(ui, "farmWaveButton"), ui.clickedFarmWaveButton);
		// The video ad button and its popups' buttons; the offline gold panel's collect and 2x offer.
		Click(Obj(ui, "videoAdsButton"), ui.clickedVideoAdButton);
		// The ad panel's button and the offline offer's button at 314 share one handler; this one
		// passes false and the offline one passes true.
		Click(Child("WatchVideoAdButton", Obj(ui, "videoAdsPanel1")), () => ui.clickedWatchVideoAdButton(false));
		Click(Child("CollectAdRewardButton", Obj(ui, "videoAdsPanel2")), ui.clickedCollectAdReward);
		Click(Child("CollectOfflineGoldButton", Obj(ui, "offlineGoldPanel")), ui.collectOfflineGold);
		Click(Child("WatchOfflineAdButton", Obj(ui, "offlineAdPanel")), () => ui.clickedWatchVideoAdButton(true));
		Click(Child("CollectOfflineAdGoldButton", Obj(ui, "offlineAdRewardPanel")), ui.collectOfflineAdGold);
		Click(Obj(ui, "dailyBonusButton"), ui.clickedDailyBonusButton);
		// The shop's purchase popups, over their black background, each with its close button.
		Nest(ui, "iapBlackBg", "iapPurchasing", "iapSuccessful", "iapFailed");
		foreach (string panel in new[] { "iapPurchasing", "iapSuccessful", "iapFailed" }) {
			Click(Child("CloseIapButton", Obj(ui, panel)), ui.closeIapPanel);
		}
		Click(Child("CloseUpdateButton", Obj(ui, "newUpdatePanel")), ui.closeNewUpdatePanel);
		Click(Child("RateButton", Obj(ui, "rateMePanel")), ui.rateButtonClicked);
		Click(Child("CloseRateButton", Obj(ui, "rateMePanel")), ui.closeRateScreen);
		Click(Child("ClosePrestigeTutButton", Obj(ui, "tutPrestigePanel")), ui.closePrestigeTutPanel);
		Click(Child("ExitPrestigeHelpButton", Obj(ui, "prestigeHelpMenu")), ui.clickedExitPrestigeHelp);
		// The mute tick goes under the mute button, inside the tutorial background.
		Put(ui, Click(Child("TutMuteButton", Obj(ui, "tutv2Bg")), ui.clickedTutMuteSounds).gameObject, "tutMuteCheck");
		// The settings menu's links.
		Click(Child("FacebookButton", Obj(ui, "settingsMenu")), ui.facebookButtonClicked);
		Click(Child("TwitterButton", Obj(ui, "settingsMenu")), ui.twitterButtonClicked);
		Click(Child("RedditButton", Obj(ui, "settingsMenu")), ui.redditButtonClicked);
		Click(Child("DiscordButton", Obj(ui, "settingsMenu")), ui.discordButtonClicked);
		// The HUD's menu buttons; the tutorial lifts the hero menu's above its overlay.
		GameObject hud = new GameObject("HUD");
		// The HUD's hero menu button serves as the tutorial's upgrades target; the chain below
		// stores its Button in two fields.
		ui.tutUpgradesButton = Child("HeroMenuButton", hud);
		ui.heroMenuButton = ui.tutHeroUpg = Click(ui.tutUpgradesButton, ui.openHeroMenu);
		ui.tutSettings = Click(Child("SettingsButton", hud), ui.openSettingsMenu);
		ui.tutIaps = Click(Child("ShopButton", hud), ui.openIAPMenu);
		ui.tutAch = Click(Child("AchievementsButton", hud), ui.openAchMenu);
		ui.tutTech = Click(Child("TechButton", hud), ui.openTechMenu);
		ui.tutInv = Click(Child("InventoryButton", hud), ui.openInvMenu);
		// Copies the farm wave Button that Obj made at 308; the copy would be null if this line
		// ran before that one.
		ui.tutFarmWave = ui.farmWaveButton;
		// Prefabs, with their scripts; the other particles are bare.
		ui.heroHpSliderPrefab = Prefab<HeroHealthBar>("HeroHpSlider", typeof(Slider));
		ui.heroManaSliderPrefab = Prefab<HeroManaBar>("HeroManaSlider", typeof(Slider));
		ui.enemyHpSliderPrefab = Prefab<EnemyHealthBar>("EnemyHpSlider", typeof(Slider));
		ui.enemyBossHpSliderPrefab = Prefab<EnemyHealthBar>("EnemyBossHpSlider", typeof(Slider));
		ui.dmgTextPrefab = Prefab<DmgText>("DmgText", typeof(Text));
		ui.coinDropTextPrefab = Prefab<CoinDropText>("CoinDropText", typeof(Text));
		ui.commExpTextPrefab = Prefab<CommanderExpText>("CommExpText", typeof(Text));
		ui.coinDropPrefab = Prefab<CoinDrop>("CoinDrop");
		ui.chestDropPrefab = Prefab<GoldChest>("GoldChest");
		ui.spPrefab = Prefab<SkillpointDrop>("SkillpointDrop");
		ui.rangeProjectile = Prefab<Projectile>("RangeProjectile");
		ui.mageProjectile = Prefab<Projectile>("MageProjectile");
		ui.particlesSkill1 = Prefab<SkillParticlesFollow>("particlesSkill1");
		ui.particlesSkill2 = Prefab<SkillParticlesFollow>("particlesSkill2");
		ui.particlesToxicFumes = Prefab<SkillToxicFumes>("particlesToxicFumes");
		ui.particlesFireCoat = Prefab<SkillFireCoat>("particlesFireCoat");
		// Fills each particles field still unset after the lines above with a bare prefab named
		// after the field. The fields already set are skipped because they are not null, and
		// particlesParent is left out.
		foreach (FieldInfo f in typeof(UIManager).GetFields().Where(f => f.Name.StartsWith("particles") && f.Name != "particlesParent" && f.GetValue(ui) == null)) {
			f.SetValue(ui, HeadlessPlayer.Prefab(f.Name));
		}

		// The heroes, in tier order; benched ones stand off screen.
		HeroManager heroManager = Add<HeroManager>("HeroManager");
		// Heroes are added in tier order, so heroList[t - 1] is the hero of tier t.
		heroManager.heroList = new List<Hero>();
		for (int t = 1; t <= 35; t++) {
			Hero hero = Add<Hero>("Hero" + t);
			// y 30 lies far above the play boxes' top at 7.5, off screen.
			hero.transform.position = new Vector3(0, 30);
			hero.heroName = heroNames[t - 1];
			hero.tier = t;
			// For tier 3: heroNames[2] "cleric", type 3, attack speed 1.5, mana 20, range 2.75.
			hero.type = types[t - 1] - '0';
			hero.baseAttSpeed = attSpeeds[t - 1];
			hero.baseMaxMana = maxManas[t - 1];
			hero.baseRange = ranges[t - 1];
			Child("Body", hero.gameObject).AddComponent<Animator>();
			heroManager.heroList.Add(hero);
			// Also sets HeroManager's public field hero1 to hero35 by name; a missing field makes
			// GetField return null and the call throw.
			typeof(HeroManager).GetField("hero" + t).SetValue(heroManager, hero);
		}

		// The party's portraits; the first is the tutorial's.
		GameObject portraits = new GameObject("ActiveHeroes");
		for (int i = 0; i < 5; i++) {
			ActiveHero slot = Add<ActiveHero>("ActiveHero" + i, portraits);
			// Slots get activeID 0 to 4 in order.
			slot.activeID = i;
			Button button = Click(slot.gameObject, slot.updatePanel);
			if (i == 0) {
				ui.tutActiveHeroButton = slot.gameObject;
				// The first slot's Button is the tutorial's.
				ui.tutHero1ActiveButton = button;
			}
		}

		// The selected hero's panel, shown while a hero is selected.
		SelectedHeroMenu selected = Add<SelectedHeroMenu>("SelectedHeroMenu");
		CombatStylePanel style = Add<CombatStylePanel>("CombatStylePanel", selected.gameObject);
		for (int i = 1; i <= 4; i++) {
			// Copies the loop counter because a C# for loop shares one variable across iterations;
			// a lambda capturing i would see 5 after the loop. Button 1 therefore calls
			// clickedButton(0).
			int styleNum = i - 1;
			Put(style, Click(Child("StyleButton" + i, style.gameObject), () => style.clickedButton(styleNum)).gameObject, "check" + i);
		}
		// Obj makes castButton1 here, so selected.castButton1 is set by the time 413 reads it.
		ui.tutSpellButton = Obj(selected, "castButton1");
		Click(ui.tutSpellButton, selected.clickedCastButton1);
		Click(Obj(selected, "castButton2"), selected.clickedCastButton2);
		for (int i = 1; i <= 4; i++) {
			// A copy per iteration for the same reason as styleNum: stanceButton1 passes 0 and
			// stanceButton4 passes 3.
			int stance = i - 1;
			Click(Obj(selected, "stanceButton" + i), () => selected.clickedStanceButton(stance));
		}
		// Put returns the Button's object, so autocast1 is the button that holds
		// autocastCheckImage1.
		GameObject autocast1 = Put(selected, Click(Child("AutocastButton1", selected.gameObject), selected.clickedAutocastButton1).gameObject, "autocastCheckImage1");
		GameObject autocast2 = Put(selected, Click(Child("AutocastButton2", selected.gameObject), selected.clickedAutocastButton2).gameObject, "autocastCheckImage2");
		Click(Obj(selected, "minimizeButton"), selected.clickedMinimizeButton);
		Click(Obj(selected, "maximizeButton"), selected.clickedMaximizeButton);
		Click(Obj(selected, "exitButton"), selected.clickedExitButton);
		// A fallen hero's panel shows deadCover over its skill buttons.
		Over(Obj(selected, "deadCover"), selected.castButton1, selected.castButton2, autocast1, autocast2);
		// A button's texts sit under it, so they hide with it (here and in the hero menu).
		foreach (string n in new[] { "1", "2" }) {
			Nest(selected, "castButton" + n, "castButton" + n + "Text", "castButtonCost" + n);
			Nest(selected, "cantCastButton" + n, "cantCastDesc" + n, "cantCastTimer" + n);
		}
		ui.selectedHeroPanel = selected.gameObject;
		// Hidden after the whole panel is built, so everything under it starts hidden too.
		selected.gameObject.SetActive(false);

		// The hero menu: a cell per hero and the details panel.
		GameObject heroMenu = Obj(ui, "heroMenu");
		HeroTable table = Add<HeroTable>("HeroTable", heroMenu);
		table.listHeroCells = new List<GameObject>();
		for (int t = 1; t <= 35; t++) {
			HeroCell cell = Add<HeroCell>("HeroCell" + t, table.gameObject);
			// Cell t gets the hero of tier t.
			cell.thisHero = heroManager.heroList[t - 1];
			Click(Obj(cell, "levelButton"), cell.clickedLevelButton);
			Click(Obj(cell, "employButton"), () => cell.clickedEmployButton(true));
			Click(Obj(cell, "traitButton"), cell.clickedTraitButton);
			Click(Obj(cell, "masteryButton"), cell.clickedMasteryButton);
			// The cell itself opens (or closes) its hero's details.
			Click(cell.gameObject, () => cell.openHeroDetailsPanel(false));
			Nest(cell, "employButton", "employCostText", "employTitleText");
			Nest(cell, "levelButton", "levelAmountText", "levelDpsText", "levelHpText", "levelCostText");
			Nest(cell, "traitButton", "trait*");
			Nest(cell, "masteryButton", "masteryCostText");
			table.listHeroCells.Add(cell.gameObject);
		}
		// Reads the level button that Obj set on the first cell at 429.
		ui.tutLvlUpButton = table.listHeroCells[0].GetComponent<HeroCell>().levelButton;
		Nest(table, "prestigeButton", "prestigeButtonWaveText");
		// The prestige button opens UIManager's prestige panel rather than a HeroTable handler.
		Click(Obj(table, "prestigeButton"), ui.openPrestigePanel);
		Put(table, Click(Child("LvlMultButton", heroMenu), table.clickedLvlMultButton).gameObject, "heroMenuLvlMultText");
		Click(Child("BuyMaxActiveButton", heroMenu), table.clickedBuyMaxActiveButton);
		Click(Child("BuyMaxOthersButton", heroMenu), table.clickedBuyMaxOthersButton);
		HeroDetailsPanel details = Add<HeroDetailsPanel>("HeroDetailsPanel", heroMenu);
		Nest(details, "tagButton", "tagTitleText");
		Nest(details, "cantTagButton", "cantTag*");
		Nest(details, "overviewPanel", "overviewText*");
		// The upgrade and reforge buttons take their texts before 453 moves those buttons under
		// selectedPanel, so the texts move with them.
		Nest(details, "upgradeButton", "upgradeButton*");
		Nest(details, "reforgeButton", "reforgeButtonCost");
		Nest(details, "selectedPanel", "selectedTitleText", "selectedRarityText", "selectedStatsText", "upgradeButton", "reforgeButton");
		Click(Obj(details, "tagButton"), details.clickedSwapButton);
		string[] slots = "weapon knife bracers gauntlets shield cloak boots belt necklace ring".Split(' ');
		// Slots are numbered from 1: weapon passes 1 and ring passes 10.
		for (int i = 0; i < slots.Length; i++) {
			int slot = i + 1;
			Click(Obj(details, slots[i]), () => details.clickedEquipButton(slot));
		}
		Click(Obj(details, "upgradeButton"), details.clickedEquipUpgradeButton);
		Click(Obj(details, "reforgeButton"), details.clickedReforgeButton);
		for (int i = 1; i <= 4; i++) {
			int stance = i - 1;
			// Each stance toggle holds its own check, and the toggles pass 0 to 3.
			Put(details, Click(Child("StanceButton" + i, details.gameObject), () => details.clickedCombatStanceButton(stance)).gameObject, "stance" + i + "Check");
		}
		Put(details, Click(Child("Skill1AutoButton", details.gameObject), details.clickedSkill1Auto).gameObject, "skill1AutoCheck");
		Put(details, Click(Child("Skill2AutoButton", details.gameObject), details.clickedSkill2Auto).gameObject, "skill2AutoCheck");
		ui.heroDetailsPanel = details.gameObject;
		// Hidden until a hero's details are opened.
		ui.heroDetailsPanel.SetActive(false);

		// The other menus and panels; the shop's buttons buy through the platform's billing.
		IAPManagerKong kong = Add<IAPManagerKong>("IAPManagerKong");
		IAPManagerMobile mobile = Add<IAPManagerMobile>("IAPManagerMobile");
		SettingsManager settings = Add<SettingsManager>("SettingsManager", Obj(ui, "settingsMenu"));
		// The purchase buttons for the two stores call the same handler.
		Click(Obj(settings, "gameSpeedIapButtonMobile"), settings.clicked2xIap);
		Click(Obj(settings, "gameSpeedIapButtonKong"), settings.clicked2xIap);
		// Each setting's toggle holds its check; until 2x speed is bought, its purchase button lies
		// over its toggle.
		GameObject speedToggle = Put(settings, Click(Child("GameSpeedButton", settings.gameObject), settings.clickedSettingGameSpeed).gameObject, "gameSpeedCheck");
		// Deconstructs each tuple into a toggle name, its check field and its handler, and wires
		// the remaining six toggles the same way as the speed toggle.
		foreach ((string name, string check, UnityAction action) in new (string, string, UnityAction)[] {
			("ParticlesButton", "particlesCheck", settings.clickedSettingParticleEffects), ("BarsButton", "barsCheck", settings.clickedHpManaBars),
			("CombatTextsButton", "textCheck", settings.clickedSettingCombatTexts), ("ScientificButton", "scientificCheck", settings.clickedSettingScientific),
			("MusicButton", "musicCheck", settings.clickedSettingBgMusic), ("SoundButton", "soundCheck", settings.clickedSettingSoundFx) }) {
			Put(settings, Click(Child(name, settings.gameObject), action).gameObject, check);
		}
		// Each purchase button covers the speed toggle, so Reach refuses the toggle while either
		// purchase button shows.
		Over(Obj(settings, "gameSpeedIapButtonMobile"), speedToggle);
		Over(Obj(settings, "gameSpeedIapButtonKong"), speedToggle);
		Click(Child("SettingsFarmButton", settings.gameObject), settings.clickedFarm);
		Click(Child("NextMusicButton", settings.gameObject), settings.clickedNextMusicButton);
		BuyGemsTable shop = Add<BuyGemsTable>("BuyGemsTable", Obj(ui, "iapMenu"));
		foreach (string gems in "250 600 1750 4000 12500".Split(' ')) {
			// Mobile buttons pass a product id built from the gem amount to
			// clickedBuyProductButton.
			Buy(Child("Gems" + gems, Obj(shop, "tableMobileGems")), mobile, "idlehd." + gems + "gems");
			// The handler is found by name: "250" binds buy250Gems. CreateDelegate throws
			// ArgumentException if IAPManagerKong has no such method.
			Click(Child("KongGems" + gems, Obj(shop, "tableKongGems")), (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), kong, "buy" + gems + "Gems"));
		}
		// The 2x speed and 3x emeralds of each table; once bought, the browser's have a cover over them.
		Nest(shop, "tableMobileGems", "mobileSpeed2xButton", "emeralds3xButton");
		Buy(Obj(shop, "mobileSpeed2xButton"), mobile, "idlehd.2xspeed");
		Buy(Obj(shop, "emeralds3xButton"), mobile, "idlehd.3xemeralds");
		GameObject kongTable = Obj(shop, "tableKongGems");
		// The cover starts under BuyGemsTable and is nested under the table at 502, so it shows
		// and hides with the table.
		Over(Obj(shop, "kongSpeed2xButtonCover"), Click(Child("KongSpeed2xButton", kongTable), kong.buy2xGameSpeed).gameObject);
		Over(Obj(shop, "kongEmeralds3xButtonCover"), Click(Child("KongEmeralds3xButton", kongTable), kong.buy3xEmeralds).gameObject);
		// Obj(shop, "tableKongGems") returns kongTable, the object made at 499.
		Nest(shop, "tableKongGems", "kongSpeed2xButtonCover", "kongEmeralds3xButtonCover");
		Click(Child("KongKredsButton", kongTable), kong.getKongKreds);
		Buy(Obj(ui, "mobileTournIAPButton"), mobile, "idlehd.tournboost");
		Click(Obj(ui, "kongTournIAPButton"), kong.buyTournBoost);
		Click(Child("CloseTournBoostButton", Obj(ui, "tournPanel")), ui.closeTournBoostPanel);
		Add<MinigamesTable>("MinigamesTable", Obj(ui, "invMenu"));
		// The achievements menu's header (UIManager.clickedHeaderButton): its panels, then the row of
		// header buttons, which ends with the close button.
		GameObject achPanel = Child("AchievementsPanel", Obj(ui, "achMenu"));
		MissionsManager missions = Add<MissionsManager>("MissionsManager", Obj(ui, "achMenu"));
		for (int i = 1; i <= 5; i++) {
			// Binds claim1Clicked to claim5Clicked by name; a missing method throws.
			Click(Obj(missions, "m" + i + "ClaimButton"), (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), missions, "claim" + i + "Clicked"));
		}
		LeaderboardsNew leaderboards = Add<LeaderboardsNew>("LeaderboardsNew", Obj(ui, "achMenu"));
		// Cells LeaderboardCell0 to LeaderboardCell33 under the leaderboards.
		leaderboards.listCells = Cells("LeaderboardCell", 34, leaderboards.gameObject);
		for (int i = 1; i <= 5; i++) {
			// A copy per iteration, so button1 passes 1 and button5 passes 5.
			int board = i;
			Click(Obj(leaderboards, "button" + i), () => leaderboards.clickedButton(board));
		}
		// The achievements show first; the header's buttons switch panels.
		missions.gameObject.SetActive(false);
		leaderboards.gameObject.SetActive(false);
		GameObject achHeader = Child("AchHeader", Obj(ui, "achMenu"));
		foreach (string h in new[] { "AchievementsHeaderButton", "MissionsHeaderButton", "LeaderboardsHeaderButton" }) {
			GameObject headerButton = Child(h, achHeader);
			// headerButton is declared inside the foreach, so each lambda passes its own button.
			Click(headerButton, () => ui.clickedHeaderButton(headerButton));
		}
		// The header's close button leaves the whole main menu.
		Click(Child("AchCloseButton", achHeader), ui.exitMainMenu);
		// The prestige panel sits under blackbg, so it shows only while the background shows.
		PrestigePanel prestige = Add<PrestigePanel>("PrestigePanel", blackbg);
		Click(Child("PartialPrestigeButton", prestige.gameObject), prestige.clickedPartialButton);
		Click(Child("FullPrestigeButton", prestige.gameObject), prestige.clickedFullButton);
		Click(Child("PrestigeHelpButton", prestige.gameObject), ui.clickedOpenPrestigeHelp);
		ui.prestigePanel = prestige.gameObject;
		ui.prestigePanel.SetActive(false);
		CommanderMenu commander = Add<CommanderMenu>("CommanderMenu");
		// The commander menu's whole object is its Button, and the tutorial keeps that Button.
		ui.tutCommPanel = Click(commander.gameObject, commander.clickedThis);
		CommUpdateMenu commUpdate = Add<CommUpdateMenu>("CommUpdateMenu", blackbg);
		Click(Child("CommExitButton", commUpdate.gameObject), commUpdate.clickedExitButton);
		ui.updateCommPanel = commUpdate.gameObject;
		List<SpecialtyCell> specialties = new List<SpecialtyCell>();
		for (int i = 0; i < 24; i++) {
			SpecialtyCell cell = Add<SpecialtyCell>("SpecialtyCell" + i, ui.updateCommPanel);
			cell.specialtyNum = i;
			// Required levels come from commReqLvls by index: cell 9 needs level 75, and cells 21
			// to 23 need 1.
			cell.reqLvl = commReqLvls[i];
			Click(Obj(cell, "buttonGo"), cell.clickedButton);
			// Only cells 21 to 23 pass this test; i - 20 numbers their purchases 1 to 3, so cell
			// 22 binds buyCommClass2.
			if (i > 20) {
				Buy(Obj(cell, "iapButtonMobile"), mobile, "idlehd.commclass" + (i - 20));
				Click(Obj(cell, "iapButtonKong"), (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), kong, "buyCommClass" + (i - 20)));
			}
			specialties.Add(cell);
		}
		ui.iapCommClass1 = specialties[21];
		ui.iapCommClass2 = specialties[22];
		ui.iapCommClass3 = specialties[23];
		// Hidden after the 24 cells are added beneath it.
		ui.updateCommPanel.SetActive(false);

		AchievementManager achievements = Add<AchievementManager>("AchievementManager");
		achievements.listAch = new List<Achievement>();
		for (int i = 0; i < 26; i++) {
			Achievement ach = Add<Achievement>("Achievement" + i, achievements.gameObject);
			ach.achNum = i;
			// Each starts at its level-0 target: Achievement16 needs 1e6 and Achievement25 needs
			// 1.
			ach.nextAmt = firstAchAmts[i];
			achievements.listAch.Add(ach);
			// The cells go under the achievements panel in the same order as the achievements, and
			// each points at its own achievement.
			AchievementCell achCell = Add<AchievementCell>("AchievementCell" + i, achPanel);
			achCell.thisAch = ach;
			Click(Obj(achCell, "claimButton"), achCell.clickedClaimButton);
		}

		// The skill tree: 0-6 for all heroes, 7-11 melee, 12-16 ranged, 17-21 mage; the first of
		// each branch needs nothing (itself), the others the one before.
		SkillTreeManager tree = Add<SkillTreeManager>("SkillTreeManager", Obj(ui, "techMenu"));
		tree.skillTreeList = new List<SkillTreeSkill>();
		for (int i = 0; i < 22; i++) {
			SkillTreeSkill skill = Add<SkillTreeSkill>("SkillTreeSkill" + i, tree.gameObject);
			// Skills 0, 7, 12 and 17 point at themselves; every other skill points at the one
			// added just before it. Skill 8 therefore needs skill 7, and skill 7 needs itself.
			skill.previousSkill = i == 0 || i == 7 || i == 12 || i == 17 ? skill : tree.skillTreeList[i - 1];
			tree.skillTreeList.Add(skill);
			// skill is declared in the loop body, so each lambda passes its own skill.
			Click(skill.gameObject, () => tree.clickedSkillButton(skill));
		}
		// With no skill selected, noneSelPanel lies over the selected skill's panel.
		Over(Obj(tree, "noneSelPanel"), Click(Obj(tree, "upgButton"), tree.clickedUpgradeButton).gameObject);

		EquipmentManager equipment = Add<EquipmentManager>("EquipmentManager");
		// Every List<Sprite> field gets seven sprites named after the field plus 0 to 6.
		foreach (FieldInfo f in typeof(EquipmentManager).GetFields().Where(f => f.FieldType == typeof(List<Sprite>))) {
			f.SetValue(equipment, Sprites(f.Name, 7));
		}

		NotificationsMenu notifications = Add<NotificationsMenu>("NotificationsMenu");
		notifications.equipPrefab = Prefab<Notification>("EquipNotification");
		notifications.pagePrefab = Prefab<Notification>("PageNotification");
		notifications.tomePrefab = Prefab<Notification>("TomeNotification");
		notifications.evolvePrefab = Prefab<Notification>("EvolveNotification");

		MusicManager music = Add<MusicManager>("MusicManager");
		music.gameObject.AddComponent<AudioSource>();
		// Two clips of 150 and 180 seconds.
		music.listMusic = new List<AudioClip> { new AudioClip { name = "Song1", length = 150 }, new AudioClip { name = "Song2", length = 180 } };
		// Labels for listMusic, in the same order.
		music.listNames = new List<string> { "歌 曲 1", "歌 曲 2" };
		// Moves MusicManager's songNameText under UIManager's settings menu. The owners differ, so
		// the check that skips the panel itself never applies here.
		Nest(ui, "settingsMenu", music, "songNameText");
		Add<SoundManager>("SoundManager").gameObject.AddComponent<AudioSource>();

		// The mini games and the tournament: HUD buttons, and panels over the black background.
		PirateRaid raid = Add<PirateRaid>("PirateRaid");
		TheUnderground underground = Add<TheUnderground>("TheUnderground");
		foreach (Component game in new Component[] { raid, underground }) {
			// Each mini game gets the same nesting, so its pregame and endgame panels sit under
			// blackbg and start hidden.
			Nest(game, "uiButton", "uiButtonTimer");
			Nest(game, "endgamePanel", "endgame*");
			Nest(game, "pregamePanel", "commIcon", "playButton", "cantPlayButton", "cantPlayText", "replayTextGo", "replayText", "replayButton");
			Nest(ui, "blackbg", game, "pregamePanel", "endgamePanel");
			Hide(game, "pregamePanel endgamePanel");
			// The close button is named after the type, for example PirateRaidCloseButton.
			Click(Child(game.GetType().Name + "CloseButton", Obj(game, "endgamePanel")), ui.closeBlackBg);
		}
		Hide(raid, "mapDocks");
		Hide(underground, "mapUnderground");
		ui.tutPirates = Click(raid.uiButton, raid.clickedUIButton).gameObject;
		ui.tutUG = Click(underground.uiButton, underground.clickedUIButton).gameObject;
		Click(raid.playButton, raid.clickedPlayButton);
		Click(underground.playButton, underground.clickedPlayButton);
		Click(raid.replayButton, raid.clickedReplayButton);
		Click(underground.replayButton, underground.clickedReplayButton);
		TournamentManager tournament = Add<TournamentManager>("TournamentManager");
		Nest(tournament, "uiButton", "uiButtonText");
		// results* also makes resultsContent, which 623 reads. resultsCells matches the prefix
		// too, but it is a list rather than an engine object, so it is skipped.
		Nest(tournament, "pvpResultsPanel", "results*");
		tournament.resultsCells = Cells("TournamentResultsCell", 9, tournament.resultsContent);
		Nest(tournament, "pvpActivePanel", "pvpNextPanel", "pvpLoadingPanel", "pvpNotConnectedPanel", "pvpForgotToHostPanel", "pvpHelpPanel",
			"nextTournTimeText", "reward*", "placeAtBg", "boostButton", "joinButton", "cantJoin*", "claimButton", "timeRemainingText",
			"leaderboardTitle", "collectionsCell", "toggleButtonText");
		// Nineteen cells under the active panel, which Obj made at 624.
		tournament.listCells = Cells("TournamentCell", 19, tournament.pvpActivePanel);
		Nest(ui, "blackbg", tournament, "pvpActivePanel", "pvpResultsPanel");
		// Every tournament panel starts hidden.
		Hide(tournament, "pvpActivePanel pvpNextPanel pvpLoadingPanel pvpNotConnectedPanel pvpForgotToHostPanel pvpHelpPanel pvpResultsPanel");
		ui.tutTourney = Click(tournament.uiButton, tournament.openPvpMenu).gameObject;
		Click(tournament.joinButton, tournament.clickedPlayButton);
		Click(tournament.claimButton, tournament.clickedClaimButton);
		Click(tournament.boostButton, tournament.openTournBoost);
		Click(Child("TournamentCollectButton", tournament.pvpResultsPanel), tournament.collectResultsButton);
		Click(Child("PvpHelpButton", tournament.pvpActivePanel), tournament.openPvpHelpMenu);
		Click(Child("ClosePvpHelpButton", tournament.pvpHelpPanel), tournament.closePvpHelpMenu);
		// The toggle's text goes under the toggle.
		Put(tournament, Click(Child("ScoreTimeToggle", tournament.pvpActivePanel), tournament.clickedScoreTimeToggle).gameObject, "toggleButtonText");

		EnemyOverviewMenu overview = Add<EnemyOverviewMenu>("EnemyOverviewMenu");
		Put(overview, Click(Child("WaveFarmButton", overview.gameObject), overview.clickedFarmButton).gameObject, "farmCheck");
		// Bold Arial texts get the bold font: the HUD's gold and the damage numbers.
		Add<FontChanger>("FontChanger");
		// The HUD's gold text and the damage text prefab are set to bold; the comment above names
		// FontChanger as the script that acts on bold Arial texts.
		Obj(ui, "goldAmtBigText").GetComponent<Text>().fontStyle = FontStyle.Bold;
		ui.dmgTextPrefab.GetComponent<Text>().fontStyle = FontStyle.Bold;

		// Foes: prefabs of types 1-3, bosses, the evil chest, pirates and the Underground's
		// monsters. A wave comes in from both sides to its places in front of the party.
		EnemyManager enemies = Add<EnemyManager>("EnemyManager");
		enemies.listEnemies = Enumerable.Range(1, 3).Select(t => Foe("Enemy" + t, t, false)).ToList();
		enemies.listBosses = Enumerable.Range(1, 3).Select(t => Foe("Boss" + t, t, true)).ToList();
		// The evil chest is a type 1 foe that is not a boss.
		enemies.evilChest = Foe("EvilChest", 1, false);
		enemies.evilChest.GetComponent<Enemy>().isEvilChest = true;
		enemies.listPirates = Enumerable.Range(1, 3).Select(t => Foe("Pirate" + t, t, false)).ToList();
		enemies.listMonsters = Enumerable.Range(1, 3).Select(t => Foe("Monster" + t, t, true)).ToList();
		// Even slots spawn at x 9 and odd slots at x -9, with two slots per row, rows 0.75 apart,
		// starting at y 2.5. For example, i = 5 gives (-9, 4).
		enemies.listSpawnPos = Enumerable.Range(0, 10).Select(i => new Vector3(i % 2 == 0 ? 9f : -9f, 2.5f + i / 2 * 0.75f)).ToList();
		// The same rows at x ±4, inside the play boxes (x -6..6), while the spawn points at ±9 lie
		// outside them.
		enemies.listStartPos = Enumerable.Range(0, 10).Select(i => new Vector3(i % 2 == 0 ? 4f : -4f, 2.5f + i / 2 * 0.75f)).ToList();

		AcademiaManager academia = Add<AcademiaManager>("AcademiaManager");
		// Six Academia objects under their manager.
		academia.listAcademia = Enumerable.Range(0, 6).Select(i => Add<Academia>("Academia" + i, academia.gameObject)).ToList();
	}

	static T Add<T>(string name, GameObject parent = null) where T : Component
	{
		// Without a parent, the new object goes at the scene's root.
		GameObject go = parent == null ? new GameObject(name) : Child(name, parent);
		return go.AddComponent<T>();
	}

	static GameObject Child(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		// false keeps the object's local position, so a child made at the origin sits at its
		// parent's position.
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static Button Click(GameObject go, UnityAction action)
	{
		// Adds the handler to the Button already on the object and returns that Button, so callers
		// can store it or take its gameObject.
		Button button = go.GetComponent<Button>();
		button.onClick.AddListener(action);
		return button;
	}

	/// <summary>
	/// Puts the owner's objects named under parent; returns parent.
	/// </summary>
	static GameObject Put(Component owner, GameObject parent, params string[] fields)
	{
		// Moves each named field's object under parent, keeping its local position.
		foreach (string f in fields) {
			Obj(owner, f).transform.SetParent(parent.transform, false);
		}
		return parent;
	}

	static void Over(GameObject cover, params GameObject[] under)
	{
		// Adds one (cover, under) pair for each object covered.
		foreach (GameObject u in under) {
			Covers.Add((cover, u));
		}
	}

	static void Buy(GameObject button, IAPManagerMobile mobile, string productId)
	{
		// The lambda keeps productId, so the click buys that product.
		Click(button, () => mobile.clickedBuyProductButton(productId));
	}

	static void Box(GameObject go, bool trigger)
	{
		// Both play boxes are centred on (0, 4).
		go.transform.position = new Vector3(0, 4);
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		// 12 by 7 units around (0, 4), which spans x -6..6 and y 0.5..7.5.
		box.size = new Vector2(12, 7);
		box.isTrigger = trigger;
	}

	/// <summary>
	/// A prefab holding the given engine components and T.
	/// </summary>
	static GameObject Prefab<T>(string name, params Type[] engine) where T : Component
	{
		GameObject go = HeadlessPlayer.Prefab(name);
		foreach (Type t in engine) {
			// The engine components are added before T.
			go.AddComponent(t);
		}
		go.AddComponent<T>();
		return go;
	}

	/// <summary>
	/// A foe: Enemy with a collider, its body (child 0) animated, the body's sprite under it.
	/// </summary>
	static GameObject Foe(string name, int type, bool boss)
	{
		GameObject go = Prefab<Enemy>(name, typeof(BoxCollider2D));
		Enemy enemy = go.GetComponent<Enemy>();
		enemy.type = type;
		enemy.isBoss = boss;
		// Bosses reach 1.5. Other foes reach by type: 1 gives 1, 2 gives 3.5 and 3 gives 3, so
		// Enemy2 gets 3.5 and Boss2 gets 1.5.
		enemy.range = boss ? 1.5f : type == 1 ? 1f : type == 2 ? 3.5f : 3f;
		GameObject body = Child("Body", go);
		body.AddComponent<Animator>();
		// The Animator sits on child 0, Body, and the SpriteRenderer sits under Body.
		Child("Sprite", body).AddComponent<SpriteRenderer>();
		return go;
	}

	static List<GameObject> Cells(string name, int count, GameObject parent)
	{
		// Names count from 0, so Cells("TournamentCell", 19, ...) makes TournamentCell0 to
		// TournamentCell18.
		return Enumerable.Range(0, count).Select(i => Child(name + i, parent)).ToList();
	}

	static List<Sprite> Sprites(string name, int count)
	{
		// Sprites named name plus 0 to count minus 1.
		return Enumerable.Range(0, count).Select(i => new Sprite { name = name + i }).ToList();
	}

	/// <summary>
	/// The object of an inspector field, made now (as the engine's placeholder "Class.field", under
	/// its owner) when the scene arranges it; the engine makes the others after the build.
	/// </summary>
	static GameObject Obj(Component owner, string field)
	{
		// Only public instance fields are found; GetField returns null for any other name, and the
		// next line then throws.
		FieldInfo f = owner.GetType().GetField(field);
		if (f.GetValue(owner) == null) {
			// The first Obj(ui, "menu") makes a child named "UIManager.menu" under UIManager.
			GameObject made = Child(owner.GetType().Name + "." + field, owner.gameObject);
			// A GameObject field stores the object itself. Any other field type gets a component
			// of that type added to the object, and the component is stored.
			f.SetValue(owner, f.FieldType == typeof(GameObject) ? made : (object)made.AddComponent(f.FieldType));
		}
		object value = f.GetValue(owner);
		// Returns the GameObject whether the field holds a GameObject or a component.
		return value as GameObject ?? ((Component)value).gameObject;
	}

	static void Hide(Component owner, string fields)
	{
		// Each piece must name a field, as in Obj; the objects are deactivated but kept in the
		// scene.
		foreach (string f in fields.Split(' ')) {
			Obj(owner, f).SetActive(false);
		}
	}

	/// <summary>
	/// Puts the owner's objects named (a trailing * matches a prefix) under its panel.
	/// </summary>
	static void Nest(Component owner, string panel, params string[] names)
	{
		// The panel and the objects have the same owner, so the panel's own field is skipped.
		Nest(owner, panel, owner, names);
	}

	/// <summary>
	/// Puts the owner's objects named under the panel of panelOwner.
	/// </summary>
	static void Nest(Component panelOwner, string panel, Component owner, params string[] names)
	{
		// Obj makes the panel first if it is unset.
		GameObject parent = Obj(panelOwner, panel);
		foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
			// A name ending in * matches by prefix and any other name must match exactly: "trait*"
			// takes traitButton and any other field starting with "trait".
			bool named = names.Any(n => n.EndsWith("*") ? f.Name.StartsWith(n.TrimEnd('*')) : f.Name == n);
			// Only GameObject fields and fields whose component type has a namespace count. Lists,
			// and component types declared with no namespace, are not moved.
			bool engineObject = f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType.Namespace != null;
			// Skips the panel's own field when the owners are the same, so a prefix that matches
			// the panel never puts it under itself.
			if (named && engineObject && (owner != panelOwner || f.Name != panel)) {
				Obj(owner, f.Name).transform.SetParent(parent.transform, false);
			}
		}
	}
}
