using System;
using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// A hero passive as listed in PassiveManager: unlockable from player level unlockLevel for
    /// unlockPrice of currency ctype; bought state is kept by GameManager.Get/SetPossiveSkillState(ID).
    /// </summary>
    [Serializable]
    public class PassiveSkill
    {
        public int ID;
        public string passiveName;
        public string passiveDes;
        public Sprite icon;
        public int unlockLevel;
        public int unlockPrice;
        public CurrencyType ctype = CurrencyType.Gold;
    }
}
