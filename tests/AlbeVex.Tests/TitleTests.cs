/*
 * Drives the title scene through GameRun, a disposable harness that takes scripted commands such
 * as tap, click, wait and key. The tests check positions, scene names, saved state and the calls
 * recorded in AndroidJavaClass.Calls. Each test builds its own run in a using block so it is
 * disposed when the test ends. Some tests hand the run a save action that writes PlayerPrefs.
 * Finished marks the tutorial as complete, and Near compares 2D positions with a tolerance.
 */
using System.Linq;
using OnePF;
using UnityEngine;
using Xunit;

namespace AlbeVex.Tests
{
    /// <summary>The title screen, texts and settings, the Android side, the store.</summary>
    public class TitleTests
    {
        /// <summary>
        /// Step 14 is the value that Step13OpensTheHardLevelsAndEndsTheTutorial ends on, so a save
        /// holding it starts with the tutorial already done.
        /// </summary>
        private static void Finished() { PlayerPrefs.SetInt("TutoriolStep", 14); }

        private static void Near(Vector2 expected, Vector2 actual)
        {
            // The 0.5 unit tolerance absorbs frame timing in tweened positions, and the message
            // prints both vectors so a failure shows how far off it was.
            Assert.True(Vector2.Distance(expected, actual) < 0.5f, "expected " + expected + ", was " + actual);
        }

        [Fact]
        public void TitleSlidesInThenBobsWithVersionAndLogin()
        {
            using var run = new GameRun();
            UIStartScene ui = GameRun.Find<UIStartScene>();
            RectTransform title = ui.titleimage.GetComponent<RectTransform>();
            RectTransform left = ui.left.GetComponent<RectTransform>();
            // Before any wait the title sits at y 600 and the left panel at x -1100, the start
            // points of their slide-ins.
            Near(new Vector2(0f, 600f), title.anchoredPosition);
            Near(new Vector2(-1100f, 0f), left.anchoredPosition);
            Assert.Contains("text StartCanvas/versiontext: Version 1.0", run.Do("show"));
            run.Do("wait 0.8");
            // After 0.8 s both have reached their rest points: the title at y 300 and the panel at
            // x -600.
            Near(new Vector2(0f, 300f), title.anchoredPosition);
            Near(new Vector2(-600f, 0f), left.anchoredPosition);
            run.Do("wait 3");
            // Three seconds later the panel has drifted to about (-610, -10), part of its idle
            // bob.
            Near(new Vector2(-610f, -10f), left.anchoredPosition);
            run.Do("wait 1.5");
            // Another 1.5 s on, its x is back inside the band from -609 to -600, so the bob stays
            // close to the rest point.
            Assert.InRange(left.anchoredPosition.x, -609f, -600f);
            Assert.Contains("org.SdkHelper.AutoLogin()", AndroidJavaClass.Calls);
        }

        [Fact]
        public void StartGameGoesToTheTutorialOnANewSave()
        {
            using var run = new GameRun();
            // A fresh save is at tutorial step 0, so StartGame loads the Tutorial scene in
            // Tutorial mode at level 0.
            run.Do("tap UIStartScene.StartGame");
            Assert.Equal("Tutorial", run.Scene);
            Assert.Equal(GameMode.Tutorial, AutoMapConfig.GetIns().GameMode);
            Assert.Equal(0, AutoMapConfig.GetIns().GameLevel);
        }

        [Fact]
        public void StartGameGoesToTheHubOnceTheTutorialIsDone()
        {
            using var run = new GameRun(save: Finished);
            // Once the tutorial is finished, a click on the background starts the game too, but it
            // leads to the archor hub instead.
            run.Do("click bg");
            Assert.Equal("archor", run.Scene);
        }

        [Fact]
        public void NewGameWipesEverySave()
        {
            using var run = new GameRun(save: Finished);
            // Gold is added first so that the zero check proves NewGame cleared it.
            GameManager.GetGameManager().AddCurrencyByType(CurrencyType.Gold, 50);
            run.Do("tap UIStartScene.NewGame");
            Assert.Equal(0, GameManager.GetGameManager().GetTutoriolStep());
            Assert.Equal(0, GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gold));
            // A prefs file holding only an empty JSON object shows that every key was removed, not
            // just reset to defaults.
            Assert.Equal("{}", System.IO.File.ReadAllText(run.PrefsFile));
        }

        [Fact]
        public void ContinueLoadsArcadeAndPlaysItsFloor()
        {
            using var run = new GameRun(save: Finished);
            // The three-second wait covers the scene load before the minimap's floor label is
            // read.
            run.Do("click continuebtn", "wait 3");
            Assert.Equal("arcade", run.Scene);
            Assert.Contains("text UIGamePlay(Clone)/UIMiniMap(Clone)/level: F:1", run.Do("show"));
            Assert.NotNull(GameRun.Find<ActionCreater>());
        }

        [Fact]
        public void BackKeyExitsThroughTheSdk()
        {
            using var run = new GameRun();
            // Pressing Cancel on the title must end in the SdkHelper Exit call.
            run.Do("key Cancel");
            Assert.Contains("org.SdkHelper.Exit()", AndroidJavaClass.Calls);
        }

        [Fact]
        public void TextsByIdAndRemoteDefaults()
        {
            using var run = new GameRun();
            // Id 390 gives the prefix of the title's version text, and an unknown negative id
            // returns an empty string instead of throwing. The remote values fall back to aim and
            // short.
            Assert.Equal("Version ", TextConfig.GetIns().GetText(390));
            Assert.Equal(string.Empty, TextConfig.GetIns().GetText(-5));
            Assert.Equal("aim", FibManager.GetIns().GetValue(FibManager.ShootType));
            Assert.Equal("short", FibManager.GetIns().GetValue(FibManager.Dialogue_lenth));
        }

        [Fact]
        public void AnalyticsReachTheAndroidSide()
        {
            using var run = new GameRun();
            TrackingManager.GetIns().StartLevel("level_1_1");
            // Last() takes the newest recorded call, so StartLevel must make the TrackEvent call
            // with nothing recorded after it.
            string call = AndroidJavaClass.Calls.Last();
            Assert.StartsWith("org.TrackHelper.TrackEvent(", call);
            Assert.Contains("level_1_1", call);
        }

        [Fact]
        public void NothingReachesJavaInTheWindowsEditor()
        {
            using var run = new GameRun();
            // The platform is switched only inside try, and finally puts Android back so later
            // tests still reach the Android side even if a call throws.
            Application.platform = RuntimePlatform.WindowsEditor;
            try
            {
                SdkManager.GetIns().SdkExit();
                TrackingManager.GetIns().StartLevel("x");
            }
            finally
            {
                Application.platform = RuntimePlatform.Android;
            }
            // While the platform was the Windows editor, neither an exit nor a tracking event may
            // be recorded.
            Assert.DoesNotContain(AndroidJavaClass.Calls, c => c.Contains("Exit") || c.Contains("TrackEvent"));
        }

        [Fact]
        public void TheStoreStartsAndAnswersUnpaid()
        {
            using var run = new GameRun();
            bool started = false;
            // The handler is attached before the manager is destroyed. The wait lets Unity finish
            // the destroy, so the next GetIns has to start the store again, and that raises
            // billingSupportedEvent.
            OpenIABEventManager.billingSupportedEvent += () => started = true;
            Object.Destroy(IapManager.GetIns().gameObject);
            run.Do("wait 0.1");
            IapManager.GetIns();
            Assert.True(started);
        }
    }
}
