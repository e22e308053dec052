/*
 * Base for gun behaviours. Trigger components call OpenFire and CloseFire, and subclasses override
 * them to spawn bullets. bulletDamages is indexed by star level minus one.
 */
using UnityEngine;
using System.Collections.Generic;
namespace AlbeVex{
public class GunBase : MonoBehaviour
{	
	public GameObject bullet;
	public GameObject shootEffet;
	public string bulleDes;
	public AudioClip reload;
	public float[] bulletDamages;
	public Transform shootTrans;
    public virtual void OpenFire(GameObject shooter,float para)
    {

    }
		public virtual void CloseFire(GameObject shooter,float para)
			{
			
			}

	public virtual List<GunDes> GetGunDes(int gunstars)
		{
		return new List<GunDes>();
		}

public virtual void ShootSpecialBullet()
{

}
		/// <summary>
		/// Destroy is deferred until the end of the frame, so the children stay in place and index
		/// i stays valid throughout the loop.
		/// </summary>
		public void RemoveShootEffect()
			{
				for (int i = 0; i < shootTrans.childCount; i++) {
					Destroy (shootTrans.GetChild (i).gameObject);
				}
			}
}
}
