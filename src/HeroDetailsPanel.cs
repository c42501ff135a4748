/*
 * Drives a Unity detail panel for one Hero: it fills text, sprites, sliders and buttons from that
 * hero and from the GameManager, EquipmentManager and UIManager singletons, and turns button
 * clicks into changes to the hero or the shared game state. Every path ends in updateTable, which
 * rebuilds the whole panel in one pass and records a few snapshot values. Update compares those
 * snapshots each frame and re-renders when the hero, the active or alive hero counts, equipment
 * experience or scraps change. Two pieces of panel state sit between calls: selectedEquip, which
 * picks the equipment slot in view, and refCost, the reforge price last shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A MonoBehaviour that reads almost all of its data straight from thisHero and the game
/// singletons. Apart from selectedEquip, refCost and the snapshot fields, it keeps no model of its
/// own, so any change it makes goes directly onto the hero or the GameManager.
/// </summary>
public class HeroDetailsPanel : MonoBehaviour
{
    #region VAR'S
    //VAR'S-----------------------------
    [Header("This Hero")]
    public Hero thisHero;
    /// <summary>
    /// The hero from the last updateTable call. Update only uses it to decide whether thisHero has
    /// been replaced.
    /// </summary>
    private Hero savedHero;


    [Header("Overview Panel")]
    public Image heroIcon;
    public Text heroName, heroLevel;
    public GameObject cantTagButton;
    public Text cantTagTitleText, cantTagDescText;
    public GameObject tagButton;
    public Text tagTitleText;
    /// <summary>
    /// Snapshots of GameManager.numAliveHeroes and activeHeroes.Count from the last render. They
    /// matter because the add and remove button states depend on these counts even when thisHero
    /// itself is unchanged.
    /// </summary>
    private int savedActiveHeroesAmt, savedAliveHeroes;


    [Header("Evolve Panel")]
    public Text evolveLvlText;
    public Slider evolveExpSlider;
    public Text evolveExpText, evolveBonusText;


    [Header("Equipment Panel")]
    public Slider expSlider;
    public Text expText;
    public GameObject weapon;
    public GameObject knife, bracers, gauntlets, shield, cloak, boots, belt, necklace, ring;
    public GameObject overviewPanel;
    public Text overviewText1, overviewText2;
    /// <summary>
    /// The equipment slot in view: 0 shows the overview panel, and 1 to 10 stand for weapon, knife,
    /// bracers, gauntlets, shield, cloak, boots, belt, necklace and ring, in that order. It is
    /// never reset when thisHero changes, so the same slot stays open for the next hero.
    /// </summary>
    private int selectedEquip;
    public GameObject selectedYellowBg;
    public GameObject selectedPanel;
    public Text selectedTitleText, selectedRarityText, selectedStatsText;
    public GameObject upgradeButton;
    public Text upgradeButtonCost, upgradeButtonTitle, upgradeButtonDesc;
    public GameObject reforgeButton;
    public Text reforgeButtonCost;
    /// <summary>
    /// The reforge price for the slot in view, written by updateReforgeButton and charged by
    /// clickedReforgeButton. It is only up to date after a render that showed the reforge button.
    /// </summary>
    private int refCost;
    /// <summary>
    /// Equipment experience seen at the last render; Update compares it with the hero's current
    /// value.
    /// </summary>
    private int savedExp;
    /// <summary>
    /// Scrap count seen at the last render. The upgrade and reforge buttons are enabled or greyed
    /// according to scraps, so a change here means they must be redrawn.
    /// </summary>
    private int savedScraps;



    [Header("Active Skills Panel")]
    public Text skill1Title;
    public Text skill1Desc;
    public GameObject skill1AutoCheck;
    public Text skill2Title;
    public Text skill2Desc;
    public GameObject skill2AutoCheck;

    [Header("Passive Ability Panel")]
    public Text skill3Title;
    public Text skill3Desc;

    [Header("Combat Stance Panel")]
    public GameObject stance1Check;
    public GameObject stance2Check;
    public GameObject stance3Check;
    public GameObject stance4Check;


    [Header("Next Trait Panel")]
    public Text traitName;
    public Text traitDesc;
    public Text traitLevel;


    [Header("Attributes Panel")]
    public Image typeIcon;
    public Text typeText, typeDesc;


    [Header("Misc Stats Panel")]
    public Text statsText1;
    public Text statsText2, statsText3, statsText4, statsText5, statsText6, statsText7, statsText8, statsText9, statsText10;
    #endregion

    #region FUNCTION'S
    //---------------------------------------------
    private void Start()
    {
        // The equipment slider is given a range of 0 to 1 because updateTable writes a progress
        // fraction into it, not raw experience.
        expSlider.minValue = 0;
        expSlider.maxValue = 1;
        updateTable();
    }
    /// <summary>
    /// Unity calls OnEnable before Start the first time the object is enabled, so the panel renders
    /// twice then. After that, only OnEnable runs each time the panel is shown again.
    /// </summary>
    private void OnEnable()
    {
        expSlider.minValue = 0;
        expSlider.maxValue = 1;
        updateTable();
    }

    /// <summary>
    /// Rebuilds every part of the panel from thisHero and the singletons, in this order: overview,
    /// evolve, equipment, skills, stance, trait, attributes and stats. It also refreshes the
    /// snapshot fields that Update watches. All click handlers call it after they change state, so
    /// it has to stay safe to call repeatedly and with any selectedEquip from 0 to 10.
    /// </summary>
    public void updateTable()
    {
        // Recorded first so that Update stops seeing a hero change as soon as this render begins.
        savedHero = thisHero;

        //overview panel------
        heroIcon.sprite = thisHero.getHeroIcon();
        heroName.text = thisHero.heroName;
        // Shows the level and the hero's tier on two lines.
        heroLevel.text = "等 级 " + thisHero.level + "\n英 雄 #" + thisHero.tier;

        // A level above 0 counts as hired. A hero at level 0 always gets the disabled button with
        // the not-hired text from the final else branch.
        if (thisHero.level > 0)
        {
            if (thisHero.isActiveHero == true)
            {
                // An active hero cannot be removed when it is the only active hero, so the
                // disabled button is shown with a reason instead.
                if (GameManager.Instance.activeHeroes.Count == 1)
                {
                    cantTagButton.SetActive(true);
                    tagButton.SetActive(false);
                    cantTagTitleText.text = "出 局 ";
                    cantTagDescText.text = "只 显 示 活 跃 英 雄 ";
                }
                else if (GameManager.Instance.numAliveHeroes == 1 && thisHero.currHp > 0)
                {
                    // Reached when more than one hero is active but this hero is the only one
                    // still alive; removing it would leave no living active hero.
                    cantTagButton.SetActive(true);
                    tagButton.SetActive(false);
                    cantTagTitleText.text = "出 局 ";
                    cantTagDescText.text = "只 显 示 未 死 亡 英 雄 ";
                }
                else
                {
                    // Removal is allowed: the real button is shown in red and clickedSwapButton
                    // will take this hero out.
                    cantTagButton.SetActive(false);
                    tagButton.SetActive(true);
                    tagTitleText.text = "出 局 ";
                    UIManager.Instance.changeButtonColorV2(tagButton, "red", true);
                }
            }
            else //not an active hero
            {
                // The active roster is capped at five heroes. Once it is full, an inactive hero
                // gets the disabled button. This cap also keeps the slot index in
                // clickedSwapButton between 0 and 4.
                if (GameManager.Instance.activeHeroes.Count == 5)
                {
                    cantTagButton.SetActive(true);
                    tagButton.SetActive(false);
                    cantTagTitleText.text = "加 入 ";
                    cantTagDescText.text = "最 多 5位 英 雄 ";
                }
                else
                {
                    cantTagButton.SetActive(false);
                    tagButton.SetActive(true);
                    tagTitleText.text = "加 入 ";
                    UIManager.Instance.changeButtonColorV2(tagButton, "green", true);
                }
            }
        }
        else
        {
            // An unhired hero can never be added, whatever the roster looks like.
            cantTagButton.SetActive(true);
            tagButton.SetActive(false);
            cantTagTitleText.text = "加 入 ";
            cantTagDescText.text = "未 雇 佣 英 雄 ";
        }

        // Saved after the button logic so that Update can redraw when a hero dies, revives or is
        // swapped from elsewhere.
        savedAliveHeroes = GameManager.Instance.numAliveHeroes;
        savedActiveHeroesAmt = GameManager.Instance.activeHeroes.Count;

        //evolve panel------
        evolveLvlText.text = "金 环 等 级 " + thisHero.evolveLvl;
        // Progress inside the current evolve level, as a fraction between the previous and next
        // thresholds. For example, evolveLastExp 100, evolveNextExp 300 and evolveCurrExp 200 give
        // (200-100)/(300-100) = 0.5. The float cast stops integer division from flooring the
        // result to 0.
        evolveExpSlider.value = (thisHero.evolveCurrExp - thisHero.evolveLastExp) / (float)(thisHero.evolveNextExp - thisHero.evolveLastExp);
        if (expSlider.value >= 1) { expSlider.value = 1; }
        // Shows the same progress as raw numbers relative to the current level, for example
        // 100/200 for the values above.
        evolveExpText.text = (thisHero.evolveCurrExp - thisHero.evolveLastExp) + "/" + (thisHero.evolveNextExp - thisHero.evolveLastExp) + "经 验 ";
        // evolveEffect is stored as a fraction and shown as a whole percentage, so 0.35 is shown
        // as +35%.
        evolveBonusText.text = "+" + (thisHero.evolveEffect * 100).ToString("n0") + "% 每 秒 伤 害 输 出 /血 量 ";

        //equipment panel-------
        if (thisHero.equipCurrExp > 0)
        {
            // Equipment progress uses the same fraction as the evolve bar, measured from
            // equipLastExp to equipNextExp, and the clamp keeps any overshoot from going past a
            // full bar. When equipCurrExp is 0 or less, the bar is set straight to empty instead.
            expSlider.value = (thisHero.equipCurrExp - thisHero.equipLastExp) / (float)(thisHero.equipNextExp - thisHero.equipLastExp);
            if (expSlider.value >= 1) { expSlider.value = 1; }
        }
        else { expSlider.value = 0; }
        // The text is written even when the bar was forced to 0, so it still shows the raw
        // difference between the thresholds.
        expText.text = (thisHero.equipCurrExp - thisHero.equipLastExp) + "/" + (thisHero.equipNextExp - thisHero.equipLastExp) + "经 验 ";


        // The weapon button is filled here instead of through updateEquipButton because its icon
        // list depends on hero type. Types 1, 2 and 3 use the melee, ranged and mage lists. For
        // any other type the icon sprite keeps its old value.
        weapon.GetComponent<Image>().sprite = EquipmentManager.Instance.listBackgrounds[thisHero.wepRarity];
        // wepNum indexes the list for the hero's type, so it has to be valid for that list and not
        // just for the others.
        if (thisHero.type == 1)
        { weapon.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = EquipmentManager.Instance.listMeleeWeapons[thisHero.wepNum]; }
        else if (thisHero.type == 2)
        { weapon.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = EquipmentManager.Instance.listRangeWeapons[thisHero.wepNum]; }
        else if (thisHero.type == 3)
        { weapon.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = EquipmentManager.Instance.listMageWeapons[thisHero.wepNum]; }
        // The border sprite, like the background, is indexed by rarity, so rarity must be a valid
        // index into both lists.
        weapon.transform.GetChild(1).gameObject.GetComponent<Image>().sprite = EquipmentManager.Instance.listBorders[thisHero.wepRarity];
        // Child 2's first child is the level label, the same layout that updateEquipButton
        // expects.
        weapon.transform.GetChild(2).gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().text = thisHero.wepLevel.ToString();

        // The remaining nine slots share one layout, so updateEquipButton fills each of them from
        // its rarity, its icon looked up by item number and its level.
        updateEquipButton(knife, thisHero.knifeRarity, EquipmentManager.Instance.listKnifes[thisHero.knifeNum], thisHero.knifeLevel);
        updateEquipButton(bracers, thisHero.bracersRarity, EquipmentManager.Instance.listBracers[thisHero.bracersNum], thisHero.bracersLevel);
        updateEquipButton(gauntlets, thisHero.gauntletsRarity, EquipmentManager.Instance.listGauntlets[thisHero.gauntletsNum], thisHero.gauntletsLevel);
        updateEquipButton(shield, thisHero.shieldRarity, EquipmentManager.Instance.listShields[thisHero.shieldNum], thisHero.shieldLevel);
        updateEquipButton(cloak, thisHero.cloakRarity, EquipmentManager.Instance.listCloaks[thisHero.cloakNum], thisHero.cloakLevel);
        updateEquipButton(boots, thisHero.bootsRarity, EquipmentManager.Instance.listBoots[thisHero.bootsNum], thisHero.bootsLevel);
        updateEquipButton(belt, thisHero.beltRarity, EquipmentManager.Instance.listBelts[thisHero.beltNum], thisHero.beltLevel);
        updateEquipButton(necklace, thisHero.necklaceRarity, EquipmentManager.Instance.listNecklaces[thisHero.necklaceNum], thisHero.necklaceLevel);
        updateEquipButton(ring, thisHero.ringRarity, EquipmentManager.Instance.listRings[thisHero.ringNum], thisHero.ringLevel);

        // A multiplier that grows by 10% for each level of badge 20; level 5 gives 1.5. Only the
        // DPS and health figures are scaled by it, both here and in the selected-slot view and the
        // upgrade preview.
        float badge20BonusLvl = 1 + GameManager.Instance.badge20Lvl * 0.1f; //badge 20

        // Slot 0 shows the summary of every item's bonus and hides the selected-item panel and its
        // yellow highlight.
        if (selectedEquip == 0)
        {
            overviewPanel.SetActive(true);
            selectedPanel.SetActive(false);
            selectedYellowBg.SetActive(false);
            // Each bonus is a fixed multiple of the item's power. Weapon power 10 with badge 20 at
            // level 5 gives 10*25*1.5 = 375%, knife power 3 gives +30%, and bracers power 7 gives
            // 7*0.05 = +0.35%. The same multipliers are repeated in the selected-slot text and in
            // updateEquipUpgradeButton, so a change to one has to be made in all three places.
            overviewText1.text = "每 秒 伤 害 输 出 " + (thisHero.wepPower * 25 * badge20BonusLvl).ToString("n0") + "%" +
                "\n暴 击 伤 害 ： +" + (thisHero.knifePower * 10) + "%" +
                "\n暴 击 几 率 ： +" + (thisHero.bracersPower * 0.05f).ToString("f2") + "%" +
                "\n攻 击 速 度 ： +" + (thisHero.gauntletsPower * 0.05f).ToString("f2") + "%" +
                "\n移 动 速 度 ： +" + (thisHero.bootsPower * 0.1f).ToString("f2") + "%";
            overviewText2.text = "血 量 ： +" + (thisHero.shieldPower * 25 * badge20BonusLvl).ToString("n0") + "%" +
                "\n法 力 ： +" + thisHero.cloakPower + "%" +
                "\n";
            // Belt, necklace and ring give different stats depending on hero type. If the type is
            // not 1, 2 or 3, the second column stops after the health and mana lines.
            if(thisHero.type == 1)
            {
                overviewText2.text += "躲 避 几 率 ： +" + (thisHero.beltPower * 0.05f).ToString("f2") + "%" +
                "\n击 毁 几 率 ： +" + (thisHero.necklacePower * 0.05f).ToString("f2") + "%" +
                "\n治 疗 几 率 ： +" + (thisHero.ringPower * 0.05f).ToString("f2") + "%";
            }
            else if(thisHero.type == 2)
            {
                overviewText2.text += "范 围 +" + (thisHero.beltPower * 0.2f).ToString("f2") + "%" +
                "\n金 币 掉 落 ： +" + (thisHero.necklacePower * 20) + "%" +
                "\nChest Gold: +" + (thisHero.ringPower * 5) + "%";
            }
            else if(thisHero.type == 3)
            {
                overviewText2.text += "技 能 冷 却 ： -" + (thisHero.beltPower * 0.1f).ToString("f2") + "%" +
                "\n法 力 消 耗 ： -" + (thisHero.necklacePower * 0.1f).ToString("f2") + "%" +
                "\n法 力 回 复 ： +" + (thisHero.ringPower * 0.1f).ToString("f2") + "%";
            }
        }
        else
        {
            // When a slot is selected, the overview is replaced by a detail view for that single
            // item, with either its upgrade button or its reforge button.
            overviewPanel.SetActive(false);
            selectedPanel.SetActive(true);
            selectedYellowBg.SetActive(true);
            if (selectedEquip == 1)
            {
                // The yellow highlight is moved to the world position of the chosen slot's button,
                // so it depends on the buttons already being laid out.
                selectedYellowBg.transform.position = weapon.transform.position;
                selectedTitleText.text = "主 武 器 ";
                setRarityText(thisHero.wepRarity);
                selectedStatsText.text = "力 量 ： " + thisHero.wepPower + "/  等 级 ： " + thisHero.wepLevel +
                    "\nDPS: +" + (thisHero.wepPower * 25 * badge20BonusLvl).ToString("n0") + "%";
                // Adds a line for the rolled reforge bonus, or nothing if the item has never been
                // reforged.
                selectedStatsText.text += getReforgeStats("wep");
                // Below level 100 the item can be upgraded. At 100 and above, the upgrade button
                // is swapped for the reforge button, and updateReforgeButton also sets refCost for
                // this slot.
                if (thisHero.wepLevel < 100)
                {
                    upgradeButton.SetActive(true);
                    reforgeButton.SetActive(false);
                    updateEquipUpgradeButton(thisHero.wepPower, thisHero.wepLevel);
                }
                else
                {
                    upgradeButton.SetActive(false);
                    reforgeButton.SetActive(true);
                    updateReforgeButton("wep");
                }
            }
            else if(selectedEquip == 2)
            {
                // Slots 2 to 10 repeat the weapon block with their own fields and the same
                // multipliers as the overview. Only the slot number, the button used to position
                // the highlight and the key passed to getReforgeStats and updateReforgeButton
                // change.
                selectedYellowBg.transform.position = knife.transform.position;
                selectedTitleText.text = "服 务 器 ";
                setRarityText(thisHero.knifeRarity);
                selectedStatsText.text = "力 量 ： " + thisHero.knifePower + "/  等 级 ： " + thisHero.knifeLevel +
                    "\n暴 击 伤 害 ： +" + (thisHero.knifePower * 10) + "%";
                selectedStatsText.text += getReforgeStats("knife");
                if (thisHero.knifeLevel < 100)
                {
                    upgradeButton.SetActive(true);
                    reforgeButton.SetActive(false);
                    updateEquipUpgradeButton(thisHero.knifePower, thisHero.knifeLevel);
                }
                else
                {
                    upgradeButton.SetActive(false);
                    reforgeButton.SetActive(true);
                    updateReforgeButton("knife");
                }
            }
            else if (selectedEquip == 3)
            {
                selectedYellowBg.transform.position = bracers.transform.position;
                selectedTitleText.text = "护 腕 ";
                setRarityText(thisHero.bracersRarity);
                selectedStatsText.text = "力 量 ： " + thisHero.bracersPower + "/  等 级 ： " + thisHero.bracersLevel +
                    "\n暴 击 几 率 ： +" + (thisHero.bracersPower * 0.05f).ToString("f2") + "%";
                selectedStatsText.text += getReforgeStats("bracers");
                if (thisHero.bracersLevel < 100)
                {
                    upgradeButton.SetActive(true);
                    reforgeButton.SetActive(false);
                    updateEquipUpgradeButton(thisHero.bracersPower, thisHero.bracersLevel);
                }
                else
                {
                    upgradeButton.SetActive(false);
                    reforgeButton.SetActive(true);
                    updateReforgeButton("bracers");
                }
            }
            else if (selectedEquip == 4)
            {
                selectedYellowBg.transform.position = gauntlets.transform.position;
                selectedTitleText.text = "臂 铠 ";
                setRarityText(thisHero.gauntletsRarity);
                selectedStatsText.text = "力 量 ： " + thisHero.gauntletsPower + "/  等 级 ： " + thisHero.gauntletsLevel +
                    "\n攻 击 速 度 ： +" + (thisHero.gauntletsPower * 0.05f).ToString("f2") + "%";
                selectedStatsText.text += getReforgeStats("gauntlets");
                if (thisHero.gauntletsLevel < 100)
                {
                    upgradeButton.SetActive(true);
                    reforgeButton.SetActive(false);
                    updateEquipUpgradeButton(thisHero.gauntletsPower, thisHero.gauntletsLevel);
                }
                else
                {
                    upgradeButton.SetActive(false);
                    reforgeButton.SetActive(true);
                    updateReforgeButton("gauntlets");
                }
            }
            else if (selectedEquip == 5)
            {
                selectedYellowBg.transform.position = shield.transform.position;
                selectedTitleText.text = "护 盾 ";
                setRarityText(thisHero.shieldRarity);
                selectedStatsText.text = "力 量 ： " + thisHero.shieldPower + "/  等 级 ： " + thisHero.shieldLevel +
                    "\n血 量 ： +" + (thisHero.shieldPower * 25 * badge20BonusLvl).ToString("n0") + "%";
                selectedStatsText.text += getReforgeStats("shield");
                if (thisHero.shieldLevel < 100)
                {
                    upgradeButton.SetActive(true);
                    reforgeButton.SetActive(false);
                    updateEquipUpgradeButton(thisHero.shieldPower, thisHero.shieldLevel);
                }
                else
                {
                    upgradeButton.SetActive(false);
                    reforgeButton.SetActive(true);
                    updateReforgeButton("shield");
                }
            }
            else if (selectedEquip == 6)
            {
                selectedYellowBg.transform.position = cloak.transform.position;
                selectedTitleText.text = "斗 篷 ";
                setRarityText(thisHero.cloakRarity);
                selectedStatsText.text = "力 量 ： " + thisHero.cloakPower + "/  等 级 ： " + thisHero.cloakLevel +
                    "\n法 力 ： +" + thisHero.cloakPower + "%";
                selectedStatsText.text += getReforgeStats("cloak");
                if (thisHero.cloakLevel < 100)
                {
                    upgradeButton.SetActive(true);
                    reforgeButton.SetActive(false);
                    updateEquipUpgradeButton(thisHero.cloakPower, thisHero.cloakLevel);
                }
                else
                {
                    upgradeButton.SetActive(false);
                    reforgeButton.SetActive(true);
                    updateReforgeButton("cloak");
                }
            }
            else if (selectedEquip == 7)
            {
                selectedYellowBg.transform.position = boots.transform.position;
                selectedTitleText.text = "靴 子 ";
                setRarityText(thisHero.bootsRarity);
                selectedStatsText.text = "力 量 ： " + thisHero.bootsPower + "/  等 级 ： " + thisHero.bootsLevel +
                    "\n移 动 速 度 ： +" + (thisHero.bootsPower * 0.1f).ToString("f2") + "%";
                selectedStatsText.text += getReforgeStats("boots");
                if (thisHero.bootsLevel < 100)
                {
                    upgradeButton.SetActive(true);
                    reforgeButton.SetActive(false);
                    updateEquipUpgradeButton(thisHero.bootsPower, thisHero.bootsLevel);
                }
                else
                {
                    upgradeButton.SetActive(false);
                    reforgeButton.SetActive(true);
                    updateReforgeButton("boots");
                }
            }
            else if (selectedEquip == 8)
            {
                selectedYellowBg.transform.position = belt.transform.position;
                selectedTitleText.text = "皮 带 ";
                setRarityText(thisHero.beltRarity);
                // Belt, necklace and ring texts depend on hero type. For any other type,
                // selectedStatsText keeps whatever it showed before, and the reforge line is then
                // appended to that.
                if (thisHero.type == 1)
                { selectedStatsText.text = "力 量 ： " + thisHero.beltPower + "/  等 级 ： " + thisHero.beltLevel + "\n躲 避 几 率 ： +" + (thisHero.beltPower * 0.05f).ToString("f2") + "%"; }
                else if (thisHero.type == 2)
                { selectedStatsText.text = "力 量 ： " + thisHero.beltPower + "/  等 级 ： " + thisHero.beltLevel + "\n范 围 ： +" + (thisHero.beltPower * 0.2f).ToString("f2") + "%"; }
                else if (thisHero.type == 3)
                { selectedStatsText.text = "力 量 ： " + thisHero.beltPower + "/  等 级 ： " + thisHero.beltLevel + "\n技 能 冷 却 ： -" + (thisHero.beltPower * 0.1f).ToString("f2") + "%"; }
                selectedStatsText.text += getReforgeStats("belt");
                if (thisHero.beltLevel < 100)
                {
                    upgradeButton.SetActive(true);
                    reforgeButton.SetActive(false);
                    updateEquipUpgradeButton(thisHero.beltPower, thisHero.beltLevel);
                }
                else
                {
                    upgradeButton.SetActive(false);
                    reforgeButton.SetActive(true);
                    updateReforgeButton("belt");
                }
            }
            else if (selectedEquip == 9)
            {
                selectedYellowBg.transform.position = necklace.transform.position;
                selectedTitleText.text = "项 链 ";
                setRarityText(thisHero.necklaceRarity);
                if (thisHero.type == 1)
                { selectedStatsText.text = "力 量 ： " + thisHero.necklacePower + "/  等 级 ： " + thisHero.necklaceLevel + "\n击 毁 几 率 ： +" + (thisHero.necklacePower * 0.05f).ToString("f2") + "%"; }
                else if (thisHero.type == 2)
                { selectedStatsText.text = "力 量 ： " + thisHero.necklacePower + "/  等 级 ： " + thisHero.necklaceLevel + "\n金 币 掉 落 ： +" + (thisHero.necklacePower * 20) + "%"; }
                else if (thisHero.type == 3)
                { selectedStatsText.text = "力 量 ： " + thisHero.necklacePower + "/  等 级 ： " + thisHero.necklaceLevel + "\n法 力 消 耗 ： -" + (thisHero.necklacePower * 0.1f).ToString("f2") + "%"; }
                selectedStatsText.text += getReforgeStats("necklace");
                if (thisHero.necklaceLevel < 100)
                {
                    upgradeButton.SetActive(true);
                    reforgeButton.SetActive(false);
                    updateEquipUpgradeButton(thisHero.necklacePower, thisHero.necklaceLevel);
                }
                else
                {
                    upgradeButton.SetActive(false);
                    reforgeButton.SetActive(true);
                    updateReforgeButton("necklace");
                }
            }
            else if (selectedEquip == 10)
            {
                selectedYellowBg.transform.position = ring.transform.position;
                selectedTitleText.text = "指 环 ";
                setRarityText(thisHero.ringRarity);
                if (thisHero.type == 1)
                { selectedStatsText.text = "力 量 ： " + thisHero.ringPower + "/  等 级 ： " + thisHero.ringLevel + "\n治 疗 几 率 ： +" + (thisHero.ringPower * 0.05f).ToString("f2") + "%"; }
                else if (thisHero.type == 2)
                { selectedStatsText.text = "力 量 ： " + thisHero.ringPower + "/  等 级 ： " + thisHero.ringLevel + "\n宝 箱 金 币 ： +" + (thisHero.ringPower * 5) + "%"; }
                else if (thisHero.type == 3)
                { selectedStatsText.text = "力 量 ： " + thisHero.ringPower + "/  等 级 ： " + thisHero.ringLevel + "\n法 力 回 复 ： +" + (thisHero.ringPower * 0.1f).ToString("f2") + "%"; }
                selectedStatsText.text += getReforgeStats("ring");
                if (thisHero.ringLevel < 100)
                {
                    upgradeButton.SetActive(true);
                    reforgeButton.SetActive(false);
                    updateEquipUpgradeButton(thisHero.ringPower, thisHero.ringLevel);
                }
                else
                {
                    upgradeButton.SetActive(false);
                    reforgeButton.SetActive(true);
                    updateReforgeButton("ring");
                }
            }
        }

        // These snapshots are taken after the equipment buttons are drawn, because those buttons
        // depend on scraps and Update uses the snapshots to decide when to redraw.
        savedExp = thisHero.equipCurrExp;
        savedScraps = GameManager.Instance.scrapsAmt;

        //active skills--------
        skill1Title.text = thisHero.getSkillTexts(1, 1);
        skill1Desc.text = thisHero.getSkillTexts(1, 2);
        // activeSkillAutocastNum holds 0, 1 or 2, so at most one of the two auto checks is shown.
        if (thisHero.activeSkillAutocastNum == 1)
        { skill1AutoCheck.SetActive(true); }
        else
        { skill1AutoCheck.SetActive(false); }

        skill2Title.text = thisHero.getSkillTexts(2, 1);
        skill2Desc.text = thisHero.getSkillTexts(2, 2);
        if (thisHero.activeSkillAutocastNum == 2)
        { skill2AutoCheck.SetActive(true); }
        else
        { skill2AutoCheck.SetActive(false); }

        skill3Title.text = thisHero.getSkillTexts(3, 1);
        // The passive skill always gets a fixed suffix added to its description.
        skill3Desc.text = thisHero.getSkillTexts(3, 2) + "一 直 活 跃 ";

        //combat stance-----
        if (thisHero.battleStyle == 0)
        { stance1Check.SetActive(true); }
        else { stance1Check.SetActive(false); }
        // Each of the four checks is tested on its own, so exactly one is shown for battleStyle 0
        // to 3 and none for any other value.
        if (thisHero.battleStyle == 1)
        { stance2Check.SetActive(true); }
        else { stance2Check.SetActive(false); }
        if (thisHero.battleStyle == 2)
        { stance3Check.SetActive(true); }
        else { stance3Check.SetActive(false); }
        if (thisHero.battleStyle == 3)
        { stance4Check.SetActive(true); }
        else { stance4Check.SetActive(false); }

        //traits---------
        traitName.text = thisHero.getTraitTitle();
        traitDesc.text = thisHero.getTraitDesc3();
        // The level of the next trait, formatted with thousands separators.
        traitLevel.text = thisHero.nextTraitLvl.ToString("n0");


        //attributes---------
        typeIcon.sprite = thisHero.getTypeIcon();
        // The type label and the matchup lines. Any type other than 1 or 2 falls into the final
        // branch and is shown as the third type.
        if (thisHero.type == 1)
        {
            typeText.text = "类 型 ： 近 战 ";
            typeDesc.text = "强 壮 vs. 远 程 (+25% 伤 害 )" +
            "\n虚 弱 vs. 法 师 (-25% 伤 害 )";
        }
        else if (thisHero.type == 2)
        {
            typeText.text = "类 型 ： 远 程 ";
            typeDesc.text = "强 壮 vs. 法 师 (+25% 伤 害 )" +
            "\n虚 弱 vs. 近 战 (-25% 伤 害 )";
        }
        else
        {
            typeText.text = "类 型 ： 法 师 ";
            typeDesc.text = "强 壮 vs. 近 战 (+25% 伤 害 )" +
            "\n弱 小 vs. 远 程 (-25% 伤 害 )";
        }

        // The figures come from the hero's own stat getters and are passed through
        // UIManager.convertNumberFormat for display. This panel does no stat arithmetic except for
        // move speed below.
        statsText1.text = "每 秒 输 出 伤 害 ： \n" +
            UIManager.Instance.convertNumberFormat(thisHero.getActDps(thisHero.baseDps, true).ToString("0"));
        statsText2.text = "实 际 造 成 伤 害 ： \n" +
            UIManager.Instance.convertNumberFormat(thisHero.getActDmg(true).ToString("0"));
        statsText3.text = "暴 击 伤 害 ： \n" +
            UIManager.Instance.convertNumberFormat(thisHero.getCritDmg(true).ToString("0"));
        statsText4.text = "暴 击 几 率 ： \n" +
            thisHero.getCritChance(true).ToString("f2") + "%";
        statsText5.text = "攻 击 速 度 ： \n" +
            thisHero.getActAttSpeed(true).ToString("f2") + "s";
        statsText6.text = "最 大 血 量 ： \n" +
            UIManager.Instance.convertNumberFormat(thisHero.getActMaxHp(thisHero.baseDps).ToString("0"));
        statsText7.text = "最 大 法 力 ： \n" +
            thisHero.getActMaxMana();
        statsText8.text = "法 力 回 复 ： \n" +
            thisHero.getActManaRegen(true).ToString("f1") + "s";
        statsText9.text = "距 离 ： \n" +
            thisHero.getActRange(true).ToString("f2") + "m";
        //base 2 = 4s to cross the map / 2 total w different attackSpeed
        float moveSpeedCalc = 2 + (2 - thisHero.baseAttSpeed);
        float badgesBonus = 1;
        badgesBonus += thisHero.bootsPower * 0.001f; //flat +0.1% from boots
        badgesBonus += GameManager.Instance.badge16Lvl * 0.02f; //badge 16
        moveSpeedCalc *= badgesBonus; //from boots and badge 16


        statsText10.text = "移 动 速 度 ： \n" +
             moveSpeedCalc.ToString("f2") + "m / s";
    }
    /// <summary>
    /// Adds the hero to the active roster or removes it, keeping numAliveHeroes in step and placing
    /// the hero in the world. It then redraws both HeroTable and this panel. It trusts updateTable
    /// to have shown the real button only when the swap is allowed, and does not check the
    /// five-hero cap or the last-alive rule itself.
    /// </summary>
    public void clickedSwapButton()
    {
        if (thisHero.isActiveHero)
        {//activeHero
            GameManager.Instance.activeHeroes.Remove(thisHero);
            // The alive count only changes for a hero with HP left, which mirrors the increment on
            // the add path.
            if (thisHero.currHp > 0) { GameManager.Instance.numAliveHeroes--; } //minus
            thisHero.isActiveHero = false;

            thisHero.stopHeroAttStuff();
            // After its attack state is stopped, the removed hero is moved to y = 30.
            thisHero.transform.position = new Vector3(0, 30);

            // The global selection is cleared so it cannot point at a hero that is no longer
            // active.
            if (thisHero == GameManager.Instance.selectedHero)
            { GameManager.Instance.selectedHero = null; }
        }
        else
        {//not activeHero
            GameManager.Instance.activeHeroes.Add(thisHero);
            if (thisHero.currHp > 0) { GameManager.Instance.numAliveHeroes++; } //add
            thisHero.isActiveHero = true;

            // Finds the new hero's index in activeHeroes to choose its formation spot. Because Add
            // appends, this is normally Count - 1.
            int heroNum = 0;
            for (int i = 0; i < GameManager.Instance.activeHeroes.Count; i++)
            {
                if (thisHero == GameManager.Instance.activeHeroes[i])
                {
                    heroNum = i;
                }
            }
            // Formation spots: index 0 at (0, 4), indices 1 and 2 at x = -1.5 and 1.5 on y = 5,
            // and indices 3 and 4 at the same x values on y = 3.
            if (heroNum == 0)
            { thisHero.gameObject.transform.position = new Vector3(0f, 4f); }
            else if (heroNum == 1)
            { thisHero.gameObject.transform.position = new Vector3(-1.5f, 5f); }
            else if (heroNum == 2)
            { thisHero.gameObject.transform.position = new Vector3(1.5f, 5f); }
            else if (heroNum == 3)
            { thisHero.gameObject.transform.position = new Vector3(-1.5f, 3f); }
            else if (heroNum == 4)
            { thisHero.gameObject.transform.position = new Vector3(1.5f, 3f); }
            // On map 7 the whole formation is moved down by 0.75.
            if (GameManager.Instance.onMapNum == 7)
            { thisHero.gameObject.transform.position = thisHero.gameObject.transform.position - new Vector3(0, 0.75f); }

            // targetPosition is set to the spot just chosen, so the hero starts with its target
            // equal to where it stands.
            thisHero.targetPosition = thisHero.gameObject.transform.position;
        }

        // HeroTable is refreshed first so that the list and this panel both show the new roster.
        HeroTable.Instance.updateTable();
        updateTable();
    }

    //equipment
    public void clickedEquipButton(int _equipNum)
    {
        // Clicking a different slot selects it. Clicking the slot already selected sets
        // selectedEquip back to 0 and returns to the overview.
        if (selectedEquip != _equipNum)
        {
            selectedEquip = _equipNum;
        }
        else
        {
            selectedEquip = 0;
        }
        updateTable();
    }
    /// <summary>
    /// Expects the button's Image on the root, the icon Image on child 0, the border Image on child
    /// 1 and the level Text on child 2's first child. Background and border are both indexed by
    /// rarity.
    /// </summary>
    private void updateEquipButton(GameObject _gameObject, int _rareNum, Sprite _icon, int _level)
    {
        _gameObject.GetComponent<Image>().sprite = EquipmentManager.Instance.listBackgrounds[_rareNum];
        _gameObject.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = _icon;
        _gameObject.transform.GetChild(1).gameObject.GetComponent<Image>().sprite = EquipmentManager.Instance.listBorders[_rareNum];
        _gameObject.transform.GetChild(2).gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().text = _level.ToString();
    }
    /// <summary>
    /// Rarity 0 to 6 sets both the label and its color, and 5 and 6 share the same color. Any other
    /// value leaves the label as it was.
    /// </summary>
    private void setRarityText(int _rareNum)
    {
        if (_rareNum == 0)
        {
            selectedRarityText.text = "（ 空 ） ";
            selectedRarityText.color = Color.black;
        }
        else if (_rareNum == 1)
        {
            selectedRarityText.text = "（ 普 通 ） ";
            selectedRarityText.color = Color.gray;
        }
        else if (_rareNum == 2)
        {
            selectedRarityText.text = "（ 罕 见 ） ";
            selectedRarityText.color = UIManager.colorGreen;
        }
        else if (_rareNum == 3)
        {
            selectedRarityText.text = "（ 稀 少 ） ";
            selectedRarityText.color = UIManager.colorRare;
        }
        else if (_rareNum == 4)
        {
            selectedRarityText.text = "（ 极 其 稀 少 ） ";
            selectedRarityText.color = UIManager.colorUltra;
        }
        else if (_rareNum == 5)
        {
            selectedRarityText.text = "（ 传 奇 ） ";
            selectedRarityText.color = UIManager.colorLegendary;
        }
        else if (_rareNum == 6)
        {
            selectedRarityText.text = "（ 神 话 ） ";
            selectedRarityText.color = UIManager.colorLegendary;
        }
    }

    /// <summary>
    /// Fills the upgrade button for the slot in view. It shows the stat gained from one more power
    /// point and the scrap cost of the next level, then enables or greys the button. The cost is
    /// (level+1) * (1 + (level+1)/100) with integer division: level 0 costs 1, level 49 costs 50
    /// and level 99 costs 100*2 = 200. It must match the charge in clickedEquipUpgradeButton.
    /// </summary>
    private void updateEquipUpgradeButton(int _powerLvl, int _equipLvl)
    {
        int maxLvl = 100;
        int cost = (_equipLvl + 1) * (1 + ((_equipLvl + 1) / 100));
        // The cost can only be 0 when _equipLvl is -1; in that case it is raised to 1.
        if (cost == 0) { cost = 1; }
        // The same badge 20 multiplier as in updateTable, so the DPS and health previews scale the
        // same way.
        float badge20BonusLvl = 1 + GameManager.Instance.badge20Lvl * 0.1f; //badge 20

        // Each preview is the stat at power+1 minus the stat at the current power, which is one
        // step of that slot's multiplier. For example, the knife always shows +10%, bracers
        // +0.05%, and the weapon 25 times the badge multiplier.
        if (selectedEquip == 1)
        {
            float currDmg = (thisHero.wepPower * 25 * badge20BonusLvl);
            float newDmg = ((thisHero.wepPower + 1) * 25 * badge20BonusLvl);
            float diffDmg = (newDmg - currDmg);
            upgradeButtonDesc.text = "DPS\n+" + diffDmg.ToString("n0") + "%";
        }
        else if (selectedEquip == 2)
        {
            int currCrit = (thisHero.knifePower * 10);
            int newCrit = ((thisHero.knifePower + 1) * 10);
            int diffCrit = newCrit - currCrit;
            upgradeButtonDesc.text = "暴 击 伤 害 \n+" + diffCrit.ToString("n0") + "%";
        }
        else if (selectedEquip == 3)
        {
            float currCrit = (thisHero.bracersPower * 0.05f);
            float newCrit = ((thisHero.bracersPower + 1) * 0.05f);
            float diffCrit = newCrit - currCrit;
            upgradeButtonDesc.text = "暴 击 几 率 \n+" + diffCrit.ToString("f2") + "%";
        }
        else if (selectedEquip == 4)
        {
            float currCrit = (thisHero.gauntletsPower * 0.05f);
            float newCrit = ((thisHero.gauntletsPower + 1) * 0.05f);
            float diffCrit = newCrit - currCrit;
            upgradeButtonDesc.text = "攻 击 速 度 \n+" + diffCrit.ToString("f2") + "%";
        }
        else if (selectedEquip == 5)
        {
            float currCrit = (thisHero.shieldPower * 25 * badge20BonusLvl);
            float newCrit = ((thisHero.shieldPower + 1) * 25 * badge20BonusLvl);
            float diffCrit = newCrit - currCrit;
            upgradeButtonDesc.text = "最 大 血 量 \n+" + diffCrit.ToString("n0") + "%";
        }
        else if (selectedEquip == 6)
        {
            int currCrit = (thisHero.cloakPower);
            int newCrit = ((thisHero.cloakPower + 1));
            int diffCrit = newCrit - currCrit;
            upgradeButtonDesc.text = "最 大 法 力 \n+" + diffCrit.ToString("n0") + "%";
        }
        else if (selectedEquip == 7)
        {
            float currCrit = (thisHero.bootsPower * 0.1f);
            float newCrit = ((thisHero.bootsPower + 1) * 0.1f);
            float diffCrit = newCrit - currCrit;
            upgradeButtonDesc.text = "移 动 速 度 \n+" + diffCrit.ToString("f2") + "%";
        }
        else if (selectedEquip == 8)
        {
            if (thisHero.type == 1)
            {
                float currCrit = (thisHero.beltPower * 0.05f);
                float newCrit = ((thisHero.beltPower + 1) * 0.05f);
                float diffCrit = newCrit - currCrit;
                upgradeButtonDesc.text = "躲 避 几 率 \n+" + diffCrit.ToString("f2") + "%";
            }
            else if (thisHero.type == 2)
            {
                float currCrit = (thisHero.beltPower * 0.2f);
                float newCrit = ((thisHero.beltPower + 1) * 0.2f);
                float diffCrit = newCrit - currCrit;
                upgradeButtonDesc.text = "范 围 \n+" + diffCrit.ToString("f2") + "%";
            }
            else if (thisHero.type == 3)
            {
                float currCrit = (thisHero.beltPower * 0.1f);
                float newCrit = ((thisHero.beltPower + 1) * 0.1f);
                float diffCrit = newCrit - currCrit;
                upgradeButtonDesc.text = "技 能 冷 却 \n-" + diffCrit.ToString("f2") + "%";
            }
        }
        else if (selectedEquip == 9)
        {
            if (thisHero.type == 1)
            {
                float currCrit = (thisHero.necklacePower * 0.05f);
                float newCrit = ((thisHero.necklacePower + 1) * 0.05f);
                float diffCrit = newCrit - currCrit;
                upgradeButtonDesc.text = "撕 裂 几 率 \n+" + diffCrit.ToString("f2") + "%";
            }
            else if (thisHero.type == 2)
            {
                int currCrit = (thisHero.necklacePower * 20);
                int newCrit = ((thisHero.necklacePower + 1) * 20);
                int diffCrit = newCrit - currCrit;
                upgradeButtonDesc.text = "金 币 掉 落 \n+" + diffCrit.ToString("n0") + "%";
            }
            else if (thisHero.type == 3)
            {
                float currCrit = (thisHero.necklacePower * 0.1f);
                float newCrit = ((thisHero.necklacePower + 1) * 0.1f);
                float diffCrit = newCrit - currCrit;
                upgradeButtonDesc.text = "法 力 消 耗 \n-" + diffCrit.ToString("f2") + "%";
            }
        }
        else if (selectedEquip == 10)
        {
            if (thisHero.type == 1)
            {
                float currCrit = (thisHero.ringPower * 0.05f);
                float newCrit = ((thisHero.ringPower + 1) * 0.05f);
                float diffCrit = newCrit - currCrit;
                upgradeButtonDesc.text = "治 疗 几 率 \n+" + diffCrit.ToString("f2") + "%";
            }
            else if (thisHero.type == 2)
            {
                int currCrit = (thisHero.ringPower * 5);
                int newCrit = ((thisHero.ringPower + 1) * 5);
                int diffCrit = newCrit - currCrit;
                upgradeButtonDesc.text = "宝 箱 金 币 \n+" + diffCrit.ToString("n0") + "%";
            }
            else if (thisHero.type == 3)
            {
                float currCrit = (thisHero.ringPower * 0.1f);
                float newCrit = ((thisHero.ringPower + 1) * 0.1f);
                float diffCrit = newCrit - currCrit;
                upgradeButtonDesc.text = "法 力 回 复 \n+" + diffCrit.ToString("f2") + "%";
            }
        }

        // An item with power 0 cannot be upgraded. It gets a grey button with no cost, whatever
        // its level.
        if (_powerLvl > 0)
        {
            if (_equipLvl < maxLvl)
            {
                upgradeButtonTitle.text = "Lvl +1";
                upgradeButtonCost.text = cost.ToString();
                // The Button component is disabled, not just recolored. This is what keeps
                // clickedEquipUpgradeButton from running with too few scraps, since that handler
                // does not check the balance itself.
                if (GameManager.Instance.scrapsAmt >= cost)
                {
                    upgradeButton.GetComponent<Button>().enabled = true;
                    UIManager.Instance.changeButtonColorV2(upgradeButton, "green", false);
                }
                else
                {
                    upgradeButton.GetComponent<Button>().enabled = false;
                    UIManager.Instance.changeButtonColorV2(upgradeButton, "grey", false);
                }
            }
            else
            {
                upgradeButton.GetComponent<Button>().enabled = false;
                UIManager.Instance.changeButtonColorV2(upgradeButton, "grey", false);
                upgradeButtonTitle.text = "最 大 等 级 ";
                upgradeButtonCost.text = "N/A";
            }
        }
        else
        {
            upgradeButton.GetComponent<Button>().enabled = false;
            UIManager.Instance.changeButtonColorV2(upgradeButton, "grey", false);
            upgradeButtonTitle.text = "Lvl +1";
            upgradeButtonCost.text = "N/A";
        }
    }
    /// <summary>
    /// Raises the selected item's level and power by one each, then charges scraps by the same
    /// formula that updateEquipUpgradeButton showed. It relies on that method having disabled the
    /// button when scraps were short. With selectedEquip 0, no item changes but one scrap is still
    /// charged.
    /// </summary>
    public void clickedEquipUpgradeButton()
    {
        // The level is read before the increment so that the charge can be computed for the level
        // being reached.
        int level = 0;
        if (selectedEquip == 1)
        {
            level = thisHero.wepLevel;
            thisHero.wepLevel++;
            thisHero.wepPower++; //1 pwr / level
        }
        else if (selectedEquip == 2)
        {
            level = thisHero.knifeLevel;
            thisHero.knifeLevel++;
            thisHero.knifePower++;
        }
        else if (selectedEquip == 3)
        {
            level = thisHero.bracersLevel;
            thisHero.bracersLevel++;
            thisHero.bracersPower++;
        }
        else if (selectedEquip == 4)
        {
            level = thisHero.gauntletsLevel;
            thisHero.gauntletsLevel++;
            thisHero.gauntletsPower++;
        }
        else if (selectedEquip == 5)
        {
            level = thisHero.shieldLevel;
            thisHero.shieldLevel++;
            thisHero.shieldPower++;
        }
        else if (selectedEquip == 6)
        {
            level = thisHero.cloakLevel;
            thisHero.cloakLevel++;
            thisHero.cloakPower++;
        }
        else if (selectedEquip == 7)
        {
            level = thisHero.bootsLevel;
            thisHero.bootsLevel++;
            thisHero.bootsPower++;
        }
        else if (selectedEquip == 8)
        {
            level = thisHero.beltLevel;
            thisHero.beltLevel++;
            thisHero.beltPower++;
        }
        else if (selectedEquip == 9)
        {
            level = thisHero.necklaceLevel;
            thisHero.necklaceLevel++;
            thisHero.necklacePower++;
        }
        else if (selectedEquip == 10)
        {
            level = thisHero.ringLevel;
            thisHero.ringLevel++;
            thisHero.ringPower++;
        }

        level++;
        // level now holds the new level, so this equals the preview cost. For example, an upgrade
        // from 99 to 100 charges 100 * (1 + 1) = 200.
        int cost = level * (1 + (level / 100));
        if (cost == 0) { cost = 1; }
        // Scraps are taken away before the redraw, so the new balance shows up in this same
        // updateTable call and becomes the new savedScraps.
        GameManager.Instance.scrapsAmt -= cost;
        updateTable();
    }
    /// <summary>
    /// Sets refCost to 500 plus 100 for each earlier reforge of this item, then enables the reforge
    /// button only if the player has that many scraps. An unknown key leaves refCost at its
    /// previous value.
    /// </summary>
    public void updateReforgeButton(string equipType)
    {
        if (equipType == "wep") { refCost = 500 + 100 * thisHero.wepRefLvl; }
        else if (equipType == "knife") { refCost = 500 + 100 * thisHero.knifeRefLvl; }
        else if (equipType == "bracers") { refCost = 500 + 100 * thisHero.bracersRefLvl; }
        else if (equipType == "gauntlets") { refCost = 500 + 100 * thisHero.gauntletsRefLvl; }
        else if (equipType == "shield") { refCost = 500 + 100 * thisHero.shieldRefLvl; }
        else if (equipType == "cloak") { refCost = 500 + 100 * thisHero.cloakRefLvl; }
        else if (equipType == "boots") { refCost = 500 + 100 * thisHero.bootsRefLvl; }
        else if (equipType == "belt") { refCost = 500 + 100 * thisHero.beltRefLvl; }
        else if (equipType == "necklace") { refCost = 500 + 100 * thisHero.necklaceRefLvl; }
        else if (equipType == "ring") { refCost = 500 + 100 * thisHero.ringRefLvl; }
        // The price stops rising at 2500, which is reached after 20 reforges of the same item.
        if (refCost >= 2500) { refCost = 2500; }
        // The label shows the capped price, which is the same amount clickedReforgeButton will
        // charge.
        reforgeButtonCost.text = refCost.ToString("0");

        // As with the upgrade button, disabling the Button component is what stops a reforge the
        // player cannot afford.
        if (GameManager.Instance.scrapsAmt >= refCost)
        {
            reforgeButton.GetComponent<Button>().enabled = true;
            UIManager.Instance.changeButtonColorV2(reforgeButton, "green", false);
        }
        else
        {
            reforgeButton.GetComponent<Button>().enabled = false;
            UIManager.Instance.changeButtonColorV2(reforgeButton, "grey", false);
        }
    }
    /// <summary>
    /// Looks up the reforge bonus type and amount for an equipment key and formats them as a line
    /// that starts with a newline, ready to be added to the item stats. The key list has to match
    /// updateReforgeButton and the slot numbers used in clickedReforgeButton.
    /// </summary>
    public string getReforgeStats(string equipType)
    {
        string name = string.Empty;

        int _refNum = 0;
        float _refAmt = 0;
        if (equipType == "wep") { _refNum = thisHero.wepRefNum; _refAmt = thisHero.wepRefAmt; }
        else if (equipType == "knife") { _refNum = thisHero.knifeRefNum; _refAmt = thisHero.knifeRefAmt; }
        else if (equipType == "bracers") { _refNum = thisHero.bracersRefNum; _refAmt = thisHero.bracersRefAmt; }
        else if (equipType == "gauntlets") { _refNum = thisHero.gauntletsRefNum; _refAmt = thisHero.gauntletsRefAmt; }
        else if (equipType == "shield") { _refNum = thisHero.shieldRefNum; _refAmt = thisHero.shieldRefAmt; }
        else if (equipType == "cloak") { _refNum = thisHero.cloakRefNum; _refAmt = thisHero.cloakRefAmt; }
        else if (equipType == "boots") { _refNum = thisHero.bootsRefNum; _refAmt = thisHero.bootsRefAmt; }
        else if (equipType == "belt") { _refNum = thisHero.beltRefNum; _refAmt = thisHero.beltRefAmt; }
        else if (equipType == "necklace") { _refNum = thisHero.necklaceRefNum; _refAmt = thisHero.necklaceRefAmt; }
        else if (equipType == "ring") { _refNum = thisHero.ringRefNum; _refAmt = thisHero.ringRefAmt; }

        // An amount of exactly 0 adds no line at all; that is the state of an item whose reforge
        // amount is still 0. An unknown key also ends here, because _refAmt stays at 0.
        if (_refAmt == 0)
        { return string.Empty; }

        string plusMinus = string.Empty;
        string refAmt = string.Empty;
        string perc = "%";

        // Each roll type has its own label, sign and precision: whole numbers for large flat
        // rolls, and two decimals for chance and speed rolls. Types 11 and 15 are shown with a
        // minus sign. A number outside 0 to 15 gives a line with an empty label.
        switch (_refNum)
        {
            case 0: //.. +X DPS
                name = "DPS";
                plusMinus = "+";
                refAmt = _refAmt.ToString("n0");
                break;
            case 1: //.. +X MaxHp
                name = "最 大 血 量 ";
                plusMinus = "+";
                refAmt = _refAmt.ToString("n0");
                break;
            case 2: //.. +X CritDamage
                name = "暴 击 伤 害 ";
                plusMinus = "+";
                refAmt = _refAmt.ToString("n0");
                break;
            case 3: //.. +X CritChance
                name = "暴 击 率 ";
                plusMinus = "+";
                refAmt = _refAmt.ToString("f2");
                break;
            case 4: //.. +X AttackSpeed
                name = "攻 击 速 度 ";
                plusMinus = "+";
                refAmt = _refAmt.ToString("f2");
                break;
            case 5:
                name = "金 币 掉 落 ";
                plusMinus = "+";
                refAmt = _refAmt.ToString("n0");
                break;
            case 6:
                name = "宝 箱 金 币 ";
                plusMinus = "+";
                refAmt = _refAmt.ToString("n0");
                break;
            case 7:
                name = "宝 箱 几 率 ";
                plusMinus = "+";
                refAmt = _refAmt.ToString("f2");
                break;
            case 8:
                name = "法 力 回 复 ";
                plusMinus = "+";
                refAmt = _refAmt.ToString("f2");
                break;
            case 9:
                name = "最 大 法 力 ";
                plusMinus = "+";
                refAmt = _refAmt.ToString("n0");
                break;
            case 10:
                name = "HP窃 取 几 率 ";
                plusMinus = "+";
                refAmt = _refAmt.ToString("f2");
                break;            
            case 11: //.. -X Skill Cooldown
                name = "技 能 冷 却 ";
                plusMinus = "-";
                refAmt = _refAmt.ToString("f2");
                break;
            case 12: //.. +X Skill Duration
                name = "技 能 持 续 时 间 ";
                plusMinus = "+";
                refAmt = _refAmt.ToString("f1");
                // Skill duration is the only roll shown in seconds, with one decimal, instead of
                // as a percentage.
                perc = "s";
                break;
            case 13: //.. +X Evade Chance
                name = "躲 避 几 率 ";
                plusMinus = "+";
                refAmt = _refAmt.ToString("f2");
                break;
            case 14:
                name = "撕 裂 几 率 ";
                plusMinus = "+";
                refAmt = _refAmt.ToString("f2");
                break;
            case 15:
                name = "法 力 消 耗 ";
                plusMinus = "-";
                refAmt = _refAmt.ToString("f2");
                break;
        }

        // For example, type 3 with amount 1.234 gives a new line holding the crit chance label,
        // then ": +1.23%".
        string statsTxt = "\n" + name + ": " + plusMinus + refAmt + perc;
        return statsTxt;
    }
    /// <summary>
    /// Charges refCost, rolls a new bonus type and amount, and writes them to the selected item
    /// together with a higher reforge count, then saves and redraws. A new roll replaces the old
    /// one completely. It relies on refCost having been set by updateReforgeButton for this same
    /// slot during the last render.
    /// </summary>
    public void clickedReforgeButton()
    {
        // Scraps are taken before the roll and before any check of selectedEquip, so the charge is
        // whatever refCost held at that moment.
        GameManager.Instance.scrapsAmt -= refCost;

        // The integer overload of Random.Range excludes its upper bound, so this picks one of the
        // 16 types, 0 to 15, with equal chance.
        int refNum = Random.Range(0, 16); //should be 0-15 (16 numbers)
        float refAmt = 0;
        switch (refNum)
        {
            case 0: //.. +X DPS
                // Integer ranges such as (1000, 5000) give whole numbers from 1000 to 4999,
                // because the maximum is excluded. Float ranges such as (0.5f, 2.5f) can return
                // any value between the two bounds, both included.
                refAmt = Random.Range(1000, 5000);
                break;
            case 1: //.. +X MaxHp
                refAmt = Random.Range(1000, 5000);
                break;
            case 2: //.. +X CritDamage
                refAmt = Random.Range(500, 2500);
                break;
            case 3: //.. +X CritChance
                refAmt = Random.Range(0.5f, 2.5f);
                break;
            case 4: //.. +X AttackSpeed
                refAmt = Random.Range(0.5f, 2.5f);
                break;
            case 5:
                refAmt = Random.Range(250, 1250);
                break;
            case 6:
                refAmt = Random.Range(100, 500);
                break;
            case 7:
                refAmt = Random.Range(0.25f, 1.25f);
                break;
            case 8:
                refAmt = Random.Range(1f, 5f);
                break;
            case 9:
                refAmt = Random.Range(25, 125);
                break;
            case 10:
                refAmt = Random.Range(0.5f, 2.5f);
                break;
            case 11: //.. -X Skill Cooldown
                refAmt = Random.Range(1f, 5f);
                break;
            case 12: //.. +X Skill Duration
                refAmt = Random.Range(0.5f, 2.5f);
                break;
            case 13: //.. +X Evade Chance
                refAmt = Random.Range(0.5f, 2.5f);
                break;
            case 14:
                refAmt = Random.Range(0.5f, 2.5f);
                break;
            case 15:
                refAmt = Random.Range(0.5f, 2.5f);
                break;

        }

        // The slot numbers here match selectedEquip and the keys in getReforgeStats, so a new roll
        // shows up on the same item. With selectedEquip 0, scraps are spent but no item is
        // changed.
        if (selectedEquip == 1)
        {
            thisHero.wepRefLvl++;
            thisHero.wepRefNum = refNum;
            thisHero.wepRefAmt = refAmt;
        }
        else if (selectedEquip == 2)
        {
            thisHero.knifeRefLvl++;
            thisHero.knifeRefNum = refNum;
            thisHero.knifeRefAmt = refAmt;
        }
        else if (selectedEquip == 3)
        {
            thisHero.bracersRefLvl++;
            thisHero.bracersRefNum = refNum;
            thisHero.bracersRefAmt = refAmt;
        }
        else if (selectedEquip == 4)
        {
            thisHero.gauntletsRefLvl++;
            thisHero.gauntletsRefNum = refNum;
            thisHero.gauntletsRefAmt = refAmt;
        }
        else if (selectedEquip == 5)
        {
            thisHero.shieldRefLvl++;
            thisHero.shieldRefNum = refNum;
            thisHero.shieldRefAmt = refAmt;
        }
        else if (selectedEquip == 6)
        {
            thisHero.cloakRefLvl++;
            thisHero.cloakRefNum = refNum;
            thisHero.cloakRefAmt = refAmt;
        }
        else if (selectedEquip == 7)
        {
            thisHero.bootsRefLvl++;
            thisHero.bootsRefNum = refNum;
            thisHero.bootsRefAmt = refAmt;
        }
        else if (selectedEquip == 8)
        {
            thisHero.beltRefLvl++;
            thisHero.beltRefNum = refNum;
            thisHero.beltRefAmt = refAmt;
        }
        else if (selectedEquip == 9)
        {
            thisHero.necklaceRefLvl++;
            thisHero.necklaceRefNum = refNum;
            thisHero.necklaceRefAmt = refAmt;
        }
        else if (selectedEquip == 10)
        {
            thisHero.ringRefLvl++;
            thisHero.ringRefNum = refNum;
            thisHero.ringRefAmt = refAmt;
        }

        // The reforge is saved straight away, after the hero fields have changed and before the
        // panel is redrawn.
        DataManager.Instance.saveData(false);
        updateTable();
    }

    //active skills
    public void clickedSkill1Auto()
    {
        // Clicking skill 1 makes it the single autocast skill, which clears skill 2. Clicking it
        // again sets the value to 0, so neither skill autocasts.
        if (thisHero.activeSkillAutocastNum != 1)
        { thisHero.activeSkillAutocastNum = 1; }
        else
        { thisHero.activeSkillAutocastNum = 0; }
        updateTable();
    }
    public void clickedSkill2Auto()
    {
        // Works the same way as skill 1, using the value 2.
        if (thisHero.activeSkillAutocastNum != 2)
        { thisHero.activeSkillAutocastNum = 2; }
        else
        { thisHero.activeSkillAutocastNum = 0; }
        updateTable();
    }

    //combat stance
    public void clickedCombatStanceButton(int _stanceNum)
    {
        // The stance number is stored as given, so the button wiring must pass a value from 0 to 3
        // for one of the stance checks to appear.
        thisHero.battleStyle = _stanceNum;
        updateTable();
    }

    
    /// <summary>
    /// Checks once per frame whether anything shown on the panel has changed outside its own
    /// handlers: a different hero, a change in the alive or active counts, new equipment experience
    /// or a different scrap balance. Any of these triggers one full updateTable, which refreshes
    /// the snapshots so the next frame is quiet again. A change to any other hero field is not seen
    /// until one of these triggers fires or a click causes a redraw.
    /// </summary>
    private void Update()
    {
        // The hero check comes first, since a new hero makes every other snapshot comparison
        // meaningless.
        if (savedHero != thisHero)
        {
            updateTable();
            return;
        }
        else if (savedAliveHeroes != GameManager.Instance.numAliveHeroes || savedActiveHeroesAmt != GameManager.Instance.activeHeroes.Count)
        {
            // Roster changes made elsewhere, such as a hero dying in combat, can change which add
            // or remove button should be shown.
            updateTable();
            return;
        }
        else if (thisHero.equipCurrExp != savedExp || GameManager.Instance.scrapsAmt != savedScraps)
        {
            // Experience moves the equipment bar, and scraps decide whether the upgrade and
            // reforge buttons are enabled.
            updateTable();
            return;
        }
    }
    #endregion
}
