/*
 * Plays the tutorial end to end through GameRun: a new save's battle tutorial in the Tutorial
 * scene, the archor hub loaded at each saved tutorial step, and then the spotlight overlay and the
 * dialogue boxes. The read-only properties fetch live objects on every access, so they stay valid
 * across the scene loads the tests trigger. The input helpers turn goals into scripted stick
 * commands. Walk pushes once, while WalkTo and ShootAll re-aim every tick from the hero's current
 * position. Until polls a condition between short waits and fails at a deadline. NewGame, PlayMove
 * and PlayLootGun must run in that order to reach the Shoot station, and Hub, Guided and Enter do
 * the same for the hub steps.
 */
using System;
using System.Linq;
using AlbeVexPlayer;
using GameInput;
using UnityEngine;
using Xunit;

namespace AlbeVex.Tests
{
    /// <summary>
    /// The tutorial: the battle tutorial of a new save, the hub's steps 1 to 13, the spotlight with its
    /// hand and the dialogues.
    /// </summary>
    public class TutorialTests
    {
        /// <summary>
        /// Each getter looks its object up again instead of caching it, because a scene change
        /// replaces the controller, its HUD and its hero.
        /// </summary>
        private static GameManager Gm { get { return GameManager.GetGameManager(); } }
        private static UIGamePlay Hud { get { return AutoGameControl.GetIns().uigame; } }
        private static Hero HeroNow { get { return AutoGameControl.GetIns().currectHero; } }
        private static Headquarter Hq { get { return AutoGameControl.GetIns().headquarter; } }
        /// <summary>
        /// Whichever AutoTutorialTrigger exists right now. When one step's trigger is destroyed,
        /// the next step's trigger shows up here, or null when none is left.
        /// </summary>
        private static AutoTutorialTrigger Station { get { return GameRun.Find<AutoTutorialTrigger>(); } }
        /// <summary>
        /// The page or dialogue on top of the HUD; null when nothing is open.
        /// </summary>
        private static GameObject Top { get { return Hud.GetTopUI(); } }

        /// <summary>The control under the spotlight, as the player's `show` names it (null while it is off).</summary>
        private static GameObject Lit { get { return Commands.Lit(); } }

        /// <summary>
        /// The hint line that goes with the current tutorial step.
        /// </summary>
        private static string Info { get { return Hud.textinfor.infor.text; } }

        private static void Until(GameRun run, Func<bool> done, float seconds, string what)
        {
            // The condition is checked before each wait, so a condition that is already true costs
            // no time. Each pass adds 0.1 s of game time, so a limit of 2 s allows about twenty
            // waits before the assert fails.
            for (float t = 0f; !done(); t += 0.1f)
            {
                Assert.True(t < seconds, "waited " + seconds + " s for " + what);
                run.Do("wait 0.1");
            }
        }

        /// <summary>Pushes the move stick (from its rest point) towards screen direction (dx, dy) for that long.</summary>
        private static void Walk(GameRun run, float dx, float dy, float seconds)
        {
            Vector3 p = Hud.virualjoy.leftJoy.position;
            // One Do call presses at the stick's rest point, drags it by (dx, dy) screen units,
            // holds it for the given time and then releases.
            run.Do("down leftJoy " + p.x + " " + p.y, "drag leftJoy " + (p.x + dx) + " " + (p.y + dy), "wait " + seconds, "up leftJoy");
        }

        /// <summary>Walks (stick up is +z, right +x) until the hero is within reach of a point on the ground.</summary>
        private static void WalkTo(GameRun run, Vector3 target, float reach)
        {
            Vector3 p = Hud.virualjoy.leftJoy.position;
            // The stick stays pressed for the whole loop and is released only once the hero is
            // within reach.
            run.Do("down leftJoy " + p.x + " " + p.y);
            for (float t = 0f; ; t += 0.1f)
            {
                Vector3 d = target - HeroNow.transform.position;
                // Height is dropped so that only distance on the ground counts.
                d.y = 0f;
                if (d.magnitude <= reach) break;
                // The assert comes after the reach check, so a hero already in reach never fails
                // here.
                Assert.True(t < 10f, "walking to " + target + ", at " + HeroNow.transform.position);
                // The direction is scaled to 100 so every drag has the same length, with world x
                // mapped to screen x and world z to screen y. For example, a target 3 east and 4
                // north gives (0.6, 0, 0.8), which becomes a drag to (p.x + 60, p.y + 80).
                d = d.normalized * 100f;
                run.Do("drag leftJoy " + (p.x + d.x) + " " + (p.y + d.z), "wait 0.1");
            }
            run.Do("up leftJoy");
        }

