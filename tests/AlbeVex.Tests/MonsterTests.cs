using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using static AlbeVex.Tests.BattleTests;

namespace AlbeVex.Tests
{
    /// <summary>
    /// Monsters: stats and death (J46), attack events (J47), each AI class (J48–J50), the four bosses (J51–J54),
    /// the move and special actions of their animator states (J55, J56).
    /// </summary>
    public class MonsterTests
    {
        /// <summary>A monster at room-local pos, set up as a wave sets it up (stats of its rank), hunting the hero.</summary>
        private static Monster Spawn(string id, Vector3 local, MonsterType rank = MonsterType.Normal, bool hunt = true)
        {
            GameObject go = Object.Instantiate(Resources.Load("prefeb/monster/" + id) as GameObject);
            go.transform.position = Room.transform.TransformPoint(local);
            Monster m = go.GetComponent<Monster>();
            m.ResetAttribute((int)rank, 0, 0);
            m.isboss = rank == MonsterType.Boss;
            if (hunt) go.GetComponent<AIbase>().target = HeroNow.gameObject;
            return m;
        }

        private static string StateOf(Component actor)
        {
            Animator a = actor.GetComponent<Animator>();
            return a.states.Select(s => s.name).FirstOrDefault(n => a.GetCurrentAnimatorStateInfo(0).IsName(n));
        }

        /// <summary>The animator states the actor goes through in that time, in order.</summary>
        private static List<string> Watch(GameRun run, Component actor, float seconds)
        {
            var seen = new List<string>();
            for (int i = 0; i < seconds * 30 && actor != null; i++)
            {
                run.Do("wait 0.034");
                string now = actor != null ? StateOf(actor) : null;
                if (now != null && (seen.Count == 0 || seen[seen.Count - 1] != now)) seen.Add(now);
            }
            return seen;
        }

        /// <summary>Runs frames until the actor enters that state (at most the given time); true if it did.</summary>
        private static bool WaitFor(GameRun run, Component actor, string state, float seconds)
        {
            for (int i = 0; i < seconds * 30; i++)
            {
                if (actor != null && StateOf(actor) == state) return true;
                run.Do("wait 0.034");
            }
            return false;
        }

        /// <summary>The shots of that kind made since the given ones were there.</summary>
        private static AttackBase[] NewShots(string name, AttackBase[] before)
        {
            return Shots(name).Where(a => !before.Contains(a)).ToArray();
        }

        private static AttackBase[] Shots(string name)
        {
            return Object.FindObjectsOfType<AttackBase>().Where(a => a.name == name + "(Clone)").ToArray();
        }

        /// <summary>Takes the boss down to that share of its life.</summary>
        private static void HurtTo(Monster m, float percent)
        {
            float hp = m.GetActorAttribute(AttType.Hp);
            m.BeAttack(new DamageData { damagevalue = (m.m_lifePercent - percent) * hp + m.GetActorAttribute(AttType.Defence) });
        }

        /// <summary>The hero out of reach, far behind the room's start.</summary>
        private static void HeroAway() { HeroNow.transform.position = Room.transform.TransformPoint(new Vector3(6f, 0f, -60f)); }

        [Fact]
        public void J46_AMonsterHasItsRankStatsAndDiesDroppingItsLoot()
        {
            using var run = Level(() => AutoMapConfig.GetIns().ResetGame(GameMode.Level, 0, 2, 0));
            EnterWave(run);
            Monster m = Monsters.First(x => x.name == "m_shooter(Clone)");
            Dictionary<AttType, float> attr = ActorAttributeConfig.GetIns().GetMonsterAttr((int)MonsterType.Poor, 2, 0);
            Assert.Equal(attr[AttType.Hp], m.GetActorAttribute(AttType.Hp));
            Assert.Equal(attr[AttType.Defence], m.GetActorAttribute(AttType.Defence));
            Assert.Equal(attr[AttType.Attack], m.GetActorAttribute(AttType.Attack));
            Assert.Equal(m.moveSpeed, m.GetComponent<NavMeshAgent>().speed);
            Vector3 at = m.transform.position;
            Kill(m);
            run.Do("wait 0.1");
            Assert.Null(m.GetComponent<CapsuleCollider>());
            Assert.Null(m.GetComponent<AIbase>());
            Assert.Null(m.GetComponent<NavMeshAgent>());
            Assert.Contains(StateOf(m), new[] { "dead1", "dead2" });
            // Its reward: at least the EXP orb, thrown out where it fell.
            Assert.Contains(Object.FindObjectsOfType<AutoRewardBase>(), r => Vector3.Distance(r.transform.position, at) < 4f);
            run.Do("wait 1.5");
            Assert.True(m == null);
            // A boss of a level: its death marks the level's first clear, turns the camera to it and shields the hero.
            Monster boss = Spawn("b_butcher", new Vector3(6f, 0f, 10f), MonsterType.Boss);
            boss.gameObject.AddComponent<DeadReward>().SetRewardInfor(RewardType.BossMonster_First, 4, 2, 0);
            Assert.Equal(0, GameManager.GetGameManager().GetFirstClearLevel(0, 2, 0));
            Kill(boss);
            Assert.Equal(1, GameManager.GetGameManager().GetFirstClearLevel(0, 2, 0));
            Assert.True(AutoGameControl.GetIns().heroCamera.HasTarget(boss.gameObject));
            float life = HeroNow.m_lifePercent;
            HeroNow.BeAttack(new DamageData { damagevalue = 100 });
            Assert.Equal(life, HeroNow.m_lifePercent);
        }

