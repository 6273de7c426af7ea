/*
 * Parses a collection event from a SimpleJSON node into prize ids, localized prompts, gacha
 * settings, a list of coin multipliers, two downloadable image profiles, a countdown, an optional
 * boost offer and optional direct links. ReadJson fills everything in one pass, and several groups
 * are stored as JSON text inside a field, which it parses a second time. The countdown is kept as
 * the read value plus the local time of the read. GetRemainingTime and GetSelectedMultiplier both
 * depend on ReadJson having run first.
 */
using System.Collections.Generic;

public class CollectionEvent : Model
{
    public int id;
    public MultiLanguageString name;
    public string rewardDisplayData;
    public int prizeSongId;
    public int prizeAvatarItemId;
    public int prizeHeadgearItemId;
    public int prizeCardItemId;
    public MultiLanguageString collectionToggleOnPrompt;
    public MultiLanguageString collectionToggleOffPrompt;
    public bool hasGacha;
    public int gachaCost;
    public bool allowGachaWithCoin;
    public int gachaCostCoin;
    public MultiLanguageString gachaName;
    public MultiLanguageString gachaPrompt;
    public MultiLanguageString collectorRewardCaption;
    public List<CollectionEvent.Multiplier> collectionMultipliers;
    public MultiLanguageString collectibleName;
    public FileProfile collectibleImageProfile;
    public FileProfile collectibleIconProfile;
    public bool hasCollectionBoost;
    public string collectionBoostOfferProductName;
    public MultiLanguageString collectionBoostOfferTitle;
    public MultiLanguageString collectionBoostOfferDescription;
    public MultiLanguageString unlockText;
    public bool directEnabled;
    public MultiLanguageString directIcon;
    public MultiLanguageString directCaption;
    public MultiLanguageString directUrlIos;
    public MultiLanguageString directUrlAndroid;
    /// <summary>
    /// remainingTime is the value read from JSON, and remainingTimeLastUpdate is the
    /// GlobalVariables time at that read. Together they let GetRemainingTime count down without
    /// reading the JSON again.
    /// </summary>
    private float remainingTime;
    private long remainingTimeLastUpdate;

    /// <summary>
    /// Both filename properties read through the profiles, which stay null until ReadJson has run.
    /// </summary>
    public string CollectibleImageFilename
    {
        get { return collectibleImageProfile.filename; }
    }

    public string CollectibleIconFilename
    {
        get { return collectibleIconProfile.filename; }
    }

