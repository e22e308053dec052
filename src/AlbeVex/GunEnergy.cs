/*
 * Energy pickup driven by a three-state machine in Update. For its first second it drifts at
 * startMovePos per second, then it waits up to removetime seconds before vanishing. Once a
 * Hero-layer trigger touches it, it flies to that hero, spawns effect on arrival and sends
 * CollectEnergy with energyNum.
 */
using UnityEngine;

namespace AlbeVex
{
    public class GunEnergy : MonoBehaviour
    {
        public int energyNum;
        public GameObject effect;
        [HideInInspector]
        public Vector3 startMovePos;
        public float removetime = 10;
        private Transform m_target;
        private int m_state = 0;//0：出生 1：等待 2:飞到目标位置
        private float m_delay;
        private void Awake()
        {
            m_delay = 0;
            m_state = 0;
        }



        public void MoveToTarget(Transform tartrans)
        {
            // Only the drift or wait state can switch to flight, so repeated trigger calls never
            // retarget it.
            if (m_state == 1 || m_state == 0)
            {
                // m_delay restarts at 1 and keeps growing, so flight speed starts at 10 units per
                // second and rises by 10 each second.
                m_delay = 1;
                m_target = tartrans;
                m_state = 2;
                // Physics is switched off for the flight. Velocity is zeroed, gravity is off, the
                // collider is disabled so no more trigger calls arrive, and the trail is shown.
                GetComponent<Rigidbody>().velocity = new Vector3();
                GetComponent<Rigidbody>().useGravity = false;
                GetComponent<CapsuleCollider>().enabled = false;
                GetComponent<TrailRenderer>().enabled = true;
            }

        }

        // Update is called once per frame
        void Update()
        {
            if (m_state == 0)
            {
                m_delay += Time.deltaTime;
                transform.position += startMovePos * Time.deltaTime;
                if (m_delay > 1)
                {
                    m_delay = 0;
                    m_state = 1;
                }
            }
            else if (m_state == 1)
            {
                m_delay += Time.deltaTime;
                if (m_delay > removetime)
                {
                    Destroy(gameObject);
                }
            }
            else if (m_state == 2)
            {
                m_delay += Time.deltaTime;
                // Arrival is within 0.5 units. Until then, a 5 units per second lift is added on
                // top of each homing step.
                if ((transform.position - m_target.position).magnitude > 0.5f)
                {
                    transform.position = Vector3.MoveTowards(transform.position, m_target.position, m_delay * 10 * Time.deltaTime);
                    transform.position += new Vector3(0, 5 * Time.deltaTime, 0);
                }
                else
                {
                    GameObject obj = GameObject.Instantiate(effect);
                    obj.transform.SetParent(m_target.transform);
                    obj.transform.position = m_target.transform.position + new Vector3(0, 1.0f, 0);
                    Destroy(obj, 3.0f);
                    m_target.SendMessage("CollectEnergy", energyNum, SendMessageOptions.DontRequireReceiver);
                    Destroy(gameObject);
                }
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.layer == LayerMask.NameToLayer("Hero"))
            {
                MoveToTarget(other.gameObject.transform);
            }
        }

        private void OnTriggerStay(Collider other)
        {
            if (other.gameObject.layer == LayerMask.NameToLayer("Hero"))
            {
                MoveToTarget(other.gameObject.transform);
            }
        }
    }
}
