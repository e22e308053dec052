/*
 * Aim-then-release trigger mode. While fire is held, OpenFire adds the frame time to m_shootdelay
 * and returns false. On the first call it also spawns an aiming line that scales over the shoot
 * delay. On release, CloseFire removes the line and fires the gun once. CancelFire removes it and
 * calls the gun's CloseFire instead, so no shot is fired. Both reset the accumulated time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
namespace AlbeVex{
public class GunAmingShoot : GunShootBase
{	
	public GameObject aminline;
	public Transform amintrans;
	bool isaming = false;
	GameObject eff;
	public override bool OpenFire (GameObject shooter,float adddelay)
		{		
			if (!isaming) {
				isaming = true;
			// The timer restarts only when a new aim begins, not on every held frame.
			m_shootdelay = 0;
				StartCoroutine ("PlayAmingEffect");
			}
		m_shootdelay += adddelay;
			return false;
		}

		public override bool CloseFire (GameObject shooter)
		{ 
			if (isaming) {
				isaming = false;
				StopCoroutine ("PlayAmingEffect");
				if (eff != null) {				
					Destroy (eff);
					eff = null;
				}
				// The shot comes on release regardless of how long the aim was held.
				GetComponent<GunBase> ().OpenFire (shooter, 1);
			m_shootdelay = 0;
				return true;
			}
			return false;
		}

public override bool CancelFire(GameObject shooter)
		{
		if (isaming) {
			isaming = false;
			StopCoroutine ("PlayAmingEffect");
			if (eff != null) {				
				Destroy (eff);
				eff = null;
			}
			GetComponent<GunBase> ().CloseFire (shooter, 1);
			m_shootdelay = 0;
			return true;
		}
			return false;
		}

	/// <summary>
	/// Time left until the aim is complete. It goes negative once the hold passes the shoot delay.
	/// </summary>
	public override float GetShootTime ()
		{
		int index = GetComponent<GunAttribute>().GunData.gunStarsLevel-1;
			return gunShootDelay[index]-m_shootdelay;
		}


		IEnumerator PlayAmingEffect()
		{
			if (eff != null) {
				Destroy (eff);				
			}
			eff = GameObject.Instantiate (aminline);
			eff.transform.SetParent (amintrans);
			eff.transform.localPosition = new Vector3 ();
			eff.transform.localRotation = Quaternion.identity;
		if (eff.GetComponent<ScaleAimingLine> ()) {
			int index = GetComponent<GunAttribute>().GunData.gunStarsLevel-1;
			eff.GetComponent<ScaleAimingLine> ().scaledelay = gunShootDelay [index];
		}

			// Keeps the coroutine alive until StopCoroutine is called by name. The line object
			// itself is destroyed only by CloseFire or CancelFire.
			while(true){
				yield return null;
		}
		}
}
}