        [Fact]
        public void J47_AttackEventsFireShotsFansRingsSlashesAndFloorFire()
        {
            using var run = Level();
            Monster shooter = Spawn("m_shooter", new Vector3(6f, 0f, 12f), hunt: true);
            run.Do("wait 0.1");
            // Two aimed fans of three, 10 degrees apart, as monster bullets with the shooter's attack.
            shooter.GetComponent<Animator>().Play("combolattack");
            run.Do("wait 0.35");
            AttackBase[] fan = Shots("m_bullet");
            Assert.Equal(3, fan.Length);
            Assert.All(fan, b => Assert.Equal(LayerMask.NameToLayer("Bullet_Monstor"), b.gameObject.layer));
            Assert.All(fan, b => Assert.Equal(shooter.GetActorAttribute(AttType.Attack), b.shooterDamage));
            float[] yaw = fan.Select(b => b.transform.eulerAngles.y).OrderBy(y => (y + 180f) % 360f).ToArray();
            Assert.InRange(Mathf.DeltaAngle(yaw[0], yaw[1]), 9.5f, 10.5f);
            run.Do("wait 0.5");
            Assert.Equal(6, Shots("m_bullet").Length);
            Kill(shooter);
            // A ring of twelve (bullet group), a drop from above the hero and floor fire on the cell centres.
            Monster knight = Spawn("b_lancelot", new Vector3(6.3f, 0f, 12.8f), hunt: true);
            run.Do("wait 0.1");
            AttackBase[] before = Shots("m_bullet");
            knight.GetComponent<Animator>().Play("attack4");
            run.Do("wait 0.65");
            Assert.Equal(12, NewShots("m_bullet", before).Length);
            knight.GetComponent<Animator>().Play("dropfile");
            run.Do("wait 0.45");
            Assert.InRange(Shots("m_drop").Single().transform.position.y, 5.5f, 6.5f);
            run.Do("wait 0.7");
            AttackBase[] fire = Shots("m_floorfire");
            Assert.Equal(2, fire.Length);
            Assert.All(fire, f => Assert.Equal(0.5f, Mathf.Abs(f.transform.position.x % 1f), 3));
            // A slash rides on the attack point for its time, on the slash layer.
            knight.GetComponent<Animator>().Play("attack1");
            run.Do("wait 0.45");
            AttackBase slash = Shots("m_slash").Single();
            Assert.Equal(LayerMask.NameToLayer("Slash_Monster"), slash.gameObject.layer);
            Assert.Same(knight.attackPoint[0], slash.transform.parent);
            run.Do("wait 0.3");
            Assert.Empty(Shots("m_slash"));
            // A dead monster's events do nothing.
            Kill(knight);
            before = Shots("m_bullet");
            knight.SendMessage("Attack1", new AnimationEvent { intParameter = 1, floatParameter = 5 });
            Assert.Empty(NewShots("m_bullet", before));
        }

