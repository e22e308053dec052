/*
 * Seven reward kinds numbered 0 to 6, from LowMonster to BossMonster_Challenge.
 */
namespace AlbeVex
{
    public enum RewardType
    {
        LowMonster = 0,
        PoorMonster = 1,
        NormalMonster = 2,
        ElitMonster = 3,
        BossMonster = 4,
        BossMonster_First = 5,
        BossMonster_Challenge = 6,
    }
}
