// Stand-in for the JSONObject library (global namespace): a parsed JSON tree, written from the
// game's callers (JSONHelper, Text, ImageProfile, TitleSceneInitManager).
// `str` keeps a string's text as written between the quotes (escape sequences are not decoded;
// the game decodes them itself, e.g. Regex.Unescape in Text). For a number `str` holds its literal
// text. Text that does not parse gives a NULL node with no children. The depth arguments are not
// applied (the game always passes -2, false, false).
using System.Collections.Generic;
using System.Globalization;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    public string str;
    public float n;
    public long i;
    public bool b;

    public float f { get { return n; } }
    public bool IsNumber { get { return type == Type.NUMBER; } }
    public bool IsString { get { return type == Type.STRING; } }
    public bool IsBool { get { return type == Type.BOOL; } }
    public int Count { get { return list.Count; } }

    private JSONObject()
    {
    }

    public JSONObject(string str, int maxDepth, bool storeExcessLevels, bool strict)
    {
        string s = str ?? "";
        int pos = 0;
        JSONObject root = Read(s, ref pos);
        if (root != null)
        {
            SkipSpace(s, ref pos);
            if (pos < s.Length) root = null;
        }
        if (root == null) return;
        type = root.type;
        list = root.list;
        keys = root.keys;
        this.str = root.str;
        n = root.n;
        i = root.i;
        b = root.b;
    }

    public JSONObject this[string key]
    {
        get
        {
            int index = type == Type.OBJECT ? keys.IndexOf(key) : -1;
            return index < 0 ? null : list[index];
        }
    }

    public bool HasField(string key)
    {
        return type == Type.OBJECT && keys.Contains(key);
    }

    private static void SkipSpace(string s, ref int pos)
    {
        while (pos < s.Length && (char.IsWhiteSpace(s[pos]) || s[pos] == '\uFEFF')) pos++;
    }

    // Returns null on malformed text.
    private static JSONObject Read(string s, ref int pos)
    {
        SkipSpace(s, ref pos);
        if (pos >= s.Length) return null;
        JSONObject node = new JSONObject();
        char c = s[pos];
        if (c == '{' || c == '[')
        {
            bool isObject = c == '{';
            char close = isObject ? '}' : ']';
            node.type = isObject ? Type.OBJECT : Type.ARRAY;
            pos++;
            SkipSpace(s, ref pos);
            if (pos < s.Length && s[pos] == close) { pos++; return node; }
            while (true)
            {
                if (isObject)
                {
                    SkipSpace(s, ref pos);
                    string key = pos < s.Length && s[pos] == '"' ? ReadRawString(s, ref pos) : null;
                    SkipSpace(s, ref pos);
                    if (key == null || pos >= s.Length || s[pos] != ':') return null;
                    pos++;
                    node.keys.Add(key);
                }
                JSONObject child = Read(s, ref pos);
                if (child == null) return null;
                node.list.Add(child);
                SkipSpace(s, ref pos);
                if (pos >= s.Length) return null;
                if (s[pos] == ',') { pos++; continue; }
                if (s[pos] == close) { pos++; return node; }
                return null;
            }
        }
        if (c == '"')
        {
            node.str = ReadRawString(s, ref pos);
            if (node.str == null) return null;
            node.type = Type.STRING;
            return node;
        }
        if (string.CompareOrdinal(s, pos, "true", 0, 4) == 0 || string.CompareOrdinal(s, pos, "false", 0, 5) == 0)
        {
            node.type = Type.BOOL;
            node.b = s[pos] == 't';
            pos += node.b ? 4 : 5;
            return node;
        }
        if (string.CompareOrdinal(s, pos, "null", 0, 4) == 0)
        {
            pos += 4;
            return node;
        }
        int start = pos;
        while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0) pos++;
        string text = s.Substring(start, pos - start);
        double d;
        if (text.Length == 0 || !double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return null;
        node.type = Type.NUMBER;
        node.str = text;
        node.n = (float)d;
        long l;
        node.i = long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? l : (long)d;
        return node;
    }

    // The text between the quotes, escapes left as written; null when unterminated.
    private static string ReadRawString(string s, ref int pos)
    {
        int start = ++pos;
        while (pos < s.Length && s[pos] != '"') pos += s[pos] == '\\' ? 2 : 1;
        if (pos >= s.Length) return null;
        return s.Substring(start, pos++ - start);
    }
}
