using AlbeVex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

namespace AlbeVexPlayer
{
    /// <summary>
    /// The first commit's older path: the LevelScene menu (UILevelScene with its sliding boards and pages, the level
    /// list, the hero list and preview, the passive skills), the prototype battle its level list starts (GameControl on
    /// a field of MapCubes, which goes back to LevelScene), and a battle whose room is built on the AutoMapCreater grid
    /// (a monster trigger, and the push-block puzzle read from automap/pushPic/push_1), played as the director's Test
    /// room.
    /// </summary>
    public static class LegacyScenes
    {
        /// <summary>The prototype battle, the scene of the level list's level buttons.</summary>
        public const string Prototype = "Prototype";

        /// <summary>The grid-room battle, the scene of the level panel's (UIStartGame) level button.</summary>
        public const string AutoMap = "AutoMap";

        public static void Register()
        {
            SceneManager.Builders["LevelScene"] = LevelScene;
            SceneManager.Builders[Prototype] = PrototypeBattle;
            SceneManager.Builders[AutoMap] = AutoMapBattle;
        }

        private static Button Btn(string name, Transform parent, Vector2 pos, UnityEngine.Events.UnityAction call)
        {
            Button b = Scenes.Ui<Button>(name, parent, pos, new Vector2(160f, 80f));
            b.gameObject.AddComponent<Image>();
            if (call != null) b.onClick.AddListener(call);
            return b;
        }

