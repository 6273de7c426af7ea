/// <summary>
/// Holds a single item id read from the "itemId" JSON key.
/// </summary>
public class ItemProfitSummary : ProfitSummary {
    public int itemId;

    public ItemProfitSummary() {
    }

    public override void ReadJson(SimpleJSON.JSONNode json) {
        itemId = json["itemId"].AsInt;
    }
}
