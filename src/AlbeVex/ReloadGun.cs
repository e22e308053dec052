/*
 * Animator state behaviour for a hero's reload. While the state runs, it ramps the animator float
 * reloadAim from its current value toward 1 at four units per second, and on exit it sets the
 * float back to 0. OnStateIK uses that value to fade out the hands' IK pull toward the gun's grip
 * points.
 */
using UnityEngine;

namespace AlbeVex
{
    public class ReloadGun : StateMachineBehaviour
    {
        private Hero m_actor;
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            m_actor = animator.GetComponent<Hero>();
        }

        override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            float reloadRate = animator.GetFloat("reloadAim");
            // Starting from 0, the ramp reaches 1 after 0.25 seconds.
            reloadRate += Time.deltaTime * 4;
            if (reloadRate > 1)
            {
                reloadRate = 1;
            }
            animator.SetFloat("reloadAim", reloadRate);
        }

        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.SetFloat("reloadAim", 0);
        }
        override public void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            float aimWeight = animator.GetFloat("takeAim");
            float reloadRate = animator.GetFloat("reloadAim");
            // Caps the aim weight at 1 - reloadRate; takeAim 0.8 with reloadAim 0.5 gives a weight
            // of 0.5.
            if (aimWeight > (1 - reloadRate))
            {
                aimWeight = 1 - reloadRate;
            }
            if (m_actor.leftGunIK != null)
            {
                // The IK transforms are picked by gunType, so each IK array needs an entry for the
                // current gun type.
                animator.SetIKPosition(AvatarIKGoal.LeftHand, m_actor.leftGunIK[m_actor.gunType].transform.position);
                animator.SetIKRotation(AvatarIKGoal.LeftHand, m_actor.leftGunIK[m_actor.gunType].transform.rotation);
                animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, aimWeight);
                animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, aimWeight);
            }
            if (m_actor.rightGunIK != null)
            {
                animator.SetIKPosition(AvatarIKGoal.RightHand, m_actor.rightGunIK[m_actor.gunType].transform.position);
                animator.SetIKRotation(AvatarIKGoal.RightHand, m_actor.rightGunIK[m_actor.gunType].transform.rotation);
                animator.SetIKPositionWeight(AvatarIKGoal.RightHand, aimWeight);
                animator.SetIKRotationWeight(AvatarIKGoal.RightHand, aimWeight);
            }
        }
    }
}
