using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Lays out the hero list top-down in negative y. Active heroes come first, in list order. A title
/// bar follows, then the displayable inactive heroes in reverse list order. The class also drives
/// the prestige button and the level multiplier toggle.
/// </summary>
public class HeroTable : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other scripts can use it from their Start onward.
    /// </summary>
    public static HeroTable Instance;

    public GameObject prestigeButton;
    public Text prestigeButtonWaveText;
    public GameObject otherHeroesTitlePanel;
    public List<GameObject> listHeroCells;
    public GameObject tableContent;
    public GameObject selectedCellBg;
    public Text heroMenuLvlMultText;

    // save value from last update
    private int savedWave;

    /// <summary>
    /// Cycles 1 -&gt; 2 -&gt; 3 -&gt; 4 -&gt; 1 on each click. A value outside 1..4 is left
    /// unchanged by the click.
    /// </summary>
    public int lvlMultID = 1;

    void Awake ()
    {
        Instance = this;
    }
    	
    void Start () 
    {
        updateTable();
    }

    void OnEnable()
    {
        updateTable();
    }

    /// <summary>
    /// Unlocks only when the current wave is strictly past nextPrestigeWave; an equal wave still
    /// shows grey. Recording savedWave lets Update skip this refresh until the wave changes.
    /// </summary>
    public void updatePrestigeButton()
    {
        if (GameManager.Instance.enemyWaveNum <= GameManager.Instance.nextPrestigeWave)
        {
            UIManager.Instance.changeButtonColorV2(prestigeButton, "grey", true);
            prestigeButton.GetComponent<Button>().enabled = false;
            prestigeButtonWaveText.text = "Wave " + GameManager.Instance.nextPrestigeWave + "\n要 求 ";
        }
        else
        {
            UIManager.Instance.changeButtonColorV2(prestigeButton, "yellow", true);
            prestigeButton.GetComponent<Button>().enabled = true;
            prestigeButtonWaveText.text = "声 望 ";
        }

        savedWave = GameManager.Instance.enemyWaveNum;
    }

    public void clickedLvlMultButton()
    {
        if(lvlMultID == 1)
        {
            lvlMultID = 2;
            heroMenuLvlMultText.text = "等 级 x10";
        }
        else if(lvlMultID == 2)
        {
            lvlMultID = 3;
            heroMenuLvlMultText.text = "等 级 x100";
        }
        else if(lvlMultID == 3)
        {
            lvlMultID = 4;
            heroMenuLvlMultText.text = "等 级 x最 大 ";
        }
        else if(lvlMultID == 4)
        {
            lvlMultID = 1;
            heroMenuLvlMultText.text = "等 级 x1";
        }
    }
    	
    /// <summary>
    /// Worked layout with 2 active and 3 shown inactive cells: active at -150 and -280, title at
    /// -415, inactive at -455, -585 and -715. The content height comes out at 845.
    /// </summary>
    public void updateTable()
    {
        updatePrestigeButton();

       // Top margin. Every placement below moves further down from here.
       float y = -20f;

       // for every active hero cell
       for(int i=0; i<listHeroCells.Count;i++)
       {
            // get this cell and hero
            GameObject thisHeroCell = listHeroCells[i]; 
            Hero thisHero = thisHeroCell.GetComponent<HeroCell>().thisHero;

            // if hero is the active hero
            if(thisHero.isActiveHero) 
            {
                // position the cell under the previous cell
                y -= 130;

                // Active cells step down before being placed, so the first one lands at -150.
                RectTransform thisTrans = thisHeroCell.GetComponent<RectTransform>();
                thisTrans.anchoredPosition = new Vector2(thisTrans.anchoredPosition.x,y);

                // set active cells to active
                thisHeroCell.SetActive(true);
                    
                // The gold highlight sits 2 units above the cell of the hero open in the details
                // panel.
                if(thisHero == UIManager.Instance.heroDetailsPanel.GetComponent<HeroDetailsPanel>().thisHero)
                {
                    RectTransform thisCellTrans = selectedCellBg.GetComponent<RectTransform>();
                    thisCellTrans.anchoredPosition = new Vector2(thisCellTrans.anchoredPosition.x,thisTrans.anchoredPosition.y+2);
                    selectedCellBg.SetActive(true);
                }
            }
        }

        // position title bar
        y -= 135;

        // The title gets 135 below the last active cell, 5 more than a normal cell step.
        RectTransform thisTitleTrans = otherHeroesTitlePanel.GetComponent<RectTransform>();
        thisTitleTrans.anchoredPosition = new Vector2(thisTitleTrans.anchoredPosition.x,y);

        // to account for title bar
        y -= 40;

        // for every inactive hero cell
        for (int i = listHeroCells.Count - 1; i >= 0; i--) 
        {
            // get this cell and hero
            GameObject thisHeroCell = listHeroCells[i]; 
            Hero thisHero = thisHeroCell.GetComponent<HeroCell>().thisHero;

            // if hero isnt active
            if(thisHero.isActiveHero == false)
            {
                // if hero is available to be displayed
                if(shouldDisplayHero(thisHero))
                {
                    // area position the cell under the previous cell
                    RectTransform areaTrans = thisHeroCell.GetComponent<RectTransform>();
                    // Inactive cells are placed first and then step down. The 40 reserved after
                    // the title keeps the first one clear of the bar.
                    areaTrans.anchoredPosition = new Vector2(areaTrans.anchoredPosition.x,y);
                    y -= 130;

                    // set active cells to active
                    thisHeroCell.SetActive(true);

                    if(thisHero == UIManager.Instance.heroDetailsPanel.GetComponent<HeroDetailsPanel>().thisHero)
                    {
                        RectTransform thisCellTrans = selectedCellBg.GetComponent<RectTransform>();
                        thisCellTrans.anchoredPosition = new Vector2(thisCellTrans.anchoredPosition.x,areaTrans.anchoredPosition.y+2);
                        selectedCellBg.SetActive(true);
                    }
                }
                else
                {
                    // Only inactive cells are ever hidden here. Active cells are always switched
                    // on.
                    thisHeroCell.SetActive(false);
                }
            }
        }

        // ajust content scroll area sizing
        RectTransform thisContentTrans = tableContent.GetComponent<RectTransform>();
        // y is negative at this point, so negating it gives a height that covers every placed cell
        // plus the bottom step.
        thisContentTrans.sizeDelta = new Vector2(thisContentTrans.sizeDelta.x, y * -1);

        // if no cell is selected then hide gold bg
        if(UIManager.Instance.heroDetailsPanel.GetComponent<HeroDetailsPanel>().thisHero == null)
        {
            // The highlight is hidden only when no hero is selected at all.
            selectedCellBg.SetActive(false);
        }

        // reposition tut v2 stuff back to original panel if moving on
        if(UIManager.Instance.onTutNum == 5)
        {
            // At tutorial step 5 the current parent is stored before reparenting, so it can be
            // restored later. Passing true keeps the button's world position on tutv2Bg.
            UIManager.Instance.tutLvlUpButtonParent = UIManager.Instance.tutLvlUpButton.transform.parent.gameObject;

            // heroes table set
            UIManager.Instance.tutLvlUpButton.transform.SetParent(UIManager.Instance.tutv2Bg.transform, true);
        }
    }

    /// <summary>
    /// An owned hero always shows. An unowned one shows only when the hero before it is owned. An
    /// unowned hero needs a tier of at least 2, or the lookup index falls below 0.
    /// </summary>
    public bool shouldDisplayHero(Hero thisHero)
    {
        // if this hero has been bought, display
        if(thisHero.level > 0)
        {
            return true;
        }

        // get last hero
        Hero lastHero = null;

        // display first tier option if hero is not # 32
        if(thisHero.tier <= 32) 
        {
            // Tier n is compared with heroList[n - 2]; for example, tier 5 checks index 3.
            lastHero = HeroManager.Instance.heroList[thisHero.tier - 2];
        }
        // if hero is 32, change last hero to 31 to compare
        else
        {
            // Every tier above 32 compares with the same entry, index 31.
            lastHero = HeroManager.Instance.heroList[31];
        }

        // if last hero bought, display
        if(lastHero.level > 0)
        {
            return true;
        }

        // else no hero display
        return false;
    }

    /// <summary>
    /// Gold is split evenly across the active heroes. For example, 1000 gold and 3 heroes gives 333
    /// each. The first pass levels each visible active hero with that share. The second pass, in
    /// reverse list order, passes the full remaining gold.
    /// </summary>
    public void clickedBuyMaxActiveButton()
    {
        // Counts all active heroes, including any whose cell is hidden, while the passes below
        // only touch visible cells.
        int heroAmt = GameManager.Instance.activeHeroes.Count;
        double sharedCost = GameManager.Instance.goldAmt / heroAmt;
        sharedCost = Math.Round(sharedCost, 0);
            
        // do a pass through to see if any heroes have a cost above shared amt
        // remove heroes from shared divide if they are too expensive
        for(int i=0; i<listHeroCells.Count; i++)
        {
           GameObject heroCell = listHeroCells[i];
            
            if(heroCell.activeSelf)
            {
                Hero thisHero = heroCell.GetComponent<HeroCell>().thisHero;

                if(thisHero.isActiveHero)
                {
                    // method for when width is cost of upgrade
                    heroCell.GetComponent<HeroCell>().clickedLevelMaxButton(sharedCost);
                }
            }
        }

        // second pass through to buy as many as shared cost will let
        for (int i = listHeroCells.Count-1; i >= 0; i--) 
        {
            GameObject heroCell = listHeroCells[i];
            
            if(heroCell.activeSelf)
            {
                Hero thisHero = heroCell.GetComponent<HeroCell>().thisHero;

                if(thisHero.isActiveHero)
                {
                    // method for when width is cost of upgrade
                    heroCell.GetComponent<HeroCell>().clickedLevelMaxButton(GameManager.Instance.goldAmt);
                }
            }
        }
    }

    /// <summary>
    /// First employs unowned heroes up to tier 32 in list order while gold covers lvlUpCost. Then
    /// it splits the remaining gold evenly over the owned, visible, non-active heroes and runs the
    /// same two level-up passes as the active button.
    /// </summary>
    public void clickedBuyMaxOthersButton()
    {
        // do a pass through to grab 2nd (and 3rd, 4th, etc) heroes
        // for when beginning cost of 2nd hero is 0 since its not employed
        for (int i = 0; i<listHeroCells.Count; i++) 
        {
            GameObject heroCell = listHeroCells[i];
            Hero thisHero = heroCell.GetComponent<HeroCell>().thisHero;

            // if hero is first upgrade the player has enough gold for
            // make sure we're not grabbing actives or grabbing heros over 32
            if(thisHero.level == 0 && thisHero.tier <= 32)
            {
                // The loop breaks on the first hero that is not affordable, so later heroes in the
                // list are not tried.
                if(GameManager.Instance.goldAmt >= thisHero.lvlUpCost)
                {
                    heroCell.GetComponent<HeroCell>().clickedEmployButton(false);
                }
                else break;
            }
        }

        // The count is taken after the employ pass, so heroes just employed share the gold.
        int heroAmt = 0;

        // do a pass through to see how many heroes in the cell are owned
        for(int i=0; i<listHeroCells.Count; i++)
        {
            GameObject heroCell = listHeroCells[i];

            if(heroCell.activeSelf)
            {
                Hero thisHero = heroCell.GetComponent<HeroCell>().thisHero;

                if(!thisHero.isActiveHero && thisHero.level > 0)
                {
                    heroAmt += 1;
                }
            }
        }
            
        // determine the shared cost now (if all heroes are the 1st only included)
        double sharedCost = GameManager.Instance.goldAmt / heroAmt;;
        sharedCost = Math.Round(sharedCost,0);

        // do a pass through to see if any heroes have a cost above shared amt
        // remove heroes from shared divide if they are too expensive
        for(int i=0; i<listHeroCells.Count; i++)
        {
            GameObject heroCell = listHeroCells[i];

            if(heroCell.activeSelf)
            {
                Hero thisHero = heroCell.GetComponent<HeroCell>().thisHero;

                if(!thisHero.isActiveHero && thisHero.level > 0)
                {
                    // method for when width is cost of upgrade
                    heroCell.GetComponent<HeroCell>().clickedLevelMaxButton(sharedCost);
                }
            }
        }

        // second pass through to buy as many as shared cost will let
        for (int i = listHeroCells.Count-1; i >= 0; i--) 
        {
            GameObject heroCell = listHeroCells[i];

            if(heroCell.activeSelf)
            {
                Hero thisHero = heroCell.GetComponent<HeroCell>().thisHero;

                // not active and has been bought
                if(!thisHero.isActiveHero && thisHero.level > 0)
                {
                    // method for when width is cost of upgrade
                    heroCell.GetComponent<HeroCell>().clickedLevelMaxButton(GameManager.Instance.goldAmt);
                }
            }
        }
    }

    // Update is called once per frame
    void Update () 
    {
        // Polls only the wave number. Other prestige inputs changing on their own do not trigger a
        // refresh.
        if(savedWave != GameManager.Instance.enemyWaveNum)
        {
            updatePrestigeButton();
        }
    }
}
