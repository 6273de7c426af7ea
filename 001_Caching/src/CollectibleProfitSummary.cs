/// <summary>
/// Holds one event's collectible count before and after, read by ReadJson from three integer keys
/// in the given JSON node.
/// </summary>
public class CollectibleProfitSummary : ProfitSummary {
    public int eventId;
    public int countInitial;
    public int countFinal;

    public CollectibleProfitSummary() {
    }

    public override void ReadJson(SimpleJSON.JSONNode json) {
        eventId = json["eventId"].AsInt;
        countInitial = json["countInitial"].AsInt;
        countFinal = json["countFinal"].AsInt;
    }
}