        [Fact]
        public void J48_MeleeChasesAndSwingsOrShootsAfterALongChaseTheShooterKeepsAwayAndCircles()
        {
            using var run = Level();
            Monster melee = Spawn("m_melee", new Vector3(6f, 0f, 10f));
            List<string> states = Watch(run, melee, 4f);
            Assert.Equal(new[] { "follow", "attack" }, states.Where(s => s != "stand").Take(2));
            Assert.InRange(Vector3.Distance(melee.transform.position, HeroNow.transform.position), 1.7f, 1.9f);
            Assert.True(HeroNow.m_lifePercent < 1f);
            HeroAway();
            Assert.Contains("Aiming", Watch(run, melee, 5f));
            Kill(melee);
            HeroNow.transform.position = Room.transform.TransformPoint(new Vector3(6f, 0f, 2f));
            Monster shooter = Spawn("m_shooter", new Vector3(6f, 0f, 14f));
            states = Watch(run, shooter, 6f).Where(s => s != "stand").ToList();
            Assert.Equal(new[] { "follow", "moveround" }, states.Take(2));
            Assert.Contains(states[2], new[] { "attack", "combolattack" });
            Assert.InRange(Vector3.Distance(shooter.transform.position, HeroNow.transform.position), 5.5f, 6.1f);
        }

        [Fact]
        public void J49_TheEliteSwingsOrDashesAndVolleysTheChargerRushesIn()
        {
            using var run = Level();
            Monster elite = Spawn("m_elite", new Vector3(6f, 0f, 10f), MonsterType.Elite);
            List<string> states = Watch(run, elite, 6f);
            Assert.All(states.Skip(2), s => Assert.Contains(s, new[] { "stand", "follow", "attack1", "attackcharge" }));
            Assert.Contains(states, s => s == "attack1" || s == "attackcharge");
            HeroAway();
            Assert.True(WaitFor(run, elite, "Aiming", 7f));
            AttackBase[] before = Shots("m_bullet");
            run.Do("wait 0.65");
            Assert.Equal(5, NewShots("m_bullet", before).Length);
            Kill(elite);
            HeroNow.transform.position = Room.transform.TransformPoint(new Vector3(6f, 0f, 2f));
            Monster charger = Spawn("m_charger", new Vector3(6f, 0f, 10f));
            Assert.Contains("attack1", Watch(run, charger, 3f));
            HeroAway();
            states = Watch(run, charger, 5f);
            int chase = states.IndexOf("chase");
            Assert.True(chase > 0);
            Assert.Equal("attack1", states[chase + 1]);
        }

        [Fact]
        public void J50_TheBruteShootsAndEveryFiveSecondsFansTheFlyerFliesStraightIn()
        {
            using var run = Level();
            Monster brute = Spawn("m_brute", new Vector3(6f, 0f, 8f));
            Assert.True(WaitFor(run, brute, "attack1", 2f));
            run.Do("wait 0.55");
            Assert.Single(Shots("m_bullet"));
            List<string> states = Watch(run, brute, 6f);
            Assert.Contains("attack2", states);
            Kill(brute);
            Monster flyer = Spawn("m_flyer", new Vector3(10f, 0f, 14f));
            Assert.Equal(LayerMask.NameToLayer("FlyMonster"), flyer.gameObject.layer);
            Assert.Null(flyer.GetComponent<NavMeshAgent>());
            run.Do("wait 1");
            Vector3 to = HeroNow.transform.position - flyer.transform.position;
            Assert.Equal(0f, Vector3.Cross(to.normalized, (HeroNow.transform.position - Room.transform.TransformPoint(new Vector3(10f, 0f, 14f))).normalized).magnitude, 2);
            Assert.Contains("attack", Watch(run, flyer, 4f));
        }

        [Fact]
        public void J51_TheButcherChangesAttacksByPhaseAndIsUntouchableWhileChanging()
        {
            using var run = Level();
            Monster boss = Spawn("b_butcher", new Vector3(6f, 0f, 8f), MonsterType.Boss);
            List<string> states = Watch(run, boss, 4f).Where(s => s != "stand" && s != "follow").ToList();
            Assert.Equal(new[] { "attack1", "attackcharge" }, states.Take(2));
            HurtTo(boss, 0.5f);
            run.Do("wait 0.1");
            float life = boss.m_lifePercent;
            boss.BeAttack(new DamageData { damagevalue = 1000 });
            Assert.Equal(life, boss.m_lifePercent);
            string[] phase1 = { "attackluanwu", "attckground" };
            states = Watch(run, boss, 5f).Where(s => s != "stand" && s != "follow").SkipWhile(s => !phase1.Contains(s)).ToList();
            Assert.All(states, s => Assert.Contains(s, phase1));
            Assert.Contains("attckground", states);
            Assert.NotEmpty(Shots("m_groundwave"));
            HurtTo(boss, 0.2f);
            string[] phase2 = { "attack1", "xuanfeng", "chuansong", "chuansongdown" };
            states = Watch(run, boss, 8f).Where(s => s != "stand" && s != "follow").SkipWhile(s => phase1.Contains(s)).ToList();
            Assert.All(states, s => Assert.Contains(s, phase2));
            Assert.Contains("chuansongdown", states);
        }

