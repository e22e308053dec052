namespace AlbeVex
{
    /// <summary>
    /// Index into PluginManager.pluginObjs/pluginnames; 1..6 are the real colours (Random.Range(1, 7)), saved as an int.
    /// </summary>
    public enum PluginColor
    {
        Null = 0,
        Red = 1,
        Yellow = 2,
        Blue = 3,
        Orange = 4,
        Green = 5,
        Perpo = 6,
        All = 7,
    }
}
