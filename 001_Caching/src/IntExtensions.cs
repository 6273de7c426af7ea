using System.Collections.Generic;

public static class IntExtensions
{
	/// <summary>
	/// 0, 1, ..., n - 1; nothing when n is 0 or less.
	/// </summary>
	public static IEnumerable<int> Range(this int n)
	{
		for (int i = 0; i < n; i++)
		{
			yield return i;
		}
	}
}
