/*
 * Runs a flamethrower as one continuous flame object that stays attached to the muzzle. OpenFire
 * destroys any earlier flame and spawns a new one from the bullet prefab. It fills in the
 * shooter's combat stats and passes the para value on as the FlameThrower's damage delay. The new
 * flame is kept in the flame field. CloseFire then ends it, letting its particle children fade out
 * for a second before they are destroyed. GetGunDes reports fire rate and damage range for the UI.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AlbeVex{
	[RequireComponent(typeof(FlameThrower))]
public class FlameThrowerGun : GunBase
{
	public float[] bulletSize;
	GameObject flame;
    public override void OpenFire(GameObject shooter,float para)
	{
		if (flame != null) {
			Destroy (flame);
		}	
		// Star level 1 reads index 0 of bulletSize and bulletDamages.
		int index = GetComponent<GunAttribute>().GunData.gunStarsLevel-1;


		GameObject bul = GameObject.Instantiate(bullet);
		bul.GetComponent<AttackBase>().shooter = shooter;
		bul.GetComponent<AttackBase>().shooterLayer = shooter.layer;
		bul.GetComponent<AttackBase>().range = bulletSize[index];
		bul.GetComponent<AttackBase>().shooterDamage = shooter.GetComponent<ActorBase>().GetActorAttribute(AttType.Attack);
		bul.GetComponent<AttackBase>().damageRate = bulletDamages[index]*shooter.GetComponent<ActorBase>().GetActorAttribute(AttType.AttackRate);
		bul.GetComponent<AttackBase>().cri = shooter.GetComponent<ActorBase>().GetActorAttribute(AttType.Crit);
		bul.GetComponent<AttackBase>().cridmg = shooter.GetComponent<ActorBase>().GetActorAttribute(AttType.CritDmg);

		if (bul.GetComponent<FlameThrower> ()) {
			bul.GetComponent<FlameThrower> ().damageDelay = para;
		}

		int layer = LayerMask.NameToLayer ("Bullet_Hero");
		bul.layer = layer;
		// The flame is parented to the muzzle so it follows the gun while fire is held.
		bul.transform.SetParent (shootTrans);
		Vector3 bulDir = -shootTrans.right;
		bul.transform.localPosition = new Vector3 ();
		 bul.transform.rotation = Quaternion.LookRotation (bulDir);

		flame = bul;

		if (shootEffet != null) {
			GameObject eff = GameObject.Instantiate (shootEffet); 
			eff.transform.parent = shootTrans;
			eff.transform.localRotation = new Quaternion ();
			eff.transform.localPosition = new Vector3 (0, 0, 0);
			if (eff != null)
				Destroy (eff, 4f);
		}
    }

		public override void CloseFire (GameObject shooter,float para)
		{
			if (flame != null) {
			// Only the first child is checked for a particle system, so a flame prefab with no
			// children would throw here.
			if (flame.transform.GetChild (0).GetComponent<ParticleSystem> () != null) {
				
				flame.transform.GetChild (0).GetComponent<ParticleSystem> ().Stop (true);	
				// The children are detached so that destroying the flame root does not cut their
				// fade short. Each child is removed one second later.
				for (int i = 0; i < flame.transform.childCount; i++)
					Destroy (flame.transform.GetChild (i).gameObject, 1);
				flame.transform.DetachChildren ();
				Destroy (flame);
			} else
				Destroy (flame);
			flame = null;
			}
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
			// Shots per second is the inverse of the shoot delay. For example, a delay of 0.25 s
			// shows as 4.00.
			des.valuef = 1/GetComponent<GunShootBase>().GetShootDelay(index);
			des.maxvalue = GunManager.GetIns().maxGunFireRate;
			des.valuestr = des.valuef.ToString ("f2");
			list.Add (des);

			des = new GunDes ();
			des.name = TextConfig.GetIns ().GetText (380);
			des.valuef = bulletSize[index];
			des.maxvalue = GunManager.GetIns().maxDamageRange;
			des.valuestr = des.valuef.ToString ();
			list.Add (des);
			return list;
		}
}
}
