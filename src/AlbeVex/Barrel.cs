/*
 * Destructible map object. Start fills life from totleLife, and each BeAttack subtracts the
 * computed damage. The hit that takes life to zero or below calls Boom, which shows boomeffect at
 * mid-height for 2 s and removes the barrel.
 */
using UnityEngine;

namespace AlbeVex
{
    public class Barrel : MapObj
    {
        private float m_currectLife = 0;
        public GameObject boomeffect;
        public float totleLife;

        private void Start()
        {
            m_currectLife = totleLife;
        }

        void Update()
        {

        }

        public void BeAttack(DamageData damage)
        {
            // A barrel that has already exploded ignores the hits that land before it is removed.
            if (m_currectLife <= 0)
            {
                return;
            }
            // calDamageValue is read only after CalDamage(0, 0) has run on this damage.
            damage.CalDamage(0, 0);
            m_currectLife -= damage.calDamageValue;
            if (m_currectLife <= 0)
            {
                m_currectLife = 0;
                Boom();
            }
        }

        public void Boom()
        {
            GameObject eff = Instantiate(boomeffect);
            Vector3 pos = transform.position;
            // The effect is lifted by half the CapsuleCollider height, so the barrel needs a
            // CapsuleCollider.
            pos.y += GetComponent<CapsuleCollider>().height / 2;
            eff.transform.position = pos;
            Destroy(eff, 2f);

            Destroy(gameObject);
        }
    }
}
