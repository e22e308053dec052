using UnityEngine;

namespace AlbeVex
{
	public class FollowAction : StateMachineBehaviour
	{
		public float stopDistance = 1f;
		public float movespeed = 5f;

		private SimpleAI.Navigation.PathGrid m_pathGrid;

		private UnityEngine.AI.NavMeshAgent agent;
		private ActorBase actor;
		private AIbase aibase;

		private float m_delay;

		//OnStateEnter is called before OnStateEnter is called on any state inside this state machine
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			actor = animator.gameObject.GetComponent<ActorBase>();
			agent = actor.GetComponent<UnityEngine.AI.NavMeshAgent>();
			aibase = actor.GetComponent<AIbase>();
			if (aibase.target != null)
			{
				// Stopping distance is both capsule radii plus stopDistance, e.g. 0.5 + 0.5 + 1
				// gives 2, so the actors stop just short of touching.
				agent.stoppingDistance = GetStopDes();
				agent.SetDestination(aibase.target.transform.position);
				agent.speed = movespeed;
				agent.isStopped = false;
			}
		}
		float GetStopDes()
		{
			float stopDes = 0;
			if (actor.GetComponent<CapsuleCollider>() != null)
			{
				stopDes += actor.GetComponent<CapsuleCollider>().radius;
			}

			if (aibase.target.GetComponent<CapsuleCollider>() != null)
			{
				stopDes += aibase.target.GetComponent<CapsuleCollider>().radius;
			}
			stopDes += stopDistance;
			return stopDes;
		}
		//OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
		override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (agent != null && aibase != null && aibase.target != null)
			{
				m_delay += Time.deltaTime;
				// Path refresh is throttled to reCheckDelay; subtracting rather than zeroing keeps
				// the leftover time so the average rate holds.
				if (m_delay > aibase.reCheckDelay)
				{
					m_delay = m_delay - aibase.reCheckDelay;
					agent.stoppingDistance = GetStopDes();
					agent.SetDestination(aibase.target.transform.position);
					agent.speed = movespeed;
					// remainingDistance comes from the path just requested, which may still be
					// pending on this frame.
					if (agent.remainingDistance > agent.stoppingDistance)
					{
						agent.isStopped = false;
					}
					else
					{
						agent.isStopped = true;
					}
				}
			}
		}

		//OnStateExit is called before OnStateExit is called on any state inside this state machine
		override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if(agent != null)
			{
				agent.isStopped = true;
				// Move animation is updated from the rigidbody speed so the run pose winds down
				// when following ends.
				actor.SetMoveAnim(actor.GetComponent<Rigidbody>().velocity.magnitude);
			}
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
