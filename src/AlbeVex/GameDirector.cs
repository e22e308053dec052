using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace AlbeVex
{
    /// <summary>
    /// Runs a battle scene (Tutorial, a level, a challenge). It registers the scene in
    /// AutoGameControl (it is actDirector), plans the rooms from the map group's room configs,
    /// builds and reveals each room through an ActionCreater, brings the hero in, and moves on
    /// when a room reports "ChangeAction". After the last room it ends the tutorial, shows the
    /// level clear board, or starts the next endless floor. It also answers the HUD's
    /// "GotoNextLevel" and "GotoHeadquatersByPos".
    /// </summary>
    public class GameDirector : MonoBehaviour
    {
        /// <summary>
        /// Room prefabs (each with a MapModule) for RoomType.Test rooms, picked by RoomInfor.index.
        /// </summary>
        public GameObject[] testmodulelist;

        /// <summary>
        /// The kinds of room this scene plays, in order; a room of each kind is picked at random
        /// from the group's MapRoomConfig. Empty: one room of each fight kind (Little, Mid, Big,
        /// Boss) the group has. Tutorial mode always plays all tutorial rooms in order.
        /// </summary>
        public RoomType[] roomlist;

        /// <summary>
        /// Set in the arcade: the scene starts an endless run itself (the title's Continue loads
        /// it without choosing a mode), with one revive, on the floor the save has reached.
        /// </summary>
        public bool endless;

        /// <summary>
        /// Prefab that spawns the current hero.
        /// </summary>
        public HeroLoader heroLoader;

        /// <summary>
        /// The scene's parts, registered in AutoGameControl when set.
        /// </summary>
        public VirtualCamera heroCamera;
        public UIGamePlay uigame;
        public Transform loottrans;
        public AssistantAiming autoaiming;

        /// <summary>
        /// Optional minimap (the arcade's): it draws the rooms of the plan in a row and lights
        /// each room as the hero reaches it.
        /// </summary>
        public UIMiniMap minimap;

        /// <summary>
        /// Successive rooms are built this far apart along x, so a room can sink away while the
        /// next one rises.
        /// </summary>
        const float RoomSpacing = 200f;

        static readonly RoomType[] DefaultRooms = { RoomType.Little, RoomType.Mid, RoomType.Big, RoomType.Boss };

        List<RoomInfor> m_rooms = new List<RoomInfor>();
        List<ActionInforBase> m_slots = new List<ActionInforBase>();
        int m_roomIndex = -1;
        int m_roomCount;
        ActionCreater m_action;
        bool m_changing;
        bool m_finished;

        void Awake()
        {
            AutoGameControl agc = AutoGameControl.GetIns();
            agc.actDirector = gameObject;
            agc.headquarter = null;
            agc.isTutorial = false;
            if (heroCamera != null)
            {
                agc.heroCamera = heroCamera;
            }
            if (uigame != null)
            {
                agc.uigame = uigame;
            }
            if (loottrans != null)
            {
                agc.lootTrans = loottrans;
            }
            if (autoaiming != null)
            {
                agc.autoaiming = autoaiming.gameObject;
            }
            // A restart reloads this scene.
            GameManager.GetGameManager().SetChooseLevelName(SceneManager.GetActiveScene().name);

            AutoMapConfig config = AutoMapConfig.GetIns();
            if (endless)
            {
                config.ResetGame(GameMode.Endless, 0, 0, 0);
            }
            if (config.GameMode == GameMode.Endless)
            {
                config.ResetLevelConfig();
            }
            if (agc.uigame != null)
            {
                agc.uigame.SetModeTime(config.GameMode, config.GameSection, config.GameLevel);
            }
            BuildRoomPlan();
        }

        void Start()
        {
            ShowMiniMap();
            StartCoroutine("PlayFirstRoom");
        }

        /// <summary>
        /// Tutorial: every tutorial room in order. Otherwise one room per kind in roomlist (or the
        /// default kinds), a random one of that kind, in layout variant difficulty + 1; kinds the
        /// group has no room for are left out. An endless floor has its boss room only every
        /// bossLevel floors (the last floor of each map group).
        /// </summary>
        void BuildRoomPlan()
        {
            m_rooms.Clear();
            AutoMapConfig config = AutoMapConfig.GetIns();
            if (config.GameMode == GameMode.Tutorial)
            {
                int count = config.GetRoomLenth(RoomType.Tutorial);
                for (int i = 0; i < count; i++)
                {
                    m_rooms.Add(new RoomInfor { roomtype = RoomType.Tutorial, index = i, lv = 0 });
                }
                return;
            }
            RoomType[] kinds = (roomlist != null && roomlist.Length > 0) ? roomlist : DefaultRooms;
            int lv = config.GameDifficulty + 1;
            int testcount = 0;
            for (int i = 0; i < kinds.Length; i++)
            {
                if (kinds[i] == RoomType.Test)
                {
                    if (testmodulelist != null && testmodulelist.Length > 0)
                    {
                        m_rooms.Add(new RoomInfor { roomtype = RoomType.Test, index = testcount % testmodulelist.Length, lv = lv });
                        testcount++;
                    }
                    continue;
                }
                if (kinds[i] == RoomType.Boss && config.GameMode == GameMode.Endless && (config.autoLevel + 1) % config.bossLevel != 0)
                {
                    continue;
                }
                int len = config.GetRoomLenth(kinds[i]);
                if (len > 0)
                {
                    m_rooms.Add(new RoomInfor { roomtype = kinds[i], index = Random.Range(0, len), lv = lv });
                }
            }
        }

        IEnumerator PlayFirstRoom()
        {
            if (m_rooms.Count == 0)
            {
                Debug.LogError("GameDirector: no room to play in scene " + SceneManager.GetActiveScene().name);
                yield break;
            }
            float revealTime = ShowRoom(0);
            Vector3 pos = m_action.GetActorLoadPos(0f);
            if (heroLoader != null)
            {
                // The loader registers itself and its hero in AutoGameControl.
                HeroLoader hl = Instantiate(heroLoader, pos, Quaternion.identity);
                if (hl.hero != null)
                {
                    hl.hero.SetActive(false);
                }
            }
            yield return new WaitForSeconds(revealTime);
            yield return PlaceHero(pos);
        }

        /// <summary>
        /// Builds room index and starts its reveal; returns the reveal time.
        /// </summary>
        float ShowRoom(int index)
        {
            m_roomIndex = index;
            GameObject go = new GameObject("action" + m_roomCount);
            go.transform.position = transform.position + new Vector3(RoomSpacing * m_roomCount, 0f, 0f);
            go.transform.rotation = Quaternion.identity;
            m_roomCount++;
            m_action = go.AddComponent<ActionCreater>();
            m_action.InitAction(m_rooms[index], true);
            if (minimap != null)
            {
                minimap.LightRoom(index);
            }
            return m_action.ShowActionRoom();
        }

        /// <summary>
        /// Gives the minimap the plan as one row of rooms from the start room to the end room,
        /// each joined to the next.
        /// </summary>
        void ShowMiniMap()
        {
            if (minimap == null || m_rooms.Count == 0)
            {
                return;
            }
            for (int i = 0; i < m_slots.Count; i++)
            {
                Destroy(m_slots[i].gameObject);
            }
            m_slots.Clear();
            int last = m_rooms.Count - 1;
            for (int i = 0; i <= last; i++)
            {
                ActionInforBase slot = new GameObject("minimap" + i).AddComponent<ActionInforBase>();
                slot.transform.SetParent(transform, false);
                slot.type = i == 0 ? ActionType.Start : (i == last ? ActionType.End : ActionType.Action);
                slot.rect = new Rect(i, 0f, 1f, 1f);
                slot.cross = (i > 0 ? 2 : 0) | (i < last ? 8 : 0);
                m_slots.Add(slot);
            }
            minimap.SetMiniMapData(new ActionPath(m_rooms.Count, 1, m_slots));
        }

        /// <summary>
        /// Teleports the hero in: the arrival effect, then the hero stands at pos, awake and on
        /// the nav mesh, with the joysticks shown.
        /// </summary>
        IEnumerator PlaceHero(Vector3 pos)
        {
            LocalNavMeshBuilder.AddUpdateWeight();
            SpawnEffect(AutoMapConfig.GetIns().transIn, pos);
            yield return new WaitForSeconds(0.5f);
            Hero hero = AutoGameControl.GetIns().currectHero;
            if (hero != null)
            {
                NavMeshAgent agent = hero.GetComponent<NavMeshAgent>();
                if (agent != null)
                {
                    agent.enabled = false;
                }
                hero.transform.SetParent(null, true);
                hero.transform.position = pos;
                hero.gameObject.SetActive(true);
                if (agent != null)
                {
                    agent.enabled = true;
                }
            }
            if (AutoGameControl.GetIns().uigame != null)
            {
                AutoGameControl.GetIns().uigame.virualjoy.ShowVirualJoy();
            }
        }

        /// <summary>
        /// Sent by the room's ActionCreater when its last trigger is gone.
        /// </summary>
        public void ChangeAction()
        {
            if (m_changing || m_finished)
            {
                return;
            }
            StartCoroutine("PlayChangeAction");
        }

        IEnumerator PlayChangeAction()
        {
            m_changing = true;
            if (m_roomIndex + 1 < m_rooms.Count)
            {
                yield return PlayNextRoom(m_roomIndex + 1);
            }
            else
            {
                yield return LevelComplete();
            }
            m_changing = false;
        }

        /// <summary>
        /// The hero leaves with the departure effect, the old room sinks away, the next one rises
        /// and the hero arrives at its launch point.
        /// </summary>
        IEnumerator PlayNextRoom(int index)
        {
            UIGamePlay ui = AutoGameControl.GetIns().uigame;
            if (ui != null)
            {
                ui.virualjoy.HideVirualJoy();
            }
            Hero hero = AutoGameControl.GetIns().currectHero;
            if (hero != null)
            {
                SpawnEffect(AutoMapConfig.GetIns().transOut, hero.transform.position);
                yield return new WaitForSeconds(0.5f);
                if (hero != null)
                {
                    hero.gameObject.SetActive(false);
                }
            }
            if (m_action != null)
            {
                m_action.RemoveActionRoom();
            }
            yield return new WaitForSeconds(0.5f);
            float revealTime = ShowRoom(index);
            yield return new WaitForSeconds(revealTime);
            yield return PlaceHero(m_action.GetActorLoadPos(0f));
        }

        /// <summary>
        /// Tutorial: the battle tutorial is done (tutorial step 0 becomes 1) and the hub follows.
        /// Endless: the next floor starts. Level and challenge: a level that was the tutorial's
        /// "play a level" step (2, 4, 6, or 9 after the level page's upgrade step) moves the tutorial on, and
        /// the clear board shows.
        /// </summary>
        IEnumerator LevelComplete()
        {
            AutoMapConfig config = AutoMapConfig.GetIns();
            GameManager gm = GameManager.GetGameManager();
            switch (config.GameMode)
            {
                case GameMode.Tutorial:
                    m_finished = true;
                    if (gm.GetTutoriolStep() == 0)
                    {
                        gm.SetTutoriolStep(1);
                    }
                    if (AutoGameControl.GetIns().uigame != null)
                    {
                        AutoGameControl.GetIns().uigame.virualjoy.HideVirualJoy();
                    }
                    if (AutoGameControl.GetIns().currectHero != null)
                    {
                        SpawnEffect(config.transOut, AutoGameControl.GetIns().currectHero.transform.position);
                    }
                    yield return new WaitForSeconds(1f);
                    config.GameMode = GameMode.HeadMain;
                    GotoHeadquatersByPos(0);
                    break;
                case GameMode.Endless:
                    if (!gm.GetIsTry())
                    {
                        gm.SetAutoLevel(config.autoLevel + 1);
                    }
                    config.ResetLevelConfig();
                    BuildRoomPlan();
                    ShowMiniMap();
                    if (m_rooms.Count > 0)
                    {
                        yield return PlayNextRoom(0);
                    }
                    break;
                default:
                    m_finished = true;
                    if (config.GameMode == GameMode.Level)
                    {
                        int step = gm.GetTutoriolStep();
                        if (step == 2 || step == 4 || step == 6 || step == 9)
                        {
                            gm.SetTutoriolStep(step + 1);
                        }
                    }
                    if (AutoGameControl.GetIns().uigame != null)
                    {
                        AutoGameControl.GetIns().uigame.ShowGameFinish();
                    }
                    break;
            }
        }

        /// <summary>
        /// Sent by the HUD when the clear board is left: back to the hub at the NPC of the mode
        /// just played (level select after a level, challenge after a challenge), which opens its
        /// page there with the newly unlocked level.
        /// </summary>
        public void GotoNextLevel()
        {
            switch (AutoMapConfig.GetIns().GameMode)
            {
                case GameMode.Level:
                    GotoHeadquatersByPos(1);
                    break;
                case GameMode.Challenge:
                    GotoHeadquatersByPos(5);
                    break;
                default:
                    GotoHeadquatersByPos(0);
                    break;
            }
        }

        /// <summary>
        /// Leaves for the hub ("archor"); the hero appears at spawn point topos there and the page
        /// of that place opens (0 hub, 1 level select, 3 weapons, 4 talents, 5 challenge).
        /// </summary>
        public void GotoHeadquatersByPos(int topos)
        {
            // The game mode is left as it is: the callers still read it after this message.
            m_finished = true;
            AutoMapConfig.GetIns().HeadPosIndex = topos;
            TimeManager.GetIns().SetBaseTime(1f);
            if (AutoGameControl.GetIns().uigame != null)
            {
                AutoGameControl.GetIns().uigame.ShowUITransition(true);
            }
            GameManager.GetGameManager().gotoNextScene("archor");
        }

        static void SpawnEffect(GameObject effect, Vector3 pos)
        {
            if (effect == null)
            {
                return;
            }
            GameObject eff = Instantiate(effect, pos + new Vector3(0f, 0.1f, 0f), Quaternion.identity);
            Destroy(eff, 2f);
        }
    }
}
