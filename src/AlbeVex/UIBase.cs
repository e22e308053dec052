/*
 * Base for pages that slide in and out through uilvsc.UIMove. InitUI records the resting world and
 * anchored positions. HideUI(dir) parks the page one full width or height off in a direction and
 * saves that world spot as hidepos. ShowUI slides back to rest, and HideUI() slides to hidepos.
 * InitUI must run before HideUI(dir), which builds on baseApos.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UIBase : MonoBehaviour
    {
        public UILevelScene uilvsc;

        [HideInInspector]
        public Vector3 basepos;

        [HideInInspector]
        public Vector2 baseApos;

        protected Vector3 hidepos;
       
        public void InitUI()
        {
            basepos = transform.position;
            baseApos = GetComponent<RectTransform>().anchoredPosition;
        }

        public void ShowUI()
        {
            // The offset is taken from the current position, so ShowUI reaches basepos from
            // wherever the page is.
            uilvsc.UIMove(this.gameObject, uilvsc.pageCureve, basepos - transform.position, 0.5f, 1f);
        }

        public virtual void HideUI()
        {
            // This offset is measured from basepos, not the current position, so it lands on
            // hidepos only when the page starts at rest.
            uilvsc.UIMove(this.gameObject, uilvsc.pageCureve, hidepos - basepos, 0.5f, 1f);
        }

        public void HideUI(HideUIDir hidedir)
        {
            Vector3 offset = new Vector3();
            switch (hidedir)
            {
                case HideUIDir.Up:
                    // One full height or width off toward the given direction.
                    offset = new Vector3(0, GetComponent<RectTransform>().rect.height, 0);
                    break;
                case HideUIDir.Down:
                    offset = new Vector3(0, -GetComponent<RectTransform>().rect.height, 0);
                    break;
                case HideUIDir.Left:
                    offset = new Vector3(-GetComponent<RectTransform>().rect.width, 0, 0);
                    break;
                case HideUIDir.Right:
                    offset = new Vector3(GetComponent<RectTransform>().rect.width, 0, 0);
                    break;
                default:
                    break;
            }
            // The page is activated while it is parked off screen, so ShowUI can slide it in.
            gameObject.SetActive(true);
            GetComponent<RectTransform>().anchoredPosition = baseApos + new Vector2(offset.x, offset.y);
            // The offset is applied in anchored space, but hidepos is stored in world space to
            // match the offsets that ShowUI and HideUI compute.
            hidepos = transform.position;
         } 
        
    }
   
}
