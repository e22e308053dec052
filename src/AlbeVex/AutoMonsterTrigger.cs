/*
 * Spawns a room's monsters when the trigger fires. TriggerTurnOn first runs LoadMonster.
 * LoadMonster configures every monster listed in loadlist, attaches a DeadReward, hides it, places
 * it on its own centre cell of the action area and collects it in mlist. A coroutine then waits
 * 0.7 seconds, gives each monster in mlist the triggering object as its AI target and activates
 * it, so the spawn effect plays before the monsters can act. mlist is the state shared by these
 * two steps, so LoadMonster must run before the coroutine reads it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AlbeVex
{
    public class AutoMonsterTrigger : AutoTriggerBase
    {
        /// <summary>
        /// One entry per monster to spawn. Each entry's monster object is reconfigured and moved in
        /// place, not copied.
        /// </summary>
        public List<MonsterLoadInofr> loadlist = new List<MonsterLoadInofr>();

        /// <summary>
        /// Filled by LoadMonster and read by LoadMonsterDelay. It is replaced with a new list on
        /// every LoadMonster call.
        /// </summary>
        private List<GameObject> mlist;

        public AutoMapCreater mapCreater;
        public ActionInforBase actinfor;

        public MonsterTriggerPosType triggerPosType;


        public void LoadMonster()
        {
            mlist = new List<GameObject>();
            mlist.Clear();
            //load monsters
            for (int i = 0; i < loadlist.Count; i++)
            {
                GameObject obj = loadlist[i].monster;
                obj.transform.position = transform.position;
                obj.GetComponent<ActorBase>().ResetAttribute((int)loadlist[i].mtype, loadlist[i].level, loadlist[i].defficult);

                // In boss areas each monster is flagged as boss and handed to the boss life bar.
                // In other areas the flag is set to false explicitly.
                if (actinfor.type == ActionType.Boss)
                {
                    obj.GetComponent<ActorBase>().isboss = true;
                    AutoGameControl.GetIns().uigame.bosslifeBar.SetBoss(obj);
                }
                else
                {
                    obj.GetComponent<ActorBase>().isboss = false;
                }
                float weight = obj.GetComponent<ActorBase>().monsterWeight;

                DeadReward dead = obj.AddComponent<DeadReward>();
                dead.SetRewardInfor(loadlist[i].rewardtype, (int)loadlist[i].mtype, loadlist[i].level, loadlist[i].defficult);


                string name = "room" + (int)actinfor.rect.x + (int)actinfor.rect.y;
                // Stays inactive until LoadMonsterDelay turns it on after the delay.
                obj.SetActive(false);
                mlist.Add(obj);
            }

            // Every placement mode draws from the same list of centre cells and removes each cell
            // once used, so no two monsters share a cell. The list must hold at least as many
            // cells as there are monsters. Random picks any remaining cell, Center always takes
            // the first, Corner always takes the last, and any other mode behaves like Random.
            if (triggerPosType == MonsterTriggerPosType.Random)
            {
                List<MapGird> poslist = mapCreater.GetGirdListInAction(actinfor, 1, ActionArea.Center);
                //load monster point
                for (int i = 0; i < mlist.Count; i++)
                {
                    int r = UnityEngine.Random.Range(0, poslist.Count);
                    mlist[i].transform.SetParent(child);
                    mlist[i].transform.position = poslist[r].transform.position;
                    poslist.RemoveAt(r);

                    // The spawn effect is a separate object, removed after 3 seconds.
                    GameObject obj = GameObject.Instantiate(AutoMapConfig.GetIns().loadmonsterEff, mlist[i].transform.position, new Quaternion());
                    GameObject.Destroy(obj, 3);
                }
            }
            else if (triggerPosType == MonsterTriggerPosType.Center)
            {
                List<MapGird> poslist = mapCreater.GetGirdListInAction(actinfor, 1, ActionArea.Center);
                //load monster point
                for (int i = 0; i < mlist.Count; i++)
                {
                    // Always index 0: with cells [a, b, c] and two monsters, they land on a, then
                    // b.
                    int r = 0;
                    mlist[i].transform.SetParent(child);
                    mlist[i].transform.position = poslist[r].transform.position;
                    poslist.RemoveAt(r);

                    GameObject obj = GameObject.Instantiate(AutoMapConfig.GetIns().loadmonsterEff, mlist[i].transform.position, new Quaternion());
                    GameObject.Destroy(obj, 3);
                }
            }
            else if (triggerPosType == MonsterTriggerPosType.Corner)
            {
                List<MapGird> poslist = mapCreater.GetGirdListInAction(actinfor, 1, ActionArea.Center);
                //load monster point
                for (int i = 0; i < mlist.Count; i++)
                {
                    // Always the last index: with cells [a, b, c] and two monsters, they land on
                    // c, then b.
                    int r = poslist.Count - 1;
                    mlist[i].transform.SetParent(child);
                    mlist[i].transform.position = poslist[r].transform.position;
                    poslist.RemoveAt(r);

                    GameObject obj = GameObject.Instantiate(AutoMapConfig.GetIns().loadmonsterEff, mlist[i].transform.position, new Quaternion());
                    GameObject.Destroy(obj, 3);
                }
            }
            else
            {
                List<MapGird> poslist = mapCreater.GetGirdListInAction(actinfor, 1, ActionArea.Center);
                //load monster point
                for (int i = 0; i < mlist.Count; i++)
                {
                    int r = UnityEngine.Random.Range(0, poslist.Count);
                    mlist[i].transform.SetParent(child);
                    mlist[i].transform.position = poslist[r].transform.position;
                    poslist.RemoveAt(r);

                    GameObject obj = GameObject.Instantiate(AutoMapConfig.GetIns().loadmonsterEff, mlist[i].transform.position, new Quaternion());
                    GameObject.Destroy(obj, 3);
                }
            }
        }


        public override void TriggerTurnOn()
        {
            LoadMonster();
            // The coroutine is started by its name string, so LoadMonsterDelay must keep exactly
            // that name. Inside, it reads triggerObj directly.
            StartCoroutine("LoadMonsterDelay",triggerObj);
        }

        IEnumerator LoadMonsterDelay(GameObject target)
        {
            yield return new WaitForSeconds(0.7f);
            for (int i = 0; i < mlist.Count; i++)
            {
                mlist[i].GetComponent<AIbase>().target = triggerObj;
                mlist[i].SetActive(true);
            }

        }



        public override void TriggerDestroy()
        {
            // The trigger object is removed 1.5 seconds after destroy fires.
            Destroy(this.gameObject, 1.5f);
        }
    }



    /// <summary>
    /// Plain record for one monster to spawn: the object, its level and difficulty values, its type
    /// and its reward type. LoadMonster passes these to ResetAttribute and DeadReward.
    /// </summary>
    public class MonsterLoadInofr
    {
        public GameObject monster;
        public int level;
        public int defficult;
        public MonsterType mtype;
        public RewardType rewardtype;
    }
}
