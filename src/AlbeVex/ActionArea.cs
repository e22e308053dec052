/*
 * Names action areas; Center, value 0, is the only member.
 */
namespace AlbeVex
{
    public enum ActionArea
    {
        Center = 0,
    }
}
