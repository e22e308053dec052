/*
 * Two values, Up = 0 and Scale = 1.
 */
namespace AlbeVex
{
    public enum SummonType
    {
        Up = 0,
        Scale = 1,
    }
}
