namespace AlbeVex
{
    /// <summary>
    /// HoldTime is 1 so that a skill's default step (0) is not the hold phase.
    /// </summary>
    public enum SkillStep
    {
        HoldTime = 1,
    }
}
