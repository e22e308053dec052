using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    /// <summary>
    /// Picker for an empty attachment slot: lists the candidate plugins (most stars first, then by
    /// colour), shows the picked one's stat lines, and sends "OnChoosePlugin" with it to the page
    /// that opened it. The list item and the stat line are hidden templates.
    /// </summary>
    public class UIChoosePlugin : MonoBehaviour
    {
        public UIPluginItem plugitemmodule;
        public Image indexpic;
        public UIPluginItem chooseplugin;
        public RectTransform desboard;
        public Image plugdespic;
        public Text pluginname;
        public Button choosebtn;

        private List<UIPluginItem> m_items = new List<UIPluginItem>();
        private List<Image> m_deslines = new List<Image>();
        private GameObject m_callpage;
        private List<PluginData> m_chooselist;
        private PluginData m_pd;
        private Transform m_indexparent;

        void Awake()
        {
            m_indexparent = indexpic.transform.parent;
            plugitemmodule.gameObject.SetActive(false);
            plugdespic.gameObject.SetActive(false);
            indexpic.gameObject.SetActive(false);
        }

        /// <summary>
        /// Called right after the page is pushed; the list is built from a copy, so the caller's
        /// list is left as it was.
        /// </summary>
        public void SetChoosePage(GameObject caller, List<PluginData> list)
        {
            m_callpage = caller;
            m_chooselist = new List<PluginData>(list);
            m_chooselist.Sort(ComparePlugin);
            LoadPlugins();
        }

        static int ComparePlugin(PluginData a, PluginData b)
        {
            if (a.startLevel != b.startLevel)
            {
                return b.startLevel.CompareTo(a.startLevel);
            }
            return ((int)a.pcolor).CompareTo((int)b.pcolor);
        }

        void LoadPlugins()
        {
            // The marker sits under an item; it is taken back before the items go.
            indexpic.transform.SetParent(m_indexparent, false);
            for (int i = 0; i < m_items.Count; i++)
            {
                Destroy(m_items[i].gameObject);
            }
            m_items.Clear();
            for (int i = 0; i < m_chooselist.Count; i++)
            {
                UIPluginItem item = Instantiate<UIPluginItem>(plugitemmodule, plugitemmodule.transform.parent, false);
                item.gameObject.SetActive(true);
                item.SetPluginInfor(m_chooselist[i], gameObject);
                m_items.Add(item);
            }
            if (m_items.Count > 0)
            {
                ItemClick(m_items[0]);
            }
            else
            {
                m_pd = null;
                indexpic.gameObject.SetActive(false);
                chooseplugin.ClearInfor();
                pluginname.text = string.Empty;
                ClearDes();
                choosebtn.interactable = false;
            }
        }

        /// <summary>
        /// Sent by a list item (UIPluginItem.ItemPressCallUp): selects its plugin.
        /// </summary>
        public void ItemClick(UIPluginItem pitem)
        {
            m_pd = pitem.m_pd;
            indexpic.gameObject.SetActive(true);
            indexpic.transform.SetParent(pitem.transform, false);
            indexpic.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            ClearDes();
            // Type ids are 1-based indexes into the plugin icons.
            for (int i = 0; i < m_pd.typeList.Count; i++)
            {
                Image img = Instantiate<Image>(plugdespic, plugdespic.transform.parent, false);
                img.gameObject.SetActive(true);
                img.sprite = PluginManager.GetIns().pluginIcons[m_pd.typeList[i] - 1];
                Text des = img.transform.GetChild(0).GetComponent<Text>();
                des.text = PluginManager.GetIns().GetPluginType(m_pd.typeList[i]).GetTypeDes(m_pd.startLevel);
                m_deslines.Add(img);
            }
            pluginname.text = m_pd.PluginName;
            chooseplugin.SetPluginInfor(m_pd, gameObject);
            choosebtn.interactable = true;
        }

        void ClearDes()
        {
            for (int i = 0; i < m_deslines.Count; i++)
            {
                Destroy(m_deslines[i].gameObject);
            }
            m_deslines.Clear();
        }

        public void ChoosePluginClick()
        {
            if (m_pd == null)
            {
                return;
            }
            m_callpage.SendMessage("OnChoosePlugin", m_pd);
            CloseUI();
        }

        public void CloseUI()
        {
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
        }
    }
}
