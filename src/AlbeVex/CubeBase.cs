/*
 * Base for map cubes. It holds a CubeType and a hit sound, with virtual BeHit, HightLightFlash and
 * CubeWave hooks that do nothing unless overridden.
 */
using UnityEngine;

namespace AlbeVex
{
    public class CubeBase : MonoBehaviour
    {
        [HideInInspector]
        public CubeType type;
        public AudioClip beHitSound;

        public virtual void BeHit(GameObject hiter)
        {

        }
        public virtual void HightLightFlash()
        {

        }
        public virtual void CubeWave()
        {

        }

    }
}
