using System.Collections;
using UnityEngine;
using UnityEngine.AI;

namespace AlbeVex
{
    /// <summary>
    /// Spawns one parked monster (loadinfor.monster, inactive far above the map) at this object's
    /// position: after loadDelay the load effect plays, after effectDelay more the monster is set
    /// up for its rank, level and difficulty, woken against attackTarget and put in this loader's
    /// place under its parent, and the loader removes itself. The parent (a trigger's child node)
    /// so stays non-empty until the monster is gone.
    /// </summary>
    public class ObjLoader : MonoBehaviour
    {
        public MonsterLoadInofr loadinfor;
        public GameObject loadeffect;
        public float loadDelay;
        public float effectDelay;
        public GameObject attackTarget;

        void Start()
        {
            StartCoroutine(LoadObj());
        }

        IEnumerator LoadObj()
        {
            if (loadDelay > 0f)
            {
                yield return new WaitForSeconds(loadDelay);
            }
            GameObject monster = loadinfor != null ? loadinfor.monster : null;
            if (monster == null)
            {
                Destroy(gameObject);
                yield break;
            }

            Vector3 pos = transform.position;
            if (loadeffect != null)
            {
                GameObject eff = Instantiate(loadeffect, pos, Quaternion.identity);
                Destroy(eff, 3f);
            }
            ActorBase actor = monster.GetComponent<ActorBase>();
            if (actor != null)
            {
                actor.ResetAttribute((int)loadinfor.mtype, loadinfor.level, loadinfor.defficult);
                actor.isboss = loadinfor.mtype == MonsterType.Boss;
            }
            if (effectDelay > 0f)
            {
                yield return new WaitForSeconds(effectDelay);
            }

            // The monster takes the loader's place under the same parent before the loader goes.
            monster.transform.SetParent(transform.parent, true);
            monster.transform.position = pos;
            monster.SetActive(true);
            NavMeshAgent agent = monster.GetComponent<NavMeshAgent>();
            if (agent != null)
            {
                agent.enabled = true;
            }
            GameObject target = attackTarget;
            if (target == null && AutoGameControl.GetIns().currectHero != null)
            {
                target = AutoGameControl.GetIns().currectHero.gameObject;
            }
            AIbase ai = monster.GetComponent<AIbase>();
            if (ai != null)
            {
                ai.target = target;
            }
            if (actor != null && actor.isboss && AutoGameControl.GetIns().uigame != null)
            {
                AutoGameControl.GetIns().uigame.bosslifeBar.SetBoss(monster);
            }
            Destroy(gameObject);
        }
    }
}
