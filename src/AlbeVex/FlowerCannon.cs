/*
 * Destructible map object. Life starts at totleLife, each BeAttack subtracts the computed damage,
 * and dropping below zero destroys it.
 */
using UnityEngine;

namespace AlbeVex
{
    public class FlowerCannon : MapObj
    {
        private float m_currectLife = 0;
        public float totleLife;

        private void Start()
        {
            m_currectLife = totleLife;
        }

        public void BeAttack(DamageData damage)
        {
            damage.CalDamage(0, 0);
            m_currectLife -= damage.calDamageValue;
            // Strictly below zero, so a hit leaving exactly 0 life keeps the object in place.
            if (m_currectLife < 0)
            {
                m_currectLife = 0;
                Dead();
            }
        }

        public void Dead()
        {
            Destroy(gameObject);
        }
    }
}
