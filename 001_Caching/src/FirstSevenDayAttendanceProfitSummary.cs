/// <summary>
/// Holds a seven-day attendance change as old and new sequence strings, seven paired reward types
/// and parameters, a reward song id and a localized rule text.
/// </summary>
public class FirstSevenDayAttendanceProfitSummary : ProfitSummary {
    public string oldSequence;
    public string newSequence;
    public string[] rewardTypes;
    public int[] rewardParams;
    public int rewardSongId;
    public MultiLanguageString rule;

    public FirstSevenDayAttendanceProfitSummary() {
    }

    public override void ReadJson(SimpleJSON.JSONNode json) {
        // Only oldSequence falls back to an empty string when the cast yields null; newSequence
        // keeps whatever the cast returns.
        oldSequence = (string)json["oldSequence"] ?? string.Empty;
        newSequence = (string)json["newSequence"];
        rewardTypes = new string[7];
        rewardParams = new int[7];
        // Index i reads numbered keys, so i = 3 fills rewardTypes[3] from "rewardType3" and
        // rewardParams[3] from "rewardParam3".
        for(int i = 0; i < 7; ++i) {
            rewardTypes[i] = (string)json["rewardType" + i];
            rewardParams[i] = json["rewardParam" + i].AsInt;
        }
        rewardSongId = json["rewardSongId"].AsInt;
        rule = MultiLanguageString.FromJson(json, "rule");
    }
}
