// Stand-in for the SimpleJSON library: lenient JSON tree with string values, lazy missing nodes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONNode
    {
        public virtual JSONNode this[string key]
        {
            get { return new JSONLazy(this, key, -1); }
            set { }
        }

        public virtual JSONNode this[int index]
        {
            get { return new JSONLazy(this, null, index); }
            set { }
        }

        public virtual string Value
        {
            get { return ""; }
            set { }
        }

        public virtual JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public int AsInt
        {
            get
            {
                string v = Value;
                if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
                // Text with a fraction or exponent falls back to a double cast toward zero, so
                // "2.7" gives 2 and "-2.7" gives -2, whereas SimpleJSON's own AsInt reads only
                // whole-number text and gives 0 for "2.7".
                if (double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return (int)d;
                return 0;
            }
        }

        public float AsFloat
        {
            get { return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0f; }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public bool AsBool
        {
            get
            {
                string v = Value;
                if (bool.TryParse(v, out bool b)) return b;
                // Text that is neither true nor false is read as a number, so "1" and "0.5" give
                // true and "0", "yes" and "" give false, whereas SimpleJSON's own AsBool gives
                // true for any non-empty text, "0" and "yes" included.
                return double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) && d != 0;
            }
        }

        internal virtual bool IsMissing { get { return false; } }

        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        internal virtual void Write(StringBuilder sb) { }

        public static JSONNode Parse(string text) { return new JSONParser(text).ParseRoot(); }

        public static implicit operator JSONNode(string s) { return new JSONData(s); }
        public static implicit operator string(JSONNode n) { return n == null ? null : n.Value; }

        public static bool operator ==(JSONNode a, object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.IsMissing;
            bool bNull = b == null || (b is JSONNode bn && bn.IsMissing);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object o) { return this == o; }
        public override int GetHashCode() { return base.GetHashCode(); }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }

    public class JSONData : JSONNode
    {
        private string value;
        public JSONData(string value) { this.value = value ?? ""; }
        public override string Value { get { return value; } set { this.value = value ?? ""; } }
        internal override void Write(StringBuilder sb) { WriteString(sb, value); }
    }

    public class JSONClass : JSONNode
    {
        private readonly OrderedDictionary<string, JSONNode> items = new OrderedDictionary<string, JSONNode>();

        public override JSONNode this[string key]
        {
            get { return items.TryGetValue(key, out JSONNode n) ? n : new JSONLazy(this, key, -1); }
            set { items[key] = value ?? new JSONData(null); }
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            bool first = true;
            foreach (var kv in items)
            {
                if (!first) sb.Append(',');
                first = false;
                WriteString(sb, kv.Key);
                sb.Append(':');
                kv.Value.Write(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        private readonly List<JSONNode> items = new List<JSONNode>();
        // Set when this array was taken AsArray from a missing node: it joins that node's parent on first change.
        internal JSONLazy pendingOwner;

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index] : new JSONLazy(this, null, index); }
            set
            {
                Attach();
                value = value ?? new JSONData(null);
                if (index >= 0 && index < items.Count) items[index] = value;
                else items.Add(value);
            }
        }

        public void Add(string key, JSONNode item) { Add(item); }

        public void Add(JSONNode item)
        {
            Attach();
            items.Add(item ?? new JSONData(null));
        }

        public JSONNode Remove(int index)
        {
            if (index < 0 || index >= items.Count) return null;
            JSONNode n = items[index];
            items.RemoveAt(index);
            return n;
        }

        public int FindIndex(string id)
        {
            for (int i = 0; i < items.Count; i++)
            {
                JSONNode n = items[i]["id"];
                if (n != null && n.Value == id) return i;
            }
            return -1;
        }

        private void Attach()
        {
            if (pendingOwner is null) return;
            JSONLazy owner = pendingOwner;
            pendingOwner = null;
            owner.Become(this);
        }

        public IEnumerator<JSONNode> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0) sb.Append(',');
                items[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    // A key or index that is not there: equals null until something is assigned into it, then it
    // inserts a real node into its parent and forwards to it.
    internal class JSONLazy : JSONNode
    {
        private readonly JSONNode parent;
        private readonly string key;
        private readonly int index;
        private JSONNode real;

        public JSONLazy(JSONNode parent, string key, int index)
        {
            this.parent = parent;
            this.key = key;
            this.index = index;
        }

        internal override bool IsMissing { get { return real is null; } }

        internal void Become(JSONNode node)
        {
            real = node;
            if (key != null) parent[key] = node;
            else parent[index] = node;
        }

        private JSONNode Real(Func<JSONNode> make)
        {
            if (real is null) Become(make());
            return real;
        }

        public override JSONNode this[string k]
        {
            get { return real is not null ? real[k] : new JSONLazy(this, k, -1); }
            set { Real(() => new JSONClass())[k] = value; }
        }

        public override JSONNode this[int i]
        {
            get { return real is not null ? real[i] : new JSONLazy(this, null, i); }
            set { Real(() => new JSONArray())[i] = value; }
        }

        public override string Value
        {
            get { return real is not null ? real.Value : ""; }
            set
            {
                if (real is not null) real.Value = value;
                else Become(new JSONData(value));
            }
        }

        public override JSONArray AsArray
        {
            get { return real is not null ? real.AsArray : new JSONArray { pendingOwner = this }; }
        }

        internal override void Write(StringBuilder sb)
        {
            if (real is not null) real.Write(sb);
            else WriteString(sb, "");
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string text) { return JSONNode.Parse(text); }
    }

    // Lenient reader: bare (unquoted) keys and values, optional commas, and several top-level
    // objects in a row merged into one.
    internal class JSONParser
    {
        private readonly string s;
        private int p;

        public JSONParser(string text) { s = text ?? ""; }

        public JSONNode ParseRoot()
        {
            SkipWs();
            if (p >= s.Length || (s[p] != '{' && s[p] != '[')) throw Error("expected '{' or '['");
            JSONNode root = ParseValue();
            while (true)
            {
                SkipWs();
                if (p < s.Length && s[p] == ',') { p++; continue; }
                if (p >= s.Length) return root;
                if (root is JSONClass obj && s[p] == '{') ParseObject(obj);
                else throw Error("unexpected text after the root value");
            }
        }

        private JSONNode ParseValue()
        {
            SkipWs();
            if (p >= s.Length) throw Error("unexpected end");
            char c = s[p];
            if (c == '{') return ParseObject(new JSONClass());
            if (c == '[') return ParseArray();
            if (c == '"' || c == '\'') return new JSONData(ReadQuoted());
            string bare = ReadBare();
            if (bare.Length == 0) throw Error("unexpected '" + c + "'");
            return new JSONData(bare);
        }

        private JSONClass ParseObject(JSONClass obj)
        {
            p++;
            while (true)
            {
                SkipWs();
                if (p >= s.Length) throw Error("unclosed object");
                char c = s[p];
                if (c == '}') { p++; return obj; }
                if (c == ',') { p++; continue; }
                string key;
                if (c == '"' || c == '\'') key = ReadQuoted();
                else
                {
                    key = ReadBare();
                    if (key.Length == 0) throw Error("unexpected '" + c + "'");
                }
                SkipWs();
                if (p >= s.Length || s[p] != ':') throw Error("expected ':'");
                p++;
                obj[key] = ParseValue();
            }
        }

        private JSONArray ParseArray()
        {
            var arr = new JSONArray();
            p++;
            while (true)
            {
                SkipWs();
                if (p >= s.Length) throw Error("unclosed array");
                char c = s[p];
                if (c == ']') { p++; return arr; }
                if (c == ',') { p++; continue; }
                arr.Add(ParseValue());
            }
        }

        private string ReadQuoted()
        {
            char q = s[p++];
            var sb = new StringBuilder();
            while (true)
            {
                if (p >= s.Length) throw Error("unclosed string");
                char c = s[p++];
                if (c == q) return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                if (p >= s.Length) throw Error("unclosed string");
                char e = s[p++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (p + 4 > s.Length || !int.TryParse(s.AsSpan(p, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int u))
                            throw Error("bad \\u escape");
                        sb.Append((char)u);
                        p += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
        }

        private string ReadBare()
        {
            int start = p;
            while (p < s.Length && ",:[]{}\"'\r\n".IndexOf(s[p]) < 0) p++;
            return s.Substring(start, p - start).Trim();
        }

        private void SkipWs()
        {
            while (p < s.Length && (char.IsWhiteSpace(s[p]) || s[p] == '\uFEFF')) p++;
        }

        private FormatException Error(string what)
        {
            return new FormatException("JSON parse error at " + p + ": " + what);
        }
    }
}
