/*
 * Maps a score percentage to a rank string, testing thresholds from highest to lowest.
 */
using UnityEngine;

public class Rank
{

	public const string sss = "SSS";
	public const string ss = "SS";
	public const string s = "S";
	public const string a = "A";
	public const string b = "B";
	public const string c = "C";
	public const string d = "D";
	public const string f = "F";

	public static string GetRankFromPercentage(float percentage)
	{
		// Only exactly 100 gives the top rank. For example, 94.9 fails the 95 test and returns the
		// 90 branch, and anything below 40, negatives included, falls through to the last return.
		if (percentage == 100)
			return GlobalVariables.RANK_SSS;
		else if (percentage >= 95)
			return GlobalVariables.RANK_SS;
		else if (percentage >= 90)
			return GlobalVariables.RANK_S;
		else if (percentage >= 80)
			return GlobalVariables.RANK_A;
		else if (percentage >= 65)
			return GlobalVariables.RANK_B;
		else if (percentage >= 50)
			return GlobalVariables.RANK_C;
		else if (percentage >= 40)
			return GlobalVariables.RANK_D;

		return GlobalVariables.RANK_F;
	}
}
