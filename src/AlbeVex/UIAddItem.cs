/*
 * Shows a floating pickup label over a world target for about half a second. The label shows the
 * loot's icon and, for currency or buff loot, "+count", and it rises as it ages. SetData fills the
 * label while it is hidden. ShowAddItem activates it, resets the timer and schedules destruction
 * after 0.51 s, and Update moves it every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UIAddItem : MonoBehaviour
    {
        public Text valuetext;
        GameObject target;
        Vector3 lastpos;
        float m_delay;

        public void SetData(GameObject targetobj, LootData ld)
        {
            m_delay = 0f;
            gameObject.SetActive(false);
            target = targetobj;
            if (target != null)
            {
                // The last known position is kept so the label keeps rising from that spot if the
                // target is destroyed.
                lastpos = target.transform.position;
            }
            GetItemSprite(GetComponent<Image>(), ld);
            if (ld.loottype == LootRewardType.Currecy || ld.loottype == LootRewardType.Buff)
            {
                valuetext.text = "+" + ld.count;
            }
            else
            {
                valuetext.text = string.Empty;
            }
        }

        public void ShowAddItem()
        {            
            gameObject.SetActive(true);
            m_delay = 0f;
            UpdatePostion();
            Destroy(gameObject, 0.51f);
        }

        void Update()
        {
            UpdatePostion();
        }

        void UpdatePostion()
        {
            if (target != null)
            {
                // The position is re-read each frame while the target exists, so the label follows
                // a moving target.
                lastpos = target.transform.position;
            }
            if(gameObject.activeInHierarchy)
            {
                m_delay += Time.deltaTime;
            }
            // The rise starts 80 units above the target and grows 100 units per second. At 0.5 s
            // the offset is 80 + 50 = 130.
            float addh = 80 + m_delay * 100;
            // The world point becomes a screen point through the hero camera, and then a point
            // local to the parent through the UI camera.
            Vector3 screenPos = AutoGameControl.GetIns().heroCamera.mycamera.WorldToScreenPoint(lastpos);
            Vector2 postion = new Vector2();
            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform, screenPos, AutoGameControl.GetIns().uigame.uicamera, out postion);
            GetComponent<RectTransform>().anchoredPosition = postion + new Vector2(0f,addh);
        }

        void GetItemSprite(Image icon, LootData ld)
        {
            icon.sprite = ld.GetObj().GetComponent<AutoRewardBase>().icon;
        }
    }
}
