/// <summary>
/// Compared with the state of each pooled note class (GameSceneTapNote.State and the others), whose
/// enums all start with Idle = 0. A constant zero converts to any enum type, so InActive reads as
/// that class's Idle: the note is free in the pool.
/// </summary>
public static class NotePressedState
{
	public const int InActive = 0;
}
