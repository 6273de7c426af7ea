/*
 * Turns a song's chart into timed note objects for the beginner stage and drives them against the
 * music clock. SetNoteModels drops notes on channels the stage lacks, turns each path note into
 * evenly spaced waypoint notes, adds guide lines where several notes share a time, and sorts the
 * result into one ascending list. UpdateNotes walks that list with a cursor and starts each note
 * early enough for its travel. The note objects come from four reusable pools, which SpawnNotes
 * fills in advance and which grow on demand. Press and miss callbacks from the notes update the
 * score, play answer sounds, request effects and return finished notes to their pools.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

/**
 * 비기너 스테이지 노트 관리자
 */
public class BeginnerSceneNoteManager : AbstractNoteManager {
    /// <summary>
    /// Extra lead time on top of noteTravellingTime; UpdateNotes starts a note this many seconds
    /// before it would otherwise need to begin travelling.
    /// </summary>
    public const float spawnDuration = 0.5f; // 노트 생성 딜레이 시간.
    
    /// <summary>
    /// Set in Awake, so it holds whichever instance woke last.
    /// </summary>
    public static BeginnerSceneNoteManager instance;

    public GameSceneAnswerSoundManager answerSoundManager;
    public GameSceneRing ring;
    public GameObject noteContainer;
    public NoteTouchDetector touchDetector;
    public bool autoMode;
    /// <summary>
    /// Index in models of the next note that UpdateNotes has not yet started; SetNoteModels resets
    /// it to 0.
    /// </summary>
    public int modelsIndex = 0;
    /// <summary>
    /// Every playable note model, including generated waypoint and guide line notes, kept in
    /// ascending time order by SetNoteModels.
    /// </summary>
    private List<NoteModel> models = new List<NoteModel>();

    // 노트 풀. 풀링을 통해 Malloc 를 줄임.
    public int tapNotePoolIndex;
    /// <summary>
    /// Each pool index is a round-robin cursor where the matching Obtain method starts looking for
    /// an idle note; it stays below the pool's Count.
    /// </summary>
    public List<GameSceneTapNote> tapNotePool;
    public int longNotePoolIndex;
    public List<GameSceneLongNote> longNotePool;
    
    public int waypointNotePoolIndex;
    public List<GameSceneWaypointNote> waypointNotePool;
    
    public int guideLineNotePoolIndex;
    public List<GameSceneGuideLineNote> guideLineNotePool;

    // 노트 Prefab. 스테이지에 존재하는 각 노트로 인스턴스화되는 원본 Prefab.
    public GameObject tapNotePrefab;
    public GameObject longNotePrefab;
    public GameObject waypointNotePrefab;
    public GameObject guideLineNotePrefab;

    // 마지막으로 채점한 노트 중 판정 선에 도달한 시간과 해당 시점의 음악 시간의 차이의 절대값.
    public double maxArrivalError;
    public double maxArrivalError2;

    /// <summary>
    /// Keyed by the id of the path note that each group of waypoint notes came from; each waypoint
    /// model stores that id in its group field.
    /// </summary>
    public Dictionary<int, GameSceneWaypointNoteSet> waypointNoteSets;

    private AudioSource audioSource;

    public AudioClip answerSoundClip;

    /// <summary>
    /// Signed timing errors in seconds, one per non-miss tap press: press audio time minus note
    /// time, so positive means late.
    /// </summary>
    public List<float> errors;

    // 마지막 오디오 시간.
    private double lastAudioTime;

    /// <summary>
    /// Only the singleton, travel time and audio source are set here; note models and pools are
    /// filled later by SpawnNotes.
    /// </summary>
    private void Awake() {
        instance = this;
        
        // 기본 두 노트가 도달하는 데 걸리는 시간.
        noteTravellingTime = 0.5714286f; // 5.142858 / 9.0
        audioSource = GetComponent<AudioSource>();
    }

    // 노트들의 판정 선에 도달한 시간과 해당 시점의 음악 시간의 차이의 평균을 구함.
    public float GetAverageError() {
        // Plain arithmetic mean of errors, and 0 when no press has been recorded yet; for samples
        // 0.02 and -0.01 it returns 0.005, meaning slightly late on average.
        if (errors.Count == 0) return 0f;

        float error = 0f;
        
        foreach (float sample in errors) {
            error += sample;
        }
        
        return error / errors.Count;
    }

