/*
 * A pickup that rises 1.25 units and spins, and after 2.5 seconds of unpaused time awards one
 * skill point, counts toward achievement 19, shows an optional +1 text and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillpointDrop : MonoBehaviour
{
    private float spawnCounter;
    private Vector3 targetPos;

    // Start is called before the first frame update
    void Start()
    {
        targetPos = transform.position + new Vector3(0, 1.25f, 0);
    }

    // Update is called once per frame
    void Update()
    {
        // A prestige pause freezes the timer, the movement and the spin.
        if (GameManager.Instance.prestigePause)
        {
            return;
        }

        spawnCounter += Time.deltaTime;
        if (spawnCounter >= 2.5f)
        {
            if (GameManager.Instance.settingsCombatTexts)
            {
                GameObject spawnedObj = Instantiate(UIManager.Instance.coinDropTextPrefab);
                spawnedObj.GetComponent<Text>().color = UIManager.colorBlue;
                spawnedObj.GetComponent<Text>().fontSize = 20;
                spawnedObj.GetComponent<Text>().text = "+1";
                spawnedObj.transform.SetParent(UIManager.Instance.dmgTextParent.transform, false);
                UtilityMethods.MoveUiElementToWorldPosition(spawnedObj.GetComponent<RectTransform>(), transform.position);
            }
            GameManager.Instance.spAmt += 1;
            AchievementManager.Instance.listAch[19].currAmt++;
            AchievementManager.Instance.checkIfAchComplete(19);
            // Destroy takes effect at the end of the frame, so the movement below still runs once
            // more.
            Destroy(gameObject);
        }

        Vector3 startingPos = gameObject.transform.position;
        if (startingPos != targetPos)
        {
            // Moves 0.15 units per frame rather than per second, so how fast it rises depends on
            // the frame rate.
            transform.position = Vector3.MoveTowards(startingPos, targetPos, 0.15f);
        }

        gameObject.transform.Rotate(Vector3.up * Time.deltaTime * 150);
    }
}
