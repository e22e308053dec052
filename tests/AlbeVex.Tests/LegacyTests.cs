/*
 * Drives the LevelScene menu and the AutoMap grid room through GameRun's scripted commands (click,
 * drag, wait, show), then checks UI positions, scene names and saved state. Each test opens its
 * own GameRun in a using declaration, so the scene is torn down when the test ends; GridRoom hands
 * that ownership to its caller. At reads a UI object's anchored position and Near compares it
 * within a tolerance. Walk holds the move stick until the hero crosses a coordinate, which is how
 * the room tests place the hero beside a crate before pressing the enter bar.
 */
using System.Linq;
using AlbeVexPlayer;
using UnityEngine;
using Xunit;

namespace AlbeVex.Tests
{
    /// <summary>
    /// The older path: the LevelScene menu, its hero list and preview and passive skills, the
    /// prototype battle it starts, and the grid room's monster trigger, push-block puzzle and reset pad.
    /// </summary>
    public class LegacyTests
    {
        /// <summary>
        /// Looked up again on every access rather than cached.
        /// </summary>
        private static GameManager Gm { get { return GameManager.GetGameManager(); } }

        /// <summary>
        /// The cast throws InvalidCastException for an object without a RectTransform, so only UI
        /// objects can be named. The Vector2 anchored position widens to a Vector3 with z at 0, so
        /// it compares directly with Vector3 literals.
        /// </summary>
        private static Vector3 At(string name) { return ((RectTransform)Commands.Find(name).transform).anchoredPosition; }

        private static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
        {
            // The distance must be strictly under the tolerance. With the default 0.05, (0,
            // -480.04) passes against (0, -480) and (0, -480.06) fails.
            Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + ", was " + actual);
        }

        [Fact]
        public void BoardsSlideInAndPagesCloseOneAtATime()
        {
            using var run = new GameRun("LevelScene");
            // 1.1 seconds lets the boards finish sliding in before their resting positions are
            // read.
            run.Do("wait 1.1");
            Near(new Vector3(0f, -480f, 0f), At("bottomui"));
            Near(new Vector3(1200f, 0f, 0f), At("weaponui"));
            // Opening the weapon page slides it from x 1200 to 0 and pushes the bottom board
            // further down, from -480 to -600.
            run.Do("click weaponbtn", "wait 0.6");
            Near(Vector3.zero, At("weaponui"));
            Near(new Vector3(0f, -600f, 0f), At("bottomui"));
            run.Do("click gemshopbtn", "wait 0.6");
            Near(Vector3.zero, At("goldGemui"));
            // Back closes the shop only; the weapon page stays open, the boards stay away.
            run.Do("click backbtn", "wait 0.6");
            Near(new Vector3(1200f, 0f, 0f), At("goldGemui"));
            Near(Vector3.zero, At("weaponui"));
            // Only a bound is checked here: with two pages open, the bottom board lies somewhere
            // below -600.
            Assert.True(At("bottomui").y < -600f);
            // The second back closes the weapon page, and the longer wait lets both boards return
            // to their starting positions.
            run.Do("click backbtn", "wait 1.1");
            Near(new Vector3(1200f, 0f, 0f), At("weaponui"));
            Near(new Vector3(0f, -480f, 0f), At("bottomui"));
        }

        [Fact]
        public void LevelListStartsAnOpenLevelAndThePrototypeBattleEndsAtOnce()
        {
            using var run = new GameRun("LevelScene");
            // Pressing start before any level is chosen leaves the scene unchanged.
            run.Do("click levelbtn", "wait 0.6", "click startbtn");
            Assert.Equal("LevelScene", run.Scene);
            // level1 is not interactable, so clicking it changes nothing and the choice stays at
            // section 0, level 0.
            run.Do("click levelChooseui/content/1", "click levelChooseui/content/0", "click level1");
            Assert.Equal((0, 0), (Gm.ChooseSection, Gm.ChooseLevel));
            Assert.False(Commands.Find("level1").GetComponent<UnityEngine.UI.Button>().interactable);
            run.Do("click level0");
            // Indices are zero-based while the label is one-based, so section 0, level 0 shows as
            // 1-1.
            Assert.Contains("levelChooseui/chooseLvtext: 1-1", run.Do("show"));
            run.Do("click startbtn");
            // Both the loaded scene and the chosen level's config equal LegacyScenes.Prototype.
            Assert.Equal(LegacyScenes.Prototype, run.Scene);
            Assert.Equal(LegacyScenes.Prototype, Gm.GetChooseLevelConfig());
            // No kill target is ever set, so the battle's end check holds on its first frame.
            run.Do("wait 0.04");
            Assert.Equal("LevelScene", run.Scene);
        }

