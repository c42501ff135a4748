using UnityEngine;

/// <summary>
/// The champion's and supreme champion's fire coat (tier 15 / 30 second skill). The toxic fumes'
/// rules, but it follows its hero and burns the foes near the hero (1.5% for the supreme champion).
/// </summary>
public class SkillFireCoat : SkillToxicFumes
{
    protected override int strongTier { get { return 30; } }

    protected override Vector3 centre()
    {
        return thisHero.transform.position;
    }

    protected override void Update()
    {
        transform.position = thisHero.transform.position + new Vector3(0f, 0.5f, 0f);
        base.Update();
    }
}
