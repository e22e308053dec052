using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace AlbeVex.Tests
{
    public class TutorialTests
    {
        private readonly ITestOutputHelper m_out;
        public TutorialTests(ITestOutputHelper o) { m_out = o; }

        private string State()
        {
            var agc = AutoGameControl.GetIns();
            var ui = agc.uigame;
            var top = ui != null ? ui.GetTopUI() : null;
            return "scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " step " + GameManager.GetGameManager().GetTutoriolStep()
                + " hero " + (agc.currectHero != null ? agc.currectHero.transform.position.ToString() : "-")
                + " top " + (top != null ? top.name : "-")
                + " info '" + (ui != null ? ui.textinfor.infor.text : "") + "'"
                + " light " + (ui != null && ui.tutorialui.gameObject.activeSelf ? ui.tutorialui.GetComponent<UIMaskFullScreen>().arrow.position.ToString() : "off")
                + " target " + Target(ui)
                + " enter " + (ui != null && ui.enterBar.GetEnterObj() != null ? ui.enterBar.GetEnterObj().name : "-")
                + " gold " + GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gold) + " gem " + GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gem)
                + " time " + Time.timeScale + " att " + (GameRun.Find<AutoTutorialTrigger>() != null ? GameRun.Find<AutoTutorialTrigger>().tstep.ToString() : "-") + " isT " + agc.isTutorial
                + " monsters " + string.Join(" ", UnityEngine.Object.FindObjectsOfType<Monster>().Select(m => m.transform.position + ":" + m.m_lifePercent.ToString("0.00")));
        }

        private static string Target(UIGamePlay ui)
        {
            if (ui == null || !ui.tutorialui.gameObject.activeSelf) return "-";
            var f = typeof(UITutorial).GetField("m_targetTrans", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var t = f.GetValue(ui.tutorialui) as RectTransform;
            return t == null ? "null" : AlbeVexPlayer.Commands.PathOf(t) + (t.gameObject.activeInHierarchy ? "" : "(inactive)");
        }

        [Fact]
        public void Scratch()
        {
            string[] lines = File.ReadAllLines("/tmp/h/cmd.txt");
            int step = int.Parse(lines[0]);
            using var run = new GameRun(lines[1].Split(' ')[0], save: () => { PlayerPrefs.SetInt("TutoriolStep", step); if (lines[1].Contains("+gun")) GameManager.GetGameManager().SetAttributeLevel(4, 1); });
            foreach (string line in lines.Skip(2))
            {
                if (line == "quit") break;
                if (line == "state") { m_out.WriteLine(State()); continue; }
                string[] w = line.Split(' ');
                if (w[0] == "clicklit")
                {
                    var f = typeof(UITutorial).GetField("m_targetTrans", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    AlbeVexPlayer.Commands.Click(((RectTransform)f.GetValue(AutoGameControl.GetIns().uigame.tutorialui)).gameObject);
                    run.Do("wait 0.03");
                    continue;
                }
                if (w[0] == "walk") { run.Do("down leftJoy 300 240", "drag leftJoy " + (300 + float.Parse(w[1])) + " " + (240 + float.Parse(w[2])), "wait " + w[3], "up leftJoy"); continue; }
                if (w[0] == "sweep")
                {
                    run.Do("down autoShootJoy 1620 240");
                    for (int r = 0; r < int.Parse(w[1]); r++)
                        for (int k = 0; k < 8; k++)
                            run.Do("drag autoShootJoy " + Mathf.Round(1620 + 100 * Mathf.Cos(k * Mathf.PI / 4)) + " " + Mathf.Round(240 + 100 * Mathf.Sin(k * Mathf.PI / 4)), "wait " + (w.Length > 2 ? w[2] : "1.5"));
                    run.Do("up autoShootJoy");
                    continue;
                }
                string o = run.Do(line);
                if (o.Length > 0) m_out.WriteLine(o);
            }
            m_out.WriteLine(State());
        }
    }
}
