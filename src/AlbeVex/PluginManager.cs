/*
 * Keeps the player's plugin inventory and the plugin type table, and builds plugin icons for UI
 * frames. An instance is created on the first GetIns call from a Resources prefab and survives
 * scene loads. Its Awake restores the id counter from GameManager, parses the type table from the
 * pluginas text asset and restores the saved plugins. Other code changes the inventory through
 * AddPlugin and RemovePluginByID, and SavePluginInfor writes it back. GetRandomPlugin draws new
 * plugins from the type table by color mask.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using SimpleJSON;
using UnityEngine.UI;

namespace AlbeVex
{
    public class PluginManager : MonoBehaviour
    {
        public TextAsset pluginas;
        public Sprite randomicon;

        public int[] pluginlevelupprice;

        /// <summary>
        /// Indexed by the integer value of PluginColor; each entry is a text id passed to
        /// TextConfig.
        /// </summary>
        public int[] pluginnames;
        public GameObject[] pluginObjs;

        /// <summary>
        /// Gives the slot count per star level at index star level minus one; it sets how many
        /// types a random plugin gets and how many slots a random icon fills.
        /// </summary>
        public int[] typeCounts;
        /// <summary>
        /// Each color's board prefabs are indexed by star level minus one, and child i of a board
        /// is the slot that shows type i.
        /// </summary>
        public GameObject[] redBoards;
        public GameObject[] yellowdBoards;
        public GameObject[] blueBoards;
        public GameObject[] orangeBoards;
        public GameObject[] greenBoards;
        public GameObject[] perpoBoards;
        public GameObject[] colorBoards;

        /// <summary>
        /// Indexed by type id minus one, so type ids are 1-based.
        /// </summary>
        public Sprite[] pluginIcons;


        private List<PluginData> m_pluginlist;
        private List<PluginTypeData> m_ptypeDataList;


        static PluginManager g_ins;

        /// <summary>
        /// Holds the last id handed out; it is mirrored into GameManager so ids keep increasing
        /// across sessions.
        /// </summary>
        private int m_pluginId;

        public int GetPluginID()
        {
            // Incrementing first means a counter of 0 hands out 1; the new value is stored back
            // before it is returned, so an id is never handed out twice.
            m_pluginId++;
            GameManager.GetGameManager().SetPluginID(m_pluginId);
            return m_pluginId;
        }

        public static PluginManager GetIns()
        {
            // If no instance exists yet, instantiating the prefab runs Awake, which loads the
            // data. g_ins is only assigned here.
            if (g_ins == null)
            {
                g_ins = (GameObject.Instantiate(Resources.Load("prefeb/config/PluginManager")) as GameObject).GetComponent<PluginManager>();
            }
            return g_ins;
        }

        void Awake()
        {
			// Keeps the manager and its lists alive across scene changes.
			DontDestroyOnLoad(gameObject);
            m_pluginlist = new List<PluginData>();
            m_ptypeDataList = new List<PluginTypeData>();
            // The lists must exist before either load runs; restoring the counter keeps new ids
            // from colliding with the ids of saved plugins.
            m_pluginId = GameManager.GetGameManager().GetPluginID();
            LoadTypeData();
            ReloadPluginInfor();
        }

        void Setdemolist()
        {
            m_pluginlist.Clear();
            for (int i = 0; i < 15; ++i)
            {
                // Integer Random.Range excludes 6, so star levels run from 1 to 5.
                m_pluginlist.Add(GetRandomPlugin(PluginColor.All, UnityEngine.Random.Range(1,6)));
            }
            SavePluginInfor();
        }
        void LoadTypeData()
        {
            // Each row is an array: column 0 is the type id, 1 the attribute name, 3 the name text
            // id, 4 the description text id, 5 the color mask, and columns 6 onward hold one value
            // per level; column 2 is not read.
            JSONArray pluginjson = JSON.Parse(pluginas.text) as JSONArray;
            for (int i = 0; i < pluginjson.Count; ++i)
            {
                PluginTypeData ptd = new PluginTypeData();
                ptd.typeid = pluginjson[i][0].AsInt;
                // The name cell is read as JSON text with its quotes stripped, then matched to
                // AttType ignoring case; a name with no match throws.
                ptd.ptype = (AttType)System.Enum.Parse(typeof(AttType), pluginjson[i][1].ToString().Replace("\"", string.Empty), true);

                ptd.nameid = pluginjson[i][3].AsInt;
                ptd.desid = pluginjson[i][4].AsInt;
                ptd.colortype = pluginjson[i][5].AsInt;
                ptd.valuelist = new List<float>();
                for (int j = 6; j < pluginjson[i].Count; ++j)
                {
                    ptd.valuelist.Add(pluginjson[i][j].AsFloat);
                }
                m_ptypeDataList.Add(ptd);
            }
        }

        public void ReloadPluginInfor()
        {
            // Clearing first makes a reload replace the inventory rather than append to it.
            m_pluginlist.Clear();
            string savestr = GameManager.GetGameManager().GetPluginDataList();
            try
            {
                // The save holds a Base64 encoded JSON array, as written by SavePluginInfor. Any
                // exception is caught and ignored, so the list keeps whatever entries were added
                // before it was thrown.
                JSONNode pjsa = JSONNode.LoadFromBase64(savestr);
                if (pjsa != null)
                {
                    for (int i = 0; i < pjsa.AsArray.Count; i++)
                    {
                        PluginData pd = new PluginData();
                        pd.JsonToValue(pjsa.AsArray[i]);
                        m_pluginlist.Add(pd);
                    }
                }
            }
            catch (Exception)
            {
            }


        }

        public void SavePluginInfor()
        {
            // Rebuilds the whole array from the current list and hands it to GameManager; changes
            // made in memory only persist once this runs.
            JSONArray ja = new JSONArray();
            for (int i = 0; i < m_pluginlist.Count; ++i)
            {
                ja.Add(m_pluginlist[i].ToJson());
            }
            GameManager.GetGameManager().SetPluginDataList(ja.SaveToBase64());
        }

        public PluginTypeData GetPluginType(int id)
        {
            // A linear search that returns the first row with the id, or null.
            for (int i = 0; i < m_ptypeDataList.Count; ++i)
            {
                if (id == m_ptypeDataList[i].typeid)
                {
                    return m_ptypeDataList[i];
                }
            }
            return null;
        }

        public List<PluginData> GetPluginDataList()
        {
            // Returns a new list that holds the same PluginData objects: editing an entry changes
            // the stored plugin, but adding to or removing from the returned list does not.
            List<PluginData> l = new List<PluginData>();

            for (int i = 0; i < m_pluginlist.Count; ++i)
            {
                l.Add(m_pluginlist[i]);
            }

            return l;
        }

        public List<PluginData> GetUnequipPluginList()
        {
            List<PluginData> l = new List<PluginData>();
            for (int i = 0; i < m_pluginlist.Count; ++i)
            {
                if (m_pluginlist[i].equipGunID == 0)
                {
                    l.Add(m_pluginlist[i]);
                }
            }
            return l;
        }

        public PluginData GetPluginByID(int pluginid)
        {
            for (int i = 0; i < m_pluginlist.Count; ++i)
            {
                if (m_pluginlist[i].pluginID == pluginid)
                {
                    return m_pluginlist[i];
                }
            }
            return null;
        }

        public void RemovePluginByID(int pluginid)
        {
            int i = 0;
            // The index only advances when nothing was removed, because RemoveAt shifts the next
            // entry into slot i; every plugin with the id is removed.
            while (i < m_pluginlist.Count)
            {
                if (m_pluginlist[i].pluginID == pluginid)
                {
                    m_pluginlist.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }

        public void AddPlugin(PluginData pd)
        {
            // There is no duplicate-id check and no save here.
            m_pluginlist.Add(pd);
        }


        public List<PluginData> GetPluginListByGun(int gunid)
        {
            // Passing 0 returns the unequipped plugins, the same result as GetUnequipPluginList.
            List<PluginData> l = new List<PluginData>();
            for (int i = 0; i < m_pluginlist.Count; ++i)
            {
                if (m_pluginlist[i].equipGunID == gunid)
                {
                    l.Add(m_pluginlist[i]);
                }
            }
            return l;
        }


        public void CreatRandomIcon(PluginColor pc, int startlevel, Transform pt)
        {
            GameObject iconobj = null;
            // PluginColor.Null or any unlisted value leaves iconobj null, and nothing is created;
            // startlevel is 1-based and must fall within the board arrays.
            switch (pc)
            {
                case PluginColor.Null:
                    break;
                case PluginColor.Red:
                    iconobj = redBoards[startlevel - 1];
                    break;
                case PluginColor.Yellow:
                    iconobj = yellowdBoards[startlevel - 1];
                    break;
                case PluginColor.Blue:
                    iconobj = blueBoards[startlevel - 1];
                    break;
                case PluginColor.Orange:
                    iconobj = orangeBoards[startlevel - 1];
                    break;
                case PluginColor.Green:
                    iconobj = greenBoards[startlevel - 1];
                    break;
                case PluginColor.Perpo:
                    iconobj = perpoBoards[startlevel - 1];
                    break;
                case PluginColor.All:
                    iconobj = colorBoards[startlevel - 1];
                    break;
                default:
                    break;
            }
            if (iconobj != null)
            {
                iconobj = GameObject.Instantiate(iconobj);
                // For each slot at this star level, a copy of the slot's Image is made as its
                // child, keeping its world position, and is set to the random icon.
                for (int i = 0; i < typeCounts[startlevel-1]; ++i)
                {
                    var sc = GameObject.Instantiate(iconobj.transform.GetChild(i).GetComponent<Image>(), iconobj.transform.GetChild(i),true);
                    sc.sprite = randomicon;

                }

                // Once parented, the icon is moved to its anchor and then scaled.
                iconobj.transform.parent = pt;
                Vector2 posframesize = pt.GetComponent<RectTransform>().sizeDelta;

                Vector2 objsize = iconobj.GetComponent<RectTransform>().sizeDelta;

                iconobj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3();
                // The scale is the larger of the width and height ratios, so the icon covers the
                // frame: a 100x80 frame and a 50x50 board give ratios 2 and 1.6, so the scale is
                // 2.
                float pscale = posframesize.x / objsize.x;
                if (pscale < (posframesize.y / objsize.y))
                {
                    pscale = posframesize.y / objsize.y;
                }
                iconobj.transform.localScale = new Vector3(pscale, pscale, pscale);
            }


        }

        public void CreatPluginIcon(int pdid, Transform pt)
        {
            // The id must belong to a stored plugin, because GetPluginByID returns null otherwise.
            CreatPluginIcon(GetPluginByID(pdid), pt);
        }

        public void CreatPluginIcon(PluginData pd, Transform pt)
        {
            GameObject iconobj = null;
            switch (pd.Color)
            {
                case PluginColor.Null:
                    break;
                case PluginColor.Red:
                    iconobj = redBoards[pd.startLevel-1];
                    break;
                case PluginColor.Yellow:
                    iconobj = yellowdBoards[pd.startLevel - 1];
                    break;
                case PluginColor.Blue:
                    iconobj = blueBoards[pd.startLevel - 1];
                    break;
                case PluginColor.Orange:
                    iconobj = orangeBoards[pd.startLevel - 1];
                    break;
                case PluginColor.Green:
                    iconobj = greenBoards[pd.startLevel - 1];
                    break;
                case PluginColor.Perpo:
                    iconobj = perpoBoards[pd.startLevel - 1];
                    break;
                case PluginColor.All:
                    iconobj = colorBoards[pd.startLevel - 1];
                    break;
                default:
                    break;
            }
            if (iconobj != null)
            {
                iconobj = GameObject.Instantiate(iconobj);
               
                // There is one slot per stored type, so the board for this star level needs at
                // least typeList.Count children; each slot shows the icon for its type id.
                for (int i = 0; i < pd.typeList.Count; ++i)
                {
                   

                    var sc = GameObject.Instantiate(iconobj.transform.GetChild(i).GetComponent<Image>(), iconobj.transform.GetChild(i), true);
                    sc.sprite = pluginIcons[pd.typeList[i] - 1];
                }

                iconobj.transform.parent = pt;
                Vector2 posframesize = pt.GetComponent<RectTransform>().sizeDelta;

                Vector2 objsize = iconobj.GetComponent<RectTransform>().sizeDelta;

                iconobj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3();
                float pscale = posframesize.x / objsize.x;
                if (pscale < (posframesize.y / objsize.y))
                {
                    pscale = posframesize.y / objsize.y;
                }
                iconobj.transform.localScale = new Vector3(pscale, pscale, pscale);
            }
        }



        public int GetCountByStartLevel(int starlevel)
        {
            // Star levels outside 1 to typeCounts.Length give 0 types.
            if (starlevel > 0 && starlevel <= typeCounts.Length)
            {
                return typeCounts[starlevel - 1];
            }
            return 0;
        }

        public PluginData GetRandomPlugin(PluginColor pcl, int starlevel)
        {
            PluginData pd = new PluginData();
            // Takes a fresh id, which advances the saved counter even if the plugin is never
            // added.
            pd.pluginID = this.GetPluginID();
            pd.startLevel = starlevel;
            pd.equipGunID = 0;

            PluginColor rancolor = pcl;
            if (pcl == PluginColor.All)
            {
                // Integer Random.Range excludes 7, so one of the enum values 1 to 6 is chosen.
                rancolor = (PluginColor)(UnityEngine.Random.Range(1, 7));
            }
            pd.pcolor = rancolor;
            // Each type is drawn independently, so repeats are possible; a color that matches no
            // type adds id 0.
            for (int i = 0; i < GetCountByStartLevel(starlevel); ++i)
            {
                pd.typeList.Add(GetRandomPluginTypeId(rancolor));
            }
            return pd;
        }

        /// <summary>
        /// 获得指定类型随机的插件id
        /// </summary>
        public int GetRandomPluginTypeId(PluginColor pcl)
        {
            // Collects the rows whose color mask shares a bit with pcl, then picks one uniformly;
            // for example, pcl 4 matches colortype 6, which contains bit 4, but not colortype 3.
            List<int> randompList = new List<int>();
            randompList.Clear();

            for (int i = 0; i < m_ptypeDataList.Count; ++i)
            {
                int pc = (int)pcl & m_ptypeDataList[i].colortype;
                if (pc > 0)
                {
                    randompList.Add(i);
                }
            }
            if (randompList.Count > 0)
            {
                return m_ptypeDataList[randompList[UnityEngine.Random.Range(0, randompList.Count)]].typeid;
            }
            // Returns 0 when no type row matches the color.
            return 0;
        }
    }
}
