/*
 * Fills one portrait slot in the active-hero bar. It reads GameManager.activeHeroes at index
 * activeID each frame, shows that hero's icon, a selected border and a dead marker, and makes that
 * hero the selection when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActiveHero : MonoBehaviour {
    [Header("Manual")]
    public int activeID;

    [Header("Auto")]
    public Hero thisHero;

    public Image icon;
    public GameObject deadImg;

    private Hero savedHero;
    private double savedHp;
    private int savedMana;

    private Image backgroundImage;

    void Start() {
        // Cached Image on this object whose sprite switches between the normal and selected
        // backgrounds.
        backgroundImage = gameObject.GetComponent<Image>();
    }

    private void OnEnable() {
        backgroundImage = gameObject.GetComponent<Image>();
    }

    /// <summary>
    /// The portrait's click selects its hero, which shows the selected-hero panel. Tutorial step 8
    /// asks for this click.
    /// </summary>
    public void updatePanel() {
        // Guards against an index past the end of the list, so clicking an empty slot changes
        // nothing.
        if (GameManager.Instance.activeHeroes.Count > activeID) {
            GameManager.Instance.selectedHero = GameManager.Instance.activeHeroes[activeID];
            if (UIManager.Instance.onTutNum == 8) {
                UIManager.Instance.doTutorialScreensV2();
            }
        }
    }

    void Update() {
        // When the slot is empty, nothing is updated, so the icon and background keep whatever
        // they last showed.
        if (GameManager.Instance.activeHeroes.Count > activeID) {
            thisHero = GameManager.Instance.activeHeroes[activeID];

            icon.sprite = thisHero.getHeroIcon();

            //selected border
            if (thisHero == GameManager.Instance.selectedHero) {
                backgroundImage.sprite = UIManager.Instance.activeHeroSelected;
            } else {
                backgroundImage.sprite = UIManager.Instance.activeHeroBg;
            }

            //dead
            if (thisHero.currHp > 0) {
                deadImg.SetActive(false);
            } else {
                deadImg.SetActive(true);
            }
        }
    }
}
