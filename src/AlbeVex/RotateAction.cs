/*
 * On entering its animator state, turns the actor about the world Y axis by rotateYdegreey degrees
 * over one second with a DOTween blendable tween, which adds to any other rotation tweens running.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;

namespace AlbeVex
{
    public class RotateAction : StateMachineBehaviour
    {
        public float rotateYdegreey = 360f;
        ActorBase actor;
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            actor = animator.gameObject.GetComponent<ActorBase>();
            actor.transform.DOBlendableRotateBy(new Vector3(0,rotateYdegreey,0),1,RotateMode.WorldAxisAdd);
        }
        // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
        override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
              
        }

    }
}
