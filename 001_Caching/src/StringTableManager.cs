// Profit summary currency names, as ResultSceneProfitSummaryBarCurrencyView compares them.
public class StringTableManager
{
	public const string gp_coin = "coin";
	public const string gp_diamond = "diamond";
	public const string gp_songToken = "songToken";
	public const string gp_friendPoint = "battlePoint";
	public const string gp_event = "collectible";
}
