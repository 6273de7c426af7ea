/// <summary>
/// GlobalVariables.MemoryProfile values under the names used outside GlobalVariables, so they
/// compare with GlobalVariables.GetMemoryProfile().
/// </summary>
public static class MemoryProfile
{
	public const GlobalVariables.MemoryProfile Low = GlobalVariables.MemoryProfile.Low;
	public const GlobalVariables.MemoryProfile LOW = GlobalVariables.MemoryProfile.Low;
}