    // 채보에 의한 노트들을 노트 풀의 각 노트로 배정.
    public void SetNoteModels(int buttonCount, List<NoteModel> noteModels) {
        // Clears the state of any earlier song, then makes two passes: the first sorts notes into
        // time buckets and expands path notes, the second adds guide lines for the crowded
        // buckets. It then edits the caller's noteModels list in place, taking out removed notes
        // and adding generated ones, and insertion-sorts everything into models.
        errors.Clear();
        
        modelsIndex = 0;
        models.Clear();
        
        List<NoteModel> generatedModels = new List<NoteModel>();
        List<NoteModel> removing = new List<NoteModel>();
        List<TapNoteModel> tapNoteModels = new List<TapNoteModel>();
        // Maps a time bucket (time × 60, rounded) to the tap notes and long note ends that fall
        // into it, so notes within about 1/120 s of each other count as simultaneous.
        Dictionary<int, List<NoteModel>> timeKeeper = new Dictionary<int, List<NoteModel>>();
        waypointNoteSets = new Dictionary<int, GameSceneWaypointNoteSet>();
        
        foreach (NoteModel model in noteModels) {
            // Notes on channels at or above buttonCount have no ring button on this stage; they
            // are queued for removal and never reach models.
            if (model.channel >= buttonCount) {
                removing.Add(model);
                
                continue;
            }
            
            if (model.type == NoteModel.Type.TapNote) {
                // Example: a note at 1.008 s gives 60.48, which rounds to bucket 60, the same
                // bucket as a note at exactly 1.0 s.
                int j = Mathf.RoundToInt(model.time * 60);
                
                if (!timeKeeper.ContainsKey(j)) {
                    timeKeeper[j] = new List<NoteModel>();
                }
                
                timeKeeper[j].Add(model);
                tapNoteModels.Add((TapNoteModel)model);
            } else if (model.type == NoteModel.Type.LongNote) {
                LongNoteModel ll = (LongNoteModel)model;
                int j = Mathf.RoundToInt(model.time * 60);
                
                if (!timeKeeper.ContainsKey(j)) {
                    timeKeeper[j] = new List<NoteModel>();
                }
                
                timeKeeper[j].Add(model);
                
                // A long note is listed in both its start and end buckets, so either end can share
                // a guide line with other notes.
                int j2 = Mathf.RoundToInt((model.time + ll.duration) * 60);
                
                if (!timeKeeper.ContainsKey(j2)) {
                    timeKeeper[j2] = new List<NoteModel>();
                }
                
                timeKeeper[j2].Add(model);
            }
            
            // A path note is not played itself; it is replaced by waypoint notes placed along a
            // curve from its own button to the button of targetChannel.
            if (model.type == NoteModel.Type.PathNote) {
                PathNoteModel pl = (PathNoteModel)model;
                List<Vector2> relativePoints = new List<Vector2>();

                // 키포인트.
                List<Vector2> keypoints = new List<Vector2> {
                    // 시작 키포인트.
                    GameSceneRing.instance.buttons[model.channel].transform.localPosition / 10
                };
                
                // 중간 키포인트들.
                keypoints.AddRange(pl.keypoints);
                
                // 마지막 키포인트.
                keypoints.Add(GameSceneRing.instance.buttons[pl.targetChannel].transform.localPosition / 10);

                // 전체 궤도.
                if (pl.algorithm == PathNoteModel.Algorithm.Curve) {
                    // Both builders take the keypoints and 100; with any other algorithm
                    // relativePoints stays empty and no waypoint notes are produced.
                    relativePoints.AddRange(GameScenePathNote.MakeSmoothCurve(keypoints, 100));
                } else if (pl.algorithm == PathNoteModel.Algorithm.Spline) {
                    relativePoints.AddRange(GameScenePathNote.MakeSmoothCurveBySpline(keypoints, 100));
                }

                // 경유!
                GameSceneWaypointNoteSet wSet = new GameSceneWaypointNoteSet();
                
                wSet.id = model.id;
                
                // Total length of the sampled curve, the sum of the straight distances between
                // neighbouring points.
                float distanceSum = 0f;
                for (int j = 1; j < relativePoints.Count; j++) {
                    float deltaX = relativePoints[j].x - relativePoints[j - 1].x;
                    float deltaY = relativePoints[j].y - relativePoints[j - 1].y;
                    distanceSum += Mathf.Sqrt(deltaX * deltaX + deltaY * deltaY);
                }
                
                // 미쿠 방향이 되었을 때 노트 간 간격.
                float maxInterval = 2.75f, interval = 0f;
                int index = 0;
                
                // Picks the even spacing nearest to 2.75. Example: a length of 10 gives 10/2.75 =
                // 3.64; 10/3 = 3.33 is 0.58 away and 10/4 = 2.5 is 0.25 away, so interval is 2.5
                // and index becomes round(3.64) + 2 = 6.
                float optimalInterval1 = distanceSum / (int)(distanceSum / maxInterval);
                float optimalInterval2 = distanceSum / (int)(distanceSum / maxInterval + 1);
                
                if (Mathf.Abs(maxInterval - optimalInterval1) < Mathf.Abs(maxInterval - optimalInterval2)) {
                    interval = optimalInterval1;
                    // index is the divisor that spreads the notes over draggingDuration in time; a
                    // note's time fraction is its count divided by index.
                    index = Mathf.RoundToInt(distanceSum / maxInterval) + 1;
                } else {
                    interval = optimalInterval2;
                    index = Mathf.RoundToInt(distanceSum / maxInterval) + 2;
                }

                // 경유 노트들.
                List<WaypointNoteModel> wNotes = new List<WaypointNoteModel>();
                int lastRelativePointsIndex = relativePoints.Count;
                
                // 지금까지의 거리.
                float totalDistance = 0f;
                int noteCount = 0;

                // Walks the curve one segment at a time and places at most one note per segment.
                // It places the next note when that note's distance falls within the segment, and
                // it always places one on the final segment.
                for (int j = 1; j < lastRelativePointsIndex; j++) {
                    Vector2 center = relativePoints[j];
                    Vector2 prevPoint = relativePoints[j - 1];
                    
                    float deltaX = center.x - prevPoint.x;
                    float deltaY = center.y - prevPoint.y;

                    // 이전 포인트에서 현재 포인트까지의 거리.
                    float distanceToNextPoint = Mathf.Sqrt(deltaX * deltaX + deltaY * deltaY);

                    float f = noteCount * interval;
                    
                    if (f <= totalDistance + distanceToNextPoint || j == lastRelativePointsIndex - 1) {
                        // Fraction of the current segment at which the note's distance falls. The
                        // first note has f = 0 and totalDistance = 0, so it sits exactly on the
                        // curve's start point.
                        float dist = (f - totalDistance) / distanceToNextPoint;
                        float nextX = deltaX * dist;
                        float nextY = deltaY * dist;

                        WaypointNoteModel nm = new WaypointNoteModel();
                        
                        nm.type = NoteModel.Type.WaypointNote;
                        // Example: with standbyDuration 1, draggingDuration 2 and index 6, the
                        // note with count 3 is due 1 + 2 × 3/6 = 2 s after the path note's own
                        // time.
                        nm.time = model.time + pl.standbyDuration + pl.draggingDuration * (noteCount * 1f / index);
                        nm.positionX = prevPoint.x + nextX;
                        nm.positionY = prevPoint.y + nextY;
                        nm.group = pl.id;
                        nm.index = noteCount;
                        
                        wNotes.Add(nm);
                        
                        noteCount++;
                    }
                    
                    totalDistance += distanceToNextPoint;
                }
                
                // Second pass sets each note's rotation, which needs the position of a
                // neighbouring note, so it can only run once all positions are known.
                for (int n = 0; n < wNotes.Count; n++) {
                    WaypointNoteModel nm = wNotes[n];

                    // 다음 노트로의 진행 방향을 현재 노트의 회전 각으로 설정.
                    // 모델의 rotation는 붉은 화살표(자유 축)을 기준으로 동쪽을 0도로 하고 시계방향 회전을 양수로 보고 위치(positionX, positionY)좌표계에서
                    // 현재 방향의 회전각을 표기.
                    if (n < wNotes.Count - 1) {
                        // Angle from this note to the next, shifted by -90 so that +Y is 0°.
                        // Example: a next note straight above (dx 0, dy > 0) gives atan2 90° and
                        // so 0°; one straight to the right gives -90°.
                        float sourcePositionX = wNotes[n].positionX;
                        float sourcePositionY = wNotes[n].positionY;
                        float targetPositionX = wNotes[n + 1].positionX;
                        float targetPositionY = wNotes[n + 1].positionY;
                        // 가상 Y축이 0도가 되도록 처리.
                        nm.rotation = Mathf.Atan2(targetPositionY - sourcePositionY, targetPositionX - sourcePositionX) * Mathf.Rad2Deg - 90;
                        
                        nm.isLastOfGroup = false;
                    } else {
                        // 마지막 Waypoint라면 마지막 Waypoint와 그 이전 Waypoint가 향하는 방향으로 회전각 설정.
                        float sourcePositionX = wNotes[n - 1].positionX;
                        float sourcePositionY = wNotes[n - 1].positionY;
                        float targetPositionX = wNotes[n].positionX;
                        float targetPositionY = wNotes[n].positionY;
                        // 가상 Y축이 0도가 되도록 처리.
                        nm.rotation = Mathf.Atan2(targetPositionY - sourcePositionY, targetPositionX - sourcePositionX) * Mathf.Rad2Deg - 90;
                        
                        // The last note keeps the heading of the step that led into it, and the
                        // flag marks where its group ends.
                        nm.isLastOfGroup = true;
                    }
                    
                    generatedModels.Add(nm);
                }
                
                // The source path note is dropped from the final list. Its set is registered under
                // its id, and Dictionary.Add throws if two path notes share an id.
                removing.Add(model);
                // 경유 노트들을 따로 모아둠.
                waypointNoteSets.Add(pl.id, wSet);
            }
        }

        // 마디 선(시간적 위치) 배치.
        int recentGuideMultipleGroup = -1;
        List<int> sortedKeys = timeKeeper.Keys.ToList();
        // Buckets are visited in time order, which the alternating multiple groups below depend
        // on.
        sortedKeys.Sort();
        
        foreach (int index in sortedKeys) {
            int time = index;
            List<NoteModel> notes = timeKeeper[index];

            if (notes.Count <= 1) { // 시간적 위치가 겹치는 게 아님.
                continue;
            }
            
            // Any bucket with two or more entries gets a guide line at the bucket's time: bucket
            // 60 gives 1.0 s.
            GuideLineNoteModel gm = new GuideLineNoteModel();
            
            gm.type = NoteModel.Type.GuideLineNote;
            gm.time = time / 60f;

            generatedModels.Add(gm);

            // Only tap notes count here; long note ends can trigger a guide line but never a
            // multiple group.
            int multiple = 0;
            
            foreach (NoteModel noteModel in notes) {
                if (noteModel.type == NoteModel.Type.TapNote) {
                    multiple++;
                }
            }
            
            if (multiple <= 1) { // 시간적 위치가 겹치는 노트가 연타 노트가 아님.
                continue;
            }

            // 그룹 지정.
            int multipleGroup = (recentGuideMultipleGroup + 1) % 2;
            
            // Groups alternate 0, 1, 0, … across buckets with several taps, starting from 0
            // because recentGuideMultipleGroup starts at -1; a guide line with fewer than two taps
            // keeps its default group and does not advance the alternation.
            foreach (NoteModel noteModel in notes) {
                if (noteModel.type == NoteModel.Type.TapNote) {
                    TapNoteModel tapNoteModel = (TapNoteModel)noteModel;
                    tapNoteModel.multipleGroup = multipleGroup;
                }
            }
            
            gm.multipleGroup = multipleGroup;
            recentGuideMultipleGroup = multipleGroup;
        }

        // This changes the list the caller passed in, so the song's own note list no longer holds
        // removed or path notes and does hold the generated ones.
        noteModels.RemoveAll(removing.Contains);
        noteModels.AddRange(generatedModels);

        // Insertion sort that scans from the end and inserts after the last model whose time is
        // not greater. Equal times keep input order: taps at 2.0, 1.0, 2.0 end up as 1.0, first
        // 2.0, second 2.0.
        foreach (NoteModel model in noteModels) {
            bool inserted = false;
            
            for (int j = models.Count - 1; j >= 0; j--) {
                if (models[j].time <= model.time) {
                    models.Insert(j + 1, model);
                    inserted = true;
                    break;
                }
            }
            
            if (!inserted) {
                models.Insert(0, model);
            }
        }
        
        // 만점.
        BeginnerSceneGameManager.instance.scoreCounter.EvaluateMaxScore(models);
    }

