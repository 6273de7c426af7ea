/// <summary>
/// Holds a localized image key and a localized text, each read by MultiLanguageString.FromJson
/// under its own key.
/// </summary>
public class ImageProfitSummary : ProfitSummary {
    public MultiLanguageString imageKey;
    public MultiLanguageString text;

    public ImageProfitSummary() {
    }

    public override void ReadJson(SimpleJSON.JSONNode json) {
        imageKey = MultiLanguageString.FromJson(json, "imageKey");
        text = MultiLanguageString.FromJson(json, "text");
    }
}
