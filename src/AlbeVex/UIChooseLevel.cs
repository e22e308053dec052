using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    /// <summary>
    /// Hub level select for one difficulty (the level NPC's page; the hard NPC's prefab sets
    /// difficulty 1). Section s is open up to GameManager.GetClearSection(dif); in that section
    /// levels up to GetClearLevel(s, dif) are open, in earlier sections all of them. Shows the
    /// chosen level's targets and stars and the section's three reward boxes, and starts the level
    /// through Headquarter.StartLevel.
    /// </summary>
    public class UIChooseLevel : MonoBehaviour
    {
        public int difficulty = 0;

        public Button startgameBtn;
        public Button upgradeBtn;
        public Button prevSectionBtn;
        public Button nextSectionBtn;
        /// <summary>
        /// One button per level of a section; index i chooses level i.
        /// </summary>
        public Button[] levelBtns;
        /// <summary>
        /// One button per section reward box; index i opens box i.
        /// </summary>
        public Button[] boxBtns;
        public Text levelname;
        public Text[] targetText;
        /// <summary>
        /// Star i shows when the chosen level has earned target i (bit 1 &lt;&lt; i).
        /// </summary>
        public Image[] stars;

        /// <summary>
        /// Page pushed by the upgrade button (the equipment page).
        /// </summary>
        public GameObject equipui;
        /// <summary>
        /// Page opened by a box button (UIGetBox).
        /// </summary>
        public GameObject getboxui;

        private int m_section;
        private int m_level;

        void Awake()
        {
            // Opens at the progress frontier, the newest playable level.
            m_section = Mathf.Clamp(GameManager.GetGameManager().GetClearSection(difficulty), 0, SectionCount - 1);
            m_level = Mathf.Clamp(GameManager.GetGameManager().GetClearLevel(m_section, difficulty), 0, LevelCount - 1);
            while (m_section > 0 && !IsOpen(m_section, 0))
            {
                m_section--;
                m_level = LevelCount - 1;
            }
            while (m_level > 0 && !IsOpen(m_section, m_level))
            {
                m_level--;
            }
            Refresh();
        }

        int SectionCount
        {
            get { return Mathf.Max(1, LevelConfig.GetIns().sectionCount); }
        }

        int LevelCount
        {
            get { return Mathf.Max(1, LevelConfig.GetIns().levelInSectionCount); }
        }

        /// <summary>
        /// Unlocked by progress and present in the level table.
        /// </summary>
        public bool IsOpen(int section, int level)
        {
            if (section < 0 || section >= SectionCount || level < 0 || level >= LevelCount)
            {
                return false;
            }
            int clearsection = GameManager.GetGameManager().GetClearSection(difficulty);
            if (section > clearsection)
            {
                return false;
            }
            if (section == clearsection && level > GameManager.GetGameManager().GetClearLevel(section, difficulty))
            {
                return false;
            }
            return LevelConfig.GetIns().GetLevelData(section, level, difficulty) != null;
        }

        public void ChooseLevel(int level)
        {
            if (IsOpen(m_section, level))
            {
                m_level = level;
                Refresh();
            }
        }

        /// <summary>
        /// Moves to the next open section at its newest open level.
        /// </summary>
        public void NextSection()
        {
            if (IsOpen(m_section + 1, 0))
            {
                m_section++;
                m_level = 0;
                while (IsOpen(m_section, m_level + 1))
                {
                    m_level++;
                }
                Refresh();
            }
        }

        public void PrevSection()
        {
            if (m_section > 0 && IsOpen(m_section - 1, 0))
            {
                m_section--;
                m_level = 0;
                Refresh();
            }
        }

        /// <summary>
        /// Closes the page first (which shows the joystick again), then starts the level, whose
        /// exit sequence hides the joystick.
        /// </summary>
        public void StartGame()
        {
            if (!IsOpen(m_section, m_level))
            {
                return;
            }
            LevelData ld = LevelConfig.GetIns().GetLevelData(m_section, m_level, difficulty);
            // Kept for UIGamePlay.GameRestart, which reloads this scene.
            GameManager.GetGameManager().SetChooseLevelName(ld.scname);
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
            AutoGameControl.GetIns().headquarter.StartLevel(m_section, m_level, difficulty);
        }

        public void UpgradeClick()
        {
            if (equipui != null)
            {
                AutoGameControl.GetIns().uigame.PushUI(equipui);
            }
        }

        public void BoxClick(int index)
        {
            List<int> boxes = LevelConfig.GetIns().GetSectionBoxList(m_section, difficulty);
            if (getboxui == null || index < 0 || index >= boxes.Count || LevelConfig.GetIns().GetSectionBoxData(boxes[index]) == null)
            {
                return;
            }
            GameObject ui = AutoGameControl.GetIns().uigame.AddTopUI(getboxui);
            ui.GetComponent<UIGetBox>().SetBoxInforData(boxes[index], gameObject, BoxUnlocked(index));
        }

        /// <summary>
        /// Box i of a section opens at (i + 1) / boxcount of the section's stars, e.g. 5, 10 and 15
        /// of 15.
        /// </summary>
        public bool BoxUnlocked(int index)
        {
            int count = LevelConfig.GetIns().GetSectionBoxList(m_section, difficulty).Count;
            if (count == 0)
            {
                return false;
            }
            int maxstars = LevelCount * 3;
            return GetSectionStars() * count >= (index + 1) * maxstars;
        }

        public int GetSectionStars()
        {
            int total = 0;
            for (int l = 0; l < LevelCount; l++)
            {
                total += CountStars(GameManager.GetGameManager().GetLevelStars(m_section, l, difficulty));
            }
            return total;
        }

        static int CountStars(int starbits)
        {
            int n = 0;
            for (int i = 0; i < 3; i++)
            {
                if ((starbits & (1 << i)) != 0)
                {
                    n++;
                }
            }
            return n;
        }

        /// <summary>
        /// Sent by UIGetBox when it closes.
        /// </summary>
        public void ResetBoxButton()
        {
            List<int> boxes = LevelConfig.GetIns().GetSectionBoxList(m_section, difficulty);
            for (int i = 0; i < boxBtns.Length; i++)
            {
                bool has = i < boxes.Count && LevelConfig.GetIns().GetSectionBoxData(boxes[i]) != null;
                boxBtns[i].gameObject.SetActive(has);
                if (has)
                {
                    // A claimed box is dimmed; an openable one is bright.
                    bool claimed = GameManager.GetGameManager().GetSectionBoxReward(boxes[i]) > 0;
                    Image img = boxBtns[i].GetComponent<Image>();
                    if (img != null)
                    {
                        img.color = claimed || !BoxUnlocked(i) ? new Color(0.5f, 0.5f, 0.5f, 1f) : Color.white;
                    }
                }
            }
        }

        public void Refresh()
        {
            levelname.text = string.Empty + (m_section + 1) + "-" + (m_level + 1);
            for (int i = 0; i < levelBtns.Length; i++)
            {
                levelBtns[i].gameObject.SetActive(i < LevelCount);
                levelBtns[i].interactable = IsOpen(m_section, i);
            }
            prevSectionBtn.interactable = m_section > 0;
            nextSectionBtn.interactable = IsOpen(m_section + 1, 0);
            startgameBtn.interactable = IsOpen(m_section, m_level);

            LevelData ld = LevelConfig.GetIns().GetLevelData(m_section, m_level, difficulty);
            int starbits = GameManager.GetGameManager().GetLevelStars(m_section, m_level, difficulty);
            for (int i = 0; i < targetText.Length; i++)
            {
                bool hastarget = ld != null && i < ld.targetlist.Count && (int)ld.targetlist[i] > 0;
                targetText[i].text = hastarget ? ld.GetTargetText(i) : string.Empty;
            }
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].gameObject.SetActive((starbits & (1 << i)) != 0);
            }
            ResetBoxButton();
        }

        /// <summary>
        /// Back on top of the stack (after the equipment page or a box): progress may have changed.
        /// </summary>
        public void OnShowEnd()
        {
            Refresh();
        }

        public void CloseUI()
        {
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
        }
    }
}