        /// <summary>Holds the shoot stick towards the nearest monster until none is left under that node.</summary>
        private static void ShootAll(GameRun run, Transform targets, string stick)
        {
            // The rest point comes from GetShootJoy, but the press uses the given name, so the
            // same loop drives both the auto stick and the manual stick.
            Vector3 p = Hud.virualjoy.GetShootJoy().position;
            run.Do("down " + stick + " " + p.x + " " + p.y);
            // The loop ends only when the node has no children left, so each downed target must
            // leave the node. The 40 s limit counts 0.2 s waits.
            for (float t = 0f; targets.childCount > 0; t += 0.2f)
            {
                Assert.True(t < 40f, targets.childCount + " targets left");
                // The nearest Monster is chosen again on every pass. While children remain but
                // none is a Monster, m is null and the loop only waits.
                Monster m = targets.GetComponentsInChildren<Monster>().OrderBy(x => (x.transform.position - HeroNow.transform.position).magnitude).FirstOrDefault();
                if (m != null)
                {
                    Vector3 d = (m.transform.position - HeroNow.transform.position).normalized * 100f;
                    run.Do("drag " + stick + " " + (p.x + d.x) + " " + (p.y + d.z));
                }
                run.Do("wait 0.2");
            }
            run.Do("up " + stick);
        }

        /// <summary>
        /// Returns the step as text so that polls can compare it even while no station exists.
        /// </summary>
        private static string Step(AutoTutorialTrigger station) { return station != null ? station.tstep.ToString() : "none"; }

        // ---- the battle tutorial ----

        /// <summary>A new save started from the title, up to the Move step's dialogue.</summary>
        private static GameRun NewGame(Action save = null)
        {
            var run = new GameRun(save: save);
            run.Do("tap UIStartScene.StartGame");
            // The 8 s limit covers the scene load after StartGame, up to the moment the first
            // UIDialogue is on top.
            Until(run, () => Top != null && Top.GetComponent<UIDialogue>() != null, 8f, "the first dialogue");
            return run;
        }

        /// <summary>Clicks through the Move dialogue and moves off the first station.</summary>
        private static void PlayMove(GameRun run)
        {
            // The first click completes the typed opening line, the half-second wait brings in the
            // reply, and the second click completes the reply. The box then closes by itself.
            run.Do("click UIDialogue(Clone)", "wait 0.5", "click UIDialogue(Clone)");
            Until(run, () => Top == null, 4f, "the dialogue to close");
            // The 0.6 s wait lets the sticks finish coming in before one is pressed.
            run.Do("wait 0.6");
            // One second of pushing straight up leaves the Move box. The LootGun station then
            // takes over, and the hero walks onto it.
            Walk(run, 0f, 100f, 1f);
            Until(run, () => Step(Station) == "LootGun", 2f, "the LootGun station");
            WalkTo(run, Station.transform.position, 1.5f);
        }

        private static void PlayLootGun(GameRun run)
        {
            // The enter button only acts once the enter bar holds the station. The 2.2 s wait
            // covers the pickup.
            Until(run, () => Hud.enterBar.GetEnterObj() == Station.gameObject, 2f, "the gun on the enter bar");
            run.Do("click enterBar", "wait 2.2");
            // The Shoot station is the next child of the same parent, and all four of its targets
            // must exist before shooting starts.
            WalkTo(run, Station.transform.parent.GetChild(1).position, 1.5f);
            Until(run, () => Step(Station) == "Shoot" && Station.child.childCount == 4, 1f, "the Shoot station's targets");
        }

        [Fact]
        public void TheBattleTutorialTeachesMovingThenPicksUpTheGunAndPointsAtTheSwap()
        {
            using var run = NewGame();
            Assert.Equal("Tutorial", run.Scene);
            Assert.Equal(TutorialStep.Move, Station.tstep);
            // During the Move step the tutorial flag is on and both sticks stay hidden until the
            // dialogue ends.
            Assert.True(AutoGameControl.GetIns().isTutorial);
            Assert.False(Hud.virualjoy.leftJoy.gameObject.activeSelf);
            Assert.False(Hud.virualjoy.rightJoy.gameObject.activeSelf);
            // A tracking call whose arguments contain exactly this JSON fragment was recorded when
            // the tutorial began.
            Assert.Contains(AndroidJavaClass.Calls, c => c.Contains("[\"8\",\"1\",\"0\",\"start\""));

            // The stick shows when the dialogue is over; the spotlight rests on it with the hint.
            run.Do("click UIDialogue(Clone)", "wait 0.5", "click UIDialogue(Clone)");
            Until(run, () => Top == null, 4f, "the dialogue to close");
            run.Do("wait 0.6");
            Assert.True(Hud.virualjoy.leftJoy.gameObject.activeSelf);
            // Lit returns the object that the spotlight's own show line names, so the two checks
            // agree.
            Assert.Same(Hud.virualjoy.leftJoy.gameObject, Lit);
            Assert.Contains("light UIGamePlay(Clone)/virualjoy/leftJoy", run.Do("show"));
            Assert.Equal(TextConfig.GetIns().GetText(364), Info);

            // Moving ends the step; leaving its box makes way for the gun, spinning at the next station.
            Walk(run, 0f, 100f, 1f);
            Until(run, () => Step(Station) == "LootGun", 1f, "the LootGun station");
            WalkTo(run, Station.transform.position, 1.5f);
            // The short wait lets the gun appear. Reading its y angle again half a second later
            // proves that it spins.
            run.Do("wait 0.1");
            GunAttribute gun = Station.GetComponentInChildren<GunAttribute>();
            Assert.Equal("gun_rifle(Clone)", gun.name);
            float turn = gun.transform.eulerAngles.y;
            run.Do("wait 0.5");
            Assert.NotEqual(turn, gun.transform.eulerAngles.y);

            // Standing at it: the enter button takes it, then the swap button is lit while the shoot sticks go.
            Assert.Same(Station.gameObject, Hud.enterBar.GetEnterObj());
            Assert.Same(Hud.enterBar.gameObject, Lit);
            Assert.True(Hud.virualjoy.rightJoy.gameObject.activeSelf);
            Assert.Equal(TextConfig.GetIns().GetText(363), Info);
            // The click picks the gun up and destroys its object. Unity's overloaded == makes a
            // destroyed object equal null, which is why the test compares with == rather than
            // calling Assert.Null.
            run.Do("click light", "wait 0.1");
            Assert.True(gun == null);
            Assert.Same(Hud.swapBtn.gameObject, Lit);
            Assert.False(Hud.virualjoy.rightJoy.gameObject.activeSelf);
            Assert.Equal(TextConfig.GetIns().GetText(362), Info);
            // After 3.2 s without a press, the swap hint lapses, the spotlight goes off and the
            // tutorial flag is cleared.
            run.Do("wait 3.2");
            Assert.Null(Lit);
            Assert.False(AutoGameControl.GetIns().isTutorial);
        }

