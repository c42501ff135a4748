/*
 * Draws one achievement's row: a clamped progress bar, a "current / target" label, ten stars and a
 * claim button that is green when the reward can be taken. It reads its Achievement directly and
 * redraws from Update whenever level or currAmt differ from the values saved at the last draw. A
 * click claims through Achievement.claimReward, redraws, and asks AchievementManager to refresh
 * the shared notification icon. UIManager provides the number formatting and the button
 * recoloring.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementCell : MonoBehaviour {
    /// <summary>
    /// Achievement this row displays; it is only read here, apart from the claim call.
    /// </summary>
    public Achievement thisAch;

    public GameObject completeBg;
    public Text progText;
    public Slider progSlider;

    /// <summary>
    /// Star N is shown while level &gt;= N; updateCell first moves each star onto the matching grey
    /// slot.
    /// </summary>
    public GameObject star1, star2, star3, star4, star5, star6, star7, star8, star9, star10;
    public GameObject grey1, grey2, grey3, grey4, grey5, grey6, grey7, grey8, grey9, grey10;

    public GameObject claimButton;
    public Text claimTitle, claimAmt;

    /// <summary>
    /// Snapshot of level and currAmt from the last updateCell, compared in Update to skip redraws
    /// when nothing changed.
    /// </summary>
    private double savedLevel, savedCurrAmt;

    /// <summary>
    /// OnEnable also runs the same setup, and Unity calls it before Start on first activation, so
    /// the first draw happens twice; redrawing is harmless because updateCell sets every element it
    /// touches.
    /// </summary>
    void Start() {
        progSlider.minValue = 0;
        progSlider.maxValue = 1f;

        updateCell();
    }

    /// <summary>
    /// Redraws when the row becomes visible again, because Update does not run while the object is
    /// disabled and changes made meanwhile would otherwise show late.
    /// </summary>
    private void OnEnable() {
        progSlider.minValue = 0;
        progSlider.maxValue = 1f;

        updateCell();
    }

    private void updateCell() {
        //always reset stars to grey first
        star1.transform.position = grey1.transform.position;
        star2.transform.position = grey2.transform.position;
        star3.transform.position = grey3.transform.position;
        star4.transform.position = grey4.transform.position;
        star5.transform.position = grey5.transform.position;
        star6.transform.position = grey6.transform.position;
        star7.transform.position = grey7.transform.position;
        star8.transform.position = grey8.transform.position;
        star9.transform.position = grey9.transform.position;
        star10.transform.position = grey10.transform.position;

        // Fraction of the target reached, e.g. currAmt 7 with nextAmt 10 gives 0.7; a met or
        // exceeded target is clamped to a full bar below.
        double calcProg = thisAch.currAmt / thisAch.nextAmt;
        if (calcProg <= 0) {//for when current amount goes to negative # along with other stuff
            calcProg = 0;
        } else if (calcProg >= 1) {
            calcProg = 1;
        }
        progSlider.value = (float)calcProg;

        //amt for progSlider text
        string currAmtText = string.Empty;
        string nextAmtText = string.Empty;
        // Nonzero achNum values are rounded to whole numbers with "0" and then passed through
        // UIManager's number formatting.
        if (thisAch.achNum != 0) {
            currAmtText = UIManager.Instance.convertNumberFormat(thisAch.currAmt.ToString("0"));
            nextAmtText = UIManager.Instance.convertNumberFormat(thisAch.nextAmt.ToString("0"));
        } else {//for 1st time played
            // Casting to int drops fractions, so 14400.9 seconds becomes "0d 4h 0m 0s"; totals of
            // a day or more show a nonzero day field.
            System.TimeSpan currTime = System.TimeSpan.FromSeconds((int)thisAch.currAmt);
            currAmtText = string.Format("{0:D1}d {1:D1}h {2:D1}m {3:D1}s", currTime.Days, currTime.Hours, currTime.Minutes, currTime.Seconds);

            System.TimeSpan nextTime = System.TimeSpan.FromSeconds((int)thisAch.nextAmt);
            nextAmtText = string.Format("{0:D1}d {1:D1}h {2:D1}m {3:D1}s", nextTime.Days, nextTime.Hours, nextTime.Minutes, nextTime.Seconds);
        }

        //yellow text
        if (thisAch.level < 10) {
            progText.text = currAmtText + " / " + nextAmtText;
        } else {
            progText.text = currAmtText + " / complete";
        }

        //stars
        if (thisAch.level >= 1) {
            star1.SetActive(true);
        } else {
            star1.SetActive(false);
        }
        if (thisAch.level >= 2) {
            star2.SetActive(true);
        } else {
            star2.SetActive(false);
        }
        if (thisAch.level >= 3) {
            star3.SetActive(true);
        } else {
            star3.SetActive(false);
        }
        if (thisAch.level >= 4) {
            star4.SetActive(true);
        } else {
            star4.SetActive(false);
        }
        if (thisAch.level >= 5) {
            star5.SetActive(true);
        } else {
            star5.SetActive(false);
        }
        if (thisAch.level >= 6) {
            star6.SetActive(true);
        } else {
            star6.SetActive(false);
        }
        if (thisAch.level >= 7) {
            star7.SetActive(true);
        } else {
            star7.SetActive(false);
        }
        if (thisAch.level >= 8) {
            star8.SetActive(true);
        } else {
            star8.SetActive(false);
        }
        if (thisAch.level >= 9) {
            star9.SetActive(true);
        } else {
            star9.SetActive(false);
        }
        if (thisAch.level >= 10) {
            star10.SetActive(true);
        } else {
            star10.SetActive(false);
        }

        //claim button + text
        if (thisAch.level < 10) {
            if (thisAch.currAmt >= thisAch.nextAmt) {//complete
                UIManager.Instance.changeButtonColorV2(claimButton, "green", false);
                claimButton.GetComponent<Button>().enabled = true;

                completeBg.SetActive(true);
            } else {//not completed yet
                UIManager.Instance.changeButtonColorV2(claimButton, "grey", false);
                claimButton.GetComponent<Button>().enabled = false;

                completeBg.SetActive(false);
            }

            //text
            claimTitle.text = "获 得 ";
            // Shows 5 × (level + 1), the amount claimReward will add once it increments level,
            // e.g. level 3 shows +20 and claiming pays 20 at level 4.
            int claimAmount = 5;
            if (thisAch.level == 1) {
                claimAmount = 10;
            } else if (thisAch.level == 2) {
                claimAmount = 15;
            } else if (thisAch.level == 3) {
                claimAmount = 20;
            } else if (thisAch.level == 4) {
                claimAmount = 25;
            } else if (thisAch.level == 5) {
                claimAmount = 30;
            } else if (thisAch.level == 6) {
                claimAmount = 35;
            } else if (thisAch.level == 7) {
                claimAmount = 40;
            } else if (thisAch.level == 8) {
                claimAmount = 45;
            } else if (thisAch.level == 9) {
                claimAmount = 50;
            }
            claimAmt.text = "+" + claimAmount;
        } else {//maxed already
            UIManager.Instance.changeButtonColorV2(claimButton, "grey", false);
            claimButton.GetComponent<Button>().enabled = false;

            claimTitle.text = "Maxed";
            claimAmt.text = "N/A";

            completeBg.SetActive(false);
        }

        // Must run last so the snapshot matches what is on screen; Update compares against these
        // two values.
        savedLevel = thisAch.level;
        savedCurrAmt = thisAch.currAmt;
    }

    /// <summary>
    /// Order matters: claimReward changes level and nextAmt first, the row redraws from the new
    /// values, and then the manager rescans every achievement so the notification icon reflects the
    /// new target.
    /// </summary>
    public void clickedClaimButton() {
        thisAch.claimReward();
        updateCell();
        AchievementManager.Instance.checkIfAchComplete(thisAch.achNum);
    }

    /// <summary>
    /// Only level and currAmt are watched; in the code shown, nextAmt changes only inside
    /// claimReward, which also changes level, so a target change always triggers a redraw.
    /// </summary>
    void Update() {
        if (savedLevel != thisAch.level) {
            updateCell();
        } else if (savedCurrAmt != thisAch.currAmt) {
            updateCell();
        }
    }
}
