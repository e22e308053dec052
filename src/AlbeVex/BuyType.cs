namespace AlbeVex
{
    /// <summary>
    /// Stored as an int in column 7 of the iapdata table.
    /// </summary>
    public enum BuyType
    {
        Gem = 0,
        Iap = 1,
    }
}