        /// <summary>
        /// The menu: every board and page is a direct child of the UILevelScene canvas (it records their resting places
        /// and slides them). Top board (currencies, level, back), bottom board (weapon, settings, gold, gem, level
        /// choose, play), left and right arrows, the hero board (preview with its rotate area, choose button, unlock
        /// card, passive icons, hero list button); pages: weapons, settings, gold/gem shop, level list, hero list, the
        /// level panel with its go-to-game popup, and the hero page controller with the passive skill board.
        /// </summary>
        public static void LevelScene()
        {
            var canvasGo = new GameObject("LevelCanvas");
            canvasGo.AddComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
            new GameObject("EventSystem").AddComponent<EventSystem>();
            Transform canvas = canvasGo.transform;
            UILevelScene ui = canvasGo.AddComponent<UILevelScene>();
            ui.boardCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
            ui.pageCureve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
            PassiveManager passives = Object.Instantiate(Resources.Load("prefeb/legacy/PassiveManager") as GameObject).GetComponent<PassiveManager>();

            // The hero page controller and its passive skill board (pages: 0 heroes, 1 weapons, 2 settings, 3 shop).
            UIChooseScene choose = Scenes.Ui<UIChooseScene>("chooseui", canvas, new Vector2(450f, 0f), new Vector2(800f, 700f));
            choose.pages = new GameObject[4];
            for (int i = 0; i < choose.pages.Length; i++)
            {
                choose.pages[i] = Scenes.Ui<RectTransform>("page" + i, choose.transform, Vector2.zero, new Vector2(800f, 700f)).gameObject;
            }
            UIActorStars stars = Scenes.Ui<UIActorStars>("actorstars", choose.pages[0].transform, Vector2.zero, new Vector2(800f, 700f));
            stars.passivemanager = passives;
            stars.chooseui = choose;
            stars.strength = new Button[3];
            for (int i = 0; i < stars.strength.Length; i++)
            {
                int slot = i;
                stars.strength[i] = Btn("strength" + i, stars.transform, new Vector2(-200f + 200f * i, 150f), () => stars.SetChoosePassive(slot));
                Image icon = Scenes.Ui<Image>("icon", stars.strength[i].transform, Vector2.zero, new Vector2(120f, 120f));
                Scenes.Ui<Image>("lock", icon.transform, Vector2.zero, new Vector2(60f, 60f));
            }
            stars.levelup = Btn("levelup", stars.transform, new Vector2(0f, -250f), stars.UnlockPossive);
            choose.actorstars = stars;

            // Top board.
            UITopBoard top = Scenes.Ui<UITopBoard>("topui", canvas, new Vector2(0f, 490f), new Vector2(Screen.width, 100f));
            top.uichoose = choose;
            top.back = Btn("back", top.transform, new Vector2(-880f, 0f), choose.BackUI);
            Btn("goldbtn", top.transform, new Vector2(500f, 0f), top.OpenGoldShop);
            Btn("gembtn", top.transform, new Vector2(800f, 0f), top.OpenGemShop);
            ui.topui = top.gameObject;

            // Bottom board, arrows.
            RectTransform bottom = Scenes.Ui<RectTransform>("bottomui", canvas, new Vector2(0f, -480f), new Vector2(Screen.width, 120f));
            ui.bottomui = bottom.gameObject;
            Btn("weaponbtn", bottom, new Vector2(-600f, 0f), ui.ShowWeaponUI);
            Btn("settingbtn", bottom, new Vector2(-400f, 0f), ui.ShowSettingUI);
            Btn("goldshopbtn", bottom, new Vector2(-200f, 0f), ui.ShowGoldShopUI);
            Btn("gemshopbtn", bottom, new Vector2(0f, 0f), ui.ShowGemShopUI);
            Btn("levelchoosebtn", bottom, new Vector2(200f, 0f), ui.ShowLevelChooseUI);
            Btn("backbtn", bottom, new Vector2(800f, 0f), ui.ClearShowUI);
            ui.leftui = Scenes.Ui<RectTransform>("leftui", canvas, new Vector2(-880f, 0f), new Vector2(160f, 400f)).gameObject;
            Btn("leftbtn", ui.leftui.transform, Vector2.zero, ui.ChooseLeftActor);
            ui.rightui = Scenes.Ui<RectTransform>("rightui", canvas, new Vector2(880f, 0f), new Vector2(160f, 400f)).gameObject;
            Btn("rightbtn", ui.rightui.transform, Vector2.zero, ui.ChooseRightActor);

            // Hero board: the preview (turned by dragging its rotate area), choose button, unlock card and passives.
            RectTransform board = Scenes.Ui<RectTransform>("actorBoard", canvas, new Vector2(-450f, 0f), new Vector2(700f, 700f));
            ui.actorBoard = board.gameObject;
            UIActorShow show = Scenes.Ui<UIActorShow>("actorshow", board, Vector2.zero, new Vector2(700f, 700f));
            show.actorbd = Scenes.Ui<RectTransform>("actorbd", show.transform, Vector2.zero, new Vector2(400f, 500f)).gameObject;
            show.actorpic = Scenes.Ui<Image>("actorpic", show.actorbd.transform, Vector2.zero, new Vector2(400f, 500f));
            show.choosebtn = Btn("choosebtn", show.transform, new Vector2(0f, -300f), show.ChooseActor);
            UIUnlockActor unlock = Scenes.Ui<UIUnlockActor>("unlockactor", show.transform, new Vector2(0f, -300f), new Vector2(300f, 100f));
            unlock.choosesc = choose;
            show.unlockactor = unlock;
            choose.unlockactor = unlock;
            UIActorPossive possive = Scenes.Ui<UIActorPossive>("actorpossive", show.transform, new Vector2(250f, 0f), new Vector2(100f, 400f));
            possive.passivemanager = passives;
            possive.posiveList = new Image[3];
            for (int i = 0; i < possive.posiveList.Length; i++)
            {
                possive.posiveList[i] = Scenes.Ui<Image>("possive" + i, possive.transform, new Vector2(0f, 120f - 120f * i), new Vector2(80f, 80f));
                Scenes.Ui<Image>("owned", possive.posiveList[i].transform, Vector2.zero, new Vector2(80f, 80f));
            }
            show.actorpossive = possive;
            choose.actorpossive = possive;
            ui.actorshow = show;
            ActorRotate rotate = Scenes.Ui<ActorRotate>("rotatearea", board, Vector2.zero, new Vector2(500f, 600f));
            rotate.actorshow = show;

            // Weapon, settings and gold/gem shop pages.
            WeaponList weapons = Scenes.Ui<WeaponList>("weaponui", canvas, Vector2.zero, new Vector2(1200f, 800f));
            weapons.uilvsc = ui;
            weapons.scroll = Scenes.Ui<ScrollRect>("scroll", weapons.transform, Vector2.zero, new Vector2(1100f, 700f));
            ui.weaponui = weapons.gameObject;
            UIBase setting = Scenes.Ui<UIBase>("settingui", canvas, new Vector2(0f, Screen.height), new Vector2(800f, 600f));
            setting.uilvsc = ui;
            ui.settingui = setting.gameObject;
            UIGoldGemShop shop = Scenes.Ui<UIGoldGemShop>("goldGemui", canvas, Vector2.zero, new Vector2(1200f, 800f));
            shop.uilvsc = ui;
            ui.goldGemui = shop.gameObject;

            // Level list: section buttons cloned from the template, level buttons of the chosen section, start.
            LevelList levels = Scenes.Ui<LevelList>("levelChooseui", canvas, Vector2.zero, new Vector2(1200f, 800f));
            levels.uilvsc = ui;
            levels.content = Scenes.Ui<RectTransform>("content", levels.transform, new Vector2(-400f, 0f), new Vector2(300f, 700f));
            levels.iconmodule = Scenes.Ui<Image>("iconmodule", levels.content, new Vector2(0f, 300f), new Vector2(280f, 80f));
            levels.iconmodule.gameObject.AddComponent<UIButtonSection>();
            levels.sectionList = new GameObject[3];
            for (int i = 0; i < levels.sectionList.Length; i++)
            {
                levels.sectionList[i] = Scenes.Ui<Image>("section" + i, levels.transform, new Vector2(-400f, 300f - 100f * i), new Vector2(280f, 80f)).gameObject;
                levels.sectionList[i].SetActive(false);
            }
            levels.levelBtnList = new GameObject[3];
            for (int i = 0; i < levels.levelBtnList.Length; i++)
            {
                Button b = Btn("level" + i, levels.transform, new Vector2(-100f + 200f * i, 100f), () => levels.ChooseLevel(Prototype));
                b.gameObject.AddComponent<UIButtonLevel>().level = i;
                levels.levelBtnList[i] = b.gameObject;
            }
            Btn("startbtn", levels.transform, new Vector2(300f, -300f), levels.StartGame);
            ui.levelChooseui = levels.gameObject;
            Btn("levelbtn", bottom, new Vector2(400f, 0f), () =>
            {
                if (ui.PushUI(levels.gameObject))
                {
                    levels.ShowUI();
                    ui.HideBoardUI((int)(UILevelScene.BoardUIType.BOTTOM | UILevelScene.BoardUIType.LEFT | UILevelScene.BoardUIType.RIGHT));
                }
            });

            // Hero list page, opened from the hero board.
            ActorList actors = Scenes.Ui<ActorList>("actorlist", canvas, new Vector2(0f, -300f), new Vector2(1200f, 200f));
            actors.uilvsc = ui;
            actors.content = Scenes.Ui<RectTransform>("content", actors.transform, Vector2.zero, new Vector2(1100f, 160f));
            actors.iconmodule = Scenes.Ui<Button>("iconmodule", actors.content, new Vector2(-480f, 0f), new Vector2(120f, 120f));
            actors.iconmodule.gameObject.AddComponent<UIButtonActor>();
            actors.actorList = ActorConfig.GetIns().actorlist;
            Btn("herosbtn", board, new Vector2(-250f, -300f), () =>
            {
                if (ui.PushUI(actors.gameObject))
                {
                    actors.ShowUI();
                }
            });

            // Level panel over a section picture, with its level buttons and the go-to-game popup.
            UIStartGame start = Scenes.Ui<UIStartGame>("startgame", canvas, Vector2.zero, new Vector2(1200f, 800f));
            start.uilvsc = ui;
            start.curve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
            start.secboard = Scenes.Ui<RectTransform>("secboard", start.transform, new Vector2(-300f, 0f), new Vector2(500f, 600f)).gameObject;
            start.lvboard = Scenes.Ui<RectTransform>("lvboard", start.transform, new Vector2(300f, 0f), new Vector2(500f, 600f)).gameObject;
            UIGotoGame gotoGame = Scenes.Ui<UIGotoGame>("gotogame", start.lvboard.transform, Vector2.zero, new Vector2(400f, 300f));
            Btn("gobtn", gotoGame.transform, new Vector2(80f, -100f), gotoGame.GotoGame);
            Btn("closebtn", gotoGame.transform, new Vector2(-80f, -100f), gotoGame.CloseUI);
            start.uiGotoGame = gotoGame;
            start.levelBtnList = new GameObject[2];
            start.levelBtnList[0] = Btn("protobtn", start.lvboard.transform, new Vector2(0f, 200f), () => start.ChooseLevel(Prototype)).gameObject;
            start.levelBtnList[1] = Btn("automapbtn", start.lvboard.transform, new Vector2(0f, 100f), () => gotoGame.ShowUI(AutoMap)).gameObject;
            Btn("playbtn", start.lvboard.transform, new Vector2(0f, -250f), start.StartGame);
            Image sectionpic = Scenes.Ui<Image>("sectionpic", levels.transform, new Vector2(300f, 250f), new Vector2(200f, 120f));
            Button sectionbtn = sectionpic.gameObject.AddComponent<Button>();
            sectionbtn.onClick.AddListener(() => start.ShowStartUI(sectionpic.gameObject));
            Btn("closestart", start.transform, new Vector2(500f, 350f), start.HideUI);
        }

