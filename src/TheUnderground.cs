using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Underground minigame controller, the twin of PirateRaid: gates entry on a wave and a four-hour
/// server-time cooldown, moves the party to the underground map where EnemyManager brings evil
/// monsters one at a time, and pays aura levels when the whole party has fallen.
/// </summary>
public class TheUnderground : MonoBehaviour
{
    public static TheUnderground Instance;

    public bool loadingMiniGame, playingMiniGame;

    public GameObject mapUnderground;

    /// <summary>
    /// Raised by EnemyManager before each monster's Start, so it counts the monsters spawned.
    /// </summary>
    public int onWaveNum;

    public double enemyDps;

    [Header("Start Game UI")]
    public GameObject uiButton;
    public Text uiButtonTimer;
    public GameObject pregamePanel;
    public GameObject playButton, cantPlayButton;
    public Text cantPlayText;
    public GameObject replayTextGo;
    public Text replayText;
    public GameObject replayButton;

    [Header("End Game UI")]
    public GameObject endgamePanel;
    public Text endgameKills;
    public Text endgameAura1Lvl, endgameAura2Lvl, endgameAura3Lvl;
    public Text endgameAura1Amt, endgameAura2Amt, endgameAura3Amt;
    public int rewardDmgAura, rewardHpAura, rewardGoldAura;

    /// <summary>
    /// Set only by checkIfCanPlay, so it must run before readyToPlay is read.
    /// </summary>
    bool readyToPlay;
    float loadingTimer;

