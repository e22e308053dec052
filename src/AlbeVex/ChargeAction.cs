using DG.Tweening;
using UnityEngine;

namespace AlbeVex
{
	public class ChargeAction : StateMachineBehaviour
	{
		public float chageLenth = 3f;
		public float time = 0.5f;
		public bool needAiming = false;
		public bool stopToTarget = false;
		public float degreen = 0f;

		private ActorBase actor;
		private AIbase aibase;
		private float m_delay;
		private Tweener m_tw;

		/// <summary>
		/// Computes the whole dash once on entry and tweens it, so the target moving afterwards
		/// does not bend the path.
		/// </summary>
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			actor = animator.gameObject.GetComponent<ActorBase>();
			aibase = actor.GetComponent<AIbase>();
			if (needAiming)
			{
				Vector3 toTarget = aibase.target.transform.position - actor.transform.position;
				toTarget.y = 0;
				// degreen rotates the aim around the vertical axis, letting a charge be set to
				// veer off the direct line to the target.
				toTarget = Quaternion.Euler(0f, degreen, 0f) * toTarget;
				actor.Turn(toTarget);
			}
			Vector3 offset = actor.transform.forward * chageLenth;
			if (stopToTarget)
			{
				// Distance to the target is applied along the facing, so without needAiming the
				// dash may not end at the target.
				offset = actor.transform.forward * (aibase.target.transform.position - actor.transform.position).magnitude;
			}
			Vector3 pos = actor.transform.position + offset;
			UnityEngine.AI.NavMeshHit nav;
			// Snaps the end point to the NavMesh within 2 units so the charge does not leave
			// walkable ground; if sampling fails the raw point is kept.
			if (UnityEngine.AI.NavMesh.SamplePosition(pos, out nav, 2, -1))
			{
				pos = nav.position;
			}
			offset = pos - actor.transform.position;
			m_tw = actor.transform.DOBlendableMoveBy(offset, time).SetEase(Ease.OutQuad);
			m_delay = 0;
		}

		//OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
		override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			m_delay += Time.deltaTime;
		}

		// OnStateExit is called before OnStateExit is called on any state inside this state machine
		override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			// Killing the tween stops the dash when the state is left early, so the actor cannot
			// keep sliding into the next state.
			m_tw.Kill();
		}

		// OnStateMove is called before OnStateMove is called on any state inside this state machine
		override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{

		}

		// OnStateIK is called before OnStateIK is called on any state inside this state machine
		override public void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{

		}
	}
}
