using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// A hero or gun skill on a skill prefab (SkillConfig.skillList, Hero.skill). The skill bar
    /// regenerates up to MaxNum charges, one per Cooldown seconds; using a charge calls ExplorSkill.
    /// Skills whose step is HoldTime then show a hold phase of HoldTime seconds on the bar.
    /// Talents: SKILL_CD shortens the cooldown, SKILL_TIME lengthens the hold time.
    /// </summary>
    public class SkillBase : MonoBehaviour
    {
        public Sprite icon;
        /// <summary>
        /// Text id of the name (TextConfig), also the analytics name.
        /// </summary>
        public string skillName;
        /// <summary>
        /// Text id of the description (TextConfig).
        /// </summary>
        public string skillDes;
        /// <summary>
        /// ClickButton fires on click; any other value aims while pressed and fires on release.
        /// </summary>
        public ExplorSkillType explorType = ExplorSkillType.ClickButton;
        /// <summary>
        /// HoldTime shows a hold phase after use; the default (0) goes straight back to cooldown.
        /// </summary>
        public SkillStep step;
        /// <summary>
        /// Seconds to regain one charge.
        /// </summary>
        public float cooldown = 10f;
        /// <summary>
        /// Charges that can be stored.
        /// </summary>
        public int maxNum = 1;
        /// <summary>
        /// Seconds the skill's effect lasts.
        /// </summary>
        public float holdTime = 0f;
        /// <summary>
        /// Strength factor that the subclasses apply to their values (shield life, buff values,
        /// heal).
        /// </summary>
        public float ValueBase = 1f;
        /// <summary>
        /// Reach of an aimed skill, drawn by the hero canvas while aiming.
        /// </summary>
        public float skillRange = 5f;
        /// <summary>
        /// Animator state that the user plays for the skill (ActorSkill).
        /// </summary>
        public string animState = string.Empty;
        public AudioClip skillaudio;
        /// <summary>
        /// Effect prefab placed on the user when the skill is used; it lives HoldTime seconds, or
        /// effectTime when the skill has no hold time.
        /// </summary>
        public GameObject skillEffect;
        public float effectTime = 2f;

        /// <summary>
        /// Cooldown shortened by the SKILL_CD talent (a fraction, at most 90 %).
        /// </summary>
        public virtual float Cooldown
        {
            get
            {
                float rate = AttributeConfig.GetIns().GetAttributeByType(AttributeType.SKILL_CD);
                rate = Mathf.Clamp(rate, 0f, 0.9f);
                return cooldown * (1 - rate);
            }
        }

        public virtual int MaxNum
        {
            get { return maxNum; }
        }

        /// <summary>
        /// Hold time lengthened by the SKILL_TIME talent, like the summon lifetime: 1 + bonus.
        /// </summary>
        public virtual float HoldTime
        {
            get
            {
                return holdTime * (1 + AttributeConfig.GetIns().GetAttributeByType(AttributeType.SKILL_TIME));
            }
        }

        public float GetSkillRange()
        {
            return skillRange;
        }

        /// <summary>
        /// Common part of using the skill: plays its sound and places its effect on the user.
        /// Subclasses add their own work after calling it and return whether a charge is spent.
        /// </summary>
        public virtual bool ExplorSkill(GameObject user, Vector3 vp)
        {
            if (skillaudio != null)
            {
                GameSound.GetIns().PlaySound(skillaudio);
            }
            if (skillEffect != null && user != null)
            {
                GameObject eff = Instantiate(skillEffect, user.transform.position, user.transform.rotation);
                eff.transform.SetParent(user.transform, true);
                float life = HoldTime > 0 ? HoldTime : effectTime;
                Destroy(eff, life);
            }
            return true;
        }
    }
}
