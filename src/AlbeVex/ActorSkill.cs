/*
 * A dash skill. It plays an optional sound. If an animation state is set and not already playing,
 * it cross-fades into that state, tweens the user forward and shows an after-image. Cooldown
 * returns the field as is, and MaxNum adds the sprint attribute to the base count.
 */
using DG.Tweening;
using UnityEngine;

namespace AlbeVex { 
public class ActorSkill : SkillBase
    {
        public float timelen = 0.5f;
        public float len = 3;

        public override float Cooldown
        {
            get
            {
                return cooldown;
            }
        }

        public override int MaxNum
        {
            get
            {
                // The SPRINT attribute is truncated to int, so a value of 1.9 adds one charge.
                return base.MaxNum + (int)AttributeConfig.GetIns().GetAttributeByType(AttributeType.SPRINT);
            }
        }
    public override bool ExplorSkill(GameObject user, Vector3 vp)
    {
            if (skillaudio != null)
            {
                GameSound.GetIns().PlaySound(skillaudio);
            }
            if (animState != string.Empty)
            {
                // Refusing while the dash state is already current stops a second press from
                // stacking another move tween; returning false tells the caller nothing was cast.
                if (user.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(animState))
                    return false;
                user.GetComponent<Animator>().CrossFade(animState, 0);
                // The dash carries the user len units the way it faces over timelen seconds, with
                // the after-image on meanwhile.
                user.transform.DOBlendableMoveBy(user.transform.forward * len, timelen);
                user.GetComponent<Hero>().ShowAfterEffect(timelen);
                return true;
            }
            // With an empty animState the skill returns false, even though the sound above has
            // already played.
            return false;
    }
}
}
