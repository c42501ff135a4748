/*
 * Holds an enemy's coin drop for 2.5 seconds of unpaused play, then pays it out and removes
 * itself. On payout it adds coinAmt to the player's gold and to the running total of achievement
 * 16, optionally shows a floating coin label and an explosion effect, and plays the chest sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GoldChest : MonoBehaviour
{
    public bool isBoss;
    public double coinAmt;
    public Enemy fromEnemy;

    float spawnCounter = 0;

    // Start is called before the first frame update
    void Start()
    {
        GameObject chestSprite = transform.GetChild(0).gameObject;
        if (fromEnemy != null)
        { //Set Gold Chest Layer to Enemy Layer
            // Copies the enemy sprite's sorting layer onto the chest sprite so the chest draws on
            // the same layer as the enemy it dropped from.
            chestSprite.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sortingLayerName = fromEnemy.spriteRender0.sortingLayerName;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // While prestigePause is set the counter does not advance, so paused time never counts
        // toward the delay.
        if (GameManager.Instance.prestigePause == true)
        {
            return;
        }

        spawnCounter += Time.deltaTime;
        if (spawnCounter >= 2.5)
        {
            if (GameManager.Instance.settingsCombatTexts == true)
            {
                GameObject newDropTextObj = Instantiate(UIManager.Instance.coinDropTextPrefab); // Instantiate Coin Text
                newDropTextObj.GetComponent<Text>().color = Color.yellow;
                newDropTextObj.GetComponent<Text>().fontSize = 22;
                if (isBoss == true)
                {
                    newDropTextObj.GetComponent<Text>().fontSize = 26;
                }
                newDropTextObj.GetComponent<Text>().text = "+" + UIManager.Instance.convertNumberFormat(coinAmt.ToString("0"));
                newDropTextObj.transform.SetParent(UIManager.Instance.dmgTextParent.transform, false);
                // The label is parented with worldPositionStays false so it takes the damage-text
                // container's layout, then placed at the chest's screen position.
                UtilityMethods.MoveUiElementToWorldPosition(newDropTextObj.GetComponent<RectTransform>(), transform.position);
            }
            GameManager.Instance.goldAmt += coinAmt;
            AchievementManager.Instance.listAch[16].currAmt += coinAmt;
            AchievementManager.Instance.checkIfAchComplete(16);



            // Chest sfx and effects
            if (GameManager.Instance.settingsParticleEffects == true)
            {
                GameObject newClickParticle = Instantiate(UIManager.Instance.particlesChestExplode);
                newClickParticle.transform.position = transform.position;
                newClickParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                Destroy(newClickParticle, 1f);
            }

            SoundManager.Instance.playChest();

            // Destroying the chest right after payout keeps Update from paying again on the next
            // frame.
            Destroy(gameObject);
        }
    }
}
