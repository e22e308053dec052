/*
 * Holds image arrays for gem shop buttons, and CloseUI removes this panel's object through the
 * game UI.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UIGemShop : MonoBehaviour
    {
        public Image[] iapbtn;
        public Image[] goldbtn;

        private void Awake()
        {
        }

        public void CloseUI()
        {
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
        }
    }
}
