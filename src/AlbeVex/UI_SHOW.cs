/*
 * Three values: Field = 0, Show = 1, Scale = 2.
 */
namespace AlbeVex
{
    public enum UI_SHOW
    {
        Field = 0,
        Show = 1,
        Scale = 2,
    }
}
