using System.Collections;
using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// Decision side of a monster's state machine. The animator states carry the actions
    /// (MoveAction, HoldMove, FollowAction, FlyAction, ...), which report back through
    /// GotoNextState when they reach their goal and StateTimeCheck when their timer runs out; the
    /// AI subclass answers by playing the next animator state. While the animator sits in the stand
    /// state with a target, the AI is asked for the next state with ActorState.Stand.
    /// </summary>
    public class AIbase : MonoBehaviour
    {
        [HideInInspector]
        public GameObject target;
        /// <summary>
        /// Distance at which the chase stops and the attack decision is made.
        /// </summary>
        public float attackStopDistance = 2f;
        /// <summary>
        /// Seconds between StateTimeCheck calls while moving.
        /// </summary>
        public float moveStateCheckDelay = 3f;
        /// <summary>
        /// Seconds between path refreshes while moving.
        /// </summary>
        public float reCheckDelay = 0.5f;
        /// <summary>
        /// Name of the animator's waiting state.
        /// </summary>
        public string standState = "stand";

        protected Animator animator;

        void Awake()
        {
            animator = GetComponent<Animator>();
            InitData();
        }

        void OnEnable()
        {
            // Restarted on every enable, since deactivation stops coroutines.
            StartCoroutine(StandCheck());
        }

        IEnumerator StandCheck()
        {
            while (true)
            {
                yield return null;
                if (target == null || animator == null || !animator.isActiveAndEnabled)
                {
                    continue;
                }
                ActorBase actor = GetComponent<ActorBase>();
                if (actor != null && actor.isDead)
                {
                    continue;
                }
                if (animator.GetCurrentAnimatorStateInfo(0).IsName(standState))
                {
                    GotoNextState(ActorState.Stand);
                }
            }
        }

        /// <summary>
        /// Per-AI setup, run once on Awake.
        /// </summary>
        public virtual void InitData()
        {
        }

        /// <summary>
        /// Default decision: stand goes to follow, a finished follow attacks, anything else follows
        /// again.
        /// </summary>
        public virtual void GotoNextState(ActorState currectState)
        {
            switch (currectState)
            {
                case ActorState.Null:
                    break;
                case ActorState.Stand:
                    animator.Play("follow");
                    break;
                case ActorState.Follow:
                    animator.Play("attack");
                    break;
                default:
                    animator.Play("follow");
                    break;
            }
        }

        /// <summary>
        /// Timer hook of the move states; AIs that attack on a timer override it, the default keeps
        /// the current state.
        /// </summary>
        public virtual void StateTimeCheck(ActorState currectState)
        {
        }

        /// <summary>
        /// Shield hook of HoldMove/HoldShieldAction; only AIs with a shield override it.
        /// </summary>
        public virtual void ShowShield(bool show)
        {
        }
    }
}
