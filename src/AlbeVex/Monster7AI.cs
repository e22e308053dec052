/*
 * An AI that alternates between two attacks. Update adds the frame time to a timer each frame.
 * When leaving Follow, it plays attack2 and resets the timer once more than roundShootDelay
 * seconds have passed; otherwise it plays attack1. Any state other than Null returns to follow.
 */
using UnityEngine;

namespace AlbeVex
{
    public class Monster7AI : AIbase {

        public float roundShootDelay = 5.0f;
        float m_delay = 0.0f;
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
                    // With the default delay of 5, attack2 fires at the first Follow exit after 5
                    // seconds, and attack1 fills the gaps.
                    if(m_delay > roundShootDelay)
                    {
                        m_delay = 0;
                        animator.Play("attack2");
                    }
                    else
                    {
                        animator.Play("attack1");
                    }  
                    break;
                default:
                    animator.Play("follow");
                    break;
            }
        }

        void Update()
        {
            m_delay += Time.deltaTime;
        }

       
        
    }
}
