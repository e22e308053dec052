/*
 * Fires one cannon shell per call and reports the cannon's stats for display. OpenFire reads the
 * gun's star level from GunAttribute and uses it as an index into bulletSpeed, bulletSize and
 * bulletDamages. The shell's AttackBase gets the shooter's attack, crit and rate stats. It is
 * aimed along -shootTrans.right and handed to OrbitBase to travel. GetGunDes uses the same index,
 * clamped at zero, to build a fire-rate entry and a range entry.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AlbeVex{
public class CannonGun : GunBase
{
		public float shakeBackPower;
		public float shakeUpPower;
		public float shakeTime;
		public float[] bulletSpeed;
		public float[] bulletSize;//范围
    /// <summary>
    /// Star level 1 maps to index 0, so every per-level array here must hold at least as many
    /// entries as the highest star level.
    /// </summary>
    public override void OpenFire(GameObject shooter,float para)
    {
			int index = GetComponent<GunAttribute>().GunData.gunStarsLevel-1;
				GameObject bul = GameObject.Instantiate(bullet);
				bul.GetComponent<AttackBase>().shooter = shooter;
				bul.GetComponent<AttackBase>().shooterLayer = shooter.layer;
				bul.GetComponent<AttackBase>().range = bulletSize[index];
				bul.GetComponent<AttackBase>().shooterDamage = shooter.GetComponent<ActorBase>().GetActorAttribute(AttType.Attack);
				bul.GetComponent<AttackBase>().damageRate = bulletDamages[index]*shooter.GetComponent<ActorBase>().GetActorAttribute(AttType.AttackRate);
				bul.GetComponent<AttackBase>().cri = shooter.GetComponent<ActorBase>().GetActorAttribute(AttType.Crit);
				bul.GetComponent<AttackBase>().cridmg = shooter.GetComponent<ActorBase>().GetActorAttribute(AttType.CritDmg);

				int layer = LayerMask.NameToLayer ("Bullet_Hero");
				bul.layer = layer;

				Vector3 bulpos = shootTrans.position;
				Vector3 bulDir = -shootTrans.right;
				// LookRotation needs a non-zero direction, so a zero-length right vector leaves
				// the prefab's own rotation in place.
				if (bulDir.magnitude > 0)
					bul.transform.rotation = Quaternion.LookRotation (bulDir);
				bul.transform.position = bulpos;
			// Travel time is the time needed to cover 20 units, capped at 20 seconds. For example,
			// speed 5 gives 20/5 = 4 s and speed 0.5 gives 40, capped to 20. Speed 0 falls back to
			// 3 s, which avoids the division by zero.
			float moveTime=3;
			if(bulletSpeed[index]==0) {
				moveTime=3;
			}else
			{
				moveTime=20/bulletSpeed[index];
				if(moveTime>20){
					moveTime=20;
				}
			}
			bul.GetComponent<OrbitBase>().StartMove(null,bulpos,bulDir,bulletSpeed[index],moveTime,true);
				// The muzzle effect sits at shootTrans's local origin and is removed after 4
				// seconds.
				GameObject eff = GameObject.Instantiate(shootEffet);
				eff.transform.parent = shootTrans;
				eff.transform.localRotation = new Quaternion ();
				eff.transform.localPosition = new Vector3 (0, 0, 0);
				if (eff != null)
					Destroy (eff, 4f);
			// The recoil is routed through the Hero using this gun's hand slot, so the shooter
			// must have a Hero component.
			shooter.GetComponent<Hero>().ShakeGun(GetComponent<GunAttribute>().HandIndex,shakeBackPower,shakeUpPower,shakeTime); 
    }


		public override List<GunDes> GetGunDes(int gunstars)
		{
			int index = gunstars-1;
			if (index<0) {
				index = 0;	
			}
			List<GunDes> list = new List<GunDes>();
			GunDes des;
			des = new GunDes ();
			des.name = TextConfig.GetIns ().GetText (378);
			// Shots per second is the inverse of the shoot delay. A delay of 0.5 s shows as
			// "2.00".
			des.valuef = 1/GetComponent<GunShootBase>().GetShootDelay(index);
			des.maxvalue = GunManager.GetIns().maxGunFireRate;
			des.valuestr = des.valuef.ToString ("f2");
			list.Add (des);

			des = new GunDes ();
			des.name = TextConfig.GetIns ().GetText (379);
			des.valuef = bulletSize[index];
			des.maxvalue = GunManager.GetIns().maxExplosionRange;
			des.valuestr = des.valuef.ToString ();
			list.Add (des);
			return list;
		}
}
}
