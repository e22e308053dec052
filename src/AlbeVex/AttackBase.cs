using UnityEngine;
using System.Collections.Generic;

namespace AlbeVex
{
    /// <summary>
    /// One outgoing attack (bullet, shell, slash volume, ground hazard, beam or flame). The firing
    /// code fills in who shot it and its damage stats; on touching an enemy of the shooter the
    /// attack is handed to DamageManager as an AttackData. With a range above zero the hit becomes
    /// an explosion that damages every enemy within range.
    /// </summary>
    public class AttackBase : MonoBehaviour
    {
        // Written by the firing code right after Instantiate.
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
        //爆炸范围, 0 = single target
        [HideInInspector]
        public float range;

        /// <summary>
        /// Prefab carrying the DamageBase that describes the hit (passed on in AttackData.damageObj).
        /// </summary>
        public GameObject damage;
        /// <summary>
        /// Effect spawned where a hit or explosion happens; removed after 2 s.
        /// </summary>
        public GameObject hitEffect;
        /// <summary>
        /// Bullets disappear on their first hit; slashes, rails and hazards set this false and pierce.
        /// </summary>
        public bool destroyOnHit = true;
        /// <summary>
        /// Whether touching a static wall (layer Map_static) ends the attack.
        /// </summary>
        public bool hitWall = true;
        /// <summary>
        /// Seconds before the attack removes itself; 0 leaves that to the caller or the OrbitBase.
        /// </summary>
        public float lifeTime = 0;

        // Targets already hit by this attack, so each one is damaged once per attack.
        [System.NonSerialized]
        private HashSet<GameObject> m_hitList;
        [System.NonSerialized]
        private bool m_isOver;

        void Start()
        {
            if (lifeTime > 0)
            {
                Destroy(gameObject, lifeTime);
            }
        }

        /// <summary>
        /// Beams and flames (BulletLazer, LinkLazer, FlameThrower) deal their damage on their own
        /// timer, so touching colliders does nothing for them.
        /// </summary>
        bool IsContinuous()
        {
            return GetComponent<BulletLazer>() != null || GetComponent<LinkLazer>() != null || GetComponent<FlameThrower>() != null;
        }

        private void OnTriggerEnter(Collider other)
        {
            OnTouch(other);
        }

        private void OnCollisionEnter(Collision collision)
        {
            OnTouch(collision.collider);
        }

        void OnTouch(Collider other)
        {
            if (m_isOver || other == null || IsContinuous())
            {
                return;
            }
            if (hitWall && other.gameObject.layer == LayerMask.NameToLayer("Map_static"))
            {
                Vector3 wallpos = transform.position;
                if (range > 0)
                {
                    Explode(wallpos);
                }
                else
                {
                    ShowHitEffect(wallpos);
                }
                Over();
                return;
            }
            GameObject target = GetTargetObject(other);
            if (!CanHit(target, other.gameObject.layer))
            {
                return;
            }
            if (m_hitList == null)
            {
                m_hitList = new HashSet<GameObject>();
            }
            if (m_hitList.Contains(target))
            {
                return;
            }
            if (range > 0)
            {
                // A bullet explodes where it is; a piercing attack explodes around each target.
                Explode(destroyOnHit ? transform.position : target.transform.position);
            }
            else
            {
                m_hitList.Add(target);
                Damage(target, transform.position);
                ShowHitEffect(transform.position);
            }
            if (destroyOnHit)
            {
                Over();
            }
        }

        /// <summary>
        /// Damages every enemy within range of the centre, each once.
        /// </summary>
        void Explode(Vector3 center)
        {
            if (m_hitList == null)
            {
                m_hitList = new HashSet<GameObject>();
            }
            Collider[] colliders = Physics.OverlapSphere(center, range, GetTargetMask());
            foreach (Collider col in colliders)
            {
                GameObject target = GetTargetObject(col);
                if (CanHit(target, col.gameObject.layer) && !m_hitList.Contains(target))
                {
                    m_hitList.Add(target);
                    Damage(target, center);
                }
            }
            ShowHitEffect(center);
        }

        void Over()
        {
            m_isOver = true;
            Destroy(gameObject);
        }

        internal void ShowHitEffect(Vector3 pos)
        {
            if (hitEffect != null)
            {
                GameObject eff = Instantiate(hitEffect, pos, transform.rotation);
                Destroy(eff, 2f);
            }
        }

