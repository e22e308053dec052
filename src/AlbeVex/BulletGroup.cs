using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// A monster volley: on InitBulletGroup it fires bulletNumber copies of its bullet at once,
    /// fanned evenly over spreadAngle degrees around the given direction (360 makes a full ring),
    /// each starting radio units out from the centre, then removes itself.
    /// </summary>
    public class BulletGroup : MonoBehaviour
    {
        // Written by Monster before InitBulletGroup.
        [HideInInspector]
        public GameObject shooter;
        [HideInInspector]
        public int shooterLayer;
        [HideInInspector]
        public float shooterDamage;
        [HideInInspector]
        public float damageRate;
        [HideInInspector]
        public float cri;
        [HideInInspector]
        public float cridmg;
        [HideInInspector]
        public int bulletLayer;

        /// <summary>
        /// Bullet prefab, carrying AttackBase and usually OrbitBase.
        /// </summary>
        public GameObject bullet;
        public int bulletNumber = 1;
        public float spreadAngle = 0;

        /// <summary>
        /// Fires the volley from pos along dir (flattened to the ground); every bullet gets the group's
        /// stats and layer and flies at speed for time seconds, tracking target when isTrack is set.
        /// </summary>
        public void InitBulletGroup(Transform target, Vector3 pos, Vector3 dir, float speed, float time, float radio, bool isTrack)
        {
            Vector3 flat = dir;
            flat.y = 0;
            if (flat.magnitude < 0.001f)
            {
                flat = transform.forward;
                flat.y = 0;
            }
            flat.Normalize();
            int count = bulletNumber < 1 ? 1 : bulletNumber;
            // A full circle spaces the bullets spreadAngle / count apart so the first and last do
            // not overlap; a fan puts the outer bullets on its edges.
            float step = 0;
            if (count > 1)
            {
                step = spreadAngle >= 360 ? 360f / count : spreadAngle / (count - 1);
            }
            float first = spreadAngle >= 360 ? 0 : -step * (count - 1) * 0.5f;
            for (int i = 0; i < count && bullet != null; i++)
            {
                Vector3 bdir = Quaternion.Euler(0, first + step * i, 0) * flat;
                Vector3 bpos = pos + bdir * radio;
                GameObject bul = Instantiate(bullet, bpos, Quaternion.LookRotation(bdir));
                bul.layer = bulletLayer;
                AttackBase ab = bul.GetComponent<AttackBase>();
                if (ab != null)
                {
                    ab.shooter = shooter;
                    ab.shooterLayer = shooterLayer;
                    ab.shooterDamage = shooterDamage;
                    ab.damageRate = damageRate;
                    ab.cri = cri;
                    ab.cridmg = cridmg;
                }
                OrbitBase ob = bul.GetComponent<OrbitBase>();
                if (ob != null)
                {
                    ob.StartMove(target, bpos, bdir, speed, time, isTrack);
                }
                else if (time > 0)
                {
                    Destroy(bul, time);
                }
            }
            Destroy(gameObject);
        }
    }
}