        [Fact]
        public void LevelPanelAndGoToGamePopupStartTheGridRoomBattle()
        {
            using var run = new GameRun("LevelScene");
            // sectionpic opens the level board at x 300 and drops the bottom board to -600, while
            // the section picture stays under secboard.
            run.Do("wait 1.1", "click sectionpic", "wait 0.6");
            Near(new Vector3(0f, -600f, 0f), At("bottomui"));
            Near(new Vector3(300f, 0f, 0f), At("lvboard"));
            Assert.Equal("secboard", Commands.Find("sectionpic").transform.parent.name);
            // gobtn followed by playbtn does not leave the scene; only after automapbtn does gobtn
            // load the AutoMap room.
            run.Do("click gobtn", "click playbtn");
            Assert.Equal("LevelScene", run.Scene);
            run.Do("click automapbtn", "click gobtn");
            Assert.Equal(LegacyScenes.AutoMap, run.Scene);
            Assert.Equal(LegacyScenes.AutoMap, Gm.GetChooseLevelConfig());
        }

        [Fact]
        public void HeroListPreviewAndGemUnlock()
        {
            using var run = new GameRun("LevelScene");
            ActorConfig config = ActorConfig.GetIns();
            // Each list entry shows the icon of the Hero on the matching actorlist prefab; entry 2
            // is checked before any click.
            Assert.Equal(config.actorlist[2].GetComponent<Hero>().icon, Commands.Find("actorlist/content/2").GetComponent<UIButtonActor>().actorimage.sprite);
            run.Do("click herosbtn", "wait 0.6", "click actorlist/content/1");
            UIActorShow show = GameRun.Find<UIActorShow>();
            Assert.Same(config.actorlist[1], show.GetCurrectActor());
            // Hero 1 is locked: the unlock button shows a price of 300 and the choose button is
            // hidden.
            Assert.Contains("unlockactor/price: 300", run.Do("show"));
            Assert.False(show.choosebtn.gameObject.activeSelf);

            // With too few gems, the unlock switches the chooser to UI state 3 and shows the top
            // board's back button.
            run.Do("click unlockactor");
            Assert.Equal(3, GameRun.Find<UIChooseScene>().GetUIState());
            Assert.True(GameRun.Find<UITopBoard>().back.gameObject.activeSelf);
            Gm.SetCurrencyByType(CurrencyType.Gem, 350);
            // Back leaves that state. With 350 gems, the second unlock pays 300 and leaves 50,
            // sets the actor state to 1 and makes hero 1 current.
            run.Do("click topui/back", "click unlockactor");
            string id = config.actorlist[1].GetComponent<Hero>().actorID;
            Assert.Equal((50, 1, id), (Gm.GetCurrencyByType(CurrencyType.Gem), Gm.GetActorState(id), Gm.GetCurrectHeroID()));
            Assert.Contains("topui/getmText: 50", run.Do("show"));
            Assert.False(show.unlockactor.gameObject.activeSelf);
        }

        [Fact]
        public void DraggingThePreviewTurnsTheHero()
        {
            using var run = new GameRun("LevelScene");
            Transform stand = GameRun.Find<UIActorShow>().actorbd.transform;
            run.Do("down rotatearea 100 500", "drag rotatearea 130 500", "wait 0.1");
            // 30 px to the right turns the stand by -30 * 50 / 30 degrees, once.
            Assert.Equal(310f, stand.localRotation.eulerAngles.y, 1);
            // Once the pointer is released, a further 170 px drag no longer turns the stand.
            run.Do("up rotatearea", "drag rotatearea 300 500", "wait 0.1");
            Assert.Equal(310f, stand.localRotation.eulerAngles.y, 1);
        }

