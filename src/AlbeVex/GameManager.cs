/*
 * Lazily builds one shared GameManager. Its methods map each piece of progress to a PlayerPrefs
 * key made from a fixed prefix plus enum names or integers. Every read passes a default, so a
 * missing key behaves like a fresh save. The Add method and the gun-stand rotations read a value,
 * change it and write it back in one call. Dates are stored through GetDate and SetDate as tick
 * strings, and the gun rotations depend on the length of GunManager's list. The trial hero, the
 * chosen level name and the screen size live only in fields for the session, and no method here
 * calls PlayerPrefs.Save.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AlbeVex
{
    /// <summary>
    /// The save store: every value of the player's progress lives in PlayerPrefs under its own key, so
    /// PlayerPrefs.DeleteAll starts a new game. Also changes scenes and keeps the session's choices.
    /// </summary>
    public class GameManager
    {
        private static GameManager g_manager;

        /// <summary>
        /// Creates the instance on the first call and returns that same object afterwards; nothing
        /// here resets it, so its session fields outlive scene loads.
        /// </summary>
        public static GameManager GetGameManager()
        {
            if (g_manager == null)
            {
                g_manager = new GameManager();
            }
            return g_manager;
        }

        /// <summary>
        /// Screen size read by SetQuelity; both start at 0, which selects quality level 1 until
        /// they are set.
        /// </summary>
        public int cswidth;
        public int csheight;
        /// <summary>
        /// Public session choices; this class never writes them to PlayerPrefs.
        /// </summary>
        public int ChooseSection;
        public int ChooseLevel;

        /// <summary>
        /// Null until SetChooseLevelName runs, and lost when the application restarts.
        /// </summary>
        private string m_chooseLevelName;
        /// <summary>
        /// While non-empty, this overrides the saved hero in GetCurrectHeroID; passing null or an
        /// empty string to SetTryHero ends the trial.
        /// </summary>
        private string m_tryHero;
        private GameControl m_gameControl;

        public void gotoNextScene(string sceneName)
        {
            // Loads in single mode, replacing every open scene.
            SceneManager.LoadScene(sceneName);
        }

        /// <summary>Small screens get the low quality level, large ones the high.</summary>
        public void SetQuelity()
        {
            // Compares pixel counts: 1920 x 1080 = 2073600 exceeds 921600 and picks level 2, while
            // exactly 1280 x 720 is not greater and picks level 1.
            QualitySettings.SetQualityLevel(cswidth * csheight > 1280 * 720 ? 2 : 1);
        }

        public void SetGameControl(GameControl gc)
        {
            m_gameControl = gc;
        }

        // ---- currencies ----

        public int GetCurrencyByType(CurrencyType type)
        {
            // The key uses the enum member's name, so renaming a CurrencyType member leaves its
            // old balance under a key nothing reads; an unset currency reads as 0.
            return PlayerPrefs.GetInt("Currency_" + type, 0);
        }

        public void SetCurrencyByType(CurrencyType type, int value)
        {
            PlayerPrefs.SetInt("Currency_" + type, value);
        }

        public void AddCurrencyByType(CurrencyType type, int value)
        {
            // Read-modify-write on one key: a negative value spends, and nothing here keeps the
            // result at or above zero.
            SetCurrencyByType(type, GetCurrencyByType(type) + value);
        }

        // ---- progress ----

        public int GetTutoriolStep() { return PlayerPrefs.GetInt("TutoriolStep", 0); }
        public void SetTutoriolStep(int step) { PlayerPrefs.SetInt("TutoriolStep", step); }

        public int GetPlayerLevel() { return PlayerPrefs.GetInt("PlayerLevel", 0); }
        public void SetPlayerLevel(int level) { PlayerPrefs.SetInt("PlayerLevel", level); }

        public int GetPlayerExp() { return PlayerPrefs.GetInt("PlayerExp", 0); }
        public void SetPlayerExp(int exp) { PlayerPrefs.SetInt("PlayerExp", exp); }

        /// <summary>Two guns, plus the one the ADDGUN talent adds, which unlocks the third slot.</summary>
        public int GetPlayerEquepMaxNumber()
        {
            // Worked example: an ADDGUN value of 0 gives 2 slots, 1 gives 3, and anything above 1
            // is clamped to 3; the value is cast to int before the addition.
            return Mathf.Clamp(2 + (int)AttributeConfig.GetIns().GetAttributeByType(AttributeType.ADDGUN), 2, 3);
        }

        /// <summary>
        /// Unset flags read as 0; this class has no matching setter.
        /// </summary>
        public int GetSettingFlag(SettingType type) { return PlayerPrefs.GetInt("Setting_" + type, 0); }

        public int GetClearSection(int difficulty) { return PlayerPrefs.GetInt("ClearSection_" + difficulty, 0); }
        /// <summary>
        /// Note the argument order: the key comes from difficulty and the value is the section. For
        /// example, SetClearSection(3, 1) stores 3 under ClearSection_1, overwriting the old value
        /// even if that was larger.
        /// </summary>
        public void SetClearSection(int section, int difficulty) { PlayerPrefs.SetInt("ClearSection_" + difficulty, section); }

        public int GetClearLevel(int section, int difficulty) { return PlayerPrefs.GetInt("ClearLevel_" + section + "_" + difficulty, 0); }
        /// <summary>
        /// SetClearLevel(2, 5, 1) stores 5 under ClearLevel_2_1; one cleared-level number is kept
        /// per section and difficulty.
        /// </summary>
        public void SetClearLevel(int section, int level, int difficulty) { PlayerPrefs.SetInt("ClearLevel_" + section + "_" + difficulty, level); }

        public int GetLevelStars(int section, int level, int difficulty) { return PlayerPrefs.GetInt(LevelKey("LevelStars", section, level, difficulty), 0); }
        /// <summary>
        /// Overwrites the stored stars, so a lower count replaces a higher one unless the caller
        /// compares with GetLevelStars first.
        /// </summary>
        public void SetLevelStars(int section, int level, int difficulty, int stars) { PlayerPrefs.SetInt(LevelKey("LevelStars", section, level, difficulty), stars); }

        public int GetFirstClearLevel(int section, int level, int difficulty) { return PlayerPrefs.GetInt(LevelKey("FirstClear", section, level, difficulty), 0); }
        public void SetFirstClearLevel(int section, int level, int difficulty, int value) { PlayerPrefs.SetInt(LevelKey("FirstClear", section, level, difficulty), value); }

        /// <summary>
        /// Joins the parts with underscores, e.g. LevelStars_2_5_1; the separators keep section 1
        /// level 12 apart from section 11 level 2.
        /// </summary>
        private static string LevelKey(string name, int section, int level, int difficulty)
        {
            return name + "_" + section + "_" + level + "_" + difficulty;
        }

        public int GetSectionBoxReward(int boxId) { return PlayerPrefs.GetInt("SectionBox_" + boxId, 0); }
        public void SetSectionBoxReward(int boxId, int state) { PlayerPrefs.SetInt("SectionBox_" + boxId, state); }

        public int GetAttributeLevel(int index) { return PlayerPrefs.GetInt("Attribute_" + index, 0); }
        public void SetAttributeLevel(int index, int level) { PlayerPrefs.SetInt("Attribute_" + index, level); }

        public int GetPossiveSkillState(int passiveId) { return PlayerPrefs.GetInt("Possive_" + passiveId, 0); }
        public void SetPossiveSkillState(int passiveId, int state) { PlayerPrefs.SetInt("Possive_" + passiveId, state); }

        /// <summary>
        /// Defaults to -1 rather than 0, so an unset value can be told apart from level 0.
        /// </summary>
        public int GetAutoLevel() { return PlayerPrefs.GetInt("AutoLevel", -1); }
        public void SetAutoLevel(int level) { PlayerPrefs.SetInt("AutoLevel", level); }

        public int GetChallengeModeGroup() { return PlayerPrefs.GetInt("ChallengeModeGroup", 0); }

        public int GetLotteryTime() { return PlayerPrefs.GetInt("LotteryTime", 0); }

        // ---- heroes ----

        /// <summary>The hero on trial while one is set, else the chosen hero (the first of ActorConfig on a new save).</summary>
        public string GetCurrectHeroID()
        {
            // IsNullOrEmpty makes an empty string count as no trial, the same as null.
            if (!string.IsNullOrEmpty(m_tryHero))
            {
                return m_tryHero;
            }
            // The default argument is evaluated on every call, even when CurrectHero is saved, so
            // ActorConfig must be loaded and actorid must hold at least one entry.
            return PlayerPrefs.GetString("CurrectHero", ActorConfig.GetIns().GetActorStrIdByID(ActorConfig.GetIns().actorid[0]));
        }

        public void SetCurrectHero(string actorId) { PlayerPrefs.SetString("CurrectHero", actorId); }

        public void SetTryHero(string actorId) { m_tryHero = actorId; }
        public bool GetIsTry() { return !string.IsNullOrEmpty(m_tryHero); }

        /// <summary>The first hero is owned from the start.</summary>
        public int GetActorState(string actorId)
        {
            // Only the first hero of ActorConfig defaults to UNLOCK and the others default to 0; a
            // saved state wins over the default, for the first hero too.
            int first = actorId == ActorConfig.GetIns().GetActorStrIdByID(ActorConfig.GetIns().actorid[0]) ? (int)ActorState.UNLOCK : 0;
            return PlayerPrefs.GetInt("ActorState_" + actorId, first);
        }

        public void SetActorState(string actorId, int state) { PlayerPrefs.SetInt("ActorState_" + actorId, state); }

        // ---- shops ----

        public DateTime GetTimeByType(TimeType type) { return GetDate("Time_" + type); }
        public void ResetTimeByType(TimeType type) { SetDate("Time_" + type); }

        public DateTime GetShopRefreshTime() { return GetDate("ShopRefreshTime"); }
        public void ResetShopRefreshTime() { SetDate("ShopRefreshTime"); }

        /// <summary>
        /// A missing or unparsable value yields 1 January 2000, so an unset time reads as far in
        /// the past.
        /// </summary>
        private static DateTime GetDate(string key)
        {
            long ticks;
            return long.TryParse(PlayerPrefs.GetString(key, string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks)
                ? new DateTime(ticks) : new DateTime(2000, 1, 1);
        }

        private static void SetDate(string key)
        {
            // Ticks exceed PlayerPrefs' 32-bit ints, so they are stored as an invariant-culture
            // string; DateTime.Now makes them local time.
            PlayerPrefs.SetString(key, DateTime.Now.Ticks.ToString(CultureInfo.InvariantCulture));
        }

        public int GetShopIsBuy(string productId) { return PlayerPrefs.GetInt("ShopIsBuy_" + productId, 0); }
        public void SetShopIsBuy(string productId, int count) { PlayerPrefs.SetInt("ShopIsBuy_" + productId, count); }

        public int GetBuyPackageCount(int packageType) { return PlayerPrefs.GetInt("BuyPackage_" + packageType, 0); }
        public void SetBuyPackageCount(int packageType, int count) { PlayerPrefs.SetInt("BuyPackage_" + packageType, count); }

        /// <summary>
        /// Raw stored index per currency, 0 when unset; it is not checked against the length of the
        /// gun list.
        /// </summary>
        public int GetGoldShopGunIndex(CurrencyType type) { return PlayerPrefs.GetInt("ShopGunIndex_" + type, 0); }

        /// <summary>Moves the stand on to the next gun of GunManager's list (after the last, the first) and returns its index.</summary>
        public int ResetShopGunIndex(CurrencyType type)
        {
            // Worked example with five guns: a stored 4 gives (4 + 1) % 5 = 0, wrapping to the
            // first gun; an empty gun list makes the modulo throw DivideByZeroException.
            int index = (GetGoldShopGunIndex(type) + 1) % GunManager.GetIns().GetGunList().Count;
            PlayerPrefs.SetInt("ShopGunIndex_" + type, index);
            return index;
        }

        public int GetVideoGunIndex() { return PlayerPrefs.GetInt("VideoGunIndex", 0); }

        /// <summary>
        /// Same rotation as ResetShopGunIndex, but under one shared key instead of one key per
        /// currency.
        /// </summary>
        public int ResetVideoGunIndex()
        {
            int index = (GetVideoGunIndex() + 1) % GunManager.GetIns().GetGunList().Count;
            PlayerPrefs.SetInt("VideoGunIndex", index);
            return index;
        }

        public int GetVideoGunPros() { return PlayerPrefs.GetInt("VideoGunPros", 0); }
        public void SetVideoGunPros(int pros) { PlayerPrefs.SetInt("VideoGunPros", pros); }

        // ---- save blobs (Base64 of SimpleJSON) ----

        public string GetIapDiscountList() { return PlayerPrefs.GetString("IapDiscountList", string.Empty); }
        public void SetIapDiscountList(string base64) { PlayerPrefs.SetString("IapDiscountList", base64); }

        public string GetGunDataList() { return PlayerPrefs.GetString("GunDataList", string.Empty); }
        public void SetGunDataList(string base64) { PlayerPrefs.SetString("GunDataList", base64); }

        public string GetPluginDataList() { return PlayerPrefs.GetString("PluginDataList", string.Empty); }
        public void SetPluginDataList(string base64) { PlayerPrefs.SetString("PluginDataList", base64); }

        public int GetPluginID() { return PlayerPrefs.GetInt("PluginID", 0); }
        public void SetPluginID(int id) { PlayerPrefs.SetInt("PluginID", id); }

        public string GetComponDataList() { return PlayerPrefs.GetString("ComponDataList", string.Empty); }
        /// <summary>
        /// Despite the spelling of the method name, this writes ComponDataList, the key that
        /// GetComponDataList reads.
        /// </summary>
        public void SetComnponDataList(string base64) { PlayerPrefs.SetString("ComponDataList", base64); }

        // ---- session ----

        public void SetChooseLevelName(string name) { m_chooseLevelName = name; }
        /// <summary>
        /// Returns the name given to SetChooseLevelName, not a loaded config; null before any call.
        /// </summary>
        public string GetChooseLevelConfig() { return m_chooseLevelName; }
    }
}
