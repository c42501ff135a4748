using System;
using UnityEngine;

/// <summary>
/// The mystic's and warlock's toxic fumes (tier 12 / 22 second skill). Stays where it was cast and
/// every second poisons each living foe nearby for 1% of its health (1.5% for the warlock), for the
/// skill's duration.
/// </summary>
public class SkillToxicFumes : MonoBehaviour
{
    public Hero thisHero;

    float dmgTimer;

    void Start()
    {
        Destroy(gameObject, thisHero.getSkillNums(2, 2));
    }

    void Update()
    {
        dmgTimer += Time.deltaTime;
        if(dmgTimer >= 1.0f)
        {
            dmgTimer = 0f;

            float dmgPercent = 0.01f;
            if(thisHero.tier == 22)
            {
                dmgPercent = 0.015f;
            }

            for(int i = EnemyManager.Instance.enemyList.Count - 1; i >= 0; i--)
            {
                Enemy testEnemy = EnemyManager.Instance.enemyList[i];

                if(testEnemy.isInGameArea && testEnemy.currHp > 0.0 && testEnemy != null)
                {
                    if((testEnemy.transform.position - transform.position).magnitude <= 2.0f)
                    {
                        double fumesDmg = Math.Round(testEnemy.maxHp * dmgPercent, 0);

                        testEnemy.takeDamage(fumesDmg, thisHero, false);
                    }
                }
            }
        }
    }
}
