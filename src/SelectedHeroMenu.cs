/*
 * Drives the panel for the hero held in GameManager.Instance.selectedHero. Each frame Update calls
 * updatePanel, which caches that hero and writes its stats, HP and mana bars, both skill slots and
 * the stance highlights, then picks which of the minimize and maximize buttons to show. Click
 * handlers wired from the UI act on the cached hero: they cast a skill, change the autocast choice
 * or stance, or clear the selection, and the next refresh shows the result. When the selection is
 * cleared the panel deactivates itself, and OnEnable refreshes it as soon as it is shown again. On
 * WebGL the keys 1 and 2 also cast the skills.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectedHeroMenu : MonoBehaviour
{
    [Header("Private References")]
    public Text nameText;
    public Text levelText;
    public Text dpsText;
    public Text hpText;
    public Text manaText;
    public Slider hpSlider;
    public Slider manaSlider;
    public GameObject minimizeButton;
    public GameObject maximizeButton;
    public GameObject exitButton;
    public GameObject castButton1;
    public Text castButton1Text;
    public Text castButtonCost1;
    public GameObject cantCastButton1;
    public Text cantCastDesc1;
    public Text cantCastTimer1;
    public Text skillTitle1;
    public Text skillDesc1;
    public GameObject autocastCheckImage1;
    public GameObject castButton2;
    public Text castButton2Text;
    public Text castButtonCost2;
    public GameObject cantCastButton2;
    public Text cantCastDesc2;
    public Text cantCastTimer2;
    public Text skillTitle2;
    public Text skillDesc2;
    public GameObject autocastCheckImage2;
    public GameObject stanceButton1;
    public GameObject stanceButton2;
    public GameObject stanceButton3;
    public GameObject stanceButton4;
    public GameObject deadCover;

    /// <summary>
    /// Hero cached by the latest updatePanel; every click handler acts on it, so none of them
    /// should run before the panel has refreshed once.
    /// </summary>
    private Hero thisHero;
    /// <summary>
    /// Tracks the position toggle so updatePanel shows only the button that undoes the current
    /// state.
    /// </summary>
    private bool isMinimized;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    void OnEnable()
    {
        // Fills the panel the moment it is shown so the first frame does not show stale values;
        // selectedHero must already be set at this point.
        updatePanel();
    }

    public void updatePanel()
    {
        // Re-read on each call, so switching the selected hero changes which hero the handlers
        // below act on from this refresh on.
        thisHero = GameManager.Instance.selectedHero;
        nameText.text = thisHero.heroName;
       
        levelText.text = "等 级 " + thisHero.level;
        // The value is rounded to a whole-number string first and only then passed to
        // convertNumberFormat.
        dpsText.text = UIManager.Instance.convertNumberFormat(thisHero.getActDps(thisHero.baseDps, true).ToString("0"));
        // HP of zero or below counts as dead: the label and the cover both switch to the dead
        // state.
        if (thisHero.currHp > 0)
        {
            hpText.text = UIManager.Instance.convertNumberFormat(thisHero.currHp.ToString("0"));
            deadCover.SetActive(false);
        }
        else
        {
            hpText.text = "死 亡 ";
            deadCover.SetActive(true);
        }
        manaText.text = thisHero.currMana.ToString();
        // Fraction of max HP for the slider; a negative HP, say -20 of 100, gives -0.2 and is
        // clamped to 0 below, so the bar never goes under empty.
        double healthPercentage = thisHero.currHp / thisHero.getActMaxHp(thisHero.baseDps);
        if (healthPercentage <= 0)
        {
            healthPercentage = 0;
        }
        hpSlider.value = (float)healthPercentage;
        // The float cast makes this floating-point division; 30 of 120 mana gives 0.25, where
        // whole-number division would give 0.
        float manaPercentage = thisHero.currMana / (float)thisHero.getActMaxMana();
        if (manaPercentage <= 0)
        {
            manaPercentage = 0;
        }
        manaSlider.value = manaPercentage;

        skillTitle1.text = thisHero.getSkillTexts(1, 1);
        skillDesc1.text = thisHero.getSkillTexts(1, 2);
        // activeSkillAutocastNum holds the one slot set to autocast, or 0 for none, so at most one
        // checkmark shows.
        if (thisHero.activeSkillAutocastNum == 1)
        {
            autocastCheckImage1.SetActive(true);
        }
        else
        {
            autocastCheckImage1.SetActive(false);
        }
        // The active timer is checked before the cooldown, so a running skill shows the active
        // label and its remaining time even if a cooldown is also counting; "n0" rounds the
        // seconds to a whole number, so 3.6 shows as 4s.
        if (thisHero.activeSkill1ActiveTimer > 0)
        {
            castButton1.SetActive(false);
            cantCastButton1.SetActive(true);
            cantCastDesc1.text = "活 跃 ";
            cantCastTimer1.text = thisHero.activeSkill1ActiveTimer.ToString("n0") + "s";
        }
        else if (thisHero.activeSkill1CooldownTimer > 0)
        {
            castButton1.SetActive(false);
            cantCastButton1.SetActive(true);
            cantCastDesc1.text = "冷 却 ";
            cantCastTimer1.text = thisHero.activeSkill1CooldownTimer.ToString("n0") + "s";
        }
        else
        {
            castButton1.SetActive(true);
            cantCastButton1.SetActive(false);
            castButtonCost1.text = thisHero.getActSkillCost(1).ToString("n0");
            // The Button component itself is turned off, not just greyed out; Update reads this
            // same enabled flag before key 1 may cast, so keys and clicks follow the same rule of
            // enough mana and a living hero.
            if (thisHero.currMana >= thisHero.getActSkillCost(1) && thisHero.currHp > 0)
            {
                castButton1.GetComponent<Button>().enabled = true;
                UIManager.Instance.changeButtonColorV2(castButton1, "green", false);
            }
            else
            {
                castButton1.GetComponent<Button>().enabled = false;
                UIManager.Instance.changeButtonColorV2(castButton1, "grey", false);
            }

            // On WebGL the label shows the keyboard shortcut that Update handles.
            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                castButton1Text.text = "Cast (1)";
            }
            else
            {
                castButton1Text.text = "Cast";
            }
        }

        skillTitle2.text = thisHero.getSkillTexts(2, 1);
        skillDesc2.text = thisHero.getSkillTexts(2, 2);
        if (thisHero.activeSkillAutocastNum == 2)
        {
            autocastCheckImage2.SetActive(true);
        }
        else
        {
            autocastCheckImage2.SetActive(false);
        }
        if (thisHero.activeSkill2ActiveTimer > 0)
        {
            castButton2.SetActive(false);
            cantCastButton2.SetActive(true);
            cantCastDesc2.text = "活 跃 ";
            cantCastTimer2.text = thisHero.activeSkill2ActiveTimer.ToString("n0") + "s";
        }
        else if (thisHero.activeSkill2CooldownTimer > 0)
        {
            castButton2.SetActive(false);
            cantCastButton2.SetActive(true);
            cantCastDesc2.text = "冷 却 ";
            cantCastTimer2.text = thisHero.activeSkill2CooldownTimer.ToString("n0") + "s";
        }
        else
        {
            castButton2.SetActive(true);
            cantCastButton2.SetActive(false);
            castButtonCost2.text = thisHero.getActSkillCost(2).ToString("n0");
            if (thisHero.currMana >= thisHero.getActSkillCost(2) && thisHero.currHp > 0)
            {
                castButton2.GetComponent<Button>().enabled = true;
                UIManager.Instance.changeButtonColorV2(castButton2, "green", false);
            }
            else
            {
                castButton2.GetComponent<Button>().enabled = false;
                UIManager.Instance.changeButtonColorV2(castButton2, "grey", false);
            }

            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                castButton2Text.text = "Cast (2)";
            }
            else
            {
                castButton2Text.text = "Cast";
            }
        }

        // battleStyle 0 to 3 maps to stance buttons 1 to 4: the current stance turns yellow and
        // the others green, repainted on every refresh.
        if (thisHero.battleStyle == 0)
        {
            UIManager.Instance.changeButtonColorV2(stanceButton1, "yellow", true);
        }
        else
        {
            UIManager.Instance.changeButtonColorV2(stanceButton1, "green", true);
        }

        if (thisHero.battleStyle == 1)
        {
            UIManager.Instance.changeButtonColorV2(stanceButton2, "yellow", true);
        }
        else
        {
            UIManager.Instance.changeButtonColorV2(stanceButton2, "green", true);
        }

        if (thisHero.battleStyle == 2)
        {
            UIManager.Instance.changeButtonColorV2(stanceButton3, "yellow", true);
        }
        else
        {
            UIManager.Instance.changeButtonColorV2(stanceButton3, "green", true);
        }

        if (thisHero.battleStyle == 3)
        {
            UIManager.Instance.changeButtonColorV2(stanceButton4, "yellow", true);
        }
        else
        {
            UIManager.Instance.changeButtonColorV2(stanceButton4, "green", true);
        }

        if (isMinimized)
        {
            minimizeButton.SetActive(false);
            maximizeButton.SetActive(true);
        }
        else
        {
            minimizeButton.SetActive(true);
            maximizeButton.SetActive(false);
        }
    }

    public void clickedMinimizeButton()
    {
        isMinimized = true;
        // Shifts the whole panel 150 local units down and the exit button a further 15.
        // clickedMaximizeButton applies the exact opposite offsets, so the two must alternate,
        // which showing only one of the two buttons enforces.
        gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y - 150, gameObject.transform.localPosition.z);
        exitButton.transform.localPosition = new Vector3(exitButton.transform.localPosition.x, exitButton.transform.localPosition.y - 15, exitButton.transform.localPosition.z);
    }

    public void clickedMaximizeButton()
    {
        isMinimized = false;
        gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y + 150, gameObject.transform.localPosition.z);
        exitButton.transform.localPosition = new Vector3(exitButton.transform.localPosition.x, exitButton.transform.localPosition.y + 15, exitButton.transform.localPosition.z);
    }

    public void clickedCastButton1()
    {
        // Casts on the cached hero without checking mana here; whether a cast is offered depends
        // on the button state set in updatePanel.
        thisHero.useSkill(1);
    }

    public void clickedCastButton2()
    {
        thisHero.useSkill(2);
    }

    public void clickedAutocastButton1()
    {
        if (thisHero.activeSkillAutocastNum != 1)
        {
            thisHero.activeSkillAutocastNum = 1;
            autocastCheckImage1.SetActive(true);
            autocastCheckImage2.SetActive(false);

            // Until the tutorial is done, choosing autocast for slot 1 also casts that skill at
            // once.
            if (!GameManager.Instance.doneTutorial)
            {
                thisHero.useSkill(1);
            }
        }
        else
        {
            // Clicking the slot that is already chosen turns autocast off altogether.
            thisHero.activeSkillAutocastNum = 0;
            autocastCheckImage1.SetActive(false);
        }
    }

    public void clickedAutocastButton2()
    {
        if (thisHero.activeSkillAutocastNum != 2)
        {
            // Choosing slot 2 replaces slot 1, since only one slot can autocast.
            thisHero.activeSkillAutocastNum = 2;
            autocastCheckImage2.SetActive(true);
            autocastCheckImage1.SetActive(false);
        }
        else
        {
            thisHero.activeSkillAutocastNum = 0;
            autocastCheckImage2.SetActive(false);
        }
    }

    public void clickedStanceButton(int stanceNum)
    {
        // The new stance shows once updatePanel next runs, which Update does every frame.
        thisHero.battleStyle = stanceNum;
    }

    public void clickedExitButton()
    {
        // Clearing the selection makes Update hide this panel on its next frame.
        GameManager.Instance.selectedHero = null;
    }

    // Update is called once per frame
    void Update()
    {
        // Hides itself as soon as nothing is selected; UIManager shows it again on a selection.
        if (GameManager.Instance.selectedHero == null)
        {
            gameObject.SetActive(false);
            return;
        }

        // Refreshing before reading keys means the button enabled flags checked below reflect this
        // frame's mana and HP.
        updatePanel();

        if (Application.platform == RuntimePlatform.WebGLPlayer && GameManager.Instance.doneTutorial && GameManager.Instance.selectedHero != null)
        {
            // Keys act on release; because of the else, only key 1 is handled if both are released
            // in the same frame.
            if (Input.GetKeyUp(KeyCode.Alpha1))
            {
                if (castButton1.GetComponent<Button>().enabled)
                {
                    clickedCastButton1();
                }
            }
            else if (Input.GetKeyUp(KeyCode.Alpha2))
            {
                if (castButton2.GetComponent<Button>().enabled)
                {
                    clickedCastButton2();
                }
            }
        }
    }
}
