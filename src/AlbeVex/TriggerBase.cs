using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// Base of room scenery that reacts once to the hero (Bridge, ConditionLoad,
    /// ConditionObstacle). It is set off by the TriggerWall area it belongs to, or by the hero
    /// entering a trigger collider on its own object.
    /// </summary>
    public abstract class TriggerBase : MonoBehaviour
    {
        bool m_triggered;

        /// <summary>
        /// What the scenery does when set off; collider is the object that set it off.
        /// </summary>
        public abstract void TriggerTurnOn(GameObject collider);

        /// <summary>
        /// Sets the scenery off the first time only.
        /// </summary>
        public void Trigger(GameObject collider)
        {
            if (m_triggered)
            {
                return;
            }
            m_triggered = true;
            TriggerTurnOn(collider);
        }

        void OnTriggerEnter(Collider other)
        {
            Hero hero = other.GetComponentInParent<Hero>();
            if (hero != null && (AutoGameControl.GetIns().currectHero == null || AutoGameControl.GetIns().currectHero == hero))
            {
                Trigger(hero.gameObject);
            }
        }
    }
}
