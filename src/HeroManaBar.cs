using UnityEngine;

/// <summary>
/// The hero's mana bar: the health bar's rules (it hides with it while the hero is dead), just
/// under it.
/// </summary>
public class HeroManaBar : HeroHealthBar
{
    protected override float barAmt()
    {
        return thisHero.currMana / (float)thisHero.getActMaxMana();
    }

    protected override float barHeight()
    {
        return 1.3f;
    }
}
