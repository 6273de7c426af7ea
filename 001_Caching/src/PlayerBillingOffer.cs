/*
 * Purchase offer model read from server JSON, with a banner file profile and a countdown measured
 * from the time of the read. The banner's name and up-to-date flag are derived locally.
 */
using SimpleJSON;

public class PlayerBillingOffer : Model
{
    public int id;
    public string productName;
    public int offerId;
    public FileProfile banner;
    public MultiLanguageString title;
    public MultiLanguageString description;

	private float remainingTime;
	private long remainingTimeLastUpdate;

    public static PlayerBillingOffer CreateFromJson(JSONNode json)
    {
		if(json == null)
		{
			return null;
		}

        PlayerBillingOffer result = new PlayerBillingOffer();
        result.ReadJson(json);
        return result;
    }

    public override void ReadJson(JSONNode json)
    {
		remainingTimeLastUpdate = GlobalVariables.GetCurrentTime();
        id = json["id"].AsInt;
        productName = (string)json["product"];
        title = MultiLanguageString.FromJson(json, "title");
        string prefix = "banner";
        banner = new FileProfile();
        // Banner fields come from flat dotted keys on the offer object itself, not a nested node.
        banner.url = NullIfNecessary((string) json[prefix + ".url"]);
        banner.md5 = NullIfNecessary((string) json[prefix + ".md5"]);
        banner.fileSize = json[prefix + ".file_size"].AsInt;
        description = MultiLanguageString.FromJson(json, "description");
        offerId = json["offer_id"].AsInt;
        // Needs offerId read first; offer 42 maps to offer-42.png, and the availability check
        // below uses the completed profile.
        banner.filename = GetFilename(offerId);
        banner.available = FileDownloader.IsFileUpToDate(banner);
        remainingTime = json["remaining_time"].AsFloat;
    }

	public float GetRemainingTime()
	{
		// Counts down from the read time and goes below zero once expired.
		return remainingTime - (GlobalVariables.GetCurrentTime() - remainingTimeLastUpdate);
	}

    private static string NullIfNecessary(object input)
    {
        // Null, empty and "-" all mean no value.
        if(input == null || ((string)input).Length == 0 || ((string)input).Equals("-"))
        {
            return null;
        }
        return (string)input;
    }

    public static string GetFilename(int offerId)
    {
        return string.Format("offer-{0}.png", offerId);
    }
}
