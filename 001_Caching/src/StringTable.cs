/// <summary>
/// Hidden strings by id: the game's hidden-string pool under another name.
/// </summary>
public static class StringTable
{
	public static string Get(int id)
	{
		return JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(id);
	}
}
