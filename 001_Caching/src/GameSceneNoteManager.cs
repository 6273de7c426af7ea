using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Owns the play-screen notes: it builds the time-ordered model list, starts pooled note objects
/// ahead of their hit time, and turns hits and misses into score, sound and effects. The last
/// instance to wake becomes the static instance.
/// </summary>
public class GameSceneNoteManager : AbstractNoteManager
{
	public const float spawnDuration = 0.5f;
	public static GameSceneNoteManager instance;
	public GameSceneAnswerSoundManager answerSoundManager;
	public GameSceneRing ring;
	public GameObject noteContainer;
	public NoteTouchDetector touchDetector;
	public bool enablePauseOnLag;
	public bool autoMode;
	public int modelsIndex;
	private List<NoteModel> models = new List<NoteModel> ();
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
	public Dictionary<int, GameSceneWaypointNoteSet> waypointNoteSets;
	private AudioSource audioSource;
	public AudioClip answerSoundClip;
	private double lastAudioTime;

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void Awake ()
	{
		instance = this;
		audioSource = GetComponent<AudioSource> ();
		// Travel time is the inverse of note speed. A speed of 2 gives 0.5 s from spawn to the
		// ring.
		noteTravellingTime = 1f / GlobalVariables.GetNoteSpeed ();
		enablePauseOnLag = (PlayerPrefs.GetInt (JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T (241766), 1) != 0);
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void SetNoteModels (int buttonCount, List<NoteModel> noteModels, Play play)
	{
		List<NoteModel> list = new List<NoteModel> ();
		List<NoteModel> removing = new List<NoteModel> ();
		List<TapNoteModel> list2 = new List<TapNoteModel> ();
		Dictionary<int, List<NoteModel>> dictionary = new Dictionary<int, List<NoteModel>> ();
		waypointNoteSets = new Dictionary<int, GameSceneWaypointNoteSet> ();
		if (GlobalVariables.play.randomMode) {
			int[] array = new int[buttonCount];
			List<int> list3 = new List<int> ();
			for (int i = 0; i < buttonCount; i++) {
				list3.Add (i);
			}

			for (int j = 0; j < buttonCount; j++) {
				// The draw picks among the lanes not used yet, so the array is a permutation. Each
				// lane maps to a distinct lane and no two notes collide by the shuffle alone.
				int index = Random.Range (0, buttonCount - j);
				int num = list3 [index];
				array [j] = num;
				list3.RemoveAt (index);
			}

			// Only tap and long notes are remapped. Other note types keep their original channel.
			foreach (NoteModel item2 in noteModels) {
				if (item2.channel >= buttonCount) {
					continue;
				}

				if (item2.type == NoteModel.Type.TapNote) {
					item2.channel = array [item2.channel];
				}
				else if (item2.type == NoteModel.Type.LongNote) {
					item2.channel = array [item2.channel];
				}
			}
		}

		foreach (NoteModel noteModel in noteModels) {
			// Notes aimed at a lane this song's ring lacks are dropped.
			if (noteModel.channel >= buttonCount) {
				removing.Add (noteModel);
				continue;
			}

			if (GlobalVariables.play.randomMode) {
				// In random mode, move-button and move-ring notes are dropped, since lanes no
				// longer sit where the chart placed them.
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
				// Notes are bucketed by rounding to 1/60 s. Times 1.004 and 1.006 both land in key
				// 60 and count as hit together.
				int key = Mathf.RoundToInt (noteModel.time * 60f);
				if (!dictionary.ContainsKey (key)) {
					dictionary [key] = new List<NoteModel> ();
				}

				dictionary [key].Add (noteModel);
				list2.Add ((TapNoteModel)noteModel);
			}
			else if (noteModel.type == NoteModel.Type.LongNote) {
				LongNoteModel longNoteModel = (LongNoteModel)noteModel;
				int key2 = Mathf.RoundToInt (noteModel.time * 60f);
				if (!dictionary.ContainsKey (key2)) {
					dictionary [key2] = new List<NoteModel> ();
				}

				dictionary [key2].Add (noteModel);
				// A long note joins two buckets, its head time and its tail time. Either end can
				// then share a guide line with other notes.
				int key3 = Mathf.RoundToInt ((noteModel.time + longNoteModel.duration) * 60f);
				if (!dictionary.ContainsKey (key3)) {
					dictionary [key3] = new List<NoteModel> ();
				}

				dictionary [key3].Add (noteModel);
			}

			if (noteModel.type == NoteModel.Type.PathNote) {
				PathNoteModel pathNoteModel = (PathNoteModel)noteModel;
				List<Vector2> list4 = new List<Vector2> ();
				List<Vector2> list5 = new List<Vector2> ();
				// The path runs from the start button, through the keypoints, to the target
				// button. Button positions are scaled by 1/10 into keypoint units.
				list5.Add (GameSceneRing.instance.buttons [noteModel.channel].transform.localPosition / 10f);
				list5.AddRange (pathNoteModel.keypoints.ToArray ());
				list5.Add (GameSceneRing.instance.buttons [pathNoteModel.targetChannel].transform.localPosition / 10f);
				if (pathNoteModel.algorithm == PathNoteModel.Algorithm.Curve) {
					list4.AddRange (GameScenePathNote.MakeSmoothCurve (list5, 100f));
				}
				else if (pathNoteModel.algorithm == PathNoteModel.Algorithm.Spline) {
					list4.AddRange (GameScenePathNote.MakeSmoothCurveBySpline (list5, 100f));
				}

				GameSceneWaypointNoteSet gameSceneWaypointNoteSet = new GameSceneWaypointNoteSet ();
				gameSceneWaypointNoteSet.id = noteModel.id;
				float num2 = 0f;
				for (int k = 1; k < list4.Count; k++) {
					float num3 = list4 [k].x - list4 [k - 1].x;
					float num4 = list4 [k].y - list4 [k - 1].y;
					num2 += Mathf.Sqrt (num3 * num3 + num4 * num4);
				}

				float num5 = 2.75f;
				float num6 = 0f;
				int num7 = 0;
				// Two candidate spacings near the 2.75 target. One divides the length into fewer
				// equal steps, the other into one step more. For a length of 10 this gives 10/3 =
				// 3.333 and 10/4 = 2.5. The closer one wins, here 2.5.
				float num8 = num2 / (int)(num2 / num5);
				float num9 = num2 / (int)(num2 / num5 + 1f);
				if (Mathf.Abs (num5 - num8) < Mathf.Abs (num5 - num9)) {
					num6 = num8;
					// The count sets the denominator for waypoint timing, not the number of points
					// emitted. For length 10 with the 2.5 spacing it is round(3.636) + 2 = 6.
					num7 = Mathf.RoundToInt (num2 / num5) + 1;
				}
				else {
					num6 = num9;
					num7 = Mathf.RoundToInt (num2 / num5) + 2;
				}

				List<WaypointNoteModel> list6 = new List<WaypointNoteModel> ();
				int count = list4.Count;
				float num10 = 0f;
				int num11 = 0;
				for (int l = 1; l < count; l++) {
					Vector2 vector = list4 [l];
					Vector2 vector2 = list4 [l - 1];
					float num12 = vector.x - vector2.x;
					float num13 = vector.y - vector2.y;
					float num14 = Mathf.Sqrt (num12 * num12 + num13 * num13);
					float num15 = num11 * num6;
					// A waypoint is emitted once the next target distance (index × spacing) falls
					// inside this segment. The final segment always emits one, so the path end
					// always gets a waypoint. At most one waypoint is taken per segment, so the
					// curve needs to be denser than the spacing.
					if (num15 <= num10 + num14 || l == count - 1) {
						// This is the fraction along the current segment where the target distance
						// lies. It interpolates between the previous point and this one.
						float num16 = (num15 - num10) / num14;
						float num17 = num12 * num16;
						float num18 = num13 * num16;
						WaypointNoteModel waypointNoteModel = new WaypointNoteModel ();
						waypointNoteModel.type = NoteModel.Type.WaypointNote;
						// Waypoints are timed after the standby phase and spread over the dragging
						// phase in proportion index / num7.
						waypointNoteModel.time = noteModel.time + pathNoteModel.standbyDuration + pathNoteModel.draggingDuration * (num11 * 1f / num7);
						waypointNoteModel.positionX = vector2.x + num17;
						waypointNoteModel.positionY = vector2.y + num18;
						waypointNoteModel.group = pathNoteModel.id;
						waypointNoteModel.index = num11;
						list6.Add (waypointNoteModel);
						num11++;
					}

					num10 += num14;
				}

				for (int m = 0; m < list6.Count; m++) {
					WaypointNoteModel waypointNoteModel2 = list6 [m];
					if (m < list6.Count - 1) {
						float positionX = list6 [m].positionX;
						float positionY = list6 [m].positionY;
						float positionX2 = list6 [m + 1].positionX;
						float positionY2 = list6 [m + 1].positionY;
						// Each waypoint faces the next one. Atan2 gives radians from the +x axis,
						// × 57.295776 converts them to degrees, and −90 measures the angle from +y
						// instead.
						waypointNoteModel2.rotation = Mathf.Atan2 (positionY2 - positionY, positionX2 - positionX) * 57.295776f - 90f;
						waypointNoteModel2.isLastOfGroup = false;
					}
					else {
						// The last waypoint has no successor, so it keeps the direction it was
						// approached from.
						float positionX3 = list6 [m - 1].positionX;
						float positionY3 = list6 [m - 1].positionY;
						float positionX4 = list6 [m].positionX;
						float positionY4 = list6 [m].positionY;
						waypointNoteModel2.rotation = Mathf.Atan2 (positionY4 - positionY3, positionX4 - positionX3) * 57.295776f - 90f;
						waypointNoteModel2.isLastOfGroup = true;
					}

					list.Add (waypointNoteModel2);
				}

				removing.Add (noteModel);
				waypointNoteSets.Add (pathNoteModel.id, gameSceneWaypointNoteSet);
			}
		}

		// Collectibles go on distinct random tap notes. If there are fewer tap notes than
		// allocated, every tap note gets one.
		for (int n = 0; n < play.allocatedCollectibleCount && list2.Count > 0; n++) {
			int index2 = Random.Range (0, list2.Count);
			TapNoteModel tapNoteModel = list2 [index2];
			tapNoteModel.hasCollectible = true;
			list2.RemoveAt (index2);
		}

		int num22 = -1;
		// The keys are sorted so the 0/1 alternation follows chart time order.
		foreach (int item in dictionary.Keys.ToList().OrderBy(k => k))
		{
			int key4 = item;
			List<NoteModel> list7 = dictionary[item];
			if (list7.Count <= 1)
			{
				continue;
			}
			GuideLineNoteModel guideLineNoteModel = new GuideLineNoteModel();
			guideLineNoteModel.type = NoteModel.Type.GuideLineNote;
			guideLineNoteModel.time = (float)key4 / 60f;
			list.Add(guideLineNoteModel);
			int num19 = 0;
			foreach (NoteModel item3 in list7)
			{
				if (item3.type == NoteModel.Type.TapNote)
				{
					num19++;
				}
			}
			if (num19 > 1)
			{
				// Each successive bucket with two or more tap notes alternates between group 0 and
				// 1. The counter starts at −1, so the first such bucket gets 0. Buckets whose only
				// partners are long-note ends get a guide line but keep no group.
				int num20 = (num22 + 1) % 2;
				foreach (NoteModel item4 in list7)
				{
					if (item4.type == NoteModel.Type.TapNote)
					{
						TapNoteModel tapNoteModel2 = (TapNoteModel)item4;
						tapNoteModel2.multipleGroup = num20;
					}
				}
				guideLineNoteModel.multipleGroup = num20;
				num22 = num20;
			}
		}

		// Path notes are removed here, after their waypoints were built. Dropped notes are removed
		// too. The generated waypoints and guide lines are then appended.
		noteModels.RemoveAll((NoteModel x) => removing.Contains(x));
		noteModels.AddRange(list);
		foreach (NoteModel item2 in noteModels)
		{
			bool flag = false;
			// Insertion scans from the back, so models stays sorted by time. An equal time is
			// placed after the entries already there, which keeps input order among ties.
			for (int num21 = models.Count - 1; num21 >= 0; num21--)
			{
				if (models[num21].time <= item2.time)
				{
					models.Insert(num21 + 1, item2);
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				models.Insert(0, item2);
			}
		}

		// Listeners receive the full, sorted list only after all generated notes are merged in.
		GameSceneMultiplayerManager.instance.OnNotePrepared(models);
		GameSceneGameManager.instance.scoreCounter.EvaluateMaxScore(models);
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override GameSceneNote GetNearestNote (int channel)
	{
		double num = double.PositiveInfinity;
		GameSceneNote result = null;
		foreach (GameSceneTapNote tapNote in tapNotePool) {
			if (tapNote.state == GameSceneTapNote.State.Idle) {
				continue;
			}

			if (tapNote.channel != channel) {
				continue;
			}

			// Tap notes use a signed difference. A note up to 0.275 × travel time early is
			// accepted, and notes already past their time give negative values, so the most
			// overdue tap note wins.
			double num2 = tapNote.model.time - MusicManager.instance.audioTime;
			if (num2 > 0.275f * noteTravellingTime) {
				continue;
			}

			if (num2 < num) {
				num = num2;
				result = tapNote;
			}
		}

		foreach (GameSceneLongNote item in longNotePool) {
			if (item.state == GameSceneLongNote.State.Idle) {
				continue;
			}

			if (item.channel == channel) {
				// Long notes use an absolute difference within the same window. They compete with
				// tap notes on one scale of distance.
				double num3 = System.Math.Abs (item.model.time - MusicManager.instance.audioTime);
				if (num3 > 0.275f * noteTravellingTime) {
					continue;
				}

				if (num3 < num) {
					num = num3;
					result = item;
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
		for (int num2 = modelsIndex; num2 < models.Count; num2++) {
			NoteModel noteModel = models [num2];
			// A note is started noteTravellingTime + 0.5 s before its hit time. Because models is
			// sorted, the first note not yet due ends the scan. modelsIndex only moves forward, so
			// each model is started once.
			if (noteModel.time - noteTravellingTime - 0.5f > MusicManager.instance.audioTime) {
				break;
			}

			if (noteModel.type == NoteModel.Type.TapNote) {
				GameSceneTapNote gameSceneTapNote2 = ObtainTapNoteForModel ((TapNoteModel)noteModel);
				gameSceneTapNote2.StartNote ();
			} else if (noteModel.type == NoteModel.Type.LongNote) {
				GameSceneLongNote gameSceneLongNote = ObtainLongNoteForModel ((LongNoteModel)noteModel);
				gameSceneLongNote.StartNote ();
			} else if (noteModel.type == NoteModel.Type.WaypointNote) {
				WaypointNoteModel model = (WaypointNoteModel)noteModel;
				GameSceneWaypointNote gameSceneWaypointNote = ObtainWaypointNoteForModel (model);
				// The waypoint set must exist for the group. Sets are created only for path notes
				// in SetNoteModels.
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

			modelsIndex++;
		}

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

		for (int num = 0; num < rotateRingNotePool.Count; num++) {
			rotateRingNotePool [num].UpdateNote (audioTime);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void SpawnNotes (Song songData, Play play)
	{
		SetNoteModels (songData.ButtonCount, songData.notes, play);
		// These counts pre-fill the pools. Move-button and move-ring pools start empty and grow on
		// first use.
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
		GameObject gameObject = Object.Instantiate (tapNotePrefab);
		gameObject.name = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T (238834);
		gameObject.transform.parent = noteContainer.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.tag = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T (238854);
		GameSceneTapNote component = gameObject.GetComponent<GameSceneTapNote> ();
		component.noteManager = this;
		tapNotePool.Add (component);
		return component;
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private GameSceneTapNote ObtainTapNoteForModel (TapNoteModel model)
	{
		GameSceneTapNote gameSceneTapNote = null;
		// The scan starts at the cursor and wraps once over the pool, taking the first inactive
		// note. The cursor advances by one, not to the found slot. When every note is active, the
		// pool grows by one.
		for (int i = tapNotePoolIndex; i < tapNotePoolIndex + tapNotePool.Count; i++) {
			int index = i % tapNotePool.Count;
			if (tapNotePool [index].state == GameSceneTapNote.State.Idle) {
				tapNotePoolIndex = (tapNotePoolIndex + 1) % tapNotePool.Count;
				gameSceneTapNote = tapNotePool [index];
				break;
			}
		}

		if (gameSceneTapNote == null) {
			gameSceneTapNote = InstantiateTapNote ();
		}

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
		GameSceneLongNote component = gameObject.GetComponent<GameSceneLongNote> ();
		component.noteManager = this;
		longNotePool.Add (component);
		return component;
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private GameSceneLongNote ObtainLongNoteForModel (LongNoteModel model)
	{
		GameSceneLongNote gameSceneLongNote = null;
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
		GameSceneWaypointNote component = gameObject.GetComponent<GameSceneWaypointNote> ();
		component.noteManager = this;
		waypointNotePool.Add (component);
		return component;
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private GameSceneWaypointNote ObtainWaypointNoteForModel (WaypointNoteModel model)
	{
		GameSceneWaypointNote gameSceneWaypointNote = null;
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
		GameSceneGuideLineNote component = gameObject.GetComponent<GameSceneGuideLineNote> ();
		component.noteManager = this;
		guideLineNotePool.Add (component);
		return component;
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
		GameSceneMoveButtonNote component = gameObject.GetComponent<GameSceneMoveButtonNote> ();
		component.noteManager = this;
		moveButtonNotePool.Add (component);
		return component;
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private GameSceneMoveButtonNote ObtainMoveButtonNoteForModel (MoveButtonNoteModel model)
	{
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
		GameSceneMoveRingNote component = gameObject.GetComponent<GameSceneMoveRingNote> ();
		component.noteManager = this;
		moveRingNotePool.Add (component);
		return component;
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private GameSceneMoveRingNote ObtainMoveRingNoteForModel (MoveRingNoteModel model)
	{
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
		GameSceneRotateRingNote component = gameObject.GetComponent<GameSceneRotateRingNote> ();
		component.noteManager = this;
		rotateRingNotePool.Add (component);
		return component;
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
		GameObject gameObject = Object.Instantiate (innerPathNotePrefab);
		gameObject.transform.parent = noteContainer.transform;
		// The path note copies the long note prefab's scale. It is created inactive, and the
		// caller must activate it.
		gameObject.transform.localScale = longNotePrefab.transform.localScale;
		gameObject.transform.localPosition = new Vector3 (0f, 0f, 0f);
		gameObject.SetActive (value: false);
		GameScenePathNote component = gameObject.GetComponent<GameScenePathNote> ();
		component.model = model;
		component.channel = model.channel;
		// The path note reaches its target at the model's start time.
		component.timeToReachTarget = model.time;
		component.tag = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T (238854);
		gameObject.name = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T (241924);
		return component;
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnNotePressed (GameSceneNote note, NotePressedGrade grade, bool shouldDestroy)
	{
		GameSceneGameManager.instance.UpdateScore (grade);
		// The comparison is on the exact type, so subclasses of these note classes take none of
		// these branches and only get the score update.
		if (note.GetType () == typeof (GameSceneTapNote)) {
			GameSceneTapNote gameSceneTapNote = (GameSceneTapNote)note;
			GameSceneRingButton gameSceneRingButton = GameSceneRing.instance.buttons [note.channel];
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
			GameSceneRingButton gameSceneRingButton2 = GameSceneRing.instance.buttons [note.channel];
			// shouldDestroy marks the tail of a long note. Otherwise the head was hit and the hold
			// effect starts.
			if (shouldDestroy) {
				if (grade == NotePressedGrade.Perfect) {
					GameSceneEffectManager.instance.CreateRippleEffect (gameSceneRingButton2.transform.position);
				}

				answerSoundManager.PlayForLongNoteEnd (grade);
				gameSceneRingButton2.longNoteEffect.Disable ();
				GameSceneEffectManager.instance.RequestGradeEffect (gameSceneRingButton2.transform.position, grade);
			}
			else {
				if (grade == NotePressedGrade.Perfect) {
					GameSceneEffectManager.instance.CreateRippleEffect (gameSceneRingButton2.transform.position);
				}

				answerSoundManager.PlayForLongNoteStart (grade);
				gameSceneRingButton2.longNoteEffect.Enable (grade, gameSceneLongNote);
				GameSceneEffectManager.instance.RequestGradeEffect (gameSceneLongNote.GetHeadGlobalPosition (), grade);
			}
		}
		else if (note.GetType () == typeof (GameSceneWaypointNote)) {
			GameSceneWaypointNote gameSceneWaypointNote = (GameSceneWaypointNote)note;
			int group = gameSceneWaypointNote.model.group;
			int index = gameSceneWaypointNote.model.index;
			GameSceneWaypointNoteSet gameSceneWaypointNoteSet = waypointNoteSets [group];
			// An undetermined waypoint grade shows the Good effect but no grade popup.
			if (grade == NotePressedGrade.Undetermined) {
				GameSceneEffectManager.instance.RequestWaypointNoteEffect (gameSceneWaypointNote.GetGlobalPosition (), NotePressedGrade.Good);
			}
			else {
				GameSceneEffectManager.instance.RequestWaypointNoteEffect (gameSceneWaypointNote.GetGlobalPosition (), grade);
				GameSceneEffectManager.instance.RequestGradeEffect (gameSceneWaypointNote.GetGlobalPosition (), grade);
			}
		}

		// Only notes flagged for destruction return to the pool. A long note head stays active
		// through its hold.
		if (shouldDestroy) {
			StopNote (note);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnNoteMissed (GameSceneNote note)
	{
		// System notes never add a miss to the score.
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
			// A long note whose head was also missed adds a second miss on top of the one above,
			// one for each end.
			if (gameSceneLongNote.headGrade == NotePressedGrade.Miss) {
				GameSceneEffectManager.instance.RequestGradeEffect (gameSceneLongNote.GetHeadGlobalPosition (), NotePressedGrade.Miss);
				GameSceneEffectManager.instance.RequestGradeEffect (gameSceneLongNote.GetTailGlobalPosition (), NotePressedGrade.Miss);
				GameSceneGameManager.instance.UpdateScore (NotePressedGrade.Miss);
			}
			else {
				GameSceneEffectManager.instance.RequestGradeEffect (gameSceneLongNote.GetTailGlobalPosition (), NotePressedGrade.Miss);
			}
		}

		// A missed note is always stopped, which frees it for the pool.
		StopNote (note);
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnNoteArrived (GameSceneNote note)
	{
		// Auto mode presses every note Perfect as it arrives, as the calibration scene's manager does.
		if (autoMode) {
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
			OnNotePressed (note, NotePressedGrade.Perfect, true);
			ring.buttons [note.channel].EndFlashingForLongNote ();
		}
	}

	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override List<GameSceneWaypointNote> GetWaypointNotePool ()
	{
		return waypointNotePool;
	}
}
