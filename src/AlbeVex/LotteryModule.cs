using System.Collections.Generic;
using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// The lottery machine of hub module 6. UILottery charges the draw and calls StartLottery:
    /// the draw is counted (the next one is priced by the new count), the prize is rolled from
    /// LootConfig's lottery table, the wheel (MapModuleConfig.lotteryRound) spins, and when it
    /// stops the prize pops out of the machine as a pickup that flies to the hero.
    /// </summary>
    public class LotteryModule : MonoBehaviour
    {
        /// <summary>Where the machine stands: the wheel sits here and the prize drops from here.</summary>
        public Transform machinePoint;

        /// <summary>Lottery level the draws use; UILottery prices them with the same level.</summary>
        private const int LotteryLevel = 1;

        private LotteryRound m_round;
        private LootData m_prize;

        /// <summary>
        /// Runs one draw. price is what UILottery has already taken (0 for a free draw);
        /// lotteryTime is the number of draws made before this one. A draw still spinning is
        /// settled first, so no paid prize is lost.
        /// </summary>
        public void StartLottery(int price, int lotteryTime)
        {
            StopLottery();
            SetLotteryTime(lotteryTime + 1);
            m_prize = LootConfig.GetIns().GetLotteryReward(LotteryLevel, lotteryTime);
            LotteryRound round = GetRound();
            round.Spin(Random.Range(0, round.slotCount), GivePrize);
        }

        /// <summary>Stops the wheel at once, handing out the prize of a running draw.</summary>
        public void StopLottery()
        {
            if (m_round != null)
            {
                m_round.Finish();
            }
        }

        LotteryRound GetRound()
        {
            if (m_round == null)
            {
                m_round = Instantiate(MapModuleConfig.GetIns().lotteryRound, machinePoint);
                m_round.transform.localPosition = Vector3.zero;
            }
            return m_round;
        }

        /// <summary>Drops the rolled prize; a table with no row for the level gives nothing.</summary>
        void GivePrize()
        {
            LootData prize = m_prize;
            m_prize = null;
            if (prize == null)
            {
                return;
            }
            List<LootData> list = new List<LootData>();
            list.Add(prize);
            LootConfig.GetIns().DropLootReward(list, machinePoint.position, AutoRewardBase.LootType.Immediately);
        }

        /// <summary>
        /// Stores the draw count under GameManager's key (GameManager.GetLotteryTime reads it and
        /// has no setter).
        /// </summary>
        static void SetLotteryTime(int count)
        {
            PlayerPrefs.SetInt("LotteryTime", count);
        }
    }
}
