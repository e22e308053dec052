/*
 * Three values: Empty = 0, Floor = 1, S_wall = 2.
 */
namespace AlbeVex
{
    public enum GirdType
    {
        Empty = 0,
        Floor = 1,
        S_wall = 2,
    }
}
