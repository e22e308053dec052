using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// The table of hero passives (Hero.passiveSkills holds their IDs).
    /// </summary>
    public class PassiveManager : MonoBehaviour
    {
        public PassiveSkill[] passiveList;

        /// <summary>
        /// Null when no passive has that ID.
        /// </summary>
        public PassiveSkill GetPassiveByID(int id)
        {
            if (passiveList == null)
            {
                return null;
            }
            for (int i = 0; i < passiveList.Length; i++)
            {
                if (passiveList[i] != null && passiveList[i].ID == id)
                {
                    return passiveList[i];
                }
            }
            return null;
        }
    }
}
