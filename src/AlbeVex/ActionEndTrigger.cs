using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// The exit of a room, built by ActionCreater at the map's end point. Its child node holds the
    /// room's monster waves, so it turns on once every wave (and every tutorial station of the
    /// room) is gone; it then shows the exit marker and waits for the hero to step on it. Its
    /// removal empties the room's trigger root, which makes ActionCreater send "ChangeAction".
    /// </summary>
    public class ActionEndTrigger : AutoTriggerBase
    {
        public ActionCreater acreater;

        GameObject m_marker;

        protected override bool CanTurnOn()
        {
            if (acreater == null)
            {
                return true;
            }
            Transform tutorial = acreater.GetTutorialTriggerTrans();
            return tutorial == null || tutorial.childCount == 0;
        }

        public override void TriggerTurnOn()
        {
            GameObject mark = AutoMapConfig.GetIns().downArrow;
            if (mark != null && m_marker == null)
            {
                m_marker = Instantiate(mark, transform.position, Quaternion.identity);
                m_marker.transform.SetParent(transform, true);
            }
        }

        public override void TriggerDestroy()
        {
            Destroy(gameObject);
        }
    }
}
