using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace AlbeVex.Tests
{
    public class ScratchG
    {
        [Fact]
        public void Scratch_PlayLevel()
        {
            using var run = new GameRun("Level_0", save: () => { PlayerPrefs.SetInt("TutoriolStep", 14); PlayerPrefs.SetInt("PlayerLevel", 30); PlayerPrefs.SetString("CurrectHero", "engineer"); PlayerPrefs.SetInt("ActorState_engineer", 1); });
            var log = new StringWriter();
            run.Do("wait 3");
            foreach (string line in File.ReadAllLines("/tmp/g/room.txt"))
            {
                run.Do(line);
                if (line == "#")
                {
                    Hero h = AutoGameControl.GetIns().currectHero;
                    log.WriteLine("t=" + Time.time.ToString("0.0") + " hero " + h.transform.position + " life " + h.m_lifePercent.ToString("0.00") + " room " + Object.FindObjectOfType<ActionCreater>()?.name + " exp " + GameManager.GetGameManager().GetPlayerExp() + " st " + h.shootState + " enter " + h.ShootEnter + " in " + h.ShootInput + " fwd " + h.transform.forward + " top " + AutoGameControl.GetIns().uigame.GetTopUI()?.name + " scene " + run.Scene);
                    foreach (Monster m in Object.FindObjectsOfType<Monster>()) log.WriteLine("   " + m.name + " " + m.transform.position + " " + m.m_lifePercent.ToString("0.00") + (m.isDead ? " dead" : ""));
                }
            }
            File.WriteAllText("/tmp/g/scratch.log", log.ToString());
        }
    }
}
