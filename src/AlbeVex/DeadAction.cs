/*
 * Plays an actor's death: an optional effect appears on entry, then once the state passes 75% it
 * spawns the actor's deadAnim and sinks the actor 5 units over 5 seconds. The object is destroyed
 * when the state exits.
 */
using DG.Tweening;
using UnityEngine;

namespace AlbeVex
{
	public class DeadAction : StateMachineBehaviour
	{
		public GameObject deadeff;
		private bool downfloor;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			downfloor = false;
			if (deadeff != null)
			{
				GameObject eff = Instantiate(deadeff, animator.transform.position, new Quaternion());
				Destroy(eff, 2);
			}
		}

		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			// downfloor keeps this to a single run, because normalizedTime stays above 0.75 on
			// every later frame.
			if (stateInfo.normalizedTime > 0.75f && !downfloor)
			{
				GameObject deadAnim = animator.GetComponent<ActorBase>().deadAnim;
				if (deadAnim != null)
				{
					GameObject eff = Instantiate(deadAnim, animator.transform.position, animator.transform.rotation);
					Destroy(eff, 2);
				}
				downfloor = true;
				animator.transform.DOBlendableMoveBy(new Vector3(0, -5, 0), 5);
			}
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			Destroy(animator.gameObject);
		}
	}
}
