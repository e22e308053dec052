// The start: does the Unity player's part. Loads StartScene (or the scene named by the one argument), then reads
// commands, one a line, from standard input, running frames at 30 a second of game time, until `quit` or the end.
using System;
using System.Globalization;
using UnityEngine.SceneManagement;

namespace AlbeVexPlayer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Scenes.Register();
            SceneManager.LoadNow(args.Length > 0 ? args[0] : "StartScene");
            UnityEngine.EngineLoop.Step();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!Commands.Execute(line, Console.Out)) break;
            }
            return 0;
        }
    }
}
