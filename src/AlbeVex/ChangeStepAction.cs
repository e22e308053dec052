/*
 * Applies SetWudiAdd to the animated actor while one animator state runs, and spawns the level-up
 * effect for two seconds on entry. On exit it calls SetWudiDec on the actor cached at entry.
 */
using DG.Tweening;
using UnityEngine;

namespace AlbeVex
{
	public class ChangeStepAction : StateMachineBehaviour
	{
		private ActorBase m_actor;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			m_actor = animator.GetComponent<ActorBase>();
			m_actor.SetWudiAdd();
			GameObject eff = Instantiate(AutoMapConfig.GetIns().levelupEffect, m_actor.transform.position, m_actor.transform.rotation);
			Destroy(eff, 2);
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			m_actor.SetWudiDec();
		}
	}
}
