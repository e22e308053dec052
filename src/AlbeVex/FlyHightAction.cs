using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;
namespace AlbeVex
{
	public class FlyHightAction : StateMachineBehaviour
	{
		private ActorBase m_actor;
		private bool hastarget;
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			// Records whether the camera tracks this actor so only a tracked actor has its weight
			// changed.
			hastarget = AutoGameControl.GetIns().heroCamera.HasTarget(animator.gameObject);
			if (hastarget)
			{
				AutoGameControl.GetIns().heroCamera.SetTargetWeight(animator.gameObject, 0f);
			}
			m_actor = animator.GetComponent<ActorBase>();
			if (m_actor.GetComponent<NavMeshAgent>().enabled)
			{
				m_actor.GetComponent<NavMeshAgent>().isStopped = true;
			}
			// Agent is disabled so the tween can lift the actor 50 units over one second off the
			// NavMesh.
			m_actor.GetComponent<NavMeshAgent>().enabled = false;
			m_actor.transform.DOBlendableLocalMoveBy(new Vector3(0, 50, 0), 1f);
			m_actor.SetWudiAdd();
		}

		//OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
		override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{

		}

		// OnStateExit is called before OnStateExit is called on any state inside this state machine
		override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			// Nothing here restores the agent or camera weight; that is left to the following
			// state.
			m_actor.SetWudiDec();
		}
	}
}
