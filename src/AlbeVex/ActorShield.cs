/*
 * Spawns a shield from the shield prefab, sizes its hit points from the user's Hp, and attaches it
 * to the user for HoldTime; the method returns true.
 */
using UnityEngine;

namespace AlbeVex { 
public class ActorShield : SkillBase
{
    public GameObject shield;
    public float lifepercent;
    public override bool ExplorSkill(GameObject user, Vector3 vp)
        {
        base.ExplorSkill(user, vp);
        GameObject shieldObj = GameObject.Instantiate<GameObject>(shield); 
        // Shield Hp is lifepercent × ValueBase × the user's Hp attribute; for example, 0.2 × 1 ×
        // 500 gives 100.
        shieldObj.GetComponent<HeroShield>().SetActorAttribute(AttType.Hp, lifepercent * this.ValueBase * user.GetComponent<Hero>().GetActorAttribute(AttType.Hp, false));
        shieldObj.GetComponent<HeroShield>().m_lifePercent = 1;
        shieldObj.GetComponent<HeroShield>().ShieldHero(user, this.HoldTime);
        return true;
    }
}
}
