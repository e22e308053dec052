/*
 * Renders one owned component as a tile and opens a detail pop-up for it. UIComponItem fills the
 * tile from a ComponData. Clicking the tile adds a UIComponInfor on top, which reuses its own
 * tile, shows the localized name and description, and removes itself from the game UI when closed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using DG.Tweening.Core; 
using DG.Tweening.Plugins.Options;


namespace AlbeVex{
    public class UIComponInfor:MonoBehaviour{
        public UIComponItem item;
        public Text comname;
        public Text comdes;

        public void SetComponData(ComponData cd){
            // The detail tile gets no page object and shows the data's own count.
            item.SetComponInfor(cd, cd.count,null);
            comname.text =TextConfig.GetIns().GetText(cd.Name);
            comdes.text =TextConfig.GetIns().GetText(cd.Des);
        }

        public void CloseUI(){
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
        }
    }

    public class UIComponItem : MonoBehaviour
    {
        public GameObject componinforui;
        public Image icon;
        public Image corner;
        public Image[] stars;
        public Text count;
        private ComponData m_cd;
        private GameObject m_page;
        public void SetComponInfor(ComponData cd, int number, GameObject page){
            m_cd = cd;
            m_page = page;

            GetComponent<Image>().sprite = cd.Board;
            count.color = Color.white;
            count.text = "X"+number;
            corner.sprite=cd.Corner;
            for(int i=0;i<stars.Length;i++){
                if(i<cd.StarCount){
                    stars[i].gameObject.SetActive(true);
                    // Each star's first child is toggled with it, so every star image needs at
                    // least one child.
                    stars[i].transform.GetChild(0).gameObject.SetActive(true);
                }else{
                    stars[i].gameObject.SetActive(false);
                    stars[i].transform.GetChild(0).gameObject.SetActive(false);
                }
            }
            icon.sprite=cd.Obj.GetComponent<AutoRewardBase>().icon ;
        }

        public void SetUseCount(int usecount){
            // SetComponInfor must run first to set m_cd. Owning 2 with 5 required shows "2/5" in
            // red.
            count.text =m_cd.count+"/"+usecount;
            if(m_cd.count>=usecount){
                count.color =Color.white;
            }else{
                count.color =Color.red;
            }
        }
        public void ItemClick(){
            var cif = AutoGameControl.GetIns().uigame.AddTopUI(componinforui).GetComponent<UIComponInfor>();
            cif.SetComponData(m_cd);
        }
    }
}
