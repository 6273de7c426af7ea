// Stand-in for NGUI: Localization. No language's table is loaded here: Get returns the key itself, and
// language holds what the game sets (the game only calls Get and language).
public static class Localization
{
    public static string language { get; set; }

    public static string Get(string key)
    {
        return key;
    }
}
