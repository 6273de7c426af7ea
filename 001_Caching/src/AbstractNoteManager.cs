/*
 * Contract for note managers: subclasses advance notes from an audio time, react to press, miss,
 * arrival and long-note tail events, and supply a waypoint note pool.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AbstractNoteManager : MonoBehaviour {
	public Sprite[] tapNoteMultipleSprites;
	public float noteTravellingTime;

	public abstract void UpdateNotes(double audioTime);
	public abstract void OnNotePressed(GameSceneNote note, NotePressedGrade grade, bool shouldDestroy);
	public abstract void OnNoteMissed(GameSceneNote note);
	public abstract void OnNoteArrived(GameSceneNote note);
	public abstract void OnLongNoteTailArrived(GameSceneLongNote note);
	/// <summary>
	/// By default no note is found for any channel until a subclass overrides this.
	/// </summary>
	public virtual GameSceneNote GetNearestNote(int channel) { return null; }

	public abstract List<GameSceneWaypointNote> GetWaypointNotePool();
}