        [Fact]
        public void TheAimShootStepSlowsTimeUntilTheStickIsUsedAndEndsWhenItsFourTargetsAreDown()
        {
            using var run = NewGame();
            PlayMove(run);
            PlayLootGun(run);
            AutoTutorialTrigger shoot = Station;
            Vector3 o = shoot.transform.position;
            // The four targets stand in a column three units along x from the station, with z
            // offsets from -1 to 2 (i = 0 gives o + (3, 0, -1)). The positions are compared as
            // rounded text, which absorbs float error.
            Assert.Equal(
                Enumerable.Range(0, 4).Select(i => (o + new Vector3(3, 0, i - 1)).ToString()),
                shoot.child.Cast<Transform>().Select(l => l.position.ToString()));
            Until(run, () => Time.timeScale < 0.5f, 2f, "the slow motion");
            // Slow motion settles at a time scale of 0.1, checked to three decimals.
            Assert.Equal(0.1f, Time.timeScale, 3);
            Assert.Equal(4, shoot.child.childCount);
            Assert.Same(Hud.virualjoy.autoShootJoy.gameObject, Lit);
            Assert.Equal(TextConfig.GetIns().GetText(366), Info);

            Vector3 p = Hud.virualjoy.autoShootJoy.position;
            // Pressing the lit auto stick and dragging it 100 units right restores full speed
            // within 0.1 s, while the station is still alive.
            run.Do("down light " + p.x + " " + p.y, "drag light " + (p.x + 100) + " " + p.y, "wait 0.1");
            Assert.Equal(1f, Time.timeScale);
            Assert.NotNull(shoot);
            // The stick is released so that ShootAll can press it again from its rest point.
            run.Do("up autoShootJoy");
            ShootAll(run, shoot.child, "autoShootJoy");
            run.Do("wait 0.2");
            // The station compares equal to null once Unity has destroyed it after the last
            // target, and the Skill station takes its place.
            Assert.True(shoot == null);
            Assert.Null(Lit);
            Assert.Equal(TutorialStep.Skill, Station.tstep);
        }

        [Fact]
        public void TheFreeShootVariantUsesTheManualStickAndTargetsAheadAndAside()
        {
            // The save picks the manual shoot stick, which changes the layout of the targets and
            // the hint.
            using var run = NewGame(() => PlayerPrefs.SetInt("Setting_ShootJoy", 1));
            PlayMove(run);
            PlayLootGun(run);
            AutoTutorialTrigger shoot = Station;
            Vector3 o = shoot.transform.position;
            // In this variant two targets stand three units ahead in z and two stand three units
            // aside in x.
            Assert.Equal(
                new[] { o + new Vector3(0, 0, 3), o + new Vector3(1, 0, 3), o + new Vector3(3, 0, 0), o + new Vector3(3, 0, 1) }.Select(v => v.ToString()),
                shoot.child.Cast<Transform>().Select(l => l.position.ToString()));
            Until(run, () => Time.timeScale < 0.5f, 2f, "the slow motion");
            Assert.All(shoot.child.GetComponentsInChildren<Monster>(), m => Assert.Equal(AutoMapConfig.GetIns().GetMonster(MonsterType.Poor).name + "(Clone)", m.name));
            Assert.Same(Hud.virualjoy.shootJoy.gameObject, Lit);
            Assert.Equal(TextConfig.GetIns().GetText(367), Info);
            ShootAll(run, shoot.child, "shootJoy");
            run.Do("wait 0.2");
            Assert.True(shoot == null);
        }

