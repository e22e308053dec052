using System.Collections.Generic;
using System.Text.Json;
using AlbeVex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace AlbeVexPlayer
{
    /// <summary>
    /// The battle scenes (every level scene of the level table and each map group's challenge scene; the Tutorial builds
    /// on it): a GameDirector as AutoGameControl.actDirector with the shared HUD, the camera
    /// rig, the hero loader, the aim assist and the loot parent. The director plans and builds the rooms itself.
    /// </summary>
    public static class BattleScenes
    {
        public static void Register()
        {
            foreach (string scene in SceneNames())
            {
                SceneManager.Builders[scene] = LevelScene;
            }
        }

        /// <summary>The scene names of the level table (column 2) and of the map groups' room configs.</summary>
        private static IEnumerable<string> SceneNames()
        {
            var names = new HashSet<string>();
            GameObject levels = Resources.Load("prefeb/Level/LevelConfig") as GameObject;
            LevelConfig lc = levels != null ? levels.GetComponent<LevelConfig>() : null;
            if (lc != null && lc.levelconfig != null)
            {
                using JsonDocument doc = JsonDocument.Parse(lc.levelconfig.text);
                foreach (JsonElement row in doc.RootElement.EnumerateArray())
                {
                    if (row.GetArrayLength() > 2 && row[2].ValueKind == JsonValueKind.String) names.Add(row[2].GetString());
                }
            }
            for (int g = 0; ; g++)
            {
                GameObject rooms = Resources.Load("prefeb/map/AutoCubeConfig/MapRoomConfig_" + g) as GameObject;
                if (rooms == null) break;
                string scene = rooms.GetComponent<MapRoomConfig>().sceneName;
                if (!string.IsNullOrEmpty(scene)) names.Add(scene);
            }
            return names;
        }

        /// <summary>
        /// A battle scene. The director is made first so that its Awake registers the scene's parts in AutoGameControl
        /// before the HUD and the camera wake.
        /// </summary>
        public static void LevelScene()
        {
            GameDirector director = new GameObject("GameDirector").AddComponent<GameDirector>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            director.heroCamera = Object.Instantiate(Scenes.Load("prefeb/camera/VirtualCamera")).GetComponent<VirtualCamera>();
            director.uigame = Object.Instantiate(Scenes.Load("prefeb/ui/UIGamePlay")).GetComponent<UIGamePlay>();
            director.heroLoader = Scenes.Load("prefeb/actor/HeroLoader").GetComponent<HeroLoader>();
            director.autoaiming = new GameObject("AssistantAiming").AddComponent<AssistantAiming>();
            director.loottrans = new GameObject("loottrans").transform;
        }
    }
}
