/*
 * Expanding sphere trigger. Each frame it grows the SphereCollider radius by roundSpeed per second
 * until it reaches mapSize. Each MapCube-tagged collider it reaches is passed once to
 * cubeManager.CubeMove with the configured curve, direction, time and length.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AlbeVex
{
    public class CubeMoveEffect : MonoBehaviour
    {
        public MapCubeManager cubeManager;
        public AnimationCurve triggerCurve;
        public AnimationCurve cubecurve;
        public float mapSize;
        public float roundSpeed;
        public float totleTime = 1f;
        public float maxLength = 1f;
        public Vector3 dir;
        private Dictionary<int, GameObject> m_cubeList = new Dictionary<int, GameObject>();

        void Start()
        {
            m_cubeList.Clear();
        }

        // Update is called once per frame
        void Update()
        {
            if (GetComponent<SphereCollider>().radius < mapSize)
            {
                GetComponent<SphereCollider>().radius += roundSpeed * Time.deltaTime;
            }
            else
            {
                // Once full size, the object lingers about 1 more second, and entries during that
                // time are still handled.
                Destroy(gameObject, 1);
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.tag == "MapCube")
            {
                // Keyed by instance ID, so each cube is moved once per wave even if it re-enters
                // the sphere.
                if (!m_cubeList.ContainsKey(other.gameObject.GetInstanceID()))
                {
                    m_cubeList.Add(other.gameObject.GetInstanceID(), other.gameObject);
                    cubeManager.CubeMove(other.gameObject.GetInstanceID(), cubecurve, dir, totleTime, maxLength);
                }
            }
        }
    }
}