        [Fact]
        public void TheSkillStepsFreezeTimeUntilTheSecondSkillIsUsedThenTheExitLeadsToTheHub()
        {
            using var run = NewGame();
            PlayMove(run);
            PlayLootGun(run);
            // The Shoot phase has to be cleared before the Skill station appears.
            Until(run, () => Time.timeScale < 0.5f, 2f, "the slow motion");
            ShootAll(run, Station.child, "autoShootJoy");
            Until(run, () => Step(Station) == "Skill", 1f, "the Skill station");

            WalkTo(run, Station.transform.position, 1.5f);
            Until(run, () => Lit != null, 1f, "the skill button lit");
            Assert.Same(Hud.skillBar1.gameObject, Lit);
            Assert.Equal(TextConfig.GetIns().GetText(365), Info);
            // Unlike the earlier steps, the Skill station leaves the tutorial flag off.
            Assert.False(AutoGameControl.GetIns().isTutorial);

            // Skill2: five targets, then the world stops until the second skill button is used.
            WalkTo(run, Station.transform.parent.GetChild(1).position, 1.5f);
            AutoTutorialTrigger skill2 = Station;
            Assert.Equal(TutorialStep.Skill2, skill2.tstep);
            Until(run, () => Time.timeScale == 0f, 2f, "time to stop");
            Assert.Equal(5, skill2.child.childCount);
            Assert.Same(Hud.skillbar2.gameObject, Lit);
            // A plain click on the lit button, even after three seconds, leaves time stopped.
            run.Do("wait 3", "click light", "wait 0.1");
            Assert.Equal(0f, Time.timeScale);
            // The hand teaches a drag: the skill fires on the release.
            Vector3 p = Lit.transform.position;
            // Only a press, a drag and a release on the lit button fire the skill and bring the
            // time scale back to 1.
            run.Do("down light", "drag light " + (p.x + 100) + " " + p.y, "up light", "wait 0.1");
            Assert.Equal(1f, Time.timeScale);
            ShootAll(run, skill2.child, "autoShootJoy");
            run.Do("wait 0.2");
            Assert.True(skill2 == null);

            // The room's exit opens; standing on it ends the battle tutorial: step 1, then the hub.
            Vector3 exit = GameRun.Find<ActionEndTrigger>().transform.position;
            // Standing within 2 units of the exit trigger ends the battle tutorial. The step
            // becomes 1 and the hub loads in HeadMain mode.
            WalkTo(run, exit, 2f);
            Until(run, () => run.Scene == "archor", 4f, "the hub");
            Assert.Equal(1, Gm.GetTutoriolStep());
            Assert.Equal(GameMode.HeadMain, AutoMapConfig.GetIns().GameMode);
        }

        // ---- the hub's steps ----

        /// <summary>The hub from a save at that tutorial step.</summary>
        private static GameRun Hub(int step, Action save = null)
        {
            // The archor scene is loaded directly. The save writes TutoriolStep first and runs the
            // extra action afterwards, so the action can add to that save.
            return new GameRun("archor", save: () =>
            {
                PlayerPrefs.SetInt("TutoriolStep", step);
                save?.Invoke();
            });
        }

        /// <summary>Clicks through the step's dialogues (checking what the camera looks at) until the arrow guides.</summary>
        private static TargetArrow Guided(GameRun run, GameObject camera = null)
        {
            // looked starts true when no camera target is asked for. Otherwise it latches once the
            // hero camera has had the target in any poll.
            bool looked = camera == null;
            for (float t = 0f; ; t += 0.2f)
            {
                Assert.True(t < 30f, "no guide arrow");
                looked |= camera != null && AutoGameControl.GetIns().heroCamera.HasTarget(camera);
                TargetArrow arrow = GameRun.Find<TargetArrow>();
                // The arrow only counts once no page is on top, so a dialogue that is still open
                // keeps the loop clicking.
                if (arrow != null && Top == null)
                {
                    Assert.True(looked, "the camera never showed " + camera.name);
                    // The sticks slide back in.
                    run.Do("wait 0.6");
                    return arrow;
                }
                // Each 0.2 s pass gives a dialogue on top one click, within a 30 s limit.
                if (Top != null && Top.GetComponent<UIDialogue>() != null) run.Do("click UIDialogue(Clone)");
                run.Do("wait 0.2");
            }
        }

        private static void PointsAt(TargetArrow arrow, Transform target)
        {
            // Height is ignored: the arrow's forward must lie within one degree of the flat
            // direction from the hero to the target.
            Vector3 d = target.position - HeroNow.transform.position;
            d.y = 0f;
            Assert.True(Vector3.Angle(arrow.transform.forward, d) < 1f, "the arrow points " + arrow.transform.forward + ", not to " + target.name);
        }

        /// <summary>Walks to the NPC, whose enter button gets the spotlight, and presses it: the NPC's page opens.</summary>
        private static T Enter<T>(GameRun run, UICreatTrigger npc) where T : Component
        {
            WalkTo(run, npc.transform.position, 1.5f);
            // Both conditions must hold, so the button pressed is the spotlit enter bar and it is
            // holding this NPC.
            Until(run, () => Lit == Hud.enterBar.gameObject && Hud.enterBar.GetEnterObj() == npc.gameObject, 1f, "the enter button lit");
            run.Do("click light");
            // The page must be on top right after the click. Within 1.5 s the spotlight then moves
            // onto one of its controls.
            Assert.NotNull(Top.GetComponent<T>());
            Until(run, () => Lit != null, 1.5f, "the spotlight on the page");
            return Top.GetComponent<T>();
        }

        /// <summary>
        /// The first NPC of the map module at that index. The hub tests use modules 1 to 8 with the
        /// same index into GetLoadTransform.
        /// </summary>
        private static UICreatTrigger Npc(int module) { return Hq.mapModuleList[module].Npclist[0]; }

