/*
 * Plain data holders for weapon stats and gun catalogue entries. Only WeaponData contains logic,
 * which is a level-based attack bonus.
 */
using UnityEngine;
namespace AlbeVex{
public class WeaponData
{
    public int unlockLevel;
    public float attack;
    public float normalAddAttack;
    public int normalAddLevel;
    public int plusLevelPrice;
    public int baseLevelPrice;
    public int plusTopPrice;
    /// <summary>
    /// The bonus grows in a straight line up to normalAddLevel and then stays fixed. For example,
    /// with attack 10, bonus 5 and cap level 10, level 4 gives 10+4*5/10 = 12, and level 10 or
    /// higher gives 15.
    /// </summary>
    public float GetAttack(int gunlevel)
    {
        float add = 0;
        if (gunlevel < normalAddLevel)
        {
            add = gunlevel * normalAddAttack / normalAddLevel;
        }
        else
        {
            add = normalAddAttack;
        }
        return attack + add;
    }
}
	
public class GunInfor
{
	public string prefebstr;
    public int nameid;
    public int desid;
    public int weight;
    public int quelty;
}
}
