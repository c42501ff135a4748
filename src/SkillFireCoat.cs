using System;
using UnityEngine;

/// <summary>
/// The champion's and supreme champion's fire coat (tier 15 / 30 second skill). Follows its hero
/// and every second burns each living foe near the hero for 1% of its health (1.5% for the supreme
/// champion), for the skill's duration.
/// </summary>
public class SkillFireCoat : MonoBehaviour
{
    public Hero thisHero;

    float dmgTimer;

    void Start()
    {
        Destroy(gameObject, thisHero.getSkillNums(2, 2));
    }

    void Update()
    {
        transform.position = thisHero.transform.position + new Vector3(0f, 0.5f, 0f);

        dmgTimer += Time.deltaTime;
        if(dmgTimer >= 1.0f)
        {
            dmgTimer = 0f;

            float dmgPercent = 0.01f;
            if(thisHero.tier == 30)
            {
                dmgPercent = 0.015f;
            }

            for(int i = EnemyManager.Instance.enemyList.Count - 1; i >= 0; i--)
            {
                Enemy testEnemy = EnemyManager.Instance.enemyList[i];

                if(testEnemy.isInGameArea && testEnemy.currHp > 0.0 && testEnemy != null)
                {
                    if((testEnemy.transform.position - thisHero.transform.position).magnitude <= 2.0f)
                    {
                        double burnDmg = Math.Round(testEnemy.maxHp * dmgPercent, 0);

                        testEnemy.takeDamage(burnDmg, thisHero, false);
                    }
                }
            }
        }
    }
}
