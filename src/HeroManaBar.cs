using UnityEngine;

using UnityEngine.UI;

public class HeroManaBar : MonoBehaviour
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

        // Hides with the health bar while the hero is dead.
        if (thisHero.currHp <= 0)
        {
            gameObject.SetActive(false);
            return;
        }

        GetComponent<Slider>().value = (float)thisHero.currMana / (float)thisHero.getActMaxMana();

        // Sits just under the health bar.
        UtilityMethods.MoveUiElementToWorldPosition(GetComponent<RectTransform>(), thisHero.transform.position + new Vector3(0, 1.3f, 0));
    }
}
