using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// Logs the room type when the hero enters; the play-area rectangle is computed only for rooms
    /// other than road, start and end.
    /// </summary>
    public class AutoRoomTrigger : AutoTriggerBase
    {
        public ActionInforBase actioninfor;


        public override void InitData()
        {
            triggerTurnOn = 1;
            triggerTurnOff = 130;
        }


        public override void TriggerTurnOn()
        {
            if (actioninfor.type != ActionType.Road && actioninfor.type != ActionType.Start && actioninfor.type != ActionType.End)
            {
                Rect movea;
                movea = new Rect();
                // planeRect is relative to the room, so the room origin is added.
                movea.x = actioninfor.rect.xMin + actioninfor.planeRect.xMin;
                movea.y = actioninfor.rect.yMin + actioninfor.planeRect.yMin;
                movea.width = actioninfor.planeRect.width;
                movea.height = actioninfor.planeRect.height;
            }
            Debug.Log("move int room type:" + actioninfor.type);
        }

        public override void TriggerTurnOff()
        {
        }
    }
}
