using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AlbeVex
{
	/// <summary>
	/// Once triggered, the skill object destroys itself after HoldTime. HoldTime is the base value
	/// times timescale, e.g. 1 s at 0.3 gives 0.3 s.
	/// </summary>
	public class TimeSkill:SkillBase
	{
		public float timescale=0.3f;

		public override bool ExplorSkill (GameObject user, Vector3 vp)
		{
			base.ExplorSkill (user, vp);
			// The coroutine is started by name, so the string must match the method name.
			StartCoroutine ("TimeScaleSkill");
			return true;
		}

		IEnumerator TimeScaleSkill(){
			yield return new WaitForSeconds(HoldTime);
			Destroy (this.gameObject);
		}

		public override float HoldTime {
			get {
				return base.HoldTime*timescale;
			}
		}

	}
}