    // 주어진 채널 중에서 평가가 가능한 가장 가까운 노트 리턴.
    public override GameSceneNote GetNearestNote(int channel) {
        // Returns the note with the smallest measured distance among active tap and long notes on
        // the channel, or null if none qualifies. Notes more than 0.275 × noteTravellingTime ahead
        // (about 0.157 s with the value from Awake) are left out.
        double nearestUpdateY = double.PositiveInfinity;
        GameSceneNote nearest = null;

        foreach (GameSceneTapNote note in tapNotePool) {
            if (note.state == GameSceneTapNote.State.Idle) {
                continue;
            }

            if (note.channel != channel) {
                continue;
            }

            // Signed for tap notes: a note already past the judgement time gives a negative value
            // and so beats any upcoming one.
            double updateY = note.model.time - MusicManager.instance.audioTime;

            if (updateY < nearestUpdateY) {
                if (updateY > 0.275f * noteTravellingTime) {
                    continue;
                }
                
                nearest = note;
                nearestUpdateY = updateY;
            }
        }
        
        // Long notes run second and are compared with the best tap value, so a long note replaces
        // a tap note only when strictly nearer.
        foreach (GameSceneLongNote note in longNotePool) {
            if (note.state == GameSceneLongNote.State.Idle) {
                continue;
            }

            if (note.channel != channel) {
                continue;
            }

            // 디버그 모드에서는 축 이동에 의해 시간이 튈 수 있으니 절대값으로 해둠.
            double updateY = Math.Abs(note.model.time - MusicManager.instance.audioTime);

            if (updateY < nearestUpdateY) {
                if (updateY > 0.275f * noteTravellingTime) {
                    continue;
                }
                
                nearest = note;
                nearestUpdateY = updateY;
            }
        }
        
        return nearest;
    }