        [Fact]
        public void PassiveSkillsShowTheirStateAndAreBoughtWithTheirCurrency()
        {
            // The save callback writes 50 gold straight into PlayerPrefs, which is below the first
            // skill's price of 100.
            using var run = new GameRun("LevelScene", save: () => PlayerPrefs.SetInt("Currency_Gold", 50));
            UIActorStars stars = GameRun.Find<UIActorStars>();
            string view = run.Do("show");
            Assert.Contains("actorstars/passiveName: Tough", view);
            Assert.Contains("actorstars/price: 100", view);
            // Slots 0 and 1 are reachable at player level 0, slot 2 (level 5) is locked; the first unbought one pulses.
            Assert.Equal(new[] { false, false, true }, stars.strength.Select(b => b.transform.GetChild(0).GetChild(0).gameObject.activeSelf));
            UIActorPossive possive = GameRun.Find<UIActorPossive>();
            // The canunlock marker sits over slot 0, the first unbought skill.
            Assert.True(possive.canunlock.gameObject.activeSelf);
            Assert.Equal(possive.posiveList[0].transform.position, possive.canunlock.transform.position);

            // Short of gold, levelup switches to UI state 3 and leaves both the gold and skill 1's
            // state unchanged.
            run.Do("click levelup");
            Assert.Equal(3, GameRun.Find<UIChooseScene>().GetUIState());
            Assert.Equal((50, 0), (Gm.GetCurrencyByType(CurrencyType.Gold), Gm.GetPossiveSkillState(1)));
            Gm.SetCurrencyByType(CurrencyType.Gold, 150);
            // With 150 gold the purchase costs 100 and leaves 50. It sets skill 1's state to 1,
            // hides levelup and turns slot 0's image white.
            run.Do("click topui/back", "click levelup");
            Assert.Equal((50, 1), (Gm.GetCurrencyByType(CurrencyType.Gold), Gm.GetPossiveSkillState(1)));
            Assert.False(stars.levelup.gameObject.activeSelf);
            Assert.Equal(Color.white, stars.strength[0].transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color);

            // Selecting the locked slot 2 shows its unlock level and keeps levelup hidden.
            run.Do("click strength2");
            Assert.Contains("actorstars/unlocktext: unlock in level 5", run.Do("show"));
            Assert.False(stars.levelup.gameObject.activeSelf);
        }

        private static GameRun GridRoom()
        {
            // Waits 4 seconds so the room and hero are in place; the caller owns the returned run
            // and disposes it.
            var run = new GameRun(LegacyScenes.AutoMap);
            run.Do("wait 4");
            return run;
        }

        /// <summary>Holds the move stick full right or left (dx) or up or down (dz) until the hero's x or z reaches to.</summary>
        private static void Walk(GameRun run, int dx, int dz, float to)
        {
            Transform hero = AutoGameControl.GetIns().currectHero.transform;
            // The stick is pressed at (300, 240) and dragged 100 px along the chosen axis, so dx 1
            // drags to (400, 240) and dz -1 to (300, 140).
            run.Do("down leftJoy 300 240", "drag leftJoy " + (300 + 100 * dx) + " " + (240 + 100 * dz));
            // A zero direction makes its term 0, which is never below 0, so only the moving axis
            // decides. With dx 1, to 4.8 and x 3, 1 * (3 - 4.8) = -1.8 keeps walking. 300 steps of
            // 0.0333 s cap the walk at about 10 seconds.
            for (int i = 0; i < 300 && (dx * (hero.position.x - to) < 0f || dz * (hero.position.z - to) < 0f); i++)
            {
                run.Do("wait 0.0333");
            }
            // Releasing and waiting 0.3 s lets the hero stop before the next command.
            run.Do("up leftJoy", "wait 0.3");
        }

