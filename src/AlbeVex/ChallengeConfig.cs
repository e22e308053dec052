/*
 * Supplies gold and gem rewards per round and the round limits from a prefab asset, which GetIns
 * loads on every call without keeping a static reference.
 */
using UnityEngine;

namespace AlbeVex
{
    public class ChallengeConfig : MonoBehaviour
    {
        public int[] goldRewardlist;
        public int[] gemRewardlist;

        public int maxRound = 10;
        public int roundLenth = 10;
        public static ChallengeConfig GetIns()
        {
            return (Resources.Load("prefeb/Level/ChallengeConfig")as GameObject).GetComponent<ChallengeConfig>();
        }
    }
}
