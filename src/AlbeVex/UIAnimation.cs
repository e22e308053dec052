/*
 * Plays open and close animations on a panel's board with DOTween, choosing the style by showtype.
 * The styles are a slide down from one canvas height above, an instant show, or a scale from zero
 * with overshoot. SetUpdate(true) runs the tweens on unscaled time, so they still play while the
 * time scale is zero. A finished show sends OnShowEnd or OnFirstShowEnd to components on this
 * object. PlayHideRemove ends by sending OnRemoveEnd and destroying the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


namespace AlbeVex
{
    public class UIAnimation : MonoBehaviour
    {
        public RectTransform board;
        public Button closebtn;
        public UI_SHOW showtype;       
        Vector3 basepos;
        float anchorHight;
        void Awake()
        {
            // Resting position that every slide returns to. It is captured once, so a board moved
            // later will not be tracked.
            basepos = board.anchoredPosition3D;
            // The slide distance is the full height of the game UI root, so a Field panel starts
            // completely above its resting spot.
            anchorHight = AutoGameControl.GetIns().uigame.GetComponent<RectTransform>().rect.height;
        }

        public void PlayShow()
        {
            if (showtype == UI_SHOW.Field)
            {      
                // The board jumps one canvas height up first, then slides back to basepos over 0.3
                // s.
                board.anchoredPosition3D = basepos + new Vector3(0, anchorHight, 0);
                board.DOAnchorPos3D(basepos, 0.3f).SetUpdate(true).OnComplete(ShowEnd);
            }
            else if (showtype == UI_SHOW.Show) 
            {
                ShowEnd();
            }
            else if (showtype == UI_SHOW.Scale)
            {
                // The scale starts at zero; OutBack overshoots slightly past 1 before settling.
                board.transform.localScale = new Vector3();
                board.transform.DOScale(new Vector3(1, 1, 1), 0.4f).SetEase(Ease.OutBack).SetUpdate(true).OnComplete(ShowEnd);
            }
        }

        /// <summary>
        /// Same as PlayShow but ends with OnFirstShowEnd, so receivers can treat the first opening
        /// differently.
        /// </summary>
        public void PlayFirstShow()
        {
            if (showtype == UI_SHOW.Field)
            {
                board.anchoredPosition3D = basepos + new Vector3(0, anchorHight, 0);
                board.DOAnchorPos3D(basepos, 0.3f).SetUpdate(true).OnComplete(FirstShowEnd);
            }
            else if (showtype == UI_SHOW.Show)
            {
                FirstShowEnd();
            }
            else if (showtype == UI_SHOW.Scale)
            {
                board.transform.localScale = new Vector3();
                board.transform.DOScale(new Vector3(1, 1, 1), 0.4f).SetEase(Ease.OutBack).SetUpdate(true).OnComplete(FirstShowEnd);
            }
        }	

        /// <summary>
        /// Hides without removing or messaging. The Show type has no hide animation and leaves the
        /// board as it is.
        /// </summary>
        public void PlayHide()
        {
            if (showtype == UI_SHOW.Field)
            {
                board.anchoredPosition3D = basepos;
                board.DOAnchorPos3D(basepos + new Vector3(0, anchorHight, 0), 0.3f).SetUpdate(true);
            }
            else if (showtype == UI_SHOW.Show)
            {
                
            }
            else if (showtype == UI_SHOW.Scale)
            {
                board.transform.localScale = new Vector3(1, 1, 1);
                // InBack pulls slightly outward before shrinking to zero over 0.4 s.
                board.transform.DOScale(new Vector3(0, 0, 0), 0.4f).SetEase(Ease.InBack).SetUpdate(true);
            }

        }

        public void PlayHideRemove()
        {
            if (showtype == UI_SHOW.Field)
            {
                board.anchoredPosition3D = basepos;
                board.DOAnchorPos3D(basepos + new Vector3(0, anchorHight, 0), 0.3f).SetUpdate(true).OnComplete(PlayRemove);
            }
            else if (showtype == UI_SHOW.Scale)
            {
                board.transform.localScale = new Vector3(1, 1, 1);
                board.transform.DOScale(new Vector3(0, 0, 0), 0.4f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(PlayRemove);
            }
            else
            {
                // The Show type, and any other value, is removed at once with no animation.
                PlayRemove();
            }
        }

        public void PlayRemove()
        {
            // DontRequireReceiver lets this run when no component handles the message. It is sent
            // before Destroy so handlers still see the object.
            SendMessage("OnRemoveEnd", SendMessageOptions.DontRequireReceiver);
            Destroy(gameObject);
        }

        public void ShowEnd()
        {
            SendMessage("OnShowEnd", SendMessageOptions.DontRequireReceiver);
        }

        public void FirstShowEnd()
        {
            SendMessage("OnFirstShowEnd", SendMessageOptions.DontRequireReceiver);
        }

    }
}
