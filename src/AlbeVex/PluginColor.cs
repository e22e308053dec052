namespace AlbeVex
{
    /// <summary>
    /// Colour bits: a slot takes a plugin whose colour shares its bit (Color &amp; slot colour), and a plugin type fits a
    /// colour whose bits meet its colortype; the mixed colours are the sums (Orange = Red | Yellow, Perpo = Red | Blue,
    /// Green = Yellow | Blue). Also the index into PluginManager.pluginObjs/pluginnames; 1..6 are the real colours
    /// (Random.Range(1, 7)), saved as an int.
    /// </summary>
    public enum PluginColor
    {
        Null = 0,
        Red = 1,
        Yellow = 2,
        Orange = 3,
        Blue = 4,
        Perpo = 5,
        Green = 6,
        All = 7,
    }
}
