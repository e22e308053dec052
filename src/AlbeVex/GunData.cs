/*
 * Holds one player's gun record: its levels, star count, collected pieces, rolled skill ids, three
 * plugin slots and a link to an equipped gun, and answers unlock and upgrade questions from that
 * state. Static limits come from GunManager and from the GunAttribute component on the gun's
 * prefab, and several properties load that prefab again on every read through GetGunObj. The
 * Can... properties check level and star rules, the Need... properties add a material or piece
 * check on top, and NeedTips combines them according to the lock state. The plugin and gun setters
 * keep the back-reference on the other object in step. ToJson and JsonToValue write and read the
 * same keys.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

namespace AlbeVex
{
    public class GunData
    {
        //枪械id
        public int gunid;

        //枪械基础等级
        public int gunBaseLevel;
        //枪械附加等级
        public int gunPlusLevel;
        //枪械星级 0=未解锁
        public int gunStarsLevel;

        //当前解锁枪械配件总共的数量
        public int gunPartCount;

        //枪械技能，可能有1个，也可能有2个
        public List<int> gunSkillList;

        //枪械装备的插件
        public int plugin1;
        public int plugin2;
        public int plugin3;

        //装备的枪械id 0未装备
        public int gundin;
        //枪械装备状态 大于0装备 0未装备
        public int equepState;

        /// <summary>
        /// m_guninfor is looked up once, from the id passed to the constructor. JsonToValue later
        /// overwrites gunid but does not refresh this field, so the shortcut properties below keep
        /// reading the info for the constructor id.
        /// </summary>
        GunInfor m_guninfor;
        /// <summary>
        /// A new record starts locked (stars 0), with no pieces, no skills, no plugins and no
        /// linked gun.
        /// </summary>
        public GunData(int id)
        {
            this.gunid = id;
            this.gunBaseLevel = 0;
            this.gunPlusLevel = 0;
            this.gunStarsLevel = 0;
            this.gunPartCount = 0;
            this.gunSkillList = new List<int>();
            this.plugin1 = 0;
            this.plugin2 = 0;
            this.plugin3 = 0;
            this.gundin = 0;
            this.equepState = 0;
            m_guninfor = GunManager.GetIns().GetGunInfor(id);
        }

        /// <summary>
        /// 当前枪械碎片数量限制
        /// </summary>
        public int PartCountMax
        {
            // Indexing partcounts by the current star level gives the piece count for the next
            // step. Once stars reach the array length there is no entry, and -1 comes back.
            // Example: with partcounts of length 5, 5 stars gives -1 and 2 stars gives
            // partcounts[2].
            get
            {
                GunAttribute att = this.GetGunObj().GetComponent<GunAttribute>();
                if (gunStarsLevel < att.partcounts.Length)
                {
                    return att.partcounts[gunStarsLevel];
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// 枪械定义最大星级
        /// </summary>
        public int MaxStars
        {
            // The star cap is the length of partcounts, so it also bounds the indexes that
            // PartCountMax and GetPartMax accept.
            get
            {
                return this.GetGunObj().GetComponent<GunAttribute>().partcounts.Length;
            }
        }

        /// <summary>
        /// 枪械有可解锁或升级的提示
        /// </summary>
        public bool NeedTips
        {
            // A locked gun reports a tip only when it can be unlocked. An unlocked gun reports one
            // if the plus level, base level or star check passes, tested in that order and
            // stopping at the first true.
            get
            {
                if (IsLock)
                {
                    if (CanUnlock)
                        return true;
                }
                else
                {
                    if (NeedPlusLevelUp)
                        return true;
                    if (NeedBaseLevelUp)
                        return true;
                    if (NeedStarsLevelUp)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 枪械是否未解锁
        /// </summary>
        public bool IsLock
        {
            // Star level 0 is the locked state, and any positive star count counts as unlocked.
            get
            {
                if (this.gunStarsLevel > 0)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// 枪械是否装备
        /// </summary>
        public bool IsEquip
        {
            // equepState is written by another record's SetGun, which stores this gun's own id in
            // it, so any positive id reads as equipped.
            get
            {
                if (this.equepState > 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 当前枪械的攻击力
        /// </summary>
        public float GunAttack
        {
            get
            {
                return GunManager.GetIns().GetGunAttack(this.gunBaseLevel, this.gunPlusLevel);
            }
        }

        /// <summary>
        /// 枪械基础等级所能提升的最大等级
        /// </summary>
        public int MaxPlusLevel
        {
            get
            {
                // The plus level cap depends only on the base level, through the normalAddLevel of
                // that level's weapon data.
                return GunManager.GetIns().GetWeaponData(this.gunBaseLevel).normalAddLevel;
            }
        }


        /// <summary>
        /// 可以提升附加等级
        /// </summary>
        public bool CanPlusLevelUp
        {
            get
            {
                // True while the plus level is still below the current base level's cap.
                if (this.gunPlusLevel < GunManager.GetIns().GetWeaponData(this.gunBaseLevel).normalAddLevel)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 提升附加等级的材料达到要求
        /// </summary>
        public bool NeedPlusLevelUp
        {
            get
            {
                if (CanPlusLevelUp)
                {
                    // The cost maps a component id to the amount the next plus level step needs.
                    // Every entry must be covered by the owned count, and an empty cost passes.
                    Dictionary<int, int> cost = GunManager.GetIns().GetPlusLevelUpComponList(gunid, this.gunBaseLevel, this.gunPlusLevel);
                    foreach (var item in cost)
                    {
                        if (item.Value > ComponManager.GetIns().GetComponByID(item.Key).count)
                        {
                            return false;
                        }
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 可以提升基础等级
        /// </summary>
        public bool CanBaseLevelUp
        {
            // The base level can rise only when it is below the global maximum and the plus level
            // has reached the cap for the current base level. Example: with a cap of 10, plus 9
            // returns false and plus 10 returns true.
            get
            {
                //基础等级未满
                if (this.gunBaseLevel < GunManager.GetIns().GetMaxBaseLevel())
                {
                    //附加等级到达当前基础等级可提升的上限
                    if (this.gunPlusLevel < this.MaxPlusLevel)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 提升基础等级符合条件
        /// </summary>
        public bool NeedBaseLevelUp
        {
            get
            {
                if (CanBaseLevelUp)
                {
                    // Uses the same material rule as NeedPlusLevelUp, but with this gun's cost for
                    // its current base level.
                    Dictionary<int, int> cost = GunManager.GetIns().GetBaseLevelUpComponList(gunid, gunBaseLevel);
                    foreach (var item in cost)
                    {
                        if (item.Value > ComponManager.GetIns().GetComponByID(item.Key).count)
                        {
                            return false;
                        }
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 可以解锁枪械
        /// </summary>
        public bool CanUnlock
        {
            get
            {
                // Only a locked gun can unlock. At star 0, PartCountMax reads partcounts[0], so
                // the collected pieces must reach that entry.
                if (this.IsLock && this.gunPartCount >= this.PartCountMax)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 判断是否可以升级星级
        /// </summary>
        public bool CanStarLevelUp
        {
            get
            {
                // Stars must be at least 1, meaning unlocked, and below MaxStars.
                if (gunStarsLevel > 0 && gunStarsLevel < this.MaxStars)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 可以升级星级碎片集齐
        /// </summary>
        public bool NeedStarsLevelUp
        {
            get
            {
                // Repeats the CanStarLevelUp range and adds the piece check. Inside that range
                // PartCountMax reads a real array entry, never -1.
                if (gunStarsLevel > 0 && gunStarsLevel < this.MaxStars && this.gunPartCount >= this.PartCountMax)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 提升到最大等级附加需要的碎片价值
        /// </summary>
        public int MaxPluslevelPrice
        {
            get
            {
                // p is the share of the plus range not yet climbed, and the price scales
                // plusTopPrice by it. Example: cap 10, plus 4 and plusTopPrice 500 give p 0.6 and
                // a price of 300; at the cap the price is 0.
                float p = (float)(this.MaxPlusLevel - this.gunPlusLevel) / this.MaxPlusLevel;
                return Mathf.RoundToInt(GunManager.GetIns().GetWeaponData(this.gunBaseLevel).plusTopPrice * p);
            }
        }

        #region
        /// <summary>
        /// 从GunInfor拿的属性 快捷方式
        /// </summary>
        public int GunWeight
        {
            get
            {
                return m_guninfor.weight;
            }
        }

        public int GunQuelty
        {
            get
            {
                return m_guninfor.quelty;
            }
        }

        public int GunNameID
        {
            get
            {
                return m_guninfor.nameid;
            }
        }
        public int GunDesID
        {
            get
            {
                return m_guninfor.desid;
            }
        }
        #endregion

        /// <summary>
        /// 根据星级得到符合该星级的碎片最大值
        /// </summary>
        /// <returns></returns>
        public int GetPartMax(int starlevel)
        {
            // Unlike PartCountMax, this takes any star level and returns 0 instead of -1 when the
            // level falls outside partcounts. That lets callers query levels other than the
            // current one.
            GunAttribute att = this.GetGunObj().GetComponent<GunAttribute>();
            if (starlevel >= 0 && starlevel < att.partcounts.Length)
            {
                return att.partcounts[starlevel];
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 枪械装备技能插件1
        /// </summary>
        public void SetPlugin1(int pluginid)
        {
            // The plugin already in this slot is released first by clearing its equipGunID, then
            // the new id is stored. Passing 0 only empties the slot and returns before any lookup
            // with id 0.
            if (this.plugin1 != 0)
            {
                PluginManager.GetIns().GetPluginByID(this.plugin1).equipGunID = 0;
            }
            this.plugin1 = pluginid;
            if (pluginid == 0)
            {
                return;
            }
            // The new plugin points back at this gun, so both sides record the same pairing.
            PluginManager.GetIns().GetPluginByID(this.plugin1).equipGunID = this.gunid;
        }

        /// <summary>
        /// 枪械装备技能插件2
        /// </summary>
        public void SetPlugin2(int pluginid)
        {
            // Same release, store and link steps as SetPlugin1, for the second slot.
            if (this.plugin2 != 0)
            {
                PluginManager.GetIns().GetPluginByID(this.plugin2).equipGunID = 0;
            }
            this.plugin2 = pluginid;
            if (pluginid == 0)
            {
                return;
            }
            PluginManager.GetIns().GetPluginByID(this.plugin2).equipGunID = this.gunid;
        }

        /// <summary>
        /// 枪械装备技能插件3
        /// </summary>
        public void SetPlugin3(int pluginid)
        {
            // Same release, store and link steps as SetPlugin1, for the third slot.
            if (this.plugin3 != 0)
            {
                PluginManager.GetIns().GetPluginByID(this.plugin3).equipGunID = 0;
            }
            this.plugin3 = pluginid;
            if (pluginid == 0)
            {
                return;
            }
            PluginManager.GetIns().GetPluginByID(this.plugin3).equipGunID = this.gunid;
        }

        /// <summary>
        /// gundin links this record to another gun. The previously linked gun has its equepState
        /// reset to 0 before the new link is stored.
        /// </summary>
        public void SetGun(int gunid)
        {
            if (this.gundin != 0)
            {
                GunManager.GetIns().GetGunByID(this.gundin).equepState = 0;
            }
            this.gundin = gunid;
            if (gunid == 0)
            {
                return;
            }
            // The linked gun receives its own id as equepState, which IsEquip reads as equipped
            // for any positive id. Passing 0 unlinks without touching another record.
            GunManager.GetIns().GetGunByID(gunid).equepState = gunid;
        }

        /// <summary>
        /// 把数据转换成JSON数据
        /// </summary>
        /// <returns></returns>
        public JSONNode ToJson()
        {
            // The keys match the field names, and JsonToValue reads the same ones back. Skills go
            // into an array in list order.
            JSONClass jc = new JSONClass();
            jc["gunid"] = new JSONData(gunid);
            jc["gunBaseLevel"] = new JSONData(gunBaseLevel);
            jc["gunPlusLevel"] = new JSONData(gunPlusLevel);
            jc["gunStarsLevel"] = new JSONData(gunStarsLevel);
            jc["gunPartCount"] = new JSONData(gunPartCount);
            jc["gunSkillList"] = new JSONArray();
            for (int i = 0; i < gunSkillList.Count; i++)
            {
                jc["gunSkillList"].Add(new JSONData(gunSkillList[i]));
            }
            jc["plugin1"] = new JSONData(plugin1);
            jc["plugin2"] = new JSONData(plugin2);
            jc["plugin3"] = new JSONData(plugin3);
            jc["gundin"] = new JSONData(this.gundin);
            jc["equepState"] = new JSONData(this.equepState);
            return jc;
        }
        /// <summary>
        /// 在从json文件中得到数据
        /// </summary>
        /// <returns></returns>
        public void JsonToValue(JSONNode jn)
        {
            // Fields are overwritten in place. The skill list is cleared and refilled, so its
            // length matches the array in the JSON.
            gunid = jn["gunid"].AsInt;
            gunBaseLevel = jn["gunBaseLevel"].AsInt;
            gunPlusLevel = jn["gunPlusLevel"].AsInt;
            gunStarsLevel = jn["gunStarsLevel"].AsInt;
            gunPartCount = jn["gunPartCount"].AsInt;
            gunSkillList.Clear();
            for (int i = 0; i < jn["gunSkillList"].Count; i++)
            {
                gunSkillList.Add(jn["gunSkillList"][i].AsInt);
            }
            plugin1 = jn["plugin1"].AsInt;
            plugin2 = jn["plugin2"].AsInt;
            plugin3 = jn["plugin3"].AsInt;
            this.gundin = jn["gundin"].AsInt;
            this.equepState = jn["equepState"].AsInt;
        }

        public GameObject GetGunObj()
        {
            // Loads the prefab named in GunInfor from the prefeb/gun folder. The as cast yields
            // null if the loaded asset is not a GameObject. PartCountMax, MaxStars and GetPartMax
            // call this on every read.
            return Resources.Load("prefeb/gun/" + m_guninfor.prefebstr) as GameObject;
        }

        /// <summary>
        /// 获取枪械对应的碎片
        /// </summary>
        /// <returns></returns>
        public GameObject GetPieceObj()
        {
            // Every gun returns the same piece object held by GunManager, not one object per gun.
            return GunManager.GetIns().gunpieceobj;
        }

        /// <summary>
        /// Runs only on a locked gun with a positive target. The target is clamped to MaxStars,
        /// then the skill list is rebuilt with one skill below 4 stars and two skills from 4 stars
        /// up. Example: tostars 6 with MaxStars 5 sets 5 stars and stores both skillid1 and
        /// skillid2. A call on a gun that is already unlocked changes nothing.
        /// </summary>
        public void UnlockGun(int tostars, int skillid1, int skillid2)
        {
            if (tostars > 0 && gunStarsLevel == 0)
            {
                gunStarsLevel = tostars;
                if (gunStarsLevel > this.MaxStars)
                {
                    gunStarsLevel = MaxStars;
                }
                this.gunSkillList.Clear();
                if (gunStarsLevel < 4)
                {
                    this.gunSkillList.Add(skillid1);
                }
                else
                {
                    this.gunSkillList.Add(skillid1);
                    this.gunSkillList.Add(skillid2);
                }
            }
        }
        /// <summary>
        /// Follows the same rules as the three-argument overload, but each skill slot is filled by
        /// its own GetRandomSkillID call.
        /// </summary>
        public void UnlockGun(int tostars)
        {
            if (tostars > 0 && gunStarsLevel == 0)
            {
                gunStarsLevel = tostars;
                if (gunStarsLevel > this.MaxStars)
                {
                    gunStarsLevel = MaxStars;
                }
                this.gunSkillList.Clear();
                if (gunStarsLevel < 4)
                {
                    this.gunSkillList.Add(SkillConfig.GetIns().GetRandomSkillID());
                }
                else
                {
                    this.gunSkillList.Add(SkillConfig.GetIns().GetRandomSkillID());
                    this.gunSkillList.Add(SkillConfig.GetIns().GetRandomSkillID());
                }
            }
        }

        public void ResetSkill()
        {
            // Rerolls every slot in place, so the number of skills set at unlock is kept. A locked
            // gun with an empty list is left as it is.
            for (int i = 0; i < this.gunSkillList.Count; i++)
            {
                this.gunSkillList[i] = SkillConfig.GetIns().GetRandomSkillID();
            }
        }

        /// <summary>
        /// 得到枪械和附带插件的全部属性
        /// </summary>
        /// <returns></returns>
        public Dictionary<AttType,float> GetGunAttribute(bool hasAttack)
        {
            // Only plugin slots with an id above 0 contribute. val is replaced by the dictionary
            // that plugin1 returns, and the later sums are written into that dictionary. Example:
            // plugin1 gives Attack 5, plugin2 gives Attack 3, and plugin3 has no Attack entry, so
            // Attack becomes 8. With hasAttack and a gun attack of 20, the result holds 28.
            Dictionary<AttType, float> val = new Dictionary<AttType, float>();
            val.Clear();
            if (this.plugin1 > 0)
            {
                val = PluginManager.GetIns().GetPluginByID(this.plugin1).GetAttribute();                
            }
            if (this.plugin2 > 0)
            {
                Dictionary<AttType, float> plug2 = PluginManager.GetIns().GetPluginByID(this.plugin2).GetAttribute();
                // Matching keys are summed and new keys are added, so stats from several plugins
                // stack.
                foreach (var item in plug2)
                {
                    if (val.ContainsKey(item.Key))
                    {
                        val[item.Key] += item.Value;
                    }
                    else
                    {
                        val.Add(item.Key, item.Value);
                    }
                }
            }
            if (this.plugin3 > 0)
            {
                Dictionary<AttType, float> plug3 = PluginManager.GetIns().GetPluginByID(this.plugin3).GetAttribute();
                foreach (var item in plug3)
                {
                    if (val.ContainsKey(item.Key))
                    {
                        val[item.Key] += item.Value;
                    }
                    else
                    {
                        val.Add(item.Key, item.Value);
                    }
                }
            }
            // hasAttack adds the gun's own level-based attack into the Attack entry, and creates
            // that entry if no plugin supplied one.
            if (hasAttack)
            {
                if (val.ContainsKey(AttType.Attack))
                {
                    val[AttType.Attack] += GunManager.GetIns().GetGunAttack(this.gunBaseLevel,this.gunPlusLevel);
                }
                else
                {
                    val.Add(AttType.Attack, GunManager.GetIns().GetGunAttack(this.gunBaseLevel, this.gunPlusLevel));
                }
            }
            // With no plugins equipped and hasAttack false, an empty dictionary comes back.
            return val;
        }
    }
}