        [Fact]
        public void Step1UnlocksTheLevelTerminalAndGuidesToTheFirstLevel()
        {
            using var run = Hub(1);
            // The level terminal's module stays hidden until step 1 reveals it.
            Assert.False(Hq.mapModuleList[1].gameObject.activeSelf);
            Until(run, () => Top != null, 3f, "the first dialogue");
            // Only the first character of text 3000 is checked, because the line types out and
            // little of it has shown yet.
            Assert.Contains("text UIGamePlay(Clone)/UIDialogue(Clone)/board/leftboard(Clone)/dialog: " + TextConfig.GetIns().GetText(3000).Substring(0, 1), run.Do("show"));
            TargetArrow arrow = Guided(run, Hq.GetLoadTransform(1).gameObject);
            // The camera showed the terminal and has returned to the hero.
            Assert.True(AutoGameControl.GetIns().heroCamera.HasTarget(HeroNow.gameObject));
            Assert.True(Hq.mapModuleList[1].gameObject.activeSelf);
            PointsAt(arrow, Hq.GetLoadTransform(1));
            Assert.Equal(TextConfig.GetIns().GetText(368), Info);

            UIChooseLevel page = Enter<UIChooseLevel>(run, Npc(1));
            // The arrow is destroyed once the page opens.
            Assert.True(arrow == null);
            Assert.Same(page.startgameBtn.gameObject, Lit);
            // While the tutorial leads, the back key leaves the page open.
            run.Do("key Cancel");
            Assert.Same(page.gameObject, Top);
            run.Do("click light");
            // Step 2 is saved at the click, before the first level's scene has loaded.
            Assert.Equal(2, Gm.GetTutoriolStep());
            Assert.Null(Station);
            Until(run, () => run.Scene == LevelConfig.GetIns().GetLevelData(0, 0, 0).scname, 4f, "the first level");
            Assert.Equal(GameMode.Level, AutoMapConfig.GetIns().GameMode);
        }

        [Fact]
        public void BetweenUnlocksAnArrowPointsBackToTheLevelTerminal()
        {
            // Step 4 has no station of its own. After 1.5 s only an arrow back to the level
            // terminal shows, and the tutorial flag stays off.
            using var run = Hub(4);
            run.Do("wait 1.5");
            TargetArrow arrow = GameRun.Find<TargetArrow>();
            PointsAt(arrow, Hq.GetLoadTransform(1));
            Assert.Null(Station);
            Assert.False(AutoGameControl.GetIns().isTutorial);
            Assert.Equal(4, Gm.GetTutoriolStep());
        }

        [Fact]
        public void Step3TopsUpGoldBuysTheShopsFirstGunThenPointsAtTheSwap()
        {
            // A second gun slot (the ADDGUN talent) lets the bought gun be carried beside the first.
            using var run = Hub(3, () => Gm.SetAttributeLevel(4, 1));
            Assert.False(Hq.mapModuleList[2].gameObject.activeSelf);
            TargetArrow arrow = Guided(run, Hq.GetLoadTransform(2).gameObject);
            PointsAt(arrow, Hq.GetLoadTransform(2));
            // Gold is 0 on arrival and 10000 once the shop opens, so opening the page is what tops
            // it up.
            Assert.Equal(0, Gm.GetCurrencyByType(CurrencyType.Gold));
            UIEquipShop shop = Enter<UIEquipShop>(run, Npc(2));
            Assert.Equal(10000, Gm.GetCurrencyByType(CurrencyType.Gold));
            Assert.Same(shop.GetTutorialBuyButton(), Lit);

            // Buying opens the package page, saves step 4 and equips the tutorial gun.
            run.Do("click light");
            Assert.NotNull(Top.GetComponent<UIPackageShow>());
            Assert.Equal(4, Gm.GetTutoriolStep());
            Assert.True(GunManager.GetIns().GetGunByID(LootConfig.GetIns().GetTutorialBuyLoot().id).IsEquip);
            Until(run, () => Lit != null, 8f, "the package's button lit");
            run.Do("click light");
            Until(run, () => Lit == shop.GetComponent<UIAnimation>().closebtn.gameObject, 2f, "the shop's close button lit");
            run.Do("click light");
            Until(run, () => Lit == Hud.swapBtn.gameObject, 2f, "the swap button lit");
            Assert.Equal(TextConfig.GetIns().GetText(362), Info);
            run.Do("click light", "wait 0.1");
            // The swap selects equip slot 1, which is the second slot given by the talent.
            Assert.Equal(1, GunManager.GetIns().GetEquipChooseIndex());
            Assert.Null(Station);
            PointsAt(GameRun.Find<TargetArrow>(), Hq.GetLoadTransform(1));
        }

