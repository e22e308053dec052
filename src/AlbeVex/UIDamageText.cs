/*
 * Shows a floating damage, heal or miss label that follows a target on screen. ShowDamageText sets
 * the text, colour, a random side offset and the scale and fade tweens, then starts a tween whose
 * completion calls ShowEnd. While the state is non-zero, Update calls UpdatePostion each frame.
 * That method projects the target's world position through the hero camera into the parent rect
 * and adds a rise sampled from curve. ShowEnd sets the state back to zero and parks the label off
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace AlbeVex {
    public class UIDamageText : MonoBehaviour {

        public Text damgetext;
        public float showtime = 0.8f;
        public float moveDes = 50f;
        public Image cripic;

        /// <summary>
        /// Fraction of showtime before the fade starts; with showtime 0.8 and fadepoint 0.5, the
        /// fade begins at 0.4s and lasts 0.4s.
        /// </summary>
        [Range( 0f, 1f )]
        public float fadepoint;
        /// <summary>
        /// Sampled at elapsed time divided by showtime, and the result is multiplied by m_moveDes
        /// to give the rise in local units.
        /// </summary>
        public AnimationCurve curve;


        private GameObject m_target;
        private float m_delay;
        /// <summary>
        /// Last known world position, kept so the label still moves if the target is destroyed.
        /// </summary>
        private Vector3 m_lastTargetpos;
        private Vector2 m_addpos;
        private float m_moveDes;

        /// <summary>
        /// 0 means parked and idle, 1 means showing; Update only moves the label while this is
        /// non-zero.
        /// </summary>
        private int m_state;

        public int State { get { return m_state; } }

        public void ShowDamageText( GameObject target,DamageData damage ) {
            // With no target there is nothing to follow, so the label is parked at once.
            if ( target == null ) {
                ShowEnd();
                return;
            }

            m_state = 1;
            m_lastTargetpos = target.transform.position;
            m_target = target;

            // Int Random.Range excludes its upper bound: heroes get x of -20, 0 or 20 and 50 up;
            // others get -50 to 50 in steps of 25 and 30 up.
            if ( m_target.GetComponent<Hero>() != null ) {
                damgetext.color = new Color( 1f,0.25f,0.25f,1f );
                m_addpos = new Vector2( Random.Range( -1,2 ) * 20,50 );
            }
            else {
                damgetext.color = Color.white;
                m_addpos = new Vector2( Random.Range( -2,3 ) * 25,30 );
            }
            // First placement uses the same projection as UpdatePostion, but without the curve
            // rise.
            Vector3 tarscreenpos = AutoGameControl.GetIns().heroCamera.mycamera.WorldToScreenPoint( m_lastTargetpos );

            Vector2 localpos = new Vector2();

            RectTransformUtility.ScreenPointToLocalPointInRectangle( transform.parent as RectTransform,tarscreenpos,AutoGameControl.GetIns().uigame.uicamera,out localpos );

            GetComponent<RectTransform>().anchoredPosition = localpos + m_addpos;

            m_delay = 0;
            m_moveDes = moveDes;
            // A miss clears isCrit so the crit styling below is skipped.
            if ( damage.isMiss ) {
                damgetext.text = TextConfig.GetIns().GetText( 374 );
                damage.isCrit = false;
            }
            else if ( damage.damagevalue < 0f ) {       //  恢复      
                damgetext.text = "+" + ( -damage.calDamageValue );

                damgetext.color = new Color( 0.1f,1f,0.1f,1f );
            }
            else {
                damgetext.text = "-" + damage.calDamageValue;
            }
            transform.localScale = new Vector3( 0.4f,0.4f,0.4f );
            if ( damage.isCrit ) {
                // A crit drops the side offset, so it rises straight above the target.
                m_addpos = new Vector2( 0,m_addpos.y );

                // A crit rises 0.6 of moveDes (50 gives 30).
                m_moveDes = moveDes * 0.6f;

                transform.localScale = new Vector3( 0.75f,0.75f,0.75f );
                cripic.gameObject.SetActive( true );
                // Yoyo with 2 loops grows to 1.5 over 0.2 of showtime and shrinks back over the
                // same span, 0.16s each way at 0.8.
                transform.DOScale( new Vector3( 1.5f,1.5f,1.5f ),showtime * 0.2f ).SetLoops( 2,LoopType.Yoyo );
                GetComponent<Text>().color = new Color( 0.945f,0.648f,0.01f,1f );
                
                GetComponent<Text>().DOColor( new Color( 0.945f,0.648f,0.01f,0),showtime * ( 1f - fadepoint ) ).SetDelay(showtime*fadepoint);
            }
            else {
                cripic.gameObject.SetActive( false );
                transform.DOScale( new Vector3( 0.6f,0.6f,0.6f ),showtime * 0.2f ).SetLoops( 2,LoopType.Yoyo );
                GetComponent<Text>().DOColor( new Color( 1f,1f,1f,0 ),showtime * ( 1f - fadepoint ) ).SetDelay( showtime* fadepoint );
            }

            // A zero move changes nothing and acts as a timer that calls ShowEnd after showtime.
            transform.DOBlendableLocalMoveBy( new Vector3( 0f,0f ),showtime,false ).OnComplete( ShowEnd );
        }

        public void UpdatePostion() {
            m_delay += Time.deltaTime;
            float curvetime = m_delay;
            curvetime = curvetime / showtime;

            // Only the low end is clamped; a curvetime above 1 is passed to the curve unchanged.
            if ( curvetime < 0 ) {
                curvetime = 0f;
            }
            // Curve value 0.5 with m_moveDes 50 lifts the label 25 units.
            float addheight = curve.Evaluate( curvetime ) * m_moveDes;

            if ( m_target != null ) {
                m_lastTargetpos = m_target.transform.position;
            }
            Vector3 tarscreenpos = AutoGameControl.GetIns().heroCamera.mycamera.WorldToScreenPoint( m_lastTargetpos );

            Vector2 localpos = new Vector2();

            RectTransformUtility.ScreenPointToLocalPointInRectangle( transform.parent as RectTransform,tarscreenpos,AutoGameControl.GetIns().uigame.uicamera,out localpos );
            GetComponent<RectTransform>().anchoredPosition = localpos + m_addpos + new Vector2( 0,addheight );

        }

        void Update() {
            if ( m_state != 0 ) {
                UpdatePostion();
            }
        }

        public void ShowEnd() {
            m_state = 0;
            // The label is parked at y -1000 rather than deactivated, so it stays ready for reuse.
            GetComponent<RectTransform>().anchoredPosition = new Vector2( 0,-1000f );
        }

    }
}
