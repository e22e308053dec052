/*
 * Spawns pop-up copies of a hidden UIAddItem template where collected objects sit on screen, then
 * reveals them one at a time. AddCollectItem queues each copy, and Update shows the most recently
 * added one whenever more than showdelay seconds have passed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlbeVex
{
    public class UICollectItem : MonoBehaviour
    {
        public UIAddItem additem;
        private List<UIAddItem> addlist;
        private float m_delay;
        public float showdelay = 0.3f;
        private void Awake(){
            m_delay = showdelay;
            addlist = new List<UIAddItem>();
            additem.gameObject.SetActive(false);
        }
        public void AddCollectItem(GameObject obj, LootData ld){
            UIAddItem item = Object.Instantiate(additem,transform,false);
            item.transform.localScale = new Vector3(1f,1f,1f);
            // The world position goes to screen space through the hero camera, then into the
            // parent rect's local space through the UI camera.
            Vector3 spos = AutoGameControl.GetIns().heroCamera.mycamera.WorldToScreenPoint(obj.transform.position);
            Vector2 pos = new Vector2();
            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform,spos,AutoGameControl.GetIns().uigame.uicamera ,out pos);
            item.GetComponent<RectTransform>().anchoredPosition = pos;            
            item.SetData(obj, ld);
            addlist.Add(item);
        }
        // Update is called once per frame
        void Update()
        {
            m_delay += Time.deltaTime;
            if(m_delay>showdelay){
                if(addlist.Count>0){
                    addlist[addlist.Count-1].ShowAddItem();
                    addlist.RemoveAt(addlist.Count-1);
                    m_delay=0;
                }else{
                    // Holding the timer at showdelay while the queue is empty lets the next queued
                    // item appear on the following frame.
                    m_delay = showdelay;
                }
            }
            
        }
    }
}
