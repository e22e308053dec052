using System;
using System.IO;
using System.Reflection;
using AlbeVexPlayer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlbeVex.Tests
{
    /// <summary>
    /// One start of the player, as a new process would have it: its own PlayerPrefs file, no objects, no singletons;
    /// then the scene built by the player's builder and driven with the player's commands.
    /// </summary>
    public sealed class GameRun : IDisposable
    {
        public readonly string PrefsFile;

        public GameRun(string scene = "StartScene", string prefsFile = null, Action save = null)
        {
            PrefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), "albevex-" + Guid.NewGuid().ToString("N") + ".json");
            Environment.SetEnvironmentVariable("ALBEVEX_PLAYERPREFS", PrefsFile);
            EngineLoop.Reset();
            UnityEngine.Random.InitState(7);
            ForgetSingletons();
            AndroidJavaClass.Calls.Clear();
            UnityEngine.Debug.Exceptions.Clear();
            save?.Invoke();
            Scenes.Register();
            SceneManager.LoadNow(scene);
            EngineLoop.Step();
        }

        /// <summary>The game's static singletons start empty, as in a new process.</summary>
        private static void ForgetSingletons()
        {
            foreach (Type t in typeof(GameManager).Assembly.GetTypes())
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!f.IsLiteral && !f.IsInitOnly && (f.FieldType == t || typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)))
                    {
                        f.SetValue(null, null);
                    }
                }
            }
            // The sticks' stored input values start empty too.
            GameInput.GameInputManager.SwitchInputType(default);
        }

        /// <summary>Runs player commands and returns what they printed.</summary>
        public string Do(params string[] commands)
        {
            var output = new StringWriter();
            foreach (string c in commands) Commands.Execute(c, output);
            return output.ToString();
        }

        public string Scene { get { return SceneManager.GetActiveScene().name; } }

        public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

        public void Dispose()
        {
            Assert.Empty(UnityEngine.Debug.Exceptions);
            if (File.Exists(PrefsFile)) File.Delete(PrefsFile);
        }
    }
}
