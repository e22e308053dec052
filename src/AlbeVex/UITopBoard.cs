/*
 * Shows the player level, gold and gems in the top bar, refreshed every frame. The choose screen's
 * state decides between the player picture and the back button.
 */
namespace AlbeVex
{
    using UnityEngine;
    using UnityEngine.UI;

    public class UITopBoard : MonoBehaviour
    {
        public UIChooseScene uichoose;
        public Text goldText;
        public Text getmText;
        public Text level;
        public Text playername;
        public Button back;
        public Image player;
        private void Start()
        {
            ResetTop();
        }
        public void ResetTop()
        {
            // The stored level counts from 0, so level 0 shows as 1.
            level.text = "" + (GameManager.GetGameManager().GetPlayerLevel() + 1);
            goldText.text = "" + GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gold);
            getmText.text = "" + GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gem);

            // States above 2 show the back button; states 2 and below show the player picture.
            if (uichoose.GetUIState() > 2)
            {
                player.gameObject.SetActive(false);
                back.gameObject.SetActive(true);
            }
            else
            {
                player.gameObject.SetActive(true);
                back.gameObject.SetActive(false);
            }
        }

        public void OpenGoldShop()
        {
        }
        public void OpenGemShop()
        {
        }

        /// <summary>
        /// Polled each frame, so the values follow changes made elsewhere without an event.
        /// </summary>
        private void Update()
        {
            ResetTop();
        }
    }
}
