// Stand-in for NGUI: Localization. A key->text table per language; Get returns the current
// language's text, or the key itself when there is none. Tables are given by the start program
// or tests through Load (a stand-in member; the game only calls Get and language).
using System.Collections.Generic;

public static class Localization
{
    private static readonly Dictionary<string, Dictionary<string, string>> tables = new Dictionary<string, Dictionary<string, string>>();

    // Unset, it is the first language loaded.
    public static string language { get; set; }

    public static void Load(string language, Dictionary<string, string> texts)
    {
        tables[language] = new Dictionary<string, string>(texts);
        if (Localization.language == null) Localization.language = language;
    }

    public static string Get(string key)
    {
        Dictionary<string, string> table;
        string text;
        if (key != null && language != null && tables.TryGetValue(language, out table) && table.TryGetValue(key, out text)) return text;
        return key;
    }
}
