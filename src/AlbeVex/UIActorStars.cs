/*
 * Shows a hero's passive skills in a row of slot buttons, details for the chosen slot, and buys
 * the chosen skill with currency. SetActor fills the slots from the hero's passive skill IDs
 * through the passive manager and then selects slot 0. SetChoosePassive stores the slot in m_index
 * and fills the name, description, lock text and price. UnlockPossive buys the skill at m_index,
 * so both methods need SetActor to have run first. A skill is level-unlocked when unlockLevel is
 * at most the player level, and bought when its stored state is nonzero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UIActorStars : MonoBehaviour
    {
        public PassiveManager passivemanager;
        public UIChooseScene chooseui;
        public Image slashPic;
        public Image select;
        public Text passiveName;
        public Text passiveDes;
        public Text unlocktext;
        public Button levelup;
        public Text price;
        public Image[] stars;
        public Button[] strength;
       

        /// <summary>
        /// Hero object last given to SetActor; SetChoosePassive and UnlockPossive read its Hero
        /// component again on each call.
        /// </summary>
        private GameObject m_currectactor;
        /// <summary>
        /// Selected slot, written by SetChoosePassive and read by UnlockPossive to find the skill
        /// to buy.
        /// </summary>
        private int m_index;

        public void SetActor(GameObject actor)
        {
            m_currectactor = actor;
            Hero readact = actor.GetComponent<Hero>();
            slashPic.sprite = readact.slashPic;

            // The loop runs over the buttons, not the skills. A slot past the hero's skill count,
            // or whose ID the manager does not resolve, is hidden. Example: 4 buttons and 2 skills
            // show slots 0 and 1 and hide slots 2 and 3.
            for (int i = 0; i < strength.Length; i++)
            {
                PassiveSkill psk = null;
                if (i < readact.passiveSkills.Length)
                {
                    psk = passivemanager.GetPassiveByID(readact.passiveSkills[i]);                   
                }

                if (psk != null)
                {
                    strength[i].gameObject.SetActive(true);
                    // Child 0 of a slot is its icon image, and that icon's child 0 is a lock
                    // overlay shown only while the player level is below unlockLevel.
                    strength[i].transform.GetChild(0).GetComponent<Image>().sprite = psk.icon;
                    if (psk.unlockLevel <= GameManager.GetGameManager().GetPlayerLevel())
                    {
                        strength[i].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                        if (GameManager.GetGameManager().GetPossiveSkillState(psk.ID) == 0)
                        {
                            // A grey tint marks a skill that is level-unlocked but not yet bought
                            // (state 0); white marks a bought skill.
                            strength[i].transform.GetChild(0).GetComponent<Image>().color = new Color(0.7f, 0.7f, 0.7f, 1.0f);
                        }
                        else
                        {
                            strength[i].transform.GetChild(0).GetComponent<Image>().color = Color.white;
                        }
                    }
                    else
                    {
                        strength[i].transform.GetChild(0).GetChild(0).gameObject.SetActive(true);                     
                        // A skill locked by level is greyed as well as overlaid.
                        strength[i].transform.GetChild(0).GetComponent<Image>().color = new Color(0.7f, 0.7f, 0.7f, 1.0f);
                    }
                }
                else
                {
                    strength[i].gameObject.SetActive(false);
                }
            }
            // Selecting slot 0 refreshes the detail panel and moves the highlight. With no skills,
            // the highlight stays put and only the texts are cleared.
            SetChoosePassive(0);
           
        }

        public void SetChoosePassive(int index)
        {
            m_index = index;
            Hero readact = m_currectactor.GetComponent<Hero>();
            PassiveSkill psk = null;
            // The highlight moves only when the hero has a skill at this index.
            if (index < readact.passiveSkills.Length)
            {
                psk = passivemanager.GetPassiveByID(readact.passiveSkills[index]);
                select.transform.position = strength[index].transform.position;
             }

            if (psk != null)
            {
                if (psk.unlockLevel <= GameManager.GetGameManager().GetPlayerLevel())
                {
                    // The lock message is cleared because the same Text is reused for locked
                    // skills.
                    unlocktext.text = string.Empty;
                    passiveName.text = psk.passiveName;
                    passiveDes.text = psk.passiveDes;
                    if (GameManager.GetGameManager().GetPossiveSkillState(psk.ID) == 0)
                    {
                        levelup.gameObject.SetActive(true);
                        // The price is shown only for a skill that is unlocked but not bought; the
                        // buy button is hidden once state is nonzero.
                        price.text = string.Empty + psk.unlockPrice;
                    }
                    else
                    {
                        levelup.gameObject.SetActive(false);
                    }

                }
                else
                {
                    // Locked by level: the name and description are blanked, the required level is
                    // shown, and the buy button stays hidden.
                    passiveName.text = string.Empty;
                    passiveDes.text = string.Empty;
                    unlocktext.text = "unlock in level " + psk.unlockLevel;
                    levelup.gameObject.SetActive(false);
                }
            }
            else
            {
                // With no skill here, only the name and description are cleared; unlocktext,
                // levelup and price keep what the previous selection set.
                passiveName.text = string.Empty;
                passiveDes.text = string.Empty;
               
            }
        }

        public void UnlockPossive()
        {
            Hero readact = m_currectactor.GetComponent<Hero>();
            PassiveSkill psk = null;

            if (m_index < readact.passiveSkills.Length)
            {
                psk = passivemanager.GetPassiveByID(readact.passiveSkills[m_index]);
            }

            // The purchase repeats the display checks (skill present, level reached, not yet
            // bought), so a press that no longer applies does nothing.
            if (psk != null && psk.unlockLevel <= GameManager.GetGameManager().GetPlayerLevel() && GameManager.GetGameManager().GetPossiveSkillState(psk.ID) == 0)
            {
              
                // The price is paid in the skill's own currency type, ctype. Example: a balance of
                // 500 and an unlockPrice of 300 store 200 and set the state to 1.
                int currency = GameManager.GetGameManager().GetCurrencyByType(psk.ctype);
                if (currency >= psk.unlockPrice)
                {
                    GameManager.GetGameManager().SetCurrencyByType(psk.ctype, currency - psk.unlockPrice);
                    GameManager.GetGameManager().SetPossiveSkillState(psk.ID, 1);
                    // can unlock
                    strength[m_index].transform.GetChild(0).GetComponent<Image>().color = Color.white;
                    // Re-running SetChoosePassive hides the buy button now that the state is 1.
                    SetChoosePassive(m_index);
                }
                else
                {
                    // With too little currency, the shop opens and nothing is spent.
                    chooseui.GotuUIShop();
                }
            }
        }



    }
}
