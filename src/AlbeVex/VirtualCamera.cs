using System.Collections.Generic;
using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// Camera rig that follows the action: this object moves to the focus point each frame
    /// (LateUpdate) and turns to the yaw yDegree; mycamera is a child that keeps its offset and
    /// tilt from the rig. The focus is the weighted centre of the main target (the hero unless
    /// SetMainTarget chose another object) and the extra targets, plus any running shakes.
    /// </summary>
    public class VirtualCamera : MonoBehaviour
    {
        /// <summary>The rendering camera; it carries the Blur effect the popups switch on.</summary>
        public Camera mycamera;
        /// <summary>Yaw of the view in degrees; stick input is turned by it (UISkillCooldownBar).</summary>
        public float yDegree;

        /// <summary>Weight of the main target in the focus.</summary>
        private const float MainWeight = 1f;

        private CameraTarget m_main;
        private List<CameraTarget> m_targets;
        private List<ShakePara> m_shakes;

        private Vector3 m_focus;
        // A SetMainTarget move: the focus blends from m_moveFrom to the new focus over m_moveTime.
        private Vector3 m_moveFrom;
        private float m_moveTime;
        private float m_moveDelay;

        void Awake()
        {
            Init();
            m_focus = transform.position;
        }

        void Init()
        {
            if (m_targets == null)
            {
                m_targets = new List<CameraTarget>();
                m_shakes = new List<ShakePara>();
            }
        }

        /// <summary>
        /// Makes target the main target. The view glides from where it is to the new target in
        /// time seconds (at once for 0) and then follows it.
        /// </summary>
        public void SetMainTarget(GameObject target, float time)
        {
            Init();
            // A main target is not also an extra target, so it is not counted twice.
            m_targets.RemoveAll(t => t.target == target);
            m_main = new CameraTarget(target, MainWeight);
            m_moveFrom = m_focus;
            m_moveTime = time;
            m_moveDelay = 0;
        }

        /// <summary>True when target is the main target or one of the extra targets.</summary>
        public bool HasTarget(GameObject target)
        {
            if (target == null)
            {
                return false;
            }
            if (GetMain() != null && GetMain().target == target)
            {
                return true;
            }
            return FindTarget(target) != null;
        }

        /// <summary>
        /// Sets how strongly target pulls the view (0 ignores it); a target not yet followed is
        /// added with that weight, e.g. a dying boss drawing the view away from the hero.
        /// </summary>
        public void SetTargetWeight(GameObject target, float weight)
        {
            Init();
            CameraTarget main = GetMain();
            if (main != null && main.target == target)
            {
                main.weight = weight;
                return;
            }
            CameraTarget ct = FindTarget(target);
            if (ct != null)
            {
                ct.weight = weight;
            }
            else
            {
                m_targets.Add(new CameraTarget(target, weight));
            }
        }

        /// <summary>
        /// Shakes the view over time seconds: it is pushed away from pos along the ground by
        /// weight times curve(normalised time).
        /// </summary>
        public void ShakeCamera(Vector3 pos, float weight, AnimationCurve curve, float time)
        {
            Init();
            Vector3 away = m_focus - pos;
            away.y = 0;
            ShakePara sp = new ShakePara();
            sp.shakevp = away.sqrMagnitude > 1e-6f ? away.normalized : Vector3.up;
            sp.weight = weight;
            sp.curve = curve;
            sp.shaketime = time;
            m_shakes.Add(sp);
        }

        void LateUpdate()
        {
            Init();
            m_targets.RemoveAll(t => t.target == null);

            Vector3 desired;
            if (GetFocusPoint(out desired))
            {
                if (m_moveDelay < m_moveTime)
                {
                    m_moveDelay += Time.deltaTime;
                    m_focus = Vector3.Lerp(m_moveFrom, desired, m_moveDelay / m_moveTime);
                }
                else
                {
                    m_focus = desired;
                }
            }

            Vector3 shake = Vector3.zero;
            for (int i = m_shakes.Count - 1; i >= 0; i--)
            {
                if (m_shakes[i].ShakeEnd())
                {
                    m_shakes.RemoveAt(i);
                    continue;
                }
                shake += m_shakes[i].GetPos();
                m_shakes[i].AddTime();
            }

            transform.position = m_focus + shake;
            transform.rotation = Quaternion.Euler(0f, -yDegree, 0f);
        }

        /// <summary>
        /// The main target, or the current hero when none was set or it is gone (a hero replaced
        /// by HeroLoader is picked up this way).
        /// </summary>
        CameraTarget GetMain()
        {
            if (m_main != null && m_main.target != null)
            {
                return m_main;
            }
            Hero hero = AutoGameControl.GetIns().currectHero;
            if (hero == null)
            {
                return null;
            }
            m_main = new CameraTarget(hero.gameObject, MainWeight);
            return m_main;
        }

        CameraTarget FindTarget(GameObject target)
        {
            if (m_targets == null)
            {
                return null;
            }
            for (int i = 0; i < m_targets.Count; i++)
            {
                if (m_targets[i].target == target)
                {
                    return m_targets[i];
                }
            }
            return null;
        }

        /// <summary>Weighted centre of all targets; false when nothing has weight.</summary>
        bool GetFocusPoint(out Vector3 point)
        {
            Vector3 sum = Vector3.zero;
            float total = 0;
            CameraTarget main = GetMain();
            if (main != null && main.weight > 0)
            {
                sum += main.target.transform.position * main.weight;
                total += main.weight;
            }
            for (int i = 0; i < m_targets.Count; i++)
            {
                if (m_targets[i].weight > 0)
                {
                    sum += m_targets[i].target.transform.position * m_targets[i].weight;
                    total += m_targets[i].weight;
                }
            }
            point = total > 0 ? sum / total : m_focus;
            return total > 0;
        }
    }
}
