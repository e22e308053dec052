/*
 * Moves an actor toward its target with a shield shown, until it is close enough to hand control
 * back to its AIbase. Each update fires StateTimeCheck every moveStateCheckDelay seconds, repaths
 * every reCheckDelay seconds, and decides between walking and stopping. Exit stops the agent and
 * hides the shield.
 */
using UnityEngine;

namespace AlbeVex
{
	public class HoldMove : StateMachineBehaviour
	{
		private ActorBase actor;
		private UnityEngine.AI.NavMeshAgent agent;
		private AIbase aibase;

		private float m_delay;
		private float m_totleTime;
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			actor = animator.gameObject.GetComponent<ActorBase>();
			agent = actor.GetComponent<UnityEngine.AI.NavMeshAgent>();
			aibase = actor.GetComponent<AIbase>();
			agent.stoppingDistance = aibase.attackStopDistance;
			agent.speed = actor.GetActorAttribute(AttType.MoveSpeed);
			if (agent != null && aibase != null && aibase.target != null)
			{
				agent.isStopped = false;
				agent.SetDestination(aibase.target.transform.position);
			}
			m_delay = 0;
			m_totleTime = 0;
			aibase.ShowShield(true);
		}

		//OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
		override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			m_totleTime += Time.deltaTime;
			// Subtracting the delay keeps the overshoot. Example: with a 0.5 delay and 0.52
			// accumulated, 0.02 carries into the next period.
			if (m_totleTime > aibase.moveStateCheckDelay)
			{
				aibase.StateTimeCheck(ActorState.HoldMove);
				m_totleTime -= aibase.moveStateCheckDelay;
			}
			m_delay += Time.deltaTime;
			if (agent != null && aibase != null && aibase.target != null)
			{
				if (m_delay > aibase.reCheckDelay)
				{
					agent.stoppingDistance = aibase.attackStopDistance;
					agent.speed = actor.GetActorAttribute(AttType.MoveSpeed);
					agent.SetDestination(aibase.target.transform.position);
					m_delay -= aibase.reCheckDelay;
				}
				// The target is still farther along the path than attack range, so the actor keeps
				// walking.
				if (agent.remainingDistance > aibase.attackStopDistance)
				{
					agent.isStopped = false;
					actor.SetMoveAnim(agent.desiredVelocity.magnitude);
				}
				else if (agent.path.corners.Length > 2)
				{
					// The actor is within range, but the path has a corner between its start and
					// end, so the target lies around an obstacle. The actor keeps moving with a
					// 1-unit stopping distance.
					agent.isStopped = false;
					agent.stoppingDistance = 1;
					Vector3 vel = agent.desiredVelocity;
					actor.SetMoveAnim(agent.desiredVelocity.magnitude);
				}
				else
				{
					// The actor is close and the path is straight, so it stops and lets the AI
					// choose the next state.
					agent.isStopped = true;
					actor.SetMoveAnim(agent.desiredVelocity.magnitude);
					aibase.GotoNextState(ActorState.HoldMove);
				}
			}
		}

		// OnStateExit is called before OnStateExit is called on any state inside this state machine
		override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (agent != null)
			{
				agent.isStopped = true;
				actor.SetMoveAnim(actor.GetComponent<Rigidbody>().velocity.magnitude);
			}
			aibase.ShowShield(false);
		}
	}
}
