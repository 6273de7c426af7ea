/// <summary>
/// The build's environment; it chooses the analytics keys (FlurryManager).
/// </summary>
public class Config
{
	public enum Environment
	{
		Production,
		Development
	}

	public static Environment environment = Environment.Production;
}