        [Fact]
        public void J52_LancelotRaisesAShieldThatBreaksAndSummonsMinionsInItsLastPhase()
        {
            using var run = Level();
            Monster boss = Spawn("b_lancelot", new Vector3(6f, 0f, 12f), MonsterType.Boss);
            run.Do("wait 0.2");
            Assert.Equal("moveround", StateOf(boss));
            Shield shield = boss.GetComponentInChildren<Shield>();
            Assert.Equal(boss.GetActorAttribute(AttType.Hp) / 3f, shield.GetActorAttribute(AttType.Hp), 2);
            Kill(shield);
            run.Do("wait 0.1");
            Assert.Equal("breakShield", StateOf(boss));
            Assert.True(shield == null);
            // No new shield until the reset time has passed.
            boss.GetComponent<Animator>().Play("holdshield");
            run.Do("wait 0.1");
            Assert.Null(boss.GetComponentInChildren<Shield>());
            HurtTo(boss, 0.2f);
            run.Do("wait 12");
            Assert.InRange(Monsters.Count(m => m.isSummon), 1, 3);
            Assert.All(Monsters.Where(m => m.isSummon), m => Assert.Equal("m_melee(Clone)", m.name));
        }

        [Fact]
        public void J53_M23ThrowsGroundShapesWithoutEndFromItsLastPhase()
        {
            using var run = Level();
            Monster boss = Spawn("b_m23", new Vector3(6f, 0f, 9f), MonsterType.Boss);
            List<string> states = Watch(run, boss, 6f).Where(s => s != "stand" && s != "follow").ToList();
            Assert.Equal(new[] { "normal1", "23_shuangshou", "attack3" }, states.Take(3));
            Assert.Empty(Shots("m_groundwave"));
            HurtTo(boss, 0.5f);
            states = Watch(run, boss, 6f).Where(s => s != "stand" && s != "follow").ToList();
            Assert.Contains("lazer", states);
            Assert.Empty(Shots("m_groundwave"));
            HurtTo(boss, 0.2f);
            run.Do("wait 1.1");
            Assert.InRange(Shots("m_groundwave").Length, 3, 4);
            Assert.Contains("chongjibo", Watch(run, boss, 6f));
        }

        [Fact]
        public void J54_TheMechSwingsThreeTimesThenUsesASkillAndFiresEnergyBallsFromPhaseOne()
        {
            using var run = Level();
            Monster boss = Spawn("b_mech", new Vector3(6f, 0f, 8f), MonsterType.Boss);
            List<string> states = Watch(run, boss, 7f).Where(s => s != "stand" && s != "follow").ToList();
            Assert.Equal(new[] { "normalAttack1", "normalAttack1", "normalAttack1" }, states.Take(3));
            Assert.Contains(states[3], new[] { "attack1", "attack4" });
            AttackBase[] before = Shots("m_bullet");
            HurtTo(boss, 0.5f);
            run.Do("wait 0.1");
            // The energy balls: a fan of five at once, again every five seconds.
            Assert.InRange(NewShots("m_bullet", before).Length, 5, 8);
            states = Watch(run, boss, 5f).Where(s => s != "stand" && s != "follow").SkipWhile(s => s == "normalAttack1").ToList();
            Assert.Contains("attack2", states);
            Assert.All(states.Where(s => s.StartsWith("normal")), s => Assert.Equal("normalAttack2", s));
        }

