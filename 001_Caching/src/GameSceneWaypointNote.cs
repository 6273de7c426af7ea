/*
 * Moves one waypoint note from spawn to removal. StartNote places the note and resets it from its
 * model. UpdateNote then runs a Spawning phase that grows the note until its target time, and a
 * Missing phase that fades it out over the next half second. CleanUp returns it to Idle. Grading
 * goes through the owning GameSceneWaypointNoteSet, which is asked on touch, on arrival and at the
 * end of the fade. One flag lets the touch and arrival paths report a press only once between
 * them, and another keeps the miss report to one; CleanUp clears both so the object can start
 * again.
 */
using UnityEngine;

public class GameSceneWaypointNote : GameSceneNote
{
    public enum State
    {
        Idle,
        Spawning,
        Missing,
    }

    /// <summary>
    /// Idle skips all updates; StartNote sets Spawning, and reaching model.time switches to
    /// Missing.
    /// </summary>
    public State state;

    public WaypointNoteModel model;

    public Transform noteTransform;

    public SpriteRenderer noteRenderer;

    public Transform frameTransform;

    public SpriteRenderer frameRenderer;

    public CircleCollider2D touchingCollider;

    public GameSceneWaypointNoteSet noteSet;

    /// <summary>
    /// Shared by OnNoteTouched and the arrival step, so only one of them fires the pressed event.
    /// </summary>
    private bool firedOnNotePressedEvent;

    /// <summary>
    /// Set once the miss has been reported, either at start for a late note or at the end of the
    /// fade.
    /// </summary>
    private bool firedOnNoteMissEvent;

    public int indexDisplay;

    public bool isLastOfGroupDisplay;

    public override void StartNote()
    {
        base.StartNote();
        state = State.Spawning;
        firedOnNoteMissEvent = false;
        // The root goes back to the origin; the model's position and rotation are applied to the
        // note and frame children instead.
        base.transform.localPosition = Vector3.zero;
        Vector3 position = new Vector3(model.positionX, model.positionY, 0f);
        noteTransform.localPosition = position;
        frameTransform.localPosition = position;
        Quaternion rotation = Quaternion.Euler(0f, 0f, model.rotation);
        noteTransform.localRotation = rotation;
        frameTransform.localRotation = rotation;
        noteRenderer.sprite = GameSceneNoteSpriteHolder.instance.waypointNoteSprite;
        // Starts at scale zero with a transparent, double-size frame, and UpdateNote grows it from
        // here.
        noteTransform.localScale = Vector3.zero;
        noteRenderer.color = new Color(1f, 1f, 1f, 1f);
        frameTransform.localScale = new Vector3(2f, 2f, 1f);
        frameRenderer.color = new Color(1f, 1f, 1f, 0f);
        noteRenderer.enabled = true;
        frameRenderer.enabled = true;
        touchingCollider.enabled = true;
        float timeLeft = (float)(model.time - MusicManager.instance.audioTime);
        // A note started after its time is reported missed at once, and the flag stops the Missing
        // phase from reporting it again.
        if (timeLeft < 0f)
        {
            FireOnNoteMissedEvent();
            firedOnNoteMissEvent = true;
        }
        indexDisplay = model.index;
        isLastOfGroupDisplay = model.isLastOfGroup;
    }

    protected override void CleanUp()
    {
        state = State.Idle;
        noteRenderer.enabled = false;
        frameRenderer.enabled = false;
        touchingCollider.enabled = false;
        noteRenderer.color = new Color(1f, 1f, 1f, 1f);
        noteTransform.localScale = Vector3.zero;
        frameTransform.localScale = new Vector3(2f, 2f, 1f);
        frameRenderer.color = new Color(1f, 1f, 1f, 0f);
        firedOnNotePressedEvent = false;
        firedOnNoteMissEvent = false;
    }

