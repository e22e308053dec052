/*
 * Reacts to the hero entering an action area. For areas other than road, start and end, it builds
 * the area's movement rectangle in map coordinates; it then logs the area type.
 */
using UnityEngine;

namespace AlbeVex
{
    public class AutoRoomTrigger : AutoTriggerBase
    {
        public ActionInforBase actioninfor;


        public override void InitData()
        {
            triggerTurnOn = HeroInside;
            triggerTurnOff = 130;
        }


        public override void TriggerTurnOn()
        {
            if (actioninfor.type != ActionType.Road && actioninfor.type != ActionType.Start && actioninfor.type != ActionType.End)
            {
                Rect moveArea;
                moveArea = new Rect();
                // Plane offsets are relative to the area: a rect xMin of 10 and a planeRect xMin
                // of 2 give x = 12.
                moveArea.x = actioninfor.rect.xMin + actioninfor.planeRect.xMin;
                moveArea.y = actioninfor.rect.yMin + actioninfor.planeRect.yMin;
                moveArea.width = actioninfor.planeRect.width;
                moveArea.height = actioninfor.planeRect.height;
            }
            Debug.Log("move int room type:" + actioninfor.type);
        }

        public override void TriggerTurnOff()
        {
        }
    }
}
