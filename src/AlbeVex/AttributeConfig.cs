/*
 * Builds upgrade records for each attribute from parallel inspector arrays and adds their values
 * up into talent bonuses. Index i in every array describes one attribute. GetAttributeByIndex
 * copies that column into a new AttriButeData along with the level saved in GameManager, and the
 * record then works out its bonus, its display text and its next upgrade price. GetAttributeByType
 * adds up every index that shares a type, and GetTalentAttribute gathers those sums under AttType
 * keys.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// Snapshot of one attribute at one level; nothing here writes back to the configuration or to
    /// the saved level.
    /// </summary>
    public class AttriButeData
    {
        public Sprite icon;
        public string name;
        public string des;
        public int index;
        public int unlockLevel;
        public AttributeType type;
        public float addvalue;
        public int maxLevel;
        public int gemprice;
        public int gemaddprice;

        /// <summary>
        /// Level used by Value and LevelUpPrice. It may go above maxLevel, and Value caps it there.
        /// </summary>
        public int currectLevel;
        public string Describe
        {
            get
            {
                return des;
            }
        }
        /// <summary>
        /// ADDGUN, SPRINT, ATK and HP show as flat amounts. Every other type is read as a fraction
        /// and shown as a percentage, so a Value of 0.1 reads as roughly +10%.
        /// </summary>
        public string ValueDes
        {
            get
            {
                if (type == AttributeType.ADDGUN)
                {
                    return "+" + Value;
                }
                if (type == AttributeType.SPRINT)
                {
                    return "+" + Value;
                }
                else if (type == AttributeType.ATK)
                {
                    return "+" + Value;
                }
                else if (type == AttributeType.HP)
                {
                    return "+" + Value;
                }
                else
                {
                    return "+" + Value * 100 + "%";
                }

            }
        }
        /// <summary>
        /// The bonus grows linearly with level, capped at maxLevel: addvalue 5, currectLevel 12 and
        /// maxLevel 10 give 5 × 10 = 50. Level 0 gives 0.
        /// </summary>
        public float Value
        {
            get
            {
                int levelcount = 0;
                if (currectLevel > maxLevel)
                {
                    levelcount = maxLevel;
                }
                else
                {
                    levelcount = currectLevel;
                }
                return addvalue * levelcount;
            }
        }
        /// <summary>
        /// The cost rises by gemaddprice for each level already bought: gemprice 100, gemaddprice
        /// 20 and currectLevel 3 give 100 + 3 × 20 = 160.
        /// </summary>
        public int LevelUpPrice
        {
            get
            {
                return gemprice + currectLevel * gemaddprice;
            }
        }
    }
    public class AttributeConfig : MonoBehaviour
    {
        /// <summary>
        /// Cached component from the prefab asset, loaded on the first GetIns call.
        /// </summary>
        private static AttributeConfig gattribute = null;

        /// <summary>
        /// The arrays below are parallel and indexed by attribute index. attricons.Length is the
        /// bound both GetAttributeByIndex overloads check, so every other array must be at least
        /// that long.
        /// </summary>
        public int[] unlockLevel;
        public Sprite[] attricons;
        public AttributeType[] attTypes;
        public float[] attriAddValue;
        public int[] attriMaxLevel;
        public int[] gemBasePrice;
        public int[] gemAddPrice;

        public string[] namestring;
        public string[] desstring;

        public static AttributeConfig GetIns()
        {
            if (gattribute == null)
            {
                gattribute = (Resources.Load("prefeb/config/AttributeConfig") as GameObject).GetComponent<AttributeConfig>();
            }
            return gattribute;
        }
        /// <summary>
        /// Several indexes may share a type, and their values are added together. A type with no
        /// entry gives 0.
        /// </summary>
        public float GetAttributeByType(AttributeType type)
        {
            float retvalue = 0;
            for (int i = 0; i < attTypes.Length; i++)
            {
                if (attTypes[i] == type)
                {
                    AttriButeData data = GetAttributeByIndex(i);
                    retvalue += data.Value;
                }
            }
            return retvalue;
        }
        public AttriButeData GetAttributeByIndex(int index)
        {
            // An index out of range returns null instead of throwing.
            if (index < 0 || index >= attricons.Length)
            {
                return null;
            }
            // The current upgrade level comes from the saved game state, so the result changes
            // after an upgrade.
            int level = GameManager.GetGameManager().GetAttributeLevel(index);
            AttriButeData data = new AttriButeData();
            data.index = index;
            data.unlockLevel = unlockLevel[index];
            data.name = namestring[index];
            data.icon = attricons[index];
            data.type = attTypes[index];
            data.des = desstring[index];
            data.maxLevel = attriMaxLevel[index];
            data.gemprice = gemBasePrice[index];
            data.gemaddprice = gemAddPrice[index];
            data.addvalue = attriAddValue[index];
            data.currectLevel = level;

            return data;
        }
        /// <summary>
        /// Built the same way as the overload above, but the caller's level replaces the saved one.
        /// </summary>
        public AttriButeData GetAttributeByIndex(int index, int level)
        {
            if (index < 0 || index >= attricons.Length)
            {
                return null;
            }
            AttriButeData data = new AttriButeData();
            data.index = index;
            data.unlockLevel = unlockLevel[index];
            data.name = namestring[index];
            data.icon = attricons[index];
            data.type = attTypes[index];
            data.des = desstring[index];
            data.maxLevel = attriMaxLevel[index];
            data.gemprice = gemBasePrice[index];
            data.gemaddprice = gemAddPrice[index];
            data.addvalue = attriAddValue[index];
            data.currectLevel = level;
            return data;
        }
        /// <summary>
        /// Builds a new dictionary on each call. Every listed AttType key is present even when its
        /// sum is 0, and the keys are distinct, so Add never meets a duplicate.
        /// </summary>
        public Dictionary<AttType, float> GetTalentAttribute()
        {
            Dictionary<AttType, float> dictionary = new Dictionary<AttType, float>();
            dictionary.Clear();
            dictionary.Add(AttType.Attack, GetAttributeByType(AttributeType.ATK));
            dictionary.Add(AttType.Hp, GetAttributeByType(AttributeType.HP));
            dictionary.Add(AttType.Crit, GetAttributeByType(AttributeType.CIR));
            dictionary.Add(AttType.CritDmg, GetAttributeByType(AttributeType.CRIDMG));
            dictionary.Add(AttType.ExpAdd, GetAttributeByType(AttributeType.EXP));
            dictionary.Add(AttType.GoldAdd, GetAttributeByType(AttributeType.GOLD));
            dictionary.Add(AttType.LootLuck, GetAttributeByType(AttributeType.LUCK));
            dictionary.Add(AttType.Dodge, GetAttributeByType(AttributeType.DODGE));
            dictionary.Add(AttType.EquipCountAdd, GetAttributeByType(AttributeType.ADDGUN));
            dictionary.Add(AttType.SkillDamageRate, GetAttributeByType(AttributeType.SKILL_DMG));
            dictionary.Add(AttType.SkillLastTimeRate, GetAttributeByType(AttributeType.SKILL_TIME));
            dictionary.Add(AttType.SkillCoolDownRate, GetAttributeByType(AttributeType.SKILL_CD));
            dictionary.Add(AttType.SprintCountAdd, GetAttributeByType(AttributeType.SPRINT));
            dictionary.Add(AttType.AttackSpeed, GetAttributeByType(AttributeType.ATK_SPD));
            dictionary.Add(AttType.KillRecoveryHpRate, GetAttributeByType(AttributeType.KILL_HP));
            dictionary.Add(AttType.ClipAdd, GetAttributeByType(AttributeType.CLIP_ADD));
            dictionary.Add(AttType.AttackRate, GetAttributeByType(AttributeType.ATKRT));
            return dictionary;
        }
    }
}