        [Fact]
        public void Step5PaysTheWeaponsPlusLevelsToTheTopThenClosesEveryPage()
        {
            using var run = Hub(5);
            Guided(run, Hq.GetLoadTransform(3).gameObject);
            Enter<UIEquip>(run, Npc(3));
            run.Do("click light");
            // The gun board's plus button is spotlit first, then the level-all button on its
            // level-up page.
            Until(run, () => Top.GetComponent<UIGunBoard>() != null && Lit != null, 2f, "the gun board's plus button lit");
            Assert.Same(Top.GetComponent<UIGunBoard>().pluslevelbtn.gameObject, Lit);
            run.Do("click light");
            Until(run, () => Top.GetComponent<UIGunPlusLevelUp>() != null && Lit != null, 2f, "the level-all button lit");
            GunData gun = HeroNow.GetCurrectWeapon();
            // Gems are exactly MaxPluslevelPrice, so the level-all click brings the gun to
            // MaxPlusLevel and spends the gems to zero.
            Assert.Equal(gun.MaxPluslevelPrice, Gm.GetCurrencyByType(CurrencyType.Gem));
            run.Do("click light", "wait 0.1");
            Assert.Equal(gun.MaxPlusLevel, gun.gunPlusLevel);
            Assert.Equal(0, Gm.GetCurrencyByType(CurrencyType.Gem));
            Assert.Equal(6, Gm.GetTutoriolStep());
            // Then each page on top gets its close button lit, down to the hub.
            for (int i = 0; Top != null; i++)
            {
                Assert.True(i < 8, "pages left: " + Top.name);
                GameObject top = Top;
                Until(run, () => Lit == top.GetComponent<UIAnimation>().closebtn.gameObject, 4f, "the close button of " + top.name);
                run.Do("click light", "wait 0.1");
            }
            run.Do("wait 0.1");
            Assert.Null(Station);
            PointsAt(GameRun.Find<TargetArrow>(), Hq.GetLoadTransform(1));
        }

        [Fact]
        public void Step7GivesGemsForTheFirstTalentThenStep8UpgradesFromTheLevelPage()
        {
            using (var run = Hub(7))
            {
                Guided(run, Hq.GetLoadTransform(4).gameObject);
                // Walking to the NPC first, with a short wait, shows that 5 gems arrive before the
                // page opens.
                WalkTo(run, Npc(4).transform.position, 1.5f);
                run.Do("wait 0.2");
                Assert.Equal(5, Gm.GetCurrencyByType(CurrencyType.Gem));
                UIAttribute page = Enter<UIAttribute>(run, Npc(4));
                // Opening the page adds 10 more gems and saves step 8.
                Assert.Equal(15, Gm.GetCurrencyByType(CurrencyType.Gem));
                Assert.Equal(8, Gm.GetTutoriolStep());
                Assert.Same(page.GetTutorialButton().gameObject, Lit);
                run.Do("click light", "wait 0.1");
                // The spotlit button raises the talent at index 0 to level 1. The 1.1 s wait
                // covers the closing animation.
                Assert.Equal(1, AttributeConfig.GetIns().GetAttributeByIndex(0).currectLevel);
                run.Do("tap UIAttribute.CloseUI", "wait 1.1");
                Assert.Null(Lit);
                Assert.Null(Station);
                PointsAt(GameRun.Find<TargetArrow>(), Hq.GetLoadTransform(1));
            }
            // Closing the page before upgrading ends the step too.
            using (var run = Hub(7))
            {
                Guided(run, Hq.GetLoadTransform(4).gameObject);
                Enter<UIAttribute>(run, Npc(4));
                run.Do("tap UIAttribute.CloseUI", "wait 1.1");
                Assert.Null(Lit);
                Assert.Null(Station);
                Assert.Equal(8, Gm.GetTutoriolStep());
            }
            using (var run = Hub(8))
            {
                run.Do("wait 1.5");
                PointsAt(GameRun.Find<TargetArrow>(), Hq.GetLoadTransform(1));
                UIChooseLevel page = Enter<UIChooseLevel>(run, Npc(1));
                // At step 8 the level page spotlights its upgrade button, which opens the equip
                // page and saves step 9.
                Assert.Same(page.upgradeBtn.gameObject, Lit);
                run.Do("click light");
                Assert.NotNull(Top.GetComponent<UIEquip>());
                Assert.Equal(9, Gm.GetTutoriolStep());
                Assert.Null(Station);
            }
        }

        [Fact]
        public void Step10OffersTheTryHeroThenOpensTheDungeonGate()
        {
            using var run = Hub(10);
            // The hero at index 1 of actorlist carries the trigger that opens the try page.
            GameObject tryhero = Hq.actorlist[1];
            TargetArrow arrow = Guided(run, tryhero);
            PointsAt(arrow, tryhero.transform);
            UIChooseActor actor = Enter<UIChooseActor>(run, tryhero.GetComponent<UICreatTrigger>());
            Assert.Same(actor.trybtn.gameObject, Lit);
            run.Do("click light");
            // The try button switches the hero to vanguard as a trial and saves step 11.
            Assert.True(Gm.GetIsTry());
            Assert.Equal("vanguard", HeroNow.actorID);
            Assert.Equal(11, Gm.GetTutoriolStep());

            // The same run continues to the gate: module 5 is revealed, and its start button loads
            // the challenge room's scene in Challenge mode.
            arrow = Guided(run, Hq.GetLoadTransform(5).gameObject);
            Assert.True(Hq.mapModuleList[5].gameObject.activeSelf);
            PointsAt(arrow, Hq.GetLoadTransform(5));
            UIChalengeMode gate = Enter<UIChalengeMode>(run, Npc(5));
            Assert.Same(gate.startgameBtn.gameObject, Lit);
            run.Do("click light", "wait 0.1");
            Assert.Null(Station);
            Until(run, () => run.Scene == AutoMapConfig.GetIns().currectRoomConfig.sceneName, 4f, "the challenge");
            Assert.Equal(GameMode.Challenge, AutoMapConfig.GetIns().GameMode);
        }

