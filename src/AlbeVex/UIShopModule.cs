/*
 * Drives a two-sided shop card, with board as the front face and infor as the back. Each face is
 * shown or hidden by tweening its X scale between 0 and 1 with DOTween. A click on the card calls
 * FlipModule, which narrows the visible face and then widens the other, while m_isFlip blocks new
 * flips until the second tween ends. Awake starts on the front face and calls InitData; InitData,
 * ResetModule and BuyModule are empty hooks for subclasses.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UIShopModule : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// True while a flip's tweens run; only FlipModule sets and clears it.
        /// </summary>
        protected bool m_isFlip = false;
        protected bool m_isFront = false;

        public UIGunShop gunui;

        public Button buybtn;
        public float flipSpeed = 0.3f;

        public Image board;
        public Image infor;

        void Awake()
        {
            m_isFront = true;
            board.gameObject.SetActive(true);
            board.transform.localScale = new Vector3(1, 1, 1);
            infor.gameObject.SetActive(false);
            infor.transform.localScale = new Vector3(1, 1, 1);
            InitData();
        }


        /// <summary>
        /// Grows the chosen face from zero width over flipSpeed seconds and hides the other at
        /// once; it neither checks nor sets m_isFlip.
        /// </summary>
        public void ShowModule(bool isfront)
        {
            m_isFront = isfront;
            if (m_isFront)
            {
                board.gameObject.SetActive(true);
                board.transform.localScale = new Vector3(0, 1, 1);
                board.transform.DOScale(new Vector3(1, 1, 1), flipSpeed).SetEase(Ease.InCubic);
                infor.gameObject.SetActive(false);
            }
            else
            {
                infor.gameObject.SetActive(true);
                infor.transform.localScale = new Vector3(0, 1, 1);
                infor.transform.DOScale(new Vector3(1, 1, 1), flipSpeed).SetEase(Ease.InCubic);
                board.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shrinks the face m_isFront marks to zero width. The face stays active at scale 0, and
        /// m_isFront is left unchanged.
        /// </summary>
        public void HideModule()
        {
            if (m_isFront)
            {
                board.gameObject.SetActive(true);
                board.transform.localScale = new Vector3(1, 1, 1);
                board.transform.DOScale(new Vector3(0, 1, 1), flipSpeed).SetEase(Ease.InCubic);
                infor.gameObject.SetActive(false);
            }
            else
            {
                infor.gameObject.SetActive(true);
                infor.transform.localScale = new Vector3(1, 1, 1);
                infor.transform.DOScale(new Vector3(0, 1, 1), flipSpeed).SetEase(Ease.InCubic);
                board.gameObject.SetActive(false);
            }
        }


        public void FlipModule()
        {

            if (m_isFlip) return;

            m_isFlip = true;

            // m_isFront is toggled first, so the branch below handles the face being turned to.
            if (m_isFront)
            {
                m_isFront = false;
            }
            else
            {
                m_isFront = true;
            }

            if (m_isFront)
            {
                board.gameObject.SetActive(true);
                board.transform.localScale = new Vector3(0, 1, 1);
                // The incoming face waits flipSpeed seconds, the length of the outgoing shrink,
                // before it grows. With the 0.3 default a flip therefore takes 0.6 seconds, and
                // the lock is released only when this grow completes.
                board.transform.DOScale(new Vector3(1, 1, 1), flipSpeed).SetEase(Ease.InCubic).SetDelay(flipSpeed).OnComplete(() =>
                {
                    m_isFlip = false;
                });

                // infor is deactivated only after it has shrunk to zero width, so it stays visible
                // while it closes.
                infor.transform.DOScale(new Vector3(0, 1, 1), flipSpeed).SetEase(Ease.OutCubic).OnComplete(() =>
                {
                    infor.gameObject.SetActive(false);
                });
            }
            else
            {
                infor.gameObject.SetActive(true);
                infor.transform.localScale = new Vector3(0, 1, 1);
                infor.transform.DOScale(new Vector3(1, 1, 1), flipSpeed).SetEase(Ease.InCubic).SetDelay(flipSpeed).OnComplete(() =>
                {
                    m_isFlip = false;
                });

                board.transform.DOScale(new Vector3(0, 1, 1), flipSpeed).SetEase(Ease.OutCubic).OnComplete(() =>
                {
                    board.gameObject.SetActive(false);
                });
            }
        }

        public virtual void InitData()
        {

        }

        public virtual void ResetModule()
        {

        }

        public virtual void BuyModule()
        {


        }

        public void OnPointerClick(PointerEventData eventData)
        {
            this.FlipModule();
        }
    }
}
