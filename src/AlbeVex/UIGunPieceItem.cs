/*
 * Shows one gun-piece entry as the gun's icon and an "X" count, for example "X5" for five pieces.
 * A null gun hides both the icon and the count.
 */
using UnityEngine;
using UnityEngine.UI;
namespace AlbeVex
{
    public class UIGunPieceItem:MonoBehaviour
    {
        public Image icon;
        public Text count;
        private GunData m_gd;
        private GameObject m_page;
        public void SetGunpieceData(GunData gd,int num)
        {
            m_gd = gd;
            if (m_gd==null)
            {
                // Hiding both and returning leaves the slot empty, and the count is not written.
                icon.gameObject.SetActive(false);
                count.gameObject.SetActive(false);
                return;
            }
            else
            {
                icon.gameObject.SetActive(true);
                count.gameObject.SetActive(true);
            }
            icon.sprite = m_gd.GetGunObj().GetComponent<GunAttribute>().icon;
            count.text = "X" + num;
        }
    }
}
