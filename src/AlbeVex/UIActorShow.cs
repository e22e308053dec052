using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    /// <summary>
    /// The legacy menu scene's hero view: the shown hero's picture stands on actorbd (which
    /// ActorRotate turns). ResetActorBtn shows the choose button for an owned hero (not clickable
    /// when it already is the current one) or the unlock card for a locked one, and the hero's
    /// passives.
    /// </summary>
    public class UIActorShow : MonoBehaviour
    {
        public GameObject actorbd;
        public Image actorpic;
        public Button choosebtn;
        public UIUnlockActor unlockactor;
        public UIActorPossive actorpossive;

        private GameObject m_actor;

        void Awake()
        {
            // Starts on the player's current hero.
            ActorConfig config = ActorConfig.GetIns();
            int index = config.GetActorIndex(GameManager.GetGameManager().GetCurrectHeroID());
            if (index < 0 && config.actorlist.Length > 0)
            {
                index = 0;
            }
            if (index >= 0)
            {
                ChangeActor(config.actorlist[index]);
            }
        }

        /// <summary>
        /// The hero prefab being shown.
        /// </summary>
        public GameObject GetCurrectActor()
        {
            return m_actor;
        }

        /// <summary>
        /// Shows the hero prefab actor: its picture goes on the stand. The prefab itself is not
        /// instantiated, as a Hero builds its weapons and skills on Awake.
        /// </summary>
        public void ChangeActor(GameObject actor)
        {
            if (actor == null)
            {
                return;
            }
            m_actor = actor;
            Hero hero = actor.GetComponent<Hero>();
            actorpic.sprite = hero.slashPic != null ? hero.slashPic : hero.icon;
            actorbd.transform.localRotation = Quaternion.identity;
        }

        public void ResetActorBtn()
        {
            if (m_actor == null)
            {
                return;
            }
            string id = m_actor.GetComponent<Hero>().actorID;
            bool owned = GameManager.GetGameManager().GetActorState(id) > 0;
            choosebtn.gameObject.SetActive(owned);
            choosebtn.interactable = owned && id != GameManager.GetGameManager().GetCurrectHeroID();
            int index = ActorConfig.GetIns().GetActorIndex(id);
            if (unlockactor != null)
            {
                unlockactor.gameObject.SetActive(!owned && index >= 0);
                if (!owned && index >= 0)
                {
                    unlockactor.SetActorInfor(ActorConfig.GetIns(), index);
                }
            }
            if (actorpossive != null)
            {
                actorpossive.SetActorPossive(m_actor);
            }
        }

        /// <summary>
        /// The choose button: an owned hero becomes the current one.
        /// </summary>
        public void ChooseActor()
        {
            if (m_actor == null)
            {
                return;
            }
            string id = m_actor.GetComponent<Hero>().actorID;
            if (GameManager.GetGameManager().GetActorState(id) > 0)
            {
                GameManager.GetGameManager().SetCurrectHero(id);
                ResetActorBtn();
            }
        }
    }
}
