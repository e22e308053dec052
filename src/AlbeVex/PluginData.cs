/*
 * Holds one owned plugin: its id, star level, color, the gun it is equipped on and the ids of its
 * attribute types, and converts it to and from JSON for saving. Display names, prefabs and
 * attribute values are looked up through PluginManager, which uses the color as an array index and
 * the type ids against its type table.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

namespace AlbeVex
{
    public class PluginData
    {
        public int pluginID;
        public int startLevel;
        public PluginColor pcolor;
        public int equipGunID;
        /// <summary>
        /// Holds type ids into PluginManager's type table, one per slot; the same id may appear
        /// more than once.
        /// </summary>
        public List<int> typeList;

        public PluginData()
        {
            pluginID = 0;
            startLevel = 0;
            equipGunID = 0;
            typeList = new List<int>();
            typeList.Clear();
        }


        public string PluginName
        {
            get
            {
                // The color's integer value indexes pluginnames, and that entry is a text id for
                // TextConfig.
                return TextConfig.GetIns().GetText(PluginManager.GetIns().pluginnames[(int)this.Color]);
            }
        }

        public PluginColor Color
        {
            get
            {
                return pcolor;
            }
        }

        public bool IsEquip
        {
            get
            {
                // A gun id of 0 means the plugin is not equipped; PluginManager's unequipped list
                // uses the same test.
                if (equipGunID == 0)
                {
                    return false;
                }
                return true;
            }
        }

        public GameObject Obj
        {
            get
            {
                return PluginManager.GetIns().pluginObjs[(int)this.Color];
            }
        }

        public Dictionary<AttType, float> GetAttribute()
        {
            Dictionary<AttType, float> attributes = new Dictionary<AttType, float>();
            attributes.Clear();

            // Every id in typeList must exist in the type table, because a missing id yields null.
            // Types that share an attribute add up: two Attack types worth 5 and 3 at this star
            // level give Attack 8.
            for (int i = 0; i < typeList.Count; ++i)
            {
                var typedata = PluginManager.GetIns().GetPluginType(typeList[i]);
                if (attributes.ContainsKey(typedata.ptype))
                {
                    attributes[typedata.ptype] += typedata.GetValue(startLevel);
                }
                else
                {
                    attributes.Add(typedata.ptype, typedata.GetValue(startLevel));
                }
            }
            return attributes;
        }


        public JSONNode ToJson()
        {
            JSONClass jso = new JSONClass();
            jso["pluginID"] = new JSONData(pluginID);
            jso["startLevel"] = new JSONData(startLevel);
            jso["pcolor"] = new JSONData((int)pcolor);
            jso["equipGunID"] = new JSONData(equipGunID);
            // typeList is written as an int array in list order, which is the order JsonToValue
            // reads back.
            jso["typeList"] = new JSONArray();
            for (int i = 0; i < typeList.Count; ++i)
            {
                jso["typeList"].Add(new JSONData(typeList[i]));
            }
            return jso;
        }


        public void JsonToValue(JSONNode jn)
        {
            this.pluginID = jn["pluginID"].AsInt;
            this.startLevel = jn["startLevel"].AsInt;
            this.pcolor = (PluginColor)jn["pcolor"].AsInt;
            this.equipGunID = jn["equipGunID"].AsInt;
            // Clearing first lets an existing object be reloaded without appending to its old type
            // ids.
            this.typeList.Clear();
            for (int i = 0; i < jn["typeList"].Count; ++i)
            {
                this.typeList.Add((jn["typeList"][i].AsInt));
            }
        }
    }
}
