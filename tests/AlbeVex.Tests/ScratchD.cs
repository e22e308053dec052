using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace AlbeVex.Tests
{
    public class ScratchD
    {
        private readonly ITestOutputHelper m_out;
        public ScratchD(ITestOutputHelper o) { m_out = o; }

        [Fact]
        public void Scratch_Shoot()
        {
            using var run = BattleTests.Level();
            Hero hero = BattleTests.HeroNow;
            BattleTests.EnterWave(run, 0.1f);
            run.Do("down autoShootJoy 1620 240");
            string[] d = { "1540 300", "1620 340", "1700 300" };
            for (int i = 0; i < 30; i++)
            {
                run.Do("drag autoShootJoy " + d[i % 3], "wait 1");
                m_out.WriteLine(i + " hero " + hero.transform.position + " fwd " + hero.transform.forward + " look " + hero.m_lookdir + " shootin " + hero.ShootInput + " | " + string.Join(", ", BattleTests.Monsters.Select(m => m.name.Substring(0,5) + m.transform.position + ":" + m.m_lifePercent.ToString("0.00"))));
            }
        }

        [Fact]
        public void Scratch_Charger()
        {
            using var run = BattleTests.Level();
            GameObject go = Object.Instantiate(Resources.Load("prefeb/monster/m_charger") as GameObject);
            go.transform.position = BattleTests.Room.transform.TransformPoint(new Vector3(2f, 0f, 10f));
            go.GetComponent<Monster>().ResetAttribute(2, 0, 0);
            go.GetComponent<AIbase>().target = BattleTests.HeroNow.gameObject;
            var a = go.GetComponent<Animator>();
            a.Play("chase");
            for (int i = 0; i < 25; i++)
            {
                string st = a.states.Select(x => x.name).FirstOrDefault(n => a.GetCurrentAnimatorStateInfo(0).IsName(n));
                m_out.WriteLine(i + " " + st + " " + a.GetCurrentAnimatorStateInfo(0).normalizedTime + " speed " + go.GetComponent<UnityEngine.AI.NavMeshAgent>().speed + " pos " + go.transform.position);
                run.Do("wait 0.034");
            }
        }
    }
}
