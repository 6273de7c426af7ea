/// <summary>
/// Google Play Games achievement ids. The ids are placeholders: no Play Games project is set up.
/// </summary>
public static class GPGSIds
{
	/// <summary>
	/// Each id equals its constant's name; the set covers clear percentage by difficulty, max
	/// combo, multiplayer victory and no-miss play.
	/// </summary>
	public const string achievement_normal_over_40_percent_cleared_easy = "achievement_normal_over_40_percent_cleared_easy";
	public const string achievement_normal_over_40_percent_cleared_hard = "achievement_normal_over_40_percent_cleared_hard";
	public const string achievement_normal_over_40_percent_cleared_legend = "achievement_normal_over_40_percent_cleared_legend";
	/// <summary>
	/// Combo thresholds of 100, 200 and 500.
	/// </summary>
	public const string achievement_normal_max_combo_100 = "achievement_normal_max_combo_100";
	public const string achievement_normal_max_combo_200 = "achievement_normal_max_combo_200";
	public const string achievement_normal_max_combo_500 = "achievement_normal_max_combo_500";
	/// <summary>
	/// Single ids for a multiplayer win and for a play with no misses.
	/// </summary>
	public const string achievement_normal_multiplayer_victory = "achievement_normal_multiplayer_victory";
	public const string achievement_normal_no_miss = "achievement_normal_no_miss";
	/// <summary>
	/// Higher clear thresholds, which exist for easy only: over 90 percent and a full 100 percent.
	/// </summary>
	public const string achievement_normal_over_90_percent_cleared_easy = "achievement_normal_over_90_percent_cleared_easy";
	public const string achievement_normal_100_percent_cleared_easy = "achievement_normal_100_percent_cleared_easy";
}
