using System.Collections.Generic;
using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// Base of every actor that has attributes and life (Hero, Monster, Shield, BreakCube,
    /// ExplosiveObj, HeroShield). Attributes live in two maps: m_baseattribute (from the prefab's
    /// base values, then overwritten by the configs in ResetAttribute) and m_attribute (the live
    /// values). Timed buffs are applied on top of m_attribute when an attribute is read. Life is kept
    /// as a fraction of max Hp in m_lifePercent.
    /// </summary>
    public class ActorBase : MonoBehaviour
    {
        /// <summary>
        /// Name key of the actor (hero id in ActorConfig, boss name on the boss bar).
        /// </summary>
        public string actorID;
        /// <summary>
        /// Effect spawned when the actor dies.
        /// </summary>
        public GameObject deadAnim;
        /// <summary>
        /// Weight of a monster when spawn counts are summed.
        /// </summary>
        public int monsterWeight = 1;

        // Base values of the prefab, copied into m_baseattribute by InitData. Configs overwrite Hp,
        // Defence and Attack later (ResetAttribute).
        public float lifeBase = 100;
        public float attackBase = 10;
        public float defense = 0;
        public float moveSpeed = 3;
        public float attackRate = 1;
        public float attackSpeed = 1;
        public float crit = 0;
        public float critDmg = 0.5f;
        public float dodge = 0;

        [HideInInspector]
        public float m_lifePercent = 1.0f;
        [HideInInspector]
        public bool isDead = false;
        [HideInInspector]
        public bool isboss = false;
        [HideInInspector]
        public bool isSummon = false;

        protected Animator m_animator;
        protected Dictionary<AttType, float> m_attribute;
        protected Dictionary<AttType, float> m_baseattribute;
        /// <summary>
        /// Invulnerability counter: SetWudiAdd and SetWudiDec must stay paired; above 0 blocks damage.
        /// </summary>
        protected int m_actorwudi = 0;
        protected int m_baseLayer = 0;
        protected int m_level = 0;

        private List<ActorBuff> m_buffList;
        private Dictionary<ActorBuff, GameObject> m_buffEffects;

        /// <summary>
        /// Layer the actor had when its data was built; Hero switches back to it after Vir_hero.
        /// </summary>
        public int BaseLayer
        {
            get { return m_baseLayer; }
        }

        /// <summary>
        /// Subclasses that declare their own Awake (Hero, ExplosiveObj) call InitData themselves.
        /// </summary>
        void Awake()
        {
            if (m_attribute == null)
            {
                InitData();
            }
        }

        /// <summary>
        /// Subclasses with their own Update (Hero) call UpdateActorBuff themselves.
        /// </summary>
        void Update()
        {
            UpdateActorBuff();
        }

        /// <summary>
        /// Builds the base and live attribute maps from the prefab's base values, and caches the
        /// animator and the layer.
        /// </summary>
        public virtual void InitData()
        {
            if (m_animator == null)
            {
                m_animator = GetComponent<Animator>();
                if (m_animator == null)
                {
                    m_animator = GetComponentInChildren<Animator>();
                }
            }
            m_baseLayer = gameObject.layer;
            m_baseattribute = new Dictionary<AttType, float>();
            m_baseattribute[AttType.Hp] = lifeBase;
            m_baseattribute[AttType.Attack] = attackBase;
            m_baseattribute[AttType.Defence] = defense;
            m_baseattribute[AttType.MoveSpeed] = moveSpeed;
            m_baseattribute[AttType.AttackRate] = attackRate;
            m_baseattribute[AttType.AttackSpeed] = attackSpeed;
            m_baseattribute[AttType.Crit] = crit;
            m_baseattribute[AttType.CritDmg] = critDmg;
            m_baseattribute[AttType.Dodge] = dodge;
            m_attribute = new Dictionary<AttType, float>(m_baseattribute);
            if (m_buffList == null)
            {
                m_buffList = new List<ActorBuff>();
                m_buffEffects = new Dictionary<ActorBuff, GameObject>();
            }
        }

        void EnsureData()
        {
            if (m_attribute == null || m_baseattribute == null)
            {
                InitData();
            }
        }

        #region attributes
        /// <summary>
        /// Live value of an attribute with the active buffs applied (Mul multiplies, any other
        /// AddType adds). isBase returns the base value instead. Missing attributes read 0.
        /// </summary>
        public float GetActorAttribute(AttType type, bool isBase = false)
        {
            EnsureData();
            float value;
            if (isBase)
            {
                m_baseattribute.TryGetValue(type, out value);
                return value;
            }
            m_attribute.TryGetValue(type, out value);
            for (int i = 0; i < m_buffList.Count; i++)
            {
                ActorBuff buff = m_buffList[i];
                if (buff.atttype != type)
                {
                    continue;
                }
                if (buff.addtype == AddType.Mul)
                {
                    value *= buff.value;
                }
                else
                {
                    value += buff.value;
                }
            }
            return value;
        }

        /// <summary>
        /// Sets a live attribute directly (shields get their Hp and Defence this way).
        /// </summary>
        public void SetActorAttribute(AttType type, float value)
        {
            EnsureData();
            m_attribute[type] = value;
        }

        /// <summary>
        /// Sets a base attribute; the live map is rebuilt from the base map by ResetAttribute.
        /// </summary>
        public void SetActorBaseAttribute(AttType type, float value)
        {
            EnsureData();
            m_baseattribute[type] = value;
        }

        /// <summary>
        /// Stores the level and rebuilds the live attributes from the base set. Hero, Monster and
        /// ExplosiveObj replace this with their config lookups.
        /// </summary>
        public virtual void ResetAttribute(int index, int level, int defficult)
        {
            EnsureData();
            m_level = level;
            m_attribute.Clear();
            foreach (KeyValuePair<AttType, float> kvp in m_baseattribute)
            {
                m_attribute[kvp.Key] = kvp.Value;
            }
        }
        #endregion

        #region buffs
        /// <summary>
        /// Adds a timed buff (buffTime seconds, counted down by UpdateActorBuff). The same buff
        /// object is held only once, so its owner can refresh or end it by changing buffTime. Its
        /// effect prefab, if any, is shown on the actor while the buff lasts.
        /// </summary>
        public void AddActorBuff(ActorBuff buff)
        {
            EnsureData();
            if (buff == null || m_buffList.Contains(buff))
            {
                return;
            }
            m_buffList.Add(buff);
            if (buff.effect != null)
            {
                GameObject eff = Instantiate(buff.effect, transform);
                eff.transform.localPosition = Vector3.zero;
                eff.transform.localRotation = Quaternion.identity;
                m_buffEffects[buff] = eff;
            }
        }

        /// <summary>
        /// Receiver of FrictionCube's "AddMoveBuff" message.
        /// </summary>
        public void AddMoveBuff(ActorBuff buff)
        {
            AddActorBuff(buff);
        }

        /// <summary>
        /// Counts every buff down by the frame time and removes the ones that ran out.
        /// </summary>
        public void UpdateActorBuff()
        {
            if (m_buffList == null)
            {
                return;
            }
            int i = 0;
            while (i < m_buffList.Count)
            {
                ActorBuff buff = m_buffList[i];
                buff.buffTime -= Time.deltaTime;
                if (buff.buffTime <= 0)
                {
                    RemoveBuffAt(i);
                }
                else
                {
                    i++;
                }
            }
        }

        public void RemoveAllBuff()
        {
            if (m_buffList == null)
            {
                return;
            }
            while (m_buffList.Count > 0)
            {
                RemoveBuffAt(m_buffList.Count - 1);
            }
        }

        /// <summary>
        /// Removes the buffs that lower their attribute: a multiplier below 1 or a negative bonus.
        /// </summary>
        public void RemoveAllDebuff()
        {
            if (m_buffList == null)
            {
                return;
            }
            int i = 0;
            while (i < m_buffList.Count)
            {
                ActorBuff buff = m_buffList[i];
                bool isdebuff = buff.addtype == AddType.Mul ? buff.value < 1 : buff.value < 0;
                if (isdebuff)
                {
                    RemoveBuffAt(i);
                }
                else
                {
                    i++;
                }
            }
        }

        void RemoveBuffAt(int index)
        {
            ActorBuff buff = m_buffList[index];
            m_buffList.RemoveAt(index);
            GameObject eff;
            if (m_buffEffects.TryGetValue(buff, out eff))
            {
                m_buffEffects.Remove(buff);
                if (eff != null)
                {
                    Destroy(eff);
                }
            }
        }
        #endregion

        #region invulnerability
        public void SetWudiAdd()
        {
            m_actorwudi++;
        }

        public void SetWudiDec()
        {
            m_actorwudi--;
            if (m_actorwudi < 0)
            {
                m_actorwudi = 0;
            }
        }
        #endregion

        #region damage and death
        /// <summary>
        /// Default hit handling (monsters, cubes, hero shields): dodge and defence through
        /// CalDamage, blocked while invulnerable (heals still pass), life kept as a fraction of max
        /// Hp, damage text and life bar (the boss bar for the boss), then Dead once at zero.
        /// </summary>
        public virtual void BeAttack(DamageData damage)
        {
            if (isDead)
            {
                return;
            }
            damage.CalDamage(GetActorAttribute(AttType.Defence), GetActorAttribute(AttType.Dodge));
            if (m_actorwudi > 0 && damage.calDamageValue > 0)
            {
                return;
            }
            float maxlife = GetActorAttribute(AttType.Hp);
            float lastpercent = m_lifePercent;
            float life = m_lifePercent * maxlife - damage.calDamageValue;
            if (life > maxlife)
            {
                life = maxlife;
            }
            m_lifePercent = maxlife > 0 ? life / maxlife : 0;
            if (m_lifePercent < 0)
            {
                m_lifePercent = 0;
            }

            UIGamePlay uigame = AutoGameControl.GetIns() != null ? AutoGameControl.GetIns().uigame : null;
            if (uigame != null)
            {
                uigame.ShowDamageText(gameObject, damage);
                if (isboss && uigame.bosslifeBar != null && uigame.bosslifeBar.m_boss == gameObject)
                {
                    uigame.bosslifeBar.SetLiftBar(false);
                }
                else
                {
                    uigame.ShowMonsterLifeBar(gameObject, lastpercent, m_lifePercent);
                }
            }

            if (m_lifePercent <= 0)
            {
                isDead = true;
                Dead(damage.damageVector);
            }
            else
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    transform.GetChild(i).gameObject.SendMessage("PlayBeAttack", SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        /// <summary>
        /// Default death: the dead effect at the actor, then the actor is removed. vp is the
        /// direction of the killing hit.
        /// </summary>
        public virtual void Dead(Vector3 vp)
        {
            isDead = true;
            if (deadAnim != null)
            {
                GameObject eff = Instantiate(deadAnim, transform.position, transform.rotation);
                Destroy(eff, 2f);
            }
            Destroy(gameObject);
        }
        #endregion

        #region movement
        /// <summary>
        /// Moves by the input scaled with MoveSpeed through the rigidbody (Hero replaces this).
        /// </summary>
        public virtual void Move(Vector3 move, float delta)
        {
            if (isDead)
            {
                return;
            }
            Vector3 v = move * GetActorAttribute(AttType.MoveSpeed);
            Rigidbody rb = GetComponent<Rigidbody>();
            if (rb != null)
            {
                rb.velocity = v;
            }
            else
            {
                transform.position += v * delta;
            }
        }

        /// <summary>
        /// Faces the given direction on the ground plane.
        /// </summary>
        public virtual void Turn(Vector3 actordir)
        {
            actordir.y = 0;
            if (actordir.magnitude < 0.0001f)
            {
                return;
            }
            transform.rotation = Quaternion.LookRotation(actordir);
        }

        /// <summary>
        /// Feeds the move speed to the animator's "moveSpeed" parameter.
        /// </summary>
        public void SetMoveAnim(float speed)
        {
            if (m_animator == null)
            {
                m_animator = GetComponent<Animator>();
            }
            if (m_animator != null)
            {
                m_animator.SetFloat("moveSpeed", speed);
            }
        }
        #endregion
    }
}
