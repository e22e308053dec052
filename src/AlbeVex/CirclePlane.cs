using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// A flat circle on the floor showing a damage radius (AutoMapConfig.floorRange). The mesh is
    /// a circle of diameter 1, so the object is scaled to twice radio across the ground.
    /// </summary>
    public class CirclePlane : MonoBehaviour
    {
        public float radio = 1;

        void Update()
        {
            Vector3 scale = transform.localScale;
            transform.localScale = new Vector3(radio * 2, scale.y, radio * 2);
        }
    }
}
