using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace AlbeVex.Tests
{
    /// <summary>
    /// A level plays: level select (J06), map and monster sets, rooms, waves and progression (J64–J66, J44).
    /// </summary>
    public class BattleTests
    {
        private static void Finished() { PlayerPrefs.SetInt("TutoriolStep", 14); }

        /// <summary>Section 1 level 1's scene from a finished-tutorial save, once the first room stands and the hero is in.</summary>
        internal static GameRun Level(Action save = null)
        {
            var run = new GameRun("Level_0", save: () =>
            {
                Finished();
                save?.Invoke();
            });
            run.Do("wait 3");
            return run;
        }

        internal static Hero HeroNow { get { return AutoGameControl.GetIns().currectHero; } }
        internal static UIGamePlay Hud { get { return AutoGameControl.GetIns().uigame; } }
        internal static ActionCreater Room { get { return GameRun.Find<ActionCreater>(); } }
        internal static Monster[] Monsters { get { return UnityEngine.Object.FindObjectsOfType<Monster>(); } }

        internal static void Near(Vector3 expected, Vector3 actual, float within = 0.05f)
        {
            Assert.True(Vector3.Distance(expected, actual) < within, "expected " + expected + ", was " + actual);
        }

        internal static void Kill(ActorBase actor)
        {
            actor.BeAttack(new DamageData { damagevalue = 1e7f });
        }

        /// <summary>Puts the hero in the room's first wave area (room-local (6, 0, 8)) and lets the wave come in.</summary>
        internal static void EnterWave(GameRun run, float seconds = 2.5f)
        {
            HeroNow.transform.position = Room.transform.TransformPoint(new Vector3(6f, 0f, 8f));
            run.Do("wait " + seconds);
        }

        [Fact]
        public void J06_TheLevelNpcStartsSection1Level1()
        {
            using var run = new GameRun("archor", save: Finished);
            run.Do("wait 1.5");
            Transform npc = AutoGameControl.GetIns().headquarter.mapModuleList[1].Npclist[0].transform;
            HeroNow.transform.position = npc.position + new Vector3(0f, 0f, -1.5f);
            run.Do("wait 0.2", "click enterBar", "wait 0.5");
            Assert.Contains("UIChooseLevel(Clone)/levelname: 1-1", run.Do("show"));
            run.Do("click startgameBtn", "wait 3");
            Assert.Equal("Level_0", run.Scene);
            AutoMapConfig map = AutoMapConfig.GetIns();
            Assert.Equal(GameMode.Level, map.GameMode);
            Assert.Equal(new[] { 0, 0, 0, 0, 1 }, new[] { map.GameSection, map.GameLevel, map.GameDifficulty, map.MonsterLevel, map.ReviveTime });
            Assert.Contains(AndroidJavaClass.Calls, c => c.Contains("level_0_0"));
            Assert.Same(GameRun.Find<GameDirector>().gameObject, AutoGameControl.GetIns().actDirector);
            Assert.Equal("1-1", Hud.gameLevel.text);
        }

        [Fact]
        public void J64_TheSectionPicksItsMapGroupAndMonsterGroup()
        {
            // Section 2, level 3, hard: group 2 % 5, monster level 2*5+3+1*5, room layout 2 (only _1 exists: the highest found).
            using var run = Level(() => AutoMapConfig.GetIns().ResetGame(GameMode.Level, 2, 3, 1));
            AutoMapConfig map = AutoMapConfig.GetIns();
            Assert.Equal(2, map.GetGroup());
            Assert.Equal(18, map.MonsterLevel);
            Assert.Equal("AutoCubeConfig_2", map.cubeConfig.name);
            Assert.Equal("Room/grouproom2/", map.currectRoomConfig.folder);
            Assert.Equal(new[] { "m_melee", "m_shooter", "m_brute", "m_charger", "b_m23" }, map.MonsterList.Select(m => m.name).ToArray());
            Assert.Equal("small_a_1(Clone)", Room.transform.GetChild(0).name);
            EnterWave(run);
            Monster first = Monsters.First(m => m.name == "m_melee(Clone)");
            Dictionary<AttType, float> attr = ActorAttributeConfig.GetIns().GetMonsterAttr(0, 18, 1);
            Assert.Equal(attr[AttType.Hp], first.GetActorAttribute(AttType.Hp));
            // Groups past the list wrap round; an endless floor takes group floor / bossLevel + 1, at most 3.
            map.MonsterInit(7);
            Assert.Equal("b_m23", map.GetMonster(MonsterType.Boss).name);
            PlayerPrefs.SetInt("AutoLevel", 40);
            map.ResetLevelConfig();
            Assert.Equal("AutoCubeConfig_3", map.cubeConfig.name);
            Assert.Equal("b_mech", map.GetMonster(MonsterType.Boss).name);
        }

        [Fact]
        public void J65_TheFirstRoomRisesThenItsTriggersAreBuiltAndTheHeroArrives()
        {
            using var run = new GameRun("Level_0", save: Finished);
            ActionCreater room = Room;
            Transform grid = room.transform.Find("small_a_1(Clone)/mapgird");
            // Four walls and a floor tile on each of the 12 x 20 cells, all hidden until the reveal reaches them.
            Assert.Equal(244, grid.childCount);
            Assert.All(grid.Cast<Transform>(), c => Assert.False(c.gameObject.activeSelf));
            Assert.False(HeroNow.gameObject.activeSelf);
            run.Do("wait 3");
            Assert.All(grid.Cast<Transform>(), c => Assert.True(c.gameObject.activeSelf));
            Near(new Vector3(6f, 0.5f, -0.5f), grid.Find("wall_s").localPosition);
            Near(room.transform.TransformPoint(new Vector3(6f, 0f, 2f)), HeroNow.transform.position);
            Assert.True(HeroNow.gameObject.activeInHierarchy);
            // The exit at the end point; the waves nest under it, the first open, the second waiting.
            Transform end = room.transform.Find("trigger/endTrigger");
            Assert.Equal(LayerMask.NameToLayer("Transpoint"), end.gameObject.layer);
            Near(room.transform.TransformPoint(new Vector3(6f, 0f, 18f)), end.position);
            Transform wave0 = end.Find("child/trigger0"), wave1 = end.Find("child/trigger1");
            Assert.True(wave0.gameObject.activeSelf);
            Assert.False(wave1.gameObject.activeSelf);
            BoxCollider box = wave0.GetChild(0).GetComponent<BoxCollider>();
            Assert.Equal(new Vector3(12f, 2f, 10f), box.size);
            Assert.True(box.isTrigger);
            Near(room.transform.TransformPoint(new Vector3(6f, 1f, 10f)), box.transform.position);
            Assert.Equal(3, wave0.GetChild(0).GetComponent<ActionMonsterTrigger>().GetLoadNum());
        }

        [Fact]
        public void J66_WavesFollowEachOtherThenTheClearBannerTheArrowAndTheNextRoom()
        {
            using var run = Level();
            ActionCreater room = Room;
            // Three seconds without a fight: the arrow points the hero to the first wave's area, and goes once there.
            run.Do("wait 2");
            TargetArrow arrow = GameRun.Find<TargetArrow>();
            Near(Vector3.forward, arrow.transform.forward);
            EnterWave(run);
            Assert.True(arrow == null);
            Assert.Equal(3, Monsters.Length);
            Transform wave1 = room.transform.Find("trigger/endTrigger/child/trigger1");
            // A body counts until its death animation has played.
            Kill(Monsters[0]);
            run.Do("wait 1.5");
            Assert.False(wave1.gameObject.activeSelf);
            // Fewer than two left: the next wave opens, and the hero is already in its area.
            Kill(Monsters.First(m => !m.isDead));
            run.Do("wait 1");
            Assert.False(wave1.gameObject.activeSelf);
            run.Do("wait 0.5");
            Assert.True(wave1.gameObject.activeSelf);
            run.Do("wait 1.5");
            Assert.Equal(3, Monsters.Count(m => !m.isDead));
            foreach (Monster m in Monsters.Where(m => !m.isDead)) Kill(m);
            run.Do("wait 3");
            Assert.Empty(Monsters);
            Assert.Contains("text UIGamePlay(Clone)/UIClearUI(Clone)/clearpic/title: Clear!", run.Do("show"));
            // The arrow now points to the exit; the banner goes after 2.5 s.
            run.Do("wait 3");
            Assert.DoesNotContain("Clear!", run.Do("show"));
            Near(Vector3.forward, GameRun.Find<TargetArrow>().transform.forward);
            HeroNow.transform.position = room.transform.TransformPoint(new Vector3(6f, 0f, 18f));
            run.Do("wait 5");
            Assert.True(room == null);
            ActionCreater next = Room;
            Assert.Equal("action1", next.name);
            Assert.Equal("mid_a_1(Clone)", next.transform.GetChild(0).name);
            Near(next.transform.TransformPoint(new Vector3(6f, 0f, 2f)), HeroNow.transform.position);
            Assert.True(HeroNow.gameObject.activeInHierarchy);
        }

        /// <summary>A room of that kind built beside the level's first one, revealed.</summary>
        private static ActionCreater ExtraRoom(GameRun run, RoomType type, float x)
        {
            var go = new GameObject("extra" + type);
            go.transform.position = new Vector3(x, 0f, 0f);
            ActionCreater ac = go.AddComponent<ActionCreater>();
            ac.InitAction(new RoomInfor { roomtype = type, lv = 1 }, true);
            run.Do("wait " + (ac.ShowActionRoom() + 0.1f));
            return ac;
        }

        private static Vector3[] Placed(ActionCreater room)
        {
            return room.GetComponentsInChildren<Monster>().Select(m => room.transform.InverseTransformPoint(m.transform.position)).ToArray();
        }

        [Fact]
        public void J44_WavesSpawnOneByOneAtTheirPointsAtRandomPointsOrRoundTheHero()
        {
            using var run = Level();
            // One by one: a Low, a Low and a Poor at spawn points 0, 1, 2 in turn, half a second apart.
            EnterWave(run, 0.85f);
            Vector3[] points = { new Vector3(3f, 0f, 12f), new Vector3(9f, 0f, 12f), new Vector3(6f, 0f, 14f) };
            for (int i = 0; i < 3; i++)
            {
                Vector3[] at = Placed(Room);
                Assert.Equal(i + 1, at.Length);
                Near(points[i], at[i], 0.3f);
                run.Do("wait 0.5");
            }
            Assert.Equal(new[] { "m_melee(Clone)", "m_melee(Clone)", "m_shooter(Clone)" }, Room.GetComponentsInChildren<Monster>().Select(m => m.name).ToArray());
            Assert.Equal(new[] { RewardType.LowMonster, RewardType.LowMonster, RewardType.PoorMonster },
                Room.GetComponentsInChildren<DeadReward>().Select(d => d.rewardType).ToArray());
            // Random: two at a time, each at one of the area's points.
            ActionCreater big = ExtraRoom(run, RoomType.Big, 100f);
            HeroNow.transform.position = big.transform.TransformPoint(new Vector3(6f, 0f, 8f));
            run.Do("wait 0.85");
            Vector3[] rand = Placed(big);
            Assert.Equal(2, rand.Length);
            Assert.All(rand, p => Assert.Contains(points, q => Vector3.Distance(p, q) < 1f));
            // Round the hero: the mid room's second wave, an Elite and a Low 4 m before and behind the hero.
            ActionCreater mid = ExtraRoom(run, RoomType.Mid, -100f);
            Vector3 hero = mid.transform.TransformPoint(new Vector3(6f, 0f, 8f));
            HeroNow.transform.position = hero;
            run.Do("wait 2.5");
            foreach (Monster m in mid.GetComponentsInChildren<Monster>()) Kill(m);
            run.Do("wait 2.1");
            Monster[] ring = mid.GetComponentsInChildren<Monster>().Where(m => !m.isDead).ToArray();
            Assert.Equal(new[] { "m_elite(Clone)", "m_melee(Clone)" }, ring.Select(m => m.name).ToArray());
            Near(hero + new Vector3(0f, 0f, 4f), ring[0].transform.position, 0.5f);
            Near(hero - new Vector3(0f, 0f, 4f), ring[1].transform.position, 0.5f);
        }
    }
}
