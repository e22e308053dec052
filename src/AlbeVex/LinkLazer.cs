using UnityEngine;
using System.Collections.Generic;

namespace AlbeVex
{
    /// <summary>
    /// A chaining beam: it reaches along its forward to the first enemy, then jumps from each linked
    /// enemy to the nearest unlinked one within linkRange, up to LinkNumber enemies in all, and
    /// damages every linked enemy once every damageDelay seconds with its AttackBase's stats.
    /// </summary>
    public class LinkLazer : MonoBehaviour
    {
        /// <summary>
        /// Seconds between two hits (set by LazerGun from the shoot delay).
        /// </summary>
        [HideInInspector]
        public float damageDelay;
        /// <summary>
        /// How many enemies the beam links at most (set by LazerGun per star level).
        /// </summary>
        [HideInInspector]
        public int LinkNumber = 1;
        public float maxLength = 20;
        public float linkRange = 6;

        [System.NonSerialized]
        private float m_timer = float.MaxValue;
        [System.NonSerialized]
        private List<GameObject> m_links;

        /// <summary>
        /// The enemies linked this frame, in chain order.
        /// </summary>
        public List<GameObject> Links
        {
            get
            {
                if (m_links == null)
                {
                    m_links = new List<GameObject>();
                }
                return m_links;
            }
        }

        void Update()
        {
            AttackBase ab = GetComponent<AttackBase>();
            if (ab == null)
            {
                return;
            }
            FindLinks(ab);
            float delay = damageDelay > 0 ? damageDelay : 0.1f;
            m_timer = Mathf.Min(m_timer + Time.deltaTime, delay);
            if (Links.Count > 0 && m_timer >= delay)
            {
                m_timer -= delay;
                foreach (GameObject target in Links)
                {
                    ab.Damage(target, target.transform.position);
                    ab.ShowHitEffect(target.transform.position);
                }
            }
        }

        void FindLinks(AttackBase ab)
        {
            Links.Clear();
            float len;
            GameObject current = ab.FindBeamTarget(maxLength, out len);
            int maxlink = LinkNumber < 1 ? 1 : LinkNumber;
            while (current != null && m_links.Count < maxlink)
            {
                m_links.Add(current);
                // Next link: the nearest live enemy around the last one that is not linked yet.
                GameObject next = null;
                float best = float.MaxValue;
                Collider[] cols = Physics.OverlapSphere(current.transform.position, linkRange, ab.GetTargetMask());
                foreach (Collider col in cols)
                {
                    GameObject obj = AttackBase.GetTargetObject(col);
                    if (m_links.Contains(obj) || !ab.CanHit(obj, col.gameObject.layer))
                    {
                        continue;
                    }
                    float dis = (obj.transform.position - current.transform.position).magnitude;
                    if (dis < best)
                    {
                        best = dis;
                        next = obj;
                    }
                }
                current = next;
            }
        }
    }
}
