using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// One incoming hit (or heal, when damagevalue is negative) as the target receives it in
    /// BeAttack. The target calls CalDamage with its defence and dodge chance to get the final
    /// calDamageValue.
    /// </summary>
    public class DamageData
    {
        /// <summary>
        /// Raw damage; negative values heal.
        /// </summary>
        public float damagevalue;
        /// <summary>
        /// Factor on damagevalue (attack rate, crit multiplier).
        /// </summary>
        public float damageRate = 1;
        public bool isCrit;
        public bool isMiss;
        /// <summary>
        /// Final amount taken from life, set by CalDamage.
        /// </summary>
        public float calDamageValue;
        /// <summary>
        /// Direction of the hit.
        /// </summary>
        public Vector3 damageVector;

        public DamageData()
        {
        }

        /// <summary>
        /// Final value = damagevalue × damageRate − defence, rounded, at least 1. Heals (value 0 or
        /// below) ignore defence and never miss. hit is the chance (0..1) that the hit is dodged,
        /// which leaves 0 damage and sets isMiss. Example: 30 × 1 against defence 10 gives 20.
        /// </summary>
        public void CalDamage(float defence, float hit)
        {
            isMiss = false;
            float raw = damagevalue * damageRate;
            if (raw <= 0)
            {
                calDamageValue = Mathf.Round(raw);
                return;
            }
            if (hit > 0 && Random.Range(0f, 1f) < hit)
            {
                isMiss = true;
                isCrit = false;
                calDamageValue = 0;
                return;
            }
            float value = Mathf.Round(raw - defence);
            if (value < 1)
            {
                value = 1;
            }
            calDamageValue = value;
        }
    }
}
