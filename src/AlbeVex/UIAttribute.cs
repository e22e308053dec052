/*
 * Builds the talent screen, one row per unlock level. Each row is a copy of the talents template
 * holding the attributes that share that level, and the scroll content is then sized to fit. A row
 * whose level is above the player level plus one is shown locked, with half-transparent talent
 * icons. The first talent placed is passed to ChooseTalent, which moves the highlight onto it and
 * hands it to attmodule for the detail panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UIAttribute : MonoBehaviour
    {
        public AttributeConfig attconfig;
        public UIAttributeModule attmodule;
        public Image selectpic;
        public RectTransform contant;
        public TalentList talents;
        Button tutorialbtn;

        void Awake()
        {            
            tutorialbtn = attmodule.Levelup;
            // The template is detached so it is not laid out as a row inside contant; it is hidden
            // after the loop.
            talents.transform.SetParent(null);
            int count = 0;
            bool hasfirst = false;
            // The +1 opens a row at one level above the player level. Example: GetPlayerLevel 4
            // gives 5, so row Lv.5 is open and Lv.6 is locked.
            int playerlv = GameManager.GetGameManager().GetPlayerLevel() + 1;
            int attindex = 0;
            // attindex walks the attributes in order, and a row takes consecutive entries whose
            // unlockLevel equals that of its first entry. Equal levels must therefore be adjacent
            // in the config to share a row. Example: levels [1,1,3] with 3-slot rows give row Lv.1
            // with two talents and one hidden slot, then row Lv.3 with one.
            while (attindex < attconfig.attricons.Length)
            {
                count ++;
                int rowLevel = attconfig.unlockLevel[attindex];
                TalentList tl = Instantiate(talents, contant, false);
                tl.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                tl.unlocklv.text = "Lv." + rowLevel;
                if(playerlv < rowLevel)
                {
                    tl.lockpic.gameObject.SetActive(true);
                    tl.unlockpic.gameObject.SetActive(false);
                    tl.lightpic.gameObject.SetActive(false);
                }
                else
                {
                    tl.lockpic.gameObject.SetActive(false);
                    tl.unlockpic.gameObject.SetActive(true);
                    tl.lightpic.gameObject.SetActive(true);
                }
                // A row holds at most tl.talents.Length entries; further attributes of the same
                // level start another row with the same label.
                for (int i = 0; i < tl.talents.Length; i++)
                {
                    if (attindex < attconfig.attricons.Length )
                    {
                        int talevel = attconfig.unlockLevel[attindex];
                        if (talevel == rowLevel)
                        {
                            tl.talents[i].gameObject.SetActive(true);
                            tl.talents[i].SetTalent(attconfig.GetAttributeByIndex(attindex));
                            tl.talents[i].uiatt = this;
                            if (playerlv < rowLevel)
                            {
                                tl.talents[i].GetComponent<Image>().color = new Color(1,1,1,0.5f);
                            }
                            else
                            {
                                tl.talents[i].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                            }
                            attindex++;

                            if (!hasfirst)
                            {
                                hasfirst = true;
                                ChooseTalent(tl.talents[i]);
                            }
                        }
                        else
                        {
                            // A slot whose attribute belongs to a later level is hidden, and that
                            // attribute becomes the first entry of the next row.
                            tl.talents[i].gameObject.SetActive(false);
                        }
                    }          
                    else
                    {
                        tl.talents[i].gameObject.SetActive(false);
                    }
                }
            }
            talents.gameObject.SetActive(false);
            // The content height is the row count times the template height plus 40 spacing.
            contant.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, count * (talents.GetComponent<RectTransform>().sizeDelta.y + 40f));
        }

        public void ChooseTalent(UITalent uitalent)
        {
            // Reparenting and zeroing anchoredPosition put the highlight at the chosen talent's
            // anchor point.
            selectpic.transform.SetParent(uitalent.transform);
            selectpic.rectTransform.anchoredPosition = new Vector2();
            attmodule.SetAttributeInfor(attconfig, uitalent);
        }

        public Button GetTutorialButton()
        {
            return tutorialbtn;
        }

        public void CloseUI()
        {
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
        }
    }
}
