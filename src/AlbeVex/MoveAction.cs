/*
 * Animator state behaviour that walks an actor toward its AIbase target with the NavMeshAgent. On
 * entry, and then every reCheckDelay seconds, it sets the destination, stopping distance and
 * speed. Every moveStateCheckDelay seconds it calls StateTimeCheck(Follow) so the AI can break off
 * into an attack. Once the target is close enough along a direct path, it stops the agent and
 * calls GotoNextState(Follow) so the AI picks its next animation.
 */
using UnityEngine;

namespace AlbeVex
{
    public class MoveAction : StateMachineBehaviour
    {
        private UnityEngine.AI.NavMeshAgent agent;
        private ActorBase actor;
        private AIbase aibase;
        private float m_delay = 0;
        private float m_totleTime = 0;

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            actor = animator.gameObject.GetComponent<ActorBase>();
            agent = actor.GetComponent<UnityEngine.AI.NavMeshAgent>();
            aibase = actor.GetComponent<AIbase>();
            // Without a target the agent keeps whatever destination it had before.
            if (aibase.target != null)
            {
                agent.stoppingDistance = aibase.attackStopDistance;
                agent.SetDestination(aibase.target.transform.position);
                agent.speed = actor.GetActorAttribute(AttType.MoveSpeed);
            }
            m_delay = 0;
            m_totleTime = 0;
        }
        override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            m_totleTime += Time.deltaTime;
            // This timer restarts from zero each time it fires.
            if (m_totleTime > aibase.moveStateCheckDelay)
            {
                m_totleTime -= aibase.moveStateCheckDelay;
                aibase.StateTimeCheck(ActorState.Follow);
                m_totleTime = 0;
            }

            m_delay += Time.deltaTime;
            if (agent != null && aibase != null && aibase.target != null)
            {
                if (m_delay > aibase.reCheckDelay)
                {
                    agent.stoppingDistance = (aibase.attackStopDistance);
                    agent.SetDestination(aibase.target.transform.position);
                    agent.speed = actor.GetActorAttribute(AttType.MoveSpeed);
                    // Subtracting rather than zeroing keeps leftover time, so the re-path period
                    // does not drift with frame length.
                    m_delay -= aibase.reCheckDelay;
                }
                if (agent.remainingDistance > aibase.attackStopDistance)
                {
                    agent.isStopped = false;
                    Vector3 v = agent.desiredVelocity;
                    actor.SetMoveAnim(agent.desiredVelocity.magnitude);
                }
                else if (agent.path.corners.Length > 2 && agent.remainingDistance > 0.5f)
                {
                    agent.isStopped = false;
                    agent.stoppingDistance = 0.5f;
                    Vector3 v = agent.desiredVelocity;
                    actor.SetMoveAnim(agent.desiredVelocity.magnitude);
                }
                else
                {
                    // Stops the agent, restores the stopping distance lowered in the branch above
                    // and hands control back to the AI.
                    agent.isStopped = true;
                    agent.stoppingDistance = aibase.attackStopDistance;
                    actor.SetMoveAnim(agent.desiredVelocity.magnitude);
                    aibase.GotoNextState(ActorState.Follow);
                }
            }
            else
            {
            }
        }
        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (agent != null)
            {
                // Stops the agent on leaving the state so it does not keep heading to the last
                // destination.
                agent.isStopped = true;
                actor.SetMoveAnim(agent.desiredVelocity.magnitude);
            }
        }
        // OnStateMove is called right after Animator.OnAnimatorMove(). Code that processes and affects root motion should be implemented here
        override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        // OnStateIK is called right after Animator.OnAnimatorIK()
        override public void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }


    }
}
