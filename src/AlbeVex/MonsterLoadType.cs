/*
 * Three values: OneByOnePoint = 0, Random = 1, RoundTarget = 2.
 */
namespace AlbeVex
{
    public enum MonsterLoadType
    {
        OneByOnePoint = 0,
        Random = 1,
        RoundTarget = 2,
    }
}
