/*
 * Sets up the headquarters scene. Awake registers this object's references with AutoGameControl
 * and shows the NPC actors. Start runs LoadHero, which picks a spawn point from the tutorial step,
 * shows only the modules that step unlocks, adds a tutorial trigger if needed, brings the hero in
 * with an effect and then opens the chosen module's first NPC. StartLevel and StartChalenge store
 * the target in AutoMapConfig first, because PlayStartLevel reads it back after the exit animation
 * to choose the scene. The tutorial step number feeds the switch tables at the bottom, and they
 * decide which modules are visible and which tutorial runs.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace AlbeVex
{
    public class Headquarter : MonoBehaviour
    {
        public VirtualCamera heroCamera;
        public GameObject lightgroup;
        public UIGamePlay uigame;
        public Transform loottrans;
        public HeroLoader heroLoader;
        public UICreatTrigger levelmodeTrigger;
        public UICreatTrigger wujinmodeTrigger;
        /// <summary>
        /// Module index i is visible only when GetModuleShow(i, step) is true, and LoadHero also
        /// uses the spawn index to pick which module's UI opens.
        /// </summary>
        public HeadQuarterModule[] mapModuleList;
        /// <summary>
        /// Spawn points, indexed by AutoMapConfig's HeadPosIndex and by the type argument of the
        /// GetLoad methods.
        /// </summary>
        public Transform[] loadposlist;
        /// <summary>
        /// Indexed to match ActorConfig's actor index, as SetActorShow compares the two directly.
        /// </summary>
        public GameObject[] actorlist;

        public GameObject dialogueList;

        void Awake()
        {
            GameManager.GetGameManager().SetTryHero(null);

            // Later code reaches the scene's camera, UI and loot parent through these
            // AutoGameControl fields, so they are set before Start runs LoadHero.
            AutoGameControl.GetIns().headquarter = this;
            AutoGameControl.GetIns().heroCamera = heroCamera;
            AutoGameControl.GetIns().uigame = uigame;
            AutoGameControl.GetIns().actDirector = null;
            AutoGameControl.GetIns().lootTrans = loottrans;
            GetComponent<LocalNavMeshBuilder>().m_Tracked = transform;
            LocalNavMeshBuilder.AddUpdateWeight();
            AutoGameControl.GetIns().uigame.SetModeTime(GameMode.HeadMain, 0, 0);

            //  player hero
            SetActorShow(GameManager.GetGameManager().GetCurrectHeroID());
        }

        private void Start()
        {
            // Starting the coroutine by name means that renaming LoadHero makes Unity fail to find
            // it at run time.
            StartCoroutine("LoadHero");
        }

        /// <summary>
        /// Timeline: show the modules, then spawn an effect, wait 0.5 s, place and show the hero,
        /// wait 0.5 s, and open the UI.
        /// </summary>
        IEnumerator LoadHero()
        {
            int index = AutoMapConfig.GetIns().HeadPosIndex;
            var ts = GetTutorialByStep(GameManager.GetGameManager().GetTutoriolStep());
            // HeadPosIndex is kept only for non-tutorial steps and the MoveToLevel and
            // UpgradeInLevelUI steps (2, 4, 6, 8). Steps such as 1, 3 or 10 force spawn point 0,
            // so the index must be valid for loadposlist.
            if (ts == TutorialStep.Null || ts == TutorialStep.MoveToLevel || ts == TutorialStep.UpgradeInLevelUI)
            {
            }
            else
            {
                index = 0;
            }

            Vector3 pos = loadposlist[index].position;
            HeroLoader hl = Instantiate(heroLoader, pos, new Quaternion());
            // The loader's hero object is hidden until it is placed at the spawn point.
            hl.hero.SetActive(false);
            float shoroomtime = ShowHeadquarter();
            yield return new WaitForSeconds(shoroomtime);

            LocalNavMeshBuilder.AddUpdateWeight();

            GameObject eff = Instantiate(AutoMapConfig.GetIns().transIn, pos + new Vector3(0, 0.1f, 0), new Quaternion());
            Destroy(eff, 2f);
            yield return new WaitForSeconds(0.5f);
            // The hero is detached while keeping its world position, then moved to the spawn
            // point. Its NavMeshAgent is turned on only after that placement and activation.
            AutoGameControl.GetIns().currectHero.transform.SetParent(null, true);
            AutoGameControl.GetIns().currectHero.transform.position = pos;
            AutoGameControl.GetIns().currectHero.gameObject.SetActive(true);
            AutoGameControl.GetIns().currectHero.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
            AutoGameControl.GetIns().uigame.virualjoy.ShowVirualJoy();

            yield return new WaitForSeconds(0.5f);

            // Opens the first NPC of the module that shares the spawn index, and it is skipped
            // when no such module exists.
            OpenUIByIndex(index);
        }

        /// <summary>
        /// Exit sequence of about 2.4 s before the scene change: 0.9 s after hiding the controls,
        /// the exit effect appears, the hero vanishes 0.5 s later, and after 1 s more the scene
        /// loads.
        /// </summary>
        IEnumerator PlayStartLevel()
        {
            AutoGameControl.GetIns().uigame.virualjoy.HideVirualJoy();
            AutoGameControl.GetIns().uigame.HideUITransition();
            yield return new WaitForSeconds(0.9f);
            GameObject eff = Instantiate(AutoMapConfig.GetIns().transOut, AutoGameControl.GetIns().currectHero.transform.position + new Vector3(0, 0.1f, 0), new Quaternion());
            Destroy(eff, 2f);
            yield return new WaitForSeconds(0.5f);
            AutoGameControl.GetIns().currectHero.gameObject.SetActive(false);

            yield return new WaitForSeconds(1f);

            if (AutoMapConfig.GetIns().GameMode == GameMode.Level)
            {
                string sceneName = LevelConfig.GetIns().GetLevelData(AutoMapConfig.GetIns().GameSection, AutoMapConfig.GetIns().GameLevel, AutoMapConfig.GetIns().GameDifficulty)
                    .scname;
                GameManager.GetGameManager().gotoNextScene(sceneName);
                // Builds the tracking label. Section 2, level 5 gives "level_2_5" at difficulty 0,
                // and "level_2_5_1" at difficulty 1.
                if (AutoMapConfig.GetIns().GameDifficulty == 0)
                {
                    TrackingManager.GetIns().StartLevel("level_" + AutoMapConfig.GetIns().GameSection + "_" + AutoMapConfig.GetIns().GameLevel);
                }
                else
                {
                    TrackingManager.GetIns().StartLevel("level_" + AutoMapConfig.GetIns().GameSection + "_" +
                                                        AutoMapConfig.GetIns().GameLevel + "_" +
                                                        AutoMapConfig.GetIns().GameDifficulty);
                }
            }
            else if (AutoMapConfig.GetIns().GameMode == GameMode.Challenge)
            {
                GameManager.GetGameManager().gotoNextScene(AutoMapConfig.GetIns().currectRoomConfig.sceneName);
                TrackingManager.GetIns().StartLevel("Challenge");
            }
        }

        public void StartLevel(int section, int level, int dif)
        {
            // ResetGame must come first, since PlayStartLevel reads the mode, section, level and
            // difficulty from AutoMapConfig.
            AutoMapConfig.GetIns().ResetGame(GameMode.Level, section, level, dif);
            StartCoroutine("PlayStartLevel");
        }

        public void StartChalenge(int level)
        {
            // Challenges always pass section 0 and difficulty 0, and the level argument selects
            // the challenge.
            AutoMapConfig.GetIns().ResetGame(GameMode.Challenge, 0, level, 0);
            StartCoroutine("PlayStartLevel");
        }

        /// <summary>
        /// An out-of-range type yields the zero vector rather than failing.
        /// </summary>
        public Vector3 GetLoadPosByType(int type)
        {
            Vector3 pos = new Vector3();
            if (type >= 0 && type < loadposlist.Length)
            {
                pos = loadposlist[type].position;
            }
            return pos;
        }

        /// <summary>
        /// Returns null for an out-of-range type, so callers must check.
        /// </summary>
        public Transform GetLoadTransform(int type)
        {
            if (type >= 0 && type < loadposlist.Length)
            {
                return loadposlist[type];
            }
            return null;
        }

        /// <summary>
        /// Reads the tutorial step once, sets each module's NPCs and its own GameObject to match
        /// GetModuleShow, and then adds the tutorial trigger. The return value is the wait that
        /// LoadHero applies before spawning the hero.
        /// </summary>
        public float ShowHeadquarter()
        {
            float maxtime = 0;
            int tutorialstep = GameManager.GetGameManager().GetTutoriolStep();
            for (int i = 0; i < mapModuleList.Length; i++)
            {
                if (GetModuleShow(i, tutorialstep))
                {
                    mapModuleList[i].ShowModule();
                    mapModuleList[i].gameObject.SetActive(true);
                }
                else
                {
                    mapModuleList[i].HideModule();
                    mapModuleList[i].gameObject.SetActive(false);
                }
            }
            InitTutorialTrigger();
            return maxtime;
        }

        /// <summary>
        /// Each call on a tutorial step adds a new trigger object. The trigger is a 100-unit box on
        /// the "Trigger" layer, centred on the headquarters, and it gives AutoTutorialTrigger the
        /// step and the dialogue root.
        /// </summary>
        public void InitTutorialTrigger()
        {
            int tutorialstep = GameManager.GetGameManager().GetTutoriolStep();
            TutorialStep ts = GetTutorialByStep(tutorialstep);
            if (ts == TutorialStep.Null)
            {
            }
            else
            {
                GameObject tutorialtrigger = new GameObject("tutorialTrigger");
                tutorialtrigger.layer = LayerMask.NameToLayer("Trigger");
                tutorialtrigger.AddComponent<BoxCollider>().isTrigger = true;
                tutorialtrigger.GetComponent<BoxCollider>().center = Vector3.zero;
                tutorialtrigger.GetComponent<BoxCollider>().size = new Vector3(100f, 100f, 100f);
                tutorialtrigger.transform.position = transform.position;
                var act = tutorialtrigger.AddComponent<AutoTutorialTrigger>();
                act.tstep = ts;
                act.dialogue = dialogueList;
                act.actioninfor = null;
            }
        }

        /// <summary>
        /// Maps a tutorial step to the module it introduces. Steps 1 and 8 both map to module 1,
        /// and unlisted steps such as 2, 4 or 9 give -1.
        /// </summary>
        public int GetModuleIndexByTutorial(int tutorialstep)
        {
            int index = -1;
            switch (tutorialstep)
            {
                case 1:
                    index = 1;
                    break;
                case 3:
                    index = 2;
                    break;
                case 5:
                    index = 3;
                    break;
                case 7:
                    index = 4;
                    break;
                case 8:
                    index = 1;
                    break;
                case 10:
                    index = 5;
                    break;
                case 11:
                    index = 6;
                    break;
                case 12:
                    index = 7;
                    break;
                case 13:
                    index = 8;
                    break;
                default:
                    index = -1;
                    break;
            }
            return index;
        }

        /// <summary>
        /// Module k becomes visible once the step passes the step that introduces it. For example,
        /// at step 6 modules 0 to 3 show and module 4 waits until step 8. Module 0 and any index
        /// above 8 always show.
        /// </summary>
        public bool GetModuleShow(int moduleindex, int tutorialstep)
        {
            switch (moduleindex)
            {
                case 0:
                    return true;
                case 1:
                    if (tutorialstep > 1)
                    {
                        return true;
                    }
                    break;
                case 2:
                    if (tutorialstep > 3)
                    {
                        return true;
                    }
                    break;
                case 3:
                    if (tutorialstep > 5)
                    {
                        return true;
                    }
                    break;
                case 4:
                    if (tutorialstep > 7)
                    {
                        return true;
                    }
                    break;
                case 5:
                    if (tutorialstep > 10)
                    {
                        return true;
                    }
                    break;
                case 6:
                    if (tutorialstep > 11)
                    {
                        return true;
                    }
                    break;
                case 7:
                    if (tutorialstep > 12)
                    {
                        return true;
                    }
                    break;
                case 8:
                    if (tutorialstep > 13)
                    {
                        return true;
                    }
                    break;
                default:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Steps 2, 4 and 6 share MoveToLevel. Step 0, step 9, negative steps and steps above 13
        /// give Null, which means no tutorial trigger is created.
        /// </summary>
        public TutorialStep GetTutorialByStep(int step)
        {
            TutorialStep tstep = TutorialStep.Null;
            switch (step)
            {
                case 2:
                case 4:
                case 6:
                    tstep = TutorialStep.MoveToLevel;
                    break;
                case 8:
                    tstep = TutorialStep.UpgradeInLevelUI;
                    break;
                case 1:
                    tstep = TutorialStep.UnlockLevel;
                    break;
                case 3:
                    tstep = TutorialStep.Shop;
                    break;
                case 5:
                    tstep = TutorialStep.WeaponUpdate;
                    break;
                case 7:
                    tstep = TutorialStep.AttributeUpdate;
                    break;
                case 10:
                    tstep = TutorialStep.UnlockDungeons;
                    break;
                case 11:
                    tstep = TutorialStep.Lottery;
                    break;
                case 12:
                    tstep = TutorialStep.WathcTV;
                    break;
                case 13:
                    tstep = TutorialStep.UnlockLevelHard;
                    break;
                default:
                    tstep = TutorialStep.Null;
                    break;
            }
            return tstep;
        }

        /// <summary>
        /// Returns the module's reveal duration, or 0 for an index outside mapModuleList.
        /// </summary>
        public float PlayShowModule(int i, Vector3 startpos)
        {
            if (i >= 0 && i < mapModuleList.Length)
            {
                return mapModuleList[i].PlayPlaneShow(startpos);
            }
            return 0;
        }

        public void PlayShowModuleNpc(int i)
        {
            if (i >= 0 && i < mapModuleList.Length)
            {
                mapModuleList[i].PlayNpcShow();
            }
        }

        public void OpenUIByIndex(int index)
        {
            if (index >= 0 && index < mapModuleList.Length)
            {
                mapModuleList[index].ShowNpcUI(0);
            }
        }

        /// <summary>
        /// The actor that matches the current hero is hidden. Actor 1 appears once
        /// GetClearSection(0) is above 0, actor 2 once it is above 1, and all other actors always
        /// show.
        /// </summary>
        public void SetActorShow(string currecthero)
        {
            int heroIndex = ActorConfig.GetIns().GetActorIndex(currecthero);
            for (int i = 0; i < actorlist.Length; i++)
            {
                if (heroIndex == i)
                {
                    actorlist[i].SetActive(false);
                }
                else
                {
                    if (i == 1)
                    {
                        if (GameManager.GetGameManager().GetClearSection(0) > 0)
                        {
                            actorlist[i].SetActive(true);
                        }
                        else
                        {
                            actorlist[i].SetActive(false);
                        }
                    }
                    else if (i == 2)
                    {
                        if (GameManager.GetGameManager().GetClearSection(0) > 1)
                        {
                            actorlist[i].SetActive(true);
                        }
                        else
                        {
                            actorlist[i].SetActive(false);
                        }
                    }
                    else
                    {
                        actorlist[i].SetActive(true);
                    }
                }
            }
        }
    }
}
