/*
 * Applies one timed buff to the user for each entry in the parallel buff arrays; each buff lasts
 * HoldTime and records this skill's object as its source.
 */
using UnityEngine;

namespace AlbeVex { 
public class AddBuff : SkillBase
{
        public GameObject[] holdEffect;
        public AttType[] bftype;
        public AddType[] addType;
        public float[] addValue;
    public override bool ExplorSkill(GameObject user, Vector3 vp)
    {
        base.ExplorSkill(user, vp);//走自己的流程
        // Index i in addType, holdEffect and addValue belongs to bftype[i], so those arrays need
        // at least as many entries as bftype.
        for (int i = 0; i < bftype.Length; i++)
        {
            ActorBuff buff = new ActorBuff();
                buff.damageobj = this.gameObject;
                buff.addtype = addType[i];
            buff.buffTime = this.HoldTime;
            buff.atttype = bftype[i];
                buff.effect = holdEffect[i];
                // For example, addValue 0.1 with ValueBase 2 gives a buff value of 0.2.
                buff.value = this.addValue[i] * ValueBase;
                user.GetComponent<ActorBase>().AddActorBuff(buff);
        }
        return true;
    }
}
}
