/*
 * Breakable actor. Its Dead loads any DeadReward loot and plays deadAnim for 5.1 s. It then pops
 * each child out and back over 0.3 s before destroying it, destroys the cube and calls
 * LocalNavMeshBuilder.AddUpdateWeight.
 */
using UnityEngine;
using DG.Tweening;

namespace AlbeVex
{
    public class BreakCube : ActorBase
    {
        // Use this for initialization
        void Start()
        {
            m_lifePercent = 1;
        }
        public override void Dead(Vector3 vp)
        {
            if (GetComponent<DeadReward>() != null)
            {
                GetComponent<DeadReward>().LoadReward();
            }
            if (deadAnim != null)
            {
                GameObject eff = GameObject.Instantiate(deadAnim, transform.position, transform.rotation);
                Destroy(eff, 5.1f);
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).DOScale(1.5f, 0.1f);
                transform.GetChild(i).DOScale(1f, 0.2f).SetDelay(0.1f);
                Destroy(transform.GetChild(i).gameObject, 0.3f);
            }
            // Detaching lets the children finish their tweens instead of going with the parent on
            // the next line.
            transform.DetachChildren();
            Destroy(gameObject);
            LocalNavMeshBuilder.AddUpdateWeight();
        }
    }
}
