/*
 * Continuous trigger mode. The first OpenFire starts the gun once, passing the shoot delay as its
 * parameter. Later calls only count time and return true each full period. Release or cancel calls
 * the gun's CloseFire.
 */
using UnityEngine;
namespace AlbeVex{
public class GunHoldShoot : GunShootBase {


    bool m_isShoot = false;
    public override bool OpenFire(GameObject shooter, float adddelay)
    {
        int index = GetComponent<GunAttribute>().GunData.gunStarsLevel-1;
        if (!m_isShoot)
        {
			
			// The gun is started only once per hold, and later periods do not call it again.
			GetComponent<GunBase>().OpenFire(shooter, gunShootDelay[index]);
            m_isShoot = true;
        }
        m_shootdelay += adddelay;
        if (m_shootdelay > gunShootDelay[index])
        {
            m_shootdelay -= gunShootDelay[index];
            return true;
        }
        return false;
    }
    public override bool CloseFire(GameObject shooter)
    {
        if (m_isShoot)
        {
            int index = GetComponent<GunAttribute>().GunData.gunStarsLevel-1;
            GetComponent<GunBase>().CloseFire(shooter, gunShootDelay[index]);
            // m_shootdelay is not reset here, so leftover time carries into the next hold.
            m_isShoot = false;
        }
        return false;
    }
    public override bool CancelFire(GameObject shooter)
    {
        if (m_isShoot)
        {
            int index = GetComponent<GunAttribute>().GunData.gunStarsLevel-1;
            GetComponent<GunBase>().CloseFire(shooter, gunShootDelay[index]);
            m_isShoot = false;
        }
        return false;
    }
}
}
