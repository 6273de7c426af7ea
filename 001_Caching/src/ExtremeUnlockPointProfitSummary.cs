/// <summary>
/// Holds a song's extreme unlock points before and after, the points that song requires, and its
/// id, each read as an integer from JSON.
/// </summary>
public class ExtremeUnlockPointProfitSummary : ProfitSummary {
    public int extremeUnlockPointInitial;
    public int extremeUnlockPointFinal;
    public int requiredExtremeUnlockPoint;
    public int songId;

    public ExtremeUnlockPointProfitSummary() {
    }

    public override void ReadJson(SimpleJSON.JSONNode json) {
        extremeUnlockPointInitial = json["extremeUnlockPointInitial"].AsInt;
        extremeUnlockPointFinal = json["extremeUnlockPointFinal"].AsInt;
        requiredExtremeUnlockPoint = json["requiredExtremeUnlockPoint"].AsInt;
        songId = json["songId"].AsInt;
    }
}
