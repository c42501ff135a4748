/*
 * Runs the main game screen: it keeps resource counters, the
 * hero/settings/IAP/achievement/tech/inventory menus and the notification icons in step with
 * GameManager each frame. It also drives the scripted first-run tutorial, the offline-gold and
 * daily-bonus rewards, and the rewarded video ads. Reward amounts come from GameManager's
 * gold-drop, chest-chance and chest-gold figures. The chosen reward type and amount are stored in
 * fields while a panel or ad is on screen, and read back when the player presses collect. Update
 * also gates the mini-game entry buttons and handles the Android back key. Any other script can
 * reach this object through the static Instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using Facebook.Unity;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

public class UIManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake. Unity runs every Awake before any Start, so other scripts can use it from
	/// their own Start.
	/// </summary>
	public static UIManager Instance;

	/// <summary>
	/// Passed to Advertisement.Initialize in Start.
	/// </summary>
	private string gameId = "YOUR_UNITY_ADS_GAME_ID";

	[Header ("Resource Texts")]
	public Text goldAmtBigText;
	public Text goldAmtText;
	public Text bpAmtText;
	public Text scrapsAmtText;
	public Text spAmtText;
	public Text medAmtText;
	public Text gemsAmtText;

	[Header ("Maps")]
	public List<GameObject> listMaps;

	[Header ("Main Buttons/Panels")]
	public GameObject menu;
	public GameObject heroMenu;
	public GameObject settingsMenu;
	public GameObject iapMenu;
	public GameObject achMenu;
	public GameObject techMenu;
	public GameObject invMenu;
	public Button heroMenuButton;
	public GameObject heroStopIcon;

	[Header ("Commander Menu")]
	public List<Sprite> listCommIcons;
	public List<string> listCommNames;
	public SpecialtyCell iapCommClass1;
	public SpecialtyCell iapCommClass2;
	public SpecialtyCell iapCommClass3;

	[Header ("Active Heroes")]
	public Text aggHeroDPS;
	public Text aggHeroHP;
	public Sprite activeHeroBg;
	public Sprite activeHeroSelected;

	[Header ("Prestige Menu")]
	public GameObject prestigeHelpMenu;

	[Header ("Commander/Selected Hero/Selected Skill Panels")]
	public GameObject updateCommPanel;
	public GameObject selectedHeroPanel;
	public GameObject commExpTextPrefab;
	public GameObject commNotifIcon;

	[Header ("Hero/Equip Tables")]
	public GameObject heroTableContent;
	public GameObject heroDetailsPanelNone;
	public GameObject heroDetailsPanel;
	public GameObject heroDetailsPanelBar;

	[Header ("Notifications")]
	public GameObject notifIconMain;
	public GameObject notifIconAchievements;
	public GameObject notifIconMissions;
	public GameObject notifIconQuests;
	public GameObject notifIconTech;
	public GameObject notifIconTechSub;
	public GameObject notifIconBadge;
	public GameObject notifIconBadgeSub;

	[Header ("IAP Panels")]
	public GameObject iapBlackBg;
	public GameObject iapPurchasing;
	public GameObject iapSuccessful;
	public GameObject iapFailed;

	[Header ("IAP Ad Boost")]
	public GameObject iap2xAdBoostPanel;
	public GameObject iap2xAdBoostActiveStars;

	[Header ("Offline Gold")]
	public GameObject offlineGoldBlackBg;
	public GameObject offlineGoldPanel;
	public Text offlineGoldTime;
	public Text offlineGoldStats;
	/// <summary>
	/// Offline gold computed by doOfflineGold. It is kept after the first collect so the optional
	/// ad bonus in show2xOfflineBonus and collectOfflineAdGold can show and pay the same amount
	/// again.
	/// </summary>
	private double totalOfflineGoldAmt;
	public GameObject offlineAdPanel;
	public Text offlineAdBonusAmt;
	public GameObject offlineAdRewardPanel;
	public Text offlineAdRewardAmt;

	[Header ("Daily Bonus")]
	public GameObject dailyBonusButton;
	public GameObject dailyBonusPanel;
	public Text dailyBonusConsecDaysText;
	public Text dailyBonusMultiplierText;
	public Text dailyBonusRewardsText;

	[Header ("Video Ads")]
	public GameObject videoAdsButton;
	public GameObject videoAdsPanel1;
	public Image videoAdsPanel1Icon1;
	public Image videoAdsPanel1Icon2;
	public Text videoAdsPanel1RewardText;
	public Slider videoAdsPanel1Slider;
	public Text videoAdsPanel1SliderText;
	public Text videoAdsPanel1PermText;
	public GameObject videoAdsPanel2;
	public Image videoAdsPanel2Icon1;
	public Image videoAdsPanel2Icon2;
	public Text videoAdsPanel2RewardText;
	public GameObject videoAdsPanel2Sub1;
	public Slider videoAdsPanel2Sub1Slider;
	public Text videoAdsPanel2Sub1SliderText;
	public Text videoAdsPanel2Sub1PermText;
	public GameObject videoAdsPanel2Sub2;
	public Text videoAdsPanel2Sub2PermText;
	/// <summary>
	/// True from the moment an ad is shown until a collect button clears it. While it is set,
	/// checkOfflineGold will not open another offline-gold panel.
	/// </summary>
	private bool isWatchingAd;
	/// <summary>
	/// Tells HandleShowResult whether a finished ad pays the offline-gold bonus or the random
	/// video-ad reward.
	/// </summary>
	private bool videoAdIsForOfflineGold;
	/// <summary>
	/// Counts ads collected this session. Update caps the video ad button at 7 (ad-free purchase)
	/// or 10 per session.
	/// </summary>
	private int videoAdsWatchedThisSession;
	/// <summary>
	/// Index picked in clickedVideoAdButton: 0 gold, 1 gems, 2 bpAmt, 3 spAmt, 4 medAmt.
	/// clickedCollectAdReward uses the same index to pick which balance to credit.
	/// </summary>
	private int videoAdRewardType;
	public double videoAdRewardAmt;
	private Sprite rewardSprite;
	private string rewardString;

	[Header ("Resource Icons")]
	public Sprite goldIcon;
	public Sprite bpsIcon;
	public Sprite spsIcon;
	public Sprite emeraldsIcon;
	public Sprite gemsIcon;

	[Header ("Misc Stuff")]
	public GameObject blackbg;
	public GameObject deathBlackBg;
	public Image deathImage;
	public GameObject deathUpgradeText;
	public GameObject prestigePanel;
	public GameObject prestigeWhiteBg;
	public GameObject newUpdatePanel;
	public GameObject rateMePanel;
	public Text uniqueIdentifierText;
	public GameObject updateGameText;
	public Text prestigeTimeText;

	[Header ("Tourney Boost")]
	public GameObject tournPanel;
	public GameObject mobileTournIAPButton;
	public GameObject kongTournIAPButton;

	[Header ("Health/Mana Bars Prefabs")]
	public GameObject heroBarsParent;
	public GameObject heroHpSliderPrefab;
	public GameObject heroManaSliderPrefab;
	public GameObject enemyBarsParent;
	public GameObject enemyHpSliderPrefab;
	public GameObject enemyBossHpSliderPrefab;
	public GameObject dmgTextPrefab;
	public GameObject dmgTextParent;

	[Header ("Projectile Prefabs")]
	public GameObject projectileParent;
	public GameObject mageProjectile;
	public GameObject rangeProjectile;

	[Header ("Coin Drop Prefabs")]
	public GameObject coinDropParent;
	public GameObject coinDropPrefab;
	public GameObject coinDropTextPrefab;
	public GameObject chestDropPrefab;
	public GameObject spPrefab;

	[Header ("Particles")]
	public GameObject particlesParent;
	public GameObject particlesSkill1;
	public GameObject particlesSkill2;
	public GameObject particlesBlood;
	public GameObject particlesCoinExplode;
	public GameObject particlesChestExplode;
	public GameObject particlesCritHit;
	public GameObject particlesSplashHit;
	public GameObject particlesHeal;
	public GameObject particlesEnemyHeal;
	public GameObject particlesRevive;
	public GameObject particlesFireBomb;
	public GameObject particlesLightningBlast;
	public GameObject particlesStunExplode;
	public GameObject particlesStunSeeingStars;
	public GameObject particlesToxicFumes;
	public GameObject particlesFireCoat;
	public GameObject particlesExplosiveArrow;
	public GameObject particlesDustPoof;
	public GameObject particlesPrestigeStars;

	[Header ("Init Loading Stuff")]
	public List<Sprite> commIcons;
	public List<string> commIconNames;
	public List<Sprite> heroIcons;
	public List<Sprite> typeIcons;

	[Header ("Farm Wave Button")]
	public GameObject farmWaveButton;
	public GameObject farmWaveCheck;

	[Header ("Buttons")]
	public Sprite button_green_full;
	public Sprite button_red_full;
	public Sprite button_grey_full;
	public Sprite button_yellow_full;
	public Sprite button_blue_full;
	public Sprite button_green_half;
	public Sprite button_red_half;
	public Sprite button_grey_half;
	public Sprite button_yellow_half;
	public Sprite button_blue_half;

	[Header ("Tutorial Parent Stuff")]
	public int onTutNum;
	/// <summary>
	/// Set while a tutorial panel or the prestige tutorial panel is open, and cleared at the steps
	/// that hand control back to the player.
	/// </summary>
	public bool tutv2Pause;
	public bool tutMute;
	public GameObject tutMuteCheck;
	public GameObject tutActiveHeroButton;
	private GameObject tutActiveHeroButtonParent;
	public GameObject tutUpgradesButton;
	private GameObject tutUpgradesButtonParent;
	public GameObject tutLvlUpButton;
	public GameObject tutLvlUpButtonParent;
	public GameObject tutSpellButton;
	private GameObject tutSpellButtonParent;

	[Header ("Tutorial Buttons v2")]
	public Button tutCommPanel;
	public GameObject tutFarmWave;
	public Button tutHero1ActiveButton;
	public Button tutHeroUpg;
	public GameObject tutTourney;
	public GameObject tutUG;
	public GameObject tutPirates;
	public Button tutSettings;
	public Button tutIaps;
	public Button tutAch;
	public Button tutTech;
	public Button tutInv;

	[Header ("Tutorial Panels v2")]
	public GameObject tutv2Bg;
	public GameObject tutv2Panel1;
	public GameObject tutv2Panel2;
	public GameObject tutv2Panel3;
	public GameObject tutv2Panel4;
	public GameObject tutv2Panel5;
	public GameObject tutv2Panel6;
	public GameObject tutv2Panel7;
	public GameObject tutv2Panel8;
	public GameObject tutv2Panel9;
	public GameObject tutv2Panel10;

	[Header ("Tutorial Arrows v2")]
	public GameObject tutv2ArrowToUpgMenu;
	public GameObject tutv2ArrowToLvlButton;
	public GameObject tutv2ArrowToActiveHero;
	public GameObject tutv2ArrowToSkill;

	[Header ("Tutorial Prestige Panel")]
	public GameObject tutPrestigePanel;

	[Header ("Misc Stuff")]
	public float updateLeaderboardTimer;
	/// <summary>
	/// Seconds since the video ad button was last reset. Update offers the button once this reaches
	/// 250.
	/// </summary>
	private float videoAdTimer;
	/// <summary>
	/// Drives the 5-second refresh of the combined DPS/HP texts in Update.
	/// </summary>
	private float updAggStatsTimer;
	/// <summary>
	/// Away time from the last doOfflineGold call. collectOfflineGold offers the ad bonus only when
	/// it is at least 900 seconds.
	/// </summary>
	private int saveOfflineSecs;
	/// <summary>
	/// Last bpAmt for which the tech notification was worked out, so getNextTechCost only runs when
	/// the balance changes. Starting at 0, a balance of 0 leaves the icons untouched.
	/// </summary>
	private double savedBps;
	/// <summary>
	/// Same caching as savedBps, but for medAmt against getNextBadgeCost.
	/// </summary>
	private int savedEmeralds;

	public static Color colorGreen = new Color (75.0f / 255.0f, 185.0f / 255.0f, 75.0f / 255.0f, 1f);
	public static Color colorRed = new Color (255.0f / 255.0f, 0f, 0f, 1f);
	public static Color colorYellow = new Color (1f, 1f, 75.0f / 255.0f, 1f);
	public static Color colorDarkYellow = new Color (225.0f / 255.0f, 225.0f / 255.0f, 25.0f / 255.0f, 1f);
	public static Color colorOrange = new Color (255.0f / 255.0f, 155.0f / 255.0f, 0f, 1f);
	public static Color colorDarkOrange = new Color (225.0f / 255.0f, 150.0f / 255.0f, 0f, 1f);
	public static Color colorLightOrange = new Color (255.0f / 255.0f, 200.0f / 255.0f, 0f, 1f);
	public static Color colorBlue = new Color (0f, 150.0f / 255.0f, 1f, 1f);
	public static Color colorBlack = new Color (75.0f / 255.0f, 75.0f / 255.0f, 75.0f / 255.0f, 1f);
	public static Color colorGrey = new Color (175.0f / 255.0f, 175.0f / 255.0f, 175.0f / 255.0f, 1f);
	public static Color colorCyan = new Color (0f, 1f, 1f, 1f);
	public static Color colorWhite = new Color (1f, 1f, 1f, 1f);
	public static Color colorWhiteFaded = new Color (1f, 1f, 1f, 150.0f / 255.0f);
	public static Color colorPurple =  new Color(0, 150.0f / 255.0f, 1, 1);
	public static Color colorRare = new Color(160.0f / 255.0f, 225.0f / 255.0f, 1, 1);
	public static Color colorUltra = new Color(75.0f / 255.0f, 195.0f / 255.0f, 1, 1);
	public static Color colorLegendary = new Color(75.0f / 255.0f, 125.0f / 255.0f, 200.0f / 255.0f, 1f);

	void Awake () {
		Instance = this;
	}

	void Start () {
		// Ads start initialising at launch so an ad can be ready by the time the video button or
		// the offline-gold ad offer checks IsReady.
		Advertisement.Initialize (gameId);
		updateLeaderboardTimer = 120f;
		updAggStats ();
		updateFarmWaveButton ();
		// The flag is cleared before the panel opens, so the rate prompt appears at most once per
		// time GameManager raises it.
		if (GameManager.Instance.showRatePanel) {
			GameManager.Instance.showRatePanel = false;
			rateMePanel.SetActive (true);
		}
	}

	/// <summary>
	/// Toggles music and sound effects together. Disabling the AudioSource stops playback at once,
	/// and when unmuted, playMusic starts a track again.
	/// </summary>
	public void clickedTutMuteSounds () {
		if (!tutMute) {
			tutMute = true;
			tutMuteCheck.SetActive (true);
			GameManager.Instance.settingsBgMusic = false;
			GameManager.Instance.settingsSoundFx = false;
			MusicManager.Instance.GetComponent<AudioSource> ().enabled = false;
			MusicManager.Instance.songNameText.text = "无 ";
		} else {
			tutMute = false;
			tutMuteCheck.SetActive (false);
			GameManager.Instance.settingsBgMusic = true;
			GameManager.Instance.settingsSoundFx = true;
			MusicManager.Instance.GetComponent<AudioSource> ().enabled = true;
			MusicManager.Instance.playMusic ();
		}
	}

	/// <summary>
	/// Advances the scripted tutorial by one step per call. Each call first disables the listed
	/// buttons and shows the dark overlay. Steps 3, 7 and 10 then hide the overlay and unpause so
	/// the player can act. Step 14 re-enables everything, marks the tutorial done and saves.
	/// </summary>
	public void doTutorialScreensV2 () {
		tutCommPanel.interactable = false;
		tutFarmWave.SetActive (false);
		tutHero1ActiveButton.interactable = false;
		tutHeroUpg.interactable = false;
		tutTourney.SetActive (false);
		tutUG.SetActive (false);
		tutPirates.SetActive (false);
		tutSettings.interactable = false;
		tutIaps.interactable = false;
		tutAch.interactable = false;
		tutTech.interactable = false;
		tutInv.interactable = false;
		tutv2Pause = true;
		tutv2Bg.SetActive (true);
		// Incremented before the switch, so the first call shows step 1. Once the counter passes
		// 14, the default case adds no panel.
		onTutNum++;
		switch (onTutNum) {
		case 1:
			tutv2Panel1.SetActive (true);
			break;
		case 2:
			tutv2Panel1.SetActive (false);
			tutv2Panel2.SetActive (true);
			break;
		case 3:
			// Step 3 closes the intro panels and asks EnemyManager for the first wave.
			tutv2Bg.SetActive (false);
			tutv2Panel2.SetActive (false);
			tutv2Pause = false;
			//start battle
			EnemyManager.Instance.needNewWave = true;
			break;
		case 4:
			tutv2Panel3.SetActive (true);
			// The original parent is saved so step 5 can put the button back. Moving it under the
			// overlay draws it above the overlay so it stays clickable. Passing true to SetParent
			// keeps its on-screen position.
			tutUpgradesButtonParent = tutUpgradesButton.transform.parent.gameObject;
			tutUpgradesButton.transform.SetParent (tutv2Bg.transform, true);
			tutHeroUpg.interactable = true;
			tutv2ArrowToUpgMenu.SetActive (true);
			break;
		case 5:
			// Step 5 is reached from openHeroMenu while onTutNum is 4. The button returns to its
			// saved parent before the next panel shows.
			tutUpgradesButton.transform.SetParent (tutUpgradesButtonParent.transform, true);
			tutv2Panel3.SetActive (false);
			tutv2Panel4.SetActive (true);
			tutv2ArrowToUpgMenu.SetActive (false);
			tutv2ArrowToLvlButton.SetActive (true);
			break;
		case 6:
			tutv2Panel4.SetActive (false);
			tutv2Panel5.SetActive (true);
			tutv2ArrowToLvlButton.SetActive (false);
			break;
		case 7:
			// tutLvlUpButtonParent is assigned in the Inspector, not saved here. Step 7 also
			// closes every menu through exitMainMenu, which refreshes the combined stats.
			tutLvlUpButton.transform.SetParent (tutLvlUpButtonParent.transform, true);
			tutv2Bg.SetActive (false);
			tutv2Panel5.SetActive (false);
			exitMainMenu ();
			tutv2Pause = false;
			break;
		case 8:
			tutv2Panel6.SetActive (true);
			// Steps 8 and 9 lift the hero button and then the spell button above the overlay,
			// saving each parent first. Step 10 restores both, so that order must hold.
			tutActiveHeroButtonParent = tutActiveHeroButton.transform.parent.gameObject;
			tutActiveHeroButton.transform.SetParent (tutv2Bg.transform, true);
			tutHero1ActiveButton.interactable = true;
			tutv2ArrowToActiveHero.SetActive (true);
			break;
		case 9:
			tutv2Panel6.SetActive (false);
			tutv2Panel7.SetActive (true);
			tutSpellButtonParent = tutSpellButton.transform.parent.gameObject;
			tutSpellButton.transform.SetParent (tutv2Bg.transform, true);
			tutv2ArrowToActiveHero.SetActive (false);
			tutv2ArrowToSkill.SetActive (true);
			break;
		case 10:
			tutActiveHeroButton.transform.SetParent (tutActiveHeroButtonParent.transform, true);
			tutSpellButton.transform.SetParent (tutSpellButtonParent.transform, true);
			// Clearing selectedHero makes Update hide the selected-hero panel when the skill part
			// of the tutorial ends.
			GameManager.Instance.selectedHero = null;
			tutv2ArrowToSkill.SetActive (false);
			tutv2Bg.SetActive (false);
			tutv2Panel7.SetActive (false);
			tutv2Pause = false;
			break;
		case 11:
			tutv2Panel8.SetActive (true);
			break;
		case 12:
			tutv2Panel8.SetActive (false);
			tutv2Panel9.SetActive (true);
			break;
		case 13:
			tutv2Panel9.SetActive (false);
			tutv2Panel10.SetActive (true);
			break;
		case 14:
			tutv2Bg.SetActive (false);
			tutv2Panel10.SetActive (false);
			tutv2Pause = false;
			tutCommPanel.interactable = true;
			tutFarmWave.SetActive (true);
			tutHero1ActiveButton.interactable = true;
			tutHeroUpg.interactable = true;
			tutTourney.SetActive (true);
			tutUG.SetActive (true);
			tutPirates.SetActive (true);
			tutSettings.interactable = true;
			tutIaps.interactable = true;
			tutAch.interactable = true;
			tutTech.interactable = true;
			tutInv.interactable = true;
			SoundManager.Instance.playReward ();
			// Set before saveData, so the saved data already records the finished tutorial.
			GameManager.Instance.doneTutorial = true;
			DataManager.Instance.saveData (true);
			break;
		default:
			break;
		}
	}

	public bool canClickMap () {
		// The map ignores clicks while the menu, either dark overlay, or a prestige pause is
		// active.
		if (Instance.menu.activeSelf || Instance.blackbg.activeSelf || Instance.deathBlackBg.activeSelf || GameManager.Instance.prestigePause) {
			return false;
		} else {
			return true;
		}
	}

	public void clickedFarmWaveButton () {
		if (GameManager.Instance.isFarmingWave) {
			GameManager.Instance.isFarmingWave = false;
		} else {
			GameManager.Instance.isFarmingWave = true;
		}
		updateFarmWaveButton ();
	}

	/// <summary>
	/// Shows the check mark and a red button while wave farming is on, and a green button while it
	/// is off. Start calls it so the button matches the loaded setting.
	/// </summary>
	public void updateFarmWaveButton () {
		if (GameManager.Instance.isFarmingWave) {
			farmWaveCheck.SetActive (true);
			changeButtonColorV2 (farmWaveButton, "red", true);
		} else {
			farmWaveCheck.SetActive (false);
			changeButtonColorV2 (farmWaveButton, "green", true);
		}
	}

	public void openHeroMenu () {
		menu.SetActive (true);
		heroMenu.SetActive (true);
		// Opening the hero menu during tutorial step 4 is what advances the tutorial to step 5.
		if (onTutNum == 4) {
			Instance.doTutorialScreensV2 ();
		}
	}

	public void openSettingsMenu () {
		menu.SetActive (true);
		settingsMenu.SetActive (true);
	}

	public void openIAPMenu () {
		menu.SetActive (true);
		iapMenu.SetActive (true);
	}

	public void openAchMenu () {
		menu.SetActive (true);
		achMenu.SetActive (true);
	}

	public void openTechMenu () {
		menu.SetActive (true);
		techMenu.SetActive (true);
	}

	public void openInvMenu () {
		menu.SetActive (true);
		invMenu.SetActive (true);
	}

	/// <summary>
	/// The clicked button's parent is the row of header buttons, and the row's parent holds the
	/// pages. The page with the same child index as a button is shown or hidden with it. The loop
	/// stops at childCount - 2, so the row's last child is neither recoloured nor matched to a
	/// page.
	/// </summary>
	public void clickedHeaderButton (GameObject thisButton) {
		GameObject headerParentButtons = thisButton.transform.parent.gameObject;
		GameObject headerParent = headerParentButtons.transform.parent.gameObject;
		int numChildren = headerParentButtons.transform.childCount;
		for (int i = 0; i < numChildren - 1; i++) {
			GameObject thisChild = headerParentButtons.transform.GetChild (i).gameObject;
			if (thisChild == thisButton) {
				changeButtonColorV2 (thisChild, "yellow", true);
				headerParent.transform.GetChild (i).gameObject.SetActive (true);
			} else {
				changeButtonColorV2 (thisChild, "green", true);
				headerParent.transform.GetChild (i).gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Closes every sub-menu and the menu root, then recomputes the combined DPS/HP. Stat changes
	/// made in a menu show at once rather than at the next 5-second refresh.
	/// </summary>
	public void exitMainMenu () {
		heroMenu.SetActive (false);
		settingsMenu.SetActive (false);
		iapMenu.SetActive (false);
		achMenu.SetActive (false);
		techMenu.SetActive (false);
		invMenu.SetActive (false);
		menu.SetActive (false);
		updAggStats ();
	}

	public void openPrestigePanel () {
		blackbg.SetActive (true);
		prestigePanel.SetActive (true);
	}

	public void clickedOpenPrestigeHelp () {
		prestigeHelpMenu.SetActive (true);
	}

	public void clickedExitPrestigeHelp () {
		prestigeHelpMenu.SetActive (false);
	}

	/// <summary>
	/// Hides every child panel under the black background as well as the background itself. The
	/// next panel opened on it starts with no leftover siblings showing.
	/// </summary>
	public void closeBlackBg () {
		for (int i = 0; i < blackbg.transform.childCount; i++) {
			blackbg.transform.GetChild (i).gameObject.SetActive (false);
		}
		blackbg.SetActive (false);
		updAggStats ();
	}

	public void closeIapPanel () {
		iapBlackBg.SetActive (false);
		iapPurchasing.SetActive (false);
		iapFailed.SetActive (false);
		iapSuccessful.SetActive (false);
	}

	/// <summary>
	/// Pauses the game and closes all menus before the prestige tutorial panel appears.
	/// </summary>
	public void openPrestigeTutPanel () {
		tutv2Pause = true;
		exitMainMenu ();
		tutPrestigePanel.SetActive (true);
	}

	public void closePrestigeTutPanel () {
		tutv2Pause = false;
		tutPrestigePanel.SetActive (false);
	}

	public void closeNewUpdatePanel () {
		newUpdatePanel.SetActive (false);
	}

	public void checkOfflineGold () {
		// Runs only with a server connection and a finished tutorial, because the away time comes
		// from the server clock. lastPlayTime is read and written with Convert and the current
		// culture, so both sides use the same format.
		if (LoginManager.Instance.isConnectedPlayfab && GameManager.Instance.doneTutorial) {
			DateTime oldDate = Convert.ToDateTime (GameManager.Instance.lastPlayTime);
			Debug.Log ("old date = " + GameManager.Instance.lastPlayTime);
			Debug.Log ("new date = " + GameManager.Instance.currServerTime);
			TimeSpan t = GameManager.Instance.currServerTime - oldDate;
			int secondsAway = (int)t.TotalSeconds;
			Debug.Log ("offline time = " + secondsAway);
			// Absences under 150 seconds give nothing. The start time is still moved forward, so
			// short absences are not added up.
			if (secondsAway >= 150 && !isWatchingAd) {
				doOfflineGold (secondsAway);
			}
			// Updated whether or not a reward was shown, so the next check measures from now.
			GameManager.Instance.lastPlayTime = Convert.ToString (GameManager.Instance.currServerTime);
		}
	}

	public void doOfflineGold (int timeAwaySecs) {
		saveOfflineSecs = timeAwaySecs;
		totalOfflineGoldAmt = 0;
		// One wave is counted per 10 seconds away. For example, 3600 seconds gives 360 waves.
		int numWavesCleared = timeAwaySecs / 10;
		//gold from each wave cleared
		double amt1 = GameManager.Instance.getActGoldDrop (false, true) * numWavesCleared;
		//chance for chest per enemy
		float amt2 = numWavesCleared * (GameManager.Instance.getChestChance (true) * 0.01f);
		// getChestChance is used as a percent. With 5, 360 waves give 360 × 0.05 = 18 enemy
		// chests, and the fraction is dropped by the int cast.
		int numEnemyChests = (int)amt2;
		double amt3 = GameManager.Instance.getActChestGold (false, true) * numEnemyChests;
		//chance for boss chest per enemy
		float amt4 = numWavesCleared * ((GameManager.Instance.tech25Lvl * 0.25f) * 0.01f);
		// The cast runs before the ×5. With tech25Lvl 2 and 1000 waves: 1000 × 0.005 = 5, so 25
		// boss chests. With 100 waves, 0.5 truncates to 0, giving none.
		int numBossChests = (int)amt4 * 5;
		double amt5 = GameManager.Instance.getActChestGold (false, true) * numBossChests;
		totalOfflineGoldAmt = amt1 + amt3 + amt5;
		// Each tech20 level adds 4%, so level 5 gives ×1.2. The 2x game speed and the ad-free
		// purchase each double the total after that.
		totalOfflineGoldAmt *= (1 + GameManager.Instance.tech20Lvl * 0.04f);
		if (GameManager.Instance.settings2xGameSpeed) {
			totalOfflineGoldAmt *= 2;
		}
		if (GameManager.Instance.iapSkipAds) {
			totalOfflineGoldAmt *= 2;
		}
		offlineGoldBlackBg.SetActive (true);
		offlineGoldPanel.SetActive (true);
		TimeSpan time = TimeSpan.FromSeconds (timeAwaySecs);
		// Picks the shortest time format that fits, for example 90061 seconds shows as "1d 1h 1m
		// 1s" and 75 seconds as "1m 15s".
		if (timeAwaySecs >= 86400) {
			offlineGoldTime.text = string.Format ("{0:D1}d {1:D1}h {2:D1}m {3:D1}s", time.Days, time.Hours, time.Minutes, time.Seconds);
		} else if (timeAwaySecs >= 3600) {
			offlineGoldTime.text = string.Format ("{0:D1}h {1:D1}m {2:D1}s", time.Hours, time.Minutes, time.Seconds);
		} else if (timeAwaySecs >= 60) {
			offlineGoldTime.text = string.Format ("{0:D1}m {1:D1}s", time.Minutes, time.Seconds);
		} else {
			offlineGoldTime.text = string.Format ("{0:D1}s", time.Seconds);
		}
		offlineGoldStats.text = "击 杀 " + numWavesCleared.ToString ("n0") + "敌 人 \n" + "赚 取 " + convertNumberFormat (totalOfflineGoldAmt.ToString ("0")) + "金 币 ";
		SoundManager.Instance.playReward ();
	}

	public void closeOfflineBlackBg () {
		offlineGoldBlackBg.SetActive (false);
		offlineGoldPanel.SetActive (false);
		offlineAdPanel.SetActive (false);
		offlineAdRewardPanel.SetActive (false);
	}

	/// <summary>
	/// Pays out once, then offers to pay the same amount again through an ad. The offer needs a
	/// ready rewarded video, no ad-free purchase, and an absence of at least 900 seconds.
	/// </summary>
	public void collectOfflineGold () {
		GameManager.Instance.goldAmt += totalOfflineGoldAmt;
		SoundManager.Instance.playReward ();
		closeOfflineBlackBg ();
		if (Advertisement.IsReady ("rewardedVideo") && !GameManager.Instance.iapSkipAds) {
			if (saveOfflineSecs >= 900) {
				offlineGoldBlackBg.SetActive (true);
				offlineAdPanel.SetActive (true);
				offlineAdBonusAmt.text = "+" + convertNumberFormat (totalOfflineGoldAmt.ToString ("0")) + " bonus gold!";
			}
		}
	}

	/// <summary>
	/// Picks and prices one random reward, then either shows the offer panel or, with the ad-free
	/// purchase, goes straight to the reward panel. Hiding the button here and resetting
	/// videoAdTimer means Update waits another 250 seconds before offering it again.
	/// </summary>
	public void clickedVideoAdButton () {
		blackbg.SetActive (true);
		videoAdsButton.SetActive (false);
		videoAdTimer = 0f;
		rewardSprite = null;
		rewardString = string.Empty;
		// The reward pool grows with progress: 2 types before any prestige, 4 after one. It is 5
		// whenever q1Num is above zero, whatever the prestige count. Random.Range with ints
		// excludes the upper bound, so 5 gives 0 to 4.
		int numOfRewards = 2; //number of reward types
		if (GameManager.Instance.statPrestiges > 0) {
			numOfRewards = 4;
		}
		if (GameManager.Instance.q1Num > 0)
		{
			numOfRewards = 5;
		}
		videoAdRewardType = UnityEngine.Random.Range (0, numOfRewards);
		//reward gold
		if (videoAdRewardType == 0) {
			rewardSprite = goldIcon;
			rewardString = "金 币 ";
			// Same gold formula as doOfflineGold, fixed at 175 waves and without the tech20, speed
			// and ad-free multipliers.
			int numEnemies = 175; //how many waves to calculate base off of
			//gold
			double amt1 = GameManager.Instance.getActGoldDrop (false, true) * numEnemies;
			float amt2 = numEnemies * (GameManager.Instance.getChestChance (true) * 0.01f);
			int numEnemyChests = (int)amt2;
			double amt3 = GameManager.Instance.getActChestGold (false, true) * numEnemyChests;
			float amt4 = numEnemies * ((GameManager.Instance.tech25Lvl * 0.25f) * 0.01f);
			int numBossChests = (int)amt4 * 5;
			double amt5 = GameManager.Instance.getActChestGold (false, true) * numBossChests;
			videoAdRewardAmt = amt1 + amt3 + amt5;
		} else if (videoAdRewardType == 1) {
			rewardSprite = gemsIcon;
			rewardString = "宝 石 ";
			videoAdRewardAmt = 20;
		} else if (videoAdRewardType == 2) {
			rewardSprite = bpsIcon;
			rewardString = "蓝 图 ";
			// The share falls as the highest wave rises. For example, a highest wave of 600 uses
			// 0.2 of getPrestigeGems(600), rounded to a whole number.
			float multBp = .15f;
			if (GameManager.Instance.statHighestWave > 2500) {
				multBp = .15f;
			} else if (GameManager.Instance.statHighestWave > 1000) {
				multBp = .175f;
			} else if (GameManager.Instance.statHighestWave > 500) {
				multBp = .2f;
			} else if (GameManager.Instance.statHighestWave > 150) {
				multBp = .225f;
			} else {
				multBp = .25f;
			}
			// Waves below 50 are priced as wave 50, so early players still get a non-trivial
			// amount.
			int thisWave = GameManager.Instance.statHighestWave;
			if (thisWave < 50) {
				thisWave = 50;
			}
			videoAdRewardAmt = GameManager.Instance.getPrestigeGems (thisWave) * multBp;
			videoAdRewardAmt = Math.Round (videoAdRewardAmt, 0);
		} else if (videoAdRewardType == 3) {
			rewardSprite = spsIcon;
			rewardString = "技 能 点 ";
			float multSp = .25f;
			if (GameManager.Instance.statHighestWave > 2500) {
				multSp = .25f;
			} else if (GameManager.Instance.statHighestWave > 1000) {
				multSp = .275f;
			} else if (GameManager.Instance.statHighestWave > 500) {
				multSp = .30f;
			} else if (GameManager.Instance.statHighestWave > 150) {
				multSp = .325f;
			} else {
				multSp = .35f;
			}
			int thisWave = GameManager.Instance.statHighestWave;
			if (thisWave < 50) {
				thisWave = 50;
			}
			videoAdRewardAmt = GameManager.Instance.getPrestigeSkillpointAmt (thisWave) * multSp;
			videoAdRewardAmt = Math.Round (videoAdRewardAmt, 0);
			// Rounding can give 0 at low waves, so the skill-point reward is raised to at least 1.
			if (videoAdRewardAmt < 1) {
				videoAdRewardAmt = 1; //give atleast 1 sp
			}
		} else if (videoAdRewardType == 4) {
			rewardSprite = emeraldsIcon;
			rewardString = "绿 宝 石 ";
			videoAdRewardAmt = 3;
			if (GameManager.Instance.iap3xEmeralds) {
				videoAdRewardAmt = 9;
			}
		}
		// With the ad-free purchase, the offer panel and the ad are skipped entirely. The reward
		// panel opens and still advances the 5-ad boost counter.
		if (GameManager.Instance.iapSkipAds) {
			showAdReward ();
		} else {
			videoAdsPanel1.SetActive (true);
			videoAdsPanel1Icon1.sprite = rewardSprite;
			videoAdsPanel1Icon2.sprite = rewardSprite;
			videoAdsPanel1RewardText.text = "+" + convertNumberFormat (videoAdRewardAmt.ToString ("0")) + rewardString;
			videoAdsPanel1Slider.minValue = 0;
			videoAdsPanel1Slider.maxValue = 5;
			// The slider shows progress toward the next permanent boost, counting 0 to 4 ads out
			// of 5.
			videoAdsPanel1Slider.value = GameManager.Instance.videoAdOnNum;
			videoAdsPanel1SliderText.text = GameManager.Instance.videoAdOnNum + " / 5";
			// Each completed set of 5 ads adds 25%, so videoAdBoost 2 shows "+50%".
			videoAdsPanel1PermText.text = "+" + GameManager.Instance.videoAdBoost * 25 + "%";
		}
	}

	/// <summary>
	/// Closes whichever overlay launched the ad before showing it. If no rewarded video is ready,
	/// nothing further happens and isWatchingAd stays false.
	/// </summary>
	public void clickedWatchVideoAdButton (bool adIsForOfflineGold) {
		videoAdIsForOfflineGold = adIsForOfflineGold;
		if (!videoAdIsForOfflineGold) {
			closeBlackBg ();
		} else {
			closeOfflineBlackBg ();
		}
		if (Advertisement.IsReady ("rewardedVideo")) {
			isWatchingAd = true;
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show ("rewardedVideo", options);
		}
	}

	/// <summary>
	/// Routes the finished ad to the offline bonus panel or the random reward panel, based on the
	/// flag stored when the ad started.
	/// </summary>
	void HandleShowResult (ShowResult result) {
		if (videoAdIsForOfflineGold) {
			show2xOfflineBonus ();
		} else {
			showAdReward ();
		}
	}

	private void show2xOfflineBonus () {
		offlineGoldBlackBg.SetActive (true);
		offlineAdRewardPanel.SetActive (true);
		offlineAdRewardAmt.text = "+" + convertNumberFormat (totalOfflineGoldAmt.ToString ("0")) + " bonus gold!";
	}

	/// <summary>
	/// Pays totalOfflineGoldAmt a second time and clears isWatchingAd, so checkOfflineGold can
	/// offer offline gold again.
	/// </summary>
	public void collectOfflineAdGold () {
		GameManager.Instance.goldAmt += totalOfflineGoldAmt;
		isWatchingAd = false;
		SoundManager.Instance.playReward ();
		closeOfflineBlackBg ();
	}

	/// <summary>
	/// Each reward shown advances videoAdOnNum. On the 5th, the counter returns to 0, videoAdBoost
	/// rises by one, and the boost panel replaces the progress panel.
	/// </summary>
	public void showAdReward () {
		blackbg.SetActive (true);
		videoAdsPanel2.SetActive (true);
		videoAdsPanel2Icon1.sprite = rewardSprite;
		videoAdsPanel2Icon2.sprite = rewardSprite;
		videoAdsPanel2RewardText.text = "+" + convertNumberFormat (videoAdRewardAmt.ToString ("0")) + rewardString;
		GameManager.Instance.videoAdOnNum++;
		if (GameManager.Instance.videoAdOnNum >= 5) {
			GameManager.Instance.videoAdOnNum = 0;
			GameManager.Instance.videoAdBoost++;
			videoAdsPanel2Sub1.SetActive (false);
			videoAdsPanel2Sub2.SetActive (true);
			videoAdsPanel2Sub2PermText.text = "+" + GameManager.Instance.videoAdBoost * 25 + "%";
		} else {
			videoAdsPanel2Sub1.SetActive (true);
			videoAdsPanel2Sub2.SetActive (false);
			videoAdsPanel2Sub1Slider.minValue = 0;
			videoAdsPanel2Sub1Slider.maxValue = 5;
			videoAdsPanel2Sub1Slider.value = GameManager.Instance.videoAdOnNum;
			videoAdsPanel2Sub1SliderText.text = GameManager.Instance.videoAdOnNum + " / 5";
			videoAdsPanel2Sub1PermText.text = "+" + GameManager.Instance.videoAdBoost * 25 + "%";
		}
	}

	/// <summary>
	/// Credits the balance chosen by videoAdRewardType. Gold and bpAmt take the double amount,
	/// while gems, spAmt and medAmt take it cast to int. The save afterwards keeps the reward even
	/// if the game closes.
	/// </summary>
	public void clickedCollectAdReward () {
		isWatchingAd = false;
		videoAdsWatchedThisSession++;
		GameManager.Instance.statAdsWatched++;
		SoundManager.Instance.playReward ();
		closeBlackBg ();
		if (videoAdRewardType == 0) {
			GameManager.Instance.goldAmt += videoAdRewardAmt;
		} else if (videoAdRewardType == 1) {
			GameManager.Instance.gemsAmt += (int)videoAdRewardAmt;
		} else if (videoAdRewardType == 2) {
			GameManager.Instance.bpAmt += videoAdRewardAmt;
		} else if (videoAdRewardType == 3) {
			GameManager.Instance.spAmt += (int)videoAdRewardAmt;
		} else if (videoAdRewardType == 4) {
			GameManager.Instance.medAmt += (int)videoAdRewardAmt;
		}
		DataManager.Instance.saveData (false);
	}
		
	public void checkDailyBonus () {
		// Server time is cut to a date and parsed back, so both sides compare whole days.
		// lastDailyDate must use the yyyy/MM/dd format, or ParseExact throws.
		DateTime currentDate = DateTime.ParseExact (GameManager.Instance.currServerTime.ToString ("yyyy/MM/dd"), "yyyy/MM/dd", null);
		DateTime oldDate = DateTime.ParseExact (GameManager.Instance.lastDailyDate, "yyyy/MM/dd", null);
		// The video ad button is hidden while the daily bonus is available. Update also resets
		// videoAdTimer while the daily button shows, so the two never appear together.
		if (currentDate > oldDate && GameManager.Instance.doneTutorial) {
			dailyBonusButton.SetActive (true);
			videoAdsButton.SetActive (false);
		}
	}

	public void clickedDailyBonusButton () {
		blackbg.SetActive (true);
		dailyBonusButton.SetActive (false);
		dailyBonusPanel.SetActive (true);
		SoundManager.Instance.playReward ();
		DateTime currentDate = DateTime.ParseExact (GameManager.Instance.currServerTime.ToString ("yyyy/MM/dd"), "yyyy/MM/dd", null);
		DateTime oldDate = DateTime.ParseExact (GameManager.Instance.lastDailyDate, "yyyy/MM/dd", null);
		TimeSpan t = currentDate - oldDate;
		// A gap of exactly one day extends the streak. Any other gap, including several missed
		// days, restarts it at 1.
		if (t.Days == 1) {
			GameManager.Instance.consecDaysPlayed++;
		} else {
			GameManager.Instance.consecDaysPlayed = 1;
		}
		double mult = GameManager.Instance.consecDaysPlayed;
		// The streak multiplier is capped at 10. On day 4, for example, the player gets 4 × the
		// 500-wave gold, 60 gems, 300 hero exp and 100 commander exp.
		if (mult > 10) {
			mult = 10;
		}
		//gold
		int numEnemies = 500; //how many waves to calculate base off of
		double amt1 = GameManager.Instance.getActGoldDrop (false, true) * numEnemies;
		float amt2 = numEnemies * (GameManager.Instance.getChestChance (true) * 0.01f);
		int numEnemyChests = (int)amt2;
		double amt3 = GameManager.Instance.getActChestGold (false, true) * numEnemyChests;
		float amt4 = numEnemies * ((GameManager.Instance.tech25Lvl * 0.25f) * 0.01f);
		int numBossChests = (int)amt4 * 5;
		double amt5 = GameManager.Instance.getActChestGold (false, true) * numBossChests;
		//calculate reward gold amt
		double rewardGold = amt1 + amt3 + amt5;
		// Same gold formula as the video reward, based on 500 waves and then multiplied by the
		// streak.
		rewardGold *= mult;
		GameManager.Instance.goldAmt += rewardGold;
		//gems
		int rewardGems = 15 * (int)mult;
		GameManager.Instance.gemsAmt += rewardGems;
		//hero exp
		int amt6 = 75 * (int)mult;
		//equip
		for (int i = 0; i < GameManager.Instance.activeHeroes.Count; i++) {
			Hero thisHero = GameManager.Instance.activeHeroes [i];
			// The same exp goes to both the equipment and evolve bars of every active hero. Each
			// bar is checked once, so one claim triggers at most one getNewEquip and one
			// evolveHero per hero.
			thisHero.equipCurrExp += amt6;
			if (thisHero.equipCurrExp >= thisHero.equipNextExp) {
				EquipmentManager.Instance.getNewEquip (thisHero);
			}
			//evolve
			thisHero.evolveCurrExp += amt6;
			if (thisHero.evolveCurrExp >= thisHero.evolveNextExp) {
				thisHero.evolveHero ();
			}
		}
		//comm exp
		int amt7 = 25 * (int)mult;
		GameManager.Instance.addNewCommExp (amt7);
		dailyBonusConsecDaysText.text = "Consecutive Days Played: " + GameManager.Instance.consecDaysPlayed;
		dailyBonusMultiplierText.text = mult + "x Multiplier";
		dailyBonusRewardsText.text = "+" + convertNumberFormat (rewardGold.ToString ("0")) + " gold\n" + "+" + rewardGems.ToString ("n0") + " gems\n" + "+" + amt7.ToString ("n0") + " commander exp\n" + "+" + amt6.ToString ("n0") + " active hero exp";
		// Storing today's server date makes checkDailyBonus return false until the next day. No
		// save is made here.
		GameManager.Instance.lastDailyDate = GameManager.Instance.currServerTime.ToString ("yyyy/MM/dd");
	}

	public void openTournBoostPanel () {
		tournPanel.SetActive (true);
		// WebGL builds show the other purchase button, and every other platform shows the mobile
		// one.
		if (Application.platform != RuntimePlatform.WebGLPlayer) {
			mobileTournIAPButton.SetActive (true);
			kongTournIAPButton.SetActive (false);
		} else {
			mobileTournIAPButton.SetActive (false);
			kongTournIAPButton.SetActive (true);
		}
	}

	public void closeTournBoostPanel () {
		tournPanel.SetActive (false);
	}

	/// <summary>
	/// Marks the game as rated before opening the store page, so that is recorded even if the page
	/// fails to open. WebGL opens nothing.
	/// </summary>
	public void rateButtonClicked () {
		closeRateScreen ();
		GameManager.Instance.hasRatedYet = true;
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Application.OpenURL ("itms-apps://itunes.apple.com/app/YOUR_APP_STORE_ID");
		} else if (Application.platform == RuntimePlatform.Android) {
			Application.OpenURL ("market://details?id=YOUR_ANDROID_PACKAGE_NAME");
		} else if (Application.platform == RuntimePlatform.WebGLPlayer) {
		}
	}

	public void closeRateScreen () {
		rateMePanel.SetActive (false);
	}

	/// <summary>
	/// Mobile platforms open the page with Application.OpenURL, and WebGL runs window.open in the
	/// page through ExternalEval. Other platforms do nothing. The next three social buttons follow
	/// the same pattern.
	/// </summary>
	public void redditButtonClicked () {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			//open Reddit
			Application.OpenURL ("http://www.reddit.com/r/ExampleGame");
		} else if (Application.platform == RuntimePlatform.Android) {
			//open Reddit
			Application.OpenURL ("http://www.reddit.com/r/ExampleGame");
		} else if (Application.platform == RuntimePlatform.WebGLPlayer) {
			Application.ExternalEval ("window.open(\"http://www.reddit.com/r/ExampleGame\")");
		}
	}

	public void facebookButtonClicked () {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Application.OpenURL ("https://www.facebook.com/ExampleGame/");
		} else if (Application.platform == RuntimePlatform.Android) {
			Application.OpenURL ("https://www.facebook.com/ExampleGame/");
		} else if (Application.platform == RuntimePlatform.WebGLPlayer) {
			Application.ExternalEval ("window.open(\"https://www.facebook.com/ExampleGame\")");
		}
	}

	public void twitterButtonClicked () {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Application.OpenURL ("https://twitter.com/ExampleStudio");
		} else if (Application.platform == RuntimePlatform.Android) {
			Application.OpenURL ("https://twitter.com/ExampleStudio");
		} else if (Application.platform == RuntimePlatform.WebGLPlayer) {
			Application.ExternalEval ("window.open(\"https://twitter.com/ExampleStudio\")");
		}
	}

	public void discordButtonClicked () {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Application.OpenURL ("https://discord.gg/EXAMPLE");
		} else if (Application.platform == RuntimePlatform.Android) {
			Application.OpenURL ("https://discord.gg/EXAMPLE");
		} else if (Application.platform == RuntimePlatform.WebGLPlayer) {
			Application.ExternalEval ("window.open(\"https://discord.gg/EXAMPLE\")");
		}
	}

	public void changeButtonColor (GameObject _button, Color color) {
		//do nothing
	}

	/// <summary>
	/// Swaps the button's sprite for the full or half version of the named colour. A colour string
	/// other than the five handled leaves buttonSprite null and assigns that.
	/// </summary>
	public void changeButtonColorV2 (GameObject _button, string color, bool full = false) {
		Sprite buttonSprite = null;
		if (color == "green") {
			if (full) {
				buttonSprite = button_green_full;
			} else {
				buttonSprite = button_green_half;
			}
		} else if (color == "red") {
			if (full) {
				buttonSprite = button_red_full;
			} else {
				buttonSprite = button_red_half;
			}
		} else if (color == "grey") {
			if (full) {
				buttonSprite = button_grey_full;
			} else {
				buttonSprite = button_grey_half;
			}
		} else if (color == "yellow") {
			if (full) {
				buttonSprite = button_yellow_full;
			} else {
				buttonSprite = button_yellow_half;
			}
		} else if (color == "blue") {
			if (full) {
				buttonSprite = button_blue_full;
			} else {
				buttonSprite = button_blue_half;
			}
		}
		_button.GetComponent<Image> ().sprite = buttonSprite;
	}

	//for shortening up really big numbers into other number formats
	public string convertNumberFormat (string inputNumString) {
		//check scientific notation
		double myDouble = double.Parse (inputNumString);
		// Large values switch to scientific notation when the setting is on. For example,
		// 1234567890123456 shows as 1.23E+15.
		if (GameManager.Instance.settingScientificNotation && myDouble >= 1e+15) {
			return myDouble.ToString ("0.00E+0");
		}
		string myFinalNumString = "1";
		string alpha = "abcdefghijklmnopqrstuvwxyz";
		// The number of 3-digit groups comes from the string length, so the input must be a plain
		// digit string such as ToString("0") produces. For "1234567", length 7 gives (7 - 1) / 3 =
		// 2 groups.
		int numFives = (inputNumString.Length - 1) / 3;
		//add leteral zeros
		for (int i = 0; i < numFives; i++) {
			myFinalNumString += "000";
		}
		//convert to double for division
		double converterDouble = double.Parse (myFinalNumString);
		// Dividing by 10^(3 × groups) scales the value. "1234567" ÷ 1,000,000 = 1.234567, which
		// formats as "1.23" and then takes the "M" suffix.
		double miniDouble = myDouble / converterDouble;
		string finalString = string.Empty;
		// Values under 1000 keep no decimals, and scaled values keep two.
		if (numFives > 0) {
			finalString = miniDouble.ToString ("n2");
		} else {
			finalString = miniDouble.ToString ("n0");
		}
		if (numFives == 0) {
			//do nothing
		} else if (numFives == 1) {
			finalString += "K";
		} else if (numFives == 2) {
			finalString += "M";
		} else if (numFives == 3) {
			finalString += "B";
		} else if (numFives == 4) {
			finalString += "T";
		} else {
			// From 5 groups on, the suffix is two letters, counted from "aa". 5 groups gives "aa",
			// 6 gives "ab", 30 gives "az" and 31 gives "ba".
			int div = (numFives - 5) / 26;
			finalString += alpha [div];
			finalString += alpha [numFives - 5 - (div * 26)];
		}
		return finalString;
	}

	public string bigNum () {
		return string.Empty;
	}

	/// <summary>
	/// Sums the DPS and max HP of all active heroes into the two summary texts. An empty hero list
	/// shows 0 for both.
	/// </summary>
	public void updAggStats () {
		double tempDps = 0;
		double tempHp = 0;
		for (int i = 0; i < GameManager.Instance.activeHeroes.Count; i++) {
			tempDps += GameManager.Instance.activeHeroes [i].getActDps (GameManager.Instance.activeHeroes [i].baseDps, true);
			tempHp += GameManager.Instance.activeHeroes [i].getActMaxHp (GameManager.Instance.activeHeroes [i].baseDps);
		}
		aggHeroDPS.text = convertNumberFormat (tempDps.ToString ("0"));
		aggHeroHP.text = convertNumberFormat (tempHp.ToString ("0"));
	}

	/// <summary>
	/// Gives the bpAmt price of the next tech. Only the number of techs with any level counts, not
	/// their levels. Starting at 25, each step multiplies and rounds. With three techs: 25 → 37.5 →
	/// 38, then 57, then 85.5 → 86. Math.Round rounds halves to the even number.
	/// </summary>
	private double getNextTechCost () {
		double cost = 25; //base cost
		//get current tech lvl
		int totalCurrLvl = 0;
		if (GameManager.Instance.tech1Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech2Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech3Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech4Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech5Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech6Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech7Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech8Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech9Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech10Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech11Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech12Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech13Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech14Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech15Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech16Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech17Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech18Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech19Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech20Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech21Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech22Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech23Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech24Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech25Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech26Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech27Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech28Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech29Lvl > 0) {
			totalCurrLvl++;
		}
		if (GameManager.Instance.tech30Lvl > 0) {
			totalCurrLvl++;
		}
		if (totalCurrLvl > 0) {
			//calculate current cost
			for (int i = 1; i <= totalCurrLvl; i++) {
				// Steps 5, 10, 15, 20, 25 and 30 use the larger jumps ×3, ×4, ×5, ×6, ×7 and ×8.
				// The other steps use ×1.5, ×1.75, ×2 and ×2.25 up to step 19, and ×2.5 after step
				// 20.
				if (i < 5) {
					cost *= 1.5f;
				} else if (i == 5) {
					cost *= 3;
				} else if (i < 10) {
					cost *= 1.75f;
				} else if (i == 10) {
					cost *= 4;
				} else if (i < 15) {
					cost *= 2;
				} else if (i == 15) {
					cost *= 5;
				} else if (i < 20) {
					cost *= 2.25f;
				} else if (i == 20) {
					cost *= 6;
				} else if (i == 25) {
					cost *= 7;
				} else if (i == 30) {
					cost *= 8;
				} else {
					cost *= 2.5f;
				}
				// Rounding after every step makes each price build on the rounded one before it.
				cost = Math.Round (cost, 0);
			}
		}
		// With all 30 techs owned, the price is set out of reach, so the tech notification stays
		// off.
		if (totalCurrLvl == 30) {
			cost = 1e+308;
		}
		return cost;
	}

	/// <summary>
	/// Each owned badge adds 2 to the base price of 2. Three badges, for example, cost 8 emeralds.
	/// With all 23 owned, 999999 keeps the badge notification off.
	/// </summary>
	private int getNextBadgeCost () {
		int cost = 2;
		int totalCurrLvl = 0;
		//badges
		if (GameManager.Instance.badge1Lvl > 0) {
			totalCurrLvl++;
			cost += 2;
		}
		if (GameManager.Instance.badge2Lvl > 0) {
			totalCurrLvl++;
			cost += 2;
		}
		if (GameManager.Instance.badge3Lvl > 0) {
			totalCurrLvl++;
			cost += 2;
		}
		if (GameManager.Instance.badge4Lvl > 0) {
			totalCurrLvl++;
			cost += 2;
		}
		if (GameManager.Instance.badge5Lvl > 0) {
			totalCurrLvl++;
			cost += 2;
		}
		if (GameManager.Instance.badge6Lvl > 0) {
			totalCurrLvl++;
			cost += 2;
		}
		if (GameManager.Instance.badge7Lvl > 0) {
			totalCurrLvl++;
			cost += 2;
		}
		if (GameManager.Instance.badge8Lvl > 0) {
			totalCurrLvl++;
			cost += 2;
		}
		if (GameManager.Instance.badge9Lvl > 0) {
			totalCurrLvl++;
			cost += 2;
		}
		if (GameManager.Instance.badge10Lvl > 0) {
			totalCurrLvl++;
			cost += 2;
		}
		if (GameManager.Instance.badge11Lvl > 0) {
			totalCurrLvl++;
			cost += 2;
		}
		if (GameManager.Instance.badge12Lvl > 0) {
			totalCurrLvl++;
			cost += 2;
		}
		if (GameManager.Instance.badge13Lvl > 0) {
			totalCurrLvl++;
			cost += 2;
		}
		if (GameManager.Instance.badge14Lvl > 0) {
			totalCurrLvl++;
			cost += 2;
		}
		if (GameManager.Instance.badge15Lvl > 0) {
			totalCurrLvl++;
			cost += 2;
		}
		if (GameManager.Instance.badge16Lvl > 0) {
			totalCurrLvl++;
			cost += 2;
		}
		if (GameManager.Instance.badge17Lvl > 0) {
			totalCurrLvl++;
			cost += 2;
		}
		if (GameManager.Instance.badge18Lvl > 0) {
			totalCurrLvl++;
			cost += 2;
		}
		if (GameManager.Instance.badge19Lvl > 0) {
			totalCurrLvl++;
			cost += 2;
		}
		if (GameManager.Instance.badge20Lvl > 0) {
			totalCurrLvl++;
			cost += 2;
		}
		if (GameManager.Instance.badge21Lvl > 0) {
			totalCurrLvl++;
			cost += 2;
		}
		if (GameManager.Instance.badge22Lvl > 0) {
			totalCurrLvl++;
			cost += 2;
		}
		if (GameManager.Instance.badge23Lvl > 0) {
			totalCurrLvl++;
			cost += 2;
		}
		if (totalCurrLvl == 23) {
			cost = 999999;
		}
		return cost;
	}

	/// <summary>
	/// Runs every frame: it refreshes the balances, the bars and notification visibility, and the
	/// prestige timer. Once the tutorial is done, it also gates the mini-game buttons, times the
	/// video ad button and handles the Android back key.
	/// </summary>
	void Update () {
		goldAmtBigText.text = convertNumberFormat (GameManager.Instance.goldAmt.ToString ("0"));
		goldAmtText.text = convertNumberFormat (GameManager.Instance.goldAmt.ToString ("0"));
		bpAmtText.text = convertNumberFormat (GameManager.Instance.bpAmt.ToString ("0"));
		scrapsAmtText.text = convertNumberFormat (GameManager.Instance.scrapsAmt.ToString ("0"));
		spAmtText.text = convertNumberFormat (GameManager.Instance.spAmt.ToString ("0"));
		medAmtText.text = GameManager.Instance.medAmt.ToString ("n0");
		gemsAmtText.text = GameManager.Instance.gemsAmt.ToString ("n0");
		// The full hero stat sum runs only every 5 seconds rather than each frame.
		updAggStatsTimer += Time.deltaTime;
		if (updAggStatsTimer >= 5) {
			updAggStatsTimer = 0;
			updAggStats ();
		}
		if (GameManager.Instance.settingsHpManaBars) {
			heroBarsParent.SetActive (true);
			enemyBarsParent.SetActive (true);
		} else {
			heroBarsParent.SetActive (false);
			enemyBarsParent.SetActive (false);
		}
		// The selected-hero panel follows GameManager.selectedHero, so clearing it anywhere hides
		// the panel on the next frame.
		selectedHeroPanel.SetActive (GameManager.Instance.selectedHero != null);
		// The main notification dot shows if any of the missions, achievements or quests dots is
		// active.
		if (
			notifIconMissions.activeSelf ||
			notifIconAchievements.activeSelf ||
			notifIconQuests.activeSelf) {
			notifIconMain.SetActive (true);
		} else {
			notifIconMain.SetActive (false);
		}
		//tech
		if (savedBps != GameManager.Instance.bpAmt) {
			// The cache updates before the check, so the tech cost is worked out once per balance
			// change.
			savedBps = GameManager.Instance.bpAmt;
			double nextCost = getNextTechCost ();
			if (GameManager.Instance.bpAmt >= nextCost) {
				notifIconTech.SetActive (true);
				notifIconTechSub.SetActive (true);
			} else {
				notifIconTech.SetActive (false);
				notifIconTechSub.SetActive (false);
			}
		}
		//badges
		if (savedEmeralds != GameManager.Instance.medAmt) {
			// Only a change in medAmt re-checks the badge price, the same way as the bpAmt check
			// above.
			savedEmeralds = GameManager.Instance.medAmt;
			int nextCost = getNextBadgeCost ();
			if (GameManager.Instance.medAmt >= nextCost) {
				notifIconBadge.SetActive (true);
				notifIconBadgeSub.SetActive (true);
			} else {
				notifIconBadge.SetActive (false);
				notifIconBadgeSub.SetActive (false);
			}
		}
		if (LoginManager.Instance.isConnectedPlayfab) {
			uniqueIdentifierText.text = "> Unique Identifier: " + LoginManager.Instance.playFabID;
		} else {
			uniqueIdentifierText.text = "> Unique Identifier: n/a (not connected to server)";
		}
		// The prestige run time uses the same format as the offline-gold time: days shown from
		// 86400 seconds, hours from 3600, minutes from 60.
		TimeSpan time = TimeSpan.FromSeconds (GameManager.Instance.statCurrPrestigeTime);
		if (GameManager.Instance.statCurrPrestigeTime >= 86400) {
			prestigeTimeText.text = "时 间 ： " + String.Format ("{0:D1}d {1:D1}h {2:D1}m {3:D1}s", time.Days, time.Hours, time.Minutes, time.Seconds);
		} else if (GameManager.Instance.statCurrPrestigeTime >= 3600) {
			prestigeTimeText.text = "时 间 ： " + String.Format ("{0:D1}h {1:D1}m {2:D1}s", time.Hours, time.Minutes, time.Seconds);
		} else if (GameManager.Instance.statCurrPrestigeTime >= 60) {
			prestigeTimeText.text = "时 间 ： " + String.Format ("{0:D1}m {1:D1}s", time.Minutes, time.Seconds);
		} else {
			prestigeTimeText.text = "时 间 ： " + String.Format ("{0:D1}s", time.Seconds);
		}

		// Before the tutorial is done, Update stops here. The mini-game buttons, video ad timer
		// and back key stay inactive until then.
		if (!GameManager.Instance.doneTutorial) {
			return;
		}

		//check if any mini games have loaded
		if (!TheUnderground.Instance.loadingMiniGame && 
		    !TheUnderground.Instance.playingMiniGame &&
		    !PirateRaid.Instance.loadingMiniGame &&
		    !PirateRaid.Instance.playingMiniGame
		    ) {
			// While either mini-game is loading or playing, the entry buttons and farm button are
			// hidden and the hero menu button is disabled. This keeps a second mode from starting.
			TheUnderground.Instance.uiButton.SetActive (true);
			TournamentManager.Instance.uiButton.SetActive (true);
			PirateRaid.Instance.uiButton.SetActive (true);
			heroMenuButton.enabled = true;
			heroStopIcon.SetActive (false);
			farmWaveButton.SetActive (true);
		} else {
			TheUnderground.Instance.uiButton.SetActive (false);
			TournamentManager.Instance.uiButton.SetActive (false);
			PirateRaid.Instance.uiButton.SetActive (false);
			heroMenuButton.enabled = false;
			heroStopIcon.SetActive (true);
			farmWaveButton.SetActive (false);
		}

		//update leaderboards
		updateLeaderboardTimer += Time.deltaTime;

		//video ad button
		if (GameManager.Instance.doneTutorial) {
			// After 250 seconds the button appears if no daily bonus is waiting and the session
			// cap is not reached. If an ad is not ready, the cap is reached, or the daily bonus is
			// up, the timer restarts at 0 and waits another 250 seconds.
			if (videoAdTimer < 250) {
				videoAdTimer += Time.deltaTime;
			} else {
				if (!videoAdsButton.activeSelf) {
					if (!dailyBonusButton.activeSelf) {
						// Ad-free players are capped at 7 rewards a session, and in that case the
						// timer is not reset.
						if (GameManager.Instance.iapSkipAds) {
							if (videoAdsWatchedThisSession < 7) {
								videoAdsButton.SetActive (true);
							}
						} else {
							if (Advertisement.IsReady ("rewardedVideo")) {
								if (videoAdsWatchedThisSession < 10) {
									videoAdsButton.SetActive (true);
								} else {
									videoAdTimer = 0;
								}
							} else {
								videoAdTimer = 0;
							}
						}
					} else {
						videoAdTimer = 0;
					}
				}
			}
		}

		//back button - close blackbg
		if (Application.platform == RuntimePlatform.Android) {
			// The back key closes the dark overlay first, then the menu, and only quits the app
			// when neither is open.
			if (Input.GetKeyDown (KeyCode.Escape)) {
				if (blackbg.activeSelf) {
					closeBlackBg ();
				} else if (menu.activeSelf) {
					exitMainMenu ();
				} else {
					Application.Quit ();
				}
			}
		}
	}
}
