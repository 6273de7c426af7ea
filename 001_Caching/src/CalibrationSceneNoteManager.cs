/*
 * Turns a song's note list into one time-sorted queue and shows those notes over time in the
 * calibration scene, reusing pooled note objects. SetNoteModels drops notes on channels the ring
 * lacks, turns each path note into evenly spaced waypoint notes, and adds a guide line wherever
 * two or more note events share a time. SpawnNotes runs that step and then pre-fills the pools, so
 * it must be called before UpdateNotes. Each frame, UpdateNotes moves modelsIndex forward over
 * notes whose spawn time has come and ticks every pooled note. The notes call back into
 * OnNoteArrived, OnNotePressed and OnNoteMissed, which request effects, drive auto mode and stop
 * finished notes.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class CalibrationSceneNoteManager : AbstractNoteManager
{
    /// <summary>
    /// Extra lead time in seconds, added to the travel time, before a note's hit time at which
    /// UpdateNotes spawns it.
    /// </summary>
    public const float spawnDuration = 0.5f;

    /// <summary>
    /// Set in Awake, so the last instance to wake is the one reachable here.
    /// </summary>
    public static CalibrationSceneNoteManager instance = null;

    public GameSceneRing ring;
    public GameObject noteContainer;

    /// <summary>
    /// When true, OnNoteArrived and OnLongNoteTailArrived press notes with a Perfect grade on the
    /// player's behalf.
    /// </summary>
    public bool autoMode;

    /// <summary>
    /// Position in models of the next note not yet spawned. UpdateNotes only moves it forward, and
    /// SetNoteModels resets it to 0.
    /// </summary>
    public int modelsIndex = 0;
    /// <summary>
    /// Every playable note sorted by ascending time. Ties keep the order in which SetNoteModels saw
    /// them.
    /// </summary>
    private List<NoteModel> models = new List<NoteModel>();

    /// <summary>
    /// Each pool list holds every scene note ever made for its kind, busy or idle, and the list
    /// grows when no idle entry is found. The matching index is where the next circular search for
    /// an idle entry begins.
    /// </summary>
    public int tapNotePoolIndex = 0;
    public List<GameSceneTapNote> tapNotePool = null;
    public int longNotePoolIndex = 0;
    public List<GameSceneLongNote> longNotePool = null;
    public int waypointNotePoolIndex = 0;
    public List<GameSceneWaypointNote> waypointNotePool = null;
    public int guideLineNotePoolIndex = 0;
    public List<GameSceneGuideLineNote> guideLineNotePool = null;
    public int moveButtonNotePoolIndex = 0;
    public List<GameSceneMoveButtonNote> moveButtonNotePool = null;
    public int moveRingNotePoolIndex = 0;
    public List<GameSceneMoveRingNote> moveRingNotePool = null;
    public int rotateRingNotePoolIndex = 0;
    public List<GameSceneRotateRingNote> rotateRingNotePool = null;

    public GameObject tapNotePrefab;
    public GameObject longNotePrefab;
    public GameObject waypointNotePrefab;
    public GameObject innerPathNotePrefab;
    public GameObject guideLineNotePrefab;

    public GameObject rotateRingNotePrefab;
    public GameObject moveRingNotePrefab;
    public GameObject moveButtonNotePrefab;
    
    /// <summary>
    /// Keyed by the source path note's id, which each of its waypoint models carries as group.
    /// UpdateNotes and OnNotePressed look sets up here, and a missing key throws
    /// KeyNotFoundException.
    /// </summary>
    public Dictionary<int, GameSceneWaypointNoteSet> waypointNoteSets = null;

    private AudioSource audioSource = null;
    public AudioClip answerSoundClip = null;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void Awake()
    {
        // Registers the singleton before any other component's Start can read it.
        instance = this;

        audioSource = GetComponent<AudioSource>();

        float tempNoteSpeed = GlobalVariables.GetNoteSpeed();
        // Travel time is the inverse of note speed, so a speed of 2 gives 0.5 seconds.
        noteTravellingTime = (1f / tempNoteSpeed);
    }

    /// <summary>
    /// Rebuilds models from noteModels, and also edits the caller's list: out-of-range and path
    /// notes are removed from it and generated waypoint and guide line models are appended.
    /// Resetting modelsIndex means spawning restarts from the first note.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetNoteModels(int buttonCount, List<NoteModel> noteModels)
    {
        SkyLogger.Log("Notemodels length: " + noteModels.Count);

        models.Clear();
        modelsIndex = 0;

        // temp collects generated models, and removing collects models to strip from the input.
        // Both are applied only after the loop so the list is not changed while it is being
        // iterated.
        List<NoteModel> temp = new List<NoteModel>();
        List<NoteModel> removing = new List<NoteModel>();
        // Groups tap and long-note events by time rounded to hundredths of a second. Events in the
        // same bucket get a shared guide line later.
        var timeByNotes = new Dictionary<int, List<NoteModel>>();
        this.waypointNoteSets = new Dictionary<int, GameSceneWaypointNoteSet>();

        foreach (NoteModel noteModel in noteModels)
        {
            // A note whose channel index has no matching ring button is dropped, e.g. channel 6
            // when buttonCount is 6.
            if (noteModel.channel >= buttonCount)
            {
                removing.Add(noteModel);
            }
            else
            {
                if (noteModel.type == NoteModel.Type.TapNote)
                {
                    // Rounds to the nearest hundredth, so 1.234 s gives key 123 and 1.236 s gives
                    // key 124. Notes whose times round to the same hundredth share a bucket.
                    int timeInIntegerHundredths = Mathf.RoundToInt((noteModel.time * 100));
                    if (!timeByNotes.ContainsKey(timeInIntegerHundredths))
                    {
                        timeByNotes[timeInIntegerHundredths] = new List<NoteModel>();
                    }
                    timeByNotes[timeInIntegerHundredths].Add(noteModel);
                } else if (noteModel.type == NoteModel.Type.LongNote)
                {
                    // A long note adds itself to two buckets, one for its head and one for its
                    // tail. With time 2.0 and duration 1.5, the keys are 200 and 350.
                    var longNote = (LongNoteModel)noteModel;
                    {
                        int timeInIntegerHundredths = Mathf.RoundToInt((noteModel.time * 100));
                        if (!timeByNotes.ContainsKey(timeInIntegerHundredths))
                        {
                            timeByNotes[timeInIntegerHundredths] = new List<NoteModel>();
                        }
                        timeByNotes[timeInIntegerHundredths].Add(noteModel);
                    }
                    {
                        // If the duration is under half a hundredth, head and tail round to the
                        // same key. The bucket then holds two entries from one note, which is
                        // enough for a guide line.
                        int timeInIntegerHundredths = Mathf.RoundToInt((noteModel.time + longNote.duration) * 100);
                        if (!timeByNotes.ContainsKey(timeInIntegerHundredths))
                        {
                            timeByNotes[timeInIntegerHundredths] = new List<NoteModel>();
                        }
                        timeByNotes[timeInIntegerHundredths].Add(noteModel);
                    }

                }

                // Not in the else-if chain above, but a path note never matches the tap or long
                // checks, so it only reaches this block.
                if (noteModel.type == NoteModel.Type.PathNote)
                {

                    PathNoteModel pathNote = (PathNoteModel)noteModel;

                    List<Vector2> samples = new List<Vector2>();

                    List<Vector2> keypoints = new List<Vector2>();

                    // The control polygon runs from the start button through the model's keypoints
                    // to the target button. Button local positions are divided by 10 before being
                    // joined with the keypoints.
                    keypoints.Add(((Vector2)GameSceneRing.instance.buttons[noteModel.channel].transform.localPosition) / 10);
                    keypoints.AddRange(pathNote.keypoints);
                    keypoints.Add(((Vector2)GameSceneRing.instance.buttons[pathNote.targetChannel].transform.localPosition) / 10);

                    if (pathNote.algorithm == PathNoteModel.Algorithm.Curve)
                    {
                        // An algorithm other than Curve or Spline leaves samples empty. The
                        // distance loop then yields 0 and no waypoints are made.
                        samples.AddRange(GameScenePathNote.MakeSmoothCurve(keypoints, 100));
                    }
                    else if (pathNote.algorithm == PathNoteModel.Algorithm.Spline)
                    {
                        // Both smoothing calls take 100 as their second argument, so samples is a
                        // polyline of points along the path.
                        samples.AddRange(GameScenePathNote.MakeSmoothCurveBySpline(keypoints, 100));
                    }

                    // The set is registered empty. Waypoint scene notes join it one at a time in
                    // UpdateNotes through OnNoteJoined.
                    GameSceneWaypointNoteSet waypointNoteSet = new GameSceneWaypointNoteSet();

                    float totalDistance = 0;

                    // Arc length is the sum of the straight segment lengths between consecutive
                    // samples.
                    for (int i = 1; i < samples.Count; i++)
                    {
                        float dx = samples[i].x - samples[i - 1].x;
                        float dy = samples[i].y - samples[i - 1].y;
                        totalDistance += Mathf.Sqrt(dx * dx + dy * dy);
                    }

                    // Used as the target spacing in path units between waypoints, despite the
                    // name.
                    float notesPerSecond = 2.75f;

                    float spacing = 0;
                    int spacings = 0;

                    // Picks the even spacing nearest to 2.75 from two candidates. Take
                    // totalDistance 10: 10/2.75 = 3.64, truncated to 3, gives 3.33, and truncated
                    // 4.64 gives 4, so 2.5. 2.5 is closer, so spacing becomes 2.5 and spacings
                    // becomes RoundToInt(3.64) + 2 = 6.
                    float firstFound = totalDistance / (int)(totalDistance / notesPerSecond);

                    float secondFound = totalDistance / (int)(totalDistance / notesPerSecond + 1);

                    if (Mathf.Abs(notesPerSecond - firstFound) < Mathf.Abs(notesPerSecond - secondFound))
                    {
                        spacing = firstFound;
                        spacings = Mathf.RoundToInt(totalDistance / notesPerSecond) + 1;
                    }
                    else
                    {
                        spacing = secondFound;
                        spacings = Mathf.RoundToInt(totalDistance / notesPerSecond) + 2;
                    }

                    List<WaypointNoteModel> waypointNoteModels = new List<WaypointNoteModel>();

                    int sampleCount = samples.Count;

                    float accumulatedDistance = 0;

                    int index = 0;

                    // Walks the polyline, adding each segment length to accumulatedDistance. At
                    // most one waypoint is placed per segment, at index * spacing along the path.
                    for (int sampleIndex = 1; sampleIndex < sampleCount; sampleIndex++)
                    {
                        Vector2 sampleNext = samples[sampleIndex];
                        Vector2 samplePrevious = samples[sampleIndex - 1];

                        float dx = sampleNext.x - samplePrevious.x;
                        float dy = sampleNext.y - samplePrevious.y;

                        float distance = Mathf.Sqrt(dx * dx + dy * dy);

                        float targetDistance = index * spacing;

                        // On the last segment a point is emitted even when its target lies further
                        // on. proportion can then exceed 1, so that point is placed past the final
                        // sample along the last segment's direction.
                        if (targetDistance <= accumulatedDistance + distance || sampleIndex == sampleCount - 1)
                        {

                            // Linear interpolation inside the segment. Target 2.5 with accumulated
                            // 2.0 and segment length 1.0 gives proportion 0.5, the segment's
                            // midpoint.
                            float proportion = (targetDistance - accumulatedDistance) / distance;

                            float px = dx * proportion;
                            float py = dy * proportion;

                            WaypointNoteModel waypointNote = new WaypointNoteModel();
                            waypointNote.type = NoteModel.Type.WaypointNote;
                            // The waypoint's hit time is the path start plus standby, plus that
                            // fraction of draggingDuration. With spacings 6, index 3 is reached
                            // halfway through dragging.
                            waypointNote.time = noteModel.time + pathNote.standbyDuration + pathNote.draggingDuration * (index * 1f / spacings);
                            waypointNote.positionX = samplePrevious.x + px;
                            waypointNote.positionY = samplePrevious.y + py;
                            waypointNote.group = pathNote.id;
                            waypointNote.index = index;
                            waypointNoteModels.Add(waypointNote);

                            index++;

                        }

                        accumulatedDistance += distance;
                    }

                    // A second pass, because each rotation needs the neighbouring waypoint's
                    // position.
                    for (int index2 = 0; index2 < waypointNoteModels.Count; index2++)
                    {
                        WaypointNoteModel waypointNote = waypointNoteModels[index2];

                        if (index2 < waypointNoteModels.Count - 1)
                        {
                            float positionX = waypointNoteModels[index2].positionX;
                            float positionY = waypointNoteModels[index2].positionY;
                            float nextPositionX = waypointNoteModels[index2 + 1].positionX;
                            float nextPositionY = waypointNoteModels[index2 + 1].positionY;
                            // Faces toward the next waypoint. The -90 turns an angle measured from
                            // +X into one measured from +Y, so direction (0,1) gives 0 degrees and
                            // (1,0) gives -90.
                            waypointNote.rotation = Mathf.Atan2(nextPositionY - positionY, nextPositionX - positionX) * Mathf.Rad2Deg - 90;
                            waypointNote.isLastOfGroup = false;
                        }
                        else
                        {
                            // The last waypoint takes its heading from the segment arriving from
                            // the previous one, and is flagged as the group's end.
                            float previousPositionX = waypointNoteModels[index2 - 1].positionX;
                            float previousPositionY = waypointNoteModels[index2 - 1].positionY;
                            float positionX = waypointNoteModels[index2].positionX;
                            float positionY = waypointNoteModels[index2].positionY;
                            waypointNote.rotation = Mathf.Atan2(positionY - previousPositionY, positionX - previousPositionX) * Mathf.Rad2Deg - 90;
                            waypointNote.isLastOfGroup = true;
                        }
                        
                        temp.Add(waypointNote);
                    }

                    // The path note itself is never spawned. Only its generated waypoints enter
                    // models.
                    removing.Add(noteModel);

                    // Dictionary.Add throws if two path notes share an id.
                    this.waypointNoteSets.Add(pathNote.id, waypointNoteSet);

                }
            }
        }

        // Holds the last multipleGroup value given out. Starting at -1 makes the first shared-time
        // tap cluster group 0, and later clusters alternate 1, 0, 1, in dictionary enumeration
        // order.
        int guidelineMultipleGroup = -1;
        foreach (KeyValuePair<int, List<NoteModel>> pair in timeByNotes)
        {
            int timeInIntegerHundredths = pair.Key;
            List<NoteModel> noteModelsAtTime = pair.Value;

            // A guide line is made for any bucket with two or more entries, whether taps,
            // long-note heads or tails.
            if (noteModelsAtTime.Count <= 1)
            {
                continue;
            }
            var guideLineNote = new GuideLineNoteModel();
            guideLineNote.type = NoteModel.Type.GuideLineNote;
            guideLineNote.time = timeInIntegerHundredths / 100f;
            temp.Add(guideLineNote);

            int tapNoteCount = 0;
            foreach (var noteModel in noteModelsAtTime)
            {
                if (noteModel.type == NoteModel.Type.TapNote)
                {
                    tapNoteCount += 1;
                }
            }

            // multipleGroup is assigned only where at least two tap notes share the time. A bucket
            // of one tap plus a long-note end gets a guide line but leaves the alternation
            // unchanged.
            if (tapNoteCount <= 1)
            {
                continue;
            }

            int group = (guidelineMultipleGroup + 1) % 2;
            foreach (var noteModel in noteModelsAtTime)
            {
                if (noteModel.type == NoteModel.Type.TapNote)
                {
                    var tapNote = (TapNoteModel)noteModel;
                    tapNote.multipleGroup = group;
                }
            }
            // The guide line takes the same group value as its taps so they can be styled
            // together.
            guideLineNote.multipleGroup = group;
            guidelineMultipleGroup = group;
        }

        // Contains compares references, so only the exact model objects collected above are
        // removed.
        noteModels.RemoveAll(x => removing.Contains(x));
        noteModels.AddRange(temp);

        // Insertion sort that scans backwards from the end. Each note goes after the last model
        // whose time is not greater, so equal times keep input order. Models times [1, 2, 2] plus
        // a new 2 gives insertion at index 3. Already-sorted input costs one comparison per note.
        foreach (NoteModel noteModel in noteModels)
        {
            bool inserted = false;

            for (int index = models.Count - 1; index >= 0; index--)
            {
                if (models[index].time <= noteModel.time)
                {
                    models.Insert(index + 1, noteModel);
                    inserted = true;
                    break;
                }
            }

            if (!inserted)
            {
                models.Insert(0, noteModel);
            }
        }
    }

    /// <summary>
    /// Hands a finished note back to its own StopNote. The spawn loops expect that to return the
    /// note to the Idle state so it can be reused.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void StopNote(GameSceneNote note)
    {
        note.StopNote();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void UpdateNotes(double audioTime)
    {
        // Spawn note which should be placed to board
        for (int notesIndex = modelsIndex; notesIndex < models.Count; notesIndex++)
        {
            NoteModel noteModel = models[notesIndex];

            // Spawns once the clock reaches time − travel − spawnDuration. With travel 0.5, a note
            // at 10.0 s spawns at 9.0 s. The break relies on models being sorted, so one future
            // note ends the scan for this frame.
            if (noteModel.time - noteTravellingTime - spawnDuration > MusicManager.instance.audioTime)
            {
                break;
            }

            if (noteModel.type == NoteModel.Type.TapNote)
            {

                GameSceneTapNote newTapNote = ObtainTapNoteForModel((TapNoteModel)noteModel);
                newTapNote.StartNote();

            } else if (noteModel.type == NoteModel.Type.LongNote)
            {

                GameSceneLongNote newLongNote = ObtainLongNoteForModel((LongNoteModel)noteModel);
                newLongNote.StartNote();

            } else if (noteModel.type == NoteModel.Type.WaypointNote)
            {

                var waypointNote = (WaypointNoteModel)noteModel;
                GameSceneWaypointNote newWaypointNote = ObtainWaypointNoteForModel(waypointNote);
                // The set must be attached and joined before StartNote so the note starts already
                // knowing its group.
                GameSceneWaypointNoteSet waypointNoteSet = this.waypointNoteSets[newWaypointNote.model.group];
                waypointNoteSet.OnNoteJoined(newWaypointNote);
                newWaypointNote.noteSet = waypointNoteSet;
                newWaypointNote.StartNote();

            } else if (noteModel.type == NoteModel.Type.GuideLineNote)
            {
                var guidelineNote = ObtainGuideLineNoteForModel((GuideLineNoteModel)noteModel);
                guidelineNote.StartNote();
            } else if (noteModel.type == NoteModel.Type.MoveButtonNote)
            {
                var moveButtonNote = ObtainMoveButtonNoteForModel((MoveButtonNoteModel)noteModel);
                moveButtonNote.StartNote();
            } else if (noteModel.type == NoteModel.Type.MoveRingNote)
            {
                var moveRingNote = ObtainMoveRingNoteForModel((MoveRingNoteModel)noteModel);
                moveRingNote.StartNote();
            } else if (noteModel.type == NoteModel.Type.RotateRingNote)
            {
                var rotateRingNote = ObtainRotateRingNoteForModel((RotateRingNoteModel)noteModel);
                rotateRingNote.StartNote();
            }
            
            // Advanced after every model the clock has reached, including types none of the
            // branches handle, so no model is looked at twice.
            modelsIndex++;
        }

        // Every pooled note is ticked each frame, idle ones included, and each one's own
        // UpdateNote handles its state.
        for (int index = 0; index < tapNotePool.Count; index++)
        {
            tapNotePool[index].UpdateNote(audioTime);
        }

        for (int index = 0; index < longNotePool.Count; index++)
        {
            longNotePool[index].UpdateNote(audioTime);
        }

        for (int index = 0; index < waypointNotePool.Count; index++)
        {
            waypointNotePool[index].UpdateNote(audioTime);
        }

        for (int index = 0; index < guideLineNotePool.Count; index++)
        {
            guideLineNotePool[index].UpdateNote(audioTime);
        }

        for (int index = 0; index < moveButtonNotePool.Count; index++)
        {

            moveButtonNotePool[index].UpdateNote(audioTime);

        }

        for (int index = 0; index < moveRingNotePool.Count; index++)
        {

            moveRingNotePool[index].UpdateNote(audioTime);

        }

        for (int index = 0; index < rotateRingNotePool.Count; index++)
        {

            rotateRingNotePool[index].UpdateNote(audioTime);

        }
    }

    /// <summary>
    /// Entry point for a song. Models are built first, then the pools are pre-filled with 20 tap, 5
    /// long, 20 waypoint, 4 guide line and 2 rotate-ring notes. The pool lists must be non-null
    /// here since Add is called on them. Pools not pre-filled here start empty and grow on first
    /// demand.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SpawnNotes(Song songData)
    {
        SetNoteModels(songData.ButtonCount, songData.notes);

        for (int notePoolIndex = 0; notePoolIndex < 20; notePoolIndex++)
        {
            InstantiateTapNote();
        }

        for (int notePoolIndex = 0; notePoolIndex < 5; notePoolIndex++)
        {
            InstantiateLongNote();
        }

        for (int notePoolIndex = 0; notePoolIndex < 20; notePoolIndex++)
        {
            InstantiateWaypointNote();
        }

        for (int notePoolIndex = 0; notePoolIndex < 4; notePoolIndex++)
        {
            InstantiateGuideLineNote();
        }

        for (int notePoolIndex = 0; notePoolIndex < 2; notePoolIndex++)
        {
            InstantiateRotateRingNote();
        }
    }

    /// <summary>
    /// Makes one pooled tap note under noteContainer with scale and position reset. It carries a
    /// back-reference to this manager so the note can report arrivals, presses and misses.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private GameSceneTapNote InstantiateTapNote()
    {
        GameObject newTapNote = Instantiate(tapNotePrefab);
        newTapNote.name = "TapNote_";
        newTapNote.transform.parent = noteContainer.transform;
        newTapNote.transform.localScale = Vector3.one;
        newTapNote.transform.localPosition = Vector3.zero;
        newTapNote.tag = "note_tap";
        GameSceneTapNote gameSceneTapNote = newTapNote.GetComponent<GameSceneTapNote>();
        gameSceneTapNote.noteManager = this;
        tapNotePool.Add(gameSceneTapNote);
        return gameSceneTapNote;
    }

    /// <summary>
    /// Scans the pool circularly from tapNotePoolIndex for the first Idle note. With 20 notes and
    /// index 18, the order is 18, 19, 0, 1. On a hit the start index moves up by one from its old
    /// value, not to the slot found. With an empty pool the loop does not run.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    GameSceneTapNote ObtainTapNoteForModel(TapNoteModel model)
    {
        GameSceneTapNote sceneTapNote = null;

        for (int index = tapNotePoolIndex; index < tapNotePoolIndex + tapNotePool.Count; index++)
        {
            int poolCount = index % tapNotePool.Count;

            if (tapNotePool[poolCount].state == GameSceneTapNote.State.Idle)
            {
                tapNotePoolIndex = (tapNotePoolIndex + 1) % tapNotePool.Count;
                sceneTapNote = tapNotePool[poolCount];
                break;
            }
        }

        // If no note is idle, the pool grows by one instead of failing, so heavy passages cost an
        // instantiation.
        if (sceneTapNote == null)
        {
            sceneTapNote = InstantiateTapNote();
        }

        // The channel is copied onto the scene note because the press and miss handlers index ring
        // buttons by note.channel.
        sceneTapNote.channel = model.channel;
        sceneTapNote.model = model;

        return sceneTapNote;
    }

    /// <summary>
    /// Same setup as the tap note, for the long-note prefab.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    GameSceneLongNote InstantiateLongNote()
    {
        GameObject newLongNote = Instantiate(longNotePrefab);
        newLongNote.name = "LongNote_";
        newLongNote.transform.parent = noteContainer.transform;
        newLongNote.transform.localScale = Vector3.one;
        newLongNote.transform.localPosition = Vector3.zero;
        newLongNote.tag = "note_tap";
        GameSceneLongNote gameSceneLongNote = newLongNote.GetComponent<GameSceneLongNote>();
        gameSceneLongNote.noteManager = this;
        longNotePool.Add(gameSceneLongNote);
        return gameSceneLongNote;
    }

    /// <summary>
    /// Same circular idle search and fall-back growth as ObtainTapNoteForModel, over the long-note
    /// pool.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    GameSceneLongNote ObtainLongNoteForModel(LongNoteModel model)
    {
        GameSceneLongNote sceneLongNote = null;

        for (int index = longNotePoolIndex; index < longNotePoolIndex + longNotePool.Count; index++)
        {

            int poolCount = index % longNotePool.Count;

            if (longNotePool[poolCount].state == GameSceneLongNote.State.Idle)
            {

                longNotePoolIndex = (longNotePoolIndex + 1) % longNotePool.Count;
                sceneLongNote = longNotePool[poolCount];
                break;
            }
        }

        if (sceneLongNote == null)
        {
            sceneLongNote = InstantiateLongNote();
        }

        sceneLongNote.channel = model.channel;
        sceneLongNote.model = model;

        return sceneLongNote;

    }

    /// <summary>
    /// Same setup as the tap note, for the waypoint prefab.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    GameSceneWaypointNote InstantiateWaypointNote()
    {
        GameObject newWaypointNote = Instantiate(waypointNotePrefab);
        newWaypointNote.name = "WayNote_";
        newWaypointNote.transform.parent = noteContainer.transform;
        newWaypointNote.transform.localScale = Vector3.one;
        newWaypointNote.transform.localPosition = Vector3.zero;
        newWaypointNote.tag = "note_tap";
        GameSceneWaypointNote gameSceneWaypointNote = newWaypointNote.GetComponent<GameSceneWaypointNote>();
        gameSceneWaypointNote.noteManager = this;
        waypointNotePool.Add(gameSceneWaypointNote);

        return gameSceneWaypointNote;
    }

    /// <summary>
    /// Same circular idle search as the tap pool. UpdateNotes attaches the waypoint set after this
    /// returns.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    GameSceneWaypointNote ObtainWaypointNoteForModel(WaypointNoteModel model)
    {
        GameSceneWaypointNote sceneWaypointNote = null;

        for (int index = waypointNotePoolIndex; index < waypointNotePoolIndex + waypointNotePool.Count; index++)
        {

            int poolCount = index % waypointNotePool.Count;

            if (waypointNotePool[poolCount].state == GameSceneWaypointNote.State.Idle)
            {

                waypointNotePoolIndex = (waypointNotePoolIndex + 1) % waypointNotePool.Count;
                sceneWaypointNote = waypointNotePool[poolCount];
                break;
            }
        }

        if (sceneWaypointNote == null)
        {
            sceneWaypointNote = InstantiateWaypointNote();
        }

        sceneWaypointNote.channel = model.channel;
        sceneWaypointNote.model = model;

        return sceneWaypointNote;

    }

    /// <summary>
    /// Same setup as the tap note, for the guide-line prefab.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    GameSceneGuideLineNote InstantiateGuideLineNote()
    {
        GameObject newGuideLineNote = Instantiate(guideLineNotePrefab);
        newGuideLineNote.name = "GuideLineNote_";
        newGuideLineNote.transform.parent = noteContainer.transform;
        newGuideLineNote.transform.localScale = Vector3.one;
        newGuideLineNote.transform.localPosition = Vector3.zero;
        newGuideLineNote.tag = "note_tap";
        GameSceneGuideLineNote gameSceneGuideLineNote = newGuideLineNote.GetComponent<GameSceneGuideLineNote>();
        gameSceneGuideLineNote.noteManager = this;
        guideLineNotePool.Add(gameSceneGuideLineNote);
        return gameSceneGuideLineNote;
    }

    /// <summary>
    /// Same circular search. No channel is set because guide lines belong to no button.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    GameSceneGuideLineNote ObtainGuideLineNoteForModel(GuideLineNoteModel model)
    {
        GameSceneGuideLineNote sceneGuideLineNote = null;

        for (int index = guideLineNotePoolIndex; index < guideLineNotePoolIndex + guideLineNotePool.Count; index++)
        {

            int poolCount = index % guideLineNotePool.Count;

            if (guideLineNotePool[poolCount].state == GameSceneGuideLineNote.State.Idle)
            {

                guideLineNotePoolIndex = (guideLineNotePoolIndex + 1) % guideLineNotePool.Count;
                sceneGuideLineNote = guideLineNotePool[poolCount];
                break;
            }
        }

        if (sceneGuideLineNote == null)
        {
            sceneGuideLineNote = InstantiateGuideLineNote();
        }

        sceneGuideLineNote.model = model;

        return sceneGuideLineNote;
    }

    /// <summary>
    /// Same setup as the tap note. This pool is not pre-filled, so the first MoveButtonNote model
    /// creates the first instance.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    GameSceneMoveButtonNote InstantiateMoveButtonNote()
    {
        GameObject newMoveButtonNote = Instantiate(moveButtonNotePrefab);
        newMoveButtonNote.name = "MoveButtonNote_";
        newMoveButtonNote.transform.parent = noteContainer.transform;
        newMoveButtonNote.transform.localScale = Vector3.one;
        newMoveButtonNote.transform.localPosition = Vector3.zero;
        newMoveButtonNote.tag = "note_tap";
        GameSceneMoveButtonNote gameSceneMoveButtonNote = newMoveButtonNote.GetComponent<GameSceneMoveButtonNote>();
        gameSceneMoveButtonNote.noteManager = this;
        moveButtonNotePool.Add(gameSceneMoveButtonNote);
        return gameSceneMoveButtonNote;
    }

    /// <summary>
    /// Same circular search. Only the model is assigned.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    GameSceneMoveButtonNote ObtainMoveButtonNoteForModel(MoveButtonNoteModel model)
    {
        GameSceneMoveButtonNote sceneMoveButtonNote = null;

        for (int index = moveButtonNotePoolIndex; index < moveButtonNotePoolIndex + moveButtonNotePool.Count; index++)
        {

            int poolCount = index % moveButtonNotePool.Count;

            if (moveButtonNotePool[poolCount].state == GameSceneMoveButtonNote.State.Idle)
            {

                moveButtonNotePoolIndex = (moveButtonNotePoolIndex + 1) % moveButtonNotePool.Count;
                sceneMoveButtonNote = moveButtonNotePool[poolCount];
                break;
            }
        }

        if (sceneMoveButtonNote == null)
        {
            sceneMoveButtonNote = InstantiateMoveButtonNote();
        }

        sceneMoveButtonNote.model = model;

        return sceneMoveButtonNote;
    }

    /// <summary>
    /// Same setup as the tap note. This pool is not pre-filled, so it grows on demand.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    GameSceneMoveRingNote InstantiateMoveRingNote()
    {
        GameObject newMoveRingNote = Instantiate(moveRingNotePrefab);
        newMoveRingNote.name = "MoveRingNote_";
        newMoveRingNote.transform.parent = noteContainer.transform;
        newMoveRingNote.transform.localScale = Vector3.one;
        newMoveRingNote.transform.localPosition = Vector3.zero;
        newMoveRingNote.tag = "note_tap";
        GameSceneMoveRingNote gameSceneMoveRingNote = newMoveRingNote.GetComponent<GameSceneMoveRingNote>();
        gameSceneMoveRingNote.noteManager = this;
        moveRingNotePool.Add(gameSceneMoveRingNote);
        return gameSceneMoveRingNote;
    }

    /// <summary>
    /// Same circular search over the move-ring pool. Only the model is assigned.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    GameSceneMoveRingNote ObtainMoveRingNoteForModel(MoveRingNoteModel model)
    {

        GameSceneMoveRingNote sceneMoveRingNote = null;

        for (int index = moveRingNotePoolIndex; index < moveRingNotePoolIndex + moveRingNotePool.Count; index++)
        {

            int poolCount = index % moveRingNotePool.Count;

            if (moveRingNotePool[poolCount].state == GameSceneMoveRingNote.State.Idle)
            {

                moveRingNotePoolIndex = (moveRingNotePoolIndex + 1) % moveRingNotePool.Count;
                sceneMoveRingNote = moveRingNotePool[poolCount];
                break;
            }
        }

        if (sceneMoveRingNote == null)
        {
            sceneMoveRingNote = InstantiateMoveRingNote();
        }

        sceneMoveRingNote.model = model;

        return sceneMoveRingNote;
    }

    /// <summary>
    /// Same setup as the tap note. SpawnNotes pre-fills two of these.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    GameSceneRotateRingNote InstantiateRotateRingNote()
    {
        GameObject newRotateRingNote = Instantiate(rotateRingNotePrefab);
        newRotateRingNote.name = "RotateRingNote_";
        newRotateRingNote.transform.parent = noteContainer.transform;
        newRotateRingNote.transform.localScale = Vector3.one;
        newRotateRingNote.transform.localPosition = Vector3.zero;
        newRotateRingNote.tag = "note_tap";
        GameSceneRotateRingNote gameSceneRotateRingNote = newRotateRingNote.GetComponent<GameSceneRotateRingNote>();
        gameSceneRotateRingNote.noteManager = this;
        rotateRingNotePool.Add(gameSceneRotateRingNote);
        return gameSceneRotateRingNote;
    }

    /// <summary>
    /// Same circular search over the rotate-ring pool. Only the model is assigned.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    GameSceneRotateRingNote ObtainRotateRingNoteForModel(RotateRingNoteModel model)
    {
        GameSceneRotateRingNote sceneRotateRingNote = null;

        for (int index = rotateRingNotePoolIndex; index < rotateRingNotePoolIndex + rotateRingNotePool.Count; index++)
        {

            int poolCount = index % rotateRingNotePool.Count;

            if (rotateRingNotePool[poolCount].state == GameSceneRotateRingNote.State.Idle)
            {

                rotateRingNotePoolIndex = (rotateRingNotePoolIndex + 1) % rotateRingNotePool.Count;
                sceneRotateRingNote = rotateRingNotePool[poolCount];
                break;
            }
        }

        if (sceneRotateRingNote == null)
        {
            sceneRotateRingNote = InstantiateRotateRingNote();
        }

        sceneRotateRingNote.model = model;

        return sceneRotateRingNote;
    }

    /// <summary>
    /// Makes a path note outside the pools and leaves it inactive, with its scale copied from the
    /// long-note prefab. The caller owns the returned object and must activate it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public GameScenePathNote CreatePathNote(PathNoteModel model)
    {
        GameObject newInnerPathNote = Instantiate(innerPathNotePrefab);

        newInnerPathNote.name = "InnerPathNote_";
        newInnerPathNote.transform.parent = noteContainer.transform;
        newInnerPathNote.transform.localScale = longNotePrefab.transform.localScale;
        newInnerPathNote.transform.localPosition = new Vector3(0, 0, 0);

        newInnerPathNote.SetActive(false);

        GameScenePathNote innerPathNote = newInnerPathNote.GetComponent<GameScenePathNote>();

        innerPathNote.model = model;
        // The target time is the path note's own start time.
        innerPathNote.timeToReachTarget = model.time;
        innerPathNote.channel = model.channel;
        innerPathNote.tag = "note_tap";

        return innerPathNote;

    }
    /// <summary>
    /// Called by notes and by auto mode when a note is hit. shouldDestroy decides whether the note
    /// is stopped at the end. GetType equality matches exact types only, so a subclass of these
    /// note types falls through to the final stop check without effects.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnNotePressed(GameSceneNote note, NotePressedGrade grade, bool shouldDestroy)
    {
        if (note.GetType() == typeof(GameSceneTapNote))
        {

            var tapNote = (GameSceneTapNote)note;
            GameSceneRingButton ringButton = GameSceneRing.instance.buttons[note.channel];

            // A Miss grade skips the hit effect but still shows the grade text on the next call.
            if (grade != NotePressedGrade.Miss)
            {
                GameSceneEffectManager.instance.RequestTapNoteEffect(ringButton.channelId, tapNote.GetGlobalPosition(), tapNote.spriteTransform.rotation, grade);
            }

            GameSceneEffectManager.instance.RequestGradeEffect(tapNote.GetGlobalPosition(), grade);

        }
        else if (note.GetType() == typeof(GameSceneLongNote))
        {

            var longNote = (GameSceneLongNote)note;
            GameSceneRingButton ringButton = GameSceneRing.instance.buttons[note.channel];

            // For a long note, shouldDestroy marks the end of the hold: the button's hold effect
            // is switched off and the grade is shown at the button. Otherwise this is the head
            // press, and the hold effect is switched on and tied to this note.
            if (shouldDestroy)
            {
                if (grade == NotePressedGrade.Perfect)
                {
                    GameSceneEffectManager.instance.CreateRippleEffect(ringButton.transform.position);
                }
                ringButton.longNoteEffect.Disable();
                GameSceneEffectManager.instance.RequestGradeEffect(ringButton.transform.position, grade);
            }
            else
            {
                if (grade == NotePressedGrade.Perfect)
                {
                    GameSceneEffectManager.instance.CreateRippleEffect(ringButton.transform.position);
                }
                ringButton.longNoteEffect.Enable(grade, longNote);
                GameSceneEffectManager.instance.RequestGradeEffect(longNote.GetHeadGlobalPosition(), grade);
            }
        }
        else if (note.GetType() == typeof(GameSceneWaypointNote))
        {

            var waypointNote = (GameSceneWaypointNote)note;
            WaypointNoteModel waypointNoteModel = waypointNote.model;

            int groupIndex = waypointNoteModel.group;
            GameSceneWaypointNoteSet waypointNoteSet = waypointNoteSets[groupIndex];

            // An Undetermined grade still plays the waypoint effect, styled as Good, but shows no
            // grade text.
            if (grade != NotePressedGrade.Undetermined)
            {
                GameSceneEffectManager.instance.RequestWaypointNoteEffect(waypointNote.GetGlobalPosition(), grade);
                GameSceneEffectManager.instance.RequestGradeEffect(waypointNote.GetGlobalPosition(), grade);
            }
            else
            {
                GameSceneEffectManager.instance.RequestWaypointNoteEffect(waypointNote.GetGlobalPosition(), NotePressedGrade.Good);
            }

        }

        // Stopping comes last so the effects above can still read the note's position.
        if (shouldDestroy)
        {
            StopNote(note);
        }

    }

    /// <summary>
    /// Every missed note is stopped. Taps get a miss effect and grade text, and long notes show
    /// grade text only.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnNoteMissed(GameSceneNote note)
    {
        if (note.GetType() == typeof(GameSceneTapNote))
        {

            var tapNote = (GameSceneTapNote)note;

            GameSceneEffectManager.instance.RequestTapNoteEffect(note.channel, tapNote.GetGlobalPosition(), tapNote.spriteTransform.rotation, NotePressedGrade.Miss);
            GameSceneEffectManager.instance.RequestGradeEffect(tapNote.GetGlobalPosition(), NotePressedGrade.Miss);

        }
        else if (note.GetType() == typeof(GameSceneLongNote))
        {

            var longNote = (GameSceneLongNote)note;

            // The head's Miss text appears only if the head itself was missed. The tail always
            // shows Miss, since reaching here means the hold was not completed.
            if (longNote.headGrade == NotePressedGrade.Miss)
            {
                GameSceneEffectManager.instance.RequestGradeEffect(longNote.GetHeadGlobalPosition(), NotePressedGrade.Miss);
            }
            GameSceneEffectManager.instance.RequestGradeEffect(longNote.GetTailGlobalPosition(), NotePressedGrade.Miss);

        }

        StopNote(note);

    }

    /// <summary>
    /// Only acts in auto mode. Otherwise arrival is left for real input to grade.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnNoteArrived(GameSceneNote note)
    {

        if (autoMode)
        {
            // 무조건 누르도록

            if (note.GetType() == typeof(GameSceneTapNote))
            {

                // A tap is pressed and stopped at once, and its button flashes.
                OnNotePressed(note, NotePressedGrade.Perfect, true);
                ring.buttons[note.channel].FlashForTapNote((GameSceneTapNote)note);

            }
            else if (note.GetType() == typeof(GameSceneLongNote))
            {

                // The head is graded but kept alive (shouldDestroy false) so the tail can still
                // arrive. headGrade is set to Perfect, the value OnNoteMissed checks before
                // showing a head miss.
                OnNotePressed(note, NotePressedGrade.Perfect, false);
                ring.buttons[note.channel].StartFlashingForLongNote((GameSceneLongNote)note);
                ((GameSceneLongNote)note).headGrade = NotePressedGrade.Perfect;

            }
            else if (note.GetType() == typeof(GameSceneWaypointNote))
            {

                // Feeds the waypoint a simulated Moved touch, as if a finger were dragging over
                // it.
                note.OnNoteTouched(TouchPhase.Moved, Vector3.zero);

            }

        }

    }

    /// <summary>
    /// In auto mode, finishes the hold started in OnNoteArrived with a Perfect release that
    /// destroys the note, and stops the button flashing.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnLongNoteTailArrived(GameSceneLongNote note)
    {

        if (autoMode)
        {
            // 무조건 누르도록
            OnNotePressed(note, NotePressedGrade.Perfect, true);
            ring.buttons[note.channel].EndFlashingForLongNote();
        }

    }

    // As the game scene's: the most overdue tap note or the nearest long note of the channel within
    // 0.275 × travel time.
    public override GameSceneNote GetNearestNote(int channel)
    {
        // Tap and long candidates compete through one shared best value. A tap's signed distance
        // is negative once overdue, so it beats any long note at or after its time.
        GameSceneNote result = null;
        double best = double.PositiveInfinity;
        foreach (GameSceneTapNote note in tapNotePool)
        {
            // Tap notes up to 0.275 × travel time in the future qualify, with no limit on how far
            // past their time they are. With travel 0.5, that is 0.1375 s ahead.
            double distance = note.model.time - MusicManager.instance.audioTime;
            if (note.state != GameSceneTapNote.State.Idle && note.channel == channel && distance <= 0.275f * noteTravellingTime && distance < best) { best = distance; result = note; }
        }
        foreach (GameSceneLongNote note in longNotePool)
        {
            // Long notes use absolute distance, so they qualify only within that window on either
            // side of their head time.
            double distance = System.Math.Abs(note.model.time - MusicManager.instance.audioTime);
            if (note.state != GameSceneLongNote.State.Idle && note.channel == channel && distance <= 0.275f * noteTravellingTime && distance < best) { best = distance; result = note; }
        }
        return result;
    }

    /// <summary>
    /// Returns the live pool list itself, not a copy, so callers see later growth and share the
    /// same entries.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override List<GameSceneWaypointNote> GetWaypointNotePool()
    {
        return this.waypointNotePool;
    }
}