    private void StopNote(GameSceneNote note) {
        note.StopNote();
    }

    /// <summary>
    /// Starts every due model in time order, then updates all pooled notes, idle ones included,
    /// with the given audio time.
    /// </summary>
    public override void UpdateNotes(double audioTime) {
        // 현 오디오 시간을 최근 오디오 시간으로 설정.
        lastAudioTime = audioTime;

        int currentModelIndex = modelsIndex;
        while (currentModelIndex < models.Count) {
            NoteModel model = models[currentModelIndex];

            // Spawn test uses MusicManager's clock and a lead of noteTravellingTime +
            // spawnDuration, about 1.07 s: a note at 10.0 s starts once audio time reaches about
            // 8.93 s. Because models is sorted, the first note that is not yet due ends the loop.
            if (model.time - noteTravellingTime - spawnDuration <= MusicManager.instance.audioTime) {
                if (model.type == NoteModel.Type.TapNote) {
                    TapNoteModel tapNoteModel = (TapNoteModel)model;
                    GameSceneTapNote tapNote = ObtainTapNoteForModel(tapNoteModel);
                    
                    tapNote.StartNote();
                } else if (model.type == NoteModel.Type.LongNote) {
                    LongNoteModel longNoteModel = (LongNoteModel)model;
                    GameSceneLongNote longNote = ObtainLongNoteForModel(longNoteModel);
                    
                    longNote.StartNote();
                } else if (model.type == NoteModel.Type.WaypointNote) {
                    WaypointNoteModel waypointNoteModel = (WaypointNoteModel)model;
                    GameSceneWaypointNote waypointNote = ObtainWaypointNoteForModel(waypointNoteModel);
                    // The waypoint joins its group's set and gets the set reference before
                    // StartNote, so it is already linked to its group when it starts.
                    GameSceneWaypointNoteSet noteSet = waypointNoteSets[waypointNote.model.group];
                    
                    noteSet.OnNoteJoined(waypointNote);
                    
                    waypointNote.noteSet = noteSet;
                    
                    waypointNote.StartNote();
                } else if (model.type == NoteModel.Type.GuideLineNote) {
                    GuideLineNoteModel guideLineNoteModel = (GuideLineNoteModel)model;
                    GameSceneGuideLineNote guideLineNote = ObtainGuideLineNoteForModel(guideLineNoteModel);
                    
                    guideLineNote.StartNote();
                }

                modelsIndex++;
            } else {
                break;
            }
            
            currentModelIndex++;
        }

        // Every pooled note gets UpdateNote each frame whatever its state, so each note class has
        // to handle its idle state itself.
        foreach (GameSceneTapNote tapNote in tapNotePool) {
            tapNote.UpdateNote(audioTime);
        }

        foreach (GameSceneLongNote longNote in longNotePool) {
            longNote.UpdateNote(audioTime);
        }

        // 모든 경유 노트는 항시 업데이트 해야 함.
        foreach (GameSceneWaypointNote waypointNote in waypointNotePool) {
            waypointNote.UpdateNote(audioTime);
        }

        foreach (GameSceneGuideLineNote guideLineNote in guideLineNotePool) {
            guideLineNote.UpdateNote(audioTime);
        }
    }

