/*
 * Fires a single hero bullet along the muzzle's -right axis with no spread, and builds the fire
 * rate and range lines shown for this gun. The damage rate is the level's bullet damage times the
 * shooter's attack rate times para, and the range comes from bulletSize. No OrbitBase movement is
 * started in this method. The muzzle effect is optional, and the Hero shakes the gun after every
 * shot.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace AlbeVex
{
    public class RailGun : GunBase
    {
        public float shakeBackPower;
        public float shakeUpPower;
        public float shakeTime;

        /// <summary>
        /// Holds the range per star level at index star level minus one; it is also shown as the
        /// second stat line.
        /// </summary>
        public float[] bulletSize;

        public override void OpenFire(GameObject shooter,float para)
        {
            int starsLevel = GetComponent<GunAttribute>().GunData.gunStarsLevel - 1;
            GameObject newBullet;
            newBullet = Instantiate(bullet);
            newBullet.GetComponent<AttackBase>().shooter = shooter;
            newBullet.GetComponent<AttackBase>().shooterLayer = shooter.layer;
            newBullet.GetComponent<AttackBase>().range = bulletSize[starsLevel];

            newBullet.GetComponent<AttackBase>().shooterDamage = shooter.GetComponent<ActorBase>().GetActorAttribute(AttType.Attack, false);
            // para scales each shot; bullet damage 2, attack rate 1.5 and para 0.5 give a damage
            // rate of 1.5.
            newBullet.GetComponent<AttackBase>().damageRate = bulletDamages[starsLevel] * shooter.GetComponent<ActorBase>().GetActorAttribute(AttType.AttackRate, false)* para;
            newBullet.GetComponent<AttackBase>().cri = shooter.GetComponent<ActorBase>().GetActorAttribute(AttType.Crit, false);
            newBullet.GetComponent<AttackBase>().cridmg = shooter.GetComponent<ActorBase>().GetActorAttribute(AttType.CritDmg, false);

            newBullet.layer = LayerMask.NameToLayer("Bullet_Hero");

            // With no random yaw, every shot leaves exactly along the muzzle's -right axis.
            Vector3 birthpos = shootTrans.position;
            Vector3 shootdir = -shootTrans.right;
            if (shootdir.magnitude > 0)
            {
                newBullet.transform.rotation = Quaternion.LookRotation(shootdir);
            }
            newBullet.transform.position = birthpos;

            // The effect prefab may be left unset; the shot still fires and the gun still shakes.
            if (shootEffet!=null)
            {
                GameObject se = Instantiate(shootEffet);
                se.transform.parent = shootTrans;
                se.transform.localRotation = new Quaternion();
                se.transform.localPosition = new Vector3(0, 0, 0);
                if (se != null)
                {
                    GameObject.Destroy(se, 4);
                }
            }
            shooter.GetComponent<Hero>().ShakeGun(GetComponent<GunAttribute>().HandIndex,shakeBackPower,shakeUpPower,shakeTime);

        }

        public override List<GunDes> GetGunDes(int gunstars)
        {
            int starsLevel = gunstars - 1;
            if (starsLevel < 0)
            {
                starsLevel = 0;
            }
            List<GunDes> gundeses = new List<GunDes>();
            GunDes gdes;

            gdes = new GunDes();
            gdes.name = TextConfig.GetIns().GetText(378);
            // The fire rate is shots per second; a delay of 0.5 shows as "2.00".
            gdes.valuef = (1.0f / GetComponent<GunShootBase>().GetShootDelay(starsLevel));
            gdes.maxvalue = GunManager.GetIns().maxGunFireRate;
            gdes.valuestr = gdes.valuef.ToString("f2");
            gundeses.Add(gdes);

            gdes = new GunDes();
            gdes.name = TextConfig.GetIns().GetText(380);
            // The range is shown with default float formatting against the manager's maximum.
            gdes.valuef = bulletSize[starsLevel];
            gdes.maxvalue = GunManager.GetIns().maxDamageRange;
            gdes.valuestr = gdes.valuef.ToString();
            gundeses.Add(gdes);

            return gundeses;
        }
    }
}
