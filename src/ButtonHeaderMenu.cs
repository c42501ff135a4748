/*
 * Runs a header tab strip whose parent holds the buttons in the first half of its children and
 * their menus in the second half. A click recolours every button, marks the clicked one cyan and
 * shows only its paired menu. Apart from that, a button with shouldBlink set pulses its colour and
 * size once a second until it turns cyan.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonHeaderMenu : MonoBehaviour
{
    //PointerToThis
    GameObject thisParent;
    GameObject thisButton;

    //For Blinking on Main Menu Screen if Target of New Hero Unlock
    public bool shouldBlink;
    float blinkTimer;
    /// <summary>
    /// Size read in Start; each blink step either grows the button from this size or sets it back
    /// to it.
    /// </summary>
    Vector2 startSize;

    void Start()
    {
        //Get Parent Object of Button
        thisParent = transform.parent.gameObject;
        thisButton = this.gameObject;

        //Listener for Button Clicks
        transform.GetComponent<Button>().onClick.AddListener(() => clickedThis());

        startSize = this.gameObject.GetComponent<RectTransform>().sizeDelta;
    }

    void clickedThis()
    {
        //Change Color of Buttons and Change Menus
        int numKids = thisParent.transform.childCount;
        int selectMenu = 0;
        for (int i = 0; i < numKids; i++)
        {
            GameObject thisKid = thisParent.transform.GetChild(i).gameObject;

            // Buttons and menus pair by position. With 6 children, half is 3, so clicking child 1
            // sets selectMenu to 4, shows child 4 and hides children 3 and 5. The loop runs
            // upward, so selectMenu is set before any menu index is reached. If this button is not
            // in the first half, selectMenu stays 0 and every menu is hidden.
            if (i < numKids / 2) //buttons
            {
                if (thisKid != thisButton)
                {
                    UIManager.Instance.changeButtonColor(thisKid, UIManager.colorGreen);
                }
                else
                {
                    UIManager.Instance.changeButtonColor(thisKid, UIManager.colorCyan);
                    selectMenu = i + (numKids / 2);
                }
            }
            else //menus
            {
                if (i == selectMenu)
                {
                    thisKid.SetActive(true);
                }
                else
                {
                    thisKid.SetActive(false);
                }
            }
        }
    }

    void Update()
    {
        if (shouldBlink == true)
        {
            blinkTimer += Time.deltaTime;

            if (blinkTimer >= 1)
            {
                blinkTimer = 0;

                // When the Image colour equals UIManager.colorCyan, the colour clickedThis passes
                // for the selected button, blinking ends and the size is restored. Otherwise the
                // button swaps between colorGreen and the brighter Color.green, 6 by 4 units
                // larger in the bright state. A colour matching none of the three leaves the
                // button as it is.
                if (this.gameObject.GetComponent<Image>().color == UIManager.colorCyan)
                {
                    shouldBlink = false;
                    this.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(startSize.x, startSize.y);
                }
                else if (this.gameObject.GetComponent<Image>().color == UIManager.colorGreen)
                {
                    this.gameObject.GetComponent<Image>().color = Color.green;
                    this.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(startSize.x + 6, startSize.y + 4);
                }
                else if (this.gameObject.GetComponent<Image>().color == Color.green)
                {
                    this.gameObject.GetComponent<Image>().color = UIManager.colorGreen;
                    this.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(startSize.x, startSize.y);
                }
            }
        }
    }
}
