/*
 * Updates the passive-skill slots for an actor. For each slot it looks up the hero's passive with
 * the same index; slots beyond the hero's list, or whose passive is not found, are left as they
 * were. A passive whose unlock level is at most the player level plus one shows child 0 when its
 * state is nonzero. When the state is 0 it hides child 0, and the first such slot gets a pulsing
 * canunlock marker. Passives above that level hide child 0.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace AlbeVex
{
    public class UIActorPossive : MonoBehaviour
    {
        public PassiveManager passivemanager;
        public Image[] posiveList;
        public Image canunlock;

        public void SetActorPossive(GameObject actor)
        {
            // The marker starts hidden, so it appears only when some slot qualifies.
            canunlock.gameObject.SetActive(false);
            Hero h = actor.GetComponent<Hero>();
            bool canshow = false;
            for (int i = 0; i < posiveList.Length; i++)
            {
                PassiveSkill ps = null;
                // The guard keeps slots beyond the hero's passive list at ps == null.
                if (i < h.passiveSkills.Length)
                    ps = passivemanager.GetPassiveByID(h.passiveSkills[i]);
                if (ps != null)
                {
                    // E.g. at player level 4, unlock level 5 qualifies and 6 does not.
                    if (ps.unlockLevel <= GameManager.GetGameManager().GetPlayerLevel() + 1)
                    {
                        if (GameManager.GetGameManager().GetPossiveSkillState(ps.ID) == 0)
                        {
                            posiveList[i].transform.GetChild(0).gameObject.SetActive(false);
                            ////有解锁能力
                            if (canshow == false)
                            {
                                canunlock.gameObject.SetActive(true);

                                // Any earlier looping tween is killed first so repeated calls do
                                // not stack tweens. The color then runs endlessly between white
                                // and grey every 0.5 s.
                                canunlock.DOKill(false);
                                canunlock.color = Color.white;
                                canunlock.DOColor(new Color(0.5f, 0.5f, 0.5f, 1), 0.5f).SetLoops(-1, LoopType.Yoyo);
                                canunlock.transform.position = posiveList[i].transform.position;
                                canshow = true;
                            }


                        }
                        else
                        {
                            posiveList[i].transform.GetChild(0).gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        ///////未解锁 
                        posiveList[i].transform.GetChild(0).gameObject.SetActive(false);
                    }
                }

            }
        }
    }
}
