/*
 * Two dialogue sides, Left = 0 and Right = 1.
 */
namespace AlbeVex
{
    public enum DialogueSide
    {
        Left = 0,
        Right = 1,
    }
}
