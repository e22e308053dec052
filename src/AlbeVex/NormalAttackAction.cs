using UnityEngine;

namespace AlbeVex
{
    public class NormalAttackAction : StateMachineBehaviour
    {
        public float degreen = 0;
        private ActorBase actor;
        private AIbase aibase;
        // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            actor = animator.gameObject.GetComponent<ActorBase>();
            aibase = actor.GetComponent<AIbase>();
            // Faces the target only on entry. y is zeroed so the turn stays horizontal. degreen
            // turns the facing about world Y; for example, 30 aims 30° clockwise of the target,
            // seen from above.
            if (aibase.target != null)
            {
                Vector3 v = aibase.target.transform.position - actor.transform.position;
                v.y = 0;
                v = Quaternion.Euler(0, degreen, 0) * v;
                actor.Turn(v);
            }
        }

        // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
        override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
