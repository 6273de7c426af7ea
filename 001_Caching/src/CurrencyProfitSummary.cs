/// <summary>
/// Holds a named currency and its amounts before and after; ReadJson reads the name as a string and
/// both amounts as integers.
/// </summary>
public class CurrencyProfitSummary : ProfitSummary {
    public string currency;
    public int initial;
    public int final;

    public CurrencyProfitSummary() {
    }

    public override void ReadJson(SimpleJSON.JSONNode json) {
        currency = (string)json["currency"];
        initial = json["initial"].AsInt;
        final = json["final"].AsInt;
    }
}
