namespace AlbeVex
{
    /// <summary>
    /// Stored as an int (loot type column) in the level, box, package, lottery, redeem code and iap tables.
    /// </summary>
    public enum LootRewardType
    {
        Null = 0,
        Currecy = 1,
        Compon = 2,
        Gun = 3,
        Plugin = 4,
        GunPiece = 5,
        Charactor = 6,
        Buff = 7,
    }
}
