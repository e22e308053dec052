/*
 * Manages a tabbed equipment screen in which buttons and pages share the same indices. ChangePage
 * shows only the chosen page and disables its button while enabling the others. OnShowEnd forwards
 * a refresh to the current page.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex {
    public class UIEquip : MonoBehaviour {

        public Button[] buttons;

        public GameObject[] equippage;

        private int m_index;

        void Awake() {
            // -1 matches no page, so the first ChangePage(0) always takes effect.
            m_index = -1;
            ChangePage( 0 );
        }

        public void CloseUI() {
            AutoGameControl.GetIns().uigame.RemoveUI( gameObject );
        }

        public void GunPage() {
            ChangePage( 0 );
        }

        public void PluginPage() {
            ChangePage( 1 );
        }

        public void ComponPage() {
            ChangePage( 2 );
        }

        public void ChangePage(int page) {
            // Selecting the page already shown does nothing.
            if ( m_index != page ) {
                m_index = page;
                for ( int count = 0; count < equippage.Length; count++ ) {
                    if ( m_index == count ) {
                        equippage[count].gameObject.SetActive( true );
                    }
                    else {
                        equippage[count].gameObject.SetActive( false );
                    }
                }
                // The two arrays are looped separately, so an index beyond one array just leaves
                // all of that array's entries active or enabled.
                for ( int count = 0; count < buttons.Length; count++ ) {
                    if ( m_index == count ) {
                        buttons[count].interactable = false;
                    }
                    else {
                        buttons[count].interactable = true;
                    }
                }
            }
        }

        public void ReloadPage(int page) {
            // The page may lack an OnShowEnd handler; DontRequireReceiver suppresses the error.
            equippage[page].SendMessage("OnShowEnd",SendMessageOptions.DontRequireReceiver);
        }

        public void OnShowEnd() {
            ReloadPage( m_index );
        }

        public GameObject GetTutorialChooseGun() {
            return equippage[0].GetComponent<UIGunItemPage>().GetEquipChooseItem();
        }


    }
}
