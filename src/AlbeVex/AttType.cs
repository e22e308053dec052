namespace AlbeVex
{
    /// <summary>
    /// The names matter: the attributedes and pluginas tables name these members (Enum.Parse, case-insensitive).
    /// </summary>
    public enum AttType
    {
        Hp = 0,
        Attack = 1,
        Defence = 2,
        MoveSpeed = 3,
        AttackRate = 4,
        AttackSpeed = 5,
        Crit = 6,
        CritDmg = 7,
        Dodge = 8,
        ClipAdd = 9,
        EquipCountAdd = 10,
        SprintCountAdd = 11,
        ExpAdd = 12,
        GoldAdd = 13,
        LootLuck = 14,
        KillRecoveryHpRate = 15,
        SkillDamageRate = 16,
        SkillLastTimeRate = 17,
        SkillCoolDownRate = 18,
    }
}
