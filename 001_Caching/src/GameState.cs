/// <summary>
/// State of a game scene's play. NotStarted comes first so it is the default value.
/// </summary>
public enum GameState
{
	NotStarted,
	CountDown,
	Playing,
	Paused,
	Finished
}
