/*
 * Spawns a trigger's monsters in batches. InitMonster must run first: it builds loadlist with one
 * hidden, parked instance per monster type named by launchTrans, or one each of four default types
 * when launchTrans names none. It also gives each monster a reward type and a DeadReward
 * component. TriggerTurnOn starts HoldLoadMonster, which waits an optional delay and then loads
 * loadNumber entries per step while the creator reports fewer than 10 current monsters. Each entry
 * gets an ObjLoader placed by launchTrans.triggerLoadType, and hasLoadAll turns true once every
 * index has been issued.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace AlbeVex
{
    public class ActionMonsterTrigger : AutoTriggerBase
    {
        public ActionCreater actioncreater;
        public List<MonsterLoadInofr> loadlist = new List<MonsterLoadInofr>();
        public TriggerArea launchTrans;
        private List<GameObject> mlist;
        public bool hasLoadAll;
        public override void TriggerTurnOn()
        {
            // Starting the coroutine by name means StopCoroutine("HoldLoadMonster") can stop it.
            StartCoroutine("HoldLoadMonster");
        }

        public override void TriggerDestroy()
        {
            // Destruction is deferred by 1.5 s.
            Destroy(gameObject, 1.5f);
        }

        public void InitMonster()
        {
            List<GameObject> monsterlist = new List<GameObject>();
            monsterlist.Clear();

            List<MonsterType> typelist = new List<MonsterType>();
            typelist.Clear();

            for (int i = 0; i < launchTrans.monsterlist.Length; i++)
            {
                // typelist runs parallel to monsterlist, so typelist[j] is the type of the prefab
                // instantiated at index j.
                monsterlist.Add(AutoMapConfig.GetIns().GetMonster(launchTrans.monsterlist[i]));
                typelist.Add(launchTrans.monsterlist[i]);
            }
            if(monsterlist.Count==0)
            {
                monsterlist.Add(AutoMapConfig.GetIns().GetMonster(MonsterType.Low));
                monsterlist.Add(AutoMapConfig.GetIns().GetMonster(MonsterType.Poor));
                monsterlist.Add(AutoMapConfig.GetIns().GetMonster(MonsterType.Normal));
                monsterlist.Add(AutoMapConfig.GetIns().GetMonster(MonsterType.Elite));
                typelist.Add(MonsterType.Low);
                typelist.Add(MonsterType.Poor);
                typelist.Add(MonsterType.Normal);
                typelist.Add(MonsterType.Elite);
            }

            loadlist.Clear();
            for(int j = 0; j < monsterlist.Count; j++)
            {
                MonsterLoadInofr minfor = new MonsterLoadInofr();
                GameObject newobj=GameObject.Instantiate(monsterlist[j]);
                // Each instance is parked at y = 10000 and turned off, with its NavMeshAgent
                // disabled so the agent does not bind to a NavMesh while parked.
                newobj.transform.position = new Vector3(0, 10000, 0);
                newobj.SetActive(false);
                if (newobj.GetComponent<NavMeshAgent>() != null)
                {
                    newobj.GetComponent<NavMeshAgent>().enabled = false;
                }
                minfor.monster = newobj;
                minfor.level = AutoMapConfig.GetIns().MonsterLevel;
                minfor.defficult = AutoMapConfig.GetIns().GameDifficulty;
                minfor.mtype = typelist[j];
                if(minfor.mtype==MonsterType.Boss)
                {
                    if (AutoMapConfig.GetIns().GameMode == GameMode.Level)
                    {
                        // A boss in level mode gets the first-clear reward only when
                        // GetFirstClearLevel returns 0 for the current section, level and
                        // difficulty. Types not handled here keep the default reward type.
                        if(GameManager.GetGameManager().GetFirstClearLevel(AutoMapConfig.GetIns().GameSection
                            ,AutoMapConfig.GetIns().GameLevel
                            ,AutoMapConfig.GetIns().GameDifficulty)==0)
                        {
                            minfor.rewardtype = RewardType.BossMonster_First;
                        }
                        else
                        {
                            minfor.rewardtype = RewardType.BossMonster;
                        }
                    }
                    else if (AutoMapConfig.GetIns().GameMode == GameMode.Challenge)
                    {
                        minfor.rewardtype = RewardType.BossMonster_Challenge;
                    }
                    else
                    {
                        minfor.rewardtype = RewardType.BossMonster;
                    }
                }
                else if(minfor.mtype == MonsterType.Elite)
                {
                    minfor.rewardtype = RewardType.ElitMonster;
                }
                else if (minfor.mtype == MonsterType.Normal)
                {
                    minfor.rewardtype = RewardType.NormalMonster;
                }
                else if (minfor.mtype == MonsterType.Poor)
                {
                    minfor.rewardtype = RewardType.PoorMonster;
                }
                else if (minfor.mtype == MonsterType.Low)
                {
                    minfor.rewardtype = RewardType.LowMonster;
                }
                // DeadReward receives the reward type, the monster type as an int, the level and
                // the difficulty.
                minfor.monster.AddComponent<DeadReward>().SetRewardInfor(minfor.rewardtype, (int)(minfor.mtype), minfor.level, minfor.defficult);
                loadlist.Add(minfor);
            }
        }
        public int GetLoadNum()
        {
            return loadlist.Count;
        }

        void LoadMonster(int index)
        {
            int currectindex = 0;
            for (int i = 0; i < loadlist.Count; i++)
            {
                currectindex++;
                // currectindex equals i + 1, so this first holds at i == index and loads
                // loadlist[index]. An index at or past the end of the list creates nothing.
                if (index < currectindex)//加载
                {
                    GameObject obj = new GameObject("monsterLoader");
                    obj.transform.SetParent(child);
                    obj.AddComponent<ObjLoader>().loadinfor = loadlist[i];
                    obj.GetComponent<ObjLoader>().loadeffect = AutoMapConfig.GetIns().loadmonsterEff;
                    obj.GetComponent<ObjLoader>().loadDelay = 0.0f;
                    obj.GetComponent<ObjLoader>().effectDelay = 0.7f;
                    obj.GetComponent<ObjLoader>().attackTarget = triggerObj;
                    obj.transform.SetParent(child);

                    if(launchTrans.triggerLoadType== MonsterLoadType.OneByOnePoint)
                    {
                        //依次出生
                        Vector3 getpos = transform.position;
                        if (launchTrans.transform.childCount > 0)
                        {
                            // Spawn points are used in turn by index. With 3 points, index 4 uses
                            // child 1, and with no points the trigger's own position is used.
                            getpos = launchTrans.transform.GetChild((index) % launchTrans.transform.childCount).position;
                        }
                        getpos.y -= 0.5f;
                        obj.transform.position = getpos;
                    }
                    else if (launchTrans.triggerLoadType == MonsterLoadType.Random)
                    {
                        Vector3 getpos = transform.position;
                        //随机出生
                        if (launchTrans.transform.childCount > 0)
                        {
                            getpos = launchTrans.transform.GetChild(Random.Range(0, launchTrans.transform.childCount)).position;
                        }
                        getpos.y -= 0.5f;
                        obj.transform.position = getpos;
                    }
                    else if (launchTrans.triggerLoadType == MonsterLoadType.RoundTarget)
                    {
                        Vector3 getpos =new Vector3 (0, 0, launchTrans.radius);
                        // Monsters are spread evenly on a circle around triggerObj. With 4
                        // monsters and radius 5, index 1 turns (0, 0, 5) by 90° to (5, 0, 0).
                        getpos = Quaternion.Euler(0, index * 360.0f / GetLoadNum(), 0) * getpos;

                        NavMeshHit myNavHit;
                        // The point snaps to the nearest NavMesh position within radius on any
                        // area (mask -1). If none is found, the raw circle point is used.
                        if (NavMesh.SamplePosition(triggerObj.transform.position + getpos, out myNavHit, launchTrans.radius, -1))
                                obj.transform.position = myNavHit.position;
                            else
                                obj.transform.position = triggerObj.transform.position + getpos; 

                    }
                    return;
                }
            }
        }

        IEnumerator HoldLoadMonster()
        {
            // This empty object sits under child only while the coroutine runs.
            GameObject placeholder = new GameObject();
            placeholder.transform.SetParent(child);

            if (launchTrans.loadDelay > 0.00001f)
            {
                float dl = 0;
                while (dl < launchTrans.loadDelay)
                {
                    // Delay time only counts while monsters are alive. When the count reaches
                    // zero, dl is pushed past loadDelay and the wait ends at once.
                    if (actioncreater.GetCurrectMonsterNumber() > 0)
                    {
                        dl += Time.deltaTime;
                        yield return null;
                    }
                    else
                    {
                        dl = launchTrans.loadDelay + Time.deltaTime;
                    }
                }
            }
            Debug.Log("LoadMonster");
            mlist = new List<GameObject>();
            mlist.Clear();
            int loadnum = 0;
            int totalnum = GetLoadNum();
            while (loadnum < totalnum)
            {
                // Batches only start while fewer than 10 monsters are current. With 7 entries and
                // loadNumber 3, the batches issue indexes 0-2, 3-5 and 6-8; indexes 7 and 8 load
                // nothing, and the loop exits at loadnum 9.
                if (actioncreater.GetCurrectMonsterNumber() < 10)
                {
                    for (int i = 0; i < launchTrans.loadNumber; i++)
                    {
                        LoadMonster(loadnum);
                        loadnum += 1;
                    }
                }
                if (launchTrans.refreshDelay > 0.0001f)
                {
                    // Between batches the coroutine waits refreshDelay seconds, or a single frame
                    // if refreshDelay is about zero.
                    yield return new WaitForSeconds(launchTrans.refreshDelay);
                }
                else
                {
                    yield return null;
                }
            }
            Destroy(placeholder);
            hasLoadAll = true;
        }        

    }
}
