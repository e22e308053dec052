using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    /// <summary>
    /// The legacy menu's weapon panel, a page UILevelScene slides in and out like LevelList and
    /// ActorList; opening it scrolls its list back to the top.
    /// </summary>
    public class WeaponList : UIBase
    {
        public ScrollRect scroll;

        void Start()
        {
            InitUI();
            // The panel starts hidden off to the right.
            HideUI(HideUIDir.Right);
        }

        public void ResetScrollPos()
        {
            scroll.verticalNormalizedPosition = 1f;
            scroll.horizontalNormalizedPosition = 0f;
        }
    }
}
