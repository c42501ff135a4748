using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The spawner. GameManager, UIManager and Enemy raise the flags below and only this class reads
/// them. Enemy.Start adds each foe to enemyList and its death removes it.
/// </summary>
public class EnemyManager : MonoBehaviour {
    public static EnemyManager Instance;

    [Header("Manually Set Attributes")]
    public GameObject enemyParent;
    // Normal foes, one prefab for each type 1 to 3. Each foe of a wave picks one at random.
    public List<GameObject> listEnemies;
    public List<GameObject> listBosses;
    public GameObject evilChest;
    public List<GameObject> listPirates;
    public List<GameObject> listMonsters;
    // Foe i appears at listSpawnPos[i] outside the play area and walks to listStartPos[i] inside
    // it. Both lists wrap around when they are shorter than the wave.
    public List<Vector3> listSpawnPos;
    public List<Vector3> listStartPos;

    [Header("Automatically Set Attributes")]
    public List<Enemy> enemyList;
    public bool needNewWave;
    public bool needNewBoss;
    public float hellWaitTimer;

    void Awake() {
        Instance = this;
    }

    void Update() {
        // The flags wait while a prestige or a mini game loads and while the death screen shows.
        if (GameManager.Instance.prestigePause || TheUnderground.Instance.loadingMiniGame || PirateRaid.Instance.loadingMiniGame || GameManager.Instance.isGameOver) {
            return;
        }

        if (TheUnderground.Instance.playingMiniGame || PirateRaid.Instance.playingMiniGame) {
            spawnMiniGameEnemy();
        }
        else if (needNewWave) {
            needNewWave = false;
            needNewBoss = false;
            // A wave is 10 foes, spawned together. Each has a tech25Lvl x 0.25% chance to be an
            // evil chest, as UIManager.doOfflineGold counts them.
            for (int i = 0; i < 10; i++) {
                GameObject prefab = listEnemies[Random.Range(0, listEnemies.Count)];
                if (Random.Range(0, 1000) * 0.1f < GameManager.Instance.tech25Lvl * 0.25f) {
                    prefab = evilChest;
                }
                spawnEnemy(prefab, i, false);
            }
        }
        else if (needNewBoss) {
            needNewBoss = false;
            spawnEnemy(listBosses[Random.Range(0, listBosses.Count)], 0, false);
        }
    }

    /// <summary>
    /// The Underground fights one monster at a time, spawned inside the play area, and each kill
    /// sets hellWaitTimer for the next. The raid keeps five pirates on the field once its wait is
    /// over, which is why PirateRaid.endGame counts onWaveNum - 5 kills. onWaveNum is raised before
    /// the foe's Start compounds the mini game's enemyDps. At most one foe comes a frame, so the one
    /// before has been added to enemyList by its Start.
    /// </summary>
    void spawnMiniGameEnemy() {
        hellWaitTimer -= Time.deltaTime;
        bool isUnderground = TheUnderground.Instance.playingMiniGame;
        if (hellWaitTimer > 0 || enemyList.Count >= (isUnderground ? 1 : 5)) {
            return;
        }

        needNewBoss = false;
        if (isUnderground) {
            TheUnderground.Instance.onWaveNum++;
            spawnEnemy(listMonsters[Random.Range(0, listMonsters.Count)], 0, true);
        }
        else {
            PirateRaid.Instance.onWaveNum++;
            spawnEnemy(listPirates[Random.Range(0, listPirates.Count)], PirateRaid.Instance.onWaveNum, false);
        }
    }

    /// <summary>
    /// Enemy.Start parents the foe under enemyParent and sets its stats.
    /// </summary>
    void spawnEnemy(GameObject prefab, int posNum, bool insideArea) {
        GameObject newEnemy = Instantiate(prefab);
        Enemy enemyScript = newEnemy.GetComponent<Enemy>();
        enemyScript.startPos = listStartPos[posNum % listStartPos.Count];
        if (insideArea) {
            newEnemy.transform.position = enemyScript.startPos;
        }
        else {
            newEnemy.transform.position = listSpawnPos[posNum % listSpawnPos.Count];
        }
    }
}
