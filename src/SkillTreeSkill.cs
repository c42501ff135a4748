/*
 * A single skill button on the tree. It reads its icon and level widgets from fixed child
 * positions. It shows the level badge once the skill is unlocked, and redraws when its own level
 * or its prerequisite's level changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillTreeSkill : MonoBehaviour
{
    /// <summary>
    /// previousSkill must never be null. A root skill points to itself.
    /// </summary>
    [Header("Manually Set Attributes")]
    public SkillTreeSkill previousSkill;
    
    [Header("Automatically Set Attributes")]
    public int level;
    public string title;
    public float amount;
    public string description;
    public string typeDesc;
    public Sprite iconSprite;

    public int maxLevel; // max level for the skill

    // Private Variables
    private int savedThisSkillLevel;
    /// <summary>
    /// Cached levels let Update redraw only after a change.
    /// </summary>
    private int savedPrevSkillLevel;
    private bool savedIsSelected;

    private Image borderImage;
    private Image skillImage;
    private GameObject levelPanel;
    private Text levelText;

    void Start()
    {
        // Child 1 is the level panel, whose first child holds the Text. Child 0 holds the icon
        // Image.
        levelPanel = gameObject.transform.GetChild(1).gameObject;
        levelText = levelPanel.transform.GetChild(0).gameObject.GetComponent<Text>();

        iconSprite = gameObject.transform.GetChild(0).gameObject.GetComponent<Image>().sprite;

        updateSkill();
    }

    public void updateSkill() {
        levelText.text = level.ToString("n0");

        // The badge shows when the skill has levels, has no prerequisite, or its prerequisite is
        // at least level 1.
        if (level > 0) {
            levelPanel.SetActive(true);
        }
        else if (previousSkill == this || previousSkill.level > 0) {
            levelPanel.SetActive(true);
        }
        else {
            levelPanel.SetActive(false);
        }

        savedThisSkillLevel = level;
        savedPrevSkillLevel = previousSkill.level;
    }

    void Update()
    {
        // Watching previousSkill's level unlocks this badge as soon as the prerequisite is bought.
        if (level != savedThisSkillLevel || previousSkill.level != savedPrevSkillLevel) {
            updateSkill();
        }
    }
}
