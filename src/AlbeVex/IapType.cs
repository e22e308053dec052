namespace AlbeVex
{
    /// <summary>
    /// Stored as an int in column 6 of the iapdata table; same order as the UIShop pages (0 gift, 1 gem, 2 gold).
    /// </summary>
    public enum IapType
    {
        Package = 0,
        Gem = 1,
        Gold = 2,
    }
}
