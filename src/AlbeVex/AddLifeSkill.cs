/*
 * Heals the user by a share of their Hp attribute by sending it through the normal damage path.
 */
using UnityEngine;

namespace AlbeVex { 
public class AddLifeSkill : SkillBase
{
    public float percent;
    //加血的方法，返回真即让主角的状态为release攻击状态
    public override bool ExplorSkill(GameObject user, Vector3 vp)
    {
        base.ExplorSkill(user, vp);//走自己的流程
        DamageData data = new DamageData();
        // The value is negated, so Hp 400, percent 0.25 and ValueBase 1 send -100 into BeAttack.
        data.damagevalue = - user.GetComponent<Hero>().GetActorAttribute(AttType.Hp, false) * percent * ValueBase;
        data.damageRate = 1;
        data.isCrit = false;
        data.damageVector = new Vector3();
        user.GetComponent<Hero>().BeAttack(data);
        return true;
    }
}
}
