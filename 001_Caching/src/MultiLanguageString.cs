/*
 * Holds one string per language slot, nine in all, loaded from a JSON object and picked at read
 * time by the current global language. Each slot is first filled from a per-language key built
 * from the field name, or from a shared fallback key. An optional formula entry, split into a text
 * id and arguments, can then overwrite the slots from GlobalVariables.texts. FromJson is the usual
 * entry point, and ToString and the implicit string conversion return the slot chosen by
 * GlobalVariables.language.
 */
using System.Collections.Generic;
using JLSGUbWRWlHBPFk832;
using SimpleJSON;

public class MultiLanguageString {
    /// <summary>
    /// Indexed by language slot, so the value of GlobalVariables.language used in ToString has to
    /// fall within 0 to 8.
    /// </summary>
    private string[] strings = new string[9];

#region Constructing
    public void ReadFieldsFromJson(JSONNode json, string fieldName) {
        // The cast requires json to be a JSONClass; the key list is built once and reused by every
        // TryGet call and by the formula check below.
        List<string> keys = ((JSONClass) json).GetKeys();

        strings[0] = TryGet(json, fieldName, sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270248), keys);
        strings[1] = TryGet(json, fieldName, sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270258), keys);
        strings[2] = TryGet(json, fieldName, sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270268), keys);
        strings[3] = TryGet(json, fieldName, sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270278), keys);
        strings[4] = TryGet(json, fieldName, sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270288), keys);
        strings[5] = TryGet(json, fieldName, sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270298), keys);
        strings[6] = TryGet(json, fieldName, sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270308), keys);
        strings[7] = TryGet(json, fieldName, sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270318), keys);
        strings[8] = TryGet(json, fieldName, sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270328), keys);

        // With no formula key, contents stays empty and the method returns, keeping only the
        // per-language values.
        string contents = string.Empty;
        if (keys.Contains(fieldName + sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270338))) {
            contents = (string) json[fieldName + sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270338)];
        }

        if (contents == string.Empty) {
            return;
        }

        // Element 0 is the text id and any further elements become format arguments; for example,
        // three parts give a format call with two arguments.
        string[] formulaStrings = contents.Split(new[] { sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(144032) }, System.StringSplitOptions.None);

        Text formula = null;
        GlobalVariables.texts.TryGetValue(formulaStrings[0], out formula);

        // An unknown text id leaves the per-language values as they are.
        if (formula == null) {
            return;
        }

        for (int i = 0; i < strings.Length; ++i) {
            // With no arguments, a slot is overwritten only when the text has a non-empty entry
            // for that language; with one to five arguments, the formatted result always
            // overwrites it; with more than five, every slot is left unchanged.
            if (formulaStrings.Length == 1) {
                if (formula.contents[i] != string.Empty) {
                    strings[i] = formula.contents[i];
                }
            } else if (formulaStrings.Length == 2) {
                strings[i] = string.Format(formula.contents[i], HandleAtSign(formulaStrings[1], i));
            } else if (formulaStrings.Length == 3) {
                strings[i] = string.Format(formula.contents[i], HandleAtSign(formulaStrings[1], i), HandleAtSign(formulaStrings[2], i));
            } else if (formulaStrings.Length == 4) {
                strings[i] = string.Format(formula.contents[i], HandleAtSign(formulaStrings[1], i), HandleAtSign(formulaStrings[2], i), HandleAtSign(formulaStrings[3], i));
            } else if (formulaStrings.Length == 5) {
                strings[i] = string.Format(formula.contents[i], HandleAtSign(formulaStrings[1], i), HandleAtSign(formulaStrings[2], i), HandleAtSign(formulaStrings[3], i), HandleAtSign(formulaStrings[4], i));
            } else if (formulaStrings.Length == 6) {
                strings[i] = string.Format(formula.contents[i], HandleAtSign(formulaStrings[1], i), HandleAtSign(formulaStrings[2], i), HandleAtSign(formulaStrings[3], i), HandleAtSign(formulaStrings[4], i), HandleAtSign(formulaStrings[5], i));
            }
        }
    }

    /// <summary>
    /// An argument starting with '@' names another text, and that text's entry for lang is
    /// returned, or the bare name when no such text exists; any other argument is returned
    /// unchanged.
    /// </summary>
    static private string HandleAtSign(object content, int lang) {
        if (((string) content)[0] == '@') {
            string key = ((string) content).Substring(1);
            Text t = null;
            GlobalVariables.texts.TryGetValue(key, out t);
            if (t != null) {
                return t.contents[lang];
            }
            return key;
        }
        return (string) content;
    }
#endregion

#region Other methods
    public override string ToString() {
        return strings[(int)GlobalVariables.language];
    }

    public static implicit operator string(MultiLanguageString s) {
        return s.ToString();
    }
#endregion

#region Static methods
    static public MultiLanguageString FromJson(JSONNode json, string fieldName) {
        MultiLanguageString rtn = new MultiLanguageString();
        rtn.ReadFieldsFromJson(json, fieldName);

        return rtn;
    }

    /// <summary>
    /// Tries the key made of fieldName, a fixed string and the language; if that key is missing, it
    /// reads a key made of fieldName and a fixed suffix without checking that this key exists.
    /// </summary>
    static private string TryGet(object json, object fieldName, object language, List<string> keys) {
        string key = (string) fieldName + sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(202588) + (string) language;
        if (keys.Contains(key)) {
            return (string) ((JSONNode) json)[key];
        }
        key = (string) fieldName + sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270350);
        return (string) ((JSONNode) json)[key];
    }
#endregion
}
