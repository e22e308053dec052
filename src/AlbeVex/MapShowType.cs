/*
 * Two values, RoundBig = 0 and RoundSmall = 1.
 */
namespace AlbeVex
{
    public enum MapShowType
    {
        RoundBig = 0,
        RoundSmall = 1,
    }
}
