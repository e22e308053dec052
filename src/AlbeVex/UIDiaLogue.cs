/*
 * Plays a DialogueConfig as a sequence of speech bubbles. SetDialogue reads the config and starts
 * the ShowDialogue coroutine. For each step, the coroutine shifts the existing bubbles up and
 * clones the left or right template. It then sets the icon and text, pops the clone in and waits
 * for that bubble's tween. A click completes the current tween to skip ahead. After the last step
 * the panel removes itself through uigame. Tweens use SetUpdate(true) and waits use real time, so
 * the dialogue runs even when timeScale is zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityStandardAssets.ImageEffects;
using DG.Tweening;

namespace AlbeVex {
    public class UIDialogue : MonoBehaviour,IPointerClickHandler {

        public RectTransform board;

        public DialogueInfor leftboard;
        public DialogueInfor rightboard;
        /// <summary>
        /// Characters per second; a 40-character line at 8 gets a 5s duration.
        /// </summary>
        public float showspeed = 8f;
        public float showtime = 1.5f;
        public Image point;
        public AudioClip skipClip;


        private DialogueConfig m_dialogue;
        /// <summary>
        /// Tween of the newest bubble; the coroutine waits on it, and a click completes it.
        /// </summary>
        private Sequence m_tw;
        /// <summary>
        /// Captured in Awake; PlayHideRemove slides the board back here before destroying it.
        /// </summary>
        private Vector3 basepos;
        /// <summary>
        /// Bubbles in creation order, oldest first; entries stay listed after they shrink away.
        /// </summary>
        private List<DialogueInfor> m_dlist;


        void Awake() {
            m_dlist = new List<DialogueInfor>();
            m_dlist.Clear();
            leftboard.gameObject.SetActive( false );
            rightboard.gameObject.SetActive( false );
            basepos = board.anchoredPosition3D;

            AutoGameControl.GetIns().heroCamera.mycamera.GetComponent<Blur>().enabled = false;
        }

        public void SetDialogue(GameObject dialogue) {
            m_dialogue = dialogue.GetComponent<DialogueConfig>();

            // Started by name, so StopCoroutine("ShowDialogue") can stop it.
            StartCoroutine( "ShowDialogue" );
        }

        IEnumerator ShowDialogue() {

            // The point bobs 30 units up and back every 0.5s for as long as the object lives.
            point.GetComponent<RectTransform>().DOAnchorPos( point.GetComponent<RectTransform>().anchoredPosition + new Vector2(0,30),0.5f ).SetLoops(-1,LoopType.Yoyo).SetUpdate(true);
            int step = 0;
            int totlestep = m_dialogue.GetDialogueSize();
            while ( step < totlestep ) {
                // The first bubble appears at once; later ones wait 0.3s while the older bubbles
                // shift up.
                if ( UpDialogueList() ) {
                    yield return new WaitForSecondsRealtime(0.3f);
                }
                DialogueInfor dia = null;
                if ( m_dialogue.side[step] == DialogueSide.Left ) {
                    // Passing true keeps the template's world position for the clone under the
                    // same parent.
                    dia = GameObject.Instantiate( leftboard,leftboard.transform.parent,true );
                }
                else if ( m_dialogue.side[step] == DialogueSide.Right ) {
                    dia = GameObject.Instantiate( rightboard,rightboard.transform.parent,true );
                }

                float showt =TextConfig.GetIns().GetText(m_dialogue.dialogues[step]).Length / showspeed;
               
                m_dlist.Add( dia );
                dia.gameObject.SetActive( true );
                dia.SetDialog( m_dialogue.icons[step],TextConfig.GetIns().GetText(m_dialogue.dialogues[step]),showt );
                Vector3 basescal = dia.transform.localScale;
                // The clone pops from zero to the template's scale with an OutBack overshoot.
                dia.transform.localScale = new Vector3();
                dia.transform.DOScale( basescal,0.3f ).SetUpdate(true).SetEase( Ease.OutBack );

                m_tw = dia.GetTw();
                // The step advances when the bubble's tween finishes, either on its own or because
                // a click completed it.
                yield return m_tw.WaitForCompletion();

                step++;
            }
            CloseUI();
        }



        //  上移 动画
        public bool UpDialogueList() {
            // Every bubble moves 180 up; all but the newest also shrink after 0.3s, so with 3
            // bubbles indices 0 and 1 vanish and 2 stays above the next one.
            int upstep = m_dlist.Count - 1;

            for ( int count = 0; count < m_dlist.Count; count++ ) {
                if ( count < upstep ) {
                    m_dlist[count].GetComponent<RectTransform>().DOAnchorPosY( m_dlist[count].GetComponent<RectTransform>().anchoredPosition.y + 180f,0.3f ).SetUpdate( true );
                    m_dlist[count].transform.DOScale( new Vector3(),0.3f ).SetUpdate( true ).SetEase( Ease.InBack ).SetDelay(0.3f);
                }
                else {
                    m_dlist[count].GetComponent<RectTransform>().DOAnchorPosY( m_dlist[count].GetComponent<RectTransform>().anchoredPosition.y + 180f,0.3f ).SetUpdate( true );
                }
            }

            // True means an earlier bubble exists, so the caller waits for the shift to play.
            if ( m_dlist.Count > 0 )
                return true;
            return false;
        }

        public void CloseUI() {
            AutoGameControl.GetIns().uigame.RemoveUI( gameObject );
        }

        public void PlayShow() {
            
        }

        /// <summary>
        /// Completing the tween jumps it to its end state, releasing the coroutine's wait; the
        /// sound plays on every click.
        /// </summary>
        public void OnPointerClick( PointerEventData eventData) {
            if ( m_tw.IsPlaying() ) {
                m_tw.Complete();
            }
            GameSound.GetIns().PlaySound( skipClip );
        }

        public void PlayHideRemove() {

            // All bubbles shrink at once; the list is cleared right away, while the tweens keep
            // running.
            for ( int count = 0; count < m_dlist.Count; count++ ) {
                m_dlist[count].transform.DOScale( new Vector3(),0.3f ).SetUpdate( true ).SetEase( Ease.InBack );
            }
            m_dlist.Clear();
            board.DOAnchorPos3D( basepos,0.3f ).SetUpdate( true ).OnComplete(()=> {
                Destroy( gameObject );
            });
            
        }

        public void PlayRemove() {
            m_dlist.Clear();
            // Destroys the panel immediately with no exit animation.
            Destroy( gameObject );

        }
    }
}
