/*
 * Fires one projectile from each transform in shoottranslist per call, and each projectile is set
 * up like a single cannon shot with area range, damage and speed for the current star level. One
 * muzzle effect at shootTrans and one gun shake follow the whole volley. bulletSize, bulletSpeed
 * and the shake values are not declared here and come from the base class. Per-level arrays are
 * read at star level minus one.
 */
using UnityEngine;
using DG.Tweening;

namespace AlbeVex
{
    public class MulCannonGun : CannonGun
    {
        /// <summary>
        /// Holds one barrel per entry, and each gets its own bullet; an empty array fires nothing,
        /// but the effect and the shake still happen.
        /// </summary>
        public Transform[] shoottranslist;

        public override void OpenFire(GameObject shooter, float para)
        {
            int starsLevel = GetComponent<GunAttribute>().GunData.gunStarsLevel - 1;
            for (int i = 0; i < shoottranslist.Length; i++)
            {

                GameObject newBullet;
                newBullet = Instantiate(bullet);
                newBullet.GetComponent<AttackBase>().shooter = shooter;
                newBullet.GetComponent<AttackBase>().shooterLayer = shooter.layer;
                // The area range comes from the current star level's bullet size.
                newBullet.GetComponent<AttackBase>().range = bulletSize[starsLevel];

                newBullet.GetComponent<AttackBase>().shooterDamage = shooter.GetComponent<ActorBase>().GetActorAttribute(AttType.Attack, false);
                newBullet.GetComponent<AttackBase>().damageRate = bulletDamages[starsLevel] * shooter.GetComponent<ActorBase>().GetActorAttribute(AttType.AttackRate, false);
                newBullet.GetComponent<AttackBase>().cri = shooter.GetComponent<ActorBase>().GetActorAttribute(AttType.Crit, false);
                newBullet.GetComponent<AttackBase>().cridmg = shooter.GetComponent<ActorBase>().GetActorAttribute(AttType.CritDmg, false);

                newBullet.layer = LayerMask.NameToLayer("Bullet_Hero");

                // Each bullet starts at its own barrel and flies along that barrel's -right.
                Vector3 birthpos = shoottranslist[i].position;
                Vector3 shootdir = -shoottranslist[i].right;
                if (shootdir.magnitude > 0)
                {
                    newBullet.transform.rotation = Quaternion.LookRotation(shootdir);
                }
                newBullet.transform.position = birthpos;
                float bulletLifeTime = 3.0f;
                if (bulletSpeed[starsLevel] == 0)
                {
                    bulletLifeTime = 3.0f;
                }
                else
                {
                    // The lifetime is 20 divided by the speed and is capped at 20 s; speed 4 gives
                    // 5 s, while speed 0 falls back to 3 s above.
                    bulletLifeTime = 20 / bulletSpeed[starsLevel];
                    if (bulletLifeTime > 20)
                    {
                        bulletLifeTime = 20;
                    }
                }
                newBullet.GetComponent<OrbitBase>().StartMove(null, birthpos, shootdir, bulletSpeed[starsLevel], bulletLifeTime, true);
            }


            // The effect and the shake run once per volley, outside the barrel loop, and sit at
            // shootTrans rather than at each barrel.
            GameObject se = Instantiate(shootEffet);
            se.transform.parent = shootTrans;
            se.transform.localRotation = new Quaternion();
            se.transform.localPosition = new Vector3(0, 0, 0);
            if (se != null)
            {
                GameObject.Destroy(se, 4);
            }

            shooter.GetComponent<Hero>().ShakeGun(GetComponent<GunAttribute>().HandIndex, shakeBackPower, shakeUpPower, shakeTime);

        }
    }
}
