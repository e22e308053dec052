/*
 * Charge trigger mode. While fire is held, OpenFire adds the frame time and updates a charge bar
 * UI. A coroutine shows a one-second charge effect and then a looping hold effect. On release,
 * CloseFire fires once with the charge reached. CancelFire passes that charge to the gun's
 * CloseFire instead. Both tear down the bar and effects and reset the timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
namespace AlbeVex{
public class GunChargeShoot : GunShootBase
{
	public float[] chargeNumber;
	public GameObject chargeEffect;
	public GameObject holdEffect;
	public Transform chargeTrans;

	bool isStorage = false;
	GameObject eff;
	UIChargeBar chargebar;
	public override bool OpenFire (GameObject shooter,float adddelay)
		{		
		if (!isStorage) {
			isStorage = true;
			m_shootdelay = 0;
			int index = GetComponent<GunAttribute>().GunData.gunStarsLevel-1;
			// The bar is created only when a charge begins. It must exist before SetChargeNumber
			// runs below.
			chargebar =	AutoGameControl.GetIns().uigame.ShowChargeUI(shooter,chargeNumber[index]);
				StartCoroutine ("PlayChargeEffect");
			}
		m_shootdelay += adddelay;

		chargebar.SetChargeNumber(GetChargeNumber());
			return false;
		}

		public override bool CloseFire (GameObject shooter)
		{ 
			if (isStorage) {
				isStorage = false; 
				StopCoroutine ("PlayChargeEffect");
				Destroy(chargebar.gameObject);
				if (eff != null) {	
					eff.transform.SetParent(null,true);
					eff.GetComponent<ParticleSystem> ().Stop (true);
				Destroy (eff,1f);
					eff = null;

				}
				// The charge is read before m_shootdelay is zeroed. Swapping these two steps would
				// always fire with zero charge.
				GetComponent<GunBase> ().OpenFire (shooter, GetChargeNumber ());
			m_shootdelay = 0;
				return true;
			}
			return false;
		}

public override bool CancelFire(GameObject shooter)
		{
		if (isStorage) {
			isStorage = false; 
			StopCoroutine ("PlayChargeEffect");
			Destroy(chargebar.gameObject);
			if (eff != null) {	
				eff.transform.SetParent(null,true);
				eff.GetComponent<ParticleSystem> ().Stop (true);
				Destroy (eff,1f);
				eff = null;

			}
			GetComponent<GunBase> ().CloseFire (shooter, GetChargeNumber ());
			m_shootdelay = 0;
			return true;
		}
			return false;
		}

	/// <summary>
	/// Charge is elapsed time divided by the shoot delay, capped per level. For example, delay 0.5
	/// and 1.2 s held gives 2.4, which a cap of 2 reduces to 2.
	/// </summary>
	public float GetChargeNumber()
		{			
			int index = GetComponent<GunAttribute>().GunData.gunStarsLevel-1;
			float charge = m_shootdelay/gunShootDelay[index];
			if (charge > chargeNumber[index]) {
				charge = chargeNumber[index];
			}
			return charge;
		}

	public override float GetShootTime ()
		{
			int index = GetComponent<GunAttribute>().GunData.gunStarsLevel-1;
			return gunShootDelay[index]-m_shootdelay;
		}

		IEnumerator PlayChargeEffect()
		{
			if (eff != null) {
				Destroy (eff);				
			}
			eff = GameObject.Instantiate (chargeEffect);
			eff.transform.SetParent (chargeTrans);
			eff.transform.localPosition = new Vector3 ();
			// After one second, the charge effect fades and is destroyed, then it is replaced by
			// the hold effect.
			yield return new WaitForSeconds (1f);
			eff.GetComponent<ParticleSystem> ().Stop (true);
			Destroy (eff,1f);
			eff = GameObject.Instantiate (holdEffect);
			eff.transform.SetParent (chargeTrans);
			eff.transform.localPosition = new Vector3 ();
			while(true){
				yield return null;
		}
		}
}
}
