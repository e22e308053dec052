/*
 * Plays the game through GameRun and checks guns, skills, heroes, talents and hero and monster
 * stats against fixed expected values. Each test builds a new GameRun, which clears the game's
 * singletons and points PlayerPrefs at a new file, so every test starts from default save data
 * unless it writes its own. Hub writes PlayerPrefs before the scene loads, then waits for the hero
 * to appear. The play tests press sticks and buttons by name and then read the hero's state,
 * bullets in the scene and the clip text shown on screen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace AlbeVex.Tests
{
    /// <summary>
    /// Guns; skills, heroes, talents and the hero and monster stats; each hero as it plays.
    /// </summary>
    public class ActorDataTests
    {
        /// <summary>
        /// Fetched again on every access rather than kept, because each GameRun nulls the game's
        /// static singleton fields and a held reference would belong to the previous run.
        /// </summary>
        private static GameManager Gm { get { return GameManager.GetGameManager(); } }
        private static GunManager Guns { get { return GunManager.GetIns(); } }

        /// <summary>The hub with the given hero and only the given gun equipped, once the hero has appeared and reloaded.</summary>
        private static GameRun Hub(string hero, int gun = 2)
        {
            // The save action runs after the new PlayerPrefs file is chosen and the singletons are
            // cleared, but before the scene loads, so the scene reads these values on startup.
            var run = new GameRun("archor", save: () =>
            {
                PlayerPrefs.SetInt("TutoriolStep", 14);
                Gm.SetCurrectHero(hero);
                Guns.UnlockGun(gun, 1);
                // Clearing gun 2 before equipping the chosen gun keeps the order safe for every
                // case: with gun 2 itself, the second call equips it again, so gun 2 is not left
                // cleared.
                Guns.SetGunEquip(2, 0);
                Guns.SetGunEquip(gun, 1);
                // Writes the gun data into the prefs file; without this the loaded scene would see
                // only the default equipped gun.
                Guns.SaveGunData();
            });
            // Four seconds gives the hero time to appear and finish reloading, so the clip text is
            // full when the tests read it.
            run.Do("wait 4");
            return run;
        }

        /// <summary>
        /// Compared as text, so a changed count shows up as a changed string, for example "6"
        /// becoming "5".
        /// </summary>
        private static string Clips(Hero hero) { return hero.heroCanvas.clipsbar.num.text; }

        [Theory]
        [InlineData("ranger")]
        [InlineData("vanguard")]
        [InlineData("engineer")]
        public void EachHeroWalksShootsReloadsAndUsesItsSkill(string id)
        {
            using GameRun run = Hub(id);
            Hero hero = AutoGameControl.GetIns().currectHero;
            // Unity appends "(Clone)" to instantiated objects, and "6" is the full clip of gun 2,
            // which Hub equips by default.
            Assert.Equal((id + "(Clone)", "6"), (hero.name, Clips(hero)));
            Vector3 start = hero.transform.position;
            // Drags the left stick 100 pixels to the right and holds it for one second.
            run.Do("down leftJoy 300 240", "drag leftJoy 400 240", "wait 1", "up leftJoy");
            // The range allows for speeding up and stopping, and only checks that the hero moved
            // to the right.
            Assert.InRange(hero.transform.position.x - start.x, 2f, 5f);

            run.Do("down autoShootJoy 1620 240", "wait 1.5");
            Assert.Equal(ShootState.Shoot, hero.shootState);
            Assert.NotNull(hero.m_rightHand.Find("weapon"));
            run.Do("up autoShootJoy", "wait 0.5");
            // A shot was fired if the clip no longer reads "6".
            Assert.NotEqual("6", Clips(hero));
            run.Do("click skillBar1", "wait 0.1");
            // Each "id != hero ||" check passes for the other heroes, so only the hero being
            // tested must meet its condition.
            Assert.True(id != "ranger" || hero.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("sprint"));
            Assert.True(id != "vanguard" || hero.GetComponentInChildren<HeroShield>() != null);
            Assert.True(id != "engineer" || GameRun.Find<AutoBase>() != null);
            run.Do("down skillbar2", "up skillbar2", "wait 0.1");
            // This is checked right after the second skill button is pressed and released, before
            // the three-second wait.
            Assert.Equal(1.5f, hero.GetActorAttribute(AttType.AttackSpeed));
            run.Do("wait 3");
            // Three seconds after the trigger is released, the shoot state is back to Hold.
            Assert.Equal(ShootState.Hold, hero.shootState);
        }

        /// <summary>Each gun kind with its shoot mode, held where its anchors say, spends rounds while the trigger is held or on release.</summary>
        [Theory]
        [InlineData(1, "righthand")]
        [InlineData(3, "shoulder")]
        [InlineData(4, "shoulder")]
        [InlineData(5, "righthand")]
        [InlineData(6, "righthand")]
        [InlineData(7, "righthand lefthand")]
        [InlineData(8, "righthand")]
        public void EveryGunFiresFromItsAnchor(int gun, string anchors)
        {
            using GameRun run = Hub("ranger", gun);
            Hero hero = AutoGameControl.GetIns().currectHero;
            string full = Clips(hero);
            // Anchors are checked in the order right hand, left hand, shoulder, and each one that
            // holds a child is named; for gun 7 the result is "righthand lefthand".
            Assert.Equal(anchors, string.Join(" ", new[] { hero.m_rightHand, hero.m_leftHand, hero.m_shold }.Where(t => t.childCount > 0).Select(t => t.name)));
            run.Do("down autoShootJoy 1620 240", "wait 1.5");
            // Looks for a bullet while the trigger is still held; guns that fire only on release
            // have none yet.
            bool held = GameRun.Find<AttackBase>() != null;
            run.Do("up autoShootJoy", "wait 0.1");
            // Either a bullet was seen while held or one appears 0.1 seconds after release, which
            // covers both shoot modes.
            Assert.True(held || GameRun.Find<AttackBase>() != null);
            Assert.NotEqual(full, Clips(hero));
        }

        /// <summary>The body turns to where the hero aims, so auto-aimed shots hit a monster off to the side.</summary>
        [Fact]
        public void AutoAimedShotsHitAMonsterToTheSide()
        {
            using GameRun run = Hub("ranger", 1);
            Hero hero = AutoGameControl.GetIns().currectHero;
            // The monster is placed 4 units along both x and z, diagonally off to the side of the
            // hero.
            ActorBase monster = Object.Instantiate(Resources.Load<GameObject>("prefeb/monster/m_melee"),
                hero.transform.position + new Vector3(4f, 0f, 4f), Quaternion.identity).GetComponent<ActorBase>();
            run.Do("down autoShootJoy 1620 240", "wait 1");
            Assert.Equal(Vector3.forward, hero.transform.forward);
            // Any life below full means at least one shot hit; the message shows the value if the
            // check fails.
            Assert.True(monster.m_lifePercent < 1f, "life " + monster.m_lifePercent);
            run.Do("up autoShootJoy");
        }

        [Fact]
        public void GunsLoadAndAnswerWithTheDefaultGunEquipped()
        {
            using var run = new GameRun();
            List<GunData> list = Guns.GetGunList();
            // Guns 1 to 8, listed in id order.
            Assert.Equal(Enumerable.Range(1, 8), list.Select(g => g.gunid));
            foreach (GunData g in list)
            {
                GameObject gun = g.GetGunObj();
                Assert.Equal(5, g.MaxStars);
                Assert.NotNull(gun.GetComponent<GunBase>().bullet.GetComponent<AttackBase>());
                Assert.Equal(5, gun.GetComponent<GunShootBase>().clipNumber.Length);
                Assert.NotNull(gun.GetComponent<AutoRewardBase>());
                Assert.NotEqual(string.Empty, TextConfig.GetIns().GetText(g.GunNameID));
            }
            Assert.Equal("gun_rail", Guns.GetGunInfor(5).prefebstr);

            // Assert.Single also returns the only equipped gun, so its fields can be checked next.
            GunData first = Assert.Single(Guns.GetEquipGunList());
            Assert.Equal((2, 1, 1, 0), (first.gunid, first.gunStarsLevel, first.equepState, Guns.GetEquipChooseIndex()));
            Assert.Equal(new[] { 0 }, first.gunSkillList);
            Assert.Equal(new[] { 2 }, Guns.GetUnlockGunList().Select(g => g.gunid));

            Assert.Equal(10, Guns.GetMaxBaseLevel());
            Assert.Equal((10f, 24f, 50f), (first.GunAttack, Guns.GetGunAttack(5, 2), Guns.GetGunAttack(12, 9)));
            Assert.Equal(10f, Guns.GetEquipGunAttribute()[AttType.Attack]);
            // The dictionaries are compared by their contents.
            Assert.Equal(new Dictionary<int, int> { { 3, 2 }, { 4, 1 } }, Guns.GetBaseLevelUpComponList(2, 0));
            Assert.Equal(new Dictionary<int, int> { { 1, 2 }, { 2, 1 } }, Guns.GetPlusLevelUpComponList(2, 5, 1));
            Assert.Equal(30, Guns.GetGunPieceCount(2, 2));
        }

        [Fact]
        public void GunsComeBackFromTheSaveAndAnUnreadableSaveStartsOver()
        {
            string saved;
            using (var first = new GameRun())
            {
                Guns.UnlockGun(5, 3);
                Guns.SetGunEquip(5, 2);
                Guns.AddGunBaseLevel(5, 5);
                Guns.AddGunPartPiese(5, 7);
                Guns.GetGunByID(3).SetGun(2);
                Guns.SetEquipChooseIndex(1);
                // Opens a second run on the same prefs file while the first is still alive; the
                // constructor clears the singletons, so every value below must come from the file.
                using var second = new GameRun(prefsFile: first.PrefsFile);
                GunData rail = Guns.GetGunByID(5);
                Assert.Equal((3, 5, 7, 2), (rail.gunStarsLevel, rail.gunBaseLevel, rail.gunPartCount, rail.equepState));
                // Gun 5 equipped with state 2 comes before gun 2.
                Assert.Equal(new[] { 5, 2 }, Guns.GetEquipGunList().Select(g => g.gunid));
                Assert.Equal(1, Guns.GetEquipChooseIndex());
                // The gun that gun 3 was set to is remembered, so setting another clears it.
                Guns.GetGunByID(3).SetGun(0);
                Assert.False(Guns.GetGunByID(2).IsEquip);
                // Saved so the last check can show that the unreadable save was replaced rather
                // than left as the old data.
                saved = Gm.GetGunDataList();
            }

            // Stores a string under the gun data key that cannot be parsed, before the scene
            // loads.
            using var broken = new GameRun(save: () => PlayerPrefs.SetString("GunDataList", "not a save"));
            // The guns are back at their defaults: only gun 2 is equipped and gun 5 is locked.
            Assert.Equal(new[] { 2 }, Guns.GetEquipGunList().Select(g => g.gunid));
            Assert.True(Guns.GetGunByID(5).IsLock);
            // The unreadable string has been overwritten with new saved data.
            Assert.NotEqual("not a save", Gm.GetGunDataList());
            Assert.NotEqual(saved, Gm.GetGunDataList());
        }

        [Fact]
        public void StarsAreCappedAndFourStarsBringASecondSkill()
        {
            using var run = new GameRun();
            // Asks for 9 stars; the checks below expect 5, the same as MaxStars.
            Guns.UnlockGun(7, 9);
            GunData lazer = Guns.GetGunByID(7);
            Assert.Equal((5, 2), (lazer.gunStarsLevel, lazer.gunSkillList.Count));
            Assert.Equal(-1, lazer.PartCountMax);

            Guns.UnlockGun(3, 1);
            // Starting at 1 star and adding 3 gives 4, which is enough for the second skill.
            Guns.AddGunStarsLevel(3, 3);
            Assert.Equal(2, Guns.GetGunByID(3).gunSkillList.Count);

            Guns.AddGunPlusLevel(3, 4);
            Guns.AddGunBaseLevel(3, 5);
            // Adding 5 base levels gives 5, while the plus level stays at 0.
            Assert.Equal((5, 0), (Guns.GetGunByID(3).gunBaseLevel, Guns.GetGunByID(3).gunPlusLevel));
            Guns.SetEquipChooseIndex(4);
            // An index of 4 is out of range here, and the choose index ends at 0.
            Assert.Equal(0, Guns.GetEquipChooseIndex());
        }

        [Fact]
        public void SkillsHeroesTalentsAndStatsLoad()
        {
            using var run = new GameRun();
            Assert.Equal(new[] { typeof(AddBuff), typeof(ActorShield), typeof(AddLifeSkill), typeof(SummonSkill), typeof(TimeSkill), typeof(ActorSkill) },
                SkillConfig.GetIns().skillList.Select(s => s.GetComponent<SkillBase>().GetType()));
            Assert.Equal("Rage", TextConfig.GetIns().GetText(SkillConfig.GetIns().GetSkillByID(0).GetComponent<SkillBase>().skillName));
            // There are six skills, at ids 0 to 5, so id 6 gives null.
            Assert.Null(SkillConfig.GetIns().GetSkillByID(6));

            ActorConfig actors = ActorConfig.GetIns();
            Assert.Equal("ranger", Gm.GetCurrectHeroID());
            // Only the first hero in the list has state 1; the others have 0.
            Assert.Equal(new[] { 1, 0, 0 }, actors.actorlist.Select(a => Gm.GetActorState(a.GetComponent<Hero>().actorID)));
            Assert.Equal((1, "engineer", 300), (actors.GetActorIndex("vanguard"), actors.GetActorStrIdByID(3), actors.GetActorPrice("vanguard")));
            // Unknown ids give -1, 0 and an empty string instead of throwing.
            Assert.Equal((-1, 0, string.Empty), (actors.GetActorIndex("nobody"), actors.GetActorPrice("nobody"), actors.GetActorStrIdByID(9)));
            Assert.StartsWith("Tough", actors.GetActorDes("vanguard"));

            AttributeConfig talents = AttributeConfig.GetIns();
            Assert.Equal(talents.unlockLevel.OrderBy(l => l), talents.unlockLevel);
            Assert.Equal(2, Gm.GetPlayerEquepMaxNumber());
            Gm.SetAttributeLevel(0, 3);
            // With these talent levels set, the maximum number of equipped guns goes from 2 to 3.
            Gm.SetAttributeLevel(4, 5);
            Assert.Equal((6f, 2f, 3), (talents.GetTalentAttribute()[AttType.Attack], talents.GetAttributeByType(AttributeType.ADDGUN), Gm.GetPlayerEquepMaxNumber()));
            Assert.Equal(("+6", 25), (talents.GetAttributeByIndex(0).ValueDes, talents.GetAttributeByIndex(0).LevelUpPrice));
            Assert.Equal("Attack", TextConfig.GetIns().GetText(talents.GetAttributeByIndex(0).name));

            ActorAttributeConfig stats = ActorAttributeConfig.GetIns();
            Dictionary<AttType, float> vanguard = stats.GetActorAttr(1, 2);
            Assert.Equal((820f, 21f), (vanguard[AttType.Hp], vanguard[AttType.Defence]));
            Dictionary<AttType, float> boss = stats.GetMonsterAttr((int)MonsterType.Boss, 1, 1);
            Assert.Equal((900f, 1.5f, 18.75f), (boss[AttType.Hp], boss[AttType.Defence], boss[AttType.Attack]));
            Assert.Equal(100, stats.GetPlayerExp());
            Gm.SetPlayerLevel(30);
            // At player level 30 the experience needed is 2000, compared with 100 at the starting
            // level.
            Assert.Equal(2000, stats.GetPlayerExp());
            List<LootData> loot = stats.GetRewardLoot(RewardType.BossMonster, 0, 0, 0);
            Assert.Equal(new[] { LootRewardType.Currecy, LootRewardType.Currecy, LootRewardType.Buff }, loot.Select(l => l.loottype));
            // GameRun seeds Random with 7, but the check still uses a range, so it does not depend
            // on the exact roll.
            Assert.InRange(loot[0].count, 50, 80);
        }
    }
}
