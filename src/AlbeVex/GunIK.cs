using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// A hand IK target on the hero (Hero.leftGunIK / rightGunIK). ShakeGunIK kicks it back and
    /// tilts it for recoil, then eases it back to its rest pose over the shake time; the hand IK
    /// of the HoldGun and ShootBullet states follows this transform.
    /// </summary>
    public class GunIK : MonoBehaviour
    {
        [System.NonSerialized]
        private bool m_isShake;
        [System.NonSerialized]
        private Vector3 m_basePos;
        [System.NonSerialized]
        private Quaternion m_baseRot;
        [System.NonSerialized]
        private Vector3 m_back;
        [System.NonSerialized]
        private Vector3 m_up;
        [System.NonSerialized]
        private float m_power;
        [System.NonSerialized]
        private float m_time;
        [System.NonSerialized]
        private float m_delay;

        /// <summary>
        /// back: world-space kick (direction times strength); up: local axis of the tilt; power:
        /// tilt in degrees; time: seconds to settle back.
        /// </summary>
        public void ShakeGunIK(Vector3 back, Vector3 up, float power, float time)
        {
            if (!m_isShake)
            {
                // The rest pose is taken when no shake is running, so kicks never accumulate.
                m_basePos = transform.localPosition;
                m_baseRot = transform.localRotation;
            }
            Transform parent = transform.parent;
            m_back = parent != null ? parent.InverseTransformDirection(back) : back;
            m_up = up;
            m_power = power;
            m_time = time;
            m_delay = 0;
            m_isShake = true;
            Apply(1);
        }

        void Update()
        {
            if (!m_isShake)
            {
                return;
            }
            m_delay += Time.deltaTime;
            if (m_time <= 0 || m_delay >= m_time)
            {
                m_isShake = false;
                Apply(0);
                return;
            }
            Apply(1 - m_delay / m_time);
        }

        // k = 1 is the full kick, 0 the rest pose.
        void Apply(float k)
        {
            transform.localPosition = m_basePos + m_back * k;
            transform.localRotation = m_baseRot * Quaternion.AngleAxis(m_power * k, m_up);
        }
    }
}
