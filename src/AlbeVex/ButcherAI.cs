/*
 * Moves a boss through stages set by its life percent, and picks its attacks by cycling a counter
 * through a list for each stage. When Update sees the stage rise, it sets the counter to
 * skillAttackCount and starts a coroutine that wraps one second between SetWudiAdd and SetWudiDec.
 * GotoNextState and StateTimeCheck both play GetAttack's choice from Follow and then advance the
 * counter. ShowGroundShpe takes an AnimationEvent and spawns ground attacks that carry the boss's
 * combat stats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace AlbeVex
{
	public class ButcherAI : AIbase
	{
		public float shapedelay = 0.3f;
		public float groundlifetime = 3f;
		public float groundspeed = 5f;
		public int skillAttackCount = 3;
		public GameObject[] groundShapes;
		/// <summary>
		/// Thresholds are scanned in order, and the first one below the current life percent gives
		/// the stage index.
		/// </summary>
		public float[] stepPercent;
		private int bossStep = 0;
		private int attackCount = 0;
		private bool hasGround = false;
		public override void InitData()
		{
			attackCount = 0;
			hasGround = false;
			bossStep = 0;
		}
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
					animator.Play(GetAttack());
					attackCount++;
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
					animator.Play(GetAttack());
					attackCount++;
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Indexes the stage's list by attackCount modulo its length. Stage 0 alternates attack1
		/// and attackcharge, and stages 2 and up share the three-entry list.
		/// </summary>
		string GetAttack()
		{
			if (bossStep == 0)
			{
				string[] attacks = new string[] { "attack1", "attackcharge" };
				return attacks[attackCount % attacks.Length];
			}

			if (bossStep == 1)
			{
				string[] attacks = new string[] { "attackluanwu", "attckground" };
				return attacks[attackCount % attacks.Length];
			}

			string[] laterAttacks = new string[] { "attack1", "xuanfeng", "chuansong" };
			return laterAttacks[attackCount % laterAttacks.Length];
		}

		private void Update()
		{
			float p = GetComponent<Monster>().m_lifePercent;
			int newStep = bossStep;
			// Example: with thresholds {70, 40, 0} and life 50, index 0 fails and index 1 matches,
			// so the stage becomes 1. A life that is not above any threshold keeps the old stage.
			for (int i = 0; i < stepPercent.Length; i++)
			{
				if (p > stepPercent[i])
				{
					newStep = i;
					break;
				}
			}
			// Only a rise counts, so the stage never goes back. Setting attackCount to
			// skillAttackCount (3 by default) makes stage 1 open with index 3 % 2 = 1, which is
			// attckground.
			if (newStep > bossStep)
			{
				bossStep = newStep;
				StartCoroutine(SetBossWudi());
				attackCount = skillAttackCount;
			}
		}
		System.Collections.IEnumerator SetBossWudi()
		{
			GetComponent<ActorBase>().SetWudiAdd();
			GameObject eff = Instantiate(AutoMapConfig.GetIns().levelupEffect, transform.position, transform.rotation);
			Destroy(eff, 2);
			yield return new WaitForSeconds(1);
			GetComponent<ActorBase>().SetWudiDec();
			yield break;
		}
		private void ShowGroundShpe(AnimationEvent animEvent)
		{
			int shapeIndex = animEvent.intParameter;
			GameObject tile = Instantiate(groundShapes[shapeIndex], transform.position + new Vector3(0f, 0.2f, 0f), new Quaternion());
			tile.GetComponent<AttackBase>().shooter = gameObject;
			tile.GetComponent<AttackBase>().shooterLayer = gameObject.layer;
			tile.GetComponent<AttackBase>().shooterDamage = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.Attack, false);
			tile.GetComponent<AttackBase>().damageRate = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.AttackRate, false);
			tile.GetComponent<AttackBase>().cri = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.Crit, false);
			tile.GetComponent<AttackBase>().cridmg = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.CritDmg, false);
			// A random horizontal direction, normalized to unit length, is handed to OrbitBase.
			// Tiles without an OrbitBase just expire after groundlifetime.
			Vector3 dir = new Vector3();
			dir.x = Random.Range(-1f, 1f);
			dir.z = Random.Range(-1f, 1f);
			dir.y = 0;
			dir.Normalize();
			if (tile.GetComponent<OrbitBase>() != null)
			{
				tile.GetComponent<OrbitBase>().StartMove(GetComponent<AIbase>().target.transform, transform.position + new Vector3(0f, 0.2f, 0f), dir, groundspeed, groundlifetime, true);
			}
			else
			{
				Destroy(tile, groundlifetime);
			}
		}

	}
}
