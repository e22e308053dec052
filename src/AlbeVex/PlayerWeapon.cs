using UnityEngine;
using System.Collections.Generic;

namespace AlbeVex
{
    /// <summary>
    /// One equipped gun of the hero: its save data, its gun prefab and the skill objects created
    /// for the gun's skill slots.
    /// </summary>
    public class PlayerWeapon
    {
        public GunData gundata;
        /// <summary>
        /// The gun prefab (GunData.GetGunObj); Hero instantiates it into the hands.
        /// </summary>
        public GameObject gun;
        public List<SkillBase> skillList;
    }
}
