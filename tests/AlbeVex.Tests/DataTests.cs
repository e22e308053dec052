/*
 * Tests the game's data layer inside the GameRun harness: reward grants, the static shop, level
 * and loot tables, the save store and state kept across scenes. Persistence tests open one
 * GameRun, change and save state, then open a second GameRun on the first run's PrefsFile, so
 * values are read back as they would be after a restart. Each manager saves its own data through
 * its own Save call, so a test must call every one it changed before the second run starts. Give
 * grants a reward on the spot and returns the LootData, so a test can see how the grant was
 * resolved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace AlbeVex.Tests
{
    /// <summary>
    /// The game's data: shop, level, loot, plugin and component tables, map configs, rewards of
    /// every kind, the save store across restarts and the session state across scenes.
    /// </summary>
    public class DataTests
    {
        /// <summary>
        /// Calls GetGameManager on every access and keeps nothing in a static field, so nothing
        /// from an earlier run is held here.
        /// </summary>
        private static GameManager Gm { get { return GameManager.GetGameManager(); } }

        /// <summary>
        /// Reward can rewrite the LootData it is called on, which is why the object is returned. A
        /// second copy of a gun comes back with RlootType GunPiece, and its count field is then
        /// read by the test.
        /// </summary>
        private static LootData Give(LootRewardType type, int id, int count)
        {
            var loot = new LootData { loottype = type, id = id, count = count };
            loot.Reward();
            return loot;
        }

        [Fact]
        public void EachKindOfRewardIsGrantedAndSaved()
        {
            // The save callback sets tutorial step 14, the value the hub tests treat as a finished
            // tutorial, so the scene loads without the tutorial.
            using var first = new GameRun("archor", save: () => PlayerPrefs.SetInt("TutoriolStep", 14));
            // One second lets the hero spawn before currectHero is read.
            first.Do("wait 1");
            Hero hero = AutoGameControl.GetIns().currectHero;
            Give(LootRewardType.Currecy, (int)CurrencyType.Gold, 300);
            Give(LootRewardType.Currecy, (int)CurrencyType.Gem, 7);
            Give(LootRewardType.Compon, 2, 3);
            Give(LootRewardType.Gun, 5, 1);
            // The first copy of gun 5 unlocks it at one star with no parts.
            GunData unlocked = GunManager.GetIns().GetGunByID(5);
            Assert.Equal((false, 1, 0), (unlocked.IsLock, unlocked.gunStarsLevel, unlocked.gunPartCount));
            // The same gun given again is turned into pieces; again.count then holds how many
            // pieces it gave, and the restart check below adds it to the 4 granted next.
            LootData again = Give(LootRewardType.Gun, 5, 1);
            Assert.Equal(LootRewardType.GunPiece, again.RlootType);
            Give(LootRewardType.GunPiece, 5, 4);
            // For a Plugin reward the count field carries a PluginColor, not a quantity. Id 2
            // shows up after the restart as startLevel 2 with two types.
            Give(LootRewardType.Plugin, 2, (int)PluginColor.Red);
            // Charactor id 2 unlocks "vanguard", which is checked after the restart.
            Give(LootRewardType.Charactor, 2, 0);
            // Life is set to half first so that the heal from Buff id 1 shows as a rise.
            hero.m_lifePercent = 0.5f;
            Give(LootRewardType.Buff, 1, 100);
            Assert.True(hero.m_lifePercent > 0.5f);
            // Buff id 2 with 20 adds 20 experience to a save that had none.
            Give(LootRewardType.Buff, 2, 20);
            Assert.Equal(20, Gm.GetPlayerExp());

            // Only what the first run wrote to its prefs file comes back here.
            using var second = new GameRun(prefsFile: first.PrefsFile);
            Assert.Equal((300, 7, 3), (Gm.GetCurrencyByType(CurrencyType.Gold), Gm.GetCurrencyByType(CurrencyType.Gem), ComponManager.GetIns().GetComponByID(2).count));
            GunData gun = GunManager.GetIns().GetGunByID(5);
            // Part count is again.count from the duplicate gun plus the 4 pieces granted directly.
            Assert.Equal((false, 1, again.count + 4), (gun.IsLock, gun.gunStarsLevel, gun.gunPartCount));
            PluginData plugin = PluginManager.GetIns().GetPluginDataList().Single();
            Assert.Equal((PluginColor.Red, 2, 2), (plugin.pcolor, plugin.startLevel, plugin.typeList.Count));
            Assert.Equal((int)ActorState.UNLOCK, Gm.GetActorState("vanguard"));
        }

        [Fact]
        public void ShopVideoLotteryAttributeTables()
        {
            // No scene argument: only the tables are needed.
            using var run = new GameRun();
            DataConfig dc = DataConfig.GetIns();
            // IAP rows are grouped by IapType: two packages, two gem offers, three gold offers.
            Assert.Equal(new[] { 2, 2, 3 }, new[] { IapType.Package, IapType.Gem, IapType.Gold }.Select(t => dc.GetIapDataByType(t).Count));
            IapData starter = dc.GetIapDataByID("iap_1");
            // The starter package is a real-money Iap purchase that can be bought once, and it
            // holds two currency rewards and a gun.
            Assert.Equal(("6元", BuyType.Iap, 1), (starter.pricestr, starter.buytype, starter.maxbuycount));
            Assert.Equal(new[] { LootRewardType.Currecy, LootRewardType.Currecy, LootRewardType.Gun }, starter.lootlist.Select(l => l.loottype));
            // The gold offer's pricestr is a bare number, unlike the starter package's.
            Assert.Equal("10", dc.GetIapDataByID("gold_1").pricestr);
            // The equipment shop draws one distinct discount offer per slot from this pool every day.
            Assert.True(dc.GetDiscountList().Count >= Resources.Load<GameObject>("prefeb/ui/UIEquipShop").GetComponent<UIEquipShop>().iapitem.Length);
            // GetVideoReward is looked up by index; indices 1 and 12 give 100 and 200.
            Assert.Equal((100, 200), (dc.GetVideoReward(1), dc.GetVideoReward(12)));
            // The lottery price for the n-th draw: the first is free, then 100, 200, and it stays
            // at 500 from the fourth draw on.
            Assert.Equal(new[] { 0, 100, 200, 500, 500 }, Enumerable.Range(0, 5).Select(n => dc.GetLotteryPrice(1, n)));
            // Every AttType must have a display name, so a new enum value without a table row
            // fails here.
            foreach (AttType t in Enum.GetValues(typeof(AttType)))
            {
                Assert.NotEqual(string.Empty, dc.GetAttributeDes(t, 0.25f).namestr);
            }
            // A fraction type is shown as a percent: 0.25 becomes "25%".
            Assert.Equal(("Crit Chance", "25%"), (dc.GetAttributeDes(AttType.Crit, 0.25f).namestr, dc.GetAttributeDes(AttType.Crit, 0.25f).valuestr));
            // A flat type is cut down, not rounded: 120.7 shows "120".
            Assert.Equal("120", dc.GetAttributeDes(AttType.Hp, 120.7f).valuestr);
            Assert.Equal(3, dc.GetCodeDataByIndex(1).codelootlist.Count);
        }

        [Fact]
        public void EveryLevelOfTheSelectHasItsRowTargetsAndBoxes()
        {
            using var run = new GameRun();
            LevelConfig lc = LevelConfig.GetIns();
            // Walks every difficulty, section and level; note that GetLevelData takes section,
            // level, difficulty in that order.
            for (int d = 0; d < lc.difficultCount; d++)
            {
                for (int s = 0; s < lc.sectionCount; s++)
                {
                    for (int l = 0; l < lc.levelInSectionCount; l++)
                    {
                        LevelData ld = lc.GetLevelData(s, l, d);
                        // Each row carries its own difficulty and section, and every level
                        // currently loads the scene "Level_0".
                        Assert.Equal((d, s, "Level_0"), (ld.difficult, ld.section, ld.scname));
                        Assert.Equal(new[] { LevelTarget.ClearLevel, LevelTarget.ClearTime, LevelTarget.HeroLife }, ld.targetlist);
                        // Reward target indices count from one, so each must point at one of the
                        // three targets.
                        Assert.All(ld.rewardtargetindexlist, i => Assert.InRange(i, 1, 3));
                    }
                    // Each section has three distinct boxes per difficulty.
                    List<int> boxes = lc.GetSectionBoxList(s, d);
                    Assert.Equal(3, boxes.Distinct().Count());
                    Assert.All(boxes, b => Assert.All(lc.GetSectionBoxData(b).rewardlist, r => Assert.NotEqual(0, r.id)));
                }
            }
            // Target index 1 is the time target; its text takes its seconds from the row of
            // section 2, level 1 on difficulty 0.
            Assert.Equal("Clear the level within 130 seconds", lc.GetLevelData(2, 1, 0).GetTargetText(1));
            Assert.Equal("Finish with more than 70% life", lc.GetLevelData(2, 1, 1).GetTargetText(2));
            // Box ids for section 3 on difficulty 1; 132 is reused by the save test below.
            Assert.Equal(new[] { 131, 132, 133 }, lc.GetSectionBoxList(3, 1));
            // An unknown box id gives null rather than throwing.
            Assert.Null(lc.GetSectionBoxData(999));
        }

        [Fact]
        public void PackagePricesDrawsAndLootModels()
        {
            using var run = new GameRun();
            LootConfig lc = LootConfig.GetIns();
            // Pack 2 is priced in gems: 100 for one draw, 900 for ten.
            Assert.Equal((CurrencyType.Gem, 100, 900), (lc.GetPackagePriceType(2), lc.GetPackagePrice(2), lc.GetPackagePrice10(2)));
            // An unknown pack id falls back to gold at price zero.
            Assert.Equal((CurrencyType.Gold, 0, 0), (lc.GetPackagePriceType(9), lc.GetPackagePrice(9), lc.GetPackagePrice10(9)));
            for (int id = 0; id <= 3; id++)
            {
                Assert.NotNull(lc.GetPackageLoot(id, 1));
            }
            // Every tenth draw uses the second weight column: a gun from a weapon pack, a 3-star plugin from the plugin pack.
            Assert.Equal((LootRewardType.Gun, 1), (lc.GetPackageLoot(1, 10).loottype, lc.GetPackageLoot(1, 10).count));
            // Draw 20 is also a tenth draw, so it takes the second column; count holds
            // PluginColor.All and id is the star level, 3.
            LootData plugin = lc.GetPackageLoot(3, 20);
            Assert.Equal((LootRewardType.Plugin, 3, (int)PluginColor.All), (plugin.loottype, plugin.id, plugin.count));
            // Only lottery 1 has rewards; lottery 2 gives null.
            Assert.NotNull(lc.GetLotteryReward(1, 0));
            Assert.Null(lc.GetLotteryReward(2, 0));
            // Every currency and buff pickup prefab needs an icon and a trigger collider so that
            // it can be picked up by walking over it.
            foreach (GameObject obj in lc.currecyobjs.Concat(lc.buffobjs))
            {
                Assert.NotNull(obj.GetComponent<AutoRewardBase>().icon);
                Assert.True(obj.GetComponent<SphereCollider>().isTrigger);
            }
        }

        [Fact]
        public void PluginsAndComponentsAreShownEquippedAndComeBackAfterARestart()
        {
            using var first = new GameRun();
            // Blue rolled at level 3 gives three types, each drawn from that color's types.
            PluginData rolled = PluginManager.GetIns().GetRandomPlugin(PluginColor.Blue, 3);
            // Blue (4) rolls the types of the blue bit: 5 and 6.
            Assert.Equal(3, rolled.typeList.Count);
            Assert.All(rolled.typeList, t => Assert.InRange(t, 5, 6));
            PluginManager.GetIns().AddPlugin(rolled);
            GunData gun = GunManager.GetIns().GetGunByID(GunManager.GetIns().defaultunlcokgun);
            // Fitting it into slot 1 is enough for the gun to report exactly the plugin's
            // attribute when GetGunAttribute is called with false.
            gun.SetPlugin1(rolled.pluginID);
            Assert.Equal(rolled.GetAttribute(), gun.GetGunAttribute(false));
            // Gun, plugin and component data each have their own save call, and each must run
            // before the restart.
            GunManager.GetIns().SaveGunData();
            PluginManager.GetIns().SavePluginInfor();
            ComponManager.GetIns().AddCompon(3, 4);
            ComponManager.GetIns().SaveComponInfor();
            // A 400 by 100 frame to draw the icon in; the icon builds a board as the frame's first
            // child.
            var frame = new GameObject("frame").AddComponent<RectTransform>();
            frame.sizeDelta = new Vector2(400f, 100f);
            PluginManager.GetIns().CreatPluginIcon(rolled, frame);
            Transform board = frame.GetChild(0);
            // The board has five type slots, and each rolled type fills one, so exactly three hold
            // a child.
            Assert.Equal(3, Enumerable.Range(0, 5).Count(i => board.GetChild(i).childCount == 1));
            Assert.Equal("Blue Plugin", rolled.PluginName);
            // Type 1 is Attack, and at level 3 it reads +15.
            Assert.Equal("Attack +15", PluginManager.GetIns().GetPluginType(1).GetTypeDes(3));
            Assert.NotNull(rolled.Obj.GetComponent<AutoRewardBase>());

            using var second = new GameRun(prefsFile: first.PrefsFile);
            PluginData back = PluginManager.GetIns().GetPluginByID(rolled.pluginID);
            Assert.Equal((PluginColor.Blue, 3), (back.pcolor, back.startLevel));
            Assert.Equal(rolled.typeList, back.typeList);
            // The link is saved on both sides: the plugin knows its gun, and the gun's plugin1
            // knows the plugin.
            Assert.Equal(gun.gunid, back.equipGunID);
            Assert.Equal(rolled.pluginID, GunManager.GetIns().GetGunByID(gun.gunid).plugin1);
            Assert.Empty(PluginManager.GetIns().GetUnequipPluginList());
            // The plugin id counter is saved too, so the next roll continues after the restored id
            // instead of reusing it.
            Assert.Equal(rolled.pluginID + 1, PluginManager.GetIns().GetRandomPlugin(PluginColor.Red, 1).pluginID);
            ComponData parts = ComponManager.GetIns().GetComponByID(3);
            // Name is a number here, not text.
            Assert.Equal((4, 2505), (parts.count, parts.Name));
            Assert.NotNull(parts.Icon);
            // Using more than is owned fails; using exactly all 4 succeeds and removes the entry,
            // so the list is then empty.
            Assert.False(ComponManager.GetIns().UseCompon(3, 5));
            Assert.True(ComponManager.GetIns().UseCompon(3, 4));
            Assert.Empty(ComponManager.GetIns().GetComponDataList());
        }

        [Fact]
        public void UnreadablePluginAndComponentSavesLoadEmptyAndAreRewritten()
        {
            // Both save strings are written as values that cannot be read as saves.
            using var run = new GameRun(save: () =>
            {
                PlayerPrefs.SetString("PluginDataList", "not a save");
                PlayerPrefs.SetString("ComponDataList", "%%%");
            });
            // Loading such a save must give an empty list, not throw, so the game still starts.
            Assert.Empty(PluginManager.GetIns().GetPluginDataList());
            Assert.Empty(ComponManager.GetIns().GetComponDataList());
            ComponManager.GetIns().AddCompon(4, 2);
            ComponManager.GetIns().SaveComponInfor();
            // The component save is a base64 JSON array of objects with componID and count, which
            // is read back here without the manager.
            JSONNode saved = JSONNode.LoadFromBase64(Gm.GetComponDataList());
            Assert.Equal((1, 4, 2), (saved.Count, saved[0]["componID"].AsInt, saved[0]["count"].AsInt));
        }

        [Fact]
        public void ChallengeGroupsStepEveryRoundAndWrap()
        {
            using var run = new GameRun();
            AutoMapConfig map = AutoMapConfig.GetIns();
            // The group advances on every reset: from a fresh save it becomes 2, monster level
            // follows the level argument, and the scene is named after the group.
            map.ResetGame(GameMode.Challenge, 0, 25, 0);
            Assert.Equal((2, 25), (map.GetGroup(), map.MonsterLevel));
            Assert.Equal("Challenge_2", map.currectRoomConfig.sceneName);
            // No level-3 layout: the lookup falls back to small_a_1.
            Assert.NotNull(map.GetRoomObj(new RoomInfor { roomtype = RoomType.Little, index = 0, lv = 3 }).GetComponent<MapModule>());
            // With 4 stored as the group, the next reset wraps it to 0, which gives five monsters
            // and monster level 15 from arguments 10 and 1.
            PlayerPrefs.SetInt("ChallengeModeGroup", 4);
            map.ResetGame(GameMode.Challenge, 0, 10, 1);
            Assert.Equal((0, 15), (map.GetGroup(), map.MonsterLevel));
            Assert.Equal(5, map.MonsterList.Count);
        }

        [Fact]
        public void EveryValueAndSaveBlobComesBackAfterARestart()
        {
            using var first = new GameRun();
            Gm.SetCurrencyByType(CurrencyType.Gold, 1234);
            // Adding to a fresh save's zero gives 56, the same as setting it.
            Gm.AddCurrencyByType(CurrencyType.Gem, 56);
            Gm.SetTutoriolStep(14);
            Gm.SetPlayerLevel(3);
            Gm.SetPlayerExp(77);
            // Cleared section and stars are kept per difficulty; difficulty 0 stays 0, as checked
            // after the restart.
            Gm.SetClearSection(2, 1);
            Gm.SetClearLevel(2, 4, 1);
            Gm.SetLevelStars(2, 3, 1, 5);
            Gm.SetFirstClearLevel(2, 3, 1, 1);
            Gm.SetSectionBoxReward(132, 1);
            Gm.SetAttributeLevel(0, 2);
            Gm.SetPossiveSkillState(7, 1);
            Gm.SetAutoLevel(12);
            // Both timers reset to now, so after the restart their dates equal today.
            Gm.ResetTimeByType(TimeType.GunShop);
            Gm.ResetShopRefreshTime();
            Gm.SetShopIsBuy("iap_1", 1);
            Gm.SetBuyPackageCount(3, 11);
            // Only the gem index is reset; after the restart it reads 1 while the gold index stays
            // 0.
            Gm.ResetShopGunIndex(CurrencyType.Gem);
            Gm.ResetVideoGunIndex();
            Gm.SetVideoGunPros(2);
            // The discount list is stored as a base64 JSON array of offer ids.
            var offers = new JSONArray();
            offers.Add("gold_2");
            Gm.SetIapDiscountList(offers.SaveToBase64());
            Gm.SetActorState("engineer", (int)ActorState.UNLOCK);
            Gm.SetCurrectHero("engineer");
            GunManager.GetIns().UnlockGun(3, 2);
            GunManager.GetIns().SaveGunData();
            // One saved plugin moves the plugin id counter to 1, as checked after the restart.
            PluginManager.GetIns().AddPlugin(PluginManager.GetIns().GetRandomPlugin(PluginColor.Green, 2));
            PluginManager.GetIns().SavePluginInfor();
            ComponManager.GetIns().AddCompon(1, 9);
            ComponManager.GetIns().SaveComponInfor();

            using var second = new GameRun(prefsFile: first.PrefsFile);
            Assert.Equal((1234, 56, 14, 3, 77), (Gm.GetCurrencyByType(CurrencyType.Gold), Gm.GetCurrencyByType(CurrencyType.Gem),
                Gm.GetTutoriolStep(), Gm.GetPlayerLevel(), Gm.GetPlayerExp()));
            Assert.Equal((2, 4, 5, 1, 1), (Gm.GetClearSection(1), Gm.GetClearLevel(2, 1), Gm.GetLevelStars(2, 3, 1),
                Gm.GetFirstClearLevel(2, 3, 1), Gm.GetSectionBoxReward(132)));
            Assert.Equal((0, 0), (Gm.GetClearSection(0), Gm.GetLevelStars(2, 3, 0)));
            Assert.Equal((2, 1, 12), (Gm.GetAttributeLevel(0), Gm.GetPossiveSkillState(7), Gm.GetAutoLevel()));
            Assert.Equal((DateTime.Now.Date, DateTime.Now.Date), (Gm.GetTimeByType(TimeType.GunShop).Date, Gm.GetShopRefreshTime().Date));
            // A timer that was never reset reads as more than a year ago.
            Assert.True(Gm.GetTimeByType(TimeType.WatchVIDEO) < DateTime.Now.AddYears(-1));
            Assert.Equal((1, 11, 1, 0, 1, 2), (Gm.GetShopIsBuy("iap_1"), Gm.GetBuyPackageCount(3), Gm.GetGoldShopGunIndex(CurrencyType.Gem),
                Gm.GetGoldShopGunIndex(CurrencyType.Gold), Gm.GetVideoGunIndex(), Gm.GetVideoGunPros()));
            Assert.Equal(("engineer", 1, 0), (Gm.GetCurrectHeroID(), Gm.GetActorState("engineer"), Gm.GetActorState("vanguard")));
            Assert.Equal((false, 2), (GunManager.GetIns().GetGunByID(3).IsLock, GunManager.GetIns().GetGunByID(3).gunStarsLevel));
            // ToString of a JSON string node keeps the quotes.
            Assert.Equal("\"gold_2\"", JSONArray.LoadFromBase64(Gm.GetIapDiscountList())[0].ToString());
            Assert.Equal(PluginColor.Green, PluginManager.GetIns().GetPluginDataList().Single().pcolor);
            Assert.Equal(1, Gm.GetPluginID());
            Assert.Equal(9, ComponManager.GetIns().GetComponByID(1).count);
        }

        [Fact]
        public void MapAndTimeStateSurviveASceneLoad()
        {
            using var run = new GameRun();
            AutoMapConfig map = AutoMapConfig.GetIns();
            // Section 7, level 3 on difficulty 1 gives group 2 and monster level 43, and both must
            // outlive the scene load.
            map.ResetGame(GameMode.Level, 7, 3, 1);
            map.HeadPosIndex = 4;
            map.ReviveTime = 0;
            // The time scale is set before the load to show that the scene change does not reset
            // it.
            TimeManager.GetIns().SetBaseTime(0.5f);
            Gm.gotoNextScene("StartScene");
            run.Do("wait 0.1");
            // The very same AutoMapConfig object is returned after the load, not a new one.
            Assert.Same(map, AutoMapConfig.GetIns());
            Assert.Equal((GameMode.Level, 7, 3, 1, 2), (map.GameMode, map.GameSection, map.GameLevel, map.GameDifficulty, map.GetGroup()));
            Assert.Equal((43, 4, 0), (map.MonsterLevel, map.HeadPosIndex, map.ReviveTime));
            Assert.Equal(0.5f, Time.timeScale);
        }
    }
}
