/*
 * Seven action types, explicitly numbered from Null = 0 to Boss = 6.
 */
namespace AlbeVex
{
    public enum ActionType
    {
        Null = 0,
        Road = 1,
        Start = 2,
        End = 3,
        Action = 4,
        Tutorial = 5,
        Boss = 6,
    }
}
