/*
 * Five item kinds, from Gold = 0 to Gun = 4.
 */
namespace AlbeVex
{
    public enum ItemType
    {
        Gold = 0,
        Gem = 1,
        Life = 2,
        Exp = 3,
        Gun = 4,
    }
}
