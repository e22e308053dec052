namespace AlbeVex
{
    /// <summary>
    /// AI states of AIbase; UNLOCK = 1 is also the saved "owned" actor state (GetActorState > 0 means owned).
    /// </summary>
    public enum ActorState
    {
        Null = 0,
        UNLOCK = 1,
        Stand = 2,
        Follow = 3,
        HoldMove = 4,
        RoundMove = 5,
    }
}
