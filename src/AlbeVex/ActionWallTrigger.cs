using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// Collider that ActionCreater builds over a TriggerWall area: when the hero walks in, the
    /// area's scenery (bridges, sliding obstacles, ...) is set off once and this trigger goes away.
    /// </summary>
    public class ActionWallTrigger : AutoTriggerBase
    {
        public TriggerWall triggerwall;

        public override void TriggerTurnOn()
        {
            if (triggerwall != null)
            {
                triggerwall.TriggerTurnOn(triggerObj);
            }
            Destroy(gameObject);
        }
    }
}
