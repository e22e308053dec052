using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// A monster wave area in a room prefab (MapModule). ActionCreater covers it with an
    /// ActionMonsterTrigger box of GetSize(); the wave spawns when the hero walks in. Its children
    /// are the spawn points.
    /// </summary>
    public class TriggerArea : MonoBehaviour
    {
        /// <summary>
        /// Wave number: waves open in ascending order. A negative level is an area on its own,
        /// outside the wave order.
        /// </summary>
        public int triggerLevel;

        /// <summary>
        /// Monsters of the wave, one per entry; empty means one Low, Poor, Normal and Elite.
        /// </summary>
        public MonsterType[] monsterlist = new MonsterType[0];

        public MonsterLoadType triggerLoadType = MonsterLoadType.OneByOnePoint;

        /// <summary>
        /// Monsters spawned per batch.
        /// </summary>
        public int loadNumber = 1;

        /// <summary>
        /// Longest wait before the first batch while other monsters are still alive.
        /// </summary>
        public float loadDelay;

        /// <summary>
        /// Seconds between batches.
        /// </summary>
        public float refreshDelay = 1f;

        /// <summary>
        /// Ring radius around the hero for RoundTarget spawns.
        /// </summary>
        public float radius = 3f;

        /// <summary>
        /// Size of the area's trigger box in local units (x, height, z).
        /// </summary>
        public Vector3 size = new Vector3(6f, 2f, 6f);

        public Vector3 GetSize()
        {
            return Vector3.Scale(size, transform.lossyScale);
        }
    }
}
