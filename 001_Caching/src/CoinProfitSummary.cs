/// <summary>
/// Holds a coin count before and after, read from the "coinInitial" and "coinFinal" JSON keys.
/// </summary>
public class CoinProfitSummary : ProfitSummary {
    public int coinInitial;
    public int coinFinal;

    public CoinProfitSummary() {
    }

    public override void ReadJson(SimpleJSON.JSONNode json) {
        this.coinInitial = json["coinInitial"].AsInt;
        this.coinFinal = json["coinFinal"].AsInt;
    }
}
