/*
 * Two values, ClickButton = 0 and DragAim = 1.
 */
namespace AlbeVex
{
    public enum ExplorSkillType
    {
        ClickButton = 0,
        DragAim = 1,
    }
}
