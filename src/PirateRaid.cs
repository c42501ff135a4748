/*
 * Runs a timed raid mini-game that temporarily replaces the player's map and heroes.
 * checkIfCanPlay decides availability from the highest wave, badge levels, server connection and a
 * four-hour cooldown, and the pregame panel buttons build on its result. Starting a raid fades to
 * white, saves the active heroes and seeds enemyDps; Update waits three seconds, then loadGame
 * swaps in the docks map and up to five random leveled heroes. endGame undoes those swaps, turns
 * the reached wave into kills, commander experience and rune levels, shows the results and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;

public class PirateRaid : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; other scripts reach the raid through this static field.
    /// </summary>
    public static PirateRaid Instance;

    /// <summary>
    /// loadingMiniGame is true during the three-second fade before loadGame; playingMiniGame is
    /// true from loadGame until endGame.
    /// </summary>
    public bool loadingMiniGame, playingMiniGame;

    /// <summary>
    /// savedActiveHeroesList is the pre-raid team restored by endGame; newActiveHeroesList is the
    /// candidate pool that loadGame draws heroes from.
    /// </summary>
    public List<Hero> savedActiveHeroesList;
    public List<Hero> newActiveHeroesList;

    public GameObject mapDocks;

    public int onWaveNum;

    public double enemyDps;

    [Header("Start Game UI")]
    public GameObject uiButton;
    public Text uiButtonTimer;
    public GameObject pregamePanel;
    public Image commIcon;
    public GameObject playButton, cantPlayButton;
    public Text cantPlayText;
    public GameObject replayTextGo;
    public Text replayText;
    public GameObject replayButton;

    [Header("End Game UI")]
    public GameObject endgamePanel;
    public Text endgameKills;
    public Image endgameCommIcon;
    public Text endgameCommExp;
    public Text endgameTitleRune1, endgameTitleRune2, endgameTitleRune3;
    public Text endgameRune1Bonus1, endgameRune2Bonus1, endgameRune3Bonus1;
    public Text endgameRune1Bonus2, endgameRune2Bonus2, endgameRune3Bonus2;
    /// <summary>
    /// Rune counts earned during a raid; zeroed in clickedPlayButton and scaled by the badge
    /// multiplier in endGame.
    /// </summary>
    public int rewardRune1, rewardRune2, rewardRune3;

    bool readyToPlay;
    float loadingTimer;

    /// <summary>
    /// Minimum current wave needed to raid, recomputed by checkIfCanPlay; it also sets how many
    /// growth steps getInitEnemyDps runs.
    /// </summary>
    int waveReq;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Compounds enemyDps from 1 over waveReq/2 - 1 steps, e.g. 249 steps for the minimum waveReq
    /// of 500. Each step's factor depends on the band its index falls in, with a larger jump every
    /// 25th step above step 50 and a single one at step 50 in the first band, and the value is
    /// rounded to a whole number after every step.
    /// </summary>
    void getInitEnemyDps()
    {
        enemyDps = 1;
        for (int i = 1; i < waveReq / 2; i++)
        {
            float growthFactor = 1f;
            if (i > 2000)
            {
                growthFactor = 1.155f;
                if (i % 25 == 0)
                {
                    growthFactor = 1.7f;
                }
            }
            else if (i > 1000)
            {
                growthFactor = 1.14f;
                if (i % 25 == 0)
                {
                    growthFactor = 1.65f;
                }
            }
            else if (i > 500)
            {
                growthFactor = 1.145f;
                if (i % 25 == 0)
                {
                    growthFactor = 1.675f;
                }
            }
            else if (i > 200)
            {
                growthFactor = 1.15f;
                if (i % 25 == 0)
                {
                    growthFactor = 1.7f;
                }
            }
            else if (i > 50)
            {
                growthFactor = 1.155f;
                if (i % 25 == 0)
                {
                    growthFactor = 1.725f;
                }
            }
            else
            {
                growthFactor = 1.16f;
                if (i % 50 == 0)
                {
                    growthFactor = 1.75f;
                }
            }

            double nPrev = enemyDps;
            enemyDps *= growthFactor;
            if (enemyDps == nPrev)
            {
                enemyDps += 1;
            }
            enemyDps = Math.Round(enemyDps, 0);
        }
    }

    /// <summary>
    /// Sets readyToPlay and the main button's timer label; clickedUIButton and endGame call it to
    /// refresh both. Without a server connection the raid is unavailable and the label reads N/A.
    /// </summary>
    public void checkIfCanPlay()
    {
        if (LoginManager.Instance.isConnectedPlayfab == true)
        {
            // Example: highest wave 3000 gives 1500; badge 21 at level 2 cuts 6% to 1410; anything
            // under 500 is raised to 500.
            waveReq = GameManager.Instance.statHighestWave / 2;
            if (GameManager.Instance.badge21Lvl > 0)
            {
                float tempLoadTime = waveReq;
                tempLoadTime *= 1f - GameManager.Instance.badge21Lvl * 0.03f;    // 3% reduce per badge lvl 
                waveReq = (int)tempLoadTime;
            }
            if (waveReq < 500)
            {
                waveReq = 500;
            }
            if (GameManager.Instance.enemyWaveNum > waveReq)
            {
                // Seconds since the stored raid time, measured against the server clock.
                int timeElapsed = (int)(GameManager.Instance.currServerTime - Convert.ToDateTime(GameManager.Instance.lastPirateRaidTime)).TotalSeconds;
                if (timeElapsed >= 60 * 60 * 4)
                {  // 4 hours to refresh
                    uiButtonTimer.text = "开 始 ！ ";
                    readyToPlay = true;
                }
                else
                {
                    // Shows the remaining cooldown as hours and minutes; e.g. 3600 s elapsed
                    // leaves 10800 s, shown as 3 hours 0 minutes.
                    TimeSpan t = TimeSpan.FromSeconds(60 * 60 * 4 - timeElapsed);
                    uiButtonTimer.text = string.Format("{0:D1}小 时 {1:D1}分 钟 ", t.Hours, t.Minutes);
                    readyToPlay = false;
                }
            }
            else
            {
                uiButtonTimer.text = "Wave " + waveReq + "\n要 求 ";
                readyToPlay = false;
            }
        }
        else
        {
            uiButtonTimer.text = "N/A";
            readyToPlay = false;
        }
    }

    /// <summary>
    /// Opens the pregame panel, hiding all four action controls first, then re-evaluates
    /// availability and shows exactly one outcome: play, a gem-paid replay while on cooldown, or a
    /// reason the raid can't start.
    /// </summary>
    public void clickedUIButton()
    {
        playButton.SetActive(false);
        cantPlayButton.SetActive(false);
        replayTextGo.SetActive(false);
        replayButton.SetActive(false);
        UIManager.Instance.blackbg.SetActive(true);
        pregamePanel.gameObject.SetActive(true);

        // Must run before the branches below, which read the readyToPlay and waveReq it sets and
        // copy its timer label.
        checkIfCanPlay();
        commIcon.sprite = UIManager.Instance.commIcons[GameManager.Instance.commIcon];
        if (readyToPlay == true)
        {   // Play
            playButton.SetActive(true);
        }
        else if (LoginManager.Instance.isConnectedPlayfab == true)
        {
            if (GameManager.Instance.enemyWaveNum > waveReq)
            {
                int timeElapsed = (int)(GameManager.Instance.currServerTime - Convert.ToDateTime(GameManager.Instance.lastPirateRaidTime)).TotalSeconds;
                if (timeElapsed < 60 * 60 * 4)
                {   // Can replay if on cooldown
                    replayTextGo.SetActive(true);
                    replayText.text = "刷 新 ： \n" + uiButtonTimer.text;
                    replayButton.SetActive(true);
                    // A replay costs 150 gems; with fewer, the button is greyed and its Button
                    // component disabled so it can't be clicked.
                    if (GameManager.Instance.gemsAmt >= 150)
                    {
                        UIManager.Instance.changeButtonColorV2(replayButton, "green", false);
                        replayButton.GetComponent<Button>().enabled = true;
                    }
                    else
                    {
                        UIManager.Instance.changeButtonColorV2(replayButton, "grey", false);
                        replayButton.GetComponent<Button>().enabled = false;
                    }
                }
            }
            else
            {
                cantPlayButton.SetActive(true);
                cantPlayText.text = "Wave " + waveReq + "要 求 ";
            }
        }
        else
        {
            cantPlayButton.SetActive(true);
            cantPlayText.text = "未 连 接 至 服 务 器 ";
        }
    }
    /// <summary>
    /// Spends 150 gems and backdates the last raid to five hours before server time, which exceeds
    /// the four-hour cooldown, then reopens the panel so it now offers Play.
    /// </summary>
    public void clickedReplayButton()
    {
        GameManager.Instance.gemsAmt -= 150;
        GameManager.Instance.lastPirateRaidTime = Convert.ToString(GameManager.Instance.currServerTime.AddHours(-5));
        clickedUIButton();
    }

    /// <summary>
    /// Starts a raid: stamps the cooldown, fades a white overlay in over three seconds, and sets
    /// loadingMiniGame so Update calls loadGame when the fade completes.
    /// </summary>
    public void clickedPlayButton()
    {
        UIManager.Instance.closeBlackBg();
        // The cooldown is counted from the moment Play is pressed, not from the end of the raid.
        GameManager.Instance.lastPirateRaidTime = Convert.ToString(GameManager.Instance.currServerTime);
        loadingTimer = 0;

        UIManager.Instance.prestigeWhiteBg.SetActive(true);
        UIManager.Instance.prestigeWhiteBg.GetComponent<Image>().canvasRenderer.SetAlpha(0f);
        UIManager.Instance.prestigeWhiteBg.GetComponent<Image>().CrossFadeAlpha(1f, 3f, false);

        loadingMiniGame = true;

        // A copy, so endGame can restore this team after loadGame empties and refills
        // activeHeroes.
        savedActiveHeroesList = new List<Hero>(GameManager.Instance.activeHeroes);

        rewardRune1 = 0;
        rewardRune2 = 0;
        rewardRune3 = 0;

        // Uses the waveReq left by the checkIfCanPlay call made when the panel opened.
        getInitEnemyDps();

        UIManager.Instance.heroMenuButton.enabled = false;

        GameManager.Instance.restartWave();
    }

    /// <summary>
    /// Reverses loadGame: clears enemies and raid heroes and restores the saved team and map, then
    /// pays out rewards, opens the results panel and saves.
    /// </summary>
    public void endGame()
    {
        // Game End
        UIManager.Instance.listMaps[GameManager.Instance.onMapNum].SetActive(true);
        mapDocks.SetActive(false);
        SoundManager.Instance.playReward();

        // loop through enemies and massacre them
        for (int i = 0; i < EnemyManager.Instance.enemyList.Count; i++)
        {
            Enemy enemyScript = EnemyManager.Instance.enemyList[i];
            Destroy(enemyScript.gameObject);
        }
        EnemyManager.Instance.enemyList.Clear();

        // loop through all active heroes and move them off screen
        for (int i = GameManager.Instance.activeHeroes.Count; i > 0; i--)
        {
            Hero heroScript = GameManager.Instance.activeHeroes[i - 1];
            GameManager.Instance.activeHeroes.Remove(heroScript);
            heroScript.isActiveHero = false;
            heroScript.stopHeroAttStuff();
            heroScript.transform.position = new Vector3(0, 30, 0);
            if (heroScript == GameManager.Instance.selectedHero)
            {
                GameManager.Instance.selectedHero = null;
            }
        }
        GameManager.Instance.numAliveHeroes = 0;

        // Return Heroes
        GameManager.Instance.activeHeroes = new List<Hero>(savedActiveHeroesList);
        // Restored heroes come back with currHp 0, at the positions loadGame recorded.
        for (int i = 0; i < GameManager.Instance.activeHeroes.Count; i++)
        {
            Hero heroScript = GameManager.Instance.activeHeroes[i];
            heroScript.currHp = 0;
            heroScript.isActiveHero = true;
            heroScript.transform.position = heroScript.preMiniGamePosition;
        }

        loadingMiniGame = false;
        playingMiniGame = false;
        UIManager.Instance.heroMenuButton.enabled = true;
        GameManager.Instance.restartWave();

        // Kills are taken as onWaveNum minus 5; e.g. wave 25 gives 20 kills and 200 commander
        // experience, and the kills are also added to achievement 24.
        int enemiesKilled = onWaveNum - 5;
        endgameKills.text = enemiesKilled.ToString("0");
        endgameCommIcon.sprite = UIManager.Instance.commIcons[GameManager.Instance.commIcon];
        int commExp = enemiesKilled * 10;
        GameManager.Instance.addNewCommExp(commExp);
        endgameCommExp.text = "+" + commExp.ToString("0") + "经 验 ";

        AchievementManager.Instance.listAch[24].currAmt += enemiesKilled;
        AchievementManager.Instance.checkIfAchComplete(24);

        // Rune Rewards
        float runeMultiplier = 1 + GameManager.Instance.badge22Lvl * 0.1f;

        // Rune 1 - Power Rune
        float tempRune1 = rewardRune1 * runeMultiplier;
        // Each count is scaled by 1 + 0.1 per badge 22 level and truncated; e.g. 7 runes at level
        // 3 give 7 × 1.3 = 9.1, so 9.
        rewardRune1 = (int)tempRune1;

        // Rune 2 - Riches Rune
        float tempRune2 = rewardRune2 * runeMultiplier;
        rewardRune2 = (int)tempRune2;

        // Rune 3 - Wisdom Rune
        float tempRune3 = rewardRune3 * runeMultiplier;
        rewardRune3 = (int)tempRune3;

        // Rune rewards are stored by raising the three artifact levels directly.
        GameManager.Instance.artifact1Lvl += rewardRune1;
        GameManager.Instance.artifact2Lvl += rewardRune2;
        GameManager.Instance.artifact3Lvl += rewardRune3;

        // Show Rune Rewards
        endgameTitleRune1.text = "力 量 符 文 (x" + rewardRune1 + ")";
        endgameTitleRune2.text = "财 富 符 文 (x" + rewardRune2 + ")";
        endgameTitleRune3.text = "知 识 符 文 (x" + rewardRune3 + ")";

        // Each bonus label multiplies the rune count by a fixed per-rune percentage, e.g. 9 of the
        // first rune shows +45%.
        endgameRune1Bonus1.text = "+" + (rewardRune1 * 5).ToString("0") + "% DPS";
        endgameRune1Bonus2.text = "+" + (rewardRune1 * 5).ToString("0") + "% HP";

        endgameRune2Bonus1.text = "+" + (rewardRune2 * 5).ToString("0") + "% 金 币 掉 落 ";
        endgameRune2Bonus2.text = "+" + (rewardRune2 * 2).ToString("0") + "% 宝 箱 金 币 ";

        endgameRune3Bonus1.text = "+" + (rewardRune3 * 2).ToString("0") + "% 蓝 图 ";
        endgameRune3Bonus2.text = "+" + (rewardRune3 * 0.25f).ToString("f2") + "% 技 能 点 ";

        UIManager.Instance.blackbg.SetActive(true);
        endgamePanel.gameObject.SetActive(true);
        checkIfCanPlay();

        // Saves at once so the cooldown stamp, experience and artifact levels persist.
        DataManager.Instance.saveData(false);
    }

    /// <summary>
    /// Swaps to the docks map and replaces the player's team with up to five random heroes whose
    /// level is above zero, each set to full health and mana.
    /// </summary>
    public void loadGame()
    {
        mapDocks.SetActive(true);
        UIManager.Instance.listMaps[GameManager.Instance.onMapNum].SetActive(false);

        // loop through enemies and massacre them
        for (int i = 0; i < EnemyManager.Instance.enemyList.Count; i++)
        {
            Enemy enemyScript = EnemyManager.Instance.enemyList[i];
            Destroy(enemyScript.gameObject);
        }
        EnemyManager.Instance.enemyList.Clear();

        // loop through all active heroes and move them off screen
        for (int i = GameManager.Instance.activeHeroes.Count; i > 0; i--)
        {
            Hero heroScript = GameManager.Instance.activeHeroes[i - 1];
            // Records each hero's position so endGame can put it back.
            heroScript.preMiniGamePosition = heroScript.transform.position;
            GameManager.Instance.activeHeroes.Remove(heroScript);
            heroScript.isActiveHero = false;
            heroScript.stopHeroAttStuff();
            heroScript.transform.position = new Vector3(0, 30, 0);
            if (heroScript == GameManager.Instance.selectedHero)
            {
                GameManager.Instance.selectedHero = null;
            }
        }
        GameManager.Instance.numAliveHeroes = 0;

        // Pick 5 heroes
        newActiveHeroesList.Clear();
        for (int i = 0; i < HeroManager.Instance.heroList.Count; i++)
        {
            Hero heroScript = HeroManager.Instance.heroList[i];
            if (heroScript.level > 0)
            {
                newActiveHeroesList.Add(heroScript);
            }
        }

        // Draws without replacement: each pick leaves the pool, so no hero is chosen twice and
        // fewer than five are placed when fewer qualify.
        for (int i = 0; i < 5; i++)
        {
            if (newActiveHeroesList.Count > 0)
            {
                int randNum = UnityEngine.Random.Range(0, newActiveHeroesList.Count);
                Hero heroScript = newActiveHeroesList[randNum];
                // activeHeroes was emptied above, so its count is the slot index 0 to 4, which
                // selects one of five fixed formation positions.
                int gamenum = GameManager.Instance.activeHeroes.Count;
                if (gamenum == 0)
                {
                    heroScript.gameObject.transform.position = new Vector3(0f, 3.5f);
                }
                else if (gamenum == 1)
                {
                    heroScript.gameObject.transform.position = new Vector3(-1.5f, 5f);
                }
                else if (gamenum == 2)
                {
                    heroScript.gameObject.transform.position = new Vector3(1.5f, 5f);
                }
                else if (gamenum == 3)
                {
                    heroScript.gameObject.transform.position = new Vector3(-1.5f, 2f);
                }
                else if (gamenum == 4)
                {
                    heroScript.gameObject.transform.position = new Vector3(1.5f, 2f);
                }
                newActiveHeroesList.Remove(heroScript);
                GameManager.Instance.activeHeroes.Add(heroScript);
                GameManager.Instance.numAliveHeroes += 1;
                heroScript.isActiveHero = true;
                heroScript.currHp = heroScript.getActMaxHp(heroScript.baseDps);
                heroScript.currMana = heroScript.getActMaxMana();
                heroScript.targetPosition = heroScript.gameObject.transform.position;
            }
        }

        loadingMiniGame = false;
        playingMiniGame = true;

        // Set up game
        onWaveNum = 0;
        // onWaveNum restarts at 0 each raid, and endGame turns its final value into the kill
        // count.
        EnemyManager.Instance.hellWaitTimer = 3f;
        UIManager.Instance.heroMenuButton.enabled = false;

        UIManager.Instance.prestigeWhiteBg.SetActive(false);
    }

    /// <summary>
    /// While loading, counts three seconds to match the white fade started in clickedPlayButton,
    /// then runs loadGame; loadGame clears loadingMiniGame, so it runs only once.
    /// </summary>
    void Update()
    {
        if (loadingMiniGame == true)
        {   // For Loading Maps
            loadingTimer += Time.deltaTime;
            if (loadingTimer >= 3)
            {
                loadingTimer = 0;

                loadGame();
            }
        }
    }
}
