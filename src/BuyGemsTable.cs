/*
 * Keeps the gem shop table in line with the player's purchase flags on GameManager. Start shows
 * the web or mobile table by platform and sizes the content for the restore row, which appears
 * only on iOS. updateTable then draws each of the three purchase rows as buyable or purchased. The
 * flags it last drew are kept, so Update can poll every frame and redraw only when one of them
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyGemsTable : MonoBehaviour
{
    //Inspector Stuff
    public GameObject tableMobileGems;
    public GameObject tableKongGems;
    public GameObject restorePurchasesCell;
    public GameObject tableContent;
    public GameObject skipAdsButton;
    public Text skipAdsButtonDesc;
    public GameObject kongSpeed2xButtonCover;
    public GameObject kongEmeralds3xButtonCover;
    public GameObject mobileSpeed2xButton;
    public Text mobileSpeed2xButtonDesc;
    public GameObject emeralds3xButton;
    public Text emeralds3xButtonDesc;

    //Compare Vars
    bool savedSkipAds;
    bool saved2xSpeed;
    bool saved3xEmeralds;

    void Start()
    {
        //Set Gem Buy Panel to Proper Platform
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            tableKongGems.SetActive(true);
            tableMobileGems.SetActive(false);
        }
        else
        {
            tableKongGems.SetActive(false);
            tableMobileGems.SetActive(true);

            //Enable Restore Button for IOS
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                restorePurchasesCell.SetActive(true);
                RectTransform newSize = tableContent.GetComponent<RectTransform>();
                // Content is 105 units taller, 950 against 845, when the restore row is shown.
                newSize.sizeDelta = new Vector2(newSize.sizeDelta.x, 950);
            }
            else
            {
                restorePurchasesCell.SetActive(false);
                RectTransform newSize = tableContent.GetComponent<RectTransform>();
                newSize.sizeDelta = new Vector2(newSize.sizeDelta.x, 845);
            }
        }

        //Update Table
        updateTable();
    }

    /// <summary>
    /// Unity calls OnEnable before Start on the first activation, so the table is drawn twice then.
    /// Later activations redraw here, since Update does not run while the object is disabled.
    /// </summary>
    void OnEnable()
    {
        //Update Table
        updateTable();
    }

    //Update Table
    public void updateTable()
    {
        //Skip Ads
        if (GameManager.Instance.iapSkipAds == false)
        {
            // An unbought row is green, clickable and shows its price. A bought row is grey and
            // reads Purchased, and its Button component is disabled so clicks are ignored.
            UIManager.Instance.changeButtonColorV2(skipAdsButton, "green", true);
            skipAdsButton.GetComponent<Button>().enabled = true;
            skipAdsButtonDesc.text = "$5.99";
        }
        else
        {
            UIManager.Instance.changeButtonColorV2(skipAdsButton, "grey", true);
            skipAdsButton.GetComponent<Button>().enabled = false;
            skipAdsButtonDesc.text = "Purchased";
        }

        //2x speed
        if (GameManager.Instance.iap2xGameSpeed == false)
        {
            UIManager.Instance.changeButtonColorV2(mobileSpeed2xButton, "green", true);
            mobileSpeed2xButton.GetComponent<Button>().enabled = true;
            mobileSpeed2xButtonDesc.text = "$9.99";

            // The web table's cover goes over a bought item. The skip-ads row has no cover.
            kongSpeed2xButtonCover.SetActive(false);
        }
        else
        {
            UIManager.Instance.changeButtonColorV2(mobileSpeed2xButton, "grey", true);
            mobileSpeed2xButton.GetComponent<Button>().enabled = false;
            mobileSpeed2xButtonDesc.text = "Purchased";

            kongSpeed2xButtonCover.SetActive(true);
        }

        //3x emeralds
        if (GameManager.Instance.iap3xEmeralds == false)
        {
            UIManager.Instance.changeButtonColorV2(emeralds3xButton, "green", true);
            emeralds3xButton.GetComponent<Button>().enabled = true;
            emeralds3xButtonDesc.text = "$14.99";

            kongEmeralds3xButtonCover.SetActive(false);

        }
        else
        {
            UIManager.Instance.changeButtonColorV2(emeralds3xButton, "grey", true);
            emeralds3xButton.GetComponent<Button>().enabled = false;
            emeralds3xButtonDesc.text = "Purchased";

            kongEmeralds3xButtonCover.SetActive(true);

        }

        //Compare Vars
        savedSkipAds = GameManager.Instance.iapSkipAds;
        saved2xSpeed = GameManager.Instance.iap2xGameSpeed;
        saved3xEmeralds = GameManager.Instance.iap3xEmeralds;
    }

    void Update()
    {
        //Compare Vars
        bool iapSkipAds = GameManager.Instance.iapSkipAds;
        bool iap2xGameSpeed = GameManager.Instance.iap2xGameSpeed;
        bool iap3xEmeralds = GameManager.Instance.iap3xEmeralds;

        //Update Table If IAP Data Changed
        if (savedSkipAds != iapSkipAds || saved2xSpeed != iap2xGameSpeed || saved3xEmeralds != iap3xEmeralds)
        {
            // One frame's change of any flag redraws all three rows.
            updateTable();
        }
    }
}
