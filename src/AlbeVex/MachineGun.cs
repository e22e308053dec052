/*
 * Fires one hero bullet per call from the muzzle with a random sideways spread, and builds the
 * stat lines shown for this gun. OpenFire reads the gun's star level from GunAttribute and copies
 * the shooter's attack, attack rate, crit and crit damage onto the bullet's AttackBase. It then
 * aims the bullet, launches it through OrbitBase, spawns a muzzle effect and asks the Hero to
 * shake the gun. Per-level arrays such as bulletSpeed and bulletDamages are read at star level
 * minus one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlbeVex
{
    public class MachineGun : GunBase
    {
        public float shakeBackPower;
        public float shakeUpPower;
        public float shakeTime;

        /// <summary>
        /// Largest yaw deviation, in degrees, that a shot may take to either side of the muzzle
        /// direction.
        /// </summary>
        public float spraySize;

        public float[] bulletSpeed;

        public override void OpenFire(GameObject shooter, float para)
        {
            // Star levels are 1-based, so a level 1 gun reads index 0 of bulletDamages and
            // bulletSpeed.
            int starsLevel = GetComponent<GunAttribute>().GunData.gunStarsLevel - 1;
            GameObject newBullet;
            newBullet = Instantiate(bullet);
            newBullet.GetComponent<AttackBase>().shooter = shooter;
            newBullet.GetComponent<AttackBase>().shooterLayer = shooter.layer;
            newBullet.GetComponent<AttackBase>().range = 0;
            newBullet.GetComponent<AttackBase>().shooterDamage = shooter.GetComponent<ActorBase>().GetActorAttribute(AttType.Attack, false);
            // The damage rate is the level's bullet damage times the shooter's attack rate; for
            // example, 1.5 and 1.2 give 1.8.
            newBullet.GetComponent<AttackBase>().damageRate = bulletDamages[starsLevel] * shooter.GetComponent<ActorBase>().GetActorAttribute(AttType.AttackRate, false);
            newBullet.GetComponent<AttackBase>().cri = shooter.GetComponent<ActorBase>().GetActorAttribute(AttType.Crit, false);
            newBullet.GetComponent<AttackBase>().cridmg = shooter.GetComponent<ActorBase>().GetActorAttribute(AttType.CritDmg, false);

            newBullet.layer = LayerMask.NameToLayer("Bullet_Hero");

            Vector3 birthpos = shootTrans.position;
            Vector3 shootdir = -shootTrans.right;
            // The yaw is drawn uniformly in degrees, so a spraySize of 5 gives any angle from -5
            // to 5.
            float spary = Random.Range(-(spraySize), spraySize);
            // Rotating about world Y turns the shot sideways only and keeps its vertical
            // component.
            shootdir = Quaternion.Euler(0, spary, 0) * shootdir;

            // LookRotation needs a non-zero vector; without one the bullet keeps the rotation it
            // was spawned with.
            if (shootdir.magnitude > 0)
            {
                newBullet.transform.rotation = Quaternion.LookRotation(shootdir);
            }
            newBullet.transform.position = birthpos;
            float bulletLifeTime = 3.0f;
            // The lifetime is the time needed to cover 20 units, so speed 10 gives 2 s; a speed of
            // 0 would divide by zero, so 3 s is used instead.
            if (bulletSpeed[starsLevel] == 0)
            {
                bulletLifeTime = 3.0f;
            }
            else
            {
                bulletLifeTime = 20 / bulletSpeed[starsLevel];
                // Only speeds between 0 and 1 reach this cap; for example, speed 0.5 would give 40
                // s and is cut to 20.
                if (bulletLifeTime > 20)
                {
                    bulletLifeTime = 20;
                }
            }
            newBullet.GetComponent<OrbitBase>().StartMove(null, birthpos, shootdir, bulletSpeed[starsLevel], bulletLifeTime, true);


            // The effect is parented to the muzzle at zero local offset and rotation so it follows
            // the gun, and it is destroyed after 4 seconds.
            GameObject se = Instantiate(shootEffet);
            se.transform.parent = shootTrans;
            se.transform.localRotation = new Quaternion();
            se.transform.localPosition = new Vector3(0, 0, 0);
            if (se != null)
            {
                GameObject.Destroy(se, 4);
            }

            // HandIndex tells the Hero which hand's gun should kick back.
            shooter.GetComponent<Hero>().ShakeGun(GetComponent<GunAttribute>().HandIndex, shakeBackPower, shakeUpPower, shakeTime);

        }

        public override List<GunDes> GetGunDes(int gunstars)
        {
            // Star counts of 0 or below clamp to index 0; there is no upper clamp, so gunstars
            // must not exceed the array lengths.
            int starsLevel = gunstars - 1;
            if (starsLevel < 0)
            {
                starsLevel = 0;
            }
            List<GunDes> gundeses = new List<GunDes>();
            GunDes gdes;

            gdes = new GunDes();
            gdes.name = TextConfig.GetIns().GetText(378);
            // The fire rate is shown as shots per second; a delay of 0.25 gives 4, formatted as
            // "4.00".
            gdes.valuef = (1.0f / GetComponent<GunShootBase>().GetShootDelay(starsLevel));
            gdes.maxvalue = GunManager.GetIns().maxGunFireRate;
            gdes.valuestr = gdes.valuef.ToString("f2");
            gundeses.Add(gdes);

            gdes = new GunDes();
            gdes.name = TextConfig.GetIns().GetText(382);
            gdes.valuef = bulletSpeed[starsLevel];
            gdes.maxvalue = GunManager.GetIns().maxBulletSpeed;
            gdes.valuestr = gdes.valuef.ToString();
            gundeses.Add(gdes);

            return gundeses;
        }
    }
}
