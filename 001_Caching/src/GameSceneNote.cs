/*
 * Base behaviour for a note in a game scene: it holds spawn, target and missing positions plus
 * timing, tracks whether the note is running, and reports presses, arrivals and misses back to its
 * note manager. Subclasses override StartNote, OnNoteTouched, UpdateNote and CleanUp. StopNote
 * clears the running flag and then runs CleanUp. Grades are derived from either a distance or a
 * time difference.
 */
using UnityEngine;
using System.Runtime.CompilerServices; //for MethodImpl


public abstract class GameSceneNote : MonoBehaviour
{

	/// <summary>
	/// Must be assigned before any Fire method runs, since each one calls it directly.
	/// </summary>
	public AbstractNoteManager noteManager;

	public float timeToReachTarget;
	public Vector3 spawnPosition;
	public Vector3 targetPosition;
	public Vector3 missingPosition;
	[HideInInspector]
	public float spawnTime;
    [HideInInspector]
    public int channel;
	/// <summary>
	/// Set by StartNote and cleared by StopNote.
	/// </summary>
	protected bool noteStarted = false;
	


	//Unique implementation needed
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void StartNote()
	{
		noteStarted = true;
	}

	//General implementation done
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void StopNote()
	{
		noteStarted = false;
		// Runs after the flag is cleared, so overrides see the note as already stopped.
		CleanUp();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void OnNoteTouched(TouchPhase phrase, Vector3 position)
	{

	}



	[MethodImpl(MethodImplOptions.NoInlining)]
	protected void FireOnNotePressedEvent(NotePressedGrade grade)
	{
		// This overload always asks the manager to destroy the note.
		noteManager.OnNotePressed(this, grade, true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	protected void FireOnNotePressedEvent(NotePressedGrade grade, bool destroyNote)
	{
		noteManager.OnNotePressed(this, grade, destroyNote);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	protected virtual void FireOnNoteReachDestination()
	{
		noteManager.OnNoteArrived(this);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	protected virtual void FireOnNoteMissedEvent()
	{
		noteManager.OnNoteMissed(this);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	protected virtual void CleanUp()
	{

	}



	[MethodImpl(MethodImplOptions.NoInlining)]
	protected NotePressedGrade DistanceToGrade(float distance)
	{
		// Each threshold halves the one before: 0.3 grades Perfect, 0.8 Great, 1.5 Good and 2.5
		// Miss. A negative distance also grades Perfect.
		if (distance <= 2)
			if (distance <= 1)
				if (distance <= 0.5f)
					return NotePressedGrade.Perfect;
				else
					return NotePressedGrade.Great;
			else
				return NotePressedGrade.Good;
		else
			return NotePressedGrade.Miss;
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static NotePressedGrade EvaluatedGradeByTimeDifference(float diff)
    {
        // Same nesting with bounds of 0.06, 0.12 and 0.24, so 0.1 grades Great. A negative diff
        // grades Perfect.
        if (diff <= 0.24f)
            if (diff <= 0.12f)
                if (diff <= 0.06f)
                    return NotePressedGrade.Perfect;
                else
                    return NotePressedGrade.Great;
            else
                return NotePressedGrade.Good;
        else
            return NotePressedGrade.Miss;
    }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual Vector3 GetPosition()
	{
		return transform.localPosition;
	}

	//General implementation done
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void UpdateNote(double audioTime)
	{
		// The audio time is dropped here, so a subclass that needs it must override this overload.
		UpdateNote();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	protected virtual void UpdateNote()
	{
		
	}

}