    public override void UpdateNote(double audioTime)
    {
        if (state == State.Idle)
        {
            return;
        }
        if (state == State.Spawning)
        {
            double timeLeft = model.time - audioTime;
            if (timeLeft > 0.0)
            {
                Vector3 localScale = noteTransform.localScale;
                float scale = localScale.x;
                double gap = 1f - scale;
                // Closes the remaining gap to full size in proportion to frame time over time
                // left, so scale reaches 1 at model.time: scale 0.5 with 0.25 s left and a 0.05 s
                // frame grows to 0.6.
                double growthRate = gap / timeLeft;
                scale += (float)(growthRate * Time.deltaTime);
                if (scale > 1f)
                {
                    scale = 1f;
                }
                noteTransform.localScale = new Vector3(scale, scale, 1f);
                // The frame shrinks from 3 to 1 and fades in as the note grows; scale 0.6 gives a
                // 1.8 frame at alpha 0.6.
                frameTransform.localScale = new Vector3(3f - scale * 2f, 3f - scale * 2f, 1f);
                frameRenderer.color = new Color(1f, 1f, 1f, scale);
                return;
            }
            // Time reached: switch to the charged sprite, snap to full size and hand over to the
            // fade.
            noteRenderer.sprite = GameSceneNoteSpriteHolder.instance.waypointNoteSpriteCharged;
            state = State.Missing;
            noteTransform.localScale = Vector3.one;
            frameTransform.localScale = Vector3.one;
            frameRenderer.color = Color.white;
            FireOnNoteReachDestination();
            // Only the last note of a group is graded on arrival; nothing fires while the set
            // returns Undetermined, which happens when no early press was stored.
            if (!model.isLastOfGroup)
            {
                return;
            }
            NotePressedGrade notePressedGrade = noteSet.OnNoteOnTime(this);
            if (notePressedGrade == NotePressedGrade.Undetermined)
            {
                return;
            }
            if (firedOnNotePressedEvent)
            {
                return;
            }
            firedOnNotePressedEvent = true;
            FireOnNotePressedEvent(notePressedGrade, true);
        }
        else if (state == State.Missing)
        {
            // Same proportional step as spawning, now driving alpha to 0 by half a second after
            // model.time; green follows alpha.
            double timeLeft = model.time + 0.5 - audioTime;
            if (timeLeft > 0.0)
            {
                Color color = noteRenderer.color;
                float alpha = color.a;
                double gap = 0f - alpha;
                double fadeRate = gap / timeLeft;
                alpha += (float)(fadeRate * Time.deltaTime);
                if (alpha < 0f)
                {
                    alpha = 0f;
                }
                noteRenderer.color = new Color(1f, alpha, 1f, alpha);
                return;
            }
            if (firedOnNoteMissEvent)
            {
                return;
            }
            // The set gives Miss for the last note of a group and Undetermined for the others.
            NotePressedGrade notePressedGrade = noteSet.OnNoteMissed(this);
            FireOnNotePressedEvent(notePressedGrade, true);
            firedOnNoteMissEvent = true;
        }
    }

    public override void OnNoteTouched(TouchPhase phrase, Vector3 position)
    {
        base.OnNoteTouched(phrase, position);
        // Every touch plays the body sound before the set records the press.
        if (GameSceneNoteManager.instance != null)
        {
            GameSceneNoteManager.instance.answerSoundManager.PlayForWaypointNoteBody(NotePressedGrade.Perfect);
        }
        NotePressedGrade notePressedGrade = noteSet.OnNotePressed(this);
        // An early, non-missing press of the last note comes back Undetermined, and returning
        // without the flag leaves the arrival step to fire its grade; other notes fire their
        // result, Undetermined included.
        if (model.isLastOfGroup && notePressedGrade == NotePressedGrade.Undetermined)
        {
            return;
        }
        if (firedOnNotePressedEvent)
        {
            return;
        }
        firedOnNotePressedEvent = true;
        FireOnNotePressedEvent(notePressedGrade, true);
    }

    public override Vector3 GetPosition()
    {
        // Position in the ring's local space, while GetGlobalPosition gives world space.
        return GameSceneRing.instance.transform.InverseTransformPoint(noteTransform.position);
    }

    public Vector3 GetGlobalPosition()
    {
        return noteTransform.position;
    }
}
