using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    /// <summary>
    /// Confirms a reroll of a gun's skills for GunManager.GetResetSkillPrice() gems: shows the
    /// current skills and the price; on confirm the gems are taken, every skill slot is rerolled
    /// (GunManager.ResetGunSkill), the guns are saved, an equipped gun is reloaded on the hero and
    /// the gun board plays its reset effect. Too few gems opens the gem shop.
    /// </summary>
    public class UIResetGunSkill : MonoBehaviour
    {
        public UISkillInfor[] skillinfors;
        public Text pricetext;
        public Button resetbtn;

        private GunData m_gundata;
        private UIGunBoard m_board;

        public void SetGunData(GunData data, UIGunBoard board)
        {
            m_gundata = data;
            m_board = board;
            Refresh();
        }

        void Refresh()
        {
            for (int i = 0; i < skillinfors.Length; i++)
            {
                skillinfors[i].SetSkillInfor(i < m_gundata.gunSkillList.Count ? m_gundata.gunSkillList[i] : -1, i);
            }
            pricetext.text = string.Empty + GunManager.GetIns().GetResetSkillPrice();
            // A gun without skills has nothing to reroll.
            resetbtn.interactable = m_gundata.gunSkillList.Count > 0;
        }

        public void ResetSkillClick()
        {
            if (m_gundata == null || m_gundata.gunSkillList.Count == 0)
            {
                return;
            }
            int price = GunManager.GetIns().GetResetSkillPrice();
            if (price > GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gem))
            {
                AutoGameControl.GetIns().uigame.ShowGemShop(3);
                return;
            }
            GameManager.GetGameManager().AddCurrencyByType(CurrencyType.Gem, -price);
            AutoGameControl.GetIns().uigame.RefreshGold();
            TrackingManager.GetIns().UseGem(price, "reset_skill");
            GunManager.GetIns().ResetGunSkill(m_gundata.gunid);
            GunManager.GetIns().SaveGunData();
            GunData stored = GunManager.GetIns().GetGunByID(m_gundata.gunid);
            if (stored != null)
            {
                m_gundata = stored;
            }
            // The hero's skill bars come from the equipped guns' skills.
            if (m_gundata.IsEquip && AutoGameControl.GetIns().currectHero != null)
            {
                AutoGameControl.GetIns().currectHero.ReLoadWeapon();
            }
            if (m_board != null)
            {
                m_board.SetGunInfor(m_gundata);
                m_board.PlayResetSkillEffect();
            }
            Refresh();
        }

        public void CloseUI()
        {
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
        }
    }
}
