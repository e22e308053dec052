/*
 * Drives a three-phase boss. Update compares the Monster life percent with stepPercent and only
 * ever raises bossStep; each rise starts a one-second SetBossWudi window and rewinds attackCount
 * so the next attack is a phase skill. GotoNextState and StateTimeCheck pick an animation from
 * GetAttack's list for the current phase, indexed by attackCount, and then advance the count. In
 * the last phase, the second list entry also starts SummonMonster, which spawns monsters under a
 * shared parent until its child count reaches SummoMaxNumber. ShowShield and BreakShield share
 * mysheild and canShield, so a broken shield cannot return until ResetShield has waited
 * breakSheildResetTime.
 */
using System.Collections;
using UnityEngine;

namespace AlbeVex
{
    //boss 兰斯洛特
    public class LancelotAI : AIbase
    {
        /// <summary>
        /// attackCount is set to this on each phase rise; with the default 1, phase 1 opens with
        /// "holdshield" and phase 2 with "dropfile", which also starts summoning.
        /// </summary>
        public int skillAttackCount = 1;
        public GameObject[] SummoMonster;  //召唤出来的小怪
        public float SummoMaxNumber = 3;  //召唤小怪的最大个数
        public float SummonDelay = 10;  //召唤小怪的间隔
        public Transform sheidtrans;    //护盾装载点
        public GameObject sheild;   //护盾
        public GameObject sheildModle;  //护盾模型
        public float breakSheildResetTime=10;   //护盾破坏后的重生时间 
        /// <summary>
        /// Life-percent thresholds, one per phase, tested in order by Update; the first one the
        /// life percent exceeds gives the phase index.
        /// </summary>
        public float[] stepPercent;
        private int bossStep = 0;    //boss阶段
        private GameObject mysheild;    //自己的护盾
        private int attackCount = 0;
        private bool canShield = true;
        /// <summary>
        /// Parent object for summons; SummonMonster compares its child count with SummoMaxNumber.
        /// </summary>
        private Transform monsterList;
        public override void InitData()
        {
            // Created at the scene root rather than under the boss, so summons do not move with
            // the boss's transform.
            monsterList = new GameObject().transform;
        }
        public override void GotoNextState(ActorState currectState)
        {
            switch (currectState)
            {
                case ActorState.Null:
                    break;
                case ActorState.Stand:
                    animator.Play("moveround");
                    break;
                case ActorState.Follow:
                    // The count advances after GetAttack has read it, so the next call takes the
                    // next list entry.
                    animator.Play(GetAttack()); attackCount++;
                    break;
                case ActorState.HoldMove:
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
                case ActorState.HoldMove:
                    animator.Play(GetAttack()); attackCount++;
                    break;
                case ActorState.Follow:
                    animator.Play(GetAttack()); attackCount++;
                    break;
            }
        }
        private string GetAttack()
        {
            if (bossStep == 0)
            {
                string[] attacks = { "attack1", "attack2" };
                // Entries cycle by remainder: counts 0, 1, 2, 3 give attack1, attack2, attack1,
                // attack2.
                return attacks[attackCount % attacks.Length];
            }
            else if (bossStep == 1)
            {
                string[] attacks = { "attack5", "holdshield", "attack4" };
                return attacks[attackCount % attacks.Length];
            }
            else
            {
                string[] attacks = { "attack1", "dropfile", "holdstart" };
                // Summoning is tied to the "dropfile" slot, so counts 1, 4, 7 each start another
                // SummonMonster run, which may overlap runs that are still waiting.
                if (attackCount % (attacks.Length) == 1)
                {
                    StartCoroutine(SummonMonster());
                }
                return attacks[attackCount % attacks.Length];
            }

        }
        public override void ShowShield(bool show)
        {
            if (!canShield)
            {
                return;
            }
            if (show)
            {
                if (mysheild == null)
                {
                    // Only one shield exists at a time; a show request while mysheild is set does
                    // nothing.
                    mysheild = Instantiate(sheild);
                    mysheild.transform.SetParent(sheidtrans);
                    mysheild.transform.localPosition = new Vector3();
                    mysheild.transform.localRotation = new Quaternion();
                    mysheild.GetComponent<Shield>().sheildObj = sheildModle;
                    mysheild.GetComponent<Shield>().holder = gameObject;
                    // The shield gets a third of the boss's Hp attribute (900 gives 300) and the
                    // same defence as the boss.
                    mysheild.GetComponent<Shield>().SetActorAttribute(AttType.Hp, GetComponent<ActorBase>().GetActorAttribute(AttType.Hp) / 3);
                    mysheild.GetComponent<Shield>().SetActorAttribute(AttType.Defence, GetComponent<ActorBase>().GetActorAttribute(AttType.Defence));
                }
            }
            else
            {
                if (mysheild != null)
                {
                    Destroy(mysheild);
                    mysheild = null;
                }
            }
        }
        public void BreakShield()
        {
            animator.Play("breakShield");
            // The reference is only dropped here, not destroyed; canShield blocks ShowShield until
            // ResetShield sets it back after breakSheildResetTime seconds.
            mysheild = null;
            canShield = false;
            // Started by name, so the string must match the coroutine's method name.
            StartCoroutine("ResetShield");
        }
        IEnumerator ResetShield()
        {
            yield return new WaitForSeconds(breakSheildResetTime);
            canShield = true;
        }
        private void Update()
        {
            int step = bossStep;
            float lifepercent = GetComponent<Monster>().m_lifePercent;

            for (int i = 0; i < stepPercent.Length; i++)
            {
                // With thresholds {0.7, 0.4, 0}, a life of 0.8 matches index 0, 0.5 matches index
                // 1 and 0.2 matches index 2; if nothing matches, step keeps its old value.
                if (lifepercent > stepPercent[i])
                {
                    step = i;
                    break;
                }
            }
            // Only upward changes apply, so a rising life percent never returns the boss to an
            // earlier phase.
            if (step > bossStep)
            {
                bossStep = step;
                StartCoroutine(SetBossWudi());
                attackCount = skillAttackCount;
            }
        }

