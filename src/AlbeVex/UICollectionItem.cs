using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    /// <summary>
    /// One collected-reward card in the shop's reward panel: the loot's icon and amount, as
    /// children the caller can hide and reveal (child 0 anchors the pickup effect).
    /// </summary>
    public class UICollectionItem : MonoBehaviour
    {
        public Image icon;
        public Text count;

        public void SetItemData(LootData data)
        {
            icon.sprite = UIBoxItem.GetLootIcon(data);
            count.text = UIBoxItem.GetLootCount(data);
        }
    }
}
