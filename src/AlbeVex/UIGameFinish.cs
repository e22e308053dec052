/*
 * Shows the level-finish screen and records the result. Awake merges this run's star bitmask into
 * the saved one, unlocks the next level or section, rolls and grants rewards, and sends tracking
 * events. It also sets the base time to 0.1, so every tween and wait here runs on unscaled real
 * time. The screen then advances through showStep: 0 after Awake, 1 once OnFirstShowEnd starts the
 * target and star animation, and 2 once ShowReward reveals the reward items. GameFinish moves from
 * step 1 to the rewards and from step 2 out of the screen.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UIGameFinish : MonoBehaviour
    {
        public RectTransform finishboard;
        public RectTransform targetboard;
        public RectTransform rewardboard;

        public AudioClip showStarClip;

        public Image[] stars;
        public Image[] target;
        public Image[] targetmark;
        public Text[] targetText;

        /// <summary>
        /// Hidden template for reward items. SetRewardValue clones it under the same parent for
        /// each granted reward.
        /// </summary>
        public UIBoxItem itemmodu;
        public AudioClip awakesound;

        public GameObject tx_huoquEffect;

        /// <summary>
        /// Real-time gap in seconds between the reveals of one reward item and the next in
        /// ShowReward1.
        /// </summary>
        public float m_nexTime = 1f;

        /// <summary>
        /// Real-time wait in seconds between an item's pickup effect and the moment the item itself
        /// appears, used by DelayTime.
        /// </summary>
        public float m_delayTime = 0.6f;
        
        /// <summary>
        /// Reward items in the order SetRewardValue granted them. DelayTime looks items up by their
        /// index in this list.
        /// </summary>
        private List<UIBoxItem> m_list = new List<UIBoxItem>();

        /// <summary>
        /// Bitmask of targets met: 1 for the first target, 2 for the second and 4 for the third.
        /// </summary>
        private int m_oldstarflag;
        private int m_newstarflag;

        private Vector3 finishpos;
        private int showStep;

        private int goldrewardnum;
        private int gemrewardnum;

        void Awake()
        {
            int gameDifficulty = AutoMapConfig.GetIns().GameDifficulty;
            
            int sectionComplete = GameManager.GetGameManager().GetClearSection(gameDifficulty);
            int levelComplete = GameManager.GetGameManager().GetClearLevel(sectionComplete, gameDifficulty);

            int section = AutoMapConfig.GetIns().GameSection;
            int level = AutoMapConfig.GetIns().GameLevel;

            m_oldstarflag = GameManager.GetGameManager().GetLevelStars(section, level, gameDifficulty);

            // OR keeps stars earned on earlier runs. For example, a saved 3 (targets one and two)
            // combined with a run meeting only target three (1+4=5) is stored as 7.
            m_newstarflag = m_oldstarflag | GetStarNumber();

            GameManager.GetGameManager().SetLevelStars(section, level, gameDifficulty, m_newstarflag);

            // Unlocking is only attempted when the section just played is the furthest cleared
            // section and a later section exists.
            SetTargetText();

            //解锁
            if (sectionComplete == section && section < LevelConfig.GetIns().sectionCount)
            {
                // From here on, section and level describe the candidate next level, not the level
                // just played.
                level++;
                // Nothing is unlocked when the next level is already at or below the saved
                // progress, as on a replay of an earlier level.
                if (level > levelComplete)
                {
                    // Past the last index in the section, the first level of the next section is
                    // unlocked instead. For example, with 10 levels per section, finishing level 9
                    // gives 10, which moves on to level 0 of section+1 when that section exists.
                    if (level < LevelConfig.GetIns().levelInSectionCount)
                    {
                        //关卡解锁
                        GameManager.GetGameManager().SetClearLevel(section, level, gameDifficulty);
                    }
                    else
                    {
                        //新的章节解锁
                        level = 0;
                        section++;
                        if (section < LevelConfig.GetIns().sectionCount)
                        {
                            GameManager.GetGameManager().SetClearSection(section, gameDifficulty);
                            GameManager.GetGameManager().SetClearLevel(section, level, gameDifficulty);
                        }
                    }
                }
            }

            finishpos = finishboard.anchoredPosition3D;
            // Assumes stars and target hold at least three entries. They stay hidden until
            // PlayTargetShow reveals them.
            for (int i = 0; i < 3; i++)
            {
                stars[i].gameObject.SetActive(false);
                target[i].gameObject.SetActive(false);
            }

            targetboard.gameObject.SetActive(true);
            rewardboard.gameObject.SetActive(false);
            showStep = 0;
            // Rewards are rolled and granted here, before anything is shown. ShowReward only
            // animates what m_list already holds.
            SetRewardValue();
            if (AutoMapConfig.GetIns().GameMode == GameMode.Level)
            {
                // Difficulty 0 events use the plain "level_section_level" name, while other
                // difficulties append the difficulty. LevelScore gets this run's star count, not
                // the merged mask.
                if (AutoMapConfig.GetIns().GameDifficulty == 0)
                {
                    TrackingManager.GetIns().ClearLevel("level_" + AutoMapConfig.GetIns().GameSection + "_" + AutoMapConfig.GetIns().GameLevel);
                    TrackingManager.GetIns().LevelScore("level_" + AutoMapConfig.GetIns().GameSection + "_" + AutoMapConfig.GetIns().GameLevel, this.GetStarCoundNumber());
                }
                else
                {
                    TrackingManager.GetIns().ClearLevel("level_" + AutoMapConfig.GetIns().GameSection + "_" + AutoMapConfig.GetIns().GameLevel + "_" + AutoMapConfig.GetIns().GameDifficulty);
                    TrackingManager.GetIns().LevelScore("level_" + AutoMapConfig.GetIns().GameSection + "_" + AutoMapConfig.GetIns().GameLevel + "_" + AutoMapConfig.GetIns().GameDifficulty, this.GetStarCoundNumber());
                }
            }
            else if (AutoMapConfig.GetIns().GameMode == GameMode.Challenge)
            {
                TrackingManager.GetIns().ClearLevel("Challenge");
            }

            // 0.1 slows the game behind the screen, which is why the animations below use
            // SetUpdate(true) and WaitForSecondsRealtime.
            TimeManager.GetIns().SetBaseTime(0.1f);
        }

        public void WatchCallBack(int state)
        {
            TrackingManager.GetIns().WatchVidio("Clear_Watch", state);
        }

        void SetTargetText()
        {
            LevelData ld = LevelConfig.GetIns().GetLevelData(AutoMapConfig.GetIns().GameSection, AutoMapConfig.GetIns().GameLevel, AutoMapConfig.GetIns().GameDifficulty);
            targetText[0].text = ld.GetTargetText(0);
            targetText[1].text = ld.GetTargetText(1);
            targetText[2].text = ld.GetTargetText(2);
        }

        /// <summary>
        /// Builds this run's bitmask. Bit 1 is always set for clearing, bit 2 is set if target 1 is
        /// met and bit 4 if target 2 is met. Index 0 of targetlist is not checked.
        /// </summary>
        public int GetStarNumber()
        {
            int starflag = 1;
            LevelData ld = LevelConfig.GetIns().GetLevelData(AutoMapConfig.GetIns().GameSection, AutoMapConfig.GetIns().GameLevel, AutoMapConfig.GetIns().GameDifficulty);
            if (HasTargetValue(ld.targetlist[1], ld.targetvalue[1]))
            {
                starflag += 2;
            }
            if (HasTargetValue(ld.targetlist[2], ld.targetvalue[2]))
            {
                starflag += 4;
            }
            return starflag;
        }

        /// <summary>
        /// Same checks as GetStarNumber but counted, giving a value from 1 to 3.
        /// </summary>
        public int GetStarCoundNumber()
        {
            int starcount = 1;
            LevelData ld = LevelConfig.GetIns().GetLevelData(AutoMapConfig.GetIns().GameSection, AutoMapConfig.GetIns().GameLevel, AutoMapConfig.GetIns().GameDifficulty);
            if (HasTargetValue(ld.targetlist[1], ld.targetvalue[1]))
            {
                starcount += 1;
            }
            if (HasTargetValue(ld.targetlist[2], ld.targetvalue[2]))
            {
                starcount += 1;
            }
            return starcount;
        }

        /// <summary>
        /// ClearTime needs a play time strictly below the value, and HeroLife a life percent
        /// strictly above it. Any other target type returns false.
        /// </summary>
        bool HasTargetValue(LevelTarget targettype, float targetvalue)
        {
            float checkvalue = 0;
            switch (targettype)
            {
                case LevelTarget.ClearLevel:
                    return true;
                case LevelTarget.ClearTime:
                    checkvalue = AutoGameControl.GetIns().uigame.GetPlayTime();
                    if (checkvalue < targetvalue)
                    {
                        return true;
                    }
                    break;
                case LevelTarget.HeroLife:
                    checkvalue = AutoGameControl.GetIns().currectHero.m_lifePercent;
                    if (checkvalue > targetvalue)
                    {
                        return true;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Starts the target animation and allows GameFinish to move on to the rewards.
        /// </summary>
        public void OnFirstShowEnd()
        {
            showStep = 1;
            StartCoroutine("PlayTargetShow");
            AutoMapConfig.GetIns().PlayVideo = 0;
        }

        /// <summary>
        /// Waits one frame, then steps through the three targets at 0.3 s real-time intervals.
        /// Earned stars fill stars[] from the left through starindex, not by target slot. For
        /// example, mask 5 lights stars[0] for target 0 and stars[1] for target 2.
        /// </summary>
        IEnumerator PlayTargetShow()
        {
            yield return null;
            int starindex = 0;
            int[] starflag = new int[] { 1, 2, 4 };
            for (int i = 0; i < 3; i++)
            {
                target[i].gameObject.SetActive(true);
                targetText[i].gameObject.SetActive(true);
                // An unearned target gets no star, and its check mark is hidden.
                if ((m_newstarflag & starflag[i]) > 0)
                {
                    stars[starindex].gameObject.SetActive(true);
                    stars[starindex].transform.localScale = new Vector3();
                    stars[starindex].transform.DOScale(new Vector3(1, 1, 1), 0.3f).SetUpdate(true).SetEase(Ease.OutBack);
                    starindex++;

                    targetmark[i].gameObject.SetActive(true);
                    targetmark[i].transform.localScale = new Vector3();
                    targetmark[i].transform.DOScale(new Vector3(1, 1, 1), 0.3f).SetUpdate(true).SetEase(Ease.OutBack);

                    GameSound.GetIns().PlaySound(showStarClip);
                }
                else
                {
                    targetmark[i].gameObject.SetActive(false);
                }
                yield return new WaitForSecondsRealtime(0.3f);
            }
        }

        /// <summary>
        /// For each reward entry, the loot type must not be Null, and the 1-based target index it
        /// names must be met. A random roll below the entry's probability then grants the reward,
        /// so a probability of 0.25 succeeds only on rolls under 0.25.
        /// </summary>
        public void SetRewardValue()
        {
            LevelData ld = LevelConfig.GetIns().GetLevelData(AutoMapConfig.GetIns().GameSection, AutoMapConfig.GetIns().GameLevel, AutoMapConfig.GetIns().GameDifficulty);
            itemmodu.gameObject.SetActive(false);
            for (int i = 0; i < ld.rewardtargetindexlist.Count; i++)
            {
                if (ld.rewwardlootdatalist[i].loottype != LootRewardType.Null)
                {
                    int targetindex = ld.rewardtargetindexlist[i] - 1;
                    if (HasTargetValue(ld.targetlist[targetindex], ld.targetvalue[targetindex]))
                    {
                        if (Random.Range(0f, 1f) < ld.rewardprobabilitylist[i])
                        {
                            ld.AddReward(i);

                            UIBoxItem item = Instantiate<UIBoxItem>(itemmodu, itemmodu.transform.parent, false);
                            item.gameObject.SetActive(true);

                            // The clone's image and children stay hidden until DelayTime turns
                            // them on. Only the scale tween runs now.
                            item.GetComponent<Image>().enabled = false;
                            foreach (Transform t in item.transform)
                            {
                                t.gameObject.SetActive(false);
                            }
                            item.SetItemData(ld.rewwardlootdatalist[i]);

                            item.transform.localScale = new Vector3();
                            // The delay comes from the entry index i, not from the number of items
                            // shown, so skipped entries leave gaps in the stagger.
                            item.transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetDelay(i * 0.15f).SetUpdate(true);
                            m_list.Add(item);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Restores base time 1 and spawns a one-second pickup effect at each item's first child.
        /// Items are m_nexTime real seconds apart, and each is revealed later by DelayTime.
        /// </summary>
        IEnumerator ShowReward1()
        {
            for (int i = 0; i < m_list.Count; i++)
            {
                TimeManager.GetIns().SetBaseTime(1f);

                GameObject eff = Instantiate(tx_huoquEffect, m_list[i].transform);
                eff.transform.position = m_list[i].transform.GetChild(0).position;
                Destroy(eff, 1f);

                StartCoroutine(DelayTime(i));

                yield return new WaitForSecondsRealtime(m_nexTime);
            }
        }
        
        /// <summary>
        /// Turns on the item's image and every child, playing awakesound once per child.
        /// </summary>
        IEnumerator DelayTime(int i)
        {
            yield return new WaitForSecondsRealtime(m_delayTime);

            m_list[i].GetComponent<Image>().enabled = true;

            foreach (Transform t in m_list[i].transform)
            {
                GameSound.GetIns().PlaySound(awakesound);
                t.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Swaps the target board for the reward board and sets showStep to 2, so the next
        /// GameFinish call closes the screen.
        /// </summary>
        public void ShowReward()
        {
            targetboard.gameObject.SetActive(false);
            rewardboard.gameObject.SetActive(true);

            StartCoroutine(ShowReward1());
            showStep = 2;
        }

        IEnumerator PlayShowReward()
        {
            yield return null;
        }

        /// <summary>
        /// Leaves the screen whatever showStep is, with the same steps as the step-2 branch of
        /// GameFinish.
        /// </summary>
        public void GameOver()
        {
            TimeManager.GetIns().SetBaseTime(1f);
            AutoGameControl.GetIns().uigame.GameFinish();
            AutoGameControl.GetIns().uigame.RemoveUI(this.gameObject);
        }

        /// <summary>
        /// At step 0 this does nothing, because the target animation has not started yet.
        /// </summary>
        public void GameFinish()
        {
            if (showStep == 1)
            {
                ShowReward();
            }
            else if (showStep == 2)
            {
                TimeManager.GetIns().SetBaseTime(1f);
                AutoGameControl.GetIns().uigame.GameFinish();
                AutoGameControl.GetIns().uigame.RemoveUI(this.gameObject);
            }
        }
    }
}
