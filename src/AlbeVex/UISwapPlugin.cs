/*
 * Runs a panel for swapping one equipped plugin. It shows the current plugin's details, lists
 * candidate plugins as items and reports the pick back to the page that opened it. The opener
 * calls SetChoosePage to supply itself, the current plugin and the candidates. Each enable
 * rebuilds the panel in LoadAllPlugin, which orders the candidates with ShortPluginList and
 * selects the first one through ItemClick. Choosing or unequipping sends "OnChoosePlugin" to the
 * opener with SendMessage and closes the panel. Disabling the panel stops loading and destroys the
 * spawned items.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UISwapPlugin : MonoBehaviour
    {
        public UIPluginItem plugitemmodule;
        public Image indexpic;
        /// <summary>
        /// The candidate shown on the choice side; only ItemClick sets it, and ChoosePluginClick
        /// sends it.
        /// </summary>
        PluginData m_choosepd;

        public UIPluginItem currectplugin;
        public RectTransform currectdesboard;
        public Image currectplugdespic;
        public Text currectpluginname;

        public UIPluginItem chooseplugin;
        public RectTransform desboard;
        public Image plugdespic;
        public Text pluginname;

        UnityEngine.UI.LayoutGroup layout;
        List<UIPluginItem> pluginlist;
        [HideInInspector]
        public int weaponPluginIndex;

        /// <summary>
        /// The templates are switched off here, so copies are made from them and the
        /// activeInHierarchy checks skip them when old rows are destroyed.
        /// </summary>
        private void Awake()
        {
            currectplugdespic.gameObject.SetActive(false);
            plugdespic.gameObject.SetActive(false);
            pluginlist = new List<UIPluginItem>();
            layout = plugitemmodule.transform.parent.GetComponent<UnityEngine.UI.LayoutGroup>();
            plugitemmodule.gameObject.SetActive(false);
        }
        GameObject m_callpage;
        List<PluginData> m_chooselist;
        PluginData m_currectpd;
        /// <summary>
        /// Only stores its arguments; LoadAllPlugin reads them each time the panel is enabled.
        /// </summary>
        public void SetChoosePage(GameObject choosecall, PluginData currectpd,List<PluginData> plist)
        {
            m_currectpd = currectpd;
            m_callpage = choosecall;
            m_chooselist = plist;
        }
       
        private void OnDisable()
        {
            ClearAllPlugin();
        }

        private void OnEnable()
        {
            StartCoroutine(LoadAllPlugin());
        }
      
        IEnumerator LoadAllPlugin()
        {
            // The one-frame wait lets the opener call SetChoosePage in the same frame it enables
            // the panel.
            yield return null;
            for (int i = 0; i < currectdesboard.childCount; i++)
            {
                if (currectdesboard.GetChild(i).gameObject.activeInHierarchy)
                {
                    Destroy(currectdesboard.GetChild(i).gameObject);
                }
            }
            for (int j = 0; j < m_currectpd.typeList.Count; j++)
            {
                Image img = Instantiate<Image>(currectplugdespic, currectplugdespic.transform.parent);
                img.gameObject.SetActive(true);
                // Type values are 1-based: type 1 takes pluginIcons[0]. The text describes that
                // type at the plugin's startLevel.
                img.sprite = PluginManager.GetIns().pluginIcons[m_currectpd.typeList[j] - 1];
                Text des = img.transform.GetChild(0).GetComponent<Text>();
                des.text = PluginManager.GetIns().GetPluginType(m_currectpd.typeList[j]).GetTypeDes(m_currectpd.startLevel);
            }
            currectpluginname.text = m_currectpd.PluginName;

            currectplugin.SetPluginInfor(m_currectpd, null);

            for (int i = 0; i < pluginlist.Count; i++)
            {
                Destroy(pluginlist[i].gameObject);
            }
            pluginlist.Clear();
            // ShortPluginList empties the list it is given, so it sorts a copy: the caller's list
            // and m_chooselist stay whole for a later reload.
            List<PluginData> plglist = ShortPluginList(new List<PluginData>(m_chooselist));
            for (int i = 0; i < plglist.Count; i++)
            {
                UIPluginItem item = Instantiate<UIPluginItem>(plugitemmodule, plugitemmodule.transform.parent, true);
                item.gameObject.SetActive(true);
                item.SetPluginInfor(plglist[i], gameObject);
                pluginlist.Add(item);
            }
            // Recomputes the group's preferred size so the container height fits the rows just
            // added.
            layout.CalculateLayoutInputHorizontal();
            layout.CalculateLayoutInputVertical();

            layout.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, layout.preferredHeight);
            // Destroy takes effect only at the end of the frame, so this wait lets the old items
            // go before the first new one is selected.
            yield return null;
            // With no candidates, the marker, the chosen slot, the name and the description rows
            // are cleared, not left over from the last opening.
            if (pluginlist.Count > 0)
            {
                ItemClick(pluginlist[0]);
            }
            else
            {
                //clear
                indexpic.gameObject.SetActive(false);

                chooseplugin.ClearInfor();
                pluginname.text = string.Empty;


                for (int i = 0; i < desboard.childCount; i++)
                {
                    if (desboard.GetChild(i).gameObject.activeInHierarchy)
                    {
                        Destroy(desboard.GetChild(i).gameObject);
                    }
                }
            }
        }
        /// <summary>
        /// Stops a load still in progress so it can't spawn items after the panel is hidden.
        /// </summary>
        private void ClearAllPlugin()
        {
            StopAllCoroutines();
            for (int i = 0; i < pluginlist.Count; i++)
            {
                Destroy(pluginlist[i].gameObject);
            }
            pluginlist.Clear();
        }
        public void CloseUI()
        {
            AutoGameControl.GetIns().uigame.RemoveUI(this.gameObject);
        }

        /// <summary>
        /// Makes pitem's plugin the candidate and fills the choice side the same way LoadAllPlugin
        /// fills the current side.
        /// </summary>
        public void ItemClick(UIPluginItem pitem)
        {
            m_choosepd = pitem.m_pd;
            indexpic.gameObject.SetActive(true);
            // The marker is reparented onto the item and centred on its anchor, so it moves with
            // that item.
            indexpic.transform.parent = pitem.transform;
            indexpic.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            for (int i = 0; i < desboard.childCount; i++)
            {
                if (desboard.GetChild(i).gameObject.activeInHierarchy)
                {
                    Destroy(desboard.GetChild(i).gameObject);
                }
            }
            for (int i = 0; i < m_choosepd.typeList.Count; i++)
            {
                Image img = Instantiate<Image>(plugdespic, plugdespic.transform.parent);
                img.gameObject.SetActive(true);
                img.sprite = PluginManager.GetIns().pluginIcons[m_choosepd.typeList[i] - 1];
                Text des = img.transform.GetChild(0).GetComponent<Text>();
                des.text = PluginManager.GetIns().GetPluginType(m_choosepd.typeList[i]).GetTypeDes(m_choosepd.startLevel);
            }
            pluginname.text = m_choosepd.PluginName;
            chooseplugin.SetPluginInfor(m_choosepd, gameObject);
        }
        public void ChoosePluginClick()
        {
            // With no candidate listed none is picked, and there is nothing to swap in.
            if (m_choosepd == null)
            {
                return;
            }
            m_callpage.SendMessage("OnChoosePlugin", m_choosepd);
            CloseUI();
        }

        /// <summary>
        /// A newly constructed PluginData is what the opener receives to mean the equipped plugin
        /// is removed.
        /// </summary>
        public void UnequipPluginClick()
        {
            PluginData clearpd = new PluginData();
            m_callpage.SendMessage("OnChoosePlugin", clearpd);
            CloseUI();
        }

        /// <summary>
        /// Orders by startLevel from highest to lowest, then by pcolor ascending within a level.
        /// The first pass takes levels 0, 1, 2 and so on, and inserts each match at the front. For
        /// example, A(level 0), B(2), C(0) becomes B, C, A.
        /// </summary>
        private List<PluginData> ShortPluginList(List<PluginData> inlist)
        {
            List<PluginData> plglist = new List<PluginData>();
            plglist.Clear();
            int level = 0;
            while (inlist.Count > 0)
            {
                int i = 0;
                while (i < inlist.Count)
                {
                    if (inlist[i].startLevel == level)
                    {
                        plglist.Insert(0, inlist[i]);
                        inlist.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }
                level++;
            }
            // A bubble sort that compares only neighbours with equal startLevel. Each level is one
            // run, so every run ends sorted by pcolor. Equal colours keep their order, because
            // only a strictly greater value swaps.
            for (int i = 0; i < plglist.Count - 1; i++)
            {
                for (int j = 0; j < plglist.Count - i - 1; j++)
                {
                    if (plglist[j].startLevel == plglist[j + 1].startLevel)
                    {
                        if ((int)plglist[j].pcolor > (int)plglist[j + 1].pcolor)
                        {
                            PluginData tmppd = plglist[j];
                            plglist[j] = plglist[j + 1];
                            plglist[j + 1] = tmppd;
                        }
                    }
                }
            }
            return plglist;
        }
    }
}
