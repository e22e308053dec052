namespace AlbeVex
{
    /// <summary>
    /// 1-based: code indexes currecyobjs[(int)type - 1], and tables store these ints.
    /// </summary>
    public enum CurrencyType
    {
        Gold = 1,
        Gem = 2,
        Video = 3,
    }
}
