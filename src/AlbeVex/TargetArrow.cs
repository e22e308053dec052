using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// Guide arrow: stands on a moving object (the hero) and points along the ground at a target;
    /// it removes itself once the object comes within the arrival distance of the target, or
    /// when either end is gone.
    /// </summary>
    public class TargetArrow : MonoBehaviour
    {
        Transform m_from;
        Transform m_to;
        float m_arriveDistance;
        bool m_isSet;

        /// <summary>
        /// Points from 'from' to 'to'; arriveDistance is how close (on the ground plane) 'from'
        /// must get for the arrow to go.
        /// </summary>
        public void SetArrow(Transform from, Transform to, float arriveDistance)
        {
            m_from = from;
            m_to = to;
            m_arriveDistance = arriveDistance;
            m_isSet = true;
            UpdateArrow();
        }

        void LateUpdate()
        {
            UpdateArrow();
        }

        void UpdateArrow()
        {
            if (!m_isSet)
            {
                return;
            }
            if (m_from == null || m_to == null)
            {
                Destroy(gameObject);
                return;
            }
            Vector3 dir = m_to.position - m_from.position;
            dir.y = 0f;
            if (dir.magnitude <= m_arriveDistance)
            {
                Destroy(gameObject);
                return;
            }
            transform.position = m_from.position;
            transform.rotation = Quaternion.LookRotation(dir.normalized);
        }
    }
}
