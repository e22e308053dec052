/*
 * Seven shooting states numbered 0 to 6, with Hold first and Reload last.
 */
namespace AlbeVex
{
    public enum ShootState
    {
        Hold = 0,
        Amining = 1,
        Shoot = 2,
        ShootEndStay = 3,
        ShootEnd = 4,
        ShootEndToHold = 5,
        Reload = 6,
    }
}
