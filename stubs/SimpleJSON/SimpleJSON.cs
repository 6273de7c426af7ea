// Stand-in for SimpleJSON (the old naming: JSONNode, JSONClass, JSONArray, JSON.Parse): a small
// JSON tree with lazy creation on missing keys, written from the game's callers.
// ToString writes compact JSON: strings quoted and escaped, numbers and booleans bare (as parsed,
// or as set through AsInt), a JSON null as null. The As* readers accept numbers written either way.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        public virtual JSONNode this[string key]
        {
            // A key read on a scalar or array gives a lazy node that compares equal to null and
            // reads as "" or 0, where SimpleJSON's base indexer returns a plain null reference, on
            // which .Value or AsInt would throw.
            get { return new JSONLazy(null, key); }
            set { }
        }

        public virtual JSONNode this[int index]
        {
            get { return new JSONLazy(null, null); }
        }

        public virtual int Count { get { return 0; } }

        public virtual string Value { get { return ""; } }

        public virtual JSONClass AsObject { get { return this as JSONClass; } }

        public virtual JSONArray AsArray { get { return this as JSONArray; } }

        public virtual int AsInt
        {
            get { return (int)AsLong; }
            set { }
        }

        public long AsLong
        {
            get
            {
                long l;
                if (long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l;
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (long)d : 0L;
            }
        }

        public float AsFloat
        {
            get
            {
                float f;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
            }
        }

        public bool AsBool
        {
            get
            {
                bool b;
                if (bool.TryParse(Value, out b)) return b;
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && d != 0;
            }
        }

        public static JSONNode Parse(string aJSON)
        {
            return new JSONParser(aJSON).ParseRoot();
        }

        public static implicit operator JSONNode(string s)
        {
            return new JSONData(s, s == null ? JSONData.Kind.Null : JSONData.Kind.String);
        }

        public static implicit operator string(JSONNode d)
        {
            return IsNullish(d) ? null : d.Value;
        }

        // A missing key (lazy node not yet written through), a JSON null and a null reference all
        // compare equal to null; anything else compares by reference.
        internal static bool IsNullish(object o)
        {
            if (o is null) return true;
            if (o is JSONLazy lazy) return lazy.Unset;
            return o is JSONData data && data.kind == JSONData.Kind.Null;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (IsNullish(a) && IsNullish(b)) return true;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal static void Quote(StringBuilder sb, string s)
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

        internal abstract void Write(StringBuilder sb);

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }
    }

    // JSON object; keys keep their insertion order.
    public class JSONClass : JSONNode
    {
        private readonly Dictionary<string, JSONNode> values = new Dictionary<string, JSONNode>();
        private readonly List<string> order = new List<string>();

        public override JSONNode this[string key]
        {
            get
            {
                JSONNode n;
                return values.TryGetValue(key, out n) ? n : new JSONLazy(this, key);
            }
            set
            {
                if (value is JSONLazy lazy) value = lazy.made;
                if (value is null) value = new JSONData(null, JSONData.Kind.Null);
                if (!values.ContainsKey(key)) order.Add(key);
                values[key] = value;
            }
        }

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < order.Count ? values[order[index]] : new JSONLazy(null, null); }
        }

        public override int Count { get { return order.Count; } }

        public List<string> GetKeys()
        {
            return new List<string>(order);
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < order.Count; i++)
            {
                if (i > 0) sb.Append(',');
                Quote(sb, order[i]);
                sb.Append(':');
                values[order[i]].Write(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> items = new List<JSONNode>();

        /// <summary>
        /// Add is internal here, so only code inside this assembly can append to an array;
        /// SimpleJSON's JSONNode exposes a public Add that callers use to build arrays.
        /// </summary>
        internal void Add(JSONNode n)
        {
            items.Add(n);
        }

        public override JSONNode this[int index]
        {
            // An index outside the list gives a lazy node with no parent, so a write through it is
            // dropped; SimpleJSON's array returns a lazy creator tied to the array, which appends
            // the value on write. This stub also has no index setter.
            get { return index >= 0 && index < items.Count ? items[index] : new JSONLazy(null, null); }
        }

        public override int Count { get { return items.Count; } }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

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

    // A scalar: string, number, boolean or null. Numbers and booleans keep their literal text.
    internal sealed class JSONData : JSONNode
    {
        internal enum Kind { String, Number, Bool, Null }

        internal string value;
        internal Kind kind;

        internal JSONData(string value, Kind kind)
        {
            this.value = value;
            this.kind = kind;
        }

        public override string Value { get { return value ?? ""; } }

        public override int AsInt
        {
            get { return base.AsInt; }
            set
            {
                this.value = value.ToString(CultureInfo.InvariantCulture);
                kind = Kind.Number;
            }
        }

        /// <summary>
        /// Numbers and booleans are written bare from their literal text, and only strings are
        /// quoted; the old SimpleJSON's JSONData writes every value as a quoted string.
        /// </summary>
        internal override void Write(StringBuilder sb)
        {
            if (kind == Kind.String) Quote(sb, value);
            else if (kind == Kind.Null) sb.Append("null");
            else sb.Append(value);
        }
    }

    // What a missing key reads as: equal to null and empty until something is written through it,
    // which then creates the key in its parent (and the parent itself, when that was missing too).
    // A node without a parent (a missing index, or a key read on a scalar or array) drops writes.
    internal sealed class JSONLazy : JSONNode
    {
        private readonly JSONNode parent;
        private readonly string key;
        internal JSONNode made;

        internal JSONLazy(JSONNode parent, string key)
        {
            this.parent = parent;
            this.key = key;
        }

        internal bool Unset { get { return made is null; } }

        private void Put(JSONNode node)
        {
            made = node;
            if (parent is JSONLazy lazyParent) lazyParent.MakeObject()[key] = node;
            else if (!(parent is null)) parent[key] = node;
        }

        private JSONNode MakeObject()
        {
            if (made is null) Put(new JSONClass());
            return made;
        }

        public override JSONNode this[string key]
        {
            get { return made is null ? new JSONLazy(this, key) : made[key]; }
            set { MakeObject()[key] = value; }
        }

        public override JSONNode this[int index]
        {
            get { return made is null ? new JSONLazy(null, null) : made[index]; }
        }

        public override int Count { get { return made is null ? 0 : made.Count; } }

        public override string Value { get { return made is null ? "" : made.Value; } }

        public override JSONClass AsObject { get { return made is null ? null : made.AsObject; } }

        public override JSONArray AsArray { get { return made is null ? null : made.AsArray; } }

        public override int AsInt
        {
            get { return made is null ? 0 : made.AsInt; }
            set
            {
                if (made is null) Put(new JSONData(null, JSONData.Kind.Number));
                made.AsInt = value;
            }
        }

        internal override void Write(StringBuilder sb)
        {
            if (made is null) sb.Append("null");
            else made.Write(sb);
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }

    // Recursive-descent reader; throws FormatException on malformed text.
    internal sealed class JSONParser
    {
        private readonly string s;
        private int pos;

        internal JSONParser(string text)
        {
            s = text ?? "";
        }

        internal JSONNode ParseRoot()
        {
            JSONNode root = ParseValue();
            SkipSpace();
            if (pos < s.Length) throw Error("trailing text");
            return root;
        }

        private FormatException Error(string what)
        {
            return new FormatException("JSON parse error at " + pos + ": " + what);
        }

        private void SkipSpace()
        {
            while (pos < s.Length && (char.IsWhiteSpace(s[pos]) || s[pos] == '\uFEFF')) pos++;
        }

        private JSONNode ParseValue()
        {
            SkipSpace();
            if (pos >= s.Length) throw Error("unexpected end");
            char c = s[pos];
            if (c == '{')
            {
                JSONClass obj = new JSONClass();
                pos++;
                SkipSpace();
                if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
                while (true)
                {
                    SkipSpace();
                    if (pos >= s.Length || s[pos] != '"') throw Error("key expected");
                    string key = ParseString();
                    SkipSpace();
                    if (pos >= s.Length || s[pos] != ':') throw Error("':' expected");
                    pos++;
                    obj[key] = ParseValue();
                    SkipSpace();
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
                    throw Error("',' or '}' expected");
                }
            }
            if (c == '[')
            {
                JSONArray arr = new JSONArray();
                pos++;
                SkipSpace();
                if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
                while (true)
                {
                    arr.Add(ParseValue());
                    SkipSpace();
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
                    throw Error("',' or ']' expected");
                }
            }
            if (c == '"') return new JSONData(ParseString(), JSONData.Kind.String);
            if (Word("true")) return new JSONData("true", JSONData.Kind.Bool);
            if (Word("false")) return new JSONData("false", JSONData.Kind.Bool);
            if (Word("null")) return new JSONData(null, JSONData.Kind.Null);
            int start = pos;
            while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0) pos++;
            string num = s.Substring(start, pos - start);
            double d;
            if (num.Length == 0 || !double.TryParse(num, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                throw Error("value expected");
            return new JSONData(num, JSONData.Kind.Number);
        }

        private bool Word(string w)
        {
            if (string.CompareOrdinal(s, pos, w, 0, w.Length) != 0) return false;
            pos += w.Length;
            return true;
        }

        private string ParseString()
        {
            StringBuilder sb = new StringBuilder();
            pos++;
            while (true)
            {
                if (pos >= s.Length) throw Error("unterminated string");
                char c = s[pos++];
                if (c == '"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                if (pos >= s.Length) throw Error("unterminated string");
                char e = s[pos++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 't': sb.Append('\t'); break;
                    case 'r': sb.Append('\r'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        int code;
                        if (pos + 4 > s.Length || !int.TryParse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                            throw Error("bad \\u escape");
                        sb.Append((char)code);
                        pos += 4;
                        break;
                    default: sb.Append(e); break; // \" \\ \/ and any other escaped character
                }
            }
        }
    }
}
