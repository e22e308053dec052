/*
 * Runs one scripted tutorial step, chosen by tstep. TriggerTurnOn sets the shared tutorial flag,
 * reports a start to tracking, then starts a coroutine picked by name. That coroutine guides the
 * player with highlights, hand prompts, texts and dialogues, and polls game state every frame to
 * see when the player has done what was asked. ClearTutorial then reports completion. Most
 * headquarter steps show a module, hold its NPC locked until the hero reaches it, walk through a
 * chain of panels read from GetTopUI, and raise the saved tutorial step on the way. The LootGun
 * step also spins a gun model in StartLoad and continues through EnterCall into a weapon-swap
 * prompt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using DG.Tweening;

namespace AlbeVex
{
    /// <summary>
    /// Tutorial trigger bound to a single TutorialStep. All its timed work runs as coroutines on
    /// this component, so destroying its GameObject also ends any step that is still waiting.
    /// </summary>
    public class AutoTutorialTrigger : AutoTriggerBase
    {
        public ActionCreater actioninfor;
        /// <summary>
        /// Chosen step. It picks the coroutine in TriggerTurnOn and is cast to int for tracking.
        /// Only LootGun uses StartLoad and EnterCall.
        /// </summary>
        public TutorialStep tstep;
        /// <summary>
        /// Dialogue source. The move, skill and shoot steps pass this object straight to
        /// UIDialogue.SetDialogue. The headquarter steps read its DialogueList and pass one entry
        /// by index. The indices used are 0 to 6 and 8 to 10, so the list must be long enough for
        /// whichever steps are placed.
        /// </summary>
        public GameObject dialogue;
        /// <summary>
        /// Gun data fetched by id 1, filled only for the LootGun step and null otherwise.
        /// </summary>
        private GunData m_wp = null;
        /// <summary>
        /// Spinning gun model shown over the trigger during LootGun. EnterCall destroys it.
        /// </summary>
        private GameObject m_gunobj = null;
        /// <summary>
        /// Sets the base-class trigger conditions. triggerTurnOff starts at 130; the Skill2 and
        /// shoot coroutines overwrite it while they run.
        /// </summary>
        public override void InitData()
        {
            triggerTurnOn = HeroInside;
            triggerTurnOff = 130;
        }

        /// <summary>
        /// Only the LootGun step builds anything here: a copy of gun 1's model, parented to the
        /// trigger so it moves and is destroyed with it.
        /// </summary>
        public override void StartLoad()
        {
            if(tstep == TutorialStep.LootGun)
            {
                // GetGunByID(1) must return gun data, since GetGunObj is called on the result with
                // no null check.
                m_wp = GunManager.GetIns().GetGunByID(1);
                m_gunobj = Instantiate(m_wp.GetGunObj());
                m_gunobj.transform.SetParent(transform);
                // The two-argument Vector3 leaves z at 0, so the model starts exactly at the
                // trigger's origin before the lift tween moves it.
                m_gunobj.transform.localPosition = new Vector3(0, 0);
                // Blendable tweens add their change to the current value instead of replacing it.
                // Here the model rises 0.6 units over 0.5 seconds with an overshooting ease, and
                // this can run alongside the spin below.
                m_gunobj.transform.DOBlendableLocalMoveBy(new Vector3(0, 0.6f, 0),0.5f).SetEase(Ease.InOutBack);
                // Adds 360 degrees about world Y every 2 seconds at constant speed. SetLoops(-1)
                // repeats this with no end, so the model keeps turning until it is destroyed.
                m_gunobj.transform.DOBlendableRotateBy(new Vector3(0,360,0), 2, RotateMode.WorldAxisAdd)
                    .SetEase(Ease.Linear).SetLoops(-1);
            }
        }

        /// <summary>
        /// Hides the text prompt and highlight, then destroys this object. Any tutorial coroutine
        /// still waiting stops with it, so that coroutine's later steps, ClearTutorial included, do
        /// not run.
        /// </summary>
        public override void TriggerTurnOff()
        {
            AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
            AutoGameControl.GetIns().uigame.tutorialui.HideLight();
            Destroy(this.gameObject);
        }
        /// <summary>
        /// StartTutorial runs first, so isTutorial is already true before any coroutine's first
        /// frame. StartCoroutine with a string looks the method up by name at runtime, so each
        /// string must match its method name exactly, odd spelling included; a mismatch gives no
        /// compile error. A TutorialStep with no case here still sets the flag and reports a start.
        /// </summary>
        public override void TriggerTurnOn()
        {
            Debug.Log("start tutorial");
            StartTutorial((int)tstep);
            switch (tstep)
            {
                case TutorialStep.UpgradeInLevelUI:
                    StartCoroutine("StartLevelUpgrade");
                    break;
                case TutorialStep.MoveToLevel:
                    StartCoroutine("StartMoveToLevel");
                    break;
                case TutorialStep.Move:
                    StartCoroutine("StartMoveTutorial");
                    break;
                case TutorialStep.LootGun:
                    StartCoroutine("StartLootGunTutorial");
                    break;
                case TutorialStep.Shoot:
                    // A ShootJoy flag of 0 selects the aim-and-shoot lesson, and any other value
                    // selects the free-shoot lesson. Both set the same targets and wait
                    // conditions, but differ in spawn layout, prompt text and hand gesture.
                    if (GameManager.GetGameManager().GetSettingFlag(SettingType.ShootJoy) == 0)
                    {
                        StartCoroutine("StartAimShootTurorial");
                    }
                    else
                    {
                        StartCoroutine("StartFreeShootTurorial");
                    }
                    break;
                case TutorialStep.Skill:
                    StartCoroutine("StartSkillTutorial");
                    break;
                case TutorialStep.Skill2:
                    StartCoroutine("StartSkill2Tutorial");
                    break;
                case TutorialStep.UnlockLevel:
                    StartCoroutine("StartUnlockLevelTutorial");
                    break;
                case TutorialStep.Shop:
                    StartCoroutine("StartShopTutorial");
                    break;
                case TutorialStep.WeaponUpdate:
                    StartCoroutine("StartWeaponUpgradTutorial");
                    break;
                case TutorialStep.AttributeUpdate:
                    StartCoroutine("StartAttributeUpgradTutorial");
                    break;
                case TutorialStep.UnlockDungeons:
                    StartCoroutine("StartUnlockDungeonsTutorial");
                    break;
                case TutorialStep.Lottery:
                    StartCoroutine("StartLotteryTutorial");
                    break;
                case TutorialStep.WathcTV:
                    StartCoroutine("StartWatchTVTutorial");
                    break;
                case TutorialStep.UnlockLevelHard:
                    StartCoroutine("StartUnlockLevelHardTutorial");
                    break;
            }
        }

        /// <summary>
        /// Sets the shared isTutorial flag on the game controller and sends a "start" event to
        /// tracking with the step's int value.
        /// </summary>
        void StartTutorial(int step)
        {
            AutoGameControl.GetIns().isTutorial = true;
            TrackingManager.GetIns().TutorialStep("start", step);
        }

        /// <summary>
        /// Counterpart of StartTutorial: clears isTutorial and sends a "complete" event for the
        /// same int value.
        /// </summary>
        void ClearTutorial(int step)
        {
            AutoGameControl.GetIns().isTutorial = false;
            TrackingManager.GetIns().TutorialStep("complete", step);
        }

        /// <summary>
        /// Second half of the LootGun step; it returns at once for any other step. It undoes
        /// StartLootGunTutorial's AddEnterObject, hides the prompt and resets the swap icon. It
        /// then removes the spinning model and hands control to the swap-gun prompt.
        /// </summary>
        public void EnterCall()
        {
            if (tstep != TutorialStep.LootGun)
                return;
            AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
            AutoGameControl.GetIns().uigame.enterBar.RemoveEnterObject(this.gameObject);
            AutoGameControl.GetIns().uigame.swapBtn.ResetIcon();
            Destroy(m_gunobj);
            StartCoroutine("StartSwapGunTutorial");
        }

        /// <summary>
        /// Hides the right joystick and stops the shoot action, then shows and highlights the swap
        /// button with text 362. After 2 seconds the highlight goes and completion is reported,
        /// again under the LootGun step value, since tstep is unchanged.
        /// </summary>
        IEnumerator StartSwapGunTutorial()
        {
            AutoGameControl.GetIns().uigame.virualjoy.rightJoy.gameObject.SetActive(false);
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            AutoGameControl.GetIns().uigame.swapBtn.gameObject.SetActive(true);
            AutoGameControl.GetIns().uigame.tutorialui.LightSwapBtn();
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            AutoGameControl.GetIns().uigame.textinfor.ShowTextInfor(null, TextConfig.GetIns().GetText(362));
            yield return new WaitForSeconds(2);
            AutoGameControl.GetIns().uigame.tutorialui.HideLight();
            ClearTutorial((int)tstep);
        }
        /// <summary>
        /// Registers this object with the enter bar, so EnterCall can be reached from it. It then
        /// stops the shoot action, shows the right joystick and highlights the enter button with
        /// text 363. Completion is reported one frame later, while the prompt and highlight stay
        /// until EnterCall or TriggerTurnOff hides them.
        /// </summary>
        IEnumerator StartLootGunTutorial()
        {
            AutoGameControl.GetIns().uigame.enterBar.AddEnterObject(this.gameObject);
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            AutoGameControl.GetIns().uigame.virualjoy.rightJoy.gameObject.SetActive(true);
            AutoGameControl.GetIns().uigame.tutorialui.LightEnterBtn();
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            AutoGameControl.GetIns().uigame.textinfor.ShowTextInfor(null, TextConfig.GetIns().GetText(363));
            yield return null;
            ClearTutorial((int)tstep);
        }
        /// <summary>
        /// Waits 0.1 seconds, plays the dialogue, then shows and highlights the left joystick with
        /// a circling hand and text 364. It polls every frame until movement input appears, and
        /// then clears the highlight and reports completion.
        /// </summary>
        IEnumerator StartMoveTutorial()
        {
            yield return new WaitForSeconds(0.1f);
            GameObject dui = AutoGameControl.GetIns().uigame.ShowDialugueUI();
            dui.GetComponent<UIDialogue>().SetDialogue(dialogue);
            // ShowDialugueUI returns the dialogue's GameObject. Unity's overloaded null test is
            // true once that object is destroyed, so this loop holds the coroutine until the
            // dialogue closes. The same wait is used throughout this file.
            while (dui != null)
            {
                yield return null;
            }
            AutoGameControl.GetIns().uigame.virualjoy.leftJoy.gameObject.SetActive(true);
            AutoGameControl.GetIns().uigame.tutorialui.LightMoveJoy();
            AutoGameControl.GetIns().uigame.tutorialui.RoundHand();
            AutoGameControl.GetIns().uigame.textinfor.ShowTextInfor(null, TextConfig.GetIns().GetText(364));
            while (true)
            {
                // With keyboard and mouse, only a positive PressMove axis counts. On other input
                // types, any non-zero MoveX or MoveY counts. For example, MoveX of -0.2 ends the
                // wait, but MoveX of 0 with MoveY of 0 keeps polling.
                if (GameInput.GameInputManager.gameInputType == GameInput.GameInputManager.GameInputType.KeyMouse)
                {
                    if (GameInput.GameInputManager.GetAxis("PressMove") > 0)
                    {
                        break;
                    }
                }
                else
                {
                    if (GameInput.GameInputManager.GetAxis("MoveX") != 0 || GameInput.GameInputManager.GetAxis("MoveY") != 0)
                    {
                        break;
                    }
                }
                yield return null;
            }
            AutoGameControl.GetIns().uigame.tutorialui.HideLight();
            ClearTutorial((int)tstep);
        }

        /// <summary>
        /// Stops the shoot action and optionally plays the dialogue. It then reveals skill bar 1,
        /// highlights its button with a pressing hand and text 365, and reports completion.
        /// </summary>
        IEnumerator StartSkillTutorial()
        {
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            // Dialogue is skipped only when the remote value player_dialog_lenth is exactly
            // "short". Any other value plays it, with the virtual joystick hidden during the
            // dialogue and a 1-second pause after it.
            if (FibManager.GetIns().GetValue("player_dialog_lenth") != "short")
            {
                AutoGameControl.GetIns().uigame.virualjoy.HideVirualJoy();
                GameObject dui = AutoGameControl.GetIns().uigame.ShowDialugueUI();
                dui.GetComponent<UIDialogue>().SetDialogue(dialogue);
                while (dui != null)
                {
                    yield return null;
                }
                AutoGameControl.GetIns().uigame.virualjoy.ShowVirualJoy();
                yield return new WaitForSeconds(1f);
            }
            AutoGameControl.GetIns().uigame.skillBar1.gameObject.SetActive(true);
            AutoGameControl.GetIns().uigame.tutorialui.LighTSkillBtn();
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            AutoGameControl.GetIns().uigame.textinfor.ShowTextInfor(null, TextConfig.GetIns().GetText(365));
            // Completion is reported before the 2-second wait, so isTutorial is already false
            // while the skill highlight is still on screen.
            ClearTutorial((int)tstep);
            yield return new WaitForSeconds(2);
            AutoGameControl.GetIns().uigame.tutorialui.HideLight();
        }
        /// <summary>
        /// Spawns five targets, then shows skill bar 2 with a dragging hand and text 365. It waits
        /// until the skill bar clears its Tutorial flag, then resets the base time and reports
        /// completion.
        /// </summary>
        IEnumerator StartSkill2Tutorial()
        {
            //setup skill'target
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            // This step overwrites the base-class triggerTurnOff with 144 before any target
            // exists.
            this.triggerTurnOff = 144;
            // Each pass builds a spawn request for a Low monster and hands it to an ObjLoader
            // under child. The loader carries the level, difficulty, reward type, spawn effect,
            // delays and triggerObj as the attack target.
            for (int i = 0; i < 5; i++)
            {
                MonsterLoadInofr monsterinfo = new MonsterLoadInofr();
                monsterinfo.monster = Instantiate(AutoMapConfig.GetIns().GetMonster(MonsterType.Low));

                // The monster copy is parked far above the map, inactive, with its NavMeshAgent
                // disabled when it has one. This keeps the agent from trying to bind to a NavMesh
                // at that far position.
                monsterinfo.monster.transform.position = new Vector3(0, 10000, 0);
                monsterinfo.monster.SetActive(false);
                if (monsterinfo.monster.GetComponent<NavMeshAgent>() != null)
                    monsterinfo.monster.GetComponent<NavMeshAgent>().enabled = false;
                monsterinfo.level = AutoMapConfig.GetIns().MonsterLevel;
                monsterinfo.defficult = AutoMapConfig.GetIns().GameDifficulty;
                monsterinfo.mtype = MonsterType.Low;
                monsterinfo.rewardtype = RewardType.NormalMonster;
                GameObject obj = new GameObject("monsterLoader");
                obj.transform.SetParent(child);
                obj.AddComponent<ObjLoader>().loadinfor = monsterinfo;
                obj.GetComponent<ObjLoader>().loadeffect = AutoMapConfig.GetIns().loadmonsterEff;
                // Loader start times are spread 0.15 seconds apart: for i = 0 to 4 that gives 0,
                // 0.15, 0.3, 0.45 and 0.6 seconds. Each loader has the same 0.7-second effect
                // delay.
                obj.GetComponent<ObjLoader>().loadDelay = i * 0.15f;
                obj.GetComponent<ObjLoader>().effectDelay = 0.7f;
                obj.GetComponent<ObjLoader>().attackTarget = triggerObj;
                // Offsets form a column 3 units along x. z runs from -2 + 0 = -2 up to -2 + 4 = 2,
                // one unit apart.
                obj.transform.position = transform.position + new Vector3(3, 0, -2) + new Vector3(0, 0, i);
            }
            yield return new WaitForSeconds(1f);
            // SetBaseTime(0f) runs one second after the loaders are placed, and is undone only
            // once the skill bar tutorial finishes.
            TimeManager.GetIns().SetBaseTime(0f);
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            if (FibManager.GetIns().GetValue("player_dialog_lenth") != "short")
            {
                AutoGameControl.GetIns().uigame.virualjoy.HideVirualJoy();
                GameObject dui = AutoGameControl.GetIns().uigame.ShowDialugueUI();
                dui.GetComponent<UIDialogue>().SetDialogue(dialogue);
                while (dui != null)
                {
                    yield return null;
                }
                AutoGameControl.GetIns().uigame.virualjoy.ShowVirualJoy();
                // This pause uses real time, unlike the scaled-time waits elsewhere, and it sits
                // between SetBaseTime(0f) and SetBaseTime(1f).
                yield return new WaitForSecondsRealtime(1f);
            }
            AutoGameControl.GetIns().uigame.skillbar2.gameObject.SetActive(true);
            AutoGameControl.GetIns().uigame.tutorialui.LighTSkill2Btn();
            AutoGameControl.GetIns().uigame.tutorialui.DrogHand();
            AutoGameControl.GetIns().uigame.textinfor.ShowTextInfor(null, TextConfig.GetIns().GetText(365));
            // The flag is set here and then polled. The coroutine relies on skillbar2 clearing it,
            // and waits with no time limit until it does.
            AutoGameControl.GetIns().uigame.skillbar2.Tutorial = true;
            while (AutoGameControl.GetIns().uigame.skillbar2.Tutorial)
            {
                yield return null;
            }
            // Restores base time 1 once the skill has been used, then keeps the highlight on for
            // one more second before clearing it.
            TimeManager.GetIns().SetBaseTime(1f);
            yield return new WaitForSeconds(1f);
            AutoGameControl.GetIns().uigame.tutorialui.HideLight();
            ClearTutorial((int)tstep);
        }
        /// <summary>
        /// Aim-and-shoot lesson: four targets, the base time slowed while the shoot joystick is
        /// highlighted, then a wait until the targets are gone, an optional dialogue and
        /// completion.
        /// </summary>
        IEnumerator StartAimShootTurorial()
        {
            //setup shoot'target
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            // triggerTurnOff is 64 while this lesson runs and is set to 144 just before
            // completion.
            this.triggerTurnOff = 64;
            for (int i = 0; i < 4; i++)
            {
                MonsterLoadInofr monsterinfo = new MonsterLoadInofr();
                monsterinfo.monster = Instantiate(AutoMapConfig.GetIns().GetMonster(MonsterType.Low));

                monsterinfo.monster.transform.position = new Vector3(0, 10000, 0);
                monsterinfo.monster.SetActive(false);
                if (monsterinfo.monster.GetComponent<NavMeshAgent>() != null)
                    monsterinfo.monster.GetComponent<NavMeshAgent>().enabled = false;
                monsterinfo.level = AutoMapConfig.GetIns().MonsterLevel;
                monsterinfo.defficult = AutoMapConfig.GetIns().GameDifficulty;
                monsterinfo.mtype = MonsterType.Low;
                monsterinfo.rewardtype = RewardType.NormalMonster;
                GameObject obj = new GameObject("monsterLoader");
                obj.transform.SetParent(child);
                obj.AddComponent<ObjLoader>().loadinfor = monsterinfo;
                obj.GetComponent<ObjLoader>().loadeffect = AutoMapConfig.GetIns().loadmonsterEff;
                obj.GetComponent<ObjLoader>().loadDelay = i * 0.15f;
                obj.GetComponent<ObjLoader>().effectDelay = 0.7f;
                obj.GetComponent<ObjLoader>().attackTarget = triggerObj;
                // Four Low targets at x + 3, with z = -1 + i, which gives z offsets of -1, 0, 1
                // and 2.
                obj.transform.position = transform.position + new Vector3(3, 0, -1 + i);
            }
            yield return new WaitForSeconds(1f);
            // The base time is set to 0.1 while the prompt waits for the first shot, and back to
            // 1.0 as soon as shooting input appears.
            TimeManager.GetIns().SetBaseTime(0.1f);
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            AutoGameControl.GetIns().uigame.virualjoy.rightJoy.gameObject.SetActive(true);
            AutoGameControl.GetIns().uigame.tutorialui.LightShootJoy();
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            AutoGameControl.GetIns().uigame.textinfor.ShowTextInfor(null, TextConfig.GetIns().GetText(366));
            // With keyboard and mouse, a positive PressShoot axis ends the wait. On other input
            // types, any non-zero ShootX or ShootY ends it.
            while (true)
            {
                if (GameInput.GameInputManager.gameInputType == GameInput.GameInputManager.GameInputType.KeyMouse)
                {
                    if (GameInput.GameInputManager.GetAxis("PressShoot") > 0)
                    {
                        break;
                    }
                }
                else
                {
                    if (GameInput.GameInputManager.GetAxis("ShootX") != 0 || GameInput.GameInputManager.GetAxis("ShootY") != 0)
                    {
                        break;
                    }
                }
                yield return null;
            }
            AutoGameControl.GetIns().uigame.tutorialui.HideLight();
            TimeManager.GetIns().SetBaseTime(1.0f);
            // Waits until child has no children left, so every loader parented under child in this
            // lesson, and anything else placed there, must be removed first.
            while (child.childCount > 0)
            {
                yield return null;
            }
            AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
            AutoGameControl.GetIns().uigame.tutorialui.HideLight();
            if (FibManager.GetIns().GetValue("player_dialog_lenth") != "short")
            {
                AutoGameControl.GetIns().uigame.virualjoy.HideVirualJoy();
                GameObject dui = AutoGameControl.GetIns().uigame.ShowDialugueUI();
                dui.GetComponent<UIDialogue>().SetDialogue(dialogue);
                while (dui != null)
                {
                    yield return null;
                }
                AutoGameControl.GetIns().uigame.virualjoy.ShowVirualJoy();
            }
            this.triggerTurnOff = 144;
            ClearTutorial((int)tstep);
        }
        /// <summary>
        /// Free-shoot lesson: same flow as the aim version, but it uses the Poor monster prefab, a
        /// different layout, a circling hand and text 367.
        /// </summary>
        IEnumerator StartFreeShootTurorial()
        {
            //setup shoot'target
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            this.triggerTurnOff = 64;
            for (int i = 0; i < 4; i++)
            {
                MonsterLoadInofr monsterinfo = new MonsterLoadInofr();
                monsterinfo.monster = Instantiate(AutoMapConfig.GetIns().GetMonster(MonsterType.Poor));

                monsterinfo.monster.transform.position = new Vector3(0, 10000, 0);
                monsterinfo.monster.SetActive(false);
                if (monsterinfo.monster.GetComponent<NavMeshAgent>() != null)
                    monsterinfo.monster.GetComponent<NavMeshAgent>().enabled = false;
                monsterinfo.level = AutoMapConfig.GetIns().MonsterLevel;
                monsterinfo.defficult = AutoMapConfig.GetIns().GameDifficulty;
                monsterinfo.mtype = MonsterType.Low;
                monsterinfo.rewardtype = RewardType.NormalMonster;
                GameObject obj = new GameObject("monsterLoader");
                obj.transform.SetParent(child);
                obj.AddComponent<ObjLoader>().loadinfor = monsterinfo;
                obj.GetComponent<ObjLoader>().loadeffect = AutoMapConfig.GetIns().loadmonsterEff;
                obj.GetComponent<ObjLoader>().loadDelay = i * 0.15f;
                obj.GetComponent<ObjLoader>().effectDelay = 0.7f;
                obj.GetComponent<ObjLoader>().attackTarget = triggerObj;
                // The first two targets sit on a line at z + 3 with x offsets 0 and 1. The other
                // two sit at x + 3 with z offsets 0 and 1, since i - 2 gives 0 for i = 2 and 1 for
                // i = 3.
                if (i < 2)
                    obj.transform.position = transform.position + new Vector3(i, 0, 3);
                else
                    obj.transform.position = transform.position + new Vector3(3, 0, i - 2);
            }
            // Waits one second after placing the loaders before slowing base time and showing the
            // prompt.
            yield return new WaitForSeconds(1f);
            TimeManager.GetIns().SetBaseTime(0.1f);
            AutoGameControl.GetIns().uigame.virualjoy.rightJoy.gameObject.SetActive(true);
            AutoGameControl.GetIns().uigame.tutorialui.LightShootJoy();
            AutoGameControl.GetIns().uigame.tutorialui.RoundHand();
            AutoGameControl.GetIns().uigame.textinfor.ShowTextInfor(null, TextConfig.GetIns().GetText(367));
            while (true)
            {
                if (GameInput.GameInputManager.gameInputType == GameInput.GameInputManager.GameInputType.KeyMouse)
                {
                    if (GameInput.GameInputManager.GetAxis("PressShoot") > 0)
                    {
                        break;
                    }
                }
                else
                {
                    if (GameInput.GameInputManager.GetAxis("ShootX") != 0 || GameInput.GameInputManager.GetAxis("ShootY") != 0)
                    {
                        break;
                    }
                }
                yield return null;
            }
            AutoGameControl.GetIns().uigame.tutorialui.HideLight();
            TimeManager.GetIns().SetBaseTime(1.0f);
            while (child.childCount > 0)
            {
                yield return null;
            }
            AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
            AutoGameControl.GetIns().uigame.tutorialui.HideLight();
            if (FibManager.GetIns().GetValue("player_dialog_lenth") != "short")
            {
                AutoGameControl.GetIns().uigame.virualjoy.HideVirualJoy();
                GameObject dui = AutoGameControl.GetIns().uigame.ShowDialugueUI();
                dui.GetComponent<UIDialogue>().SetDialogue(dialogue);
                while (dui != null)
                {
                    yield return null;
                }
                AutoGameControl.GetIns().uigame.virualjoy.ShowVirualJoy();
            }
            this.triggerTurnOff = 144;
            ClearTutorial((int)tstep);
        }

        /// <summary>
        /// Shop walkthrough. It shows the module and NPC, leads the hero there, tops gold up to
        /// 10000, and guides buy, equip, close and swap in turn. It ends by pointing an arrow at
        /// load transform 1 and removing the trigger.
        /// </summary>
        IEnumerator StartShopTutorial()
        {
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            AutoGameControl.GetIns().uigame.virualjoy.HideVirualJoy();
            // The module index is looked up from the saved tutorial step before anything in this
            // coroutine raises that step, so it refers to the module for the step in progress.
            int levelindex = AutoGameControl.GetIns().headquarter.GetModuleIndexByTutorial(GameManager.GetGameManager().GetTutoriolStep());
            yield return new WaitForSeconds(1.5f);
            AutoGameControl.GetIns().heroCamera.SetMainTarget(AutoGameControl.GetIns().headquarter.GetLoadTransform(levelindex).gameObject,1f);
            // PlayShowModule returns how long its reveal takes, and the coroutine waits exactly
            // that long before rebuilding NavMesh weights and revealing the NPC.
            float dl = AutoGameControl.GetIns().headquarter.PlayShowModule(levelindex, AutoGameControl.GetIns().headquarter.transform.position);
            yield return new WaitForSeconds(dl);
            // AddUpdateWeight runs only after the module has appeared, so the navigation update
            // includes it.
            LocalNavMeshBuilder.AddUpdateWeight();
            AutoGameControl.GetIns().headquarter.PlayShowModuleNpc(levelindex);
            // The NPC is held unusable through the dialogue and the walk, and is re-enabled only
            // once the hero is standing at it.
            AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].SetNpcCanUse(false);
            yield return new WaitForSeconds(1f);
            GameObject dui = AutoGameControl.GetIns().uigame.ShowDialugueUI();
            dui.GetComponent<UIDialogue>().SetDialogue(dialogue.GetComponent<DialogueList>().dialoguelist[1]);
            while (dui != null)
            {
                yield return null;
            }
            AutoGameControl.GetIns().uigame.virualjoy.ShowVirualJoy();
            AutoGameControl.GetIns().heroCamera.SetMainTarget(AutoGameControl.GetIns().currectHero.gameObject, 1);
            AutoGameControl.GetIns().uigame.textinfor.ShowTextInfor(null, TextConfig.GetIns().GetText(368));
            GameObject arraw = Instantiate(AutoMapConfig.GetIns().targetArrow);
            // The arrow links the hero to the module's load transform. It is destroyed once the
            // hero reaches the NPC.
            arraw.GetComponent<TargetArrow>().SetArrow(AutoGameControl.GetIns().currectHero.transform, AutoGameControl.GetIns().headquarter.GetLoadTransform(levelindex),1f);
            while (true)
            {
                // The enter bar counts as shown when its scale vector is longer than 1. A uniform
                // scale of 1 has length about 1.73 and passes, while 0.5 gives about 0.87 and
                // fails. The enter object must also be one of this module's NPCs.
                if (AutoGameControl.GetIns().uigame.enterBar.transform.localScale.magnitude > 1)
                {
                    GameObject entobj = AutoGameControl.GetIns().uigame.enterBar.GetEnterObj();
                    if (entobj != null && AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].HasNpc(entobj))
                    {
                        break;
                    }
                }
                yield return null;
            }
            if (arraw != null)
            {
                Destroy(arraw);
            }
            AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
            AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].SetNpcCanUse(true);
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            AutoGameControl.GetIns().uigame.tutorialui.LightEnterBtn();
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            // Raises gold to at least 10000 before the shop opens. For example, 3500 gold gets
            // 6500 added to reach 10000, while 12000 gold is left as it is.
            if (GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gold) < 10000)
            {
                int g = GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gold);
                GameManager.GetGameManager().AddCurrencyByType(CurrencyType.Gold, 10000 - g);
            }
            // Polls until the equip shop is the top panel. It then drops the highlight and prompt
            // and starts a transition before pointing at anything inside.
            GameObject topui = null;
            while (true)
            {
                topui = AutoGameControl.GetIns().uigame.GetTopUI();
                if ( topui!= null && topui.GetComponent<UIEquipShop>() != null)
                {
                    AutoGameControl.GetIns().uigame.tutorialui.HideLightInmidiertily();
                    AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
                    AutoGameControl.GetIns().uigame.ShowUITransition(false);
                    break;
                }
                yield return null;
            }
        
            // After one second the transition is hidden and the top panel is read again, so the
            // buy button is taken from the panel that is now on top.
            yield return new WaitForSeconds(1f);
            AutoGameControl.GetIns().uigame.HideUITransition();
            topui = AutoGameControl.GetIns().uigame.GetTopUI();
            RectTransform buybtn = topui.GetComponent<UIEquipShop>().GetTutorialBuyButton().GetComponent<RectTransform>();
            AutoGameControl.GetIns().uigame.tutorialui.SetLightTarget(buybtn);
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            while (true)
            {
                topui = AutoGameControl.GetIns().uigame.GetTopUI();
                if (topui!= null && topui.GetComponent<UIPackageShow>() != null)
                {
                    // The saved tutorial step goes up as soon as the package display opens after
                    // buying, before the equip, close and swap parts run.
                    GameManager.GetGameManager().SetTutoriolStep(GameManager.GetGameManager().GetTutoriolStep()+1);
                    AutoGameControl.GetIns().uigame.tutorialui.HideLightInmidiertily();
                    AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
                    break;
                }
                yield return null;
            }
            topui = AutoGameControl.GetIns().uigame.GetTopUI();
            // topui is read once before this loop, so it keeps polling the same package panel
            // until its equip button exists and is active. It then waits half a second before
            // pointing at it.
            while (true)
            {
                Button btn = topui.GetComponent<UIPackageShow>().GetTutorialEquepButton();
                if (btn != null && btn.gameObject.activeInHierarchy)
                {
                    yield return new WaitForSeconds(0.5f);
                    AutoGameControl.GetIns().uigame.tutorialui.SetLightTarget(btn.GetComponent<RectTransform>());
                    AutoGameControl.GetIns().uigame.tutorialui.PressHand();
                    break;
                }
                yield return null;
            }
            // Waits for the equip shop to be back on top. This loop reads a component from the top
            // panel without testing it for null first.
            while (true)
            {
                topui = AutoGameControl.GetIns().uigame.GetTopUI();
                if (topui.GetComponent<UIEquipShop>() != null)
                {
                    break;
                }
                yield return null;
            }
            AutoGameControl.GetIns().uigame.tutorialui.HideLightInmidiertily();
            AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
            AutoGameControl.GetIns().uigame.ShowUITransition(false);
            yield return new WaitForSeconds(0.5f);
            AutoGameControl.GetIns().uigame.HideUITransition();
            topui = AutoGameControl.GetIns().uigame.GetTopUI();
            // The close button comes from the shop panel's UIAnimation component.
            AutoGameControl.GetIns().uigame.tutorialui.SetLightTarget(topui.GetComponent<UIAnimation>().closebtn.GetComponent<RectTransform>());
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            // Continues only when no panel at all is on top.
            while (true)
            {
                topui = AutoGameControl.GetIns().uigame.GetTopUI();
                if (topui == null)
                {
                    break;
                }
                yield return null;
            }
            AutoGameControl.GetIns().uigame.tutorialui.HideLightInmidiertily();
            AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
            if (FibManager.GetIns().GetValue("player_dialog_lenth") != "short")
            {
                AutoGameControl.GetIns().uigame.virualjoy.HideVirualJoy();
                dui = AutoGameControl.GetIns().uigame.ShowDialugueUI();
                dui.GetComponent<UIDialogue>().SetDialogue(dialogue.GetComponent<DialogueList>().dialoguelist[2]);
                while (dui != null)
                {
                    yield return null;
                }
                AutoGameControl.GetIns().uigame.virualjoy.ShowVirualJoy();
            }
            // Records the equipped gun index, then highlights the swap button with text 362 and
            // waits until that index changes.
            int gunindex = GunManager.GetIns().GetEquipChooseIndex();
            AutoGameControl.GetIns().uigame.tutorialui.LightSwapBtn();
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            AutoGameControl.GetIns().uigame.textinfor.ShowTextInfor(null, TextConfig.GetIns().GetText(362));
            while (true)
            {
                if (gunindex != GunManager.GetIns().GetEquipChooseIndex())
                {
                    break;
                }
                yield return null;
            }
            AutoGameControl.GetIns().uigame.tutorialui.HideLight();
            // The arrow is created without a parent, so it stays in the scene after this trigger
            // is destroyed and keeps pointing at load transform 1.
            arraw = Instantiate(AutoMapConfig.GetIns().targetArrow);
            arraw.GetComponent<TargetArrow>().SetArrow(AutoGameControl.GetIns().currectHero.transform, AutoGameControl.GetIns().headquarter.GetLoadTransform(1), 2f);
            // Unity carries out Destroy at the end of the frame, so ClearTutorial on the next line
            // still runs.
            Destroy(gameObject);
            ClearTutorial((int)tstep);
        }
        /// <summary>
        /// Waits one frame, points an arrow from the hero to load transform 1, then removes the
        /// trigger and reports completion.
        /// </summary>
        IEnumerator StartMoveToLevel()
        {
            yield return null;
            GameObject arraw = Instantiate(AutoMapConfig.GetIns().targetArrow);
            arraw.GetComponent<TargetArrow>().SetArrow(AutoGameControl.GetIns().currectHero.transform, AutoGameControl.GetIns().headquarter.GetLoadTransform(1),  2f);
            Destroy(gameObject);
            ClearTutorial((int)tstep);
        }
        /// <summary>
        /// Points the hero at load transform 1 and waits for the enter bar to offer an NPC of the
        /// module for the current step. It then guides the player to the level chooser and its
        /// upgrade button, and finishes when the equip panel opens.
        /// </summary>
        IEnumerator StartLevelUpgrade()
        {
            GameObject arraw = Instantiate(AutoMapConfig.GetIns().targetArrow);
            arraw.GetComponent<TargetArrow>().SetArrow(AutoGameControl.GetIns().currectHero.transform, AutoGameControl.GetIns().headquarter.GetLoadTransform(1), 2f);
            // Unlike the other headquarter steps, this one does not reveal the module or lock its
            // NPC first. It still turns NPC use on once the hero arrives.
            int levelindex = AutoGameControl.GetIns().headquarter.GetModuleIndexByTutorial(GameManager.GetGameManager().GetTutoriolStep());
            while (true)
            {
                if (AutoGameControl.GetIns().uigame.enterBar.transform.localScale.magnitude > 1)
                {
                    GameObject entobj = AutoGameControl.GetIns().uigame.enterBar.GetEnterObj();
                    if (entobj != null && AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].HasNpc(entobj))
                    {
                        break;
                    }
                }
                yield return null;
            }
            if (arraw != null)
            {
                Destroy(arraw);
            }
            AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
            AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].SetNpcCanUse(true);
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            AutoGameControl.GetIns().uigame.tutorialui.LightEnterBtn();
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            GameObject topui = null;
            while (true)
            {
                topui = AutoGameControl.GetIns().uigame.GetTopUI();
                if (topui != null && topui.GetComponent<UIChooseLevel>() != null)
                {
                    AutoGameControl.GetIns().uigame.tutorialui.HideLightInmidiertily();
                    AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
                    AutoGameControl.GetIns().uigame.ShowUITransition(false);
                    break;
                }
                yield return null;
            }
       
            yield return new WaitForSeconds(1f);
            AutoGameControl.GetIns().uigame.HideUITransition();
            topui = AutoGameControl.GetIns().uigame.GetTopUI();
            // The upgrade button is read from the level chooser after the transition, and the step
            // is done when the equip panel is on top.
            RectTransform upgradebtn = topui.GetComponent<UIChooseLevel>().upgradeBtn.GetComponent<RectTransform>();
            AutoGameControl.GetIns().uigame.tutorialui.SetLightTarget(upgradebtn);
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            while (true)
            {
                topui = AutoGameControl.GetIns().uigame.GetTopUI();
                if (topui != null && topui.GetComponent<UIEquip>() != null)
                {
                    break;
                }
                yield return null;
            }
            // The saved tutorial step goes up only after the equip panel appears, then the trigger
            // is removed.
            GameManager.GetGameManager().SetTutoriolStep(GameManager.GetGameManager().GetTutoriolStep() + 1);
            AutoGameControl.GetIns().uigame.tutorialui.HideLight();
            AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
            Destroy(gameObject);
            ClearTutorial((int)tstep);
        }
        /// <summary>
        /// Hard-level unlock: reveals the module for the current step, plays dialogue entry 10 and
        /// leads the hero to its NPC. It then points at the level chooser's start button and
        /// finishes once every panel is closed.
        /// </summary>
        IEnumerator StartUnlockLevelHardTutorial()
        {
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            AutoGameControl.GetIns().uigame.virualjoy.HideVirualJoy();
            int levelindex = AutoGameControl.GetIns().headquarter.GetModuleIndexByTutorial(GameManager.GetGameManager().GetTutoriolStep());
            yield return new WaitForSeconds(1.5f);
            AutoGameControl.GetIns().heroCamera.SetMainTarget(AutoGameControl.GetIns().headquarter.GetLoadTransform(levelindex).gameObject, 1f);
            float dl = AutoGameControl.GetIns().headquarter.PlayShowModule(levelindex, AutoGameControl.GetIns().headquarter.transform.position);
            yield return new WaitForSeconds(dl);
            LocalNavMeshBuilder.AddUpdateWeight();
            AutoGameControl.GetIns().headquarter.PlayShowModuleNpc(levelindex);
            AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].SetNpcCanUse(false);
            yield return new WaitForSeconds(1f);

            GameObject dui = AutoGameControl.GetIns().uigame.ShowDialugueUI();
            dui.GetComponent<UIDialogue>().SetDialogue(dialogue.GetComponent<DialogueList>().dialoguelist[10]);
            while (dui != null)
            {
                yield return null;
            }
            // Unlike the other tours, the camera is returned and the arrow placed before the
            // joystick is shown again.
            AutoGameControl.GetIns().heroCamera.SetMainTarget(AutoGameControl.GetIns().currectHero.gameObject, 1f);
            AutoGameControl.GetIns().uigame.textinfor.ShowTextInfor(null, TextConfig.GetIns().GetText(368));
            GameObject arraw = Instantiate(AutoMapConfig.GetIns().targetArrow);
            arraw.GetComponent<TargetArrow>().SetArrow(AutoGameControl.GetIns().currectHero.transform, AutoGameControl.GetIns().headquarter.GetLoadTransform(levelindex), 2f);
            AutoGameControl.GetIns().uigame.virualjoy.ShowVirualJoy();
            while (true)
            {
                if (AutoGameControl.GetIns().uigame.enterBar.transform.localScale.magnitude > 1)
                {
                    GameObject entobj = AutoGameControl.GetIns().uigame.enterBar.GetEnterObj();
                    if (entobj != null && AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].HasNpc(entobj))
                    {
                        break;
                    }
                }
                yield return null;
            }
            if (arraw != null)
            {
                Destroy(arraw);
            }
            AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
            AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].SetNpcCanUse(true);
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            AutoGameControl.GetIns().uigame.tutorialui.LightEnterBtn();
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            GameObject topui = null;
            while (true)
            {
                topui = AutoGameControl.GetIns().uigame.GetTopUI();
                if (topui != null && topui.GetComponent<UIChooseLevel>() != null)
                {
                    AutoGameControl.GetIns().uigame.tutorialui.HideLightInmidiertily();
                    AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
                    AutoGameControl.GetIns().uigame.ShowUITransition(false);
                    break;
                }
  
                yield return null;
            }

            yield return new WaitForSeconds(1f);
            AutoGameControl.GetIns().uigame.HideUITransition();
            topui = AutoGameControl.GetIns().uigame.GetTopUI();
            // The start button is highlighted, and completion waits for GetTopUI to return null,
            // so closing the chooser in any other way also ends the step.
            RectTransform playbtn = topui.GetComponent<UIChooseLevel>().startgameBtn.GetComponent<RectTransform>();
            AutoGameControl.GetIns().uigame.tutorialui.SetLightTarget(playbtn);
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            while (true)
            {
                topui = AutoGameControl.GetIns().uigame.GetTopUI();
                if ( topui == null)
                {
                    break;
                }
                yield return null;
            }
            // The saved step goes up only after all panels have closed.
            GameManager.GetGameManager().SetTutoriolStep(GameManager.GetGameManager().GetTutoriolStep() + 1);
            AutoGameControl.GetIns().uigame.tutorialui.HideLight();
            AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
            Destroy(gameObject);
            ClearTutorial((int)tstep);
        }

        /// <summary>
        /// Plays dialogue entry 0 before any module reveal. It then does the same tour as the Hard
        /// unlock with entry 5, and ends when all panels close after the start button is
        /// highlighted.
        /// </summary>
        IEnumerator StartUnlockLevelTutorial()
        {
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            AutoGameControl.GetIns().uigame.virualjoy.HideVirualJoy();
            GameObject dui = AutoGameControl.GetIns().uigame.ShowDialugueUI();
            dui.GetComponent<UIDialogue>().SetDialogue(dialogue.GetComponent<DialogueList>().dialoguelist[0]);
            while (dui != null)
            {
                yield return null;
            }
            // The module index is read after the first dialogue, but still before this coroutine
            // raises the saved step.
            int levelindex = AutoGameControl.GetIns().headquarter.GetModuleIndexByTutorial(GameManager.GetGameManager().GetTutoriolStep());
            yield return new WaitForSeconds(1.5f);
            AutoGameControl.GetIns().heroCamera.SetMainTarget(AutoGameControl.GetIns().headquarter.GetLoadTransform(levelindex).gameObject, 1f);
            float dl = AutoGameControl.GetIns().headquarter.PlayShowModule(levelindex, AutoGameControl.GetIns().headquarter.transform.position);
            yield return new WaitForSeconds(dl);
            LocalNavMeshBuilder.AddUpdateWeight();
            AutoGameControl.GetIns().headquarter.PlayShowModuleNpc(levelindex);
            AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].SetNpcCanUse(false);
            yield return new WaitForSeconds(1f);

            dui = AutoGameControl.GetIns().uigame.ShowDialugueUI();
            dui.GetComponent<UIDialogue>().SetDialogue(dialogue.GetComponent<DialogueList>().dialoguelist[5]);
            while (dui != null)
            {
                yield return null;
            }
            AutoGameControl.GetIns().heroCamera.SetMainTarget(AutoGameControl.GetIns().currectHero.gameObject, 1f);
            AutoGameControl.GetIns().uigame.textinfor.ShowTextInfor(null, TextConfig.GetIns().GetText(368));
            GameObject arraw = Instantiate(AutoMapConfig.GetIns().targetArrow);
            arraw.GetComponent<TargetArrow>().SetArrow(AutoGameControl.GetIns().currectHero.transform, AutoGameControl.GetIns().headquarter.GetLoadTransform(levelindex), 2f);
            AutoGameControl.GetIns().uigame.virualjoy.ShowVirualJoy();
            while (true)
            {
                if (AutoGameControl.GetIns().uigame.enterBar.transform.localScale.magnitude > 1)
                {
                    GameObject entobj = AutoGameControl.GetIns().uigame.enterBar.GetEnterObj();
                    if (entobj != null && AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].HasNpc(entobj))
                    {
                        break;
                    }
                }
                yield return null;
            }
            if (arraw != null)
            {
                Destroy(arraw);
            }
            AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
            AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].SetNpcCanUse(true);
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            AutoGameControl.GetIns().uigame.tutorialui.LightEnterBtn();
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            GameObject topui = null;
            while (true)
            {
                topui = AutoGameControl.GetIns().uigame.GetTopUI();
                if (topui != null && topui.GetComponent<UIChooseLevel>() != null)
                {
                    AutoGameControl.GetIns().uigame.tutorialui.HideLightInmidiertily();
                    AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
                    AutoGameControl.GetIns().uigame.ShowUITransition(false);
                    break;
                }
                yield return null;
            }
            yield return new WaitForSeconds(1f);
            AutoGameControl.GetIns().uigame.HideUITransition();
            topui = AutoGameControl.GetIns().uigame.GetTopUI();
            RectTransform playbtn = topui.GetComponent<UIChooseLevel>().startgameBtn.GetComponent<RectTransform>();
            AutoGameControl.GetIns().uigame.tutorialui.SetLightTarget(playbtn);
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            while (true)
            {
                topui = AutoGameControl.GetIns().uigame.GetTopUI();
                if (topui == null)
                {
                    break;
                }
                yield return null;
            }
            GameManager.GetGameManager().SetTutoriolStep(GameManager.GetGameManager().GetTutoriolStep() + 1);
            AutoGameControl.GetIns().uigame.tutorialui.HideLight();
            AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
            Destroy(gameObject);
            ClearTutorial((int)tstep);
        }
        /// <summary>
        /// Reveals the module for the current step and optionally plays dialogue entry 8. It leads
        /// the hero to the NPC, highlights the enter button and finishes once the lottery panel is
        /// on top.
        /// </summary>
        IEnumerator StartLotteryTutorial()
        {
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            AutoGameControl.GetIns().uigame.virualjoy.HideVirualJoy();
            int levelindex = AutoGameControl.GetIns().headquarter.GetModuleIndexByTutorial(GameManager.GetGameManager().GetTutoriolStep());
            yield return new WaitForSeconds(1.5f);
            AutoGameControl.GetIns().heroCamera.SetMainTarget(AutoGameControl.GetIns().headquarter.GetLoadTransform(levelindex).gameObject,1f);
            float dl = AutoGameControl.GetIns().headquarter.PlayShowModule(levelindex, AutoGameControl.GetIns().headquarter.transform.position);
            yield return new WaitForSeconds(dl);
            LocalNavMeshBuilder.AddUpdateWeight();
            AutoGameControl.GetIns().headquarter.PlayShowModuleNpc(levelindex);
            AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].SetNpcCanUse(false);
            yield return new WaitForSeconds(1f);
            // Here the short-dialogue setting skips only the dialogue; the joystick is shown again
            // whichever way it goes.
            if (FibManager.GetIns().GetValue("player_dialog_lenth") != "short")
            {
                GameObject dui = AutoGameControl.GetIns().uigame.ShowDialugueUI();
                dui.GetComponent<UIDialogue>().SetDialogue(dialogue.GetComponent<DialogueList>().dialoguelist[8]);
                while (dui != null)
                {
                    yield return null;
                }
            }
            AutoGameControl.GetIns().uigame.virualjoy.ShowVirualJoy();
            AutoGameControl.GetIns().heroCamera.SetMainTarget(AutoGameControl.GetIns().currectHero.gameObject,1f);
            AutoGameControl.GetIns().uigame.textinfor.ShowTextInfor(null, TextConfig.GetIns().GetText(368));
            GameObject arraw = Instantiate(AutoMapConfig.GetIns().targetArrow);
            arraw.GetComponent<TargetArrow>().SetArrow(AutoGameControl.GetIns().currectHero.transform, AutoGameControl.GetIns().headquarter.GetLoadTransform(levelindex), 1f);
            while (true)
            {
                if (AutoGameControl.GetIns().uigame.enterBar.transform.localScale.magnitude > 1)
                {
                    GameObject entobj = AutoGameControl.GetIns().uigame.enterBar.GetEnterObj();
                    if (entobj != null && AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].HasNpc(entobj))
                    {
                        break;
                    }
                }
                yield return null;
            }
            if (arraw != null)
            {
                Destroy(arraw);
            }
            AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
            AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].SetNpcCanUse(true);
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            AutoGameControl.GetIns().uigame.tutorialui.LightEnterBtn();
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            GameObject topui = null;
            while (true)
            {
                topui = AutoGameControl.GetIns().uigame.GetTopUI();
                if (topui != null && topui.GetComponent<UILottery>() != null)
                {
                    AutoGameControl.GetIns().uigame.tutorialui.HideLightInmidiertily();
                    AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
                    break;
                }
                yield return null;
            }
            // The step is raised and completion reported while the lottery panel is still open.
            // This trigger object is not destroyed here.
            GameManager.GetGameManager().SetTutoriolStep(GameManager.GetGameManager().GetTutoriolStep() + 1);
            ClearTutorial((int)tstep);
        }
        /// <summary>
        /// Same flow as the lottery step, but with dialogue entry 9 and the watch panel as the
        /// finishing condition. It also leaves this object in place.
        /// </summary>
        IEnumerator StartWatchTVTutorial()
        {
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            AutoGameControl.GetIns().uigame.virualjoy.HideVirualJoy();
            int levelindex = AutoGameControl.GetIns().headquarter.GetModuleIndexByTutorial(GameManager.GetGameManager().GetTutoriolStep());
            yield return new WaitForSeconds(1.5f);
            AutoGameControl.GetIns().heroCamera.SetMainTarget(AutoGameControl.GetIns().headquarter.GetLoadTransform(levelindex).gameObject, 1f);
            float dl = AutoGameControl.GetIns().headquarter.PlayShowModule(levelindex, AutoGameControl.GetIns().headquarter.transform.position);
            yield return new WaitForSeconds(dl);
            LocalNavMeshBuilder.AddUpdateWeight();
            AutoGameControl.GetIns().headquarter.PlayShowModuleNpc(levelindex);
            AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].SetNpcCanUse(false);
            yield return new WaitForSeconds(1f);
            if (FibManager.GetIns().GetValue("player_dialog_lenth") != "short")
            {
                GameObject dui = AutoGameControl.GetIns().uigame.ShowDialugueUI();
                dui.GetComponent<UIDialogue>().SetDialogue(dialogue.GetComponent<DialogueList>().dialoguelist[9]);
                while (dui != null)
                {
                    yield return null;
                }
            }
            AutoGameControl.GetIns().uigame.virualjoy.ShowVirualJoy();
            AutoGameControl.GetIns().heroCamera.SetMainTarget(AutoGameControl.GetIns().currectHero.gameObject,1f);
            AutoGameControl.GetIns().uigame.textinfor.ShowTextInfor(null, TextConfig.GetIns().GetText(368));
            GameObject arraw = Instantiate(AutoMapConfig.GetIns().targetArrow);
            arraw.GetComponent<TargetArrow>().SetArrow(AutoGameControl.GetIns().currectHero.transform, AutoGameControl.GetIns().headquarter.GetLoadTransform(levelindex), 1f);
            while (true)
            {
                if (AutoGameControl.GetIns().uigame.enterBar.transform.localScale.magnitude > 1)
                {
                    GameObject entobj = AutoGameControl.GetIns().uigame.enterBar.GetEnterObj();
                    if (entobj != null && AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].HasNpc(entobj))
                    {
                        break;
                    }
                }
                yield return null;
            }
            if (arraw != null)
            {
                Destroy(arraw);
            }
            AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
            AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].SetNpcCanUse(true);
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            AutoGameControl.GetIns().uigame.tutorialui.LightEnterBtn();
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            GameObject topui = null;
            while (true)
            {
                topui = AutoGameControl.GetIns().uigame.GetTopUI();
                if (topui != null && topui.GetComponent<UIWatchTV>() != null)
                {
                    AutoGameControl.GetIns().uigame.tutorialui.HideLightInmidiertily();
                    AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
                    break;
                }
                yield return null;
            }
            GameManager.GetGameManager().SetTutoriolStep(GameManager.GetGameManager().GetTutoriolStep() + 1);
           
            ClearTutorial((int)tstep);
        }
        /// <summary>
        /// Weapon upgrade walkthrough. It runs through the equip panel, gun choice, gun board and
        /// plus-level panel. It tops gems up to the max plus-level price, and waits for the current
        /// weapon to reach its max plus level. It then highlights each newly topped panel's close
        /// button until none remain.
        /// </summary>
        IEnumerator StartWeaponUpgradTutorial()
        {
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            AutoGameControl.GetIns().uigame.virualjoy.HideVirualJoy();
            int levelindex = AutoGameControl.GetIns().headquarter.GetModuleIndexByTutorial(GameManager.GetGameManager().GetTutoriolStep());
            yield return new WaitForSeconds(1.5f);
            AutoGameControl.GetIns().heroCamera.SetMainTarget(AutoGameControl.GetIns().headquarter.GetLoadTransform(levelindex).gameObject, 1f);
            float dl = AutoGameControl.GetIns().headquarter.PlayShowModule(levelindex, AutoGameControl.GetIns().headquarter.transform.position);
            yield return new WaitForSeconds(dl);
            LocalNavMeshBuilder.AddUpdateWeight();
            AutoGameControl.GetIns().headquarter.PlayShowModuleNpc(levelindex);
            AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].SetNpcCanUse(false);
            yield return new WaitForSeconds(1f);
           
            
            GameObject dui = AutoGameControl.GetIns().uigame.ShowDialugueUI();
            dui.GetComponent<UIDialogue>().SetDialogue(dialogue.GetComponent<DialogueList>().dialoguelist[3]);
            while (dui != null)
            {
                yield return null;
            }
            AutoGameControl.GetIns().uigame.virualjoy.ShowVirualJoy();
            AutoGameControl.GetIns().heroCamera.SetMainTarget(AutoGameControl.GetIns().currectHero.gameObject,1f);
            AutoGameControl.GetIns().uigame.textinfor.ShowTextInfor(null, TextConfig.GetIns().GetText(368));
            GameObject arraw = Instantiate(AutoMapConfig.GetIns().targetArrow);
            arraw.GetComponent<TargetArrow>().SetArrow(AutoGameControl.GetIns().currectHero.transform, AutoGameControl.GetIns().headquarter.GetLoadTransform(levelindex), 1f);
            while (true)
            {
                if (AutoGameControl.GetIns().uigame.enterBar.transform.localScale.magnitude > 1)
                {
                    GameObject entobj = AutoGameControl.GetIns().uigame.enterBar.GetEnterObj();
                    if (entobj != null && AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].HasNpc(entobj))
                    {
                        break;
                    }
                }
                yield return null;
            }
            if (arraw != null)
            {
                Destroy(arraw);
            }
            AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
            AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].SetNpcCanUse(true);
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            AutoGameControl.GetIns().uigame.tutorialui.LightEnterBtn();
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            GameObject topui = null;
            while (true)
            {
                topui = AutoGameControl.GetIns().uigame.GetTopUI();
                if ( topui!= null && topui.GetComponent<UIEquip>() != null)
                {
                    AutoGameControl.GetIns().uigame.tutorialui.HideLightInmidiertily();
                    AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
                    AutoGameControl.GetIns().uigame.ShowUITransition(false);
                    break;
                }
                yield return null;
            }

            yield return new WaitForSeconds(1f);
            AutoGameControl.GetIns().uigame.HideUITransition();
            topui = AutoGameControl.GetIns().uigame.GetTopUI();
            RectTransform lightbtn = topui.GetComponent<UIEquip>().GetTutorialChooseGun().GetComponent<RectTransform>();
            AutoGameControl.GetIns().uigame.tutorialui.SetLightTarget(lightbtn);
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            while (true)
            {
                topui = AutoGameControl.GetIns().uigame.GetTopUI();
                if (topui != null && topui.GetComponent<UIGunBoard>() != null)
                {
                    AutoGameControl.GetIns().uigame.tutorialui.HideLightInmidiertily();
                    AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
                    AutoGameControl.GetIns().uigame.ShowUITransition(false);
                    break;
                }
                yield return null;
            }
            yield return new WaitForSeconds(1f);
            AutoGameControl.GetIns().uigame.HideUITransition();
            topui = AutoGameControl.GetIns().uigame.GetTopUI();
            // The plus-level button is forced active before being highlighted, whatever state the
            // gun board left it in.
            lightbtn = topui.GetComponent<UIGunBoard>().pluslevelbtn.GetComponent<RectTransform>();
            lightbtn.gameObject.SetActive(true);
            AutoGameControl.GetIns().uigame.tutorialui.SetLightTarget(lightbtn);
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            while (true)
            {
                topui = AutoGameControl.GetIns().uigame.GetTopUI();
                if (topui != null && topui.GetComponent<UIGunPlusLevelUp>() != null)
                {
                    AutoGameControl.GetIns().uigame.tutorialui.HideLightInmidiertily();
                    AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
                    AutoGameControl.GetIns().uigame.ShowUITransition(false);
                    break;
                }
                yield return null;
            }
            yield return new WaitForSeconds(1f);
            AutoGameControl.GetIns().uigame.HideUITransition();
            topui = AutoGameControl.GetIns().uigame.GetTopUI();
            lightbtn = topui.GetComponent<UIGunPlusLevelUp>().levelallbtn.GetComponent<RectTransform>();
            AutoGameControl.GetIns().uigame.tutorialui.SetLightTarget(lightbtn);
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            // The hero's current weapon data is read once. Both the gem top-up and the completion
            // check below use this same object.
            GunData gd = AutoGameControl.GetIns().currectHero.GetCurrectWeapon();

            // Raises gems to at least the max plus-level price. For example, a price of 120 with
            // 40 gems adds 80 to reach 120.
            if (GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gem) < gd.MaxPluslevelPrice)
            {
                int g = GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gem);
                GameManager.GetGameManager().AddCurrencyByType(CurrencyType.Gem, gd.MaxPluslevelPrice - g);
            }
            while (true)
            {
                // Polled every frame until the plus level equals the maximum. The highlight and
                // prompt are then cleared and the saved step is raised.
                if (gd.MaxPlusLevel == gd.gunPlusLevel)
                {
                    AutoGameControl.GetIns().uigame.tutorialui.HideLightInmidiertily();
                    AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
                    GameManager.GetGameManager().SetTutoriolStep(GameManager.GetGameManager().GetTutoriolStep() + 1);
                    break;
                }
                yield return null;
            }
            // currecttop remembers which panel's close button is highlighted, so each new top
            // panel is highlighted only once. The check reads UIAnimation from every non-null top
            // panel, so each panel met here needs that component.
            GameObject currecttop = null;
            while (true)
            {
                topui = AutoGameControl.GetIns().uigame.GetTopUI();
                if (currecttop != topui)
                {
                    // When the top panel changes but its close button is not yet active, the loop
                    // yields and checks again next frame without updating currecttop.
                    if (topui != null && topui.GetComponent<UIAnimation>().closebtn.gameObject.activeInHierarchy)
                    {
                        AutoGameControl.GetIns().uigame.tutorialui.HideLightInmidiertily();
                        AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
                        yield return new WaitForSeconds(0.5f);
                        AutoGameControl.GetIns().uigame.tutorialui.SetLightTarget(topui.GetComponent<UIAnimation>().closebtn.GetComponent<RectTransform>());
                        AutoGameControl.GetIns().uigame.tutorialui.PressHand();
                        currecttop = topui;
                    }
                    else
                    {
                        yield return null;
                    }
                }
                else
                {
                    yield return null;
                }
                // Leaves the loop once GetTopUI returns null, then points an arrow at load
                // transform 1 and removes the trigger.
                if (topui == null)
                {
                    AutoGameControl.GetIns().uigame.tutorialui.HideLightInmidiertily();
                    AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
                    break;
                }
            }
            arraw = Instantiate(AutoMapConfig.GetIns().targetArrow);
            arraw.GetComponent<TargetArrow>().SetArrow(AutoGameControl.GetIns().currectHero.transform, AutoGameControl.GetIns().headquarter.GetLoadTransform(1), 2f);
            Destroy(gameObject);
            ClearTutorial((int)tstep);
        }
        /// <summary>
        /// Attribute upgrade walkthrough. It reveals the module for the current step, plays
        /// dialogue entry 4 and leads the hero to the NPC. It then opens the attribute panel and
        /// highlights its tutorial button.
        /// </summary>
        IEnumerator StartAttributeUpgradTutorial()
        {
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            AutoGameControl.GetIns().uigame.virualjoy.HideVirualJoy();
            int levelindex = AutoGameControl.GetIns().headquarter.GetModuleIndexByTutorial(GameManager.GetGameManager().GetTutoriolStep());
            yield return new WaitForSeconds(1.5f);
            AutoGameControl.GetIns().heroCamera.SetMainTarget(AutoGameControl.GetIns().headquarter.GetLoadTransform(levelindex).gameObject,1f);
            float dl = AutoGameControl.GetIns().headquarter.PlayShowModule(levelindex, AutoGameControl.GetIns().headquarter.transform.position);
            yield return new WaitForSeconds(dl);
            LocalNavMeshBuilder.AddUpdateWeight();
            AutoGameControl.GetIns().headquarter.PlayShowModuleNpc(levelindex);
            AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].SetNpcCanUse(false);
            yield return new WaitForSeconds(1f);
            GameObject dui = AutoGameControl.GetIns().uigame.ShowDialugueUI();
            dui.GetComponent<UIDialogue>().SetDialogue(dialogue.GetComponent<DialogueList>().dialoguelist[4]);
            while (dui != null)
            {
                yield return null;
            }
            AutoGameControl.GetIns().uigame.virualjoy.ShowVirualJoy();
            AutoGameControl.GetIns().heroCamera.SetMainTarget(AutoGameControl.GetIns().currectHero.gameObject,1f);
            AutoGameControl.GetIns().uigame.textinfor.ShowTextInfor(null, TextConfig.GetIns().GetText(368));
            GameObject arraw = Instantiate(AutoMapConfig.GetIns().targetArrow);
            arraw.GetComponent<TargetArrow>().SetArrow(AutoGameControl.GetIns().currectHero.transform, AutoGameControl.GetIns().headquarter.GetLoadTransform(levelindex), 1f);
            while (true)
            {
                if (AutoGameControl.GetIns().uigame.enterBar.transform.localScale.magnitude > 1)
                {
                    GameObject entobj = AutoGameControl.GetIns().uigame.enterBar.GetEnterObj();
                    if (entobj != null && AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].HasNpc(entobj))
                    {
                        break;
                    }
                }
                yield return null;
            }
            if (arraw != null)
            {
                Destroy(arraw);
            }
            AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
            AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].SetNpcCanUse(true);
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            AutoGameControl.GetIns().uigame.tutorialui.LightEnterBtn();
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            // Raises gems to at least 5 before the attribute panel opens. Together with the 10
            // added later, a player with 2 gems ends up with 2 + 3 + 10 = 15.
            if (GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gem) < 5)
            {
                int g = GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gem);
                GameManager.GetGameManager().AddCurrencyByType(CurrencyType.Gem, 5-g);
            }
            GameObject topui = null;
            while (true)
            {
                topui = AutoGameControl.GetIns().uigame.GetTopUI();
                if (topui != null && topui.GetComponent<UIAttribute>() != null)
                {
                    AutoGameControl.GetIns().uigame.tutorialui.HideLightInmidiertily();
                    AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
                    AutoGameControl.GetIns().uigame.ShowUITransition(false);
                    break;
                }
                yield return null;
            }

            yield return new WaitForSeconds(1f);
            AutoGameControl.GetIns().uigame.HideUITransition();
            topui = AutoGameControl.GetIns().uigame.GetTopUI();
            RectTransform upgradebtn = topui.GetComponent<UIAttribute>().GetTutorialButton().GetComponent<RectTransform>();
            AutoGameControl.GetIns().uigame.tutorialui.SetLightTarget(upgradebtn);
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            // The 10 gems are granted and the saved step raised as soon as the button is
            // highlighted, before any upgrade happens.
            GameManager.GetGameManager().AddCurrencyByType(CurrencyType.Gem, 10);
            GameManager.GetGameManager().SetTutoriolStep(GameManager.GetGameManager().GetTutoriolStep() + 1);
         
            // Done when attribute 0 reaches a level above 0. Leaving the attribute UI, or closing
            // it, also counts as done.
            while (true)
            {
                bool hasupgrade = false;
                topui = AutoGameControl.GetIns().uigame.GetTopUI();
                if (topui != null && topui.GetComponent<UIAttribute>() != null)
                {

                    // Attribute 0 is read fresh from AttributeConfig on every frame that the
                    // attribute panel is on top.
                    AttriButeData adt = AttributeConfig.GetIns().GetAttributeByIndex(0);
                    if (adt.currectLevel > 0)
                        hasupgrade = true;
                }
                else
                {
                    hasupgrade = true;
                }
                if (hasupgrade == true)
                {
                    break;
                }
                yield return null;
            }
            AutoGameControl.GetIns().uigame.tutorialui.HideLight();
            AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
            // After the upgrade, waits until every panel is closed before placing the arrow to
            // load transform 1.
            while (true)
            {
                topui = AutoGameControl.GetIns().uigame.GetTopUI();
                if (topui == null)
                {
                    break;
                }
                yield return null;
            }
            arraw = Instantiate(AutoMapConfig.GetIns().targetArrow);
            arraw.GetComponent<TargetArrow>().SetArrow(AutoGameControl.GetIns().currectHero.transform, AutoGameControl.GetIns().headquarter.GetLoadTransform(1), 2f);
            Destroy(gameObject);

            ClearTutorial((int)tstep);
        }
        /// <summary>
        /// Two-part step. First it reveals a second actor, leads the hero to it and guides the try
        /// button in the actor chooser. Then it raises the saved step and runs a module tour that
        /// ends at the challenge-mode start button.
        /// </summary>
        IEnumerator StartUnlockDungeonsTutorial()
        {
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            AutoGameControl.GetIns().uigame.virualjoy.HideVirualJoy();
            // actorlist must hold at least two entries, since index 1 is read directly.
            GameObject tryhero = AutoGameControl.GetIns().headquarter.actorlist[1];
            tryhero.SetActive(false);
            AutoGameControl.GetIns().heroCamera.SetMainTarget(tryhero, 1f);
            yield return new WaitForSeconds(1f);
            // The entry effect is placed at the actor's pose and destroyed after 2 seconds. The
            // actor itself reappears 0.5 seconds after the effect starts.
            GameObject eff = Instantiate(AutoMapConfig.GetIns().transIn, tryhero.transform.position,tryhero.transform.rotation);
            Destroy(eff, 2f);
            yield return new WaitForSeconds(0.5f);
            tryhero.SetActive(true);
            AutoGameControl.GetIns().uigame.textinfor.ShowTextInfor(null, TextConfig.GetIns().GetText(368));
            GameObject arraw = Instantiate(AutoMapConfig.GetIns().targetArrow);
            arraw.GetComponent<TargetArrow>().SetArrow(AutoGameControl.GetIns().currectHero.transform, tryhero.transform, 1f);
            AutoGameControl.GetIns().uigame.virualjoy.ShowVirualJoy();
            while (true)
            {
                if (AutoGameControl.GetIns().uigame.enterBar.transform.localScale.magnitude > 1)
                {
                    GameObject entobj = AutoGameControl.GetIns().uigame.enterBar.GetEnterObj();
                    // This check matches the enter object against the shown actor itself rather
                    // than a module's NPC list.
                    if (entobj != null && entobj == tryhero)
                    {
                        break;
                    }
                }
                yield return null;
            }
            if (arraw != null)
            {
                Destroy(arraw);
            }
            AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            AutoGameControl.GetIns().uigame.tutorialui.LightEnterBtn();
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            GameObject topui = null;
            while (true)
            {
                topui = AutoGameControl.GetIns().uigame.GetTopUI();
                if (topui != null && topui.GetComponent<UIChooseActor>() != null)
                {
                    AutoGameControl.GetIns().uigame.tutorialui.HideLightInmidiertily();
                    AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
                    AutoGameControl.GetIns().uigame.ShowUITransition(false);
                    break;
                }
                yield return null;
            }

            yield return new WaitForSeconds(1f);
            // SetTryEnable is called on the chooser panel captured before the one-second wait; the
            // top panel is read again only afterwards.
            topui.GetComponent<UIChooseActor>().SetTryEnable();
            AutoGameControl.GetIns().uigame.HideUITransition();
            topui = AutoGameControl.GetIns().uigame.GetTopUI();
            Button trybtn = topui.GetComponent<UIChooseActor>().trybtn;
            AutoGameControl.GetIns().uigame.tutorialui.SetLightTarget(trybtn.GetComponent<RectTransform>());
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            while (true)
            {
                topui = AutoGameControl.GetIns().uigame.GetTopUI();
                if (topui == null)
                {
                    break;
                }
                yield return null;
            }
            AutoGameControl.GetIns().uigame.tutorialui.HideLight();
            AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();

          //start dungeon'try tutorial
            int levelindex = AutoGameControl.GetIns().headquarter.GetModuleIndexByTutorial(GameManager.GetGameManager().GetTutoriolStep());
            // levelindex was read just above, before this increment, so the second tour shows the
            // module for the step value in effect before the increase.
            GameManager.GetGameManager().SetTutoriolStep(GameManager.GetGameManager().GetTutoriolStep() + 1);
            yield return new WaitForSeconds(1.5f);
            AutoGameControl.GetIns().heroCamera.SetMainTarget(AutoGameControl.GetIns().headquarter.GetLoadTransform(levelindex).gameObject,1f);
            float dl = AutoGameControl.GetIns().headquarter.PlayShowModule(levelindex, AutoGameControl.GetIns().headquarter.transform.position);
            yield return new WaitForSeconds(dl);
            LocalNavMeshBuilder.AddUpdateWeight();
            AutoGameControl.GetIns().headquarter.PlayShowModuleNpc(levelindex);
            AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].SetNpcCanUse(false);
            yield return new WaitForSeconds(1f);
            GameObject dui = AutoGameControl.GetIns().uigame.ShowDialugueUI();
            // Dialogue entry 6 plays here, with no check of the short-dialogue setting.
            dui.GetComponent<UIDialogue>().SetDialogue(dialogue.GetComponent<DialogueList>().dialoguelist[6]);
            while (dui != null)
            {
                yield return null;
            }
            AutoGameControl.GetIns().uigame.virualjoy.ShowVirualJoy();
            AutoGameControl.GetIns().heroCamera.SetMainTarget(AutoGameControl.GetIns().currectHero.gameObject,1f);
            AutoGameControl.GetIns().uigame.textinfor.ShowTextInfor(null, TextConfig.GetIns().GetText(368));
            arraw = Instantiate(AutoMapConfig.GetIns().targetArrow);
            arraw.GetComponent<TargetArrow>().SetArrow(AutoGameControl.GetIns().currectHero.transform, AutoGameControl.GetIns().headquarter.GetLoadTransform(levelindex), 2f);
            while (true)
            {
                if (AutoGameControl.GetIns().uigame.enterBar.transform.localScale.magnitude > 1)
                {
                    GameObject entobj = AutoGameControl.GetIns().uigame.enterBar.GetEnterObj();
                    if (entobj != null && AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].HasNpc(entobj))
                    {
                        break;
                    }
                }
                yield return null;
            }
            if (arraw != null)
            {
                Destroy(arraw);
            }
            AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
            AutoGameControl.GetIns().headquarter.mapModuleList[levelindex].SetNpcCanUse(true);
            AutoGameControl.GetIns().uigame.virualjoy.StopJoy((int)ActionImageType.ShootBtn);
            AutoGameControl.GetIns().uigame.tutorialui.LightEnterBtn();
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            topui = null;
            while (true)
            {
                topui = AutoGameControl.GetIns().uigame.GetTopUI();
                // The challenge-mode panel must come to the top before its start button can be
                // highlighted.
                if (topui != null && topui.GetComponent<UIChalengeMode>() != null)
                {
                    AutoGameControl.GetIns().uigame.tutorialui.HideLightInmidiertily();
                    AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
                    AutoGameControl.GetIns().uigame.ShowUITransition(false);
                    break;
                }
               
                yield return null;
            }

            yield return new WaitForSeconds(1f);
            AutoGameControl.GetIns().uigame.HideUITransition();
            topui = AutoGameControl.GetIns().uigame.GetTopUI();
            RectTransform playbtn = topui.GetComponent<UIChalengeMode>().startgameBtn.GetComponent<RectTransform>();
            AutoGameControl.GetIns().uigame.tutorialui.SetLightTarget(playbtn);
            AutoGameControl.GetIns().uigame.tutorialui.PressHand();
            while (true)
            {
                topui = AutoGameControl.GetIns().uigame.GetTopUI();
                if (topui == null)
                {
                    break;
                }
                yield return null;
            }
            AutoGameControl.GetIns().uigame.tutorialui.HideLight();
            AutoGameControl.GetIns().uigame.textinfor.HideTextInfor();
            // The trigger goes away at the end of this frame, after ClearTutorial reports
            // completion.
            Destroy(gameObject);
            ClearTutorial((int)tstep);
        }
    }

}
