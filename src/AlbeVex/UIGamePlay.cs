/*
 * Runs the in-battle HUD. It keeps widget references, refreshes currency each frame and advances a
 * play timer each fixed step. It also pools damage texts and tracks one life bar per monster.
 * Popup screens sit in a stack of two parallel lists. While any popup is open, the virtual
 * joystick is hidden, the top board is slid away and the hero camera is blurred, and removing the
 * last popup undoes all three. Game-flow calls set the TimeManager base time (0 to freeze, 1 to
 * resume) and send messages to the act director. The Cancel button goes to the top popup's CloseUI
 * or pauses the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UIGamePlay : MonoBehaviour
    {
        public Camera uicamera;
        public RectTransform topboard;
        public UIVirualJoy virualjoy;

        public UIBossLifeBar bosslifeBar;

        public UIHeroBar heroBar;
        public Text gametime;
        public Text gameLevel;
        public UISkillCooldownBar skillBar1;
        public UISkillCooldownBar skillbar2;
        public UISkillCooldownBar skillbar3;
        public UIEnterBar enterBar;
        public UISwapGun swapBtn;

        public UIAttackLifeBar attacklifebar;
        public UIDamageText damagetext;
        public UIBuffBar buffbar;
        public UIChargeBar chargebar;

        public GameObject clearui;
        public UIGunMiniInfor gunMiniInfor;

        public Text gold;
        public Text gemtext;
        public UICollectItem collectitem;
        public UITextInfor textinfor;

        public GameObject pauseui;
        public GameObject optionui;
        public GameObject countinueui;
        public GameObject gameoverui;
        public GameObject gameFinishui;
        public GameObject currencyui;
        public GameObject uitransition;
        public UITutorial tutorialui;
        public GameObject dialogueui;
        [HideInInspector]
        public GameObject hero;
        /// <summary>
        /// Seconds of play, built from fixedDeltaTime steps and read by GetPlayTime, such as the
        /// finish screen's ClearTime check.
        /// </summary>
        float m_playtime;

        void Awake()
        {
            SkillConfig skillconfig = SkillConfig.GetIns();
            MusicInit();
            // Fills the damage text pool in Awake, so ShowDamageText can index it from the first
            // hit.
            DamageTextPoor();
        }

        void Start()
        {
            Resources.UnloadUnusedAssets();
            uitransition.SetActive(false);
            // Turns off the blur that popups turn on, starting the battle unblurred.
            AutoGameControl.GetIns().heroCamera.mycamera.GetComponent<UnityStandardAssets.ImageEffects.Blur>().enabled = false;
            RefreshGold();
            skillBar1.uigameplay = this;
            skillbar2.uigameplay = this;
            skillbar3.uigameplay = this;
            m_playtime = 0;
        }

        public void MusicInit()
        {
            // The scene named "archor" plays the head music. Other scenes pick groupbgm by the map
            // group index.
            if (SceneManager.GetActiveScene().name == "archor")
            {
                GameSound.GetIns().PlayMusic(GameSound.GetIns().headbgm);
            }
            else
            {
                int group = AutoMapConfig.GetIns().GetGroup();
                GameSound.GetIns().PlayMusic(GameSound.GetIns().groupbgm[group]);
            }
        }

        public void SetHero(GameObject hr)
        {
            hero = hr;
            // With a null hero, only the field is cleared and the hero bar keeps its previous
            // hero.
            if (hero != null)
            {
                heroBar.SetHero(hero.GetComponent<Hero>());
                SwapBtnShowCheck();
            }
        }

        /// <summary>
		/// 检查枪械交换按钮是否显示
		/// </summary>
        public void SwapBtnShowCheck() {
            swapBtn.ResetIcon();
            // The swap button shows only when two or more guns are equipped.
            if (GunManager.GetIns().GetEquipGunList().Count > 1)
            {
                swapBtn.gameObject.SetActive(true);
            }
            else {
                swapBtn.gameObject.SetActive(false);
            }
        }

        #region 基础

        void Update()
        {
            RefreshGold();
            // Reacts on release of the Cancel button, once per press.
            if (Input.GetButtonUp("Cancel"))
            {
                CancelPress();
            }
        }

        void FixedUpdate()
        {
            // The timer advances here, so it counts fixed steps rather than rendered frames.
            TimeUpdate();
        }
        #endregion
        /// <summary>
        /// 显示暂停界面 暂停时禁用虚拟摇杆
        /// </summary>
        public void PauseGame()
        {
            virualjoy.HideVirualJoy();
            PushUI(pauseui);
            TimeManager.GetIns().SetBaseTime(0);
        }


        /// <summary>
        /// 游戏结束退出战斗场景 回到主页  需要启用虚拟摇杆
        ///target[0]:headquters/[1]:shopstore/-1:not headquters
        /// </summary>
        /// <param name="topos"></param>
        public void GameExit(int topos)
        {
            // Time is restored before leaving, so the next scene does not start frozen.
            TimeManager.GetIns().SetBaseTime(1);
            virualjoy.ShowVirualJoy();
            AutoGameControl.GetIns().actDirector.SendMessage("GotoHeadquatersByPos", topos);
        }

        /// <summary>
        /// 重启游戏开头的StartScene
        /// </summary>
        public void GotoStartScreen()
        {
            TimeManager.GetIns().SetBaseTime(1);
            GameManager.GetGameManager().gotoNextScene("StartScene");
        }


        /// <summary>
        /// 退出战斗场景进入游戏界面
        /// </summary>
        public void GameFinish()
        {
            TimeManager.GetIns().SetBaseTime(1);
            AutoGameControl.GetIns().actDirector.SendMessage("GotoNextLevel");
        }

        /// <summary>
        /// 回到游戏 停止暂停
        /// </summary>
        public void GameResume()
        {
            virualjoy.ShowVirualJoy();
            TimeManager.GetIns().SetBaseTime(1);
        }

        public void GameRestart()
        {
            TimeManager.GetIns().SetBaseTime(1);
            // With no chosen level config nothing is loaded, though the base time has already been
            // set back to 1.
            string lv = GameManager.GetGameManager().GetChooseLevelConfig();
            Debug.Log("restart lv = " + lv);
            if (lv != null)
            {
                GameManager.GetGameManager().SetChooseLevelName(lv);
                GameManager.GetGameManager().gotoNextScene(lv);
            }
        }

        /// <summary>
        /// 触发屏幕闪光
        /// </summary>
        /// <param name="color">Color.</param>
        /// <param name="time">Time.</param>
        public void FlashScreen(Color color, int time)
        {

        }

        /// <summary>
		/// 拾取掉落物后弹出的文字描述
		/// </summary>
        public void ShowAddItem(GameObject target,LootData ld)
        {
            collectitem.AddCollectItem(target,ld);
        }

        /// <summary>
        /// 显示怪物的buff进度条
        /// </summary>
        public void ShowBuff(GameObject target, Sprite icon, float timelen)
        {
            // A null icon leaves the prefab's sprite. The bar fills from 0 to 1 over timelen and
            // is destroyed at the same moment.
            UIBuffBar buff = Instantiate<UIBuffBar>(buffbar, this.transform, false);
            if (icon != null)
            {
                buff.icon.sprite = icon;
            }

            buff.gameObject.SetActive(true);
            buff.m_target = target;
            buff.GetComponent<Image>().fillAmount = 0;
            buff.GetComponent<Image>().DOFillAmount(1, timelen);
            Destroy(buff.gameObject, timelen);
            buff.UpdatePosition();
        }

        public UIChargeBar ShowChargeUI(GameObject target, float number)
        {
            // Returns the bar to the caller, which owns it from then on. No reference is kept
            // here.
            UIChargeBar cb = Instantiate<UIChargeBar>(chargebar, this.transform, false);
            cb.SetCharge(target, number);
            cb.UpdatePosition();
            return cb;
        }

        public GameObject ShowClearUI()
        {
            return Instantiate<GameObject>(clearui, this.transform, false);
        }

        /// <summary>
        /// 显示怪物的血量
        /// </summary>
        /// <param name="monster"></param>
        /// <param name="totolvalue"></param>
        /// <param name="tovalue"></param>
        Dictionary<int, UIAttackLifeBar> showingLifeBar = new Dictionary<int, UIAttackLifeBar>();
        /// <summary>
        /// Both fractions are clamped to 0–1, so 1.3 becomes 1 and -0.2 becomes 0. totolvalue is
        /// only used when a new bar is made, while tovalue updates an existing bar.
        /// </summary>
        public void ShowMonsterLifeBar(GameObject monster, float totolvalue, float tovalue)
        {
            if (totolvalue > 1)
            {
                totolvalue = 1;
            }
            if (totolvalue < 0)
            {
                totolvalue = 0;
            }
            if (tovalue > 1)
            {
                tovalue = 1;
            }
            if (tovalue < 0)
            {
                tovalue = 0;
            }
            //clear
            List<int> staleids = new List<int>();
            staleids.Clear();
            // Entries whose bar has been destroyed compare equal to null in Unity. They are
            // collected first and removed after the loop, because a dictionary cannot change while
            // it is being enumerated.
            foreach (int id in showingLifeBar.Keys)
            {
                if (showingLifeBar[id] == null)
                {
                    staleids.Add(id);
                }
            }
            foreach (int id in staleids)
            {
                showingLifeBar.Remove(id);
            }

            // Bars are keyed by the monster's instance ID, so repeated hits on one monster update
            // a single bar.
            if (showingLifeBar.ContainsKey(monster.GetInstanceID()))
            {
                showingLifeBar[monster.GetInstanceID()].ShowBar(tovalue);
            }
            else
            {
                UIAttackLifeBar lfbar = Instantiate<UIAttackLifeBar>(attacklifebar, this.transform, false);
                lfbar.gameObject.SetActive(true);
                lfbar.transform.localScale = new Vector3(1, 1, 1);
                lfbar.Init(monster, totolvalue);
                lfbar.ShowBar(tovalue);
                showingLifeBar[monster.GetInstanceID()] = lfbar;
            }
        }

        public void RefreshGold()
        {
            if (gold != null)
            {
                // Runs every frame from Update, so currency changes show without being pushed.
                gold.text = string.Empty + GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gold);
            }
            if (gemtext != null)
            {
                gemtext.text = string.Empty + GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gem);
            }
        }

        /// <summary>
        /// 显示继续游戏界面
        /// </summary>
        public void ShowContinue(float delay)
        {
            StartCoroutine("DelayShowContinue", delay);
        }


        IEnumerator DelayShowContinue(float delay)
        {
            // The transition is shown without its loading children.
            ShowUITransition(false);
            // Waits a quarter of delay on scaled time, then the rest on real time, so the delay still
            // ends once the game slows or stops.
            yield return new WaitForSeconds(delay / 4f);
            // For a delay of 2, this gives 0.5 s scaled, then 1 s and 0.5 s real time.
            yield return new WaitForSecondsRealtime(2 * delay / 4f);
            yield return new WaitForSecondsRealtime(delay / 4f);
            // A remaining revive count offers the continue screen. Otherwise the game-over screen
            // opens.
            if (AutoMapConfig.GetIns().ReviveTime > 0)
            {
                PushUI(countinueui);
            }
            else
            {
                PushUI(gameoverui);
            }
            TimeManager.GetIns().SetBaseTime(0);
            yield return null;
            // The transition is hidden one frame after the popup is pushed and time is frozen.
            HideUITransition();
        }

        /// <summary>
        /// 显示游戏结束界面
        /// </summary>
        public void ShowGameOver()
        {
            PushUI(gameoverui);
            TimeManager.GetIns().SetBaseTime(0);
        }

        /// <summary>
        /// 显示胜利界面
        /// </summary>
        public void ShowGameFinish()
        {
            HideUITransition();
            PushUI(gameFinishui);
            TimeManager.GetIns().SetBaseTime(0);
        }

        #region 伤害
        List<UIDamageText> m_damagetextlist;
        int m_damagetextIndex;
        void DamageTextPoor()
        {
            m_damagetextlist = new List<UIDamageText>();
            // Ten texts are made up front. ShowEnd puts each in its idle state, which
            // ShowDamageText reads as State 0.
            for (int i = 0; i < 10; i++)
            {
                UIDamageText duamage = Instantiate<UIDamageText>(damagetext, this.transform, false);
                duamage.gameObject.SetActive(true);
                duamage.ShowEnd();
                m_damagetextlist.Add(duamage);
            }
            m_damagetextIndex = 0;
        }

        public void ShowDamageText(GameObject target, DamageData damage)
        {
            UIDamageText duamage = m_damagetextlist[m_damagetextIndex];
            // When the next pooled text is still showing, a new one is added to the pool and used
            // for this hit.
            if (duamage.State != 0)
            {
                duamage = Instantiate<UIDamageText>(damagetext, this.transform, false);
                duamage.gameObject.SetActive(true);
                duamage.ShowEnd();
                m_damagetextlist.Add(duamage);
            }

            duamage.ShowDamageText(target, damage);
            // Round-robin index. It advances even when a new text was appended, and wraps to 0
            // only after the last entry, including appended ones. For example, with 10 texts and
            // index 3 busy, a text is added at index 10 and the index moves to 4.
            m_damagetextIndex++;
            if (m_damagetextIndex >= m_damagetextlist.Count)
            {
                m_damagetextIndex = 0;
            }
        }
        #endregion

        #region 界面控制
        /// <summary>
        /// 添加界面显示
        /// </summary>
        /// <param name="uiobj"></param>
        public GameObject AddTopUI(GameObject uiobj)
        {
            // Unlike PushUI, this leaves the previous top popup visible and its state unchanged,
            // layering the new one over it.
            virualjoy.StopJoy(3);
            virualjoy.HideVirualJoy();
            SetTopBoardShow(false);
            AutoGameControl.GetIns().heroCamera.mycamera.GetComponent<UnityStandardAssets.ImageEffects.Blur>().enabled = true;

            GameObject ui = GameObject.Instantiate<GameObject>(uiobj, this.transform, false);
            ui.transform.localScale = new Vector3(1, 1, 1);
            // Each popup is centred and sized to the whole HUD canvas.
            ui.GetComponent<RectTransform>().anchoredPosition = new Vector3();
            ui.GetComponent<RectTransform>().sizeDelta = AutoGameControl.GetIns().uigame.GetComponent<RectTransform>().sizeDelta;
            ui.SendMessage("PlayFirstShow");
            uilist.Add(ui);
            // State 1 marks a popup as shown, the same value PushUI uses.
            uistatelist.Add(1);
            textinfor.HideTextInfor();
            return ui;
        }

        /// <summary>
        /// 在最上层弹出界面
        /// </summary>
        /// <param name="uiobj"></param>
        public GameObject PushUI(GameObject uiobj)
        {
            virualjoy.StopJoy(3);
            virualjoy.HideVirualJoy();
            SetTopBoardShow(false);
            AutoGameControl.GetIns().heroCamera.mycamera.GetComponent<UnityStandardAssets.ImageEffects.Blur>().enabled = true;

            GameObject ui = GameObject.Instantiate<GameObject>(uiobj, this.transform, false);
            ui.transform.localScale = new Vector3(1, 1, 1);
            ui.GetComponent<RectTransform>().anchoredPosition = new Vector3();
            ui.GetComponent<RectTransform>().sizeDelta = AutoGameControl.GetIns().uigame.GetComponent<RectTransform>().sizeDelta;
            ui.SendMessage("PlayFirstShow");

            // The popup underneath is hidden and marked 0, so PopUI knows to play its show
            // animation again later.
            if (uilist.Count > 0)
            {
                uilist[uilist.Count - 1].SendMessage("PlayHide");
                uistatelist[uilist.Count - 1] = 0;
            }
            uilist.Add(ui);
            uistatelist.Add(1);
            textinfor.HideTextInfor();
            return ui;
        }

        /// <summary>
        /// 关闭一个界面
        /// </summary>
        public void PopUI()
        {
            // Removes the top popup with its hide-and-remove animation, keeping uistatelist in
            // step with uilist.
            if (uilist.Count > 0)
            {
                uilist[uilist.Count - 1].SendMessage("PlayHideRemove");
                uilist.RemoveAt(uilist.Count - 1);
                uistatelist.RemoveAt(uistatelist.Count - 1);
            }

            if (uilist.Count > 0)
            {
                // A popup hidden by PushUI (state 0) is shown again. One still marked shown, as
                // under AddTopUI, only gets ShowEnd.
                if (uistatelist[uistatelist.Count - 1] == 0)
                {
                    uilist[uilist.Count - 1].SendMessage("PlayShow");
                    uistatelist[uistatelist.Count - 1] = 1;
                }
                else
                {
                    uilist[uilist.Count - 1].SendMessage("ShowEnd");
                }
            }

            // With the stack empty, the joystick, top board and unblurred camera come back.
            if (uilist.Count == 0)
            {
                virualjoy.ShowVirualJoy();
                SetTopBoardShow(true);
                AutoGameControl.GetIns().heroCamera.mycamera.GetComponent<UnityStandardAssets.ImageEffects.Blur>().enabled = false;
            }
        }

        public void SetTopBoardShow(bool show)
        {
            Vector2 target;
            if (show)
            {
                target = new Vector2();
            }
            else
            {
                // The hidden position is the board's own height on y, which slides it by one full
                // board height.
                target = new Vector2(0, topboard.sizeDelta.y);
            }
            // Completing any running tween first makes the comparison below use the board's final
            // position, so a repeated call with the same target starts no tween.
            DOTween.Kill(topboard, true);
            if (target != topboard.anchoredPosition)
            {
                topboard.DOAnchorPos(target, 0.5f).SetUpdate(true);
            }
        }

        /// <summary>
        /// Popup stack, with the newest at the end. uistatelist runs in parallel, holding 1 for
        /// shown and 0 for hidden under a PushUI popup, and every add or remove changes both lists
        /// together.
        /// </summary>
        List<GameObject> uilist = new List<GameObject>();
        List<int> uistatelist = new List<int>();
        /// <summary>
        /// 关闭所有界面
        /// </summary>
        public void ClearUI()
        {
            for (int i = 0; i < uilist.Count; i++)
            {
                // Popups are destroyed at once, with no hide animations.
                Destroy(uilist[i]);
            }
            uilist.Clear();
            uistatelist.Clear();
            if (uilist.Count == 0)
            {
                virualjoy.ShowVirualJoy();
                SetTopBoardShow(true);
                AutoGameControl.GetIns().heroCamera.mycamera.GetComponent<UnityStandardAssets.ImageEffects.Blur>().enabled = false;
            }
        }

        public void RemoveUI(GameObject uiobj)
        {
            for (int i = 0; i < uilist.Count; i++)
            {
                if (uilist[i] == uiobj)
                {
                    // The top popup goes through PopUI, so the one below it is shown again. Lower
                    // popups get PlayRemove and leave the rest of the stack as it is.
                    if (i == uilist.Count - 1)
                    {
                        PopUI();
                    }
                    else
                    {
                        uilist[i].SendMessage("PlayRemove");
                        uilist.RemoveAt(i);
                        uistatelist.RemoveAt(i);
                    }

                    // Only the first matching entry is removed.
                    break;
                }
            }
            // The top board is not restored here. PopUI restores it when the removed popup was the
            // last one.
            if (uilist.Count == 0)
            {
                virualjoy.ShowVirualJoy();
                AutoGameControl.GetIns().heroCamera.mycamera.GetComponent<UnityStandardAssets.ImageEffects.Blur>().enabled = false;
            }
        }

        public GameObject GetTopUI()
        {
            if (uilist.Count > 0)
            {
                return uilist[uilist.Count - 1];
            }
            return null;
        }

        public void ShowUITransition(bool needloading)
        {
            for (int i = 0; i < uitransition.transform.childCount; i++)
            {
                // needloading decides whether the transition's children, such as any loading
                // display, are visible.
                uitransition.transform.GetChild(i).gameObject.SetActive(needloading);
            }
            uitransition.SetActive(true);
        }

        public void HideUITransition()
        {
            uitransition.SetActive(false);
        }

        #endregion

        public void ShowGemShop(int page)
        {
            // Pushes the shop popup and opens it at the given page.
            PushUI(currencyui).GetComponent<UIShop>().SetPage(page);
        }

        public void ShowOption()
        {
            PushUI(optionui);
        }

        public GameObject ShowDialugueUI()
        {
            return PushUI(dialogueui);
        }

        #region 显示时间
        public void ResetTime()
        {
            m_playtime = 0;
            // Calling TimeUpdate right away refreshes the label, though the time then holds one
            // fixed step, not 0.
            TimeUpdate();
        }

        public float GetPlayTime()
        {
            return m_playtime;
        }


        public void TimeUpdate()
        {
            m_playtime += Time.fixedDeltaTime;
            // Formats the time as mm:ss. For example, 125.4 s gives minute 2 and second 5, shown
            // as "02:05". Minutes of 100 or more show three digits.
            int minute = Mathf.FloorToInt(m_playtime / 60);
            int second = Mathf.FloorToInt(m_playtime % 60);
            string str = string.Empty;
            if (minute < 10)
            {
                str = "0" + minute;
            }
            else
            {
                str = string.Empty + minute;
            }
            if (second < 10)
            {
                str = str + ":0" + second;
            }
            else
            {
                str = str + ":" + second;
            }
            if (gametime != null)
            {
                gametime.text = str;
            }
        }

        public void SetModeTime(GameMode gamemd, int group, int level)
        {
            if (gameLevel != null)
                gameLevel.gameObject.SetActive(true);
            if (gametime != null)
                gametime.gameObject.SetActive(true);
            // Tutorial, Level and Challenge show a label and reset the timer. Any other mode hides
            // both labels and leaves the timer running.
            switch (gamemd)
            {
                case GameMode.Tutorial:
                    //play tutorial
                    if (gameLevel != null)
                        gameLevel.text = TextConfig.GetIns().GetText(375); 
                    ResetTime();
                    break;
                case GameMode.Level:
                    // Group and level are 0-based and shown 1-based, so group 0, level 4 reads
                    // "1-5".
                    if (gameLevel != null)
                        gameLevel.text = string.Empty + (group + 1) + "-" + (level + 1);
                    ResetTime();
                    break;
                case GameMode.Challenge:
                    if (gameLevel != null)
                        gameLevel.text = TextConfig.GetIns().GetText(349) + " " + (level + 1);
                    ResetTime();
                    break;
                default:
                    if (gameLevel != null)
                        gameLevel.gameObject.SetActive(false);
                    if (gametime != null)
                        gametime.gameObject.SetActive(false);
                    break;
            }
        }
        #endregion

        #region 退出和ESC按键

        public void CancelPress()
        {
            Debug.Log("cancel press");
            // Cancel is ignored while the transition is showing.
            if (uitransition.activeInHierarchy)
            {
                return;
            }
            if (uilist.Count > 0)
            {
                // During the tutorial, popups cannot be closed with Cancel.
                if (AutoGameControl.GetIns().isTutorial)
                {
                    return;
                }
                // The top popup decides how to close itself through its CloseUI handler.
                uilist[uilist.Count - 1].SendMessage("CloseUI");
            }
            else
            {
                // With no popups open, the "archor" scene asks the SDK to exit, and any other
                // scene pauses the game.
                if (SceneManager.GetActiveScene().name == "archor")
                {
                    SdkManager.GetIns().SdkExit();
                }
                else
                {
                    PauseGame();
                }
            }
        }
        #endregion
    }
}
