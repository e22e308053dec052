/*
 * Fires a fan of bullets per call, spread evenly in yaw around the muzzle's -right axis, and each
 * bullet lives long enough to travel the level's shootLenth. It then plays the muzzle effect if
 * one is set and shakes the hero's gun. Per-level arrays are read at star level minus one.
 * GetGunDes reports the fire rate, the pellet count and the shot length.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlbeVex
{
    public class ShotGun : GunBase
    {
        public float shakeBackPower;
        public float shakeUpPower;
        public float shakeTime;

        /// <summary>
        /// Sets the fixed yaw step, in degrees, between neighbouring pellets.
        /// </summary>
        public float spraySize;

        public float[] bulletSpeed;

        /// <summary>
        /// Gives the pellets per shot at each star level; a count of 0 fires nothing but still
        /// shakes the gun.
        /// </summary>
        public int[] bulletNumber;

        /// <summary>
        /// Gives the distance each pellet travels before it expires, per star level.
        /// </summary>
        public float[] shootLenth;

        public override void OpenFire(GameObject shooter, float para)
        {
            // The muzzle position is read once, so every pellet in the fan starts from the same
            // point.
            Vector3 birthpos = shootTrans.position;
            int starsLevel = GetComponent<GunAttribute>().GunData.gunStarsLevel - 1;
            for (int i = 0; i < bulletNumber[starsLevel]; ++i)
            {

                GameObject newBullet;
                // The bullet spawns at the muzzle with identity rotation and is turned to its own
                // direction below.
                newBullet = Instantiate(bullet, birthpos, new Quaternion());
                newBullet.GetComponent<AttackBase>().shooter = shooter;
                newBullet.GetComponent<AttackBase>().shooterLayer = shooter.layer;
                newBullet.GetComponent<AttackBase>().range = 0;
                newBullet.GetComponent<AttackBase>().shooterDamage = shooter.GetComponent<ActorBase>().GetActorAttribute(AttType.Attack, false);
                newBullet.GetComponent<AttackBase>().damageRate = bulletDamages[starsLevel] * shooter.GetComponent<ActorBase>().GetActorAttribute(AttType.AttackRate, false);
                newBullet.GetComponent<AttackBase>().cri = shooter.GetComponent<ActorBase>().GetActorAttribute(AttType.Crit, false);
                newBullet.GetComponent<AttackBase>().cridmg = shooter.GetComponent<ActorBase>().GetActorAttribute(AttType.CritDmg, false);
                newBullet.layer = LayerMask.NameToLayer("Bullet_Hero");

                Vector3 shootdir = -shootTrans.right;

                // The offsets are centred on zero: 5 pellets with spraySize 10 fly at -20, -10, 0,
                // 10 and 20 degrees, and a single pellet flies straight.
                float curspary = -spraySize * 0.5f * (bulletNumber[starsLevel] - 1) + spraySize * i;
                shootdir = Quaternion.Euler(0, curspary, 0) * shootdir;

                if (shootdir.magnitude > 0)
                {
                    newBullet.transform.rotation = Quaternion.LookRotation(shootdir);
                }

                newBullet.transform.position = birthpos;
                // A bullet prefab without OrbitBase is placed and aimed but not launched.
                if (newBullet.GetComponent<OrbitBase>() != null)
                {
                    float deadTimer = 3.0f;
                    if (bulletSpeed[starsLevel] != 0)
                    {
                        // The lifetime is length over speed, so 15 / 30 gives 0.5 s; speed 0 keeps
                        // 3 s, and there is no 20-second cap here.
                        deadTimer = shootLenth[starsLevel] / bulletSpeed[starsLevel];
                    }
                    newBullet.GetComponent<OrbitBase>().StartMove(null, birthpos, shootdir, bulletSpeed[starsLevel], deadTimer, true);
                }
            }

            if (shootEffet != null)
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
            shooter.GetComponent<Hero>().ShakeGun(GetComponent<GunAttribute>().HandIndex, shakeBackPower, shakeUpPower, shakeTime);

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
            gdes.valuef = (1.0f / GetComponent<GunShootBase>().GetShootDelay(starsLevel));
            gdes.maxvalue = GunManager.GetIns().maxGunFireRate;
            gdes.valuestr = gdes.valuef.ToString("f2");
            gundeses.Add(gdes);

            gdes = new GunDes();
            gdes.name = TextConfig.GetIns().GetText(383);
            // The pellet count is shown as a float against maxBulletCount.
            gdes.valuef = bulletNumber[starsLevel];
            gdes.maxvalue = GunManager.GetIns().maxBulletCount;
            gdes.valuestr = gdes.valuef.ToString();
            gundeses.Add(gdes);

            gdes = new GunDes();
            gdes.name = TextConfig.GetIns().GetText(384);
            // The shot length is shown against the manager's maxBulletSpread.
            gdes.valuef = shootLenth[starsLevel];
            gdes.maxvalue = GunManager.GetIns().maxBulletSpread;
            gdes.valuestr = gdes.valuef.ToString();
            gundeses.Add(gdes);
            return gundeses;
        }
    }
}
