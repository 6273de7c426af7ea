/// <summary>
/// Turns JSONObject nodes into ints, floats, longs, bools, strings and arrays, falling back to
/// defaults when a node is absent or has an unhandled type. Text-based readers (I, F, L, B) accept
/// either a numeric node or a string holding the number. The FromString, FromTextResource and
/// FromBase64String methods all produce a new JSONObject with the same constructor arguments; the
/// array helpers then walk that node's list and reuse the scalar readers on each element. Escape
/// does the reverse direction, producing text safe to embed in a JSON string.
/// </summary>
public class JSONHelper {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public JSONHelper() {
        mVjiDBJbRPt2wl7USA.UNrqlvEiaD5r6WCLZt.UJovbJezaIdn7();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static int I(JSONObject json, int defaultValue = 0) {
        if (json == null) {
            return defaultValue;
        }
        if (json.IsNumber) {
            return (int)json.i;
        } else if (json.IsString) {
            return int.Parse(json.str);
        }
        return defaultValue;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static float F(JSONObject json, float defaultValue = 0f) {
        if (json == null) {
            return defaultValue;
        }
        if (json.IsNumber) {
            return json.f;
        } else if (json.IsString) {
            // Parsed with the invariant culture, so the decimal separator is always a dot
            // regardless of the device locale.
            return float.Parse(json.str, System.Globalization.CultureInfo.InvariantCulture);
        }
        return defaultValue;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static long L(JSONObject json) {
        if (json.IsNumber) {
            return json.i;
        } else if (json.IsString) {
            return long.Parse(json.str);
        }
        return 0L;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string URL(JSONObject json) {
        return S(json).Replace(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(3150), string.Empty);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string S(JSONObject json) {
        return S(json, false);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string S(JSONObject json, bool notNull) {
        if (json == null) {
            return !notNull ? null : string.Empty;
        }
        return json.str;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string S(JSONObject parent, string key) {
        if (!parent.HasField(key)) {
            return string.Empty;
        }
        return S(parent[key], true);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool B(JSONObject parent, string field, bool defValue = false) {
        if (parent.HasField(field)) {
            return B(parent[field]);
        }
        return defValue;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool B(JSONObject json) {
        if (json.IsNumber) {
            return json.i != 0L;
        } else if (json.IsString) {
            return int.Parse(json.str) != 0;
        } else if (json.IsBool) {
            return json.b;
        }
        return false;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static JSONObject FromString(string str) {
        return new JSONObject(str.Replace(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(10834), JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(602)), -2, false, false);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static JSONObject FromString(JSONObject node) {
        return new JSONObject(S(node).Replace(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(10834), JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(602)), -2, false, false);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static JSONObject FromTextResource(string path) {
        // Resources.Load returns null when no TextAsset exists at the path, so reading .text then
        // throws NullReferenceException.
        return new JSONObject(UnityEngine.Resources.Load<UnityEngine.TextAsset>(path).text, -2, false, false);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static int[] FromStringToIntArray(JSONObject node) {
        JSONObject str = FromString(node);
        int[] values = new int[str.Count];
        int index = 0;
        foreach (JSONObject item in str.list) {
            values[index++] = I(item);
        }
        return values;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string[] FromStringToStringArray(JSONObject node) {
        JSONObject str = FromString(node);
        string[] values = new string[str.Count];
        int index = 0;
        foreach (JSONObject item in str.list) {
            values[index++] = S(item);
        }
        return values;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static int[] IntArray(JSONObject node) {
        // The array is sized from Count but filled from list, so the two must agree for the node.
        int[] values = new int[node.Count];
        int index = 0;
        foreach (JSONObject item in node.list) {
            values[index++] = I(item);
        }
        return values;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string[] StringArray(JSONObject node) {
        string[] values = new string[node.Count];
        int index = 0;
        foreach (JSONObject item in node.list) {
            values[index++] = S(item);
        }
        return values;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static JSONObject[] ObjectArray(JSONObject node) {
        // Copies references only; changing an element changes the same JSONObject held by node.
        JSONObject[] values = new JSONObject[node.Count];
        int index = 0;
        foreach (JSONObject item in node.list) {
            values[index++] = item;
        }
        return values;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static JSONObject FromBase64String(string encodedString) {
        byte[] data = System.Convert.FromBase64String(encodedString);
        string decodedString = System.Text.Encoding.UTF8.GetString(data);
        return new JSONObject(decodedString, -2, false, false);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static string Escape(string str) {
        System.Text.StringBuilder escape = new System.Text.StringBuilder();
        char[] BUILDER = str.ToCharArray();
        int i = 0;
        while (i < BUILDER.Length) {
            char c = BUILDER[i];
            switch (c) {
                // The seven characters matched here are replaced by fixed sequences; all other
                // characters fall through to the default branch.
                case '\b':
                    escape.Append(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(10850));
                    break;
                case '\t':
                    escape.Append(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(10882));
                    break;
                case '\n':
                    escape.Append(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(10866));
                    break;
                case '\f':
                    escape.Append(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(10858));
                    break;
                case '\r':
                    escape.Append(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(10874));
                    break;
                case '"':
                    escape.Append(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(10834));
                    break;
                case '\\':
                    escape.Append(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(10842));
                    break;
                default:
                    // Control characters below 32 and every character above 0x7F, such as é with
                    // code 233, are written through a format string with their numeric code;
                    // printable ASCII is copied unchanged.
                    if (c < 32 || c > '\u007F') {
                        escape.AppendFormat(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(248128), (int)c);
                    } else {
                        escape.Append(c);
                    }
                    break;
            }
            i++;
        }
        return escape.ToString();
    }
}
