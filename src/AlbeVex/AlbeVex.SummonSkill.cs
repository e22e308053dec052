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
			// Random direction on the ground plane, normalized, so the fallback spot is about one
			// unit from the hero.
			Vector3 ep = new Vector3(UnityEngine.Random.Range(-1.0f,1.0f),0,UnityEngine.Random.Range(-1.0f,1.0f));
			ep.Normalize ();

			// With summonDownEnimy, the nearest target's position is used. Otherwise it is a
			// navmesh point within 2 units of the offset, or the raw offset if none is found.
			if (summonDownEnimy) {
				GameObject t = AutoGameControl.GetIns ().autoaiming.GetComponent<AssistantAiming> ().GetNerlyTarget ();
				if (t != null) {
					ep = t.transform.position;
				} else {
					NavMeshHit hit;
					if (NavMesh.SamplePosition (hero.transform.position + ep, out hit, 2.0f, NavMesh.AllAreas)) {
						ep = hit.position;
					} else
						ep = hero.transform.position + ep;
				
				}
			}else {
				NavMeshHit hit;
				if (NavMesh.SamplePosition (hero.transform.position + ep, out hit, 2.0f, NavMesh.AllAreas)) {
					ep = hit.position;
				} else
					ep = hero.transform.position + ep;

			}


			// The SKILL_TIME bonus stretches the lifetime: a bonus of 0.25 turns lifeTime 8 into
			// 10.
			float stime = 1 + AttributeConfig.GetIns ().GetAttributeByType (AttributeType.SKILL_TIME);

			// Spawns at the hero facing rotatey; ep is handed over as loadPos, not used as the
			// spawn point.
			GameObject audoo=GameObject.Instantiate (audoRobot, hero.transform.position, Quaternion.Euler (0, rotatey, 0));
			audoo.GetComponent<AutoBase> ().employer = user;
			audoo.GetComponent<AutoBase> ().loadPos = ep;
			audoo.GetComponent<AutoBase> ().lifetime = lifeTime*stime;



			return true;
		}
	}
}
