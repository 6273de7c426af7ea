/*
 * Keeps the running score for one play. EvaluateMaxScore counts the notes that can score and works
 * out the best possible total. AddScore runs once per graded note: it updates the counts, combo,
 * score and percentage, and samples the percentage into a text footprint about once per second of
 * audio time. Reset, called from Start, clears everything except maxScore and totalNoteCount.
 * GetFootprintAsString returns that log followed by a signature. The foe fields are only zeroed
 * here and compared in IsWinning.
 */
using UnityEngine;
using System.Text;

public class GameSceneScoreCounter : MonoBehaviour
{
	/// <summary>
	/// Number of notes that can score, set by EvaluateMaxScore: a long note counts as two, and a
	/// waypoint group counts as one.
	/// </summary>
	public int totalNoteCount;
	public int gradedNoteCount;
	public float maxScore;
	public float percentage;

	public SecureInt perfectData;
	public SecureInt greatData;
	public SecureInt goodData;
	public SecureInt missData;
	public SecureInt collectedCollectibles;

	public int perfectCount;
	public int greatCount;
	public int goodCount;
	public int missCount;
	public int combo;
	public int maxCombo;
	public float score;
	public int foeCombo;
	public float foeScore;
	public float foePercentage;
	public bool foeDisconnected;
	public StringBuilder footprint;

	/// <summary>
	/// Audio time of the last footprint line; Reset sets it to float.MinValue so the first AddScore
	/// after a Reset always logs.
	/// </summary>
	public float timeLastLogPercentage;

	void Start ()
	{
		Reset ();
	}
	
	/// <summary>
	/// Counts the notes that can score, adds the combo multiplier for each position from 0 to
	/// count−1, and scales the sum by the Perfect score of 100, which is the score of an
	/// all-Perfect run. For example, two notes give (1 + 1.05) × 100 = 205. It must run before
	/// AddScore, because percentage divides by maxScore.
	/// </summary>
	public void EvaluateMaxScore (System.Collections.Generic.List<NoteModel> noteModels)
	{
		maxScore = 0f;

		int noteCount = 0;
		foreach (NoteModel noteModel in noteModels) {
			if (noteModel.type == NoteModel.Type.TapNote) {
				noteCount++;
			} else if (noteModel.type == NoteModel.Type.LongNote) {
				noteCount += 2;
			} else if (noteModel.type == NoteModel.Type.WaypointNote) {
				WaypointNoteModel waypointNote = (WaypointNoteModel)noteModel;
				// Only the last waypoint of a group can score.
				if (waypointNote.isLastOfGroup) {
					noteCount++;
				}
			}
		}
		for (int i = 0; i < noteCount; ++i) {
			maxScore += GetComboMultiplier (i);
		}
		maxScore *= GetGradeBasicScore (NotePressedGrade.Perfect);

		totalNoteCount = noteCount;

		footprint = new StringBuilder ();
	}

	public void AddScore (NotePressedGrade grade)
	{
		// Calculate individual score.
		float score = GetGradeBasicScore (grade) * GetComboMultiplier (combo);
		// Add increment score to total score.
		this.score += score;

		// Every grade, Miss included, counts as graded, and each count is kept both as a plain int
		// and in a SecureInt.
		switch (grade) {
			case NotePressedGrade.Perfect:
				perfectCount++;
				gradedNoteCount++;
				perfectData.Increment ();
				break;
			case NotePressedGrade.Great:
				greatCount++;
				gradedNoteCount++;
				greatData.Increment ();
				break;
			case NotePressedGrade.Good:
				goodCount++;
				gradedNoteCount++;
				goodData.Increment ();
				break;
			case NotePressedGrade.Miss:
				missCount++;
				gradedNoteCount++;
				missData.Increment ();
				break;
		}

		// Combo changes only after the score is added, so the first hit of a streak uses
		// multiplier index 0, matching EvaluateMaxScore's indexes. A Miss scores 0 and restarts
		// the streak.
		if (grade != NotePressedGrade.Miss) {
			combo++;
			if (combo > maxCombo) {
				maxCombo = combo;
			}
		} else {
			combo = 0;
		}

		// Calculate percentage.
		percentage = this.score / maxScore * 100f;

		// Logs at most one sample per second of audio time. Each line is the time to two decimals,
		// a separator character, and the percentage to three decimals; invariant culture keeps the
		// decimal mark a dot.
		if (MusicManager.instance.audioTime > timeLastLogPercentage + 1f) {
			footprint.Append( string.Format (System.Globalization.CultureInfo.InvariantCulture, "{0:F2}\x12{1:F3}\n", 
		                                    MusicManager.instance.audioTime,
		                                    percentage ));
			timeLastLogPercentage = (float)MusicManager.instance.audioTime;
		}
	}
	
	public void AddCollectedCollectible ()
	{
		collectedCollectibles.Increment ();
	}

	public void Reset ()
	{
		perfectData = new SecureInt ();
		greatData = new SecureInt ();
		goodData = new SecureInt ();
		missData = new SecureInt ();
		collectedCollectibles = new SecureInt ();

		perfectCount = 0;
		greatCount = 0;
		goodCount = 0;
		missCount = 0;
		combo = 0;
		maxCombo = 0;
		gradedNoteCount = 0;
		score = 0f;
		foeCombo = 0;
		foeScore = 0f;
		foePercentage = 0f;
		percentage = 0f;
		footprint = new StringBuilder ();
		timeLastLogPercentage = float.MinValue;
	}

	public bool IsWinning ()
	{
		// A tie counts as not winning.
		return percentage > foePercentage;
	}

	public string GetFootprintAsString ()
	{
		// Returns the footprint text, a delimiter character, a signature computed from that text
		// and the play id, and a closing delimiter.
		return footprint.ToString () + "\x13" + FootprintSignatureHelper.GenerateFootprintSignature (footprint.ToString (), GlobalVariables.play.id) + "\x15";
	}
	
	/// <summary>
	/// Miss, and any other grade not listed, is worth 0.
	/// </summary>
	static float GetGradeBasicScore (NotePressedGrade grade)
	{
		switch (grade) {
			case NotePressedGrade.Perfect: return 100f;
			case NotePressedGrade.Great: return 70f;
			case NotePressedGrade.Good: return 40f;
			default: return 0f;
		}
	}

	/// <summary>
	/// The multiplier rises along a sine curve from 1 at combo 0 toward 2 and is cut to two
	/// decimals. Combo 15 gives sin 45° ≈ 0.707, so 1.70; combo 29 gives 1.99. From combo 30 on, it
	/// stays at 2.
	/// </summary>
	static float GetComboMultiplier (int combo)
	{
		if (combo < 30) {
			return 1f + 1f * Mathf.Floor (100f * Mathf.Sin (combo * Mathf.PI / 60f)) / 100f;
		}
		return 2f;
	}
}