    /// <summary>
    /// Must run before UpdateNotes, since it builds models. The pools are appended to, not cleared,
    /// so every call adds 8 tap, 5 long, 30 waypoint and 4 guide line objects to what is already
    /// there.
    /// </summary>
    public void SpawnNotes(Song songData) {
        SetNoteModels(songData.ButtonCount, songData.notes);
        
        const int tapNoteCount = 8;

        for (int i = 0; i < tapNoteCount; i++) {
            InstantiateTapNote();
        }

        const int longNoteCount = 5;

        for (int i = 0; i < longNoteCount; i++) {
            InstantiateLongNote();
        }

        const int waypointNoteCount = 30;

        for (int i = 0; i < waypointNoteCount; i++) {
            InstantiateWaypointNote();
        }

        const int guidelineCount = 4;

        for (int i = 0; i < guidelineCount; i++) {
            InstantiateGuideLineNote();
        }
    }

    /// <summary>
    /// Creates one tap note object under noteContainer with reset scale and position, links it back
    /// to this manager and adds it to the pool; the other three Instantiate methods do the same for
    /// their own prefab and pool.
    /// </summary>
    private GameSceneTapNote InstantiateTapNote() {
        GameObject o = Instantiate(tapNotePrefab);

        // Clears the instance name and sets the tag to "Untagged" on each copy.
        o.name = "";
        o.transform.parent = noteContainer.transform;
        o.transform.localScale = Vector3.one;
        o.transform.localPosition = Vector3.zero;
        o.tag = "Untagged";

        GameSceneTapNote tapNote = o.GetComponent<GameSceneTapNote>();

        tapNote.noteManager = this;
        tapNotePool.Add(tapNote);

        return tapNote;
    }