        /// <summary>
        /// The object that takes the damage: the actor owning the collider, else the collider's object.
        /// </summary>
        internal static GameObject GetTargetObject(Collider col)
        {
            ActorBase actor = col.GetComponentInParent<ActorBase>();
            if (actor != null)
            {
                return actor.gameObject;
            }
            return col.gameObject;
        }

        /// <summary>
        /// Layers the shooter's side may damage, as in AutoAIBase.GetLayerMask: heroes hit monsters
        /// and dynamic props, monsters hit heroes and dynamic props, props hit everything.
        /// </summary>
        internal int GetTargetMask()
        {
            int mask = 0;
            if (shooterLayer == LayerMask.NameToLayer("Hero") || shooterLayer == LayerMask.NameToLayer("Vir_hero"))
            {
                mask |= 1 << LayerMask.NameToLayer("Monster");
                mask |= 1 << LayerMask.NameToLayer("FlyMonster");
                mask |= 1 << LayerMask.NameToLayer("Map_dynamic");
            }
            else if (shooterLayer == LayerMask.NameToLayer("Monster") || shooterLayer == LayerMask.NameToLayer("FlyMonster"))
            {
                mask |= 1 << LayerMask.NameToLayer("Hero");
                mask |= 1 << LayerMask.NameToLayer("Map_dynamic");
            }
            else if (shooterLayer == LayerMask.NameToLayer("Map_dynamic"))
            {
                mask |= 1 << LayerMask.NameToLayer("Monster");
                mask |= 1 << LayerMask.NameToLayer("FlyMonster");
                mask |= 1 << LayerMask.NameToLayer("Hero");
                mask |= 1 << LayerMask.NameToLayer("Map_dynamic");
            }
            return mask;
        }

        /// <summary>
        /// True for a live enemy of the shooter: on a target layer, not the shooter itself and not dead.
        /// </summary>
        internal bool CanHit(GameObject target, int colliderLayer)
        {
            if (target == null || !target.activeInHierarchy)
            {
                return false;
            }
            if ((GetTargetMask() & (1 << colliderLayer)) == 0)
            {
                return false;
            }
            if (shooter != null && (target == shooter || target.transform.IsChildOf(shooter.transform)))
            {
                return false;
            }
            ActorBase actor = target.GetComponent<ActorBase>();
            if (actor != null && actor.isDead)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends one hit on the target to DamageManager, which works out crit, defence and the
        /// target's BeAttack.
        /// </summary>
        internal void Damage(GameObject target, Vector3 hitpos)
        {
            AttackData adata = new AttackData();
            adata.attacker = shooter != null ? shooter : gameObject;
            adata.attackLayer = shooterLayer;
            adata.beAttacker = target;
            adata.attackPos = hitpos;
            adata.damageValue = shooterDamage;
            adata.damageRate = damageRate;
            adata.cri = cri;
            adata.cridmg = cridmg;
            adata.range = range;
            // Knockback direction: from the hit point to the target, flat on the ground.
            Vector3 vec = target.transform.position - hitpos;
            vec.y = 0;
            if (vec.magnitude < 0.01f)
            {
                vec = transform.forward;
                vec.y = 0;
            }
            adata.attackVector = vec.normalized;
            adata.damageObj = damage != null ? damage.GetComponent<DamageBase>() : GetComponent<DamageBase>();
            DamageManager.GetIns().AddDamage(adata);
        }

        /// <summary>
        /// Nearest thing a beam from this attack's position along its forward meets within
        /// maxLength: an enemy (returned) or a wall (null). length is where the beam stops.
        /// </summary>
        internal GameObject FindBeamTarget(float maxLength, out float length)
        {
            length = maxLength;
            int mask = GetTargetMask() | (1 << LayerMask.NameToLayer("Map_static"));
            Vector3 dir = transform.forward;
            Vector3 origin = transform.position;
            // The nearest hit that is not an enemy (a wall, a dead or friendly body) ends the beam.
            RaycastHit hit;
            if (Physics.Raycast(new Ray(origin, dir), out hit, maxLength, mask))
            {
                length = hit.distance;
                GameObject target = GetTargetObject(hit.collider);
                if (CanHit(target, hit.collider.gameObject.layer))
                {
                    return target;
                }
            }
            return null;
        }
    }
}
