/// <summary>
/// Holds one arena week read from a SimpleJSON node: prize item ids, ticket and extension costs,
/// three reward tiers and a banner image profile. CreateFromJson makes an instance and fills it
/// through ReadJson. ReadJson reads each field by key, turns integer flags into booleans, and
/// finishes the banner FileProfile using a filename from GetFilename and an availability check from
/// FileDownloader.
/// </summary>
public class ArenaWeek : Model
{
    public int id;
    public bool hasMatch;
    public MultiLanguageString name;
    public MultiLanguageString description;
    public int prizeSongId;
    public int prizeAvatarItemId;
    public int prizeHeadgearItemId;
    public int prizeCardItemId;
    public int ticketPrice;
    public FileProfile bannerArt;
    public int[] rewardWins;
    public string[] rewardTypes;
    public int[] rewardIds;
    public bool allowExtend;
    public int extendCost;
    public int extendLife;

    /// <summary>
    /// Returns null for a null node instead of an empty week, so callers must check the result.
    /// </summary>
    public static ArenaWeek CreateFromJson(SimpleJSON.JSONNode json)
    {
        if (json == null)
        {
            return null;
        }
        ArenaWeek week = new ArenaWeek();
        week.ReadJson(json);
        return week;
    }

    public override void ReadJson(SimpleJSON.JSONNode json)
    {
        id = json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(25234)].AsInt;
        // Flags arrive as integers, and any nonzero value reads as true, not only 1.
        hasMatch = json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(266796)].AsInt != 0;
        name = MultiLanguageString.FromJson(json, JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(67454));
        description = MultiLanguageString.FromJson(json, JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(157382));
        prizeSongId = json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(266818)].AsInt;
        prizeAvatarItemId = json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(266848)].AsInt;
        prizeHeadgearItemId = json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(266892)].AsInt;
        prizeCardItemId = json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(266940)].AsInt;
        allowExtend = json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(266980)].AsInt != 0;
        extendCost = json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267008)].AsInt;
        extendLife = json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267034)].AsInt;

        // The three reward arrays are rebuilt on every read and always have exactly three slots.
        // For tier i, the index is appended to each base key, so tiers 0, 1 and 2 each read their
        // own keys.
        rewardWins = new int[3];
        rewardTypes = new string[3];
        rewardIds = new int[3];
        for (int i = 0; i < 3; i++)
        {
            rewardWins[i] = json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267060) + i].AsInt;
            rewardTypes[i] = (string)json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267088) + i];
            rewardIds[i] = json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267118) + i].AsInt;
        }

        ticketPrice = json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267144)].AsInt;

        // A fresh profile is made on each read. Its filename depends on id, so id must be read
        // first, and IsFileUpToDate runs last so that url, md5, size and filename are already set.
        bannerArt = new FileProfile();
        bannerArt.url = NullIfNecessary((string)json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267172)]);
        bannerArt.md5 = NullIfNecessary((string)json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267196)]);
        bannerArt.fileSize = json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267220)].AsInt;
        bannerArt.filename = GetFilename(id);
        bannerArt.available = FileDownloader.IsFileUpToDate(bannerArt);
    }

    /// <summary>
    /// Maps null, an empty string or one fixed sentinel string to null, and returns any other
    /// string unchanged.
    /// </summary>
    private static string NullIfNecessary(object input)
    {
        if (input == null)
        {
            return null;
        }
        if (((string)input).Length == 0)
        {
            return null;
        }
        if (((string)input).Equals(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(10790)))
        {
            return null;
        }
        return (string)input;
    }

    public static string GetFilename(int weekId)
    {
        return string.Format(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267256), weekId);
    }
}
