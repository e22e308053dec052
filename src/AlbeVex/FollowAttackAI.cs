/*
 * Picks attacks at random, from followAttack when following ends and from timeAttack on the follow
 * timer. Stand and other states fall back to follow.
 */
using UnityEngine;
namespace AlbeVex
{
	public class FollowAttackAI : AIbase
	{
		public string[] followAttack;
		public string[] timeAttack;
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
					// If the list is empty, nothing is played and the animator stays in its
					// current state.
					if (followAttack.Length > 0)
					{
						animator.Play(followAttack[Random.Range(0, followAttack.Length)]);
					}
					break;
				default:
					animator.Play("follow");
					break;
			}
		}

		public override void StateTimeCheck(ActorState currectState)
		{
			switch (currectState)
			{
				case ActorState.Follow:
					if (timeAttack.Length > 0)
					{
						animator.Play(timeAttack[Random.Range(0, timeAttack.Length)]);
					}
					break;

				default:
					break;
			}
		}
	}
}
