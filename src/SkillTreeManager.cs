/*
 * Drives the skill-tree screen. It loads each skill's level and display data from GameManager by
 * list position, shows a detail panel for the one selected skill, and spends skill points to raise
 * that skill's level. clickedSkillButton toggles the selection and its highlight.
 * clickedUpgradeButton deducts points, raises the level on both the skill and the matching
 * GameManager field, and advances achievement 13 and quest 6. Update compares GameManager.spAmt
 * with a cached copy, so the upgrade button follows point changes made anywhere. Each entry's
 * position in skillTreeList decides which saved level and data it gets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkillTreeManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the last instance that woke, so other scripts can reach the manager without
    /// a reference.
    /// </summary>
    public static SkillTreeManager Instance;

    /// <summary>
    /// The order must match the switch cases in Start and clickedUpgradeButton: index 0-6 are
    /// all-hero skills, 7-11 melee, 12-16 ranged and 17-21 mage. Entries past index 21 match no
    /// case and are left as set in the editor.
    /// </summary>
    public List<SkillTreeSkill> skillTreeList;

    public GameObject noneSelPanel;

    /// <summary>
    /// Null means nothing is selected. In that case the detail panel is hidden behind noneSelPanel.
    /// </summary>
    public SkillTreeSkill selectedSkill;
    public GameObject selectedBg;

    public Text selTitle;
    public Image selIcon;
    public Text selLevel;

    public Text selDesc;
    public Text selTypeDesc;

    public Text upgDesc;
    public GameObject upgButton;
    public Text buttonTitle;
    public Text buttonCost;

    /// <summary>
    /// The spAmt value seen by the last full panel refresh. Update compares against it to detect
    /// point changes.
    /// </summary>
    private int savedSPs;

    void Awake()
    {
        Instance = this;
    }
    
    void Start()
    {
        // The screen opens with no selection, so the first refresh shows noneSelPanel.
        selectedSkill = null;

        for (int i = 0; i < skillTreeList.Count; i++) {
            SkillTreeSkill thisSkill = skillTreeList[i];

            // Each case copies the saved level from its GameManager field and fills in the fixed
            // per-skill data. The chance-style skills use fractional amounts and a maxLevel of 25,
            // while most others cap at 9999.
            switch (i)
            {
                // All Heroes
                case 0:
                    thisSkill.level = GameManager.Instance.treeAll1Lvl;
                    thisSkill.title = "黑 暗 袭 击 ";
                    thisSkill.amount = 25;
                    thisSkill.description = "DPS";
                    thisSkill.typeDesc = "该 技 能 应 用 于 所 有 英 雄 。 ";
                    thisSkill.maxLevel = 9999;
                    break;
                case 1:
                    thisSkill.level = GameManager.Instance.treeAll2Lvl;
                    thisSkill.title = "圣 光 普 照 ";
                    thisSkill.amount = 25;
                    thisSkill.description = "最 大 血 量 ";
                    thisSkill.typeDesc = "该 技 能 应 用 于 所 有 英 雄 。 ";
                    thisSkill.maxLevel = 9999;
                    break;
                case 2:
                    thisSkill.level = GameManager.Instance.treeAll3Lvl;
                    thisSkill.title = "炼 金 术 师 ";
                    thisSkill.amount = 25;
                    thisSkill.description = "敌 人 金 币 掉 落 ";
                    thisSkill.typeDesc = "该 技 能 应 用 于 所 有 英 雄 。 ";
                    thisSkill.maxLevel = 9999;
                    break;
                case 3:
                    thisSkill.level = GameManager.Instance.treeAll4Lvl;
                    thisSkill.title = "金 币 热 ";
                    thisSkill.amount = 10;
                    thisSkill.description = "宝 箱 金 币 ";
                    thisSkill.typeDesc = "该 技 能 应 用 于 所 有 英 雄 。 ";
                    thisSkill.maxLevel = 9999;
                    break;
                case 4:
                    thisSkill.level = GameManager.Instance.treeAll5Lvl;
                    thisSkill.title = "恶 魔 愤 怒 ";
                    thisSkill.amount = 10;
                    thisSkill.description = "暴 击 伤 害 ";
                    thisSkill.typeDesc = "该 技 能 应 用 于 所 有 英 雄 。 ";
                    thisSkill.maxLevel = 9999;
                    break;
                case 5:
                    thisSkill.level = GameManager.Instance.treeAll6Lvl;
                    thisSkill.title = "智 慧 符 文 ";
                    thisSkill.amount = 5;
                    thisSkill.description = "威 望 蓝 图 ";
                    thisSkill.typeDesc = "该 技 能 应 用 于 所 有 英 雄 。 ";
                    thisSkill.maxLevel = 9999;
                    break;
                case 6:
                    thisSkill.level = GameManager.Instance.treeAll7Lvl;
                    thisSkill.title = "羞 辱 ";
                    thisSkill.amount = 2;
                    thisSkill.description = "对 BOSS的 伤 害 加 成 ";
                    thisSkill.typeDesc = "该 技 能 应 用 于 所 有 英 雄 。 ";
                    thisSkill.maxLevel = 25;
                    break;
                // Melee Heroes
                case 7:
                    thisSkill.level = GameManager.Instance.treeMelee1Lvl;
                    thisSkill.title = "近 战 飙 升 ";
                    thisSkill.amount = 50;
                    thisSkill.description = "DPS";
                    thisSkill.typeDesc = "只 应 用 于 近 战 英 雄 ";
                    thisSkill.maxLevel = 9999;
                    break;
                case 8:
                    thisSkill.level = GameManager.Instance.treeMelee2Lvl;
                    thisSkill.title = "近 战 集 会 ";
                    thisSkill.amount = 75;
                    thisSkill.description = "最 大 血 量 ";
                    thisSkill.typeDesc = "只 应 用 于 近 战 英 雄 ";
                    thisSkill.maxLevel = 9999;
                    break;
                case 9:
                    thisSkill.level = GameManager.Instance.treeMelee3Lvl;
                    thisSkill.title = "预 知 ";
                    thisSkill.amount = 0.5f;
                    thisSkill.description = "躲 避 几 率 ";
                    thisSkill.typeDesc = "只 应 用 于 近 战 英 雄 ";
                    thisSkill.maxLevel = 25;
                    break;
                case 10:
                    thisSkill.level = GameManager.Instance.treeMelee4Lvl;
                    thisSkill.title = "重 型 爆 炸 ";
                    thisSkill.amount = 0.5f;
                    thisSkill.description = "砍 到 几 率 ";
                    thisSkill.typeDesc = "只 应 用 于 近 战 英 雄 ";
                    thisSkill.maxLevel = 25;
                    break;
                case 11:
                    thisSkill.level = GameManager.Instance.treeMelee5Lvl;
                    thisSkill.title = "麻 痹 ";
                    thisSkill.amount = 0.2f;
                    thisSkill.description = "眩 晕 几 率 ";
                    thisSkill.typeDesc = "只 应 用 于 近 战 英 雄 ";
                    thisSkill.maxLevel = 25;
                    break;
                // Range Heroes
                case 12:
                    thisSkill.level = GameManager.Instance.treeRange1Lvl;
                    thisSkill.title = "远 程 飙 升 ";
                    thisSkill.amount = 75;
                    thisSkill.description = "DPS";
                    thisSkill.typeDesc = "只 应 用 于 远 程 英 雄 ";
                    thisSkill.maxLevel = 9999;
                    break;
                case 13:
                    thisSkill.level = GameManager.Instance.treeRange2Lvl;
                    thisSkill.title = "远 程 集 合 ";
                    thisSkill.amount = 50;
                    thisSkill.description = "最 大 血 量 ";
                    thisSkill.typeDesc = "只 应 用 于 远 程 英 雄 ";
                    thisSkill.maxLevel = 9999;
                    break;
                case 14:
                    thisSkill.level = GameManager.Instance.treeRange3Lvl;
                    thisSkill.title = "神 秘 瞄 准 ";
                    thisSkill.amount = 0.5f;
                    thisSkill.description = "暴 击 几 率 ";
                    thisSkill.typeDesc = "只 应 用 于 远 程 英 雄 ";
                    thisSkill.maxLevel = 25;
                    break;
                case 15:
                    thisSkill.level = GameManager.Instance.treeRange4Lvl;
                    thisSkill.title = "镀 金 ";
                    thisSkill.amount = 0.5f;
                    thisSkill.description = "宝 箱 掉 落 几 率 ";
                    thisSkill.typeDesc = "只 应 用 于 远 程 英 雄 ";
                    thisSkill.maxLevel = 25;
                    break;
                case 16:
                    thisSkill.level = GameManager.Instance.treeRange5Lvl;
                    thisSkill.title = "爆 裂 箭 ";
                    thisSkill.amount = 0.2f;
                    thisSkill.description = "对 所 有 附 近 敌 人 造 成 伤 害 的 几 率 ";
                    thisSkill.typeDesc = "只 应 用 于 远 程 英 雄 ";
                    thisSkill.maxLevel = 25;
                    break;
                // Mage Heroes
                case 17:
                    thisSkill.level = GameManager.Instance.treeMage1Lvl;
                    thisSkill.title = "法 师 飙 升 ";
                    thisSkill.amount = 50;
                    thisSkill.description = "DPS";
                    thisSkill.typeDesc = "只 应 用 于 法 师 英 雄 、 ";
                    thisSkill.maxLevel = 9999;
                    break;
                case 18:
                    thisSkill.level = GameManager.Instance.treeMage2Lvl;
                    thisSkill.title = "法 师 集 合 ";
                    thisSkill.amount = 50;
                    thisSkill.description = "最 大 血 量 ";
                    thisSkill.typeDesc = "只 应 用 于 法 师 英 雄 、 ";
                    thisSkill.maxLevel = 9999;
                    break;
                case 19:
                    thisSkill.level = GameManager.Instance.treeMage3Lvl;
                    thisSkill.title = "透 明 ";
                    thisSkill.amount = 0.5f;
                    thisSkill.description = "法 力 回 复 ";
                    thisSkill.typeDesc = "只 应 用 于 法 师 英 雄 、 ";
                    thisSkill.maxLevel = 25;
                    break;
                case 20:
                    thisSkill.level = GameManager.Instance.treeMage4Lvl;
                    thisSkill.title = "神 圣 魔 法 ";
                    thisSkill.amount = 0.5f;
                    thisSkill.description = "法 术 冷 却 ";
                    thisSkill.typeDesc = "只 应 用 于 法 师 英 雄 、 ";
                    thisSkill.maxLevel = 25;
                    break;
                case 21:
                    thisSkill.level = GameManager.Instance.treeMage5Lvl;
                    thisSkill.title = "知 名 联 系 ";
                    thisSkill.amount = 0.2f;
                    thisSkill.description = "对 所 有 附 近 敌 人 造 成 伤 害 的 几 率 ";
                    thisSkill.typeDesc = "只 应 用 于 法 师 英 雄 、 ";
                    thisSkill.maxLevel = 25;
                    break;
                
            }
        }

        // Runs after every skill in the list has its data, so a later selection reads filled-in
        // fields.
        updateSelectedSkillPanel();
    }

    /// <summary>
    /// Rebuilds the whole detail panel from selectedSkill and GameManager.spAmt. It is called after
    /// selection, after an upgrade, and from Update when points change.
    /// </summary>
    public void updateSelectedSkillPanel() {
        // The early return leaves the other texts as they were and does not refresh savedSPs.
        if (selectedSkill == null) {
            noneSelPanel.SetActive(true);
            return;
        }
        noneSelPanel.SetActive(false);

        selTitle.text = selectedSkill.title;
        selIcon.sprite = selectedSkill.iconSprite;
        selLevel.text = "等 级 " + selectedSkill.level;

        // Levels 0 and 1 both show one level's worth of bonus. This lets an unbought skill preview
        // what its first level gives.
        int thePreSkillLevel = 1;
        if (selectedSkill.level > 1) {
            thePreSkillLevel = selectedSkill.level;
        }

        // Example: amount 25 at level 3 gives +75%, and amount 0.5 at level 4 gives +2.00%.
        float pointsToDisplay = selectedSkill.amount * thePreSkillLevel;
        // A whole-number amount is shown without decimals through "n0". A fractional amount such
        // as 0.2 uses "f2", which gives two decimals.
        if (selectedSkill.amount % 1 == 0) {
            selDesc.text = "+" + pointsToDisplay.ToString("n0") + "% " + selectedSkill.description;
        }
        else {
            selDesc.text = "+" + pointsToDisplay.ToString("f2") + "% " + selectedSkill.description;
        }

        selTypeDesc.text = selectedSkill.typeDesc;

        // The upgrade line shows the gain of one more level, which is always the flat amount.
        if (selectedSkill.amount % 1 == 0) {
            upgDesc.text = "+" + selectedSkill.amount.ToString("n0") + "% " + selectedSkill.description;
        }
        else {
            upgDesc.text = "+" + selectedSkill.amount.ToString("f2") + "% " + selectedSkill.description;
        }

        // Check if previous skills is required, and it is unlocked
        if (selectedSkill.previousSkill != selectedSkill && selectedSkill.previousSkill.level == 0) {
            // A skill whose previousSkill is itself has no prerequisite. Otherwise the skill stays
            // locked with a grey, disabled button until its prerequisite has at least level 1.
            UIManager.Instance.changeButtonColorV2(upgButton, "grey");
            upgButton.GetComponent<Button>().enabled = false;
            buttonTitle.text = "锁 定 ";
            buttonCost.text = "N/A";
        }
        // Check if skill has not maxed yet
        else if (selectedSkill.level < selectedSkill.maxLevel) {
            // Each level costs one point more than the current level. For example, going from
            // level 4 to level 5 costs 5 points, and the first level costs 1.
            int skillLevelCost = selectedSkill.level + 1;
            // Too few points gives a grey, disabled button. The cost is still shown either way.
            if (GameManager.Instance.spAmt >= skillLevelCost) {
                UIManager.Instance.changeButtonColorV2(upgButton, "green");
                upgButton.GetComponent<Button>().enabled = true;
            }
            else {
                UIManager.Instance.changeButtonColorV2(upgButton, "grey");
                upgButton.GetComponent<Button>().enabled = false;
            }
            buttonTitle.text = "Lvl +1";
            buttonCost.text = skillLevelCost.ToString("n0");
        }
        else {
            // This branch is reached when the level has reached maxLevel.
            UIManager.Instance.changeButtonColorV2(upgButton, "grey");
            upgButton.GetComponent<Button>().enabled = false;
            buttonTitle.text = "Max Lvl";
            buttonCost.text = "N/A";
        }

        // Caching the point total here lets Update skip refreshes until spAmt changes.
        savedSPs = GameManager.Instance.spAmt;
    }

    /// <summary>
    /// Called by a skill's button. Clicking a different skill selects it, and clicking the selected
    /// skill again clears the selection.
    /// </summary>
    public void clickedSkillButton(SkillTreeSkill thisSkill) {
        if (selectedSkill != thisSkill) {
            selectedSkill = thisSkill;

            RectTransform skBtnRect = thisSkill.gameObject.GetComponent<RectTransform>();

			RectTransform selBgRect = selectedBg.GetComponent<RectTransform>();
			// The highlight copies the button's anchoredPosition, raised by 3 units on y. It lines
			// up only if both share the same parent layout space.
			selBgRect.anchoredPosition = new Vector2(skBtnRect.anchoredPosition.x, (skBtnRect.anchoredPosition.y + 3));

			selectedBg.SetActive(true);
        }
        else {
            selectedSkill = null;
            selectedBg.SetActive(false);
        }

        updateSelectedSkillPanel();
    }

    public void clickedUpgradeButton() {
        // The cost is taken before the level is raised, so it equals the level + 1 shown on the
        // button. This method does not check spAmt itself. It runs only when the button is
        // enabled, which the panel allows only when spAmt covers the cost.
        GameManager.Instance.spAmt -= (selectedSkill.level + 1);
        selectedSkill.level++;

        // Every upgrade counts once toward achievement entry 13, whichever skill is upgraded.
        AchievementManager.Instance.listAch[13].currAmt++;
		AchievementManager.Instance.checkIfAchComplete(13);

        // Quest 6 counts upgrades only while q6Num is 1.
        if (GameManager.Instance.q6Num == 1) {
            GameManager.Instance.q6CurrVal++;
            GameManager.Instance.checkQuestStatus();
        }

        // This finds the selected skill's list position. It uses the same index-to-field mapping
        // as Start.
        int theSelSkillIndex = 0;
        for (int i = 0; i < skillTreeList.Count; i++) {
            SkillTreeSkill thisSkill = skillTreeList[i];

            if (thisSkill == selectedSkill) {
                theSelSkillIndex = i;
            }
        }

        // Keeps the saved GameManager field in step with the skill's level, which was raised
        // above, so the value loaded in Start matches after a reload.
        switch (theSelSkillIndex)
        {
            // All Heroes
            case 0:
                GameManager.Instance.treeAll1Lvl++;
                break;
            case 1:
                GameManager.Instance.treeAll2Lvl++;
                break;
            case 2:
                GameManager.Instance.treeAll3Lvl++;
                break;
            case 3:
                GameManager.Instance.treeAll4Lvl++;
                break;
            case 4:
                GameManager.Instance.treeAll5Lvl++;
                break;
            case 5:
                GameManager.Instance.treeAll6Lvl++;
                break;
            case 6:
                GameManager.Instance.treeAll7Lvl++;
                break;
            // Melee Heroes
            case 7:
                GameManager.Instance.treeMelee1Lvl++;
                break;
            case 8:
                GameManager.Instance.treeMelee2Lvl++;
                break;
            case 9:
                GameManager.Instance.treeMelee3Lvl++;
                break;
            case 10:
                GameManager.Instance.treeMelee4Lvl++;
                break;
            case 11:
                GameManager.Instance.treeMelee5Lvl++;
                break;
            // Range Heroes
            case 12:
                GameManager.Instance.treeRange1Lvl++;
                break;
            case 13:
                GameManager.Instance.treeRange2Lvl++;
                break;
            case 14:
                GameManager.Instance.treeRange3Lvl++;
                break;
            case 15:
                GameManager.Instance.treeRange4Lvl++;
                break;
            case 16:
                GameManager.Instance.treeRange5Lvl++;
                break;
            // Mage Heroes
            case 17:
                GameManager.Instance.treeMage1Lvl++;
                break;
            case 18:
                GameManager.Instance.treeMage2Lvl++;
                break;
            case 19:
                GameManager.Instance.treeMage3Lvl++;
                break;
            case 20:
                GameManager.Instance.treeMage4Lvl++;
                break;
            case 21:
                GameManager.Instance.treeMage5Lvl++;
                break;
        }

        // The refresh also stores the reduced spAmt in savedSPs, so the next Update does not
        // trigger a second refresh.
        updateSelectedSkillPanel();
    }

    void Update()
    {
        // This catches points gained or spent elsewhere, so the upgrade button's green or grey
        // state follows the current total.
        if (savedSPs != GameManager.Instance.spAmt) {
            updateSelectedSkillPanel();
        }
    }
}
