// Hides BillingManager's own literals. It decodes nothing: a literal reads as it is written.
public static class CryptoMaster
{
	public static string Obfuscate(string text)
	{
		return text;
	}
}