    public override void ReadJson(SimpleJSON.JSONNode json)
    {
        id = json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(25234)].AsInt;
        name = MultiLanguageString.FromJson(json, JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(67454));
        rewardDisplayData = (string)json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267308)];
        prizeSongId = json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(266818)].AsInt;
        prizeAvatarItemId = json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(266848)].AsInt;
        prizeHeadgearItemId = json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(266892)].AsInt;
        prizeCardItemId = json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(266940)].AsInt;

        // The toggle prompts are a JSON document stored as a string, so it is parsed again and
        // both prompts are read from the result. When the lookup is null, the prompts keep their
        // previous values.
        if (json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267350)] != null)
        {
            SimpleJSON.JSONNode togglePrompts = SimpleJSON.JSONNode.Parse((string)json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267350)]);
            collectionToggleOnPrompt = MultiLanguageString.FromJson(togglePrompts, JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267414));
            collectionToggleOffPrompt = MultiLanguageString.FromJson(togglePrompts, JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267422));
        }

        hasGacha = json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267432)].AsInt != 0;
        gachaCost = json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267454)].AsInt;
        allowGachaWithCoin = json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267478)].AsInt != 0;
        gachaCostCoin = json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267524)].AsInt;
        gachaName = MultiLanguageString.FromJson(json, JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267558));
        gachaPrompt = MultiLanguageString.FromJson(json, JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267582));
        collectorRewardCaption = MultiLanguageString.FromJson(json, JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267610));

        // The list is rebuilt from entries split on '|', where each entry is a name and an integer
        // coin cost split on ','. For example, "x,5|y,10" gives (x, 5) and (y, 10). A missing
        // field falls back to a built-in default string. An entry without a comma throws
        // IndexOutOfRangeException, and a non-integer cost throws FormatException, which ends the
        // whole read.
        collectionMultipliers = new List<CollectionEvent.Multiplier>();
        string multiplierData = (string)json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267662)];
        if (multiplierData == null)
        {
            multiplierData = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267710);
        }
        string[] entries = multiplierData.Split(new char[] { '|' });
        for (int i = 0; i < entries.Length; i++)
        {
            string[] parts = entries[i].Split(new char[] { ',' });
            string multiplierName = parts[0];
            int costCoin = int.Parse(parts[1]);
            collectionMultipliers.Add(new CollectionEvent.Multiplier(multiplierName, costCoin));
        }

        collectibleName = MultiLanguageString.FromJson(json, JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267726));

        // The image and icon profiles use the same suffix keys under different prefixes. Each gets
        // a filename formatted from id, and each is checked with IsFileUpToDate only after its
        // other fields are set.
        string imagePrefix = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267762);
        FileProfile imageProfile = new FileProfile();
        imageProfile.url = NullIfNecessary((string)json[imagePrefix + JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267800)]);
        imageProfile.md5 = NullIfNecessary((string)json[imagePrefix + JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267812)]);
        imageProfile.fileSize = json[imagePrefix + JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267824)].AsInt;
        imageProfile.filename = string.Format(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267848), id);
        imageProfile.available = FileDownloader.IsFileUpToDate(imageProfile);
        collectibleImageProfile = imageProfile;

        string iconPrefix = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267926);
        FileProfile iconProfile = new FileProfile();
        iconProfile.url = NullIfNecessary((string)json[iconPrefix + JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267800)]);
        iconProfile.md5 = NullIfNecessary((string)json[iconPrefix + JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267812)]);
        iconProfile.fileSize = json[iconPrefix + JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267824)].AsInt;
        iconProfile.filename = string.Format(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267962), id);
        iconProfile.available = FileDownloader.IsFileUpToDate(iconProfile);
        collectibleIconProfile = iconProfile;

        // The countdown is stamped with the current time here, so GetRemainingTime can subtract
        // the time elapsed since this read.
        remainingTime = json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(268038)].AsFloat;
        remainingTimeLastUpdate = GlobalVariables.GetCurrentTime();

        hasCollectionBoost = json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(268070)].AsInt != 0;
        // The product name and offer text are read only when the flag is nonzero. The offer text
        // is nested JSON; when parsing gives null, the raw field is logged and the title and
        // description stay unset.
        if (hasCollectionBoost)
        {
            collectionBoostOfferProductName = (string)json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(268114)];
            SimpleJSON.JSONNode boostOffer = SimpleJSON.JSONNode.Parse((string)json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(268188)]);
            if (boostOffer != null)
            {
                collectionBoostOfferTitle = MultiLanguageString.FromJson(boostOffer, JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(157090));
                collectionBoostOfferDescription = MultiLanguageString.FromJson(boostOffer, JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(157382));
            }
            else
            {
                UnityEngine.Debug.Log(json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(268188)]);
            }
        }

        directEnabled = json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(268248)].AsInt != 0;
        // Returning here leaves the four direct fields untouched when the flag is zero. Any field
        // read after this point is therefore read only for direct-enabled events.
        if (!directEnabled)
        {
            return;
        }
        SimpleJSON.JSONNode direct = SimpleJSON.JSONNode.Parse((string)json[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(268280)]);
        directIcon = MultiLanguageString.FromJson(direct, JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(268314));
        directCaption = MultiLanguageString.FromJson(direct, JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(157364));
        directUrlIos = MultiLanguageString.FromJson(direct, JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(268326));
        directUrlAndroid = MultiLanguageString.FromJson(direct, JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(268344));
    }

    /// <summary>
    /// Subtracts the time elapsed since ReadJson from the stored value. For example, a value of 100
    /// read at time 1000 and queried at time 1030 returns 70. The result is not floored, so it goes
    /// negative once the time has passed.
    /// </summary>
    public float GetRemainingTime()
    {
        return remainingTime - (GlobalVariables.GetCurrentTime() - remainingTimeLastUpdate);
    }

    /// <summary>
    /// Unlike ArenaWeek.CreateFromJson, this passes the node straight to ReadJson and always
    /// returns a new instance.
    /// </summary>
    public static CollectionEvent CreateFromJson(SimpleJSON.JSONNode node)
    {
        CollectionEvent collectionEvent = new CollectionEvent();
        collectionEvent.ReadJson(node);
        return collectionEvent;
    }

    /// <summary>
    /// Uses the same rule as ArenaWeek: null, empty or the fixed sentinel string become null.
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

    /// <summary>
    /// Clamps the stored global index into the list range. With three multipliers, an index of 7
    /// selects the last one and a negative index selects the first. After a completed ReadJson the
    /// list has at least one entry, because Split always returns at least one element.
    /// </summary>
    public CollectionEvent.Multiplier GetSelectedMultiplier()
    {
        int index = UnityEngine.Mathf.Clamp(GlobalVariables.GetCollectionMultiplierIndex(), 0, collectionMultipliers.Count - 1);
        return collectionMultipliers[index];
    }

    /// <summary>
    /// A named coin cost, parsed from one name,cost entry of the multiplier field.
    /// </summary>
    public struct Multiplier
    {
        public string name;
        public int costCoin;

        public Multiplier(string name, int costCoin)
        {
            this.name = name;
            this.costCoin = costCoin;
        }
    }
}
