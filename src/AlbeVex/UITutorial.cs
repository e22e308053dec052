/*
 * Drives a tutorial overlay: a full-screen mask whose ring is moved and sized over one control at
 * a time, plus a hand that shows the gesture. Each Light or SetHightLight call activates the
 * overlay and places the ring. PressHand, DrogHand or RoundHand then animates the hand at the
 * ring. HideLight fades the overlay out, and HideLightInmidiertily removes it at once. While the
 * overlay is active the move joystick uses PointDown; otherwise it uses AllTime. The animations
 * and the fade use unscaled time, so they run while the game is paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace AlbeVex
{
    public class UITutorial : MonoBehaviour
    {
        public Image hand;
        public RectTransform moveJoy;
        public UIVirualJoy virjoy;
        public RectTransform enterbtn;
        public RectTransform skillbtn;
        public RectTransform skill2Btn;
        public RectTransform swapbtn;
        RectTransform m_targetTrans;
        /// <summary>
        /// The looping drag sequence, kept so the next animation can kill it.
        /// </summary>
        Sequence m_sq;
        RectTransform round;
        /// <summary>
        /// True only while HideMask is fading; it blocks both hide calls until the fade ends.
        /// </summary>
        bool ishide;
        private void Awake()
        {
            ishide = false;
            round = GetComponent<UIMaskFullScreen>().arrow;
            hand.gameObject.SetActive(false);
        }
        /// <summary>
        /// Deactivated after Awake has fetched the ring, so the overlay stays hidden until a Light
        /// call turns it on.
        /// </summary>
        private void Start()
        {
            gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            AutoGameControl.GetIns().uigame.virualjoy.SetMoveJoyPressType(GameInput.VirtualJoy.PressType.PointDown);
        }
        private void OnDisable()
        {
            AutoGameControl.GetIns().uigame.virualjoy.SetMoveJoyPressType(GameInput.VirtualJoy.PressType.AllTime);
        }
        private void Update()
        {
            if (Input.touchCount > 0)
            {
            }
        }

      

        /// <summary>
        /// Places the ring by anchored coordinates and an explicit size. The other Light methods
        /// instead copy a target's world position and its sizeDelta.
        /// </summary>
        public void SetHightLight(Vector2 pos,Vector2 size)
        {
            gameObject.SetActive(true);
            round.anchoredPosition = pos;
            round.sizeDelta = size;
        }

        public void SetLightTarget(RectTransform target)
        {
            m_targetTrans = target;
            gameObject.SetActive(true);
            round.position = target.position;
            round.sizeDelta = target.sizeDelta;
        }

        public void LightMoveJoy()
        {
            gameObject.SetActive(true);
            round.position = moveJoy.position;
            round.sizeDelta = moveJoy.sizeDelta;
        }

        public void LightShootJoy()
        {
            gameObject.SetActive(true);
            // The ring goes on the shoot joystick's first child, not on its root.
            RectTransform shootjoy = virjoy.GetShootJoy().GetChild(0).GetComponent<RectTransform>();
            round.position = shootjoy.position;
            round.sizeDelta = shootjoy.sizeDelta;
        }

        public void LightEnterBtn()
        {
            gameObject.SetActive(true);
            round.position = enterbtn.position;
            round.sizeDelta = enterbtn.sizeDelta;
        }

        public void LighTSkillBtn()
        {
            gameObject.SetActive(true);
            round.position = skillbtn.position;
            round.sizeDelta = skillbtn.sizeDelta;
        }
        public void LighTSkill2Btn()
        {
            gameObject.SetActive(true);
            round.position = skill2Btn.position;
            round.sizeDelta = skill2Btn.sizeDelta;
        }
        public void LightSwapBtn()
        {
            gameObject.SetActive(true);
            round.position = swapbtn.position;
            round.sizeDelta = swapbtn.sizeDelta;
        }

        /// <summary>
        /// Pulses the hand on the ring with an endless scale tween on x and y. Earlier hand tweens
        /// and the drag sequence are killed first so they don't stack.
        /// </summary>
        public void PressHand()
        {
            if (m_sq != null)
            {
                m_sq.Kill();
                m_sq = null;
            }
            hand.transform.DOKill();
            hand.gameObject.SetActive(true);
            hand.transform.position = round.position;
            hand.transform.localScale = new Vector3(1, 1, 1);
            hand.transform.DOKill();
            hand.transform.DOBlendableScaleBy(new Vector3(1.1f, 1.1f, 1.0f), 0.5f).SetLoops(-1).SetUpdate(true);

        }

        /// <summary>
        /// Shows a drag: shrink from 1.1 to 1 in 0.3 s, slide 150 units right in 0.5 s, grow back
        /// in 0.3 s, and repeat. basepos is read after the hand is moved onto the ring, so each
        /// slide starts there.
        /// </summary>
        public void DrogHand()
        {
            if (m_sq != null)
            {
                m_sq.Kill();
                m_sq = null;
            }
            hand.gameObject.SetActive(true);
            hand.transform.position = round.position;
            hand.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
            hand.transform.DOKill();
            Vector3 basepos = hand.GetComponent<RectTransform>().anchoredPosition3D;
            m_sq = DOTween.Sequence();
            m_sq.Append(hand.transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f));
            m_sq.Append(hand.GetComponent<RectTransform>().DOAnchorPos(basepos + new Vector3(150, 0, 0), 0.5f));
            m_sq.Append(hand.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3f));
            m_sq.SetLoops(-1).SetUpdate(true);
        }

        /// <summary>
        /// The hand starts half the ring width left of and below the ring's centre, then yoyos
        /// across twice that distance on each axis in one second. For a 200-wide ring it moves
        /// between -100 and +100 on x and on y.
        /// </summary>
        public void RoundHand()
        {
            if (m_sq != null)
            {
                m_sq.Kill();
                m_sq = null;
            }
            hand.transform.DOKill();
            hand.gameObject.SetActive(true);
            hand.transform.position = round.position;
            float difpos = round.sizeDelta.x / 2;
            hand.GetComponent<RectTransform>().anchoredPosition = hand.GetComponent<RectTransform>().anchoredPosition + new Vector2(-difpos, -difpos);
            hand.transform.localScale = new Vector3(1, 1, 1);
            hand.GetComponent<RectTransform>().DOKill();
            hand.GetComponent<RectTransform>().DOAnchorPosX(hand.GetComponent<RectTransform>().anchoredPosition.x + difpos * 2, 1f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutCubic).SetUpdate(true);
            // The half-second delay puts the y motion out of step with x, so the hand doesn't just
            // run along the diagonal.
            hand.GetComponent<RectTransform>().DOAnchorPosY(hand.GetComponent<RectTransform>().anchoredPosition.y + difpos * 2, 1f).SetLoops(-1, LoopType.Yoyo).SetDelay(0.5f).SetEase(Ease.InOutCubic).SetUpdate(true);
        }

        /// <summary>
        /// Hides at once and stops the hand tweens. It is skipped if the overlay is already
        /// inactive or while a fade runs, since the fade finishes on its own.
        /// </summary>
        public void HideLightInmidiertily()
        {
            if (ishide || gameObject.activeInHierarchy == false)
            {
                return;
            }
            StopAllCoroutines();
            hand.gameObject.SetActive(false);
            hand.transform.DOKill();
            hand.GetComponent<RectTransform>().DOKill();
            gameObject.SetActive(false);
            ishide = false;
        }

        /// <summary>
        /// Starts the fade in HideMask instead of deactivating now; setting ishide stops repeated
        /// calls from restarting it.
        /// </summary>
        public void HideLight()
        {
            if (ishide || gameObject.activeInHierarchy == false)
            {
                return;
            }
            StopAllCoroutines();
            StartCoroutine("HideMask");
            ishide = true;
        }
        /// <summary>
        /// Fades the mask and ring alpha by 1 per real second, so it also ends while the game is
        /// paused. From alpha 1 that takes about one second.
        /// </summary>
        IEnumerator HideMask()
        {
            hand.gameObject.SetActive(false);
            hand.transform.DOKill();
            hand.GetComponent<RectTransform>().DOKill();

            // The starting colour is restored after the overlay is switched off, so the next
            // showing is fully visible again.
            Color basecolor = GetComponent<UIMaskFullScreen>().color;
            while (true)
            {
                Color c = GetComponent<UIMaskFullScreen>().color;
                c.a -= Time.unscaledDeltaTime;
                if (c.a < 0)
                {
                    c.a = 0;
                    GetComponent<UIMaskFullScreen>().color = c;
                    break;
                }
                GetComponent<UIMaskFullScreen>().color = c;
                GetComponent<UIMaskFullScreen>().arrow.GetComponent<Image>().color = c;
                yield return null;
            }
            gameObject.SetActive(false);
            GetComponent<UIMaskFullScreen>().color = basecolor;
            GetComponent<UIMaskFullScreen>().arrow.GetComponent<Image>().color = basecolor;
            ishide = false;
        }

    }
}
