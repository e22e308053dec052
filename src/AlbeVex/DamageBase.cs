using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// Kind of damage, on a damage prefab (ExplosiveObj.damageObj, ContinueDamageCube.damage) and
    /// passed along in AttackData.damageObj. DamageManager asks it to show its hit on each target.
    /// </summary>
    public class DamageBase : MonoBehaviour
    {
        /// <summary>
        /// Effect placed on a target that takes this damage.
        /// </summary>
        public GameObject hitEffect;
        public float hitEffectTime = 1f;
        /// <summary>
        /// Height of the effect above the target's position.
        /// </summary>
        public float hitHeight = 1f;

        /// <summary>
        /// Places the hit effect on the target; it is removed after hitEffectTime.
        /// </summary>
        public void ShowHit(GameObject target)
        {
            if (hitEffect == null || target == null)
            {
                return;
            }
            GameObject eff = Instantiate(hitEffect, target.transform.position + new Vector3(0, hitHeight, 0), new Quaternion());
            Destroy(eff, hitEffectTime);
        }
    }
}
