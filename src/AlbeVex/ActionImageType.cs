namespace AlbeVex
{
    /// <summary>
    /// The value is UIVirualJoy.StopJoy's joystick code: 2 = the right (shoot) joysticks.
    /// </summary>
    public enum ActionImageType
    {
        ShootBtn = 2,
    }
}
