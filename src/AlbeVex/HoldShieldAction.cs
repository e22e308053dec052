using UnityEngine;

namespace AlbeVex
{
	public class HoldShieldAction : StateMachineBehaviour
	{
		private ActorBase actor;
		private AIbase aibase;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			actor = animator.gameObject.GetComponent<ActorBase>();
			aibase = actor.GetComponent<AIbase>();
			// The shield is shown only for the life of this state and hidden on exit.
			aibase.ShowShield(true);
		}

		//OnStateExit is called before OnStateExit is called on any state inside this state machine
		override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			aibase.ShowShield(false);
		}
	}
}
