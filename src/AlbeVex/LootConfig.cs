/*
 * Holds the loot, price and lottery tables and rolls rewards from them. GetIns creates the single
 * instance from a prefab, then Init parses the three JSON text assets into arrays. Awake has
 * already run by that point, so the pending-reward list exists. The pending list is filled by
 * AddLootReward and paid out and emptied by RewardLootList. Rewards are chosen by weighted picks
 * over the table rows. The instance survives scene loads.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

namespace AlbeVex
{
    public class LootConfig : MonoBehaviour
    {
        public TextAsset packageconfig;
        public TextAsset packageprice;

        public TextAsset lotteryconfig;

        public GameObject[] boxs;
        public GameObject[] currecyobjs;
        public GameObject[] buffobjs;
        private JSONArray m_packagejs;
        private JSONArray m_packagepricejs;
        private JSONArray m_lotteryjs;
        private List<LootData> m_lootList;
        private static LootConfig g_ins = null;
        public static LootConfig GetIns()
        {
            if (g_ins == null)
            {
                // Unity runs Awake during Instantiate, before Init is called here, so the reward
                // list is ready before the tables are parsed.
                g_ins = Instantiate(Resources.Load("prefeb/config/LootConfig") as GameObject).GetComponent<LootConfig>();
                g_ins.Init();
            }
            return g_ins;
        }

        void Awake()
        {
            DontDestroyOnLoad(this.gameObject);
            m_lootList = new List<LootData>();
            m_lootList.Clear();
        }

        public void Init()
        {
            m_packagejs = SimpleJSON.JSON.Parse(packageconfig.text) as SimpleJSON.JSONArray;
            m_packagepricejs = SimpleJSON.JSON.Parse(packageprice.text) as SimpleJSON.JSONArray;
            m_lotteryjs = SimpleJSON.JSON.Parse(lotteryconfig.text) as SimpleJSON.JSONArray;
        }

        /// <summary>
        /// Each price row is read as package id, currency type, single price and ten-pack price. An
        /// unknown id falls back to Gold here, and to 0 in the two price lookups below.
        /// </summary>
        public CurrencyType GetPackagePriceType(int packageid)
        {
            for (int i = 0; i < m_packagepricejs.Count; i++)
            {
                if (m_packagepricejs[i][0].AsInt == packageid)
                {
                    return (CurrencyType)m_packagepricejs[i][1].AsInt;
                }
            }
            return CurrencyType.Gold;
        }

        public int GetPackagePrice(int packageid)
        {
            for (int i = 0; i < m_packagepricejs.Count; i++)
            {
                if (m_packagepricejs[i][0].AsInt == packageid)
                {
                    return m_packagepricejs[i][2].AsInt;
                }
            }
            return 0;
        }

        public int GetPackagePrice10(int packageid)
        {
            for (int i = 0; i < m_packagepricejs.Count; i++)
            {
                if (m_packagepricejs[i][0].AsInt == packageid)
                {
                    return m_packagepricejs[i][3].AsInt;
                }
            }
            return 0;
        }

        public LootData GetTutorialBuyLoot()
        {
            LootData ld = new LootData();
            ld.loottype = LootRewardType.Gun;
            ld.id = 5;
            ld.count = 1;
            return ld;
        }

        public LootData GetPackageLoot(int packageid, int packagetcount)
        {
            List<int> idlist = new List<int>();
            idlist.Clear();
            int randtotalnum = 0;
            // Column 5 holds the normal weight of a row. When the purchase count is a multiple of
            // 10 (for example 10 or 20, and also 0), column 6 is used instead. Package id 0 draws
            // from every row and always uses column 5.
            int rarityindex = 5;
            if (packagetcount % 10 == 0)
            {
                rarityindex = 6;
            }

            if (packageid == 0)
            {
                rarityindex = 5;
                for (int i = 0; i < m_packagejs.Count; i++)
                {
                    idlist.Add(i);
                    randtotalnum += m_packagejs[i][rarityindex].AsInt;
                }
            }
            else
            {
                for (int i = 0; i < m_packagejs.Count; i++)
                {
                    if (m_packagejs[i][0].AsInt == packageid)
                    {
                        idlist.Add(i);
                        randtotalnum += m_packagejs[i][rarityindex].AsInt;
                    }
                }
            }

            if (idlist.Count > 0)
            {
                // This is a weighted pick. With weights 10, 30 and 60, the total is 100. A roll of
                // 35 is not below 10, so it becomes 25. That is below 30, so the second row wins.
                // If the total is 0, the roll is 0 and no row can win, so the method returns null.
                int randomnum = UnityEngine.Random.Range(0, randtotalnum);
                for (int j = 0; j < idlist.Count; j++)
                {
                    int randvalue = m_packagejs[idlist[j]][rarityindex].AsInt;
                    if (randomnum < randvalue)
                    {
                        LootData ld = new LootData();
                        ld.loottype = (LootRewardType)m_packagejs[idlist[j]][1].AsInt;
                        ld.id = m_packagejs[idlist[j]][2].AsInt;
                        // With the int overload, the count ranges from column 3 up to, but not
                        // including, column 4.
                        ld.count = UnityEngine.Random.Range(m_packagejs[idlist[j]][3].AsInt, m_packagejs[idlist[j]][4].AsInt);
                        return ld;
                    }
                    randomnum -= randvalue;
                }
            }

            return null;
        }

        public LootData GetLotteryReward(int lotteryLevel,int lotteryTime)
        {
            List<int> idlist = new List<int>();
            idlist.Clear();
            int randtotalnum = 0;
            for (int i = 0; i < m_lotteryjs.Count; i++)
            {
                // Only rows whose column 1 equals the lottery level take part. Column 6 is the
                // weight, columns 3 to 5 give type, id and a fixed count, and the pick works the
                // same way as in GetPackageLoot.
                if(lotteryLevel == m_lotteryjs[i][1].AsInt)
                {
                    randtotalnum += m_lotteryjs[i][6].AsInt;
                    idlist.Add(i);
                }
            }

            if (idlist.Count > 0)
            {
                int randomnum = Random.Range(0, randtotalnum);
                for (int j = 0; j < idlist.Count; j++)
                {
                    int randvalue = m_lotteryjs[idlist[j]][6].AsInt;
                    if (randomnum < randvalue)
                    {
                        LootData ld = new LootData();
                        ld.loottype = (LootRewardType)m_lotteryjs[idlist[j]][3].AsInt;
                        ld.id = m_lotteryjs[idlist[j]][4].AsInt;
                        ld.count = m_lotteryjs[idlist[j]][5].AsInt;
                        return ld;
                    }
                    randomnum -= randvalue;
                }
            }

            return null;
        }

        public void AddLootReward(LootData ld)
        {
            m_lootList.Add(ld);
        }

        /// <summary>
        /// Calls Reward on each queued item in the order added, then empties the queue so a second
        /// call pays nothing.
        /// </summary>
        public void RewardLootList()
        {
            for (int i = 0; i < m_lootList.Count; i++)
            {
                m_lootList[i].Reward();
            }
            m_lootList.Clear();
        }

        public void DropLootReward(List<LootData> list, Vector3 pos,AutoRewardBase.LootType ltp)
        {
            // Each drop starts half a unit above the given point. It then flies to a random
            // horizontal spot between 0.5 and 2.5 units away, with the object parented under
            // AutoGameControl's lootTrans.
            pos += new Vector3(0, 0.5f, 0);
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Drop();
                AutoRewardBase arb = Instantiate(list[i].GetObj(), AutoGameControl.GetIns().lootTrans).GetComponent<AutoRewardBase>();
                arb.transform.position = pos;
                arb.loottype = ltp;
                arb.InitRewardObj(list[i]);
                Vector3 randomDirection = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, UnityEngine.Random.Range(-1f, 1f));
                randomDirection = randomDirection.normalized * UnityEngine.Random.Range(0.5f, 2.5f);
                arb.Drop(pos,pos+randomDirection);
            }
        }
    }
}
