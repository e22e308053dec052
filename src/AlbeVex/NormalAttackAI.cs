/*
 * A minimal AI cycle. Stand moves to follow, Follow moves to attack, and every other state except
 * Null goes back to follow.
 */
using UnityEngine;

namespace AlbeVex
{
    public class NormalAttackAI : AIbase {


        public override void GotoNextState(ActorState currectState)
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
        /// When the Follow state's time check fires, the monster switches to the Aiming animation;
        /// Null and Stand leave the animation unchanged.
        /// </summary>
        public override void StateTimeCheck(ActorState currectState)
        {
            switch (currectState)
            {
                case ActorState.Null:

                    break;
                case ActorState.Follow:
               animator.Play("Aiming");
                    break;
                case ActorState.Stand:
                    break;
            }
        }
    }
}
