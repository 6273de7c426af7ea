/*
 * Keeps the running score for a chart. EvaluateMaxScore counts the gradable notes in a list of
 * NoteModel and sets the best possible score. AddScore adds one graded note: it updates the
 * per-grade counts, the combo and the score as a percentage of maxScore. Start calls Reset, which
 * zeroes maxScore, so EvaluateMaxScore must run after that for percentage to divide by a nonzero
 * value.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeginnerSceneScoreCounter : MonoBehaviour{
	public int totalNoteCount;
	public int gradedNoteCount;
	
	public float maxScore;
	public float percentage;

	public int perfectCount;
	public int greatCount;
	public int goodCount;
	public int missCount;
	public int combo;
	public int maxCombo;
	public float score;
	
	private void Start(){
		Reset();
	}
	public void EvaluateMaxScore(List<NoteModel> noteModels){
		maxScore = 0;
		int totalNoteCount = 0;
		foreach(var noteModel in noteModels){
			if(noteModel.type == NoteModel.Type.TapNote) {
				totalNoteCount++;
			} else if(noteModel.type == NoteModel.Type.LongNote) {
				// A long note is graded twice, so it adds two to the count.
				totalNoteCount += 2;
			} else if(noteModel.type == NoteModel.Type.WaypointNote) {
				WaypointNoteModel waypointNoteModel = (WaypointNoteModel) noteModel;
				// A group of waypoint notes is graded once, at the note marked last of the group.
				if (waypointNoteModel.isLastOfGroup) {
					totalNoteCount++;
				}
			}
		}
		// With a multiplier of 1, three tap notes and one long note give five graded notes, so
		// maxScore is 5 × 100 = 500.
		for(int i = 0; i < totalNoteCount; i++) {
			maxScore += GetComboMultiplier(i);
		}
		maxScore *= GetGradeBasicScore(NotePressedGrade.Perfect);
		this.totalNoteCount = totalNoteCount;
	}
	
	public void AddScore(NotePressedGrade grade){
		// The multiplier uses the combo from before this note is counted.
		float noteScore = GetGradeBasicScore(grade) * GetComboMultiplier(combo);

		score += noteScore;
		if(grade == NotePressedGrade.Perfect) {
			perfectCount++;
		} else if(grade == NotePressedGrade.Great) {
			greatCount++;
		} else if(grade == NotePressedGrade.Good) {
			goodCount++;
		} else {
			missCount++;
		}
		gradedNoteCount++;
		if(grade == NotePressedGrade.Miss){
			combo = 0;
		} else {
			combo++;
			if(combo > maxCombo) {
				maxCombo = combo;
			}
		}
		// Percentage runs from 0 to 100: one Great against a maxScore of 500 gives 70 / 500 × 100
		// = 14.
		this.percentage = score / maxScore*100;
	}

	public void Reset() {
		score = 0;
		gradedNoteCount = 0;
		missCount = 0;
		goodCount = 0;
		greatCount = 0;
		perfectCount = 0;
		maxCombo = 0;
		combo = 0;
		maxScore = 0;
		percentage = 0;
	}
	public bool IsWinning(){
		return false;
	}

	private static float GetGradeBasicScore(NotePressedGrade grade) {
		if (grade == NotePressedGrade.Perfect) {
			return 100;
		} else if (grade == NotePressedGrade.Great) {
			return 70;
		} else if (grade == NotePressedGrade.Good) {
			return 40;
		}
		return 0;
	}
	/// <summary>
	/// Returns 1 for any combo, so the grade score alone sets a note's value.
	/// </summary>
	private static float GetComboMultiplier(int combo) {
		return 1;
	}
}
