/*
 * A monster actor whose attacks are fired by animation events. Most handlers read the event's
 * intParameter as a slot index into the parallel arrays attack, attackPoint, attackPower,
 * shootTime and shootSpeed, and spawn that slot's prefab. They then copy the monster's Attack,
 * AttackRate, Crit and CritDmg attributes into the spawned AttackBase or BulletGroup. Projectiles
 * carrying an OrbitBase are launched toward the AIbase target with the slot's speed and time,
 * while visual effects come from the separate attackEffect and attackEffectPoint arrays. Every
 * handler returns at once when isDead is set. Dead hands out rewards, strips navigation, collision
 * and AI, and plays a death animation, while ResetAttribute reloads stats from config.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;


namespace AlbeVex
{
	public class Monster : ActorBase {
		public float[] shootTime;		//shoottime
		public float[] 	shootSpeed;		//shootspeed
		public float[]  attackPower;	//attackpara
		public Transform[] attackPoint;	//attackpoint
		public Transform[] attackEffectPoint;	//shooteffect
		public GameObject[] attack; 	//attackprefab
		public GameObject[] attackEffect;
		/// <summary>
		/// Holds the most recent bullet group spawned by either bullet-group handler; each new
		/// spawn replaces the reference.
		/// </summary>
		GameObject bulletGroup = null;

	// Use this for initialization
	void Start () {
		bulletGroup = null;
		m_lifePercent = 1.0f; 
		m_animator = GetComponent<Animator>();
		// Movement speed is taken from the MoveSpeed attribute once at start, so later changes to
		// that attribute do not reach the agent through this code.
		if(GetComponent<UnityEngine.AI.NavMeshAgent>() != null)
		{
			GetComponent<UnityEngine.AI.NavMeshAgent>().speed = GetActorAttribute(AttType.MoveSpeed);
		}
	}

	/// <summary>
	/// Fires one projectile from every attack point at once, using index i into each parallel
	/// array, so attack, attackPower, shootTime and shootSpeed need at least as many entries as
	/// attackPoint. It also needs an AIbase with a target on this object.
	/// </summary>
	void Attack(AnimationEvent animEvent)
	{
		if (isDead)
		{
			return;
		}
		for (int i = 0; i < attackPoint.Length; i++)
		{
			GameObject tempobj =GameObject.Instantiate(attack[i], attackPoint[i].position , new Quaternion());
			tempobj.GetComponent<AttackBase>().shooter = gameObject;
			tempobj.GetComponent<AttackBase>().shooterLayer = gameObject.layer;
			tempobj.GetComponent<AttackBase>().shooterDamage = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.Attack);
			// The damage rate is the monster's AttackRate times the slot's power, for example 1.2
			// × 1.5 gives 1.8.
			tempobj.GetComponent<AttackBase>().damageRate = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.AttackRate) * attackPower[i];
			tempobj.GetComponent<AttackBase>().cri = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.Crit);
			tempobj.GetComponent<AttackBase>().cridmg = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.CritDmg);
			tempobj.layer = LayerMask.NameToLayer("Bullet_Monstor");
			float time = shootTime[i];
            if(tempobj.GetComponent<OrbitBase>() != null)
            {
                // Launch direction is the attack point's negative local x axis, not a direction
                // toward the target; the target transform is still handed to the orbit.
                tempobj.GetComponent<OrbitBase>().StartMove(GetComponent<AIbase>().target.transform , attackPoint[i].position , -attackPoint[i].right , shootSpeed[i] , time , true);
            }
        }
	}

        public void AimAttack(AnimationEvent animEvent)
        {
            if (isDead)
            {
                return;
            }
            int index = animEvent.intParameter;
            // The shot count is the event's float parameter truncated toward zero, so 2.9 gives 2,
            // and 0 is raised to 1 so the event always fires at least one shot.
            int count = (int)animEvent.floatParameter;
            if(count == 0)
            {
                count = 1;
            }
            if (index >= 0 && index < attackPoint.Length)
            {
                for(int i = 0; i < count ; i++)
                {
                    // Aims from the attack point at a spot 0.8 units above the target's position.
                    Vector3 shootDir = GetComponent<AIbase>().target.transform.position - attackPoint[index].position + new Vector3(0, 0.8f, 0);
                    // Spreads the shots in a fan 10 degrees apart, centred on the aim direction:
                    // count 3 gives yaws 10, 0 and -10, and count 2 gives 5 and -5.
                    float angle = (count - 1) * 5;
                    angle -= 10 * i;
                    shootDir = Quaternion.Euler(0, angle , 0) * shootDir;
                    GameObject tempobj = GameObject.Instantiate(attack[index], attackPoint[index].position, new Quaternion());
                    tempobj.GetComponent<AttackBase>().shooter = gameObject;
                    tempobj.GetComponent<AttackBase>().shooterLayer = gameObject.layer;
                    tempobj.GetComponent<AttackBase>().shooterDamage = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.Attack);
                    tempobj.GetComponent<AttackBase>().damageRate = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.AttackRate) * attackPower[index];
                    tempobj.GetComponent<AttackBase>().cri = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.Crit);
                    tempobj.GetComponent<AttackBase>().cridmg = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.CritDmg);
                    tempobj.layer = LayerMask.NameToLayer("Bullet_Monstor");
                    if (tempobj.GetComponent<OrbitBase>() != null)
                    {
                        float time = shootTime[index];
                        tempobj.GetComponent<OrbitBase>().StartMove(GetComponent<AIbase>().target.transform, attackPoint[index].position, shootDir, shootSpeed[index], time, true);
                    }
                }
                
            }

        }

    public void LoadAttack(AnimationEvent animEvent)
    {
        if (isDead)
        {
            return;
        }
		// Spawns the attack directly above the target at a height set by the event's float
		// parameter instead of at the attack point.
		float height = animEvent.floatParameter;
		int index = animEvent.intParameter;
		if(index >= 0 && index < attackPoint.Length)
		{
			Vector3 vp = -attackPoint[index].right;
			Vector3 searchpos = GetComponent<AIbase>().target.transform.position + new Vector3(0 , height , 0);
			GameObject tempobj = GameObject.Instantiate(attack[index] , searchpos, new Quaternion());
			tempobj.GetComponent<AttackBase>().shooter = gameObject;
			tempobj.GetComponent<AttackBase>().shooterLayer = gameObject.layer;
			tempobj.GetComponent<AttackBase>().shooterDamage = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.Attack);
			tempobj.GetComponent<AttackBase>().damageRate = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.AttackRate) * attackPower[index];
			tempobj.GetComponent<AttackBase>().cri = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.Crit);
			tempobj.GetComponent<AttackBase>().cridmg = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.CritDmg);
		
			float time = shootTime[index];
			// Moving the look point to the monster's x and z while keeping the spawn height makes
			// LookAt turn the spawned object horizontally toward the monster.
			searchpos.x = transform.position.x;
			searchpos.z = transform.position.z;
			tempobj.transform.LookAt(searchpos);
			// This attack is not launched along an orbit; it simply lives for the slot's shootTime
			// seconds.
			GameObject.Destroy(tempobj , time);
		}
    }

    public void ShapeAttack(AnimationEvent animEvent)
    {
        if (isDead)
        {
            return;
        }
        // The event's float parameter is a yaw offset in degrees applied to the attack point's
        // negative local x axis, giving one projectile per event.
        float angle = animEvent.floatParameter;
        int index = animEvent.intParameter;
        if (index >= 0 && index < attackPoint.Length)
        {
            Vector3 vp = -attackPoint[index].right;
                vp = Quaternion.Euler(0 , angle , 0) * vp;
                GameObject tempobj = GameObject.Instantiate(attack[index], attackPoint[index].position, new Quaternion());
                tempobj.GetComponent<AttackBase>().shooter = gameObject;
                tempobj.GetComponent<AttackBase>().shooterLayer = gameObject.layer;
                tempobj.GetComponent<AttackBase>().shooterDamage = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.Attack);
                tempobj.GetComponent<AttackBase>().damageRate = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.AttackRate) * attackPower[index];
                tempobj.GetComponent<AttackBase>().cri = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.Crit);
                tempobj.GetComponent<AttackBase>().cridmg = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.CritDmg);
                if (tempobj.GetComponent<OrbitBase>() != null)
                {
                    float time = shootTime[index];
                    tempobj.GetComponent<OrbitBase>().StartMove(GetComponent<AIbase>().target.transform, attackPoint[index].position, vp, shootSpeed[index], time, true);
                }
            
        }
    }

    /// <summary>
    /// Uses the same 10-degree fan as AimAttack, but the fan is centred on the attack point's
    /// negative local x axis rather than on the target.
    /// </summary>
    public void Attack1(AnimationEvent animEvent)
		{
			if (isDead)
			{
				return;
			}
			int index = animEvent.intParameter;
		int count = (int)animEvent.floatParameter;
		if(count == 0)
		{
			count = 1;
		}
			if (index >= 0 && index < attackPoint.Length)
			{
				for(int i = 0; i < count ; i++)
				{
				Vector3 shootDir = new Vector3();
				float angle = (count - 1) * 5;
				angle -= 10 * i;
				shootDir = Quaternion.Euler(0, angle , 0) * -attackPoint[index].right;
				GameObject tempobj = GameObject.Instantiate(attack[index], attackPoint[index].position, new Quaternion());
					tempobj.GetComponent<AttackBase>().shooter = gameObject;
					tempobj.GetComponent<AttackBase>().shooterLayer = gameObject.layer;
					tempobj.GetComponent<AttackBase>().shooterDamage = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.Attack);
					tempobj.GetComponent<AttackBase>().damageRate = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.AttackRate) * attackPower[index];
					tempobj.GetComponent<AttackBase>().cri = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.Crit);
					tempobj.GetComponent<AttackBase>().cridmg = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.CritDmg);
					tempobj.layer = LayerMask.NameToLayer("Bullet_Monstor");
					if (tempobj.GetComponent<OrbitBase>() != null)
					{
						float time = shootTime[index];
						tempobj.GetComponent<OrbitBase>().StartMove(GetComponent<AIbase>().target.transform, attackPoint[index].position, shootDir, shootSpeed[index], time , true);
					}
				}
				
			}
		}


		/// <summary>
		/// The index is used without a range check here, so the event must carry a valid slot for
		/// attackPoint and attack. The float parameter is passed unchanged to InitBulletGroup as
		/// radio.
		/// </summary>
		void AimingLoadBulletGroup(AnimationEvent animEvent)
		{
			if (isDead)
			{
				return;
			}
			float radio = animEvent.floatParameter;
			int index = animEvent.intParameter;
			// The group is spawned already facing a spot 0.8 units above the target, and the same
			// vector is its launch direction.
			Vector3 vp = GetComponent<AIbase>().target.transform.position - attackPoint[index].position +new Vector3(0,0.8f,0);
			GameObject tempobj = GameObject.Instantiate(attack[index], attackPoint[index].position, Quaternion.LookRotation(vp));
			bulletGroup = tempobj;
			bulletGroup.GetComponent<BulletGroup>().shooter = gameObject;
			bulletGroup.GetComponent<BulletGroup>().shooterLayer = gameObject.layer;
			bulletGroup.GetComponent<BulletGroup>().shooterDamage = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.Attack);
			bulletGroup.GetComponent<BulletGroup>().damageRate = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.AttackRate) * attackPower[index];
			bulletGroup.GetComponent<BulletGroup>().cri = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.Crit);
			bulletGroup.GetComponent<BulletGroup>().cridmg = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.CritDmg);
			bulletGroup.GetComponent<BulletGroup>().bulletLayer = LayerMask.NameToLayer("Bullet_Monstor");
			float time = shootTime[index];
			
			bulletGroup.GetComponent<BulletGroup>().InitBulletGroup(GetComponent<AIbase>().target.transform , bulletGroup.transform.position , vp , shootSpeed[index] , time , radio, true );
		}

		public void LoadBulletGroup(AnimationEvent animEvent)
		{
			if (isDead)
			{
				return;
			}
			float radio = animEvent.floatParameter;
			int index = animEvent.intParameter;
			// Dropping the vertical component keeps the group's launch direction and spawn
			// rotation level with the ground.
			Vector3 vp =  -attackPoint[index].right;
			vp.y = 0;
			GameObject tempobj = GameObject.Instantiate(attack[index], attackPoint[index].position, Quaternion.LookRotation(vp));
			bulletGroup = tempobj;
			bulletGroup.GetComponent<BulletGroup>().shooter = gameObject;
			bulletGroup.GetComponent<BulletGroup>().shooterLayer = gameObject.layer;
			bulletGroup.GetComponent<BulletGroup>().shooterDamage = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.Attack);
			bulletGroup.GetComponent<BulletGroup>().damageRate = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.AttackRate) * attackPower[index];
			bulletGroup.GetComponent<BulletGroup>().cri = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.Crit);
			bulletGroup.GetComponent<BulletGroup>().cridmg = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.CritDmg);
			bulletGroup.GetComponent<BulletGroup>().bulletLayer = LayerMask.NameToLayer("Bullet_Monstor");
			float time = shootTime[index];
			
			bulletGroup.GetComponent<BulletGroup>().InitBulletGroup(GetComponent<AIbase>().target.transform , bulletGroup.transform.position , vp , shootSpeed[index] , time , radio , true);
		}

        /// <summary>
        /// Ends any previous slash first, then attaches the new one to the attack point with a zero
        /// local offset and rotation, so it follows the point as the animation moves. The event's
        /// float parameter is its lifetime in seconds.
        /// </summary>
        void SlashAttackStart(AnimationEvent animEvent)
        {
            if (isDead)
            {
                return;
            }
            SlashAttackEnd(animEvent);
            int index = animEvent.intParameter;
            float time = animEvent.floatParameter;
            if (index >= 0 && index < attackPoint.Length)
            {
                GameObject obj = Instantiate(attack[index]);
                obj.GetComponent<AttackBase>().shooter = gameObject;
                obj.GetComponent<AttackBase>().shooterLayer = gameObject.layer;
                obj.GetComponent<AttackBase>().shooterDamage = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.Attack);
                obj.GetComponent<AttackBase>().damageRate = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.AttackRate) * attackPower[index];
                obj.GetComponent<AttackBase>().cri = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.Crit);
                obj.GetComponent<AttackBase>().cridmg = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.CritDmg);
                obj.layer = LayerMask.NameToLayer("Slash_Monster");
                obj.transform.parent = attackPoint[index];
                obj.transform.localPosition = new Vector3();
                obj.transform.localEulerAngles = new Vector3();
                Destroy(obj, time);
            }

        }

        /// <summary>
        /// Spawns the slot's prefab on the centre of the whole-unit grid cell under the attack
        /// point. It gets no damage data from this method.
        /// </summary>
        void LoadFloorFire(AnimationEvent animEvent)
        {
            if (isDead)
            {
                return;
            }

            int index = animEvent.intParameter;
            if (index >= 0 && index < attackPoint.Length)
            {
                GameObject obj = Instantiate(attack[index]);
                Vector3 vp = attackPoint[index].position;
                // FloorToInt rounds down before adding 0.5, so 3.7 becomes 3.5 and -1.2 becomes
                // -1.5.
                vp.x =  Mathf.FloorToInt(vp.x)+ 0.5f;
                vp.z = Mathf.FloorToInt(vp.z) + 0.5f;
                obj.transform.position = vp;
                obj.transform.rotation = new Quaternion();
            }
        }

        void SlashAttackEnd(AnimationEvent animEvent)
        {
            if (isDead)
            {
                return;
            }

        }

        /// <summary>
        /// Spawns every non-null effect at once, each parented to the effect point with the same
        /// index, and removes each after 4 seconds. Null slots are skipped, but any filled slot
        /// needs a matching attackEffectPoint.
        /// </summary>
        void AttackEffect(AnimationEvent animEvent)
		{
			if (isDead)
			{
				return;
			}
			for (int i = 0; i < attackEffect.Length; i++)
			{
			if(attackEffect[i] != null)
			{
			GameObject tempobj =GameObject.Instantiate(attackEffect[i]);
			tempobj.transform.parent = attackEffectPoint[i];
			tempobj.transform.localPosition = new Vector3();
			tempobj.transform.localEulerAngles = new Vector3();
			Destroy(tempobj , 4.0f);
			}
			
			}
	}

        /// <summary>
        /// The index is checked only against attackEffect, yet attackEffectPoint and attackPoint
        /// are read at the same index, so all three arrays must cover it.
        /// </summary>
        public void AttackEffect1(AnimationEvent animEvent)
        {
            if (isDead)
            {
                return;
            }
            int index = animEvent.intParameter;
            if (index >= 0 && index < attackEffect.Length)
            {
                if (attackEffect[index] != null)
                {
                    GameObject effectobj = Instantiate(attackEffect[index]);
                    effectobj.transform.position = attackEffectPoint[index].position;
                    // The effect is left unparented and faces the attack point's negative local x
                    // axis flattened to the horizontal, so it stays where it spawned.
                    Vector3 rotation = -attackPoint[index].right;
                    rotation.y = 0;
                    effectobj.transform.rotation = Quaternion.LookRotation(rotation);
                    Destroy(effectobj, 4.0f);
                }

            }
        }

        public void AttackEffect2(AnimationEvent animEvent)
        {
            if (isDead)
            {
                return;
            }
            int index = animEvent.intParameter;
            if (index >= 0 && index < attackEffect.Length)
            {
                if (attackEffect[index] != null)
                {
                    GameObject effectobj = Instantiate(attackEffect[index]);
                    // Parenting with a zero local pose makes the effect follow the effect point
                    // for its fixed 4-second life.
                    effectobj.transform.SetParent(attackEffectPoint[index]);
                    effectobj.transform.localPosition = new Vector3();
                    effectobj.transform.localRotation = new Quaternion();
                    Destroy(effectobj, 4.0f);
                }

            }
        }

        void AttackEffect3(AnimationEvent animEvent)
        {
            if (isDead)
            {
                return;
            }
            // Same as AttackEffect2, except that the lifetime in seconds comes from the event's
            // float parameter.
            float time = animEvent.floatParameter;
            int index = animEvent.intParameter;
            if (index >= 0 && index < attackEffect.Length)
            {
                if (attackEffect[index] != null)
                {
                    GameObject effectobj = Instantiate(attackEffect[index]);
                    effectobj.transform.SetParent(attackEffectPoint[index]);
                    effectobj.transform.localPosition = new Vector3();
                    effectobj.transform.localRotation = new Quaternion();
                    Destroy(effectobj, time);
                }

            }
        }

        public override void Dead(Vector3 vp)
		{
			if(GetComponent<DeadReward>() != null)
			{
				GetComponent<DeadReward>().LoadReward();
				// The first clear of the current level is recorded only for a boss in Level mode,
				// and only when a DeadReward component is present.
				if(isboss && AutoMapConfig.GetIns().GameMode == GameMode.Level)
				{
					GameManager.GetGameManager().SetFirstClearLevel(AutoMapConfig.GetIns().GameSection ,AutoMapConfig.GetIns().GameLevel ,AutoMapConfig.GetIns().GameDifficulty ,1);
				}
			}
            RemoveAllBuff();
            if(isboss)
            {
                // When a boss dies, the camera is told to weight this monster at 3, and the
                // current hero's SetWudiAdd is called.
                AutoGameControl.GetIns().heroCamera.SetTargetWeight(gameObject , 3);
                AutoGameControl.GetIns().currectHero.SetWudiAdd();
            }
			// The velocity is read before the AI and collider are removed, so the final knock-back
			// uses the motion the monster had when it died.
			var velocity = GetComponent<Rigidbody>().velocity;
            if(GetComponent<UnityEngine.AI.NavMeshAgent>() !=null)
            {
                GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped = true;
                // Component destruction in Unity takes effect at the end of the frame, so the
                // agent is stopped first to halt it immediately.
                Destroy(GetComponent<UnityEngine.AI.NavMeshAgent>());
            }
            if(GetComponent<CapsuleCollider>() != null)
            {
                Destroy(GetComponent<CapsuleCollider>());
            }
            if(GetComponent<AIbase>() != null)
            {
                Destroy(GetComponent<AIbase>());
            }
            // The integer overload of Random.Range excludes its maximum, so this picks 0 or 1 and
            // each death animation plays half the time.
            if(Random.Range(0 , 2) == 0)
            {
                GetComponent<Animator>().Play("dead1");
            }
            else
            {
			    GetComponent<Animator>().Play("dead2");
            }

			// The impulse is 500 times the velocity at death, so a velocity of (0, 0, 2) becomes a
			// push of (0, 0, 1000).
			GetComponent<Rigidbody>().AddForce(velocity * 500 , ForceMode.Impulse);
		}

			public override void ResetAttribute(int index, int level , int defficult)
			{
				m_level = level;
				// The config result is indexed directly, so it must contain Hp, Defence and
				// Attack, or the dictionary throws KeyNotFoundException.
				Dictionary< AttType , float> attr = ActorAttributeConfig.GetIns().GetMonsterAttr(index , level , defficult );
				SetActorBaseAttribute( AttType.Hp , attr[AttType.Hp]);
				SetActorBaseAttribute(AttType.Defence , attr[AttType.Defence]);
				SetActorBaseAttribute(AttType.Attack , attr[AttType.Attack]);
				// Rebuilds the current attributes as a copy of the base attributes, so after a
				// reset every current value equals its base value and entries absent from the base
				// are gone.
				m_attribute.Clear();
				foreach(KeyValuePair<AttType, float> pair in m_baseattribute)
				{
					if(m_attribute.ContainsKey(pair.Key))
					{
						m_attribute[pair.Key] = pair.Value;
					}
					else
					{
						m_attribute.Add(pair.Key , pair.Value);
					}
				}
			}
	}

	
}