    /// <summary>
    /// Finds an idle tap note, starting at the cursor and wrapping around, and binds it to the
    /// model. If the pool is empty or fully busy a new note is instantiated and the cursor stays
    /// put.
    /// </summary>
    private GameSceneTapNote ObtainTapNoteForModel(TapNoteModel model) {
        GameSceneTapNote obtained = null;

        for (int i = tapNotePoolIndex; i < tapNotePoolIndex + tapNotePool.Count; i++) {
            int j = i % tapNotePool.Count;
            if (tapNotePool[j].state != GameSceneTapNote.State.Idle) {
                continue;
            }

            // The cursor moves one step from its old value, not to just past the slot that was
            // found.
            tapNotePoolIndex = (tapNotePoolIndex + 1) % tapNotePool.Count;
            obtained = tapNotePool[j];
            break;
        }

        if (obtained == null) {
            obtained = InstantiateTapNote();
        }

        obtained.channel = model.channel;
        obtained.model = model;

        return obtained;
    }

    private GameSceneLongNote InstantiateLongNote() {
        GameObject o = Instantiate(longNotePrefab);

        o.name = "";
        o.transform.parent = noteContainer.transform;
        o.transform.localScale = Vector3.one;
        o.transform.localPosition = Vector3.zero;
        o.tag = "Untagged";

        GameSceneLongNote longNote = o.GetComponent<GameSceneLongNote>();

        longNote.noteManager = this;
        longNotePool.Add(longNote);
        
        return longNote;
    }

    /// <summary>
    /// Same round-robin search and fallback as ObtainTapNoteForModel, for the long note pool.
    /// </summary>
    private GameSceneLongNote ObtainLongNoteForModel(LongNoteModel model) {
        GameSceneLongNote obtained = null;

        for (int i = longNotePoolIndex; i < longNotePoolIndex + longNotePool.Count; i++) {
            int j = i % longNotePool.Count;
            if (longNotePool[j].state != GameSceneLongNote.State.Idle) {
                continue;
            }

            longNotePoolIndex = (longNotePoolIndex + 1) % longNotePool.Count;
            obtained = longNotePool[j];
            break;
        }

        if (obtained == null) {
            obtained = InstantiateLongNote();
        }

        obtained.channel = model.channel;
        obtained.model = model;
        
        return obtained;
    }

    private GameSceneWaypointNote InstantiateWaypointNote() {
        GameObject o = Instantiate(waypointNotePrefab);

        o.name = "";
        o.transform.parent = noteContainer.transform;
        o.transform.localScale = Vector3.one;
        o.transform.localPosition = Vector3.zero;
        o.tag = "Untagged";

        GameSceneWaypointNote waypointNote = o.GetComponent<GameSceneWaypointNote>();

        waypointNote.noteManager = this;
        waypointNotePool.Add(waypointNote);
        
        return waypointNote;
    }

