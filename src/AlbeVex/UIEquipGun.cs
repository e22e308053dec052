/*
 * Lists the hero's equipped guns as buttons, each showing a quality frame and an icon. Clicking
 * one swaps the gun passed to SetEquipInfor into that slot. The swap saves the gun data, reloads
 * the hero's weapon and closes the panel. SetEquipInfor must run before GunBtnClick.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace AlbeVex {
    public class UIEquipGun : MonoBehaviour {

        public Button[] equipsgun;

        public Sprite[] board;

        private GunData m_gd;
        private List<GunData> m_equiplist;

        public void SetEquipInfor( GunData gd ) {
            m_gd = gd;
            m_equiplist = GunManager.GetIns().GetEquipGunList(); 
            for(int count=0;count< equipsgun.Length; count++) {
                if ( count < m_equiplist.Count ) {
                    equipsgun[count].gameObject.SetActive( true );
                    // board is indexed by the gun's quality value.
                    equipsgun[count].GetComponent<Image>().sprite = board[m_equiplist[count].GunQuelty];
                    equipsgun[count].transform.GetChild( 0 ).GetComponent<Image>().sprite = m_equiplist[count].GetGunObj().GetComponent<GunAttribute>().icon;
                }
                else {
                    equipsgun[count].gameObject.SetActive( false );
                }
            }
        }

        public void GunBtnClick(int index) {
            // Slot numbers are 1-based; if the clicked entry has state 0, the slot falls back to
            // index + 1, so index 0 gives slot 1.
            int equepindex = m_equiplist[index].equepState;

            if ( equepindex == 0 ) {
                equepindex = index + 1;
            }

            // The old gun is cleared before the new one is set, so clicking the selected gun's own
            // slot leaves it equipped there.
            GunManager.GetIns().SetGunEquip( m_equiplist[index].gunid,0 );
            GunManager.GetIns().SetGunEquip( m_gd.gunid,equepindex );
            GunManager.GetIns().SaveGunData();

            AutoGameControl.GetIns().currectHero.ReLoadWeapon();
            AutoGameControl.GetIns().uigame.SwapBtnShowCheck();

            CloseUI();
        }

        public void CloseUI() {
            AutoGameControl.GetIns().uigame.RemoveUI( gameObject );
        }
    }
}