    int waveReq = 1;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Sets readyToPlay and the button timer text. Unlocking needs a PlayFab connection, a current
    /// wave above waveReq, and four hours since lastUndergroundTime by server time.
    /// </summary>
    public void checkIfCanPlay()
    {
        if (LoginManager.Instance.isConnectedPlayfab == true)
        {
            if (GameManager.Instance.enemyWaveNum > waveReq)
            {
                int timeElapsed = (int)(GameManager.Instance.currServerTime - Convert.ToDateTime(GameManager.Instance.lastUndergroundTime)).TotalSeconds;
                if (timeElapsed >= 60 * 60 * 4)
                {  // 4 hours to refresh
                    uiButtonTimer.text = "开 始 ！ ";
                    readyToPlay = true;
                }
                else
                {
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
    /// Opens the pregame panel with exactly one path shown: play, replay for gems while on
    /// cooldown, or can't play.
    /// </summary>
    public void clickedUIButton()
    {
        playButton.SetActive(false);
        cantPlayButton.SetActive(false);
        replayTextGo.SetActive(false);
        replayButton.SetActive(false);
        UIManager.Instance.blackbg.SetActive(true);
        pregamePanel.gameObject.SetActive(true);

        checkIfCanPlay();
        if (readyToPlay == true)
        {   // Play
            playButton.SetActive(true);
        }
        else if (LoginManager.Instance.isConnectedPlayfab == true)
        {
            if (GameManager.Instance.enemyWaveNum > waveReq)
            {   // Can replay if on cooldown
                replayTextGo.SetActive(true);
                replayText.text = "刷 新 ： \n" + uiButtonTimer.text;
                replayButton.SetActive(true);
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
    /// Spends 150 gems and backdates the last play by five hours, past the cooldown.
    /// </summary>
    public void clickedReplayButton()
    {
        GameManager.Instance.gemsAmt -= 150;
        GameManager.Instance.lastUndergroundTime = Convert.ToString(GameManager.Instance.currServerTime.AddHours(-5));
        clickedUIButton();
    }

    /// <summary>
    /// Starts the cooldown now and fades to white. Update calls loadGame after three seconds.
    /// </summary>
    public void clickedPlayButton()
    {
        // The button is only shown when ready; this also refuses a call made past the panel.
        checkIfCanPlay();
        if (readyToPlay == false)
        {
            return;
        }
        UIManager.Instance.closeBlackBg();
        GameManager.Instance.lastUndergroundTime = Convert.ToString(GameManager.Instance.currServerTime);
        loadingTimer = 0;

        UIManager.Instance.prestigeWhiteBg.SetActive(true);
        UIManager.Instance.prestigeWhiteBg.GetComponent<Image>().canvasRenderer.SetAlpha(0f);
        UIManager.Instance.prestigeWhiteBg.GetComponent<Image>().CrossFadeAlpha(1f, 3f, false);

        loadingMiniGame = true;

        rewardDmgAura = 0;
        rewardHpAura = 0;
        rewardGoldAura = 0;

        // The first monster fights at 1 dps; each later one multiplies it (Enemy.Start).
        enemyDps = 1;

        UIManager.Instance.heroMenuButton.enabled = false;

        // Clears the field and heals the party.
        GameManager.Instance.restartWave();
    }

    /// <summary>
    /// Called from Update after the fade. The party keeps its heroes; their spots are kept for
    /// endGame.
    /// </summary>
    public void loadGame()
    {
        mapUnderground.SetActive(true);
        UIManager.Instance.listMaps[GameManager.Instance.onMapNum].SetActive(false);

        for (int i = 0; i < GameManager.Instance.activeHeroes.Count; i++)
        {
            Hero heroScript = GameManager.Instance.activeHeroes[i];
            heroScript.preMiniGamePosition = heroScript.transform.position;
            heroScript.stopHeroAttStuff();
        }

        loadingMiniGame = false;
        playingMiniGame = true;

        onWaveNum = 0;
        // Delay before the first monster appears.
        EnemyManager.Instance.hellWaitTimer = 3f;

        UIManager.Instance.prestigeWhiteBg.SetActive(false);
    }

    /// <summary>
    /// Called by GameManager once the whole party has died. Restores the map and the party, pays
    /// the aura rewards, shows them, counts the mission and saves.
    /// </summary>
    public void endGame()
    {
        // Game End
        UIManager.Instance.listMaps[GameManager.Instance.onMapNum].SetActive(true);
        mapUnderground.SetActive(false);
        SoundManager.Instance.playReward();

        // Return Heroes
        for (int i = 0; i < GameManager.Instance.activeHeroes.Count; i++)
        {
            Hero heroScript = GameManager.Instance.activeHeroes[i];
            heroScript.transform.position = heroScript.preMiniGamePosition;
            heroScript.stopHeroAttStuff();
        }

        loadingMiniGame = false;
        playingMiniGame = false;
        UIManager.Instance.heroMenuButton.enabled = true;
        // Clears the monsters and revives the party.
        GameManager.Instance.restartWave();

        // The last monster spawned is the one that won.
        int enemiesKilled = onWaveNum - 1;
        if (enemiesKilled < 0)
        {
            enemiesKilled = 0;
        }
        endgameKills.text = enemiesKilled.ToString("0");

        // Aura levels are permanent, 5% each (Hero, GameManager, MinigamesTable).
        GameManager.Instance.auraDmgLvl += rewardDmgAura;
        GameManager.Instance.auraHpLvl += rewardHpAura;
        GameManager.Instance.auraGoldLvl += rewardGoldAura;

        endgameAura1Lvl.text = "x" + rewardDmgAura.ToString("n0");
        endgameAura1Amt.text = "+" + (rewardDmgAura * 5).ToString("0") + "% DPS";
        endgameAura2Lvl.text = "x" + rewardHpAura.ToString("n0");
        endgameAura2Amt.text = "+" + (rewardHpAura * 5).ToString("0") + "% HP";
        endgameAura3Lvl.text = "x" + rewardGoldAura.ToString("n0");
        endgameAura3Amt.text = "+" + (rewardGoldAura * 5).ToString("0") + "% 金 币 掉 落 ";

        UIManager.Instance.blackbg.SetActive(true);
        endgamePanel.gameObject.SetActive(true);

        // Mission: play the underground
        if (GameManager.Instance.m5Num == 2)
        {
            GameManager.Instance.m5CurrVal++;
            GameManager.Instance.checkMissionStatus();
        }

        checkIfCanPlay();

        DataManager.Instance.saveData(false);
    }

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