        [Fact]
        public void Steps11And12EndAsTheLotteryAndTheTvOpen()
        {
            using (var run = Hub(11))
            {
                Guided(run, Hq.GetLoadTransform(6).gameObject);
                WalkTo(run, Npc(6).transform.position, 1.5f);
                Until(run, () => Lit == Hud.enterBar.gameObject, 1f, "the enter button lit");
                run.Do("click light");
                // Opening the lottery is enough to save step 12. No page control is spotlit, and
                // the tutorial flag is off.
                Assert.NotNull(Top.GetComponent<UILottery>());
                Assert.Equal(12, Gm.GetTutoriolStep());
                Assert.False(AutoGameControl.GetIns().isTutorial);
                Assert.Null(Lit);
            }
            using (var run = Hub(12))
            {
                Guided(run, Hq.GetLoadTransform(7).gameObject);
                WalkTo(run, Npc(7).transform.position, 1.5f);
                Until(run, () => Lit == Hud.enterBar.gameObject, 1f, "the enter button lit");
                run.Do("click light");
                // The TV page works the same way and saves step 13.
                Assert.NotNull(Top.GetComponent<UIWatchTV>());
                Assert.Equal(13, Gm.GetTutoriolStep());
                Assert.Null(Lit);
            }
        }

        [Fact]
        public void Step13OpensTheHardLevelsAndEndsTheTutorial()
        {
            using var run = Hub(13);
            Guided(run, Hq.GetLoadTransform(8).gameObject);
            Assert.True(Hq.mapModuleList[8].gameObject.activeSelf);
            UIChooseLevel page = Enter<UIChooseLevel>(run, Npc(8));
            // The page opens at difficulty 1, the start button saves step 14, and the level that
            // loads keeps that difficulty.
            Assert.Equal(1, page.difficulty);
            Assert.Same(page.startgameBtn.gameObject, Lit);
            run.Do("click light");
            Assert.Equal(14, Gm.GetTutoriolStep());
            Until(run, () => run.Scene != "archor", 4f, "the hard level");
            Assert.Equal(1, AutoMapConfig.GetIns().GameDifficulty);
        }

        // ---- the spotlight; the dialogues ----

        [Fact]
        public void TheSpotlightOpensAHoleOverAControlWithAHandAndFadesAway()
        {
            // At step 14 no tutorial runs, so the spotlight starts idle and is driven by hand.
            using var run = Hub(14);
            run.Do("wait 1.5");
            UITutorial light = Hud.tutorialui;
            UIMaskFullScreen mask = light.GetComponent<UIMaskFullScreen>();
            RectTransform hole = mask.arrow;
            RectTransform target = Hud.enterBar.GetComponent<RectTransform>();
            Assert.False(light.gameObject.activeSelf);
            // Normally the move stick reacts to any press. While the spotlight is on, it needs a
            // press on the stick itself.
            Assert.Equal(GameInput.VirtualJoy.PressType.AllTime, Hud.virualjoy.leftJoy.GetComponent<VirtualJoy>().pressType);

            light.SetLightTarget(target);
            Assert.True(light.gameObject.activeSelf);
            // The hole copies the target's position and size.
            Assert.Equal((target.position, target.sizeDelta), (hole.position, hole.sizeDelta));
            // Taps go through the hole only; the move stick then needs a press on itself.
            Assert.False(mask.IsRaycastLocationValid(new Vector2(target.position.x, target.position.y), null));
            Assert.True(mask.IsRaycastLocationValid(new Vector2(target.position.x - 300f, target.position.y), null));
            Assert.Equal(GameInput.VirtualJoy.PressType.PointDown, Hud.virualjoy.leftJoy.GetComponent<VirtualJoy>().pressType);

            // The pressing hand pulses on the hole even while the game stands still.
            TimeManager.GetIns().SetBaseTime(0f);
            light.PressHand();
            Transform hand = light.hand.transform;
            Assert.Equal(hole.position, hand.position);
            run.Do("wait 0.25");
            Assert.True(hand.localScale.x > 1.2f, "scale " + hand.localScale);
            TimeManager.GetIns().SetBaseTime(1f);

            // The round hand starts at the hole's lower left corner and circles; the drag hand slides right.
            light.RoundHand();
            RectTransform handrt = light.hand.GetComponent<RectTransform>();
            Vector2 start = handrt.anchoredPosition;
            // The round hand starts at the hole's position minus half its size, which is its
            // lower-left corner. A hole at (0, 0) sized (200, 100) gives a start of (-100, -50),
            // and one second later the hand's x is 100.
            Assert.Equal((Vector2)hole.localPosition - hole.sizeDelta / 2f, start);
            run.Do("wait 1");
            Assert.Equal(start.x + hole.sizeDelta.x, handrt.anchoredPosition.x, 1);
            light.DrogHand();
            Vector2 from = handrt.anchoredPosition;
            run.Do("wait 0.8");
            // The drag hand slides 150 units right in 0.8 s.
            Assert.Equal(from.x + 150f, handrt.anchoredPosition.x, 1);

            // Hiding fades the dark over a second, then puts its colour back for the next time.
            Color dark = mask.color;
            light.HideLight();
            Assert.False(light.hand.gameObject.activeSelf);
            run.Do("wait 0.5");
            // Half a second into the one-second fade, alpha has dropped by between 0.4 and 0.6.
            Assert.InRange(mask.color.a, dark.a - 0.6f, dark.a - 0.4f);
            run.Do("wait 0.6");
            Assert.False(light.gameObject.activeSelf);
            // Once the overlay hides, the original colour is put back for the next use, and the
            // stick's press type returns to AllTime.
            Assert.Equal(dark, mask.color);
            Assert.Equal(GameInput.VirtualJoy.PressType.AllTime, Hud.virualjoy.leftJoy.GetComponent<VirtualJoy>().pressType);
            // The fade runs on real time, so it also ends while the game stands still.
            light.LightSwapBtn();
            TimeManager.GetIns().SetBaseTime(0f);
            // With time stopped the fade still finishes within 1.1 s.
            light.HideLight();
            run.Do("wait 1.1");
            Assert.False(light.gameObject.activeSelf);
            TimeManager.GetIns().SetBaseTime(1f);

            light.LightSwapBtn();
            // The immediate variant hides the overlay at once, without a fade.
            light.HideLightInmidiertily();
            Assert.False(light.gameObject.activeSelf);
        }

