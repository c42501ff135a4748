/*
 * Animates one coin of a drop and removes it after 2.5 seconds of unpaused time. Only the coin
 * numbered 1 pays out. It adds coinAmt to the player's gold and to achievement 16's running total.
 * When the matching settings are on, it also shows a floating amount text and a burst effect, and
 * it plays a sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinDrop : MonoBehaviour
{
    public int coinNum;
    public bool isBoss;
    public double coinAmt;
    public Enemy fromEnemy;
    float spawnCounter = 0;

    void Start()
    {
        GameObject thisCoinAnimator = transform.GetChild(0).gameObject;
        Animator coinAnimator = thisCoinAnimator.GetComponent<Animator>();

        // coinNum picks the fall direction: 0 is left, 1 is straight and any other value is right.
        if (coinNum == 0)
        {
            coinAnimator.Play("drop_left");
        }
        else if (coinNum == 1)
        {
            coinAnimator.Play("drop_straight");
        }
        else
        {
            coinAnimator.Play("drop_right");
        }

        //Change Z-Axis based on enemy
        if (fromEnemy != null)
        {
            // Copies the enemy's sorting layer onto the coin sprite two children down, so the coin
            // draws in the same layer as the enemy that dropped it.
            GameObject thisCoinAnimator2 = transform.GetChild(0).gameObject;
            GameObject thisCoinAnimator3 = thisCoinAnimator2.transform.GetChild(0).gameObject;
            thisCoinAnimator3.GetComponent<SpriteRenderer>().sortingLayerName = fromEnemy.spriteRender0.sortingLayerName;
        }
    }

    void Update()
    {
        // While prestigePause is set the timer does not advance, so the coin neither pays out nor
        // disappears.
        if (GameManager.Instance.prestigePause == true)
        {
            return;
        }

        spawnCounter += Time.deltaTime;
        if (spawnCounter >= 2.5f)
        {
            // Any other coin number is destroyed without paying anything, so one drop adds coinAmt
            // once.
            if (coinNum == 1)
            {
                //Coin Amount Text
                if (GameManager.Instance.settingsCombatTexts == true)
                {
                    GameObject newText = Instantiate(UIManager.Instance.coinDropTextPrefab);
                    newText.GetComponent<Text>().color = Color.yellow;
                    newText.GetComponent<Text>().fontSize = 20;

                    if (isBoss == true)
                    {
                        newText.GetComponent<Text>().fontSize = 24;
                    }

                    // The amount is rounded to a whole number before formatting, so 1234.6 becomes
                    // "1235" ahead of convertNumberFormat.
                    newText.GetComponent<Text>().text = "+" + UIManager.Instance.convertNumberFormat(coinAmt.ToString("0"));

                    newText.transform.SetParent(UIManager.Instance.dmgTextParent.transform, false);

                    // The text and the burst both appear half a unit below the coin.
                    UtilityMethods.MoveUiElementToWorldPosition(newText.GetComponent<RectTransform>(), transform.position + new Vector3(0, -0.5f, 0));
                }

                //Give coin
                GameManager.Instance.goldAmt += coinAmt;

                //100x Gold Achievement
                AchievementManager.Instance.listAch[16].currAmt += coinAmt;
                AchievementManager.Instance.checkIfAchComplete(16);

                //Coin Pick-Up FX
                if (GameManager.Instance.settingsParticleEffects == true)
                {
                    GameObject newPopFX = Instantiate(UIManager.Instance.particlesCoinExplode);
                    newPopFX.transform.position = transform.position + new Vector3(0, -0.5f, 0);
                    newPopFX.transform.SetParent(UIManager.Instance.particlesParent.transform);
                    Destroy(newPopFX, 0.75f);
                }

                SoundManager.Instance.playCoin();
            }

            Destroy(this.gameObject);
        }
    }
}
