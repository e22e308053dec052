/*
 * Plain data holders for camera work. CameraTarget pairs a GameObject with a weight. ShakePara
 * plays one shake: each AddTime call adds the frame time to its own timer, and ShakeEnd reports
 * true once that timer reaches shaketime. GetPos scales shakevp by the curve sampled at
 * elapsed/shaketime and by weight.
 */
using UnityEngine;

namespace AlbeVex
{
    public class CameraTarget
    {
        public GameObject target;
        //on the system weight
        public float weight;
        public CameraTarget(GameObject t , float w)
        {
            target = t;
            weight = w;
        }
    }

    public class ShakePara
    {
        public float shaketime;
        public AnimationCurve curve;
        float m_delay = 0.0f;
        public float weight;
        public Vector3 shakevp;
        public bool ShakeEnd()
        {

            if (m_delay >= shaketime)
            {
                return true;
            }
            return false;
        }

        public void AddTime()
        {
            m_delay += Time.deltaTime;
        }

        public Vector3 GetPos()
        {
            return shakevp * curve.Evaluate(m_delay / shaketime) * weight;
        }
    }
}
