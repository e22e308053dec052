/*
 * Drives the hub scene and the battle HUD through GameRun's text commands (wait, click, down,
 * drag, up, key and show), then checks live scene objects. Hub starts most tests from a save with
 * tutorial step 14 and runs an optional hook after that seed, so the hook can override it or write
 * gun, plugin and map state before the hub reads them. Hq, Hud and HeroNow read AutoGameControl on
 * every call, so they follow whatever the current run has set up. StandBy places the hero by an
 * NPC, At builds stick coordinates, and Clips reads the ammo label; TwoGuns and AttackPlugin are
 * save hooks.
 */
using System;
using System.Linq;
using GameInput;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace AlbeVex.Tests
{
    /// <summary>
    /// The hub, the battle HUD and its popups, the sticks, firing, reload, swap and the hero's
    /// loadout, music and stick settings.
    /// </summary>
    public class HubTests
    {
        /// <summary>
        /// The hub from a save whose tutorial is done, once the hero stands, the joystick is in and the first reload
        /// (the hero starts with an empty clip) is over.
        /// </summary>
        private static GameRun Hub(Action save = null)
        {
            // The caller's hook runs after the tutorial step is set, so a test can lower it, as
            // the section test does with 9.
            var run = new GameRun("archor", save: () =>
            {
                PlayerPrefs.SetInt("TutoriolStep", 14);
                save?.Invoke();
            });
            // Tests that compare Clips with "6" rely on this wait having covered the first reload.
            run.Do("wait 2.5");
            return run;
        }

        private static Headquarter Hq { get { return AutoGameControl.GetIns().headquarter; } }
        private static UIGamePlay Hud { get { return AutoGameControl.GetIns().uigame; } }
        private static Hero HeroNow { get { return AutoGameControl.GetIns().currectHero; } }

        private static void Near(Vector3 expected, Vector3 actual, float within = 0.05f)
        {
            // The message prints both vectors, so a failure shows how far off the position was.
            Assert.True(Vector3.Distance(expected, actual) < within, "expected " + expected + ", was " + actual);
        }

        /// <summary>
        /// A popup disables the VirtualJoy component rather than hiding the stick, so "on" means
        /// enabled.
        /// </summary>
        private static bool StickOn(RectTransform stick) { return stick.GetComponent<VirtualJoy>().enabled; }

        /// <summary>Puts the hero beside an enter-bar object, inside its trigger, and lets physics list it.</summary>
        private static void StandBy(GameRun run, GameObject target, Vector3 offset)
        {
            HeroNow.transform.position = target.transform.position + offset;
            run.Do("wait 0.2");
        }

        /// <summary>
        /// The default gun's full clip reads "6".
        /// </summary>
        private static string Clips() { return HeroNow.heroCanvas.clipsbar.num.text; }

        /// <summary>The screen point of a stick at rest, where a press starts.</summary>
        private static string At(RectTransform stick, float dx, float dy)
        {
            Vector3 p = stick.position;
            // Builds the "x y" screen point that down and drag commands take; a positive dy pushes
            // the stick up on screen.
            return (p.x + dx) + " " + (p.y + dy);
        }

        [Fact]
        public void EnteringTheHubSpawnsTheHeroAtTheSpawnPointAndOpensThatNpc()
        {
            using (var run = Hub())
            {
                AutoGameControl agc = AutoGameControl.GetIns();
                Headquarter hq = GameRun.Find<Headquarter>();
                Assert.Same(hq, agc.headquarter);
                Assert.Same(hq.uigame, agc.uigame);
                Assert.Same(hq.heroCamera, agc.heroCamera);
                // The hub has no act director.
                Assert.Null(agc.actDirector);
                Assert.Equal("ranger", HeroNow.actorID);
                Assert.True(HeroNow.gameObject.activeInHierarchy);
                Assert.Null(HeroNow.transform.parent);
                // With no HeadPosIndex set, the hero spawns at spawn point 0.
                Near(hq.loadposlist[0].position, HeroNow.transform.position);
                Assert.True(HeroNow.GetComponent<NavMeshAgent>().enabled);
                Assert.True(StickOn(Hud.virualjoy.leftJoy));
                Assert.Null(Hud.GetTopUI());
                // The game timer is hidden in the hub.
                Assert.False(Hud.gametime.gameObject.activeSelf);
            }
            // HeadPosIndex 3 picks spawn point 3, and the NPC page there, UIEquip, opens on
            // arrival.
            using (var run = Hub(() => AutoMapConfig.GetIns().HeadPosIndex = 3))
            {
                Near(Hq.loadposlist[3].position, HeroNow.transform.position);
                Assert.NotNull(Hud.GetTopUI().GetComponent<UIEquip>());
            }
        }

        [Fact]
        public void SectionsAndHeroNpcsShowByTutorialStepAndClearedSections()
        {
            using var run = Hub(() =>
            {
                PlayerPrefs.SetInt("TutoriolStep", 9);
                PlayerPrefs.SetInt("ClearSection_0", 1);
            });
            // Tutorial step 9 with one cleared section shows the first five map modules only.
            bool[] shown = Hq.mapModuleList.Select(m => m.gameObject.activeSelf).ToArray();
            Assert.Equal(new[] { true, true, true, true, true, false, false, false, false }, shown);
            Assert.True(Hq.mapModuleList[4].Npclist[0].gameObject.activeInHierarchy);
            // The current hero's own stand-in is hidden; hero 1 shows after one cleared section, hero 2 after two.
            Assert.Equal(new[] { false, true, false }, Hq.actorlist.Select(a => a.activeSelf).ToArray());
            Assert.Null(GameRun.Find<AutoTutorialTrigger>());
        }

        [Fact]
        public void TheEnterButtonHighlightsTheNearestAndCallsIt()
        {
            // Two cleared sections show both hero NPCs, so there are two candidates to choose
            // between.
            using var run = Hub(() => PlayerPrefs.SetInt("ClearSection_0", 2));
            GameObject near = Hq.actorlist[1], far = Hq.actorlist[2];
            // The hero stands 35% of the way from near toward far, inside near's trigger and
            // closer to it than to far.
            StandBy(run, near, (far.transform.position - near.transform.position) * 0.35f);
            Assert.Same(near, Hud.enterBar.GetEnterObj());
            Assert.NotNull(near.GetComponent<HighlightableObject>());
            Assert.Null(far.GetComponent<HighlightableObject>());
            run.Do("click enterBar");
            // Actor 1 is "vanguard", so the chooser opens on that hero.
            Assert.Equal("vanguard", Hud.GetTopUI().GetComponent<UIChooseActor>().m_actor.GetComponent<Hero>().actorID);
            // Out of reach, the bar empties and the highlight goes.
            run.Do("key Cancel", "wait 0.5");
            // The origin is out of reach of every NPC here.
            HeroNow.transform.position = Vector3.zero;
            run.Do("wait 0.2");
            Assert.Null(Hud.enterBar.GetEnterObj());
            Assert.Null(near.GetComponent<HighlightableObject>());
        }

        [Fact]
        public void EachNpcOpensItsPage()
        {
            using var run = Hub(() => PlayerPrefs.SetInt("ClearSection_0", 2));
            // Each index lines up with mapModuleList; index 0 has no page and is skipped, and
            // index 8 opens level choice a second time.
            Type[] pages = { null, typeof(UIChooseLevel), typeof(UIEquipShop), typeof(UIEquip), typeof(UIAttribute),
                typeof(UIChalengeMode), typeof(UILottery), typeof(UIWatchTV), typeof(UIChooseLevel) };
            for (int i = 1; i < pages.Length; i++)
            {
                StandBy(run, Hq.mapModuleList[i].Npclist[0].gameObject, new Vector3(0.5f, 0f, 0f));
                run.Do("click enterBar");
                GameObject top = Hud.GetTopUI();
                Assert.True(top != null && top.GetComponent(pages[i]) != null, "npc " + i + " opened " + top);
                // Half a second lets the close animation finish before the next NPC.
                run.Do("key Cancel", "wait 0.5");
                Assert.Null(Hud.GetTopUI());
            }
            StandBy(run, Hq.mapModuleList[8].Npclist[0].gameObject, new Vector3(0.5f, 0f, 0f));
            run.Do("click enterBar");
            // The second level-choice NPC opens on difficulty 1.
            Assert.Equal(1, Hud.GetTopUI().GetComponent<UIChooseLevel>().difficulty);
            run.Do("key Cancel", "wait 0.5");
            // The endless-mode trigger also opens the challenge page.
            StandBy(run, Hq.wujinmodeTrigger.gameObject, new Vector3(0.5f, 0f, 0f));
            run.Do("click enterBar");
            Assert.NotNull(Hud.GetTopUI().GetComponent<UIChalengeMode>());
            // While a page is open another NPC does not open a second one; a disabled NPC opens nothing.
            StandBy(run, Hq.levelmodeTrigger.gameObject, new Vector3(0.5f, 0f, 0f));
            run.Do("click enterBar");
            Assert.NotNull(Hud.GetTopUI().GetComponent<UIChalengeMode>());
            run.Do("key Cancel", "wait 0.5");
            // With the NPC disabled, standing by it and clicking opens nothing.
            Hq.mapModuleList[1].SetNpcCanUse(false);
            StandBy(run, Hq.mapModuleList[1].Npclist[0].gameObject, new Vector3(0.5f, 0f, 0f));
            run.Do("click enterBar");
            Assert.Null(Hud.GetTopUI());
        }

        [Fact]
        public void PauseStopsTimeAndTheBackKeyResumes()
        {
            // In battle the back key pauses, and closes the pause popup again.
            using (var run = new GameRun(LevelConfig.GetIns().GetLevelData(0, 0, 0).scname, save: () => PlayerPrefs.SetInt("TutoriolStep", 14)))
            {
                // Three seconds lets the battle scene finish loading before the back key is
                // pressed.
                run.Do("wait 3", "key Cancel", "wait 0.5");
                Assert.NotNull(Hud.GetTopUI().GetComponent<UIPause>());
                Assert.Equal(0f, Time.timeScale);
                // The back key closes the pause popup, and time scale returns to 1.
                run.Do("key Cancel", "wait 0.6");
                Assert.Null(Hud.GetTopUI());
                Assert.Equal(1f, Time.timeScale);
            }
            // The hub's HUD has no pause or restart button. With nothing open, the back key in the hub leaves through
            // the SDK; during a transition it does nothing.
            using var hub = Hub();
            // show dumps the visible UI as path: text lines.
            string shown = hub.Do("show");
            Assert.DoesNotContain("pausebtn", shown);
            Assert.DoesNotContain("restartbtn", shown);
            // While a transition is showing, the back key is ignored, so no Exit call is recorded
            // on the stub.
            Hud.ShowUITransition(false);
            hub.Do("key Cancel");
            Assert.DoesNotContain("org.SdkHelper.Exit()", AndroidJavaClass.Calls);
            Hud.HideUITransition();
            hub.Do("key Cancel");
            // With the transition gone and no popup open, the back key calls the SDK's Exit
            // through AndroidJavaClass, whose Calls records every Java call.
            Assert.Contains("org.SdkHelper.Exit()", AndroidJavaClass.Calls);
        }

        [Fact]
        public void PopupsStackBlurAndHideTheSticksUntilTheLastCloses()
        {
            using var run = new GameRun(LevelConfig.GetIns().GetLevelData(0, 0, 0).scname, save: () => PlayerPrefs.SetInt("TutoriolStep", 14));
            run.Do("wait 3");
            // The blur lives on the hero camera and is on only while a popup is open.
            var blur = AutoGameControl.GetIns().heroCamera.mycamera.GetComponent<UnityStandardAssets.ImageEffects.Blur>();
            Assert.False(blur.enabled);
            run.Do("click optionbtn", "wait 0.5");
            GameObject option = Hud.GetTopUI();
            Assert.True(blur.enabled);
            Assert.False(StickOn(Hud.virualjoy.leftJoy));
            // While a popup is open, the top board slides up to y 120.
            Near(new Vector3(0f, 120f, 0f), Hud.topboard.anchoredPosition3D);
            run.Do("click pausebtn", "wait 0.5");
            GameObject pause = Hud.GetTopUI();
            Assert.NotSame(option, pause);
            // The covered popup's board shrinks to zero scale rather than being closed.
            Near(Vector3.zero, option.GetComponent<UIAnimation>().board.localScale);
            // Closing the top shows the one below again.
            run.Do("key Cancel", "wait 0.5");
            Assert.Same(option, Hud.GetTopUI());
            Near(Vector3.one, option.GetComponent<UIAnimation>().board.localScale);
            Assert.True(blur.enabled);
            // Unity's bool conversion reports a destroyed object as false, so this asserts that
            // closing destroyed the pause popup.
            Assert.False(pause);
            // Closing the last popup turns the blur off, turns the sticks back on and returns the
            // top board to zero.
            run.Do("key Cancel", "wait 0.6");
            Assert.Null(Hud.GetTopUI());
            Assert.False(blur.enabled);
            Assert.True(StickOn(Hud.virualjoy.leftJoy));
            Near(Vector3.zero, Hud.topboard.anchoredPosition3D);
        }

        [Fact]
        public void TheOptionPopupOpensAndCloses()
        {
            using var run = Hub();
            run.Do("click optionbtn", "wait 0.5");
            Assert.Contains("UIOption(Clone)/board/title: Options", run.Do("show"));
            run.Do("click closebtn", "wait 0.5");
            Assert.Null(Hud.GetTopUI());
            Assert.DoesNotContain("UIOption", run.Do("show"));
        }

        [Fact]
        public void GoldGemAndTimerReadouts()
        {
            using var run = Hub();
            // Labels update on the next frame, hence the short wait before show.
            GameManager.GetGameManager().AddCurrencyByType(CurrencyType.Gold, 120);
            GameManager.GetGameManager().AddCurrencyByType(CurrencyType.Gem, 7);
            string shown = run.Do("wait 0.1", "show");
            Assert.Contains("topboard/gold: 120", shown);
            Assert.Contains("topboard/gemtext: 7", shown);
            Assert.DoesNotContain("topboard/gametime", shown);
            // Section and level are zero-based, so 1 and 2 show as "2-3".
            Hud.SetModeTime(GameMode.Level, 1, 2);
            Assert.Equal("2-3", Hud.gameLevel.text);
            // 65.1 seconds shows as "01:05" in minutes and seconds.
            run.Do("wait 65.1");
            Assert.Equal("01:05", Hud.gametime.text);
            // Challenge mode shows the one-based round, and switching modes restarts the timer at
            // zero.
            Hud.SetModeTime(GameMode.Challenge, 0, 4);
            Assert.Equal("Challenge 5", Hud.gameLevel.text);
            Assert.Equal("00:00", Hud.gametime.text);
        }

        [Fact]
        public void TheLeftStickMovesTheHero()
        {
            using var run = Hub();
            RectTransform stick = Hud.virualjoy.leftJoy;
            // The stick is pushed full up for one second; the hero moves 3 to 5 units along z and
            // none along x.
            run.Do("down leftJoy " + At(stick, 0f, 0f), "drag leftJoy " + At(stick, 0f, 100f), "wait 1");
            Vector3 moved = HeroNow.transform.position;
            Assert.InRange(moved.z, 3f, 5f);
            Assert.InRange(Math.Abs(moved.x), 0f, 0.01f);
            // Forward is away from the camera: the hero turns to the way it walks.
            Near(Vector3.forward, HeroNow.transform.forward, 0.01f);
            // On release the hero stops within 0.2 units, and the MoveY axis drops to zero.
            run.Do("up leftJoy", "wait 0.5");
            Near(moved, HeroNow.transform.position, 0.2f);
            Assert.Equal(0f, GameInputManager.GetAxis("MoveY"));
        }

        [Fact]
        public void TheShootSticksFire()
        {
            // Setting 0: the auto-shoot stick fires at a touch.
            using (var run = Hub())
            {
                Assert.True(Hud.virualjoy.autoShootJoy.gameObject.activeSelf);
                Assert.False(Hud.virualjoy.shootJoy.gameObject.activeSelf);
                Assert.Equal("6", Clips());
                run.Do("down autoShootJoy", "wait 1");
                Assert.NotEqual("6", Clips());
                run.Do("up autoShootJoy");
            }
            // Any other setting: the manual stick, which fires only when pushed, toward where it is pushed.
            using (var run = Hub(() => PlayerPrefs.SetInt("Setting_ShootJoy", 1)))
            {
                Assert.False(Hud.virualjoy.autoShootJoy.gameObject.activeSelf);
                RectTransform stick = Hud.virualjoy.shootJoy;
                // A press with no drag does not fire: the clip stays full.
                run.Do("down shootJoy " + At(stick, 0f, 0f), "wait 1");
                Assert.Equal("6", Clips());
                // Dragging 80 to the right fires and turns the aim toward +x.
                run.Do("drag shootJoy " + At(stick, 80f, 0f), "wait 1");
                Assert.NotEqual("6", Clips());
                Assert.True(HeroNow.m_lookdir.x > 0.9f, "aims " + HeroNow.m_lookdir);
                run.Do("up shootJoy");
            }
        }

        [Fact]
        public void ReloadWhenTheClipRunsOutOrTheClipBarIsTapped()
        {
            using var run = Hub();
            // Holding fire for four seconds empties the clip, which starts a reload on its own.
            run.Do("down autoShootJoy", "wait 4");
            Assert.Equal(ShootState.Reload, HeroNow.shootState);
            // Two seconds after release the reload has finished, and the hero is back to Hold.
            run.Do("up autoShootJoy", "wait 2");
            Assert.Equal("6", Clips());
            Assert.Equal(ShootState.Hold, HeroNow.shootState);
            run.Do("down autoShootJoy", "wait 1", "up autoShootJoy", "wait 0.5");
            Assert.NotEqual("6", Clips());
            // Tapping the clip bar starts a reload even while rounds are left.
            run.Do("click clipsbar");
            Assert.Equal(ShootState.Reload, HeroNow.shootState);
            run.Do("wait 2");
            Assert.Equal("6", Clips());
        }

        /// <summary>A save with the rifle (gun 1) equipped beside the default shotgun.</summary>
        private static void TwoGuns()
        {
            GunManager.GetIns().GetGunByID(1).UnlockGun(1, 0, 0);
            GunManager.GetIns().SetGunEquip(1, 2);
            GunManager.GetIns().SaveGunData();
        }

        private static int GunInHand()
        {
            // The gun in hand is the first child of the right hand.
            return HeroNow.m_rightHand.GetChild(0).GetComponent<GunAttribute>().GunData.gunid;
        }

        [Fact]
        public void TheSwapButtonChangesToTheNextEquippedGun()
        {
            using (var run = Hub())
            {
                // With one gun equipped, the swap button is hidden.
                Assert.False(Hud.swapBtn.gameObject.activeSelf);
            }
            using (var run = Hub(TwoGuns))
            {
                Assert.True(Hud.swapBtn.gameObject.activeSelf);
                int first = GunInHand();
                run.Do("click swapBtn", "wait 0.1");
                Assert.Equal(1, GunManager.GetIns().GetEquipChooseIndex());
                Assert.NotEqual(first, GunInHand());
                // A second swap, after two seconds, goes back to the first gun and index 0, so
                // swapping cycles through the two equipped guns.
                run.Do("wait 2", "click swapBtn", "wait 0.1");
                Assert.Equal(first, GunInHand());
                Assert.Equal(0, GunManager.GetIns().GetEquipChooseIndex());
            }
        }

        /// <summary>An Attack plugin of the first star level fitted to a gun.</summary>
        private static void AttackPlugin(int gunid)
        {
            // Takes the next id from the counter so it cannot clash; type 1 is Attack.
            var pd = new PluginData { pluginID = PluginManager.GetIns().GetPluginID(), startLevel = 1 };
            pd.typeList.Add(1);
            PluginManager.GetIns().AddPlugin(pd);
            GunManager.GetIns().GetGunByID(gunid).SetPlugin1(pd.pluginID);
            PluginManager.GetIns().SavePluginInfor();
            GunManager.GetIns().SaveGunData();
        }

        [Fact]
        public void HeroStatsComeFromLevelGunsTalentsAndTheGunInHandsPlugins()
        {
            using var run = Hub(() =>
            {
                TwoGuns();
                AttackPlugin(1);
                GameManager.GetGameManager().SetAttributeLevel(0, 3);
                GameManager.GetGameManager().SetAttributeLevel(1, 2);
            });
            Assert.Equal(2, HeroNow.GetEquipGunlist().Count);
            // The equipped guns' attack stays the same across the swap below, so it does not
            // depend on the gun in hand.
            float gunAttack = GunManager.GetIns().GetEquipGunAttribute()[AttType.Attack];
            float plugin = PluginManager.GetIns().GetPluginType(1).GetValue(1);
            Assert.True(gunAttack > 0f && plugin > 0f);
            float baseHp = ActorAttributeConfig.GetIns().GetActorAttr(0, 0)[AttType.Hp];
            // Talent 1 at level 2 adds 20 HP per level: base plus 40.
            Assert.Equal(baseHp + 2 * 20f, HeroNow.GetActorAttribute(AttType.Hp, false), 3);
            // The rifle, first in the equip order, is in hand with its plugin; the shotgun's slots are empty.
            Assert.Equal(1, GunInHand());
            // Talent 0 at level 3 adds 2 attack per level, and the rifle's plugin adds its level-1
            // value on top.
            Assert.Equal(gunAttack + 3 * 2f + plugin, HeroNow.GetActorAttribute(AttType.Attack, false), 3);
            run.Do("click swapBtn", "wait 0.1");
            // After the swap the plugin's bonus is gone, because only the gun in hand's plugins
            // count.
            Assert.Equal(gunAttack + 3 * 2f, HeroNow.GetActorAttribute(AttType.Attack, false), 3);
        }

        [Fact]
        public void HubMusicAndStickSettings()
        {
            using (var run = Hub())
            {
                // The first AudioSource on GameSound plays the music.
                AudioSource music = GameSound.GetIns().GetComponents<AudioSource>()[0];
                Assert.Same(GameSound.GetIns().headbgm, music.clip);
                Assert.True(music.isPlaying);
                // Setting_MoveJoy 0, the default, gives a relative move stick; 1 gives an absolute
                // one.
                Assert.Equal(VirtualJoy.ControlType.Relative, Hud.virualjoy.leftJoy.GetComponent<VirtualJoy>().controlType);
            }
            using (var run = Hub(() => PlayerPrefs.SetInt("Setting_MoveJoy", 1)))
            {
                Assert.Equal(VirtualJoy.ControlType.Absolute, Hud.virualjoy.leftJoy.GetComponent<VirtualJoy>().controlType);
            }
            // A battle plays its map group's music.
            string level = LevelConfig.GetIns().GetLevelData(0, 0, 0).scname;
            // The hook sets section 2 before load, and the battle then plays groupbgm[2].
            using (var run = new GameRun(level, save: () => AutoMapConfig.GetIns().ResetGame(GameMode.Level, 2, 0, 0)))
            {
                Assert.Same(GameSound.GetIns().groupbgm[2], GameSound.GetIns().GetComponents<AudioSource>()[0].clip);
            }
        }
    }
}
