using AlbeVex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace AlbeVexPlayer
{
    /// <summary>
    /// The scenes, built in code from the game's own classes: each builder creates the root objects of its scene and
    /// the references the code needs; blank placeholders fill the other view fields.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            SceneManager.Builders["StartScene"] = StartScene;
            SceneManager.Builders["archor"] = Archor;
            BattleScenes.Register();
            LegacyScenes.Register();
            TutorialScenes.Register();
            OutcomeScenes.Register();
        }

        internal static GameObject Canvas(string name)
        {
            var go = new GameObject(name);
            go.AddComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
            new GameObject("EventSystem").AddComponent<EventSystem>();
            return go;
        }

        internal static T Ui<T>(string name, Transform parent, Vector2 pos, Vector2 size) where T : Component
        {
            var go = new GameObject(name);
            var rt = go.AddComponent<RectTransform>();
            rt.SetParent(parent, false);
            rt.anchoredPosition = pos;
            rt.sizeDelta = size;
            return go.AddComponent<T>();
        }

        /// <summary>The title: UIStartScene with its title and side images; the background button starts the game, the continue button plays the arcade.</summary>
        public static void StartScene()
        {
            Transform canvas = Canvas("StartCanvas").transform;
            UIStartScene ui = canvas.gameObject.AddComponent<UIStartScene>();
            ui.bg = Ui<Button>("bg", canvas, Vector2.zero, new Vector2(Screen.width, Screen.height));
            ui.bg.gameObject.AddComponent<Image>();
            ui.bg.onClick.AddListener(ui.StartGame);
            ui.titleimage = Ui<Image>("titleimage", canvas, new Vector2(0f, 300f), new Vector2(800f, 300f));
            ui.left = Ui<Image>("left", canvas, new Vector2(-600f, 0f), new Vector2(500f, 800f));
            ui.right = Ui<Image>("right", canvas, new Vector2(600f, 0f), new Vector2(500f, 800f));
            ui.resetbtn = Ui<Button>("resetbtn", canvas, new Vector2(800f, -450f), new Vector2(200f, 80f));
            ui.resetbtn.onClick.AddListener(ui.NewGame);
            Ui<Button>("continuebtn", canvas, new Vector2(800f, -350f), new Vector2(200f, 80f)).onClick.AddListener(ui.ContinueGame);
            ui.versiontext = Ui<Text>("versiontext", canvas, new Vector2(800f, -500f), new Vector2(300f, 40f));
        }

        /// <summary>NPC page of each hub module (module 0 is the base itself and has none; 8 is the hard levels).</summary>
        private static readonly string[] ModulePages =
        {
            null, "prefeb/ui/UIChooseLevel", "prefeb/ui/UIEquipShop", "prefeb/ui/UIEquip", "prefeb/ui/UIAttribute",
            "prefeb/ui/UIChalengeMode", "prefeb/ui/UILottery", "prefeb/ui/UIWatchTV", "prefeb/ui/UIChooseLevelHard",
        };

        /// <summary>Page of each hero stand-in, parallel to ActorConfig.actorlist; [1] is the hero offered for trial.</summary>
        private static readonly string[] ActorPages = { "prefeb/ui/UIChooseActor0", "prefeb/ui/UIChooseActor", "prefeb/ui/UIChooseActor2" };

        internal static GameObject Load(string path)
        {
            return Resources.Load(path) as GameObject ?? throw new System.InvalidOperationException("No prefab " + path);
        }

        /// <summary>A point on the hub's ring: angle in degrees from +z, clockwise seen from above.</summary>
        private static Vector3 Ring(float degrees, float radius)
        {
            float a = degrees * Mathf.Deg2Rad;
            return new Vector3(Mathf.Sin(a) * radius, 0f, Mathf.Cos(a) * radius);
        }

        /// <summary>An enter-bar object that opens its page: the hub's NPCs, hero stand-ins and mode triggers.</summary>
        private static UICreatTrigger Npc(string name, Transform parent, Vector3 pos, string page)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.position = pos;
            UICreatTrigger trigger = go.AddComponent<UICreatTrigger>();
            trigger.uipage = Load(page);
            return trigger;
        }

        /// <summary>
        /// The hub: Headquarter (made first, so that its Awake registers the HUD and the camera in AutoGameControl
        /// before they wake) with its nav mesh builder, the shared HUD and camera rig, the hero loader, nine sections
        /// on a ring around the base (section i's NPC 12 units out, its spawn point 8 units out; section 2 also holds the
        /// gun shop's NPC, section 6 the lottery machine), the hero stand-ins behind the base, the level and endless
        /// mode triggers, and the tutorial's dialogue list.
        /// </summary>
        public static void Archor()
        {
            var hqobj = new GameObject("Headquarter");
            hqobj.AddComponent<LocalNavMeshBuilder>();
            Headquarter hq = hqobj.AddComponent<Headquarter>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            hq.heroCamera = Object.Instantiate(Load("prefeb/camera/VirtualCamera")).GetComponent<VirtualCamera>();
            hq.uigame = Object.Instantiate(Load("prefeb/ui/UIGamePlay")).GetComponent<UIGamePlay>();
            // The hub's HUD has no pause or restart: there the back key leaves the game (UIGamePlay.CancelPress).
            hq.uigame.topboard.Find("pausebtn").gameObject.SetActive(false);
            hq.uigame.topboard.Find("restartbtn").gameObject.SetActive(false);
            hq.heroLoader = Load("prefeb/actor/HeroLoader").GetComponent<HeroLoader>();
            hq.loottrans = new GameObject("loottrans").transform;
            hq.dialogueList = Load("prefeb/ui/DialogueList");
            new GameObject("AssistantAiming").AddComponent<AssistantAiming>();

            Transform spawns = new GameObject("loadpos").transform;
            spawns.SetParent(hqobj.transform, false);
            hq.loadposlist = new Transform[ModulePages.Length];
            hq.mapModuleList = new HeadQuarterModule[ModulePages.Length];
            for (int i = 0; i < ModulePages.Length; i++)
            {
                float angle = (i - 1) * 45f;
                var spawn = new GameObject("loadpos" + i).transform;
                spawn.SetParent(spawns, false);
                spawn.position = i == 0 ? Vector3.zero : Ring(angle, 8f);
                hq.loadposlist[i] = spawn;

                var module = new GameObject("module" + i);
                module.transform.SetParent(hqobj.transform, false);
                HeadQuarterModule hm = module.AddComponent<HeadQuarterModule>();
                hm.Npclist = ModulePages[i] == null
                    ? new UICreatTrigger[0]
                    : new[] { Npc("npc" + i, module.transform, Ring(angle, 12f), ModulePages[i]) };
                if (i == 2)
                {
                    hm.Npclist = new[] { hm.Npclist[0], Npc("gunshop", module.transform, Ring(angle - 15f, 12f), "prefeb/ui/UIGunShop") };
                }
                if (i == 6)
                {
                    LotteryModule lottery = module.AddComponent<LotteryModule>();
                    lottery.machinePoint = hm.Npclist[0].transform;
                }
                hq.mapModuleList[i] = hm;
            }

            hq.actorlist = new GameObject[ActorPages.Length];
            for (int i = 0; i < ActorPages.Length; i++)
            {
                hq.actorlist[i] = Npc("actor" + i, hqobj.transform, Ring(180f + (i - 1) * 40f, 5f), ActorPages[i]).gameObject;
            }
            hq.levelmodeTrigger = Npc("levelmode", hqobj.transform, Ring(-67.5f, 12f), "prefeb/ui/UIChooseLevel");
            hq.wujinmodeTrigger = Npc("wujinmode", hqobj.transform, Ring(67.5f, 12f), "prefeb/ui/UIChalengeMode");
        }
    }
}
