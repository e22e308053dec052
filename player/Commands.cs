using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace AlbeVexPlayer
{
    /// <summary>The player's commands: tap, click, down, drag, up, axis, key, wait, show, quit.</summary>
    public static class Commands
    {
        private static readonly HashSet<GameObject> s_dragging = new HashSet<GameObject>();

        /// <summary>Runs one command line; false at `quit`.</summary>
        public static bool Execute(string line, TextWriter output)
        {
            string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) return true;
            try
            {
                switch (w[0])
                {
                    case "quit": return false;
                    case "wait": EngineLoop.Run(F(w[1])); break;
                    case "show": Show(output); break;
                    case "axis": Input.SetAxis(w[1], F(w[2])); EngineLoop.Step(); break;
                    case "key": Input.PressButton(w[1]); EngineLoop.Step(); EngineLoop.Step(); break;
                    case "tap": Tap(w[1], w.Length > 2 ? string.Join(" ", w.Skip(2)) : null); EngineLoop.Step(); break;
                    case "click": Click(Find(w[1])); EngineLoop.Step(); break;
                    case "down": Down(Find(w[1]), w.Length > 3 ? new Vector2(F(w[2]), F(w[3])) : null); EngineLoop.Step(); break;
                    case "drag": Drag(Find(w[1]), new Vector2(F(w[2]), F(w[3]))); EngineLoop.Step(); break;
                    case "up": Up(Find(w[1])); EngineLoop.Step(); break;
                    default: output.WriteLine("unknown command: " + w[0]); break;
                }
            }
            catch (Exception e) when (e is InvalidOperationException || e is IndexOutOfRangeException || e is FormatException)
            {
                output.WriteLine("error: " + e.Message);
            }
            return true;
        }

        private static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        /// <summary>Every live object of the scene, depth first from each root.</summary>
        public static IEnumerable<Transform> All()
        {
            foreach (GameObject root in EngineLoop.Roots())
            {
                foreach (Transform t in Walk(root.transform)) yield return t;
            }
        }

        private static IEnumerable<Transform> Walk(Transform t)
        {
            yield return t;
            foreach (Transform c in t)
            {
                foreach (Transform d in Walk(c)) yield return d;
            }
        }

        public static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        /// <summary>The active object of that name (the last one made, as the one on top); `light`: the control under the tutorial's spotlight.</summary>
        public static GameObject Find(string name)
        {
            if (name == "light") return Lit() ?? throw new InvalidOperationException("no spotlight on a control");
            GameObject found = All().Where(t => t.gameObject.activeInHierarchy && (t.name == name || PathOf(t).EndsWith("/" + name)))
                .Select(t => t.gameObject).LastOrDefault();
            return found ?? throw new InvalidOperationException("no active object named " + name);
        }

        /// <summary>What a button bound to that public handler does: calls it on the active component of that class.</summary>
        public static void Tap(string target, string arg)
        {
            int dot = target.LastIndexOf('.');
            string cls = target.Substring(0, dot), method = target.Substring(dot + 1);
            Component c = All().Where(t => t.gameObject.activeInHierarchy)
                .SelectMany(t => t.GetComponents<Component>())
                .LastOrDefault(x => x.GetType().Name == cls && (!(x is Behaviour b) || b.enabled));
            if (c == null) throw new InvalidOperationException("no active " + cls);
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null) throw new InvalidOperationException(cls + " has no public " + method);
            object[] args = null;
            if (arg != null)
            {
                Type pt = m.GetParameters()[0].ParameterType;
                args = new[] { pt.IsEnum ? Enum.Parse(pt, arg) : pt == typeof(string) ? arg : Convert.ChangeType(arg, pt, CultureInfo.InvariantCulture) };
            }
            try
            {
                m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static PointerEventData Pointer(GameObject go, Vector2? at)
        {
            Vector3 p = go.transform.position;
            // A press or drag at a screen point is where the mouse (the first touch) now is.
            if (at.HasValue) Input.mousePosition = at.Value;
            return new PointerEventData(EventSystem.current) { position = at ?? new Vector2(p.x, p.y), pressPosition = at ?? new Vector2(p.x, p.y) };
        }

        private static void Each<T>(GameObject go, Action<T> call)
        {
            foreach (T h in go.GetComponents<T>())
            {
                if (h is Behaviour b && !b.isActiveAndEnabled) continue;
                try { call(h); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        public static void Click(GameObject go) { Each<IPointerClickHandler>(go, h => h.OnPointerClick(Pointer(go, null))); }

        public static void Down(GameObject go, Vector2? at) { Each<IPointerDownHandler>(go, h => h.OnPointerDown(Pointer(go, at))); }

        public static void Drag(GameObject go, Vector2 at)
        {
            PointerEventData data = Pointer(go, at);
            if (s_dragging.Add(go)) Each<IBeginDragHandler>(go, h => h.OnBeginDrag(data));
            Each<IDragHandler>(go, h => h.OnDrag(data));
        }

        public static void Up(GameObject go)
        {
            PointerEventData data = Pointer(go, null);
            Each<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            if (s_dragging.Remove(go)) Each<IEndDragHandler>(go, h => h.OnEndDrag(data));
        }

        /// <summary>
        /// The control the tutorial's spotlight (the hole of the full-screen mask) rests on: the page control the
        /// tutorial aimed it at (UITutorial.SetLightTarget), while the hole still sits on it; else, of the active
        /// controls (click or press handlers) whose rect holds the hole's centre, the one centred nearest to it, the
        /// last made on a tie. Null while no spotlight shows.
        /// </summary>
        public static GameObject Lit()
        {
            UIMaskFullScreen mask = UnityEngine.Object.FindObjectOfType<UIMaskFullScreen>();
            if (mask == null || !mask.isActiveAndEnabled || mask.arrow == null) return null;
            Vector3 c = mask.arrow.position;
            FieldInfo aimed = typeof(AlbeVex.UITutorial).GetField("m_targetTrans", BindingFlags.Instance | BindingFlags.NonPublic);
            RectTransform target = aimed?.GetValue(mask.GetComponent<AlbeVex.UITutorial>()) as RectTransform;
            if (target != null && target.gameObject.activeInHierarchy && target.position == c && target.sizeDelta == mask.arrow.sizeDelta)
            {
                return target.gameObject;
            }
            GameObject best = null;
            float bestd = float.MaxValue;
            foreach (Transform t in All())
            {
                if (!t.gameObject.activeInHierarchy || t.IsChildOf(mask.transform) || !(t is RectTransform rt)) continue;
                if (t.GetComponent<IPointerClickHandler>() == null && t.GetComponent<IPointerDownHandler>() == null) continue;
                Vector3 d = t.position - c;
                if (Mathf.Abs(d.x) > rt.sizeDelta.x / 2f || Mathf.Abs(d.y) > rt.sizeDelta.y / 2f) continue;
                if (d.magnitude <= bestd)
                {
                    bestd = d.magnitude;
                    best = t.gameObject;
                }
            }
            return best;
        }

        /// <summary>The active scene, every active Text with its path and content, every image filled part way (bars), then every active root object.</summary>
        public static void Show(TextWriter output)
        {
            output.WriteLine("scene: " + SceneManager.GetActiveScene().name);
            foreach (Transform t in All())
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (Text text in t.GetComponents<Text>())
                {
                    if (text.enabled) output.WriteLine("text " + PathOf(t) + ": " + text.text);
                }
                // Bars (life, boss, buff, cooldown) are images filled part way.
                foreach (Image image in t.GetComponents<Image>())
                {
                    if (image.enabled && image.fillAmount < 1f) output.WriteLine("fill " + PathOf(t) + ": " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
                }
            }
            GameObject lit = Lit();
            if (lit != null) output.WriteLine("light " + PathOf(lit.transform));
            foreach (GameObject root in EngineLoop.Roots())
            {
                if (root.activeInHierarchy) output.WriteLine("object " + root.name + " " + root.transform.position);
            }
        }
    }
}
