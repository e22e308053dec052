namespace AlbeVex
{
    /// <summary>
    /// The int value is what tracking reports for a step; the saved tutorial progress is a separate int (Headquarter.GetTutorialByStep).
    /// </summary>
    public enum TutorialStep
    {
        Null = 0,
        Move = 1,
        Shoot = 2,
        LootGun = 3,
        Skill = 4,
        Skill2 = 5,
        UnlockLevel = 6,
        MoveToLevel = 7,
        Shop = 8,
        WeaponUpdate = 9,
        AttributeUpdate = 10,
        UpgradeInLevelUI = 11,
        UnlockDungeons = 12,
        Lottery = 13,
        WathcTV = 14,
        UnlockLevelHard = 15,
    }
}
