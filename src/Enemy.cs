/*
 * Spawns, drives and kills one enemy unit. Start builds its stats from whichever mode is running
 * (the Underground or Pirate Raid minigame, or the main game through GameManager), applies type
 * multipliers and random spreads, spawns a health bar and adds the enemy to
 * EnemyManager.enemyList. Each frame, Update checks pauses, applies damage over time, the type 3
 * heal and the slow, stun and attack-slow effects, then either walks the unit to startPos or
 * chases the nearest living hero and runs a timed attack cycle. takeDamage handles every hit,
 * including the enemy's own periodic and reflected damage; the lethal hit pays out drops,
 * experience and counters and moves the wave on. Status flags set in takeDamage are cleared in
 * Update once the hero skill timers that hold them run out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Enemy : MonoBehaviour {
    [Header("Manually Set Attributes")]
    public int type;
    public bool isBoss;
    /// <summary>
    /// When set, a kill outside the minigames drops five chests at fixed offsets instead of the
    /// usual chest-or-coin roll.
    /// </summary>
    public bool isEvilChest;
    /// <summary>
    /// Distance to the target hero at which the unit stops walking and starts its attack timer;
    /// Start adds a random spread to the value set in the inspector.
    /// </summary>
    public float range;

    [Header("Automatically Set Attributes")]
    public bool isInGameArea;
    /// <summary>
    /// The point Update walks toward while isInGameArea is false; walking stops within 0.35 units
    /// of it. Start does not set it.
    /// </summary>
    public Vector3 startPos;
    Vector3 targetPosition = new Vector3(0.0f, 0.0f, 0.0f);
    /// <summary>
    /// Chosen by findClosestHero; set back to null and re-picked when its hp is found at zero or
    /// below.
    /// </summary>
    public Hero targetHero;

    /// <summary>
    /// The seconds between attacks, rolled in Start. getActDmg also multiplies dps by it, so a
    /// slower attacker deals more per swing. savedAttSpeed keeps the rolled value so that attack
    /// slows scale from it and can restore it.
    /// </summary>
    public float attSpeed;
    float savedAttSpeed;
    /// <summary>
    /// dps and maxHp are fixed and rounded in Start; currHp starts at maxHp and only takeDamage and
    /// a type 3 heal change it. currHp at zero or below marks the unit dead for both Update and
    /// takeDamage.
    /// </summary>
    public double dps;
    public double currHp;
    public double maxHp;

    /// <summary>
    /// Countdown to the next heal of a type 3 unit, re-rolled to 15 to 25 seconds after each heal.
    /// </summary>
    float medicTimer;

    public bool isPoisoned;
    /// <summary>
    /// Adds up frame time while poisoned; a poison tick happens each time it reaches one second.
    /// </summary>
    float poisonedTimer;

    public bool isSlowed;
    public bool isStunned;
    public bool isAttSlowed;
    /// <summary>
    /// Set to one second when the melee skill tree stun lands; the stun lasts at least until it
    /// runs down. skillTreeSlowedTimer plays the same role for the attack slow.
    /// </summary>
    float skillTreeStunnedTimer;
    float skillTreeSlowedTimer;

    /// <summary>
    /// Rolled between 2 and 3 in Start; slows overwrite movementSpeed as a fraction of
    /// savedMovementSpeed and restore it when they end.
    /// </summary>
    float movementSpeed;
    float savedMovementSpeed;
    /// <summary>
    /// Adds up while the target is in range; an attack starts when it reaches the effective attack
    /// interval.
    /// </summary>
    float attackTimer;
    /// <summary>
    /// An attack starts the animation and sets attackAnimTimer; the hit itself is resolved only
    /// when that timer runs out. In between, Update skips moving and retargeting.
    /// </summary>
    bool isInAttackAnim;
    float attackAnimTimer;
    float checkForNewHeroTimer;

    /// <summary>
    /// Adds up frame time while the gas skill of hero31 is active; each full second deals one gas
    /// tick.
    /// </summary>
    float gasTimer;

    Animator animator;

    /// <summary>
    /// First child of the enemy, holding the Animator and the sprite children that make up the
    /// visual.
    /// </summary>
    GameObject actualUnit;
    /// <summary>
    /// Ten fixed slots used by updSortLayer. Start sets slot 0 directly, and addSpriteRenderer
    /// fills slots 1 to 9 in hierarchy order.
    /// </summary>
    public SpriteRenderer spriteRender0;
    SpriteRenderer spriteRender1;
    SpriteRenderer spriteRender2;
    SpriteRenderer spriteRender3;
    SpriteRenderer spriteRender4;
    SpriteRenderer spriteRender5;
    SpriteRenderer spriteRender6;
    SpriteRenderer spriteRender7;
    SpriteRenderer spriteRender8;
    SpriteRenderer spriteRender9;

    float stuckTimer;
    Vector3 lastPosition;
    bool clickedToMove;

    void Start() {
        // Moves every enemy under one shared parent object, whatever spawned it.
        transform.SetParent(EnemyManager.Instance.enemyParent.transform);

        actualUnit = transform.GetChild(0).gameObject;
        animator = actualUnit.GetComponent<Animator>();
        // The loop below starts at child 0 as well, so the first renderer is also stored in slot
        // 1. It then walks each child and each grandchild; a child with no SpriteRenderer gives
        // null, which fills no slot.
        spriteRender0 = actualUnit.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();
        for (int i = 0; i < actualUnit.transform.childCount; i++) {
            GameObject child = actualUnit.transform.GetChild(i).gameObject;
            addSpriteRenderer(child.GetComponent<SpriteRenderer>());

            for (int j = 0; j < child.transform.childCount; j++) {
                addSpriteRenderer(child.transform.GetChild(j).gameObject.GetComponent<SpriteRenderer>());
            }
        }

        //Determine Stats
        if (TheUnderground.Instance.playingMiniGame) {
            double mult = 1;
            if (GameManager.Instance.statHighestWave >= 4500) {
                mult = 1000.0f;
            }
            else if (GameManager.Instance.statHighestWave >= 4000) {
                mult = 900.0f;
            }
            else if (GameManager.Instance.statHighestWave >= 3500) {
                mult = 800.0f;
            }
            else if (GameManager.Instance.statHighestWave >= 3000) {
                mult = 700.0f;
            }
            else if (GameManager.Instance.statHighestWave >= 2500) {
                mult = 600.0f;
            }
            else if (GameManager.Instance.statHighestWave >= 2000) {
                mult = 500.0f;
            }
            else if (GameManager.Instance.statHighestWave >= 1500) {
                mult = 400.0f;
            }
            else if (GameManager.Instance.statHighestWave >= 1000) {
                mult = 300.0f;
            }
            else if (GameManager.Instance.statHighestWave >= 500) {
                mult = 200.0f;
            }
            else {
                mult = 100.0f;
            }

            // The multiply writes back into the shared TheUnderground.enemyDps. Every enemy
            // started after wave 1 therefore multiplies it again, and the value grows by mult on
            // each spawn rather than being recomputed from a base.
            if (TheUnderground.Instance.onWaveNum > 1) {
                TheUnderground.Instance.enemyDps *= mult;
            }

            dps = TheUnderground.Instance.enemyDps;
            // Underground hp is twenty seconds of the enemy's own dps; for example, dps 3000 gives
            // maxHp 60000.
            maxHp = (dps * 20);

            // Underground enemies skip the walk-in to startPos and start looking for heroes at
            // once.
            isInGameArea = true;
        }
        else if (PirateRaid.Instance.playingMiniGame) {
            // Same compounding as the Underground branch, with a flat factor of 7.5 and hp of
            // eighteen times dps.
            if (PirateRaid.Instance.onWaveNum > 1) {
                PirateRaid.Instance.enemyDps *= 7.5f;
            }

            dps = PirateRaid.Instance.enemyDps;
            maxHp = (dps * 18);
        }
        else {
            dps = GameManager.Instance.getActEnemyDps(isBoss);
            maxHp = GameManager.Instance.getActEnemyHp(isBoss);
        }

        // Type 1 gets 1.5 times hp, type 2 gets 1.5 times dps, and type 3 keeps the base values;
        // any other type value also keeps them.
        if (type == 1) {
            dps *= 1.0f; //Normal
            maxHp *= 1.5f; //Normal
        }
        else if (type == 2) {
            dps *= 1.5f; //+50% dps
            maxHp *= 1.0f; //Normal
        }
        else if (type == 3) {
            dps *= 1.0f; //Normal Dps
            maxHp *= 1.0f; //Normal
        }

        // The floor of 1 is applied before rounding, so a dps of 0.3 becomes 1. The hp value gets
        // no floor.
        if (dps < 1) {
            dps = 1;
        }

        // Math.Round with no mode rounds halves to the nearest even number, so 2.5 becomes 2 and
        // 3.5 becomes 4.
        dps = Math.Round(dps, 0);
        maxHp = Math.Round(maxHp, 0);

        // Float Random.Range includes both ends, so the interval can be exactly 0.75 or 2.0
        // seconds.
        attSpeed = UnityEngine.Random.Range(0.75f, 2.0f);
        savedAttSpeed = attSpeed;
        currHp = maxHp;
        movementSpeed = UnityEngine.Random.Range(2.0f, 3.0f);
        savedMovementSpeed = movementSpeed;

        // The spread is type 1 ±0.1, type 2 ±0.8 and any other type ±0.5. For example, an
        // inspector range of 1.5 on a type 2 unit ends up anywhere from 0.7 to 2.3.
        float range1 = 0.0f;
        if (type == 1) {
            range1 = UnityEngine.Random.Range(-0.1f, 0.1f);
        }
        else if (type == 2) {
            range1 = UnityEngine.Random.Range(-0.8f, 0.8f);
        }
        else {
            range1 = UnityEngine.Random.Range(-0.5f, 0.5f);
        }

        range += range1;


        // Bosses get the boss bar prefab. The bar is parented with worldPositionStays false, so it
        // keeps its prefab layout under the UI parent, and it is handed this enemy to read hp
        // from.
        GameObject hpBarObj = null;
        if (!isBoss) {
            hpBarObj = Instantiate(UIManager.Instance.enemyHpSliderPrefab);
        }
        else {
            hpBarObj = Instantiate(UIManager.Instance.enemyBossHpSliderPrefab);
        }
        hpBarObj.transform.SetParent(UIManager.Instance.enemyBarsParent.transform, false);
        hpBarObj.GetComponent<EnemyHealthBar>().thisEnemy = this;

        //Init
        if (type == 3) { //Medic
            // First heal of a type 3 unit comes 15 to 25 seconds after spawn.
            medicTimer = UnityEngine.Random.Range(15.0f, 25.0f);
        }

        if (isBoss) {
            SoundManager.Instance.playBoss();
        }

        // Registration comes last. From here on the enemy is seen by the type 3 heal scan and by
        // the last-enemy check in takeDamage, which counts this list.
        EnemyManager.Instance.enemyList.Add(this);
    }

    /// <summary>
    /// Puts the renderer into the first empty slot from 1 to 9 and stops. A null argument leaves
    /// the slots unchanged, since the slot it fills stays null. Once all nine slots are filled,
    /// further renderers are ignored.
    /// </summary>
    void addSpriteRenderer(SpriteRenderer spriteRenderer) {
        if (spriteRender1 == null) {
            spriteRender1 = spriteRenderer;
            return;
        }
        else if (spriteRender2 == null) {
            spriteRender2 = spriteRenderer;
            return;
        }
        else if (spriteRender3 == null) {
            spriteRender3 = spriteRenderer;
            return;
        }
        else if (spriteRender4 == null) {
            spriteRender4 = spriteRenderer;
            return;
        }
        else if (spriteRender5 == null) {
            spriteRender5 = spriteRenderer;
            return;
        }
        else if (spriteRender6 == null) {
            spriteRender6 = spriteRenderer;
            return;
        }
        else if (spriteRender7 == null) {
            spriteRender7 = spriteRenderer;
            return;
        }
        else if (spriteRender8 == null) {
            spriteRender8 = spriteRenderer;
            return;
        }
        else if (spriteRender9 == null) {
            spriteRender9 = spriteRenderer;
            return;
        }
    }

    /// <summary>
    /// Any trigger contact counts. Only the first one flips the unit into the game area and picks a
    /// target; later contacts do nothing.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other) {
        if (isInGameArea == false) {
            findClosestHero();
            isInGameArea = true;
        }
    }

    /// <summary>
    /// Turns a click on the enemy into an attack order for the selected hero. The mouse point is
    /// moved to the camera's depth and a ray is cast along +z. If that ray hits any 2D collider and
    /// the pointer is not over UI, the hero's current attack is stopped and it is retargeted here,
    /// with its move-by-click flag cleared.
    /// </summary>
    void OnMouseUpAsButton() {
        Vector3 cameraPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3 cameraPos2 = Camera.main.transform.position;
        cameraPos.z = cameraPos2.z;

        Ray ray = new Ray(cameraPos, new Vector3(0, 0, 1));
        RaycastHit2D hit = Physics2D.GetRayIntersection(ray);
        if (hit == true) {
            if (IsPointerOverUIObject() == false) {
                if (GameManager.Instance.selectedHero != null) {
                    Debug.Log("touched enemy");
                    GameManager.Instance.selectedHero.stopHeroAttStuff();
                    GameManager.Instance.selectedHero.setClickedAnEnemy();
                    GameManager.Instance.selectedHero.targetEnemy = this;
                    GameManager.Instance.selectedHero.clickedToMove = false;
                }
            }
        }
    }

    /// <summary>
    /// Casts the current mouse position through every EventSystem raycaster; any result at all
    /// counts as the pointer being over UI.
    /// </summary>
    bool IsPointerOverUIObject() {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    /// <summary>
    /// While hero31 has skill 1 running, is alive and is active, every enemy that retargets is
    /// forced onto hero31. Otherwise the scan starts from the current targetHero and switches only
    /// to a living hero that is strictly closer. Callers that want a fresh pick set targetHero to
    /// null first. An empty activeHeroes list leaves the target unchanged.
    /// </summary>
    void findClosestHero() {
        if (HeroManager.Instance.hero31.activeSkill1ActiveTimer > 0 && HeroManager.Instance.hero31.currHp > 0 && HeroManager.Instance.hero31.isActiveHero) {
            targetHero = HeroManager.Instance.hero31;
        }
        else {
            for (int i = 0; i < GameManager.Instance.activeHeroes.Count; i++) {
                Hero heroObj = GameManager.Instance.activeHeroes[i];
                if (heroObj.currHp > 0) {
                    if (targetHero == null) {
                        targetHero = heroObj;
                    }
                    else if ((heroObj.transform.position - transform.position).magnitude < 
                        (targetHero.transform.position - transform.position).magnitude) {

                        targetHero = heroObj;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies one hit from _fromHero. It first plays a sound and applies the hero-specific side
    /// effects, then subtracts the damage and shows effects. On a lethal hit it runs the whole
    /// death payout before updating the overview hp bars. Update also calls it for gas, poison and
    /// reflected damage, so those can kill and pay out too.
    /// </summary>
    public void takeDamage(double _dmgDealt, Hero _fromHero, bool _isCritHit) {
        // A foe already dead (its body waits out the death animation) takes no more hits, so its
        // death is counted once.
        if (currHp <= 0) {
            return;
        }
        if (_isCritHit == false) {
            SoundManager.Instance.playHit();
        }
        else {
            SoundManager.Instance.playCrit();
        }

        // Melee heroes (type 1) can stun if the skill tree level is positive. randNum is 0.0 to
        // 99.9 in steps of 0.1, because the int Range excludes 1000. With level 5 the chance is
        // 1.0, so 10 of the 1000 values stun, which is 1 percent.
        if (_fromHero.type == 1 && GameManager.Instance.treeMelee5Lvl > 0) {
            float maxChance = GameManager.Instance.treeMelee5Lvl * 0.2f;
            float randNum = UnityEngine.Random.Range(0, 1000) * 0.1f;
            if (randNum < maxChance) {
                isStunned = true;
                skillTreeStunnedTimer = 1.0f;
                if (GameManager.Instance.settingsParticleEffects) {
                    GameObject newParticle = Instantiate(UIManager.Instance.particlesStunSeeingStars);
                    newParticle.transform.position = transform.position + new Vector3(0, 1.75f, 0);
                    newParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                    Destroy(newParticle, 1.0f);
                }

                if (GameManager.Instance.q6Num == 3) {
                    GameManager.Instance.q6CurrVal += 1;
                    GameManager.Instance.checkQuestStatus();
                }
            }
        }

        // These hero skills only set flags. Update applies the slow or attack slow each frame and
        // clears the flag once the matching skill timer reaches zero.
        if (_fromHero == HeroManager.Instance.hero6) {
            if (_fromHero.activeSkill2ActiveTimer > 0) {
                isSlowed = true;
            }
        }

        // Outside the minigames, each hit (not each kill) while this skill runs drops an extra
        // coin worth 35 percent of the normal gold drop. The hero23 branch below does the same at
        // 50 percent.
        if (_fromHero == HeroManager.Instance.hero9) {
            if (_fromHero.activeSkill2ActiveTimer > 0 && TheUnderground.Instance.playingMiniGame == false && PirateRaid.Instance.playingMiniGame == false) {
                double coinAmt = GameManager.Instance.getActGoldDrop(isBoss, false) * 0.35f;
                coinAmt = Math.Round(coinAmt, 0);

                GameObject coin = Instantiate(UIManager.Instance.coinDropPrefab);
                coin.GetComponent<CoinDrop>().fromEnemy = this;
                coin.GetComponent<CoinDrop>().coinNum = 1;
                coin.GetComponent<CoinDrop>().coinAmt = coinAmt;
                coin.transform.position = transform.position;
                coin.transform.SetParent(UIManager.Instance.coinDropParent.transform);
                coin.GetComponent<CoinDrop>().isBoss = false;
            }
        }

        if (_fromHero == HeroManager.Instance.hero10) {
            if (_fromHero.activeSkill2ActiveTimer > 0) {
                isAttSlowed = true;
            }
        }

        if (_fromHero == HeroManager.Instance.hero19) {
            if (_fromHero.activeSkill2ActiveTimer > 0) {
                isSlowed = true;
            }
        }

        if (_fromHero == HeroManager.Instance.hero23) {
            if (_fromHero.activeSkill2ActiveTimer > 0 && TheUnderground.Instance.playingMiniGame == false && PirateRaid.Instance.playingMiniGame == false) {
                double coinAmt = GameManager.Instance.getActGoldDrop(isBoss, false) * 0.50f;
                coinAmt = Math.Round(coinAmt, 0);

                GameObject coin = Instantiate(UIManager.Instance.coinDropPrefab);
                coin.GetComponent<CoinDrop>().fromEnemy = this;
                coin.GetComponent<CoinDrop>().coinNum = 1;
                coin.GetComponent<CoinDrop>().coinAmt = coinAmt;
                coin.transform.position = transform.position;
                coin.transform.SetParent(UIManager.Instance.coinDropParent.transform);
                coin.GetComponent<CoinDrop>().isBoss = false;
            }
        }

        if (_fromHero == HeroManager.Instance.hero24) {
            if (_fromHero.activeSkill2ActiveTimer > 0) {
                isAttSlowed = true;
            }
        }

        //Dmg
        if (_dmgDealt == Mathf.Infinity) {
            _dmgDealt = 1e308;
        }
        currHp -= _dmgDealt;

        //Particles
        if (GameManager.Instance.settingsParticleEffects) {
            GameObject newParticle = Instantiate(UIManager.Instance.particlesBlood);
            newParticle.transform.position = transform.position + new Vector3(0, 0.5f, 0);
            newParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
            Destroy(newParticle, 0.75f);
        }

        //Damage Text
        if (GameManager.Instance.settingsCombatTexts) {
            GameObject newDmgText = Instantiate(UIManager.Instance.dmgTextPrefab);
            newDmgText.GetComponent<Text>().color = Color.white;
            newDmgText.GetComponent<Text>().text = "-" + UIManager.Instance.convertNumberFormat(_dmgDealt.ToString("0"));
            newDmgText.transform.SetParent(UIManager.Instance.dmgTextParent.transform, false);
            Vector3 newPos = new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z);
            UtilityMethods.MoveUiElementToWorldPosition(newDmgText.GetComponent<RectTransform>(), newPos);


            if (_isCritHit == true) {
                newDmgText.GetComponent<Text>().color = UIManager.colorGrey;
                newDmgText.GetComponent<Text>().fontSize = 20;
            }
        }

        //Death
        if (currHp <= 0) {
            currHp = 0;
            EnemyManager.Instance.enemyList.Remove(this);
            animator.Play("Die");
            SoundManager.Instance.playDeath();

            // Each mission slot with value 4 counts kills by a different hero type: m1 ranged
            // (type 2), m2 melee (type 1), m3 type 3.
            if (GameManager.Instance.m1Num == 4 && _fromHero.type == 2) {
                GameManager.Instance.m1CurrVal += 1;
                GameManager.Instance.checkMissionStatus();
            }
            if (GameManager.Instance.m2Num == 4 && _fromHero.type == 1) {
                GameManager.Instance.m2CurrVal += 1;
                GameManager.Instance.checkMissionStatus();
            }
            if (GameManager.Instance.m3Num == 4 && _fromHero.type == 3) {
                GameManager.Instance.m3CurrVal += 1;
                GameManager.Instance.checkMissionStatus();
            }

            if (_fromHero.tier == GameManager.Instance.q3Num) {
                GameManager.Instance.q3CurrVal += 1;
                GameManager.Instance.checkQuestStatus();
            }

            // Normal kills feed the kill stats, achievement 4, two tutorial steps and mission m1
            // value 0. Boss kills feed achievement 5, tutorial step 10 and mission m1 value 1.
            if (isBoss == false) {
                GameManager.Instance.statEnemiesKilled += 1;
                GameManager.Instance.leadEnemiesKilled += 1;
                AchievementManager.Instance.listAch[4].currAmt++;
                AchievementManager.Instance.checkIfAchComplete(4);

                if (UIManager.Instance.onTutNum == 3 && GameManager.Instance.statEnemiesKilled >= 3) {
                    UIManager.Instance.doTutorialScreensV2();
                }
                if (UIManager.Instance.onTutNum == 7 && GameManager.Instance.statEnemiesKilled >= 10) {
                    UIManager.Instance.doTutorialScreensV2();
                }

                if (GameManager.Instance.m1Num == 0) {
                    GameManager.Instance.m1CurrVal += 1;
                    GameManager.Instance.checkMissionStatus();
                }
            }
            else {
                AchievementManager.Instance.listAch[5].currAmt++;
                AchievementManager.Instance.checkIfAchComplete(5);

                if (UIManager.Instance.onTutNum == 10) {
                    UIManager.Instance.doTutorialScreensV2();
                }

                if (GameManager.Instance.m1Num == 1) {
                    GameManager.Instance.m1CurrVal += 1;
                    GameManager.Instance.checkMissionStatus();
                }
            }

            // Gold and chests drop only in the main game. A normal enemy rolls for a chest and
            // drops coins when the roll fails; an evil chest always drops five chests.
            if (TheUnderground.Instance.playingMiniGame == false && PirateRaid.Instance.playingMiniGame == false) {
                if (isEvilChest == false) {
                    // randNum runs from 0.0 to 100.0 in steps of 0.1 (1001 values), and maxChance
                    // is a percent. Ranged killers add half a percent per level of the range tree.
                    // For example, a base of 5 plus level 4 gives 7.0, so 70 of the 1001 values
                    // drop a chest.
                    float randNum = UnityEngine.Random.Range(0, 1000 + 1) * 0.1f;

                    float maxChance = GameManager.Instance.getChestChance(false);
                    if (_fromHero.type == 2) {
                        maxChance += GameManager.Instance.treeRange4Lvl * 0.5f;
                    }

                    // A chest replaces the coin drop and counts toward achievement 7, mission m2
                    // value 0 and quest q4 value 2.
                    if (randNum < maxChance) {
                        GameObject chest = Instantiate(UIManager.Instance.chestDropPrefab);
                        chest.GetComponent<GoldChest>().fromEnemy = this;
                        chest.GetComponent<GoldChest>().coinAmt = GameManager.Instance.getActChestGold(isBoss, false);
                        chest.transform.position = transform.position;
                        chest.transform.SetParent(UIManager.Instance.coinDropParent.transform);
                        chest.GetComponent<GoldChest>().isBoss = isBoss;

                        AchievementManager.Instance.listAch[7].currAmt++;
                        AchievementManager.Instance.checkIfAchComplete(7);

                        if (GameManager.Instance.m2Num == 0) {
                            GameManager.Instance.m2CurrVal += 1;
                            GameManager.Instance.checkMissionStatus();
                        }

                        if (GameManager.Instance.q4Num == 2) {
                            GameManager.Instance.q4CurrVal += 1;
                            GameManager.Instance.checkQuestStatus();
                        }
                    }
                    else {
                        // On a failed chest roll a normal enemy drops one coin and a boss drops
                        // three, numbered 0 to 2 through coinNum.
                        if (isBoss == false) {
                            GameObject coin = Instantiate(UIManager.Instance.coinDropPrefab);
                            coin.GetComponent<CoinDrop>().fromEnemy = this;
                            coin.GetComponent<CoinDrop>().coinNum = 1;
                            coin.GetComponent<CoinDrop>().coinAmt = GameManager.Instance.getActGoldDrop(isBoss, false);
                            coin.transform.position = transform.position + new Vector3(0, 0.75f, 0);
                            coin.transform.SetParent(UIManager.Instance.coinDropParent.transform);
                            coin.GetComponent<CoinDrop>().isBoss = isBoss;
                        }
                        else { //boss
                            for (int i = 0; i < 3; i++) {
                                GameObject coin = Instantiate(UIManager.Instance.coinDropPrefab);
                                coin.GetComponent<CoinDrop>().fromEnemy = this;
                                coin.GetComponent<CoinDrop>().coinNum = i;
                                coin.GetComponent<CoinDrop>().coinAmt = GameManager.Instance.getActGoldDrop(isBoss, false);
                                coin.transform.position = transform.position + new Vector3(0, 0.75f, 0);
                                coin.transform.SetParent(UIManager.Instance.coinDropParent.transform);
                                coin.GetComponent<CoinDrop>().isBoss = isBoss;
                            }
                        }
                    }

                    // Extra roll for bosses killed by a ranged hero while hero34 is active. The
                    // int Range(0, 5) gives 0 to 4, so two extra chests drop one time in five, and
                    // every counter moves by two.
                    if (isBoss && _fromHero.type == 2 && HeroManager.Instance.hero34.isActiveHero) {
                        int randNum2 = UnityEngine.Random.Range(0, 5);
                        if (randNum2 == 0) {
                            for (int i = 0; i < 2; i++) {
                                Vector3 newPos = transform.position;
                                if (i == 1) {
                                    newPos = transform.position + new Vector3(-0.4f, 0, 1.0f);
                                }
                                else {
                                    newPos = transform.position + new Vector3(0.4f, 0, 0.0f);
                                }

                                GameObject chest = Instantiate(UIManager.Instance.chestDropPrefab);
                                chest.GetComponent<GoldChest>().fromEnemy = this;
                                chest.GetComponent<GoldChest>().coinAmt = GameManager.Instance.getActChestGold(isBoss, false);
                                chest.transform.position = newPos;
                                chest.transform.SetParent(UIManager.Instance.coinDropParent.transform);
                                chest.GetComponent<GoldChest>().isBoss = isBoss;
                            }

                            AchievementManager.Instance.listAch[7].currAmt += 2;
                            AchievementManager.Instance.checkIfAchComplete(7);

                            if (GameManager.Instance.m2Num == 0) {
                                GameManager.Instance.m2CurrVal += 2;
                                GameManager.Instance.checkMissionStatus();
                            }

                            if (GameManager.Instance.q4Num == 2) {
                                GameManager.Instance.q4CurrVal += 2;
                                GameManager.Instance.checkQuestStatus();
                            }
                        }
                    }
                }
                else { //Is Evil Chest
                    // The five chests sit at fixed offsets around the body. All chest counters
                    // move by five, and quest q4 value 3 counts the evil chest kill itself once.
                    for (int i = 0; i < 5; i++) {
                        Vector3 newPos = transform.position;
                        if (i == 0) {
                            newPos = transform.position + new Vector3(0, 0, 1.0f);
                        }
                        else if (i == 1) {
                            newPos = transform.position + new Vector3(-0.5f, 0.25f, 2.0f);
                        }
                        else if (i == 2) {
                            newPos = transform.position + new Vector3(0.5f, 0.25f, 2.0f);
                        }
                        else if (i == 3) {
                            newPos = transform.position + new Vector3(-0.5f, -0.25f, 0);
                        }
                        else if (i == 4) {
                            newPos = transform.position + new Vector3(0.5f, -0.25f, 0);
                        }

                        GameObject chest = Instantiate(UIManager.Instance.chestDropPrefab);
                        chest.GetComponent<GoldChest>().fromEnemy = this;
                        chest.GetComponent<GoldChest>().coinAmt = GameManager.Instance.getActChestGold(isBoss, false);
                        chest.transform.position = newPos;
                        chest.transform.SetParent(UIManager.Instance.coinDropParent.transform);
                        chest.GetComponent<GoldChest>().isBoss = isBoss;
                    }

                    AchievementManager.Instance.listAch[7].currAmt += 5;
                    AchievementManager.Instance.checkIfAchComplete(7);

                    if (GameManager.Instance.m2Num == 0) {
                        GameManager.Instance.m2CurrVal += 5;
                        GameManager.Instance.checkMissionStatus();
                    }

                    if (GameManager.Instance.q4Num == 2) {
                        GameManager.Instance.q4CurrVal += 5;
                        GameManager.Instance.checkQuestStatus();
                    }

                    if (GameManager.Instance.q4Num == 3) {
                        GameManager.Instance.q4CurrVal += 1;
                        GameManager.Instance.checkQuestStatus();
                    }
                }
            }

            //Exp
            if (GameManager.Instance.alreadyPlayedWave == false || TheUnderground.Instance.playingMiniGame || PirateRaid.Instance.playingMiniGame) {
                if (GameManager.Instance.tournamentActive && GameManager.Instance.tournamentOnType == 3) {
                    GameManager.Instance.tournamentScore++;
                }

                // The potion multipliers stack: 2 from hero5, 3 from hero20, 6 with both.
                int doublePotionMult = 1;
                if (HeroManager.Instance.hero5.activeSkill2ActiveTimer > 0) {
                    doublePotionMult *= 2;
                }
                if (HeroManager.Instance.hero20.activeSkill2ActiveTimer > 0) {
                    doublePotionMult *= 3;
                }

                int tournExpBoost = 0;
                if (GameManager.Instance.commIcon == 12) {
                    tournExpBoost = 1;
                }
                else if (GameManager.Instance.commIcon == 23) {
                    tournExpBoost = 3;
                }

                // For example, badge14Lvl 2, commIcon 23 (boost 3) and both potions give a normal
                // kill (1+2+3)*6 = 36 and a boss (5+2+3)*6 = 60.
                int expGain = (1 + GameManager.Instance.badge14Lvl + tournExpBoost) * doublePotionMult;
                if (isBoss) {
                    expGain = (5 + GameManager.Instance.badge14Lvl + tournExpBoost) * doublePotionMult;
                }


                _fromHero.equipCurrExp += expGain;
                _fromHero.evolveCurrExp += expGain;

                // Each threshold is checked once per kill, so a gain that passes a threshold
                // triggers one evolve or one new equipment at most.
                if (_fromHero.evolveCurrExp >= _fromHero.evolveNextExp) {
                    _fromHero.evolveHero();
                }

                if (_fromHero.equipCurrExp >= _fromHero.equipNextExp) {
                    EquipmentManager.Instance.getNewEquip(_fromHero);
                }

                //Text
                if (GameManager.Instance.settingsCombatTexts) {
                    GameObject newDmgText = Instantiate(UIManager.Instance.coinDropTextPrefab);
                    newDmgText.GetComponent<Text>().color = Color.green;
                    newDmgText.GetComponent<Text>().fontSize = 16;
                    newDmgText.GetComponent<Text>().text = "+" + (expGain) + "经 验 ";
                    newDmgText.transform.SetParent(UIManager.Instance.dmgTextParent.transform, false);
                    Vector3 newPos = new Vector3(_fromHero.transform.position.x,
                        _fromHero.transform.position.y + 0.5f,
                        _fromHero.transform.position.z);
                    UtilityMethods.MoveUiElementToWorldPosition(newDmgText.GetComponent<RectTransform>(), newPos);
                }
            }

            // While hero33 has skill 1 running, each kill also gives 1 comm experience. Its text
            // shows only when the menu is closed and combat texts are on.
            if (HeroManager.Instance.hero33.activeSkill1ActiveTimer > 0) {
                GameManager.Instance.addNewCommExp(1);
                if (UIManager.Instance.menu.activeSelf == false && GameManager.Instance.settingsCombatTexts) {
                    GameObject newExpGain = Instantiate(UIManager.Instance.commExpTextPrefab);
                    newExpGain.GetComponent<Text>().text = "+" + 1 + " exp";
                    newExpGain.transform.SetParent(UIManager.Instance.dmgTextParent.transform, false);
                    newExpGain.GetComponent<RectTransform>().anchoredPosition = new Vector2(150.0f, -75.0f);
                }
            }

            // Each Underground kill raises one of three aura rewards, chosen at random, by the
            // current wave number. It then asks EnemyManager for the next boss after a one-second
            // wait.
            if (TheUnderground.Instance.playingMiniGame) {
                int waveNum = TheUnderground.Instance.onWaveNum;

                int randNum = UnityEngine.Random.Range(0, 3);
                if (randNum == 0) {
                    TheUnderground.Instance.rewardDmgAura += waveNum;
                }
                else if (randNum == 1) {
                    TheUnderground.Instance.rewardHpAura += waveNum;
                }
                else if (randNum == 2) {
                    TheUnderground.Instance.rewardGoldAura += waveNum;
                }

                EnemyManager.Instance.hellWaitTimer = 1.0f;
                EnemyManager.Instance.needNewBoss = true;
            }
            else if (PirateRaid.Instance.playingMiniGame) {
                int randRune = UnityEngine.Random.Range(0, 3);
                if (randRune == 0) {
                    PirateRaid.Instance.rewardRune1 += 1;
                }
                else if (randRune == 1) {
                    PirateRaid.Instance.rewardRune2 += 1;
                }
                else if (randRune == 2) {
                    PirateRaid.Instance.rewardRune3 += 1;
                }
            }
            else {
                // In the main game, the last normal enemy either calls the boss or, when farming,
                // restarts the wave. A boss kill starts the next wave. A normal kill that leaves
                // others alive changes nothing here.
                if (isBoss == false && (EnemyManager.Instance.enemyList.Count == 0)) {
                    if (GameManager.Instance.isFarmingWave == false) {
                        EnemyManager.Instance.needNewBoss = true;
                    }
                    else {
                        GameManager.Instance.restartWave();
                    }
                }
                else if (isBoss) {
                    GameManager.Instance.doNextWave();
                }
            }

            // The object lives two more seconds so the Die animation can play; zero hp keeps
            // Update and takeDamage inert in the meantime.
            Destroy(gameObject, 2.0f);
        }

        //Update Hp Bars
        EnemyOverviewMenu.Instance.updAggHp();
    }

    /// <summary>
    /// Runs in a fixed order, and any return stops the rest of the frame: pauses, game over, death,
    /// gas, the type 3 heal, poison, slow, stun, attack slow, then movement and attacking. Only a
    /// dead or stunned unit stops partway through; the other effects always run before movement.
    /// </summary>
    void Update() {
        //Pause
        if (GameManager.Instance.prestigePause || TheUnderground.Instance.loadingMiniGame || PirateRaid.Instance.loadingMiniGame || UIManager.Instance.tutv2Pause) {
            // During the tutorial pause a boss freezes in whatever animation it is in. Every other
            // pause forces every unit, boss included, back to Idle.
            if (UIManager.Instance.tutv2Pause && isBoss) {
                return;
            }
            else {
                if (animator.GetCurrentAnimatorStateInfo(0).IsName("Idle") == false) {
                    animator.Play("Idle");
                }
                return;
            }
        }

        if (GameManager.Instance.isGameOver) {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Idle") == false) {
                animator.Play("Idle");
            }
            return;
        }

        if (currHp <= 0) {
            return;
        }

        // While hero31 has skill 2 running, every living enemy loses 1 percent of its max hp each
        // second, rounded. For example, maxHp 2550 gives a tick of 26 (25.5 rounds to the even
        // 26).
        if (HeroManager.Instance.hero31.activeSkill2ActiveTimer > 0) {
            gasTimer += Time.deltaTime;
            if (gasTimer >= 1.0f) {
                gasTimer = 0.0f;
                double dmgTaken = (maxHp * 0.01f);
                dmgTaken = Math.Round(dmgTaken, 0);
                takeDamage(dmgTaken, HeroManager.Instance.hero31, false);
            }
        }

        //Medic Skill
        if (type == 3) {
            medicTimer -= Time.deltaTime;
            if (medicTimer <= 0) {
                //Find Lowest Enemy
                Enemy lowestEnemy = null;
                for (int i = 0; i < EnemyManager.Instance.enemyList.Count; i++) {
                    Enemy enemyObj = EnemyManager.Instance.enemyList[i];
                    if (enemyObj.currHp > 0) {
                        if (lowestEnemy == null) {
                            lowestEnemy = enemyObj;
                        }
                        else if (enemyObj.currHp < lowestEnemy.currHp) {
                            lowestEnemy = enemyObj;
                        }
                    }
                }

                //Heal
                lowestEnemy.currHp += (lowestEnemy.maxHp * 0.15f);
                if (lowestEnemy.currHp > lowestEnemy.maxHp) {
                    lowestEnemy.currHp = lowestEnemy.maxHp;
                }

                //Particles
                if (GameManager.Instance.settingsParticleEffects) {
                    GameObject newParticle = Instantiate(UIManager.Instance.particlesEnemyHeal);
                    newParticle.transform.position = lowestEnemy.transform.position;
                    newParticle.transform.SetParent(UIManager.Instance.particlesParent.transform);
                    Destroy(newParticle, 1.0f);
                }

                medicTimer = UnityEngine.Random.Range(15.0f, 25.0f);
            }
        }

        //Poisoned
        if (isPoisoned) {
            poisonedTimer += Time.deltaTime;
            if (poisonedTimer >= 1.0f) {
                //Posion Dmg is 1%
                if (HeroManager.Instance.hero18.activeSkill2ActiveTimer > 0) {
                    double dmgTaken = (maxHp * 0.015f);
                    dmgTaken = Math.Round(dmgTaken, 0);

                    takeDamage(dmgTaken, HeroManager.Instance.hero18, false);
                }
                else if (HeroManager.Instance.hero3.activeSkill2ActiveTimer > 0) {
                    double dmgTaken = (maxHp * 0.01f);
                    dmgTaken = Math.Round(dmgTaken, 0);

                    takeDamage(dmgTaken, HeroManager.Instance.hero3, false);
                }
                else {
                   isPoisoned = false;
                }
                poisonedTimer = 0.0f;
            }
        }
        else {
            poisonedTimer = 0.0f;
        }

        //Slowed
        if (isSlowed) {
            if (HeroManager.Instance.hero19.activeSkill2ActiveTimer > 0) {
                movementSpeed = savedMovementSpeed * 0.25f;
            }
            else if (HeroManager.Instance.hero6.activeSkill2ActiveTimer > 0) {
                movementSpeed = savedMovementSpeed * 0.5f;
            }
            else {
                isSlowed = false;
                movementSpeed = savedMovementSpeed;
            }
        }

        //Stunned
        if (isStunned) {
            if (skillTreeStunnedTimer > 0) {
                skillTreeStunnedTimer -= Time.deltaTime;
            }

            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Idle") == false) {
                animator.Play("Idle");
            }

            if (HeroManager.Instance.hero8.activeSkill2ActiveTimer > 0) {
                return;
            }
            if (HeroManager.Instance.hero26.activeSkill2ActiveTimer > 0) {
                return;
            }
            if (HeroManager.Instance.hero35.activeSkill2ActiveTimer > 0) {
                return;
            }
            if (skillTreeStunnedTimer > 0) {
                return;
            }

            isStunned = false;
        }

        //Att Slow
        if (isAttSlowed) {
            if (skillTreeSlowedTimer > 0) {
                skillTreeSlowedTimer -= Time.deltaTime;
            }

            if (skillTreeSlowedTimer > 0) {
                attSpeed = savedAttSpeed * 1.5f;
            }
            else if (HeroManager.Instance.hero24.activeSkill2ActiveTimer > 0) {
                attSpeed = savedAttSpeed * 1.5f;
            }
            else if (HeroManager.Instance.hero10.activeSkill2ActiveTimer > 0) {
                attSpeed = savedAttSpeed * 1.35f;
            }
            else {
                isAttSlowed = false;
                attSpeed = savedAttSpeed;
            }
        }

        //Movement
        float actMovementSpeed = movementSpeed;

        if (GameManager.Instance.settings2xGameSpeed || (GameManager.Instance.tournamentActive && (GameManager.Instance.tournamentOnType == 2))
            || (GameManager.Instance.tournamentActive && (GameManager.Instance.tournamentOnType == 3))
            || (GameManager.Instance.tournamentActive && (GameManager.Instance.tournamentOnType == 4))) {
            actMovementSpeed *= 1.75f;
        }

        if (GameManager.Instance.iapTournBoost) {
            actMovementSpeed *= 1.6f;
        }

        if (isInGameArea == false) { //If not in lane area, then double speed
            actMovementSpeed *= 2.0f;
        }

        //Attacking
        if (isInAttackAnim) {
            attackAnimTimer -= Time.deltaTime;
            if (attackAnimTimer <= 0.0f) {
                attackAnimTimer = 0.0f;
                isInAttackAnim = false;

                if (targetHero.currHp > 0 && targetHero != null) {
                    // Damage is built from getActDmg with skills applied and adjusted by the type
                    // matchup. Both reflect skills below fire before the evasion and block rolls,
                    // so the enemy takes reflected damage even from a miss.
                    double dmgDealt = GameManager.Instance.getDmgDealtwTypeMult(getActDmg(false), type, targetHero.type);
                    // Damage reflected to the enemy is a rounded share of the hit: 25 percent for
                    // hero4 and 35 percent for hero21. For example, a 200 hit reflects 50 or 70.
                    if (targetHero == HeroManager.Instance.hero4 && targetHero.activeSkill2ActiveTimer > 0) {
                        double dmgTaken = dmgDealt * 0.25f;
                        dmgTaken = Math.Round(dmgTaken, 0);
                        takeDamage(dmgTaken, targetHero, false);
                    }

                    if (targetHero == HeroManager.Instance.hero21 && targetHero.activeSkill2ActiveTimer > 0) {
                        double dmgTaken = dmgDealt * 0.35f;
                        dmgTaken = Math.Round(dmgTaken, 0);
                        takeDamage(dmgTaken, targetHero, false);
                    }

                    // Both rolls run from 0.0 to 99.9 in steps of 0.1 and are compared to
                    // percents. Evasion is checked first. Block applies only to hits that were not
                    // evaded, at 2 percent per badge10 level, so level 5 blocks 10 percent of
                    // them.
                    float hitChance = UnityEngine.Random.Range(0, 1000) * 0.1f;
                    float blockChance = UnityEngine.Random.Range(0, 1000) * 0.1f;
                    if (hitChance < targetHero.getEvasionChance(false)) {
                        if (GameManager.Instance.settingsCombatTexts) {
                            GameObject newDmgText = Instantiate(UIManager.Instance.dmgTextPrefab);
                            newDmgText.GetComponent<Text>().color = UIManager.colorOrange;
                            newDmgText.GetComponent<Text>().text = "miss";
                            newDmgText.transform.SetParent(UIManager.Instance.dmgTextParent.transform, false);
                            Vector3 newPos = new Vector3(targetHero.transform.position.x,
                                targetHero.transform.position.y + 0.5f, targetHero.transform.position.z);
                            UtilityMethods.MoveUiElementToWorldPosition(newDmgText.GetComponent<RectTransform>(), newPos);
                        }

                        // Evaded hits also count toward mission m2 value 2 and quest q5 value 3.
                        if (GameManager.Instance.m2Num == 2) {
                            GameManager.Instance.m2CurrVal += 1;
                            GameManager.Instance.checkMissionStatus();
                        }

                        if (GameManager.Instance.q5Num == 3) {
                            GameManager.Instance.q5CurrVal += 1;
                            GameManager.Instance.checkQuestStatus();
                        }
                    }
                    else if (blockChance < (GameManager.Instance.badge10Lvl * 2.0f)) {
                        if (GameManager.Instance.settingsCombatTexts) {
                            GameObject newDmgText = Instantiate(UIManager.Instance.dmgTextPrefab);
                            newDmgText.GetComponent<Text>().color = UIManager.colorOrange;
                            newDmgText.GetComponent<Text>().text = "blocked";
                            newDmgText.transform.SetParent(UIManager.Instance.dmgTextParent.transform, false);
                            Vector3 newPos = new Vector3(targetHero.transform.position.x,
                                targetHero.transform.position.y + 0.5f, targetHero.transform.position.z);
                            UtilityMethods.MoveUiElementToWorldPosition(newDmgText.GetComponent<RectTransform>(), newPos);
                        }
                    }
                    else {
                        targetHero.takeDamage(dmgDealt);
                    }
                }
                else {
                    targetHero = null;
                    findClosestHero();
                    animator.Play("Idle");
                }
            }
        }
        else {
            if (isInGameArea) {
                checkForNewHeroTimer += Time.deltaTime;
                if (checkForNewHeroTimer >= 1.0f) {
                    findClosestHero();
                }

                if (targetHero == null) {
                    if (animator.GetCurrentAnimatorStateInfo(0).IsName("Idle") == false) {
                        animator.Play("Idle");
                    }
                    findClosestHero();
                }
                else if (targetHero.currHp <= 0) {
                    targetHero = null;
                    findClosestHero();
                }
                else {
                    //Rotation
                    if (transform.position.x < targetHero.transform.position.x) {
                        transform.rotation = Quaternion.Euler(0, 0, 0);
                    }
                    else {
                        transform.rotation = Quaternion.Euler(0, 180, 0);
                    }

                    // MoveTowards never overshoots, so the unit closes in by at most one frame's
                    // step until the distance is within range.
                    if ((targetHero.transform.position - transform.position).magnitude > range) {
                        //Move
                        float step = actMovementSpeed * Time.deltaTime;
                        transform.position = Vector3.MoveTowards(transform.position, targetHero.transform.position, step);
                        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Run") == false) {
                            animator.Play("Run");
                        }
                    }
                    else {
                        //Stop
                        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Run")) {
                            animator.Play("Idle");
                        }

                        // The interval is shortened by double speed or tournaments (0.625) and by
                        // the boost (0.675), and lengthened when hero32 is active (1.25). For
                        // example, 1.6 becomes 1.0, then 0.675, then 0.84375.
                        float actAttSpeed = attSpeed;
                        if (GameManager.Instance.settings2xGameSpeed || (GameManager.Instance.tournamentActive && (GameManager.Instance.tournamentOnType == 2))
                            || (GameManager.Instance.tournamentActive && (GameManager.Instance.tournamentOnType == 3))
                            || (GameManager.Instance.tournamentActive && (GameManager.Instance.tournamentOnType == 4))) {
                            actAttSpeed *= 0.625f;
                        }
                        if (GameManager.Instance.iapTournBoost) {
                            actAttSpeed *= 0.675f;
                        }

                        if (HeroManager.Instance.hero32.isActiveHero) {
                            actAttSpeed *= 1.25f;
                        }

                        // attackTimer is reset only when an attack fires, so progress carries over
                        // between frames.
                        attackTimer += Time.deltaTime;
                        if (attackTimer >= actAttSpeed) {
                            attackTimer = 0.0f;

                            //Change attack animations
                            int randAnim = UnityEngine.Random.Range(0, 2);
                            if (randAnim == 0) {
                                animator.Play("Attack1");
                            }
                            else if (randAnim == 1) {
                                animator.Play("Attack2");
                            }

                            // Type 1 spawns nothing. Type 2 and every other type spawn a
                            // projectile from half a unit above the enemy, aimed half a unit above
                            // the hero's position at this moment. The damage itself is applied by
                            // this class when attackAnimTimer runs out.
                            if (type == 1) {

                            }
                            else if (type == 2) {
                                GameObject newWeapon = Instantiate(UIManager.Instance.rangeProjectile);
                                newWeapon.transform.position = transform.position + new Vector3(0, 0.5f, 0);
                                newWeapon.GetComponent<Projectile>().targetPos = targetHero.transform.position + new Vector3(0, 0.5f, 0);
                                newWeapon.transform.SetParent(UIManager.Instance.projectileParent.transform);
                            }
                            else { //3 - mage
                                GameObject newWeapon = Instantiate(UIManager.Instance.mageProjectile);
                                newWeapon.transform.position = transform.position + new Vector3(0, 0.5f, 0);
                                newWeapon.GetComponent<Projectile>().targetPos = targetHero.transform.position + new Vector3(0, 0.5f, 0);
                                newWeapon.transform.SetParent(UIManager.Instance.projectileParent.transform);
                            }

                            // The hit normally lands 0.35 seconds after the attack starts. If the
                            // clip is longer than the interval, the clip is sped up to fit and the
                            // delay shrinks in proportion. For example, a 1.2 second clip with a
                            // 0.8 interval gets AnimSpeed 1.5 and a delay of about 0.233 seconds.
                            float newAnimTimer = 0.35f;
                            attackAnimTimer = newAnimTimer;

                            if (animator.GetCurrentAnimatorStateInfo(0).length > actAttSpeed) {
                                attackAnimTimer = (actAttSpeed / animator.GetCurrentAnimatorStateInfo(0).length) * newAnimTimer;
                                float animSpeed = animator.GetCurrentAnimatorStateInfo(0).length / actAttSpeed;
                                animator.SetFloat("AnimSpeed", animSpeed);
                            }
                            else {
                                animator.SetFloat("AnimSpeed", 1f);
                            }

                            isInAttackAnim = true;
                        }
                    }
                }
            }
            else if ((startPos - transform.position).magnitude > 0.35f) {
                //Move
                float step = actMovementSpeed * Time.deltaTime;
                // Outside the game area the unit walks back to startPos and faces along its path;
                // it idles once within 0.35 units.
                transform.position = Vector3.MoveTowards(transform.position, startPos, step);

                if (transform.position.x < startPos.x) {
                    transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                else {
                    transform.rotation = Quaternion.Euler(0, 180, 0);
                }

                if (animator.GetCurrentAnimatorStateInfo(0).IsName("Run") == false) {
                    animator.Play("Run");
                }
            }
            else {
                //Stop
                if (animator.GetCurrentAnimatorStateInfo(0).IsName("Run")) {
                    animator.Play("Idle");
                }
            }
        }
    }

    /// <summary>
    /// Works out one swing's damage as dps times the attack interval, times the skill factor, times
    /// the badge factor, rounded. Hero auras and skills subtract from a factor starting at 1, which
    /// is clamped at 0. bypassSkills skips them but still applies the badge. For example, dps 100,
    /// attSpeed 1.5, hero1 and hero17 active (0.92) and badge9 level 2 (0.94) give 129.72, which
    /// rounds to 130.
    /// </summary>
    public double getActDmg(bool bypassSkills) {
        float multVal1 = 1;

        if (bypassSkills == false) {
            if (HeroManager.Instance.hero1.isActiveHero) {
                multVal1 -= 0.03f;
            }

            if (targetHero == HeroManager.Instance.hero4) {
                if (targetHero.activeSkill1ActiveTimer > 0) {
                    multVal1 -= 0.35f;
                }
            }

            if (targetHero == HeroManager.Instance.hero11) {
                if (targetHero.activeSkill2ActiveTimer > 0) {
                    multVal1 -= 1.0f;
                }
            }

            if (HeroManager.Instance.hero12.activeSkill1ActiveTimer > 0) {
                multVal1 -= 0.15f;
            }

            if (HeroManager.Instance.hero17.isActiveHero) {
                multVal1 -= 0.05f;
            }

            if (targetHero == HeroManager.Instance.hero21) {
                if (targetHero.activeSkill1ActiveTimer > 0) {
                    multVal1 -= 0.5f;
                }
            }

            if (HeroManager.Instance.hero22.activeSkill1ActiveTimer > 0) {
                multVal1 -= 0.25f;
            }

            if (targetHero == HeroManager.Instance.hero29) {
                if (targetHero.activeSkill2ActiveTimer > 0) {
                    multVal1 -= 1.0f;
                }
            }

            if (HeroManager.Instance.hero33.activeSkill2ActiveTimer > 0) {
                multVal1 -= 1.0f;
            }

            if (multVal1 <= 0) {
                multVal1 = 0;
            }
        }

        float multVal2 = 1.0f - (GameManager.Instance.badge9Lvl * 0.03f);

        double dmgDealt = (dps * attSpeed) * multVal1 * multVal2;
        dmgDealt = Math.Round(dmgDealt, 0);

        // The floor of 1 applies only when some damage is left after skills, so a full negation
        // (factor 0) still returns 0.
        if (dmgDealt < 1 && multVal1 > 0) {
            dmgDealt = 1;
        }

        return dmgDealt;
    }

    /// <summary>
    /// Sets one sorting layer on the whole sprite set: "Unit" followed by the number, or "Actors"
    /// for 99. For example, 3 gives "Unit3". Slot 0 is always set, and empty slots are skipped.
    /// </summary>
    public void updSortLayer(int layerNum) {
        string layerName = "Unit" + layerNum;
        if (layerNum == 99) {
            layerName = "Actors";
        }

        spriteRender0.sortingLayerName = layerName;

        if (spriteRender1 != null) {
            spriteRender1.sortingLayerName = layerName;
        }
        if (spriteRender2 != null) {
            spriteRender2.sortingLayerName = layerName;
        }
        if (spriteRender3 != null) {
            spriteRender3.sortingLayerName = layerName;
        }
        if (spriteRender4 != null) {
            spriteRender4.sortingLayerName = layerName;
        }
        if (spriteRender5 != null) {
            spriteRender5.sortingLayerName = layerName;
        }
        if (spriteRender6 != null) {
            spriteRender6.sortingLayerName = layerName;
        }
        if (spriteRender7 != null) {
            spriteRender7.sortingLayerName = layerName;
        }
        if (spriteRender8 != null) {
            spriteRender8.sortingLayerName = layerName;
        }
        if (spriteRender9 != null) {
            spriteRender9.sortingLayerName = layerName;
        }
    }
}
