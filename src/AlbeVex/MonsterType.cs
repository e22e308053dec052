namespace AlbeVex
{
    /// <summary>
    /// Slot in AutoMapConfig.MonsterList (0 Low .. 4 Boss); (int)type is also the index given to ResetAttribute and DeadReward.
    /// </summary>
    public enum MonsterType
    {
        Low = 0,
        Poor = 1,
        Normal = 2,
        Elite = 3,
        Boss = 4,
    }
}
