/*
 * Seventeen attribute kinds numbered 0 to 16; GameManager reads ADDGUN to decide how many gun
 * slots the player has.
 */
namespace AlbeVex
{
    public enum AttributeType
    {
        ATK = 0,
        HP = 1,
        CIR = 2,
        CRIDMG = 3,
        EXP = 4,
        GOLD = 5,
        LUCK = 6,
        DODGE = 7,
        ADDGUN = 8,
        SKILL_DMG = 9,
        SKILL_TIME = 10,
        SKILL_CD = 11,
        SPRINT = 12,
        ATK_SPD = 13,
        KILL_HP = 14,
        CLIP_ADD = 15,
        ATKRT = 16,
    }
}
