/*
 * Shows a gun's ammo as a count and a fill bar, and runs a timed reload. ReloadClips tweens the
 * fill from 0 to 1 over the reload time, and ReloadEnd then restores the count and notifies the
 * hero's Hero component. While a reload runs, a second bar follows the current hero's screen
 * position. m_isReload blocks a second reload until ReloadEnd clears it. uigameplay must be set in
 * code before a reload ends or the bar is clicked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

namespace AlbeVex
{
    public class UIClipsBar : MonoBehaviour,IPointerClickHandler,IPointerDownHandler
    {
        public Image filledImg;
        public Text num;
        public Image reloadbar;

        [HideInInspector]
        public UIGamePlay uigameplay;

        private int m_currectNum;
        private int m_maxNum;
        private float m_rtime;
        private bool m_isReload;
        /// <summary>
        /// Defaults of 10 rounds and 3 seconds hold until SetClipsInfor is called.
        /// </summary>
        private void Awake(){
            m_isReload =false;
            m_maxNum=10;
            m_rtime=3;
            reloadbar.gameObject.SetActive(false);
        }
        public void SetClipsInfor(int currectNum, int maxNum, float reloadtime){
            m_currectNum=currectNum;
            m_maxNum = maxNum;
            m_rtime=reloadtime;
            num.text= string.Empty+m_currectNum;
            // The cast to float makes 4 of 10 give a fill of 0.4 instead of integer 0.
            filledImg.fillAmount = (float)m_currectNum/m_maxNum;
        }
        public void ReloadEnd(){
            if(m_isReload){
                num.text=string.Empty+m_maxNum;
                m_isReload=false;
                reloadbar.gameObject.SetActive(false);
                uigameplay.hero.GetComponent<Hero>().OnReloadGun();
            }            
        }
        public void ReloadClips(){
            if(m_isReload){
                return;
            }
            m_isReload=true;
            filledImg.fillAmount=0f;
            Sequence seq = DOTween.Sequence();
            seq.Append(filledImg.DOFillAmount(1f,m_rtime)).AppendCallback(ReloadEnd);
            // Unity cannot start a coroutine on an inactive object, so the head bar is skipped in
            // that case while the fill tween still runs.
            if(this.gameObject.activeInHierarchy){
                StartCoroutine("SetReloadBarOnActorHead",m_rtime);
            }
        }
        IEnumerator SetReloadBarOnActorHead(float time){
            reloadbar.gameObject.SetActive(true);
            reloadbar.fillAmount=0f;
            reloadbar.DOFillAmount(1f,time);
            float elapsed = 0;
            while(elapsed<time){
                reloadbar.transform.position = AutoGameControl.GetIns().heroCamera.mycamera.WorldToScreenPoint(AutoGameControl.GetIns().currectHero.transform.position);
                elapsed+=Time.deltaTime;
                yield return null;
            }
        }
        public void OnPointerClick(PointerEventData eventData){
            uigameplay.hero.GetComponent<Hero>().ReloadGun();
        }
        public void OnPointerDown(PointerEventData eventData){
        }
    }
}
