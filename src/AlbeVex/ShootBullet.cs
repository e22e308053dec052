/*
 * An animator state behaviour for a Hero's shooting state. Entering the state caches the Hero on
 * the animated object. Every IK pass pins both hands to the gun IK transforms selected by the
 * Hero's gunType, and leaving the state calls StopShoot. The IK weights come from the animator's
 * takeAim float, so 0 leaves the animated hands untouched and 1 pins them fully to the gun.
 */
using UnityEngine;
using DG.Tweening;
namespace AlbeVex
{
    public class ShootBullet : StateMachineBehaviour
    {
        Hero m_actor;
        float delay = 0;
        bool hasik = false;


        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Debug.Log("boy state enter ");
            m_actor = animator.GetComponent<Hero>();
            hasik = false;
        }
        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (hasik)
            {

            }
        }
        // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Debug.Log("state exit ");
            // This relies on OnStateEnter having cached m_actor for this state.
            m_actor.StopShoot();
        }

        // OnStateIK is called right after Animator.OnAnimatorIK()
        public override void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            hasik = true;
            float takeAim = animator.GetFloat("takeAim");
            // Both IK arrays are indexed by gunType, so each must hold an entry for every gun type
            // in use; a null array simply skips that hand.
            if (m_actor.leftGunIK != null)
            {
                animator.SetIKPosition(AvatarIKGoal.LeftHand, m_actor.leftGunIK[m_actor.gunType].transform.position);
                animator.SetIKRotation(AvatarIKGoal.LeftHand, m_actor.leftGunIK[m_actor.gunType].transform.rotation);
                animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, takeAim);
                animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, takeAim);
            }
            if (m_actor.rightGunIK != null)
            {
                animator.SetIKPosition(AvatarIKGoal.RightHand, m_actor.rightGunIK[m_actor.gunType].transform.position);
                animator.SetIKRotation(AvatarIKGoal.RightHand, m_actor.rightGunIK[m_actor.gunType].transform.rotation);
                animator.SetIKPositionWeight(AvatarIKGoal.RightHand, takeAim);
                animator.SetIKRotationWeight(AvatarIKGoal.RightHand, takeAim);
            }
        }
    }
}
