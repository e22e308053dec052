/*
 * Runs the shop screen, showing currency, purchase items and daily-rotating discounted IAP offers.
 * The offers are drawn at random from the DataConfig discount pool. They are stored in GameManager
 * as a base64 JSON list of pids, so the same offers return until the GunShop date changes. Awake
 * checks the date before ResetShopItem, so a stale list is replaced before it is read. The
 * TimeTick coroutine counts down to the next midnight, then rerolls the offers and rebuilds the
 * items. In the tutorial the IAP and video items are hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

namespace AlbeVex {
    public class UIEquipShop : MonoBehaviour {

        public GameObject uishowview;
        public UIPackageItem vedioitem;
        public UIPackageItem[] weaponitems;
        public UIPackageItem pluginitem;
        public UIButtonGold[] iapitem;

        public RectTransform contet;
        public Text goldtext;
        public Text gemtext;
        public Text resettimetext;

        /// <summary>
        /// Page that receives Refresh when the shop closes; the message requires a receiver.
        /// </summary>
        private GameObject m_callpage;

        void Awake() {

            vedioitem.gameObject.SetActive( false );
            ResetCurrency();
            DateResetCheck();
            ResetShopItem();

            StartCoroutine(TimeTick());
        }

        void Start() {
            ResetContetSize();
        }


        public void ResetContetSize() {
            // The layout input is calculated first so preferredWidth reflects the current children
            // before the content is resized to fit them.
            contet.GetComponent<HorizontalLayoutGroup>().CalculateLayoutInputHorizontal();

            contet.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal,contet.GetComponent<HorizontalLayoutGroup>().preferredWidth );
        }

        public void ResetCurrency() {
            goldtext.text = "" + GameManager.GetGameManager().GetCurrencyByType( CurrencyType.Gold );
            gemtext.text = "" + GameManager.GetGameManager().GetCurrencyByType( CurrencyType.Gem );
        }

        public void SetCallPage(GameObject go) {
            m_callpage = go;
        }

        public void CloseUI() {
            AutoGameControl.GetIns().uigame.RemoveUI( gameObject );
            if ( m_callpage != null ) {
                m_callpage.SendMessage( "Refresh" );
            }
        }

        public void ShowBuyView( GameObject boxobj,List<LootData> rewardlist ) {
            ResetCurrency();
            ResetContetSize();
            // Currency and width are refreshed before the reward view opens on the top UI layer.
            AutoGameControl.GetIns().uigame.AddTopUI( uishowview ).GetComponent<UIPackageShow>().SetShowData( boxobj,rewardlist );
        }

        private void ResetShopItem() {
            if ( AutoGameControl.GetIns().isTutorial ) {

                for ( int count = 0; count < iapitem.Length; count++ ) {
                    iapitem[count].gameObject.SetActive( false );
                }
                vedioitem.gameObject.SetActive( false );
            }
            else {
                string savedlist = GameManager.GetGameManager().GetIapDiscountList();
                JSONArray pids = new JSONArray();

                // An empty saved list means no offers are stored yet, so a new set is drawn.
                if ( savedlist == string.Empty ) {
                    List<IapData> pool = DataConfig.GetIns().GetDiscountList();

                    for ( int count = 0; count < iapitem.Length; count++ ) {
                        // Removing each pick keeps the offers distinct: a pool of 5 with 3 slots
                        // draws from 0-4, then 0-3, then 0-2, so the pool needs at least as many
                        // entries as there are slots.
                        int index = Random.Range( 0,pool.Count );
                        pids.Add( pool[index].pid );
                        pool.RemoveAt( index );
                    }

                    GameManager.GetGameManager().SetIapDiscountList( pids.SaveToBase64() );
                }
                else {
                    pids = JSONArray.LoadFromBase64( savedlist ) as JSONArray;
                }
                for ( int count = 0; count < iapitem.Length; count++ ) {
                    // Slots beyond the number of stored pids are hidden.
                    if ( count < pids.Count ) {
                        iapitem[count].gameObject.SetActive( true );
                        // The node's ToString text is quoted, so the quotes are stripped before
                        // the ID lookup.
                        iapitem[count].SetIapData( DataConfig.GetIns().GetIapDataByID( pids[count].ToString().Replace( "\"",string.Empty ) ),this );
                    }
                    else {
                        iapitem[count].gameObject.SetActive( false );
                    }
                }
            }
        }

        private void DateResetCheck() {
            System.DateTime dt = GameManager.GetGameManager().GetTimeByType( TimeType.GunShop );
            // Local calendar dates are compared; any other date, earlier or later, resets the time
            // and overwrites the saved list.
            if ( System.DateTime.Now.Date != dt.Date ) {
                GameManager.GetGameManager().ResetTimeByType( TimeType.GunShop );
                JSONArray pids = new JSONArray();

                List<IapData> pool = DataConfig.GetIns().GetDiscountList();

                for ( int count = 0; count < iapitem.Length; count++ ) {
                    int index = Random.Range( 0,pool.Count );
                    pids.Add( pool[index].pid );
                    pool.RemoveAt( index );
                }

                GameManager.GetGameManager().SetIapDiscountList( pids.SaveToBase64() );
            }
        }

        IEnumerator TimeTick() {
            System.DateTime dt = GameManager.GetGameManager().GetTimeByType( TimeType.GunShop );
            while ( true ) {
                // Midnight after the stored reset date; ticks are 100ns, so dividing by 10,000,000
                // gives seconds, and 3725 shows as 01:02:05.
                long endtime = dt.AddDays( 1 ).Date.Ticks;
                long nowtime = System.DateTime.Now.Ticks;
                long scd = endtime - nowtime;
                scd/=10000000;
                if(scd>0) {
                    resettimetext.text = "" + ( scd / 3600 ).ToString( "D2" ) + ":" + ( ( scd % 3600 ) / 60 ).ToString( "D2" ) + ":" + ( ( scd % 3600 ) % 60 ).ToString( "D2" );
                }
                else {
                    resettimetext.text = "00:00:00";
                    DateResetCheck();
                    ResetShopItem();
                    ResetContetSize();

                    // The time is re-read so the countdown targets the next midnight instead of
                    // rerolling every tick.
                    dt = GameManager.GetGameManager().GetTimeByType( TimeType.GunShop );
                }

                // Scaled time, so the countdown pauses while timeScale is zero.
                yield return new WaitForSeconds( 0.3f );
            }
        }

        public GameObject GetTutorialBuyButton() {
            return weaponitems[0].onept.transform.parent.gameObject;
        }

        public void OnShowEnd() {
            ResetCurrency();
        }

    }
}
