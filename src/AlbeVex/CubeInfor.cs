using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// An object moved by a CubeMoveAnim, with its resting (base) position.
    /// </summary>
    public class CubeInfor
    {
        public GameObject cube;
        public Vector3 basePos;
    }
}
