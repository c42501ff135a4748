/*
 * Holds the saved player state of an idle wave-battle game as one Unity singleton and runs wave
 * progression and prestige resets. saveData turns the whole component into JSON with JsonUtility,
 * and loadData overwrites it from DataManager's stored string, so every public field here is part
 * of the save. doNextWave advances the wave, grows enemy base damage and gold through a tiered
 * multiplier table, and awards commander experience, mission progress and quest progress.
 * doPrestige turns the reached wave into currencies, rebuilds the enemy curve for a lower starting
 * wave, saves, and lets Update reload the scene. Update also clamps gold, runs the death and
 * prestige timers, ticks per-second stats, and every 30 seconds saves and resyncs with PlayFab
 * server time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;
using PlayFab;
using PlayFab.ClientModels;
using System.Linq;

[System.Serializable]
public class GameManager : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake and read by other managers. Being static, it is left out of the JSON that
	/// saveData writes.
	/// </summary>
	public static GameManager Instance;
	/// <summary>
	/// checkTitleContent compares this with the "VersionNumber" and "VersionNumberTest" title-data
	/// entries. On WebGL it shows the update text only when neither of them matches.
	/// </summary>
	private const int versionNumber = 7;
	/// <summary>
	/// Private and not serialized, so it starts at 10 on every new instance, including after the
	/// prestige scene reload. checkServerStuff increments it before testing for &gt;= 10, so the
	/// first successful server check fetches title data and then every tenth one does.
	/// </summary>
	private int titleContentCheck = 10;

	//Other
	public bool doneTutorial;
	public bool showedPrestigeTut;
	/// <summary>
	/// Update rounds this to whole units every frame and clamps it to the range 0 to 1e308.
	/// </summary>
	public double goldAmt;
	public double bpAmt;
	public int scrapsAmt;
	public int spAmt;
	public int medAmt;
	public int gemsAmt;

	//Commander Stuff
	public bool prestigePause;
	/// <summary>
	/// doPrestige sets this to the new starting wave plus 49.
	/// </summary>
	public int nextPrestigeWave;
	/// <summary>
	/// Counts seconds after doPrestige sets prestigePause. Update reloads the scene once it reaches
	/// 5.
	/// </summary>
	private float prestigeTimer;
	public int commIcon;
	public string commName;
	public int commLevel;
	public int commLastExp;
	/// <summary>
	/// commLastExp and commNextExp bracket the current level. addNewCommExp moves both when
	/// commCurrExp reaches commNextExp.
	/// </summary>
	public int commCurrExp;
	public int commNextExp;
	/// <summary>
	/// Sum of every commander level gained. getActGoldDrop reads it as a percentage, so 50 gives a
	/// 1.5x gold factor.
	/// </summary>
	public int commBonus;

	//Enemy Stats
	public int enemyWaveNum;
	/// <summary>
	/// Base damage for the current wave. getActEnemyHp also derives enemy health from this value,
	/// at 12 times it.
	/// </summary>
	public double enemyBaseDps;
	public double enemyBaseGold;
	/// <summary>
	/// restartWave sets this when the same wave is replayed. doNextWave and doPrestige clear it.
	/// </summary>
	public bool alreadyPlayedWave;

	//Hero Stuff
	public List<Hero> activeHeroes;
	/// <summary>
	/// reviveActiveHeroes resets this to the full team size. loadData and doPrestige set it to
	/// zero.
	/// </summary>
	public int numAliveHeroes;
	public Hero selectedHero;

	//Talent Tree
	public int treeAll1Lvl;
	public int treeAll2Lvl;
	public int treeAll3Lvl;
	public int treeAll4Lvl;
	public int treeAll5Lvl;
	public int treeAll6Lvl;
	public int treeAll7Lvl;

	public int treeMelee1Lvl;
	public int treeMelee2Lvl;
	public int treeMelee3Lvl;
	public int treeMelee4Lvl;
	public int treeMelee5Lvl;

	public int treeRange1Lvl;
	public int treeRange2Lvl;
	public int treeRange3Lvl;
	public int treeRange4Lvl;
	public int treeRange5Lvl;

	public int treeMage1Lvl;
	public int treeMage2Lvl;
	public int treeMage3Lvl;
	public int treeMage4Lvl;
	public int treeMage5Lvl;


	//Tech Tree
	public int tech1Lvl;
	public int tech2Lvl;
	public int tech3Lvl;
	public int tech4Lvl;
	public int tech5Lvl;
	public int tech6Lvl;
	public int tech7Lvl;
	public int tech8Lvl;
	public int tech9Lvl;
	public int tech10Lvl;
	public int tech11Lvl;
	public int tech12Lvl;
	public int tech13Lvl;
	public int tech14Lvl;
	public int tech15Lvl;
	public int tech16Lvl;
	public int tech17Lvl;
	public int tech18Lvl;
	public int tech19Lvl;
	public int tech20Lvl;
	public int tech21Lvl;
	public int tech22Lvl;
	public int tech23Lvl;
	public int tech24Lvl;
	public int tech25Lvl;
	public int tech26Lvl;
	public int tech27Lvl;
	public int tech28Lvl;
	public int tech29Lvl;
	public int tech30Lvl;

	//Tech Reset
	public double tech1PaidFor;
	public double tech2PaidFor;
	public double tech3PaidFor;
	public double tech4PaidFor;
	public double tech5PaidFor;
	public double tech6PaidFor;
	public double tech7PaidFor;
	public double tech8PaidFor;
	public double tech9PaidFor;
	public double tech10PaidFor;
	public double tech11PaidFor;
	public double tech12PaidFor;
	public double tech13PaidFor;
	public double tech14PaidFor;
	public double tech15PaidFor;
	public double tech16PaidFor;
	public double tech17PaidFor;
	public double tech18PaidFor;
	public double tech19PaidFor;
	public double tech20PaidFor;
	public double tech21PaidFor;
	public double tech22PaidFor;
	public double tech23PaidFor;
	public double tech24PaidFor;
	public double tech25PaidFor;
	public double tech26PaidFor;
	public double tech27PaidFor;
	public double tech28PaidFor;
	public double tech29PaidFor;
	public double tech30PaidFor;
	public double tech31PaidFor;

	//Badge Upgrades - V1.2
	public int badge1Lvl;
	public int badge2Lvl;
	public int badge3Lvl;
	public int badge4Lvl;
	public int badge5Lvl;
	public int badge6Lvl;
	public int badge7Lvl;
	public int badge8Lvl;
	public int badge9Lvl;
	public int badge10Lvl;
	public int badge11Lvl;
	public int badge12Lvl;
	public int badge13Lvl;
	public int badge14Lvl;
	public int badge15Lvl;
	public int badge16Lvl;
	public int badge17Lvl;
	public int badge18Lvl;
	public int badge19Lvl;
	public int badge20Lvl;
	public int badge21Lvl;
	public int badge22Lvl;
	public int badge23Lvl;

	//Paid Reset
	public int badge1PaidFor;
	public int badge2PaidFor;
	public int badge3PaidFor;
	public int badge4PaidFor;
	public int badge5PaidFor;
	public int badge6PaidFor;
	public int badge7PaidFor;
	public int badge8PaidFor;
	public int badge9PaidFor;
	public int badge10PaidFor;
	public int badge11PaidFor;
	public int badge12PaidFor;
	public int badge13PaidFor;
	public int badge14PaidFor;
	public int badge15PaidFor;
	public int badge16PaidFor;
	public int badge17PaidFor;
	public int badge18PaidFor;
	public int badge19PaidFor;
	public int badge20PaidFor;
	public int badge21PaidFor;
	public int badge22PaidFor;
	public int badge23PaidFor;

	//IAP Stuff
	public bool iapSkipAds;
	public bool iap2xGameSpeed;
	public bool iap2xGameSpeedTemp;
	/// <summary>
	/// Update lowers this by one per second, but only while the temporary boost is on, the
	/// permanent purchase is absent and the 2x speed setting is enabled. At zero it turns the
	/// temporary boost and the setting off.
	/// </summary>
	public int iap2xGameSpeedTimer;
	/// <summary>
	/// These integer bonuses enter the gold and gem formulas as plain multipliers. A value of 1 is
	/// neutral, and 0 makes the product 0.
	/// </summary>
	public int iap3xDpsHpBonus;
	public int iap3xGoldBonus;
	public int iap3xBlueprintBonus;
	public int iap3xComboBonus;
	public bool iapTournBoost;
	public bool iapCommClass1;
	public bool iapCommClass2;
	public bool iapCommClass3;
	public bool iap3xEmeralds;
	public int iap2xAdBoost;

	//Academia
	public int nextWaveClaimedAcademia;
	public int highestAcademiaWave;

	//Daily Missions
	public string currMissionDate;
	/// <summary>
	/// Each daily mission slot has a kind (Num), progress (CurrVal), target (NeedVal) and a claimed
	/// flag. setNewDailyMissions rerolls all five slots together.
	/// </summary>
	public int m1Num;
	public int m1CurrVal;
	public int m1NeedVal;
	public bool m1Claimed;
	public int m2Num;
	public int m2CurrVal;
	public int m2NeedVal;
	public bool m2Claimed;
	public int m3Num;
	public int m3CurrVal;
	public int m3NeedVal;
	public bool m3Claimed;
	public int m4Num;
	public int m4CurrVal;
	public int m4NeedVal;
	public bool m4Claimed;
	public int m5Num;
	public int m5CurrVal;
	public int m5NeedVal;
	public bool m5Claimed;

	//Quests
	public int q1Num;
	public int q1CurrVal;
	public int q1NeedVal;
	public int q1Reward;
	public int q2Num;
	public int q2CurrVal;
	public int q2NeedVal;
	public int q2Reward;
	public int q3Num;
	public int q3CurrVal;
	public int q3NeedVal;
	public int q3Reward;
	public int q4Num;
	public int q4CurrVal;
	public int q4NeedVal;
	public int q4Reward;
	public int q5Num;
	public int q5CurrVal;
	public int q5NeedVal;
	public int q5Reward;
	public int q6Num;
	public int q6CurrVal;
	public int q6NeedVal;
	public int q6Reward;

	//The Underground
	public string lastUndergroundTime;

	public int auraDmgLvl;
	public int auraHpLvl;
	public int auraGoldLvl;

	public bool tournamentActive;
	public bool tournamentClaimedReward;
	public int tournamentBracket;
	/// <summary>
	/// In tournament type 1 this holds the best wave-and-time score. In type 2 it counts cleared
	/// waves.
	/// </summary>
	public int tournamentScore;
	public string tournamentLastDate;
	public string tournamentOnDate;
	public int tournamentOnType;
	public int tournArtLvl1;
	public int tournArtLvl2;
	public int tournArtLvl3;
	public int tournArtLvl4;
	public int tournArtLvl5;
	public int tournArtLvl6;
	public int tournArtLvl7;
	public int tournArtLvl8;
	public int tournArtLvl9;
	/// <summary>
	/// Each collection multiplies gold drops by 10 in getActGoldDrop.
	/// </summary>
	public int tournArtCollections;

	//Pirate Raid
	public string lastPirateRaidTime;
	public int artifact1Lvl;
	public int artifact2Lvl;
	public int artifact3Lvl;

	//Misc
	public int statHighestWave;
	/// <summary>
	/// The stat fields are lifetime totals. The matching lead fields accumulate only until the next
	/// successful leaderboard upload.
	/// </summary>
	public int statTotalScore;
	public int statEnemiesKilled;
	public int statTotalWaves;
	public int statPrestiges;
	public int statCurrPrestigeTime;
	public int statAdsWatched;
	public int statMoneySpent;

	/// <summary>
	/// doNextWave overwrites this with the wave just cleared instead of tracking a maximum.
	/// </summary>
	public int leadHighestWave;
	public int leadTotalScore;
	public int leadEnemiesKilled;
	public int leadTotalWaves;
	public int leadPrestiges;
	public int leadMoneySpent;

	//Settings
	public bool isFarmingWave;
	public bool settingsParticleEffects;
	public bool settingsCombatTexts;
	public bool settingsHpManaBars;
	public bool settingsBgMusic;
	public bool settingsSoundFx;
	public bool settingsRandomMusic;
	public int settingsOnSongNum;
	public string lastRewardCodeDate;
	public string lastGiveExtraCodeDate;
	public bool settings2xGameSpeed;

	public bool settingScientificNotation;

	//Time / Daily Bonus / Offline Gold
	public DateTime currServerTime;
	/// <summary>
	/// Holds a culture-formatted server timestamp. It is refreshed on pause, on save and on
	/// prestige.
	/// </summary>
	public string lastPlayTime;
	public int consecDaysPlayed;
	public string lastDailyDate;

	//Ad related
	public int videoAdBoost;
	public int videoAdOnNum;

	//Death and stuff
	bool isScalingDeathIcon;
	float scaleDeathAmt;
	public bool isGameOver;

	public int onMapNum;

	/// <summary>
	/// These three private timers drive the one-second, 30-second and quarter-second work in
	/// Update. They are not saved.
	/// </summary>
	private float timePlayedTimer;
	public bool showRatePanel;
	public bool hasRatedYet;
	/// <summary>
	/// Set at the end of the loadData setup. OnApplicationPause waits for it before resyncing,
	/// because the server check reads loaded dates.
	/// </summary>
	private bool isLoaded;
	private float checkTimeTimer;
	private float leaderboardsTimer;

	//Welcome Gift
	public bool hasClaimedWelcomeGift;

	/// <summary>
	/// Quarter-second timer for re-sorting sprite draw order in Update.
	/// </summary>
	private float sortLayerCheck;

	//Version flags
	public int hasV2;
	/// <summary>
	/// saveData sets both flags true before serializing. They can read false after loadData only
	/// when the stored JSON had them false or lacked them, and loadData then resets the map or
	/// shows the update panel.
	/// </summary>
	public bool hasV3;
	public bool hasV4;
	public int amtBoughtFromIAPs;

	//Bannned
	public bool isBanned;
	/// <summary>
	/// Update raises this to the largest gemsAmt it sees. checkServerStuff compares it against
	/// 350000.
	/// </summary>
	public int highestGemAmt;

	/// <summary>
	/// The prestige scene reload creates a fresh GameManager, and its Awake replaces the static
	/// reference.
	/// </summary>
	void Awake(){
		Instance = this;
	}
	// Use this for initialization
	void Start () {
		// Every Awake of the scene has run, so the save is restored here, before other Starts read it.
		// GameManager must therefore start first (first in the scene, as a script execution order would).
		DataManager.Instance.loadGameData();
	}

	void OnApplicationQuit(){
		// Saves one last time on quit. The flag's meaning lies in DataManager.saveData.
		DataManager.Instance.saveData(true);
	}

	/// <summary>
	/// Skipped on WebGL and when PlayFab is not connected. Pausing stamps lastPlayTime from the
	/// last known server time. Resuming runs a server resync, but only after loadData has finished.
	/// </summary>
	void OnApplicationPause(bool pauseStatus){
		if(LoginManager.Instance.isConnectedPlayfab == true && Application.platform != RuntimePlatform.WebGLPlayer){
			if(pauseStatus == true){
				lastPlayTime = Convert.ToString(currServerTime);
			}
			else{
				if(isLoaded == true){
					checkServerStuff();
				}
			}
		}
	}

	/// <summary>
	/// Returns the JSON that DataManager stores. lastPlayTime is refreshed only when the cached
	/// server time is later than five days before the local clock, so an old or never-fetched
	/// server time does not overwrite it.
	/// </summary>
	public string saveData(){
		if(LoginManager.Instance.isConnectedPlayfab == true){
			DateTime fiveDaysAgo = DateTime.Now.AddDays(-5);
			if(currServerTime > fiveDaysAgo){
				lastPlayTime = Convert.ToString(currServerTime);
			}
		}
		hasV3 = true;
		hasV4 = true;
		return JsonUtility.ToJson(this);
	}

	/// <summary>
	/// Restores the save, then rebuilds the session. The steps run in order: fill empty dates,
	/// reset battle state, resync with the server, choose the map, then start the tutorial or the
	/// first wave.
	/// </summary>
	public void loadData(){
		string saveStringGM = DataManager.Instance.GameManagerData;
		// An empty stored string leaves the inspector defaults in place, which is the new-game
		// case.
		if(saveStringGM != string.Empty){
			JsonUtility.FromJsonOverwrite(saveStringGM,this);
		}
		// A save without a mission date gets a fresh set of missions, which are dated from
		// currServerTime as it stands at this point.
		if(currMissionDate == string.Empty){
			//New Daily Missions
			setNewDailyMissions();
		}
		// Empty code dates get a fixed early date, so any later date compares as newer.
		if(lastRewardCodeDate == string.Empty){
			lastRewardCodeDate = "2017/01/01";
		}
		if(lastGiveExtraCodeDate == string.Empty){
			lastGiveExtraCodeDate = "2017/01/01";
		}
		// Battle state is reset whatever the save held. The run starts with no heroes placed, no
		// selection, no game over and no prestige pause.
		activeHeroes.Clear();
		numAliveHeroes = 0;
		selectedHero = null;
		isGameOver = false;
		prestigePause = false;

		isLoaded = true;

		if(statPrestiges > 0){
			showedPrestigeTut = true;
		}

		// Resyncs with the server before the map and tutorial setup below. When connected, this
		// issues the GetTime request; otherwise it starts a login attempt.
		checkServerStuff();

		if(hasV3 == false){
			onMapNum = 0;
		}
		// Activates only the map at index onMapNum and hides the rest. An out-of-range index
		// leaves every map hidden.
		for(int i=0;i<UIManager.Instance.listMaps.Count;i++){
			GameObject dasMap = UIManager.Instance.listMaps[i];
			if(i == onMapNum){
				dasMap.SetActive(true);
			}
			else{
				dasMap.SetActive(false);
			}
		}

		// New players get the tutorial screens from the first step. Returning players get a wave
		// request straight away.
		if(doneTutorial == false){
			UIManager.Instance.onTutNum = 0;
			UIManager.Instance.tutMute = false;
			UIManager.Instance.doTutorialScreensV2();
		}
		else{
			EnemyManager.Instance.needNewWave = true;
		}

		if(doneTutorial == true && hasV4 == false){
			UIManager.Instance.newUpdatePanel.SetActive(true);
		}

		// WebGL uses the login manager's username as the display name, and other platforms use
		// commName. The avatar URL field carries the commander icon number as text.
		if(LoginManager.Instance.isConnectedPlayfab == true){
			if(Application.platform == RuntimePlatform.WebGLPlayer){
				DataManager.Instance.updatePlayfabDisplayName(LoginManager.Instance.KongregateUsername);
			}
			else{
				DataManager.Instance.updatePlayfabDisplayName(commName);
			}
			DataManager.Instance.updatePlayfabAvatarUrl(commIcon.ToString());
		}
	}

	/// <summary>
	/// Uploads eight player statistics to PlayFab unless the player is flagged. On success it
	/// zeroes the accumulated lead counters, so the next upload sends only what was gained since.
	/// leadHighestWave, statAdsWatched and statMoneySpent are sent as they are and are not reset.
	/// On failure the counters keep growing and go out with the next call.
	/// </summary>
	public void updateLeaderboardsData(){
		if(isBanned == true){
			return;
		}
		Debug.Log("updating leaderboards");
		var request = new UpdatePlayerStatisticsRequest {
			Statistics = new List<StatisticUpdate> {
				new StatisticUpdate { StatisticName = "最 高 几 率 ", Value = leadHighestWave },
				new StatisticUpdate { StatisticName = "总 回 合 ", Value = leadTotalWaves },
				new StatisticUpdate { StatisticName = "总 分 数 ", Value = leadTotalScore },
				new StatisticUpdate { StatisticName = "总 声 望 ", Value = leadPrestiges },
				new StatisticUpdate { StatisticName = "击 杀 敌 人 ", Value = leadEnemiesKilled },
				new StatisticUpdate { StatisticName = "Ads Watched", Value = statAdsWatched },
				new StatisticUpdate { StatisticName = "Money Spent", Value = statMoneySpent },
				new StatisticUpdate { StatisticName = "Money Spent Daily", Value = leadMoneySpent },
			}
		};
		PlayFabClientAPI.UpdatePlayerStatistics(request, result => 
		{
			Debug.Log("successfully updated leaderboards");
			leadTotalWaves = 0;
			leadTotalScore = 0;
			leadPrestiges = 0;
			leadEnemiesKilled = 0;
			leadMoneySpent = 0;
		}, error => 
		{
			Debug.Log("failed to update leaderboards");
		}, null);
	}

	/// <summary>
	/// Starts the death sequence: it shows the overlay and sets isScalingDeathIcon, and Update then
	/// grows the icon and later restarts the wave or ends the mini-game. The upgrade hint is shown
	/// only up to wave 15.
	/// </summary>
	public void allHeroesDied(){
		//Do death stuff here
		scaleDeathAmt = 1f;
		UIManager.Instance.deathImage.transform.localScale = new Vector3(scaleDeathAmt,scaleDeathAmt,scaleDeathAmt);
		if(enemyWaveNum <= 15){
			UIManager.Instance.deathUpgradeText.SetActive(true);
		}
		else{
			UIManager.Instance.deathUpgradeText.SetActive(false);
		}
		UIManager.Instance.deathImage.gameObject.SetActive(true);
		UIManager.Instance.deathBlackBg.SetActive(true);
		isScalingDeathIcon = true;
		isGameOver = true;
		SoundManager.Instance.playEvilLaugh();

		// Mission kind 3 for slot 3 counts waves cleared in a row, so a death outside the
		// mini-games resets its progress to 0.
		if(GameManager.Instance.m3Num == 3 && TheUnderground.Instance.playingMiniGame == false && PirateRaid.Instance.playingMiniGame == false){
			GameManager.Instance.m3CurrVal = 0;
			GameManager.Instance.checkMissionStatus();
		}
	}

	/// <summary>
	/// Only heroes at 0 hp or below are revived, to reviveAmt times their max hp, rounded. Example:
	/// 0.5 with a max of 1000 gives 500. Afterwards every bar is shown and numAliveHeroes is set to
	/// the whole team size.
	/// </summary>
	public void reviveActiveHeroes(float reviveAmt){
		for(int i=0;i<activeHeroes.Count;i++){
			Hero dasHero = activeHeroes[i];
			if(dasHero.currHp <= 0){
				double newHp = dasHero.getActMaxHp(dasHero.baseDps) * reviveAmt;
				newHp = Math.Round(newHp,0);
				dasHero.currHp = newHp;
				dasHero.playIdleAnim();
				if(settingsParticleEffects == true){
					GameObject reviveParticles = Instantiate(UIManager.Instance.particlesRevive);
					reviveParticles.transform.position = dasHero.transform.position;
					reviveParticles.transform.SetParent(UIManager.Instance.particlesParent.transform);
					Destroy(reviveParticles,1.0f);
				}
			}
		}

		//activates all hero hp/mana bars
		Transform heroBarsParent = UIManager.Instance.heroBarsParent.transform;
		for(int i=0;i<heroBarsParent.transform.childCount;i++){
			heroBarsParent.transform.GetChild(i).gameObject.SetActive(true);
		}

		numAliveHeroes = activeHeroes.Count;
	}

	/// <summary>
	/// First revives any dead active heroes at full health. It then sets every hero in
	/// HeroManager's list to max hp, active or not. Heal particles appear only for active heroes
	/// that were alive at that point.
	/// </summary>
	public void healHeroesNewWave(){
		reviveActiveHeroes(1.0f);
		for(int i=0;i<HeroManager.Instance.heroList.Count;i++){
			Hero dasHero = HeroManager.Instance.heroList[i];
			if(dasHero.isActiveHero == true && dasHero.currHp > 0 && settingsParticleEffects == true){
				GameObject healParticles = Instantiate(UIManager.Instance.particlesHeal);
				healParticles.transform.position = dasHero.transform.position;
				healParticles.transform.SetParent(UIManager.Instance.particlesParent.transform);
				Destroy(healParticles,1.0f);
			}
			dasHero.currHp = dasHero.getActMaxHp(dasHero.baseDps);
		}
	}

	/// <summary>
	/// Replays the current wave without changing enemyWaveNum. It destroys the remaining enemies,
	/// heals everyone, hides the dark background and asks EnemyManager for a new wave.
	/// </summary>
	public void restartWave(){
		alreadyPlayedWave = true;
		isGameOver = false;
		SoundManager.Instance.playSpawn();
		for(int i=0;i<EnemyManager.Instance.enemyList.Count;i++){
			Enemy dasEnemy = EnemyManager.Instance.enemyList[i];
			Destroy(dasEnemy.gameObject);
		}
		EnemyManager.Instance.enemyList.Clear();

		healHeroesNewWave();
		isScalingDeathIcon = false;
		UIManager.Instance.deathBlackBg.SetActive(false);
		EnemyManager.Instance.needNewWave = true;
	}

	/// <summary>
	/// Called after a wave is cleared. Until the increment further down, enemyWaveNum is still the
	/// wave just finished, so the rewards and mission checks above it use that number.
	/// </summary>
	public void doNextWave(){
		SoundManager.Instance.playSpawn();
		if(tournamentActive == true && tournamentOnType == 1){
			//waves
			int newScore = 200000*enemyWaveNum + (86400-statCurrPrestigeTime);
			if(newScore > tournamentScore){
				tournamentScore = newScore;
			}
		}
		leadHighestWave = enemyWaveNum;
    	// At wave 4500 the game records the cap and replays the wave instead of advancing, so this
    	// path never moves past 4500.
    	if(enemyWaveNum == 4500){
    		//MAX WAVE COMPLETED!!!
    		statHighestWave = 4500;
    		if(m5Num == 1){
    			m5CurrVal = 4500;
    			checkMissionStatus();
    		}
    		AchievementManager.Instance.listAch[3].currAmt = 4500;
    		AchievementManager.Instance.checkIfAchComplete(3);
    		restartWave();
    		return;
    	}
    	// Score per wave is the square of wave/100, with a floor of 1. Example: wave 250 gives 2
    	// squared = 4, and wave 99 gives 1.
    	int expPassedAmt = enemyWaveNum/100;
    	if(expPassedAmt < 1){
    		expPassedAmt = 1;
    	}
    	expPassedAmt = expPassedAmt * expPassedAmt;
    	statTotalScore += expPassedAmt;
		leadTotalScore += expPassedAmt;
		statTotalWaves++;
		leadTotalWaves++;

		if(tournamentActive == true && tournamentOnType == 2){
			tournamentScore++;
		}

    	// Experience starts at 1 plus the badge5 level, triples on a new highest wave, and doubles
    	// while hero31 is active. Example: badge level 2, a new record and hero31 active give 3 x
    	// 3 x 2 = 18.
    	int actualExpGain = 1 + badge5Lvl;
    	if(enemyWaveNum > statHighestWave){
    		statHighestWave = enemyWaveNum;
    		AchievementManager.Instance.listAch[3].currAmt = enemyWaveNum;
    		AchievementManager.Instance.checkIfAchComplete(3);
    		actualExpGain *= 3;
    	}
    	if(HeroManager.Instance.hero31.isActiveHero == true){
    		actualExpGain *= 2;
    	}
    	addNewCommExp(actualExpGain);
    	// The floating experience text is spawned only while the menu is closed and combat texts
    	// are enabled.
    	if(UIManager.Instance.menu.activeSelf == false && settingsCombatTexts == true){
	    	GameObject commExpText = Instantiate(UIManager.Instance.commExpTextPrefab);
	    	commExpText.GetComponent<Text>().text = "+"+actualExpGain+"经 验 ";
	    	commExpText.transform.SetParent(UIManager.Instance.dmgTextParent.transform,false);
	    	commExpText.GetComponent<RectTransform>().anchoredPosition = new Vector2(60f,-65f);
	    }

    	// Slot 5 kind 1 tracks the highest wave cleared. Kind 4 counts cleared waves up to the
    	// target.
    	if(Instance.m5Num == 1 && enemyWaveNum > Instance.m5CurrVal){
			Instance.m5CurrVal = enemyWaveNum;
			Instance.checkMissionStatus();
		}
		if(Instance.m5Num == 4 && Instance.m5CurrVal < Instance.m5NeedVal){
			Instance.m5CurrVal++;
			Instance.checkMissionStatus();
		}
		// Quest 1 kind 1 stops counting at its target, while kind 2 keeps counting past it.
		if(Instance.q1Num == 1 && Instance.q1CurrVal < Instance.q1NeedVal){
			Instance.q1CurrVal += 1;
			Instance.checkQuestStatus();
		}
		if(Instance.q1Num == 2){
			Instance.q1CurrVal += 1;
			Instance.checkQuestStatus();
		}
		// Kind 3 for slot 1 counts a wave only when no active hero has type 1. The flag below
		// becomes true as soon as such a hero is found.
		if(Instance.m1Num == 3){
			bool noMelees = false;
			for(int i=0;i<activeHeroes.Count;i++){
				Hero dasHero = activeHeroes[i];
				if(dasHero.type == 1){
					noMelees = true;
				}
			}
			if(noMelees == false){
				Instance.m1CurrVal++;
				Instance.checkMissionStatus();
			}
		}
		// Slot 3 kind 3 adds one per cleared wave; allHeroesDied resets it. Kind 0 mirrors the
		// cleared wave number.
		if(Instance.m3Num == 3){
			Instance.m3CurrVal++;
			Instance.checkMissionStatus();
		}
		if(Instance.m3Num == 0){
			Instance.m3CurrVal = enemyWaveNum;
			Instance.checkMissionStatus();
		}

		alreadyPlayedWave = false;

		// Academia pages are granted for the cleared wave, before the increment, whenever that
		// wave is a multiple of 5.
		if(enemyWaveNum % 5 == 0){
			//if wave done was divisible by 5, generate new academia pages
			AcademiaManager.Instance.getNewAcademiaPages(enemyWaveNum);
		}

    	// The wave number moves to the next wave here. The mini-games are then asked to recheck
    	// their availability.
    	enemyWaveNum++;
    	TheUnderground.Instance.checkIfCanPlay();
		PirateRaid.Instance.checkIfCanPlay();
    	float dpsMultInc = 1f;
    	float goldMultInc = 1f;

    	// The multipliers depend on the new wave number's tier. Every 25th wave, or every 50th up
    	// to wave 50, damage grows by a larger step. Example: wave 26 uses 1.16, wave 50 uses
    	// 1.75, and wave 75 uses 1.725. doPrestige repeats this table to rebuild the curve.
    	if(enemyWaveNum > 3000){
    		dpsMultInc = 1.155f;
			goldMultInc = 1.095f;
			if(enemyWaveNum % 25 == 0){
				dpsMultInc = 1.70f;
			}
    	}
    	else if(enemyWaveNum > 2000){
			dpsMultInc = 1.155f;
			goldMultInc = 1.105f;
			if(enemyWaveNum % 25 == 0){
				dpsMultInc = 1.70f;
			}
		}
    	else if(enemyWaveNum > 1000){
    		dpsMultInc = 1.14f;
    		goldMultInc = 1.11f;
    		if(enemyWaveNum % 25 == 0){
    			dpsMultInc = 1.65f;
    		}
    	}
		else if(enemyWaveNum > 500){
			dpsMultInc = 1.145f;
			goldMultInc = 1.115f;
			if(enemyWaveNum % 25 == 0){
				dpsMultInc = 1.675f;
			}
		}
    	else if(enemyWaveNum > 200){
			dpsMultInc = 1.15f;
			goldMultInc = 1.1175f;
			if(enemyWaveNum % 25 == 0){
				dpsMultInc = 1.70f;
			}
		}
		else if(enemyWaveNum > 50){
			dpsMultInc = 1.155f;
			goldMultInc = 1.12f;
			if(enemyWaveNum % 25 == 0){
				dpsMultInc = 1.725f;
			}
		}
    	else{
    		dpsMultInc = 1.16f;
    		goldMultInc = 1.12f;
    		if(enemyWaveNum % 50 == 0){
    			dpsMultInc = 1.75f;
    		}
    	}

    	// Rounding can leave a small value unchanged, so a forced +1 keeps it growing. Example: 1
    	// x 1.16 = 1.16 rounds back to 1, so it becomes 2.
    	double oldDpsAmt = enemyBaseDps;
    	enemyBaseDps *= dpsMultInc;
    	enemyBaseDps = Math.Round(enemyBaseDps,0);
    	if(oldDpsAmt == enemyBaseDps){
    		enemyBaseDps++;
    	}
    	double oldGoldAmt = enemyBaseGold;
    	enemyBaseGold *= goldMultInc;
    	enemyBaseGold = Math.Round(enemyBaseGold,0);
    	if(oldGoldAmt == enemyBaseGold){
    		enemyBaseGold++;
    	}

    	// Heroes are healed before the next wave is requested, then the game saves with the false
    	// flag.
    	healHeroesNewWave();
    	EnemyManager.Instance.needNewWave = true;

    	// Opens the prestige tutorial once, on the first arrival at wave 51.
    	if(enemyWaveNum == 51 && showedPrestigeTut == false){
    		UIManager.Instance.openPrestigeTutPanel();
    		showedPrestigeTut = true;
    	}
		DataManager.Instance.saveData(false);
	}

	/// <summary>
	/// A boss multiplier is chosen from the wave number mod 5: 1 gives 5, 2 gives 7, 3 gives 10, 4
	/// gives 12 and 0 gives 15. Each tech6 level takes off 2%. A result of 0 or less becomes 1.
	/// Example: base 1000 on boss wave 45 with tech6 at 10 gives 1000 x 15 x 0.8 = 12000.
	/// </summary>
	public double getActEnemyDps(bool isBoss){
		float bossMult = 1;
		if(isBoss == true){
			int bossDps = enemyWaveNum % 5;
			if(bossDps == 1){
				bossMult = 5;
			}
			else if(bossDps == 2){
				bossMult = 7;
			}
			else if(bossDps == 3){
				bossMult = 10;
			}
			else if(bossDps == 4){
				bossMult = 12;
			}
			else if(bossDps == 0){
				bossMult = 15;
			}
		}
		float enemyReduc = 1 - (Instance.tech6Lvl * 0.02f);
    	double finalEnemyDps = enemyBaseDps*bossMult*enemyReduc;
		finalEnemyDps = Math.Round(finalEnemyDps,0);
		if(finalEnemyDps <= 0){
			finalEnemyDps = 1;
		}
		return finalEnemyDps;
	}

	/// <summary>
	/// Health is the base damage times 12, times the same boss table, less 2% per tech7 level, with
	/// a floor of 5. Example: base 1000 on a normal wave with tech7 at 0 gives 12000.
	/// </summary>
	public double getActEnemyHp(bool isBoss){
		float bossMult = 1;
		if(isBoss == true){
			int bossHp = enemyWaveNum % 5;
			if(bossHp == 1){
				bossMult = 5;
			}
			else if(bossHp == 2){
				bossMult = 7;
			}
			else if(bossHp == 3){
				bossMult = 10;
			}
			else if(bossHp == 4){
				bossMult = 12;
			}
			else if(bossHp == 0){
				bossMult = 15;
			}
		}
		float enemyReduc = 1 - (Instance.tech7Lvl * 0.02f);
		double finalEnemyHp = enemyBaseDps*12d*bossMult*enemyReduc;
		finalEnemyHp = Math.Round(finalEnemyHp,0);
		if(finalEnemyHp <= 5){
			finalEnemyHp = 5;
		}
		return finalEnemyHp;
	}

	/// <summary>
	/// Gold per kill is the base gold times a long product of upgrade factors. With bypassSkills
	/// true, the hero-skill factor stays 1, which is how doPrestige prices starting gold.
	/// </summary>
	public double getActGoldDrop(bool isBoss, bool bypassSkills){
		float bossMult = 1;
		if(isBoss == true){
			int bossHp = enemyWaveNum % 5;
			if(bossHp == 1){
				bossMult = 5;
			}
			else if(bossHp == 2){
				bossMult = 7;
			}
			else if(bossHp == 3){
				bossMult = 10;
			}
			else if(bossHp == 4){
				bossMult = 12;
			}
			else if(bossHp == 0){
				bossMult = 15;
			}
    	}
    	// Example: a commBonus of 50 with badge6 at 2 gives 1.5 x 1.5 = 2.25.
    	float commMult = 1f + Instance.commBonus*0.01f;
    	commMult *= (1 + (Instance.badge6Lvl*0.25f));

    	float commGoldMult = 1;
    	// Only the listed icons change this factor. Any other icon keeps 1.
    	if(Instance.commIcon == 3){
    		commGoldMult = 1.25f;
    	}
    	else if(Instance.commIcon == 8){
    		commGoldMult = 5;
    	}
    	else if(Instance.commIcon == 15){
    		commGoldMult = 30;
    	}
    	else if(Instance.commIcon == 18){
    		commGoldMult = 40;
    	}
    	else if(Instance.commIcon == 21){
    		commGoldMult = 150;
    	}

		// Example: tournArtLvl4 at 2 gives a factor of 21, and 3 collections give 1000.
		float tourn1Mult = 1 + (Instance.tournArtLvl4*10);
		double collectionsMult = 1;
		for(int i=0;i<Instance.tournArtCollections;i++){
			collectionsMult *= 10;
		}
    	float actualRingMult = 1f;
    	float reforgeMult = 1f;
    	// Each active type-2 hero adds 20% per necklace power. Every active hero adds its reforge
    	// boost for slot 5.
    	for(int i=0;i<activeHeroes.Count;i++){
    		Hero dasHero = activeHeroes[i];
    		if(dasHero.type == 2){
    			actualRingMult += (dasHero.necklacePower*0.20f);
    		}
    		reforgeMult += dasHero.getReforgeBoosts(5);
    	}
    	float necklaceMult = 1f + (Instance.treeAll3Lvl*0.25f);
		float auraMult = 1f + (Instance.auraGoldLvl*0.05f);
		float artGoldMult = 1f + (Instance.artifact2Lvl*0.05f);
    	float techMult = 1f + (Instance.tech16Lvl*0.25f);
    	if(isBoss == true){
    		techMult += (Instance.tech19Lvl*0.1f);
    	}
    	float badgeMult = 1f + (Instance.badge7Lvl*2.5f);
    	float academiaMult = 1f + (AcademiaManager.Instance.listAcademia[3].totalBonus*0.01f);
    	float videoAdMult = 1f + (Instance.videoAdBoost*0.25f);
    	float iapTournMult = 1f;
    	// The tournament purchase counts only while PlayFab is connected.
    	if(Instance.iapTournBoost == true && LoginManager.Instance.isConnectedPlayfab == true){
    		iapTournMult = 5f;
    	}
    	float skillMult = 1f;
    	// Skill bonuses add together rather than multiply. Example: hero2's skill running plus
    	// hero19 active gives 1 + 2 + 0.1 = 3.1.
    	if(bypassSkills == false){
			if(HeroManager.Instance.hero2.activeSkill1ActiveTimer > 0){
	    		skillMult += 2f;
	    	}
	    	if(HeroManager.Instance.hero6.isActiveHero == true){
				skillMult += 0.05f;
			}
			if(HeroManager.Instance.hero16.activeSkill1ActiveTimer > 0){
				skillMult += 3f;
			}
			if(HeroManager.Instance.hero19.isActiveHero == true){
				skillMult += 0.1f;
			}
			if(HeroManager.Instance.hero34.activeSkill1ActiveTimer > 0){
				skillMult += 15f;
			}
		}

		// The float and integer factors are promoted to double for this product.
		double finalGoldAmt = enemyBaseGold*bossMult*commMult*commGoldMult*tourn1Mult*collectionsMult*actualRingMult*reforgeMult*necklaceMult*auraMult*artGoldMult*techMult*badgeMult*academiaMult*videoAdMult*skillMult*iap3xGoldBonus*iap3xComboBonus*iapTournMult;

		finalGoldAmt = Math.Round(finalGoldAmt,0);
		// An infinite result is capped at 1e308 so later arithmetic and display keep a finite
		// number.
		if(finalGoldAmt == double.PositiveInfinity){
			finalGoldAmt = 1e308;
		}
		return finalGoldAmt;
	}

	/// <summary>
	/// Builds the value additively, starting at 1: icon bonuses, every active hero's reforge slot
	/// 7, half a point per tech18 level, and hero10 or hero24 unless skills are bypassed.
	/// </summary>
	public float getChestChance(bool bypassSkills){
		float actualChestLootChance = 1f;
    	if(Instance.commIcon == 3){
    		actualChestLootChance += 2f;
    	}
    	else if(Instance.commIcon == 18){
    		actualChestLootChance += 5f;
    	}
    	for(int i=0;i<activeHeroes.Count;i++){
    		Hero dasHero = activeHeroes[i];
    		actualChestLootChance += dasHero.getReforgeBoosts(7);
		}
		actualChestLootChance += Instance.tech18Lvl*0.5f;
		if(bypassSkills == false){
			if(HeroManager.Instance.hero10.isActiveHero == true){
				actualChestLootChance += 3f;
			}
			if(HeroManager.Instance.hero24.isActiveHero == true){
				actualChestLootChance += 5f;
			}
		}
		return actualChestLootChance;
	}

	/// <summary>
	/// Chest gold is ten times the full gold drop, with its own factors on top. Example: a drop of
	/// 100 with all other factors at 1 and treeAll4 at 5 gives 100 x 10 x 1.5 = 1500.
	/// </summary>
	public double getActChestGold(bool isBoss, bool bypassSkills){
    	float crewMult = 1f + (Instance.treeAll4Lvl*0.1f);
    	float tourn1Mult = 1 + (Instance.tournArtLvl5*5);
    	float ringMult = 1f;
    	float reforgeMult = 1f;
    	for(int i=0;i<activeHeroes.Count;i++){
    		Hero dasHero = activeHeroes[i];
    		if(dasHero.type == 2){
    			ringMult += dasHero.ringPower*0.05f;
    		}
    		reforgeMult += dasHero.getReforgeBoosts(6);
    	}
    	float techMult = 1f + (Instance.tech17Lvl*0.1f);
    	float academiaMult = 1f + (AcademiaManager.Instance.listAcademia[4].totalBonus*0.01f);
    	float artifactMult = 1f + (Instance.artifact2Lvl*0.02f);
    	float skillMult = 1f;
    	if(bypassSkills == false){
    		if(HeroManager.Instance.hero9.isActiveHero == true){
				skillMult += 0.1f;
			}
			if(HeroManager.Instance.hero23.isActiveHero == true){
				skillMult += 0.2f;
			}
		}
    	double finalChestGoldAmt = getActGoldDrop(isBoss,bypassSkills)*10d*tourn1Mult*ringMult*reforgeMult*crewMult*techMult*academiaMult*artifactMult*skillMult;

    	finalChestGoldAmt = Math.Round(finalChestGoldAmt,0);
    	if(finalChestGoldAmt == double.PositiveInfinity){
			finalChestGoldAmt = 1e308;
		}
    	return finalChestGoldAmt;
	}

	/// <summary>
	/// Sums a per-wave multiplier over waves 1 to _waveNum-1. The multiplier starts at 1 and, from
	/// wave 50 on, rises every 25 waves by 1 and 2 in turn. Example: _waveNum 76 gives 49 + 1 + 25
	/// x 2 = 100 before getActGemsAmount scales it.
	/// </summary>
	public double getPrestigeGems(int _waveNum){
		double totalGems = 0;
		int waveSwitch = 50;
		int multiplier = 1;
		bool notBothInc = false;
		int i;
		for(i=1;i<_waveNum;i++){
			totalGems += multiplier;
			if(i >= waveSwitch){
				if(notBothInc == true){
					multiplier += 2;
					notBothInc = false;
				}
				else{
					multiplier += 1;
					notBothInc = true;
				}
				waveSwitch += 25;
			}
		}
		totalGems = getActGemsAmount(totalGems);
		return totalGems;
	}

	/// <summary>
	/// Scales a raw amount by the commander icon, tournament artifact, talent, tech, academia,
	/// badge and artifact levels and the purchase bonuses, then rounds it. Example: 100 with icon
	/// 10 and nothing else gives 250.
	/// </summary>
	public double getActGemsAmount(double totalGems){
		float towerMult = 1f + (Instance.treeAll6Lvl*0.05f);
		float gemMult = 1f;
    	if(Instance.commIcon == 10){
    		gemMult = 2.5f;
    	}
    	else if(Instance.commIcon == 16){
    		gemMult = 5;
    	}
    	else if(Instance.commIcon == 22){
    		gemMult = 10;
    	}
		float tourn1Mult = 1 + (Instance.tournArtLvl6*3f);
    	float techMult = 1f + (Instance.tech15Lvl*0.05f);
    	float academiaMult = 1f + (AcademiaManager.Instance.listAcademia[5].totalBonus*0.01f);
    	float badgeMult = 1f + (Instance.badge3Lvl*0.75f);
    	float artifactMult = 1f + (Instance.artifact3Lvl*0.02f);
    	totalGems = totalGems*gemMult*tourn1Mult*towerMult*techMult*academiaMult*badgeMult*artifactMult*iap3xBlueprintBonus*iap3xComboBonus;
    	totalGems = Math.Round(totalGems,0);
    	return totalGems;
	}

	/// <summary>
	/// The base is one point per 15 waves, using integer division. The sum of tech, badge and
	/// artifact bonuses and the icon factor scale it, and the cast truncates the result. Example:
	/// wave 300 with badge4 at 2 and icon 10 gives 20 x 1.5 x 2.5 = 75.
	/// </summary>
	public int getPrestigeSkillpointAmt(int _waveNum){
		int totalSp = _waveNum / 15;
		float spMult = 1f;
		float spIconMult = 1f;
		if(Instance.commIcon == 10){
    		spIconMult = 2.5f;
		}
		else if(Instance.commIcon == 16){
    		spIconMult = 5f;
		}
		else if(Instance.commIcon == 22){
			spIconMult = 10f;
		}
		spMult += Instance.tech29Lvl*0.02f;
		spMult += Instance.badge4Lvl*0.25f;
		spMult += Instance.artifact3Lvl*0.0025f;
		float randFinalFloat = totalSp * spMult * spIconMult;
		totalSp = (int)(randFinalFloat);
		return totalSp;
	}

	/// <summary>
	/// Performs a prestige: stats, currencies and the reduced starting wave are settled here, then
	/// it saves. Update reloads the scene five seconds after prestigePause is set.
	/// </summary>
	public void doPrestige(bool fullReset){
		prestigePause = true;
		SoundManager.Instance.playPrestige();
		UIManager.Instance.blackbg.SetActive(false);
		UIManager.Instance.menu.SetActive(false);
		GameObject prestigeParticles = Instantiate(UIManager.Instance.particlesPrestigeStars);
		prestigeParticles.transform.SetParent(UIManager.Instance.particlesParent.transform);

		statCurrPrestigeTime = 0; //time in seconds
		statPrestiges++;
		leadPrestiges++;
		// On Android and iOS, players who have not rated yet are offered the rating panel on every
		// third prestige.
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
			if(hasRatedYet == false){
				if(statPrestiges % 3 == 0){
					showRatePanel = true;
				}
			}
		}
    	
    	AchievementManager.Instance.listAch[2].currAmt++;
    	AchievementManager.Instance.checkIfAchComplete(2);

    	if(m3Num == 2){
    		m3CurrVal++;
    		checkMissionStatus();
    	}

		UIManager.Instance.prestigeWhiteBg.SetActive(true);
		UIManager.Instance.prestigeWhiteBg.GetComponent<Image>().canvasRenderer.SetAlpha(0.0f);
        UIManager.Instance.prestigeWhiteBg.GetComponent<Image>().CrossFadeAlpha(1.0f, 4.0f, false);

        if(LoginManager.Instance.isConnectedPlayfab == true){
        	lastPlayTime = Convert.ToString(currServerTime);
        }

		// The gem count uses the wave in progress, the skill points use the last cleared wave, and
		// both are credited to bpAmt and spAmt.
		double newGemsAmt = Instance.getPrestigeGems(enemyWaveNum);
		bpAmt += newGemsAmt;
		AchievementManager.Instance.listAch[17].currAmt += newGemsAmt;
		AchievementManager.Instance.checkIfAchComplete(17);

		int newSpAmt = getPrestigeSkillpointAmt(enemyWaveNum-1);
		spAmt += newSpAmt;
		AchievementManager.Instance.listAch[19].currAmt += newSpAmt;
		AchievementManager.Instance.checkIfAchComplete(19);

		int subtractAmt = 10+Instance.tech22Lvl;
		// The run keeps (10 + tech22Lvl)% of the cleared waves. Example: wave 501 with tech22Lvl 0
		// gives 500 × 0.10 = 50. When fewer than 10 waves are cleared, the division truncates to 0, so
		// enemyWaveNum becomes 0.
		int subtractWaves = (enemyWaveNum-1)*subtractAmt/100;
		if(fullReset == true){
			// A full reset restarts from wave 1 regardless of progress.
			subtractWaves = 1;
		}

		alreadyPlayedWave = false;
    	enemyWaveNum = subtractWaves;
    	nextPrestigeWave = subtractWaves+49;
    	enemyBaseDps = 1d;
		enemyBaseGold = 1d;
    	// Rebuilds base damage and gold from 1 by applying the same tiered growth step once for
    	// each i from 1 to subtractWaves-1.
    	for(int i=1;i<subtractWaves;i++){
    		float dpsMultInc = 1f;
    		float goldMultInc = 1f;

    		if(i > 3000){
    			dpsMultInc = 1.155f;
				goldMultInc = 1.095f;
				if(i % 25 == 0){
					dpsMultInc = 1.70f;
				}
    		}
    		else if(i > 2000){
				dpsMultInc = 1.155f;
				goldMultInc = 1.105f;
				if(i % 25 == 0){
					dpsMultInc = 1.70f;
				}
			}
    		else if(i > 1000){
    			dpsMultInc = 1.14f;
    			goldMultInc = 1.11f;
    			if(i % 25 == 0){
    				dpsMultInc = 1.65f;
    			}
    		}
    		else if(i > 500){
				dpsMultInc = 1.145f;
				goldMultInc = 1.115f;
				if(i % 25 == 0){
					dpsMultInc = 1.675f;
				}
    		}
    		else if(i > 200){
				dpsMultInc = 1.15f;
				goldMultInc = 1.1175f;
				if(i % 25 == 0){
					dpsMultInc = 1.70f;
				}
			}
			else if(i > 50){
				dpsMultInc = 1.155f;
				goldMultInc = 1.12f;
				if(i % 25 == 0){
					dpsMultInc = 1.725f;
				}
    		}
    		else{
    			dpsMultInc = 1.16f;
    			goldMultInc = 1.12f;
    			if(i % 50 == 0){
    				dpsMultInc = 1.75f;
    			}
    		}

    		double oldDpsAmt = enemyBaseDps;
	    	enemyBaseDps *= dpsMultInc;
	    	enemyBaseDps = Math.Round(enemyBaseDps,0);
	    	if(oldDpsAmt == enemyBaseDps){
	    		enemyBaseDps++;
	    	}
	    	double oldGoldAmt = enemyBaseGold;
	    	enemyBaseGold *= goldMultInc;
	    	enemyBaseGold = Math.Round(enemyBaseGold,0);
	    	if(oldGoldAmt == enemyBaseGold){
	    		enemyBaseGold++;
	    	}
    	}

    	//Reset Gold Amt Stuff
    	if(fullReset == false){
    		// Runs while activeHeroes still holds the old team, so their necklace and reforge
    		// factors count toward the starting gold. Example: a drop of 4 gives 25 + 100 = 125.
    		goldAmt = 25d + 25d*getActGoldDrop(false,true);
		}
		else{
			goldAmt = 25d;
		}

    	// Every hero, not only the active ones, is reinitialized with true.
    	for(int i=0;i<HeroManager.Instance.heroList.Count;i++){
    		HeroManager.Instance.heroList[i].initHero(true);
    	}

    	//Reset Hero/Battle Stuff
    	HeroManager.Instance.hero1.lastPlayPosition = new Vector3(0f,0f);
    	activeHeroes.Clear();
    	numAliveHeroes = 0;
		selectedHero = null;

		// Rounds the new wave up to a multiple of 5. Example: 53 gives 55, and 50 stays 50.
		int actualNextClaimedAcademiaWave = 5;
		if(enemyWaveNum % 5 == 0){
			actualNextClaimedAcademiaWave = enemyWaveNum;
		}
		else{
			actualNextClaimedAcademiaWave = ((enemyWaveNum/5)+1)*5;
		}
		nextWaveClaimedAcademia = actualNextClaimedAcademiaWave;

		// The map advances by one each prestige and wraps to 0 after the last.
		onMapNum++;
		if(onMapNum == UIManager.Instance.listMaps.Count){
			onMapNum = 0;
		}
		isFarmingWave = false;
		DataManager.Instance.saveData(true);
	}

	/// <summary>
	/// Type multipliers: type 1 deals 1.25x to type 2, type 2 deals 1.25x to types other than 1 and
	/// 2, and the remaining attacker types deal 1.25x to type 1. Each reverse pairing takes 0.75x
	/// and the same type 1x. The result is rounded.
	/// </summary>
	public double getDmgDealtwTypeMult(double dmg, int attackerType, int targetType){
		if(attackerType == 1){
    		if(targetType == 1){
    			dmg *= 1d;
    		}
    		else if(targetType == 2){
    			dmg *= 1.25d;
    		}
    		else{
    			dmg *= 0.75d;
    		}
    	}
    	else if(attackerType == 2){
    		if(targetType == 1){
    			dmg *= 0.75d;
    		}
    		else if(targetType == 2){
    			dmg *= 1d;
    		}
    		else{
    			dmg *= 1.25d;
    		}
    	}
    	else{
    		if(targetType == 1){
    			dmg *= 1.25d;
    		}
    		else if(targetType == 2){
    			dmg *= 0.75d;
    		}
    		else{
    			dmg *= 1d;
    		}
    	}
    	dmg = Math.Round(dmg,0);
    	return dmg;
	}

	/// <summary>
	/// Dates the missions by formatting and re-parsing the server time, which drops the time of
	/// day. Targets scale with multAmt, from 1 up to 5 by highest wave. Example: multAmt 3 with
	/// slot 1 kind 2 needs 50 x 9 = 450.
	/// </summary>
	public void setNewDailyMissions(){
		DateTime currMissionDateTemp = DateTime.ParseExact(currServerTime.ToString("yyyy/MM/dd"), "yyyy/MM/dd", null);
		currMissionDate = currMissionDateTemp.ToString("yyyy/MM/dd");

		int multAmt = 1;
		if(statHighestWave > 3000){
			multAmt = 5;
		}
		else if(statHighestWave > 2000){
			multAmt = 4;
		}
		else if(statHighestWave > 1000){
			multAmt = 3;
		}
		else if(statHighestWave > 500){
			multAmt = 2;
		}

		//Mission 1
		m1CurrVal = 0;
		m1Claimed = false;
		// Unity's integer Random.Range excludes its maximum, so slots 1 and 2 roll 0 to 4 and
		// slots 3 to 5 roll 1 to 4.
		m1Num = UnityEngine.Random.Range(0,5);
		if(m1Num == 0){
			m1NeedVal = 500 * (multAmt*2);
		}
		else if(m1Num == 1){
			m1NeedVal = 50 * (multAmt*2);
		}
		else if(m1Num == 2){
			m1NeedVal = 50 * (multAmt*multAmt);
		}
		else if(m1Num == 3){
			m1NeedVal = 50 * (multAmt*2);
		}
		else if(m1Num == 4){
			m1NeedVal = 300 * (multAmt*2);
		}

		//Mission 2
		m2CurrVal = 0;
		m2Claimed = false;
		m2Num = UnityEngine.Random.Range(0,5);
		if(m2Num == 0){
			m2NeedVal = 25 * (multAmt*multAmt*multAmt);
		}
		else if(m2Num == 1){
			m2NeedVal = 100 * (multAmt*multAmt*multAmt);
		}
		else if(m2Num == 2){
			m2NeedVal = 25 * (multAmt*multAmt);
		}
		else if(m2Num == 3){
			m2NeedVal = 25 * (multAmt*multAmt);
		}
		else if(m2Num == 4){
			m2NeedVal = 300 * (multAmt*2);
		}

		//Mission 3
		m3CurrVal = 0;
		m3Claimed = false;
		m3Num = UnityEngine.Random.Range(1,5);
		if(m3Num == 0){
		}
		else if(m3Num == 1){
			m3NeedVal = 125 * (multAmt*multAmt);
		}
		else if(m3Num == 2){
			m3NeedVal = 3;
		}
		else if(m3Num == 3){
			m3NeedVal = 150 * multAmt;
		}
		else if(m3Num == 4){
			m3NeedVal = 300 * (multAmt*2);
		}

		//Mission 4
		m4CurrVal = 0;
		m4Claimed = false;
		m4Num = UnityEngine.Random.Range(1,5);
		if(m4Num == 1){
			m4NeedVal = 225 + (multAmt*25);
		}
		else if(m4Num == 2){
			m4NeedVal = 3 + multAmt;
		}
		else if(m4Num == 3){
			m4NeedVal = 2 + multAmt;
		}
		else if(m4Num == 4){
			m4NeedVal = 50*multAmt;
		}

		//Mission 5
		m5CurrVal = 0;
		m5Claimed = false;
		m5Num = UnityEngine.Random.Range(1,5);
		// Targets the wave after the record, kept between 50 and 4500. Example: a record of 20
		// gives 50.
		if(m5Num == 1){
			int nextWaveM5 = statHighestWave + 1;
			if(nextWaveM5 < 50){
				nextWaveM5 = 50;
			}
			if(nextWaveM5 > 4500){
				nextWaveM5 = 4500;
			}
			m5NeedVal = nextWaveM5;
		}
		else if(m5Num == 2){
			m5NeedVal = 3;
		}
		else if(m5Num == 3){
			// Update adds one to this kind every second of play.
			m5NeedVal = 10800; //10,800 seconds = 3 hours
		}
		else if(m5Num == 4){
			m5NeedVal = 250*multAmt;
		}
	}

	/// <summary>
	/// Shows the missions notification when any unclaimed slot has reached its target. It only
	/// toggles the icon and grants nothing.
	/// </summary>
	public void checkMissionStatus(){
		bool hasMissionsReady = false;

		if(m1Claimed == false && m1CurrVal >= m1NeedVal){
			hasMissionsReady = true;
		}
		if(m2Claimed == false && m2CurrVal >= m2NeedVal){
			hasMissionsReady = true;
		}
		if(m3Claimed == false && m3CurrVal >= m3NeedVal){
			hasMissionsReady = true;
		}
		if(m4Claimed == false && m4CurrVal >= m4NeedVal){
			hasMissionsReady = true;
		}
		if(m5Claimed == false && m5CurrVal >= m5NeedVal){
			hasMissionsReady = true;
		}

		if(hasMissionsReady == true){
			UIManager.Instance.notifIconMissions.SetActive(true);
		}
		else{
			UIManager.Instance.notifIconMissions.SetActive(false);
		}
	}

	/// <summary>
	/// Kind and reward both roll 1 to 3. The triple-emerald purchase triples the reward to between
	/// 3 and 9.
	/// </summary>
	public void getNewQuest1(){
		q1Num = UnityEngine.Random.Range(1,4);
		q1CurrVal = 0;
		q1Reward = UnityEngine.Random.Range(1,4);
		if(q1Num == 1){
			q1NeedVal = 1500;
		}
		else if(q1Num == 2){
			q1NeedVal = 5000;
		}
		else if(q1Num == 3){
			q1NeedVal = 2;
		}
		if(iap3xEmeralds == true){
			q1Reward *= 3;
		}
	}

	public void getNewQuest2(){
		q2Num = UnityEngine.Random.Range(1,4);
		q2CurrVal = 0;
		q2Reward = UnityEngine.Random.Range(1,4);
		if(q2Num == 1){
			q2NeedVal = 8;
		}
		else if(q2Num == 2){
			q2NeedVal = 3;
		}
		else if(q2Num == 3){
			q2NeedVal = 360+(badge11Lvl*2)+(badge19Lvl*10);
		}
		if(iap3xEmeralds == true){
			q2Reward *= 3;
		}
	}

	public void getNewQuest3(){
		// Picks a hero number from 1 to the size of HeroManager's list.
		q3Num = UnityEngine.Random.Range(1,HeroManager.Instance.heroList.Count+1);
		q3CurrVal = 0;
		q3Reward = UnityEngine.Random.Range(1,4);
		q3NeedVal = 5000;

		if(iap3xEmeralds == true){
			q3Reward *= 3;
		}
	}

	public void getNewQuest4(){
		q4Num = UnityEngine.Random.Range(1,4);
		q4CurrVal = 0;
		q4Reward = UnityEngine.Random.Range(1,4);
		if(q4Num == 1){
			q4NeedVal = 10000;
		}
		else if(q4Num == 2){
			q4NeedVal = 7500;
		}
		else if(q4Num == 3){
			q4NeedVal = 1000;
		}
		if(iap3xEmeralds == true){
			q4Reward *= 3;
		}
	}

	public void getNewQuest5(){
		q5Num = UnityEngine.Random.Range(1,4);
		q5CurrVal = 0;
		q5Reward = UnityEngine.Random.Range(1,4);
		if(q5Num == 1){
			q5NeedVal = 50000;
		}
		else if(q5Num == 2){
			q5NeedVal = 1000;
		}
		else if(q5Num == 3){
			q5NeedVal = 2000;
		}
		if(iap3xEmeralds == true){
			q5Reward *= 3;
		}
	}

	public void getNewQuest6(){
		// Rolls only kinds 2 and 3.
		q6Num = UnityEngine.Random.Range(2,4);
		q6CurrVal = 0;
		q6Reward = UnityEngine.Random.Range(1,4);
		if(q6Num == 1){
		}
		else if(q6Num == 2){
			q6NeedVal = 100;
		}
		else if(q6Num == 3){
			q6NeedVal = 250;
		}
		if(iap3xEmeralds == true){
			q6Reward *= 3;
		}
	}

	/// <summary>
	/// Lights the quest icon when any active slot, meaning one with Num above 0, has reached its
	/// target.
	/// </summary>
	public void checkQuestStatus(){
		bool isDoneQuest = false;
		if(q1CurrVal >= q1NeedVal && q1Num > 0){
			isDoneQuest = true;
		}
		if(q2CurrVal >= q2NeedVal && q2Num > 0){
			isDoneQuest = true;
		}
		if(q3CurrVal >= q3NeedVal && q3Num > 0){
			isDoneQuest = true;
		}
		if(q4CurrVal >= q4NeedVal && q4Num > 0){
			isDoneQuest = true;
		}
		if(q5CurrVal >= q5NeedVal && q5Num > 0){
			isDoneQuest = true;
		}
		if(q6CurrVal >= q6NeedVal && q6Num > 0){
			isDoneQuest = true;
		}

		if(isDoneQuest == true){
			UIManager.Instance.notifIconQuests.SetActive(true);
		}
		else{
			UIManager.Instance.notifIconQuests.SetActive(false);
		}
	}

	/// <summary>
	/// The loop allows several level-ups from one grant. Each one raises the next threshold by (new
	/// level + 1) x 15 and adds the new level to commBonus. Example: reaching level 2 adds 45.
	/// Listed milestone levels light the commander icon.
	/// </summary>
	public void addNewCommExp(int amt){
		commCurrExp += amt;
		if(Instance.m3Num == 1){
			Instance.m3CurrVal+=amt;
			Instance.checkMissionStatus();
		}
		while(commCurrExp >= commNextExp){
			//Level up!
			commLevel++;
			commLastExp = commNextExp;
			commNextExp += (commLevel + 1) * 15;
			commBonus += commLevel;
			AchievementManager.Instance.listAch[1].currAmt++;
			AchievementManager.Instance.checkIfAchComplete(1);

			if(Instance.q1Num == 3){
				Instance.q1CurrVal++;
				Instance.checkQuestStatus();
			}

			if(commLevel == 3 || commLevel == 5 || commLevel == 10 || commLevel == 15 || commLevel == 20 || commLevel == 25 || commLevel == 35 || commLevel == 50 || commLevel == 75 || commLevel == 100 || commLevel == 125 || commLevel == 150 || commLevel == 175  || commLevel == 200 || commLevel == 250 || commLevel == 300 || commLevel == 350 || commLevel == 400 || commLevel == 450 || commLevel == 500){
				UIManager.Instance.commNotifIcon.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Flags the player when any threshold is crossed and then stops. If connected, it fetches the
	/// server time; otherwise it starts a login. On success it fills empty dates, runs the daily,
	/// mission, mini-game and tournament checks, and uploads leaderboards. A failure marks the
	/// connection lost and retries the login.
	/// </summary>
	public void checkServerStuff(){
		if(statHighestWave > 4500 || enemyWaveNum > 4500 || highestGemAmt >= 350000 || leadMoneySpent > 1600){
			isBanned = true;
		}
		if(isBanned == true){
			LoginManager.Instance.isConnectedPlayfab = false;
			return;
		}
		if(LoginManager.Instance.isConnectedPlayfab == true){
			PlayFabClientAPI.GetTime(new GetTimeRequest(){
			}, result => {
				//successfully logged on playfab!
				LoginManager.Instance.isConnectedPlayfab = true;
		    	
				currServerTime = result.Time;
				Debug.Log("successfulled check server stuff... server time: "+currServerTime);
				if(lastPlayTime == string.Empty){
					lastPlayTime = Convert.ToString(currServerTime);
				}
				if(lastDailyDate == string.Empty){
					lastDailyDate = currServerTime.ToString("yyyy/MM/dd");
				}
				if(UIManager.Instance != null){
					UIManager.Instance.checkDailyBonus();
				}
				if(UIManager.Instance != null){
					UIManager.Instance.checkOfflineGold();
				}
				
				// A later server day rerolls the missions. An earlier one moves the stored date
				// back, so the next real new day still counts. ParseExact needs currMissionDate to
				// be filled, which loadData does.
				DateTime currentDateTemp = DateTime.ParseExact(currServerTime.ToString("yyyy/MM/dd"), "yyyy/MM/dd", null);

				//Check for new daily mission
				DateTime currMissionDateOld = DateTime.ParseExact(currMissionDate, "yyyy/MM/dd", null);
				if(currentDateTemp > currMissionDateOld){
					Instance.setNewDailyMissions();
				}
				else if(currentDateTemp < currMissionDateOld){
					currMissionDate = currentDateTemp.ToString("yyyy/MM/dd");
				}

				if(lastUndergroundTime == string.Empty){
					// An empty mini-game timestamp is set five hours before the server time, and
					// checkIfCanPlay then reads it.
					lastUndergroundTime = Convert.ToString(currServerTime.AddHours(-5d));
				}
				TheUnderground.Instance.checkIfCanPlay();

				if(tournamentLastDate == string.Empty){
					// A first tournament date is set five days back and marked claimed.
					DateTime fiveDaysAgo = currServerTime.AddDays(-5d);
					tournamentLastDate = fiveDaysAgo.ToString("yyyy/MM/dd");
					tournamentClaimedReward = true;
				}
				TournamentManager.Instance.updateButtonText();

				if(lastPirateRaidTime == string.Empty){
					lastPirateRaidTime = Convert.ToString(currServerTime.AddHours(-5d));
				}
				PirateRaid.Instance.checkIfCanPlay();

				titleContentCheck++;
				if(titleContentCheck >= 10){
					titleContentCheck = 0;
					checkTitleContent();
				}

				updateLeaderboardsData();
			}, error => {
				Debug.Log("failed to check server stuff...");
				LoginManager.Instance.isConnectedPlayfab = false;
				LoginManager.Instance.tryLogInPlayFab();
			}, null);
		}
		else{
			LoginManager.Instance.tryLogInPlayFab();
		}
	}

	/// <summary>
	/// Reads the two version entries from PlayFab title data. Only WebGL reacts, by showing the
	/// update text when neither entry equals versionNumber.
	/// </summary>
	public void checkTitleContent(){
		//Check if external / maintenance
    	PlayFabClientAPI.GetTitleData(new GetTitleDataRequest(),
        result => {
        	Debug.Log("got title content");
        	int gotVersionNumAmt = 0;
        	int gotVersionNumAmtTest = 0;
           	foreach (var eachTitleData in result.Data) { 
	            if(eachTitleData.Key == "VersionNumber"){
	            	gotVersionNumAmt = int.Parse(eachTitleData.Value);
	            }
	            else if(eachTitleData.Key == "VersionNumberTest"){
	            	gotVersionNumAmtTest = int.Parse(eachTitleData.Value);
	            }
	        }
           	if(Application.platform == RuntimePlatform.WebGLPlayer){
           		if(gotVersionNumAmt != versionNumber && gotVersionNumAmtTest != versionNumber){
				   UIManager.Instance.updateGameText.SetActive(true);
			    }
			}
        },
        error => {
        	Debug.Log("error getting title content");
        }
    );
	}

	public void clickedFarmButton(){
		if(isFarmingWave == true){
			isFarmingWave = false;
		}
		else{
			isFarmingWave = true;
		}
	}

	// Update is called once per frame
	void Update () {
		// Runs every frame, so gold is kept whole, finite and non-negative between any two frames.
		goldAmt = Math.Round(goldAmt,0);
		if(goldAmt == double.PositiveInfinity){
			goldAmt = 1e308;
		}
		else if(goldAmt < 0d){
			goldAmt = 0d;
		}

		if(gemsAmt > highestGemAmt){
			highestGemAmt = gemsAmt;
		}

		//Prestige Pause Timer
		if(prestigePause == true){
			prestigeTimer += Time.deltaTime;
			if(prestigeTimer >= 5f){
				prestigeTimer = 0;
		    	SceneManager.LoadScene(SceneManager.GetActiveScene().name);
			}
		}

		//Scale Death Icon Timer
		if(isScalingDeathIcon == true){
			scaleDeathAmt += Time.deltaTime / 10f;
			if(scaleDeathAmt >= 1.5f){
				isScalingDeathIcon = false;
				if(TheUnderground.Instance.playingMiniGame == true){
					TheUnderground.Instance.endGame();
				}
				else if(PirateRaid.Instance.playingMiniGame == true){
					PirateRaid.Instance.endGame();
				}
				else{
					restartWave();
				}
			}
			else{
				UIManager.Instance.deathImage.transform.localScale = new Vector3(scaleDeathAmt,scaleDeathAmt,scaleDeathAmt);
			}
		}



		// Once-per-second bookkeeping: the play-time mission, this run's elapsed seconds, the
		// temporary speed boost countdown and the time achievement.
		timePlayedTimer += Time.deltaTime;
		if(timePlayedTimer >= 1f){
			timePlayedTimer = 0;
			if(Instance.m5Num == 3){
    			Instance.m5CurrVal++;
    			Instance.checkMissionStatus();
    		}
    		statCurrPrestigeTime++;
    		if(iap2xGameSpeedTimer > 0 && iap2xGameSpeedTemp == true && iap2xGameSpeed == false && settings2xGameSpeed == true){
    			iap2xGameSpeedTimer--;
    			if(iap2xGameSpeedTimer <= 0){
    				iap2xGameSpeedTimer = 0;
					iap2xGameSpeedTemp = false;
					settings2xGameSpeed = false;
				}
    		}
    		AchievementManager.Instance.listAch[0].currAmt++;
        	AchievementManager.Instance.checkIfAchComplete(0);
		}

		checkTimeTimer += Time.deltaTime;
		// Every 30 seconds the game saves, rechecks every achievement, refreshes the notification
		// icons and resyncs with the server.
		if(checkTimeTimer >= 30f){
			checkTimeTimer = 0;
			DataManager.Instance.saveData(false);
			for(int i=0;i<AchievementManager.Instance.listAch.Count;i++){
    			AchievementManager.Instance.checkIfAchComplete(i);
    		}
    		checkMissionStatus();
    		checkQuestStatus();
			checkServerStuff();
    	}

    	sortLayerCheck += Time.deltaTime;
		if(sortLayerCheck >= 0.25f){
			sortLayerCheck = 0;
			//Start sorting orderings
			int sortOrder = 1;

			List<GameObject> finalList = new List<GameObject>();
			for(int i=0;i<activeHeroes.Count;i++){
				Hero dasHero = activeHeroes[i];
				GameObject newHeroObj = dasHero.gameObject;
				finalList.Add(newHeroObj);
			}
			for(int i=0;i<EnemyManager.Instance.enemyList.Count;i++){
				Enemy dasEnemy = EnemyManager.Instance.enemyList[i];
				GameObject newEnemyObj = dasEnemy.gameObject;
				finalList.Add(newEnemyObj);
			}

			// Sorts by descending y, since the comparison is reversed. The highest object gets
			// order 1, so objects lower on screen get higher orders.
			finalList.Sort(delegate(GameObject y, GameObject x) {
          		return x.transform.position.y.CompareTo(y.transform.position.y);
        	});

			//Sort Function
			for(int i=0;i<finalList.Count;i++){
				GameObject dasObject = finalList[i];
				// Anything in the list that has no Hero component is treated as an Enemy.
				if(dasObject.GetComponent<Hero>() != null){
					Hero dasHero = dasObject.GetComponent<Hero>();
					dasHero.updSortLayer(sortOrder);
				}
				else{
					Enemy dasEnemy = dasObject.GetComponent<Enemy>();
					dasEnemy.updSortLayer(sortOrder);
				}
				sortOrder++;
			}
		}
	}
}
