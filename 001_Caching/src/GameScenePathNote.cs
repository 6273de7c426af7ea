/*
 * Drives one path note: a star sprite grows in, flies to its start button on the ring, pulses
 * there, then follows a curve through the model's keypoints to a target button while the player
 * drags along it. StartNote builds the interpolated path and its visible pieces, UpdateNote
 * advances a state machine timed by music playback, and OnNoteTouched grades the player. The touch
 * handler writes touchingPosition, which the Dragging state reads each frame to sum tracking
 * error. didCheckDragResult ensures a drag is graded only once.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameScenePathNote : GameSceneNote {

    public PathNoteModel model;

    public GameObject starSprite;
    public GameObject pathObject;
    public GameObject particleObject;

    enum State {
        Spawning = 0,
        MovingToButton = 1,
        Standby = 2,
        Dragging = 3,
        IndicatorDidReachDestination = 4,
    };
    State state = State.Spawning;

    double counter = 0;

    /// <summary>
    /// Path samples from the start button to the target button. Later code reads indices 0, 1 and 3
    /// and the last one, so the list must hold at least four points.
    /// </summary>
    List<Vector2> interpolatedPoints = new List<Vector2>();

    bool touchInTime = false;

    bool didCheckDragResult = false;
    float totalDragTestError = 0f;
    int totalDragTestCount = 0;
    Vector3 touchingPosition;

    /// <summary>
    /// Interpolated index the star sat at in the previous Dragging frame; pieces from here up to
    /// the new index are hidden.
    /// </summary>
    int currentIndex = 0;

    /// <summary>
    /// Start-to-button distance, used to turn the remaining distance into a fraction of one full
    /// spin while flying.
    /// </summary>
    float spawnDistance;

    /// <summary>
    /// Keyed by the sample index where a piece was placed, so only some indices have entries.
    /// </summary>
    Dictionary<int, GameScenePathNotePart> pathParts = new Dictionary<int, GameScenePathNotePart>();

    public override void StartNote() {
        base.StartNote();

        targetPosition = GameSceneRing.instance.buttons[model.channel].transform.localPosition;
        if (this.spawnTime > 0) {
            state = State.Spawning;
        } else {
            state = State.MovingToButton;
        }

        List<Vector2> myPoints = new List<Vector2>();
        // Button positions are divided by 10 to share units with model.keypoints; both curve
        // builders multiply their output by 10 again.
        myPoints.Add(GameSceneRing.instance.buttons[model.channel].transform.localPosition / 10f);
        myPoints.AddRange(model.keypoints);
        myPoints.Add(GameSceneRing.instance.buttons[model.targetChannel].transform.localPosition / 10f);

        switch (model.algorithm) {
            case PathNoteModel.Algorithm.Curve:
                interpolatedPoints.AddRange(MakeSmoothCurve(myPoints, 100.0f));
                break;
            case PathNoteModel.Algorithm.Spline:
                interpolatedPoints.AddRange(MakeSmoothCurveBySpline(myPoints, 100.0f));
                break;
        }

        touchInTime = false;
        totalDragTestCount = 0;
        totalDragTestError = 0f;
        this.didCheckDragResult = false;

        // The path pieces are still built before a note that is already late gets stopped and
        // reported as missed.
        float remainingTime = (float) (this.timeToReachTarget - MusicManager.instance.audioCurrentPlaybackTime);
        OnSpawningStart();
        SpawnPathParts();
        if (remainingTime < 0) {
            StopNote();
            FireOnNoteMissedEvent();
        }
    }

    protected override void UpdateNote() {
        if(this.state == State.Spawning) {
            this.counter += MusicManager.instance.audioPlaybackDeltaTime;

            if(this.spawnTime > 0) {
                // Example: spawnTime 0.5 and counter 0.25 give scale 0.5; Lerp clamps, so scale
                // never exceeds 1.
                float factor = (float) this.counter / spawnTime;
                float appearScale = Mathf.Lerp(0, 1, factor);
                var scale = starSprite.transform.localScale;
                scale.x = scale.y = scale.z = appearScale;
                starSprite.transform.localScale = scale;

                if(factor >= 1f) {
                    this.state = State.MovingToButton;
                    OnMovingToButtonStart();
                }
            } else {
                this.state = State.MovingToButton;
                OnMovingToButtonStart();
            }
        } else if(this.state == State.MovingToButton) {
            targetPosition = GameSceneRing.instance.buttons[model.channel].transform.localPosition;
            float remainingTime = (float) (this.timeToReachTarget - MusicManager.instance.audioCurrentPlaybackTime);

            // Speed is recomputed each frame as distance over time left, so the star lands when
            // the time runs out. For example, 3 units with 0.5 s left moves 0.1 units in a 1/60 s
            // frame.
            if(remainingTime > 0) {
                float distance = UnityEngine.Vector3.Distance(starSprite.transform.localPosition, this.targetPosition);
                float speed = distance / remainingTime;
                var newPosition = Vector3.MoveTowards(starSprite.transform.localPosition, targetPosition, speed * Time.deltaTime);
                starSprite.transform.localPosition = newPosition;
                // The spin term is 360 times the remaining fraction of the distance, so it reaches
                // zero on arrival and leaves only the first segment's heading, matching the
                // Standby rotation.
                starSprite.transform.localRotation = Quaternion.Euler(0, 0, 360f * (distance / spawnDistance) + SignedAngle(interpolatedPoints[1] - interpolatedPoints[0]));
            } else {
                starSprite.transform.localPosition = this.targetPosition;
                FireOnNoteReachDestination();
                this.state = State.Standby;
                this.counter = 0;
                starSprite.transform.localRotation = Quaternion.Euler(0, 0, SignedAngle(interpolatedPoints[1] - interpolatedPoints[0]));
            }
        } else if(this.state == State.Standby) {
            this.counter += MusicManager.instance.audioPlaybackDeltaTime;

            float appearScale;
            // The scale pulses from 1 to 0.8 and back. With standbyDuration 1, a counter of 0.25
            // or 0.75 both give 0.9.
            float halfDuration = model.standbyDuration / 2f;
            if(this.counter < halfDuration) {
                appearScale = Mathf.Lerp(1, 0.8f, (float) counter / halfDuration);
            } else {
                appearScale = Mathf.Lerp(0.8f, 1, ((float) counter - halfDuration) / halfDuration);
            }
            starSprite.transform.parent = GameSceneRing.instance.transform;
            this.starSprite.transform.localScale = new Vector3(appearScale, appearScale, appearScale);
            // Faces from sample 0 toward sample 3, the direction the drag will start in.
            starSprite.transform.localRotation = Quaternion.Euler(0, 0, SignedAngle(interpolatedPoints[3] - interpolatedPoints[0]));

            if(this.model.standbyDuration <= this.counter) { // Animation Done
                this.state = State.Dragging;
            }
        } else if(this.state == State.Dragging) {
            // Dragging time starts at model.time plus standbyDuration. Lerp clamps factor, so the
            // index stays within the list. For example, 200 samples at factor 0.25 give
            // RoundToInt(49.75) = 50.
            float factor = (float) ((MusicManager.instance.audioCurrentPlaybackTime - this.model.time - this.model.standbyDuration) / this.model.draggingDuration);
            var index = Mathf.RoundToInt(Mathf.Lerp(0, interpolatedPoints.Count - 1, factor));

            // Adds the distance between the last recorded touch and the star every frame, whether
            // or not a touch moved. Before the first move, touchingPosition is the zero vector.
            totalDragTestError += Vector3.Distance(touchingPosition, starSprite.transform.position);
            totalDragTestCount++;

            // The range is inclusive, so a frame that skips several samples still hides every
            // piece it passed, with one ripple per piece.
            for(int i = currentIndex; i <= index; i++) {
                if(pathParts.ContainsKey(i)) {
                    pathParts[i].gameObject.SetActive(false);
                    if(totalDragTestCount > 0) {
                        GameSceneEffectManager.instance.CreateRippleEffect(starSprite.transform.position);
                    }
                }
            }

            if(currentIndex > 0) {
                // The heading comes from the segment ending at the previous index, before
                // currentIndex is advanced.
                starSprite.transform.localRotation = Quaternion.Euler(0, 0, SignedAngle(interpolatedPoints[currentIndex] - interpolatedPoints[currentIndex - 1]));
            }
            currentIndex = index;
            starSprite.transform.localPosition = (Vector3)interpolatedPoints[index];

            particleObject.transform.parent = GameSceneRing.instance.transform;
            particleObject.transform.position = starSprite.transform.position;
            this.particleObject.GetComponent<ParticleSystem>().enableEmission = true;

            // After the path ends, the note waits another standbyDuration. If no touch has graded
            // it by then, it is reported as missed.
            if(factor >= 1) {
                state = State.IndicatorDidReachDestination;
                this.counter = 0;
            }
        } else if(this.state == State.IndicatorDidReachDestination) {
            this.counter += MusicManager.instance.audioPlaybackDeltaTime;

            if(this.model.standbyDuration <= this.counter) {
                OnBeforeDestroy();
                FireOnNoteMissedEvent();
            }
        }
    }

    void OnSpawningStart() {
        // The heading is set while the star is under the note's parent. Assigning parent keeps the
        // world pose, so the heading survives the move back under the note.
        starSprite.transform.parent = this.transform.parent;
        spawnDistance = UnityEngine.Vector3.Distance(GetPosition(), this.targetPosition);
        starSprite.transform.localRotation = Quaternion.Euler(0, 0, SignedAngle(interpolatedPoints[1] - interpolatedPoints[0]));
        starSprite.transform.parent = this.transform;
    }

    void OnMovingToButtonStart() {
        // Detaches the star so its localPosition, which MovingToButton steers toward
        // targetPosition, is measured in the note parent's space.
        starSprite.transform.parent = this.transform.parent;
    }

    void OnBeforeDestroy() {
        starSprite.transform.parent = this.transform;
        ArrangeDestroyParticles();
    }

    void ArrangeDestroyParticles() {
        if (particleObject != null) {
            // Emission stops now and the object is destroyed two seconds later. Nulling the field
            // makes repeated calls do nothing.
            particleObject.GetComponent<ParticleSystem>().enableEmission = false;
            Destroy(particleObject, 2.0f);
            particleObject = null;
        }
    }

    /// <summary>
    /// Walks the samples and places a piece whenever sample C lies at least 2 units from anchor A.
    /// The piece sits midway between A and the sample before C, rotated 90 degrees off that
    /// direction. C then becomes the new anchor. For example, samples 0.5 apart give roughly one
    /// piece every four samples. Pieces are chained through next, and only the first is triggered
    /// after all are built.
    /// </summary>
    void SpawnPathParts() {
        Vector3 A = interpolatedPoints[0];
        GameScenePathNotePart firstPiece = null;
        GameScenePathNotePart previousPiece = null;
        GameScenePathNotePart piece;
        int current = 1;
        float angle;
        Vector3 B, C;

        if(pathObject == null) {
            return;
        }

        while(true) {
            if(current >= interpolatedPoints.Count) {
                // The template is destroyed once the walk finishes, so it is used only for this
                // one path.
                Destroy(pathObject);
                if (firstPiece != null) firstPiece.Trigger();
                break;
            }

            B = interpolatedPoints[current - 1];
            C = interpolatedPoints[current];

            if(Vector3.Distance(A, C) >= 2) {
                GameObject partObject = Instantiate(pathObject);

                piece = partObject.GetComponent<GameScenePathNotePart>();
                piece.index = current;
                pathParts[current] = piece;

                partObject.SetActive(true);
                partObject.transform.parent = this.transform.parent;
                partObject.transform.localPosition = (B + A) / 2f;
                angle = SignedAngle(B - A);
                partObject.transform.localRotation = Quaternion.Euler(0, 0, angle + 90);
                partObject.transform.parent = this.transform;

                A = C;

                if (firstPiece == null) firstPiece = piece;
                if (previousPiece != null) previousPiece.next = piece;

                previousPiece = piece;
            }
            current += 1;
        }
    }

    // Touched
    public override void OnNoteTouched(TouchPhase phrase, Vector3 worldPosition) {
        base.OnNoteTouched(phrase, worldPosition);

        float diffTime;
        NotePressedGrade userGrade = NotePressedGrade.Undetermined;
        float averageError, endDistance;
        NotePressedGrade moveEndGrade, releaseEndGrade;
        switch(phrase) {
            case TouchPhase.Began:
                // A press is graded by how far it lands from the arrival time; any grade other
                // than Miss lets the drag be judged later.
                diffTime = Mathf.Abs((float)MusicManager.instance.audioCurrentPlaybackTime - this.timeToReachTarget);
                userGrade = GameSceneNote.EvaluatedGradeByTimeDifference(diffTime);

                GameSceneEffectManager.instance.RequestGradeEffect(this.targetPosition, userGrade);
                FireOnNotePressedEvent(userGrade, false);
                this.touchInTime = (userGrade != NotePressedGrade.Miss);
            break;
            case TouchPhase.Moved:
            case TouchPhase.Stationary:
            if(this.touchInTime) {
                touchingPosition = worldPosition;

                // The drag is judged only once the star is close enough to the last sample that
                // DistanceToGrade does not return Miss.
                endDistance = Vector3.Distance(this.GetPosition(), (Vector3)interpolatedPoints[interpolatedPoints.Count - 1]);
                moveEndGrade = DistanceToGrade(endDistance);

                if(moveEndGrade != NotePressedGrade.Miss && !this.didCheckDragResult) {
                    this.didCheckDragResult = true;
                    if(totalDragTestCount > 0) {
                        averageError = totalDragTestError / totalDragTestCount;
                        // The average tracking error is divided by 4 before grading. For example,
                        // an average of 2 is graded as distance 0.5.
                        userGrade = DistanceToGrade(averageError / 4f);
                        GameSceneEffectManager.instance.RequestPathNoteEffect(this.starSprite.transform.position, userGrade);
                        OnBeforeDestroy();
                        FireOnNotePressedEvent(userGrade, true);
                    }
                }
            }
            break;
            case TouchPhase.Ended:
                // A release before any drag grade falls back to the same end-distance test. If it
                // fails, or no error was sampled, the result is a miss.
                if(this.touchInTime && !this.didCheckDragResult) {
                    endDistance = Vector3.Distance(this.GetPosition(), (Vector3)interpolatedPoints[interpolatedPoints.Count - 1]);
                    releaseEndGrade = DistanceToGrade(endDistance);

                    if(releaseEndGrade != NotePressedGrade.Miss && totalDragTestCount > 0) {
                        averageError = totalDragTestError / totalDragTestCount;
                        userGrade = DistanceToGrade(averageError / 4f);
                        GameSceneEffectManager.instance.RequestPathNoteEffect(this.starSprite.transform.position, userGrade);
                        OnBeforeDestroy();
                        FireOnNotePressedEvent(userGrade, true);
                    } else {
                        userGrade = NotePressedGrade.Miss;
                        OnBeforeDestroy();
                        GameSceneEffectManager.instance.RequestPathNoteEffect(this.starSprite.transform.position, userGrade);
                        FireOnNoteMissedEvent();
                    }
                }
            break;
        }
    }

    public override Vector3 GetPosition() {
        // Converts the star's world position into the space of the ring's parent.
        return GameSceneRing.instance.transform.parent.InverseTransformPoint(starSprite.transform.position);
    }

    /// <summary>
    /// Evaluates one Bézier curve that uses every input point as a control point, by repeated
    /// linear blending (de Casteljau). It takes n times round(smoothness) samples with t evenly
    /// spaced from 0 to 1. For example, 3 points at smoothness 100 give 300 samples, 1/299 apart.
    /// The end points are hit exactly, while inner keypoints only pull the curve. Each sample
    /// copies the list and blends it in O(n²) work.
    /// </summary>
    public static Vector2[] MakeSmoothCurve(List<Vector2> arrayToCurve, float smoothness) {
        List<Vector2> points;
        List<Vector2> curvedPoints;
        int pointsLength = 0;
        int curvedLength = 0;
        if (smoothness < 1.0f) { smoothness = 1.0f; }
        pointsLength = arrayToCurve.Count;
        // One less than the sample count, so that t = i / curvedLength reaches exactly 1 on the
        // final sample.
        curvedLength = (pointsLength * Mathf.RoundToInt(smoothness)) - 1;
        curvedPoints = new List<Vector2>(curvedLength);
        float t = 0.0f;

        for (int pointInTimeOnCurve = 0; pointInTimeOnCurve < curvedLength + 1; pointInTimeOnCurve++) {
            t = Mathf.InverseLerp(0, curvedLength, pointInTimeOnCurve);
            points = new List<Vector2>(arrayToCurve);
            for (int j = pointsLength - 1; j > 0; j--) {
                for (int i = 0; i < j; i++) {
                    points[i] = (1 - t) * points[i] + t * points[i + 1];
                }
            }
            curvedPoints.Add(points[0]);
        }
        for (int i = 0; i < curvedPoints.Count; i++) {
            curvedPoints[i] = curvedPoints[i] * 10f;
        }
        return curvedPoints.ToArray();
    }

    public static Vector2[] MakeSmoothCurveBySpline(List<Vector2> keypoints, float smoothness) {
        List<Vector2> pathPositions = new List<Vector2>();
        int keyPointNumber = keypoints.Count;
        // Same sample count as the Bézier version: for example, 3 keypoints at smoothness 100 give
        // 300.
        int positionNumber = keyPointNumber * Mathf.RoundToInt(smoothness);

        double[] x = new double[keyPointNumber];
        double[] y = new double[keyPointNumber];
        for(int i=0; i<keyPointNumber; i++) {
            // The scaling by 10 happens before fitting, so the spline's output is already in path
            // units.
            x[i] = keypoints[i].x * 10.0f;
            y[i] = keypoints[i].y * 10.0f;
        }
        Spline2D spline = new Spline2D(x, y);

        for(int i=0; i<positionNumber; i++) {
            // The curve parameter runs from 0 to 1 inclusive across the samples.
            double index = (double)i / (positionNumber - 1);
            double[] position = spline.getPoint(index);
            Vector2 point = new Vector2((float)position[0], (float)position[1]);
            pathPositions.Add(point);
        }

        return pathPositions.ToArray();
    }

    /// <summary>
    /// Returns the z rotation that turns up onto a, positive for leftward vectors. For example,
    /// (-1, 0) gives 90 and (1, 0) gives -90.
    /// </summary>
    static float SignedAngle(Vector3 a) {
        return (a.x < 0 ? 1 : -1) * Vector3.Angle(Vector3.up, a);
    }
}
