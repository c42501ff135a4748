using UnityEngine;

/// <summary>
/// Keeps a skill's cast particles on the hero that cast them. Hero.useSkill places them 0.5 above
/// the hero and destroys them after 1 second.
/// </summary>
public class SkillParticlesFollow : MonoBehaviour
{
    [Header("Automatically Set Attributes")]
    public Hero heroToFollow;

    // Update is called once per frame
    void Update()
    {
        if (heroToFollow != null)
        {
            transform.position = heroToFollow.transform.position + new Vector3(0, 0.5f, 0);
        }
    }
}
