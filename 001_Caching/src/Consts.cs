// API path of the menu scene's heartbeat.
public class Consts
{
	public const string HEARTBEAT_API_PATH = "service/heartbeat";
}
