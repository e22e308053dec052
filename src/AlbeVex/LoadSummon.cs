/*
 * Animator state behaviour that moves a summoned AutoBase object into place when its state is
 * entered and then plays the "show" state. Up shows it at half size two units above its spot,
 * flies it to loadPos in OnStateUpdate and then grows it back. Scale snaps it to loadPos and grows
 * it from a tenth of its size. Any other type snaps it there and plays "show" at once. m_moveto
 * gates the flying, and DOTween calls GotoStart or GotoStartEff when a grow finishes.
 */
using DG.Tweening;
using UnityEngine;

namespace AlbeVex
{
    public class LoadSummon : StateMachineBehaviour
    {
        public SummonType type = SummonType.Up;
        public GameObject eff = null;
        public float flyspeed = 10;

        private AutoBase m_obj;
        private bool m_moveto;
        private Animator m_animator;
        private Vector3 basescale;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            m_animator = animator;
            m_obj = animator.GetComponent<AutoBase>();
            // Captured on each entry as the size every grow tween returns to.
            basescale = m_obj.transform.localScale;
            if (type == SummonType.Up)
            {
                m_moveto = false;

                m_obj.transform.localScale = basescale * 0.5f;
                m_obj.transform.position = m_obj.transform.position + new Vector3(0, 2, 0);
            }
            else if (type == SummonType.Scale)
            {
                m_moveto = true;
                m_obj.transform.position = m_obj.loadPos;
                m_obj.transform.localScale = basescale * 0.1f;
                if (eff != null)
                {
                    GameObject go = GameObject.Instantiate(eff, m_animator.transform.position, new Quaternion());
                    GameObject.Destroy(go, 3);
                }
                m_obj.transform.DOScale(basescale, 0.6f).SetEase(Ease.OutBack).OnComplete(GotoStart);
            }
            else
            {
                m_obj.transform.position = m_obj.loadPos;
                m_moveto = true;
                GotoStart();
            }
        }
        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (!m_moveto)
            {
                m_obj.transform.position = Vector3.MoveTowards(m_obj.transform.position, m_obj.loadPos, flyspeed * Time.deltaTime);
                // Exact comparison works because MoveTowards returns the target itself once it is
                // within one step.
                if (m_obj.transform.position == m_obj.loadPos)
                {
                    // Set before the tween starts, so later updates do not start it again.
                    m_moveto = true;
                    
                    m_obj.transform.DOScale(basescale, 0.6f).SetEase(Ease.OutBack).OnComplete(GotoStartEff);
                }
            }

        }

        void GotoStartEff()
        {
            m_animator.Play("show");

            if (eff != null)
            {
                GameObject go = GameObject.Instantiate(eff, m_animator.transform.position, new Quaternion());
                GameObject.Destroy(go, 3);
            }
        }
        void GotoStart()
        {
            m_animator.Play("show");
        }
    }
}
