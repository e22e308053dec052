/*
 * Laser turret weapon that keeps at most one live beam: OpenFire does nothing while a beam exists,
 * otherwise spawns the bullet prefab under shootTrans along its forward axis, and CloseFire
 * destroys it.
 */
using UnityEngine;

namespace AlbeVex
{
	public class LazerBattery : GunBase
    {
		GameObject lazer;

        public override void OpenFire(GameObject shooter,float para)
        {
			if (null != lazer)
				return;
			// Damage stats come from the AutoBase employer, not from shooter; shooter only sets
			// ownership and layer.
			GameObject employer = GetComponent<AutoBase>().employer;
			float bonus = (1 + AttributeConfig.GetIns().GetAttributeByType(AttributeType.SKILL_DMG));
			GameObject tempbullet = Object.Instantiate(bullet);
			tempbullet.GetComponent<AttackBase> ().shooter = shooter;
			tempbullet.GetComponent<AttackBase> ().shooterLayer = shooter.layer;
			tempbullet.GetComponent<AttackBase> ().range = 0;
			tempbullet.GetComponent<AttackBase>().shooterDamage =  employer.GetComponent<ActorBase> ().GetActorAttribute (AttType.Attack,false);
			// Uses bulletDamages[0] at every star level, scaled by 1 + SKILL_DMG: base 2 with a
			// 0.5 bonus and AttackRate 1 gives 3.
			tempbullet.GetComponent<AttackBase>().damageRate =  bonus * bulletDamages[0] * employer.GetComponent<ActorBase> ().GetActorAttribute (AttType.AttackRate,false);
			tempbullet.GetComponent<AttackBase>().cri =  employer.GetComponent<ActorBase> ().GetActorAttribute (AttType.Crit,false);
			tempbullet.GetComponent<AttackBase> ().cridmg =  employer.GetComponent<ActorBase> ().GetActorAttribute (AttType.CritDmg,false);
			tempbullet.layer = LayerMask.NameToLayer ("Bullet_Hero");
			tempbullet.transform.SetParent (shootTrans);
			Vector3 lookvec = shootTrans.forward;
			tempbullet.transform.localPosition =new Vector3();
			tempbullet.transform.rotation= Quaternion.LookRotation(lookvec);
			lazer = tempbullet;
        }

		public override void CloseFire(GameObject shooter,float para)
        {
			if (null != lazer) {
				Object.Destroy (lazer);
			}
        }
    }
}
