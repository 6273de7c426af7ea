/// <summary>
/// Exposes GlobalVariables.photonConfigCode as the Photon game version constant.
/// </summary>
public static class ServerInfo
{
	public const string photonGameVersion = GlobalVariables.photonConfigCode;
}
