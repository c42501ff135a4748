/*
 * Rewrites an enemy overview panel every frame from the singleton managers. The wave number and
 * description come from whichever mode is running, and DPS and HP come from the enemy at the head
 * of the enemy list. The farm button only toggles a flag on the game manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyOverviewMenu : MonoBehaviour {

	public static EnemyOverviewMenu Instance;

    public Text waveNum;
    public Text waveDesc;
    public Slider hpSlider;
    public Text dpsText;
    public Text hpText;
    public GameObject farmCheck;
    double savedMaxHp = 0;

    /// <summary>
    /// A copy that awakens later replaces this shared instance.
    /// </summary>
    void Awake () {
    	Instance = this;
    }

    // Use this for initialization
    void Start () {
	}

    void OnEnable () {
    }

    public void updAggHp() {
    }

    public void clickedFarmButton() {
        if (GameManager.Instance.isFarmingWave == true) {
            GameManager.Instance.isFarmingWave = false;
        } else {
            GameManager.Instance.isFarmingWave = true;
        }
    }
	
	// Update is called once per frame
	void Update () {

        // The underground mini-game is checked before the pirate raid, so it wins if both flags
        // are set.
        if (TheUnderground.Instance.playingMiniGame) {
            waveNum.text = "Wave " + TheUnderground.Instance.onWaveNum;
            waveDesc.text = "Evil Monsters!";
        } else if (PirateRaid.Instance.playingMiniGame) {
            waveNum.text = "Wave " + PirateRaid.Instance.onWaveNum;
            waveDesc.text = "Pirates!";
        } else {
            waveNum.text = "Wave " + GameManager.Instance.enemyWaveNum;
            // An empty list leaves the previous description in place. Otherwise it shows the list
            // count over ten, e.g. "7/10", or the boss label when the first enemy is a boss.
            if (EnemyManager.Instance.enemyList.Count > 0) {
                Enemy thisEnemy = EnemyManager.Instance.enemyList[0];
                if (!thisEnemy.isBoss) {
                    waveDesc.text = (EnemyManager.Instance.enemyList.Count) + "/10";
                } else {
                    waveDesc.text = "BOSS";
                }
            }
        }

        if (EnemyManager.Instance.enemyList.Count > 0) {
            Enemy thisEnemy = EnemyManager.Instance.enemyList[0];
            // Ordinary wave enemies use the game manager's computed values. Bosses and mini-game
            // enemies show the first enemy's own stats. Both are rounded to whole numbers before
            // formatting.
            if (!thisEnemy.isBoss && !TheUnderground.Instance.playingMiniGame && !PirateRaid.Instance.playingMiniGame) {
                dpsText.text = UIManager.Instance.convertNumberFormat((GameManager.Instance.getActEnemyDps(false)).ToString("0"));
                hpText.text = UIManager.Instance.convertNumberFormat((GameManager.Instance.getActEnemyHp(false)).ToString("0"));
            } else {
                dpsText.text = UIManager.Instance.convertNumberFormat(thisEnemy.dps.ToString("0"));
                hpText.text = UIManager.Instance.convertNumberFormat(thisEnemy.maxHp.ToString("0"));
            }
        }

	}
}
