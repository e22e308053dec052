// Stand-in for Unity's asset side: Resources.Load over src/Resources (JSON prefab files, table TextAssets, blank art
// placeholders), Instantiate's deep clone, and blank placeholder objects for view fields that a scene leaves unset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Resources.Load looks under Root for a .prefab, a .texture, then a .txt, .json or .bytes
    /// file, in that order, each allowed only for fitting requested types, and caches each hit per
    /// path (and per art type). Prefab JSON goes through PrefabLoader, which first creates every
    /// object and component and only then sets fields, so "#" references can reach anything in the
    /// tree. Placeholders then fill serialized fields that are still null. Cloner.Instantiate
    /// copies a hierarchy while mapping each original object to its copy, copies component fields
    /// through that map (carrying ExplicitNull along), then registers non-asset copies with
    /// EngineLoop and reports their MonoBehaviours as added.
    /// </summary>
    public class TextAsset : Object
    {
        private readonly string m_text;
        public TextAsset(string text) { m_text = text; }
        public string text { get { return m_text; } }
        public override string ToString() { return m_text; }
    }

    /// <summary>Blank art: only a name.</summary>
    public class Sprite : Object { }
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
    public class Font : Object { }
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>An image stored as plain data: {"width":W,"height":H,"rows":["#RRGGBB #RRGGBB ...", ...]} from the top row down.</summary>
    public class Texture2D : Texture
    {
        private Color[] m_pixels = new Color[0];

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_pixels = new Color[width * height];
        }

        /// <summary>Pixel (0,0) is the bottom-left, as in Unity.</summary>
        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are clamped to the edge here, whereas Unity follows the
            // texture's wrap mode; a 0×0 texture, such as the blank placeholder, gives transparent
            // black.
            if (width == 0 || height == 0) return new Color(0f, 0f, 0f, 0f);
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return m_pixels[y * width + x];
        }

        /// <summary>
        /// Writes straight into the pixel array with no clamping, so an out-of-range coordinate
        /// throws here, unlike Unity, which clamps or repeats it by wrap mode.
        /// </summary>
        public void SetPixel(int x, int y, Color c) { m_pixels[y * width + x] = c; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        /// <summary>The folder that holds the game's Resources (beside the built player, or ALBEVEX_RESOURCES).</summary>
        public static string Root
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("ALBEVEX_RESOURCES");
                return string.IsNullOrEmpty(env) ? Path.Combine(AppContext.BaseDirectory, "Resources") : env;
            }
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            string key = path + "|" + (IsArt(type) ? type.Name : string.Empty);
            if (s_cache.TryGetValue(key, out Object cached) && cached) return cached;
            Object result = LoadFile(path, type);
            if (result != null) s_cache[key] = result;
            return result;
        }

        internal static bool IsArt(Type t)
        {
            return typeof(Sprite).IsAssignableFrom(t) || typeof(Texture).IsAssignableFrom(t) || typeof(Font).IsAssignableFrom(t)
                || typeof(AudioClip).IsAssignableFrom(t) || t.Name == "Material";
        }

        private static Object LoadFile(string path, Type type)
        {
            string basePath = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
            if ((type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) && File.Exists(basePath + ".prefab"))
            {
                GameObject go = PrefabLoader.Build(File.ReadAllText(basePath + ".prefab"), path);
                return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
            }
            if ((type == typeof(Object) || typeof(Texture).IsAssignableFrom(type)) && File.Exists(basePath + ".texture"))
            {
                return ReadTexture(File.ReadAllText(basePath + ".texture"), path);
            }
            foreach (string ext in new[] { ".txt", ".json", ".bytes" })
            {
                if ((type == typeof(Object) || type == typeof(TextAsset)) && File.Exists(basePath + ext))
                {
                    return new TextAsset(File.ReadAllText(basePath + ext)) { name = Path.GetFileName(path) };
                }
            }
            // A missing art asset comes back as a blank named placeholder, where Unity's
            // Resources.Load gives null; other types still give null.
            return IsArt(type) ? Placeholder(type, path) : null;
        }

        internal static Object Placeholder(Type type, string name)
        {
            if (type == typeof(Texture2D)) return new Texture2D(0, 0) { name = name };
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        private static Texture2D ReadTexture(string json, string name)
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            JsonElement root = doc.RootElement;
            int w = root.GetProperty("width").GetInt32(), h = root.GetProperty("height").GetInt32();
            var tex = new Texture2D(w, h) { name = name };
            JsonElement rows = root.GetProperty("rows");
            for (int r = 0; r < h; r++)
            {
                string[] cells = rows[r].GetString().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                for (int x = 0; x < w; x++) tex.SetPixel(x, h - 1 - r, PrefabLoader.ParseHexColor(cells[x]));
            }
            return tex;
        }

        /// <summary>
        /// Unloads nothing and leaves the load cache as it is, unlike Unity, which frees assets
        /// nothing refers to.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        internal static void ClearCache() { s_cache.Clear(); }
    }

    /// <summary>
    /// Builds a prefab asset from its JSON file: {"name","active","layer","tag","position","rotation","scale",
    /// "components":[{"type":"Class", field: value, ...}], "children":[...]} ("$type" names the class instead where the
    /// class has a field called type). A value "@res/path" names a Resources
    /// asset, "#a/b" an object inside the prefab ("#" is its root); enums are written by name. A view field written
    /// as null stays empty (Unity's None) in the asset and its copies, where an unwritten one gets a placeholder.
    /// </summary>
    public static class PrefabLoader
    {
        private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        /// <summary>The fields each component's data sets to null, which placeholders leave empty.</summary>
        internal static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Component, HashSet<string>> ExplicitNull =
            new System.Runtime.CompilerServices.ConditionalWeakTable<Component, HashSet<string>>();

        public static GameObject Build(string json, string name)
        {
            using JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
            EngineLoop.BeginAsset();
            try
            {
                var pending = new List<(Component, JsonElement)>();
                GameObject root = Create(doc.RootElement, null, pending);
                if (!doc.RootElement.TryGetProperty("name", out _)) root.name = Path.GetFileName(name);
                foreach (var (c, e) in pending) SetFields(c, e, root);
                foreach (Transform t in root.transform.Walk()) Placeholders.Fill(t.gameObject);
                return root;
            }
            finally
            {
                EngineLoop.EndAsset();
            }
        }

        private static GameObject Create(JsonElement e, Transform parent, List<(Component, JsonElement)> pending)
        {
            var go = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject");
            if (e.TryGetProperty("components", out JsonElement comps))
            {
                foreach (JsonElement ce in comps.EnumerateArray())
                {
                    Type t = FindType(ClassKey(ce).GetString());
                    pending.Add((go.AddComponent(t), ce));
                }
            }
            if (parent != null) go.transform.SetParent(parent, false);
            if (e.TryGetProperty("position", out JsonElement p)) go.transform.localPosition = (Vector3)Convert(p, typeof(Vector3), null);
            if (e.TryGetProperty("rotation", out JsonElement r)) go.transform.localRotation = (Quaternion)Convert(r, typeof(Quaternion), null);
            if (e.TryGetProperty("scale", out JsonElement s)) go.transform.localScale = (Vector3)Convert(s, typeof(Vector3), null);
            if (e.TryGetProperty("layer", out JsonElement l)) go.layer = l.ValueKind == JsonValueKind.Number ? l.GetInt32() : LayerMask.NameToLayer(l.GetString());
            if (e.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            if (e.TryGetProperty("active", out JsonElement a)) go.m_activeSelf = a.GetBoolean();
            if (e.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement ch in children.EnumerateArray()) Create(ch, go.transform, pending);
            }
            return go;
        }

        private static JsonElement ClassKey(JsonElement e)
        {
            return e.TryGetProperty("$type", out JsonElement t) ? t : e.GetProperty("type");
        }

        /// <summary>Whether a "type" value names a class (the object's own or a subclass of it) rather than a field value.</summary>
        private static bool ClassNamed(string name, Type type)
        {
            try { return type.IsAssignableFrom(FindType(name)) || FindType(name).IsAssignableFrom(type); }
            catch (InvalidOperationException) { return false; }
        }

        public static Type FindType(string name)
        {
            if (s_types.TryGetValue(name, out Type t)) return t;
            // The game's and the engine's types first: a short name such as "Text" is also a framework type.
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => IsFramework(a) ? 1 : 0))
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(x => x != null).ToArray(); }
                t = types.FirstOrDefault(x => x.FullName == name) ?? types.FirstOrDefault(x => x.Name == name && !x.IsNested);
                if (t != null) break;
            }
            s_types[name] = t ?? throw new InvalidOperationException("Unknown type in prefab data: " + name);
            return t;
        }

        private static bool IsFramework(Assembly a)
        {
            string n = a.GetName().Name;
            return n.StartsWith("System") || n.StartsWith("Microsoft") || n == "mscorlib" || n == "netstandard" || n.StartsWith("xunit");
        }

        private const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static void SetFields(object target, JsonElement e, GameObject root)
        {
            foreach (JsonProperty p in e.EnumerateObject())
            {
                if (p.Name == "$type" || (p.Name == "type" && !e.TryGetProperty("$type", out _) && p.Value.ValueKind == JsonValueKind.String
                    && ClassNamed(p.Value.GetString(), target.GetType()))) continue;
                SetMember(target, p.Name, p.Value, root);
            }
        }

        private static void SetMember(object target, string name, JsonElement value, GameObject root)
        {
            if (value.ValueKind == JsonValueKind.Null && target is Component nc) ExplicitNull.GetOrCreateValue(nc).Add(name);
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Inst | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, Convert(value, f.FieldType, root)); return; }
                PropertyInfo pr = t.GetProperty(name, Inst | BindingFlags.DeclaredOnly);
                if (pr != null && pr.CanWrite) { pr.SetValue(target, Convert(value, pr.PropertyType, root)); return; }
            }
            throw new InvalidOperationException("Prefab data names '" + name + "', which " + target.GetType().Name + " does not have");
        }

        internal static Color ParseHexColor(string s)
        {
            s = s.TrimStart('#');
            float C(int i) { return int.Parse(s.Substring(i, 2), NumberStyles.HexNumber) / 255f; }
            return new Color(C(0), C(2), C(4), s.Length >= 8 ? C(6) : 1f);
        }

        private static float[] Floats(JsonElement e) { return e.EnumerateArray().Select(x => x.GetSingle()).ToArray(); }

        /// <summary>Turns a JSON value into a value of the field's type.</summary>
        public static object Convert(JsonElement e, Type type, GameObject root)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (type.IsEnum) return e.ValueKind == JsonValueKind.Number ? Enum.ToObject(type, e.GetInt32()) : Enum.Parse(type, e.GetString(), true);
            if (type == typeof(bool)) return e.ValueKind == JsonValueKind.Number ? e.GetInt32() != 0 : e.GetBoolean();
            if (type.IsPrimitive) return System.Convert.ChangeType(e.GetDouble(), type, CultureInfo.InvariantCulture);
            if (type == typeof(Vector2)) { float[] v = Floats(e); return new Vector2(v[0], v[1]); }
            if (type == typeof(Vector3)) { float[] v = Floats(e); return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f); }
            if (type == typeof(Vector4)) { float[] v = Floats(e); return new Vector4(v[0], v[1], v[2], v[3]); }
            if (type == typeof(Quaternion))
            {
                float[] v = Floats(e);
                return v.Length == 3 ? Quaternion.Euler(v[0], v[1], v[2]) : new Quaternion(v[0], v[1], v[2], v[3]);
            }
            if (type == typeof(Color))
            {
                if (e.ValueKind == JsonValueKind.String) return ParseHexColor(e.GetString());
                float[] v = Floats(e);
                return new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1f);
            }
            if (type == typeof(Rect)) { float[] v = Floats(e); return new Rect(v[0], v[1], v[2], v[3]); }
            if (type.IsArray)
            {
                Type et = type.GetElementType();
                JsonElement[] items = e.EnumerateArray().ToArray();
                Array arr = Array.CreateInstance(et, items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(Convert(items[i], et, root), i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item, et, root));
                return list;
            }
            if (type == typeof(TextAsset))
            {
                if (e.ValueKind == JsonValueKind.String && e.GetString().StartsWith("@")) return Resources.Load<TextAsset>(e.GetString().Substring(1));
                return new TextAsset(e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText());
            }
            if (typeof(Object).IsAssignableFrom(type) && e.ValueKind == JsonValueKind.String)
            {
                return Reference(e.GetString(), type, root);
            }
            if (e.ValueKind == JsonValueKind.Object)
            {
                Type actual = type;
                if (e.TryGetProperty("$type", out JsonElement tn)) actual = FindType(tn.GetString());
                else if (e.TryGetProperty("type", out tn) && tn.ValueKind == JsonValueKind.String && ClassNamed(tn.GetString(), type)) actual = FindType(tn.GetString());
                object o = actual.IsValueType ? Activator.CreateInstance(actual) : Activator.CreateInstance(actual, true);
                SetFields(o, e, root);
                return o;
            }
            throw new InvalidOperationException("Cannot read " + e.GetRawText() + " as " + type.Name);
        }

        private static object Reference(string s, Type type, GameObject root)
        {
            if (Resources.IsArt(type)) return Resources.Load(s.TrimStart('@'), type);
            GameObject go;
            if (s.StartsWith("#"))
            {
                string path = s.Substring(1);
                Transform t = path.Length == 0 ? root.transform : root.transform.Find(path);
                if (t == null) throw new InvalidOperationException("No object '" + path + "' in prefab " + root.name);
                go = t.gameObject;
            }
            else if (s.StartsWith("@"))
            {
                Object asset = Resources.Load(s.Substring(1));
                if (asset == null) throw new InvalidOperationException("No resource " + s);
                go = asset as GameObject;
                if (go == null) return asset;
            }
            else
            {
                throw new InvalidOperationException("A reference must start with @ or #: " + s);
            }
            if (type == typeof(GameObject) || type == typeof(Object)) return go;
            Component c = go.GetComponent(type);
            if (c == null) throw new InvalidOperationException(s + " has no " + type.Name);
            return c;
        }
    }

    /// <summary>
    /// What Unity's serialization gives a script: arrays and lists never null, strings empty, serializable classes
    /// created; and, since the scenes and prefabs are not all written out, a blank placeholder object for each view
    /// field (GameObject, Transform and the UI parts) left unset.
    /// </summary>
    public static class Placeholders
    {
        private const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static void Fill(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour && c.GetType().Assembly != typeof(Object).Assembly) FillObject(c, c.gameObject, 0);
            }
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Inst | BindingFlags.DeclaredOnly)) if (IsSerialized(f)) yield return f;
            }
        }

        internal static bool IsViewType(Type t)
        {
            return t == typeof(GameObject) || t == typeof(Transform) || t == typeof(RectTransform)
                || (typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly
                    && (t.Namespace == "UnityEngine.UI" || t.Name == "CanvasGroup"));
        }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                && t != typeof(string) && !t.IsArray && !t.IsGenericType && t.GetConstructor(Type.EmptyTypes) != null;
        }

        private static void FillObject(object target, GameObject holder, int depth)
        {
            if (depth > 4) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type ft = f.FieldType;
                object v = f.GetValue(target);
                if (v != null) continue;
                if (ft == typeof(string)) f.SetValue(target, string.Empty);
                else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                else if (IsSerializableClass(ft))
                {
                    object o = Activator.CreateInstance(ft);
                    FillObject(o, holder, depth + 1);
                    f.SetValue(target, o);
                }
                else if (depth == 0 && IsViewType(ft) && !f.IsDefined(typeof(HideInInspector), false)
                    && !(target is Component c && PrefabLoader.ExplicitNull.TryGetValue(c, out HashSet<string> nulls) && nulls.Contains(f.Name)))
                {
                    // The placeholder is a new child of the holder object, so it appears in that
                    // object's hierarchy walks and child lookups, where in Unity the field would
                    // stay null.
                    f.SetValue(target, Make(f.Name, ft, holder));
                }
            }
        }

        private static object Make(string name, Type type, GameObject holder)
        {
            var go = new GameObject(name);
            bool ui = type != typeof(GameObject) && type != typeof(Transform);
            if (ui || holder.transform is RectTransform) go.AddComponent<RectTransform>();
            go.transform.SetParent(holder.transform, false);
            if (type == typeof(GameObject)) return go;
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            return go.AddComponent(type);
        }
    }

    /// <summary>Instantiate: a deep clone of a hierarchy with its components, references inside it remapped.</summary>
    internal static class Cloner
    {
        private const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so) return CloneLoose(so);
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(src, map);
            clone.name = src.name + "(Clone)";
            clone.m_activeSelf = src.m_activeSelf;
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, pair.Value, map);
                    if (PrefabLoader.ExplicitNull.TryGetValue(c, out HashSet<string> nulls)) PrefabLoader.ExplicitNull.AddOrUpdate((Component)pair.Value, nulls);
                }
            }
            Transform t = clone.transform;
            if (parent != null) t.SetParent(parent, worldStays);
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            foreach (Transform child in t.Walk()) child.gameObject.m_isAsset = EngineLoop.BuildingAsset;
            if (!clone.m_isAsset)
            {
                foreach (Transform child in t.Walk()) EngineLoop.Register(child.gameObject);
                // Snapshots: an Awake may add components or children (GameSound adds its AudioSources).
                foreach (Transform child in t.Walk().ToArray())
                {
                    foreach (Component c in child.gameObject.m_components.ToArray()) if (c is MonoBehaviour) EngineLoop.ComponentAdded(c);
                }
            }
            return original is GameObject ? clone : map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            EngineLoop.BeginAsset();
            GameObject go;
            try { go = new GameObject(src.name); }
            finally { EngineLoop.EndAsset(); }
            go.layer = src.layer;
            go.tag = src.tag;
            go.m_activeSelf = src.m_activeSelf;
            if (src.transform is RectTransform srt)
            {
                go.Attach(new RectTransform { sizeDelta = srt.sizeDelta, pivot = srt.pivot, anchorMin = srt.anchorMin, anchorMax = srt.anchorMax });
            }
            Transform st = src.transform, dt = go.transform;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            map[src] = go;
            map[st] = dt;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (Transform child in st.m_children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.m_parent = dt;
                dt.m_children.Add(cc.transform);
            }
            return go;
        }

        private static bool IsStub(Type t) { return t.Assembly == typeof(Object).Assembly; }

        private static IEnumerable<FieldInfo> CopiedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool stub = IsStub(t);
                if (t == typeof(Behaviour) || t == typeof(MonoBehaviour)) stub = true;
                foreach (FieldInfo f in t.GetFields(Inst | BindingFlags.DeclaredOnly))
                {
                    if (f.IsStatic || f.IsLiteral || f.IsNotSerialized) continue;
                    if (t == typeof(MonoBehaviour)) continue; // Awake and Start run again for the clone
                    if (stub || Placeholders.IsSerialized(f)) yield return f;
                }
            }
        }

        private static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in CopiedFields(src.GetType()))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), map, IsStub(f.DeclaringType) || f.DeclaringType == typeof(Behaviour)));
            }
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map, bool stub)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string _: return v;
                case Array a:
                    Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, stub), i);
                    return na;
            }
            Type t = v.GetType();
            if (t.IsValueType) return v;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) nl.Add(CopyValue(item, map, stub));
                return nl;
            }
            if (Placeholders.IsSerializableClass(t) || (stub && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Inst, null, Type.EmptyTypes, null) != null && !(v is IDictionary)))
            {
                object n = Activator.CreateInstance(t, true);
                foreach (FieldInfo f in AllFields(t))
                {
                    if (stub || Placeholders.IsSerialized(f)) f.SetValue(n, CopyValue(f.GetValue(v), map, stub));
                }
                return n;
            }
            // A game-declared field whose type Unity does not serialize, such as a Dictionary or a
            // class without Serializable, is set to null on the copy here, whereas in Unity the
            // copy keeps what its constructor or initializer gave it.
            return stub ? v : null;
        }

        private static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Inst | BindingFlags.DeclaredOnly)) if (!f.IsStatic && !f.IsLiteral && !f.IsNotSerialized) yield return f;
            }
        }

        private static Object CloneLoose(Object o)
        {
            var n = (Object)Activator.CreateInstance(o.GetType(), true);
            foreach (FieldInfo f in AllFields(o.GetType()))
            {
                if (f.DeclaringType == typeof(Object)) continue;
                f.SetValue(n, CopyValue(f.GetValue(o), new Dictionary<Object, Object>(), false));
            }
            n.name = o.name + "(Clone)";
            return n;
        }
    }
}
