/*
 * Reads level rows and section reward-box rows from two JSON tables and turns them into LevelData
 * and SectionBoxData. GetIns instantiates the prefab, keeps it across scenes and parses both
 * tables in Init, which the lookups depend on. Levels are found by position: each difficulty fills
 * an equal block of rows, and inside a block the sections follow one another, levelInSectionCount
 * rows each.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

namespace AlbeVex
{
    public class LevelConfig : MonoBehaviour
    {
        static LevelConfig gins = null;
        public TextAsset levelconfig;
        public TextAsset levelbox;

        public int[] targetstringIDlist;

        private JSONArray m_sectionjs;
        private JSONArray m_sectionboxjs;

        public int sectionCount = 10;
        public int levelInSectionCount = 5;
        public int difficultCount = 2;

        public static LevelConfig GetIns()
        {
            if (gins == null)
            {
                gins = Instantiate(Resources.Load("prefeb/Level/LevelConfig") as GameObject).GetComponent<LevelConfig>();
                gins.Init();
            }
            return gins;
        }
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }
        public void Init()
        {
            m_sectionjs = JSON.Parse(levelconfig.text) as JSONArray;
            m_sectionboxjs = JSON.Parse(levelbox.text) as JSONArray;
        }
        /// <summary>
        /// LevelTarget values start at 1, so value 1 reads entry 0 of targetstringIDlist.
        /// </summary>
        public int GetTargetTextID(LevelTarget tp)
        {
            int index = (int)tp - 1;
            return targetstringIDlist[index];
        }
        public List<int> GetSectionBoxList(int section, int defficult)
        {
            List<int> boxlist = new List<int>();
            // Row of the section's first level. The difficulty offset multiplies before it
            // divides, so with 100 rows and difficultCount 2, section 3 on difficulty 1 gives 15 +
            // 50 = 65.
            int levelindex = (section) * levelInSectionCount + defficult * m_sectionjs.Count / difficultCount;
            if (levelindex < m_sectionjs.Count)
            {
                // Columns 3 to 5 hold the section's three box ids. A row past the end of the table
                // gives an empty list.
                for (int i = 3; i < 6; i++)
                {
                    boxlist.Add(m_sectionjs[levelindex][i].AsInt);
                }
                return boxlist;
            }
            return boxlist;
        }
        public LevelData GetLevelData(int section, int lvindex, int defficult)
        {
            // Example: 100 rows, levelInSectionCount 5, difficultCount 2, section 3, lvindex 2 and
            // difficulty 1 give 15 + 2 + 50 = 67. A row past the end returns null.
            int levelindex = (section) * levelInSectionCount + lvindex + defficult * m_sectionjs.Count / difficultCount;
            if (levelindex < m_sectionjs.Count)
            {
                LevelData data = new LevelData();
                data.difficult = m_sectionjs[levelindex][0].AsInt;
                data.section = m_sectionjs[levelindex][1].AsInt;
                data.scname = m_sectionjs[levelindex][2].ToString().Replace("\"", string.Empty);
                data.targetlist = new List<LevelTarget>();
                data.targetvalue = new List<float>();
                // Columns 6 to 11 hold three (target type, target value) pairs.
                for (int i = 0; i < 3; i++)
                {
                    data.targetlist.Add((LevelTarget)m_sectionjs[levelindex][6 + i * 2].AsInt);
                    data.targetvalue.Add(m_sectionjs[levelindex][7 + i * 2].AsFloat);
                }
                data.rewardtargetindexlist = new List<int>();
                data.rewardprobabilitylist = new List<float>();
                data.rewwardlootdatalist = new List<LootData>();
                // From column 12 on, each reward takes five columns: target index, probability,
                // loot type, id and count. Integer division drops an unfinished group at the end,
                // so a 24-column row gives two rewards.
                for (int i = 0; i < (m_sectionjs[levelindex].Count - 12) / 5; i++)
                {
                    data.rewardtargetindexlist.Add(m_sectionjs[levelindex][12 + i * 5].AsInt);
                    data.rewardprobabilitylist.Add(m_sectionjs[levelindex][13 + i * 5].AsFloat);
                    LootData lootdata = new LootData();
                    lootdata.loottype = (LootRewardType)m_sectionjs[levelindex][14 + i * 5].AsInt;
                    lootdata.id = m_sectionjs[levelindex][15 + i * 5].AsInt;
                    lootdata.count = m_sectionjs[levelindex][16 + i * 5].AsInt;
                    data.rewwardlootdatalist.Add(lootdata);
                }
                return data;
            }
            return null;
        }
        public SectionBoxData GetSectionBoxData(int boxid)
        {
            for (int i = 0; i < m_sectionboxjs.Count; i++)
            {
                if (m_sectionboxjs[i][0].AsInt == boxid)
                {
                    SectionBoxData data = new SectionBoxData();
                    data.id = m_sectionboxjs[i][0].AsInt;
                    data.rewardlist = new List<LootData>();
                    // Column 0 is the box id and the rest are (loot type, id, count) triples.
                    // Returns null when no row has the id.
                    for (int j = 0; j < (m_sectionboxjs[i].Count - 1) / 3; j++)
                    {
                        LootData lootdata = new LootData();
                        lootdata.loottype = (LootRewardType)m_sectionboxjs[i][1 + j * 3].AsInt;
                        lootdata.id = m_sectionboxjs[i][2 + j * 3].AsInt;
                        lootdata.count = m_sectionboxjs[i][3 + j * 3].AsInt;
                        data.rewardlist.Add(lootdata);
                    }
                    return data;
                }
            }
            return null;
        }
    }
}
