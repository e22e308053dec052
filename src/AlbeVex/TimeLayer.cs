/*
 * Declares no members, so default(TimeLayer) is 0 and that value has no name.
 */
namespace AlbeVex
{
    public enum TimeLayer
    {
    }
}