        [Fact]
        public void DialogueLinesTypeOutBesideTheirPortraitsAndAClickCompletesTheLine()
        {
            using var run = NewGame();
            UIDialogue ui = Top.GetComponent<UIDialogue>();
            DialogueConfig lines = Station.dialogue.GetComponent<DialogueConfig>();
            // After 0.5 s exactly one bubble is active: the left one, with the first icon.
            run.Do("wait 0.5");
            DialogueInfor first = ui.leftboard.transform.parent.GetComponentsInChildren<DialogueInfor>().Single(d => d.gameObject.activeSelf);
            Assert.Equal("leftboard(Clone)", first.name);
            Assert.Same(lines.icons[0], first.icon.sprite);
            string text = TextConfig.GetIns().GetText(lines.dialogues[0]);
            // The line is partly typed: longer than nothing, shorter than the full text, and
            // always a prefix of it.
            Assert.True(first.dialog.text.Length > 0 && first.dialog.text.Length < text.Length, "typed: " + first.dialog.text);
            Assert.StartsWith(first.dialog.text, text);
            int typed = first.dialog.text.Length;
            run.Do("wait 0.5");
            // After another 0.5 s it has grown by at least one character and is still not
            // complete.
            Assert.InRange(first.dialog.text.Length, typed + 1, text.Length - 1);

            // A click finishes the line; the next speaker's bubble rises in on the right and the first moves up.
            float y = first.GetComponent<RectTransform>().anchoredPosition.y;
            run.Do("click UIDialogue(Clone)");
            // The click fills in the rest of the line at once.
            Assert.Equal(text, first.dialog.text);
            run.Do("wait 0.4");
            DialogueInfor second = ui.GetComponentsInChildren<DialogueInfor>().Single(d => d.name == "rightboard(Clone)");
            Assert.Same(lines.icons[1], second.icon.sprite);
            Assert.Equal(y + 180f, first.GetComponent<RectTransform>().anchoredPosition.y, 1);
            run.Do("click UIDialogue(Clone)");
            Assert.Equal(TextConfig.GetIns().GetText(lines.dialogues[1]), second.dialog.text);
            // The dialogue is destroyed by itself after the last line, and the top slot empties.
            Until(run, () => ui == null, 3f, "the dialogue to close");
            Assert.Null(Top);
        }

        [Fact]
        public void AShortDialogueShowsOnlyItsFirstLine()
        {
            using var run = Hub(14);
            run.Do("wait 1.5");
            // This config is built in code, with two lines and the right side first, so only
            // isShortDialogue decides how many lines show.
            DialogueConfig config = new GameObject("short").AddComponent<DialogueConfig>();
            config.isShortDialogue = true;
            config.side = new[] { DialogueSide.Right, DialogueSide.Left };
            config.icons = new Sprite[2];
            config.dialogues = new[] { "8001", "8000" };
            UIDialogue ui = Hud.ShowDialugueUI().GetComponent<UIDialogue>();
            ui.SetDialogue(config.gameObject);
            run.Do("wait 0.5");
            // Only one cloned bubble exists: the right one for the first line.
            Assert.Equal(new[] { "rightboard(Clone)" }, ui.GetComponentsInChildren<DialogueInfor>().Where(d => d.name.EndsWith("(Clone)")).Select(d => d.name));
            DialogueInfor line = ui.GetComponentsInChildren<DialogueInfor>().Single(d => d.name == "rightboard(Clone)");
            run.Do("click UIDialogue(Clone)");
            // The click completes that single line, and the box closes within a second without
            // showing the second line.
            Assert.Equal(TextConfig.GetIns().GetText(8001), line.dialog.text);
            Until(run, () => ui == null, 1f, "the dialogue to close");
        }
    }
}
