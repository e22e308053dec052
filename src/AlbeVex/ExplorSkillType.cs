namespace AlbeVex
{
    public enum ExplorSkillType
    {
        ClickButton = 0,
    }
}
