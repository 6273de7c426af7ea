/*
 * Drives a hold-type note through a small state machine. StartNote resets grades and event flags
 * and enters Spawning. In Spawning, UpdateNote grows head and tail in place at y=2 on the channel
 * button's rotated axis until the head must start travelling. In MovingToButton it slides the head
 * to y=10 at model.time and the tail to y=10 at model.time + model.duration, then on past both,
 * stretching the body between them. Touch Began grades the head and Ended grades the tail. The
 * tail flag lets only one tail result out, whether from a touch or from the automatic Good.
 * CleanUp returns the note to Idle with everything hidden and zero-scaled.
 */
using UnityEngine;

public class GameSceneLongNote : GameSceneNote
{
    public enum State
    {
        Idle,
        Spawning,
        MovingToButton
    }

    public State state;
    public int noteId;
    public LongNoteModel model;

    public Transform headTransform;
    public Transform bodyTransform;
    public Transform tailTransform;
    public SpriteRenderer headRenderer;
    public SpriteRenderer bodyRenderer;
    public SpriteRenderer tailRenderer;

    public NotePressedGrade headGrade;
    public NotePressedGrade tailGrade;

    private float moveDuration;
    public bool firedOnNoteHeadReachTarget;
    private bool firedOnNoteTailReachTarget;
    private bool firedOnNoteTailPressed;

    public override void StartNote()
    {
        base.StartNote();
        noteId = model.id;
        // Spawning is what makes UpdateNote start the grow-then-move sequence; Idle would make
        // UpdateNote skip the note.
        state = State.Spawning;

        float timeUntilHit = (float)(model.time - MusicManager.instance.audioTime);
        // A note started at or after its hit time is reported missed at once, but setup still
        // continues below.
        if (timeUntilHit <= 0f)
        {
            FireOnNoteMissedEvent();
        }

        headRenderer.enabled = true;
        tailRenderer.enabled = true;

        // These flags and grades carry over between uses of the same object, so they must be
        // cleared on every start or a reused note would skip its events.
        firedOnNoteHeadReachTarget = false;
        firedOnNoteTailReachTarget = false;
        firedOnNoteTailPressed = false;
        headGrade = NotePressedGrade.Undetermined;
        tailGrade = NotePressedGrade.Undetermined;

        base.transform.localPosition = Vector3.zero;
    }

