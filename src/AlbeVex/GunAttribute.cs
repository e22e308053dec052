/*
 * Per-gun settings on the gun object: mount anchors, size, hold style, part and component counts,
 * icons, and the runtime hand index and GunData assigned by other code. GetGunAttibuteList builds
 * the stat list for display. It starts with bullet damage from GunBase, then adds
 * GunBase.GetGunDes entries and then GunShootBase.GetShootDes entries, so the gun object needs
 * both components.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AlbeVex
{
public enum WeaponAnchor
{
    Lefthand = 0,
    Righthand = 1,
	Middle = 2,
	Backpack = 3,
}
public enum GunSize
{
    Large = 0,
    Medium = 1,
    Small = 2
}
public enum GunHoldType
{
    DoubleHolder = 0,
    Shoulder = 1,
    Hip = 2,
}


public class GunAttribute : MonoBehaviour
{
	public int[] partcounts;
	public int[] baselevelCompons;
	public int[] pluslevelCompons;
		public Sprite[] gunconericons;
    public Sprite icon;
    public WeaponAnchor firstAnchor;
    public WeaponAnchor secondAnchor;
    public GunSize gunSize;
    public GunHoldType gunHoldType;
    int m_handIndex = 0;
    /// <summary>
    /// Read by guns such as CannonGun to pick which hand the recoil shake applies to.
    /// </summary>
    public int HandIndex { get { return m_handIndex; } set { m_handIndex = value; } }
    GunData m_gd;
    public GunData GunData { get { return m_gd; } set { m_gd = value; } }
    /// <summary>
    /// Star levels below 1 are clamped to index 0. Levels above the array length are not checked.
    /// </summary>
    public float GetBulletDamage(int starlevel)
    {
        int index = starlevel - 1;
        if (index < 0)
        {
            index = 0;
        }
        return GetComponent<GunBase>().bulletDamages[index];
    }


	public List<GunDes>	GetGunAttibuteList(int starlevel)
	{
		
		List<GunDes> listdes = new List<GunDes> ();

		listdes.Clear ();
		GunDes des ;
		des = new GunDes ();
		des.name = TextConfig.GetIns ().GetText (377);
		// Damage is shown as a percentage, so a multiplier of 1.5 shows as "150%".
		des.valuef =GetBulletDamage(starlevel)*100f;
		des.maxvalue = 3000;
		des.valuestr = des.valuef.ToString () + "%";
		listdes.Add (des);
		List<GunDes> gunlist = GetComponent<GunBase>().GetGunDes(starlevel);
		for (int i = 0; i < gunlist.Count; i++) {
			listdes.Add (gunlist [i]);
		}
		gunlist.Clear ();
		gunlist = GetComponent<GunShootBase> ().GetShootDes (starlevel);
		for (int i = 0; i < gunlist.Count; i++) {
			listdes.Add (gunlist [i]);
		}
		return listdes;
	}

	/// <summary>
	/// Always returns an empty dictionary.
	/// </summary>
	public Dictionary<AttType,float>	GetGunAttribute()
		{
		return new Dictionary<AttType,float>();
		
		}

}
}
