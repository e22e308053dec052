/*
 * Plays whole battles through GameRun and checks how they end and what the objects in their rooms
 * do. Level and Arcade build a run from a save at tutorial step 14. Each applies its own setup
 * first and the caller's save action last, so a caller can override it. NextRoom makes the
 * director move on, and TrapRoom checks the layout so that Part, Stand and Hit can address its
 * objects in room coordinates. Life, Top and Die read the hero's life, read the HUD's top board
 * and kill the hero; two helpers reach private settings by reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace AlbeVex.Tests
{
    /// <summary>
    /// How a battle ends: level clear, revive and game over, quitting, challenges,
    /// section boxes, map objects, loot, the minimap and the endless floors of the arcade.
    /// </summary>
    public class OutcomeTests
    {
        /// <summary>
        /// Step 14 is the value every test here treats as a finished tutorial; it is written
        /// straight to PlayerPrefs.
        /// </summary>
        private static void Finished() { PlayerPrefs.SetInt("TutoriolStep", 14); }

        /// <summary>
        /// These read through AutoGameControl on each access, so they always follow the current HUD
        /// and hero.
        /// </summary>
        private static UIGamePlay Hud { get { return AutoGameControl.GetIns().uigame; } }
        private static Hero HeroNow { get { return AutoGameControl.GetIns().currectHero; } }
        private static GameManager Gm { get { return GameManager.GetGameManager(); } }

        /// <summary>Section 1 level 1 from a finished-tutorial save, as the level NPC starts it, once the hero stands in the first room.</summary>
        private static GameRun Level(Action save = null)
        {
            // Finished runs before ResetGame, and both run before the caller's save. The index
            // after the mode is the zero-based level: the restart test passes 1 and sees 1-2.
            var run = new GameRun("Level_0", save: () =>
            {
                Finished();
                AutoMapConfig.GetIns().ResetGame(GameMode.Level, 0, 0, 0);
                save?.Invoke();
            });
            run.Do("wait 3");
            return run;
        }

        /// <summary>The arcade from the title's Continue on a finished-tutorial save at that floor, once the hero stands in the first room.</summary>
        private static GameRun Arcade(int floor = 0, Action save = null)
        {
            // No scene is given, so the run starts at the title, where continuebtn picks up the
            // saved floor. The floor is zero-based, so 1 shows as F:2.
            var run = new GameRun(save: () =>
            {
                Finished();
                Gm.SetAutoLevel(floor);
                save?.Invoke();
            });
            run.Do("click continuebtn", "wait 3");
            return run;
        }

        private static ActionCreater Room { get { return GameRun.Find<ActionCreater>(); } }

        /// <summary>The room the director plays next, once the hero stands in it.</summary>
        private static ActionCreater NextRoom(GameRun run)
        {
            // ChangeAction is sent by name, so the director moves on without any fighting. The 4
            // seconds let the hero arrive in the next room.
            AutoGameControl.GetIns().actDirector.SendMessage("ChangeAction");
            run.Do("wait 4");
            return Room;
        }

        /// <summary>An endless floor's trap room (its second), with the hero at its launch point.</summary>
        private static ActionCreater TrapRoom(GameRun run)
        {
            ActionCreater room = NextRoom(run);
            // Every Part path starts under this child, so with another layout they would all be
            // null.
            Assert.Equal("trap_a_1(Clone)", room.transform.GetChild(0).name);
            return room;
        }

        /// <summary>
        /// Transform.Find returns null once the path no longer resolves, which the tests use to see
        /// that a part was destroyed or moved away.
        /// </summary>
        private static Transform Part(ActionCreater room, string name) { return room.transform.Find("trap_a_1(Clone)/" + name); }

        private static void Stand(GameRun run, ActionCreater room, float x, float z, float seconds = 0.2f)
        {
            // x and z are room-local and become world coordinates through TransformPoint, with y
            // at 0. The hero is placed directly, not walked.
            HeroNow.transform.position = room.transform.TransformPoint(new Vector3(x, 0f, z));
            // The invariant culture keeps 0.2 written as "0.2" in every locale.
            run.Do("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        private static void Hit(GameObject target, float damage)
        {
            // The hit is attributed to the hero and its layer, with damageRate 1.
            DamageManager.GetIns().AddDamage(new AttackData { attacker = HeroNow.gameObject, attackLayer = HeroNow.gameObject.layer, beAttacker = target, damageValue = damage, damageRate = 1 });
        }

        /// <summary>
        /// Rounds the hero's life fraction times max Hp to whole points; for example, 0.45 of 200
        /// Hp is 90.
        /// </summary>
        private static int Life { get { return Mathf.RoundToInt(HeroNow.m_lifePercent * HeroNow.GetActorAttribute(AttType.Hp)); } }

        private static T Top<T>() where T : Component
        {
            GameObject top = Hud.GetTopUI();
            // Returns null when no board is on top, or when the top board has no T.
            return top != null ? top.GetComponent<T>() : null;
        }

        private static void Die(GameRun run)
        {
            // 1e7 damage kills the hero outright; the 2.2 s wait lets the death play out before
            // any board is read.
            HeroNow.BeAttack(new DamageData { damagevalue = 1e7f });
            run.Do("wait 2.2");
        }

        [Fact]
        public void AGemReviveThenGameOverBackToTheLevelNpc()
        {
            using var run = Level(() => Gm.SetCurrencyByType(CurrencyType.Gem, 25));
            Hero hero = HeroNow;
            Die(run);
            Assert.NotNull(Top<UIContinue>());
            // Time is frozen while the continue board is up.
            Assert.Equal(0f, Time.timeScale);
            run.Do("tap UIContinue.GemRevive", "wait 0.5");
            // 25 gems before and 15 after means the revive cost 10; it also uses up the one
            // revive, leaving ReviveTime at 0.
            Assert.Equal(15, Gm.GetCurrencyByType(CurrencyType.Gem));
            Assert.False(hero.isDead);
            Assert.True(hero.gameObject.activeSelf);
            Assert.Null(Top<UIContinue>());
            Assert.Equal(0, AutoMapConfig.GetIns().ReviveTime);
            Assert.Equal(1f, Time.timeScale);
            // The revive shows the guns that the death hid, so a later hide still hides them.
            Transform gun = hero.GetComponentInChildren<GunShootBase>().transform;
            Assert.Equal(Vector3.one, gun.localScale);
            hero.SetWeaponShow(false);
            Assert.Equal(Vector3.zero, gun.localScale);
            // With no revive left, the second death goes straight to the failed board.
            Die(run);
            Assert.NotNull(Top<UIFaildedLevel>());
            run.Do("tap UIFaildedLevel.ExitLevel", "wait 3");
            Assert.Equal("archor", run.Scene);
            // Exiting places the hero at head position 1 with the level chooser open.
            Assert.Equal(1, AutoMapConfig.GetIns().HeadPosIndex);
            Assert.NotNull(Top<UIChooseLevel>());
        }

        [Fact]
        public void ShortOfGemsTheShopOpensAndClosingTheOfferIsGameOver()
        {
            // 9 gems is one short of the 10 a revive costs, so the gem revive opens the shop,
            // spends nothing and leaves the hero dead.
            using var run = Level(() => Gm.SetCurrencyByType(CurrencyType.Gem, 9));
            Die(run);
            run.Do("tap UIContinue.GemRevive", "wait 0.5");
            Assert.NotNull(Top<UIShop>());
            Assert.Equal(9, Gm.GetCurrencyByType(CurrencyType.Gem));
            Assert.True(HeroNow.isDead);
            run.Do("tap UIShop.CloseUI", "wait 0.5");
            Assert.NotNull(Top<UIContinue>());
            // Closing the continue offer ends the run; ReviveTime stays at 1 because no revive was
            // used.
            run.Do("tap UIContinue.CloseUI", "wait 0.5");
            Assert.NotNull(Top<UIFaildedLevel>());
            Assert.Equal(1, AutoMapConfig.GetIns().ReviveTime);
        }

        [Theory]
        [InlineData("ExitLevel", 3, 1)]
        [InlineData("UpgradeWeapon", 4, 3)]
        [InlineData("UpgradeAttribute", 14, 4)]
        public void TheFailedBoardLeadsToTheHubPage(string button, int step, int pos)
        {
            using var run = Level(() => Gm.SetTutoriolStep(step));
            // With no revive left, the single death opens the failed board directly.
            AutoMapConfig.GetIns().ReviveTime = 0;
            Die(run);
            // The weapon button shows from tutorial step 4, the talent button from step 5.
            UIFaildedLevel board = Top<UIFaildedLevel>();
            // At step 3 both buttons are hidden, at 4 only the weapon button shows, and at 14 both
            // show. Each button sends the hero to its own head position: 1, 3 or 4.
            Assert.Equal(new[] { step > 3, step > 4 }, new[] { board.equepbtn.gameObject.activeSelf, board.attributebtn.gameObject.activeSelf });
            run.Do("tap UIFaildedLevel." + button, "wait 3");
            Assert.Equal("archor", run.Scene);
            Assert.Equal(pos, AutoMapConfig.GetIns().HeadPosIndex);
            // One of the recorded AndroidJavaClass calls mentions level_0_0.
            Assert.Contains(AndroidJavaClass.Calls, c => c.Contains("level_0_0"));
        }

        [Fact]
        public void QuitFromPauseGoesToTheHub()
        {
            using var run = Level();
            run.Do("click pausebtn", "wait 0.5");
            Assert.Equal(0f, Time.timeScale);
            // Quitting restores the time scale to 1 and places the hero at head position 0.
            run.Do("click exitbtn", "wait 3");
            Assert.Equal("archor", run.Scene);
            Assert.Equal(0, AutoMapConfig.GetIns().HeadPosIndex);
            Assert.Equal(1f, Time.timeScale);
            Assert.Contains(AndroidJavaClass.Calls, c => c.Contains("FaildLevel") || c.Contains("level_0_0"));
        }

        [Fact]
        public void QuitFromPauseInTheTutorialGoesToTheTitle()
        {
            using var run = Level();
            // The mode is switched after loading, so only the quit path sees the tutorial mode.
            AutoMapConfig.GetIns().GameMode = GameMode.Tutorial;
            run.Do("click pausebtn", "wait 0.5", "click exitbtn", "wait 1");
            Assert.Equal("StartScene", run.Scene);
        }

        [Fact]
        public void RestartReloadsTheLevelWithItsTimerAtZero()
        {
            // Level index 1 of section 0 shows as 1-2, so the reload can be seen keeping the same
            // level.
            using var run = Level(() => AutoMapConfig.GetIns().ResetGame(GameMode.Level, 0, 1, 0));
            GameDirector first = GameRun.Find<GameDirector>();
            Assert.Contains("topboard/gametime: 00:02", run.Do("show"));
            run.Do("click restartbtn", "wait 0.5");
            Assert.Equal("Level_0", run.Scene);
            // Unity's == reports the destroyed director as null; a new director comes with the
            // reloaded scene.
            Assert.True(first == null);
            Assert.NotNull(GameRun.Find<GameDirector>());
            string shown = run.Do("show");
            Assert.Contains("topboard/gameLevel: 1-2", shown);
            Assert.Contains("topboard/gametime: 00:00", shown);
        }

        [Fact]
        public void NewStarsAddToOldOnesAndAReplayNeverMovesProgressBack()
        {
            // Earlier: the life star of level 1, and progress already at level 4.
            using var run = Level(() =>
            {
                Gm.SetLevelStars(0, 0, 0, 4);
                Gm.SetClearLevel(0, 3, 0);
            });
            // The blow is Defence plus 60% of max Hp.
            HeroNow.BeAttack(new DamageData { damagevalue = HeroNow.GetActorAttribute(AttType.Hp) * 0.6f + HeroNow.GetActorAttribute(AttType.Defence) });
            // Four skipped rooms end the level and open the finish board.
            for (int i = 0; i < 4; i++) NextRoom(run);
            UIGameFinish finish = Top<UIGameFinish>();
            Assert.Equal(3, finish.GetStarNumber());
            // 7 is the same value a clean first clear stores. The earlier 4 has been combined with
            // this run's stars, and the clear stays at the earlier 3.
            Assert.Equal(7, Gm.GetLevelStars(0, 0, 0));
            Assert.Equal(3, Gm.GetClearLevel(0, 0));
            run.Do("wait 2");
            // After 2 s every star on the board is shown.
            Assert.All(finish.stars, s => Assert.True(s.gameObject.activeSelf));
        }

        [Fact]
        public void ClearingTheLastRoomGivesStarsRewardsAndTheNextLevel()
        {
            using var run = Level();
            for (int i = 0; i < 4; i++) NextRoom(run);
            Assert.NotNull(Top<UIGameFinish>());
            Assert.Equal(7, Gm.GetLevelStars(0, 0, 0));
            Assert.Equal(1, Gm.GetClearLevel(0, 0));
            // A first clear sets clear progress to 1 and pays 100 gold, matching the x100 on the
            // reward board.
            Assert.Equal(100, Gm.GetCurrencyByType(CurrencyType.Gold));
            Assert.Contains("targetboard/target1/text: Clear the level within 120 seconds", run.Do("show"));
            // The first GameFinish tap shows the reward board; the second leaves for the hub,
            // where the chooser offers the next level, 1-2.
            run.Do("tap UIGameFinish.GameFinish", "wait 1");
            Assert.Contains("rewardboard/itemmodu(Clone)/count: x100", run.Do("show"));
            run.Do("tap UIGameFinish.GameFinish", "wait 3");
            Assert.Equal("archor", run.Scene);
            Assert.Contains("UIChooseLevel(Clone)/board/levelname: 1-2", run.Do("show"));
        }

        [Fact]
        public void TheChallengePageStartsAChallengeInItsGroupsScene()
        {
            using var run = new GameRun("archor", save: Finished);
            run.Do("wait 1.5");
            // The hero stands 1.5 units along +z from module 5's first NPC, which is the same
            // index the run returns to at the end.
            Transform npc = AutoGameControl.GetIns().headquarter.mapModuleList[5].Npclist[0].transform;
            HeroNow.transform.position = npc.position + new Vector3(0f, 0f, 1.5f);
            run.Do("wait 0.2", "click enterBar", "wait 0.5");
            Assert.NotNull(Top<UIChalengeMode>());
            run.Do("click startgameBtn", "wait 3");
            Assert.Equal("Challenge_0", run.Scene);
            AutoMapConfig map = AutoMapConfig.GetIns();
            Assert.Equal(GameMode.Challenge, map.GameMode);
            Assert.Equal(0, map.GetGroup());
            Assert.Contains(AndroidJavaClass.Calls, c => c.Contains("Challenge"));
            Assert.Equal("Challenge 1", Hud.gameLevel.text);
            // The extra 3 s lets the hero appear in the challenge's first room.
            run.Do("wait 3");
            Assert.True(HeroNow.gameObject.activeInHierarchy);
            // Cleared, the challenge leads back to its own NPC, whose page opens again.
            for (int i = 0; i < 4; i++) NextRoom(run);
            // Two close clicks are needed: the first shows the rewards and the second leaves for
            // the hub.
            run.Do("click UIGameFinish(Clone)/board/closebtn", "wait 1", "click UIGameFinish(Clone)/board/closebtn", "wait 3");
            Assert.Equal("archor", run.Scene);
            Assert.Equal(5, AutoMapConfig.GetIns().HeadPosIndex);
            Assert.NotNull(Top<UIChalengeMode>());
        }

        [Fact]
        public void TheKickedExplosiveRollsAwayAndItsBlastHurtsAllAround()
        {
            using var run = Arcade();
            ActionCreater room = TrapRoom(run);
            ExplosiveObj bomb = Part(room, "explosive").GetComponent<ExplosiveObj>();
            // From room point (3, 3.9), the kick sends the explosive along +z at more than 2 units
            // a second.
            Stand(run, room, 3f, 3.9f);
            run.Do("click enterBar", "wait 0.1");
            Assert.True(bomb.GetComponent<Rigidbody>().velocity.z > 2f);
            run.Do("wait 1.5");
            // Its life fraction has dropped below 1 by the time it stops.
            Assert.True(bomb.m_lifePercent < 1f);
            // Places the hero 1.5 units east of where the bomb stopped, close enough for the enter
            // bar to point at it and inside the blast.
            Stand(run, room, bomb.transform.position.x - room.transform.position.x + 1.5f, bomb.transform.position.z - room.transform.position.z);
            int before = Life;
            Assert.Same(bomb.gameObject, Hud.enterBar.GetEnterObj());
            // 1000 damage sets it off; a CirclePlane marks the blast until it goes, about a second
            // later.
            Hit(bomb.gameObject, 1000);
            Assert.NotNull(GameRun.Find<CirclePlane>());
            run.Do("wait 1.1");
            Assert.True(bomb == null);
            // The enter prompt it showed goes with it.
            run.Do("wait 0.3");
            Assert.Equal(Vector3.zero, Hud.enterBar.transform.localScale);
            Assert.Null(GameRun.Find<CirclePlane>());
            // The blast takes half of max Hp, rounded as Life rounds, and also destroys the break
            // cube.
            Assert.Equal(before - Mathf.RoundToInt(HeroNow.GetActorAttribute(AttType.Hp) * 0.5f), Life);
            Assert.True(Part(room, "breakcube") == null);
        }

        [Fact]
        public void BarrelsFlowerCannonsAndBreakCubesBreakUnderFire()
        {
            using var run = Arcade();
            ActionCreater room = TrapRoom(run);
            GameObject barrel = Part(room, "barrel").gameObject, cannon = Part(room, "flowercannon").gameObject, cube = Part(room, "breakcube").gameObject;
            // A barrel goes when its life reaches 0, a flower cannon only below 0.
            Hit(barrel, 29);
            Hit(cannon, 30);
            run.Do("wait 0.1");
            Assert.True(barrel != null && cannon != null);
            Hit(barrel, 1);
            Hit(cannon, 1);
            // 30 points break the cube in one hit, and the breakages drop loot under lootTrans.
            Hit(cube, 30);
            run.Do("wait 0.1");
            Assert.True(barrel == null && cannon == null && cube == null);
            Assert.NotEmpty(AutoGameControl.GetIns().lootTrans.GetComponentsInChildren<AutoRewardBase>());
        }

        [Fact]
        public void ShotsBreakTheBarrelTheFlowerCannonAndTheCubeAndSetOffTheExplosive()
        {
            using var run = Arcade();
            ActionCreater room = TrapRoom(run);
            GameObject barrel = Part(room, "barrel").gameObject, cannon = Part(room, "flowercannon").gameObject, cube = Part(room, "breakcube").gameObject;
            ExplosiveObj bomb = Part(room, "explosive").GetComponent<ExplosiveObj>();
            // The stick aims east to the right, west to the left.
            Stand(run, room, 6f, 5f);
            run.Do("down autoShootJoy 1620 240", "drag autoShootJoy 1720 240", "wait 2", "up autoShootJoy");
            // The two firing spots, with east and west shots of 2 s each, together reach the
            // barrel, the cannon and the cube.
            Stand(run, room, 6f, 8f);
            run.Do("down autoShootJoy 1620 240", "drag autoShootJoy 1720 240", "wait 2", "drag autoShootJoy 1520 240", "wait 2", "up autoShootJoy");
            Assert.True(barrel == null && cannon == null && cube == null);
            Assert.NotEmpty(AutoGameControl.GetIns().lootTrans.GetComponentsInChildren<AutoRewardBase>());
            // From (5, 5), firing west sets off the explosive, whose blast again takes half of max
            // Hp.
            Stand(run, room, 5f, 5f);
            int before = Life;
            run.Do("down autoShootJoy 1620 240", "drag autoShootJoy 1520 240", "wait 2", "up autoShootJoy", "wait 1.5");
            Assert.True(bomb == null);
            Assert.Equal(before - Mathf.RoundToInt(HeroNow.GetActorAttribute(AttType.Hp) * 0.5f), Life);
        }

        [Fact]
        public void ABurningFloorHurtsEachSecondMudSlowsABeltPushes()
        {
            using var run = Arcade();
            ActionCreater room = TrapRoom(run);
            // tick is 5% of max Hp, rounded; on 200 Hp that is 10.
            int full = Life, tick = Mathf.RoundToInt(HeroNow.GetActorAttribute(AttType.Hp) * 0.05f);
            // 2.1 s on the burning floor at (3, 14) costs three ticks.
            Stand(run, room, 3f, 14f, 2.1f);
            Assert.Equal(full - 3 * tick, Life);
            // Two seconds off the fire at (6, 8) cost nothing more, so the burning stops once the
            // hero leaves.
            Stand(run, room, 6f, 8f, 2f);
            Assert.Equal(full - 3 * tick, Life);
            float speed = HeroNow.GetActorAttribute(AttType.MoveSpeed);
            // Mud at (9, 14) halves move speed while the hero stands on it; at (9, 11) speed is
            // back to full.
            Stand(run, room, 9f, 14f);
            Assert.Equal(speed * 0.5f, HeroNow.GetActorAttribute(AttType.MoveSpeed), 3);
            Stand(run, room, 9f, 11f);
            Assert.Equal(speed, HeroNow.GetActorAttribute(AttType.MoveSpeed), 3);
            // One second on the belt at (6, 16) carries the hero west, to a room-local x under
            // 5.9.
            Stand(run, room, 6f, 16f, 1f);
            Assert.True(room.transform.InverseTransformPoint(HeroNow.transform.position).x < 5.9f);
        }

        [Fact]
        public void CrossingTheGateRaisesTheBridgeAndPostAndSinksTheRubble()
        {
            using var run = Arcade();
            ActionCreater room = TrapRoom(run);
            Transform planks = Part(room, "gate/bridge/planks"), post = Part(room, "gate/gatepost/post"), rubble = Part(room, "gate/rubble");
            // The post's resting place, given in room coordinates.
            Vector3 postAt = room.transform.TransformPoint(new Vector3(10f, 0f, 12f));
            Assert.False(planks.gameObject.activeSelf);
            Assert.False(post.gameObject.activeSelf);
            // Half a second at (6, 10) shows the planks and post and removes the bridge holder.
            Stand(run, room, 6f, 10f, 0.5f);
            Assert.True(planks.gameObject.activeSelf);
            Assert.True(post.gameObject.activeSelf);
            Assert.True(Part(room, "gate/bridge") == null);
            run.Do("wait 1");
            // Within a second the post reaches its spot and is detached from its parent; the
            // rubble goes a second later.
            Assert.True(Vector3.Distance(postAt, post.position) < 0.1f);
            Assert.Null(post.parent);
            Assert.True(rubble != null);
            run.Do("wait 1");
            Assert.True(rubble == null);
        }

        [Fact]
        public void TheBuffCanGivesItsSkillToTheHeroAndGoes()
        {
            using var run = Arcade();
            ActionCreater room = TrapRoom(run);
            float speed = HeroNow.GetActorAttribute(AttType.AttackSpeed);
            // Stepping onto (6, 6) takes the can, which raises attack speed by half; the bonus is
            // gone within 5 s.
            Stand(run, room, 6f, 6f);
            Assert.True(Part(room, "bufftin") == null);
            Assert.Equal(speed * 1.5f, HeroNow.GetActorAttribute(AttType.AttackSpeed), 3);
            run.Do("wait 5");
            Assert.Equal(speed, HeroNow.GetActorAttribute(AttType.AttackSpeed), 3);
        }

        [Fact]
        public void LootJumpsOutLandsAndFliesToTheHeroWhoIsPaidOnArrival()
        {
            using var run = Arcade();
            ActionCreater room = TrapRoom(run);
            // Breaking the cube drops exactly one exp pickup among its loot.
            Hit(Part(room, "breakcube").gameObject, 30);
            run.Do("wait 1.5");
            AutoRewardBase[] loot = AutoGameControl.GetIns().lootTrans.GetComponentsInChildren<AutoRewardBase>();
            AutoRewardBase exp = loot.Single(l => l.name == "exp(Clone)");
            Assert.Equal(0, Gm.GetPlayerExp());
            HeroNow.transform.position = exp.transform.position;
            run.Do("wait 0.2");
            // After 0.2 s the exp has jumped above y 1; a second later it has reached the hero and
            // paid 5 exp.
            Assert.True(exp.transform.position.y > 1f);
            run.Do("wait 1");
            Assert.True(exp == null);
            Assert.Equal(5, Gm.GetPlayerExp());
            // Loot for the run's end is only queued on arrival and paid all at once.
            LootConfig.GetIns().DropLootReward(new System.Collections.Generic.List<LootData> { new LootData { loottype = LootRewardType.Currecy, id = 2, count = 4 } },
                HeroNow.transform.position, AutoRewardBase.LootType.ToLootConfig);
            // Currency id 2 lands as a gem pickup once the 1.5 s jump is over.
            run.Do("wait 1.5");
            Transform gem = AutoGameControl.GetIns().lootTrans.Find("gem(Clone)");
            HeroNow.transform.position = gem.position;
            run.Do("wait 1.5");
            Assert.True(gem == null);
            // The gem has reached the hero, but no gems have been paid yet.
            Assert.Equal(0, Gm.GetCurrencyByType(CurrencyType.Gem));
            LootConfig.GetIns().RewardLootList();
            // A second RewardLootList pays nothing more, so the total stays at the 4 that were
            // queued.
            LootConfig.GetIns().RewardLootList();
            Assert.Equal(4, Gm.GetCurrencyByType(CurrencyType.Gem));
        }

        /// <summary>The remote setting loot_type, which has no setter but its defaults.</summary>
        private static void LootTypeSetting(string value)
        {
            // Reads FibManager's private m_defaults by reflection and overwrites the loot_type
            // entry in place; the FibManager instance must already exist.
            var defaults = (System.Collections.Generic.Dictionary<string, object>)typeof(FibManager)
                .GetField("m_defaults", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(FibManager.GetIns());
            defaults[FibManager.LootType] = value;
        }

        private static AutoReward Pickup(ItemType type, int value, Vector3 offset)
        {
            // Every kind is spawned from the coin prefab at the hero's position plus the offset,
            // and SetRewardData sets what it pays.
            AutoReward r = Object.Instantiate(Resources.Load("prefeb/loot/coin") as GameObject, HeroNow.transform.position + offset, Quaternion.identity).GetComponent<AutoReward>();
            r.SetRewardData(type, value);
            return r;
        }

        [Theory]
        [InlineData("normal", 2f)]
        [InlineData("auto", 20f)]
        [InlineData("hide", 20f)]
        public void ACoinIsTakenByTheLootTypeSetting(string lootType, float reach)
        {
            using var run = Level();
            LootTypeSetting(lootType);
            AutoReward coin = Pickup(ItemType.Gold, 7, new Vector3(6f, 0f, 0f));
            // normal reaches 2 units, auto and hide reach 20. The coin spawns 6 units away, so
            // only the wider reach pays it without the hero moving.
            Assert.Equal(reach, coin.GetComponent<SphereCollider>().radius);
            // hide swaps the coin model for its particle.
            Assert.Equal(lootType != "hide", coin.goldcoin.activeSelf);
            Assert.Equal(lootType == "hide", coin.goldparticle.activeSelf);
            run.Do("wait 1.5");
            // A reach over 6 pays all 7 gold within 1.5 s; a reach of 2 pays nothing until the
            // hero stands on the coin.
            Assert.Equal(reach > 6f ? 7 : 0, Gm.GetCurrencyByType(CurrencyType.Gold));
            HeroNow.transform.position = coin.transform.position;
            run.Do("wait 1");
            Assert.True(coin == null);
            Assert.Equal(7, Gm.GetCurrencyByType(CurrencyType.Gold));
            Assert.Contains("topboard/gold: 7", run.Do("show"));
        }

        [Fact]
        public void GemLifeAndExpPickupsPayTheirKind()
        {
            using var run = Level();
            LootTypeSetting("hide");
            // Damage of 100 plus Defence; the life pickup then adds its 40 points to what is left.
            HeroNow.BeAttack(new DamageData { damagevalue = 100 + HeroNow.GetActorAttribute(AttType.Defence) });
            int hurt = Life;
            // All three spawn on the hero and are gone within a second, each paying its own kind.
            Pickup(ItemType.Gem, 3, Vector3.zero);
            Pickup(ItemType.Life, 40, Vector3.zero);
            Pickup(ItemType.Exp, 9, Vector3.zero);
            run.Do("wait 1");
            Assert.Equal(3, Gm.GetCurrencyByType(CurrencyType.Gem));
            Assert.Equal(hurt + 40, Life);
            Assert.Equal(9, Gm.GetPlayerExp());
            Assert.Null(GameRun.Find<AutoReward>());
        }

        private static UIMiniMap MiniMap { get { return GameRun.Find<UIMiniMap>(); } }

        /// <summary>The minimap's room pictures, left to right.</summary>
        private static Image[] MapRooms { get { return MiniMap.transform.Cast<Transform>().Where(t => t.name == "roompic(Clone)").Select(t => t.GetComponent<Image>()).ToArray(); } }

        [Fact]
        public void TheMinimapShowsTheFloorsRoomsAndLightsThemAsTheHeroGoes()
        {
            using var run = Arcade(1);
            // Floor index 1 shows as F:2.
            Assert.Contains("UIMiniMap(Clone)/level: F:2", run.Do("show"));
            Image[] rooms = MapRooms;
            Assert.Equal(5, rooms.Length);
            // Alphas are rounded to two places: 0.8 for the room the hero is in, 0.2 for the next,
            // and the rest are hidden.
            Assert.Equal(new[] { 0.8f, 0.2f }, rooms.Take(2).Select(r => (float)System.Math.Round(r.color.a, 2)));
            Assert.All(rooms.Skip(2), r => Assert.False(r.gameObject.activeSelf));
            NextRoom(run);
            // Moving on dims the visited room to 0.5, lights the new room at 0.8 and the following
            // one at 0.2, and moves the index marker onto room 1.
            Assert.Equal(new[] { 0.5f, 0.8f, 0.2f }, rooms.Take(3).Select(r => (float)System.Math.Round(r.color.a, 2)));
            Assert.Equal(rooms[1].transform.localPosition, MiniMap.indexpic.transform.localPosition);
        }

        [Fact]
        public void Endless_ContinuePlaysTheSavedFloorAndEachClearedFloorLeadsToTheNext()
        {
            // Floor index 8 is the ninth floor.
            using var run = Arcade(8);
            AutoMapConfig map = AutoMapConfig.GetIns();
            Assert.Equal(GameMode.Endless, map.GameMode);
            // Endless mode gives one revive and hides the level label and the timer.
            Assert.Equal(1, map.ReviveTime);
            Assert.Equal("AutoCubeConfig_1", map.cubeConfig.name);
            Assert.False(Hud.gameLevel.gameObject.activeSelf);
            Assert.False(Hud.gametime.gameObject.activeSelf);
            // The ninth floor ends its map group with the boss.
            Assert.Equal(6, MapRooms.Length);
            // Five skips reach the boss room. One more clears the floor: saved floor 9, cube
            // config 2, a small first room, F:10 with five rooms, and nothing over play.
            for (int i = 0; i < 5; i++) NextRoom(run);
            Assert.Equal("boss_a_1(Clone)", Room.transform.GetChild(0).name);
            ActionCreater next = NextRoom(run);
            Assert.Equal(9, Gm.GetAutoLevel());
            Assert.Equal("AutoCubeConfig_2", map.cubeConfig.name);
            Assert.Equal("small_a_1(Clone)", next.transform.GetChild(0).name);
            Assert.Contains("UIMiniMap(Clone)/level: F:10", run.Do("show"));
            Assert.Equal(5, MapRooms.Length);
            Assert.Null(Hud.GetTopUI());
            Assert.Null(GameRun.Find<UIClearUI>());
            Assert.True(HeroNow.gameObject.activeInHierarchy);
        }

        [Fact]
        public void Endless_ATrialHeroPlaysTheFirstFloorsAndLeavesTheSavedFloor()
        {
            string trial = null;
            using var run = Arcade(5, () =>
            {
                // The trial hero is the second entry of the actor config.
                trial = ActorConfig.GetIns().GetActorStrIdByID(ActorConfig.GetIns().actorid[1]);
                Gm.SetTryHero(trial);
            });
            Assert.Equal(trial, HeroNow.actorID);
            // The trial plays from floor 0 although floor 5 is saved, and clearing its five rooms
            // leaves the saved floor at 5.
            Assert.Equal(0, AutoMapConfig.GetIns().autoLevel);
            Assert.Contains("UIMiniMap(Clone)/level: Hero Trial", run.Do("show"));
            for (int i = 0; i < 5; i++) NextRoom(run);
            Assert.Equal(5, Gm.GetAutoLevel());
            Assert.Equal(0, AutoMapConfig.GetIns().autoLevel);
        }

        [Fact]
        public void ASectionBoxOpensAtItsStarsAndIsGrantedOnce()
        {
            // Two levels of section 1 with all three stars: 6 of 15, enough for the first box (5) but not the second (10).
            using var run = new GameRun("archor", save: () =>
            {
                Finished();
                Gm.SetLevelStars(0, 0, 0, 7);
                Gm.SetLevelStars(0, 1, 0, 7);
            });
            run.Do("wait 1.5");
            // The first box's row starts with an empty entry, which the box does not show.
            ((JSONArray)typeof(LevelConfig).GetField("m_sectionboxjs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(LevelConfig.GetIns()))[0] = JSON.Parse("[1, 0, 0, 0, 1, 1, 500]");
            Transform npc = AutoGameControl.GetIns().headquarter.mapModuleList[1].Npclist[0].transform;
            // Standing 1.5 units along -z from module 1's first NPC lets the enter bar open its
            // page.
            HeroNow.transform.position = npc.position + new Vector3(0f, 0f, -1.5f);
            run.Do("wait 0.2", "click enterBar", "wait 0.5", "click box1", "wait 0.5");
            // Box 1 needs 10 stars, so with 6 its button shows this label, and clicking it changes
            // nothing.
            Assert.Contains("UIGetBox(Clone)/board/getBtn/text: 未解锁", run.Do("show"));
            run.Do("click getBtn", "tap UIGetBox.CloseUI", "wait 0.5", "click box0", "wait 0.5");
            // Box 0 opens at 5 stars; before it is claimed, GetSectionBoxReward(2) reads 0.
            Assert.Equal(0, Gm.GetSectionBoxReward(2));
            string shown = run.Do("show");
            Assert.Contains("UIGetBox(Clone)/board/content/item(Clone)/count: x500", shown);
            Assert.Contains("UIGetBox(Clone)/board/getBtn/text: 领取", shown);
            run.Do("click getBtn", "wait 0.2");
            // The shown reward pops up from its own item.
            Assert.Contains("UIGetBox(Clone)/board/collection/item(Clone)/count: x500", run.Do("show"));
            // The second getBtn click pays the 500 gold, sets box reward 1 to 1 and changes the
            // button's label.
            run.Do("click getBtn", "wait 1");
            Assert.Equal(500, Gm.GetCurrencyByType(CurrencyType.Gold));
            Assert.Equal(1, Gm.GetSectionBoxReward(1));
            Assert.Contains("UIGetBox(Clone)/board/getBtn/text: 已领取", run.Do("show"));
            run.Do("tap UIGetBox.CloseUI", "wait 0.5");
            UIChooseLevel page = Top<UIChooseLevel>();
            // Closing returns to the chooser, where the claimed box's button is tinted grey at
            // (0.5, 0.5, 0.5).
            Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), page.boxBtns[0].GetComponent<Image>().color);
        }
    }
}
