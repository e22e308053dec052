/*
 * Three values: Random = 0, Center = 1, Corner = 2.
 */
namespace AlbeVex
{
    public enum MonsterTriggerPosType
    {
        Random = 0,
        Center = 1,
        Corner = 2,
    }
}
