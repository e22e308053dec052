using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    /// <summary>
    /// The legacy menu's weapon panel; opening it scrolls its list back to the top.
    /// </summary>
    public class WeaponList : MonoBehaviour
    {
        public ScrollRect scroll;

        public void ResetScrollPos()
        {
            scroll.verticalNormalizedPosition = 1f;
            scroll.horizontalNormalizedPosition = 0f;
        }
    }
}
