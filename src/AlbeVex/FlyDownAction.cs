/*
 * Drops an actor onto its target. On entry the actor gets SetWudiAdd and loses camera weight, its
 * NavMeshAgent is disabled, and it jumps 50 units above the target and tweens down, while downeff
 * shows at the target. Exit re-enables the agent, restores the camera weight and calls SetWudiDec.
 */
using DG.Tweening;
using UnityEngine;

namespace AlbeVex
{
	public class FlyDownAction : StateMachineBehaviour
	{

		public GameObject downeff;

		private bool hastarget;
		private ActorBase m_actor;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			m_actor = animator.GetComponent<ActorBase>();
			m_actor.SetWudiAdd();
			hastarget = AutoGameControl.GetIns().heroCamera.HasTarget(animator.gameObject);
			if (hastarget)
			{
				AutoGameControl.GetIns().heroCamera.SetTargetWeight(animator.gameObject,0f);
			}
			m_actor = animator.GetComponent<ActorBase>();
			// Unity rejects isStopped on an inactive agent, so it is set only while the agent is
			// enabled. Disabling the agent afterwards lets the tween move the transform freely.
			if (m_actor.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled)
			{
				m_actor.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped = true;
			}
			m_actor.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
			m_actor.transform.position = m_actor.GetComponent<AIbase>().target.transform.position + new Vector3(0, 50, 0);
			// The fall takes half the state's length, matching the effect's lifetime below.
			// Example: a 2-second state falls over 1 second.
			m_actor.transform.DOBlendableLocalMoveBy(new Vector3(0, -50, 0), stateInfo.length * 0.5f).SetEase(Ease.OutQuad);
			if (downeff != null)
			{
				GameObject eff = Instantiate(downeff, m_actor.GetComponent<AIbase>().target.transform.position, new Quaternion());
				Destroy(eff, stateInfo.length * 0.5f);
			}
		}

		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{

		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			m_actor.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
			if (hastarget)
			{
				AutoGameControl.GetIns().heroCamera.SetTargetWeight(animator.gameObject, 1f);
			}
			m_actor.SetWudiDec();
		}
	}
}
