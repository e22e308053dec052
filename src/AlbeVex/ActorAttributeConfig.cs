using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// Singleton holding the hero and monster attribute tables, the player EXP table and the
    /// monster reward table, parsed from text assets; survives scene loads. Every table is a JSON
    /// array of row arrays. Values that grow with the level are base + perLevel × level.
    /// </summary>
    public class ActorAttributeConfig : MonoBehaviour
    {
        /// <summary>
        /// Rows [heroIndex, hpBase, hpPerLevel, defenceBase, defencePerLevel]; heroIndex is the
        /// index in ActorConfig.
        /// </summary>
        public TextAsset actorattr;
        /// <summary>
        /// Rows [monsterType, hpBase, hpPerLevel, defenceBase, defencePerLevel, attackBase,
        /// attackPerLevel]; monsterType is (int)MonsterType.
        /// </summary>
        public TextAsset monsterattr;
        /// <summary>
        /// Rows [difficulty, hpRate, defenceRate, attackRate, rewardRate]; a difficulty without a
        /// row uses rate 1.
        /// </summary>
        public TextAsset difficultyattr;
        /// <summary>
        /// Rows [playerLevel, expToNextLevel]; levels past the last row use the last row.
        /// </summary>
        public TextAsset playerexp;
        /// <summary>
        /// Rows [rewardType, lootType, id, countMin, countMax, chancePercent, countPerLevel]:
        /// each row of the monster's RewardType drops with its chance, countMin..countMax
        /// (inclusive) plus countPerLevel × level items.
        /// </summary>
        public TextAsset monsterreward;

        private JSONArray m_actorjs;
        private JSONArray m_monsterjs;
        private JSONArray m_difficultyjs;
        private JSONArray m_expjs;
        private JSONArray m_rewardjs;

        private static ActorAttributeConfig g_ins = null;

        /// <summary>
        /// First call instantiates the prefab and parses the tables.
        /// </summary>
        public static ActorAttributeConfig GetIns()
        {
            if (g_ins == null)
            {
                g_ins = Instantiate(Resources.Load("prefeb/config/ActorAttributeConfig") as GameObject).GetComponent<ActorAttributeConfig>();
                g_ins.Init();
            }
            return g_ins;
        }

        void Awake()
        {
            DontDestroyOnLoad(this.gameObject);
        }

        public void Init()
        {
            m_actorjs = ParseTable(actorattr);
            m_monsterjs = ParseTable(monsterattr);
            m_difficultyjs = ParseTable(difficultyattr);
            m_expjs = ParseTable(playerexp);
            m_rewardjs = ParseTable(monsterreward);
        }

        static JSONArray ParseTable(TextAsset asset)
        {
            JSONArray js = null;
            if (asset != null)
            {
                js = SimpleJSON.JSON.Parse(asset.text) as SimpleJSON.JSONArray;
            }
            if (js == null)
            {
                js = new JSONArray();
            }
            return js;
        }

        /// <summary>
        /// Row whose first column equals key; the first row when none matches, null for an empty
        /// table.
        /// </summary>
        static JSONNode FindRow(JSONArray table, int key)
        {
            for (int i = 0; i < table.Count; i++)
            {
                if (table[i][0].AsInt == key)
                {
                    return table[i];
                }
            }
            if (table.Count > 0)
            {
                return table[0];
            }
            return null;
        }

        static float LevelValue(JSONNode row, int col, int level)
        {
            return row[col].AsFloat + row[col + 1].AsFloat * level;
        }

        /// <summary>
        /// Hp and Defence of a hero at a level. An unknown hero index uses the first row.
        /// </summary>
        public Dictionary<AttType, float> GetActorAttr(int heroIndex, int level)
        {
            Dictionary<AttType, float> res = new Dictionary<AttType, float>();
            JSONNode row = FindRow(m_actorjs, heroIndex);
            if (row == null)
            {
                Debug.LogError("ActorAttributeConfig: actorattr table is empty");
                res.Add(AttType.Hp, 1);
                res.Add(AttType.Defence, 0);
                return res;
            }
            res.Add(AttType.Hp, LevelValue(row, 1, level));
            res.Add(AttType.Defence, LevelValue(row, 3, level));
            return res;
        }

        /// <summary>
        /// Hp, Defence and Attack of a monster type at a level, scaled by the difficulty rates.
        /// Example: row [0,100,10,2,1,8,2] at level 3, difficulty rates 1.5/1/1.2 gives Hp 195,
        /// Defence 5, Attack 16.8.
        /// </summary>
        public Dictionary<AttType, float> GetMonsterAttr(int index, int level, int difficulty)
        {
            Dictionary<AttType, float> res = new Dictionary<AttType, float>();
            JSONNode row = FindRow(m_monsterjs, index);
            if (row == null)
            {
                Debug.LogError("ActorAttributeConfig: monsterattr table is empty");
                res.Add(AttType.Hp, 1);
                res.Add(AttType.Defence, 0);
                res.Add(AttType.Attack, 0);
                return res;
            }
            res.Add(AttType.Hp, LevelValue(row, 1, level) * GetDifficultyRate(difficulty, 1));
            res.Add(AttType.Defence, LevelValue(row, 3, level) * GetDifficultyRate(difficulty, 2));
            res.Add(AttType.Attack, LevelValue(row, 5, level) * GetDifficultyRate(difficulty, 3));
            return res;
        }

        float GetDifficultyRate(int difficulty, int col)
        {
            for (int i = 0; i < m_difficultyjs.Count; i++)
            {
                if (m_difficultyjs[i][0].AsInt == difficulty)
                {
                    return m_difficultyjs[i][col].AsFloat;
                }
            }
            return 1;
        }

        /// <summary>
        /// EXP needed to pass the player's current level (GameManager), never below 1: the row
        /// with the highest level not above the current one.
        /// </summary>
        public int GetPlayerExp()
        {
            int level = GameManager.GetGameManager().GetPlayerLevel();
            int exp = 0;
            int bestlevel = int.MinValue;
            for (int i = 0; i < m_expjs.Count; i++)
            {
                int rowlevel = m_expjs[i][0].AsInt;
                if (rowlevel <= level && rowlevel > bestlevel)
                {
                    bestlevel = rowlevel;
                    exp = m_expjs[i][1].AsInt;
                }
            }
            if (bestlevel == int.MinValue && m_expjs.Count > 0)
            {
                exp = m_expjs[0][1].AsInt;
            }
            if (exp < 1)
            {
                exp = 1;
            }
            return exp;
        }

        /// <summary>
        /// Rolls the reward rows of a RewardType: each drops when a 0..100 roll is below its chance
        /// × (1 + luck), with countMin..countMax + countPerLevel × level items scaled by the
        /// difficulty's reward rate (at least 1); plugin rows keep countMin (their colour).
        /// </summary>
        public List<LootData> GetRewardLoot(RewardType type, int level, int difficulty, float luck)
        {
            List<LootData> list = new List<LootData>();
            for (int i = 0; i < m_rewardjs.Count; i++)
            {
                JSONNode row = m_rewardjs[i];
                if (row[0].AsInt != (int)type)
                {
                    continue;
                }
                float chance = row[5].AsFloat * (1 + luck);
                if (Random.Range(0f, 100f) >= chance)
                {
                    continue;
                }
                LootData ld = new LootData();
                ld.loottype = (LootRewardType)row[1].AsInt;
                ld.id = row[2].AsInt;
                if (ld.loottype == LootRewardType.Plugin)
                {
                    // A plugin's count is its colour, so it is taken as written.
                    ld.count = row[3].AsInt;
                }
                else
                {
                    float count = Random.Range(row[3].AsInt, row[4].AsInt + 1) + row[6].AsFloat * level;
                    count *= GetDifficultyRate(difficulty, 4);
                    ld.count = Mathf.Max(1, Mathf.RoundToInt(count));
                }
                list.Add(ld);
            }
            return list;
        }
    }
}
