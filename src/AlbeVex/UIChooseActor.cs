/*
 * Panel for the hero in m_actor. It shows the hero's story and a buy, choose or try button
 * depending on ownership. Buying spends gems; choosing or trying destroys the scene hero and
 * reloads one at the same position. SetActorState runs as a coroutine from Awake and again after a
 * purchase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UIChooseActor : MonoBehaviour
    {
        public RectTransform content;
        public Text story;
        public Text test;
        public Button buybtn;
        public Button choosebtn;
        public Button trybtn;
        public Text iapprice;
        public Text gemprice;
        public Image gempic;
        public GameObject m_actor;

        public AudioClip buyClip;
        public AudioClip callShop;
        /// <summary>
        /// Gem price, set only when the hero is not owned; BuyActor compares it with the player's
        /// gems.
        /// </summary>
        int m_price;

        void Awake()
        {
            StartCoroutine("SetActorState");
        }

        /// <summary>
        /// The story is copied into a measuring Text that is read one frame later. That Text is
        /// then hidden, and the content takes its preferred height.
        /// </summary>
        IEnumerator SetActorState()
        {
            story.text = ActorConfig.GetIns().GetActorDes(m_actor.GetComponent<Hero>().actorID);
            test.text = story.text;
            yield return null;
            float hitght = test.preferredHeight;
            test.gameObject.SetActive(false);
            content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, hitght);
            // A state above 0 counts as owned and shows choose. Otherwise buy shows, with the gem
            // price and the real-money price hidden.
            if (GameManager.GetGameManager().GetActorState(m_actor.GetComponent<Hero>().actorID) > 0)
            {
                buybtn.gameObject.SetActive(false);
                choosebtn.gameObject.SetActive(true);
            }
            else
            {
                buybtn.gameObject.SetActive(true);
                choosebtn.gameObject.SetActive(false);
                iapprice.gameObject.SetActive(false);
                m_price = ActorConfig.GetIns().GetActorPrice(m_actor.GetComponent<Hero>().actorID);
                gemprice.text = "" + m_price;
            }
            // Runs at the end of every pass, so SetTryEnable has to come after SetActorState has
            // finished, a frame after Awake, or the try button is hidden again.
            trybtn.gameObject.SetActive(false);
        }

        public void SetTryEnable()
        {
            trybtn.gameObject.SetActive(true);
            choosebtn.gameObject.SetActive(false);
            buybtn.gameObject.SetActive(false);
        }

        /// <summary>
        /// If the price exceeds the player's gems, it opens the gem shop with argument 3 and plays
        /// the shop sound, and nothing is spent; a price equal to the gems is allowed. Otherwise it
        /// subtracts the gems and marks the hero with state 1. It then refreshes the shown currency
        /// and reruns SetActorState so choose replaces buy, and finally logs the spend and the
        /// purchase.
        /// </summary>
        public void BuyActor()
        {
            
            if (m_price > GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gem))
            {
                AutoGameControl.GetIns().uigame.ShowGemShop(3);
                GameSound.GetIns().PlaySound(callShop);
                return;
            }
            GameSound.GetIns().PlaySound(buyClip);
            GameManager.GetGameManager().AddCurrencyByType(CurrencyType.Gem, -m_price);
            GameManager.GetGameManager().SetActorState(m_actor.GetComponent<Hero>().actorID, 1);
            AutoGameControl.GetIns().uigame.RefreshGold();
              StartCoroutine("SetActorState");
            TrackingManager.GetIns().UseGem(m_price, "buy_actor");
            TrackingManager.GetIns().BuyActor(m_actor.GetComponent<Hero>().actorID);
        }

        /// <summary>
        /// Sets the chosen hero, then keeps the scene hero's position before destroying it so
        /// ReloadHero can spawn at the same spot. It then enables the NavMeshAgent, updates the
        /// headquarter display, removes the enter object and closes the panel.
        /// </summary>
        public void ChooseActor()
        {
            GameManager.GetGameManager().SetCurrectHero(m_actor.GetComponent<Hero>().actorID);
            Vector3 heropos;
            heropos = AutoGameControl.GetIns().currectHero.transform.position;
            Destroy(AutoGameControl.GetIns().currectHero.gameObject);
            AutoGameControl.GetIns().heroLoader.ReloadHero(heropos);
            AutoGameControl.GetIns().currectHero.GetComponent<NavMeshAgent>().enabled = true;
            AutoGameControl.GetIns().headquarter.SetActorShow(AutoGameControl.GetIns().currectHero.actorID);
            AutoGameControl.GetIns().uigame.enterBar.RemoveEnterObject();
            CloseUI();

            TrackingManager.GetIns().ChooseActor(AutoGameControl.GetIns().currectHero.actorID);
        }

        /// <summary>
        /// Same steps as ChooseActor, but it sets a trial hero and logs a trial instead, so changes
        /// to one usually belong in both.
        /// </summary>
        public void TryActor()
        {
            GameManager.GetGameManager().SetTryHero(m_actor.GetComponent<Hero>().actorID);
            Vector3 heropos;
            heropos = AutoGameControl.GetIns().currectHero.transform.position;
            Destroy(AutoGameControl.GetIns().currectHero.gameObject);
            AutoGameControl.GetIns().heroLoader.ReloadHero(heropos);
            AutoGameControl.GetIns().currectHero.GetComponent<NavMeshAgent>().enabled = true;
            AutoGameControl.GetIns().headquarter.SetActorShow(AutoGameControl.GetIns().currectHero.actorID);
            AutoGameControl.GetIns().uigame.enterBar.RemoveEnterObject();
            CloseUI();

            TrackingManager.GetIns().TryActor(AutoGameControl.GetIns().currectHero.actorID);
        }

        public void CloseUI()
        {
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
        }
    }
}
