/*
 * Picks the next animator state at random: from GotoStateList after following, and from
 * timeStateList on the follow timer.
 */
using UnityEngine;
namespace AlbeVex
{
	public class EliteAttackAI : AIbase
	{
		public string[] GotoStateList;

		public string[] timeStateList;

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
					// The list must not be empty. Random.Range with ints excludes the upper bound,
					// so n is always a valid index.
					int n = Random.Range(0, GotoStateList.Length);
					animator.Play(GotoStateList[n]);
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
					int n = Random.Range(0, timeStateList.Length);
					animator.Play(timeStateList[n]);
					break;

				default:
					break;
			}
		}
	}
}
