/*
 * Laser weapon whose OpenFire replaces any existing beam with a new bullet prefab parented to
 * shootTrans and aimed along its negative right axis, and whose CloseFire destroys the beam.
 * Damage and link count come from arrays indexed by star level minus one, and GetGunDes builds
 * fire-rate and link-count entries for display.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlbeVex
{
	/// <summary>
	/// 激光枪
	/// </summary>
    public class LazerGun : GunBase
    {
		GameObject lazer;
		public int [] LinkNumber;

        public override void OpenFire(GameObject shooter,float para)
        {
			if (null != lazer) {
				Object.Destroy (lazer);
			}
            // Zero-based star index shared by bulletDamages and LinkNumber, so the star level must
            // be at least 1.
            int gunStarLevel = GetComponent<GunAttribute>().GunData.gunStarsLevel - 1;
			GameObject tempbullet = Object.Instantiate(bullet);
			tempbullet.GetComponent<AttackBase> ().shooter = shooter;
			tempbullet.GetComponent<AttackBase> ().shooterLayer = shooter.layer;
			tempbullet.GetComponent<AttackBase> ().range = 0;
			tempbullet.GetComponent<AttackBase>().shooterDamage =  shooter.GetComponent<ActorBase> ().GetActorAttribute (AttType.Attack,false);
			tempbullet.GetComponent<AttackBase>().damageRate =  bulletDamages [gunStarLevel]  * shooter.GetComponent<ActorBase> ().GetActorAttribute (AttType.AttackRate,false);
			tempbullet.GetComponent<AttackBase>().cri =  shooter.GetComponent<ActorBase> ().GetActorAttribute (AttType.Crit,false);
			tempbullet.GetComponent<AttackBase> ().cridmg =  shooter.GetComponent<ActorBase> ().GetActorAttribute (AttType.CritDmg,false);
			// para becomes the damage delay on whichever of BulletLazer or LinkLazer the prefab
			// carries; LinkLazer also gets the link count.
			if (tempbullet.GetComponent<BulletLazer>()) {
				tempbullet.GetComponent<BulletLazer> ().damageDelay =  para;
			}
			if (tempbullet.GetComponent<LinkLazer>()) {
				tempbullet.GetComponent<LinkLazer>().damageDelay =  para;
				tempbullet.GetComponent<LinkLazer>().LinkNumber= LinkNumber[gunStarLevel];
			}
			tempbullet.layer = LayerMask.NameToLayer ("Bullet_Hero");
			tempbullet.transform.SetParent (shootTrans);
			Vector3 lookvec = - shootTrans.right;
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
		/// <summary>
		/// 获取枪械性能情况
		/// </summary>
		public override List<GunDes> GetGunDes(int gunstars)
		{
			int i = gunstars - 1;
			if (i < 0)
				i = 0;
			List<GunDes> res = new List<GunDes> ();
			GunDes item;
			item = new GunDes();
			item.name = TextConfig.GetIns().GetText(378);
			// Rate is the reciprocal of the zero-based star's fire delay: 0.1 s gives 10.00; an
			// index past 4 makes GetShootDelay return -1, so the rate reads -1.
			item.valuef = 1f / GetComponent<GunShootBase>().GetShootDelay(i) ;
			item.maxvalue=GunManager.GetIns().maxGunFireRate;
			item.valuestr =(item.valuef).ToString("f2");
			res.Add (item);
			item = new GunDes();
			item.name = TextConfig.GetIns().GetText(381);
			item.valuef=LinkNumber[i];
			item.maxvalue=GunManager.GetIns().maxLinkNumber;
			item.valuestr = item.valuef.ToString();
			res.Add (item);
			return res;
		}
    }
}
