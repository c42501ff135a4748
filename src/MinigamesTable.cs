/*
 * Shows a read-only summary of aura and rune bonuses each time the panel is enabled, reading
 * levels from GameManager.Instance and formatting percentages through
 * UIManager.Instance.convertNumberFormat. updateAuras and updateRunes work independently. Each
 * shows its own empty-state panel when all three of its levels are zero, and otherwise writes
 * every row. Nothing refreshes while the panel stays open.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinigamesTable : MonoBehaviour
{
    public GameObject noAurasPanel;
    public Text aura1Lvl;
    public Text aura1Amt;
    public Text aura2Lvl;
    public Text aura2Amt;
    public Text aura3Lvl;
    public Text aura3Amt;

    public GameObject noRunesPanel;
    public Text rune1Lvl;
    public Text rune1Amt;
    public Text rune1Amt2;
    public Text rune2Lvl;
    public Text rune2Amt;
    public Text rune2Amt2;
    public Text rune3Lvl;
    public Text rune3Amt;
    public Text rune3Amt2;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Runs on every activation, so the values reflect the levels at the moment the panel opens
    /// rather than at scene start.
    /// </summary>
    private void OnEnable()
    {
        updateAuras();
        updateRunes();
    }

    private void updateAuras()
    {
        // The empty panel is shown only when all three levels are zero. If any one is nonzero, all
        // three rows are written, so an aura at level zero still shows x0 and +0%.
        if (GameManager.Instance.auraDmgLvl == 0 && GameManager.Instance.auraHpLvl == 0 && GameManager.Instance.auraGoldLvl == 0)
        {
            noAurasPanel.SetActive(true);
        }
        else
        {
            noAurasPanel.SetActive(false);

            aura1Lvl.text = "x" + GameManager.Instance.auraDmgLvl.ToString("n0");
            // Each aura level is worth 5 percent: level 12 gives 60 and the text +60%.
            int dmgBonus = GameManager.Instance.auraDmgLvl * 5;
            aura1Amt.text = "+" + UIManager.Instance.convertNumberFormat(dmgBonus.ToString("0")) + "%";

            aura2Lvl.text = "x" + GameManager.Instance.auraHpLvl.ToString("n0");
            int hpBonus = GameManager.Instance.auraHpLvl * 5;
            aura2Amt.text = "+" + UIManager.Instance.convertNumberFormat(hpBonus.ToString("0")) + "%";

            aura3Lvl.text = "x" + GameManager.Instance.auraGoldLvl.ToString("n0");
            int goldBonus = GameManager.Instance.auraGoldLvl * 5;
            aura3Amt.text = "+" + UIManager.Instance.convertNumberFormat(goldBonus.ToString("0")) + "%";
        }
    }

    private void updateRunes()
    {
        if (GameManager.Instance.artifact1Lvl == 0 && GameManager.Instance.artifact2Lvl == 0 && GameManager.Instance.artifact3Lvl == 0)
        {
            noRunesPanel.SetActive(true);
        }
        else
        {
            noRunesPanel.SetActive(false);

            // Rune 1 shows two values that grow at the same 5 percent per level, so level 4 shows
            // +20% twice.
            rune1Lvl.text = "x" + GameManager.Instance.artifact1Lvl.ToString("n0");
            int artDmgBonus1 = GameManager.Instance.artifact1Lvl * 5;
            int artHpBonus1 = GameManager.Instance.artifact1Lvl * 5;
            rune1Amt.text = "+" + UIManager.Instance.convertNumberFormat(artDmgBonus1.ToString("0")) + "%";
            rune1Amt2.text = "+" + UIManager.Instance.convertNumberFormat(artHpBonus1.ToString("0")) + "%";

            rune2Lvl.text = "x" + GameManager.Instance.artifact2Lvl.ToString("n0");
            int artCritBonus = GameManager.Instance.artifact2Lvl * 5;
            // Rune 2's second value grows at 2 percent per level while its first grows at 5, so
            // level 10 shows +50% and +20%.
            int artMovBonus = GameManager.Instance.artifact2Lvl * 2;
            rune2Amt.text = "+" + UIManager.Instance.convertNumberFormat(artCritBonus.ToString("0")) + "%";
            rune2Amt2.text = "+" + UIManager.Instance.convertNumberFormat(artMovBonus.ToString("0")) + "%";

            rune3Lvl.text = "x" + GameManager.Instance.artifact3Lvl.ToString("n0");
            int artHpBonus2 = GameManager.Instance.artifact3Lvl * 2;
            // Rune 3's second value grows by 0.25 per level, so it is kept as a float; level 7
            // gives 1.75.
            float artGoldBonus = GameManager.Instance.artifact3Lvl * 0.25f;
            rune3Amt.text = "+" + UIManager.Instance.convertNumberFormat(artHpBonus2.ToString("0")) + "%";
            // Below 1000 the value keeps two decimals, so level 7 shows +1.75%. From 1000 upward
            // (level 4000 and beyond) it is rounded to a whole number and passed through
            // convertNumberFormat like the other values.
            if (artGoldBonus < 1000)
                rune3Amt2.text = "+" + artGoldBonus.ToString("f2") + "%";
            else
                rune3Amt2.text = "+" + UIManager.Instance.convertNumberFormat(artGoldBonus.ToString("0")) + "%";

        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
