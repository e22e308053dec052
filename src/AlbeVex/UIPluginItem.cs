/*
 * Card for one plugin showing stars, an equipped mark and an icon. SetPluginInfor fills it and
 * stores the owning page. A press either sends ItemClick with this card to that page or opens the
 * plugin detail popup on top.
 */
using UnityEngine;
using UnityEngine.UI;
namespace AlbeVex
{
    public class UIPluginItem : MonoBehaviour
    {
        public GameObject plugininforui;
        public  Image icon;
        public Image[] stars;
        public Image equippic;

        [HideInInspector]
        public PluginData m_pd;
		private GameObject m_page;






		/// <summary>
		/// Hides all stars and the equipped mark and destroys the current icon.
		/// </summary>
		public void ClearInfor()
		{
			for (int i = 0; i < stars.Length; i++)
			{
				stars[i].gameObject.SetActive(false);
				stars[i].transform.GetChild(0).gameObject.SetActive(false);
			}
			equippic.gameObject.SetActive(false);
			for (int i = 0; i < icon.transform.childCount; i++)
			{
				Destroy(icon.transform.GetChild(i).gameObject);
			}
		}
		public void SetPluginInfor(PluginData pd,GameObject page)
        {
			m_pd = pd;
			m_page = page;
			for (int i=0;i<stars.Length;i++)
            {
                if(i< pd.startLevel)
                {
                    stars[i].gameObject.SetActive(true);
                    stars[i].transform.GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    stars[i].gameObject.SetActive(false);
                    stars[i].transform.GetChild(0).gameObject.SetActive(false);
                }
            }
            if(pd.IsEquip)
            {
                equippic.gameObject.SetActive(true);
            }
            else
            {
                equippic.gameObject.SetActive(false);
            }
            // Destroy is deferred to the end of the frame, so childCount stays the same during the
            // loop and indexing by i reaches every old icon. The new icon is created beside them
            // before they go.
            for (int i = 0; i < icon.transform.childCount; i++)
            {
                Destroy(icon.transform.GetChild(i).gameObject);
            }
            PluginManager.GetIns().CreatPluginIcon(pd, icon.transform);
        }
        public void ItemPressCallUp()
        {
			// Needs SetPluginInfor to have run first so m_page is set. The page receives this card
			// through its ItemClick method.
			m_page.SendMessage("ItemClick", this);
        }
        public void ItemPress()
        {
            // The popup is added on top of the current UI and loaded by plugin id.
            AutoGameControl.GetIns().uigame.AddTopUI(plugininforui).GetComponent<UIPluginInfor>().SetPluginData(m_pd.pluginID);
            print("shu" + (int)m_pd.pcolor);
        }

    }
}
