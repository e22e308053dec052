/*
 * Chooses animations for a ranged enemy: a RoundMove report plays "attack" or "combolattack" at
 * even odds, and every other state except Null goes back to "follow".
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;

namespace AlbeVex
{
    public class RemoteAttackAI : AIbase
    {
        public override void GotoNextState(ActorState currectState)
        {
            switch (currectState)
            {
                case ActorState.Null:
                    break;
                case ActorState.Stand:
                    animator.Play("follow");
                    break;
          
                case ActorState.RoundMove:
                    // Integer Random.Range excludes 2, so 0 and 1 are equally likely.
                    if (Random.Range(0, 2) == 0)
                    {
                        animator.Play("attack");
                    }
                    else
                    {
                        animator.Play("combolattack");
                    }
                    break;
                default:
                    animator.Play("follow");
                    break;
            }
        }
     
    }
}
