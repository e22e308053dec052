// Stand-in for the old-generation SimpleJSON library (JSONNode/JSONArray/JSONClass/JSONData): a small node
// tree parsed with System.Text.Json. Values are kept as strings (numbers as their raw token), AsInt/AsFloat
// parse that string, missing children read as "lazy" nodes that attach to their parent when assigned,
// ToString writes JSON with every value quoted, and SaveToBase64/LoadFromBase64 are Base64 of that JSON text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>Entry point for parsing JSON text.</summary>
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }

    /// <summary>Base of every node. A plain node has no children: its indexers read null.</summary>
    public abstract class JSONNode
    {
        public virtual JSONNode this[int aIndex]
        {
            get { return null; }
            set { throw new InvalidOperationException("SimpleJSON: a value node has no children"); }
        }

        public virtual JSONNode this[string aKey]
        {
            get { return null; }
            set { throw new InvalidOperationException("SimpleJSON: a value node has no children"); }
        }

        /// <summary>The stored text of a value node; "" for containers and missing nodes.</summary>
        public virtual string Value
        {
            get { return string.Empty; }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public virtual void Add(JSONNode aItem)
        {
            throw new InvalidOperationException("SimpleJSON: cannot add a child to a value node");
        }

        /// <summary>int.TryParse of the stored text: "12" gives 12, "1.0" or "" gives 0.</summary>
        public virtual int AsInt
        {
            get
            {
                int v;
                return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
            }
        }

        /// <summary>float.TryParse of the stored text (invariant culture); 0 when it does not parse.</summary>
        public virtual float AsFloat
        {
            get
            {
                float v;
                return float.TryParse(Value, NumberStyles.Float | NumberStyles.AllowThousands,
                    CultureInfo.InvariantCulture, out v) ? v : 0f;
            }
        }

        public JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public JSONClass AsObject
        {
            get { return this as JSONClass; }
        }

        /// <summary>JSON text of this node; every value is written as a quoted, escaped string.</summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        internal abstract void Write(StringBuilder sb);

        /// <summary>Base64 of the UTF-8 JSON text.</summary>
        public string SaveToBase64()
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(ToString()));
        }

        /// <summary>
        /// Reads a blob written by SaveToBase64. Throws (FormatException) on empty, non-Base64 or non-JSON input,
        /// as the old binary reader did on an empty stream; the game's callers catch or check for "" first.
        /// </summary>
        public static JSONNode LoadFromBase64(string aBase64)
        {
            if (string.IsNullOrEmpty(aBase64))
            {
                throw new FormatException("SimpleJSON: empty Base64 data");
            }
            string text = Encoding.UTF8.GetString(Convert.FromBase64String(aBase64));
            JSONNode node = Parse(text);
            if (node is null)
            {
                throw new FormatException("SimpleJSON: Base64 data holds no JSON");
            }
            return node;
        }

        /// <summary>Parses JSON text; null or blank text gives null, malformed text throws.</summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON))
            {
                return null;
            }
            JsonDocumentOptions opt = new JsonDocumentOptions
            {
                AllowTrailingCommas = true,
                CommentHandling = JsonCommentHandling.Skip,
                MaxDepth = 256
            };
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(aJSON, opt))
                {
                    return FromElement(doc.RootElement);
                }
            }
            catch (JsonException e)
            {
                throw new FormatException("SimpleJSON: " + e.Message, e);
            }
        }

        private static JSONNode FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Array:
                    JSONArray arr = new JSONArray();
                    foreach (JsonElement c in e.EnumerateArray())
                    {
                        arr.Add(FromElement(c));
                    }
                    return arr;
                case JsonValueKind.Object:
                    JSONClass obj = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        obj[p.Name] = FromElement(p.Value);
                    }
                    return obj;
                case JsonValueKind.String:
                    return new JSONData(e.GetString());
                default:
                    // Numbers keep their raw token ("1.0" stays "1.0"); true/false/null are kept as their words.
                    return new JSONData(e.GetRawText());
            }
        }

        /// <summary>Quotes and escapes a string the way the old library wrote it.</summary>
        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default: sb.Append(c); break;
                }
            }
            sb.Append('"');
        }

        public static implicit operator JSONNode(string s)
        {
            return new JSONData(s);
        }

        /// <summary>Reference equality, except that a missing (lazy) node equals null.</summary>
        public static bool operator ==(JSONNode a, object b)
        {
            if (b is null && a is JSONLazyCreator)
            {
                return true;
            }
            if (a is null && b is JSONLazyCreator)
            {
                return true;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }
    }

    /// <summary>An ordered list of nodes.</summary>
    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> m_List = new List<JSONNode>();

        /// <summary>Out of range reads a lazy node; writing out of range appends.</summary>
        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= m_List.Count)
                {
                    return new JSONLazyCreator(this, null);
                }
                return m_List[aIndex];
            }
            set
            {
                if (aIndex < 0 || aIndex >= m_List.Count)
                {
                    m_List.Add(value);
                }
                else
                {
                    m_List[aIndex] = value;
                }
            }
        }

        /// <summary>An array has no keys: reading gives a lazy node, writing appends.</summary>
        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, null); }
            set { m_List.Add(value); }
        }

        public override int Count
        {
            get { return m_List.Count; }
        }

        public override void Add(JSONNode aItem)
        {
            m_List.Add(aItem);
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < m_List.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                WriteChild(sb, m_List[i]);
            }
            sb.Append(']');
        }

        internal static void WriteChild(StringBuilder sb, JSONNode n)
        {
            if (n is null || n is JSONLazyCreator)
            {
                sb.Append("null");
            }
            else
            {
                n.Write(sb);
            }
        }
    }

    /// <summary>An object: nodes by key, in insertion order.</summary>
    public class JSONClass : JSONNode
    {
        private readonly List<KeyValuePair<string, JSONNode>> m_Items = new List<KeyValuePair<string, JSONNode>>();
        private readonly Dictionary<string, int> m_Index = new Dictionary<string, int>();

        /// <summary>A missing key reads a lazy node that adds itself under that key when assigned.</summary>
        public override JSONNode this[string aKey]
        {
            get
            {
                int i;
                if (aKey != null && m_Index.TryGetValue(aKey, out i))
                {
                    return m_Items[i].Value;
                }
                return new JSONLazyCreator(this, aKey);
            }
            set
            {
                Set(aKey ?? Guid.NewGuid().ToString(), value);
            }
        }

        /// <summary>The n-th entry in insertion order (null out of range); writing out of range appends.</summary>
        public override JSONNode this[int aIndex]
        {
            get { return aIndex >= 0 && aIndex < m_Items.Count ? m_Items[aIndex].Value : null; }
            set { Set(aIndex >= 0 && aIndex < m_Items.Count ? m_Items[aIndex].Key : Guid.NewGuid().ToString(), value); }
        }

        public override int Count
        {
            get { return m_Items.Count; }
        }

        /// <summary>Adds under a fresh unique key.</summary>
        public override void Add(JSONNode aItem)
        {
            Set(Guid.NewGuid().ToString(), aItem);
        }

        private void Set(string key, JSONNode value)
        {
            int i;
            if (m_Index.TryGetValue(key, out i))
            {
                m_Items[i] = new KeyValuePair<string, JSONNode>(key, value);
            }
            else
            {
                m_Index[key] = m_Items.Count;
                m_Items.Add(new KeyValuePair<string, JSONNode>(key, value));
            }
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < m_Items.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                WriteString(sb, m_Items[i].Key);
                sb.Append(':');
                JSONArray.WriteChild(sb, m_Items[i].Value);
            }
            sb.Append('}');
        }
    }

    /// <summary>A value, stored as text; ToString writes it quoted ("5" for new JSONData(5)).</summary>
    public class JSONData : JSONNode
    {
        private readonly string m_Data;

        public JSONData(string aData)
        {
            m_Data = aData ?? string.Empty;
        }

        public JSONData(int aData)
        {
            m_Data = aData.ToString(CultureInfo.InvariantCulture);
        }

        public override string Value
        {
            get { return m_Data; }
        }

        internal override void Write(StringBuilder sb)
        {
            WriteString(sb, m_Data);
        }
    }

    /// <summary>
    /// A missing child: reads as 0 / "" / empty and equals null. Assigning through it (a key, an index or Add)
    /// creates the container, attaches it to the parent where the read happened, and stores the value there.
    /// </summary>
    internal sealed class JSONLazyCreator : JSONNode
    {
        private readonly JSONNode m_Parent;
        private readonly string m_Key;
        private JSONNode m_Made;

        public JSONLazyCreator(JSONNode parent, string key)
        {
            m_Parent = parent;
            m_Key = key;
        }

        /// <summary>Creates the container once, stores it in the parent, and reuses it for later writes.</summary>
        private T Attach<T>() where T : JSONNode, new()
        {
            if (m_Made is T made)
            {
                return made;
            }
            T node = new T();
            m_Made = node;
            if (m_Key == null)
            {
                m_Parent.Add(node);
            }
            else
            {
                m_Parent[m_Key] = node;
            }
            return node;
        }

        public override JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this, null); }
            set { Attach<JSONArray>().Add(value); }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set { Attach<JSONClass>()[aKey] = value; }
        }

        public override void Add(JSONNode aItem)
        {
            Attach<JSONArray>().Add(aItem);
        }

        internal override void Write(StringBuilder sb)
        {
        }
    }
}
