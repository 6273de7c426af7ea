/// <summary>
/// Texts by numeric id, from the same hidden-string pool as the rest of the game.
/// </summary>
public class LocalizationManager
{
	public static LocalizationManager instance = new LocalizationManager();

	public string GetText(int id)
	{
		return JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(id);
	}
}