        [Fact]
        public void GridSpawnerPutsTheRoomMonstersOnItsCentreCells()
        {
            using var run = GridRoom();
            AutoMonsterTrigger trigger = GameRun.Find<AutoMonsterTrigger>();
            // loadlist order matches the cell order below, so the fourth entry, the Elite, is the
            // one carrying the elite reward.
            Assert.Equal(new[] { MonsterType.Low, MonsterType.Poor, MonsterType.Normal, MonsterType.Elite }, trigger.loadlist.Select(l => l.mtype));
            Assert.All(trigger.loadlist, l => Assert.False(l.monster.activeSelf));
            // Walking up to z 12 sets off the trigger. It places the monsters, still inactive, at
            // the centres of a 2 x 2 block of cells under its child.
            Walk(run, 0, 1, 12f);
            Vector3[] cells = { new Vector3(5.5f, 0f, 16.5f), new Vector3(5.5f, 0f, 17.5f), new Vector3(6.5f, 0f, 16.5f), new Vector3(6.5f, 0f, 17.5f) };
            Assert.Equal(cells, trigger.loadlist.Select(l => l.monster.transform.position));
            Assert.All(trigger.loadlist, l => Assert.Same(trigger.child, l.monster.transform.parent));
            Assert.All(trigger.loadlist, l => Assert.False(l.monster.activeSelf));
            Assert.Equal(RewardType.ElitMonster, trigger.loadlist[3].monster.GetComponent<DeadReward>().rewardType);
            // After 0.7 s they are active and aimed at the current hero.
            run.Do("wait 0.7");
            GameObject hero = AutoGameControl.GetIns().currectHero.gameObject;
            Assert.All(trigger.loadlist, l => Assert.True(l.monster.activeSelf && l.monster.GetComponent<AIbase>().target == hero));
        }

        [Fact]
        public void PushingTheCrateOntoTheGoalClearsThePuzzle()
        {
            using var run = GridRoom();
            AutoPushCubeTrigger puzzle = GameRun.Find<AutoPushCubeTrigger>();
            AutoPushCube crate = GameRun.Find<AutoPushCube>();
            // The crate starts at the centre of cell (5, 4), 0.5 up. The hero walks right to x
            // 4.8, so the push carries the crate one cell east to x 6.5.
            Near(new Vector3(5.5f, 0.5f, 4.5f), crate.transform.position);
            Walk(run, 1, 0, 4.8f);
            run.Do("click enterBar", "wait 0.4");
            Near(new Vector3(6.5f, 0.5f, 4.5f), crate.transform.position);
            // A second push puts the crate on the goal, where it is reparented under the puzzle's
            // child.
            Walk(run, 1, 0, 5.8f);
            run.Do("click enterBar", "wait 0.4");
            Assert.Same(puzzle.child, crate.transform.parent);
            run.Do("wait 1.2");
            // Unity's overloaded == reports a destroyed object as null, which Assert.Null would
            // not see, so destruction after 1.2 s is checked this way.
            Assert.True(crate == null);
            Assert.True(puzzle == null);
            // The cleared puzzle drops its reward (an elite's: gold, always) to be picked up.
            Assert.Contains(Object.FindObjectsOfType<AutoRewardBase>(), r => r.name == "gold(Clone)");
        }

        [Fact]
        public void ACrateNeverGoesIntoAWall()
        {
            using var run = GridRoom();
            AutoPushCube crate = GameRun.Find<AutoPushCube>();
            // Walking right to x 3.5, down to z 3.5, then right to x 5.4 puts the hero under the
            // crate at (5.5, 4.5).
            Walk(run, 1, 0, 3.5f);
            Walk(run, 0, -1, 3.5f);
            Walk(run, 1, 0, 5.4f);
            // From below the crate goes up one free cell, then the top wall stops it.
            run.Do("click enterBar", "wait 0.4");
            Near(new Vector3(5.5f, 0.5f, 5.5f), crate.transform.position);
            // Walking up to z 4.5 brings the hero back beneath the crate for a second push, which
            // does not move it.
            Walk(run, 0, 1, 4.5f);
            run.Do("click enterBar", "wait 0.4");
            Near(new Vector3(5.5f, 0.5f, 5.5f), crate.transform.position);
        }

        [Fact]
        public void TheResetPadPutsTheCratesBack()
        {
            using var run = GridRoom();
            AutoPushCube crate = GameRun.Find<AutoPushCube>();
            Walk(run, 1, 0, 4.8f);
            run.Do("click enterBar", "wait 0.4");
            Near(new Vector3(6.5f, 0.5f, 4.5f), crate.transform.position);
            // Walking down to z 3.8 and then right to x 7.8 stands the hero on the reset pad,
            // whose prompt is text 357.
            Walk(run, 0, -1, 3.8f);
            Walk(run, 1, 0, 7.8f);
            Assert.Contains("textinfor/infor: " + TextConfig.GetIns().GetText(357), run.Do("show"));
            // Pressing the enter bar there returns the crate to its start cell at (5.5, 0.5, 4.5).
            run.Do("click enterBar");
            Near(new Vector3(5.5f, 0.5f, 4.5f), crate.transform.position);
        }
    }
}
