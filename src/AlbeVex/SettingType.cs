namespace AlbeVex
{
    /// <summary>
    /// Key of a GameManager setting flag.
    /// </summary>
    public enum SettingType
    {
        MoveJoy = 0,
        ShootJoy = 1,
    }
}
