/*
 * Shows which of four combat styles the selected hero uses by turning on exactly one of four check
 * objects, and lets a button change that style. The hero's battleStyle on GameManager is the
 * single source of truth, so clicking writes it first and then redraws from it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CombatStylePanel : MonoBehaviour
{
	public GameObject check1;
	public GameObject check2;
    public GameObject check3;
    public GameObject check4;

	// Use this for initialization
	void Start () {
		
	}

    void OnEnable()
    {
        refreshChecks();
    }

    /// <summary>
    /// Styles 0 to 3 map to check1 to check4. Any other value matches no branch and leaves all four
    /// checks as they were.
    /// </summary>
    public void refreshChecks()
    {
        if (GameManager.Instance.selectedHero.battleStyle == 0)
        {
            check1.SetActive(true);
            check2.SetActive(false);
            check3.SetActive(false);
            check4.SetActive(false);
        }else if (GameManager.Instance.selectedHero.battleStyle == 1)
        {
            check1.SetActive(false);
            check2.SetActive(true);
            check3.SetActive(false);
            check4.SetActive(false);
        }
        else if (GameManager.Instance.selectedHero.battleStyle == 2)
        {
            check1.SetActive(false);
            check2.SetActive(false);
            check3.SetActive(true);
            check4.SetActive(false);
        }
        else if (GameManager.Instance.selectedHero.battleStyle == 3)
        {
            check1.SetActive(false);
            check2.SetActive(false);
            check3.SetActive(false);
            check4.SetActive(true);
        }
    }

    /// <summary>
    /// Each button passes its own style number, for example 2 to select check3.
    /// </summary>
    public void clickedButton(int buttonNum)
    {
        GameManager.Instance.selectedHero.battleStyle = buttonNum;
        refreshChecks();
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
