using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// Controller of the legacy hero / weapon / shop menu: one page per UI state (pages[state] is
    /// shown, the others hidden; the top board shows its back button above state 2), and the
    /// chosen hero: an owned hero becomes the current one and shows its passives (UIActorStars),
    /// a locked one shows its unlock card (UIUnlockActor).
    /// </summary>
    public class UIChooseScene : MonoBehaviour
    {
        public GameObject[] pages;
        /// <summary>
        /// The state whose page is the shop.
        /// </summary>
        public int shopState = 3;
        public UIActorStars actorstars;
        public UIUnlockActor unlockactor;
        public UIActorPossive actorpossive;

        private int m_state;

        void Start()
        {
            ChangeUIState(0);
            int index = ActorConfig.GetIns().GetActorIndex(GameManager.GetGameManager().GetCurrectHeroID());
            ChangeActor(index < 0 ? 0 : index);
        }

        public int GetUIState()
        {
            return m_state;
        }

        /// <summary>
        /// Shows the page of that state and hides the others.
        /// </summary>
        public void ChangeUIState(int state)
        {
            m_state = state;
            for (int i = 0; i < pages.Length; i++)
            {
                pages[i].SetActive(i == state);
            }
        }

        /// <summary>
        /// The top board's back button: back to the first page.
        /// </summary>
        public void BackUI()
        {
            ChangeUIState(0);
        }

        public void GotuUIShop()
        {
            ChangeUIState(shopState);
        }

        /// <summary>
        /// Shows hero index of ActorConfig (after an unlock, the newly owned one).
        /// </summary>
        public void ChangeActor(int index)
        {
            ActorConfig config = ActorConfig.GetIns();
            if (index < 0 || index >= config.actorlist.Length)
            {
                return;
            }
            GameObject actor = config.actorlist[index];
            string id = actor.GetComponent<Hero>().actorID;
            bool owned = GameManager.GetGameManager().GetActorState(id) > 0;
            if (owned)
            {
                GameManager.GetGameManager().SetCurrectHero(id);
            }
            if (actorstars != null)
            {
                actorstars.gameObject.SetActive(owned);
                if (owned)
                {
                    actorstars.SetActor(actor);
                }
            }
            if (unlockactor != null)
            {
                unlockactor.gameObject.SetActive(!owned);
                if (!owned)
                {
                    unlockactor.SetActorInfor(config, index);
                }
            }
            if (actorpossive != null)
            {
                actorpossive.SetActorPossive(actor);
            }
        }
    }
}
