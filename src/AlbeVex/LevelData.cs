/*
 * Holds one level's parsed targets and rewards, and builds target text by putting the target value
 * into the "%s" placeholder of the localized string.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AlbeVex
{
    public class LevelData
    {
        public int difficult;
        public int section;
        public string scname;
        public List<LevelTarget> targetlist;
        public List<float> targetvalue;

        public List<int> rewardtargetindexlist;
        public List<float> rewardprobabilitylist;
        public List<LootData> rewwardlootdatalist;
        public string GetTargetText(int index)
        {
            int id = LevelConfig.GetIns().GetTargetTextID(targetlist[index]);
            if (targetlist[index] == LevelTarget.HeroLife)
            {
                // HeroLife targets are stored as fractions and shown times 100, so 0.5 appears as
                // 50.
                return TextConfig.GetIns().GetText(id).Replace("%s", string.Empty + targetvalue[index] * 100);

            }
            else
            {
                return TextConfig.GetIns().GetText(id).Replace("%s", string.Empty + targetvalue[index]);
            }
        }
        public void AddReward(int i)
        {
            // An index outside the reward list is ignored.
            if (i >= 0 && i < rewwardlootdatalist.Count)
            {
                rewwardlootdatalist[i].Reward();
            }
        }
    }
    public class SectionBoxData
    {
        public int id;
        public List<LootData> rewardlist;
        public void AddReward()
        {
            // Grants every box entry in list order.
            for (int i = 0; i < rewardlist.Count; i++)
            {
                rewardlist[i].Reward();
            }
        }
    }
}
