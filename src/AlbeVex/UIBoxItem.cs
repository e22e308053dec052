using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    /// <summary>
    /// One reward card (section box rewards, level-clear rewards): the loot's icon and amount. The
    /// icon and the amount are children, so callers can hide and reveal them; child 0 also anchors
    /// the pickup effect.
    /// </summary>
    public class UIBoxItem : MonoBehaviour
    {
        public Image icon;
        public Text count;

        public void SetItemData(LootData data)
        {
            icon.sprite = GetLootIcon(data);
            count.text = GetLootCount(data);
        }

        /// <summary>
        /// The icon of the loot's object: a pickup's icon, a gun's icon or a hero's icon. Drop runs
        /// first (once per entry), so a random pick is fixed before it is shown and later granted.
        /// </summary>
        internal static Sprite GetLootIcon(LootData data)
        {
            if (data == null || data.loottype == LootRewardType.Null)
            {
                return null;
            }
            // Currency and buff objects are picked by id - 1.
            if ((data.loottype == LootRewardType.Currecy || data.loottype == LootRewardType.Buff) && data.id <= 0)
            {
                return null;
            }
            data.Drop();
            GameObject obj = data.GetObj();
            if (obj == null)
            {
                return null;
            }
            AutoRewardBase reward = obj.GetComponent<AutoRewardBase>();
            if (reward != null)
            {
                return reward.icon;
            }
            GunAttribute gun = obj.GetComponent<GunAttribute>();
            if (gun != null)
            {
                return gun.icon;
            }
            Hero hero = obj.GetComponent<Hero>();
            if (hero != null)
            {
                return hero.icon;
            }
            return null;
        }

        /// <summary>
        /// "x" and the amount for counted loot; empty where count means something else (a gun's
        /// stars, a plugin's colour) or for a hero.
        /// </summary>
        internal static string GetLootCount(LootData data)
        {
            if (data == null)
            {
                return string.Empty;
            }
            switch (data.loottype)
            {
                case LootRewardType.Currecy:
                case LootRewardType.Compon:
                case LootRewardType.GunPiece:
                case LootRewardType.Buff:
                    return "x" + data.count;
                case LootRewardType.Gun:
                    // A gun already owned was paid out as pieces.
                    return data.IsRewarded && data.RlootType == LootRewardType.GunPiece ? "x" + data.count : string.Empty;
                default:
                    return string.Empty;
            }
        }
    }
}
