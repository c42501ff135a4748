using System;
using UnityEngine;

/// <summary>
/// The mystic's and warlock's toxic fumes (tier 12 / 22 second skill). Stays where it was cast and
/// every second poisons each living foe nearby for 1% of its health (1.5% for the warlock), for the
/// skill's duration, or until its hero's skill effect is cancelled (benched or fallen).
/// </summary>
public class SkillToxicFumes : MonoBehaviour
{
    public Hero thisHero;

    float dmgTimer;

    // The tier whose skill hits for 1.5% instead of 1%.
    protected virtual int strongTier { get { return 22; } }

    protected virtual Vector3 centre()
    {
        return transform.position;
    }

    void Start()
    {
        Destroy(gameObject, thisHero.getSkillNums(2, 2));
    }

    protected virtual void Update()
    {
        if(thisHero.activeSkill2ActiveTimer <= 0f)
        {
            Destroy(gameObject);
            return;
        }

        dmgTimer += Time.deltaTime;
        if(dmgTimer >= 1.0f)
        {
            dmgTimer = 0f;

            float dmgPercent = 0.01f;
            if(thisHero.tier == strongTier)
            {
                dmgPercent = 0.015f;
            }

            for(int i = EnemyManager.Instance.enemyList.Count - 1; i >= 0; i--)
            {
                Enemy testEnemy = EnemyManager.Instance.enemyList[i];

                if(testEnemy.isInGameArea && testEnemy.currHp > 0.0 && testEnemy != null)
                {
                    if((testEnemy.transform.position - centre()).magnitude <= 2.0f)
                    {
                        double dmg = Math.Round(testEnemy.maxHp * dmgPercent, 0);

                        testEnemy.takeDamage(dmg, thisHero, false);
                    }
                }
            }
        }
    }
}
