/*
 * xUnit checks that drive the game's hub pages through a GameRun. Each check builds a save with
 * Hub, opens a page by walking the hero to an NPC or tapping a UI method, then clicks objects by
 * name and asserts on currencies, manager state and page fields. The helpers read the game's
 * singletons (GameManager, AutoGameControl, GunManager, ComponManager, PluginManager) on every
 * call, so an assert made after a click sees what that click changed. The "wait" commands give
 * pages and animations time to open or finish. Many asserts depend on those pauses, so shortening
 * one can make a later Top<T>() return null.
 */
using System;
using System.Linq;
using AlbeVexPlayer;
using OnePF;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AlbeVex.Tests
{
    /// <summary>
    /// The hub's pages: the currency shop and store, the equipment shop and its reveal, the gun shop,
    /// watch TV, the lottery, equipment, gun board and upgrades, plugins, the
    /// character sheet, heroes and talents.
    /// </summary>
    public class PagesTests
    {
        /// <summary>
        /// Resolved on every access rather than cached, so each use sees whatever instance the
        /// manager getter returns at that moment.
        /// </summary>
        private static GameManager Gm { get { return GameManager.GetGameManager(); } }
        /// <summary>
        /// Read through AutoGameControl each time, like the hero below, so code running after a
        /// hero swap sees the new hero.
        /// </summary>
        private static UIGamePlay Hud { get { return AutoGameControl.GetIns().uigame; } }
        private static Hero HeroNow { get { return AutoGameControl.GetIns().currectHero; } }
        /// <summary>
        /// Read live from the manager, so a value read after a click already reflects what the
        /// click spent or gave.
        /// </summary>
        private static int Gold { get { return Gm.GetCurrencyByType(CurrencyType.Gold); } }
        private static int Gems { get { return Gm.GetCurrencyByType(CurrencyType.Gem); } }
        /// <summary>
        /// Returns the live GunData held by GunManager, so its fields show later upgrades without a
        /// reload.
        /// </summary>
        private static GunData Gun(int id) { return GunManager.GetIns().GetGunByID(id); }

        /// <summary>The hub from a save whose tutorial is done, with that much gold and gems.</summary>
        private static GameRun Hub(int gold = 0, int gems = 0, Action save = null)
        {
            // The save delegate sets the tutorial step and both currencies first and calls the
            // caller's action last, so a caller can overwrite anything set here.
            var run = new GameRun("archor", save: () =>
            {
                PlayerPrefs.SetInt("TutoriolStep", 14);
                Gm.SetCurrencyByType(CurrencyType.Gold, gold);
                Gm.SetCurrencyByType(CurrencyType.Gem, gems);
                save?.Invoke();
            });
            // The 2.5 s pause gives the hub time to come up before any NPC lookup or click relies
            // on its objects.
            run.Do("wait 2.5");
            return run;
        }

        private static T Top<T>() where T : Component
        {
            // GetTopUI returns null when no page is open, and Top then returns null as well.
            GameObject top = Hud.GetTopUI();
            // The result is also null when the page on top lacks a T, so a non-null result shows
            // both that a page is open and that it is the expected kind.
            return top != null ? top.GetComponent<T>() : null;
        }

        /// <summary>Walks up to that NPC (the first by default) of that hub section and opens its page.</summary>
        private static T Npc<T>(GameRun run, int module, int index = 0) where T : Component
        {
            // The module picks a section of headquarter.mapModuleList and the index picks an NPC
            // in its Npclist. For example, Npc<UIGunShop>(run, 2, 1) is the second NPC of section
            // 2, whose first NPC opens the equipment shop.
            Transform npc = AutoGameControl.GetIns().headquarter.mapModuleList[module].Npclist[index].transform;
            // The hero is placed half a unit from the NPC along x. The 0.2 s wait comes before the
            // enterBar click, which is what opens the page.
            HeroNow.transform.position = npc.position + new Vector3(0.5f, 0f, 0f);
            run.Do("wait 0.2", "click enterBar", "wait 0.5");
            // Returns null if the NPC opened a page of another kind.
            return Top<T>();
        }

        /// <summary>A click on that very object (several share a name), then time for the page it opens.</summary>
        private static void Click(GameRun run, Component c)
        {
            // Commands.Click takes the object itself, so the click reaches this tile even when
            // several tiles share its name.
            Commands.Click(c.gameObject);
            run.Do("wait 0.5");
        }

        private static UIGunItem[] GunTiles(UIEquip equip)
        {
            // Only the first equipment page holds gun tiles, and their child order is the display
            // order that TheEquipmentPagesListGunsPluginsAndParts asserts.
            return equip.equippage[0].GetComponentsInChildren<UIGunItem>();
        }

        /// <summary>The equipment page, then the board of that gun from its tile.</summary>
        private static UIGunBoard Board(GameRun run, int gunid)
        {
            UIEquip equip = Npc<UIEquip>(run, 3);
            // The short wait lets the list fill its tiles before they are searched.
            run.Do("wait 0.1");
            // First throws when no tile carries that gun id.
            Click(run, GunTiles(equip).First(t => t.m_gundata.gunid == gunid));
            return Top<UIGunBoard>();
        }

        private static void Unlock(int gunid)
        {
            // Each helper saves right after changing its manager, so the change is stored as well
            // as held in memory. This matters where a check reloads with GunManager.Init.
            Gun(gunid).UnlockGun(1, 0, 0);
            GunManager.GetIns().SaveGunData();
        }

        private static void Parts(int gunid, int count)
        {
            GunManager.GetIns().AddGunPartPiese(gunid, count);
            GunManager.GetIns().SaveGunData();
        }

        private static void Compons(params int[] idCount)
        {
            // Arguments come in id/count pairs: Compons(1, 2, 3, 1) adds 2 of part 1 and 1 of part
            // 3. An odd number of arguments reads one past the end and throws.
            for (int i = 0; i < idCount.Length; i += 2) ComponManager.GetIns().AddCompon(idCount[i], idCount[i + 1]);
            ComponManager.GetIns().SaveComponInfor();
        }

        private static int Compon(int id) { return ComponManager.GetIns().GetComponByID(id).count; }

        private static PluginData Plugin(PluginColor color, int stars)
        {
            // A random plugin of that colour and star count is added and returned, so callers can
            // later match its pluginID.
            PluginData pd = PluginManager.GetIns().GetRandomPlugin(color, stars);
            PluginManager.GetIns().AddPlugin(pd);
            PluginManager.GetIns().SavePluginInfor();
            return pd;
        }

        private static int GunInHand()
        {
            // The last child of the right hand is taken as the held gun. With an empty hand the
            // index is -1 and GetChild throws.
            return HeroNow.m_rightHand.GetChild(HeroNow.m_rightHand.childCount - 1).GetComponent<GunAttribute>().GunData.gunid;
        }

        /// <summary>What the packages can give: parts of every kind, gun pieces and unlocked stars.</summary>
        private static int Stock()
        {
            // Every part count, plus each gun's pieces and stars, is summed into one number. A
            // package's random contents raise it by an unknown amount, so callers only compare
            // before and after.
            return ComponManager.GetIns().GetComponDataList().Sum(c => c.count)
                + GunManager.GetIns().GetGunList().Sum(g => g.gunPartCount + g.gunStarsLevel);
        }

        [Fact]
        public void TheCurrencyShopShowsItsGiftGemAndGoldTabs()
        {
            using var run = Hub();
            // The argument picks the page. Here 3 lands on the gift tab, 1 later lands on
            // recharge, and 0 and 2 are used by the next checks.
            run.Do("tap UIGamePlay.ShowGemShop 3", "wait 0.5");
            UIShop shop = Top<UIShop>();
            // Past the three tabs, the gift tab while a gift can still be bought.
            Assert.Equal((true, false, false), (shop.giftPage.activeSelf, shop.rechargePage.activeSelf, shop.goldPage.activeSelf));
            // The counts are two gift offers, two recharge offers and three gold offers.
            Assert.Equal((2, 2, 3), (shop.giftItemList.Count, shop.rechargeItemList.Count, shop.goldItemList.Count));
            // "show" returns a text dump of the visible objects as path: text, and the asserts
            // match substrings of it.
            string shown = run.Do("show");
            Assert.Contains("giftTemplate(Clone)/giftName: Starter Pack", shown);
            Assert.Contains("giftTemplate(Clone)/price: 6元", shown);
            // The gold offers are not in the dump because their page is inactive while the gift
            // tab shows.
            Assert.DoesNotContain("goldTemplate(Clone)", shown);
            run.Do("click rechargeBtn");
            Assert.Equal((false, true, false), (shop.giftPage.activeSelf, shop.rechargePage.activeSelf, shop.goldPage.activeSelf));
            run.Do("click goldBtn");
            Assert.Equal((false, false, true), (shop.giftPage.activeSelf, shop.rechargePage.activeSelf, shop.goldPage.activeSelf));
            Assert.Contains("goldTemplate(Clone)/describeInfoText: 12000 gold", run.Do("show"));
            // Cancel closes the shop, and with nothing under it no page is left on top.
            run.Do("key Cancel", "wait 0.5");
            Assert.Null(Hud.GetTopUI());
            run.Do("tap UIGamePlay.ShowGemShop 1", "wait 0.5");
            Assert.True(Top<UIShop>().rechargePage.activeSelf);
        }

        [Fact]
        public void ABoughtSingleBuyPackIsSoldOutAndMovesLast()
        {
            // Marks iap_1 as bought once before the hub loads, which is what makes the starter
            // pack sold out.
            using var run = Hub(save: () => Gm.SetShopIsBuy("iap_1", 1));
            run.Do("tap UIGamePlay.ShowGemShop 0", "wait 0.5");
            UIShop shop = Top<UIShop>();
            UIGiftItem starter = shop.giftItemList[0];
            Assert.False(starter.buyBtn.interactable);
            Assert.Equal("Sold Out", starter.buyText.text);
            // The sold-out item is now the content's last child.
            Assert.Same(starter.transform, shop.content.transform.GetChild(shop.content.transform.childCount - 1));
            // The unlimited pack keeps the gift tab first.
            Assert.True(shop.GiftCanBuy());
        }

        [Fact]
        public void AnOfferIsBoughtWithGemsOrPaidForThroughTheStore()
        {
            // 150 gems is enough for one 100-gem offer but not a second.
            using var run = Hub(gems: 150);
            run.Do("tap UIGamePlay.ShowGemShop 2", "wait 0.5");
            UIShop shop = Top<UIShop>();
            // The last gold offer: 12000 gold for 100 gems, then the reward panel shows what came.
            run.Do("click goldTemplate(Clone)/buyBtn", "wait 2");
            // 150 − 100 leaves 50 gems, and gold_3 is recorded as bought once.
            Assert.Equal((50, 12000, 1), (Gems, Gold, Gm.GetShopIsBuy("gold_3")));
            Assert.Contains("rewardshowpage/content/collectTemplate(Clone)/count: x12000", run.Do("show"));
            run.Do("click rewardclosebtn");
            Assert.DoesNotContain("rewardshowpage", run.Do("show"));
            // Short of gems: nothing is spent and the shop turns to the gift tab.
            run.Do("click goldTemplate(Clone)/buyBtn", "wait 0.5");
            // The 50 gems left cannot pay 100, so the totals and the bought count are unchanged.
            Assert.Equal((50, 12000, 1), (Gems, Gold, Gm.GetShopIsBuy("gold_3")));
            Assert.True(shop.giftPage.activeSelf);
            // Real money goes through the store, which answers unpaid: nothing is given.
            run.Do("click rechargeBtn", "click rechargeTemplate(Clone)/buyBtn", "wait 1");
            Assert.Equal((50, 0), (Gems, Gm.GetShopIsBuy("gem_2")));
            // The paid result is switched back off in finally, so a failing click cannot leave
            // later checks with a paying store.
            OpenIAB.SetTestPurchaseResult(true);
            try
            {
                run.Do("click rechargeTemplate(Clone)/buyBtn", "wait 1");
            }
            finally
            {
                OpenIAB.SetTestPurchaseResult(false);
            }
            // 50 + 330 = 380 gems, and gem_2 is counted as bought once.
            Assert.Equal((380, 1), (Gems, Gm.GetShopIsBuy("gem_2")));
        }

        [Fact]
        public void EquipmentPackagesSellOneOrTenAndTheVideoItemGivesOne()
        {
            // 10000 gold pays exactly one single package and then one ten-pack.
            using var run = Hub(gold: 10000);
            UIEquipShop shop = Npc<UIEquipShop>(run, 2);
            Assert.Contains("goldpack/onebtn/onept: 1000", run.Do("show"));
            int stock = Stock();
            run.Do("click goldpack/onebtn", "wait 3.5");
            // 10000 − 1000 = 9000 gold, and package row 1 has been bought once.
            Assert.Equal((9000, 1), (Gold, Gm.GetBuyPackageCount(1)));
            UIPackageShow reveal = Top<UIPackageShow>();
            Assert.Equal(1, reveal.oneboard.childCount);
            Assert.True(Stock() > stock);
            run.Do("click closebtn", "wait 0.5");
            // Closing the reveal returns to the equipment shop rather than the hub.
            Assert.Same(shop.gameObject, Hud.GetTopUI());
            // Ten at once: every tenth package is a gun.
            run.Do("click goldpack/tenbtn", "wait 8");
            // The ten-pack takes the remaining 9000 gold, and the row count goes from 1 to 11.
            Assert.Equal((0, 11), (Gold, Gm.GetBuyPackageCount(1)));
            reveal = Top<UIPackageShow>();
            Assert.Equal(10, reveal.tenboard1.childCount + reveal.tenboard2.childCount);
            // The guns land on the second board, so a non-empty tenboard2 shows the gun was
            // included.
            Assert.True(reveal.tenboard2.childCount > 0);
            run.Do("key Cancel", "wait 0.5");
            // Short of gems: the gem package opens the currency shop instead.
            run.Do("click gempack/onebtn", "wait 0.5");
            Assert.NotNull(Top<UIShop>());
            // The gem package's row 2 count stays at 0, and no gems were there to spend.
            Assert.Equal((0, 0), (Gems, Gm.GetBuyPackageCount(2)));
            run.Do("key Cancel", "wait 0.5");
            // The video item is hidden; its handler rolls one of every row without a price.
            Assert.False(shop.vedioitem.gameObject.activeSelf);
            // The item is switched on by hand so the tapped handler can run on it.
            shop.vedioitem.gameObject.SetActive(true);
            run.Do("tap UIPackageItem.VedioBuyClick", "wait 3.5");
            // Gold stays at 0 while row 4 counts one purchase.
            Assert.Equal((0, 1), (Gold, Gm.GetBuyPackageCount(4)));
            Assert.Equal(1, Top<UIPackageShow>().oneboard.childCount);
        }

        [Fact]
        public void TheDailyOffersStayForTheDayAndPayTheirBonus()
        {
            using var run = Hub(gems: 15, save: () =>
            {
                // Resetting the gun-shop time and storing gold_1 and gem_1 as base64 JSON fixes
                // today's offers to these two instead of a random draw.
                Gm.ResetTimeByType(TimeType.GunShop);
                var offers = new JSONArray();
                offers.Add("gold_1");
                offers.Add("gem_1");
                Gm.SetIapDiscountList(offers.SaveToBase64());
            });
            UIEquipShop shop = Npc<UIEquipShop>(run, 2);
            string shown = run.Do("show");
            Assert.Contains("offer0/nametext: Bag of Gold", shown);
            Assert.Contains("offer0/discounttext: +20%", shown);
            Assert.Contains("offer1/buybtn/pricetext: 6元", shown);
            // The countdown runs to midnight.
            TimeSpan left = DateTime.Today.AddDays(1) - DateTime.Now;
            // The page's countdown text is parsed as a TimeSpan and allowed 5 seconds either way
            // of the time left until midnight.
            Assert.InRange(TimeSpan.Parse(shop.resettimetext.text).TotalSeconds, left.TotalSeconds - 5, left.TotalSeconds + 5);
            // Gems pay the offer: 1000 gold with its 20% bonus.
            run.Do("click offer0/buybtn");
            // 15 − 10 leaves 5 gems, and 1000 gold with 20% added gives 1200.
            Assert.Equal((5, 1200, 1), (Gems, Gold, Gm.GetShopIsBuy("gold_1")));
            run.Do("click offer0/buybtn");
            // A second click changes neither currency and brings up the currency shop instead.
            Assert.Equal((5, 1200), (Gems, Gold));
            Assert.NotNull(Top<UIShop>());
            run.Do("key Cancel", "wait 0.5");
            // A money offer is refused by the store.
            run.Do("click offer1/buybtn");
            // The unpaid store result leaves gems at 5 and gem_1 unbought.
            Assert.Equal((5, 0), (Gems, Gm.GetShopIsBuy("gem_1")));
            // Paid, it gives its 60 gems with their 50% bonus.
            OpenIAB.SetTestPurchaseResult(true);
            try
            {
                run.Do("click offer1/buybtn", "wait 1");
            }
            finally
            {
                OpenIAB.SetTestPurchaseResult(false);
            }
            // 5 + 60 × 1.5 = 95 gems.
            Assert.Equal((95, 1), (Gems, Gm.GetShopIsBuy("gem_1")));
            // On another day two new offers are drawn from the discount rows and kept.
            run.Do("key Cancel", "wait 0.5");
            // Storing yesterday's ticks in Time_GunShop makes today's offers stale, so reopening
            // the page draws new ones.
            PlayerPrefs.SetString("Time_GunShop", DateTime.Now.AddDays(-1).Ticks.ToString());
            Npc<UIEquipShop>(run, 2);
            JSONArray drawn = JSONArray.LoadFromBase64(Gm.GetIapDiscountList()) as JSONArray;
            // The stored array is read back to plain strings for the checks that follow.
            string[] ids = Enumerable.Range(0, drawn.Count).Select(i => drawn[i].Value).ToArray();
            Assert.Equal(2, ids.Distinct().Count());
            Assert.All(ids, id => Assert.Contains(id, new[] { "gem_1", "gold_1", "gold_2", "gold_3" }));
            // The draw also stores today's date as the new gun-shop time.
            Assert.Equal(DateTime.Today, Gm.GetTimeByType(TimeType.GunShop).Date);
        }

        [Fact]
        public void ThePackageRevealOpensTheBoxThenShowsTheCards()
        {
            // 1000 gold pays for exactly one single package.
            using var run = Hub(gold: 1000);
            Npc<UIEquipShop>(run, 2);
            run.Do("click goldpack/onebtn", "wait 0.1");
            UIPackageShow reveal = Top<UIPackageShow>();
            // While the reveal plays, the close button stays hidden, so the reveal cannot be
            // skipped.
            Assert.False(reveal.closebtn.gameObject.activeSelf);
            // By 0.7 s after the click the box is playing its open state with its sound enabled.
            run.Do("wait 0.6");
            Transform box = reveal.boxanchor.GetChild(0);
            Assert.True(box.GetComponent<UIPlaySoundMusic>().enabled);
            Assert.True(box.GetChild(0).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("open"));
            // The box sits on the UI_hero layer.
            Assert.Equal(LayerMask.NameToLayer("UI_hero"), box.gameObject.layer);
            Assert.False(reveal.oneboard.gameObject.activeSelf);
            // After the box, the model pops out; then the card board and the close button.
            run.Do("wait 2.1");
            // After 2.8 s, some child of boxanchor sits at (0, 0.7, 0), which is the model that
            // came out.
            Assert.Contains(reveal.boxanchor.Cast<Transform>(), t => t.localPosition == new Vector3(0f, 0.7f, 0f));
            run.Do("wait 0.6");
            Assert.True(reveal.oneboard.gameObject.activeSelf);
            Assert.True(reveal.closebtn.gameObject.activeSelf);
            // The tutorial's equip button is the reveal's close button.
            Assert.Same(reveal.closebtn, reveal.GetTutorialEquepButton());
            run.Do("click closebtn", "wait 0.5");
            Assert.NotNull(Top<UIEquipShop>());
        }

        [Fact]
        public void TheGunShopRefreshesItsStandsAndSellsForGoldOrGems()
        {
            // Resetting the refresh time makes the refresh cost gems at first. 150 gold covers one
            // 100-gold buy, and 15 gems cover one 10-gem refresh.
            using var run = Hub(gold: 150, gems: 15, save: () => Gm.ResetShopRefreshTime());
            UIGunShop shop = Npc<UIGunShop>(run, 2, 1);
            // The gold stand starts on the icon of the first gun in GunManager's list.
            GunAttribute first = GunManager.GetIns().GetGunList()[0].GetGunObj().GetComponent<GunAttribute>();
            Assert.Same(first.icon, shop.goldbuy.icon.sprite);
            Assert.Equal("100", shop.goldbuy.pice.text);
            // Before the free time, a refresh costs 10 gems and moves every stand to its next gun.
            Assert.Equal("10", shop.refreshprice.text);
            run.Do("click refreshbtn", "wait 1");
            // 15 − 10 leaves 5 gems, and both stand indices move from 0 to 1.
            Assert.Equal((5, 1, 1), (Gems, Gm.GetGoldShopGunIndex(CurrencyType.Gold), Gm.GetGoldShopGunIndex(CurrencyType.Gem)));
            // The gold stand now shows the second gun's icon.
            Assert.Same(GunManager.GetIns().GetGunList()[1].GetGunObj().GetComponent<GunAttribute>().icon, shop.goldbuy.icon.sprite);
            // 5 gems cannot pay 10, so gems stay at 5 and the currency shop opens.
            run.Do("click refreshbtn", "wait 0.5");
            Assert.Equal(5, Gems);
            Assert.NotNull(Top<UIShop>());
            run.Do("key Cancel", "wait 0.5");
            // Once the free time has passed the refresh is free.
            PlayerPrefs.SetString("ShopRefreshTime", DateTime.Now.AddMinutes(-1).Ticks.ToString());
            run.Do("wait 0.4");
            Assert.True(shop.refreshFree.gameObject.activeSelf);
            run.Do("click refreshbtn", "wait 1");
            // The free refresh keeps 5 gems and moves the gold stand to index 2.
            Assert.Equal((5, 2), (Gems, Gm.GetGoldShopGunIndex(CurrencyType.Gold)));
            // 100 gold buys at the gold stand: the buy effect shows and the stand moves on.
            run.Do("click goldbuy/board/buybtn", "wait 1");
            // 150 − 100 = 50 gold, and the gold stand moves on to index 3.
            Assert.Equal((50, 3), (Gold, Gm.GetGoldShopGunIndex(CurrencyType.Gold)));
            Assert.NotNull(Top<UIShopBuyEffectShow>());
            // The stand's gun is given, with stars from minstar to below maxstar and one skill, and comes back from the save.
            GunManager.GetIns().Init();
            GunData bought = GunManager.GetIns().GetGunList()[2];
            // The range is minstar to maxstar − 1 inclusive.
            Assert.InRange(bought.gunStarsLevel, shop.goldbuy.minstar, shop.goldbuy.maxstar - 1);
            Assert.Single(bought.gunSkillList);
            run.Do("key Cancel", "wait 0.5");
            // 50 gold cannot pay 100, so nothing is spent and the shop opens on its gold tab.
            run.Do("click goldbuy/board/buybtn", "wait 0.5");
            Assert.Equal(50, Gold);
            Assert.True(Top<UIShop>().goldPage.activeSelf);
            run.Do("key Cancel", "wait 0.5");
            // A gun already owned is given as the pieces of the rolled stars.
            Unlock(4);
            Gm.SetCurrencyByType(CurrencyType.Gold, 100);
            run.Do("click goldbuy/board/buybtn", "wait 1", "key Cancel", "wait 0.5");
            // The buy spends all 100 gold, and gun 4 keeps its 1 star.
            Assert.Equal((0, 1), (Gold, Gun(4).gunStarsLevel));
            // Its pieces are 10 or 30, depending on the stars rolled.
            Assert.Contains(Gun(4).gunPartCount, new[] { 10, 30 });
            // A tap turns a stand over to its back.
            run.Do("click gembuy", "wait 1");
            // After the flip the back (infor) is active and the front board is hidden.
            Assert.True(shop.gembuy.infor.gameObject.activeSelf);
            Assert.False(shop.gembuy.board.gameObject.activeSelf);
        }

        [Fact]
        public void WatchedVideosRevealTheVideoGunAtFive()
        {
            // The save starts with 3 of the 5 videos already watched.
            using var run = Hub(save: () => PlayerPrefs.SetInt("VideoGunPros", 3));
            UIVideoBuy video = Npc<UIGunShop>(run, 2, 1).videobuy;
            Assert.EndsWith("3/5", video.videonum.text);
            Assert.Equal("???%", video.bulletdamage.text);
            // Callback 0 leaves the count at 3.
            run.Do("tap UIVideoBuy.WatchCallBack 0");
            Assert.Equal(3, Gm.GetVideoGunPros());
            // Two callbacks of 1 take it from 3 to 5, which shows the gun's name and real damage
            // and hides the question icon.
            run.Do("tap UIVideoBuy.WatchCallBack 1", "tap UIVideoBuy.WatchCallBack 1");
            Assert.Equal(5, Gm.GetVideoGunPros());
            Assert.True(video.gunname.gameObject.activeSelf);
            Assert.False(video.queicon.gameObject.activeSelf);
            Assert.NotEqual("???%", video.bulletdamage.text);
            // One more finished video past 5 sets the count back to 0.
            run.Do("tap UIVideoBuy.WatchCallBack 1");
            Assert.Equal(0, Gm.GetVideoGunPros());
        }

        [Fact]
        public void WatchingTvGivesGoldThenWaitsItsTime()
        {
            using var run = Hub();
            UIWatchTV tv = Npc<UIWatchTV>(run, 7);
            // A reward of +100 and a timer of 00:00 mean the TV is ready.
            Assert.Equal(("+100", "00:00"), (tv.rewardtext.text, tv.timetext.text));
            Assert.True(tv.rewardtext.gameObject.activeSelf);
            run.Do("click btn", "wait 0.4");
            Assert.Equal(100, Gold);
            // The timer shows five minutes, allowing up to ten seconds to pass after the click.
            Assert.Matches("^0(5:00|4:5[0-9])$", tv.timetext.text);
            Assert.True(tv.timeboard.gameObject.activeSelf);
            run.Do("click btn", "wait 0.4");
            // A click while the timer runs gives nothing.
            Assert.Equal(100, Gold);
            // The ad's answer: a finished video pays, a skipped one does not.
            run.Do("tap UIWatchTV.WatchCallBack 1", "tap UIWatchTV.WatchCallBack 0");
            // 100 + 100 = 200 gold, from the one finished video.
            Assert.Equal(200, Gold);
            // After the free time it can be watched again.
            PlayerPrefs.SetString("Time_WatchVIDEO", DateTime.Now.AddMinutes(-6).Ticks.ToString());
            run.Do("wait 0.4", "click btn");
            Assert.Equal(300, Gold);
        }

        [Fact]
        public void TheLotteryIsFreeOnceThenCostsGold()
        {
            using var run = Hub(gold: 150);
            UILottery lottery = Npc<UILottery>(run, 6);
            Assert.True(lottery.free.gameObject.activeSelf);
            // The free draw closes the page, leaving no page on top.
            run.Do("click playBtn", "wait 0.5");
            Assert.Null(Hud.GetTopUI());
            // Gold stays at 150 and the draw count becomes 1.
            Assert.Equal((150, 1), (Gold, Gm.GetLotteryTime()));
            // GameRun.Find locates the wheel in the scene so its spin state can be read.
            LotteryRound round = GameRun.Find<LotteryRound>();
            Assert.True(round.IsSpinning);
            // When the wheel stops the prize drops at the machine.
            run.Do("wait 3");
            Assert.False(round.IsSpinning);
            // The prize appears as the one child of lootTrans.
            Assert.Equal(1, AutoGameControl.GetIns().lootTrans.childCount);
            // The second draw costs 100 gold, the third 200.
            Gm.SetCurrencyByType(CurrencyType.Gold, 150);
            lottery = Npc<UILottery>(run, 6);
            Assert.Equal("100", lottery.goldprise.text);
            run.Do("click playBtn", "wait 0.5");
            Assert.Equal((50, 2), (Gold, Gm.GetLotteryTime()));
            run.Do("wait 3");
            Gm.SetCurrencyByType(CurrencyType.Gold, 150);
            Npc<UILottery>(run, 6);
            run.Do("click playBtn", "wait 0.5");
            // The third draw costs 200, more than 150, so gold and the count stay unchanged and
            // the shop opens on its gold tab.
            Assert.Equal((150, 2), (Gold, Gm.GetLotteryTime()));
            Assert.True(Top<UIShop>().goldPage.activeSelf);
        }

        [Fact]
        public void TheEquipmentPagesListGunsPluginsAndParts()
        {
            using var run = Hub(save: () =>
            {
                // Gun 1 is unlocked, gun 3 gets 10 pieces, and the save adds one red plugin plus 2
                // of part 1 and 1 of part 3.
                Unlock(1);
                Parts(3, 10);
                Plugin(PluginColor.Red, 1);
                Compons(1, 2, 3, 1);
            });
            UIEquip equip = Npc<UIEquip>(run, 3);
            run.Do("wait 0.1");
            // Equipped first, then unlocked, then the one its parts unlock, then the locked.
            UIGunItem[] tiles = GunTiles(equip);
            // Gun 2 is equipped, gun 1 is unlocked, and gun 3's pieces can unlock it. The rest
            // follow in id order.
            Assert.Equal(new[] { 2, 1, 3, 4, 5, 6, 7, 8 }, tiles.Select(t => t.m_gundata.gunid));
            Assert.True(tiles[0].equippic.gameObject.activeSelf);
            // Tile 2 is gun 3, which shows the tip that its parts suffice. Tile 3 is gun 4, which
            // is only locked.
            Assert.True(tiles[2].tips.gameObject.activeSelf);
            Assert.False(tiles[3].tips.gameObject.activeSelf);
            Assert.True(tiles[3].lockpic.gameObject.activeSelf);
            // The button of the tab being shown is not interactable.
            Assert.False(equip.buttons[0].interactable);
            run.Do("click pluginbtn", "wait 0.1");
            Assert.False(equip.equippage[0].activeSelf);
            Assert.Single(equip.equippage[1].GetComponentsInChildren<UIPluginItem>());
            run.Do("click componbtn", "wait 0.1");
            // Part 1 shows X2 and part 3 shows X1, in that order.
            Assert.Equal(new[] { "X2", "X1" }, equip.equippage[2].GetComponentsInChildren<UIComponItem>().Select(c => c.count.text));
            run.Do("click gunbtn", "wait 0.1");
            // A locked gun opens its unlock page, an unlocked one its board.
            Click(run, GunTiles(equip)[4]);
            Assert.NotNull(Top<UIUnlockGun>());
            run.Do("key Cancel", "wait 0.5");
            Click(run, GunTiles(equip)[1]);
            Assert.NotNull(Top<UIGunBoard>());
        }

        [Fact]
        public void TheGunBoardShowsTheGunAndItsUpgrades()
        {
            using var run = Hub();
            // Gun 2 is the one equipped in the default save.
            UIGunBoard board = Board(run, 2);
            string shown = run.Do("show");
            Assert.Contains("UIGunBoard(Clone)/board/gunname: Scattergun", shown);
            Assert.Contains("UIGunBoard(Clone)/board/baselevel: lv:0", shown);
            Assert.Contains("UIGunBoard(Clone)/board/stats/row0/desname: Damage", shown);
            Assert.False(board.equipbtn.gameObject.activeSelf);
            Assert.True(board.equiped.gameObject.activeSelf);
            // Only the first star is lit.
            Assert.Equal(new[] { true, false, false, false, false }, board.stars.Select(s => s.transform.GetChild(0).gameObject.activeSelf));
            // The star level-up counter shows 0 of 20 pieces.
            Assert.Equal("0/20", board.partcout.text);
            Transform model = board.gunanchor.GetChild(0);
            Assert.NotNull(model.GetComponent<RotateXYZ>());
            Assert.Equal(LayerMask.NameToLayer("UI_hero"), model.gameObject.layer);
            // The base level-up is not yet interactable while the plus level is 0.
            Assert.True(board.pluslevelbtn.gameObject.activeSelf && board.pluslevelbtn.interactable);
            Assert.False(board.baselevelbtn.interactable);
            // Redrawn when a popup over it closes; before tutorial step 6 the upgrades are hidden.
            Gm.SetTutoriolStep(5);
            run.Do("click resetskillbtn", "wait 0.5", "key Cancel", "wait 0.5");
            Assert.Same(board.gameObject, Hud.GetTopUI());
            Assert.False(board.pluslevelbtn.gameObject.activeSelf || board.starslevelbtn.gameObject.activeSelf || board.baselevelbtn.gameObject.activeSelf);
            // Step 14 is restored so that closing the board runs as it would otherwise.
            Gm.SetTutoriolStep(14);
            // Closing goes back to the list.
            run.Do("key Cancel", "wait 0.5");
            Assert.NotNull(Top<UIEquip>());
        }

        [Fact]
        public void EquippingAGunFillsAFreeSlotOrReplacesOne()
        {
            // A free slot takes the gun.
            using (var run = Hub(save: () => Unlock(1)))
            {
                // Gun 1 is unlocked but not equipped, so slot 2 is still free.
                UIGunBoard board = Board(run, 1);
                run.Do("click equipbtn", "wait 0.5");
                Assert.Same(board.gameObject, Hud.GetTopUI());
                // Gun 1 takes state 2 while gun 2 keeps state 1.
                Assert.Equal((2, 1), (Gun(1).equepState, Gun(2).equepState));
                // With a second gun equipped, the HUD's swap button appears.
                Assert.True(Hud.swapBtn.gameObject.activeSelf);
                Assert.True(board.equiped.gameObject.activeSelf);
            }
            // With both slots full, the equip button asks which gun to replace.
            using (var run = Hub(save: () => { Unlock(1); Unlock(3); GunManager.GetIns().SetGunEquip(3, 2); GunManager.GetIns().SaveGunData(); }))
            {
                UIGunBoard board = Board(run, 1);
                run.Do("click equipbtn", "wait 0.5");
                UIEquipGun choose = Top<UIEquipGun>();
                // Two slot buttons are shown, one for each full slot, and the third is hidden.
                Assert.Equal(new[] { true, true, false }, choose.equipsgun.Select(b => b.gameObject.activeSelf));
                // The list starts with the gun in the last slot.
                run.Do("click gun0", "wait 0.5");
                // Gun 1 takes state 2 and gun 3 drops to 0, while gun 2 keeps slot 1.
                Assert.Equal((2, 1, 0), (Gun(1).equepState, Gun(2).equepState, Gun(3).equepState));
                Assert.Same(board.gameObject, Hud.GetTopUI());
            }
        }

        [Fact]
        public void TheBaseLevelUpTakesGoldAndPartsForFiveLevels()
        {
            // A plus level of 5 makes the base level-up available. The save also holds 2 of part 3
            // and 1 of part 4 as its parts, with 600 gold against a 500 price.
            using var run = Hub(gold: 600, save: () =>
            {
                GunManager.GetIns().AddGunPlusLevel(2, 5);
                GunManager.GetIns().SaveGunData();
                Compons(3, 2, 4, 1);
            });
            Board(run, 2);
            run.Do("click baselevelbtn", "wait 0.5");
            UIGunBaseLevelUp page = Top<UIGunBaseLevelUp>();
            Assert.Equal("500", page.pricelevelup.text);
            Assert.True(page.levelbtn.gameObject.activeSelf);
            run.Do("click levelbtn", "wait 1");
            // 600 − 500 = 100 gold. The base level goes from 0 to 5 and the plus level goes back
            // to 0.
            Assert.Equal((100, 5, 0), (Gold, Gun(2).gunBaseLevel, Gun(2).gunPlusLevel));
            // Both parts are used up.
            Assert.Equal((0, 0), (Compon(3), Compon(4)));
            Assert.NotNull(Top<UILevelUpShow>());
            Assert.Contains("addtext(Clone): Level:0 -> Level:5", run.Do("show"));
            // A destroyed UnityEngine.Object compares as false, so this checks that the page was
            // closed and destroyed.
            Assert.False(page);
        }

        [Fact]
        public void ShortOfPartsOrGoldTheBaseLevelUpSendsToTheShops()
        {
            using var run = Hub(gold: 100, save: () =>
            {
                GunManager.GetIns().AddGunPlusLevel(2, 5);
                GunManager.GetIns().SaveGunData();
                // With only 1 of part 3 and 100 gold, the parts fall short and so does the gold.
                Compons(3, 1, 4, 1);
            });
            Board(run, 2);
            run.Do("click baselevelbtn", "wait 0.5");
            UIGunBaseLevelUp page = Top<UIGunBaseLevelUp>();
            Assert.False(page.levelbtn.gameObject.activeSelf);
            Assert.True(page.getmorebtn.gameObject.activeSelf);
            run.Do("click getmorebtn", "wait 0.5");
            Assert.NotNull(Top<UIEquipShop>());
            // Parts found while the shop was open show when it closes.
            Compons(3, 1);
            run.Do("key Cancel", "wait 0.5");
            Assert.True(page.openshopbtn.gameObject.activeSelf);
            run.Do("click openshopbtn", "wait 0.5");
            // Opened without a page, the shop shows its gift tab only.
            UIShop shop = Top<UIShop>();
            Assert.Equal((true, false, false), (shop.giftPage.activeSelf, shop.rechargePage.activeSelf, shop.goldPage.activeSelf));
            // 100 + 400 = 500 gold, exactly the price, so closing the shop redraws the page with
            // the level button.
            Gm.AddCurrencyByType(CurrencyType.Gold, 400);
            run.Do("key Cancel", "wait 0.5");
            Assert.True(page.levelbtn.gameObject.activeSelf);
            // The gold is unspent and the base level is still 0, since only the page was redrawn.
            Assert.Equal((500, 0), (Gold, Gun(2).gunBaseLevel));
        }

        [Fact]
        public void ThePlusLevelUpGoesUpOneForGoldOrToTheTopForGems()
        {
            // 5 each of parts 1 and 2 cover the levels, with 250 gold against a 100-gold step and
            // 1000 gems against the full price.
            using var run = Hub(gold: 250, gems: 1000, save: () => Compons(1, 5, 2, 5));
            UIGunBoard board = Board(run, 2);
            run.Do("click pluslevelbtn", "wait 0.5");
            UIGunPlusLevelUp page = Top<UIGunPlusLevelUp>();
            Assert.Equal(("100", "1000"), (page.oneprice.text, page.topprice.text));
            run.Do("click levelbtn", "wait 1.2");
            // 250 − 100 = 150 gold and the plus level becomes 1. Each of parts 1 and 2 goes from 5
            // to 4.
            Assert.Equal((150, 1, 4, 4), (Gold, Gun(2).gunPlusLevel, Compon(1), Compon(2)));
            Assert.Contains("addtext(Clone): Upgrade +1", run.Do("show"));
            run.Do("key Cancel", "wait 0.5");
            Assert.Same(page.gameObject, Hud.GetTopUI());
            // The price to the top falls by 200 per level already bought: 1000 at level 0 and 800
            // at level 1.
            Assert.Equal("800", page.topprice.text);
            run.Do("click levelallbtn", "wait 0.5");
            // 1000 − 800 = 200 gems, the plus level reaches 5, and gold stays at 150.
            Assert.Equal((200, 5, 150), (Gems, Gun(2).gunPlusLevel, Gold));
            run.Do("key Cancel", "wait 0.5");
            // At the top the page has nothing more to sell; the board's base level-up opens.
            Assert.False(page.plusboard.gameObject.activeSelf);
            Assert.False(page.levelbtn.gameObject.activeSelf);
            run.Do("key Cancel", "wait 0.5");
            // At plus level 5 the board's base level-up button becomes interactable.
            Assert.True(board.baselevelbtn.interactable);
        }

        [Fact]
        public void TheStarLevelUpSpendsPartsAndGold()
        {
            // 20 pieces and 1500 gold cover the first star level-up, which costs 1000.
            using var run = Hub(gold: 1500, save: () => Parts(2, 20));
            Board(run, 2);
            run.Do("click starslevelbtn", "wait 0.5");
            UIGunStarLevelUp page = Top<UIGunStarLevelUp>();
            Assert.Equal(("1000", "20/20"), (page.pricetext.text, page.partcount.text));
            run.Do("click levelupbtn", "wait 1.6");
            // 1500 − 1000 = 500 gold. The stars go from 1 to 2 and all 20 pieces are used.
            Assert.Equal((500, 2, 0), (Gold, Gun(2).gunStarsLevel, Gun(2).gunPartCount));
            Assert.NotNull(Top<UILevelUpShow>());
            run.Do("key Cancel", "wait 0.5");
            // Now short of parts: the page offers the equipment shop.
            Assert.Equal("0/30", page.partcount.text);
            Assert.False(page.levelupbtn.gameObject.activeSelf);
            run.Do("click getmorebtn", "wait 0.5");
            Assert.NotNull(Top<UIEquipShop>());
        }

        [Fact]
        public void FromFourStarsAGunHasTwoSkills()
        {
            using var run = Hub(gold: 3000, save: () =>
            {
                // Two added stars and 40 pieces set up the level-up to four stars, and 3000 gold
                // covers it.
                GunManager.GetIns().AddGunStarsLevel(2, 2);
                Parts(2, 40);
            });
            Board(run, 2);
            run.Do("click starslevelbtn", "wait 0.5", "click levelupbtn", "wait 1.6");
            // The level-up uses all 3000 gold, and the fourth star brings a second skill.
            Assert.Equal((4, 2, 0), (Gun(2).gunStarsLevel, Gun(2).gunSkillList.Count, Gold));
        }

        [Fact]
        public void PartsUnlockAGun()
        {
            // 12 pieces, with 10 needed, leave enough to unlock gun 3.
            using var run = Hub(save: () => Parts(3, 12));
            UIEquip equip = Npc<UIEquip>(run, 3);
            run.Do("wait 0.1");
            Click(run, GunTiles(equip).First(t => t.m_gundata.gunid == 3));
            UIUnlockGun page = Top<UIUnlockGun>();
            // The counter reads 12/10 and the pieces button stays hidden, since no more are
            // needed.
            Assert.Equal("12/10", page.partcount.text);
            Assert.False(page.gunpartbtn.gameObject.activeSelf);
            run.Do("click unlockbtn", "wait 1");
            // The unlock gives 1 star and one skill, and 12 − 10 leaves 2 pieces.
            Assert.Equal((1, 2, 1), (Gun(3).gunStarsLevel, Gun(3).gunPartCount, Gun(3).gunSkillList.Count));
            Assert.NotNull(Top<UILevelUpShow>());
            // The unlock page is destroyed, and so compares as false.
            Assert.False(page);
            // A gun short of parts points to the equipment shop.
            run.Do("key Cancel", "wait 0.5");
            // Gun 4 has no pieces, so its page offers the parts button.
            Click(run, GunTiles(equip).First(t => t.m_gundata.gunid == 4));
            run.Do("click gunpartbtn", "wait 0.5");
            Assert.NotNull(Top<UIEquipShop>());
        }

        [Fact]
        public void ResettingGunSkillsCostsGems()
        {
            // 150 gems pay one 100-gem reset but not a second.
            using var run = Hub(gems: 150);
            UIGunBoard board = Board(run, 2);
            run.Do("click resetskillbtn", "wait 0.5");
            UIResetGunSkill page = Top<UIResetGunSkill>();
            Assert.Equal("100", page.pricetext.text);
            run.Do("click resetbtn", "wait 0.1");
            // 150 − 100 = 50 gems. The gun still has one skill, now redrawn.
            Assert.Equal((50, 1), (Gems, Gun(2).gunSkillList.Count));
            // One reset effect is added under the board.
            Assert.Equal(1, board.transform.Cast<Transform>().Count(t => t.name == "resetskilleffect(Clone)"));
            run.Do("click resetbtn", "wait 0.5");
            // 50 gems cannot pay 100, so nothing is spent and the currency shop opens.
            Assert.Equal(50, Gems);
            Assert.NotNull(Top<UIShop>());
        }

        [Fact]
        public void PluginSlotsTakePluginsOfTheirColour()
        {
            // These locals are filled in by the save delegate when it runs, and are read only
            // after Hub returns.
            PluginData red = null, red2 = null, blue = null;
            using var run = Hub(save: () =>
            {
                red = Plugin(PluginColor.Red, 1);
                blue = Plugin(PluginColor.Blue, 2);
                // red2 holds the orange plugin, which the red slot also accepts.
                red2 = Plugin(PluginColor.Orange, 3);
            });
            UIGunBoard board = Board(run, 2);
            // The red slot lists the red and the orange (red and yellow) plugin, the better first.
            run.Do("click plugin1", "wait 0.5");
            UIChoosePlugin choose = Top<UIChoosePlugin>();
            // Only items under the object named "list" are taken, and the 3-star orange comes
            // before the 1-star red.
            Assert.Equal(new[] { red2.pluginID, red.pluginID },
                choose.GetComponentsInChildren<UIPluginItem>().Where(i => i.transform.parent.name == "list").Select(i => i.m_pd.pluginID));
            // The last list item is the red plugin, which is clicked to pick it over the default.
            Commands.Click(choose.GetComponentsInChildren<UIPluginItem>().Last(i => i.transform.parent.name == "list").gameObject);
            run.Do("click choosebtn", "wait 0.5");
            // The red plugin fills slot 1 and records gun 2 as its owner.
            Assert.Equal((red.pluginID, 2), (Gun(2).plugin1, PluginManager.GetIns().GetPluginByID(red.pluginID).equipGunID));
            Assert.Equal(1, board.pluginicon1.transform.childCount);
            // A filled slot shows its plugin; its swap button changes or empties it.
            run.Do("click plugin1", "wait 0.5");
            Assert.Equal("Red Plugin", Top<UIPluginInfor>().pluginname.text);
            run.Do("key Cancel", "wait 0.5", "click swapplugin1", "wait 0.5");
            UISwapPlugin swap = Top<UISwapPlugin>();
            Assert.Equal("Red Plugin", swap.currectpluginname.text);
            Assert.Equal("Orange Plugin", swap.pluginname.text);
            run.Do("click choosebtn", "wait 0.5");
            // The swap puts orange in slot 1 and sets the red plugin's equipGunID back to 0.
            Assert.Equal((red2.pluginID, 0), (Gun(2).plugin1, PluginManager.GetIns().GetPluginByID(red.pluginID).equipGunID));
            run.Do("click swapplugin1", "wait 0.5", "click unequipbtn", "wait 0.5");
            // Unequipping empties slot 1 and clears the orange plugin's owner.
            Assert.Equal((0, 0), (Gun(2).plugin1, PluginManager.GetIns().GetPluginByID(red2.pluginID).equipGunID));
            // The blue slot only offers the blue plugin.
            run.Do("click plugin3", "wait 0.5");
            // The blue slot's chooser starts with the blue plugin picked.
            Assert.Equal(blue.pluginID, Top<UIChoosePlugin>().chooseplugin.m_pd.pluginID);
            // With no other blue plugin to swap in, the swap's choice does nothing.
            run.Do("click choosebtn", "wait 0.5", "click swapplugin3", "wait 0.5", "click choosebtn", "wait 0.5");
            // The slot keeps the blue plugin, and the swap page stays open.
            Assert.Equal(blue.pluginID, Gun(2).plugin3);
            Assert.NotNull(Top<UISwapPlugin>());
        }

        [Fact]
        public void PluginAndPartInfoPages()
        {
            using var run = Hub(save: () =>
            {
                // A 2-star yellow plugin and 3 of part 4 are the only items on their pages.
                Plugin(PluginColor.Yellow, 2);
                Compons(4, 3);
            });
            Npc<UIEquip>(run, 3);
            run.Do("click pluginbtn", "wait 0.1", "click pluginitem(Clone)", "wait 0.5");
            UIPluginInfor info = Top<UIPluginInfor>();
            Assert.Equal("Yellow Plugin", info.pluginname.text);
            // The plugin page shows two attribute pictures.
            Assert.Equal(2, info.GetComponentsInChildren<Image>().Count(i => i.name == "attpic(Clone)"));
            // The stars shown match the plugin's 2 stars out of 5.
            Assert.Equal(new[] { true, true, false, false, false }, info.stars.Select(s => s.gameObject.activeSelf));
            run.Do("key Cancel", "wait 0.5", "click componbtn", "wait 0.1", "click componitem(Clone)", "wait 0.5");
            UIComponInfor part = Top<UIComponInfor>();
            // The part page's item shows a count of X3 and three active stars.
            Assert.Equal("X3", part.item.count.text);
            Assert.Equal(3, part.item.stars.Count(s => s.gameObject.activeSelf));
            Assert.False(string.IsNullOrEmpty(part.comname.text));
        }

        [Fact]
        public void TheCharacterSheetListsTheHeroAndItsGuns()
        {
            // Gun 1 is unlocked but not equipped, so only gun 2 fills a slot.
            using var run = Hub(save: () => Unlock(1));
            run.Do("click heroBar/icon", "wait 0.5");
            UICharacter sheet = Top<UICharacter>();
            Assert.True(sheet.characterItemList.Count > 0);
            Assert.Contains("content/item(Clone)/nametext: Life", run.Do("show"));
            // Only the first gun slot is shown.
            Assert.Equal(new[] { true, false, false }, sheet.itemgun.Select(g => g.activeSelf));
            Assert.True(sheet.lightImage[0].activeSelf);
            Assert.True(sheet.lockImage.gameObject.activeSelf);
            Assert.True(sheet.ReplaceBtn.interactable && sheet.LookBtn.interactable);
            // In the hub the sheet leaves time running.
            Assert.Equal(1f, Time.timeScale);
            // The look button opens the board of the gun in the chosen slot.
            run.Do("click lookbtn", "wait 0.5");
            Assert.Equal("Scattergun", Top<UIGunBoard>().gunname.text);
        }

        [Fact]
        public void OutsideTheHubTheSheetPausesTheGameAndOnlyShows()
        {
            // The first level's scene is loaded instead of the hub, with the tutorial step set as
            // in Hub.
            using var run = new GameRun(LevelConfig.GetIns().GetLevelData(0, 0, 0).scname, save: () => PlayerPrefs.SetInt("TutoriolStep", 14));
            run.Do("wait 3", "click heroBar/icon", "wait 0.5");
            UICharacter sheet = Top<UICharacter>();
            // The sheet stops time with timeScale 0, and both buttons are not interactable.
            Assert.Equal(0f, Time.timeScale);
            Assert.False(sheet.ReplaceBtn.interactable || sheet.LookBtn.interactable);
            run.Do("key Cancel", "wait 0.6");
            // Closing the sheet sets timeScale back to 1.
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void ASlotsGunIsReplacedOrAnEmptySlotFilled()
        {
            // The save unlocks guns 1 and 5 and sets attribute 4 to level 1.
            using var run = Hub(save: () => { Unlock(1); Unlock(5); Gm.SetAttributeLevel(4, 1); });
            run.Do("click heroBar/icon", "wait 0.5");
            UICharacter sheet = Top<UICharacter>();
            // Replace the gun in slot 1: the list offers the unlocked guns not equipped.
            run.Do("click replacebtn", "wait 0.5");
            UIChooseGun choose = Top<UIChooseGun>();
            // Gun 2 is equipped, so the list offers guns 1 and 5.
            Assert.Equal(new[] { 1, 5 }, choose.GetComponentsInChildren<UIChooseGunItem>().Where(i => i.name == "gunitem(Clone)").Select(i => i.m_gd.gunid));
            // Shown again, a chooser rebuilds its list and marks the first gun anew.
            void Reshow(Component page) { page.gameObject.SetActive(false); page.gameObject.SetActive(true); run.Do("wait 0.1"); }
            Reshow(choose);
            Assert.Equal(1, choose.indexpic.GetComponentInParent<UIChooseGunItem>().m_gd.gunid);
            run.Do("click replacebtn", "wait 0.5");
            // Gun 1 takes slot state 1 and gun 2 drops to 0.
            Assert.Equal((1, 0), (Gun(1).equepState, Gun(2).equepState));
            // The hero now holds gun 1 in hand.
            Assert.Equal(1, GunInHand());
            Assert.Same(sheet.gameObject, Hud.GetTopUI());
            // The empty second slot: pick a gun for it.
            run.Do("click slot1", "wait 0.5");
            UIChooseGun1 fill = Top<UIChooseGun1>();
            Reshow(fill);
            // Gun 2 is free again, so it is now first and marked.
            Assert.Equal(2, fill.indexpic.GetComponentInParent<UIChooseGunItem>().m_gd.gunid);
            // The last item is gun 5, which is picked over the marked gun 2.
            Commands.Click(fill.GetComponentsInChildren<UIChooseGunItem>().Last(i => i.name == "gunitem(Clone)").gameObject);
            run.Do("wait 0.1", "click choosebtn", "wait 0.5");
            // Gun 5 takes state 2, so the second slot shows and the HUD's swap button appears.
            Assert.Equal(2, Gun(5).equepState);
            Assert.True(sheet.itemgun[1].activeSelf);
            Assert.True(Hud.swapBtn.gameObject.activeSelf);
        }

        [Fact]
        public void AHeroIsBoughtWithGemsThenChosenOrTried()
        {
            // The save sets ClearSection_0 and gives 350 gems, enough for one 300-gem hero.
            using var run = Hub(gems: 350, save: () => PlayerPrefs.SetInt("ClearSection_0", 1));
            // The second stand in actorlist is placed by hand, as Npc does for page NPCs.
            GameObject stand = AutoGameControl.GetIns().headquarter.actorlist[1];
            HeroNow.transform.position = stand.transform.position + new Vector3(0.5f, 0f, 0f);
            run.Do("wait 0.2", "click enterBar", "wait 0.5");
            UIChooseActor page = Top<UIChooseActor>();
            Assert.Equal("300", page.gemprice.text);
            Assert.False(page.choosebtn.gameObject.activeSelf);
            run.Do("click buybtn", "wait 0.1");
            // 350 − 300 = 50 gems, and vanguard's state becomes 1.
            Assert.Equal((50, 1), (Gems, Gm.GetActorState("vanguard")));
            Assert.True(page.choosebtn.gameObject.activeSelf);
            Vector3 at = HeroNow.transform.position;
            run.Do("click choosebtn", "wait 0.5");
            Assert.Equal(("vanguard", "vanguard"), (Gm.GetCurrectHeroID(), HeroNow.actorID));
            // The new hero stands where the old one was, within 0.1 on the ground plane (x and z).
            Assert.True(Vector2.Distance(new Vector2(at.x, at.z), new Vector2(HeroNow.transform.position.x, HeroNow.transform.position.z)) < 0.1f);
            Assert.Null(Hud.GetTopUI());
            // The stand of the hero now in use is hidden.
            Assert.False(stand.activeSelf);
            // Short of gems for the third hero: the gem shop opens.
            UIChooseActor other = Hud.AddTopUI(Resources.Load<GameObject>("prefeb/ui/UIChooseActor2")).GetComponent<UIChooseActor>();
            run.Do("wait 0.5", "click buybtn", "wait 0.5");
            // 50 gems cannot pay for the engineer, so nothing is spent and its state stays 0.
            Assert.Equal((50, 0), (Gems, Gm.GetActorState("engineer")));
            Assert.NotNull(Top<UIShop>());
            run.Do("key Cancel", "wait 0.5");
            // Trying a hero swaps it in for this visit only.
            other.SetTryEnable();
            run.Do("click trybtn", "wait 0.5");
            // The hero in play becomes the engineer while the saved CurrectHero stays vanguard.
            Assert.Equal(("engineer", "vanguard"), (HeroNow.actorID, PlayerPrefs.GetString("CurrectHero", "")));
        }

        [Fact]
        public void TalentsAreRaisedWithGems()
        {
            // 30 gems pay levels 1 and 2 (10 + 15) but not the one after.
            using var run = Hub(gems: 30);
            UIAttribute page = Npc<UIAttribute>(run, 4);
            UIAttributeModule module = page.attmodule;
            // The talent list holds 17 talents.
            Assert.Equal(17, page.contant.GetComponentsInChildren<UITalent>().Length);
            // The first talent is chosen: attack, level 0 of 10, 10 gems.
            Assert.Equal(("0", "/10", "10"), (module.currectLv.text, module.nextlv.text, module.lvGem.text));
            run.Do("click Levelup", "wait 0.1");
            // 30 − 10 = 20 gems, and attack goes from level 0 to 1.
            Assert.Equal((20, 1), (Gems, Gm.GetAttributeLevel(0)));
            // The next level costs 15 gems.
            Assert.Equal(("1", "15"), (module.currectLv.text, module.lvGem.text));
            run.Do("click Levelup", "wait 0.1");
            // 20 − 15 = 5 gems, and attack reaches level 2.
            Assert.Equal((5, 2), (Gems, Gm.GetAttributeLevel(0)));
            // Short of gems: the gem shop opens, nothing is spent.
            run.Do("click Levelup", "wait 0.5");
            // With 5 gems the third level is refused, and the gem count and the level stay the
            // same.
            Assert.Equal((5, 2), (Gems, Gm.GetAttributeLevel(0)));
            Assert.NotNull(Top<UIShop>());
            run.Do("key Cancel", "wait 0.5");
            // Talents past the player's level are locked.
            Commands.Click(page.contant.GetComponentsInChildren<UITalent>()[2].gameObject);
            run.Do("wait 0.1");
            Assert.False(module.Levelup.gameObject.activeSelf);
            // For this talent the level button is hidden and the info text names the player level
            // it needs.
            Assert.Equal("Unlocks at player level 3", module.infor.text);
        }
    }
}
