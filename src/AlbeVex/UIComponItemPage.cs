/*
 * Fills a layout with one tile per component each time the page is enabled, and destroys the tiles
 * when it is disabled. Building waits one frame, clears old tiles, and orders the data by type and
 * then star count. It then clones the hidden template once per entry and resizes the layout's rect
 * to its preferred height so every tile fits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using DG.Tweening.Core; 
using DG.Tweening.Plugins.Options;

namespace AlbeVex{
    public class UIComponItemPage : MonoBehaviour
    {
        public UIComponItem componitemmodu;
        public GameObject componinforui;
        private LayoutGroup ly;
        private List<UIComponItem> componlist;
        private void Awake(){
            componlist = new List<UIComponItem>();
            ly = componitemmodu.transform.parent.GetComponent<LayoutGroup>();
            componitemmodu.gameObject.SetActive(false);
        }
        /// <summary>
        /// Stopping coroutines here keeps a build that is still waiting from adding tiles after the
        /// page is hidden.
        /// </summary>
        private void OnDisable(){
            ClearAllCompon();
        }
        private void OnEnable(){
            StartCoroutine(LoadAllCompon());
        }
        IEnumerator LoadAllCompon(){
            yield return null;
            for(int i=0;i<componlist.Count;i++){
                Destroy(componlist[i].gameObject);
            }
            componlist.Clear();
            List<ComponData> sortedlist = ShortItemList(ComponManager.GetIns().GetComponDataList());
            for(int i=0;i<sortedlist.Count;i++){
                // The clones go under the template's own parent, keeping their world placement.
                UIComponItem item = GameObject.Instantiate(componitemmodu,componitemmodu.transform.parent,true);
                item.gameObject.SetActive(true);
                item.SetComponInfor(sortedlist[i],sortedlist[i].count,this.gameObject);
                componlist.Add(item);
            }
            // Layout input is recalculated first so preferredHeight reflects the tiles just added.
            ly.CalculateLayoutInputHorizontal();
            ly.CalculateLayoutInputVertical();
            ly.GetComponent<RectTransform>().SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, ly.preferredHeight); 
        }
        //从類型到升星 排序
        private List<ComponData> ShortItemList(List<ComponData> inlist){
            // Takes types upward from 1 and, within each type, star counts upward from 0, keeping
            // input order for equal keys. Entries are removed from inlist as they are placed. For
            // example, Type1/Star2, Type2/Star1, Type1/Star0 comes out as Type1/Star0,
            // Type1/Star2, Type2/Star1.
            List<ComponData> outlist = new List<ComponData>();
            outlist.Clear();
            int type = 1;
            while(inlist.Count>0){
                List<ComponData> itemlist = new List<ComponData>();
                itemlist.Clear();
                int i = 0;
                while(i<inlist.Count){
                    if(inlist[i].Type==type){
                        itemlist.Add(inlist[i]);
                        inlist.RemoveAt(i);
                    }else{
                        i++;
                    }
                }
                type++;
                int star = 0;
                while(itemlist.Count>0){
                    int j=0;
                    while(j<itemlist.Count){
                        if(itemlist[j].StarCount==star){
                            outlist.Add(itemlist[j]);
                            itemlist.RemoveAt(j);
                        }else{
                            j++;
                        }
                    }
                    star++;
                }
            } 
            return outlist;
        }

        private void ClearAllCompon(){
            StopAllCoroutines();
            for(int i=0;i<componlist.Count;i++){
                Destroy(componlist[i].gameObject);
            }
            componlist.Clear();
        }
    }
}
