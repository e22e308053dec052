using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// Moves an attack object: in a straight line along its direction at a fixed speed, optionally
    /// turning toward a target, and removes it when its time is up.
    /// </summary>
    public class OrbitBase : MonoBehaviour
    {
        /// <summary>
        /// Speed used when nothing calls StartMove: the object then flies along its own forward
        /// from where it was placed (Monster.LoadAttack); the caller removes it.
        /// </summary>
        public float flySpeed = 0;
        /// <summary>
        /// Degrees per second a tracking bullet turns toward its target; 0 flies straight.
        /// </summary>
        public float turnSpeed = 0;

        [System.NonSerialized]
        private bool m_isMove;
        [System.NonSerialized]
        private Transform m_target;
        [System.NonSerialized]
        private Vector3 m_dir;
        [System.NonSerialized]
        private float m_speed;
        [System.NonSerialized]
        private bool m_isTrack;

        void Start()
        {
            if (!m_isMove && flySpeed > 0)
            {
                m_dir = transform.forward;
                m_speed = flySpeed;
                m_isMove = true;
            }
        }

        /// <summary>
        /// Starts the flight from pos along dir at speed; the object is destroyed after time seconds
        /// (time 0 or less: never). With isTrack and a target it bends toward the target at turnSpeed.
        /// A zero dir or speed leaves it in place until the time runs out.
        /// </summary>
        public void StartMove(Transform target, Vector3 pos, Vector3 dir, float speed, float time, bool isTrack = false)
        {
            m_target = target;
            m_isTrack = isTrack;
            m_speed = speed;
            m_dir = dir.normalized;
            transform.position = pos;
            if (m_dir.magnitude > 0)
            {
                transform.rotation = Quaternion.LookRotation(m_dir);
            }
            m_isMove = true;
            if (time > 0)
            {
                Destroy(gameObject, time);
            }
        }

        // Moved in the fixed step so that physics checks the bullet after every short move.
        void FixedUpdate()
        {
            if (!m_isMove)
            {
                return;
            }
            float dt = Time.fixedDeltaTime;
            if (m_isTrack && turnSpeed > 0 && m_target != null && m_dir.magnitude > 0)
            {
                // Turns on the ground plane only, keeping the bullet's height.
                Vector3 to = m_target.position - transform.position;
                to.y = 0;
                if (to.magnitude > 0.01f)
                {
                    Vector3 flat = new Vector3(m_dir.x, 0, m_dir.z);
                    flat = Vector3.RotateTowards(flat, to.normalized, turnSpeed * Mathf.Deg2Rad * dt, 0);
                    m_dir = new Vector3(flat.x, m_dir.y, flat.z).normalized;
                    transform.rotation = Quaternion.LookRotation(m_dir);
                }
            }
            if (m_speed != 0 && m_dir.magnitude > 0)
            {
                transform.position += m_dir * m_speed * dt;
            }
        }
    }
}
