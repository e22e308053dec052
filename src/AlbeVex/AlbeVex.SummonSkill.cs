/*
 * A skill that spawns a summoned unit. It picks a point for the unit: with summonDownEnimy set,
 * the nearest target from the aiming helper. Otherwise, or when there is no target, it picks a
 * random point one unit from the hero, moved onto the navmesh when a navmesh point lies within 2
 * units. The unit is spawned at the hero and handed the user, that point and a lifetime scaled by
 * the SKILL_TIME attribute.
 */
using System;
using UnityEngine;

using UnityEngine.AI;

namespace AlbeVex
{
	public class SummonSkill:SkillBase
	{
		public GameObject audoRobot;
		public float lifeTime=8;
		public float rotatey=0;
		public bool summonDownEnimy=false;

		public override bool ExplorSkill (GameObject user, Vector3 vp)
		{
			base.ExplorSkill (user, vp);

			Hero hero = user.GetComponent<Hero> ();
			// Random x and z in [-1, 1], normalized to length 1, give a direction on the unit
			// circle around the hero.
			Vector3 summonPos = new Vector3(UnityEngine.Random.Range(-1.0f,1.0f),0,UnityEngine.Random.Range(-1.0f,1.0f));
			summonPos.Normalize ();

			if (summonDownEnimy) {
				GameObject target = AutoGameControl.GetIns ().autoaiming.GetComponent<AssistantAiming> ().GetNerlyTarget ();
				if (target != null) {
					summonPos = target.transform.position;
				} else {
					NavMeshHit hit;
					// If no navmesh point is within 2 units, the raw offset point is used.
					if (NavMesh.SamplePosition (hero.transform.position + summonPos, out hit, 2.0f, NavMesh.AllAreas)) {
						summonPos = hit.position;
					} else
						summonPos = hero.transform.position + summonPos;
				
				}
			}else {
				NavMeshHit hit;
				if (NavMesh.SamplePosition (hero.transform.position + summonPos, out hit, 2.0f, NavMesh.AllAreas)) {
					summonPos = hit.position;
				} else
					summonPos = hero.transform.position + summonPos;

			}


			// E.g. an attribute value of 0.25 gives a scale of 1.25, so the default lifeTime of 8
			// becomes 10 seconds.
			float lifeScale = 1 + AttributeConfig.GetIns ().GetAttributeByType (AttributeType.SKILL_TIME);

			// Spawns at the hero facing rotatey; summonPos is handed over as loadPos, not used as the
			// spawn point.
			GameObject robot=GameObject.Instantiate (audoRobot, hero.transform.position, Quaternion.Euler (0, rotatey, 0));
			robot.GetComponent<AutoBase> ().employer = user;
			robot.GetComponent<AutoBase> ().loadPos = summonPos;
			robot.GetComponent<AutoBase> ().lifetime = lifeTime*lifeScale;



			return true;
		}
	}
}
