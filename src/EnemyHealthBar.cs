/*
 * Draws a slider over one enemy showing its remaining health as a 0 to 1 fraction, and each frame
 * moves the bar above that enemy in screen space. The bar removes itself at once when the enemy is
 * gone, or 1.5 seconds after its health reaches zero.
 */
using UnityEngine;

using UnityEngine.UI;

public class EnemyHealthBar : MonoBehaviour
{
    [Header("Automatically Set Attributes")]
    public Enemy thisEnemy;

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Slider>().minValue = 0;
        GetComponent<Slider>().maxValue = 1;
    }

    // Update is called once per frame
    void Update()
    {
        // Unity makes a destroyed component compare equal to null, so the bar removes itself here
        // rather than reading a dead enemy.
        if (thisEnemy == null)
        {
            Destroy(this.gameObject);
            return;
        }

        if (thisEnemy.currHp <= 0)
        {
            Destroy(this.gameObject, 1.5f);
        }

        // Example: 30 of 120 hp gives 0.25; negative health is clamped to 0 so the slider stays at
        // or above its minimum.
        double barAmt = thisEnemy.currHp / thisEnemy.maxHp;
        if (barAmt <= 0)
        {
            barAmt = 0;
        }
        GetComponent<Slider>().value = (float)barAmt;

        // Position bar to enemy
        if (thisEnemy.isBoss == false)
        {
            UtilityMethods.MoveUiElementToWorldPosition(GetComponent<RectTransform>(), thisEnemy.transform.position + new Vector3(0, 1.3f, 0));
        }
        else if (TheUnderground.Instance.playingMiniGame == false)
        {
            if (thisEnemy.type == 1)
            { // Spider Bosses
                UtilityMethods.MoveUiElementToWorldPosition(GetComponent<RectTransform>(), thisEnemy.transform.position + new Vector3(0, 1.8f, 0));
            }
            else
            {
                UtilityMethods.MoveUiElementToWorldPosition(GetComponent<RectTransform>(), thisEnemy.transform.position + new Vector3(0, 2.15f, 0));
            }
        }
        else
        { // mini game
            UtilityMethods.MoveUiElementToWorldPosition(GetComponent<RectTransform>(), thisEnemy.transform.position + new Vector3(0, 1.85f, 0));
        }
    }
}