        /// <summary>
        /// The prototype battle: GameControl with its floor of MapCubes (woken by GameControl), the wave that ripples
        /// through them and the energy orb dropped by dead monsters.
        /// </summary>
        public static void PrototypeBattle()
        {
            GameControl control = new GameObject("GameControl").AddComponent<GameControl>();
            control.gunEnergy = Resources.Load("prefeb/legacy/GunEnergy") as GameObject;
            MapCubeManager cubes = new GameObject("MapCubeManager").AddComponent<MapCubeManager>();
            cubes.gameObject.SetActive(false);
            for (int x = -2; x <= 2; x++)
            {
                for (int z = -2; z <= 2; z++)
                {
                    var cube = new GameObject("cube_" + x + "_" + z) { tag = "MapCube" };
                    cube.transform.SetParent(cubes.transform, false);
                    cube.transform.localPosition = new Vector3(x, -0.5f, z);
                    cube.AddComponent<BoxCollider>();
                }
            }
            control.mcm = cubes;
            CubeMoveEffect wave = new GameObject("CubeMoveEffect").AddComponent<CubeMoveEffect>();
            wave.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            wave.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            wave.GetComponent<SphereCollider>().radius = 0.1f;
            wave.cubeManager = cubes;
            wave.triggerCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            wave.cubecurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 0f);
            wave.mapSize = 4f;
            wave.roundSpeed = 4f;
            wave.dir = new Vector3(0f, 1f, 0f);
        }

        /// <summary>
        /// A battle scene whose director plays the grid room prefeb/legacy/room/automap_1 as its Test room: the
        /// push-block puzzle near the start, the monster trigger's area beyond it, the exit at the far end.
        /// </summary>
        public static void AutoMapBattle()
        {
            BattleScenes.LevelScene();
            GameDirector director = Object.FindObjectOfType<GameDirector>();
            director.roomlist = new RoomType[] { RoomType.Test };
            director.testmodulelist = new GameObject[] { Resources.Load("prefeb/legacy/room/automap_1") as GameObject };
        }
    }
}
