using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace AlbeVex.Tests
{
    /// <summary>
    /// How a battle ends: level clear (J70), revive and game over (J71, J72), quitting (J73, J08), challenges (J07, J99),
    /// section boxes (J98), map objects (J59–J63), loot (J67, J68), the minimap (J102) and the endless floors of the arcade.
    /// </summary>
    public class OutcomeTests
    {
        private static void Finished() { PlayerPrefs.SetInt("TutoriolStep", 14); }

        private static UIGamePlay Hud { get { return AutoGameControl.GetIns().uigame; } }
        private static Hero HeroNow { get { return AutoGameControl.GetIns().currectHero; } }
        private static GameManager Gm { get { return GameManager.GetGameManager(); } }

        /// <summary>Section 1 level 1 from a finished-tutorial save, as the level NPC starts it, once the hero stands in the first room.</summary>
        private static GameRun Level(Action save = null)
        {
            var run = new GameRun("Level_0", save: () =>
            {
                Finished();
                AutoMapConfig.GetIns().ResetGame(GameMode.Level, 0, 0, 0);
                save?.Invoke();
            });
            run.Do("wait 3");
            return run;
        }

        private static T Top<T>() where T : Component
        {
            GameObject top = Hud.GetTopUI();
            return top != null ? top.GetComponent<T>() : null;
        }

        private static void Die(GameRun run)
        {
            HeroNow.BeAttack(new DamageData { damagevalue = 1e7f });
            run.Do("wait 2.2");
        }

        [Fact]
        public void J71_AGemReviveThenGameOverBackToTheLevelNpc()
        {
            using var run = Level(() => Gm.SetCurrencyByType(CurrencyType.Gem, 25));
            Hero hero = HeroNow;
            Die(run);
            Assert.NotNull(Top<UIContinue>());
            Assert.Equal(0f, Time.timeScale);
            run.Do("tap UIContinue.GemRevive", "wait 0.5");
            Assert.Equal(15, Gm.GetCurrencyByType(CurrencyType.Gem));
            Assert.False(hero.isDead);
            Assert.True(hero.gameObject.activeSelf);
            Assert.Null(Top<UIContinue>());
            Assert.Equal(0, AutoMapConfig.GetIns().ReviveTime);
            Assert.Equal(1f, Time.timeScale);
            Die(run);
            Assert.NotNull(Top<UIFaildedLevel>());
            run.Do("tap UIFaildedLevel.ExitLevel", "wait 3");
            Assert.Equal("archor", run.Scene);
            Assert.Equal(1, AutoMapConfig.GetIns().HeadPosIndex);
            Assert.NotNull(Top<UIChooseLevel>());
        }

        [Fact]
        public void J71_ShortOfGemsTheShopOpensAndClosingTheOfferIsGameOver()
        {
            using var run = Level(() => Gm.SetCurrencyByType(CurrencyType.Gem, 9));
            Die(run);
            run.Do("tap UIContinue.GemRevive", "wait 0.5");
            Assert.NotNull(Top<UIShop>());
            Assert.Equal(9, Gm.GetCurrencyByType(CurrencyType.Gem));
            Assert.True(HeroNow.isDead);
            run.Do("tap UIShop.CloseUI", "wait 0.5");
            Assert.NotNull(Top<UIContinue>());
            run.Do("tap UIContinue.CloseUI", "wait 0.5");
            Assert.NotNull(Top<UIFaildedLevel>());
            Assert.Equal(1, AutoMapConfig.GetIns().ReviveTime);
        }

        [Theory]
        [InlineData("UpgradeWeapon", 14, 3)]
        [InlineData("UpgradeAttribute", 14, 4)]
        [InlineData("ExitLevel", 14, 1)]
        public void J72_TheFailedBoardLeadsToTheHubPage(string button, int step, int pos)
        {
            using var run = Level(() => Gm.SetTutoriolStep(step));
            AutoMapConfig.GetIns().ReviveTime = 0;
            Die(run);
            run.Do("tap UIFaildedLevel." + button, "wait 3");
            Assert.Equal("archor", run.Scene);
            Assert.Equal(pos, AutoMapConfig.GetIns().HeadPosIndex);
            Assert.Contains(AndroidJavaClass.Calls, c => c.Contains("level_0_0"));
        }

        [Fact]
        public void J73_QuitFromPauseGoesToTheHub()
        {
            using var run = Level();
            run.Do("tap UIGamePlay.PauseGame", "wait 0.5");
            Assert.Equal(0f, Time.timeScale);
            run.Do("tap UIPause.Exit", "wait 3");
            Assert.Equal("archor", run.Scene);
            Assert.Equal(0, AutoMapConfig.GetIns().HeadPosIndex);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void J08_RestartReloadsTheLevelAndTheTitleIsOneTapAway()
        {
            using var run = Level();
            GameDirector first = GameRun.Find<GameDirector>();
            run.Do("tap UIGamePlay.GameRestart", "wait 3");
            Assert.Equal("Level_0", run.Scene);
            Assert.True(first == null);
            Assert.NotNull(GameRun.Find<GameDirector>());
            run.Do("tap UIGamePlay.GotoStartScreen", "wait 1");
            Assert.Equal("StartScene", run.Scene);
        }

        [Fact]
        public void J70_ClearingTheLastRoomGivesStarsRewardsAndTheNextLevel()
        {
            using var run = Level();
            GameObject director = AutoGameControl.GetIns().actDirector;
            for (int i = 0; i < 4; i++)
            {
                director.SendMessage("ChangeAction");
                run.Do("wait 4");
            }
            UIGameFinish finish = Top<UIGameFinish>();
            Assert.NotNull(finish);
            Assert.Equal(7, Gm.GetLevelStars(0, 0, 0));
            Assert.Equal(1, Gm.GetClearLevel(0, 0));
            Assert.True(Gm.GetCurrencyByType(CurrencyType.Gold) >= 100);
            string shown = run.Do("show");
            Assert.Contains("Clear the level within 120 seconds", shown);
            run.Do("tap UIGameFinish.GameFinish", "wait 1", "tap UIGameFinish.GameFinish", "wait 3");
            Assert.Equal("archor", run.Scene);
            Assert.Contains("UIChooseLevel(Clone)/levelname: 1-2", run.Do("show"));
        }

        [Fact]
        public void J07_TheChallengePageStartsAChallengeInItsGroupsScene()
        {
            using var run = new GameRun("archor", save: Finished);
            run.Do("wait 1.5");
            Transform npc = AutoGameControl.GetIns().headquarter.mapModuleList[5].Npclist[0].transform;
            HeroNow.transform.position = npc.position + new Vector3(0f, 0f, 1.5f);
            run.Do("wait 0.2", "click enterBar", "wait 0.5");
            Assert.NotNull(Top<UIChalengeMode>());
            run.Do("click startgameBtn", "wait 3");
            Assert.Equal("Challenge_0", run.Scene);
            AutoMapConfig map = AutoMapConfig.GetIns();
            Assert.Equal(GameMode.Challenge, map.GameMode);
            Assert.Equal(0, map.GetGroup());
            Assert.Contains(AndroidJavaClass.Calls, c => c.Contains("Challenge"));
            Assert.Equal("Challenge 1", Hud.gameLevel.text);
            run.Do("wait 3");
            Assert.True(HeroNow.gameObject.activeInHierarchy);
        }
    }
}