        IEnumerator SetBossWudi()
        {
            // SetWudiAdd and SetWudiDec are paired one second apart, and the level-up effect is
            // removed after two seconds.
            GetComponent<ActorBase>().SetWudiAdd();
            GameObject eff = Instantiate(AutoMapConfig.GetIns().levelupEffect, transform.position, transform.rotation);
            Destroy(eff, 2);
            yield return new WaitForSeconds(1);
            GetComponent<ActorBase>().SetWudiDec();
        }
        IEnumerator SummonMonster()
        {
            int monsterweight = 0;
            // Checked before every spawn; the count includes summons still hidden during their 0.7
            // second load.
            while (monsterList.childCount < SummoMaxNumber)   //召唤最大个数
            {
                Vector3 pos = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f));
                // Normalising a random horizontal direction places each summon 2 units from the
                // boss.
                pos = pos.normalized * 2f;
                GameObject monster = Instantiate(SummoMonster[Random.Range(0,SummoMonster.Length)], transform.position+pos, new Quaternion());
                monster.GetComponent<ActorBase>().ResetAttribute(0, AutoMapConfig.GetIns().MonsterLevel, AutoMapConfig.GetIns().GameDifficulty);
                monsterweight += monster.GetComponent<Monster>().monsterWeight;

                // The summon stays inactive while the load effect plays; it is then enabled, its
                // NavMeshAgent is switched on and it is given the boss's target.
                monster.SetActive(false);
                monster.GetComponent<Monster>().isSummon = true ;
                monster.transform.SetParent(monsterList, true);
                GameObject eff = Instantiate(AutoMapConfig.GetIns().loadmonsterEff, monster.transform.position, new Quaternion());
                Destroy(eff, 3f);
                yield return new WaitForSeconds(0.7f);
                monster.SetActive(true);
                if (monster.GetComponent<UnityEngine.AI.NavMeshAgent>() != null)
                {
                    monster.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
                }
                monster.GetComponent<AIbase>().target = target;
                // Each run waits SummonDelay seconds after every activation before it checks the
                // cap again.
                yield return new WaitForSeconds(SummonDelay);
            }


        }
    }
}
