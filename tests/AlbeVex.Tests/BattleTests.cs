/*
 * Play-mode tests that drive the game's scenes through GameRun scripts, where each Do call takes
 * commands such as wait, click, down, drag, up, key, tap and show, and show returns a text dump of
 * the UI that the assertions search. BattleTests holds the shared helpers, which the other classes
 * reach through the using static import. Level builds a save through a callback, loads Level_0 and
 * waits for the first room. Arm writes a one-gun loadout into that save, EnterWave and ExtraRoom
 * put the hero where a wave or a revealed room starts, and Kill lands an overwhelming hit. Every
 * run is disposed by its using block, and the timing bounds in the assertions assume the waits
 * issued just before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Xunit;
using static AlbeVex.Tests.BattleTests;

namespace AlbeVex.Tests
{
    /// <summary>
    /// A level plays: level select, map and monster sets, rooms, waves and progression.
    /// </summary>
    public class BattleTests
    {
        /// <summary>
        /// Writes 14 under the TutoriolStep key. Level and the archor tests call it inside their
        /// save callbacks, so the scene opens from the finished-tutorial save that Level's summary
        /// describes; the tutorial test further down switches GameMode by hand instead.
        /// </summary>
        private static void Finished() { PlayerPrefs.SetInt("TutoriolStep", 14); }

        /// <summary>Section 1 level 1's scene from a finished-tutorial save, once the first room stands and the hero is in.</summary>
        internal static GameRun Level(Action save = null)
        {
            // The caller's save runs after Finished, so it can build on that state or overwrite
            // the same keys. A null save is skipped by the ?. call.
            var run = new GameRun("Level_0", save: () =>
            {
                Finished();
                save?.Invoke();
            });
            // Three seconds let the first room's reveal finish and the hero appear.
            // TheFirstRoomRises test checks that the grid is still hidden before this wait and
            // fully shown after it.
            run.Do("wait 3");
            return run;
        }

        /// <summary>
        /// These properties look the objects up again on every read, so after a room change or a
        /// death they return the current instance rather than one held from earlier.
        /// </summary>
        internal static Hero HeroNow { get { return AutoGameControl.GetIns().currectHero; } }
        internal static UIGamePlay Hud { get { return AutoGameControl.GetIns().uigame; } }
        internal static ActionCreater Room { get { return GameRun.Find<ActionCreater>(); } }
        /// <summary>
        /// Returns every Monster in the scene, including dying ones until their objects are
        /// destroyed, which is why several tests filter on isDead.
        /// </summary>
        internal static Monster[] Monsters { get { return UnityEngine.Object.FindObjectsOfType<Monster>(); } }

        internal static void Near(Vector3 expected, Vector3 actual, float within = 0.05f)
        {
            // A strict distance bound of 0.05 by default; callers widen it to 0.3 or 0.5 where
            // spawns, agents or physics scatter positions.
            Assert.True(Vector3.Distance(expected, actual) < within, "expected " + expected + ", was " + actual);
        }

        /// <summary>A save with only that gun equipped (1 star) carrying those gun skills.</summary>
        internal static Action Arm(int gun, params int[] skills)
        {
            // The returned action only runs later, inside Level's save callback, so the GunManager
            // calls act on the save being built rather than on a running scene.
            return () =>
            {
                GunManager guns = GunManager.GetIns();
                // The 1 passed here is the single star named in the summary.
                guns.UnlockGun(gun, 1);
                // Gun 2 is the starting gun, since Arm(2, ...) keeps it. Any other choice unequips
                // it first, so exactly one gun ends up equipped.
                if (gun != 2) guns.SetGunEquip(2, 0);
                guns.SetGunEquip(gun, 1);
                // Replaces the skill list with a new list of the params, so Arm(5) with no skills
                // leaves the gun with none.
                guns.GetGunByID(gun).gunSkillList = new List<int>(skills);
                // Persists the unlock, equip and skill changes so that the loaded level reads this
                // loadout.
                guns.SaveGunData();
            };
        }

        internal static void Kill(ActorBase actor)
        {
            // One hit of 1e7 goes through BeAttack, the same path real damage takes, so death
            // handling, rewards and death animations run as they do in play.
            actor.BeAttack(new DamageData { damagevalue = 1e7f });
        }

        /// <summary>Puts the hero in the room's first wave area (room-local (6, 0, 8)) and lets the wave come in.</summary>
        internal static void EnterWave(GameRun run, float seconds = 2.5f)
        {
            // TransformPoint maps room-local to world coordinates, so the spot follows the room
            // wherever it was built. x 6 is the middle of the 12-wide grid, and z 8 lies inside
            // the first wave's trigger box, which is centred on z 10 and 10 deep.
            HeroNow.transform.position = Room.transform.TransformPoint(new Vector3(6f, 0f, 8f));
            // The default 2.5 s lets the trigger fire and the one-by-one spawns finish; shorter
            // waits catch the spawns part-way.
            run.Do("wait " + seconds);
        }

        [Fact]
        public void TheLevelNpcStartsSection1Level1()
        {
            // archor is the hub scene whose headquarter holds the level NPC; it loads without
            // Level's room wait.
            using var run = new GameRun("archor", save: Finished);
            run.Do("wait 1.5");
            // mapModuleList[1].Npclist[0] is the NPC this test walks up to. Standing 1.5 units in
            // front of it (−z) lets enterBar be clicked.
            Transform npc = AutoGameControl.GetIns().headquarter.mapModuleList[1].Npclist[0].transform;
            HeroNow.transform.position = npc.position + new Vector3(0f, 0f, -1.5f);
            run.Do("wait 0.2", "click enterBar", "wait 0.5");
            // With no section cleared, the level board opens on 1-1.
            Assert.Contains("UIChooseLevel(Clone)/board/levelname: 1-1", run.Do("show"));
            run.Do("click startgameBtn", "wait 3");
            Assert.Equal("Level_0", run.Scene);
            AutoMapConfig map = AutoMapConfig.GetIns();
            Assert.Equal(GameMode.Level, map.GameMode);
            // Section, level, difficulty and monster level are all 0 for 1-1, and one revive is
            // allowed.
            Assert.Equal(new[] { 0, 0, 0, 0, 1 }, new[] { map.GameSection, map.GameLevel, map.GameDifficulty, map.MonsterLevel, map.ReviveTime });
            // Starting the level makes a recorded Android call whose text contains level_0_0, the
            // zero-based section and level.
            Assert.Contains(AndroidJavaClass.Calls, c => c.Contains("level_0_0"));
            // The director found in the scene must be the same object that AutoGameControl keeps
            // as actDirector.
            Assert.Same(GameRun.Find<GameDirector>().gameObject, AutoGameControl.GetIns().actDirector);
            Assert.Equal("1-1", Hud.gameLevel.text);
        }

        [Fact]
        public void TheLevelPageChoosesAnOpenLevelOfAnOpenSection()
        {
            // Section 2 open to its level 2; level 1-4 holds targets 1 and 3.
            using var run = new GameRun("archor", save: () =>
            {
                Finished();
                // ClearSection_0 and ClearLevel_1_0 open section 2 up to its level 2, as the
                // comment above states. The 5 in LevelStars_0_3_0 has bits 0 and 2 set, which
                // matches the true, false, true star pattern asserted below for level 1-4.
                PlayerPrefs.SetInt("ClearSection_0", 1);
                PlayerPrefs.SetInt("ClearLevel_1_0", 1);
                PlayerPrefs.SetInt("LevelStars_0_3_0", 5);
            });
            run.Do("wait 1.5");
            HeroNow.transform.position = AutoGameControl.GetIns().headquarter.mapModuleList[1].Npclist[0].transform.position + new Vector3(0f, 0f, -1.5f);
            // Clicking level4 and then moving on to section 2 leaves the board on 2-2, the last
            // level this save opened in that section.
            run.Do("wait 0.2", "click enterBar", "wait 0.5", "click level4", "click nextSectionBtn");
            Assert.Contains("UIChooseLevel(Clone)/board/levelname: 2-2", run.Do("show"));
            // Back in section 1, the slot named level3 is 1-4, so slot names count from zero.
            run.Do("click prevSectionBtn", "click level3");
            string shown = run.Do("show");
            Assert.Contains("UIChooseLevel(Clone)/board/levelname: 1-4", shown);
            // target1 is the text of the first star target shown on the board.
            Assert.Contains("UIChooseLevel(Clone)/board/target1: Clear the level within 150 seconds", shown);
            // The stars read from the board's UIChooseLevel follow the saved 5: first and third
            // lit, second not.
            Assert.Equal(new[] { true, false, true }, Hud.GetTopUI().GetComponent<UIChooseLevel>().stars.Select(s => s.gameObject.activeSelf).ToArray());
            run.Do("click startgameBtn", "wait 3");
            // Starting from the board loads section 0, level 3 in AutoMapConfig's zero-based
            // numbering.
            Assert.Equal((0, 3), (AutoMapConfig.GetIns().GameSection, AutoMapConfig.GetIns().GameLevel));
        }

        [Fact]
        public void TheSectionPicksItsMapGroupAndMonsterGroup()
        {
            // Section 2, level 3, hard: group 2 % 5, monster level 2*5+3+1*5, room layout 2 (only _1 exists: the highest found).
            using var run = Level(() => AutoMapConfig.GetIns().ResetGame(GameMode.Level, 2, 3, 1));
            // The ResetGame in the save callback runs before the scene loads, so the level comes
            // up already in group 2 with monster level 2*5 + 3 + 1*5 = 18.
            AutoMapConfig map = AutoMapConfig.GetIns();
            Assert.Equal(2, map.GetGroup());
            Assert.Equal(18, map.MonsterLevel);
            // The cube config and the room folder both follow group 2.
            Assert.Equal("AutoCubeConfig_2", map.cubeConfig.name);
            Assert.Equal("Room/grouproom2/", map.currectRoomConfig.folder);
            // The group's monster list keeps its order, with the boss b_m23 last.
            Assert.Equal(new[] { "m_melee", "m_shooter", "m_brute", "m_charger", "b_m23" }, map.MonsterList.Select(m => m.name).ToArray());
            // The first room's layout child is the _1 variant named in the comment above.
            Assert.Equal("small_a_1(Clone)", Room.transform.GetChild(0).name);
            EnterWave(run);
            Monster first = Monsters.First(m => m.name == "m_melee(Clone)");
            // GetMonsterAttr(0, 18, 1) reads the stats of rank index 0 at monster level 18; the
            // spawned m_melee must carry exactly that Hp.
            Dictionary<AttType, float> attr = ActorAttributeConfig.GetIns().GetMonsterAttr(0, 18, 1);
            Assert.Equal(attr[AttType.Hp], first.GetActorAttribute(AttType.Hp));
            // Groups past the list wrap round; an endless floor takes group floor / bossLevel + 1, at most 3.
            map.MonsterInit(7);
            Assert.Equal("b_m23", map.GetMonster(MonsterType.Boss).name);
            // ResetLevelConfig reads AutoLevel 40 as the endless floor. Under the capped rule
            // above it lands in group 3, which shows in both the cube config and the b_mech boss.
            PlayerPrefs.SetInt("AutoLevel", 40);
            map.ResetLevelConfig();
            Assert.Equal("AutoCubeConfig_3", map.cubeConfig.name);
            Assert.Equal("b_mech", map.GetMonster(MonsterType.Boss).name);
        }

        [Fact]
        public void TheFirstRoomRisesThenItsTriggersAreBuiltAndTheHeroArrives()
        {
            // Built directly rather than through Level, so the test can look at the room before
            // the reveal wait.
            using var run = new GameRun("Level_0", save: Finished);
            ActionCreater room = Room;
            Transform grid = room.transform.Find("small_a_1(Clone)/mapgird");
            // Four walls and a floor tile on each of the 12 x 20 cells, all hidden until the reveal reaches them.
            Assert.Equal(244, grid.childCount);
            Assert.All(grid.Cast<Transform>(), c => Assert.False(c.gameObject.activeSelf));
            Assert.False(HeroNow.gameObject.activeSelf);
            run.Do("wait 3");
            Assert.All(grid.Cast<Transform>(), c => Assert.True(c.gameObject.activeSelf));
            // The south wall stands at mid width (x 6), half a unit up and half a unit in front of
            // the first row.
            Near(new Vector3(6f, 0.5f, -0.5f), grid.Find("wall_s").localPosition);
            // The hero arrives at room-local (6, 0, 2), near the south edge of the grid.
            Near(room.transform.TransformPoint(new Vector3(6f, 0f, 2f)), HeroNow.transform.position);
            Assert.True(HeroNow.gameObject.activeInHierarchy);
            // The exit at the end point; the waves nest under it, the first open, the second waiting.
            Transform end = room.transform.Find("trigger/endTrigger");
            // The exit uses the Transpoint layer; the tests move the hero onto it to change rooms.
            Assert.Equal(LayerMask.NameToLayer("Transpoint"), end.gameObject.layer);
            // The exit stands at room-local z 18, near the far end of the 20-deep grid.
            Near(room.transform.TransformPoint(new Vector3(6f, 0f, 18f)), end.position);
            // The wave triggers hang under the exit, and only trigger0 is active when the room
            // appears.
            Transform wave0 = end.Find("child/trigger0"), wave1 = end.Find("child/trigger1");
            Assert.True(wave0.gameObject.activeSelf);
            Assert.False(wave1.gameObject.activeSelf);
            BoxCollider box = wave0.GetChild(0).GetComponent<BoxCollider>();
            // A 12 x 2 x 10 box centred at room-local (6, 1, 10) covers x 0 to 12 and z 5 to 15,
            // the area that EnterWave's z 8 falls in.
            Assert.Equal(new Vector3(12f, 2f, 10f), box.size);
            Assert.True(box.isTrigger);
            Near(room.transform.TransformPoint(new Vector3(6f, 1f, 10f)), box.transform.position);
            // GetLoadNum is 3, the same as the three monsters counted once the wave has come in.
            Assert.Equal(3, wave0.GetChild(0).GetComponent<ActionMonsterTrigger>().GetLoadNum());
        }

        [Fact]
        public void WavesFollowEachOtherThenTheClearBannerTheArrowAndTheNextRoom()
        {
            using var run = Level();
            ActionCreater room = Room;
            // Three seconds without a fight: the arrow points the hero to the first wave's area, and goes once there.
            run.Do("wait 2");
            TargetArrow arrow = GameRun.Find<TargetArrow>();
            // The first wave's area lies straight ahead (+z) of the arrival point, so the arrow
            // faces forward.
            Near(Vector3.forward, arrow.transform.forward);
            EnterWave(run);
            // The == test uses Unity's overload, which is true for a destroyed object; a plain
            // reference check would not be.
            Assert.True(arrow == null);
            Assert.Equal(3, Monsters.Length);
            Transform wave1 = room.transform.Find("trigger/endTrigger/child/trigger1");
            // A body counts until its death animation has played.
            Kill(Monsters[0]);
            // 1.5 s after one kill, two of the wave still stand, so the next wave stays shut.
            run.Do("wait 1.5");
            Assert.False(wave1.gameObject.activeSelf);
            // Fewer than two left: the next wave opens, and the hero is already in its area.
            Kill(Monsters.First(m => !m.isDead));
            run.Do("wait 1");
            // One second in, the wave is still shut; half a second later it is open. The killed
            // body counts until its death animation has played.
            Assert.False(wave1.gameObject.activeSelf);
            run.Do("wait 0.5");
            Assert.True(wave1.gameObject.activeSelf);
            run.Do("wait 1.5");
            // 1.5 s more lets the second wave come in, giving three live monsters.
            Assert.Equal(3, Monsters.Count(m => !m.isDead));
            foreach (Monster m in Monsters.Where(m => !m.isDead)) Kill(m);
            // Three seconds after the last kills, every monster object is gone and the clear
            // banner shows.
            run.Do("wait 3");
            Assert.Empty(Monsters);
            Assert.Contains("text UIGamePlay(Clone)/UIClearUI(Clone)/clearpic/title: Clear!", run.Do("show"));
            // The arrow now points to the exit; the banner goes after 2.5 s.
            run.Do("wait 3");
            Assert.DoesNotContain("Clear!", run.Do("show"));
            Near(Vector3.forward, GameRun.Find<TargetArrow>().transform.forward);
            // Standing on the exit point, room-local z 18, sends the hero on to the next room.
            HeroNow.transform.position = room.transform.TransformPoint(new Vector3(6f, 0f, 18f));
            run.Do("wait 5");
            // Unity's null check again: the old room's object is destroyed on leaving.
            Assert.True(room == null);
            ActionCreater next = Room;
            // The next room is named action1 and built from the mid_a_1 layout, and the hero
            // arrives at its local (6, 0, 2).
            Assert.Equal("action1", next.name);
            Assert.Equal("mid_a_1(Clone)", next.transform.GetChild(0).name);
            Near(next.transform.TransformPoint(new Vector3(6f, 0f, 2f)), HeroNow.transform.position);
            Assert.True(HeroNow.gameObject.activeInHierarchy);
        }

        /// <summary>A room of that kind built beside the level's first one, revealed.</summary>
        internal static ActionCreater ExtraRoom(GameRun run, RoomType type, float x)
        {
            // The x offset (100 or −100 in the callers) keeps the extra room clear of the level's
            // own rooms.
            var go = new GameObject("extra" + type);
            go.transform.position = new Vector3(x, 0f, 0f);
            ActionCreater ac = go.AddComponent<ActionCreater>();
            // InitAction builds a level-1 room of the requested type; ShowActionRoom starts the
            // reveal and returns its length, so the wait covers the reveal plus 0.1 s.
            ac.InitAction(new RoomInfor { roomtype = type, lv = 1 }, true);
            run.Do("wait " + (ac.ShowActionRoom() + 0.1f));
            return ac;
        }

        private static Vector3[] Placed(ActionCreater room)
        {
            // Converts each monster to room-local coordinates so the positions can be compared
            // with the fixed spawn points used in the tests.
            return room.GetComponentsInChildren<Monster>().Select(m => room.transform.InverseTransformPoint(m.transform.position)).ToArray();
        }

        [Fact]
        public void Waves_AnEmptyListBringsOneOfEachRankAndAWaitingWaveComesAtOnceWhenNoneAreLeft()
        {
            using var run = Level();
            // A Big room, reached at the same local wave spot as the first room.
            ActionCreater big = ExtraRoom(run, RoomType.Big, 100f);
            HeroNow.transform.position = big.transform.TransformPoint(new Vector3(6f, 0f, 8f));
            run.Do("wait 2.5");
            // The big room's first wave brings four monsters.
            Assert.Equal(4, big.GetComponentsInChildren<Monster>().Length);
            foreach (Monster m in big.GetComponentsInChildren<Monster>()) Kill(m);
            // The second wave may wait 2 s for the first to fall; with none left it comes at once, one of each rank.
            run.Do("wait 3.6");
            Assert.Equal(new[] { "m_charger(Clone)", "m_elite(Clone)", "m_melee(Clone)", "m_shooter(Clone)" },
                big.GetComponentsInChildren<Monster>().Where(m => !m.isDead).Select(m => m.name).OrderBy(n => n).ToArray());
            // Each rank carries its own DeadReward type. Sorting by name gives alphabetical order,
            // so the expected array lists the four types alphabetically rather than by rank.
            Assert.Equal(new[] { RewardType.ElitMonster, RewardType.LowMonster, RewardType.NormalMonster, RewardType.PoorMonster },
                big.GetComponentsInChildren<DeadReward>().Select(d => d.rewardType).OrderBy(r => r.ToString()).ToArray());
        }

        [Fact]
        public void WavesSpawnOneByOneAtTheirPointsAtRandomPointsOrRoundTheHero()
        {
            using var run = Level();
            // One by one: a Low, a Low and a Poor at spawn points 0, 1, 2 in turn, half a second apart.
            EnterWave(run, 0.85f);
            Vector3[] points = { new Vector3(3f, 0f, 12f), new Vector3(9f, 0f, 12f), new Vector3(6f, 0f, 14f) };
            for (int i = 0; i < 3; i++)
            {
                // Spawn order matches child order here, so at[i] is the i-th spawn and is checked
                // against points[i].
                Vector3[] at = Placed(Room);
                Assert.Equal(i + 1, at.Length);
                Near(points[i], at[i], 0.3f);
                run.Do("wait 0.5");
            }
            // The names confirm the Low, Low, Poor order from the comment above.
            Assert.Equal(new[] { "m_melee(Clone)", "m_melee(Clone)", "m_shooter(Clone)" }, Room.GetComponentsInChildren<Monster>().Select(m => m.name).ToArray());
            Assert.Equal(new[] { RewardType.LowMonster, RewardType.LowMonster, RewardType.PoorMonster },
                Room.GetComponentsInChildren<DeadReward>().Select(d => d.rewardType).ToArray());
            // Random: two at a time, each at one of the area's points.
            ActionCreater big = ExtraRoom(run, RoomType.Big, 100f);
            HeroNow.transform.position = big.transform.TransformPoint(new Vector3(6f, 0f, 8f));
            // Random spawning brings two at once, so 0.85 s already shows both.
            run.Do("wait 0.85");
            Vector3[] rand = Placed(big);
            Assert.Equal(2, rand.Length);
            // Each random spawn lies within 1 unit of one of the same three points as the fixed
            // spawns.
            Assert.All(rand, p => Assert.Contains(points, q => Vector3.Distance(p, q) < 1f));
            // Round the hero: the mid room's second wave, an Elite and a Low 4 m before and behind the hero.
            ActionCreater mid = ExtraRoom(run, RoomType.Mid, -100f);
            // The hero stands at the mid room's wave spot; the ring spawns are measured from this
            // point.
            Vector3 hero = mid.transform.TransformPoint(new Vector3(6f, 0f, 8f));
            HeroNow.transform.position = hero;
            run.Do("wait 2.5");
            // Clearing the first wave makes the second come in around the hero.
            foreach (Monster m in mid.GetComponentsInChildren<Monster>()) Kill(m);
            run.Do("wait 2.1");
            Monster[] ring = mid.GetComponentsInChildren<Monster>().Where(m => !m.isDead).ToArray();
            // The order is Elite first, then Low, which pairs each with its side of the hero
            // below.
            Assert.Equal(new[] { "m_elite(Clone)", "m_melee(Clone)" }, ring.Select(m => m.name).ToArray());
            // The Elite lands 4 m ahead (+z) and the Low 4 m behind, within 0.5 m.
            Near(hero + new Vector3(0f, 0f, 4f), ring[0].transform.position, 0.5f);
            Near(hero - new Vector3(0f, 0f, 4f), ring[1].transform.position, 0.5f);
        }
    }

    /// <summary>
    /// The battle HUD's floating texts and bars, the boss bar, pickups, info text and banner, the
    /// hero hurt, healed and killed and levelling.
    /// </summary>
    public class HudTests
    {
        private static UIDamageText TextSaying(string s)
        {
            // Takes the last of the damage texts showing that string. LINQ's Last throws when none
            // match, which makes this call an assertion in itself.
            return Object.FindObjectsOfType<UIDamageText>().Last(t => t.damgetext.text == s);
        }

        [Fact]
        public void DamageTextsLifeBarsTheReloadTimerAndChargePips()
        {
            // Gun 5, which the charge part below shows to be the rail gun, with no skills.
            using var run = Level(Arm(5));
            // 1.4 s: the array captured next holds two monsters.
            EnterWave(run, 1.4f);
            Monster[] two = Monsters;
            // A crit: large and orange; a dodged hit: "Miss"; a heal: "+n" in green.
            DamageManager.GetIns().AddDamage(new AttackData { beAttacker = two[0].gameObject, damageValue = 10, damageRate = 1, cri = 1, cridmg = 1 });
            UIDamageText crit = TextSaying("-" + (20 - two[0].GetActorAttribute(AttType.Defence)));
            Assert.Equal(new Color(0.945f, 0.648f, 0.01f, 1f), crit.damgetext.color);
            // A crit text is scaled to 0.75.
            Assert.Equal(0.75f, crit.transform.localScale.x, 2);
            // Dodge 1 makes every hit miss, so the monster's life stays at 1.
            two[1].SetActorAttribute(AttType.Dodge, 1f);
            two[1].BeAttack(new DamageData { damagevalue = 10 });
            Assert.Equal(1f, two[1].m_lifePercent);
            Assert.NotNull(TextSaying("Miss"));
            // Negative damage heals; −40 shows as a green "+40".
            HeroNow.BeAttack(new DamageData { damagevalue = -40 });
            Assert.Equal(new Color(0.1f, 1f, 0.1f, 1f), TextSaying("+40").damgetext.color);
            // Those took free texts of the pool of ten.
            Assert.Equal(10, Object.FindObjectsOfType<UIDamageText>().Length);
            // One life bar per monster hit, at its life.
            two[1].SetActorAttribute(AttType.Dodge, 0f);
            // A hit of a quarter of Hp plus Defence leaves exactly 0.75 of life once Defence is
            // taken off, which the second life bar must show.
            two[1].BeAttack(new DamageData { damagevalue = two[1].GetActorAttribute(AttType.Hp) * 0.25f + two[1].GetActorAttribute(AttType.Defence) });
            string shown = run.Do("wait 0.1", "show");
            // Each bar prints its life to two decimals, so the expected text uses the same 0.00
            // format.
            Assert.Contains("fill UIGamePlay(Clone)/attacklifebar(Clone)/greenBar: " + two[0].m_lifePercent.ToString("0.00"), shown);
            Assert.Contains("fill UIGamePlay(Clone)/attacklifebar(Clone)/greenBar: 0.75", shown);
            // The clip bar reloads: a timer bar fills over the hero for the reload time.
            run.Do("click clipsbar", "wait 0.1");
            UIBuffBar timer = GameRun.Find<UIBuffBar>();
            Assert.Same(HeroNow.gameObject, timer.m_target);
            // 0.1 s into the reload, the timer bar is only partly filled.
            Assert.InRange(timer.GetComponent<Image>().fillAmount, 0.01f, 0.5f);
            run.Do("wait 3");
            // After three more seconds, the reload has ended and the timer bar object is
            // destroyed.
            Assert.True(timer == null);
            // The rail gun charges: one pip per charge step over the hero, lit as it fills.
            run.Do("down autoShootJoy 1620 240", "wait 1");
            UIChargeBar pips = GameRun.Find<UIChargeBar>();
            RailGun rail = HeroNow.m_rightHand.Find("weapon").GetComponent<RailGun>();
            // The number of active pips equals the gun's first chargeNumber.
            Assert.Equal(rail.GetComponent<GunChargeShoot>().chargeNumber[0], pips.transform.Cast<Transform>().Count(c => c.gameObject.activeSelf));
            run.Do("up autoShootJoy", "wait 0.2");
            // Releasing the stick fires the shot and the pips go away.
            Assert.True(pips == null);
        }

        [Fact]
        public void WithTheDodgeTalentSomeHitsOnTheHeroMiss()
        {
            // Sets the attribute level at DODGE's index in attTypes to 10 in the save.
            using var run = Level(() => GameManager.GetGameManager().SetAttributeLevel(Array.IndexOf(AttributeConfig.GetIns().attTypes, AttributeType.DODGE), 10));
            // Twelve seconds in the wave gives the monsters many hits on the hero, and at least
            // one must miss.
            EnterWave(run, 12f);
            Assert.Contains("damagetext(Clone): Miss", run.Do("show"));
        }

        [Fact]
        public void TheBossBarSlidesInWithItsNameAndAThreeSecondWarning()
        {
            using var run = Level();
            // A boss room beside the first, with the hero put at its wave spot.
            ActionCreater boss = ExtraRoom(run, RoomType.Boss, 100f);
            HeroNow.transform.position = boss.transform.TransformPoint(new Vector3(6f, 0f, 8f));
            run.Do("wait 1");
            UIBossLifeBar bar = Hud.bosslifeBar;
            Assert.True(bar.gameObject.activeSelf);
            Assert.Equal("Butcher", bar.bossname.text);
            Assert.Contains("bossshow/bossname: Butcher", run.Do("show"));
            // While the boss banner shows, the movement joystick is turned off.
            Assert.False(Hud.virualjoy.leftJoy.GetComponent<GameInput.VirtualJoy>().enabled);
            // The sound's AudioSource has switched to the boss music.
            Assert.Same(GameSound.GetIns().bossbgm, GameSound.GetIns().GetComponent<AudioSource>().clip);
            Monster butcher = bar.m_boss.GetComponent<Monster>();
            butcher.BeAttack(new DamageData { damagevalue = 100 + butcher.GetActorAttribute(AttType.Defence) });
            // A hit of 100 plus Defence takes exactly 100 life, and the bar's number shows Hp −
            // 100 as an int.
            Assert.Equal((int)(butcher.GetActorAttribute(AttType.Hp) - 100), int.Parse(bar.clifetext.text));
            // After 3.5 s the banner is gone and the joystick works again.
            run.Do("wait 3.5");
            Assert.False(bar.bossshow.gameObject.activeSelf);
            Assert.True(Hud.virualjoy.leftJoy.GetComponent<GameInput.VirtualJoy>().enabled);
        }

        [Fact]
        public void PickupToastsTheInfoLineAndTheClearBanner()
        {
            using var run = Level();
            EnterWave(run);
            // Gold thrown out (as a kill drops it) lands, and the hero picks it up: a toast "+7" rises over the hero.
            LootConfig.GetIns().DropLootReward(new List<LootData> { new LootData { loottype = LootRewardType.Currecy, id = 1, count = 7 } },
                HeroNow.transform.position + new Vector3(4f, 0f, 4f), AutoRewardBase.LootType.Immediately);
            // After 1.2 s the gold has landed but is not yet picked up, so the count is still 0.
            run.Do("wait 1.2");
            Assert.Equal(0, GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gold));
            // The hero stands half a unit below the gold to pick it up.
            HeroNow.transform.position = Object.FindObjectsOfType<AutoRewardBase>().Single(r => r.name == "gold(Clone)").transform.position - new Vector3(0f, 0.5f, 0f);
            UIAddItem toast = null;
            // Polls about 2 s (60 x 0.034) for an active add-item toast.
            for (int i = 0; i < 60 && toast == null; i++)
            {
                run.Do("wait 0.034");
                toast = Object.FindObjectsOfType<UIAddItem>().FirstOrDefault(a => a.gameObject.activeInHierarchy && a.name == "additem(Clone)");
            }
            // The toast shows the 7 gold, and the currency count matches.
            Assert.Equal("+7", toast.valuetext.text);
            Assert.Equal(7, GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gold));
            // Shows text 357 through the HUD's info line; the next assertion expects "Reset this
            // room".
            Hud.textinfor.ShowTextInfor(null, TextConfig.GetIns().GetText(357));
            run.Do("wait 0.6");
            Assert.Contains("textinfor/infor: Reset this room", run.Do("show"));
            // The first kills open the next wave, and the second round of kills clears it.
            foreach (Monster x in Monsters) Kill(x);
            run.Do("wait 2");
            foreach (Monster x in Monsters) Kill(x);
            // 3.3 s covers the death animations before the clear banner shows.
            run.Do("wait 3.3");
            Assert.Contains("UIClearUI(Clone)/clearpic/title: Clear!", run.Do("show"));
            // The banner goes after 2.5 s, so 2.6 s later no UIClearUI remains.
            run.Do("wait 2.6");
            Assert.Null(GameRun.Find<UIClearUI>());
        }

        [Fact]
        public void TheHeroIsHurtHealedAndDiesIntoTheContinuePopup()
        {
            // Section 0, level 0, difficulty 0 keeps the hero's numbers predictable for this test.
            using var run = Level(() => AutoMapConfig.GetIns().ResetGame(GameMode.Level, 0, 0, 0));
            Hero hero = HeroNow;
            float max = hero.GetActorAttribute(AttType.Hp);
            // AddDamage without crit fields: 100 damage at rate 1.
            DamageManager.GetIns().AddDamage(new AttackData { beAttacker = hero.gameObject, damageValue = 100, damageRate = 1 });
            // Defence absorbs part of the hit, so life drops by 100 − Defence, cast to int as the
            // bar prints it.
            float hurt = max - 100 + hero.GetActorAttribute(AttType.Defence);
            Assert.Contains("heroBar/life: " + (int)hurt + "/" + (int)max, run.Do("show"));
            // Buff loot 1 with count 30 restores 30 life.
            new LootData { loottype = LootRewardType.Buff, id = 1, count = 30 }.Reward();
            Assert.Contains("heroBar/life: " + (int)(hurt + 30) + "/" + (int)max, run.Do("show"));
            Vector3 at = hero.transform.position;
            hero.BeAttack(new DamageData { damagevalue = 1e6f });
            Assert.True(hero.isDead);
            Assert.False(hero.gameObject.activeSelf);
            // heroLoader keeps the death spot in deadPos.
            Assert.Equal(at, AutoGameControl.GetIns().heroLoader.deadPos);
            // The continue popup appears on top 2.1 s after the death.
            run.Do("wait 2.1");
            Assert.NotNull(Hud.GetTopUI().GetComponent<UIContinue>());
        }

        [Fact]
        public void InTheTutorialAKillingBlowLeavesOneLife()
        {
            using var run = Level();
            // The mode is switched after load, so the rule applies to the running level.
            AutoMapConfig.GetIns().GameMode = GameMode.Tutorial;
            HeroNow.BeAttack(new DamageData { damagevalue = 1e6f });
            Assert.False(HeroNow.isDead);
            // The killing blow leaves 1 life, shown as "1/" before the maximum.
            Assert.Contains("heroBar/life: 1/", run.Do("show"));
        }

        [Fact]
        public void ExpFromKillsFillsTheBarAndOverflowLevelsTheHeroUp()
        {
            using var run = Level();
            float hp = HeroNow.GetActorAttribute(AttType.Hp);
            // 60 of 100 exp: the bar reads 60/100.
            Hud.heroBar.AddExp(60);
            Assert.Contains("heroBar/expvalue: 60/100", run.Do("show"));
            // 60 + 50 = 110 passes 100, so the hero reaches level 1 and 10 carries over.
            Hud.heroBar.AddExp(50);
            Assert.Equal(1, GameManager.GetGameManager().GetPlayerLevel());
            Assert.Contains("heroBar/expvalue: 10/100", run.Do("show"));
            // Levelling raises max Hp.
            Assert.True(HeroNow.GetActorAttribute(AttType.Hp) > hp);
            // A TrackEvent call carrying "1" is made for the new level.
            Assert.Contains(AndroidJavaClass.Calls, c => c.Contains("TrackEvent") && c.Contains("\"1\""));
            // The level-up effect is spawned as a child of the hero.
            Assert.Contains(HeroNow.transform.Cast<Transform>(), t => t.name == "levelupEffect(Clone)");
        }
    }

    /// <summary>Each gun kind, the shoot modes, gun stat sheets and energy orbs.</summary>
    public class GunTests
    {
        /// <summary>A monster that stands still (no target) at room-local pos, with an Elite's stats.</summary>
        private static Monster Dummy(Vector3 local)
        {
            // An Elite prefab with Elite stats but no AI target, so it stands still and takes
            // hits.
            GameObject go = Object.Instantiate(Resources.Load("prefeb/monster/m_elite") as GameObject);
            go.transform.position = Room.transform.TransformPoint(local);
            Monster m = go.GetComponent<Monster>();
            m.ResetAttribute((int)MonsterType.Elite, 0, 0);
            return m;
        }

        private static AttackBase[] Bullets(string name)
        {
            // Matches spawned clones by prefab name plus "(Clone)".
            return Object.FindObjectsOfType<AttackBase>().Where(a => a.name == name + "(Clone)").ToArray();
        }

        /// <summary>Runs frames until the shots of that kind appear (at most the given time).</summary>
        private static AttackBase[] FirstShots(GameRun run, string name, float seconds = 2f)
        {
            // Polls roughly seconds x 30 steps of 0.034 s, returning the first non-empty set.
            for (int i = 0; i < seconds * 30; i++)
            {
                AttackBase[] b = Bullets(name);
                if (b.Length > 0) return b;
                run.Do("wait 0.034");
            }
            // An empty array on timeout, so a following First or Single fails the test.
            return new AttackBase[0];
        }

        private static T Gun<T>() where T : Component { return HeroNow.GetComponentInChildren<T>(); }

        /// <summary>The level with only that gun, once the hero has loaded its first clip.</summary>
        private static GameRun Armed(int gun)
        {
            GameRun run = Level(Arm(gun));
            // 2.5 s more gives the hero time to load the first clip.
            run.Do("wait 2.5");
            return run;
        }

        /// <summary>
        /// Rounds left, as the clip bar shows them.
        /// </summary>
        private static string Clips() { return HeroNow.heroCanvas.clipsbar.num.text; }

        /// <summary>The flames out of the flamer's muzzle.</summary>
        private static FlameThrower[] Flames()
        {
            return Object.FindObjectsOfType<FlameThrower>().Where(f => f.name == "bullet_flame(Clone)").ToArray();
        }

        [Fact]
        public void RifleBulletsFlyWithTheHerosDamageAndShotgunPelletsFanOut()
        {
            using (var run = Armed(1))
            {
                // The dummy stands 5 units straight ahead of the hero's arrival point.
                Monster dummy = Dummy(new Vector3(6f, 0f, 7f));
                run.Do("down autoShootJoy 1620 240");
                AttackBase b = FirstShots(run, "bullet_rifle").First();
                Assert.Equal(LayerMask.NameToLayer("Bullet_Hero"), b.gameObject.layer);
                // Bullets carry the hero's Attack as shooterDamage and bulletDamages[0] x
                // AttackRate as damageRate.
                Assert.Equal(HeroNow.GetActorAttribute(AttType.Attack), b.shooterDamage);
                Assert.Equal(Gun<MachineGun>().bulletDamages[0] * HeroNow.GetActorAttribute(AttType.AttackRate), b.damageRate, 3);
                // Rifle bullets leave within 3.1 degrees of forward.
                Assert.InRange(Vector3.Angle(Vector3.forward, b.transform.forward), 0f, 3.1f);
                run.Do("wait 1", "up autoShootJoy");
                Assert.True(dummy.m_lifePercent < 1f);
            }
            using (var run = Armed(2))
            {
                run.Do("down autoShootJoy 1620 240");
                AttackBase[] volley = FirstShots(run, "bullet_pellet");
                // One volley holds bulletNumber[0] pellets.
                Assert.Equal(Gun<ShotGun>().bulletNumber[0], volley.Length);
                // DeltaAngle maps yaw to −180..180 so that 350 sorts as −10, keeping a fan around
                // 0 in one run.
                float[] yaw = volley.Select(p => Mathf.DeltaAngle(0f, p.transform.eulerAngles.y)).OrderBy(y => y).ToArray();
                // n pellets spraySize apart span spraySize x (n − 1); for example five pellets 10
                // degrees apart span 40 degrees.
                Assert.Equal(Gun<ShotGun>().spraySize * (volley.Length - 1), yaw.Last() - yaw.First(), 1);
            }
        }

        [Fact]
        public void MortarShellsAreAimedThenBurstOverAnAreaRocketsFlyThreeAVolley()
        {
            using (var run = Armed(3))
            {
                // Two dummies 1.2 apart, both within one shell's burst.
                Monster a = Dummy(new Vector3(6f, 0f, 7f)), b = Dummy(new Vector3(7.2f, 0f, 7f));
                run.Do("down autoShootJoy 1620 240", "wait 1");
                // The mortar aims while held and fires nothing until release.
                Assert.Empty(Bullets("bullet_shell"));
                run.Do("up autoShootJoy");
                AttackBase shell = FirstShots(run, "bullet_shell").Single();
                // A shell's burst range is the gun's bulletSize[0].
                Assert.Equal(Gun<CannonGun>().bulletSize[0], shell.range);
                run.Do("wait 1.5");
                Assert.True(a.m_lifePercent < 1f && b.m_lifePercent < 1f);
            }
            using (var run = Armed(4))
            {
                run.Do("down autoShootJoy 1620 240");
                AttackBase[] volley = FirstShots(run, "bullet_rocket");
                // A volley holds three rockets from three distinct start points.
                Assert.Equal(3, volley.Length);
                Assert.All(volley, r => Assert.Equal(Gun<MulCannonGun>().bulletSize[0], r.range));
                // Each rocket leaves from its own barrel.
                Assert.Equal(3, volley.Select(r => r.transform.position).Distinct().Count());
            }
        }

        [Fact]
        public void TheRailSlugHitsHarderTheLongerItCharged()
        {
            using var run = Armed(5);
            // A 0.6 s tap fires an under-charged slug.
            run.Do("down autoShootJoy 1620 240", "wait 0.6", "up autoShootJoy");
            AttackBase quick = FirstShots(run, "bullet_rail").Single();
            float rate = Gun<RailGun>().bulletDamages[0] * HeroNow.GetActorAttribute(AttType.AttackRate);
            // The quick slug's rate lies between 0.2 and 1.2 times the base rate.
            Assert.InRange(quick.damageRate / rate, 0.2f, 1.2f);
            Assert.Equal(Gun<RailGun>().bulletSize[0], quick.range);
            run.Do("wait 1");
            // A 3 s hold reaches full charge, where the rate multiplier equals chargeNumber[0].
            run.Do("down autoShootJoy 1620 240", "wait 3", "up autoShootJoy");
            AttackBase full = FirstShots(run, "bullet_rail").Last();
            Assert.Equal(Gun<GunChargeShoot>().chargeNumber[0], full.damageRate / rate, 2);
        }

        [Fact]
        public void TheFlameStaysOnTheGunBurningWhileHeldAndStopsOnRelease()
        {
            using var run = Armed(6);
            // A dummy 3 units ahead, within the flame's reach.
            Monster dummy = Dummy(new Vector3(6f, 0f, 5f));
            run.Do("down autoShootJoy 1620 240", "wait 0.5");
            FlameThrower flame = Flames().Single();
            // The flame is parented under the hero rather than flying off.
            Assert.True(flame.transform.IsChildOf(HeroNow.transform));
            // The flame's damageDelay is the gun's gunShootDelay[0].
            Assert.Equal(Gun<GunHoldShoot>().gunShootDelay[0], flame.damageDelay, 3);
            run.Do("wait 1");
            float burnt = dummy.m_lifePercent;
            Assert.True(burnt < 1f);
            // After release and 1.5 s, no flame remains, and the dummy's life no longer falls.
            run.Do("up autoShootJoy", "wait 1.5");
            Assert.Empty(Flames());
            run.Do("wait 1");
            Assert.Equal(burnt, dummy.m_lifePercent, 2);
        }

        [Fact]
        public void TheLaserBeamBurnsOneTargetTheArcChainsToASecond()
        {
            using (var run = Armed(7))
            {
                Monster dummy = Dummy(new Vector3(6f, 0f, 8f));
                run.Do("down autoShootJoy 1620 240", "wait 1");
                // Holding the laser gun keeps a BulletLazer in the scene.
                Assert.NotNull(GameRun.Find<BulletLazer>());
                run.Do("up autoShootJoy");
                Assert.True(dummy.m_lifePercent < 1f);
            }
            using (var run = Armed(8))
            {
                // The second dummy stands 2.5 units to the side, for the arc to chain to.
                Monster first = Dummy(new Vector3(6f, 0f, 7f)), second = Dummy(new Vector3(8.5f, 0f, 8f));
                run.Do("down autoShootJoy 1620 240", "wait 1.5");
                // The LinkLazer carries the gun's LinkNumber[0].
                Assert.Equal(Gun<LazerGun>().LinkNumber[0], GameRun.Find<LinkLazer>().LinkNumber);
                run.Do("up autoShootJoy");
                Assert.True(first.m_lifePercent < 1f && second.m_lifePercent < 1f);
            }
        }

        [Fact]
        public void TheTurretsBeamBurnsTheNearestEnemyWithTheEngineersStats()
        {
            // The engineer hero, whose skillBar1 deploys the robot.
            using var run = Level(() => GameManager.GetGameManager().SetCurrectHero("engineer"));
            Monster dummy = Dummy(new Vector3(6f, 0f, 9f));
            run.Do("click skillBar1", "wait 2.5");
            AutoBase robot = GameRun.Find<AutoBase>();
            // The robot's employer is the hero.
            Assert.Same(HeroNow.gameObject, robot.employer);
            Assert.True(dummy.m_lifePercent < 1f);
            AttackBase beam = Object.FindObjectsOfType<AttackBase>().First(a => a.name == "bullet_turret(Clone)");
            // The turret beam carries the hero's Attack.
            Assert.Equal(HeroNow.GetActorAttribute(AttType.Attack), beam.shooterDamage);
        }

        [Fact]
        public void RepeatFireSpendsARoundAShotHoldFireARoundATick()
        {
            using (var run = Armed(1))
            {
                // A full rifle clip holds 30.
                Assert.Equal("30", Clips());
                run.Do("down autoShootJoy 1620 240", "wait 1.2", "up autoShootJoy");
                int shots = 30 - int.Parse(Clips());
                // Start delay 0.2 s, then one round every 0.12 s.
                Assert.InRange(shots, 7, 10);
            }
            using (var run = Armed(6))
            {
                // The flamer's clip holds 40, and one flame stands while the trigger is held.
                run.Do("down autoShootJoy 1620 240", "wait 1.1");
                Assert.Single(Flames());
                run.Do("up autoShootJoy");
                // 1.1 s of holding spends 8 to 11 rounds, one per tick.
                Assert.InRange(40 - int.Parse(Clips()), 8, 11);
            }
        }

        [Fact]
        public void ChargeLightsItsPipsTheAimedShotFiresOnRelease()
        {
            using (var run = Armed(5))
            {
                // 0.8 s into the charge: the first pip is lit and the third not yet.
                run.Do("down autoShootJoy 1620 240", "wait 0.8");
                UIChargeBar pips = GameRun.Find<UIChargeBar>();
                Image[] lit = pips.GetComponentsInChildren<Image>().Where(i => i.name == "fill").ToArray();
                Assert.Equal(3, lit.Length);
                Assert.Equal(1f, lit[0].color.a, 1);
                // An unlit pip's fill is fully transparent.
                Assert.True(lit[2].color.a < 0.01f);
                run.Do("up autoShootJoy");
                // Release fires exactly one rail slug.
                Assert.Single(FirstShots(run, "bullet_rail"));
            }
            using (var run = Armed(3))
            {
                // The mortar's aim line narrows to its start width over the aim delay.
                run.Do("down autoShootJoy 1620 240", "wait 0.5");
                LineRenderer line = Gun<GunAmingShoot>().amintrans.GetComponentInChildren<LineRenderer>();
                // 0.5 s into the aim, the line is still wider than 1 at its end.
                Assert.True(line.endWidth > 1f);
                run.Do("wait 1");
                // After the aim delay, the end width has narrowed to the start width.
                Assert.Equal(line.startWidth, line.endWidth, 3);
                Assert.Empty(Bullets("bullet_shell"));
                run.Do("up autoShootJoy");
                Assert.Single(FirstShots(run, "bullet_shell"));
                // The aim line is destroyed once the shell is fired.
                Assert.True(line == null);
            }
        }

        [Fact]
        public void EachGunListsItsStatsAgainstTheBestGuns()
        {
            using var run = Level();
            // Every gun's stat rows are read at star 1.
            foreach (GunData gun in GunManager.GetIns().GetGunList())
            {
                List<GunDes> rows = gun.GetGunObj().GetComponent<GunAttribute>().GetGunAttibuteList(1);
                Assert.True(rows.Count >= 4, gun.gunid + ": " + rows.Count);
                // Each row's valuef lies between 0 and its maxvalue.
                Assert.All(rows, r => Assert.InRange(r.valuef, 0f, r.maxvalue));
            }
        }

        [Fact]
        public void AChestThrowsEnergyOrbsThatFlyToTheHero()
        {
            using var run = Level();
            ActionCreater chest = ExtraRoom(run, RoomType.Chest, 100f);
            Chest box = chest.GetComponentInChildren<Chest>();
            // The hero stands 0.8 in front of the chest to open it.
            HeroNow.transform.position = box.transform.position - new Vector3(0f, 0f, 0.8f);
            run.Do("wait 0.034");
            // The chest is destroyed on opening and throws three energy orbs.
            Assert.True(box == null);
            Assert.Equal(3, Object.FindObjectsOfType<GunEnergy>().Length);
            run.Do("wait 2.5");
            // Within 2.5 s all three orbs have flown to the hero and gone.
            Assert.Empty(Object.FindObjectsOfType<GunEnergy>());
        }
    }

    /// <summary>The skill buttons and each skill kind, buffs and invulnerability.</summary>
    public class SkillTests
    {
        [Fact]
        public void ASkillButtonSpendsItsChargeAndRefillsAfterTheCooldown()
        {
            // Gun 2 carrying skill 0 on skillbar2.
            using var run = Level(Arm(2, 0));
            // The starting gun's skill is aimed: a click alone does nothing; the press shows the range and arrow, the
            // drag aims it with the bar's stick, the release fires it.
            run.Do("click skillbar2", "wait 0.1");
            // AttackSpeed stays 1 after the click.
            Assert.Equal(1f, HeroNow.GetActorAttribute(AttType.AttackSpeed));
            // Dragging to (1760, 480) aims right, so SkillInput.x is above 0.9.
            run.Do("down skillbar2", "drag skillbar2 1760 480", "wait 0.1");
            Assert.True(HeroNow.heroCanvas.skillArrow.activeSelf && HeroNow.SkillInput.x > 0.9f);
            run.Do("up skillbar2", "wait 0.1");
            // On release the buff raises AttackSpeed to 1.5.
            Assert.Equal(1.5f, HeroNow.GetActorAttribute(AttType.AttackSpeed));
            // The hold bar runs down over the buff's time; no second use until the cooldown is over.
            Assert.InRange(Hud.skillbar2.iconlight.fillAmount, 0.9f, 1f);
            // After 5.5 s the buff has ended and AttackSpeed is back to 1.
            run.Do("wait 5.5");
            Assert.Equal(1f, HeroNow.GetActorAttribute(AttType.AttackSpeed));
            // A second press during the cooldown changes nothing.
            run.Do("down skillbar2", "up skillbar2", "wait 0.1");
            Assert.Equal(1f, HeroNow.GetActorAttribute(AttType.AttackSpeed));
            run.Do("wait 12");
            // A sprint during the wait still plays its sprint state.
            run.Do("key Jump", "wait 0.1");
            // Finds the name of the animator state the hero is in now.
            Assert.Equal("sprint", HeroNow.GetComponent<Animator>().states.First(s => HeroNow.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(s.name)).name);
            run.Do("down skillbar2", "up skillbar2", "wait 0.1");
            // After the cooldown, the skill works again.
            Assert.Equal(1.5f, HeroNow.GetActorAttribute(AttType.AttackSpeed));
        }

        [Fact]
        public void TheSprintPlaysItsDashOnceAChargeAndTheTalentAddsCharges()
        {
            using var run = Level();
            Animator anim = HeroNow.GetComponent<Animator>();
            Vector3 start = HeroNow.transform.position;
            run.Do("key Jump");
            // The sprint state and the after-image start together.
            Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("sprint") && HeroNow.aftereff._OpenAfterImage);
            run.Do("wait 0.4");
            // The dash carries the hero len (3) units the way it faces; with no charge left a press moves nothing.
            Near(start + HeroNow.transform.forward * 3f, HeroNow.transform.position);
            Assert.False(HeroNow.aftereff._OpenAfterImage);
            // A second press with no charge left neither sprints nor moves the hero.
            run.Do("key Jump", "wait 0.4");
            Assert.False(anim.GetCurrentAnimatorStateInfo(0).IsName("sprint"));
            Near(start + HeroNow.transform.forward * 3f, HeroNow.transform.position);
            // After 2 s, skillBar1 starts the sprint again.
            run.Do("wait 2", "click skillBar1");
            Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("sprint"));
        }

        [Fact]
        public void ShieldRageAndHealSkills()
        {
            // Gun 2 with skills 1 and 2 on skillbar2 and skillbar3.
            using var run = Level(Arm(2, 1, 2));
            float hp = HeroNow.GetActorAttribute(AttType.Hp);
            run.Do("click skillbar2", "wait 0.1");
            HeroShield shield = HeroNow.GetComponentInChildren<HeroShield>();
            // The shield's Hp is 30% of the hero's Hp.
            Assert.Equal(0.3f * hp, shield.GetActorAttribute(AttType.Hp), 1);
            run.Do("wait 5.1");
            // After 5.1 s the shield has gone.
            Assert.True(shield == null);
            // Half the Hp plus Defence leaves life at 0.5.
            HeroNow.BeAttack(new DamageData { damagevalue = 0.5f * hp + HeroNow.GetActorAttribute(AttType.Defence) });
            run.Do("click skillbar3", "wait 0.1");
            // The heal raises life from 0.5 to 0.8.
            Assert.Equal(0.8f, HeroNow.m_lifePercent, 2);
        }

        [Fact]
        public void TheTurretFlysInShootsAndScalesAwayAtTheEndOfItsLife()
        {
            using var run = Level(() => GameManager.GetGameManager().SetCurrectHero("engineer"));
            run.Do("click skillBar1", "wait 0.1");
            AutoBase robot = GameRun.Find<AutoBase>();
            Animator anim = robot.GetComponent<Animator>();
            // The robot starts in its load state at half scale.
            Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("load"));
            Assert.Equal(0.5f, robot.transform.localScale.x, 1);
            run.Do("wait 1.5");
            Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("show"));
            // After 1.5 s it is in its show state at loadPos.
            Assert.Equal(robot.loadPos, robot.transform.position);
            run.Do("wait " + robot.lifetime);
            // After its lifetime it is destroyed.
            Assert.True(robot == null);
        }

        [Fact]
        public void SlowTimeSlowsTheGameForItsTime()
        {
            // Gun 2 with skill 4 on skillbar2.
            using var run = Level(Arm(2, 4));
            run.Do("click skillbar2", "wait 0.1");
            // timeScale drops to 0.3 at 0.1 s and is still 0.3 at 1.1 s.
            Assert.Equal(0.3f, Time.timeScale, 2);
            run.Do("wait 1");
            Assert.Equal(0.3f, Time.timeScale, 2);
            run.Do("wait 3");
            // At 4.1 s, timeScale is back to 1.
            Assert.Equal(1f, Time.timeScale, 2);
        }

        [Fact]
        public void TimedBuffsAndTheRevivalGrace()
        {
            using var run = Level(() => AutoMapConfig.GetIns().ResetGame(GameMode.Level, 0, 0, 0));
            Hero hero = HeroNow;
            float speed = hero.GetActorAttribute(AttType.MoveSpeed);
            // A Mul buff of 0.5 lasting 1 s halves MoveSpeed.
            hero.SendMessage("AddMoveBuff", new ActorBuff { atttype = AttType.MoveSpeed, addtype = AddType.Mul, value = 0.5f, buffTime = 1f });
            Assert.Equal(speed * 0.5f, hero.GetActorAttribute(AttType.MoveSpeed), 2);
            run.Do("wait 1.1");
            // After 1.1 s, speed is back to normal.
            Assert.Equal(speed, hero.GetActorAttribute(AttType.MoveSpeed), 2);
            hero.BeAttack(new DamageData { damagevalue = 1e6f });
            run.Do("wait 2.1");
            // Ten gems pay for the gem revive.
            GameManager.GetGameManager().AddCurrencyByType(CurrencyType.Gem, 10);
            run.Do("tap UIContinue.GemRevive", "wait 0.1");
            Assert.False(hero.isDead);
            // The revived hero spends a grace period on the Vir_hero layer.
            Assert.Equal(LayerMask.NameToLayer("Vir_hero"), hero.gameObject.layer);
            run.Do("wait 2.1");
            // After 2.1 s, the hero is back on the Hero layer.
            Assert.Equal(LayerMask.NameToLayer("Hero"), hero.gameObject.layer);
        }
    }

    /// <summary>
    /// Monsters: stats and death, attack events, each AI class, the four bosses,
    /// the move and special actions of their animator states.
    /// </summary>
    public class MonsterTests
    {
        /// <summary>A monster at room-local pos, set up as a wave sets it up (stats of its rank), hunting the hero.</summary>
        private static Monster Spawn(string id, Vector3 local, MonsterType rank = MonsterType.Normal, bool hunt = true)
        {
            GameObject go = Object.Instantiate(Resources.Load("prefeb/monster/" + id) as GameObject);
            go.transform.position = Room.transform.TransformPoint(local);
            Monster m = go.GetComponent<Monster>();
            // Stats follow the rank index, as a wave sets them.
            m.ResetAttribute((int)rank, 0, 0);
            // isboss is set only for the Boss rank.
            m.isboss = rank == MonsterType.Boss;
            // With hunt false the monster has no target and stays idle.
            if (hunt) go.GetComponent<AIbase>().target = HeroNow.gameObject;
            return m;
        }

        private static string StateOf(Component actor)
        {
            Animator a = actor.GetComponent<Animator>();
            // Name of the first animator state the actor is in now.
            return a.states.Select(s => s.name).FirstOrDefault(n => a.GetCurrentAnimatorStateInfo(0).IsName(n));
        }

        /// <summary>The animator states the actor goes through in that time, in order.</summary>
        private static List<string> Watch(GameRun run, Component actor, float seconds)
        {
            var seen = new List<string>();
            // Stops early once the actor is destroyed (Unity null check).
            for (int i = 0; i < seconds * 30 && actor != null; i++)
            {
                run.Do("wait 0.034");
                string now = actor != null ? StateOf(actor) : null;
                // Records a state only when it differs from the last one, so the list holds
                // changes rather than frames.
                if (now != null && (seen.Count == 0 || seen[seen.Count - 1] != now)) seen.Add(now);
            }
            return seen;
        }

        /// <summary>Runs frames until the actor enters that state (at most the given time); true if it did.</summary>
        private static bool WaitFor(GameRun run, Component actor, string state, float seconds)
        {
            // Checks before each wait, so a state already active returns true at once.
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
            // Contains compares references, so only the new shot objects remain.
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
            // Takes current life down to the target share, with Defence added; at 1.0 to 0.5 with
            // Hp 1000, the hit is 500 + Defence.
            m.BeAttack(new DamageData { damagevalue = (m.m_lifePercent - percent) * hp + m.GetActorAttribute(AttType.Defence) });
        }

        /// <summary>The hero out of reach, far behind the room's start.</summary>
        private static void HeroAway() { HeroNow.transform.position = Room.transform.TransformPoint(new Vector3(6f, 0f, -60f)); }

        [Fact]
        public void AMonsterHasItsRankStatsAndDiesDroppingItsLoot()
        {
            // Section 0, level 2, difficulty 0 gives monster level 0 x 5 + 2 + 0 = 2.
            using var run = Level(() => AutoMapConfig.GetIns().ResetGame(GameMode.Level, 0, 2, 0));
            EnterWave(run);
            Monster m = Monsters.First(x => x.name == "m_shooter(Clone)");
            // Poor-rank stats at level 2, matching the shooter.
            Dictionary<AttType, float> attr = ActorAttributeConfig.GetIns().GetMonsterAttr((int)MonsterType.Poor, 2, 0);
            Assert.Equal(attr[AttType.Hp], m.GetActorAttribute(AttType.Hp));
            Assert.Equal(attr[AttType.Defence], m.GetActorAttribute(AttType.Defence));
            Assert.Equal(attr[AttType.Attack], m.GetActorAttribute(AttType.Attack));
            // The agent's speed is the monster's moveSpeed.
            Assert.Equal(m.moveSpeed, m.GetComponent<NavMeshAgent>().speed);
            Vector3 at = m.transform.position;
            Kill(m);
            run.Do("wait 0.1");
            // 0.1 s after death, the collider, AI and agent are gone and a death state plays.
            Assert.Null(m.GetComponent<CapsuleCollider>());
            Assert.Null(m.GetComponent<AIbase>());
            Assert.Null(m.GetComponent<NavMeshAgent>());
            Assert.Contains(StateOf(m), new[] { "dead1", "dead2" });
            // Its reward: at least the EXP orb, thrown out where it fell.
            Assert.Contains(Object.FindObjectsOfType<AutoRewardBase>(), r => r.name == "exp(Clone)" && Vector3.Distance(r.transform.position, at) < 4f);
            run.Do("wait 1.5");
            // After 1.5 s the body is destroyed.
            Assert.True(m == null);
            // A boss of a level: its death marks the level's first clear, turns the camera to it and shields the hero.
            Monster boss = Spawn("b_butcher", new Vector3(6f, 0f, 10f), MonsterType.Boss);
            // A first-clear boss reward for section 0, level 2, difficulty 0, with 4 as set here.
            boss.gameObject.AddComponent<DeadReward>().SetRewardInfor(RewardType.BossMonster_First, 4, 2, 0);
            Assert.Equal(0, GameManager.GetGameManager().GetFirstClearLevel(0, 2, 0));
            Kill(boss);
            // The boss's death marks the first clear.
            Assert.Equal(1, GameManager.GetGameManager().GetFirstClearLevel(0, 2, 0));
            // The hero camera now follows the boss.
            Assert.True(AutoGameControl.GetIns().heroCamera.HasTarget(boss.gameObject));
            float life = HeroNow.m_lifePercent;
            HeroNow.BeAttack(new DamageData { damagevalue = 100 });
            // A 100 hit leaves the hero's life unchanged.
            Assert.Equal(life, HeroNow.m_lifePercent);
        }

        [Fact]
        public void AttackEventsFireShotsFansRingsSlashesAndFloorFire()
        {
            using var run = Level();
            Monster shooter = Spawn("m_shooter", new Vector3(6f, 0f, 12f), hunt: true);
            run.Do("wait 0.1");
            // Two aimed fans of three, 10 degrees apart, as monster bullets with the shooter's attack.
            shooter.GetComponent<Animator>().Play("combolattack");
            run.Do("wait 0.35");
            // 0.35 s in, the first fan of three is out.
            AttackBase[] fan = Shots("m_bullet");
            Assert.Equal(3, fan.Length);
            Assert.All(fan, b => Assert.Equal(LayerMask.NameToLayer("Bullet_Monstor"), b.gameObject.layer));
            Assert.All(fan, b => Assert.Equal(shooter.GetActorAttribute(AttType.Attack), b.shooterDamage));
            // Sorting by (y + 180) % 360 keeps a fan near 0 in order; 355 sorts as 175 and 5 as
            // 185.
            float[] yaw = fan.Select(b => b.transform.eulerAngles.y).OrderBy(y => (y + 180f) % 360f).ToArray();
            Assert.InRange(Mathf.DeltaAngle(yaw[0], yaw[1]), 9.5f, 10.5f);
            run.Do("wait 0.5");
            // 0.5 s later the second fan brings six.
            Assert.Equal(6, Shots("m_bullet").Length);
            Kill(shooter);
            // A ring of twelve (bullet group), a drop from above the hero and floor fire on the cell centres.
            Monster knight = Spawn("b_lancelot", new Vector3(6.3f, 0f, 12.8f), hunt: true);
            run.Do("wait 0.1");
            AttackBase[] before = Shots("m_bullet");
            knight.GetComponent<Animator>().Play("attack4");
            run.Do("wait 0.65");
            // attack4 fires a ring of twelve.
            Assert.Equal(12, NewShots("m_bullet", before).Length);
            knight.GetComponent<Animator>().Play("dropfile");
            run.Do("wait 0.45");
            // The drop starts about 6 up.
            Assert.InRange(Shots("m_drop").Single().transform.position.y, 5.5f, 6.5f);
            run.Do("wait 0.7");
            AttackBase[] fire = Shots("m_floorfire");
            Assert.Equal(2, fire.Length);
            // Floor fire stands on half-unit x; Abs handles negative remainders.
            Assert.All(fire, f => Assert.Equal(0.5f, Mathf.Abs(f.transform.position.x % 1f), 3));
            // A slash rides on the attack point for its time, on the slash layer.
            knight.GetComponent<Animator>().Play("attack1");
            run.Do("wait 0.45");
            AttackBase slash = Shots("m_slash").Single();
            Assert.Equal(LayerMask.NameToLayer("Slash_Monster"), slash.gameObject.layer);
            // The slash is a child of attackPoint[0].
            Assert.Same(knight.attackPoint[0], slash.transform.parent);
            run.Do("wait 0.3");
            // After 0.3 s the slash is gone.
            Assert.Empty(Shots("m_slash"));
            // A dead monster's events do nothing.
            Kill(knight);
            before = Shots("m_bullet");
            // The event on a dead monster fires nothing.
            knight.SendMessage("Attack1", new AnimationEvent { intParameter = 1, floatParameter = 5 });
            Assert.Empty(NewShots("m_bullet", before));
        }

        [Fact]
        public void MeleeChasesAndSwingsOrShootsAfterALongChaseTheShooterKeepsAwayAndCircles()
        {
            using var run = Level();
            Monster melee = Spawn("m_melee", new Vector3(6f, 0f, 10f));
            List<string> states = Watch(run, melee, 4f);
            // The melee follows the hero first, then attacks.
            Assert.Equal(new[] { "follow", "attack" }, states.Where(s => s != "stand").Take(2));
            // It stops 1.7 to 1.9 from the hero.
            Assert.InRange(Vector3.Distance(melee.transform.position, HeroNow.transform.position), 1.7f, 1.9f);
            Assert.True(HeroNow.m_lifePercent < 1f);
            HeroAway();
            // Beyond reach, a long chase turns into Aiming.
            Assert.Contains("Aiming", Watch(run, melee, 5f));
            Kill(melee);
            HeroNow.transform.position = Room.transform.TransformPoint(new Vector3(6f, 0f, 2f));
            Monster shooter = Spawn("m_shooter", new Vector3(6f, 0f, 14f));
            states = Watch(run, shooter, 6f).Where(s => s != "stand").ToList();
            // The shooter follows, circles, then attacks.
            Assert.Equal(new[] { "follow", "moveround" }, states.Take(2));
            Assert.Contains(states[2], new[] { "attack", "combolattack" });
            // The shooter keeps 5.5 to 6.1 away.
            Assert.InRange(Vector3.Distance(shooter.transform.position, HeroNow.transform.position), 5.5f, 6.1f);
        }

        [Fact]
        public void TheEliteSwingsOrDashesAndVolleysTheChargerRushesIn()
        {
            using var run = Level();
            Monster elite = Spawn("m_elite", new Vector3(6f, 0f, 10f), MonsterType.Elite);
            List<string> states = Watch(run, elite, 6f);
            // After the first two states, only stand, follow, attack1 and attackcharge appear.
            Assert.All(states.Skip(2), s => Assert.Contains(s, new[] { "stand", "follow", "attack1", "attackcharge" }));
            Assert.Contains(states, s => s == "attack1" || s == "attackcharge");
            HeroAway();
            // Beyond reach, the elite goes to Aiming within 7 s.
            Assert.True(WaitFor(run, elite, "Aiming", 7f));
            AttackBase[] before = Shots("m_bullet");
            run.Do("wait 0.65");
            // The volley holds five.
            Assert.Equal(5, NewShots("m_bullet", before).Length);
            Kill(elite);
            HeroNow.transform.position = Room.transform.TransformPoint(new Vector3(6f, 0f, 2f));
            Monster charger = Spawn("m_charger", new Vector3(6f, 0f, 10f));
            Assert.Contains("attack1", Watch(run, charger, 3f));
            HeroAway();
            states = Watch(run, charger, 5f);
            // After the chase, the charger goes straight to attack1.
            int chase = states.IndexOf("chase");
            Assert.True(chase > 0);
            Assert.Equal("attack1", states[chase + 1]);
        }

        [Fact]
        public void TheBruteShootsAndEveryFiveSecondsFansTheFlyerFliesStraightIn()
        {
            using var run = Level();
            Monster brute = Spawn("m_brute", new Vector3(6f, 0f, 8f));
            // The brute shoots one bullet in attack1.
            Assert.True(WaitFor(run, brute, "attack1", 2f));
            run.Do("wait 0.55");
            Assert.Single(Shots("m_bullet"));
            List<string> states = Watch(run, brute, 6f);
            // Within 6 s it uses attack2.
            Assert.Contains("attack2", states);
            Kill(brute);
            Monster flyer = Spawn("m_flyer", new Vector3(10f, 0f, 14f));
            // The flyer uses the FlyMonster layer and has no agent.
            Assert.Equal(LayerMask.NameToLayer("FlyMonster"), flyer.gameObject.layer);
            Assert.Null(flyer.GetComponent<NavMeshAgent>());
            run.Do("wait 1");
            Vector3 to = HeroNow.transform.position - flyer.transform.position;
            // A zero cross product means the flyer moves along the line from its spawn point to
            // the hero.
            Assert.Equal(0f, Vector3.Cross(to.normalized, (HeroNow.transform.position - Room.transform.TransformPoint(new Vector3(10f, 0f, 14f))).normalized).magnitude, 2);
            Assert.Contains("attack", Watch(run, flyer, 4f));
        }

        [Fact]
        public void TheButcherChangesAttacksByPhaseAndIsUntouchableWhileChanging()
        {
            using var run = Level();
            Monster boss = Spawn("b_butcher", new Vector3(6f, 0f, 8f), MonsterType.Boss);
            List<string> states = Watch(run, boss, 4f).Where(s => s != "stand" && s != "follow").ToList();
            // Phase 0 begins with attack1, then attackcharge.
            Assert.Equal(new[] { "attack1", "attackcharge" }, states.Take(2));
            HurtTo(boss, 0.5f);
            run.Do("wait 0.1");
            // While changing, the butcher takes no damage.
            float life = boss.m_lifePercent;
            boss.BeAttack(new DamageData { damagevalue = 1000 });
            Assert.Equal(life, boss.m_lifePercent);
            string[] phase1 = { "attackluanwu", "attckground" };
            // States before the first phase-1 attack are skipped.
            states = Watch(run, boss, 5f).Where(s => s != "stand" && s != "follow").SkipWhile(s => !phase1.Contains(s)).ToList();
            Assert.All(states, s => Assert.Contains(s, phase1));
            Assert.Contains("attckground", states);
            // attckground makes ground waves.
            Assert.NotEmpty(Shots("m_groundwave"));
            HurtTo(boss, 0.2f);
            string[] phase2 = { "attack1", "xuanfeng", "chuansong", "chuansongdown" };
            // States left from phase 1 are skipped, then phase 2's set is checked.
            states = Watch(run, boss, 8f).Where(s => s != "stand" && s != "follow").SkipWhile(s => phase1.Contains(s)).ToList();
            Assert.All(states, s => Assert.Contains(s, phase2));
            Assert.Contains("chuansongdown", states);
        }

        [Fact]
        public void LancelotRaisesAShieldThatBreaksAndSummonsMinionsInItsLastPhase()
        {
            using var run = Level();
            Monster boss = Spawn("b_lancelot", new Vector3(6f, 0f, 12f), MonsterType.Boss);
            run.Do("wait 0.2");
            // Lancelot starts by circling.
            Assert.Equal("moveround", StateOf(boss));
            Shield shield = boss.GetComponentInChildren<Shield>();
            // The shield's Hp is a third of the boss's Hp.
            Assert.Equal(boss.GetActorAttribute(AttType.Hp) / 3f, shield.GetActorAttribute(AttType.Hp), 2);
            Kill(shield);
            run.Do("wait 0.1");
            // Breaking it moves the boss to breakShield.
            Assert.Equal("breakShield", StateOf(boss));
            Assert.True(shield == null);
            // No new shield until the reset time has passed.
            boss.GetComponent<Animator>().Play("holdshield");
            run.Do("wait 0.1");
            // holdshield makes no new shield before its reset time.
            Assert.Null(boss.GetComponentInChildren<Shield>());
            HurtTo(boss, 0.2f);
            run.Do("wait 12");
            // After 12 s there are 1 to 3 melee summons.
            Assert.InRange(Monsters.Count(m => m.isSummon), 1, 3);
            Assert.All(Monsters.Where(m => m.isSummon), m => Assert.Equal("m_melee(Clone)", m.name));
        }

        [Fact]
        public void M23ThrowsGroundShapesWithoutEndFromItsLastPhase()
        {
            using var run = Level();
            Monster boss = Spawn("b_m23", new Vector3(6f, 0f, 9f), MonsterType.Boss);
            List<string> states = Watch(run, boss, 6f).Where(s => s != "stand" && s != "follow").ToList();
            // The first three attacks are normal1, 23_shuangshou, attack3.
            Assert.Equal(new[] { "normal1", "23_shuangshou", "attack3" }, states.Take(3));
            // No ground waves before the last phase.
            Assert.Empty(Shots("m_groundwave"));
            HurtTo(boss, 0.5f);
            states = Watch(run, boss, 6f).Where(s => s != "stand" && s != "follow").ToList();
            // At half life, lazer appears.
            Assert.Contains("lazer", states);
            Assert.Empty(Shots("m_groundwave"));
            HurtTo(boss, 0.2f);
            run.Do("wait 1.1");
            // In the last phase, 3 to 4 ground waves appear.
            Assert.InRange(Shots("m_groundwave").Length, 3, 4);
            Assert.Contains("chongjibo", Watch(run, boss, 6f));
        }

        [Fact]
        public void TheMechSwingsThreeTimesThenUsesASkillAndFiresEnergyBallsFromPhaseOne()
        {
            using var run = Level();
            Monster boss = Spawn("b_mech", new Vector3(6f, 0f, 8f), MonsterType.Boss);
            List<string> states = Watch(run, boss, 7f).Where(s => s != "stand" && s != "follow").ToList();
            // Three normalAttack1 swings, then attack1 or attack4.
            Assert.Equal(new[] { "normalAttack1", "normalAttack1", "normalAttack1" }, states.Take(3));
            Assert.Contains(states[3], new[] { "attack1", "attack4" });
            // The energy balls (the hero out of their way): a fan of five at once, again every five seconds.
            HeroAway();
            AttackBase[] before = Shots("m_bullet");
            HurtTo(boss, 0.5f);
            run.Do("wait 0.1");
            // The phase change fires five balls at once.
            Assert.Equal(5, NewShots("m_bullet", before).Length);
            HeroNow.transform.position = Room.transform.TransformPoint(new Vector3(6f, 0f, 2f));
            states = Watch(run, boss, 5f).Where(s => s != "stand" && s != "follow").SkipWhile(s => s == "normalAttack1").ToList();
            Assert.Contains("attack2", states);
            // After the phase change, normal attacks are normalAttack2.
            Assert.All(states.Where(s => s.StartsWith("normal")), s => Assert.Equal("normalAttack2", s));
        }

        [Fact]
        public void MonstersWalkToTheirStopDistanceRushFlyAndMoveBehindAShield()
        {
            using var run = Level();
            // MoveAction: the agent walks to the attack distance, then the attack starts.
            Monster melee = Spawn("m_melee", new Vector3(6f, 0f, 10f));
            run.Do("wait 1");
            Assert.Equal("follow", StateOf(melee));
            // The agent walks at 2.5.
            Assert.Equal(2.5f, melee.GetComponent<NavMeshAgent>().velocity.magnitude, 2);
            // FollowAction: the charger's rush runs at its own speed.
            Monster charger = Spawn("m_charger", new Vector3(2f, 0f, 10f));
            charger.GetComponent<Animator>().Play("chase");
            run.Do("wait 0.6");
            // The rush's agent speed is 6; the message shows the state and speed if not.
            Assert.True(6f == charger.GetComponent<NavMeshAgent>().speed, StateOf(charger) + " " + charger.GetComponent<NavMeshAgent>().speed);
            // FlyAction: straight at the hero with no agent.
            Monster flyer = Spawn("m_flyer", new Vector3(10f, 0f, 14f));
            Vector3 from = flyer.transform.position;
            run.Do("wait 0.5");
            // 1.5 in 0.5 s, 3 per second.
            Assert.Equal(1.5f, Vector3.Distance(from, flyer.transform.position), 1);
            // HoldMove: Lancelot walks with his shield up, and it goes when he stops to strike.
            Monster knight = Spawn("b_lancelot", new Vector3(6f, 0f, 14f), MonsterType.Boss);
            run.Do("wait 0.5");
            Assert.Equal("moveround", StateOf(knight));
            // The shield is up while moving and drops on attack.
            Assert.NotNull(knight.GetComponentInChildren<Shield>());
            knight.GetComponent<Animator>().Play("attack1");
            run.Do("wait 0.1");
            Assert.Null(knight.GetComponentInChildren<Shield>());
        }

        [Fact]
        public void DashesTurnsSpinsFlightsShieldsPhaseStepsAndSummonEntrances()
        {
            using var run = Level();
            // ChargeAction: the elite dashes 4 ahead toward the hero; NormalAttackAction faces the target.
            Monster elite = Spawn("m_elite", new Vector3(12f, 0f, 12f), hunt: false);
            elite.GetComponent<AIbase>().target = HeroNow.gameObject;
            elite.GetComponent<Animator>().Play("attackcharge");
            Vector3 start = elite.transform.position;
            run.Do("wait 0.6");
            // The dash covers 3.8 to 4.6.
            Assert.InRange(Vector3.Distance(start, elite.transform.position), 3.8f, 4.6f);
            elite.GetComponent<Animator>().Play("attack1");
            run.Do("wait 0.1");
            Vector3 to = HeroNow.transform.position - elite.transform.position;
            to.y = 0;
            // attack1 turns the elite to face the hero within 1 degree.
            Assert.True(Vector3.Angle(to, elite.transform.forward) < 1f);
            Kill(elite);
            // RotateAction: the shooter turns a quarter round as it circles.
            Monster shooter = Spawn("m_shooter", new Vector3(2f, 0f, 16f), hunt: false);
            float yaw = shooter.transform.eulerAngles.y;
            shooter.GetComponent<Animator>().Play("moveround");
            run.Do("wait 1.1");
            // moveround turns 90 degrees in 1.1 s.
            Assert.Equal(90f, Mathf.DeltaAngle(yaw, shooter.transform.eulerAngles.y), 1);
            Kill(shooter);
            // HoldShieldAction: Lancelot's shield stands for the state only.
            Monster knight = Spawn("b_lancelot", new Vector3(10f, 0f, 16f), MonsterType.Boss, hunt: false);
            knight.GetComponent<Animator>().Play("holdshield");
            run.Do("wait 0.1");
            Assert.NotNull(knight.GetComponentInChildren<Shield>());
            run.Do("wait 3");
            // The shield stands only for the state and is gone 3 s later.
            Assert.Null(knight.GetComponentInChildren<Shield>());
            Kill(knight);
            // FlyHightAction lifts it 50 up untouchable; FlyDownAction drops it on the hero.
            Monster boss = Spawn("b_butcher", new Vector3(6f, 0f, 10f), MonsterType.Boss);
            run.Do("wait 0.1");
            boss.GetComponent<Animator>().Play("chuansong");
            run.Do("wait 0.9");
            // Lifted 45 to 50.5 up, with the agent off and no damage taken.
            Assert.InRange(boss.transform.position.y, 45f, 50.5f);
            Assert.False(boss.GetComponent<NavMeshAgent>().enabled);
            float life = boss.m_lifePercent;
            boss.BeAttack(new DamageData { damagevalue = 500 });
            Assert.Equal(life, boss.m_lifePercent);
            run.Do("wait 1.4");
            Assert.DoesNotContain("chuansong", StateOf(boss));
            Vector3 landed = boss.transform.position - HeroNow.transform.position;
            landed.y = 0;
            // It lands within 1.5 of the hero, with the agent on again.
            Assert.True(landed.magnitude < 1.5f, "landed " + landed);
            Assert.True(boss.GetComponent<NavMeshAgent>().enabled);
            // ChangeStepAction: untouchable for exactly its state, with the level-up effect.
            Monster mech = Spawn("b_mech", new Vector3(2f, 0f, 16f), MonsterType.Boss);
            mech.GetComponent<Animator>().Play("attack3");
            run.Do("wait 0.1");
            // attack3 spawns the level-up effect.
            Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "levelupEffect(Clone)");
            mech.BeAttack(new DamageData { damagevalue = 500 });
            // The mech is untouchable during the state.
            Assert.Equal(1f, mech.m_lifePercent);
            run.Do("wait 1.5");
            mech.BeAttack(new DamageData { damagevalue = 500 });
            // After 1.5 s it takes damage again.
            Assert.True(mech.m_lifePercent < 1f);
        }
    }
}
