/*
 * Hides bridgeObj at start; the first trigger shows it and destroys this trigger object, so it
 * fires once.
 */
using UnityEngine;

namespace AlbeVex
{
    public class Bridge : TriggerBase
    {
        public GameObject bridgeObj;
        // Use this for initialization
        void Start()
        {
            bridgeObj.SetActive(false);
        }

        public override void TriggerTurnOn(GameObject collider)
        {
            bridgeObj.SetActive(true);
            GameObject.Destroy(gameObject);
        }
    }
}
