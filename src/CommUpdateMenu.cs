/*
 * Commander profile panel that fills its name field, level, experience bar, experience text and
 * bonus text from GameManager whenever it is shown. Update redraws it only when the commander's
 * current experience changes. Closing it writes the edited name back, pushes the name and icon to
 * PlayFab when connected, saves, and closes the dark background.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommUpdateMenu : MonoBehaviour
{
    public static CommUpdateMenu Instance;
	public InputField commNameField;
	public Text commLevelText;
    public Slider commExpSlider;
    public Text commExpText;
    public Text commBonusText;
    public GameObject selectedCellBg;
    /// <summary>
    /// Experience value at the last redraw; Update compares against it to skip redrawing on
    /// unchanged frames.
    /// </summary>
    private int savedExp;

	// Use this for initialization
    void Awake () {
        Instance = this;
    }

    void Start()
    {
        commNameField.text = GameManager.Instance.commName;
        updatePanel();
    }

    void OnEnable()
    {
        commNameField.text = GameManager.Instance.commName;
        updatePanel();
    }

    private void updatePanel()
    {
        commLevelText.text = "等 级 " + GameManager.Instance.commLevel;

        // Progress within the current level, e.g. current 150, last threshold 100, next 300 gives
        // 50 / 200 = 0.25; the float cast keeps the division from truncating to 0.
        commExpSlider.value = (GameManager.Instance.commCurrExp - GameManager.Instance.commLastExp) / (float)(GameManager.Instance.commNextExp - GameManager.Instance.commLastExp);

        if (commExpSlider.value >= 1f)
        {
            commExpSlider.value = 1f;
        }

        commExpText.text = (GameManager.Instance.commCurrExp - GameManager.Instance.commLastExp) + " / " + (GameManager.Instance.commNextExp - GameManager.Instance.commLastExp) + "经 验 ";

        float appliedBonus = GameManager.Instance.commBonus;
        // Each badge6 level adds 25% of the base bonus, e.g. base 40 with badge6Lvl 2 gives 40 ×
        // 1.5 = 60, shown as "+60%".
        appliedBonus *= (1f + (GameManager.Instance.badge6Lvl * 0.25f));
        commBonusText.text = "+" + UIManager.Instance.convertNumberFormat(appliedBonus.ToString("0")) + "%";

        savedExp = GameManager.Instance.commCurrExp;
    }

    public void clickedExitButton()
    {
		GameManager.Instance.commName = commNameField.text;

        // The display name is pushed only outside WebGL, while the avatar below is pushed on any
        // connected platform.
        if (LoginManager.Instance.isConnectedPlayfab && Application.platform != RuntimePlatform.WebGLPlayer)
        {
            DataManager.Instance.updatePlayfabDisplayName(GameManager.Instance.commName);
        }


        if (LoginManager.Instance.isConnectedPlayfab)
        {
            DataManager.Instance.updatePlayfabAvatarUrl(GameManager.Instance.commIcon.ToString());
        }
        DataManager.Instance.saveData(false);
        UIManager.Instance.closeBlackBg();
    }
	
	// Update is called once per frame
	void Update () {
        // Polling the saved value lets experience gained while the panel is open appear without
        // the panel being reopened.
        if (savedExp != GameManager.Instance.commCurrExp)
        {
            updatePanel();
        }
	}
}
