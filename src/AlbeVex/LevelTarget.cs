namespace AlbeVex
{
    /// <summary>
    /// Starts at 1: LevelConfig reads targetstringIDlist[(int)target - 1], and the level table stores these ints.
    /// </summary>
    public enum LevelTarget
    {
        ClearLevel = 1,
        ClearTime = 2,
        HeroLife = 3,
    }
}
