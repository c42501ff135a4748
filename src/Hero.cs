/*
 * Holds one hero's saved stats, equipment and skill state, and runs its combat each frame. The
 * save string goes through JsonUtility: loadData overwrites the fields, or calls initHero when the
 * string is empty. It then reapplies the per-tier base stats, restores full health and adds active
 * heroes to GameManager.activeHeroes. Start wires up the animated child, the health and mana bars
 * and the sprite renderers. Update regenerates mana, ticks skill timers, runs medic heals, then
 * moves, attacks or resolves a hit. The getAct* getters combine these fields with GameManager,
 * HeroManager and AcademiaManager levels and getReforgeBoosts to give final stats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Public fields without [NonSerialized] go into the string built by saveData. Private fields have
/// no [SerializeField], so JsonUtility skips them and they exist only at runtime.
/// </summary>
[System.Serializable]
public class Hero : MonoBehaviour
{
    [Header("Manually Set Attributes")]
    public string heroName;
    /// <summary>
    /// Tier selects the row of every per-tier table here: base stats in loadData, the compounding
    /// loop in initHero, skill costs and durations, skill texts and the icon index. initHero treats
    /// tier 1 as the starting hero. loadData falls back to tier-1 numbers for values outside 1..35.
    /// </summary>
    public int tier;
    /// <summary>
    /// Stat getters branch on type 1, 2 and 3. The evasion getter labels type 1 melee. getTypeIcon
    /// uses type - 1 as an array index, so type must be 1 or more.
    /// </summary>
    public int type;
    /// <summary>
    /// Seconds multiplier for the attack interval, not attacks per second. getActAttSpeed
    /// multiplies its factor by this, so a smaller value means faster attacks. loadData overwrites
    /// it from the tier table, so inspector values do not survive a load.
    /// </summary>
    public float baseAttSpeed;
    /// <summary>
    /// Starting point for getActMaxMana. loadData rewrites it from the tier table, and
    /// getActMaxMana also writes 20 for tier 16 whenever it runs.
    /// </summary>
    public int baseMaxMana;
    /// <summary>
    /// Attack range in world units before getActRange applies belt, tech and skill changes. Update
    /// compares it with the distance to the target to choose between chasing and attacking.
    /// </summary>
    public float baseRange;

    /// <summary>
    /// loadData uses isActiveHero to decide whether to register the hero and place it. Update
    /// returns early for inactive heroes after clearing their active skill timers.
    /// </summary>
    [Header("Automatically Set Attributes")]
    public bool isActiveHero;

    /// <summary>
    /// [NonSerialized] keeps this out of the JSON save. A loaded hero starts with no target, and
    /// Update finds one through findClosestEnemy.
    /// </summary>
    [NonSerialized]
    public Enemy targetEnemy;
    /// <summary>
    /// While true, Update walks toward targetPosition and does no auto-attacking. It is cleared on
    /// arrival, within 0.55 units, or by stopHeroAttStuff.
    /// </summary>
    [NonSerialized]
    public bool clickedToMove;
    /// <summary>
    /// Walk destination when clickedToMove is set. It is also the home point for battleStyle 1,
    /// which chases only enemies within 3.5 units of it. loadData, initHero and stopHeroAttStuff
    /// reset it to the current position.
    /// </summary>
    [NonSerialized]
    public Vector3 targetPosition;
    [NonSerialized]
    public Vector3 preMiniGamePosition;

    /// <summary>
    /// Saved position. loadData restores it in place of the slot position unless it equals the zero
    /// vector, which stands for no saved position. Update overwrites it each frame outside the two
    /// mini games and zeroes it while the hero is inactive.
    /// </summary>
    public Vector3 lastPlayPosition;
    public int level;
    public double lvlUpCost;
    /// <summary>
    /// Raw damage seed compounded in initHero. getActDps and getActMaxHp take it as their argument,
    /// so it sets both offense and health.
    /// </summary>
    public double baseDps;
    public double addOnDps;
    /// <summary>
    /// Runtime health. loadData replaces the saved value with full health from getActMaxHp. At zero
    /// or below, Update stops combat for this hero.
    /// </summary>
    public double currHp;
    /// <summary>
    /// Whole mana points. Update adds one per regen interval up to getActMaxMana, and useSkill
    /// subtracts the skill cost.
    /// </summary>
    public int currMana;
    /// <summary>
    /// 0 turns autocast off. 1 or 2 names the skill Update casts as soon as that skill's timers are
    /// both exactly zero and mana covers its cost.
    /// </summary>
    public int activeSkillAutocastNum;
    /// <summary>
    /// For both skills, the active timer runs first. The matching cooldown timer is frozen until
    /// the active timer reaches zero. Stat getters read the active timers, often of other heroes,
    /// to switch effects on.
    /// </summary>
    public float activeSkill1ActiveTimer;
    public float activeSkill1CooldownTimer;
    public float activeSkill2ActiveTimer;
    public float activeSkill2CooldownTimer;
    /// <summary>
    /// Trait counters act as exponents or linear terms in the getters: numTraitDps and numTraitHp
    /// multiply by 2.5 per trait, numTraitMana adds 25% mana, numTraitCritChance adds 2.5 points,
    /// numTraitCritDmg adds 100% and numTraitAttSpeed shortens the interval by 0.025.
    /// </summary>
    public int numTraits;
    public int nextTraitLvl;
    public int nextTraitTitle;
    public int numTraitDps;
    public int numTraitHp;
    public int numTraitMana;
    public int numTraitCritChance;
    public int numTraitCritDmg;
    public int numTraitAttSpeed;
    /// <summary>
    /// Each mastery multiplies both DPS and max HP by 100 through Math.Pow(100, numMastery).
    /// </summary>
    public int numMastery;
    public int nextMasteryLvl;
    public int evolveLvl;
    /// <summary>
    /// Multiplier applied by getActDps and getActMaxHp only when it exceeds 1. It starts at 0, so
    /// an unevolved hero is unaffected. evolveHero adds to it.
    /// </summary>
    public float evolveEffect;
    public int evolveCurrExp;
    public int evolveLastExp;
    /// <summary>
    /// Threshold for the next evolve. Start sets it to 1500 when it is 0, and evolveHero moves it
    /// up by a growing step.
    /// </summary>
    public int evolveNextExp;

    public int equipOnTier;
    public int equipLastExp;
    public int equipCurrExp;
    public int equipNextExp;

    /// <summary>
    /// Each equipment slot repeats one pattern of fields. Num, Rarity, Level and RefLvl are stored,
    /// but nothing in this class reads them. Power feeds one or more stat getters. RefNum picks the
    /// reforge category that getReforgeBoosts adds RefAmt into.
    /// </summary>
    public int wepNum;
    public int wepRarity;
    public int wepLevel;
    /// <summary>
    /// Raises DPS by 25% per point, scaled further by badge20Lvl, in getActDps.
    /// </summary>
    public int wepPower;
    public int wepRefLvl;
    public int wepRefNum;
    public float wepRefAmt;

    public int knifeNum;
    public int knifeRarity;
    public int knifeLevel;
    /// <summary>
    /// Raises crit damage by 10% per point in getCritDmg.
    /// </summary>
    public int knifePower;
    public int knifeRefLvl;
    public int knifeRefNum;
    public float knifeRefAmt;

    public int bracersNum;
    public int bracersRarity;
    public int bracersLevel;
    /// <summary>
    /// Adds 0.05 crit-chance points per point in getCritChance.
    /// </summary>
    public int bracersPower;
    public int bracersRefLvl;
    public int bracersRefNum;
    public float bracersRefAmt;

    public int gauntletsNum;
    public int gauntletsRarity;
    public int gauntletsLevel;
    /// <summary>
    /// Shortens the attack-interval factor by 0.0005 per point in getActAttSpeed. For example, 200
    /// power removes 0.1.
    /// </summary>
    public int gauntletsPower;
    public int gauntletsRefLvl;
    public int gauntletsRefNum;
    public float gauntletsRefAmt;

    public int shieldNum;
    public int shieldRarity;
    public int shieldLevel;
    /// <summary>
    /// Raises max HP by 25% per point, scaled by badge20Lvl, in getActMaxHp.
    /// </summary>
    public int shieldPower;
    public int shieldRefLvl;
    public int shieldRefNum;
    public float shieldRefAmt;

    public int cloakNum;
    public int cloakRarity;
    public int cloakLevel;
    /// <summary>
    /// Adds 1% max mana per point in getActMaxMana.
    /// </summary>
    public int cloakPower;
    public int cloakRefLvl;
    public int cloakRefNum;
    public float cloakRefAmt;

    public int bootsNum;
    public int bootsRarity;
    public int bootsLevel;
    /// <summary>
    /// Adds 0.1% movement speed per point in Update.
    /// </summary>
    public int bootsPower;
    public int bootsRefLvl;
    public int bootsRefNum;
    public float bootsRefAmt;

    public int beltNum;
    public int beltRarity;
    public int beltLevel;
    /// <summary>
    /// Used by several getters, depending on type: type 3 skill cooldown, type 2 range and type 1
    /// evasion.
    /// </summary>
    public int beltPower;
    public int beltRefLvl;
    public int beltRefNum;
    public float beltRefAmt;

    public int necklaceNum;
    public int necklaceRarity;
    public int necklaceLevel;
    /// <summary>
    /// Raises cleave chance for type 1 and lowers skill cost for type 3.
    /// </summary>
    public int necklacePower;
    public int necklaceRefLvl;
    public int necklaceRefNum;
    public float necklaceRefAmt;

    public int ringNum;
    public int ringRarity;
    public int ringLevel;
    /// <summary>
    /// Raises the life-steal chance for type 1 and shortens mana regen for type 3.
    /// </summary>
    public int ringPower;
    public int ringRefLvl;
    public int ringRefNum;
    public float ringRefAmt;

    /// <summary>
    /// Auto-attack behaviour in Update. 0 chases the target. 1 chases only targets within 3.5 units
    /// of targetPosition and otherwise walks home. 2 stays put and only retargets. 3 does nothing
    /// while not moving on a click.
    /// </summary>
    public int battleStyle;

    /// <summary>
    /// Set by setClickedAnEnemy. While true, the hero chases its target whatever battleStyle says.
    /// It is cleared when the target comes in range or when a click-to-move runs.
    /// </summary>
    private bool clickedAnEnemy;

    private Animator animator;
    /// <summary>
    /// Derived in loadData as 2 + (2 - baseAttSpeed), so slower-attacking tiers walk faster. Update
    /// scales it by game speed and boots bonuses before each step.
    /// </summary>
    private float movementSpeed;
    private Vector3 lastPosition;
    /// <summary>
    /// Seconds accumulated toward the next attack. It grows only while a target is in range and no
    /// attack animation is pending.
    /// </summary>
    private float attackTimer;
    /// <summary>
    /// When true, Update skips movement and waits for attackAnimTimer to expire, then applies the
    /// hit. The damage lands at the end of this window.
    /// </summary>
    private bool isInAttackAnim;
    private float attackAnimTimer;
    private float stuckTimer;
    /// <summary>
    /// Seconds since the last mana point. It is reset to zero when a point is granted or mana is
    /// already full.
    /// </summary>
    private float manaRegenTimer;
    /// <summary>
    /// Countdown to the next periodic heal for the healing tiers. Start seeds it, and Update
    /// reseeds it to 15–25 seconds after each heal.
    /// </summary>
    private float medicTimer;
    /// <summary>
    /// First child of this GameObject. It carries the Animator, and its children and grandchildren
    /// carry the sprite renderers.
    /// </summary>
    private GameObject actualUnit;

    /// <summary>
    /// Up to nine renderers collected in Start by addSpriteRenderer. updSortLayer moves them
    /// together to one sorting layer.
    /// </summary>
    private SpriteRenderer spriteRender1;
    private SpriteRenderer spriteRender2;
    private SpriteRenderer spriteRender3;
    private SpriteRenderer spriteRender4;
    private SpriteRenderer spriteRender5;
    private SpriteRenderer spriteRender6;
    private SpriteRenderer spriteRender7;
    private SpriteRenderer spriteRender8;
    private SpriteRenderer spriteRender9;

    private void Awake()
    {
    }

    /// <summary>
    /// Serializes the public, non-[NonSerialized] fields of this component to JSON. Runtime-only
    /// state such as targetEnemy, timers held in private fields and renderer references is not
    /// included.
    /// </summary>
    public string saveData()
    {
        return JsonUtility.ToJson(this);
    }

    /// <summary>
    /// Restores a hero from a saveData string, or builds a fresh one when the string is empty. It
    /// then reapplies the per-tier constants and full health. Active heroes are added to
    /// GameManager.activeHeroes, which increments numAliveHeroes. Each active hero is placed in its
    /// formation slot or at its saved position.
    /// </summary>
    public void loadData(string _loadData)
    {
        // An empty save string means the hero has never been saved, so initHero builds level,
        // costs and traits from the tier.
        if(_loadData != string.Empty)
        {
            JsonUtility.FromJsonOverwrite(_loadData, this);
        }
        else
        {
            initHero(false);
        }

        // Base attack interval, max mana and range come from this table on every load, so changing
        // a tier's numbers here affects existing saves as well. Range 1.25 recurs for the
        // close-range tiers.
        if(tier == 1)
        {
            baseAttSpeed = 1.0f;
            baseMaxMana = 10;
            baseRange = 1.25f;
        }
        else if(tier == 2)
        {
            baseAttSpeed = 1.25f;
            baseMaxMana = 10;
            baseRange = 3.75f;
        }
        else if(tier == 3)
        {
            baseAttSpeed = 1.5f;
            baseMaxMana = 20;
            baseRange = 2.75f;
        }
        else if(tier == 4)
        {
            baseAttSpeed = 0.5f;
            baseMaxMana = 12;
            baseRange = 1.25f;
        }
        else if(tier == 5)
        {
            baseAttSpeed = 2.0f;
            baseMaxMana = 24;
            baseRange = 2.8f;
        }
        else if(tier == 6)
        {
            baseAttSpeed = 1.75f;
            baseMaxMana = 12;
            baseRange = 3.8f;
        }
        else if(tier == 7)
        {
            baseAttSpeed = 2.0f;
            baseMaxMana = 14;
            baseRange = 1.25f;
        }
        else if(tier == 8)
        {
            baseAttSpeed = 1.25f;
            baseMaxMana = 16;
            baseRange = 1.25f;
        }
        else if(tier == 9)
        {
            baseAttSpeed = 0.8f;
            baseMaxMana = 14;
            baseRange = 3.85f;
        }
        else if(tier == 10)
        {
            baseAttSpeed = 1.25f;
            baseMaxMana = 16;
            baseRange = 3.9f;
        }
        else if(tier == 11)
        {
            baseAttSpeed = 0.6f;
            baseMaxMana = 18;
            baseRange = 1.25f;
        }
        else if(tier == 12)
        {
            baseAttSpeed = 1.25f;
            baseMaxMana = 28;
            baseRange = 2.85f;
        }
        else if(tier == 13)
        {
            baseAttSpeed = 1.5f;
            baseMaxMana = 32;
            baseRange = 2.9f;
        }
        else if(tier == 14)
        {
            baseAttSpeed = 1.6f;
            baseMaxMana = 18;
            baseRange = 3.95f;
        }
        else if(tier == 15)
        {
            baseAttSpeed = 1.9f;
            baseMaxMana = 36;
            baseRange = 2.95f;
        }
        else if(tier == 16)
        {
            baseAttSpeed = 1.1f;
            baseMaxMana = 20;
            baseRange = 4.0f;
        }
        else if(tier == 17)
        {
            baseAttSpeed = 0.9f;
            baseMaxMana = 20;
            baseRange = 1.25f;
        }
        else if(tier == 18)
        {
            baseAttSpeed = 1.75f;
            baseMaxMana = 40;
            baseRange = 3.0f;
        }
        else if(tier == 19)
        {
            baseAttSpeed = 1.75f;
            baseMaxMana = 22;
            baseRange = 4.05f;
        }
        else if(tier == 20)
        {
            baseAttSpeed = 1.5f;
            baseMaxMana = 44;
            baseRange = 3.05f;
        }
        else if(tier == 21)
        {
            baseAttSpeed = 1.5f;
            baseMaxMana = 22;
            baseRange = 1.25f;
        }
        else if(tier == 22)
        {
            baseAttSpeed = 2.0f;
            baseMaxMana = 48;
            baseRange = 3.1f;
        }
        else if(tier == 23)
        {
            baseAttSpeed = 1.7f;
            baseMaxMana = 24;
            baseRange = 4.1f;
        }
        else if(tier == 24)
        {
            baseAttSpeed = 1.0f;
            baseMaxMana = 26;
            baseRange = 4.15f;
        }
        else if(tier == 25)
        {
            baseAttSpeed = 1.0f;
            baseMaxMana = 24;
            baseRange = 1.25f;
        }
        else if(tier == 26)
        {
            baseAttSpeed = 2.0f;
            baseMaxMana = 26;
            baseRange = 1.25f;
        }
        else if(tier == 27)
        {
            baseAttSpeed = 1.25f;
            baseMaxMana = 52;
            baseRange = 3.15f;
        }
        else if(tier == 28)
        {
            baseAttSpeed = 1.5f;
            baseMaxMana = 28;
            baseRange = 4.2f;
        }
        else if(tier == 29)
        {
            baseAttSpeed = 1.5f;
            baseMaxMana = 28;
            baseRange = 1.25f;
        }
        else if(tier == 30)
        {
            baseAttSpeed = 1.75f;
            baseMaxMana = 56;
            baseRange = 3.2f;
        }
        else if(tier == 31)
        {
            baseAttSpeed = 1.25f;
            baseMaxMana = 30;
            baseRange = 1.25f;
        }
        else if(tier == 32)
        {
            baseAttSpeed = 0.85f;
            baseMaxMana = 30;
            baseRange = 4.25f;
        }
        else if(tier == 33)
        {
            baseAttSpeed = 0.9f;
            baseMaxMana = 32;
            baseRange = 1.25f;
        }
        else if(tier == 34)
        {
            baseAttSpeed = 1f;
            baseMaxMana = 32;
            baseRange = 4.3f;
        }
        else if(tier == 35)
        {
            baseAttSpeed = 1.1f;
            baseMaxMana = 60;
            baseRange = 3.25f;
        }
        else
        {
            // Fallback for tiers outside 1..35, matching tier 1.
            baseAttSpeed = 1.0f;
            baseMaxMana = 10;
            baseRange = 1.25f;
        }

        // Worked values: tier 4 with interval 0.5 gives 2 + 1.5 = 3.5, and tier 5 with interval
        // 2.0 gives 2.0.
        movementSpeed = 2 + (2 - baseAttSpeed);

        // Health is refilled to the current maximum on every load, so the saved currHp value is
        // replaced here.
        currHp = getActMaxHp(baseDps);

        // Without the GameManager.hasV3 flag, the saved position is discarded and the slot
        // position below is used.
        if(GameManager.Instance.hasV3 == false)
        {
            lastPlayPosition = new Vector3(0, 0);
        }

        // Heroes are added in the order loadData runs, and the list count after adding picks the
        // slot. A sixth or later active hero keeps its existing position unless it has a saved
        // one.
        if(isActiveHero)
        {
            GameManager.Instance.activeHeroes.Add(this);
            GameManager.Instance.numAliveHeroes++;

            // Slot layout: the first hero at (0,4), the second and third at x = ±1.5 on y = 5, the
            // fourth and fifth at x = ±1.5 on y = 3.
            int testNum = GameManager.Instance.activeHeroes.Count;

            if(testNum == 1)
            {
                gameObject.transform.position = new Vector3(0.0f, 4.0f);
            }
            else if(testNum == 2)
            {
                gameObject.transform.position = new Vector3(-1.5f, 5.0f);
            }
            else if(testNum == 3)
            {
                gameObject.transform.position = new Vector3(1.5f, 5.0f);
            }
            else if(testNum == 4)
            {
                gameObject.transform.position = new Vector3(-1.5f, 3.0f);
            }
            else if(testNum == 5)
            {
                gameObject.transform.position = new Vector3(1.5f, 3.0f);
            }

            // A non-zero saved position overrides the slot. A hero saved exactly at the origin is
            // therefore placed in its slot.
            if(lastPlayPosition != new Vector3(0, 0))
            {
                gameObject.transform.position = lastPlayPosition;
            }

            // Makes the spawn point the home point for battleStyle 1, so the hero does not walk
            // off at once toward a stale destination.
            targetPosition = gameObject.transform.position;
        }
    }

    /// <summary>
    /// Builds a fresh hero for its tier. Only tier 1 starts active at level 1. baseDps (from 8) and
    /// lvlUpCost (from 25) are compounded once per tier from 2 up to this tier. Traits, mastery and
    /// equipment progress are reset. currHp and currMana are filled from the getters.
    /// </summary>
    public void initHero(bool forPrestige)
    {
        if(tier > 1)
        {
            level = 0;
            isActiveHero = false; 
        }
        else
        {
            level = 1;
            isActiveHero = true;
        }
        baseDps = 8.0;
        lvlUpCost = 25.0;
        // Growth factor for DPS. It starts at 0.57 and rises by 0.00675 for each tier step, so DPS
        // grows a little faster than cost at higher tiers.
        float multDecimal = 0.57f;

        // Trace for tier 3. At i = 2 the multiplier is 8: DPS becomes 8 × (8 × 0.57) = 36.48,
        // rounded to 36, and cost becomes 25 × 8 = 200. At i = 3 the multiplier is 10: DPS becomes
        // 36 × (10 × 0.57675) ≈ 207.6, rounded to 208, and cost becomes 2000.
        for(int i = 2; i <= tier; i++)
        {
            float lvlUpCostMult = 0f;
            float multAmt = 0f;

            switch(i)
            {
                case 2:
                    lvlUpCostMult = 8f;
                    break;
                case 3:
                    lvlUpCostMult = 10f;
                    break;
                case 4:
                    lvlUpCostMult = 12f;
                    break;
                case 5:
                    lvlUpCostMult = 15f;
                    break;
                case 6:
                    lvlUpCostMult = 25f;
                    break;
                case 7:
                    lvlUpCostMult = 50f;
                    break;
                case 8:
                    lvlUpCostMult = 80f;
                    break;
                case 9:
                    lvlUpCostMult = 125f;
                    break;
                case 10:
                    lvlUpCostMult = 200f;
                    break;
                case 11:
                    lvlUpCostMult = 350f;
                    break;
                case 12:
                    lvlUpCostMult = 600f;
                    break;
                case 13:
                    lvlUpCostMult = 1000f;
                    break;
                case 14:
                    lvlUpCostMult = 1750f;
                    break;
                case 15:
                    lvlUpCostMult = 4000f;
                    break;
                case 16:
                    lvlUpCostMult = 7500f;
                    break;
                case 17:
                    lvlUpCostMult = 12500f;
                    break;
                case 18:
                    lvlUpCostMult = 20000f;
                    break;
                case 19:
                    lvlUpCostMult = 35000f;
                    break;
                case 20:
                    lvlUpCostMult = 50000f;
                    break;
                case 21:
                    lvlUpCostMult = 100000f;
                    break;
                case 22:
                    lvlUpCostMult = 250000f;
                    break;
                case 23:
                    lvlUpCostMult = 400000f;
                    break;
                case 24:
                    lvlUpCostMult = 750000f;
                    break;
                case 25:
                    lvlUpCostMult = 1250000f;
                    break;
                case 26:
                    lvlUpCostMult = 2500000f;
                    break;
                case 27:
                    lvlUpCostMult = 5000000f;
                    break;
                case 28:
                    lvlUpCostMult = 10000000f;
                    break;
                case 29:
                    lvlUpCostMult = 25000000f;
                    break;
                case 30:
                    lvlUpCostMult = 50000000f;
                    break;
                case 31:
                    lvlUpCostMult = 100000000f;
                    break;
                case 32:
                    lvlUpCostMult = 5000000000f;
                    break;
                case 33:
                    lvlUpCostMult = 10000000000000f;
                    break;
                default:
                    break;
            }

            // Cases stop at 33 and the default leaves the multiplier at 0. This guard keeps tiers
            // 34 and 35 from multiplying by zero, so they share tier 33's DPS and cost.
            if(i <= 33)
            {
                multAmt = lvlUpCostMult * multDecimal;

                baseDps = baseDps * multAmt;
                // Math.Round with digits uses banker's rounding, so a value ending in exactly .5
                // rounds to the even neighbour.
                baseDps = Math.Round(baseDps, 0);

                lvlUpCost = lvlUpCost * lvlUpCostMult;
                lvlUpCost = Math.Round(lvlUpCost, 0);

                // The float accumulation is approximate; the added step is tiny compared with the
                // rounding to whole numbers above.
                multDecimal += 0.00675f;
            }
        }

        // addOnDps starts equal to the compounded baseDps.
        addOnDps = baseDps;

        numTraits = 0;
        // First trait is offered at level 25, and the first mastery at level 500 below.
        nextTraitLvl = 25;
        // The int overload of Random.Range excludes the upper bound, giving 0–5, one value per
        // case in the getTrait text methods.
        nextTraitTitle = UnityEngine.Random.Range(0, 6);
        numTraitDps = 0;
        numTraitHp = 0;
        numTraitMana = 0;
        numTraitCritChance = 0;
        numTraitCritDmg = 0;
        numTraitAttSpeed = 0;
        numMastery = 0;
        nextMasteryLvl = 500;

        // Equipment progress restarts at tier 1 with 75 experience needed.
        equipOnTier = 1;
        equipLastExp = 0;
        equipCurrExp = 0;
        equipNextExp = 75;

        targetPosition = gameObject.transform.position;

        // When called from loadData, these getters read baseMaxMana and other fields before
        // loadData's tier table has run, so they use whatever values the fields hold at that
        // moment.
        currHp = getActMaxHp(baseDps);
        currMana = getActMaxMana();
    }

    /// <summary>
    /// Unity calls Start once, after the first loadData in the usual load flow. Start assumes child
    /// 0 is the animated unit and creates one health bar and one mana bar pointing back at this
    /// hero. It seeds the heal timer for healing tiers, clears both skills' active and cooldown
    /// timers, and collects the unit's sprite renderers.
    /// </summary>
    void Start()
    {
        actualUnit = gameObject.transform.GetChild(0).gameObject;
        animator = actualUnit.GetComponent<Animator>();

        GameObject heroHpSlider = Instantiate(UIManager.Instance.heroHpSliderPrefab);
        // Passing false keeps the bar's layout values relative to the UI parent instead of
        // preserving its world position.
        heroHpSlider.transform.SetParent(UIManager.Instance.heroBarsParent.transform, false);
        heroHpSlider.GetComponent<HeroHealthBar>().thisHero = this;

        GameObject heroManaSlider = Instantiate(UIManager.Instance.heroManaSliderPrefab);
        heroManaSlider.transform.SetParent(UIManager.Instance.heroBarsParent.transform, false);
        heroManaSlider.GetComponent<HeroManaBar>().thisHero = this;

        // The first four tiers heal all living active heroes. Tiers 15 and 27 heal the living
        // active hero with the lowest health. Both branches in Update share medicTimer.
        if(tier == 3 || tier == 13 || tier == 20 || tier == 30 || tier == 15 || tier == 27)
        {
            medicTimer = UnityEngine.Random.Range(15f, 25f);
        }

        // A zero threshold is treated as unset and given the starting requirement of 1500.
        if(evolveNextExp == 0)
        {
            evolveNextExp = 1500;
        }

        // Saved skill timers are discarded here, so a reloaded hero starts with no skill active
        // and no cooldown pending.
        activeSkill1ActiveTimer = 0.0f;
        activeSkill1CooldownTimer = 0f;
        activeSkill2ActiveTimer = 0.0f;
        activeSkill2CooldownTimer = 0f;

        // Two levels under the unit are searched: each child, then each of its children. Deeper
        // renderers are not collected.
        for(int i = 0; i < actualUnit.transform.childCount; i++)
        {
            GameObject child = actualUnit.transform.GetChild(i).gameObject;
            addSpriteRenderer(child.GetComponent<SpriteRenderer>());

            for(int j = 0; j < child.transform.childCount; j++)
            {
                GameObject child2 = child.transform.GetChild(j).gameObject;
                addSpriteRenderer(child2.GetComponent<SpriteRenderer>());
            }
        }
    }

    /// <summary>
    /// Stores the renderer in the first empty slot of nine. A null argument leaves that slot empty
    /// so the next call can use it. Renderers past the ninth are dropped.
    /// </summary>
    private void addSpriteRenderer(SpriteRenderer spriteRenderer)
    {
        if(spriteRender1 == null)
        {
            spriteRender1 = spriteRenderer;
        }
        else if(spriteRender2 == null)
        {
            spriteRender2 = spriteRenderer;
        }
        else if(spriteRender3 == null)
        {
            spriteRender3 = spriteRenderer;
        }
        else if(spriteRender4 == null)
        {
            spriteRender4 = spriteRenderer;
        }
        else if(spriteRender5 == null)
        {
            spriteRender5 = spriteRenderer;
        }
        else if(spriteRender6 == null)
        {
            spriteRender6 = spriteRenderer;
        }
        else if(spriteRender7 == null)
        {
            spriteRender7 = spriteRenderer;
        }
        else if(spriteRender8 == null)
        {
            spriteRender8 = spriteRenderer;
        }
        else if(spriteRender9 == null)
        {
            spriteRender9 = spriteRenderer;
        }
    }

    /// <summary>
    /// Maps rarity 1–6 to 0, 15, 35, 60, 90 and 125, and any other value to 0.
    /// </summary>
    private int getEquipRarityBonus(int _num)
    {
        if(_num == 1)
        {
            return 0;
        }
        if(_num == 2)
        {
            return 15;
        }
        if(_num == 3)
        {
            return 35;
        }
        if(_num == 4)
        {
            return 60;
        }
        if(_num == 5)
        {
            return 90;
        }
        if(_num == 6)
        {
            return 125;
        }
        return 0;
    }

    /// <summary>
    /// Unity calls this when the mouse is released over the same collider it was pressed on. Before
    /// the tutorial is done it does nothing. Afterwards it selects this hero when the 2D ray hits
    /// no collider and the pointer is not over UI.
    /// </summary>
    private void OnMouseUpAsButton()
    {
        if(GameManager.Instance.doneTutorial == false)
        {
            return;
        }

        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3 cameraPosition = Camera.main.transform.position;
        // Putting the ray origin on the camera's z plane and pointing it along +z makes it pass
        // through the 2D scene at the cursor.
        mousePosition.z = cameraPosition.z;

        Ray ray = new Ray(mousePosition, new Vector3(0, 0, 1));
        RaycastHit2D hit = Physics2D.GetRayIntersection(ray);

        if(!hit && IsPointerOverUIObject() == false)
        {
            Debug.Log("touched hero " + heroName);
            GameManager.Instance.selectedHero = this;
        }
    }

    /// <summary>
    /// Runs the EventSystem's raycasters at the mouse position. Any hit on a UI element counts as
    /// over UI. It needs EventSystem.current to exist.
    /// </summary>
    private bool IsPointerOverUIObject()
    {
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, results);
        return results.Count > 0;
    }

    /// <summary>
    /// Picks the nearest enemy that is in the game area and has health left. The current target is
    /// kept unless a candidate is strictly closer, so callers set targetEnemy to null first to
    /// force a fresh pick. With no eligible enemy and a null target, the target stays null.
    /// </summary>
    private void findClosestEnemy()
    {
        for(int i = 0; i < EnemyManager.Instance.enemyList.Count; i++)
        {
            Enemy testEnemy = EnemyManager.Instance.enemyList[i];

            if(testEnemy.isInGameArea &&
                testEnemy.currHp > 0.0)
            {
                // The first eligible enemy becomes the target when none is held. Later ones
                // replace it only by being nearer, so ties keep the earlier list entry.
                if(targetEnemy == null)
                {
                    targetEnemy = testEnemy;
                }
                else if((testEnemy.transform.position - gameObject.transform.position).magnitude <
                    (targetEnemy.transform.position - gameObject.transform.position).magnitude)
                {
                    targetEnemy = testEnemy;
                }
            }
        }
    }

    /// <summary>
    /// Cancels walking and attacking and makes the current position the new home point. A later
    /// Update has to acquire a target again before attacking.
    /// </summary>
    public void stopHeroAttStuff()
    {
        clickedToMove = false;
        targetEnemy = null;
        targetPosition = gameObject.transform.position;
        isInAttackAnim = false;
        attackAnimTimer = 0f;
        attackTimer = 0f;
    }

    /// <summary>
    /// Applies a hit to this hero, with sound and optional blood and damage-number effects. When
    /// health reaches zero it clamps to 0 and plays the death animation. Outside the two mini games
    /// it resets two pending mission counters. It then decrements numAliveHeroes and calls
    /// allHeroesDied when none are left.
    /// </summary>
    public void takeDamage(double _dmgDealt)
    {
        // Tier 31 takes a quarter of the damage while its first skill is active. For example, 1000
        // becomes 250, and 3 becomes 0.75, which rounds to 1.
        if(tier == 31)
        {
            if(activeSkill1ActiveTimer > 0.0f)
            {
                _dmgDealt = _dmgDealt * 0.25;
                _dmgDealt = Math.Round(_dmgDealt, 0);
            }
        }

        currHp -= _dmgDealt;
        SoundManager.Instance.playHit();

        if(GameManager.Instance.settingsParticleEffects)
        {
            GameObject bloodParticle = Instantiate(UIManager.Instance.particlesBlood);
            bloodParticle.transform.position = gameObject.transform.position + new Vector3(0.0f, 0.5f, 0f);
            bloodParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
            Destroy(bloodParticle, 0.75f);
        }

        if(GameManager.Instance.settingsCombatTexts)
        {
            GameObject dmgTextPopUp = Instantiate(UIManager.Instance.dmgTextPrefab);
            dmgTextPopUp.GetComponent<Text>().color = UIManager.colorOrange;
            // The value is formatted with no decimals before UIManager.convertNumberFormat turns
            // it into display text.
            dmgTextPopUp.GetComponent<Text>().text = "-" + UIManager.Instance.convertNumberFormat(_dmgDealt.ToString("0"));
            dmgTextPopUp.transform.SetParent(UIManager.Instance.dmgTextParent.transform, false);

            Vector3 mobWorldPosition = new Vector3(gameObject.transform.position.x,
                gameObject.transform.position.y + 0.5f, gameObject.transform.position.z);

            // The popup is placed above the hero's world position, 0.5 units higher.
            UtilityMethods.MoveUiElementToWorldPosition(dmgTextPopUp.GetComponent<RectTransform>(), mobWorldPosition);
        }

        if(currHp > 0.0)
        {

        }
        else
        {
            // Clamping to zero keeps health bars and later currHp > 0 checks consistent when the
            // hit overshoots.
            currHp = 0.0;
            // Clearing the target and timers here keeps a half-finished attack from resolving
            // after death.
            stopHeroAttStuff();
            animator.Play("Die");
            SoundManager.Instance.playDeath();


            if(TheUnderground.Instance.playingMiniGame == false &&
                PirateRaid.Instance.playingMiniGame == false)
            {
                // A death outside the mini games resets the progress of these two mission slots
                // when they are at the given numbers and not yet complete. checkMissionStatus then
                // re-evaluates them.
                if(GameManager.Instance.m5Num == 4 &&
                    GameManager.Instance.m5CurrVal < GameManager.Instance.m5NeedVal)
                {
                    GameManager.Instance.m5CurrVal = 0;
                    GameManager.Instance.checkMissionStatus();
                }

                if(GameManager.Instance.q1Num == 1 &&
                    GameManager.Instance.q1CurrVal < GameManager.Instance.q1NeedVal)
                {
                    GameManager.Instance.q1CurrVal = 0;
                    GameManager.Instance.checkMissionStatus();
                }
            }

            // The alive counter is decremented on each call that leaves health at zero or below.
            // allHeroesDied fires once the counter reaches zero or goes negative.
            GameManager.Instance.numAliveHeroes--;
            if(GameManager.Instance.numAliveHeroes <= 0)
            {
                GameManager.Instance.allHeroesDied();
            }
        }
    }

    /// <summary>
    /// Frame order matters. Pauses return first, freezing mana and timers. Mana regen and skill
    /// timers then run even during game over and for inactive heroes. Game over, inactive and dead
    /// heroes return next. Then come autocast, medic heals, and the attack or move logic.
    /// </summary>
    void Update()
    {
        // Any of these pause flags freezes the hero in Idle and skips the rest of the frame,
        // including mana regen and skill timers.
        if(GameManager.Instance.prestigePause ||
            TheUnderground.Instance.loadingMiniGame ||
            PirateRaid.Instance.loadingMiniGame ||
            UIManager.Instance.tutv2Pause)
        {
            if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                animator.Play("Idle");
            }
            
            return;
        }

        // One mana point is granted per regen interval. At the base interval of 30 seconds and 1.2
        // seconds of frame time, the timer reaches 30 after 25 such frames.
        if(currMana < getActMaxMana())
        {
            manaRegenTimer += Time.deltaTime;

            if(manaRegenTimer >= getActManaRegen(false))
            {
                manaRegenTimer = 0f;
                currMana++;
            }
        }
        else
        {
            // Resetting while full makes the first point after spending take a whole interval.
            manaRegenTimer = 0f;
        }

        // skill timers
        if(activeSkill1ActiveTimer > 0f)
        {
            // While the active timer is above zero, the cooldown does not move. Time from cast to
            // ready is duration plus cooldown, for example 15 + 60 = 75 seconds. Timers clamp to
            // exactly 0 because autocast tests for equality with 0.
            activeSkill1ActiveTimer -= Time.deltaTime;
            if(activeSkill1ActiveTimer <= 0f)
            {
                activeSkill1ActiveTimer = 0f;
            }
        }
        else if(activeSkill1CooldownTimer > 0f)
        {
            activeSkill1CooldownTimer -= Time.deltaTime;
            if(activeSkill1CooldownTimer <= 0f)
            {
                activeSkill1CooldownTimer = 0f;
            }
        }

        if(activeSkill2ActiveTimer > 0f)
        {
            activeSkill2ActiveTimer -= Time.deltaTime;
            if(activeSkill2ActiveTimer <= 0f)
            {
                activeSkill2ActiveTimer = 0f;
            }
        }
        else if(activeSkill2CooldownTimer > 0f)
        {
            activeSkill2CooldownTimer -= Time.deltaTime;
            if(activeSkill2CooldownTimer <= 0f)
            {
                activeSkill2CooldownTimer = 0f;
            }
        }

        // skill timers

        if(GameManager.Instance.isGameOver)
        {
            // On game over only a running animation is switched to Idle, so a death or attack
            // animation is left playing.
            if(animator.GetCurrentAnimatorStateInfo(0).IsName("Run"))
            {
                animator.Play("Idle");
            }
            return;
        }

        // Clearing the active timers ends skill effects that getters read from this hero's timers.
        // Cooldowns keep counting. A zero saved position makes loadData use a slot when the hero
        // becomes active again.
        if(isActiveHero == false)
        {
            activeSkill1ActiveTimer = 0f;
            activeSkill2ActiveTimer = 0f;

            lastPlayPosition = new Vector3(0, 0);

            return;
        }
        else if(TheUnderground.Instance.playingMiniGame == false &&
            PirateRaid.Instance.playingMiniGame == false)
        {
            // Outside the mini games the current position is kept as the saved position. During
            // them it keeps the position from before the mini game.
            lastPlayPosition = gameObject.transform.position;
        }

        // A dead hero loses its active skill effects and does nothing else this frame.
        if(currHp <= 0.0)
        {
            activeSkill1ActiveTimer = 0f;
            activeSkill2ActiveTimer = 0f;
            return;
        }

        // At most one skill is cast per frame, and only the configured one. The cast waits until
        // both timers are exactly zero and mana covers getActSkillCost.
        if(activeSkillAutocastNum > 0)
        {
            if(activeSkillAutocastNum == 1 &&
                activeSkill1ActiveTimer == 0f &&
                activeSkill1CooldownTimer == 0f &&
                currMana >= getActSkillCost(1))
            {
                useSkill(1);
            }
            else if(activeSkillAutocastNum == 2 &&
                activeSkill2ActiveTimer == 0f &&
                activeSkill2CooldownTimer == 0f &&
                currMana >= getActSkillCost(2))
            {
                useSkill(2);
            }
        }

        // medic trait
        if(tier == 3 || tier == 13 || tier == 20 || tier == 30)
        {
            // This branch heals all living active heroes, this hero included. The heal is a
            // fraction of each hero's own max HP, capped at that max.
            medicTimer -= Time.deltaTime;

            if(medicTimer <= 0f)
            {
                // Per-tier fractions: 0.10, 0.15, 0.20 and 0.25. For example, a hero with 10 000
                // max HP and 9 000 HP healed by tier 13 gets +1 500 and is capped at 10 000.
                float healAmt = 0f;
                if(tier == 3)
                {
                    healAmt = 0.1f;
                }
                else if(tier == 13)
                {
                    healAmt = 0.15f;
                }
                else if(tier == 20)
                {
                    healAmt = 0.2f;
                }
                else if(tier == 30)
                {
                    healAmt = 0.25f;
                }

                for(int i = 0; i < GameManager.Instance.activeHeroes.Count; i++)
                {
                    Hero testHero = GameManager.Instance.activeHeroes[i];
                    if(testHero.currHp > 0.0)
                    {
                        testHero.currHp += testHero.getActMaxHp(testHero.baseDps) * healAmt;
                        if(testHero.currHp > testHero.getActMaxHp(testHero.baseDps))
                        {
                            testHero.currHp = testHero.getActMaxHp(testHero.baseDps);
                        }

                        if(GameManager.Instance.settingsParticleEffects)
                        {
                            GameObject healParticle = Instantiate(UIManager.Instance.particlesHeal);
                            healParticle.transform.position = testHero.gameObject.transform.position;
                            healParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                            Destroy(healParticle, 1.0f);
                        }
                    }
                }

                // The float overload of Random.Range includes both ends, so the next heal comes 15
                // to 25 seconds later.
                medicTimer = UnityEngine.Random.Range(15f, 25f);
            }
        }

        if(tier == 15 || tier == 27)
        {
            // Shares medicTimer with the all-heroes branch. Start seeds it for these tiers too.
            medicTimer -= Time.deltaTime;

            if(medicTimer <= 0f)
            {
                float healAmt = 0f;
                if(tier == 15)
                {
                    healAmt = 0.5f;
                }
                else if(tier == 27)
                {
                    healAmt = 0.75f;
                }

                Hero lowhpHero = null;

                // The target is the living active hero with the lowest absolute currHp, not the
                // lowest fraction of max. Ties keep the first in activeHeroes.
                for(int i = 0; i < GameManager.Instance.activeHeroes.Count; i++)
                {
                    Hero testHero = GameManager.Instance.activeHeroes[i];
                    if(testHero.currHp > 0.0)
                    {
                        if(lowhpHero == null)
                        {
                            lowhpHero = testHero;
                        }
                        else if(testHero.currHp < lowhpHero.currHp)
                        {
                            lowhpHero = testHero;
                        }
                    }
                }

                // Heals 50% (tier 15) or 75% (tier 27) of the chosen hero's own max HP, capped at
                // that max.
                lowhpHero.currHp += lowhpHero.getActMaxHp(lowhpHero.baseDps) * healAmt;
                if(lowhpHero.currHp > lowhpHero.getActMaxHp(lowhpHero.baseDps))
                {
                    lowhpHero.currHp = lowhpHero.getActMaxHp(lowhpHero.baseDps);
                }

                if(GameManager.Instance.settingsParticleEffects)
                {
                    GameObject healParticle = Instantiate(UIManager.Instance.particlesHeal);
                    healParticle.transform.position = lowhpHero.gameObject.transform.position;
                    healParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                    Destroy(healParticle, 1.0f);
                }

                medicTimer = UnityEngine.Random.Range(15f, 25f);
            }
        }

        // medic trait

        if(isInAttackAnim)
        {
            // The hit is resolved when the attack window ends, not when a projectile arrives. The
            // projectile spawned at attack start is not referenced again in this class.
            attackAnimTimer -= Time.deltaTime;
            if(attackAnimTimer <= 0f)
            {
                attackAnimTimer = 0f;

                // Clearing the flag lets the movement and attack branch run again next frame.
                // attackTimer restarts from 0, so the time between hits is the interval plus this
                // window: 1.0 + 0.35 = 1.35 seconds.
                isInAttackAnim = false;

                // A target that has died or been cleared during the animation is replaced with the
                // nearest live enemy, and the hero returns to Idle.
                if(targetEnemy.currHp > 0.0 &&
                    targetEnemy != null)      //hit whatever current target is
                {
                    double dmgDealt = getActDmg(false);

                    bool isCritical = false;

                    // The int overload gives 0–999, so the roll runs 0.0 to 99.9 in steps of 0.1.
                    // A 1% crit chance succeeds on rolls 0.0–0.9, which is 10 of 1000. A chance of
                    // 100 or more crits on every roll.
                    float critChance = UnityEngine.Random.Range(0, 1000) * 0.1f;
                    if(critChance < getCritChance(false))
                    {
                        isCritical = true;

                        // A crit replaces the normal hit with getCritDmg, which already starts
                        // from double the normal hit.
                        dmgDealt = getCritDmg(false);

                        if(GameManager.Instance.settingsParticleEffects)
                        {
                            GameObject critHitParticle = Instantiate(UIManager.Instance.particlesCritHit);
                            critHitParticle.transform.position = targetEnemy.transform.position + new Vector3(0f, 0.75f, 0f);
                            critHitParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                            Destroy(critHitParticle, 0.75f);
                        }
                        // Achievement 6 counts critical hits. Mission and quest slots with these
                        // numbers count them as well.
                        AchievementManager.Instance.listAch[6].currAmt++;
                        AchievementManager.Instance.checkIfAchComplete(6);
                        if (GameManager.Instance.m2Num == 1)
                        {
                            GameManager.Instance.m2CurrVal += 1;
                            GameManager.Instance.checkMissionStatus();
                        }
                        if (GameManager.Instance.q4Num == 1)
                        {
                            GameManager.Instance.q4CurrVal++;
                            GameManager.Instance.checkQuestStatus();
                        }
                    }

                    // Additive bonus. For example, treeAll7Lvl 5 on a type 1 hero against a boss
                    // plus tech5Lvl 3 gives 1 + 0.10 + 0.06 = 1.16.
                    float boss7Mult = 1f;
                    if(type == 1 && targetEnemy.isBoss == true)
                    {
                        boss7Mult += GameManager.Instance.treeAll7Lvl * 0.02f;
                    }
                    boss7Mult += GameManager.Instance.tech5Lvl * 0.02f;
                    dmgDealt = dmgDealt * boss7Mult;

                    dmgDealt = Math.Round(dmgDealt, 0);

                    // finalDmg is adjusted for the primary target's type. dmgDealt stays
                    // unadjusted so the splash loops can re-apply the type multiplier for each
                    // nearby enemy's own type.
                    double finalDmg = GameManager.Instance.getDmgDealtwTypeMult(dmgDealt, type, targetEnemy.type);

                    // Life-steal chance is in percent. Reforge category 10 is returned unscaled
                    // and ring power adds 0.05 per point for type 1. The float roll runs 0 to 100.
                    float lifeChance = getReforgeBoosts(10);
                    if(type == 1)
                    {
                        lifeChance += ringPower * 0.05f;
                    }

                    float lifeRoll = UnityEngine.Random.Range(0f, 100f);
                    if(lifeRoll < lifeChance)
                    {
                        // Steals 10% of the type-adjusted hit. The roll happens before the miss
                        // check below, so it also applies when the primary hit is evaded.
                        double lifeSteal = finalDmg * 0.10f;
                        lifeSteal = Math.Round(lifeSteal, 0);

                        currHp += lifeSteal;

                        if(currHp > getActMaxHp(baseDps))
                        {
                            currHp = getActMaxHp(baseDps);
                        }
                    }

                    // Cleave chance in percent from several additive sources. For example, a type
                    // 1 hero with 100 necklace power and treeMelee4Lvl 4 gets 5 + 2 = 7%. While
                    // hero35's first skill is active, the +100 makes every hero cleave.
                    float cleaveChance = 0.0f;
                    if(type == 1)
                    {
                        cleaveChance += necklacePower * 0.05f;
                    }
                    cleaveChance += getReforgeBoosts(14);

                    if(GameManager.Instance.commIcon == 9)
                    {
                        cleaveChance += 3f;
                    }

                    if(type == 1)
                    {
                        cleaveChance += GameManager.Instance.treeMelee4Lvl * 0.50f;
                    }

                    // These bonuses depend on the identity of the hero object in HeroManager, not
                    // on tier. They apply to this hero or, for passives, to every hero while the
                    // named hero is active.
                    if(this == HeroManager.Instance.hero8)
                    {
                        if(activeSkill1ActiveTimer > 0.0f)
                        {
                            cleaveChance += 25f;
                        }
                    }
                    if(HeroManager.Instance.hero11.isActiveHero)
                    {
                        if(type == 1)
                        {
                            cleaveChance += 3f;
                        }
                    }
                    if(this == HeroManager.Instance.hero26)
                    {
                        if(activeSkill1ActiveTimer > 0.0f)
                        {
                            cleaveChance += 35f;
                        }
                    }
                    if(HeroManager.Instance.hero29.isActiveHero)
                    {
                        if(type == 1)
                        {
                            cleaveChance += 5f;
                        }
                    }

                    if(HeroManager.Instance.hero35.isActiveHero)
                    {
                        if(type == 3)
                        {
                            cleaveChance += 10f;
                        }
                    }
                    if(HeroManager.Instance.hero35.isActiveHero)
                    {
                        if(HeroManager.Instance.hero35.activeSkill1ActiveTimer > 0.0f)
                        {
                            cleaveChance += 100f;
                        }
                    }

                    // Same 0.0–99.9 roll as crits, so a 7% chance succeeds on 70 of 1000 values.
                    float cleaveRoll = UnityEngine.Random.Range(0, 1000) * 0.1f;
                    if(cleaveRoll < cleaveChance) 
                    {
                        if(GameManager.Instance.settingsParticleEffects)
                        {
                            GameObject cleaveParticle = Instantiate(UIManager.Instance.particlesSplashHit);
                            cleaveParticle.transform.position = targetEnemy.transform.position + new Vector3(0f, 0.5f, 0f);
                            cleaveParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                            Destroy(cleaveParticle, 1.0f);
                        }

                        // Iterating from the end means a removal of the current element during
                        // takeDamage would not skip an entry.
                        for(int i = EnemyManager.Instance.enemyList.Count - 1; i >= 0; i--) // deal cleave damage
                        {
                            Enemy testEnemy = EnemyManager.Instance.enemyList[i];
        
                            // Splash hits live, in-area enemies other than the primary target
                            // within 2 world units of it. Each takes half the damage after its own
                            // type multiplier, and none of these splash hits is a crit.
                            if(testEnemy != targetEnemy && testEnemy.isInGameArea && testEnemy.currHp > 0.0 && testEnemy != null)
                            {
                                if((testEnemy.transform.position - targetEnemy.transform.position).magnitude <= 2.0f)
                                {
                                    double cleaveDmg = GameManager.Instance.getDmgDealtwTypeMult(dmgDealt, type, testEnemy.type);
                                    cleaveDmg = cleaveDmg * 0.50f;
                                    cleaveDmg = Math.Round(cleaveDmg, 0);

                                    testEnemy.takeDamage(cleaveDmg, this, false);
                                }
                            }
                        }

                        // Mission slot 2 at value 3 counts one per triggering attack, not per
                        // enemy hit.
                        if(GameManager.Instance.m2Num == 3)
                        {
                            GameManager.Instance.m2CurrVal += 1;
                            GameManager.Instance.checkMissionStatus();
                        }
                    }
                    else
                    {
                        // spectre class skill (cannot cleave, deal flat bonus dmg to nearby enemies instead)
                        float spectreDmgBonus = 0.0f;
                        // Without a cleave, heroes 7 and 25 deal 5% or 10% splash while their
                        // second skill is active. Since this object can be only one of them, the
                        // values never stack.
                        if(this == HeroManager.Instance.hero7 && activeSkill2ActiveTimer > 0.0f)
                        {
                            spectreDmgBonus = 0.05f;
                        }
                        if(this == HeroManager.Instance.hero25 && activeSkill2ActiveTimer > 0.0f)
                        {
                            spectreDmgBonus = 0.10f;
                        }
                        if(spectreDmgBonus > 0.0f)
                        {
                            if(GameManager.Instance.settingsParticleEffects)
                            {
                                GameObject cleaveParticle = Instantiate(UIManager.Instance.particlesSplashHit);
                                cleaveParticle.transform.position = targetEnemy.transform.position + new Vector3(0f, 0.5f, 0f);
                                cleaveParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                                Destroy(cleaveParticle, 1.0f);
                            }

                            for(int i = EnemyManager.Instance.enemyList.Count - 1; i >= 0; i--) // deal spectre damage
                            {
                                Enemy testEnemy = EnemyManager.Instance.enemyList[i];

                                if(testEnemy != targetEnemy && testEnemy.isInGameArea && testEnemy.currHp > 0.0 && testEnemy != null)
                                {
                                    if((testEnemy.transform.position - targetEnemy.transform.position).magnitude <= 2.0f)
                                    {
                                        double spectreDmg = GameManager.Instance.getDmgDealtwTypeMult(dmgDealt, type, testEnemy.type);
                                        spectreDmg = spectreDmg * spectreDmgBonus;
                                        spectreDmg = Math.Round(spectreDmg, 0);

                                        testEnemy.takeDamage(spectreDmg, this, false);
                                    }
                                }
                            }

                            if(GameManager.Instance.m2Num == 3)
                            {
                                GameManager.Instance.m2CurrVal += 1;
                                GameManager.Instance.checkMissionStatus();
                            }
                        }
                    }

                    // Explosive splash is rolled separately from cleave, so one attack can trigger
                    // both. It uses the same 2-unit radius and half damage. The chance is 0.2% per
                    // tree level; level 10 gives 2%.
                    if((type == 2 && GameManager.Instance.treeRange5Lvl > 0) ||
                        (type == 3 && GameManager.Instance.treeMage5Lvl > 0))
                    {
                        float explosiveChance = 0.0f;
                        if(type == 2)
                        {
                            explosiveChance = GameManager.Instance.treeRange5Lvl * 0.20f;
                        }
                        else if(type == 3)
                        {
                            explosiveChance = GameManager.Instance.treeMage5Lvl * 0.20f;
                        }

                        float explosiveRoll = UnityEngine.Random.Range(0, 1000) * 0.1f;
                        if(explosiveRoll < explosiveChance)
                        {
                            if(GameManager.Instance.settingsParticleEffects)
                            {
                                GameObject explosiveParticle = Instantiate(UIManager.Instance.particlesExplosiveArrow);
                                explosiveParticle.transform.position = targetEnemy.transform.position + new Vector3(0f, 0.5f, 0f);
                                explosiveParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                                Destroy(explosiveParticle, 1.0f);
                            }

                            for(int i = EnemyManager.Instance.enemyList.Count - 1; i >= 0; i--) // deal explosive damage
                            {
                                Enemy testEnemy = EnemyManager.Instance.enemyList[i];

                                if(testEnemy != targetEnemy && testEnemy.isInGameArea && testEnemy.currHp > 0.0 && testEnemy != null)
                                {
                                    if((testEnemy.transform.position - targetEnemy.transform.position).magnitude <= 2.0f)
                                    {
                                        double explosiveDmg = GameManager.Instance.getDmgDealtwTypeMult(dmgDealt, type, testEnemy.type);
                                        explosiveDmg = explosiveDmg * 0.50f;
                                        explosiveDmg = Math.Round(explosiveDmg, 0);

                                        testEnemy.takeDamage(explosiveDmg, this, false);
                                    }
                                }
                            }

                            if(GameManager.Instance.m2Num == 3)
                            {
                                GameManager.Instance.m2CurrVal += 1;
                                GameManager.Instance.checkMissionStatus();
                            }
                        }
                    }

                    // Only the primary hit can miss, and only against type 3 enemies: 3 points, or
                    // 5 for bosses. Splash damage above has already been dealt.
                    int enemyEvasion = 0;
                    if(targetEnemy.type == 3)
                    {
                        if(targetEnemy.isBoss)
                        {
                            enemyEvasion = 5;
                        }
                        else
                        {
                            enemyEvasion = 3;
                        }
                    }

                    // The int overload excludes 101, so rolls run 0–100. An evasion of 3 misses on
                    // 3 of 101 values, about 2.97%.
                    int missRoll = UnityEngine.Random.Range(0, 101);
                    if(missRoll < enemyEvasion)
                    {
                        if(GameManager.Instance.settingsCombatTexts)
                        {
                            GameObject dmgTextPopUp = Instantiate(UIManager.Instance.dmgTextPrefab);
                            dmgTextPopUp.GetComponent<Text>().color = UIManager.colorWhite;
                            dmgTextPopUp.GetComponent<Text>().text = "miss";
                            dmgTextPopUp.transform.SetParent(UIManager.Instance.dmgTextParent.transform, false);

                            Vector3 mobWorldPosition = new Vector3(targetEnemy.transform.position.x,
                                targetEnemy.transform.position.y + 0.5f, targetEnemy.transform.position.z);

                            UtilityMethods.MoveUiElementToWorldPosition(dmgTextPopUp.GetComponent<RectTransform>(), mobWorldPosition);
                        }
                    }
                    else
                    {
                        targetEnemy.takeDamage(finalDmg, this, isCritical);
                    }

                    // Passive life steal from hero5 (2%) and hero18 (4%) applies to all heroes
                    // while those heroes are active. The active-skill versions of hero11 (5%) and
                    // hero29 (10%) apply only to those heroes. All of them stack on the same hit.
                    if(HeroManager.Instance.hero5.isActiveHero)    // lifesteal trait passive
                    {
                        double lifeSteal = finalDmg * 0.02f;
                        lifeSteal = Math.Round(lifeSteal, 0);

                        currHp += lifeSteal;

                        if(currHp > getActMaxHp(baseDps))
                        {
                            currHp = getActMaxHp(baseDps);
                        }
                    }

                    if(this == HeroManager.Instance.hero11)    // lifesteal trait active skill
                    {
                        if(activeSkill1ActiveTimer > 0.0f)
                        {
                            double lifeSteal = finalDmg * 0.05f;
                            lifeSteal = Math.Round(lifeSteal, 0);

                            currHp += lifeSteal;

                            if(currHp > getActMaxHp(baseDps))
                            {
                                currHp = getActMaxHp(baseDps);
                            }
                        }
                    }

                    if(HeroManager.Instance.hero18.isActiveHero)    // toxic trait passive
                    {
                        double lifeSteal = finalDmg * 0.04f;
                        lifeSteal = Math.Round(lifeSteal, 0);

                        currHp += lifeSteal;

                        if(currHp > getActMaxHp(baseDps))
                        {
                            currHp = getActMaxHp(baseDps);
                        }
                    }

                    if(this == HeroManager.Instance.hero29)    // toxic trait active
                    {
                        if(activeSkill1ActiveTimer > 0.0f)
                        {
                            double lifeSteal = finalDmg * 0.10f;
                            lifeSteal = Math.Round(lifeSteal, 0);

                            currHp += lifeSteal;

                            if(currHp > getActMaxHp(baseDps))
                            {
                                currHp = getActMaxHp(baseDps);
                            }
                        }
                    }
                }
                else
                {
                    targetEnemy = null;
                    findClosestEnemy();
                    animator.Play("Idle");
                }
            }
        }
        else    //move towards target if not attacking
        {
            // Movement speed example: base 3 with double speed gives 5.25. With 100 boots power
            // the factor is 1.1, giving about 5.78 units per second.
            float newMoveSpeed = movementSpeed;

            // Double game speed and tournament types 2–4 share one ×1.75 factor, so they do not
            // stack with each other.
            if(GameManager.Instance.settings2xGameSpeed ||
                (GameManager.Instance.tournamentActive && GameManager.Instance.tournamentOnType == 2)||
                (GameManager.Instance.tournamentActive && GameManager.Instance.tournamentOnType == 3)||
                (GameManager.Instance.tournamentActive && GameManager.Instance.tournamentOnType == 4))
            {
                newMoveSpeed = newMoveSpeed * 1.75f;
            }

            if(GameManager.Instance.iapTournBoost && LoginManager.Instance.isConnectedPlayfab)
            {
                newMoveSpeed = newMoveSpeed * 1.6f;         // iap2
            }

            // Boots factor, with additive parts: hero32's first skill +0.20, boots power +0.001
            // per point, badge16 +0.02 per level.
            float bootsMoveMult = 1f;

            if(HeroManager.Instance.hero32.activeSkill1ActiveTimer > 0.0f)
            {
                bootsMoveMult += 0.20f;
            }

            bootsMoveMult += bootsPower * 0.001f;

            if(GameManager.Instance.badge16Lvl > 0)
            {
                bootsMoveMult += GameManager.Instance.badge16Lvl * 0.02f;
            }

            newMoveSpeed = newMoveSpeed * bootsMoveMult;

            if(!clickedToMove) // auto attack
            {
                // The pacifist style skips the rest of the frame: no retargeting, no chasing and
                // no attacking.
                if(battleStyle == 3) // pacifist setting
                {
                    return;
                }

                if(targetEnemy == null)
                {
                    if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                    {
                        animator.Play("Idle");
                    }

                    // With no target, the hero idles and tries to acquire one. The earliest it can
                    // start moving is the next frame.
                    findClosestEnemy();
                }
                else
                {
                    if(targetEnemy.currHp <= 0.0)
                    {
                        targetEnemy = null;
                        findClosestEnemy();
                    }
                    else
                    {
                        // Flipping around the Y axis mirrors the sprite. The hero faces right when
                        // the target is to the right and left otherwise.
                        if(gameObject.transform.position.x < targetEnemy.transform.position.x)
                        {
                            gameObject.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
                        }
                        else
                        {
                            gameObject.transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
                        }

                        // The distance check uses getActRange, so skills or passives that change
                        // range decide whether this frame chases or attacks.
                        if((targetEnemy.transform.position - gameObject.transform.position).magnitude > getActRange(false))     // move towards targetPosition within range
                        {
                            // Chasing re-runs findClosestEnemy each frame, so the hero switches to
                            // any enemy that becomes strictly closer on the way.
                            if(battleStyle == 0 ||
                                clickedAnEnemy == true)
                            {
                                float moveSpeed = newMoveSpeed * Time.deltaTime;
                                gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, targetEnemy.transform.position, moveSpeed);

                                if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Run"))
                                {
                                    animator.Play("Run");
                                }

                                findClosestEnemy();
                            }
                            else if(battleStyle == 1)
                            {
                                // Leash check. The hero chases only while the target is within 3.5
                                // units of the home point. Otherwise it walks home and stops
                                // within 0.35 units.
                                if((targetEnemy.transform.position - targetPosition).magnitude <= 3.5f)
                                {
                                    float moveSpeed = newMoveSpeed * Time.deltaTime;
                                    gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, targetEnemy.transform.position, moveSpeed);

                                    if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Run"))
                                    {
                                        animator.Play("Run");
                                    }

                                    findClosestEnemy();
                                }
                                else
                                {
                                    if((targetPosition - gameObject.transform.position).magnitude > 0.35f)
                                    {
                                        float moveSpeed = newMoveSpeed * Time.deltaTime;
                                        gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, targetPosition, moveSpeed);

                                        if(gameObject.transform.position.x < targetPosition.x)
                                        {
                                            gameObject.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
                                        }
                                        else
                                        {
                                            gameObject.transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
                                        }

                                        if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Run"))
                                        {
                                            animator.Play("Run");
                                        }
                                    }
                                    else
                                    {
                                        if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                                        {
                                            animator.Play("Idle");
                                        }
                                    }

                                    findClosestEnemy();
                                }
                            }
                            else if(battleStyle == 2)
                            {
                                // The stand-still style never moves. It keeps retargeting so that
                                // any enemy that walks into range can be attacked.
                                findClosestEnemy();
                            }
                        }
                        else
                        {
                            // Reaching range ends a forced chase, so battleStyle rules apply again
                            // to later targets.
                            clickedAnEnemy = false;

                            if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                            {
                                animator.Play("Idle");
                            }

                            // Attack interval example: base 1.0, then ×0.625 at double speed,
                            // ×0.675 with the tournament boost and ×0.8 for hero32's skill gives
                            // 0.3375 seconds. These factors come after getActAttSpeed's
                            // 0.25-second floor, so the result can fall below it.
                            float testActAttSpeed = getActAttSpeed(false);

                            if(GameManager.Instance.settings2xGameSpeed ||
                                (GameManager.Instance.tournamentActive && GameManager.Instance.tournamentOnType == 2)||
                                (GameManager.Instance.tournamentActive && GameManager.Instance.tournamentOnType == 3)||
                                (GameManager.Instance.tournamentActive && GameManager.Instance.tournamentOnType == 4))
                            {
                                testActAttSpeed = testActAttSpeed * 0.625f;
                            }

                            if(GameManager.Instance.iapTournBoost && LoginManager.Instance.isConnectedPlayfab)
                            {
                                testActAttSpeed = testActAttSpeed * 0.675f;     // iap2
                            }

                            if(HeroManager.Instance.hero32.activeSkill1ActiveTimer > 0.0f)
                            {
                                testActAttSpeed = testActAttSpeed * 0.80f;
                            }

                            // The timer grows only while in range and idle between attacks.
                            // Leaving range keeps its value, so the first attack after returning
                            // can come early.
                            attackTimer += Time.deltaTime; //actual attacking stuff starts here
                            if(attackTimer >= testActAttSpeed)
                            {
                                attackTimer = 0f;

                                // The int overload excludes 2, giving 0 or 1 for the two attack
                                // animations.
                                int animAtkNum = UnityEngine.Random.Range(0, 2);
                                if(animAtkNum == 0)
                                {
                                    animator.Play("Attack1");
                                }
                                else if(animAtkNum == 1)
                                {
                                    animator.Play("Attack2");
                                }

                                // Type 1 fires a knife projectile only while hero33 is active.
                                // Type 2 uses the range projectile and other types the mage
                                // projectile. The projectile aims at the target's position at this
                                // moment.
                                if(type == 1)
                                {
                                    if(HeroManager.Instance.hero33.isActiveHero)
                                    {
                                        GameObject projectileGameObject = Instantiate(UIManager.Instance.rangeProjectile);
                                        projectileGameObject.transform.position = gameObject.transform.position + new Vector3(0f, 0.5f, 0f);
                                        projectileGameObject.GetComponent<Projectile>().targetPos = targetEnemy.transform.position + new Vector3(0f, 0.5f, 0f);
                                        projectileGameObject.GetComponent<Projectile>().isKnife = true;
                                        projectileGameObject.transform.SetParent(UIManager.Instance.projectileParent.transform);
                                    }
                                }
                                else if(type == 2)
                                {
                                    GameObject projectileGameObject = Instantiate(UIManager.Instance.rangeProjectile);
                                    projectileGameObject.transform.position = gameObject.transform.position + new Vector3(0f, 0.5f, 0f);
                                    projectileGameObject.GetComponent<Projectile>().targetPos = targetEnemy.transform.position + new Vector3(0f, 0.5f, 0f);
                                    projectileGameObject.transform.SetParent(UIManager.Instance.projectileParent.transform);
                                }
                                else
                                {
                                    GameObject projectileGameObject = Instantiate(UIManager.Instance.mageProjectile);
                                    projectileGameObject.transform.position = gameObject.transform.position + new Vector3(0f, 0.5f, 0f);
                                    projectileGameObject.GetComponent<Projectile>().targetPos = targetEnemy.transform.position + new Vector3(0f, 0.5f, 0f);
                                    projectileGameObject.transform.SetParent(UIManager.Instance.projectileParent.transform);
                                }

                                // The hit is delayed 0.35 seconds after the attack starts, unless
                                // the animation is longer than the attack interval.
                                float testAtkAnimTimer = 0.35f;   // total attack animation length

                                attackAnimTimer = testAtkAnimTimer;

                                // When the animation is longer than the interval, the hit delay
                                // and the animation speed are scaled to fit. With an interval of
                                // 0.3 and a length of 0.6, the delay becomes 0.3 / 0.6 × 0.35 =
                                // 0.175 and AnimSpeed becomes 2.
                                if(animator.GetCurrentAnimatorStateInfo(0).length > testActAttSpeed)
                                {
                                    attackAnimTimer = (testActAttSpeed /
                                        animator.GetCurrentAnimatorStateInfo(0).length) * testAtkAnimTimer;

                                    float animSpeed = animator.GetCurrentAnimatorStateInfo(0).length / testActAttSpeed;

                                    animator.SetFloat("AnimSpeed", animSpeed);
                                }
                                else
                                {
                                    animator.SetFloat("AnimSpeed", 1f);
                                }

                                // From the next frame, Update takes the resolution branch instead
                                // of moving, until attackAnimTimer expires.
                                isInAttackAnim = true;
                            }
                        }
                    }
                }
            } // end of auto attack
            else // clicked to move
            {
                // A click-to-move cancels any forced chase. No attacks happen until the hero
                // arrives and auto-attack resumes.
                clickedAnEnemy = false;

                // Arrival tolerance is 0.55 units, wider than the 0.35 used when returning home.
                if((targetPosition - gameObject.transform.position).magnitude > 0.55f)     // move towards targetPosition if clickedToMove (outside enemy range)
                {
                    float moveSpeed = newMoveSpeed * Time.deltaTime;
                    gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, targetPosition, moveSpeed);

                    if(gameObject.transform.position.x < targetPosition.x)
                    {
                        gameObject.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
                    }
                    else
                    {
                        gameObject.transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
                    }

                    if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Run"))
                    {
                        animator.Play("Run");
                    }
                }
                else
                {
                    if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                    {
                        animator.Play("Idle");
                    }

                    clickedToMove = false;  // reached the clicked position to move to
                }
            } // end of clicked to move
        }
    }

    /// <summary>
    /// Forces the next chase to ignore battleStyle until the target is reached.
    /// </summary>
    public void setClickedAnEnemy()
    {
        clickedAnEnemy = true;
    }

    /// <summary>
    /// Icons are stored in tier order starting at index 0, so tier 1 maps to index 0.
    /// </summary>
    public Sprite getHeroIcon()
    {
        int index = tier - 1;
        return UIManager.Instance.heroIcons[index];
    }

    public Sprite getTypeIcon()
    {
        int index = type - 1;
        return UIManager.Instance.typeIcons[index];
    }

    /// <summary>
    /// Max HP starts at 18 times the given DPS seed, and type 1 gets ×1.5. Every further bonus is a
    /// multiplicative stage. Infinity is capped at 1e308 and the result is rounded to a whole
    /// number. With baseDps 36, type 1 and every bonus at 1, the result is 36 × 18 × 1.5 = 972.
    /// </summary>
    public double getActMaxHp(double _baseDps)
    {
        // base max hp
        double actMaxHp = _baseDps * 18.0;

        if(type == 1)
        {
            actMaxHp = actMaxHp * 1.50;
        }
        else if(type == 2)
        {
            actMaxHp = actMaxHp * 1.00;
        }
        else if(type == 3)
        {
            actMaxHp = actMaxHp * 1.00;
        }

        float addOnMult = 1f;

        // Commander bonus is 1% per point, compounded with +25% per badge6 level. For example,
        // bonus 20 with badge6 level 2 gives 1.2 × 1.5 = 1.8.
        addOnMult += GameManager.Instance.commBonus * 0.01f;

        addOnMult = addOnMult * (1f + GameManager.Instance.badge6Lvl * 0.25f);

        actMaxHp = actMaxHp * addOnMult;

        // comm badge
        if(GameManager.Instance.commIcon == 1)
        {
            // Only one commander icon applies, and the HP table differs from the DPS table: icons
            // 4, 6, 9, 11 and 19 give nothing here.
            actMaxHp = actMaxHp * 1.05f;
        }
        else if(GameManager.Instance.commIcon == 2)
        {
            actMaxHp = actMaxHp * 1.20f;
        }
        else if(GameManager.Instance.commIcon == 5)
        {
            actMaxHp = actMaxHp * 1.75f;
        }
        else if(GameManager.Instance.commIcon == 7)
        {
            actMaxHp = actMaxHp * 5.00;
        }
        else if(GameManager.Instance.commIcon == 13)
        {
            actMaxHp = actMaxHp * 15.00;
        }
        else if(GameManager.Instance.commIcon == 14)
        {
            actMaxHp = actMaxHp * 25.00;
        }
        else if(GameManager.Instance.commIcon == 17)
        {
            actMaxHp = actMaxHp * 35.00;
        }
        else if(GameManager.Instance.commIcon == 20)
        {
            actMaxHp = actMaxHp * 75.00;
        }
        else if(GameManager.Instance.commIcon == 21)
        {
            actMaxHp = actMaxHp * 150.00;
        }

        // tourny multiplier
        float tournMult = 1f;

        // Tournament artifact levels add 7.5 per level of artifact 2, plus 12.5 per level of the
        // artifact matching the hero's type.
        tournMult += GameManager.Instance.tournArtLvl2 * 7.5f;

        if(type == 1)
        {
            tournMult += GameManager.Instance.tournArtLvl7 * 12.5f;
        }
        else if(type == 2)
        {
            tournMult += GameManager.Instance.tournArtLvl8 * 12.5f;
        }
        else if(type == 3)
        {
            tournMult += GameManager.Instance.tournArtLvl9 * 12.5f;
        }

        actMaxHp = actMaxHp * tournMult;

        // collection multiplier
        double collectionMult = 1f;

        // Each completed collection multiplies by 10, so 3 collections give ×1000.
        for(int i = 0; i < GameManager.Instance.tournArtCollections; i++)
        {
            collectionMult = collectionMult * 10.00;
        }

        actMaxHp = actMaxHp * collectionMult;

        // hp traits
        actMaxHp = actMaxHp * Mathf.Pow(2.50f, numTraitHp);

        // prestige mastery
        actMaxHp = actMaxHp * Math.Pow(100.00, numMastery);

        // badge20 strengthens the shield bonus by 10% per level. For example, shield power 4 with
        // badge20 level 5 gives 1 + 4 × 0.25 × 1.5 = 2.5.
        float badge20Bonus = 1f + GameManager.Instance.badge20Lvl * 0.10f;

        // equip boosts
        actMaxHp = actMaxHp * (1 + (shieldPower * 0.25f * badge20Bonus));

        // Reforge category 1 is a percentage turned into a factor with a floor of 1. A total of
        // 150 gives ×1.5, while anything up to 100 leaves HP unchanged.
        actMaxHp = actMaxHp * getReforgeBoosts(1);

        // tree stuff
        float treeAddOnMult = 1f;

        // Tree levels add 25% per general level plus a type-specific amount: 75% per level for
        // type 1, 50% for others.
        treeAddOnMult += GameManager.Instance.treeAll2Lvl * 0.25f;

        if(type == 1)
        {
            treeAddOnMult += GameManager.Instance.treeMelee2Lvl * 0.75f;
        }
        else if(type == 2)
        {
            treeAddOnMult += GameManager.Instance.treeRange2Lvl * 0.50f;
        }
        else
        {
            treeAddOnMult += GameManager.Instance.treeMage2Lvl * 0.50f;
        }

        actMaxHp = actMaxHp * treeAddOnMult;

        // aura
        float auraMult = 1f + GameManager.Instance.auraHpLvl * 0.05f;
        actMaxHp = actMaxHp * auraMult;

        float artiaddOnMult = 1f + GameManager.Instance.artifact1Lvl * 0.05f;
        actMaxHp = actMaxHp * artiaddOnMult;

        // tech stuff
        float techAddOnMult = 1f;
        // tech28 raises every per-level tech rate below except the flat 0.50 term. tech2 appears
        // twice, so each tech2 level adds 0.55 plus that raise.
        float techAddOnBonus = GameManager.Instance.tech28Lvl * 0.01f;

        techAddOnMult += GameManager.Instance.tech2Lvl * 0.50f;
        techAddOnMult += GameManager.Instance.tech2Lvl * (0.05f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech7Lvl * (0.10f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech9Lvl * (0.15f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech11Lvl * (0.05f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech12Lvl * (0.07f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech13Lvl * (0.07f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech14Lvl * (0.07f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech16Lvl * (0.05f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech17Lvl * (0.05f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech18Lvl * (0.07f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech20Lvl * (0.07f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech24Lvl * (0.07f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech26Lvl * (0.10f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech28Lvl * (0.05f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech29Lvl * (0.10f + techAddOnBonus);

        actMaxHp = actMaxHp * techAddOnMult;

        // Tiers above 32 count as 33. The tech30 bonus per level is (34 - tier) × 3%: 99% for tier
        // 1, 72% for tier 10 and 3% for tier 33 and up.
        int testHeroTier = tier;

        if(testHeroTier > 32)
        {
            testHeroTier = 33;
        }

        actMaxHp = actMaxHp * (1 + (GameManager.Instance.tech30Lvl * (((34 - testHeroTier) * 3) * 0.01f)));

        // academia multiplier
        actMaxHp = actMaxHp * (1f + AcademiaManager.Instance.listAcademia[1].totalBonus * 0.01f);

        //Boost Multiplier        
        actMaxHp = actMaxHp * ((1f + GameManager.Instance.badge1Lvl * 2.5f));

        // evolveEffect starts at 0, so only values above 1 change HP. After the first evolve it is
        // 2.5, which multiplies HP by 2.5.
        float evolveBoost = 1f;
        if(evolveEffect > evolveBoost)
        {
            evolveBoost = evolveEffect;
        }
        actMaxHp = actMaxHp * evolveBoost;

        // video ad boost
        actMaxHp = actMaxHp * (1f + GameManager.Instance.videoAdBoost * 0.25f);

        // iap bonus stuff
        actMaxHp = actMaxHp * GameManager.Instance.iap3xDpsHpBonus;

        // The two purchase bonus fields are plain factors here, so a value other than 1 scales HP
        // directly.
        actMaxHp = actMaxHp * GameManager.Instance.iap3xComboBonus;

        // The tournament boost multiplies HP by 5, but only while the login manager reports a
        // connection.
        float tournTime = 1f;

        if(GameManager.Instance.iapTournBoost
            && LoginManager.Instance.isConnectedPlayfab)
        {
            tournTime = 5f;     // iap2
        }

        actMaxHp = actMaxHp * tournTime;

        // Positive infinity is capped at 1e308, so later arithmetic and formatting stay finite.
        if(actMaxHp == Double.PositiveInfinity)
        {
            actMaxHp = 1.0E+308;
        }

        actMaxHp = Math.Round(actMaxHp, 0);

        return actMaxHp;
    }

    /// <summary>
    /// Returns seconds between attacks. A factor starts at 1 and is reduced by commander icons,
    /// traits, gauntlets, reforge 4, tech8 and badge16. Passing false adds skill and passive
    /// reductions. The factor is floored at 0.25 before and after multiplying by baseAttSpeed.
    /// Example: 1.5 × (1 - 0.1 - 0.1) = 1.2 seconds.
    /// </summary>
    public float getActAttSpeed(bool bypassSkills)
    {
        // base att speed
        float actAttSpeed = 1f;

        // comm performance
        if(GameManager.Instance.commIcon == 8)
        {
            actAttSpeed = actAttSpeed - 0.03f;
        }
        else if(GameManager.Instance.commIcon == 15)
        {
            actAttSpeed = actAttSpeed - 0.05f;
        }

        // att speed traits
        actAttSpeed = actAttSpeed - numTraitAttSpeed * 0.025f;

        // equip stuff       
        actAttSpeed = actAttSpeed - gauntletsPower * 0.0005f;

        // Reforge category 4 comes back scaled by 0.01, so a total of 10 shortens the factor by
        // 0.1.
        actAttSpeed = actAttSpeed - getReforgeBoosts(4);

        actAttSpeed = actAttSpeed - GameManager.Instance.tech8Lvl * 0.005f;

        actAttSpeed = actAttSpeed - GameManager.Instance.badge16Lvl * 0.02f;

        // Passing true leaves out reductions tied to hero14 and hero28, both their own active
        // skills and their passives for every hero.
        if(!bypassSkills)
        {
            // warrior class skill
            if(this == HeroManager.Instance.hero14)
            {
                if(activeSkill1ActiveTimer > 0.0f)
                {
                    actAttSpeed = actAttSpeed - 0.35f;
                }
            }

            if(HeroManager.Instance.hero14.isActiveHero)
            {
                actAttSpeed = actAttSpeed - 0.03f;
            }

            if(this == HeroManager.Instance.hero28)
            {
                if(activeSkill1ActiveTimer > 0.0f)
                {
                    actAttSpeed = actAttSpeed - 0.50f;
                }
            }

            if(HeroManager.Instance.hero28.isActiveHero)
            {
                actAttSpeed = actAttSpeed - 0.05f;
            }
        }

        // The factor floor of 0.25 caps the speedup at four times the base. The second floor keeps
        // the final interval at 0.25 seconds or more.
        if(actAttSpeed < 0.25f)
        {
            actAttSpeed = 0.25f;
        }

        float finalActAttSpeed = baseAttSpeed * actAttSpeed;

        if(finalActAttSpeed < 0.25f)
        {
            finalActAttSpeed = 0.25f;
        }

        return finalActAttSpeed;
    }

    /// <summary>
    /// Returns damage per second. The DPS seed is scaled by type (×1.5 for type 2) and divided by
    /// the attack interval, then passed through the same kinds of multiplicative stages as max HP,
    /// with their own tables. Infinity is capped and the result rounded. Example: seed 36, type 2,
    /// interval 1.25 gives 43.2 before other bonuses.
    /// </summary>
    public double getActDps(double _baseDps, bool bypassSkills)
    {
        // base dps
        double actDps = _baseDps;

        if(type == 1)
        {
            actDps = actDps * 1.00;
        }
        else if(type == 2)
        {
            actDps = actDps * 1.50;
        }
        else if(type == 3)
        {
            actDps = actDps * 1.00;
        }

        // Dividing by the interval means faster attacks raise DPS. getActDmg multiplies by the
        // same interval again, so per-hit damage barely changes with speed.
        actDps = actDps * (1f / getActAttSpeed(bypassSkills));

        float addOnMult = 1f;

        addOnMult += GameManager.Instance.commBonus * 0.01f;

        addOnMult = addOnMult * (1f + GameManager.Instance.badge6Lvl * 0.25f);

        actDps = actDps * addOnMult;

        // comm badge
        if(GameManager.Instance.commIcon == 1)
        {
            // Commander icon multipliers for damage. Icons 5, 13 and 17 give nothing here.
            actDps = actDps * 1.10f;
        }
        else if(GameManager.Instance.commIcon == 2)
        {
            actDps = actDps * 1.10f;
        }
        else if(GameManager.Instance.commIcon == 4)
        {
            actDps = actDps * 1.50f;
        }
        else if(GameManager.Instance.commIcon == 6)
        {
            actDps = actDps * 2.00;
        }
        else if(GameManager.Instance.commIcon == 7)
        {
            actDps = actDps * 5.00;
        }
        else if(GameManager.Instance.commIcon == 9)
        {
            actDps = actDps * 7.50;
        }
        else if(GameManager.Instance.commIcon == 11)
        {
            actDps = actDps * 10.00;
        }
        else if(GameManager.Instance.commIcon == 14)
        {
            actDps = actDps * 25.00;
        }
        else if(GameManager.Instance.commIcon == 19)
        {
            actDps = actDps * 45.00;
        }
        else if(GameManager.Instance.commIcon == 20)
        {
            actDps = actDps * 75.00;
        }
        else if(GameManager.Instance.commIcon == 21)
        {
            actDps = actDps * 150.00;
        }

        // tourny multiplier
        float tournMult = 1f;

        // Uses tournament artifact 1 for the general term, where HP uses artifact 2; the type
        // artifacts 7–9 are shared.
        tournMult += GameManager.Instance.tournArtLvl1 * 7.5f;

        if(type == 1)
        {
            tournMult += GameManager.Instance.tournArtLvl7 * 12.5f;
        }
        else if(type == 2)
        {
            tournMult += GameManager.Instance.tournArtLvl8 * 12.5f;
        }
        else if(type == 3)
        {
            tournMult += GameManager.Instance.tournArtLvl9 * 12.5f;
        }

        actDps = actDps * tournMult;

        // collection multiplier
        double collectionMult = 1f;

        for(int i = 0; i < GameManager.Instance.tournArtCollections; i++)
        {
            collectionMult = collectionMult * 10.00;
        }

        actDps = actDps * collectionMult;

        // dps traits
        actDps = actDps * Mathf.Pow(2.50f, numTraitDps);

        // prestige mastery
        actDps = actDps * Math.Pow(100.00, numMastery);

        float badge20Bonus = 1f + GameManager.Instance.badge20Lvl * 0.10f;

        // equip boosts
        actDps = actDps * (1 + (wepPower * 0.25f * badge20Bonus));

        // Reforge category 0 works like HP's category 1: a percentage factor with a floor of 1.
        actDps = actDps * getReforgeBoosts(0);

        // tree stuff
        float treeAddOnMult = 1f;

        // Type 2 gets 75% per tree level and the others 50%, the reverse of the HP tree.
        treeAddOnMult += GameManager.Instance.treeAll1Lvl * 0.25f;

        if(type == 1)
        {
            treeAddOnMult += GameManager.Instance.treeMelee1Lvl * 0.5f;
        }
        else if(type == 2)
        {
            treeAddOnMult += GameManager.Instance.treeRange1Lvl * 0.75f;
        }
        else
        {
            treeAddOnMult += GameManager.Instance.treeMage1Lvl * 0.50f;
        }

        actDps = actDps * treeAddOnMult;

        // aura
        float auraMult = 1f + (GameManager.Instance.auraDmgLvl * 0.05f);
        actDps = actDps * auraMult;

        float artiaddOnMult = 1f + GameManager.Instance.artifact1Lvl * 0.05f;
        actDps = actDps * artiaddOnMult;

        // tech stuff
        float techAddOnMult = 1f;
        // tech27 raises the per-level tech rates. tech1 counts twice and tech30 appears here as
        // well as in the tier-based term below, so tech30 raises DPS twice.
        float techAddOnBonus = GameManager.Instance.tech27Lvl * 0.01f;

        techAddOnMult += GameManager.Instance.tech1Lvl * 0.50f;
        techAddOnMult += GameManager.Instance.tech1Lvl * (0.05f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech3Lvl * (0.05f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech4Lvl * (0.07f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech5Lvl * (0.07f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech6Lvl * (0.10f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech8Lvl * (0.07f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech10Lvl * (0.07f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech15Lvl * (0.07f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech19Lvl * (0.05f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech21Lvl * (0.10f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech22Lvl * (0.07f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech23Lvl * (0.07f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech25Lvl * (0.10f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech27Lvl * (0.05f + techAddOnBonus);
        techAddOnMult += GameManager.Instance.tech30Lvl * (0.10f + techAddOnBonus);

        actDps = actDps * techAddOnMult;

        int testHeroTier = tier;

        if(testHeroTier > 32)
        {
            testHeroTier = 33;
        }

        // Same tier-scaled tech30 factor as in getActMaxHp.
        actDps = actDps * (1 + (GameManager.Instance.tech30Lvl * (((34 - testHeroTier) * 3) * 0.01f)));

        // academia multiplier
        actDps = actDps * (1f + AcademiaManager.Instance.listAcademia[0].totalBonus * 0.01f);

        //Boost Multiplier        
        actDps = actDps * ((1f + GameManager.Instance.badge1Lvl * 2.5f));

        // Evolve effect applies only above 1, as for HP.
        float evolveBoost = 1f;
        if(evolveEffect > evolveBoost)
        {
            evolveBoost = evolveEffect;
        }
        actDps = actDps * evolveBoost;

        // video ad boost
        actDps = actDps * (1f + GameManager.Instance.videoAdBoost * 0.25f);

        // iap bonus stuff
        actDps = actDps * GameManager.Instance.iap3xDpsHpBonus;

        actDps = actDps * GameManager.Instance.iap3xComboBonus;

        float tournTime = 1f;

        if(GameManager.Instance.iapTournBoost
            && LoginManager.Instance.isConnectedPlayfab)
        {
            tournTime = 5f;     // iap2
        }

        actDps = actDps * tournTime;

        // Positive infinity is capped at 1e308.
        if(actDps == Double.PositiveInfinity)
        {
            actDps = 1.0E+308;
        }

        actDps = Math.Round(actDps, 0);

        return actDps;
    }

    /// <summary>
    /// Damage of one normal hit. DPS times the attack interval undoes the division in getActDps,
    /// and the result is scaled by an additive bonus from active skills and passives. Example: with
    /// hero2 active and hero5's first skill running, the bonus is 1 + 0.03 + 0.50 = 1.53.
    /// </summary>
    public double getActDmg(bool bypassSkills)
    {
        float bonusDmgPerHero = 1f;

        // Passing true skips the per-hero bonuses, and the same flag goes on to getActDps and
        // getActAttSpeed.
        if(!bypassSkills)
        {
            if(HeroManager.Instance.hero2.isActiveHero)
            {
                bonusDmgPerHero = bonusDmgPerHero + 0.03f;
            }
            if(HeroManager.Instance.hero5.activeSkill1ActiveTimer > 0.0f)
            {
                bonusDmgPerHero = bonusDmgPerHero + 0.50f;
            }
            if(this == HeroManager.Instance.hero6)
            {
                if(activeSkill1ActiveTimer > 0.0f)
                {
                    bonusDmgPerHero = bonusDmgPerHero + 1.00f;
                }
            }
            if(HeroManager.Instance.hero16.isActiveHero)
            {
                bonusDmgPerHero = bonusDmgPerHero + 0.05f;
            }
            if(this == HeroManager.Instance.hero19)
            {
                if(activeSkill1ActiveTimer > 0.0f)
                {
                    bonusDmgPerHero = bonusDmgPerHero + 1.50f;
                }
            }
            if(HeroManager.Instance.hero20.activeSkill1ActiveTimer > 0.0f)
            {
                bonusDmgPerHero = bonusDmgPerHero + 0.75f;
            }
            // hero34's first skill adds 15, so damage becomes sixteen times the base while it
            // runs, before the other bonuses.
            if(HeroManager.Instance.hero34.activeSkill1ActiveTimer > 0.0f)
            {
                bonusDmgPerHero = bonusDmgPerHero + 15f;
            }
        }

        // Infinity is checked after the product because DPS is already capped at 1e308 and the
        // bonus can push it past that.
        double finalActDmg = getActDps(baseDps, bypassSkills) * getActAttSpeed(bypassSkills) * bonusDmgPerHero;

        if(finalActDmg == Double.PositiveInfinity)
        {
            finalActDmg = 1.0E+308;
        }

        finalActDmg = Math.Round(finalActDmg, 0);

        return finalActDmg;
    }

    /// <summary>
    /// Returns crit chance in percent, starting at 1, with no upper clamp. Update compares it with
    /// a 0.0–99.9 roll, so 100 or more crits on every roll. Example: 4 traits and 20 bracers power
    /// give 1 + 10 + 1 = 12%.
    /// </summary>
    public float getCritChance(bool bypassSkills)
    {
        float actCritChance = 1f;

        // comm performance
        if(GameManager.Instance.commIcon == 4)
        {
            actCritChance = actCritChance + 2f;
        }
        else if(GameManager.Instance.commIcon == 11)
        {
            actCritChance = actCritChance + 3f;
        }
        else if(GameManager.Instance.commIcon == 19)
        {
            actCritChance = actCritChance + 5f;
        }

        actCritChance = actCritChance + numTraitCritChance * 2.5f;

        actCritChance = actCritChance + bracersPower * 0.05f;

        // Reforge category 3 is returned unscaled, so its total adds directly as percentage
        // points.
        actCritChance = actCritChance + getReforgeBoosts(3);

        if(type == 2)
        {
            actCritChance = actCritChance + GameManager.Instance.treeRange3Lvl * 0.5f;
        }

        // tech4 adds half a point per level to every hero.
        actCritChance = actCritChance + GameManager.Instance.tech4Lvl * 0.5f;

        if(!bypassSkills)
        {
            if(HeroManager.Instance.hero7.isActiveHero)
            {
                actCritChance = actCritChance + 3f;
            }
            if(this == HeroManager.Instance.hero10)
            {
                if(activeSkill1ActiveTimer > 0.0f)
                {
                    actCritChance = actCritChance + 25f;
                }
            }
            if(this == HeroManager.Instance.hero14)
            {
                if(activeSkill2ActiveTimer > 0.0f)
                {
                    // Some hero skills here add 100 points for their owner, which makes every hit
                    // a crit while they run.
                    actCritChance = actCritChance + 100f;
                }
            }
            if(HeroManager.Instance.hero15.activeSkill1ActiveTimer > 0.0f)
            {
                actCritChance = actCritChance + 10f;
            }
            if(this == HeroManager.Instance.hero24)
            {
                if(activeSkill1ActiveTimer > 0.0f)
                {
                    actCritChance = actCritChance + 35f;
                }
            }
            if(HeroManager.Instance.hero25.isActiveHero)
            {
                actCritChance = actCritChance + 5f;
            }
            if(this == HeroManager.Instance.hero28)
            {
                if(activeSkill2ActiveTimer > 0.0f)
                {
                    actCritChance = actCritChance + 100f;
                }
            }
            if(HeroManager.Instance.hero30.activeSkill1ActiveTimer > 0.0f)
            {
                actCritChance = actCritChance + 15f;
            }
            if(HeroManager.Instance.hero34.activeSkill2ActiveTimer > 0.0f)
            {
                actCritChance = actCritChance + 50f;
            }
        }

        return actCritChance;
    }

    /// <summary>
    /// Crit damage starts at twice getActDmg and is multiplied by additive-per-source factors.
    /// Example: normal hit 1000, one crit-damage trait and knife power 10 gives 2000 × 2 × 2 = 8000
    /// before other bonuses.
    /// </summary>
    public double getCritDmg(bool bypassSkills)
    {
        double actCritDmg = getActDmg(bypassSkills) * 2.0;

        // Tournament artifact 3 adds 300% per level.
        actCritDmg = actCritDmg * (1f + GameManager.Instance.tournArtLvl3 * 3f);

        actCritDmg = actCritDmg * (1f + numTraitCritDmg * 1.00f);

        actCritDmg = actCritDmg * (1f + knifePower * 0.1f);

        // Reforge category 2 is a percentage factor with a floor of 1, like the DPS and HP
        // categories.
        actCritDmg = actCritDmg * getReforgeBoosts(2);
        actCritDmg = actCritDmg * (1f + GameManager.Instance.treeAll5Lvl * 0.1f);

        actCritDmg = actCritDmg * (1f + GameManager.Instance.tech3Lvl * 0.10f);

        // academia multiplier
        actCritDmg = actCritDmg * (1f + AcademiaManager.Instance.listAcademia[2].totalBonus * 0.01f);

        // Skill-based crit multipliers are summed into one factor. For example, hero4 active plus
        // hero13's skill gives 1 + 0.10 + 0.75 = 1.85.
        if(!bypassSkills)
        {
            float critMultBonusPerHero = 1f;

            if(HeroManager.Instance.hero4.isActiveHero)
            {
                critMultBonusPerHero = critMultBonusPerHero + 0.10f;
            }
            if(this == HeroManager.Instance.hero9)
            {
                if(activeSkill1ActiveTimer > 0.0f)
                {
                    critMultBonusPerHero = critMultBonusPerHero + 2.00f;
                }
            }
            if(HeroManager.Instance.hero13.activeSkill1ActiveTimer > 0.0f)
            {
                critMultBonusPerHero = critMultBonusPerHero + 0.75f;
            }
            if(HeroManager.Instance.hero21.isActiveHero)
            {
                critMultBonusPerHero = critMultBonusPerHero + 0.20f;
            }
            if(this == HeroManager.Instance.hero23)
            {
                if(activeSkill1ActiveTimer > 0.0f)
                {
                    critMultBonusPerHero = critMultBonusPerHero + 3.00f;
                }
            }
            if(HeroManager.Instance.hero27.activeSkill1ActiveTimer > 0.0f)
            {
                critMultBonusPerHero = critMultBonusPerHero + 1.00f;
            }

            actCritDmg = actCritDmg * critMultBonusPerHero;
        }

        // Positive infinity is capped at 1e308 before rounding.
        if(actCritDmg == Double.PositiveInfinity)
        {
            actCritDmg = 1.0E+308;
        }

        actCritDmg = Math.Round(actCritDmg, 0);

        return actCritDmg;
    }

    /// <summary>
    /// Max mana is baseMaxMana times 1 plus traits (25% each), cloak (1% per point), reforge 9
    /// (scaled by 0.01) and tech11 (1% per level), truncated to an int. Example: base 16 with 2
    /// traits gives 16 × 1.5 = 24.
    /// </summary>
    public int getActMaxMana()
    {
        float actMaxMana = 1f;

        actMaxMana += numTraitMana * 0.25f;

        actMaxMana += cloakPower * 0.01f;

        actMaxMana += getReforgeBoosts(9);

        actMaxMana += GameManager.Instance.tech11Lvl * 0.01f;

        if(tier == 16)
        {
            // This getter writes the field as well as reading it, forcing tier 16's base back to
            // 20 on every call.
            baseMaxMana = 20;
        }

        float finalActMaxMana = baseMaxMana * actMaxMana;

        // The cast to int drops the fraction, so 16 × 1.26 = 20.16 becomes 20.
        int retVal = (int)finalActMaxMana;

        return retVal;
    }

    /// <summary>
    /// Returns seconds per mana point. A factor starts at 1 and is reduced by ring power (type 3),
    /// reforge 8, the mage tree, tech13 and hero12/hero22 passives. It is floored at 0.10,
    /// multiplied by 30 and floored at 5 seconds. Example: a factor of 0.4 gives 12 seconds.
    /// </summary>
    public float getActManaRegen(bool bypassSkills)
    {
        float actManaRegen = 1f;

        if(type == 3)
        {
            actManaRegen = actManaRegen - ringPower * 0.001f;
        }

        actManaRegen = actManaRegen - getReforgeBoosts(8);

        if(type == 3)
        {
            actManaRegen = actManaRegen - GameManager.Instance.treeMage3Lvl * 0.005f;
        }

        actManaRegen = actManaRegen - GameManager.Instance.tech13Lvl * 0.01f;

        if(!bypassSkills)
        {
            if(HeroManager.Instance.hero12.isActiveHero)
            {
                actManaRegen = actManaRegen - 0.25f;
            }
            if(HeroManager.Instance.hero22.isActiveHero)
            {
                actManaRegen = actManaRegen - 0.35f;
            }
        }

        // 30 × 0.10 is 3, below the 5-second floor, so in practice the interval never goes under 5
        // seconds.
        if(actManaRegen < 0.10f)
        {
            actManaRegen = 0.10f;
        }

        float reRegenTimer = 30f * actManaRegen;

        if(reRegenTimer < 5.0f)
        {
            reRegenTimer = 5.0f;
        }

        return reRegenTimer;
    }

    /// <summary>
    /// Mana cost is the tier's base cost times a factor reduced by necklace power (type 3), reforge
    /// 15 and tech14. The factor is floored at 0.25, the result truncated and raised to 1 or more.
    /// Example: base 12 with a factor of 0.7 gives 8.4, which becomes 8.
    /// </summary>
    public int getActSkillCost(int skillNum)
    {
        float actSkillCost = 1f;

        // For skill numbers other than 1 or 2, getSkillNums returns 0, so the cost becomes the
        // minimum of 1.
        float initSkillCost = getSkillNums(skillNum, 1);

        if(type == 3)
        {
            actSkillCost = actSkillCost - necklacePower * 0.001f;
        }

        actSkillCost = actSkillCost - getReforgeBoosts(15);

        actSkillCost = actSkillCost - GameManager.Instance.tech14Lvl * 0.01f;

        if(actSkillCost < 0.25f)
        {
            actSkillCost = 0.25f;
        }

        float finalActSkillCost = initSkillCost * actSkillCost;

        int finalActSkillCostInt = (int)finalActSkillCost;

        if(finalActSkillCostInt < 1)
        {
            finalActSkillCostInt = 1;
        }

        return finalActSkillCostInt;
    }

    /// <summary>
    /// Cooldown in seconds: 60 times a factor reduced by belt power and the mage tree (type 3),
    /// reforge 11 and tech12, floored at 0.15. That floor makes 9 seconds the effective minimum, so
    /// the later 5-second floor does not come into play. Example: a factor of 0.8 gives 48 seconds.
    /// </summary>
    public float getActSkillCooldown()
    {
        float actCooldown = 1f;

        if(type == 3)
        {
            actCooldown = actCooldown - beltPower * 0.001f;
        }
        actCooldown = actCooldown - getReforgeBoosts(11);
        actCooldown = actCooldown - GameManager.Instance.tech12Lvl * 0.01f;
        if(type == 3)
        {
            actCooldown = actCooldown - GameManager.Instance.treeMage4Lvl * 0.005f;
        }
        if(actCooldown < 0.15f)
        {
            actCooldown = 0.15f;
        }

        float finalActCooldown = 60f * actCooldown;
        if(finalActCooldown < 5.0f)
        {
            finalActCooldown = 5.0f;
        }

        return finalActCooldown;
    }

    /// <summary>
    /// Range multiplies baseRange by 1 plus belt power × 0.002 (type 2) and tech10 × 0.01 (types 2
    /// and 3). Example: base 3.75 with 100 belt power gives 4.5.
    /// </summary>
    public float getActRange(bool bypassSkills)
    {
        float actRange = 1f;

        if(type == 2)
        {
            actRange = actRange + beltPower * 0.002f;
        }

        if(type == 2 || type == 3)
        {
            actRange = actRange + GameManager.Instance.tech10Lvl * 0.01f;
        }

        float finalActRange = baseRange * actRange;

        if(!bypassSkills)
        {
            // While hero33 is active, a type 1 hero's range is set to exactly 4.5, replacing the
            // computed value.
            if(HeroManager.Instance.hero33.isActiveHero)
            {
                // min range check
                if(type == 1)
                {
                    finalActRange = 4.5f;
                }
            }
        }

        return finalActRange;
    }

    /// <summary>
    /// Returns evasion in percent with no clamp. Sources are added from commander icons, belt and
    /// the melee tree for type 1, reforge 13, one point per tech9 level and skill effects. No
    /// method in this class reads it.
    /// </summary>
    public float getEvasionChance(bool bypassSkills)
    {
        float actEva = 0f;

        // comm performance
        if(GameManager.Instance.commIcon == 5)
        {
            actEva = actEva + 2f;
        }
        else if(GameManager.Instance.commIcon == 13)
        {
            actEva = actEva + 3f;
        }
        else if(GameManager.Instance.commIcon == 17)
        {
            actEva = actEva + 5f;
        }

        if(type == 1) // melee
        {
            actEva = actEva + beltPower * 0.05f;
        }

        actEva = actEva + getReforgeBoosts(13);

        if(type == 1)
        {
            actEva = actEva + GameManager.Instance.treeMelee3Lvl * 0.5f;
        }

        actEva = actEva + GameManager.Instance.tech9Lvl;

        if(!bypassSkills)
        {
            if(this == HeroManager.Instance.hero7)    // cloaked skill
            {
                if(activeSkill1ActiveTimer > 0.0f)
                {
                    actEva = actEva + 25f;
                }
            }
            if(HeroManager.Instance.hero8.isActiveHero)    // evasive trait
            {
                actEva = actEva + 3f;
            }
            if(this == HeroManager.Instance.hero25)    // nimble class skill
            {
                if(activeSkill1ActiveTimer > 0.0f)
                {
                    actEva = actEva + 35f;
                }
            }
            if(HeroManager.Instance.hero26.isActiveHero)    // nimble trait
            {
                actEva = actEva + 5f;
            }
            if(HeroManager.Instance.hero34.activeSkill2ActiveTimer > 0.0f)
            {
                actEva = actEva + 50f;
            }
        }

        return actEva;
    }

    /// <summary>
    /// Each evolve adds 2.5 + 0.5 × (level − 1) to evolveEffect: 2.5, then 3.0, so the total
    /// becomes 2.5 then 5.5. The next threshold grows by (level + 1) × (1500 + level × 25): from
    /// 1500 to 4550, then to 9200.
    /// </summary>
    public void evolveHero()
    {
        evolveLvl++;

        float effectAmt = 2.50f;

        for(int i = 1; i < evolveLvl; i++)
        {
            effectAmt = effectAmt + 0.50f;
        }

        evolveEffect = evolveEffect + effectAmt;

        // The reached threshold is kept as the progress-bar baseline before the next one is
        // computed.
        evolveLastExp = evolveNextExp;
        evolveNextExp = evolveNextExp + ((evolveLvl + 1) * (1500 + (evolveLvl * 25)));

        // The notification gets this evolve's increment as a whole percentage, for example 250 for
        // the first evolve.
        NotificationsMenu.Instance.createNotif(8, heroName, string.Empty, string.Empty, evolveLvl,
            string.Empty, (int)(effectAmt * 100f));
    }

    /// <summary>
    /// nextTraitTitle (0–5) selects one of six localized texts; any other value gives an empty
    /// string. The three description methods below share this mapping and differ only in layout.
    /// The shown percentages are display text; the real effects are in the stat getters.
    /// </summary>
    public string getTraitDesc()
    {
        string traitText = string.Empty;

        switch(nextTraitTitle)
        {
            case 0:
                traitText = "恶 毒 ： +250% DPS";
                break;
            case 1:
                traitText = "强 健 ： +250% HP";
                break;
            case 2:
                traitText = "教 养 ： +25% 法 力 ";
                break;
            case 3:
                traitText = "精 度 ： +2.5% 暴 击 几 率 ";
                break;
            case 4:
                traitText = "有 力 ： +100% 暴 击 伤 害 ";
                break;
            case 5:
                traitText = "敏 捷 ： +2.5% 攻 速 ";
                break;
            default:
                break;
        }

        return traitText;
    }

    /// <summary>
    /// Same six-way mapping as getTraitDesc, returning only the name part.
    /// </summary>
    public string getTraitTitle()
    {
        string traitText = string.Empty;

        switch(nextTraitTitle)
        {
            case 0:
                traitText = "恶 毒 ";
                break;
            case 1:
                traitText = "强 健 ";
                break;
            case 2:
                traitText = "教 养 ";
                break;
            case 3:
                traitText = "精 度 ";
                break;
            case 4:
                traitText = "有 力 ";
                break;
            case 5:
                traitText = "敏 捷 ";
                break;
            default:
                break;
        }

        return traitText;
    }

    /// <summary>
    /// Same mapping, with the stat and the amount on separate lines.
    /// </summary>
    public string getTraitDesc2()
    {
        string traitTitle = string.Empty;

        switch(nextTraitTitle)
        {
            case 0:
                traitTitle = "DPS\n+250%";
                break;
            case 1:
                traitTitle = "最 大 HP\n+250%";
                break;
            case 2:
                traitTitle = "最 大 法 力 \n+25%";
                break;
            case 3:
                traitTitle = "暴 击 几 率 \n+2.5%";
                break;
            case 4:
                traitTitle = "暴 击 伤 害 \n+100%";
                break;
            case 5:
                traitTitle = "攻 速 \n+2.5%";
                break;
            default:
                break;
        }

        return traitTitle;
    }

    /// <summary>
    /// Same mapping, with the stat and the amount on one line.
    /// </summary>
    public string getTraitDesc3()
    {
        string traitTitle = string.Empty;

        switch(nextTraitTitle)
        {
            case 0:
                traitTitle = "DPS: +250%";
                break;
            case 1:
                traitTitle = "最 大 HP： +250%";
                break;
            case 2:
                traitTitle = "最 大 法 力 ： +25%";
                break;
            case 3:
                traitTitle = "暴 击 几 率 ： +2.5%";
                break;
            case 4:
                traitTitle = "暴 击 伤 害 ： +100%";
                break;
            case 5:
                traitTitle = "攻 速 ： +2.5%";
                break;
            default:
                break;
        }

        return traitTitle;
    }

    /// <summary>
    /// Sums the reforge amounts of every equipment slot whose reforge number equals refNum, so one
    /// category can stack from several slots. Categories 0–2 return a multiplier: percent × 0.01
    /// with a floor of 1. Categories 4–6, 8, 9, 11 and 15 return a fraction (× 0.01). Categories 3,
    /// 7, 10 and 12–14 return the raw sum.
    /// </summary>
    public float getReforgeBoosts(int refNum)
    {
        float retVal = 0f;

        if(wepRefNum == refNum)
        {
            retVal += wepRefAmt;
        }
        if(knifeRefNum == refNum)
        {
            retVal += knifeRefAmt;
        }
        if(bracersRefNum == refNum)
        {
            retVal += bracersRefAmt;
        }
        if(gauntletsRefNum == refNum)
        {
            retVal += gauntletsRefAmt;
        }
        if(shieldRefNum == refNum)
        {
            retVal += shieldRefAmt;
        }
        if(cloakRefNum == refNum)
        {
            retVal += cloakRefAmt;
        }
        if(bootsRefNum == refNum)
        {
            retVal += bootsRefAmt;
        }
        if(beltRefNum == refNum)
        {
            retVal += beltRefAmt;
        }
        if(necklaceRefNum == refNum)
        {
            retVal += necklaceRefAmt;
        }
        if(ringRefNum == refNum)
        {
            retVal += ringRefAmt;
        }

        switch(refNum)
        {
            // Example: weapon reforge 120 and ring reforge 30 in category 0 give 150, which
            // becomes ×1.5. A total of 80 becomes 0.8, then is raised to 1.
            case 0:
                retVal = retVal * 0.01f;

                if(retVal < 1f)
                {
                    retVal = 1f;
                }
                break;
            case 1:
                retVal = retVal * 0.01f;

                if(retVal < 1f)
                {
                    retVal = 1f;
                }
                break;
            case 2:
                retVal = retVal * 0.01f;

                if(retVal < 1f)
                {
                    retVal = 1f;
                }
                break;
            case 3:
                break;
            // Fractional categories are subtracted from or added to factors by the getters, so a
            // total of 10 here is worth 0.1.
            case 4:
                retVal = retVal * 0.01f;
                break;
            case 5:
                retVal = retVal * 0.01f;
                break;
            case 6:
                retVal = retVal * 0.01f;
                break;
            // Raw categories are read directly as percentage points or, for category 12, as
            // seconds added to skill duration.
            case 7:
                break;
            case 8:
                retVal = retVal * 0.01f;
                break;
            case 9:
                retVal = retVal * 0.01f;
                break;
            case 10:
                break;
            case 11:
                retVal = retVal * 0.01f;
                break;
            case 12:
                break;
            case 13:
                break;
            case 14:
                break;
            case 15:
                retVal = retVal * 0.01f;
                break;
            default:
                break;
        }

        return retVal;
    }

    /// <summary>
    /// Builds all six texts for this tier, then returns one. skillNum 1–3 picks the skill, and
    /// textNum 1 returns the name while any other value returns the description. Skill 3 texts
    /// describe passives that the stat getters and Update apply. Durations come from getSkillNums
    /// at call time, formatted with one decimal. Unknown tiers or skill numbers give an empty
    /// string.
    /// </summary>
    public string getSkillTexts(int skillNum, int textNum)        // 1: Name  2: description
    {
        string skill1Text = string.Empty;
        string skill1Desc = string.Empty;
        string skill2Text = string.Empty;
        string skill2Desc = string.Empty;
        string skill3Text = string.Empty;
        string skill3Desc = string.Empty;

        // Each case fills all texts, so one call can run getSkillNums several times.
        switch(tier)
        {
            case 1:     //warrior
                skill1Text = "治 愈 I";
                skill1Desc = "立 刻 治 愈 英 雄 血 量 的 50%。 ";
                skill2Text = "燃 烧 弹 I";
                skill2Desc = "立 刻 对 周 围 敌 人 造 成 该 英 雄 的 3倍 伤 害 。 ";
                skill3Text = "护 盾 I";
                skill3Desc = "所 有 英 雄 受 到 的 伤 害 减 少 3%。 ";
                break;
            case 2:     //archer
                skill1Text = "贪 欲 I";
                skill1Desc = "金 币 掉 落 增 加 200%。 持 续 。 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "雷 电 爆 炸 I";
                skill2Desc = "立 刻 对 爆 炸 周 围 敌 人 造 成 该 英 雄 的 3倍 伤 害 。 ";
                skill3Text = "力 量 I";
                skill3Desc = "所 有 英 雄 伤 害 增 加 3%。 ";
                break;
            case 3:     //cleric
                skill1Text = "团 队 治 愈 I";
                skill1Desc = "立 刻 为 所 有 英 雄 治 疗 血 量 的 35%。 ";
                skill2Text = "惩 罚 I";
                skill2Desc = "使 目 标 敌 人 中 毒 ， 每 秒 造 成 血 量 的 1%伤 害 。 持 续 。 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "医 师 I";
                skill3Desc = "每 15-25秒 为 所 有 英 雄 治 疗 10%的 血 量 。 ";
                break;
            case 4:     //knight
                skill1Text = "防 弹 I";
                skill1Desc = "使 该 英 雄 承 受 的 伤 害 减 少 35%。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "反 射 I";
                skill2Desc = "敌 人 对 该 英 雄 攻 击 也 将 受 到 伤 害 的 25%。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "野 蛮 I";
                skill3Desc = "所 有 英 雄 的 暴 击 伤 害 增 加 10%。 ";
                break;
            case 5:     //barbarian
                skill1Text = "杀 手 舞 蹈 I";
                skill1Desc = "所 有 英 雄 的 伤 害 增 加 50%。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "斗 志 I";
                skill2Desc = "所 有 英 雄 获 得 2X击 杀 经 验 。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "吸 血 I";
                skill3Desc = "为 所 有 英 雄 治 愈 造 成 伤 害 的 2%。 ";
                break;
            case 6:     //hunter
                skill1Text = "英 雄 之 力 I";
                skill1Desc = "该 英 雄 造 成 的 伤 害 增 加 100%。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "飞 箭 I";
                skill2Desc = "被 击 中 敌 人 速 度 减 少 50%。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "金 手 指 I";
                skill3Desc = "金 币 掉 落 增 加 5%。 ";
                break;
            case 7:     //spectre
                skill1Text = "急 速 I";
                skill1Desc = "该 英 雄 的 躲 避 几 率 增 加 25%。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "举 重 I";
                skill2Desc = "该 英 雄 的 攻 击 造 成 5%撕 裂 伤 害 。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "真 相 I";
                skill3Desc = "所 有 英 雄 的 暴 击 几 率 增 加 3%。 ";
                break;
            case 8:     //rogue
                skill1Text = "撕 裂 集 合 I";
                skill1Desc = "该 英 雄 的 撕 裂 几 率 增 加 25%。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "数 星 星 I";
                skill2Desc = "立 刻 眩 晕 周 围 敌 人 。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "灵 活 I";
                skill3Desc = "所 有 英 雄 的 躲 避 几 率 增 加 3%。 ";
                break;
            case 9:     //vampire
                skill1Text = "索 命 I";
                skill1Desc = "该 英 雄 的 暴 击 伤 害 增 加 200%。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "炼 金 术 I";
                skill2Desc = "该 英 雄 的 攻 击 能 生 成 普 通 掉 落 35%的 金 币 。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "打 劫 I";
                skill3Desc = "宝 箱 金 币 增 加 10%。 ";
                break;
            case 10:    // crusader
                skill1Text = "神 圣 目 标 I";
                skill1Desc = "该 英 雄 的 的 暴 击 几 率 增 加 25%。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "恐 怖 控 制 I";
                skill2Desc = "被 击 中 敌 人 的 攻 击 速 度 减 少 35%。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "寻 宝 猎 人 I";
                skill3Desc = "宝 箱 掉 落 几 率 增 加 3%。 ";
                break;
            case 11:    // berserker
                skill1Text = "吸 收 I";
                skill1Desc = "该 英 雄 能 获 得 5%伤 害 为 自 己 治 疗 。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "无 懈 可 击 I";
                skill2Desc = "英 雄 的 伤 害 抵 抗 为 100%。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "狂 怒 I";
                skill3Desc = "所 有 近 战 英 雄 的 撕 裂 几 率 增 加 3%。 ";
                break;
            case 12:    // mystic
                skill1Text = "神 圣 护 甲 I";
                skill1Desc = "所 有 英 雄 受 到 的 伤 害 减 少 15%。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "毒 烟 I";
                skill2Desc = "用 气 体 笼 罩 一 片 区 域 ， 对 附 近 敌 人 每 秒 造 成 1%生 命 值 伤 害 。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "法 力 回 复 I";
                skill3Desc = "所 有 英 雄 的 法 力 回 复 增 加 25%。 ";
                break;
            case 13:    // healer
                skill1Text = "邪 恶 命 运 I";
                skill1Desc = "所 有 英 雄 的 暴 击 伤 害 增 加 75%。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "生 命 I";
                skill2Desc = "立 刻 为 所 有 倒 下 的 英 雄 恢 复 35%生 命 。 ";
                skill3Text = "医 师 II";
                skill3Desc = "每 15-25秒 为 所 有 英 雄 治 疗 15%的 血 量 。 ";
                break;
            case 14:    // warlord
                skill1Text = "狂 暴 I";
                skill1Desc = "该 英 雄 的 攻 击 速 度 增 加 35%。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "地 狱 武 器 I";
                skill2Desc = "该 英 雄 暴 击 几 率 为 100%。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "完 全 点 燃 I";
                skill3Desc = "所 有 英 雄 的 攻 击 速 度 增 加 3%。 ";
                break;
            case 15:    // champion
                skill1Text = "神 迹 目 标 I";
                skill1Desc = "所 有 英 雄 的 暴 击 几 率 增 加 10%。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "火 焰 光 环 I";
                skill2Desc = "制 造 一 层 火 焰 ， 对 周 围 敌 人 每 秒 造 成 1%生 命 伤 害 。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "救 世 主 I";
                skill3Desc = "每 15-25秒 为 血 量 最 低 的 英 雄 治 疗 50%的 血 量 。 ";
                break;
            case 16:    // marauder
                skill1Text = "贪 欲 II";
                skill1Desc = "金 币 掉 落 增 加 300%。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "雷 电 爆 炸 II";
                skill2Desc = "立 刻 对 爆 炸 周 围 敌 人 造 成 该 英 雄 的 5倍 伤 害 。 ";
                skill3Text = "力 量 II";
                skill3Desc = "所 有 英 雄 伤 害 增 加 5%。 ";
                break;
            case 17:    // slaughterer
                skill1Text = "治 愈 II";
                skill1Desc = "立 刻 治 愈 该 英 雄 血 量 的 75%。 ";
                skill2Text = "燃 烧 弹 II";
                skill2Desc = "立 刻 对 周 围 敌 人 造 成 该 英 雄 的 5倍 伤 害 。 ";
                skill3Text = "护 盾 II";
                skill3Desc = "所 有 英 雄 受 到 的 伤 害 减 少 5%。 ";
                break;
            case 18:    // shogun
                skill1Text = "团 队 治 愈 II";
                skill1Desc = "立 刻 为 所 有 英 雄 治 疗 血 量 的 50%。 ";
                skill2Text = "惩 罚 II";
                skill2Desc = "使 目 标 敌 人 中 毒 ， 每 秒 造 成 血 量 的 1.5%伤 害 。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "吸 血 II";
                skill3Desc = "为 所 有 英 雄 治 愈 造 成 伤 害 的 4%。 ";
                break;
            case 19:    // silver assassin
                skill1Text = "英 雄 之 力 II";
                skill1Desc = "该 英 雄 造 成 的 伤 害 增 加 150%。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "飞 箭 II";
                skill2Desc = "被 击 中 敌 人 速 度 减 少 75%。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "金 手 指 II";
                skill3Desc = "金 币 掉 落 增 加 10%。 ";
                break;
            case 20:    // overlord
                skill1Text = "杀 手 舞 蹈 II";
                skill1Desc = "所 有 英 雄 的 伤 害 增 加 75%。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "斗 志 II";
                skill2Desc = "所 有 英 雄 获 得 3X击 杀 经 验 。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "医 师 III";
                skill3Desc = "每 15-25秒 为 所 有 英 雄 治 疗 20%的 血 量 。 ";
                break;
            case 21:    // dark knight
                skill1Text = "防 弹 II";
                skill1Desc = "使 该 英 雄 承 受 的 伤 害 减 少 50%。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "反 射 II";
                skill2Desc = "敌 人 对 该 英 雄 攻 击 也 将 受 到 伤 害 的 35%伤 害 。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "野 蛮 II";
                skill3Desc = "所 有 英 雄 的 暴 击 伤 害 增 加 20%。 ";
                break;
            case 22:    // warlock
                skill1Text = "神 圣 护 甲 II";
                skill1Desc = "所 有 英 雄 受 到 的 伤 害 减 少 25%。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "毒 烟 II";
                skill2Desc = "用 气 体 笼 罩 一 片 区 域 ， 对 附 近 敌 人 每 秒 造 成 生 命 值 1.5%的 伤 害 。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "法 力 回 复 II";
                skill3Desc = "所 有 英 雄 的 法 力 回 复 增 加 35%。 ";
                break;
            case 23:    // diamond assassin
                skill1Text = "索 命 II";
                skill1Desc = "该 英 雄 的 暴 击 伤 害 增 加 300%。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "炼 金 术 II";
                skill2Desc = "该 英 雄 的 攻 击 能 生 成 普 通 掉 落 50%的 金 币 。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "打 劫 II";
                skill3Desc = "宝 箱 金 币 增 加 20%。 ";
                break;
            case 24:    // high priest
                skill1Text = "神 圣 目 标 II";
                skill1Desc = "该 英 雄 的 的 暴 击 几 率 增 加 35%。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "恐 怖 控 制 II";
                skill2Desc = "被 击 中 敌 人 的 攻 击 速 度 减 少 50%。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "寻 宝 猎 人 II";
                skill3Desc = "宝 箱 掉 落 几 率 增 加 5%。 ";
                break;
            case 25:    // nimble assassin
                skill1Text = "急 速 II";
                skill1Desc = "该 英 雄 的 躲 避 几 率 增 加 35%。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "举 重 II";
                skill2Desc = "该 英 雄 的 攻 击 造 成 10%撕 裂 伤 害 。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "真 相 II";
                skill3Desc = "所 有 英 雄 的 暴 击 几 率 增 加 5%。 ";
                break;
            case 26:    // assassin
                skill1Text = "撕 裂 集 合 II";
                skill1Desc = "该 英 雄 的 撕 裂 几 率 增 加 35%。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "数 星 星 II";
                skill2Desc = "立 刻 眩 晕 周 围 敌 人 。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "灵 活 II";
                skill3Desc = "所 有 英 雄 的 躲 避 几 率 增 加 5%。 ";
                break;
            case 27:    // divine healer
                skill1Text = "邪 恶 命 运 II";
                skill1Desc = "所 有 英 雄 的 暴 击 伤 害 增 加 100%。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "生 命 II";
                skill2Desc = "立 刻 为 所 有 倒 下 的 英 雄 恢 复 50%生 命 。 ";
                skill3Text = "救 世 主 II";
                skill3Desc = "每 15-25秒 为 血 量 最 低 的 英 雄 治 疗 75%的 血 量 。 ";
                break;
            case 28:    // fiery warlord
                skill1Text = "狂 暴 II";
                skill1Desc = "该 英 雄 的 攻 击 速 度 增 加 50%。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "地 狱 武 器 II";
                skill2Desc = "该 英 雄 暴 击 几 率 为 100%。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "完 全 点 燃 II";
                skill3Desc = "所 有 英 雄 的 攻 击 速 度 增 加 5%。 ";
                break;
            case 29:    // vampire warlord
                skill1Text = "吸 收 II";
                skill1Desc = "该 英 雄 能 获 得 伤 害 的 10%为 自 己 治 疗 。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "无 懈 可 击 II";
                skill2Desc = "英 雄 的 伤 害 抵 抗 为 100%。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "狂 怒 II";
                skill3Desc = "所 有 近 战 英 雄 的 撕 裂 几 率 增 加 5%。 ";
                break;
            case 30:    // supreme champion
                skill1Text = "神 迹 目 标 II";
                skill1Desc = "所 有 英 雄 的 暴 击 几 率 增 加 15%。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "火 焰 光 环 II";
                skill2Desc = "制 造 一 层 火 焰 ， 对 周 围 敌 人 每 秒 造 成 生 命 1.5%的 伤 害 。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "医 师 IV";
                skill3Desc = "每 15-25秒 为 所 有 英 雄 治 疗 25%的 血 量 。 ";
                break;
            case 31:    // dragon king
                skill1Text = "目 标 I";
                skill1Desc = "所 有 敌 人 瞄 准 该 敌 人 ， 但 只 承 受 25%的 伤 害 。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "气 I";
                skill2Desc = "所 有 敌 人 每 秒 低 手 1%血 量 。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "领 导 I";
                skill3Desc = "每 波 获 得 2倍 指 挥 官 经 验 值 。 ";
                break;
            case 32:    // royal monk
                skill1Text = "敏 捷 I";
                skill1Desc = "所 以 敌 人 移 动 和 攻 速 增 加 25%。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "更 新 I";
                skill2Desc = "立 刻 重 新 填 满 所 有 其 他 英 雄 50%法 力 。 ";
                skill3Text = "懈 怠 I";
                skill3Desc = "所 有 敌 人 的 攻 击 速 度 减 缓 25%";
                break;
            case 33:    // knife master
                skill1Text = "最 佳 指 挥 官 I";
                skill1Desc = "每 击 杀 一 个 敌 人 ， 获 得 1点 指 挥 官 经 验 值 。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "保 护 者 I";
                skill2Desc = "所 有 英 雄 伤 害 抵 抗 为 100%。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "飞 刀 I";
                skill3Desc = "所 有 近 战 英 雄 都 能 使 用 远 程 攻 击 。 ";
                break;
            case 34:    // ranger master
                skill1Text = "战 斗 大 师 I";
                skill1Desc = "伤 害 和 金 币 掉 落 增 加 1500%。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "灵 活 III";
                skill2Desc = "所 有 英 雄 的 躲 避 和 暴 击 几 率 增 加 50%。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "首 领 猎 人 I";
                skill3Desc = "被 远 程 英 雄 击 杀 的 猎 人 有 20%的 几 率 额 外 掉 落 2个 箱 子 。 ";
                break;
            case 35:    // giga barbarian
                skill1Text = "锤 子 时 间 I";
                skill1Desc = "所 有 英 雄 获 得 100%的 撕 裂 几 率 。 持 续 " + getSkillNums(1, 2).ToString("f1") + "s.";
                skill2Text = "数 星 星 III";
                skill2Desc = "立 刻 眩 晕 周 围 所 有 敌 人 。 持 续 " + getSkillNums(2, 2).ToString("f1") + "s.";
                skill3Text = "魔 法 爆 炸 I";
                skill3Desc = "所 有 法 师 英 雄 有 10%的 几 率 造 成 撕 裂 伤 害 。 ";
                break;
            default:
                break;
        }

        // skillNum outside 1–3 falls through with the empty result.
        string retVal = string.Empty;

        if(skillNum == 1)
        {
            if(textNum == 1)
            {
                retVal = skill1Text;
            }
            else
            {
                retVal = skill1Desc;
            }
        }
        else if(skillNum == 2)
        {
            if(textNum == 1)
            {
                retVal = skill2Text;
            }
            else
            {
                retVal = skill2Desc;
            }
        }
        else if(skillNum == 3)
        {
            if(textNum == 1)
            {
                retVal = skill3Text;
            }
            else
            {
                retVal = skill3Desc;
            }
        }

        return retVal;
    }

    /// <summary>
    /// Returns a skill's base mana cost (typeNum 1) or its adjusted duration in seconds (any other
    /// typeNum) for this tier. Skill numbers other than 1 or 2 return 0. Cost is left unadjusted
    /// here; getActSkillCost applies the reductions.
    /// </summary>
    public float getSkillNums(int skillNum, int typeNum) // 1: baseCost  2: duration
    {
        // skill1 baseCost, skill2 baseCost, skill1 duration, skill2 duration
        float retVal = 0f;

        float skill1ManaCost = 0f;
        float skill2ManaCost = 0f;
        float skill1Duration = 0f;
        float skill2Duration = 0f;

        // A duration of 0 marks an instant skill. useSkill then sets no active time, and the
        // cooldown starts counting at once.
        switch(tier)
        {
            case 1:     //warrior
                skill1ManaCost = 6f;
                skill2ManaCost = 6f;

                skill1Duration = 0f;
                skill2Duration = 0f;
                break;
            case 2:     //archer
                skill1ManaCost = 5f;
                skill2ManaCost = 6f;

                skill1Duration = 15f;
                skill2Duration = 0f;
                break;
            case 3:     //cleric
                skill1ManaCost = 7f;
                skill2ManaCost = 12f;

                skill1Duration = 0f;
                skill2Duration = 10f;
                break;
            case 4:     //knight
                skill1ManaCost = 6f;
                skill2ManaCost = 8f;
                
                skill1Duration = 15f;
                skill2Duration = 15f;
                break;
            case 5:     //barbarian
                skill1ManaCost = 6f;
                skill2ManaCost = 5f;
                
                skill1Duration = 20f;
                skill2Duration = 20f;
                break;
            case 6:     //hunter
                skill1ManaCost = 7f;
                skill2ManaCost = 4f;
                
                skill1Duration = 15f;
                skill2Duration = 15f;
                break;
            case 7:     //spectre
                skill1ManaCost = 7f;
                skill2ManaCost = 7f;
                
                skill1Duration = 15f;
                skill2Duration = 15f;
                break;
            case 8:     //rogue
                skill1ManaCost = 6f;
                skill2ManaCost = 9f;
                
                skill1Duration = 15f;
                skill2Duration = 3f;
                break;
            case 9:     //vampire
                skill1ManaCost = 8f;
                skill2ManaCost = 6f;
                
                skill1Duration = 15f;
                skill2Duration = 15f;
                break;
            case 10:    // crusader
                skill1ManaCost = 10f;
                skill2ManaCost = 8f;
                
                skill1Duration = 15f;
                skill2Duration = 15f;
                break;
            case 11:    // berserker
                skill1ManaCost = 12f;
                skill2ManaCost = 15f;
                
                skill1Duration = 15f;
                skill2Duration = 15f;
                break;
            case 12:    // mystic
                skill1ManaCost = 8f;
                skill2ManaCost = 14f;
                
                skill1Duration = 20f;
                skill2Duration = 10f;
                break;
            case 13:    // healer
                skill1ManaCost = 8f;
                skill2ManaCost = 15f;
                
                skill1Duration = 20f;
                skill2Duration = 0f;
                break;
            case 14:    // warlord
                skill1ManaCost = 12f;
                skill2ManaCost = 18f;
                
                skill1Duration = 15f;
                skill2Duration = 15f;
                break;
            case 15:    // champion
                skill1ManaCost = 12f;
                skill2ManaCost = 16f;
                
                skill1Duration = 20f;
                skill2Duration = 10f;
                break;
            case 16:    // marauder
                skill1ManaCost = 8f;
                skill2ManaCost = 8f;
                
                skill1Duration = 20f;
                skill2Duration = 0f;
                break;
            case 17:    // slaughterer
                skill1ManaCost = 8f;
                skill2ManaCost = 10f;
                
                skill1Duration = 0f;
                skill2Duration = 0f;
                break;
            case 18:    // shogun
                skill1ManaCost = 12f;
                skill2ManaCost = 15f;
                
                skill1Duration = 0f;
                skill2Duration = 15f;
                break;
            case 19:    // silver assassin
                skill1ManaCost = 9f;
                skill2ManaCost = 6f;
                
                skill1Duration = 20f;
                skill2Duration = 20f;
                break;
            case 20:    // overlord
                skill1ManaCost = 10f;
                skill2ManaCost = 10f;
                
                skill1Duration = 25f;
                skill2Duration = 25f;
                break;
            case 21:    // dark knight
                skill1ManaCost = 10f;
                skill2ManaCost = 12f;
                
                skill1Duration = 20f;
                skill2Duration = 20f;
                break;
            case 22:    // warlock
                skill1ManaCost = 14f;
                skill2ManaCost = 17f;
                
                skill1Duration = 25f;
                skill2Duration = 15f;
                break;
            case 23:    // diamond assassin
                skill1ManaCost = 12f;
                skill2ManaCost = 12f;
                
                skill1Duration = 20f;
                skill2Duration = 20f;
                break;
            case 24:    // high priest
                skill1ManaCost = 16f;
                skill2ManaCost = 16f;
                
                skill1Duration = 20f;
                skill2Duration = 20f;
                break;
            case 25:    // nimble assassin
                skill1ManaCost = 12f;
                skill2ManaCost = 15f;
                
                skill1Duration = 20f;
                skill2Duration = 20f;
                break;
            case 26:    // assassin
                skill1ManaCost = 12f;
                skill2ManaCost = 15f;
                
                skill1Duration = 20f;
                skill2Duration = 5f;
                break;
            case 27:    // divine healer
                skill1ManaCost = 12f;
                skill2ManaCost = 18f;
                
                skill1Duration = 25f;
                skill2Duration = 0f;
                break;
            case 28:    // fiery warlord
                skill1ManaCost = 15f;
                skill2ManaCost = 20f;
                
                skill1Duration = 20f;
                skill2Duration = 20f;
                break;
            case 29:    // vampire warlord
                skill1ManaCost = 15f;
                skill2ManaCost = 20f;
                
                skill1Duration = 20f;
                skill2Duration = 20f;
                break;
            case 30:    // supreme champion
                skill1ManaCost = 16f;
                skill2ManaCost = 20f;

                skill1Duration = 25f;
                skill2Duration = 15f;
                break;
            case 31:    // dragon king
                skill1ManaCost = 20f;
                skill2ManaCost = 20f;

                skill1Duration = 25f;
                skill2Duration = 25f;
                break;
            case 32:    // royal monk
                skill1ManaCost = 20f;
                skill2ManaCost = 30f;

                skill1Duration = 25f;
                skill2Duration = 0f;
                break;
            case 33:    // knife master
                skill1ManaCost = 25f;
                skill2ManaCost = 30f;

                skill1Duration = 25f;
                skill2Duration = 20f;
                break;
            case 34:    // ranger master
                skill1ManaCost = 25f;
                skill2ManaCost = 25f;
                
                skill1Duration = 25f;
                skill2Duration = 25f;
                break;
            case 35:    // giga barbarian
                skill1ManaCost = 35f;
                skill2ManaCost = 45f;
                
                skill1Duration = 25f;
                skill2Duration = 8f;
                break;
            default:
                break;
        }

        // Duration stages apply only to non-zero durations, in this order: the tech26/badge13
        // percentage, the commander icon's flat 2 or 4 seconds, then reforge 12 seconds. Example:
        // 15 × 1.11 = 16.65, plus 4 = 20.65, plus 3 = 23.65.
        float ronBonus = 1.0f + (GameManager.Instance.tech26Lvl * 0.01f + GameManager.Instance.badge13Lvl * 0.03f);

        if(skill1Duration > 0.0f)
        {
            skill1Duration = skill1Duration * ronBonus;
        }
        if(skill2Duration > 0.0f)
        {
            skill2Duration = skill2Duration * ronBonus;
        }

        // commander icons
        if(GameManager.Instance.commIcon == 6)
        {
            if(skill1Duration > 0.0f)
            {
                skill1Duration += 2f;
            }
            if(skill2Duration > 0.0f)
            {
                skill2Duration += 2f;
            }
        }
        else if(GameManager.Instance.commIcon == 12)
        {
            if(skill1Duration > 0.0f)
            {
                skill1Duration += 4f;
            }
            if(skill2Duration > 0.0f)
            {
                skill2Duration += 4f;
            }
        }

        // Reforge category 12 is returned unscaled, so its total is whole seconds of extra
        // duration.
        float greenBonus = getReforgeBoosts(12);
        if(skill1Duration > 0.0f)
        {
            skill1Duration += greenBonus;
        }
        if(skill2Duration > 0.0f)
        {
            skill2Duration += greenBonus;
        }

        // final return value setting
        if(skillNum == 1)
        {
            if(typeNum == 1)
            {
                retVal = skill1ManaCost;
            }
            else
            {
                retVal = skill1Duration;
            }
        }
        else if(skillNum == 2)
        {
            if(typeNum == 1)
            {
                retVal = skill2ManaCost;
            }
            else
            {
                retVal = skill2Duration;
            }
        }

        return retVal;
    }

    /// <summary>
    /// Casts skill 1 or 2. It charges the adjusted cost, starts the active timer at the adjusted
    /// duration and sets the cooldown, then counts the use for achievements and missions and runs
    /// tier-specific instant effects. There is no mana or cooldown check here, so callers must
    /// check before calling. Tiers without an instant branch act only through their timers, read by
    /// the stat getters.
    /// </summary>
    public void useSkill(int skillNum)
    {
        // A dead hero cannot cast, so a queued autocast or button press after death does nothing.
        if(currHp <= 0.0)
        {
            return;
        }

        // Casting during tutorial step 9 advances the tutorial.
        if(UIManager.Instance.onTutNum == 9)
        {
            UIManager.Instance.doTutorialScreensV2();
        }

        if(skillNum == 1)
        {
            // Cost is recomputed at cast time, so equipment changes since the caller's check can
            // change the amount taken.
            currMana = currMana - getActSkillCost(1);
            activeSkill1ActiveTimer = getSkillNums(1, 2);
            // The cooldown is set now but only counts down after the active timer reaches zero, as
            // Update requires.
            activeSkill1CooldownTimer = getActSkillCooldown();

            if(GameManager.Instance.settingsParticleEffects)
            {
                GameObject skill1Particle = Instantiate(UIManager.Instance.particlesSkill1);
                skill1Particle.transform.position = this.transform.position + new Vector3(0f, 0.5f, 0f);
                skill1Particle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                // The effect is told which hero to follow, so it moves with the caster for its
                // one-second life.
                skill1Particle.GetComponent<SkillParticlesFollow>().heroToFollow = this;
                Destroy(skill1Particle, 1.0f);
            }

            SoundManager.Instance.playSkill1();
        }
        else if(skillNum == 2)
        {
            currMana = currMana - getActSkillCost(2);
            activeSkill2ActiveTimer = getSkillNums(2, 2);
            activeSkill2CooldownTimer = getActSkillCooldown();

            if(GameManager.Instance.settingsParticleEffects)
            {
                GameObject skill2Particle = Instantiate(UIManager.Instance.particlesSkill2);
                skill2Particle.transform.position = this.transform.position + new Vector3(0f, 0.5f, 0f);
                skill2Particle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                skill2Particle.GetComponent<SkillParticlesFollow>().heroToFollow = this;
                Destroy(skill2Particle, 1.0f);
            }

            SoundManager.Instance.playSkill2();
        }

        // Achievement 12 counts skill uses of either slot. Mission 1 at value 2 and quest 5 at
        // value 2 count them too.
        AchievementManager.Instance.listAch[12].currAmt++;
        AchievementManager.Instance.checkIfAchComplete(12);
        if (GameManager.Instance.m1Num == 2)
        {
            GameManager.Instance.m1CurrVal++;
            GameManager.Instance.checkMissionStatus();
        }
        if (GameManager.Instance.q5Num == 2)
        {
            GameManager.Instance.q5CurrVal++;
            GameManager.Instance.checkQuestStatus();
        }

        if(tier == 1) // warrior skills
        {
            if(skillNum == 1) // heal
            {
                // Heals 50% of this hero's own max HP, capped at that max. Getters are recomputed
                // for the cap, so current buffs count.
                currHp = currHp + getActMaxHp(baseDps) * 0.50f;
                if(currHp > getActMaxHp(baseDps))
                {
                    currHp = getActMaxHp(baseDps);
                }

                if(GameManager.Instance.settingsParticleEffects)
                {
                    GameObject healParticle = Instantiate(UIManager.Instance.particlesHeal);
                    healParticle.transform.position = this.transform.position;
                    healParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                    Destroy(healParticle, 1.0f);
                }
            }
            else if(skillNum == 2) // fire bomb
            {
                if(GameManager.Instance.settingsParticleEffects)
                {
                    GameObject fireBombParticle = Instantiate(UIManager.Instance.particlesFireBomb);
                    fireBombParticle.transform.position = this.transform.position + new Vector3(0f, 0.5f, 0f);
                    fireBombParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                    Destroy(fireBombParticle, 1.0f);
                }

                // Hits every live, in-area enemy within 2 units of the hero, including the current
                // target. Each takes three times a normal hit after its own type multiplier.
                for(int i = EnemyManager.Instance.enemyList.Count - 1; i >= 0; i--) // deal explosive damage
                {
                    Enemy testEnemy = EnemyManager.Instance.enemyList[i];
    
                    if(testEnemy.isInGameArea && testEnemy.currHp > 0.0 && testEnemy != null)
                    {
                        if((testEnemy.transform.position - this.transform.position).magnitude <= 2.0f)
                        {
                            double fireBombDmg = getActDmg(false) * 3.0f;
                            fireBombDmg = GameManager.Instance.getDmgDealtwTypeMult(fireBombDmg, type, testEnemy.type);
                            fireBombDmg = Math.Round(fireBombDmg, 0);

                            testEnemy.takeDamage(fireBombDmg, this, false);
                        }
                    }
                }
            }
        }
        else if(tier == 2) // archer skills
        {
            // Centred on the current target. Without one, no damage is dealt and no effect is
            // shown, though the mana is still spent.
            if(skillNum == 2) // explosive arrows
            {
                if(targetEnemy != null &&
                    GameManager.Instance.settingsParticleEffects)
                {
                    GameObject lightningParticle = Instantiate(UIManager.Instance.particlesLightningBlast);
                    lightningParticle.transform.position = targetEnemy.transform.position + new Vector3(0f, 0.5f, 0f);
                    lightningParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                    Destroy(lightningParticle, 1.0f);
                }

                for(int i = EnemyManager.Instance.enemyList.Count - 1; i >= 0; i--) // deal explosive damage
                {
                    Enemy testEnemy = EnemyManager.Instance.enemyList[i];

                    if(testEnemy.isInGameArea && testEnemy.currHp > 0.0 && testEnemy != null && targetEnemy != null)
                    {
                        if((testEnemy.transform.position - targetEnemy.transform.position).magnitude <= 2.0f)
                        {
                            double arrowDmg = getActDmg(false) * 3.0f;
                            arrowDmg = GameManager.Instance.getDmgDealtwTypeMult(arrowDmg, type, testEnemy.type);
                            arrowDmg = Math.Round(arrowDmg, 0);

                            testEnemy.takeDamage(arrowDmg, this, false);
                        }
                    }
                }
            }
        }
        else if(tier == 3) // cleric skills
        {
            // Heals every living active hero by 35% of that hero's own max HP, capped. Fallen
            // heroes are skipped.
            if(skillNum == 1) // heal
            {
                for(int i = 0; i < GameManager.Instance.activeHeroes.Count; i++)
                {
                    Hero testHero = GameManager.Instance.activeHeroes[i];

                    if(testHero.currHp > 0.0)
                    {
                        testHero.currHp = testHero.currHp + (testHero.getActMaxHp(testHero.baseDps) * 0.35);

                        if(testHero.currHp > testHero.getActMaxHp(testHero.baseDps))
                        {
                            testHero.currHp = testHero.getActMaxHp(testHero.baseDps);
                        }

                        if(GameManager.Instance.settingsParticleEffects)
                        {
                            GameObject healParticle = Instantiate(UIManager.Instance.particlesHeal);
                            healParticle.transform.position = testHero.gameObject.transform.position;
                            healParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                            Destroy(healParticle, 1.0f);
                        }
                    }
                }
            }
            else if(skillNum == 2) // poison
            {
                // Only sets the enemy's poison flag. The damage and its timing are handled by the
                // Enemy code.
                if(targetEnemy != null && targetEnemy.currHp > 0.0)
                {
                    targetEnemy.isPoisoned = true;
                }
            }
        }
        else if(tier == 8) // rogue skills
        {
            // Sets the stun flag on live enemies within 2 units of the hero. Each stunned enemy
            // adds one to quest 6 when that quest is at value 3.
            if(skillNum == 2) // dizzy stun aoe
            {
                for(int i = EnemyManager.Instance.enemyList.Count - 1; i >= 0; i--) // deal explosive damage
                {
                    Enemy testEnemy = EnemyManager.Instance.enemyList[i];
    
                    if(testEnemy.isInGameArea && testEnemy.currHp > 0.0 && testEnemy != null)
                    {
                        if((testEnemy.transform.position - this.transform.position).magnitude <= 2.0f)
                        {
                            testEnemy.isStunned = true;

                            if(GameManager.Instance.settingsParticleEffects)
                            {
                                GameObject seeingStarsParticle = Instantiate(UIManager.Instance.particlesStunSeeingStars);
                                seeingStarsParticle.transform.position = testEnemy.transform.position + new Vector3(0f, 1.75f, 0f);
                                seeingStarsParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                                Destroy(seeingStarsParticle, 3.0f);
                            }

                            if(GameManager.Instance.q6Num == 3)
                            {
                                GameManager.Instance.q6CurrVal += 1;
                                GameManager.Instance.checkQuestStatus();
                            }
                        }
                    }
                }

                if(GameManager.Instance.settingsParticleEffects)
                {
                    GameObject stunParticle = Instantiate(UIManager.Instance.particlesStunExplode);
                    stunParticle.transform.position = this.transform.position + new Vector3(0f, 0.5f, 0f);
                    stunParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                    Destroy(stunParticle, 1.0f);
                }
            }
        }
        else if(tier == 12) // mystic skills
        {
            // Spawns a fumes object at the target and links it to this hero. This method does not
            // destroy the object.
            if(skillNum == 2) // toxic temporary miasma
            {
                if(targetEnemy != null && targetEnemy.currHp > 0.0)
                {
                    GameObject toxicFumesParticle = Instantiate(UIManager.Instance.particlesToxicFumes);
                    toxicFumesParticle.transform.position = targetEnemy.transform.position + new Vector3(0f, 0.5f, 0f);
                    toxicFumesParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                    toxicFumesParticle.GetComponent<SkillToxicFumes>().thisHero = this;
                }
            }
        }
        else if(tier == 13) // healer skills
        {
            // Revival is handled by GameManager, with 35% here and 50% for tier 27.
            if(skillNum == 2) // revive party
            {
                GameManager.Instance.reviveActiveHeroes(0.35f);
            }
        }
        else if(tier == 15) // champion skills
        {
            // The fire coat object is spawned at the hero and linked back to it. Its effect is
            // driven by that component.
            if(skillNum == 2) // fire coat
            {
                GameObject fireCoatParticle = Instantiate(UIManager.Instance.particlesFireCoat);
                fireCoatParticle.transform.position = this.transform.position + new Vector3(0f, 0.5f, 0f);
                fireCoatParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                fireCoatParticle.GetComponent<SkillFireCoat>().thisHero = this;
            }
        }
        else if(tier == 16) // marauder skills
        {
            if(skillNum == 2) // explosive arrows
            {
                if(targetEnemy != null &&
                    GameManager.Instance.settingsParticleEffects)
                {
                    GameObject lightningParticle = Instantiate(UIManager.Instance.particlesLightningBlast);
                    lightningParticle.transform.position = targetEnemy.transform.position + new Vector3(0f, 0.5f, 0f);
                    lightningParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                    Destroy(lightningParticle, 1.0f);
                }

                for(int i = EnemyManager.Instance.enemyList.Count - 1; i >= 0; i--) // deal explosive damage
                {
                    Enemy testEnemy = EnemyManager.Instance.enemyList[i];

                    if(testEnemy.isInGameArea && testEnemy.currHp > 0.0 && testEnemy != null && targetEnemy != null)
                    {
                        if((testEnemy.transform.position - targetEnemy.transform.position).magnitude <= 2.0f)
                        {
                            // Same as the archer's blast at tier 2, but at five times a normal
                            // hit.
                            double arrowDmg = getActDmg(false) * 5.0;
                            arrowDmg = GameManager.Instance.getDmgDealtwTypeMult(arrowDmg, type, testEnemy.type);
                            arrowDmg = Math.Round(arrowDmg, 0);

                            testEnemy.takeDamage(arrowDmg, this, false);
                        }
                    }
                }
            }
        }
        else if(tier == 17) // slaughterer skills
        {
            // Same as the tier 1 heal, at 75% of max HP.
            if(skillNum == 1) // heal
            {
                currHp = currHp + getActMaxHp(baseDps) * 0.75f;
                if(currHp > getActMaxHp(baseDps))
                {
                    currHp = getActMaxHp(baseDps);
                }

                if(GameManager.Instance.settingsParticleEffects)
                {
                    GameObject healParticle = Instantiate(UIManager.Instance.particlesHeal);
                    healParticle.transform.position = this.transform.position;
                    healParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                    Destroy(healParticle, 1.0f);
                }
            }
            else if(skillNum == 2) // fire bomb
            {
                if(GameManager.Instance.settingsParticleEffects)
                {
                    GameObject fireBombParticle = Instantiate(UIManager.Instance.particlesFireBomb);
                    fireBombParticle.transform.position = this.transform.position + new Vector3(0f, 0.5f, 0f);
                    fireBombParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                    Destroy(fireBombParticle, 1.0f);
                }

                for(int i = EnemyManager.Instance.enemyList.Count - 1; i >= 0; i--) // deal explosive damage
                {
                    Enemy testEnemy = EnemyManager.Instance.enemyList[i];

                    if(testEnemy.isInGameArea && testEnemy.currHp > 0.0 && testEnemy != null)
                    {
                        if((testEnemy.transform.position - this.transform.position).magnitude <= 2.0f)
                        {
                            double fireBombDmg = getActDmg(false) * 5.0f;
                            fireBombDmg = GameManager.Instance.getDmgDealtwTypeMult(fireBombDmg, type, testEnemy.type);
                            fireBombDmg = Math.Round(fireBombDmg, 0);

                            testEnemy.takeDamage(fireBombDmg, this, false);
                        }
                    }
                }
            }
        }
        else if(tier == 18) // shogun skills
        {
            // Same as the cleric's party heal, at 50% of each hero's max HP.
            if(skillNum == 1) // heal
            {
                for(int i = 0; i < GameManager.Instance.activeHeroes.Count; i++)
                {
                    Hero testHero = GameManager.Instance.activeHeroes[i];

                    if(testHero.currHp > 0.0)
                    {
                        testHero.currHp = testHero.currHp + (0.50f * testHero.getActMaxHp(testHero.baseDps));

                        if(testHero.currHp > testHero.getActMaxHp(testHero.baseDps))
                        {
                            testHero.currHp = testHero.getActMaxHp(testHero.baseDps);
                        }

                        if(GameManager.Instance.settingsParticleEffects)
                        {
                            GameObject healParticle = Instantiate(UIManager.Instance.particlesHeal);
                            healParticle.transform.position = testHero.gameObject.transform.position;
                            healParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                            Destroy(healParticle, 1.0f);
                        }
                    }
                }
            }
            else if(skillNum == 2) // poison
            {
                // Same poison flag as tier 3.
                if(targetEnemy != null && targetEnemy.currHp > 0.0)
                {
                    targetEnemy.isPoisoned = true;
                }
            }
        }
        else if(tier == 22) // warlock skills
        {
            // Same fumes object as tier 12.
            if(skillNum == 2) // toxic temporary miasma
            {
                if(targetEnemy != null && targetEnemy.currHp > 0.0)
                {
                    GameObject toxicFumesParticle = Instantiate(UIManager.Instance.particlesToxicFumes);
                    toxicFumesParticle.transform.position = targetEnemy.transform.position + new Vector3(0f, 0.5f, 0f);
                    toxicFumesParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                    toxicFumesParticle.GetComponent<SkillToxicFumes>().thisHero = this;
                }
            }
        }
        else if(tier == 26) // assassin skills
        {
            // Same 2-unit stun as tier 8.
            if(skillNum == 2) // dizzy stun aoe
            {
                for(int i = EnemyManager.Instance.enemyList.Count - 1; i >= 0; i--) // deal explosive damage
                {
                    Enemy testEnemy = EnemyManager.Instance.enemyList[i];

                    if(testEnemy.isInGameArea && testEnemy.currHp > 0.0 && testEnemy != null)
                    {
                        if((testEnemy.transform.position - this.transform.position).magnitude <= 2.0f)
                        {
                            testEnemy.isStunned = true;

                            if(GameManager.Instance.settingsParticleEffects)
                            {
                                GameObject seeingStarsParticle = Instantiate(UIManager.Instance.particlesStunSeeingStars);
                                seeingStarsParticle.transform.position = testEnemy.transform.position + new Vector3(0f, 1.75f, 0f);
                                seeingStarsParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                                Destroy(seeingStarsParticle, 3.0f);
                            }

                            if(GameManager.Instance.q6Num == 3)
                            {
                                GameManager.Instance.q6CurrVal += 1;
                                GameManager.Instance.checkQuestStatus();
                            }
                        }
                    }
                }

                if(GameManager.Instance.settingsParticleEffects)
                {
                    GameObject stunParticle = Instantiate(UIManager.Instance.particlesStunExplode);
                    stunParticle.transform.position = this.transform.position + new Vector3(0f, 0.5f, 0f);
                    stunParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                    Destroy(stunParticle, 1.0f);
                }
            }
        }
        else if(tier == 27) // divine healer skills
        {
            if(skillNum == 2) // revive party
            {
                GameManager.Instance.reviveActiveHeroes(0.50f);
            }
        }
        else if(tier == 30) // supreme champion skills
        {
            // Same fire coat object as tier 15.
            if(skillNum == 2) // fire coat
            {
                GameObject fireCoatParticle = Instantiate(UIManager.Instance.particlesFireCoat);
                fireCoatParticle.transform.position = this.transform.position + new Vector3(0f, 0.5f, 0f);
                fireCoatParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                fireCoatParticle.GetComponent<SkillFireCoat>().thisHero = this;
            }
        }
        else if(tier == 32) // royal monk skills
        {
            // Goes through HeroManager.heroList rather than activeHeroes, so inactive heroes are
            // refilled too. Each gets half of its max mana (integer division, so 25 gives 12),
            // capped at the max. The caster is excluded.
            if(skillNum == 2) // refill mana
            {
                for(int i = 0; i < HeroManager.Instance.heroList.Count; i++)
                {
                    Hero testHero = HeroManager.Instance.heroList[i];

                    if(testHero != this)
                    {
                        testHero.currMana += testHero.getActMaxMana() / 2;

                        if(testHero.currMana > testHero.getActMaxMana())
                        {
                            testHero.currMana = testHero.getActMaxMana();
                        }
                    }
                }
            }
        }
        else if(tier == 35)   // giga barbarian skills
        {
            // Unlike the tier 8 and 26 stuns, this one has no distance check and stuns every live
            // enemy in the game area.
            if(skillNum == 2)   // stun aoe
            {
                for(int i = EnemyManager.Instance.enemyList.Count - 1; i >= 0; i--) // deal explosive damage
                {
                    Enemy testEnemy = EnemyManager.Instance.enemyList[i];

                    if(testEnemy.isInGameArea && testEnemy.currHp > 0.0 && testEnemy != null)
                    {
                        testEnemy.isStunned = true;

                        if(GameManager.Instance.settingsParticleEffects)
                        {
                            GameObject seeingStarsParticle = Instantiate(UIManager.Instance.particlesStunSeeingStars);
                            seeingStarsParticle.transform.position = testEnemy.transform.position + new Vector3(0f, 1.75f, 0f);
                            seeingStarsParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                            Destroy(seeingStarsParticle, 3.0f);
                        }

                        if(GameManager.Instance.q6Num == 3)
                        {
                            GameManager.Instance.q6CurrVal += 1;
                            GameManager.Instance.checkQuestStatus();
                        }
                    }
                }

                if(GameManager.Instance.settingsParticleEffects)
                {
                    GameObject stunParticle = Instantiate(UIManager.Instance.particlesStunExplode);
                    stunParticle.transform.position = this.transform.position + new Vector3(0f, 0.5f, 0f);
                    stunParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                    Destroy(stunParticle, 1.0f);
                }
            }
        }
    }

    /// <summary>
    /// Switches to Idle unless already there, so callers outside Update can stop a run or attack
    /// pose without restarting Idle.
    /// </summary>
    public void playIdleAnim()
    {
        if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
        {
            animator.Play("Idle");
        }
    }

    /// <summary>
    /// Moves the collected renderers to the sorting layer named "Unit" plus the number. The value
    /// 99 selects "Actors" instead. Empty slots are skipped.
    /// </summary>
    public void updSortLayer(int layerNum)
    {
        string sortLayerTarget = "Unit" + layerNum.ToString();
        if(layerNum == 99)
        {
            sortLayerTarget = "Actors";
        }

        if(spriteRender1 != null)
        {
            spriteRender1.sortingLayerName = sortLayerTarget;
        }
        if(spriteRender2 != null)
        {
            spriteRender2.sortingLayerName = sortLayerTarget;
        }
        if(spriteRender3 != null)
        {
            spriteRender3.sortingLayerName = sortLayerTarget;
        }
        if(spriteRender4 != null)
        {
            spriteRender4.sortingLayerName = sortLayerTarget;
        }
        if(spriteRender5 != null)
        {
            spriteRender5.sortingLayerName = sortLayerTarget;
        }
        if(spriteRender6 != null)
        {
            spriteRender6.sortingLayerName = sortLayerTarget;
        }
        if(spriteRender7 != null)
        {
            spriteRender7.sortingLayerName = sortLayerTarget;
        }
        if(spriteRender8 != null)
        {
            spriteRender8.sortingLayerName = sortLayerTarget;
        }
        if(spriteRender9 != null)
        {
            spriteRender9.sortingLayerName = sortLayerTarget;
        }
    }
}
