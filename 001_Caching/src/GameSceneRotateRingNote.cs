/*
 * Rotates the shared ring's z angle from the model's fromDegree to toDegree over the model's
 * duration, beginning at model.time. StartNote caches the ring's transform and its current Euler
 * angles, so it must run before UpdateNote. Each frame UpdateNote moves the angle and writes it
 * back. Once the duration has elapsed, the angle snaps to toDegree and the missed event is raised.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class GameSceneRotateRingNote : GameSceneSystemNote {
    public GameSceneRotateRingNote.State state;
    public GameSceneRing ring;
    public Transform ringTransform;
    /// <summary>
    /// Holds the angles read at start, so the ring's x and y angles stay as they were; only z is
    /// overwritten.
    /// </summary>
    public Vector3 ringRotation;
    public float startDegree;
    public float currentDegree;
    public RotateRingNoteModel model;
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void UpdateNote(double audioTime) {
        if (state != State.Working) {
            return;
        }
        if (model.time > audioTime) {
            return;
        }
        double remainingTime = model.time + model.duration - audioTime;
        if (remainingTime > 0d) {
            double remainingDegree = model.toDegree - currentDegree;
            // This many degrees per second would land exactly on toDegree at the end time. For
            // example, going from 0 to 90 with 0.5 s left gives 180, so a 0.1 s frame adds 18.
            double speed = remainingDegree / remainingTime;
            currentDegree = (float)(currentDegree + speed * Time.deltaTime);
            // If a long frame carries the angle past toDegree, this pulls it back onto the target.
            if (!IsInRange(startDegree, model.toDegree, currentDegree)) {
                currentDegree = model.toDegree;
            }
        } else {
            currentDegree = model.toDegree;
            FireOnNoteMissedEvent();
        }
        ringRotation.z = currentDegree;
        ringTransform.localEulerAngles = ringRotation;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void StartNote() {
        base.StartNote();
        state = State.Working;
        ring = GameSceneRing.instance;
        ringTransform = ring.gameObject.transform;
        ringRotation = ringTransform.localEulerAngles;
        startDegree = model.fromDegree;
        currentDegree = startDegree;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void CleanUp() {
        base.CleanUp();
        state = State.Idle;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsInRange(float a, float b, float value) {
        if (a < b) {
            return a <= value && value <= b;
        }
        return b <= value && value <= a;
    }
    public enum State : int {
        Idle = 0,
        Working = 1,
        }
}
