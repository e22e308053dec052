/*
 * Describes one plugin type from the table: its attribute, text ids, color mask and per-level
 * values, with helpers that turn a level into a value or a description.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

namespace AlbeVex
{
    public class PluginTypeData
    {
        public Sprite icon;
        public int typeid;
        public AttType ptype;
        public int nameid;
        public int desid;
        public int colortype;

        public string GetTypeDes(int level)
        {
            // Each "%s" in the description text is replaced by the formatted value.
            return (TextConfig.GetIns().GetText(desid).Replace("%s", GetValueStr(level)));
        }

        public string GetValueStr(int level)
        {
            return DataConfig.GetIns().GetAttributeDes(ptype, GetValue(level)).valuestr;
        }

        public float GetValue(int level)
        {
            // The level is 1-based and clamped: 0 reads the first value, a level past the end
            // reads the last, and valuelist must not be empty.
            int index = level - 1;
            if (index < 0)
            {
                index = 0;
            }
            if (index >= valuelist.Count)
            {
                index = valuelist.Count - 1;
            }
            return valuelist[index];
        }

        public List<float> valuelist;


    }
}
