/*
 * An AIbase subclass exposing an attackDistance setting, default 2.
 */
using UnityEngine;

namespace AlbeVex 
{
    public class Monster9AI : AIbase {

        public float attackDistance = 2.0f;
        float m_delay = 0;

        void Start()
        {
        }
    }
}