    public override void UpdateNote(double audioTime)
    {
        if (state == State.Idle)
        {
            return;
        }

        // The whole note takes its channel button's rotation every frame, so its local y axis
        // always points along that button's lane.
        base.transform.localRotation = GameSceneRing.instance.buttons[channel].noteRotation;

        if (state == State.Spawning)
        {
            // Time left before the head has to leave the spawn point, which is hit time minus the
            // travel time.
            double timeUntilHead = model.time - audioTime - noteManager.noteTravellingTime;

            if (timeUntilHead > 0)
            {
                Vector3 scale = headTransform.localScale;
                // Growth is paced to reach full size as the head sets off. Example: scale 0.5 with
                // 0.25 s left gives 2 per second, so a 0.02 s frame makes it 0.54.
                double growthRate = (1f - scale.x) / timeUntilHead;
                scale.x = scale.x + (float)(growthRate * Time.deltaTime);
                if (scale.x > 1f)
                {
                    scale.x = 1f;
                }
                scale.y = scale.x;
                scale.z = scale.x;

                headTransform.localScale = scale;
                tailTransform.localScale = scale;
                headTransform.localPosition = new Vector3(0, 2, 0);
                tailTransform.localPosition = new Vector3(0, 2, 0);
            }
            else
            {
                Vector3 center = new Vector3(0, 2, 0);
                headTransform.localPosition = center;
                bodyTransform.localPosition = center;
                tailTransform.localPosition = center;

                headTransform.localScale = Vector3.one;
                bodyTransform.localScale = Vector3.zero;
                tailTransform.localScale = Vector3.one;

                bodyRenderer.enabled = true;
                tailRenderer.enabled = true;
                state = State.MovingToButton;
            }
        }
        else if (state == State.MovingToButton)
        {
            float ht = headTransform.localPosition.y;
            float bt = tailTransform.localPosition.y;

            double timeUntilHit = (model.time - audioTime);

            if (timeUntilHit > 0)
            {
                // The speed is chosen so the head covers the rest of the way to y=10 by the hit
                // time. Example: from y=2 with 0.5 s left the speed is 16, so a 0.02 s frame puts
                // it at 2.32.
                double headSpeed = (10f - ht) / timeUntilHit;
                if (headSpeed < 0)
                {
                    headSpeed = 0;
                }
                ht = (float)(ht + headSpeed * Time.deltaTime);
            }
            else
            {
                if (!firedOnNoteHeadReachTarget)
                {
                    FireOnNoteReachDestination();
                    firedOnNoteHeadReachTarget = true;
                }

                if (headGrade == NotePressedGrade.Undetermined)
                {
                    // An ungraded head keeps sliding past the button toward y=13 for this window.
                    // Example: a travel time of 0.8 s gives 0.3 s.
                    double headMissWindow = noteManager.noteTravellingTime * 3f / 8f;
                    double timeUntilHeadMiss = model.time + headMissWindow - audioTime;

                    if (timeUntilHeadMiss > 0)
                    {
                        double headSpeed = (13f - ht) / timeUntilHeadMiss;
                        if (headSpeed < 0)
                        {
                            headSpeed = 0;
                        }
                        ht = (float)(ht + headSpeed * Time.deltaTime);
                        if (ht > 13f)
                        {
                            ht = 13f;
                        }
                    }
                    else
                    {
                        // When the window closes the head is graded Miss, so this branch is not
                        // taken again and the head is pinned at 13.
                        headGrade = NotePressedGrade.Miss;
                        FireOnNoteMissedEvent();
                        ht = 13f;
                    }
                }
                else
                {
                    // Once the head has been graded it stays locked on the button.
                    ht = 10f;
                }
            }

            double timeUntilTailReachButton = model.time + model.duration - audioTime;

            // While the tail is more than one travel time away from the button, it waits at the
            // spawn point.
            if (timeUntilTailReachButton > noteManager.noteTravellingTime)
            {
                bt = 2f;
            }
            else if (timeUntilTailReachButton > 0)
            {
                double tailSpeed = (10f - bt) / timeUntilTailReachButton;
                bt = (float)(bt + tailSpeed * Time.deltaTime);
                if (bt > 10f)
                {
                    bt = 10f;
                }
            }
            else
            {
                if (!firedOnNoteTailReachTarget)
                {
                    // The manager is told only once that the tail has arrived, however many frames
                    // follow.
                    noteManager.OnLongNoteTailArrived(this);
                    firedOnNoteTailReachTarget = true;
                }

                // After arriving, the tail keeps moving toward y=13 for a span proportional to the
                // travel time.
                double tailOvershootTime = noteManager.noteTravellingTime * 0.33000000000000007 / 0.8;
                double timeUntilTailLeave = model.time + model.duration + tailOvershootTime - audioTime;

                if (timeUntilTailLeave > 0)
                {
                    double tailSpeed = (13f - bt) / timeUntilTailLeave;
                    bt = (float)(bt + tailSpeed * Time.deltaTime);
                    if (bt > 13f)
                    {
                        bt = 13f;
                    }
                }
                else if (!firedOnNoteTailPressed)
                {
                    firedOnNoteTailPressed = true;
                    FireOnNotePressedEvent(NotePressedGrade.Good, true);
                }
            }

            // Clamping keeps both ends inside the visible lane between spawn point and overshoot
            // limit.
            ht = Mathf.Clamp(ht, 2f, 13f);
            bt = Mathf.Clamp(bt, 2f, 13f);

            headTransform.localPosition = new Vector3(0, ht, 0);
            
            // The body sits midway between the ends and its x scale follows their gap. Example:
            // head 10 and tail 4 give position 7 and x scale 6/2.8 ≈ 2.14.
            bodyTransform.localPosition = new Vector3(0, (ht + bt) / 2f, 0);
            bodyTransform.localScale = new Vector3(Mathf.Abs(ht - bt) / (2.8f), 0.9f, 1f);
            
            tailTransform.localPosition = new Vector3(0, bt, 0);
        }
    }

    protected override void CleanUp()
    {
        state = State.Idle;
        headRenderer.enabled = false;
        bodyRenderer.enabled = false;
        tailRenderer.enabled = false;

        // Zero scale lets the next Spawning phase grow the head and tail up from nothing.
        headTransform.localScale = Vector3.zero;
        bodyTransform.localScale = Vector3.zero;
        tailTransform.localScale = Vector3.zero;
    }

    public override Vector3 GetPosition()
    {
        // The head's world position is given in the ring's local space, so the result stays valid
        // while the ring moves or scales.
        return GameSceneRing.instance.transform.InverseTransformPoint(headTransform.position);
    }

    public Vector3 GetHeadGlobalPosition()
    {
        return headTransform.position;
    }

    public Vector3 GetTailGlobalPosition()
    {
        return tailTransform.position;
    }

    public override void OnNoteTouched(TouchPhase phrase, Vector3 position)
    {
        base.OnNoteTouched(phrase, position);

        if (phrase == TouchPhase.Began)
        {
            // The head is graded once, on the first touch that begins while it is still
            // Undetermined.
            if (headGrade == NotePressedGrade.Undetermined)
            {
                var headDifference = Mathf.Abs((float)MusicManager.instance.audioTime - model.time);
                headGrade = GameSceneNote.EvaluatedGradeByTimeDifference(headDifference);
                FireOnNotePressedEvent(headGrade, false);
            }
        }
        else if (phrase == TouchPhase.Ended)
        {
            // The tail is graded by how far the release is from the tail's time, model.time +
            // model.duration.
            var tailDifference = Mathf.Abs((float)MusicManager.instance.audioTime - model.time - model.duration);
            tailGrade = GameSceneNote.EvaluatedGradeByTimeDifference(tailDifference);

            // Either branch sets firedOnNoteTailPressed, so a later release or the automatic Good
            // in UpdateNote cannot report the tail again.
            if (tailGrade == NotePressedGrade.Miss)
            {
                if (!firedOnNoteTailPressed)
                {
                    firedOnNoteTailPressed = true;
                    FireOnNoteMissedEvent();
                }
            }
            else if (!firedOnNoteTailPressed)
            {
                firedOnNoteTailPressed = true;
                FireOnNotePressedEvent(tailGrade, true);
            }
        }
    }
}
