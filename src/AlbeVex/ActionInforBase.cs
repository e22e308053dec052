using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// One slot of the older grid-built map: a room (or corridor) placed on the world grid, where
    /// one cell is one world unit and rect.x/rect.y are world X/Z. The triggers of the room
    /// (AutoMonsterTrigger, AutoPushCubeTrigger, AutoRoomTrigger) and the minimap read it.
    /// </summary>
    public class ActionInforBase : MonoBehaviour
    {
        /// <summary>What the slot holds; Null slots are hidden on the minimap.</summary>
        public ActionType type;

        /// <summary>The room's cells in world grid units: x/width along world X, y/height along world Z.</summary>
        public Rect rect;

        /// <summary>The play area inside the room, relative to rect's origin.</summary>
        public Rect planeRect;

        /// <summary>
        /// Corridor exits as bits, as the minimap draws them: 1 up (+Z), 2 left (-X), 4 down (-Z),
        /// 8 right (+X).
        /// </summary>
        public int cross;
    }
}
