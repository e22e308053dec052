/*
 * Offers a revive after the hero falls. When revives remain, Awake prices one at 10 gems and shows
 * only the gem button. GemRevive either pays and calls ReviveHero or opens the gem shop. CloseUI
 * gives up and shows the game-over screen.
 */
using UnityEngine;
using UnityEngine.UI;


namespace AlbeVex
{
    public class UIContinue : MonoBehaviour
    {
        public Button vidio;
        public Button gembtn;
        public Text gemText;
        public Text revivetext;
        public Image gold;
        public Image gem;
        public AudioClip buyClip;
        public AudioClip callShop;
        private int m_revivePrice;
        private void Awake()
        {
            revivetext.text = TextConfig.GetIns().GetText(340);
                int revivetime = AutoMapConfig.GetIns().ReviveTime;
                // With no revives left, the prefab's default buttons and text stay as they are.
                if(revivetime>0){
                    m_revivePrice = 10;
                    gemText.text = string.Empty + m_revivePrice;
                    gold.gameObject.SetActive(false);
                    gem.gameObject.SetActive(true);
                    revivetext.gameObject.SetActive(false);
                    vidio.gameObject.SetActive(false);
                    gembtn.gameObject.SetActive(true);
                }else{
                }
        }
        /// <summary>
        /// 花费宝石复活
        /// </summary>
        public void GemRevive()
        {
            // Paying deducts the gems, refreshes the currency display, revives the hero, records
            // the spend under a tag built from the game mode, and plays the buy sound.
            if (GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gem) >= m_revivePrice)
            {
                GameManager.GetGameManager().AddCurrencyByType(CurrencyType.Gem,-m_revivePrice);
                AutoGameControl.GetIns().uigame.RefreshGold();
                ReviveHero();
                TrackingManager.GetIns().UseGem(m_revivePrice,"revive_"+AutoMapConfig.GetIns().GameMode);
                GameSound.GetIns().PlaySound(buyClip);
            }
            else
            {
                AutoGameControl.GetIns().uigame.ShowGemShop(3);
                GameSound.GetIns().PlaySound(callShop);
            }
        }
        public void VidioRevive()
        {

        }
        /// <summary>
        /// 复活英雄
        /// </summary>
        public void ReviveHero()
        {
            // Each revive uses up one of AutoMapConfig's remaining revives, the count Awake tests
            // when this UI is created. ReviveHero spends no gems itself.
            AutoMapConfig.GetIns().ReviveTime = AutoMapConfig.GetIns().ReviveTime - 1;
            AutoGameControl.GetIns().currectHero.Revive();
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
            TimeManager.GetIns().SetBaseTime(1f);
        }
        public void CloseUI(){
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
            AutoGameControl.GetIns().uigame.ShowGameOver();
        }
        
    }
}
