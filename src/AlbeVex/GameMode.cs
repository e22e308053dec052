/*
 * Five game modes numbered 0 to 4, with Tutorial first.
 */
namespace AlbeVex
{
    public enum GameMode
    {
        Tutorial = 0,
        Level = 1,
        Challenge = 2,
        Endless = 3,
        HeadMain = 4,
    }
}
