using UnityEngine;

namespace AlbeVex { 
public class AutoAttack : AutoAIBase
{
    private float m_delay;
    public float shootDelay = 0.5f;

    // Update is called once per frame
    void Update ()
    {
        // Searches every frame. With no target firing stops and the timer resets, so a new target
        // gets a full delay before the first shot.
        FindEnemy();
        if (target == null)
        {
            this.GetComponent<GunBase>().CloseFire(this.gameObject, 0);
                m_delay = 0;
            return;
        }
        m_delay += Time.deltaTime;
        if (m_delay > shootDelay)
        {
            // Subtracting keeps leftover time, so the average rate stays one shot per shootDelay
            // despite frame jitter.
            m_delay -= shootDelay;
            Vector3 t = target.transform.position;
            // Flattening the target's height makes LookAt turn only around the vertical axis.
            t.y = this.transform.position.y;
            this.transform.LookAt(t);
                this.GetComponent<GunBase>().OpenFire(this.gameObject, 0);
        }
    }
}
}
