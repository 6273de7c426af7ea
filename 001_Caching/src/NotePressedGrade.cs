/// <summary>
/// Grade of a pressed note. Effect tables are indexed by (int)grade in this order, and
/// Undetermined (no grade yet) sorts after Miss.
/// </summary>
public enum NotePressedGrade
{
	Perfect,
	Great,
	Good,
	Miss,
	Undetermined
}
