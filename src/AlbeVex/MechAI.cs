/*
 * Runs a boss that plays a run of normal attacks and then one skill attack, with three phases
 * chosen by comparing the Monster life percent with stepPercent. GotoNextState counts normal
 * attacks in attackCount; when the count reaches skillAttackCount it is zeroed and the phase's
 * skill plays. A phase rise sets the count straight to skillAttackCount, so the next Follow plays
 * the new phase's skill. Once the boss is past phase 0, Update starts EnergyBallAttack one time;
 * every five seconds it calls Monster.LoadBulletGroup with parameters that depend on the phase.
 * StateTimeCheck plays a skill without touching the count.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

namespace AlbeVex
{
    //boss mecha  曼陀罗花
    public class MechAI : AIbase
    {
        public int skillAttackCount = 3;     //普通攻击3次之后出现一次技能攻击
        public float[] stepPercent;
        public GameObject groundDamageObj;  //脚底持续性伤害
        public float groundDelay = 2;  //脚底持续性伤害投掷间隔
        public float groundlifetime = 5; //脚底伤害持续时间
        private int bossStep = 0;    //boss阶段
        private int attackCount = 0;
        private bool hasGroundDamage = false;
        private bool hasenergyball = false;
        public override void InitData()
        {
            hasenergyball = false;
            hasGroundDamage = false;
            attackCount = 0;
            bossStep = 0;
        }
        public override void GotoNextState(ActorState currectState)
        {
            switch (currectState)
            {
                case ActorState.Null:
                    break;
                case ActorState.Stand:
                    animator.Play("follow");
                    break;
                case ActorState.Follow:
                    // With the default 3, counts 0, 1 and 2 play a normal attack, and the fourth
                    // Follow plays the skill.
                    if (attackCount < skillAttackCount)
                    {
                        if (bossStep == 0)
                        {
                            animator.Play("normalAttack1");
                        }
                        else if (bossStep == 1)
                        {
                            animator.Play("normalAttack2");
                        }
                        else
                        {
                            animator.Play("normalAttack3");
                        }
                        attackCount++;
                    }
                    else
                    {
                        attackCount = 0;
                        if (bossStep == 0)
                        {
                            // Integer Random.Range excludes the upper bound, so this is an even
                            // pick between attack1 and attack4.
                            if (Random.Range(0, 2) == 0)
                            {
                                animator.Play("attack1");
                            }
                            else
                            {
                                animator.Play("attack4");
                            }
                        }
                        else if (bossStep == 1)
                        {
                            animator.Play("attack2");
                        }
                        else
                        {
                            animator.Play("attack3");
                        }
                    }
                    break;
                default:
                    animator.Play("follow");
                    break;
            }
        }
        public override void StateTimeCheck(ActorState currectState)
        {
            switch (currectState)
            {
                case ActorState.Follow:
                    // Phases 0 and 1 both use attack2 here, unlike the phase 0 skill choice in
                    // GotoNextState.
                    if (bossStep <= 1)
                    {
                        animator.Play("attack2");
                    }
                    else
                    {
                        animator.Play("attack3");
                    }
                    break;
            }
        }
       
        private void Update()
        {
            int step = bossStep;
            float lifepercent = GetComponent<Monster>().m_lifePercent;

            for (int i = 0; i < stepPercent.Length; i++)
            {
                // Thresholds are tested in order and the first one the life percent exceeds wins;
                // with {0.5, 0}, a life of 0.3 gives phase 1.
                if (lifepercent > stepPercent[i])
                {
                    step = i;
                    break;
                }
            }
            if (step > bossStep)
            {
                bossStep = step;
                // Started by name, so the string must match the coroutine method's name.
                StartCoroutine("SetBossWudi");
                attackCount = skillAttackCount;
            }
            // Checked every frame, but hasenergyball lets this start only once.
            if (bossStep > 0 && !hasenergyball)
            {
                hasenergyball = true;
                StartCoroutine("EnergyBallAttack");
            }
        }

        IEnumerator SetBossWudi()
        {
            GetComponent<ActorBase>().SetWudiAdd();
            GameObject eff = Instantiate(AutoMapConfig.GetIns().levelupEffect, transform.position, transform.rotation);
            Destroy(eff,2);
            yield return new WaitForSeconds(1);
            GetComponent<ActorBase>().SetWudiDec();
        }
        IEnumerator EnergyBallAttack()
        {
            while (true)
            {
                if (bossStep == 1)
                {
                    AnimationEvent ae = new AnimationEvent();
                    ae.floatParameter = 0.3f;
                    // The phase decides the intParameter sent: 7 in phase 1 and 8 in any later
                    // phase.
                    ae.intParameter = 7;
                    GetComponent<Monster>().LoadBulletGroup(ae);
                }
                else
                {
                    AnimationEvent ae = new AnimationEvent();
                    ae.floatParameter = 0.3f;
                    ae.intParameter = 8;
                    GetComponent<Monster>().LoadBulletGroup(ae);
                }
                    // The loop has no exit, so the volley repeats every five seconds while the
                    // boss object keeps running its coroutines.
                    yield return new WaitForSeconds(5);
            }
        }
        /// <summary>
        /// Drops groundDamageObj under the boss every groundDelay seconds with the boss's attack
        /// stats copied in; with OrbitBase it is started with a zero direction and zero speed, and
        /// otherwise it is destroyed after groundlifetime.
        /// </summary>
        IEnumerator GroundDamageAttack()
        {
            while (true)
            {
                GameObject hazard = Instantiate(groundDamageObj, transform.position+new Vector3(0,0.2f,0), new Quaternion());
                hazard.GetComponent<AttackBase>().shooter = gameObject;
                hazard.GetComponent<AttackBase>().shooterLayer = gameObject.layer;
                hazard.GetComponent<AttackBase>().shooterDamage = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.Attack);
                hazard.GetComponent<AttackBase>().damageRate = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.AttackRate);
                hazard.GetComponent<AttackBase>().cri = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.Crit);
                hazard.GetComponent<AttackBase>().cridmg = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.CritDmg);
                if (hazard.GetComponent<OrbitBase>() != null)
                {
                    hazard.GetComponent<OrbitBase>().StartMove(GetComponent<AIbase>().target.transform, transform.position + new Vector3(0, 0.2f, 0), new Vector3(), 0, groundlifetime);
                }
                else
                {
                    Destroy(hazard, groundlifetime);
                }
                yield return new WaitForSeconds(groundDelay);
            }
        }
    }
}
