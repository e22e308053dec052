/*
 * Auto-fire trigger mode. Held time builds up in m_shootdelay and the gun fires once each time the
 * total passes the shoot delay, keeping any time left over. Hold lets the timer fill without
 * firing, up to a cap. Release calls the gun's CloseFire.
 */
using UnityEngine;
namespace AlbeVex{
public class GunDelayShoot : GunShootBase {


    bool m_isShoot = false;
    public override bool OpenFire(GameObject shooter, float adddelay)
    {
        if (!m_isShoot)
        {
            m_isShoot = true;
        }
		    m_shootdelay += adddelay;
        int index = GetComponent<GunAttribute>().GunData.gunStarsLevel-1;
        // The remainder carries over. For example, with delay 0.3, a total of 0.35 fires and
        // leaves 0.05 toward the next shot.
        if (m_shootdelay > gunShootDelay[index])
        {
			m_shootdelay -= gunShootDelay[index];
			GetComponent<GunBase>().OpenFire(shooter, 1);
            return true;
        }
        return false;
    }
    public override bool CloseFire(GameObject shooter)
    {
        if (m_isShoot)
        {
            GetComponent<GunBase>().CloseFire(shooter,0);
            m_isShoot = false;
        }
        // Always returns false, even after closing an active burst.
        return false;
    }
    public override bool CancelFire(GameObject shooter)
    {
        if (m_isShoot)
        {
            GetComponent<GunBase>().CloseFire(shooter,0);
            m_isShoot = false;
        }
        return false;
    }
	/// <summary>
	/// Capping at the delay means the next OpenFire with any positive time fires at once.
	/// </summary>
	public override void Hold(GameObject shooter,float adddelay)
		{
			m_shootdelay += adddelay;
			
			int index = GetComponent<GunAttribute>().GunData.gunStarsLevel-1;
			if (m_shootdelay > gunShootDelay[index])
			{
				m_shootdelay = gunShootDelay[index];
			}
		}
public override float GetShootTime ()
		{
			int index = GetComponent<GunAttribute>().GunData.gunStarsLevel-1;
			return gunShootDelay[index]-m_shootdelay;
		}
}
}
