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
        }

        private static GameObject Canvas(string name)
        {
            var go = new GameObject(name);
            go.AddComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
            new GameObject("EventSystem").AddComponent<EventSystem>();
            return go;
        }

        private static T Ui<T>(string name, Transform parent, Vector2 pos, Vector2 size) where T : Component
        {
            var go = new GameObject(name);
            var rt = go.AddComponent<RectTransform>();
            rt.SetParent(parent, false);
            rt.anchoredPosition = pos;
            rt.sizeDelta = size;
            return go.AddComponent<T>();
        }

        /// <summary>The title: UIStartScene with its title and side images; the background button starts the game.</summary>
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
            ui.versiontext = Ui<Text>("versiontext", canvas, new Vector2(800f, -500f), new Vector2(300f, 40f));
        }
    }
}
