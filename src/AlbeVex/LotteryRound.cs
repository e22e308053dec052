using System;
using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// The roulette wheel of the hub's lottery machine: it spins a few full turns about its Y
    /// axis, slowing down, and stops with the chosen slot facing forward, then reports the stop.
    /// </summary>
    public class LotteryRound : MonoBehaviour
    {
        /// <summary>Number of slots around the wheel.</summary>
        public int slotCount = 8;
        /// <summary>Full turns before the wheel settles.</summary>
        public int turns = 3;
        /// <summary>Seconds from start to stop.</summary>
        public float spinTime = 3f;

        private bool m_spinning;
        private float m_time;
        private float m_angle;
        private float m_fromAngle;
        private float m_toAngle;
        private Action m_onStop;

        public bool IsSpinning
        {
            get { return m_spinning; }
        }

        /// <summary>Starts a spin that stops on slot and then calls onStop once.</summary>
        public void Spin(int slot, Action onStop)
        {
            m_fromAngle = Mathf.Repeat(m_angle, 360f);
            float slotAngle = 360f / slotCount * slot;
            // Forward to the slot's angle, then the extra full turns.
            m_toAngle = m_fromAngle + Mathf.Repeat(slotAngle - m_fromAngle, 360f) + 360f * turns;
            m_time = 0;
            m_onStop = onStop;
            m_spinning = true;
        }

        /// <summary>Stops the spin at once on its slot and reports the stop; nothing when idle.</summary>
        public void Finish()
        {
            if (!m_spinning)
            {
                return;
            }
            m_spinning = false;
            SetAngle(m_toAngle);
            Action cb = m_onStop;
            m_onStop = null;
            if (cb != null)
            {
                cb();
            }
        }

        void Update()
        {
            if (!m_spinning)
            {
                return;
            }
            m_time += Time.deltaTime;
            if (m_time >= spinTime)
            {
                Finish();
                return;
            }
            // Cubic ease-out: fast at first, slowing into the stop.
            float k = 1f - m_time / spinTime;
            SetAngle(Mathf.Lerp(m_fromAngle, m_toAngle, 1f - k * k * k));
        }

        void SetAngle(float angle)
        {
            m_angle = angle;
            transform.localRotation = Quaternion.Euler(0f, angle, 0f);
        }
    }
}
