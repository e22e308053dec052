/*
 * Eight room kinds, from Little = 0 to Tutorial = 7.
 */
namespace AlbeVex
{
    public enum RoomType
    {
        Little = 0,
        Mid = 1,
        Big = 2,
        Trap = 3,
        Chest = 4,
        Boss = 5,
        Test = 6,
        Tutorial = 7,
    }
}
