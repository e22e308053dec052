/*
 * Actor that rolls and explodes. Awake sets its stats from the map's monster level and difficulty.
 * EnterCall launches it away from the current hero, and while rolling any non-floor collision hits
 * it for 10. Dead shows a range circle for explodelay seconds, then damages everything in range on
 * the layers GetLayerMask picks. Heroes take damage scaled by their own Hp and Defence; other
 * targets take this object's attack stats.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

namespace AlbeVex
{

    public class ExplosiveObj : ActorBase
    {
        /// <summary>
        /// Set only by EnterCall; until then collisions do not hurt the object.
        /// </summary>
        private bool isRoll;

        private bool isHeroEnter;
        private bool isHeroExit;
        public GameObject damageObj;
        public float range = 3;
        public float explodelay = 1;
        void Awake()
        {
            InitData();
            isRoll = false;
            ResetAttribute(0, AutoMapConfig.GetIns().MonsterLevel, AutoMapConfig.GetIns().GameDifficulty);
            m_lifePercent = 1;
        }

        public override void Dead(Vector3 vp)
        {
            // Death is deferred to a coroutine, so the object stays in the scene for explodelay
            // seconds before exploding.
            StartCoroutine("ShowDamgeRange");
        }

        private IEnumerator ShowDamgeRange()
        {
            // Children pulse to 1.5 and back over 0.6 s and are destroyed at explodelay. They are
            // detached so they no longer follow the body.
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).DOScale(1.5f, 0.3f);
                transform.GetChild(i).DOScale(1f, 0.3f).SetDelay(0.3f);
                Destroy(transform.GetChild(i).gameObject, explodelay);
            }
            transform.DetachChildren();
            GameObject rangeCircle = GameObject.Instantiate(AutoMapConfig.GetIns().floorRange);
            rangeCircle.transform.position = transform.position + new Vector3(0, 0.1f, 0);
            // radio is set to range, so the shown circle matches the OverlapSphere radius used
            // after the wait.
            rangeCircle.GetComponent<CirclePlane>().radio = range;
            yield return new WaitForSeconds(explodelay);
            Destroy(rangeCircle);
            // The mask comes from this object's own layer. The loop keeps the four listed layers
            // and skips this object, which a Map_dynamic mask would otherwise include.
            Collider[] colliders = Physics.OverlapSphere(transform.position, range, GetLayerMask());
            foreach (Collider obj in colliders)
            {
                if (obj.gameObject.layer == LayerMask.NameToLayer("Hero") || obj.gameObject.layer == LayerMask.NameToLayer("Monster") || obj.gameObject.layer == LayerMask.NameToLayer("FlyMonster") || obj.gameObject.layer == LayerMask.NameToLayer("Map_dynamic"))
                {
                    if (obj.gameObject != gameObject)
                    {
                        CreatDamage(obj.gameObject);
                    }
                }
            }
            AutoGameControl.GetIns().uigame.enterBar.RemoveEnterObject(gameObject);

            // Requires deadAnim and a CapsuleCollider; the effect appears at half height and lasts
            // 2 s.
            GameObject eff = Instantiate(deadAnim);
            Vector3 pos = transform.position;
            pos.y += GetComponent<CapsuleCollider>().height / 2;
            eff.transform.position = pos;
            Destroy(eff, 2f);
            Destroy(gameObject);
        }

        public void CreatDamage(GameObject beattacker)
        {
            AttackData adata = new AttackData();
            adata.attacker = gameObject;
            adata.beAttacker = beattacker;
            adata.attackLayer = gameObject.layer;
            adata.attackPos = transform.position;
            // Hero example: Hp 800 and Defence 40 give 800 * 0.5 + 40 = 440 damage, with no crit.
            if (beattacker.GetComponent<Hero>() != null)
            {
                adata.damageValue = beattacker.GetComponent<Hero>().GetActorAttribute(AttType.Hp) * 0.5f + beattacker.GetComponent<Hero>().GetActorAttribute(AttType.Defence);
                adata.damageRate = 1f;
                adata.cri = 0;
                adata.cridmg = 0;
            }
            else
            {
                // Non-heroes take Attack, AttackRate, Crit and CritDmg from this object's
                // attributes.
                adata.damageValue = GetActorAttribute(AttType.Attack);
                adata.damageRate = GetActorAttribute(AttType.AttackRate);
                adata.cri = GetActorAttribute(AttType.Crit);
                adata.cridmg = GetActorAttribute(AttType.CritDmg);
            }
            adata.range = 0;
            adata.attackVector = beattacker.transform.position - transform.position;
            adata.damageObj = damageObj.GetComponent<DamageBase>();
            DamageManager.GetIns().AddDamage(adata);
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void EnterCall()
        {
            // The direction points from the hero to the object. LookAt faces that way, then Rotate
            // turns the body 90 degrees about its forward axis before constraints are freed and a
            // velocity of 3 is added.
            Vector3 dir = transform.position - AutoGameControl.GetIns().currectHero.transform.position;
            dir.Normalize();
            transform.LookAt(transform.position + dir);
            transform.Rotate(0, 0, 90);
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
            GetComponent<Rigidbody>().AddForce(dir * 3, ForceMode.VelocityChange);
            isRoll = true;
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (isRoll)
            {
                if (collision.collider.gameObject.layer != LayerMask.NameToLayer("Map_floor"))
                {
                    // Each contact with anything but the floor deals a flat 10 through BeAttack,
                    // so repeated bumps can bring about Dead.
                    DamageData dmg = new DamageData();
                    dmg.damagevalue = 10;
                    dmg.damageRate = 1;
                    dmg.isCrit = false;
                    dmg.damageVector = new Vector3();
                    BeAttack(dmg);
                }
            }
        }

        public override void ResetAttribute(int index, int level, int defficult)
        {
            base.ResetAttribute(index, level, defficult);
            Dictionary<AttType, float> monsterAttr = ActorAttributeConfig.GetIns().GetMonsterAttr(index, level, defficult);
            // lifeBase and defense are fixed to 1 and 0 whatever the monster row holds.
            lifeBase = 1;
            defense = 0;
            // Example: Hp 200 and Defence 15 give an Attack of 200 + 15 + 1 = 216.
            float atk = monsterAttr[AttType.Hp] + monsterAttr[AttType.Defence] + 1;
            SetActorBaseAttribute(AttType.Hp, monsterAttr[AttType.Hp]);
            SetActorBaseAttribute(AttType.Defence, monsterAttr[AttType.Defence]);
            SetActorBaseAttribute(AttType.Attack, atk);
            // m_attribute is rebuilt as a copy of every base attribute, discarding earlier values.
            m_attribute.Clear();
            foreach (var item in m_baseattribute)
            {
                if (m_attribute.ContainsKey(item.Key))
                {
                    m_attribute[item.Key] = item.Value;
                }
                else
                {
                    m_attribute.Add(item.Key, item.Value);
                }
            }
        }

        /// <summary>
        /// Heroes target Monster, Map_dynamic and FlyMonster; monsters target Hero and Map_dynamic;
        /// Map_dynamic targets all four layers. Any other layer yields 0, so OverlapSphere finds
        /// nothing.
        /// </summary>
        public int GetLayerMask()
        {
            int layerMask = 0;
            if (gameObject.layer == LayerMask.NameToLayer("Hero") || gameObject.layer == LayerMask.NameToLayer("Vir_hero"))
            {
                layerMask |= 1 << LayerMask.NameToLayer("Monster");
                layerMask |= 1 << LayerMask.NameToLayer("Map_dynamic");
                layerMask |= 1 << LayerMask.NameToLayer("FlyMonster");
            }
            else if (gameObject.layer == LayerMask.NameToLayer("Monster") || gameObject.layer == LayerMask.NameToLayer("FlyMonster"))
            {
                layerMask |= 1 << LayerMask.NameToLayer("Hero");
                layerMask |= 1 << LayerMask.NameToLayer("Map_dynamic");
            }
            else if (gameObject.layer == LayerMask.NameToLayer("Map_dynamic"))
            {
                layerMask |= 1 << LayerMask.NameToLayer("Monster");
                layerMask |= 1 << LayerMask.NameToLayer("Hero");
                layerMask |= 1 << LayerMask.NameToLayer("FlyMonster");
                layerMask |= 1 << LayerMask.NameToLayer("Map_dynamic");

            }
            return layerMask;
        }
    }
}
