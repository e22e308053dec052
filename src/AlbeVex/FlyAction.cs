using UnityEngine;

namespace AlbeVex
{
	public class FlyAction : StateMachineBehaviour
	{
		private ActorBase actor;

		private AIbase aibase;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			actor = animator.gameObject.GetComponent<ActorBase>();
			aibase = actor.GetComponent<AIbase>();
		}

		//OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
		override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			// Distance is measured on the horizontal plane only, so a height gap never stops the
			// approach.
			if (GetTargetDestance() > aibase.attackStopDistance)
			{
				float speed = actor.GetActorAttribute(AttType.MoveSpeed);
				// Moves directly in a straight line without the NavMesh, so flying actors ignore
				// walkable ground.
				actor.transform.position = Vector3.MoveTowards(actor.transform.position, aibase.target.transform.position, speed * Time.deltaTime);
			}
			else
			{
				// Within attack range hands control to the AI as though following had ended,
				// letting it pick an attack.
				aibase.GotoNextState(ActorState.Follow);
			}
		}

		// OnStateExit is called before OnStateExit is called on any state inside this state machine
		override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public float GetTargetDestance()
		{
			Vector3 offset = actor.transform.position - aibase.target.transform.position;
			offset.y = 0;
			return offset.magnitude;
		}
	}
}
