/*
 * Detail panel for one talent. It shows the current and next values, the gem price, and either a
 * level-up button, a locked-until-level message or a max-level message. SetAttributeInfor stores
 * the config and the UITalent that ResetInfor and LevelUpAttrbute read, so it must be called
 * first. LevelUpAttrbute spends gems and raises the stored level. It then refreshes this panel,
 * the talent, the gold display, and the hero's attributes and life bar.
 */
using UnityEngine;
using UnityEngine.UI;

namespace  AlbeVex
{
    public class UIAttributeModule : MonoBehaviour
    {
        public Image icon;
        public Text attName;
        public Text attDes;
        public Text currectLv;
        public Text nextlv;
        public Text currectValue;
        public Text nextValue;
        public Button Levelup;
        public Text lvGem;
        public GameObject next;
        public Text infor;
        public AudioClip upgradeclip;
        public AudioClip callshop;        
        UITalent m_uitalent;
        AttributeConfig m_config;

        public void SetAttributeInfor(AttributeConfig attribuconfig, UITalent uitalent)
        {
            m_uitalent = uitalent;
            m_config = attribuconfig;
            icon.sprite = attribuconfig.attricons[m_uitalent.attbd.index];
            ResetInfor();
        }

        public void ResetInfor()
        {
            // The stored level for this attribute drives both columns: level for the current
            // values and level + 1 for the preview.
            int level = GameManager.GetGameManager().GetAttributeLevel(m_uitalent.attbd.index);
            AttriButeData curData = m_config.GetAttributeByIndex(m_uitalent.attbd.index, level);
            AttriButeData nextData = m_config.GetAttributeByIndex(m_uitalent.attbd.index,level + 1);
            attDes.text = TextConfig.GetIns().GetText(curData.Describe);
            attName.text = TextConfig.GetIns().GetText(curData.name);
            currectLv.text = string.Empty + level;
            nextlv.text = "/" + curData.maxLevel;
            currectValue.text = curData.ValueDes;
            // The price and next-value parts are shown first and then hidden again in the locked
            // or maxed branches below.
            lvGem.gameObject.SetActive(true);
            lvGem.text = string.Empty + curData.LevelUpPrice;
            next.SetActive(true);
            nextValue.gameObject.SetActive(true);
            nextValue.text = nextData.ValueDes;

            // Same +1 offset as the talent screen. Example: at player level 4, talents that need
            // up to level 5 can be raised.
            if (curData.unlockLevel > GameManager.GetGameManager().GetPlayerLevel() + 1)
            {
                Levelup.gameObject.SetActive(false);
                infor.gameObject.SetActive(true);
                // Text 369 is a template whose %s slot receives the required level.
                infor.text = TextConfig.GetIns().GetText(369).Replace("%s", string.Empty + curData.unlockLevel);
                lvGem.gameObject.SetActive(false);
            }
            else if (level < curData.maxLevel)
            {
                infor.gameObject.SetActive(false);
                Levelup.gameObject.SetActive(true);
            }
            else
            {
                // At maxLevel there is no next value or price, so only text 370 remains.
                lvGem.gameObject.SetActive(false);
                infor.gameObject.SetActive(true);
                infor.text = TextConfig.GetIns().GetText(370);
                next.SetActive(false);
                nextValue.gameObject.SetActive(false);
                Levelup.gameObject.SetActive(false);
            }
        }
        public void LevelUpAttrbute()
        {
            int currceny = GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gem);
            AttriButeData curData = m_config.GetAttributeByIndex(m_uitalent.attbd.index);
            // With too few gems, the gem shop opens with the shop sound and nothing is spent.
            if (currceny < curData.LevelUpPrice)
            {
                AutoGameControl.GetIns().uigame.ShowGemShop(3);
                GameSound.GetIns().PlaySound(callshop);
            }
            else
            {
                // Gems are deducted and the spend is reported first; the level then rises only
                // while below maxLevel.
                GameManager.GetGameManager().AddCurrencyByType(CurrencyType.Gem, -curData.LevelUpPrice);
                TrackingManager.GetIns().UseGem(curData.LevelUpPrice, "upgrade_talent");
                int level = GameManager.GetGameManager().GetAttributeLevel(m_uitalent.attbd.index);
                if (level < curData.maxLevel)
                {
                    level++;                   
                    GameManager.GetGameManager().SetAttributeLevel(m_uitalent.attbd.index, level);
                }
                ResetInfor();
                // The talent is refreshed so its icon shows the new level without rebuilding the
                // screen.
                m_uitalent.SetTalent(m_config.GetAttributeByIndex(m_uitalent.attbd.index));
                AutoGameControl.GetIns().uigame.RefreshGold();
                // Hero attributes are recomputed so the new talent level applies at once, and the
                // life bar is redrawn to match.
                AutoGameControl.GetIns().currectHero.ResetAttribute(0, GameManager.GetGameManager().GetPlayerLevel(), 0);
                AutoGameControl.GetIns().uigame.heroBar.RefreshLifeBar();

                TrackingManager.GetIns().UpgradeTalent(m_config.namestring[m_uitalent.attbd.index], level);
                GameSound.GetIns().PlaySound(upgradeclip);
            }
        }
        
    }
}
