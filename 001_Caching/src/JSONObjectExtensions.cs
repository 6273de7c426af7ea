/// <summary>
/// JSONHelper's string readers as extension methods on JSONObject.
/// </summary>
public static class JSONObjectExtensions
{
	public static string S(this JSONObject json)
	{
		return JSONHelper.S(json);
	}

	public static string S(this JSONObject parent, string key)
	{
		return JSONHelper.S(parent, key);
	}
}
