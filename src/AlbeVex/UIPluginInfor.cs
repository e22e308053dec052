/*
 * Detail popup for one plugin, looked up by id: it shows the icon, one badge per attribute type
 * with its description, the name and the star rating.
 */
using UnityEngine;
using UnityEngine.UI;
namespace AlbeVex
{
   public class UIPluginInfor : MonoBehaviour
    {
        public Image icon;
        public Image attpic;
        public Text pluginname;
        public Image[] stars;
        PluginData m_pd;

        public void SetPluginData(int pdid)
        {
            m_pd = PluginManager.GetIns().GetPluginByID(pdid);
            PluginManager.GetIns().CreatPluginIcon(m_pd, icon.transform);
            // attpic is a hidden template; one active clone per entry in typeList is added beside
            // it.
            attpic.gameObject.SetActive(false);
            for (int i = 0; i < m_pd.typeList.Count; i++)
            {
                var o = Instantiate<Image>(attpic, attpic.transform.parent);
                o.gameObject.SetActive(true);
                // Type values are 1-based indexes into pluginIcons: type 1 uses icon 0. The
                // description is given at the plugin's startLevel.
                o.sprite = PluginManager.GetIns().pluginIcons[m_pd.typeList[i] - 1];

                Text t = o.transform.GetChild(0).GetComponent<Text>();
                t.text = PluginManager.GetIns().GetPluginType(m_pd.typeList[i]).GetTypeDes(m_pd.startLevel);
            }
            pluginname.text = m_pd.PluginName;
            // The first startLevel stars are shown with their child, and the rest are hidden. With
            // startLevel 3 and five stars, stars 0–2 show and 3–4 are hidden.
            for(int i=0;i< stars.Length; i++)
            {
                if(i< m_pd.startLevel)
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
        }
        public void CloseUI()
        {
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
        }
    }
}
