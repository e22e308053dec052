// Stand-in for Unity's uGUI (UnityEngine.UI) and UnityEvent (UnityEngine.Events): UI components as values,
// no rendering. Graphics build their mesh (OnPopulateMesh) after Update when marked dirty; Text measures itself
// from its text length, lines and fontSize; layout groups compute preferred sizes from their active children.
#pragma warning disable CA2255
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A listener stored with the object (prefab data): calls the public method `methodName` on `target`
    /// (for a GameObject: on itself or the first of its components that has it) with the optional argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public string argument;
        public Object objectArgument;

        public void Invoke()
        {
            var candidates = new List<object> { target };
            if (target is GameObject go)
            {
                candidates.AddRange(go.GetComponents<Component>());
            }
            foreach (object c in candidates)
            {
                foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name == methodName && ps.Length <= 1)
                    {
                        m.Invoke(c, ps.Length == 0 ? new object[0] : new[] { Argument(ps[0].ParameterType) });
                        return;
                    }
                }
            }
            throw new MissingMethodException("UnityEvent target " + (target != null ? target.name : "null") + " has no public method " + methodName);
        }

        private object Argument(Type t)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                return objectArgument;
            }
            return t.IsEnum ? Enum.Parse(t, argument) : Convert.ChangeType(argument ?? "", t, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Persistent calls (data) run first, then the listeners added at run time.</summary>
    [Serializable]
    public class UnityEvent
    {
        public List<PersistentCall> calls = new List<PersistentCall>();
        [NonSerialized]
        private List<UnityAction> m_Listeners;

        private List<UnityAction> Listeners => m_Listeners ??= new List<UnityAction>();

        public void AddListener(UnityAction call) => Listeners.Add(call);
        public void RemoveListener(UnityAction call) => Listeners.Remove(call);
        /// <summary>Removes the run-time listeners; persistent calls stay.</summary>
        public void RemoveAllListeners() => Listeners.Clear();
        public int GetPersistentEventCount() => calls != null ? calls.Count : 0;

        public void Invoke()
        {
            foreach (PersistentCall c in calls != null ? calls.ToArray() : new PersistentCall[0])
            {
                c.Invoke();
            }
            foreach (UnityAction a in Listeners.ToArray())
            {
                a();
            }
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Base of visible UI elements. SetAllDirty queues a mesh rebuild that runs after Update.</summary>
    public abstract class Graphic : UIBehaviour
    {
        private static readonly HashSet<Graphic> s_Dirty = new HashSet<Graphic>();

        [SerializeField]
        protected Color m_Color = Color.white;
        public bool raycastTarget = true;
        [NonSerialized]
        private VertexHelper m_Mesh;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook()
        {
            EngineLoop.AfterUpdate += dt => RebuildDirty();
        }

        /// <summary>Builds the mesh of every dirty graphic that is active and enabled.</summary>
        public static void RebuildDirty()
        {
            var dirty = new List<Graphic>(s_Dirty);
            s_Dirty.Clear();
            foreach (Graphic g in dirty)
            {
                if (g != null && g.IsActive())
                {
                    g.Rebuild();
                }
            }
        }

        public virtual Color color
        {
            get => m_Color;
            set { m_Color = value; SetAllDirty(); }
        }

        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>Stand-in only: the mesh of the last rebuild (null before the first).</summary>
        public VertexHelper populatedMesh => m_Mesh;

        public virtual void SetAllDirty() => s_Dirty.Add(this);

        public virtual void SetNativeSize()
        {
        }

        public void Rebuild()
        {
            m_Mesh ??= new VertexHelper();
            m_Mesh.Clear();
            OnPopulateMesh(m_Mesh);
        }

        protected override void OnEnable() => SetAllDirty();

        /// <summary>Default mesh: one quad over the rect in the graphic's color.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            if (rectTransform == null)
            {
                return;
            }
            Rect r = rectTransform.rect;
            UIVertex v = UIVertex.simpleVert;
            v.color = color;
            foreach (Vector2 c in new[] { new Vector2(r.xMin, r.yMin), new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMax), new Vector2(r.xMax, r.yMin) })
            {
                v.position = c;
                vh.AddVert(v);
            }
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable = true;
    }

    /// <summary>Text with a simple measure: a character is fontSize/2 wide (CJK: fontSize), a line is
    /// fontSize*lineSpacing high; lines break at '\n' and wrap at the rect's width. Rich-text tags are not measured.</summary>
    public class Text : MaskableGraphic
    {
        private static readonly Regex s_Tags = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>");

        [SerializeField]
        protected string m_Text = "";
        [SerializeField]
        protected Font m_Font;
        [SerializeField]
        protected int m_FontSize = 14;
        public float lineSpacing = 1f;
        public bool supportRichText = true;

        public virtual string text
        {
            get => m_Text;
            set { m_Text = value ?? ""; SetAllDirty(); }
        }

        public Font font
        {
            get => m_Font;
            set { m_Font = value; SetAllDirty(); }
        }

        public int fontSize
        {
            get => m_FontSize;
            set { m_FontSize = value; SetAllDirty(); }
        }

        private string[] Paragraphs()
        {
            string s = supportRichText ? s_Tags.Replace(m_Text ?? "", "") : (m_Text ?? "");
            return s.Length == 0 ? new string[0] : s.Split('\n');
        }

        private float Width(string line)
        {
            float w = 0;
            foreach (char c in line)
            {
                w += c >= 0x2E80 ? m_FontSize : m_FontSize * 0.5f;
            }
            return w;
        }

        /// <summary>Width of the longest line.</summary>
        public virtual float preferredWidth
        {
            get
            {
                float w = 0;
                foreach (string p in Paragraphs())
                {
                    w = Mathf.Max(w, Width(p));
                }
                return w;
            }
        }

        /// <summary>Height of all lines once wrapped at the rect's width (no wrapping when the width is 0).</summary>
        public virtual float preferredHeight
        {
            get
            {
                float width = rectTransform != null ? rectTransform.rect.width : 0;
                int lines = 0;
                foreach (string p in Paragraphs())
                {
                    lines += width > 0 ? Mathf.Max(1, Mathf.CeilToInt(Width(p) / width - 1e-4f)) : 1;
                }
                return lines * m_FontSize * lineSpacing;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set { m_Sprite = value; SetAllDirty(); }
        }

        /// <summary>Shown part of a filled image, clamped to 0..1.</summary>
        public float fillAmount
        {
            get => m_FillAmount;
            set { m_FillAmount = Mathf.Clamp01(value); SetAllDirty(); }
        }

        /// <summary>Unity sizes the rect to the sprite's pixel size; the blank placeholder sprites carry no size,
        /// so the rect keeps its size and only the mesh is rebuilt.</summary>
        public override void SetNativeSize() => SetAllDirty();
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        /// <summary>Interactable unless switched off here or by an enclosing enabled CanvasGroup.</summary>
        public virtual bool IsInteractable()
        {
            for (Transform t = transform; t != null && interactable; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && (!g.interactable || g.ignoreParentGroups))
                {
                    return g.interactable;
                }
            }
            return interactable;
        }
    }

    /// <summary>A left click on an active, enabled and interactable button invokes onClick.</summary>
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if ((eventData == null || eventData.button == PointerEventData.InputButton.Left) && IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class Slider : Selectable
    {
        [SerializeField]
        private float m_Value;
        public float minValue = 0f;
        public float maxValue = 1f;
        public bool wholeNumbers;

        /// <summary>Clamped to minValue..maxValue, rounded when wholeNumbers.</summary>
        public virtual float value
        {
            get => wholeNumbers ? Mathf.Round(Mathf.Clamp(m_Value, minValue, maxValue)) : Mathf.Clamp(m_Value, minValue, maxValue);
            set => m_Value = wholeNumbers ? Mathf.Round(Mathf.Clamp(value, minValue, maxValue)) : Mathf.Clamp(value, minValue, maxValue);
        }
    }

    /// <summary>Scrolling as values. The content is a child of the view (`viewport`, else this object); a normalized
    /// position places it so that at 1 (vertical) its top meets the view's top and at 0 its bottom meets the view's
    /// bottom; horizontally 0 is its left edge at the view's left. Content smaller than the view stays at the top/left.</summary>
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        [SerializeField]
        private Vector2 m_Normalized = new Vector2(0, 1);

        private Rect ViewRect()
        {
            RectTransform v = viewport != null ? viewport : transform as RectTransform;
            return v != null ? v.rect : new Rect(0, 0, 0, 0);
        }

        public float verticalNormalizedPosition
        {
            get => m_Normalized.y;
            set
            {
                m_Normalized.y = Mathf.Clamp01(value);
                if (content != null)
                {
                    Rect view = ViewRect(), c = content.rect;
                    float hidden = Mathf.Max(0, c.height - view.height);
                    content.anchoredPosition = new Vector2(content.anchoredPosition.x, view.yMax - c.yMax + (1 - m_Normalized.y) * hidden);
                }
            }
        }

        public float horizontalNormalizedPosition
        {
            get => m_Normalized.x;
            set
            {
                m_Normalized.x = Mathf.Clamp01(value);
                if (content != null)
                {
                    Rect view = ViewRect(), c = content.rect;
                    float hidden = Mathf.Max(0, c.width - view.width);
                    content.anchoredPosition = new Vector2(view.xMin - c.xMin - m_Normalized.x * hidden, content.anchoredPosition.y);
                }
            }
        }
    }

    /// <summary>Computes preferred sizes from the active RectTransform children's sizeDelta, spacing and padding.
    /// Children are not moved.</summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public float preferredWidth { get; private set; }
        public float preferredHeight { get; private set; }

        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                for (int i = 0; i < transform.childCount; i++)
                {
                    if (transform.GetChild(i) is RectTransform rt && rt.gameObject.activeInHierarchy)
                    {
                        list.Add(rt);
                    }
                }
                return list;
            }
        }

        public virtual void CalculateLayoutInputHorizontal() => preferredWidth = padding.horizontal + PreferredContent(0);
        public virtual void CalculateLayoutInputVertical() => preferredHeight = padding.vertical + PreferredContent(1);

        /// <summary>The children's extent along an axis (0 = horizontal, 1 = vertical), without padding.</summary>
        protected abstract float PreferredContent(int axis);
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;

        // Along the group's axis the children add up with spacing between them; across it the largest counts.
        protected float Extent(int axis, bool alongAxis)
        {
            List<RectTransform> children = rectChildren;
            float total = alongAxis ? spacing * Mathf.Max(0, children.Count - 1) : 0;
            foreach (RectTransform c in children)
            {
                float size = axis == 0 ? c.sizeDelta.x : c.sizeDelta.y;
                total = alongAxis ? total + size : Mathf.Max(total, size);
            }
            return total;
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override float PreferredContent(int axis) => Extent(axis, axis == 0);
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override float PreferredContent(int axis) => Extent(axis, axis == 1);
    }

    /// <summary>Cells of cellSize in rows and columns. FixedColumnCount gives the columns, FixedRowCount the rows;
    /// Flexible uses ceil(sqrt(n)) columns for the width and as many as fit the rect's width for the height.</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint
        {
            Flexible = 0,
            FixedColumnCount = 1,
            FixedRowCount = 2
        }

        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing = Vector2.zero;
        public Constraint constraint = Constraint.Flexible;
        public int constraintCount = 2;

        private int Columns(int n, bool forHeight)
        {
            int count = Mathf.Max(1, constraintCount);
            if (constraint != Constraint.Flexible)
            {
                return constraint == Constraint.FixedColumnCount ? count : Mathf.CeilToInt(n / (float)count);
            }
            if (!forHeight)
            {
                return Mathf.CeilToInt(Mathf.Sqrt(n));
            }
            float width = (transform is RectTransform rt ? rt.rect.width : 0) - padding.horizontal + spacing.x + 0.001f;
            return Mathf.FloorToInt(width / (cellSize.x + spacing.x));
        }

        protected override float PreferredContent(int axis)
        {
            int n = rectChildren.Count;
            if (n == 0)
            {
                return 0;
            }
            int cols = Mathf.Clamp(Columns(n, axis == 1), 1, n);
            return axis == 0 ? cols * (cellSize.x + spacing.x) - spacing.x : Mathf.CeilToInt(n / (float)cols) * (cellSize.y + spacing.y) - spacing.y;
        }
    }

    /// <summary>Mesh data filled by Graphic.OnPopulateMesh.</summary>
    public class VertexHelper : IDisposable
    {
        private readonly List<UIVertex> m_Verts = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public int currentVertCount => m_Verts.Count;
        public int currentIndexCount => m_Indices.Count;

        public void Clear()
        {
            m_Verts.Clear();
            m_Indices.Clear();
        }

        public void AddVert(UIVertex v) => m_Verts.Add(v);

        /// <summary>Adds a triangle of vertices already added.</summary>
        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            foreach (int i in new[] { idx0, idx1, idx2 })
            {
                if (i < 0 || i >= m_Verts.Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(idx0), "vertex " + i + " of " + m_Verts.Count);
                }
            }
            m_Indices.AddRange(new[] { idx0, idx1, idx2 });
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = m_Verts[i];

        /// <summary>The triangles as a flat list of vertices, three per triangle.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            m_Indices.ForEach(i => stream.Add(m_Verts[i]));
        }

        public void Dispose() => Clear();
    }
}
