/*
 * Loads the map module config prefab and returns its component straight from the asset on every
 * call, without instantiating or caching it.
 */
using UnityEngine;

namespace AlbeVex
{
    public class MapModuleConfig : MonoBehaviour
    {
        public LotteryRound lotteryRound;
        public GameObject actorline;
        public static MapModuleConfig GetIns()
        {
            return (Resources.Load("prefeb/config/MapModuleConifg") as GameObject).GetComponent<MapModuleConfig>();
        }
    }
}
