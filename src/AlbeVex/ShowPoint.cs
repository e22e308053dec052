using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// Origin of a room's reveal or hide wave: each cube starts its animation after a delay that
    /// grows with its distance from pos on the ground plane.
    /// </summary>
    public class ShowPoint
    {
        public MapShowType st;
        public Vector3 pos;
        /// <summary>
        /// Wave speed in units per second.
        /// </summary>
        public float speed;

        /// <summary>
        /// RoundBig grows outward: delay = distance / speed. RoundSmall closes inward: the cube
        /// farthest from pos (a corner of mapRect) goes first, delay = (farthest - distance) /
        /// speed. mapRect is the map's area in world x (x) and z (y). A speed of 0 gives no delay.
        /// </summary>
        public float GetDelay(Vector3 cubePos, Rect mapRect)
        {
            if (speed <= 0f)
            {
                return 0f;
            }
            float dist = GroundDistance(cubePos.x, cubePos.z);
            if (st == MapShowType.RoundSmall)
            {
                float far = Mathf.Max(
                    Mathf.Max(GroundDistance(mapRect.xMin, mapRect.yMin), GroundDistance(mapRect.xMin, mapRect.yMax)),
                    Mathf.Max(GroundDistance(mapRect.xMax, mapRect.yMin), GroundDistance(mapRect.xMax, mapRect.yMax)));
                return Mathf.Max(0f, far - dist) / speed;
            }
            return dist / speed;
        }

        float GroundDistance(float x, float z)
        {
            float dx = x - pos.x;
            float dz = z - pos.z;
            return Mathf.Sqrt(dx * dx + dz * dz);
        }
    }
}
