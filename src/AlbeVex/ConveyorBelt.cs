/*
 * While a rigidbody stays in the trigger, pushes it each physics step along the belt's local
 * negative X by forcePower.
 */
using UnityEngine;

namespace AlbeVex
{
    public class ConveyorBelt : MonoBehaviour
    {
        public float forcePower = 5;

        private void OnTriggerStay(Collider other)
        {
            if (other.attachedRigidbody)
            {
                //刚体施加作用力（方向和大小）将其运动
                other.attachedRigidbody.AddForce(-transform.right * forcePower);
            }
        }
    }
}
