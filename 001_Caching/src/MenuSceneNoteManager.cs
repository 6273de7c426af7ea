/*
 * Menu-scene note manager that meets the note manager contract with no-op handlers. Each frame,
 * Update passes the global time multiplied by 1000 (1.5 becomes 1500) to UpdateNotes, which does
 * nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security;

public class MenuSceneNoteManager : AbstractNoteManager {
	public Sprite[] tapNoteLongSprites;
	public Sprite[] tapNoteLongFlashSprites;
	public Sprite[] tapNoteLongActiveSprites;
	public Sprite[] diagonalTapNoteLongSprites;
	public Sprite[] diagonalTapNoteLongFlashSprites;
	public Sprite[] diagonalTapNoteLongActiveSprites;

	void Update() {
		UpdateNotes(GlobalVariables.CurrentTime * 1000);
	}

	override public void UpdateNotes(double audioTime) {
	}

	public override void OnLongNoteTailArrived(GameSceneLongNote note) {
	}

	public override void OnNotePressed (GameSceneNote note, NotePressedGrade grade, bool shouldDestroy) {
	}

	public override void OnNoteMissed(GameSceneNote note) {
	}
	
	public override void OnNoteArrived(GameSceneNote note) {
	}
	
	/// <summary>
	/// Returns null, not an empty list, so callers must check for null before iterating.
	/// </summary>
	public override List<GameSceneWaypointNote> GetWaypointNotePool () {
		return null;
	}
}
