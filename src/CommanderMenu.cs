/*
 * Displays the commander's icon, titled name, level and progress through the current level,
 * reading values from GameManager and sprites and titles from UIManager by icon index. It redraws
 * on Start, on enable once GameManager exists, and in Update whenever experience, icon or name
 * differ from the snapshot taken at the last redraw.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommanderMenu : MonoBehaviour {

    public Image commIcon;
    public Text commName;
    public Slider expSlider;
    public Text commLvl;

    private int savedExp;
    private int savedIcon;
    private string savedName;

    // Use this for initialization
    void Start () {
        expSlider.minValue = 0f;
        expSlider.maxValue = 1f;
        updatePanel();
    }

    private void OnEnable()
    {
        if (GameManager.Instance != null)
        {
            updatePanel();
        }
    }

    public void clickedThis()
    {
        UIManager.Instance.blackbg.SetActive(true);
        UIManager.Instance.updateCommPanel.SetActive(true);
        UIManager.Instance.commNotifIcon.SetActive(false);
    }

    public void updatePanel()
    {
        commIcon.sprite = UIManager.Instance.commIcons[GameManager.Instance.commIcon];
        commName.text = UIManager.Instance.commIconNames[GameManager.Instance.commIcon] + " " + GameManager.Instance.commName;
        // Progress from the last threshold to the next: last 100, next 200 and current 150 gives
        // 0.5; values past 1 are clamped below.
        expSlider.value = (GameManager.Instance.commCurrExp - GameManager.Instance.commLastExp) / (float)(GameManager.Instance.commNextExp - GameManager.Instance.commLastExp);
        if (expSlider.value >= 1f)
        {
            expSlider.value = 1f;
        }
        commLvl.text = (GameManager.Instance.commLevel).ToString();

        // Snapshot that Update compares against.
        savedExp = GameManager.Instance.commCurrExp;
        savedIcon = GameManager.Instance.commIcon;
        savedName = GameManager.Instance.commName;
    }

    void Update()
    {
        if (savedExp != GameManager.Instance.commCurrExp || savedIcon != GameManager.Instance.commIcon || savedName != GameManager.Instance.commName)
        {
            updatePanel();
        }
    }
}
