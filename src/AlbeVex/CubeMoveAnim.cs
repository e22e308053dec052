using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// One slide of cubeinfor.cube, advanced by calling Update once a frame: the object moves from
    /// where it stood at the first Update by dir * maxLength * curve(t / totleTime), and ends at
    /// curve(1) after totleTime seconds. A missing curve is linear.
    /// </summary>
    public class CubeMoveAnim
    {
        public CubeInfor cubeinfor;
        public AnimationCurve curve;
        public Vector3 dir;
        public float totleTime;
        public float maxLength;

        private bool m_started;
        private Vector3 m_startPos;
        private float m_time;

        /// <summary>
        /// Advances by Time.deltaTime; true once the slide is finished (or its object is gone).
        /// </summary>
        public bool Update()
        {
            if (cubeinfor == null || cubeinfor.cube == null)
            {
                return true;
            }
            Transform t = cubeinfor.cube.transform;
            if (!m_started)
            {
                m_started = true;
                m_startPos = t.position;
                m_time = 0;
            }
            m_time += Time.deltaTime;
            float k = totleTime > 0 ? Mathf.Clamp01(m_time / totleTime) : 1f;
            float value = curve != null && curve.length > 0 ? curve.Evaluate(k) : k;
            t.position = m_startPos + dir * (maxLength * value);
            return k >= 1f;
        }
    }
}
