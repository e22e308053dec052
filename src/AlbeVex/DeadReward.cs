using System.Collections.Generic;
using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// Loot dropped when its owner dies or is cleared (monsters, break cubes, push-cube rooms).
    /// Spawners set the reward with SetRewardInfor; a DeadReward placed on a prefab uses its
    /// rewardType with the current map's monster level and difficulty. The loot rows come from
    /// ActorAttributeConfig's reward table and are dropped through LootConfig as pickups that pay
    /// on collection. The hero's LootLuck raises drop chances, GoldAdd the gold and ExpAdd the EXP.
    /// </summary>
    public class DeadReward : MonoBehaviour
    {
        public RewardType rewardType = RewardType.LowMonster;

        private int m_level;
        private int m_difficulty;
        private bool m_hasInfor = false;
        private bool m_rewarded = false;

        public void SetRewardInfor(RewardType rewardType, int monsterType, int level, int difficulty)
        {
            // The reward table is keyed by RewardType; the monster slot adds nothing to it.
            this.rewardType = rewardType;
            m_level = level;
            m_difficulty = difficulty;
            m_hasInfor = true;
        }

        /// <summary>
        /// Drops the reward once at this object's position.
        /// </summary>
        public void LoadReward()
        {
            if (m_rewarded)
            {
                return;
            }
            m_rewarded = true;
            if (!m_hasInfor)
            {
                m_level = AutoMapConfig.GetIns().MonsterLevel;
                m_difficulty = AutoMapConfig.GetIns().GameDifficulty;
            }

            Hero hero = AutoGameControl.GetIns().currectHero;
            float luck = 0;
            float goldadd = 0;
            float expadd = 0;
            if (hero != null)
            {
                luck = hero.GetActorAttribute(AttType.LootLuck);
                goldadd = hero.GetActorAttribute(AttType.GoldAdd);
                expadd = hero.GetActorAttribute(AttType.ExpAdd);
            }

            List<LootData> list = ActorAttributeConfig.GetIns().GetRewardLoot(rewardType, m_level, m_difficulty, luck);
            for (int i = 0; i < list.Count; i++)
            {
                LootData ld = list[i];
                if (ld.loottype == LootRewardType.Currecy && ld.id == (int)CurrencyType.Gold)
                {
                    ld.count = Mathf.RoundToInt(ld.count * (1 + goldadd));
                }
                else if (ld.loottype == LootRewardType.Buff && ld.id == 2)
                {
                    // Buff 2 is EXP (LootData.AddBuff).
                    ld.count = Mathf.RoundToInt(ld.count * (1 + expadd));
                }
            }
            if (list.Count > 0)
            {
                LootConfig.GetIns().DropLootReward(list, transform.position, AutoRewardBase.LootType.Immediately);
            }
        }
    }
}
