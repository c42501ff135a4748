/*
 * Shows the rewards and the partial-reset wave for a prestige, recomputed from
 * GameManager.Instance whenever the panel opens or the current wave changes. Each button first
 * closes the dark background and then calls GameManager.Instance.doPrestige, passing false for the
 * partial reset and true for the full one.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrestigePanel : MonoBehaviour
{
    public Text bpAmtText;
    public Text spAmtText;
    public GameObject earlyPrestigeButton;
    public Text partialResetWaveText;
    private int saveWave;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnEnable()
    {
        updatePanel();
    }

    public void clickedPartialButton()
    {
        UIManager.Instance.closeBlackBg();
        GameManager.Instance.doPrestige(false);
    }

    public void clickedFullButton()
    {
        UIManager.Instance.closeBlackBg();
        GameManager.Instance.doPrestige(true);
    }

    private void updatePanel()
    {
        // The early button is offered only while the highest wave reached is below 100.
        if (GameManager.Instance.statHighestWave >= 100)
        {
            earlyPrestigeButton.SetActive(false);
        }
        else
        {
            earlyPrestigeButton.SetActive(true);
        }

        double bpAmt = GameManager.Instance.getPrestigeGems(GameManager.Instance.enemyWaveNum);
        bpAmtText.text = "+" + UIManager.Instance.convertNumberFormat(bpAmt.ToString("0")) + " blueprints";

        // Skill points use the wave before the current one, while the blueprint amount above uses
        // the current wave.
        int spAmt = GameManager.Instance.getPrestigeSkillpointAmt(GameManager.Instance.enemyWaveNum - 1);
        spAmtText.text = "+" + UIManager.Instance.convertNumberFormat(spAmt.ToString("0")) + " skillpoints";

        int resetAmt = 10 + GameManager.Instance.tech22Lvl;
        // Uses integer math, so wave 251 with tech22Lvl 5 gives 250 * 15 / 100 = 37.
        int resetWaveInt = (GameManager.Instance.enemyWaveNum - 1) * resetAmt / 100;
        partialResetWaveText.text = "回 至 回 合 " + resetWaveInt;

        this.saveWave = GameManager.Instance.enemyWaveNum;
    }

    // Update is called once per frame
    void Update()
    {
        // saveWave holds the wave last drawn, so the panel redraws once per wave change rather
        // than every frame.
        if(saveWave != GameManager.Instance.enemyWaveNum)
        {
            updatePanel();
        }
    }
}
