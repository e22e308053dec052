/*
 * When triggered, moves this object by moveVp per second for removeTime seconds, then destroys it.
 */
using UnityEngine;
using System.Collections;

namespace AlbeVex
{

    public class ConditionObstacle : TriggerBase
    {
        public float removeTime = 2;
        public Vector3 moveVp;
        private float m_delay;


        public override void TriggerTurnOn(GameObject collider)
        {
            StartCoroutine("RemoveObstacle");
        }

        private IEnumerator RemoveObstacle()
        {
            // With removeTime 2 and moveVp (0, -1, 0) it sinks about 2 units before removal.
            while (m_delay < removeTime)
            {
                m_delay += Time.deltaTime;
                transform.position += moveVp * Time.deltaTime;
                yield return null;
            }
            Destroy(gameObject);
        }
    }
}
