using UnityEngine;

namespace AlbeVex
{
	public class HoldGun : StateMachineBehaviour
	{
		bool hasik = false;
		private Hero m_actor;
		private float m_waittime;
		private float m_delay = 0;
		//OnStateEnter is called before OnStateEnter is called on any state inside this state machine
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			m_actor = animator.GetComponent<Hero>();
		}

		//OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
		override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{

		}

		// OnStateExit is called before OnStateExit is called on any state inside this state machine
		override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{

		}

		// OnStateIK is called before OnStateIK is called on any state inside this state machine
		override public void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			// Hand IK is applied only for the base layer pass, avoiding repeated setting from
			// other layers.
			if (layerIndex == 0)
			{
				SetAnimIK(animator);
			}
		}

		void SetAnimIK(Animator animator)
		{
			// The takeAim parameter is the IK weight, so aiming blends the hands onto the gun from
			// 0 to 1.
			float weight = animator.GetFloat("takeAim");
			if (weight > 0.9999f)
			{
				hasik = true;
			}
			else
			{
				hasik = false;
			}
			// gunType indexes the IK arrays; the bounds and null checks let a gun lack a left or
			// right hand target.
			if (m_actor.leftGunIK != null && m_actor.gunType < m_actor.leftGunIK.Length && m_actor.leftGunIK[m_actor.gunType] != null)
			{
				animator.SetIKPosition(AvatarIKGoal.LeftHand, m_actor.leftGunIK[m_actor.gunType].transform.position);
				animator.SetIKRotation(AvatarIKGoal.LeftHand, m_actor.leftGunIK[m_actor.gunType].transform.rotation);
				animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, weight);
				animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, weight);
			}
			// When a right target exists the left weights are set again along with both elbow
			// hints, so both hands follow the same aim weight.
			if (m_actor.rightGunIK != null && m_actor.gunType < m_actor.rightGunIK.Length && m_actor.rightGunIK[m_actor.gunType] != null)
			{
				animator.SetIKPosition(AvatarIKGoal.RightHand, m_actor.rightGunIK[m_actor.gunType].transform.position);
				animator.SetIKRotation(AvatarIKGoal.RightHand, m_actor.rightGunIK[m_actor.gunType].transform.rotation);
				animator.SetIKHintPositionWeight(AvatarIKHint.LeftElbow, weight);
				animator.SetIKHintPositionWeight(AvatarIKHint.RightElbow, weight);
				animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, weight);
				animator.SetIKRotationWeight(AvatarIKGoal.RightHand, weight);
				animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, weight);
				animator.SetIKPositionWeight(AvatarIKGoal.RightHand, weight);
			}
		}
	}
}
