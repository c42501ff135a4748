using UnityEngine;

using UnityEngine.UI;

public class HeroHealthBar : MonoBehaviour
{
    [Header("Automatically Set Attributes")]
    public Hero thisHero;

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Slider>().minValue = 0;
        GetComponent<Slider>().maxValue = 1;
    }

    // Update is called once per frame
    void Update()
    {
        if (thisHero == null)
        {
            Destroy(this.gameObject);
            return;
        }

        // A dead hero's bar hides itself. GameManager.reviveActiveHeroes shows every bar again.
        if (thisHero.currHp <= 0)
        {
            gameObject.SetActive(false);
            return;
        }

        GetComponent<Slider>().value = barAmt();

        // Position bar to hero. Benched heroes stand off screen, and so does their bar.
        UtilityMethods.MoveUiElementToWorldPosition(GetComponent<RectTransform>(), thisHero.transform.position + new Vector3(0, barHeight(), 0));
    }

    protected virtual float barAmt()
    {
        return (float)(thisHero.currHp / thisHero.getActMaxHp(thisHero.baseDps));
    }

    protected virtual float barHeight()
    {
        return 1.4f;
    }
}
