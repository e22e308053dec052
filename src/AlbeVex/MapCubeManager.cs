using System.Collections.Generic;
using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// Owns the floor cubes of the prototype map (its children tagged "MapCube") and plays the
    /// wave a CubeMoveEffect sends through them: each cube it is told about leaves its rest place
    /// along dir by curve(t) * maxLength over totleTime, then settles back.
    /// </summary>
    public class MapCubeManager : MonoBehaviour
    {
        private class CubeWave
        {
            public Transform cube;
            public Vector3 basePos;
            public AnimationCurve curve;
            public Vector3 offset;
            public float totleTime;
            public float time;
        }

        private Dictionary<int, Transform> m_cubes;
        private Dictionary<int, Vector3> m_basePos;
        private List<CubeWave> m_waves;

        void Awake()
        {
            m_waves = new List<CubeWave>();
            CollectCubes();
        }

        /// <summary>Indexes every child cube by instance id with its rest position.</summary>
        void CollectCubes()
        {
            if (m_cubes == null)
            {
                m_cubes = new Dictionary<int, Transform>();
                m_basePos = new Dictionary<int, Vector3>();
            }
            foreach (Transform t in GetComponentsInChildren<Transform>(true))
            {
                int id = t.gameObject.GetInstanceID();
                if (t.CompareTag("MapCube") && !m_cubes.ContainsKey(id))
                {
                    m_cubes[id] = t;
                    m_basePos[id] = t.localPosition;
                }
            }
        }

        /// <summary>
        /// Starts the wave on the cube whose GameObject has instanceId. A cube already moving
        /// starts over from its rest place; ids of cubes this manager does not own are ignored.
        /// </summary>
        public void CubeMove(int instanceId, AnimationCurve curve, Vector3 dir, float totleTime, float maxLength)
        {
            if (m_waves == null)
            {
                m_waves = new List<CubeWave>();
            }
            if (m_cubes == null || !m_cubes.ContainsKey(instanceId))
            {
                // Cubes added after the manager woke up are picked up on first use.
                CollectCubes();
            }
            Transform cube;
            if (!m_cubes.TryGetValue(instanceId, out cube) || cube == null)
            {
                return;
            }
            m_waves.RemoveAll(w => w.cube == cube);
            CubeWave wave = new CubeWave();
            wave.cube = cube;
            wave.basePos = m_basePos[instanceId];
            wave.curve = curve;
            // dir is taken in the cube's parent space, since the cube moves by its local position.
            wave.offset = dir.normalized * maxLength;
            wave.totleTime = totleTime;
            wave.time = 0;
            m_waves.Add(wave);
        }

        void Update()
        {
            if (m_waves == null)
            {
                return;
            }
            for (int i = m_waves.Count - 1; i >= 0; i--)
            {
                CubeWave w = m_waves[i];
                if (w.cube == null)
                {
                    m_waves.RemoveAt(i);
                    continue;
                }
                w.time += Time.deltaTime;
                if (w.time >= w.totleTime)
                {
                    w.cube.localPosition = w.basePos;
                    m_waves.RemoveAt(i);
                }
                else
                {
                    w.cube.localPosition = w.basePos + w.offset * w.curve.Evaluate(w.time / w.totleTime);
                }
            }
        }
    }
}
