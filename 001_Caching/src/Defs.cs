using JLSGUbWRWlHBPFk832;

public static class Defs
{
	// PlayerPrefs int: 1 (the default) pauses the game when a frame lags. GameSceneNoteManager
	// reads the same key.
	public static readonly string PauseOnLag = sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(241766);
}
