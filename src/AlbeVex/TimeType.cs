namespace AlbeVex
{
    /// <summary>
    /// Key of a GameManager saved date.
    /// </summary>
    public enum TimeType
    {
        GunShop = 0,
        WatchVIDEO = 1,
    }
}