    /// <summary>
    /// Same round-robin search and fallback, for the waypoint pool; the note set is attached later
    /// by UpdateNotes.
    /// </summary>
    private GameSceneWaypointNote ObtainWaypointNoteForModel(WaypointNoteModel model) {
        GameSceneWaypointNote obtained = null;

        for (int i = waypointNotePoolIndex; i < waypointNotePoolIndex + waypointNotePool.Count; i++) {
            int j = i % waypointNotePool.Count;
            if (waypointNotePool[j].state != GameSceneWaypointNote.State.Idle) {
                continue;
            }

            waypointNotePoolIndex = (waypointNotePoolIndex + 1) % waypointNotePool.Count;
            obtained = waypointNotePool[j];
            break;
        }

        if (obtained == null) {
            obtained = InstantiateWaypointNote();
        }

        obtained.channel = model.channel;
        obtained.model = model;
        
        return obtained;
    }

    private GameSceneGuideLineNote InstantiateGuideLineNote() {
        GameObject o = Instantiate(guideLineNotePrefab);

        o.name = "";
        o.transform.parent = noteContainer.transform;
        o.transform.localScale = Vector3.one;
        o.transform.localPosition = Vector3.zero;
        o.tag = "Untagged";

        GameSceneGuideLineNote guideLineNote = o.GetComponent<GameSceneGuideLineNote>();

        guideLineNote.noteManager = this;
        guideLineNotePool.Add(guideLineNote);
        
        return guideLineNote;
    }

    /// <summary>
    /// Same round-robin search and fallback, for guide lines.
    /// </summary>
    private GameSceneGuideLineNote ObtainGuideLineNoteForModel(GuideLineNoteModel model) {
        GameSceneGuideLineNote obtained = null;

        for (int i = guideLineNotePoolIndex; i < guideLineNotePoolIndex + guideLineNotePool.Count; i++) {
            int j = i % guideLineNotePool.Count;
            if (guideLineNotePool[j].state != GameSceneGuideLineNote.State.Idle) {
                continue;
            }

            guideLineNotePoolIndex = (guideLineNotePoolIndex + 1) % guideLineNotePool.Count;
            obtained = guideLineNotePool[j];
            break;
        }

        if (obtained == null) {
            obtained = InstantiateGuideLineNote();
        }

        // Guide lines get no channel; only the model is bound.
        obtained.model = model;
        
        return obtained;
    }
    
    /// <summary>
    /// Score is updated first for every grade. Effects and sounds then depend on the exact note
    /// type, and shouldDestroy decides at the end whether the note goes back to its pool.
    /// </summary>
    public override void OnNotePressed(GameSceneNote note, NotePressedGrade grade, bool shouldDestroy) {
        // 점수 반영.
        BeginnerSceneGameManager.instance.UpdateScore(grade);
        
        // Exact type comparisons, so a subclass of these note types matches none of the branches
        // and only gets the score update and the optional stop.
        if (note.GetType() == typeof(GameSceneTapNote)) {
            GameSceneTapNote tapNote = (GameSceneTapNote)note;

            if (grade != NotePressedGrade.Miss) {
                // Only hits feed the average error; misses would distort it.
                errors.Add((float)(MusicManager.instance.audioTime - tapNote.model.time));
            }
            
            GameSceneRingButton rb = GameSceneRing.instance.buttons[note.channel];

            if (grade != NotePressedGrade.Miss) {
                answerSoundManager.PlayForTapNote(grade);
                
                GameSceneEffectManager.instance.RequestTapNoteEffect(rb.channelId, tapNote.GetGlobalPosition(), tapNote.spriteTransform.rotation, grade);
                GameSceneEffectManager.instance.RequestGradeEffect(tapNote.GetGlobalPosition(), grade);
            } else { // 채점의 경계선 밖.
                GameSceneEffectManager.instance.RequestGradeEffect(tapNote.GetGlobalPosition(), grade);
            }
            
        } else if (note.GetType() == typeof(GameSceneLongNote)) {
            GameSceneLongNote longNote = (GameSceneLongNote)note;
            GameSceneRingButton rb = GameSceneRing.instance.buttons[note.channel];

            // For a long note, shouldDestroy marks the final judgement of the tail: the button's
            // hold effect is switched off and the grade shows at the button. Otherwise this is the
            // head press, which starts the hold effect linked to this note.
            if (shouldDestroy) {
                // 롱 노트의 끝부분 최종 판정.
                if (grade == NotePressedGrade.Perfect) {
                    GameSceneEffectManager.instance.CreateRippleEffect(rb.transform.position);
                }

                answerSoundManager.PlayForLongNoteEnd(grade);
                
                rb.longNoteEffect.Disable();
                
                GameSceneEffectManager.instance.RequestGradeEffect(rb.transform.position, grade);
            } else {
                if (grade == NotePressedGrade.Perfect) {
                    GameSceneEffectManager.instance.CreateRippleEffect(rb.transform.position);
                }
                
                answerSoundManager.PlayForLongNoteStart(grade);
                rb.longNoteEffect.Enable(grade, longNote);
                
                GameSceneEffectManager.instance.RequestGradeEffect(longNote.GetHeadGlobalPosition(), grade);
            }
        } else if (note.GetType() == typeof(GameSceneWaypointNote)) {
            GameSceneWaypointNote waypointNote = (GameSceneWaypointNote)note;
            WaypointNoteModel wm = waypointNote.model;
            int group = wm.group;
            GameSceneWaypointNoteSet noteSet = waypointNoteSets[group];

            // An undetermined waypoint grade still shows the waypoint effect, styled as Good, but
            // no grade text.
            if (grade == NotePressedGrade.Undetermined) {
                GameSceneEffectManager.instance.RequestWaypointNoteEffect(waypointNote.GetGlobalPosition(), NotePressedGrade.Good);
            } else {
                GameSceneEffectManager.instance.RequestWaypointNoteEffect(waypointNote.GetGlobalPosition(), grade);
                GameSceneEffectManager.instance.RequestGradeEffect(waypointNote.GetGlobalPosition(), grade);
            }
        }

        // Notes that stay alive, such as a long note after its head press, wait for a later call
        // to finish them.
        if (shouldDestroy) {
            StopNote(note);
        }
    }

