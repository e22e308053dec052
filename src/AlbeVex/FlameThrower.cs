using UnityEngine;
using System.Collections.Generic;

namespace AlbeVex
{
    /// <summary>
    /// A flame held at the muzzle: every damageDelay seconds it damages each enemy inside a cone
    /// along its forward, as long as its AttackBase's range (or length when that is 0) and
    /// angle degrees to either side. Without an AttackBase (the copy FlameThrowerGun requires on
    /// the gun itself) it does nothing.
    /// </summary>
    public class FlameThrower : MonoBehaviour
    {
        /// <summary>
        /// Seconds between two hits (set by FlameThrowerGun from the shoot delay).
        /// </summary>
        [HideInInspector]
        public float damageDelay;
        public float length = 5;
        public float angle = 30;

        [System.NonSerialized]
        private float m_timer = float.MaxValue;

        void Update()
        {
            AttackBase ab = GetComponent<AttackBase>();
            if (ab == null)
            {
                return;
            }
            float delay = damageDelay > 0 ? damageDelay : 0.1f;
            m_timer = Mathf.Min(m_timer + Time.deltaTime, delay);
            if (m_timer < delay)
            {
                return;
            }
            List<GameObject> targets = FindTargets(ab);
            if (targets.Count == 0)
            {
                return;
            }
            m_timer -= delay;
            foreach (GameObject target in targets)
            {
                ab.Damage(target, transform.position);
                ab.ShowHitEffect(target.transform.position);
            }
        }

        List<GameObject> FindTargets(AttackBase ab)
        {
            List<GameObject> list = new List<GameObject>();
            float reach = ab.range > 0 ? ab.range : length;
            Vector3 origin = transform.position;
            Vector3 forward = transform.forward;
            forward.y = 0;
            Collider[] cols = Physics.OverlapSphere(origin, reach, ab.GetTargetMask());
            foreach (Collider col in cols)
            {
                GameObject obj = AttackBase.GetTargetObject(col);
                if (list.Contains(obj) || !ab.CanHit(obj, col.gameObject.layer))
                {
                    continue;
                }
                // Angle is measured on the ground plane; a target right at the nozzle always burns.
                Vector3 to = obj.transform.position - origin;
                to.y = 0;
                if (to.magnitude < 0.5f || Vector3.Angle(forward, to) <= angle)
                {
                    list.Add(obj);
                }
            }
            return list;
        }
    }
}
