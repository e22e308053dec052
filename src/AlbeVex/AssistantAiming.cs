using UnityEngine;
using System.Collections.Generic;

namespace AlbeVex
{
    /// <summary>
    /// Auto-aim for the current hero (AutoGameControl.autoaiming): picks the live monster to shoot
    /// at or to use a skill on.
    /// </summary>
    public class AssistantAiming : MonoBehaviour
    {
        /// <summary>
        /// Farthest distance at which a monster can be picked.
        /// </summary>
        public float aimRange = 12;
        /// <summary>
        /// Largest angle, in degrees on the ground plane, between the aim direction and a target.
        /// </summary>
        public float aimAngle = 45;

        /// <summary>
        /// The monster best matching dir from the hero: within aimRange and aimAngle, not behind a
        /// wall, preferring a small angle and then a short distance. Null when there is none.
        /// </summary>
        public GameObject GetTarget(Vector3 dir)
        {
            Hero hero = GetHero();
            if (hero == null)
            {
                return null;
            }
            Vector3 flat = dir;
            flat.y = 0;
            if (flat.magnitude < 0.001f)
            {
                flat = hero.transform.forward;
                flat.y = 0;
            }
            Vector3 heropos = hero.transform.position;
            GameObject best = null;
            float bestscore = float.MaxValue;
            foreach (GameObject obj in GetEnemies(heropos))
            {
                Vector3 to = obj.transform.position - heropos;
                to.y = 0;
                float dis = to.magnitude;
                float ang = dis < 0.001f ? 0 : Vector3.Angle(flat, to);
                if (ang > aimAngle || IsBlocked(heropos, obj.transform.position))
                {
                    continue;
                }
                // Both parts range 0..1; angle counts more than distance.
                float score = ang / aimAngle * 2 + dis / aimRange;
                if (score < bestscore)
                {
                    bestscore = score;
                    best = obj;
                }
            }
            return best;
        }

        /// <summary>
        /// The live monster nearest to the hero within aimRange, or null.
        /// </summary>
        public GameObject GetNerlyTarget()
        {
            Hero hero = GetHero();
            if (hero == null)
            {
                return null;
            }
            Vector3 heropos = hero.transform.position;
            GameObject best = null;
            float bestdis = float.MaxValue;
            foreach (GameObject obj in GetEnemies(heropos))
            {
                Vector3 to = obj.transform.position - heropos;
                to.y = 0;
                if (to.magnitude < bestdis)
                {
                    bestdis = to.magnitude;
                    best = obj;
                }
            }
            return best;
        }

        Hero GetHero()
        {
            Hero hero = AutoGameControl.GetIns().currectHero;
            if (hero == null || hero.isDead)
            {
                return null;
            }
            return hero;
        }

        /// <summary>
        /// Live monsters (layers Monster and FlyMonster) whose colliders are within aimRange.
        /// </summary>
        List<GameObject> GetEnemies(Vector3 center)
        {
            List<GameObject> list = new List<GameObject>();
            int mask = (1 << LayerMask.NameToLayer("Monster")) | (1 << LayerMask.NameToLayer("FlyMonster"));
            Collider[] cols = Physics.OverlapSphere(center, aimRange, mask);
            foreach (Collider col in cols)
            {
                ActorBase actor = col.GetComponentInParent<ActorBase>();
                if (actor == null || actor.isDead || !actor.gameObject.activeInHierarchy || list.Contains(actor.gameObject))
                {
                    continue;
                }
                list.Add(actor.gameObject);
            }
            return list;
        }

        /// <summary>
        /// True when a static wall stands between the two points (checked at chest height).
        /// </summary>
        bool IsBlocked(Vector3 from, Vector3 to)
        {
            Vector3 a = from + new Vector3(0, 1, 0);
            Vector3 b = to + new Vector3(0, 1, 0);
            Vector3 d = b - a;
            float len = d.magnitude;
            if (len < 0.001f)
            {
                return false;
            }
            RaycastHit hit;
            return Physics.Raycast(new Ray(a, d / len), out hit, len, 1 << LayerMask.NameToLayer("Map_static"));
        }
    }
}
