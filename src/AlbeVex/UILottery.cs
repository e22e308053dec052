/*
 * Lottery entry popup. It prices the next draw when created; on press it either sends the player
 * to the gem shop or charges gold, closes itself and starts the lottery module held at
 * mapModuleList index 6.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace AlbeVex
{

    public class UILottery : MonoBehaviour
    {
        public GameObject board;
        public Button playBtn;
        public Text goldprise;
        public Text free;
        public AudioClip lotteryclip;
        public AudioClip callShop;
        int m_price = 0;
        int m_lotteryLevel;

        private void Awake()
        {
            m_lotteryLevel = GameManager.GetGameManager().GetLotteryTime();
            // The price is fixed here for the popup's lifetime; zero or less shows the free label
            // instead.
            m_price = DataConfig.GetIns().GetLotteryPrice(1, m_lotteryLevel);
            if (m_price > 0)
            {
                goldprise.text = string.Empty + m_price;
                free.gameObject.SetActive(false);
                goldprise.gameObject.SetActive(true);
            }
            else
            {
                free.gameObject.SetActive(true);
                goldprise.gameObject.SetActive(false);
            }
        }

        public void CloseUI()
        {
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
            AutoGameControl.GetIns().headquarter.mapModuleList[6].GetComponent<LotteryModule>().StopLottery();
        }

        public void PressLottery()
        {
            /// gold not enought , show purchase
            if (m_price > GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gold))
            {
                // When the price is above current gold, the gem shop opens and this popup stays
                // open.
                AutoGameControl.GetIns().uigame.ShowGemShop(2);
                GameSound.GetIns().PlaySound(callShop);
            }
            else
            {
                GameSound.GetIns().PlaySound(lotteryclip);
                // Gold is deducted, refreshed and tracked only for a paid draw; a free draw goes
                // straight to the module.
                if (m_price > 0)
                {
                    GameManager.GetGameManager().AddCurrencyByType(CurrencyType.Gold, -m_price);
                    AutoGameControl.GetIns().uigame.RefreshGold();
                    TrackingManager.GetIns().UseGold(m_price, "Lottery");
                }
                AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
                // The module receives the charged price and the lottery level read in Awake.
                AutoGameControl.GetIns().headquarter.mapModuleList[6].GetComponent<LotteryModule>().StartLottery(m_price, m_lotteryLevel);
            }
        }
    }

}
