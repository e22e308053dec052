/*
 * StartLoad places waitEffect just above the tin. TriggerTurnOn casts skill on triggerObj,
 * destroys the tin and winds the effect down.
 */
using UnityEngine;

namespace AlbeVex
{
    public class BuffTin : AutoTriggerBase
    {
        public GameObject waitEffect;
        public SkillBase skill;
        private GameObject weff;
        public override void StartLoad()
        {
            weff = Instantiate(waitEffect);
            weff.transform.position = transform.position + new Vector3(0, 0.1f, 0);
        }
        public override void TriggerTurnOn()
        {
            skill.ExplorSkill(triggerObj, new Vector3());
            Destroy(gameObject);
            // A particle effect is stopped with its children and kept 1 s so live particles fade
            // out; any other effect is destroyed at once.
            if (weff.GetComponent<ParticleSystem>() != null)
            {
                weff.GetComponent<ParticleSystem>().Stop(true);
                Destroy(weff, 1);
            }
            else
            {
                Destroy(weff);
            }
        }
    }
}
