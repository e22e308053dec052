using UnityEngine;

namespace AlbeVex
{
	/// <summary>
	/// Drives hero movement every frame in this state so the hero can move while its shooting
	/// animation plays.
	/// </summary>
	public class HeroMoveShoot : StateMachineBehaviour
	{
		Hero m_hero;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			m_hero = animator.GetComponent<Hero>();
		}

		//OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
		override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			// Time.deltaTime is passed in so Move scales by frame time.
			m_hero.Move(m_hero.MoveInput, Time.deltaTime);
		}

		// OnStateExit is called before OnStateExit is called on any state inside this state machine
		override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{

		}

		// OnStateIK is called before OnStateIK is called on any state inside this state machine
		override public void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{

		}
	}
}
