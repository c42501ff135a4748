using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Purchasing;

/// <summary>
/// One commander class row. The name and icon come from the UIManager lists at index specialtyNum.
/// The select button shows when commLevel is at least reqLvl.
/// </summary>
public class SpecialtyCell : MonoBehaviour
{
	[Header ("Manually Set")]
	public int specialtyNum;
	public int reqLvl;

	[Header ("Automatically Set")]
	public Text nameText;
	public Image iconImage;
	public Text reqLvlText;
	public GameObject buttonGo;
	public GameObject buttonCheck;
	public GameObject iapButtonMobile;
	public GameObject iapButtonKong;

	// save value from last update
	private int savedExp;
	private int savedIcon;

	// Use this for initialization
	void Start ()
	{
		updateCell();
	}

	void OnEnable()
	{
		updateCell();
	}

	public void updateCell()
	{
		nameText.text = UIManager.Instance.listCommNames[specialtyNum];
		iconImage.sprite = UIManager.Instance.listCommIcons[specialtyNum];
		reqLvlText.text = "Lvl " + reqLvl + "\n要 求 ";

		if(GameManager.Instance.commLevel >= reqLvl)
		{
			buttonGo.SetActive(true);
		}
		else
		{
			buttonGo.SetActive(false);
		}

		// for in-app commander classes
		if(specialtyNum == 21)
		{
			// Classes 21 to 23 are paid. Their buttons depend on the purchase flag alone,
			// overriding the level check above. WebGL shows the Kongregate button; other platforms
			// show the mobile one.
			iapButtonMobile.SetActive(false);
			iapButtonKong.SetActive(false);

			if(GameManager.Instance.iapCommClass1 == false)
			{
				// hide select button
				buttonGo.SetActive(false);

				// show the iap button
				if (Application.platform != RuntimePlatform.WebGLPlayer)
				{
					iapButtonMobile.SetActive(true);
				}
				else
				{
					iapButtonKong.SetActive(true);
				}
			}
			else
			{
				// show select button
				buttonGo.SetActive(true);
			}
		}

		// for in-app commander classes
		if(specialtyNum == 22)
		{
			iapButtonMobile.SetActive(false);
			iapButtonKong.SetActive(false);

			if(GameManager.Instance.iapCommClass2 == false)
			{
				// hide select button
				buttonGo.SetActive(false);

				// show the iap button
				if (Application.platform != RuntimePlatform.WebGLPlayer)
				{
					iapButtonMobile.SetActive(true);
				}
				else
				{
					iapButtonKong.SetActive(true);
				}
			}
			else
			{
				// show select button
				buttonGo.SetActive(true);
			}
		}

		// for in-app commander classes
		if(specialtyNum == 23)
		{
			iapButtonMobile.SetActive(false);
			iapButtonKong.SetActive(false);

			if(GameManager.Instance.iapCommClass3 == false)
			{
				// hide select button
				buttonGo.SetActive(false);

				// show the iap button
				if (Application.platform != RuntimePlatform.WebGLPlayer)
				{
					iapButtonMobile.SetActive(true);
				}
				else
				{
					iapButtonKong.SetActive(true);
				}
			}
			else
			{
				// show select button
				buttonGo.SetActive(true);
			}
		}
			
		if(GameManager.Instance.commIcon == specialtyNum)
		{
			buttonCheck.SetActive(true);

			// highlight this cell
			RectTransform thisTrans = this.gameObject.GetComponent<RectTransform>();

			// Moves the menu's shared highlight to 2 units above this row. Only the currently
			// chosen cell moves it.
			RectTransform markingTrans = CommUpdateMenu.Instance.selectedCellBg.GetComponent<RectTransform>();
			markingTrans.anchoredPosition = new Vector2(markingTrans.anchoredPosition.x,thisTrans.anchoredPosition.y+2);
		}
		else
		{
			buttonCheck.SetActive(false);
		}

		// save these values
		savedExp = GameManager.Instance.commCurrExp;
		// Update compares against these to redraw only after a change.
		savedIcon = GameManager.Instance.commIcon;
	}

	// when player clicks the button for this cell
	public void clickedButton()
	{
		// change player icon
		GameManager.Instance.commIcon = specialtyNum;

		// update cells
		updateCell();
	}
		
	// Update is called once per frame
	void Update ()
	{
		// When one cell is chosen, commIcon changes, which makes every other cell redraw and drop
		// its check mark.
		if(GameManager.Instance.commCurrExp != savedExp 
			|| GameManager.Instance.commIcon != savedIcon)
		{
			updateCell();
		}
	}
}
