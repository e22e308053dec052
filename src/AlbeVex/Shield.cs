/*
 * An ActorBase for a shield with its own hit points. BeAttack computes damage against the shield's
 * Defence through CalDamage and ignores positive damage while m_actorwudi is above zero. It then
 * turns the result into a life fraction and reports the number and the bar change to the game UI.
 * A hit that leaves life above zero sends PlayBeAttack to sheildObj, and the hit that empties it
 * runs Dead once and sends BreakShield to holder.
 */
using UnityEngine;

namespace AlbeVex
{
    public class Shield : ActorBase
    {
        //获得本体
        [HideInInspector]
        public GameObject sheildObj;
        //获得
        [HideInInspector]
        public GameObject holder;


        void Start()
        {
            m_lifePercent = 1.0f;
        }
        public override void BeAttack(DamageData damage)
        {
            damage.CalDamage(GetActorAttribute(AttType.Defence), 0);
            if (m_actorwudi > 0 && damage.calDamageValue > 0)
            {
                return;
            }
            float lastPercent = m_lifePercent;
            // Life is stored as a fraction of max Hp, so the remaining amount is recomputed from
            // it: with Hp 200 at 0.5 and 30 damage, 70 remains and the fraction becomes 0.35.
            float remainingHp = (m_lifePercent * GetActorAttribute(AttType.Hp) - damage.calDamageValue);
            m_lifePercent = remainingHp / GetActorAttribute(AttType.Hp);
            float newPercent = m_lifePercent;
            AutoGameControl.GetIns().uigame.ShowDamageText(gameObject , damage);
            AutoGameControl.GetIns().uigame.ShowMonsterLifeBar(gameObject, lastPercent, newPercent);
            if (m_lifePercent <= 0)
            {
                // The isDead guard makes the death path run only once even if more hits arrive.
                // Setting the fraction to -0.1 keeps it below zero afterward.
                if (!isDead)
                {
                    isDead = true;
                    m_lifePercent = -0.1f;
                    
                    Dead(damage.damageVector);
                    holder.SendMessage("BreakShield", SendMessageOptions.DontRequireReceiver);
                }
            }
            else
            {
                sheildObj.SendMessage("PlayBeAttack", SendMessageOptions.DontRequireReceiver);
            }
        }

    }
}
