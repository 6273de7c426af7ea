/// <summary>
/// Holds a mission's localized description, its progress before and after, and its target.
/// GetDescription turns the description into display text.
/// </summary>
public class MissionProfitSummary : ProfitSummary {
    public MultiLanguageString description;
    public int progressInitial;
    public int progressFinal;
    public int target;

    public MissionProfitSummary() {
    }

    public override void ReadJson(SimpleJSON.JSONNode json) {
        description = MultiLanguageString.FromJson(json, "description");
        progressInitial = json["progressInitial"].AsInt;
        progressFinal = json["progressFinal"].AsInt;
        target = json["target"].AsInt;
    }

    public string GetDescription(bool multiline) {
        // The "[target]" token becomes a newline when multiline is true and is removed otherwise;
        // "Clear[target]songs" gives "Clear\nsongs" or "Clearsongs".
        return description.ToString().Replace("[target]", multiline ? "\n" : string.Empty);
    }
}
