/*
 * Turns a song's note list into a time-sorted schedule of note models and drives pooled note
 * objects from it during play. SetNoteModels, called from SpawnNotes, can shuffle lanes, drops
 * notes outside the button range, expands each path note into timed waypoint notes, marks random
 * tap notes as collectibles and adds guide lines where notes share a 1/60 s tick, then merges
 * everything into models. UpdateNotes walks that list with modelsIndex, starts each note from a
 * per-type pool ahead of its arrival, and updates every pooled note each frame. Note objects
 * report back through OnNotePressed, OnNoteMissed and OnNoteArrived, which update the score, play
 * answer sounds and request effects, and in auto mode press notes themselves.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GameSceneNoteManager : AbstractNoteManager
{
	/// <summary>
	/// Half a second; UpdateNotes starts notes with the same 0.5 s lead, written there as a
	/// literal.
	/// </summary>
	public const float spawnDuration = 0.5f;
	/// <summary>
	/// Set in Awake; if several managers awaken, the last one wins.
	/// </summary>
	public static GameSceneNoteManager instance;
	public GameSceneAnswerSoundManager answerSoundManager;
	public GameSceneRing ring;
	public GameObject noteContainer;
	public NoteTouchDetector touchDetector;
	/// <summary>
	/// Set from a stored preference in Awake.
	/// </summary>
	public bool enablePauseOnLag;
	/// <summary>
	/// When set, OnNoteArrived and OnLongNoteTailArrived press notes themselves with Perfect
	/// grades.
	/// </summary>
	public bool autoMode;
	/// <summary>
	/// Index in models of the next note model that UpdateNotes has not yet started; it only moves
	/// forward.
	/// </summary>
	public int modelsIndex;
	/// <summary>
	/// All note models, kept in ascending time order by SetNoteModels; notes with equal times keep
	/// their input order.
	/// </summary>
	private List<NoteModel> models = new List<NoteModel> ();
	/// <summary>
	/// Start position for the next idle search in tapNotePool; the other pool index fields play the
	/// same role for their pools.
	/// </summary>
	public int tapNotePoolIndex;
	public List<GameSceneTapNote> tapNotePool;
	public int longNotePoolIndex;
	public List<GameSceneLongNote> longNotePool;
	public int waypointNotePoolIndex;
	public List<GameSceneWaypointNote> waypointNotePool;
	public int guideLineNotePoolIndex;
	public List<GameSceneGuideLineNote> guideLineNotePool;
	public int moveButtonNotePoolIndex;
	public List<GameSceneMoveButtonNote> moveButtonNotePool;
	public int moveRingNotePoolIndex;
	public List<GameSceneMoveRingNote> moveRingNotePool;
	public int rotateRingNotePoolIndex;
	public List<GameSceneRotateRingNote> rotateRingNotePool;
	public GameObject tapNotePrefab;
	public GameObject longNotePrefab;
	public GameObject waypointNotePrefab;
	public GameObject innerPathNotePrefab;
	public GameObject guideLineNotePrefab;
	public GameObject rotateRingNotePrefab;
	public GameObject moveRingNotePrefab;
	public GameObject moveButtonNotePrefab;
	public double maxArrivalError;
	public double maxArrivalError2;
	/// <summary>
	/// Keyed by path note id, which is also each generated waypoint's group, so UpdateNotes and
	/// OnNotePressed can find the set a waypoint belongs to.
	/// </summary>
	public Dictionary<int, GameSceneWaypointNoteSet> waypointNoteSets;
	private AudioSource audioSource;
	public AudioClip answerSoundClip;
	/// <summary>
	/// Records the audio time last passed to UpdateNotes.
	/// </summary>
	private double lastAudioTime;

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void Awake ()
	{
		instance = this;
		audioSource = GetComponent<AudioSource> ();
		// Travel time is the reciprocal of the note speed: a speed of 2 gives 0.5 s, which sets
		// both the spawn lead in UpdateNotes and the hit window in GetNearestNote.
		noteTravellingTime = 1f / GlobalVariables.GetNoteSpeed ();
		// Reads a stored integer preference that defaults to 1, so pausing on lag is on unless a
		// zero has been saved.
		enablePauseOnLag = (PlayerPrefs.GetInt (JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T (241766), 1) != 0);
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void SetNoteModels (int buttonCount, List<NoteModel> noteModels, Play play)
	{
		// generatedModels collects waypoint and guide line models to append, removing collects
		// input models to drop, and tapNoteModels holds the candidate tap notes for collectibles.
		List<NoteModel> generatedModels = new List<NoteModel> ();
		List<NoteModel> removing = new List<NoteModel> ();
		List<TapNoteModel> tapNoteModels = new List<TapNoteModel> ();
		// Groups notes by time rounded to 1/60 s; for example, times 1.500 and 1.508 both map to
		// tick 90.
		Dictionary<int, List<NoteModel>> notesByTick = new Dictionary<int, List<NoteModel>> ();
		// Rebuilt on each call, so sets from an earlier song are discarded.
		waypointNoteSets = new Dictionary<int, GameSceneWaypointNoteSet> ();
		// The same randomMode flag also drops move-button and move-ring notes in the next loop.
		if (GlobalVariables.play.randomMode) {
			int[] laneMap = new int[buttonCount];
			List<int> unusedLanes = new List<int> ();
			for (int i = 0; i < buttonCount; i++) {
				unusedLanes.Add (i);
			}

			for (int j = 0; j < buttonCount; j++) {
				// The draw picks among the lanes not used yet, so laneMap is a permutation. Each
				// lane maps to a distinct lane and no two notes collide by the shuffle alone.
				int index = Random.Range (0, buttonCount - j);
				int lane = unusedLanes [index];
				laneMap [j] = lane;
				unusedLanes.RemoveAt (index);
			}

			// Only tap and long notes are remapped. Channels at or beyond buttonCount are skipped
			// here, which keeps laneMap from being indexed out of range, and are removed in the
			// next loop.
			foreach (NoteModel noteModel in noteModels) {
				if (noteModel.channel >= buttonCount) {
					continue;
				}

				if (noteModel.type == NoteModel.Type.TapNote) {
					noteModel.channel = laneMap [noteModel.channel];
				}
				else if (noteModel.type == NoteModel.Type.LongNote) {
					noteModel.channel = laneMap [noteModel.channel];
				}
			}
		}

		// Each input note is dropped, bucketed by tick, or expanded into waypoints. noteModels
		// itself is not changed in this loop; the drops are applied with RemoveAll after all
		// passes.
		foreach (NoteModel noteModel in noteModels) {
			if (noteModel.channel >= buttonCount) {
				removing.Add (noteModel);
				continue;
			}

			if (GlobalVariables.play.randomMode) {
				if (noteModel.type == NoteModel.Type.MoveButtonNote) {
					removing.Add (noteModel);
					continue;
				}

				if (noteModel.type == NoteModel.Type.MoveRingNote) {
					removing.Add (noteModel);
					continue;
				}
			}

			if (noteModel.type == NoteModel.Type.TapNote) {
				// Rounding time × 60 puts notes into 1/60 s ticks, so notes a few milliseconds
				// apart still count as simultaneous.
				int key = Mathf.RoundToInt (noteModel.time * 60f);
				if (!notesByTick.ContainsKey (key)) {
					notesByTick [key] = new List<NoteModel> ();
				}

				notesByTick [key].Add (noteModel);
				tapNoteModels.Add ((TapNoteModel)noteModel);
			}
			else if (noteModel.type == NoteModel.Type.LongNote) {
				LongNoteModel longNoteModel = (LongNoteModel)noteModel;
				int headKey = Mathf.RoundToInt (noteModel.time * 60f);
				if (!notesByTick.ContainsKey (headKey)) {
					notesByTick [headKey] = new List<NoteModel> ();
				}

				notesByTick [headKey].Add (noteModel);
				// The tail is bucketed too, so a tail that shares a tick with another note also
				// gets a guide line. If head and tail round to the same tick, the note sits in
				// that bucket twice.
				int tailKey = Mathf.RoundToInt ((noteModel.time + longNoteModel.duration) * 60f);
				if (!notesByTick.ContainsKey (tailKey)) {
					notesByTick [tailKey] = new List<NoteModel> ();
				}

				notesByTick [tailKey].Add (noteModel);
			}

			// Path notes are not kept: each becomes a run of waypoint notes along a curve, and the
			// path model itself is dropped.
			if (noteModel.type == NoteModel.Type.PathNote) {
				PathNoteModel pathNoteModel = (PathNoteModel)noteModel;
				List<Vector2> curve = new List<Vector2> ();
				List<Vector2> controlPoints = new List<Vector2> ();
				// The curve runs from the start button through the model's keypoints to the target
				// button; the button local positions are scaled by 1/10 before joining the
				// keypoints.
				controlPoints.Add (GameSceneRing.instance.buttons [noteModel.channel].transform.localPosition / 10f);
				controlPoints.AddRange (pathNoteModel.keypoints.ToArray ());
				controlPoints.Add (GameSceneRing.instance.buttons [pathNoteModel.targetChannel].transform.localPosition / 10f);
				// If the algorithm is neither Curve nor Spline, curve stays empty and no waypoints
				// come from the loops below, though the set is still registered.
				if (pathNoteModel.algorithm == PathNoteModel.Algorithm.Curve) {
					curve.AddRange (GameScenePathNote.MakeSmoothCurve (controlPoints, 100f));
				}
				else if (pathNoteModel.algorithm == PathNoteModel.Algorithm.Spline) {
					curve.AddRange (GameScenePathNote.MakeSmoothCurveBySpline (controlPoints, 100f));
				}

				GameSceneWaypointNoteSet gameSceneWaypointNoteSet = new GameSceneWaypointNoteSet ();
				gameSceneWaypointNoteSet.id = noteModel.id;
				// Total length is the sum of the straight segments between consecutive curve
				// points.
				float pathLength = 0f;
				for (int k = 1; k < curve.Count; k++) {
					float dx = curve [k].x - curve [k - 1].x;
					float dy = curve [k].y - curve [k - 1].y;
					pathLength += Mathf.Sqrt (dx * dx + dy * dy);
				}

				float targetSpacing = 2.75f;
				float spacing = 0f;
				int timingSteps = 0;
				// Two candidate spacings divide the path evenly into floor(L/2.75) or
				// floor(L/2.75)+1 steps, and the one nearer 2.75 wins. For L = 10: 10/3 ≈ 3.33 and
				// 10/4 = 2.5, so 2.5 is taken and timingSteps becomes round(3.64) + 2 = 6.
				float fewerStepsSpacing = pathLength / (int)(pathLength / targetSpacing);
				float moreStepsSpacing = pathLength / (int)(pathLength / targetSpacing + 1f);
				if (Mathf.Abs (targetSpacing - fewerStepsSpacing) < Mathf.Abs (targetSpacing - moreStepsSpacing)) {
					spacing = fewerStepsSpacing;
					timingSteps = Mathf.RoundToInt (pathLength / targetSpacing) + 1;
				}
				else {
					spacing = moreStepsSpacing;
					timingSteps = Mathf.RoundToInt (pathLength / targetSpacing) + 2;
				}

				List<WaypointNoteModel> waypoints = new List<WaypointNoteModel> ();
				int count = curve.Count;
				float distanceSoFar = 0f;
				int waypointIndex = 0;
				// Walks the curve once; a waypoint is due when its target distance, index ×
				// spacing, falls within the current segment. At most one waypoint is placed per
				// segment, so waypoints keep their spacing only while each segment is shorter than
				// spacing.
				for (int l = 1; l < count; l++) {
					Vector2 point = curve [l];
					Vector2 previousPoint = curve [l - 1];
					float segmentDx = point.x - previousPoint.x;
					float segmentDy = point.y - previousPoint.y;
					float segmentLength = Mathf.Sqrt (segmentDx * segmentDx + segmentDy * segmentDy);
					float targetDistance = waypointIndex * spacing;
					// On the final segment a waypoint is placed even if its target lies past the
					// curve's end, so the path always ends with a waypoint; fraction can then
					// exceed 1.
					if (targetDistance <= distanceSoFar + segmentLength || l == count - 1) {
						// fraction is how far into this segment the target lies, and the waypoint
						// is interpolated linearly from previousPoint.
						float fraction = (targetDistance - distanceSoFar) / segmentLength;
						float offsetX = segmentDx * fraction;
						float offsetY = segmentDy * fraction;
						WaypointNoteModel waypointNoteModel = new WaypointNoteModel ();
						waypointNoteModel.type = NoteModel.Type.WaypointNote;
						// Waypoints are timed after the standby phase and spread over the dragging
						// phase in proportion index / timingSteps.
						waypointNoteModel.time = noteModel.time + pathNoteModel.standbyDuration + pathNoteModel.draggingDuration * (waypointIndex * 1f / timingSteps);
						waypointNoteModel.positionX = previousPoint.x + offsetX;
						waypointNoteModel.positionY = previousPoint.y + offsetY;
						// group ties the waypoint to its path note id, the key used for
						// waypointNoteSets.
						waypointNoteModel.group = pathNoteModel.id;
						waypointNoteModel.index = waypointIndex;
						waypoints.Add (waypointNoteModel);
						waypointIndex++;
					}

					distanceSoFar += segmentLength;
				}

				// Rotations need the neighbouring waypoint, so they are set in a second pass once
				// all positions are known.
				for (int m = 0; m < waypoints.Count; m++) {
					WaypointNoteModel waypoint = waypoints [m];
					if (m < waypoints.Count - 1) {
						float positionX = waypoints [m].positionX;
						float positionY = waypoints [m].positionY;
						float nextX = waypoints [m + 1].positionX;
						float nextY = waypoints [m + 1].positionY;
						// Each waypoint faces the next one. Atan2 gives radians from the +x axis,
						// × Mathf.Rad2Deg converts them to degrees, and −90 measures the angle from +y
						// instead.
						waypoint.rotation = Mathf.Atan2 (nextY - positionY, nextX - positionX) * Mathf.Rad2Deg - 90f;
						waypoint.isLastOfGroup = false;
					}
					else {
						// The last waypoint has no successor, so it takes the direction from its
						// predecessor and faces the same way as the segment leading into it.
						float previousX = waypoints [m - 1].positionX;
						float previousY = waypoints [m - 1].positionY;
						float positionX = waypoints [m].positionX;
						float positionY = waypoints [m].positionY;
						waypoint.rotation = Mathf.Atan2 (positionY - previousY, positionX - previousX) * Mathf.Rad2Deg - 90f;
						waypoint.isLastOfGroup = true;
					}

					generatedModels.Add (waypoint);
				}

				removing.Add (noteModel);
				// Dictionary.Add throws on a repeated key, so path note ids must be unique within
				// a song.
				waypointNoteSets.Add (pathNoteModel.id, gameSceneWaypointNoteSet);
			}
		}

		// Picks collectibles without replacement: each chosen tap note leaves the candidate list,
		// so no note gets two, and the loop stops early when fewer tap notes than
		// allocatedCollectibleCount remain.
		for (int n = 0; n < play.allocatedCollectibleCount && tapNoteModels.Count > 0; n++) {
			int chosenIndex = Random.Range (0, tapNoteModels.Count);
			TapNoteModel tapNoteModel = tapNoteModels [chosenIndex];
			tapNoteModel.hasCollectible = true;
			tapNoteModels.RemoveAt (chosenIndex);
		}

		int lastGroup = -1;
		// Ticks are visited in ascending order so that the alternating multipleGroup follows song
		// order.
		foreach (int key in notesByTick.Keys.ToList().OrderBy(k => k))
		{
			List<NoteModel> bucket = notesByTick[key];
			// A tick needs at least two entries for a guide line; a lone note gets none.
			if (bucket.Count <= 1)
			{
				continue;
			}
			GuideLineNoteModel guideLineNoteModel = new GuideLineNoteModel();
			guideLineNoteModel.type = NoteModel.Type.GuideLineNote;
			// The guide line time is the tick, not either note's exact time: tick 90 gives 1.5 s.
			guideLineNoteModel.time = key / 60f;
			generatedModels.Add(guideLineNoteModel);
			int tapCount = 0;
			foreach (NoteModel bucketNote in bucket)
			{
				if (bucketNote.type == NoteModel.Type.TapNote)
				{
					tapCount++;
				}
			}
			// Only ticks with two or more tap notes get a group. The group alternates 0, 1, 0
			// across such ticks, starting from lastGroup −1; ticks with a guide line but fewer
			// taps assign no group and do not advance the alternation.
			if (tapCount > 1)
			{
				int group = (lastGroup + 1) % 2;
				foreach (NoteModel bucketNote in bucket)
				{
					if (bucketNote.type == NoteModel.Type.TapNote)
					{
						TapNoteModel tapNote = (TapNoteModel)bucketNote;
						tapNote.multipleGroup = group;
					}
				}
				guideLineNoteModel.multipleGroup = group;
				lastGroup = group;
			}
		}

		// This edits the caller's list in place, so the song's note list itself loses dropped
		// notes and gains generated ones.
		noteModels.RemoveAll((NoteModel x) => removing.Contains(x));
		noteModels.AddRange(generatedModels);
		foreach (NoteModel noteModel in noteModels)
		{
			bool inserted = false;
			// Scans models from the end for the last entry not later than this note and inserts
			// after it, so the list stays sorted and equal times keep arrival order. Generated
			// models, appended last, usually scan further back.
			for (int i = models.Count - 1; i >= 0; i--)
			{
				if (models[i].time <= noteModel.time)
				{
					models.Insert(i + 1, noteModel);
					inserted = true;
					break;
				}
			}
			// No earlier-or-equal entry exists, so this note is the earliest so far.
			if (!inserted)
			{
				models.Insert(0, noteModel);
			}
		}

		// Both receivers get the final sorted list, including the generated waypoint and guide
		// line models.
		GameSceneMultiplayerManager.instance.OnNotePrepared(models);
		GameSceneGameManager.instance.scoreCounter.EvaluateMaxScore(models);
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override GameSceneNote GetNearestNote (int channel)
	{
		// nearestDistance is shared by both loops, so a long note replaces a tap note only when
		// strictly nearer. The result stays null when no active note on the channel falls in the
		// window.
		double nearestDistance = double.PositiveInfinity;
		GameSceneNote result = null;
		foreach (GameSceneTapNote tapNote in tapNotePool) {
			if (tapNote.state == GameSceneTapNote.State.Idle) {
				continue;
			}

			if (tapNote.channel != channel) {
				continue;
			}

			// Signed: a tap note whose time has passed gives a negative value, which passes the
			// window check and wins over ones still ahead. With 0.5 s travel time the window
			// reaches 0.1375 s ahead.
			double timeUntilHit = tapNote.model.time - MusicManager.instance.audioTime;
			if (timeUntilHit > 0.275f * noteTravellingTime) {
				continue;
			}

			if (timeUntilHit < nearestDistance) {
				nearestDistance = timeUntilHit;
				result = tapNote;
			}
		}

		foreach (GameSceneLongNote longNote in longNotePool) {
			if (longNote.state == GameSceneLongNote.State.Idle) {
				continue;
			}

			if (longNote.channel == channel) {
				// Long notes use absolute distance from their head time, so they are bounded on
				// both sides by the same 0.275 × travel time.
				double distance = System.Math.Abs (longNote.model.time - MusicManager.instance.audioTime);
				if (distance > 0.275f * noteTravellingTime) {
					continue;
				}

				if (distance < nearestDistance) {
					nearestDistance = distance;
					result = longNote;
				}
			}
		}

		return result;
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void StopNote (GameSceneNote note)
	{
		note.StopNote ();
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void UpdateNotes (double audioTime)
	{
		lastAudioTime = audioTime;
		// Starts every model whose lead time has come, in time order from the cursor onward. A
		// model at 10 s with 0.5 s travel time starts once audio time reaches 9.0 s (10 − 0.5 −
		// 0.5).
		for (int i = modelsIndex; i < models.Count; i++) {
			NoteModel noteModel = models [i];
			// This check reads MusicManager.instance.audioTime, whereas the pool updates below use
			// the audioTime argument.
			if (noteModel.time - noteTravellingTime - 0.5f > MusicManager.instance.audioTime) {
				break;
			}

			if (noteModel.type == NoteModel.Type.TapNote) {
				GameSceneTapNote gameSceneTapNote = ObtainTapNoteForModel ((TapNoteModel)noteModel);
				gameSceneTapNote.StartNote ();
			} else if (noteModel.type == NoteModel.Type.LongNote) {
				GameSceneLongNote gameSceneLongNote = ObtainLongNoteForModel ((LongNoteModel)noteModel);
				gameSceneLongNote.StartNote ();
			} else if (noteModel.type == NoteModel.Type.WaypointNote) {
				WaypointNoteModel model = (WaypointNoteModel)noteModel;
				GameSceneWaypointNote gameSceneWaypointNote = ObtainWaypointNoteForModel (model);
				// The waypoint's group is its path note id, so this lookup relies on SetNoteModels
				// having built waypointNoteSets for the same models.
				GameSceneWaypointNoteSet gameSceneWaypointNoteSet = waypointNoteSets [gameSceneWaypointNote.model.group];
				gameSceneWaypointNoteSet.OnNoteJoined (gameSceneWaypointNote);
				gameSceneWaypointNote.noteSet = gameSceneWaypointNoteSet;
				gameSceneWaypointNote.StartNote ();
			} else if (noteModel.type == NoteModel.Type.GuideLineNote) {
				GameSceneGuideLineNote gameSceneGuideLineNote = ObtainGuideLineNoteForModel ((GuideLineNoteModel)noteModel);
				gameSceneGuideLineNote.StartNote ();
			} else if (noteModel.type == NoteModel.Type.MoveButtonNote) {
				GameSceneMoveButtonNote gameSceneMoveButtonNote = ObtainMoveButtonNoteForModel ((MoveButtonNoteModel)noteModel);
				gameSceneMoveButtonNote.StartNote ();
			} else if (noteModel.type == NoteModel.Type.MoveRingNote) {
				GameSceneMoveRingNote gameSceneMoveRingNote = ObtainMoveRingNoteForModel ((MoveRingNoteModel)noteModel);
				gameSceneMoveRingNote.StartNote ();
			} else if (noteModel.type == NoteModel.Type.RotateRingNote) {
				GameSceneRotateRingNote gameSceneRotateRingNote = ObtainRotateRingNoteForModel ((RotateRingNoteModel)noteModel);
				gameSceneRotateRingNote.StartNote ();
			}

			// The cursor advances for every model reached, including a type with no branch, so no
			// model is started twice.
			modelsIndex++;
		}

		// Every pooled note is updated each frame whatever its state, idle ones included.
		for (int i = 0; i < tapNotePool.Count; i++) {
			tapNotePool [i].UpdateNote (audioTime);
		}

		for (int j = 0; j < longNotePool.Count; j++) {
			longNotePool [j].UpdateNote (audioTime);
		}

		for (int k = 0; k < waypointNotePool.Count; k++) {
			waypointNotePool [k].UpdateNote (audioTime);
		}

		for (int l = 0; l < guideLineNotePool.Count; l++) {
			guideLineNotePool [l].UpdateNote (audioTime);
		}

		for (int m = 0; m < moveButtonNotePool.Count; m++) {
			moveButtonNotePool [m].UpdateNote (audioTime);
		}

		for (int n = 0; n < moveRingNotePool.Count; n++) {
			moveRingNotePool [n].UpdateNote (audioTime);
		}

		for (int i = 0; i < rotateRingNotePool.Count; i++) {
			rotateRingNotePool [i].UpdateNote (audioTime);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void SpawnNotes (Song songData, Play play)
	{
		// Builds the schedule first, then pre-creates pooled notes. The move-button and move-ring
		// pools get none here and grow on demand in their obtain methods.
		SetNoteModels (songData.ButtonCount, songData.notes, play);
		for (int i = 0; i < 20; i++) {
			InstantiateTapNote ();
		}

		for (int j = 0; j < 5; j++) {
			InstantiateLongNote ();
		}

		for (int k = 0; k < 30; k++) {
			InstantiateWaypointNote ();
		}

		for (int l = 0; l < 4; l++) {
			InstantiateGuideLineNote ();
		}

		for (int m = 0; m < 2; m++) {
			InstantiateRotateRingNote ();
		}
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private GameSceneTapNote InstantiateTapNote ()
	{
		// Parents the new note under noteContainer, then resets local scale and position, since
		// setting transform.parent keeps the world transform. The note gets this manager as
		// noteManager and stays in the pool from then on.
		GameObject gameObject = Object.Instantiate (tapNotePrefab);
		gameObject.name = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T (238834);
		gameObject.transform.parent = noteContainer.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.tag = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T (238854);
		GameSceneTapNote note = gameObject.GetComponent<GameSceneTapNote> ();
		note.noteManager = this;
		tapNotePool.Add (note);
		return note;
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private GameSceneTapNote ObtainTapNoteForModel (TapNoteModel model)
	{
		GameSceneTapNote gameSceneTapNote = null;
		// Checks each pool slot once, starting at the cursor and wrapping with modulo. The cursor
		// moves one step per successful search, not to the slot found. With an empty pool the loop
		// does not run and a new note is created.
		for (int i = tapNotePoolIndex; i < tapNotePoolIndex + tapNotePool.Count; i++) {
			int index = i % tapNotePool.Count;
			if (tapNotePool [index].state == GameSceneTapNote.State.Idle) {
				tapNotePoolIndex = (tapNotePoolIndex + 1) % tapNotePool.Count;
				gameSceneTapNote = tapNotePool [index];
				break;
			}
		}

		if (gameSceneTapNote == null) {
			// The pool grows by one; the new note is appended and returned without a state check.
			gameSceneTapNote = InstantiateTapNote ();
		}

		// Channel and model are assigned on every reuse, so data from the note's previous use is
		// replaced before StartNote.
		gameSceneTapNote.channel = model.channel;
		gameSceneTapNote.model = model;
		return gameSceneTapNote;
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private GameSceneLongNote InstantiateLongNote ()
	{
		GameObject gameObject = Object.Instantiate (longNotePrefab);
		gameObject.transform.parent = noteContainer.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.tag = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T (238854);
		gameObject.name = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T (238866);
		GameSceneLongNote note = gameObject.GetComponent<GameSceneLongNote> ();
		note.noteManager = this;
		longNotePool.Add (note);
		return note;
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private GameSceneLongNote ObtainLongNoteForModel (LongNoteModel model)
	{
		GameSceneLongNote gameSceneLongNote = null;
		// Same wrapping idle search and growth as for tap notes.
		for (int i = longNotePoolIndex; i < longNotePoolIndex + longNotePool.Count; i++) {
			int index = i % longNotePool.Count;
			if (longNotePool [index].state == GameSceneLongNote.State.Idle) {
				longNotePoolIndex = (longNotePoolIndex + 1) % longNotePool.Count;
				gameSceneLongNote = longNotePool [index];
				break;
			}
		}

		if (gameSceneLongNote == null) {
			gameSceneLongNote = InstantiateLongNote ();
		}

		gameSceneLongNote.channel = model.channel;
		gameSceneLongNote.model = model;
		return gameSceneLongNote;
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private GameSceneWaypointNote InstantiateWaypointNote ()
	{
		GameObject gameObject = Object.Instantiate (waypointNotePrefab);
		gameObject.transform.parent = noteContainer.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.tag = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T (238854);
		gameObject.name = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T (238888);
		GameSceneWaypointNote note = gameObject.GetComponent<GameSceneWaypointNote> ();
		note.noteManager = this;
		waypointNotePool.Add (note);
		return note;
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private GameSceneWaypointNote ObtainWaypointNoteForModel (WaypointNoteModel model)
	{
		GameSceneWaypointNote gameSceneWaypointNote = null;
		// Same wrapping idle search as for tap notes; SpawnNotes pre-creates 30 of these, the
		// largest pool, since one path note yields many waypoints.
		for (int i = waypointNotePoolIndex; i < waypointNotePoolIndex + waypointNotePool.Count; i++) {
			int index = i % waypointNotePool.Count;
			if (waypointNotePool [index].state == GameSceneWaypointNote.State.Idle) {
				waypointNotePoolIndex = (waypointNotePoolIndex + 1) % waypointNotePool.Count;
				gameSceneWaypointNote = waypointNotePool [index];
				break;
			}
		}

		if (gameSceneWaypointNote == null) {
			gameSceneWaypointNote = InstantiateWaypointNote ();
		}

		gameSceneWaypointNote.channel = model.channel;
		gameSceneWaypointNote.model = model;
		return gameSceneWaypointNote;
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private GameSceneGuideLineNote InstantiateGuideLineNote ()
	{
		GameObject gameObject = Object.Instantiate (guideLineNotePrefab);
		gameObject.transform.parent = noteContainer.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.tag = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T (238854);
		gameObject.name = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T (238918);
		GameSceneGuideLineNote note = gameObject.GetComponent<GameSceneGuideLineNote> ();
		note.noteManager = this;
		guideLineNotePool.Add (note);
		return note;
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private GameSceneGuideLineNote ObtainGuideLineNoteForModel (GuideLineNoteModel model)
	{
		GameSceneGuideLineNote gameSceneGuideLineNote = null;
		for (int i = guideLineNotePoolIndex; i < guideLineNotePoolIndex + guideLineNotePool.Count; i++) {
			int index = i % guideLineNotePool.Count;
			if (guideLineNotePool [index].state == GameSceneGuideLineNote.State.Idle) {
				guideLineNotePoolIndex = (guideLineNotePoolIndex + 1) % guideLineNotePool.Count;
				gameSceneGuideLineNote = guideLineNotePool [index];
				break;
			}
		}

		if (gameSceneGuideLineNote == null) {
			gameSceneGuideLineNote = InstantiateGuideLineNote ();
		}

		// Guide line notes get only a model; no channel is set.
		gameSceneGuideLineNote.model = model;
		return gameSceneGuideLineNote;
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private GameSceneMoveButtonNote InstantiateMoveButtonNote ()
	{
		GameObject gameObject = Object.Instantiate (moveButtonNotePrefab);
		gameObject.transform.parent = noteContainer.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.tag = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T (238854);
		gameObject.name = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T (241826);
		GameSceneMoveButtonNote note = gameObject.GetComponent<GameSceneMoveButtonNote> ();
		note.noteManager = this;
		moveButtonNotePool.Add (note);
		return note;
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private GameSceneMoveButtonNote ObtainMoveButtonNoteForModel (MoveButtonNoteModel model)
	{
		// SpawnNotes creates none of these, so the first request instantiates one here unless the
		// list already holds notes.
		GameSceneMoveButtonNote gameSceneMoveButtonNote = null;
		for (int i = moveButtonNotePoolIndex; i < moveButtonNotePoolIndex + moveButtonNotePool.Count; i++) {
			int index = i % moveButtonNotePool.Count;
			if (moveButtonNotePool [index].state == GameSceneMoveButtonNote.State.Idle) {
				moveButtonNotePoolIndex = (moveButtonNotePoolIndex + 1) % moveButtonNotePool.Count;
				gameSceneMoveButtonNote = moveButtonNotePool [index];
				break;
			}
		}

		if (gameSceneMoveButtonNote == null) {
			gameSceneMoveButtonNote = InstantiateMoveButtonNote ();
		}

		gameSceneMoveButtonNote.model = model;
		return gameSceneMoveButtonNote;
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private GameSceneMoveRingNote InstantiateMoveRingNote ()
	{
		GameObject gameObject = Object.Instantiate (moveRingNotePrefab);
		gameObject.transform.parent = noteContainer.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.tag = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T (238854);
		gameObject.name = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T (241860);
		GameSceneMoveRingNote note = gameObject.GetComponent<GameSceneMoveRingNote> ();
		note.noteManager = this;
		moveRingNotePool.Add (note);
		return note;
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private GameSceneMoveRingNote ObtainMoveRingNoteForModel (MoveRingNoteModel model)
	{
		// Like move-button notes, this pool is not pre-filled in SpawnNotes.
		GameSceneMoveRingNote gameSceneMoveRingNote = null;
		for (int i = moveRingNotePoolIndex; i < moveRingNotePoolIndex + moveRingNotePool.Count; i++) {
			int index = i % moveRingNotePool.Count;
			if (moveRingNotePool [index].state == GameSceneMoveRingNote.State.Idle) {
				moveRingNotePoolIndex = (moveRingNotePoolIndex + 1) % moveRingNotePool.Count;
				gameSceneMoveRingNote = moveRingNotePool [index];
				break;
			}
		}

		if (gameSceneMoveRingNote == null) {
			gameSceneMoveRingNote = InstantiateMoveRingNote ();
		}

		gameSceneMoveRingNote.model = model;
		return gameSceneMoveRingNote;
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private GameSceneRotateRingNote InstantiateRotateRingNote ()
	{
		GameObject gameObject = Object.Instantiate (rotateRingNotePrefab);
		gameObject.transform.parent = noteContainer.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.tag = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T (238854);
		gameObject.name = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T (241890);
		GameSceneRotateRingNote note = gameObject.GetComponent<GameSceneRotateRingNote> ();
		note.noteManager = this;
		rotateRingNotePool.Add (note);
		return note;
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private GameSceneRotateRingNote ObtainRotateRingNoteForModel (RotateRingNoteModel model)
	{
		GameSceneRotateRingNote gameSceneRotateRingNote = null;
		for (int i = rotateRingNotePoolIndex; i < rotateRingNotePoolIndex + rotateRingNotePool.Count; i++) {
			int index = i % rotateRingNotePool.Count;
			if (rotateRingNotePool [index].state == GameSceneRotateRingNote.State.Idle) {
				rotateRingNotePoolIndex = (rotateRingNotePoolIndex + 1) % rotateRingNotePool.Count;
				gameSceneRotateRingNote = rotateRingNotePool [index];
				break;
			}
		}

		if (gameSceneRotateRingNote == null) {
			gameSceneRotateRingNote = InstantiateRotateRingNote ();
		}

		gameSceneRotateRingNote.model = model;
		return gameSceneRotateRingNote;
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public GameScenePathNote CreatePathNote (PathNoteModel model)
	{
		// Path notes are created outside any pool and returned inactive, leaving activation to the
		// caller. Scale is copied from the long note prefab, and timeToReachTarget is the path
		// model's own start time.
		GameObject gameObject = Object.Instantiate (innerPathNotePrefab);
		gameObject.transform.parent = noteContainer.transform;
		gameObject.transform.localScale = longNotePrefab.transform.localScale;
		gameObject.transform.localPosition = new Vector3 (0f, 0f, 0f);
		gameObject.SetActive (value: false);
		GameScenePathNote pathNote = gameObject.GetComponent<GameScenePathNote> ();
		pathNote.model = model;
		pathNote.channel = model.channel;
		pathNote.timeToReachTarget = model.time;
		pathNote.tag = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T (238854);
		gameObject.name = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T (241924);
		return pathNote;
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnNotePressed (GameSceneNote note, NotePressedGrade grade, bool shouldDestroy)
	{
		// Every press updates the score first, whatever the grade, including Undetermined from
		// waypoints.
		GameSceneGameManager.instance.UpdateScore (grade);
		// Branches compare exact runtime types, so a subclass of these note types matches none of
		// them and only gets the score update and the optional stop.
		if (note.GetType () == typeof (GameSceneTapNote)) {
			GameSceneTapNote gameSceneTapNote = (GameSceneTapNote)note;
			GameSceneRingButton gameSceneRingButton = GameSceneRing.instance.buttons [note.channel];
			// A tap Miss shows only the grade effect; other grades also play the answer sound,
			// show the tap effect, and count a collectible if the note carries one.
			if (grade == NotePressedGrade.Miss) {
				GameSceneEffectManager.instance.RequestGradeEffect (gameSceneTapNote.GetGlobalPosition (), grade);
			}
			else {
				answerSoundManager.PlayForTapNote (grade);
				GameSceneEffectManager.instance.RequestTapNoteEffect (gameSceneRingButton.channelId, gameSceneTapNote.GetGlobalPosition (), gameSceneTapNote.spriteTransform.rotation, grade);
				GameSceneEffectManager.instance.RequestGradeEffect (gameSceneTapNote.GetGlobalPosition (), grade);
				if (gameSceneTapNote.model.hasCollectible) {
					GameSceneGameManager.instance.scoreCounter.AddCollectedCollectible ();
				}
			}
		}
		else if (note.GetType () == typeof (GameSceneLongNote)) {
			GameSceneLongNote gameSceneLongNote = (GameSceneLongNote)note;
			GameSceneRingButton gameSceneRingButton = GameSceneRing.instance.buttons [note.channel];
			// For long notes shouldDestroy marks the tail release, which plays the end sound and
			// turns off the button's long note effect; otherwise the head was pressed, so the
			// start sound plays and the effect is enabled with this note. Perfect adds a ripple in
			// both cases.
			if (shouldDestroy) {
				if (grade == NotePressedGrade.Perfect) {
					GameSceneEffectManager.instance.CreateRippleEffect (gameSceneRingButton.transform.position);
				}

				answerSoundManager.PlayForLongNoteEnd (grade);
				gameSceneRingButton.longNoteEffect.Disable ();
				GameSceneEffectManager.instance.RequestGradeEffect (gameSceneRingButton.transform.position, grade);
			}
			else {
				if (grade == NotePressedGrade.Perfect) {
					GameSceneEffectManager.instance.CreateRippleEffect (gameSceneRingButton.transform.position);
				}

				answerSoundManager.PlayForLongNoteStart (grade);
				gameSceneRingButton.longNoteEffect.Enable (grade, gameSceneLongNote);
				GameSceneEffectManager.instance.RequestGradeEffect (gameSceneLongNote.GetHeadGlobalPosition (), grade);
			}
		}
		else if (note.GetType () == typeof (GameSceneWaypointNote)) {
			GameSceneWaypointNote gameSceneWaypointNote = (GameSceneWaypointNote)note;
			int group = gameSceneWaypointNote.model.group;
			int index = gameSceneWaypointNote.model.index;
			GameSceneWaypointNoteSet gameSceneWaypointNoteSet = waypointNoteSets [group];
			// Undetermined still shows a waypoint effect, drawn as Good, but no grade popup.
			if (grade == NotePressedGrade.Undetermined) {
				GameSceneEffectManager.instance.RequestWaypointNoteEffect (gameSceneWaypointNote.GetGlobalPosition (), NotePressedGrade.Good);
			}
			else {
				GameSceneEffectManager.instance.RequestWaypointNoteEffect (gameSceneWaypointNote.GetGlobalPosition (), grade);
				GameSceneEffectManager.instance.RequestGradeEffect (gameSceneWaypointNote.GetGlobalPosition (), grade);
			}
		}

		// Only presses that finish the note stop it; a long note head press keeps it running until
		// its tail.
		if (shouldDestroy) {
			StopNote (note);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnNoteMissed (GameSceneNote note)
	{
		// Notes derived from GameSceneSystemNote cost no Miss here; every other note counts one.
		if (!note.GetType ().IsSubclassOf (typeof (GameSceneSystemNote))) {
			GameSceneGameManager.instance.UpdateScore (NotePressedGrade.Miss);
		}

		if (note.GetType () == typeof (GameSceneTapNote)) {
			GameSceneTapNote gameSceneTapNote = (GameSceneTapNote)note;
			GameSceneEffectManager.instance.RequestTapNoteEffect (note.channel, gameSceneTapNote.GetGlobalPosition (), gameSceneTapNote.spriteTransform.rotation, NotePressedGrade.Miss);
			GameSceneEffectManager.instance.RequestGradeEffect (gameSceneTapNote.GetGlobalPosition (), NotePressedGrade.Miss);
		}
		else if (note.GetType () == typeof (GameSceneLongNote)) {
			GameSceneLongNote gameSceneLongNote = (GameSceneLongNote)note;
			// A long note missed at the head counts a second Miss for the tail, with effects at
			// both ends; one whose head was hit shows only the tail Miss.
			if (gameSceneLongNote.headGrade == NotePressedGrade.Miss) {
				GameSceneEffectManager.instance.RequestGradeEffect (gameSceneLongNote.GetHeadGlobalPosition (), NotePressedGrade.Miss);
				GameSceneEffectManager.instance.RequestGradeEffect (gameSceneLongNote.GetTailGlobalPosition (), NotePressedGrade.Miss);
				GameSceneGameManager.instance.UpdateScore (NotePressedGrade.Miss);
			}
			else {
				GameSceneEffectManager.instance.RequestGradeEffect (gameSceneLongNote.GetTailGlobalPosition (), NotePressedGrade.Miss);
			}
		}

		// Every missed note is stopped, unlike presses, where shouldDestroy decides.
		StopNote (note);
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnNoteArrived (GameSceneNote note)
	{
		// Auto mode presses every note Perfect as it arrives, as the calibration scene's manager does.
		if (autoMode) {
			// Taps are pressed and stopped at once. Long notes are pressed at the head without
			// stopping and headGrade is set Perfect, so the tail can finish them in
			// OnLongNoteTailArrived. Waypoints get a simulated move touch at the origin.
			if (note.GetType () == typeof (GameSceneTapNote)) {
				OnNotePressed (note, NotePressedGrade.Perfect, true);
				ring.buttons [note.channel].FlashForTapNote ((GameSceneTapNote)note);
			} else if (note.GetType () == typeof (GameSceneLongNote)) {
				OnNotePressed (note, NotePressedGrade.Perfect, false);
				ring.buttons [note.channel].StartFlashingForLongNote ((GameSceneLongNote)note);
				((GameSceneLongNote)note).headGrade = NotePressedGrade.Perfect;
			} else if (note.GetType () == typeof (GameSceneWaypointNote)) {
				note.OnNoteTouched (TouchPhase.Moved, Vector3.zero);
			}
		}
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnLongNoteTailArrived (GameSceneLongNote note)
	{
		if (autoMode) {
			// Completes the long note started in OnNoteArrived: a Perfect press with shouldDestroy
			// stops it and ends the button flash.
			OnNotePressed (note, NotePressedGrade.Perfect, true);
			ring.buttons [note.channel].EndFlashingForLongNote ();
		}
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override List<GameSceneWaypointNote> GetWaypointNotePool ()
	{
		// Returns the live pool list, so callers see notes added when the pool grows later.
		return waypointNotePool;
	}
}
