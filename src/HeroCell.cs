using UnityEngine.UI;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class HeroCell : MonoBehaviour
{
    [Header("Manually Set Attributes")]
    public Hero thisHero;

    /// <summary>
    /// These are per-level growth factors for cost and DPS, set by getScaleVals from the current
    /// wave.
    /// </summary>
    private double costScaleVal, dpsScaleVal; // (created in getScaleVals() function)

    [Header("Automatically Set Attributes")]
    public Text heroName;
    public Text level;
    public Image heroIcon;
    public GameObject evolveIcon;
    public Text evolveText;
    public Text dpsText, hpText, manaText;

    [Header("Employ Button Stuff")]
    public GameObject employButton;
    public Text employCostText;
    public Text employTitleText;
    private int savedWave;

    [Header("Level Button Stuff")]
    public GameObject levelButton;
    public Text levelAmountText; // Ex: "Lvl +25"
    public Text levelDpsText; // Ex: "+434M"
    public Text levelHpText; // Ex: "+1.3P"
    public Text levelCostText; // Ex: "987Qa"
    /// <summary>
    /// These are results cached by updateLevelButton and spent by clickedLevelButton.
    /// </summary>
    private int addLvlsAmt;
    private double currCost;
    private double totalCost;
    private double addDpsAmt;
    private double addHpAmt;
    private int savedLvlMult;
    private double savedGoldAmt;


    [Header("Trait Button Stuff")]
    public GameObject traitButton;
    public Text traitCostText;
    public Text traitTitleText;
    public Text traitDescText;

    [Header("Mastery Button Stuff")]
    public GameObject masteryButton;
    public Text masteryCostText;

    private int savedScraps;
    
    /// <summary>
    /// This is set again in OnEnable, so a re-enabled cell refreshes on its next Update.
    /// </summary>
    private bool doInitUpd;// we can't do this in Start() because this element is a clone before HeroTable.Instance is initilized.

    private RectTransform savedIconPosition;

    private bool employButtonsAreInit, levelButtonsAreInit;
    
    public HeroCell() { }

    // Start is called before the first frame update
    void Start()
    {
        doInitUpd = true;
        
        employButtonsAreInit = false;
        levelButtonsAreInit = false;
        
        // NOTE: this is made before any hero is assigned, so we can't set the icon here.
        savedIconPosition = heroIcon.gameObject.GetComponent<RectTransform>();
    }

    private void OnEnable()
    {
        // A reactivated cell may hold stale values, so it is refreshed on the next frame.
        doInitUpd = true;
    }

    public void openHeroDetailsPanel(bool forceOpenThisHero)
    {   
        // Dont do anything at all if we havent finished the tutorial yet
        if (!GameManager.Instance.doneTutorial) {
            return;
        }
        
        // Normal functionality
        if (UIManager.Instance.heroDetailsPanel.GetComponent<HeroDetailsPanel>().thisHero != thisHero
            || forceOpenThisHero) {
            // Open this Hero's panel
            UIManager.Instance.heroDetailsPanel.GetComponent<HeroDetailsPanel>().thisHero = thisHero;
            UIManager.Instance.heroDetailsPanel.SetActive(true);
            UIManager.Instance.heroDetailsPanelBar.SetActive(true);
            UIManager.Instance.heroDetailsPanelNone.SetActive(false);
            UIManager.Instance.heroDetailsPanel.GetComponent<HeroDetailsPanel>().updateTable();

        } else {
            // Close all Hero panels
            UIManager.Instance.heroDetailsPanel.GetComponent<HeroDetailsPanel>().thisHero = null;    
            UIManager.Instance.heroDetailsPanel.SetActive(false);
            UIManager.Instance.heroDetailsPanelBar.SetActive(false);
            UIManager.Instance.heroDetailsPanelNone.SetActive(true);
        }

        // IMPORTANT: update the entire table to make sure active heroes are displayed correctly
        HeroTable.Instance.updateTable();
    }
    
    // NOTE: this is not in table's update because table's update only happens when a new 
    // layout of heroes is created, but this needs to be update all the time.
    public void updateCell()
    {
        heroName.text = thisHero.heroName;
        heroIcon.sprite = thisHero.getHeroIcon();
        level.text = "等 级 " + thisHero.level.ToString();

        if (thisHero.evolveLvl > 0) {
            evolveIcon.SetActive(true);
            evolveText.gameObject.SetActive(true);
            evolveText.text = "x" + thisHero.evolveLvl;
            // savedIconPosition is the icon's live RectTransform, so this moves the icon itself.
            // It sits higher (-4) when the evolve badge shows, and at -13 otherwise.
            savedIconPosition.anchoredPosition = new Vector2(savedIconPosition.anchoredPosition.x, -4);
        } else {
            evolveIcon.SetActive(false);
            evolveText.gameObject.SetActive(false);
            savedIconPosition.anchoredPosition = new Vector2(savedIconPosition.anchoredPosition.x, -13);
        }
        
        // Show auto-damage numbers
        dpsText.text = UIManager.Instance.convertNumberFormat(thisHero.getActDps(thisHero.baseDps, true).ToString("0")) + " DPS";
        hpText.text = UIManager.Instance.convertNumberFormat(thisHero.getActMaxHp(thisHero.baseDps).ToString("0")) + " HP";
        manaText.text = thisHero.getActMaxMana() + "法 力 ";

        // Set the three option buttons to enabled/disabled depending on the hero's current level
        if (thisHero.level > 0) {
            if (thisHero.level >= thisHero.nextMasteryLvl) {
                // Can (and should) do mastery up
                employButton.SetActive(false);
                levelButton.SetActive(false);
                traitButton.SetActive(false);
                masteryButton.SetActive(true);

                updateMasteryButton();
            } else if (thisHero.level >= thisHero.nextTraitLvl) {
                // Can (and should) do trait up
                employButton.SetActive(false);
                levelButton.SetActive(false);
                traitButton.SetActive(true);
                masteryButton.SetActive(false);

                updateTraitButton();
            } else {
                // Can level up normally
                employButton.SetActive(false);
                levelButton.SetActive(true);
                traitButton.SetActive(false);
                masteryButton.SetActive(false);

                updateLevelButton();
            }
        } else {
            employButton.SetActive(true);
            levelButton.SetActive(false);
            traitButton.SetActive(false);
            masteryButton.SetActive(false);
            updateEmployButton();
        }

        // Scrap update
        savedScraps = GameManager.Instance.scrapsAmt;

    }


    public void updateEmployButton()
    {
        employCostText.text = UIManager.Instance.convertNumberFormat(thisHero.lvlUpCost.ToString("0"));

        // If normal tier hero, simply show "employ"
        if (thisHero.tier <= 32) {
            employTitleText.text = "雇 佣 \n英 雄 ";

            if (GameManager.Instance.goldAmt >= thisHero.lvlUpCost) {
                // Can buy
                UIManager.Instance.changeButtonColorV2(employButton, "green", false);
                employButton.GetComponent<Button>().interactable = true;
            } else {
                // Cant buy
                UIManager.Instance.changeButtonColorV2(employButton, "grey", false);
                employButton.GetComponent<Button>().interactable = false;
            }
        } else {
            // If 2.0 tier hero, have different logic  

            // Find the next wave we need to reach to unlock 2.0 heroes
            // Don't forget to factor in transcendence windfall
            int waveNum = 2000;
            if (HeroManager.Instance.hero33.level > 0) {
                waveNum += 750;
            }
            if (HeroManager.Instance.hero34.level > 0) {
                waveNum += 750;
            }
            if (HeroManager.Instance.hero35.level > 0) {
                waveNum += 750;
            }

            if (GameManager.Instance.enemyWaveNum > waveNum) {
                // Normal
                employTitleText.text = "雇 佣 \n英 雄 ";

                if (GameManager.Instance.goldAmt >= thisHero.lvlUpCost) {
                    // Can buy
                    UIManager.Instance.changeButtonColorV2(employButton, "green", false);
                    employButton.GetComponent<Button>().interactable = true;
                } else {
                    // Cant buy
                    UIManager.Instance.changeButtonColorV2(employButton, "grey", false);
                    employButton.GetComponent<Button>().interactable = false;
                }
            } else {
                // Locked
                employTitleText.text = "Wave " + waveNum + "\n要 求 ";

                // Cant buy
                UIManager.Instance.changeButtonColorV2(employButton, "grey", false);
                employButton.GetComponent<Button>().interactable = false;
            }
        }

        savedGoldAmt = GameManager.Instance.goldAmt;
        savedWave = GameManager.Instance.enemyWaveNum;
        employButtonsAreInit = true;
    }

    public void clickedEmployButton(bool andSelect)
    {
        // Bugfix, onstart is sometimes calling this
        if (!employButtonsAreInit) {
            return;
        }


        // Gold is not re-checked here. Only the interactable state set in updateEmployButton gates
        // this.
        GameManager.Instance.goldAmt -= thisHero.lvlUpCost;
        
        thisHero.level = 1;

        // For the highest-tier achievement, tiers above 32 count as 32 plus the hired heroes among
        // 33–35. Level is set to 1 just above, so the hero being hired counts itself.
        int heroTier = thisHero.tier;
        if (heroTier > 32) {
            heroTier = 32;
            if (HeroManager.Instance.hero33.level > 0) {
                heroTier += 1;
            }
            if (HeroManager.Instance.hero34.level > 0) {
                heroTier += 1;
            }
            if (HeroManager.Instance.hero35.level > 0) {
                heroTier += 1;
            }
        }
        if (heroTier >= AchievementManager.Instance.listAch[8].currAmt) {
            AchievementManager.Instance.listAch[8].currAmt = heroTier;
            AchievementManager.Instance.checkIfAchComplete(8);
        }

        // If we have less than 5 active heroes, put him in a free slot, and add him to the list
        if (GameManager.Instance.activeHeroes.Count < 5) {

            GameManager.Instance.activeHeroes.Add(thisHero);

            // IMPORTANT: this must be accounted for when revive button is pressed
            if (thisHero.currHp > 0) {
                // The alive count is raised only for a hero with HP, so it stays in step with the
                // heroes actually standing.
                GameManager.Instance.numAliveHeroes += 1;
            }

            thisHero.isActiveHero = true;

            // Take the index of this active hero, and use to set prefab position
            int index = 0;
            // The hero was just appended, so this finds Count-1. The index picks one of five
            // formation spots.
            for (int i = 0; i < GameManager.Instance.activeHeroes.Count; i++) {
                if (thisHero == GameManager.Instance.activeHeroes[i]) {
                    index = i;
                }
            }

            if (index == 0) {
                thisHero.gameObject.transform.position = new Vector3(0, 4);
            } else if (index == 1) {
                thisHero.gameObject.transform.position = new Vector3(-1.5f, 5);
            } else if (index == 2) {
                thisHero.gameObject.transform.position = new Vector3(1.5f, 5f);
            } else if (index == 3) {
                thisHero.gameObject.transform.position = new Vector3(-1.5f, 3);
            } else if (index == 4) {
                thisHero.gameObject.transform.position = new Vector3(1.5f, 3);
            }

            // If one of the extra planes, compensated for new centering of character, move him down
            if (GameManager.Instance.onMapNum == 7) { // "floating struggles" map
                // Map 7 centers characters differently, so heroes there sit 0.75 lower.
                thisHero.gameObject.transform.position -= new Vector3(0, 0.75f);
            }

        }

        // Update table to reflect new gold amounts, new costs, etcs.
        HeroTable.Instance.updateTable();
        
        // Finally reflect change on this cell
        updateCell();

        // If desired, autoselect this hero after being created
        if (andSelect) {
            UIManager.Instance.heroDetailsPanel.GetComponent<HeroDetailsPanel>().thisHero = thisHero;
            openHeroDetailsPanel(true);
        }
    }

    public void updateLevelButton()
    {
        // The scale factors depend on the wave and must be refreshed before any cost is derived.
        getScaleVals();

        addLvlsAmt = 1;


        // NORMAL numbers
        if (HeroTable.Instance.lvlMultID == 2) {
            addLvlsAmt = 10;

        } else if (HeroTable.Instance.lvlMultID == 3) {
            addLvlsAmt = 100;

        } else if (HeroTable.Instance.lvlMultID == 4) {
            // Custom buy-one-click for as much as we can afford

            double currSpendCost = thisHero.lvlUpCost;
            double totalSpendCost = thisHero.lvlUpCost;
            // Buy-max preview. Each pass adds a level whose cost was already affordable, so the
            // count ends one too high and is corrected after the loop. Example with cost 100,
            // scale 1.12, 250 gold and no discount: 100 fits, 100+112=212 fits, then 212+125=337
            // does not, so the result is 2 levels.
            while (totalSpendCost * (1 - GameManager.Instance.tech21Lvl*0.02f) <= GameManager.Instance.goldAmt) {

                // Add a level
                currSpendCost *= costScaleVal;
                currSpendCost = Math.Round(currSpendCost, 0);

                addLvlsAmt += 1;
                totalSpendCost += currSpendCost;
            }
            addLvlsAmt -= 1;

            // A cuteness to guarantee they can afford at least 1 levelup
            if (addLvlsAmt <= 0) {
                addLvlsAmt = 1;
            }
        }

        // Init vals
        totalCost = 0;
        // After the loop, currCost holds the undiscounted cost of the level after the purchase,
        // and clickedLevelButton stores it as the new lvlUpCost. Rounding every step keeps these
        // numbers equal to what clickedLevelMaxButton produces level by level.
        currCost = thisHero.lvlUpCost;
        double currDps = thisHero.baseDps;

        for (int i = 0; i < (addLvlsAmt); i++) {
            // Calc next cost with each iteration
            totalCost += currCost;

            currCost *= costScaleVal;
            currCost = Math.Round(currCost, 0);

            // Calc next dps with each iteration
            currDps = (currDps * dpsScaleVal) + thisHero.addOnDps;
            currDps = Math.Round(currDps, 0); // ver important else minor display mismatch errors as result of rounding
        }
        // This is the raw base DPS gain that clickedLevelButton adds. The displayed gain below
        // passes through getActDps.
        addDpsAmt = currDps - thisHero.baseDps;

        // Calc increases
        double addDps = thisHero.getActDps(currDps, true) - thisHero.getActDps(thisHero.baseDps, true);
        double addHp = thisHero.getActMaxHp(currDps) - thisHero.getActMaxHp(thisHero.baseDps);

        // Discount
        totalCost *= (1 - GameManager.Instance.tech21Lvl * 0.02f);
        totalCost = System.Math.Round(totalCost, 0);

        // Apply text
        levelAmountText.text = "Lvl +" + addLvlsAmt;
        levelDpsText.text = "+" + UIManager.Instance.convertNumberFormat(addDps.ToString("0"));
        levelHpText.text = "+" + UIManager.Instance.convertNumberFormat(addHp.ToString("0"));
        levelCostText.text = UIManager.Instance.convertNumberFormat(totalCost.ToString("0"));

        // Enable/Disable button to show interactability
        if (GameManager.Instance.goldAmt >= totalCost) {
            UIManager.Instance.changeButtonColorV2(levelButton, "green", false);
            levelButton.GetComponent<Button>().interactable = true;
        } else {
            UIManager.Instance.changeButtonColorV2(levelButton, "grey", false);
            levelButton.GetComponent<Button>().interactable = false;
        }


        savedGoldAmt = GameManager.Instance.goldAmt;
        savedLvlMult = HeroTable.Instance.lvlMultID;
        levelButtonsAreInit = true;
    }

    public void clickedLevelButton()
    {
        // Bugfix, onstart is sometimes calling this
        if (!levelButtonsAreInit) {
            return;
        }

        // Tutorial step 5 advances when the first hero is leveled.
        if (UIManager.Instance.onTutNum == 5) { // if just leveled up their first hero in tutorial..
            UIManager.Instance.doTutorialScreensV2();
        }

        // This spends the totalCost, currCost and addDpsAmt cached by the last updateLevelButton.
        // Update recomputes them whenever gold or the multiplier changes, so they match the text
        // on the button.
        GameManager.Instance.goldAmt -= totalCost;

        // This must be read before level and baseDps change, or the HP difference below is zero.
        double prevHp = thisHero.getActMaxHp(thisHero.baseDps); // want to proportionally increase hp, just in case they have some debuffs on them right now
        int prevMana = thisHero.getActMaxMana();

        thisHero.level += addLvlsAmt;
        thisHero.lvlUpCost = currCost;

        thisHero.baseDps += addDpsAmt;

        // Achievement: "Hawk the Destroyer"
        AchievementManager.Instance.listAch[10].currAmt += addLvlsAmt;
        AchievementManager.Instance.checkIfAchComplete(10);

        // Quest check
        if (GameManager.Instance.q5Num == 1) {
            GameManager.Instance.q5CurrVal += addLvlsAmt;
            GameManager.Instance.checkQuestStatus();
        }
        // ---

        if (thisHero.currHp > 0) {
            // Current HP rises by the gain in max HP rather than being refilled. Heroes at 0 HP
            // are left dead.
            double nextHp = thisHero.getActMaxHp(thisHero.baseDps);
            double proportionalHpIncrease = nextHp - prevHp;
            thisHero.currHp += proportionalHpIncrease;

            //NOTE: no automatic healing to max for this levelup, use statpoints if u want that
        }

        int nextMana = thisHero.getActMaxMana();
        double proportionalManaIncrease = nextMana - prevMana;
        // Mana is raised by the max-mana gain even when the hero is dead.
        thisHero.currMana += (int)proportionalManaIncrease;

        // Finally reflect change on this cell
        updateCell();
        
        // During the tutorial, leveling never opens the details panel.
        if (!GameManager.Instance.doneTutorial) {
            // Dont open hero panel if we're still in tutorial (MIGHT BREAK TUTORIAL ELSE)
            return;
        }
        
        // We are going to open this hero's details panel, make sure its this hero's details panel
        UIManager.Instance.heroDetailsPanel.GetComponent<HeroDetailsPanel>().thisHero = thisHero;
        openHeroDetailsPanel(true);
    }

    public void clickedLevelMaxButton(double spendAmt)
    {
        getScaleVals();

        float goldScale = 1 - GameManager.Instance.tech21Lvl * 0.02f;
        double prevHp = thisHero.getActMaxHp(thisHero.baseDps); // want to proportionally increase hp, just in case they have some debuffs on them right now
        int prevMana = thisHero.getActMaxMana();

        // Goal: increment hero until we can't afford one more level up
        while (thisHero.lvlUpCost * goldScale <= spendAmt) {
            // Increment the hero level manually
            thisHero.level += 1;

            GameManager.Instance.goldAmt -= thisHero.lvlUpCost * goldScale;
            spendAmt -= thisHero.lvlUpCost * goldScale;

            thisHero.lvlUpCost *= costScaleVal;
            thisHero.lvlUpCost = System.Math.Round(thisHero.lvlUpCost, 0);

            thisHero.baseDps = (thisHero.baseDps * dpsScaleVal) + thisHero.addOnDps;
            thisHero.baseDps = System.Math.Round(thisHero.baseDps, 0);

            // Achievement: "Hawk the Destroyer"
            AchievementManager.Instance.listAch[10].currAmt += 1;
            AchievementManager.Instance.checkIfAchComplete(10);

            // Quest check
            if (GameManager.Instance.q5Num == 1) {
                GameManager.Instance.q5CurrVal += 1;
                GameManager.Instance.checkQuestStatus();
            }
            // ---

            // If we hit a mastery level, immediately check if we can afford it (just once)
            if (thisHero.level >= thisHero.nextMasteryLvl) {
                // Determine the hero's next mastery cost (only need to do this in this function)
                double masteryCost = thisHero.lvlUpCost;
                int extraMasteryLvls = thisHero.level - thisHero.nextMasteryLvl;
                for (int i = 0; i < extraMasteryLvls; i++) {
                    masteryCost /= costScaleVal;
                    masteryCost = Math.Round(masteryCost, 0);
                }
                masteryCost *= 25;

                if (masteryCost <= spendAmt) {
                    // Can afford, so do the mastery then keep leveling
                    GameManager.Instance.goldAmt -= masteryCost;
                    spendAmt -= masteryCost;

                    thisHero.numMastery += 1;

                    // Change mastery thresholds
                    thisHero.nextMasteryLvl += 500;
                } else {
                    // Cant afford, save money for the mastery and head out
                    break;
                }
            }

            // If we hit a trait level, immediately check if we can afford it (just once)
            if (thisHero.level >= thisHero.nextTraitLvl) {
                // Determine the hero's next trait cost (only need to do this in this function)
                double traitCost = thisHero.lvlUpCost;
                int extraTraitLvls = thisHero.level - thisHero.nextTraitLvl;
                for (int i = 0; i < extraTraitLvls; i++) {
                    traitCost /= costScaleVal;
                    traitCost = Math.Round(traitCost, 0);
                }
                traitCost *= 5;

                if (traitCost <= spendAmt) {
                    // Can afford, so do the trait then continue leveling
                    GameManager.Instance.goldAmt -= traitCost;
                    spendAmt -= traitCost;

                    switch (thisHero.nextTraitTitle) {
                        case 0:
                            thisHero.numTraitDps += 1;
                            break;
                        case 1:
                            thisHero.numTraitHp += 1;
                            break;
                        case 2:
                            thisHero.numTraitMana += 1;
                            break;
                        case 3:
                            thisHero.numTraitCritChance += 1;
                            break;
                        case 4:
                            thisHero.numTraitCritDmg += 1;
                            break;
                        case 5:
                            thisHero.numTraitAttSpeed += 1;
                            break;
                    }
                    thisHero.numTraits += 1;

                    // Change trait thresholds
                    thisHero.nextTraitLvl += 25 * thisHero.numTraits;
                    // The int overload of Random.Range excludes the maximum, so this picks 0–5 and
                    // matches the six switch cases.
                    thisHero.nextTraitTitle = UnityEngine.Random.Range(0, 6);
                } else {
                    // Cant afford, save money for the trait and head out
                    break;
                }
            }
        }

        if (thisHero.currHp > 0) {
            double nextHp = thisHero.getActMaxHp(thisHero.baseDps);
            double proportionalHpIncrease = nextHp - prevHp;
            thisHero.currHp += proportionalHpIncrease;
        }

        int nextMana = thisHero.getActMaxMana();
        double proportionalManaIncrease = nextMana - prevMana;
        thisHero.currMana += (int)proportionalManaIncrease;

        // Finally reflect change on this cell
        updateCell();

        // If we have this heroes screen open, reflect changes on screen too
        if (UIManager.Instance.heroDetailsPanel.GetComponent<HeroDetailsPanel>().thisHero != null) {
            if (UIManager.Instance.heroDetailsPanel.GetComponent<HeroDetailsPanel>().thisHero == thisHero) {
                UIManager.Instance.heroDetailsPanel.GetComponent<HeroDetailsPanel>().updateTable();
            }
        }
    }

    public void updateTraitButton()
    {
        getScaleVals();

        traitTitleText.text = thisHero.getTraitTitle();
        traitDescText.text = thisHero.getTraitDesc2();

        // calculate original cost to level
        totalCost = thisHero.lvlUpCost;
        // lvlUpCost is already the cost of the next level, so it is divided back once per level
        // past the threshold, then multiplied by 5. Example with threshold 25, level 27, lvlUpCost
        // 1254 and scale 1.12: 1254→1120→1000, so the trait costs 5000.
        int extraTraitLvls = thisHero.level - thisHero.nextTraitLvl;
        for (int i = 0; i < extraTraitLvls; i++) {
            totalCost /= costScaleVal;
            totalCost = Math.Round(totalCost, 0);
        }
        // now mult by 5 to get cost for trait
        totalCost *= 5;

        // format
        traitCostText.text = UIManager.Instance.convertNumberFormat(totalCost.ToString("0"));

        // Call pallete script to turn button blue or grey
        if (GameManager.Instance.goldAmt >= totalCost) {
            // Can afford
            UIManager.Instance.changeButtonColorV2(traitButton, "blue", false);
            traitButton.GetComponent<Button>().interactable = true;
        } else {
            UIManager.Instance.changeButtonColorV2(traitButton, "grey", false);
            traitButton.GetComponent<Button>().interactable = false;
        }

        savedGoldAmt = GameManager.Instance.goldAmt;
    }

    public void clickedTraitButton()
    {
        // totalCost is shared by the level, trait and mastery previews. updateCell keeps only one
        // of those buttons active, so here it holds the trait cost from updateTraitButton.
        GameManager.Instance.goldAmt -= totalCost;

        double prevHp = thisHero.getActMaxHp(thisHero.baseDps); // want to proportionally increase hp, just in case they have some debuffs on them right now
        int prevMana = thisHero.getActMaxMana();

        // Gambling time!

        switch (thisHero.nextTraitTitle) {
            case 0:
                thisHero.numTraitDps += 1;
                break;
            case 1:
                thisHero.numTraitHp += 1;
                break;
            case 2:
                thisHero.numTraitMana += 1;
                break;
            case 3:
                thisHero.numTraitCritChance += 1;
                break;
            case 4:
                thisHero.numTraitCritDmg += 1;
                break;
            case 5:
                thisHero.numTraitAttSpeed += 1;
                break;
        }
        thisHero.numTraits += 1;

        // Change trait thresholds
        thisHero.nextTraitLvl += 25 * thisHero.numTraits;
        thisHero.nextTraitTitle = UnityEngine.Random.Range(0, 6); // 0 /inclusive to 6 /exclusive

        if (thisHero.currHp > 0) {
            double nextHp = thisHero.getActMaxHp(thisHero.baseDps);
            double proportionalHpIncrease = nextHp - prevHp;
            thisHero.currHp += proportionalHpIncrease;
        }

        int nextMana = thisHero.getActMaxMana();
        double proportionalManaIncrease = nextMana - prevMana;
        thisHero.currMana += (int)proportionalManaIncrease;

        // Finally reflect change on this cell
        updateCell();
        UIManager.Instance.heroDetailsPanel.GetComponent<HeroDetailsPanel>().thisHero = thisHero;
        openHeroDetailsPanel(true);
    }

    public void updateMasteryButton()
    {
        getScaleVals();

        // calculate original cost to level
        totalCost = thisHero.lvlUpCost;
        // Same back-calculation as the trait cost, but with a factor of 25. The tech discount
        // applies only to level purchases, never to traits or masteries.
        int extraLvls = thisHero.level - thisHero.nextMasteryLvl;
        for (int i = 0; i < extraLvls; i++) {
            totalCost /= costScaleVal;
            totalCost = Math.Round(totalCost, 0);
        }
        // now mult by 25 to get cost for mastery
        totalCost *= 25;

        // format
        masteryCostText.text = UIManager.Instance.convertNumberFormat(totalCost.ToString("0"));

        // Call pallete script to turn button blue or grey
        if (GameManager.Instance.goldAmt >= totalCost) {
            // Can afford
            UIManager.Instance.changeButtonColorV2(masteryButton, "blue", false);
            masteryButton.GetComponent<Button>().interactable = true;
        } else {
            UIManager.Instance.changeButtonColorV2(masteryButton, "grey", false);
            masteryButton.GetComponent<Button>().interactable = false;
        }

        savedGoldAmt = GameManager.Instance.goldAmt;
    }

    public void clickedMasteryButton()
    {
        // totalCost holds the mastery cost from updateMasteryButton, because only the mastery
        // button is active while this applies.
        GameManager.Instance.goldAmt -= totalCost;

        double prevHp = thisHero.getActMaxHp(thisHero.baseDps); // want to proportionally increase hp, just in case they have some debuffs on them right now
        int prevMana = thisHero.getActMaxMana();

        // Add 1 mastery point
        thisHero.numMastery += 1;
        thisHero.nextMasteryLvl += 500;

        if (thisHero.currHp > 0) {
            double nextHp = thisHero.getActMaxHp(thisHero.baseDps);
            double proportionalHpIncrease = nextHp - prevHp;
            thisHero.currHp += proportionalHpIncrease;
        }

        int nextMana = thisHero.getActMaxMana();
        double proportionalManaIncrease = nextMana - prevMana;
        thisHero.currMana += (int)proportionalManaIncrease;

        // Finally reflect change on this cell
        updateCell();
        UIManager.Instance.heroDetailsPanel.GetComponent<HeroDetailsPanel>().thisHero = thisHero;
        openHeroDetailsPanel(true);
    }    


    private void getScaleVals()
    {
        // Cost and dps scaling depend on the current wave
        if (GameManager.Instance.enemyWaveNum > 3750) {
            costScaleVal = 1.13;
            dpsScaleVal = 1.07;
        } else if (GameManager.Instance.enemyWaveNum > 2500) {
            costScaleVal = 1.1275;
            dpsScaleVal = 1.0725;
        } else if (GameManager.Instance.enemyWaveNum > 1000) {
            costScaleVal = 1.125;
            dpsScaleVal = 1.075;
        } else if (GameManager.Instance.enemyWaveNum > 500) {
            costScaleVal = 1.1225;
            dpsScaleVal = 1.0775;
        } else { // base scaling
            costScaleVal = 1.12;
            dpsScaleVal = 1.08;
        } 
    }
    
    // Update is called once per frame
    void Update()
    {   
        // Initialization that can only be done after HeroTable is initilized
        if (doInitUpd && HeroTable.Instance != null) {
            doInitUpd = false;

            updateCell();
            getScaleVals();
        }

        // Only if hero details panel is open for this hero
        if (UIManager.Instance.heroDetailsPanel.activeSelf && UIManager.Instance.heroDetailsPanel.GetComponent<HeroDetailsPanel>().thisHero == thisHero) {
            if (GameManager.Instance.scrapsAmt != savedScraps) {
                updateCell();
            }
        }

        // ONLY update buttons when they are active and saved vals change
        if (employButton.activeSelf) {
            // The employ button also watches the wave, because the 2.0 lock depends on it.
            if (savedGoldAmt != GameManager.Instance.goldAmt 
                    || savedWave != GameManager.Instance.enemyWaveNum) {
                updateEmployButton();
            }
        }
        // The level preview also depends on the chosen multiplier.
        if (levelButton.activeSelf) {
            if (savedGoldAmt != GameManager.Instance.goldAmt 
                || savedLvlMult != HeroTable.Instance.lvlMultID) {
                updateLevelButton();
            }
        }
        if (traitButton.activeSelf && savedGoldAmt != GameManager.Instance.goldAmt) {
            updateTraitButton();
        }
        if (masteryButton.activeSelf && savedGoldAmt != GameManager.Instance.goldAmt) {
            updateMasteryButton();
        }
    }
}
