/*
 * Declares no members, so default(CubeType) is 0 and that value has no name.
 */
namespace AlbeVex
{
    public enum CubeType
    {
    }
}
