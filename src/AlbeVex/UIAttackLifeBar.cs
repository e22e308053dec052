/*
 * Floating health bar over an actor. greenBar jumps to the new fill at once, while redBar tweens
 * down to it over showtime and shows the lost part. Init binds the actor and the starting red
 * fill, and ShowBar applies each hit. Update follows the actor and destroys the bar once the red
 * tween has stopped and showtime more has passed. If the actor is gone or dead, it destroys the
 * bar as soon as the tween is not playing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace AlbeVex
{
    public class UIAttackLifeBar : MonoBehaviour
    {
        public Image greenBar;
        public Image redBar;
        ActorBase targetactor;
        float totolValue;
        DG.Tweening.Tweener redTween;
        public float showtime = 1.5f;
        float delay = 0f;
        public float addh = 30f;
        Vector3 m_lastpostion;

        void Awake()
        {
        }

        public void Init(GameObject obj, float totol)
        {
            targetactor = obj.GetComponent<ActorBase>();
            totolValue = totol;
            // totol is written straight into fillAmount, so it is a 0–1 fraction.
            redBar.fillAmount = totol;
            delay = 0f;
        }

        public void ShowBar(float tovalue)
        {
            greenBar.fillAmount = tovalue;
            // The red bar follows over showtime, which also sets the idle wait.
            if (redTween != null)
            {
                // The running tween is killed before a new one starts, so two tweens never drive
                // the same fill.
                redTween.Kill();
                redTween = redBar.DOFillAmount(tovalue, showtime);
            }
            else
            {
                redTween = redBar.DOFillAmount(tovalue, showtime);
            }
            // Each hit restarts the idle wait, so a bar under repeated hits stays up.
            delay = 0f;
            UpdatePostion();
        }

        void UpdatePostion()
        {
            if (targetactor != null)
            {
                 m_lastpostion = targetactor.transform.position;
                 Vector3 ht = new Vector3();
                 if(targetactor.GetComponent<CapsuleCollider>() != null)
                 {
                     // The capsule height lifts the anchor from the actor's pivot by that height;
                     // an actor without a capsule uses its pivot.
                     ht.y = targetactor.GetComponent<CapsuleCollider>().height;
                 }
                
                 m_lastpostion += ht;

            }
            Vector3 screenPos = AutoGameControl.GetIns().heroCamera.mycamera.WorldToScreenPoint(m_lastpostion);
            Vector2 postion = new Vector2();           
            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform, screenPos, AutoGameControl.GetIns().uigame.uicamera, out postion);
            GetComponent<RectTransform>().anchoredPosition = postion + new Vector2(0,addh);
        }

        void Update()
        {
            if (targetactor != null && !targetactor.isDead)
            {
                UpdatePostion();
                if (redTween != null && !redTween.IsPlaying())
                {
                    delay += Time.deltaTime;
                    // Example: with showtime 1.5, the bar lasts 1.5 s of tween plus more than 1.5
                    // s idle, about 3 s after the last hit.
                    if (delay > showtime)
                    {
                        Destroy(gameObject);
                    }
                }
            }
            else
            {
                // If the actor was destroyed, m_lastpostion keeps its last spot, so the bar stays
                // there while the red tween finishes.
                UpdatePostion();
                if (redTween != null && redTween.IsPlaying())
                {
                    
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }
    }
}