    /// <summary>
    /// Every missed note is stopped. Notes whose class derives from GameSceneSystemNote cost no
    /// score.
    /// </summary>
    public override void OnNoteMissed(GameSceneNote note) {
        // 점수 반영.
        if (!note.GetType().IsSubclassOf(typeof(GameSceneSystemNote))) {
            BeginnerSceneGameManager.instance.UpdateScore(NotePressedGrade.Miss);
        }
        
        if (note.GetType() == typeof(GameSceneTapNote)) {
            GameSceneTapNote tn = (GameSceneTapNote)note;
            // 이펙트.
            GameSceneEffectManager.instance.RequestTapNoteEffect(note.channel, tn.GetGlobalPosition(), tn.spriteTransform.rotation, NotePressedGrade.Miss);
            GameSceneEffectManager.instance.RequestGradeEffect(tn.GetGlobalPosition(), NotePressedGrade.Miss);
        } else if (note.GetType() == typeof(GameSceneLongNote)) {
            GameSceneLongNote longNote = (GameSceneLongNote)note;
            
            // When the head was also missed, the long note counts a second Miss here, one for each
            // end, and shows Miss at both ends; otherwise only the tail shows Miss.
            if (longNote.headGrade == NotePressedGrade.Miss) {
                // 이펙트.
                GameSceneEffectManager.instance.RequestGradeEffect(longNote.GetHeadGlobalPosition(), NotePressedGrade.Miss);
                GameSceneEffectManager.instance.RequestGradeEffect(longNote.GetTailGlobalPosition(), NotePressedGrade.Miss);
                
                // 점수 반영.
                BeginnerSceneGameManager.instance.UpdateScore(NotePressedGrade.Miss);
            } else {
                // 이펙트.
                GameSceneEffectManager.instance.RequestGradeEffect(longNote.GetTailGlobalPosition(), NotePressedGrade.Miss);
            }
        }
        
        StopNote(note);
    }

    /// <summary>
    /// Arrival at the judgement line needs no action on this stage; judging happens through press
    /// and miss callbacks.
    /// </summary>
    public override void OnNoteArrived(GameSceneNote note) {
        // 하는 일 없음.
    }

    public override void OnLongNoteTailArrived(GameSceneLongNote note) {
        // 하는 일 없음.
    }

    /// <summary>
    /// Returns the live pool list itself, so changes the caller makes also change this manager's
    /// pool.
    /// </summary>
    public override List<GameSceneWaypointNote> GetWaypointNotePool() {
        return waypointNotePool;
    }
}
