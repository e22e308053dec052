using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// A straight beam held at the muzzle: it reaches along its forward to the first enemy or wall
    /// and damages that enemy once every damageDelay seconds, with the stats of its AttackBase.
    /// </summary>
    public class BulletLazer : MonoBehaviour
    {
        /// <summary>
        /// Seconds between two hits (set by LazerGun from the shoot delay).
        /// </summary>
        [HideInInspector]
        public float damageDelay;
        public float maxLength = 20;
        /// <summary>
        /// Optional beam model, stretched along its local z to the beam's current length.
        /// </summary>
        public Transform beam;

        [System.NonSerialized]
        private float m_timer = float.MaxValue;
        [System.NonSerialized]
        private float m_length;

        void Update()
        {
            AttackBase ab = GetComponent<AttackBase>();
            if (ab == null)
            {
                return;
            }
            GameObject target = ab.FindBeamTarget(maxLength, out m_length);
            if (beam != null)
            {
                Vector3 scale = beam.localScale;
                beam.localScale = new Vector3(scale.x, scale.y, m_length);
            }
            // The timer is capped at one interval, so a target entering the beam is hit at once.
            float delay = damageDelay > 0 ? damageDelay : 0.1f;
            m_timer = Mathf.Min(m_timer + Time.deltaTime, delay);
            if (target != null && m_timer >= delay)
            {
                m_timer -= delay;
                Vector3 hitpos = transform.position + transform.forward * m_length;
                ab.Damage(target, hitpos);
                ab.ShowHitEffect(hitpos);
            }
        }
    }
}
