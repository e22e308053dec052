/*
 * Each frame finds the nearest enemy and, while one exists, turns toward it and fires the GunBase
 * once per shootDelay. With no target it closes fire and resets the timer, so a newly found enemy
 * waits a full delay.
 */
using UnityEngine;

namespace AlbeVex { 
public class AutoAttack : AutoAIBase
{
    private float m_shootTimer;
    public float shootDelay = 0.5f;

    // Update is called once per frame
    void Update ()
    {
        FindEnemy();
        if (target == null)
        {
            this.GetComponent<GunBase>().CloseFire(this.gameObject, 0);
                m_shootTimer = 0;
            return;
        }
        m_shootTimer += Time.deltaTime;
        if (m_shootTimer > shootDelay)
        {
            // Subtracting instead of zeroing carries the excess over; for example, 0.52 with a 0.5
            // delay leaves 0.02.
            m_shootTimer -= shootDelay;
            Vector3 aimPos = target.transform.position;
            // Flattening the aim point to this unit's height keeps LookAt from tilting it.
            aimPos.y = this.transform.position.y;
            this.transform.LookAt(aimPos);
                this.GetComponent<GunBase>().OpenFire(this.gameObject, 0);
        }
    }
}
}
