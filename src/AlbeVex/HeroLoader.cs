using UnityEngine;
using UnityEngine.AI;

namespace AlbeVex
{
    /// <summary>
    /// Spawns the player's current hero (GameManager.GetCurrectHeroID, the trial hero while one is
    /// set) from ActorConfig and makes it AutoGameControl's currectHero. Instantiated at the spawn
    /// point, it spawns the hero as its child straight away; ReloadHero puts a fresh one in the
    /// world after the hero was changed. The hero's NavMeshAgent is left off: the caller turns it
    /// on once the hero stands where it belongs.
    /// </summary>
    public class HeroLoader : MonoBehaviour
    {
        /// <summary>The hero spawned last (runtime state, not prefab data).</summary>
        [System.NonSerialized]
        public GameObject hero;

        /// <summary>Where the hero died last (Hero.Dead).</summary>
        [System.NonSerialized]
        public Vector3 deadPos;

        void Awake()
        {
            AutoGameControl.GetIns().heroLoader = this;
            hero = LoadHero(transform.position, transform);
        }

        /// <summary>
        /// Spawns the current hero at pos; the caller has destroyed the previous one. Afterwards it
        /// is AutoGameControl's currectHero and the HUD's hero.
        /// </summary>
        public void ReloadHero(Vector3 pos)
        {
            hero = LoadHero(pos, null);
        }

        GameObject LoadHero(Vector3 pos, Transform parent)
        {
            string heroid = GameManager.GetGameManager().GetCurrectHeroID();
            int index = ActorConfig.GetIns().GetActorIndex(heroid);
            if (index < 0)
            {
                throw new System.InvalidOperationException("ActorConfig has no hero with actorID " + heroid);
            }
            GameObject obj = Instantiate(ActorConfig.GetIns().actorlist[index], pos, Quaternion.identity, parent);
            NavMeshAgent agent = obj.GetComponent<NavMeshAgent>();
            if (agent != null)
            {
                agent.enabled = false;
            }

            AutoGameControl.GetIns().currectHero = obj.GetComponent<Hero>();
            if (AutoGameControl.GetIns().uigame != null)
            {
                AutoGameControl.GetIns().uigame.SetHero(obj);
            }
            return obj;
        }
    }
}
