/*
 * Slides loadOBJ into place when the trigger fires. Start records its scene position as the goal,
 * moves it to loadFromPos and hides it. RemoveObstacle shows it and steps it back at speed units
 * per second, then detaches it and destroys this trigger.
 */
using UnityEngine;
using System.Collections;

namespace AlbeVex
{

    public class ConditionLoad : TriggerBase
    {
        public GameObject loadOBJ;
        public Transform loadFromPos;
        public float speed = 1;

        private float m_delay;
        private Vector3 m_basepos;
        // Use this for initialization
        void Start()
        {
            // The goal must be read before the object is moved away to loadFromPos.
            m_basepos = loadOBJ.transform.position;
            loadOBJ.transform.position = loadFromPos.position;
            loadOBJ.SetActive(false);
        }

        public override void TriggerTurnOn(GameObject collider)
        {
            StartCoroutine("RemoveObstacle");
        }

        private IEnumerator RemoveObstacle()
        {
            loadOBJ.SetActive(true);
            while (true)
            {
                Vector3 newpos = Vector3.MoveTowards(loadOBJ.transform.position, m_basepos, speed * Time.deltaTime);
                // The loop stops before the final step is assigned; that step is set after it.
                if (newpos == m_basepos)
                {
                    break;
                }
                loadOBJ.transform.position = newpos;
                yield return null;
            }
            loadOBJ.transform.position = m_basepos;
            loadOBJ.SetActive(true);

            // Unparenting keeps loadOBJ from being destroyed along with this object if it is a
            // child of it.
            loadOBJ.transform.parent = null;
            Destroy(gameObject);
        }
    }
}
