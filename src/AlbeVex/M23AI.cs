/*
 * Runs a boss with three phases chosen by comparing the Monster life percent with stepPercent.
 * Each phase rise brackets the boss between SetWudiAdd and SetWudiDec for one second and resets
 * attackCount to skillAttackCount. GotoNextState and StateTimeCheck both play the attack that
 * GetAttack picks from the current phase's three-entry list, then advance the count. The first
 * rise past phase 1 also starts ShowGroundShpe, which from then on spawns ground shapes at the
 * boss's position every shapedelay seconds, each armed with the boss's attack stats.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

namespace AlbeVex
{
    //第三段boss 23
    public class M23AI : AIbase
    {
        /// <summary>
        /// With three-entry lists, the default 3 makes each new phase open with index 0, "normal1".
        /// </summary>
        public int skillAttackCount = 3;
        public GameObject[] groundShapes; //地面出现的图形
        /// <summary>
        /// 地面图形出现的间隔
        /// </summary>
        public float shapedelay = 0.3f;
        /// <summary>
        /// 设定时间
        /// </summary>
        public float groundlifetime = 3;
        /// <summary>
        ///  设定速度
        /// </summary>
        public float groundspeed = 5;
        public float[] stepPercent;
        private int bossStep = 0;    //boss阶段
        private int attackCount = 0;
        private bool hasGround = false;
        /// <summary>
        /// Puts the phase, the attack count and the ground flag back to their start values.
        /// </summary>
        public override void InitData()
        {
            hasGround = false;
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
                    animator.Play(GetAttack()); attackCount++;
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
                    animator.Play(GetAttack()); attackCount++;
                    break;
                default:
                    break;
            }

        }
        private string GetAttack()
        {
            if (bossStep == 0)
            {
                string[] attacks = { "normal1", "23_shuangshou", "attack3" };
                // Entries cycle by remainder: counts 0 to 5 play normal1, 23_shuangshou, attack3,
                // then repeat.
                return attacks[attackCount % attacks.Length];
            }
            else if (bossStep == 1)
            {
                string[] attacks = { "normal1", "23_shuangshou", "lazer" };
                return attacks[attackCount % attacks.Length];
            }
            else
            {
                string[] attacks = { "normal1", "23_shuangshou", "chongjibo" };
                return attacks[attackCount % attacks.Length];
            }

        }
        private void Update()
        {
            int step = bossStep;
            float lifepercent = GetComponent<Monster>().m_lifePercent;

            for (int i = 0; i < stepPercent.Length; i++)
            {
                // With thresholds {0.6, 0.3, 0}, a life of 0.45 fails 0.6, passes 0.3 and gives
                // phase 1.
                if (lifepercent > stepPercent[i])
                {
                    step = i;
                    break;
                }
            }
            // Phases only rise; if the life percent matches no threshold, the phase stays.
            if (step > bossStep)
            {
                bossStep = step;
                StartCoroutine(SetBossWudi());
                attackCount = skillAttackCount;
                // hasGround lets only one ShowGroundShpe loop start.
                if (bossStep > 1 && !hasGround)
                {
                    hasGround = true;
                    StartCoroutine("ShowGroundShpe");
                }
            }
        }

        IEnumerator SetBossWudi()
        {
            GetComponent<ActorBase>().SetWudiAdd();
            GameObject eff = Instantiate(AutoMapConfig.GetIns().levelupEffect, transform.position, transform.rotation);
            Destroy(eff, 2);
            yield return new WaitForSeconds(1);
            GetComponent<ActorBase>().SetWudiDec();
        }
        IEnumerator ShowGroundShpe()
        {
            int index = 0;
            while (true)
            {
                // Wraps through groundShapes in order; the array needs at least one entry.
                if (index >= groundShapes.Length)
                {
                    index = 0;
                }
                // Each shape appears 0.2 units above the boss's position at spawn time.
                GameObject shape = Instantiate(groundShapes[index], transform.position + new Vector3(0, 0.2f, 0), new Quaternion());
                shape.GetComponent<AttackBase>().shooter = gameObject;
                shape.GetComponent<AttackBase>().shooterLayer = gameObject.layer;
                // Attack, rate and crit values are copied at spawn, so later changes to the boss
                // do not reach shapes already placed.
                shape.GetComponent<AttackBase>().shooterDamage = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.Attack);
                shape.GetComponent<AttackBase>().damageRate = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.AttackRate);
                shape.GetComponent<AttackBase>().cri = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.Crit);
                shape.GetComponent<AttackBase>().cridmg = gameObject.GetComponent<ActorBase>().GetActorAttribute(AttType.CritDmg);
                Vector3 dir = new Vector3();
                dir.x = Random.Range(-1f, 1f);
                dir.z = Random.Range(-1f, 1f);
                dir.y = 0;
                // A random horizontal unit direction, passed to OrbitBase.StartMove along with
                // groundspeed and groundlifetime.
                dir.Normalize();
                if (shape.GetComponent<OrbitBase>() != null)
                {
                    shape.GetComponent<OrbitBase>().StartMove(GetComponent<AIbase>().target.transform, transform.position + new Vector3(0, 0.2f, 0), dir, groundspeed, groundlifetime);
                }
                else
                {
                    // Shapes without OrbitBase stay where they spawn and are removed after
                    // groundlifetime seconds.
                    Destroy(shape, groundlifetime);
                }
                index++;
                // With the defaults, a new shape every 0.3 s that lasts 3 s keeps about ten shapes
                // alive at once.
                yield return new WaitForSeconds(shapedelay);
            }
        }
    }
}