        [Fact]
        public void J55_MonstersWalkToTheirStopDistanceRushFlyAndMoveBehindAShield()
        {
            using var run = Level();
            // MoveAction: the agent walks to the attack distance, then the attack starts.
            Monster melee = Spawn("m_melee", new Vector3(6f, 0f, 10f));
            run.Do("wait 1");
            Assert.Equal("follow", StateOf(melee));
            Assert.Equal(2.5f, melee.GetComponent<NavMeshAgent>().velocity.magnitude, 2);
            // FollowAction: the charger's rush runs at its own speed.
            Monster charger = Spawn("m_charger", new Vector3(2f, 0f, 10f));
            charger.GetComponent<Animator>().Play("chase");
            run.Do("wait 0.6");
            Assert.True(6f == charger.GetComponent<NavMeshAgent>().speed, StateOf(charger) + " " + charger.GetComponent<NavMeshAgent>().speed);
            // FlyAction: straight at the hero with no agent.
            Monster flyer = Spawn("m_flyer", new Vector3(10f, 0f, 14f));
            Vector3 from = flyer.transform.position;
            run.Do("wait 0.5");
            Assert.Equal(1.5f, Vector3.Distance(from, flyer.transform.position), 1);
            // HoldMove: Lancelot walks with his shield up, and it goes when he stops to strike.
            Monster knight = Spawn("b_lancelot", new Vector3(6f, 0f, 14f), MonsterType.Boss);
            run.Do("wait 0.5");
            Assert.Equal("moveround", StateOf(knight));
            Assert.NotNull(knight.GetComponentInChildren<Shield>());
            knight.GetComponent<Animator>().Play("attack1");
            run.Do("wait 0.1");
            Assert.Null(knight.GetComponentInChildren<Shield>());
        }

        [Fact]
        public void J56_DashesTurnsSpinsFlightsShieldsPhaseStepsAndSummonEntrances()
        {
            using var run = Level();
            // ChargeAction: the elite dashes 4 ahead toward the hero; NormalAttackAction faces the target.
            Monster elite = Spawn("m_elite", new Vector3(12f, 0f, 12f), hunt: false);
            elite.GetComponent<AIbase>().target = HeroNow.gameObject;
            elite.GetComponent<Animator>().Play("attackcharge");
            Vector3 start = elite.transform.position;
            run.Do("wait 0.6");
            Assert.InRange(Vector3.Distance(start, elite.transform.position), 3.8f, 4.6f);
            elite.GetComponent<Animator>().Play("attack1");
            run.Do("wait 0.1");
            Vector3 to = HeroNow.transform.position - elite.transform.position;
            to.y = 0;
            Assert.True(Vector3.Angle(to, elite.transform.forward) < 1f);
            Kill(elite);
            // RotateAction: the shooter turns a quarter round as it circles.
            Monster shooter = Spawn("m_shooter", new Vector3(2f, 0f, 16f), hunt: false);
            float yaw = shooter.transform.eulerAngles.y;
            shooter.GetComponent<Animator>().Play("moveround");
            run.Do("wait 1.1");
            Assert.Equal(90f, Mathf.DeltaAngle(yaw, shooter.transform.eulerAngles.y), 1);
            Kill(shooter);
            // HoldShieldAction: Lancelot's shield stands for the state only.
            Monster knight = Spawn("b_lancelot", new Vector3(10f, 0f, 16f), MonsterType.Boss, hunt: false);
            knight.GetComponent<Animator>().Play("holdshield");
            run.Do("wait 0.1");
            Assert.NotNull(knight.GetComponentInChildren<Shield>());
            run.Do("wait 3");
            Assert.Null(knight.GetComponentInChildren<Shield>());
            Kill(knight);
            // FlyHightAction lifts it 50 up untouchable; FlyDownAction drops it on the hero.
            Monster boss = Spawn("b_butcher", new Vector3(6f, 0f, 10f), MonsterType.Boss);
            run.Do("wait 0.1");
            boss.GetComponent<Animator>().Play("chuansong");
            run.Do("wait 0.9");
            Assert.InRange(boss.transform.position.y, 45f, 50.5f);
            Assert.False(boss.GetComponent<NavMeshAgent>().enabled);
            float life = boss.m_lifePercent;
            boss.BeAttack(new DamageData { damagevalue = 500 });
            Assert.Equal(life, boss.m_lifePercent);
            run.Do("wait 1.4");
            Assert.DoesNotContain("chuansong", StateOf(boss));
            Vector3 landed = boss.transform.position - HeroNow.transform.position;
            landed.y = 0;
            Assert.True(landed.magnitude < 1.5f, "landed " + landed);
            Assert.True(boss.GetComponent<NavMeshAgent>().enabled);
            // ChangeStepAction: untouchable for exactly its state, with the level-up effect.
            Monster mech = Spawn("b_mech", new Vector3(2f, 0f, 16f), MonsterType.Boss);
            mech.GetComponent<Animator>().Play("attack3");
            run.Do("wait 0.1");
            Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "levelupEffect(Clone)");
            mech.BeAttack(new DamageData { damagevalue = 500 });
            Assert.Equal(1f, mech.m_lifePercent);
            run.Do("wait 1.5");
            mech.BeAttack(new DamageData { damagevalue = 500 });
            Assert.True(mech.m_lifePercent < 1f);
        }
    }
}
