using UnityEngine;

/// <summary>
/// One waypoint note in a group; only the group's last note (model.isLastOfGroup) is graded, body
/// notes just record that they were touched.
/// </summary>
public class GameSceneWaypointNote : GameSceneNote
{
    public enum State
    {
        Idle,
        Spawning,
        Missing,
    }

    public State state;

    public WaypointNoteModel model;

    public Transform noteTransform;

    public SpriteRenderer noteRenderer;

    public Transform frameTransform;

    public SpriteRenderer frameRenderer;

    public CircleCollider2D touchingCollider;

    public GameSceneWaypointNoteSet noteSet;

    private bool firedOnNotePressedEvent;

    private bool firedOnNoteMissEvent;

    public int indexDisplay;

    public bool isLastOfGroupDisplay;

    public override void StartNote()
    {
        base.StartNote();
        state = State.Spawning;
        firedOnNoteMissEvent = false;
        base.transform.localPosition = Vector3.zero;
        Vector3 vector = new Vector3(model.positionX, model.positionY, 0f);
        noteTransform.localPosition = vector;
        frameTransform.localPosition = vector;
        Quaternion quaternion = Quaternion.Euler(0f, 0f, model.rotation);
        noteTransform.localRotation = quaternion;
        frameTransform.localRotation = quaternion;
        noteRenderer.sprite = GameSceneNoteSpriteHolder.instance.waypointNoteSprite;
        noteTransform.localScale = Vector3.zero;
        noteRenderer.color = new Color(1f, 1f, 1f, 1f);
        frameTransform.localScale = new Vector3(2f, 2f, 1f);
        frameRenderer.color = new Color(1f, 1f, 1f, 0f);
        noteRenderer.enabled = true;
        frameRenderer.enabled = true;
        touchingCollider.enabled = true;
        // Spawned after its beat already passed: miss is flagged so the Missing phase never grades
        // it again.
        float num = (float)((double)model.time - MusicManager.instance.audioTime);
        if (num < 0f)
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
            double num = (double)model.time - audioTime;
            if (num > 0.0)
            {
                Vector3 localScale = noteTransform.localScale;
                float num2 = localScale.x;
                // Grows the remaining gap to full size divided by time left, so scale reaches 1
                // near the beat regardless of frame rate; e.g. scale 0.4, 0.3 s left, 0.02 s frame
                // gives +0.04.
                double num3 = 1f - num2;
                double num4 = num3 / num;
                num2 += (float)(num4 * (double)Time.deltaTime);
                // A long frame can overshoot 1, so it is clamped.
                if (num2 > 1f)
                {
                    num2 = 1f;
                }
                noteTransform.localScale = new Vector3(num2, num2, 1f);
                // Frame shrinks from 3 to 1 as the note grows from 0 to 1, and fades in with the
                // same value.
                frameTransform.localScale = new Vector3(3f - num2 * 2f, 3f - num2 * 2f, 1f);
                frameRenderer.color = new Color(1f, 1f, 1f, num2);
                return;
            }
            // Beat reached: switch to the charged look and start the half-second fade-out phase.
            noteRenderer.sprite = GameSceneNoteSpriteHolder.instance.waypointNoteSpriteCharged;
            state = State.Missing;
            noteTransform.localScale = Vector3.one;
            frameTransform.localScale = Vector3.one;
            frameRenderer.color = Color.white;
            FireOnNoteReachDestination();
            if (!model.isLastOfGroup)
            {
                return;
            }
            // Grades the last note at arrival from the best pre-beat press; Undetermined means no
            // press was stored, so nothing fires yet.
            NotePressedGrade notePressedGrade = noteSet.OnNoteOnTime(this);
            if (notePressedGrade == NotePressedGrade.Undetermined)
            {
                return;
            }
            // Shared with OnNoteTouched so a group's last note fires at most one pressed event.
            if (firedOnNotePressedEvent)
            {
                return;
            }
            firedOnNotePressedEvent = true;
            FireOnNotePressedEvent(notePressedGrade, true);
        }
        else if (state == State.Missing)
        {
            // The fade window ends half a second after the beat.
            double num5 = (double)model.time + 0.5 - audioTime;
            if (num5 > 0.0)
            {
                Color color = noteRenderer.color;
                float num6 = color.a;
                // Same time-remaining scheme as spawning, driving alpha (and green) toward 0.
                double num7 = 0f - num6;
                double num8 = num7 / num5;
                num6 += (float)(num8 * (double)Time.deltaTime);
                if (num6 < 0f)
                {
                    num6 = 0f;
                }
                noteRenderer.color = new Color(1f, num6, 1f, num6);
                return;
            }
            // Fires the miss result only once; for body notes OnNoteMissed returns Undetermined.
            if (firedOnNoteMissEvent)
            {
                return;
            }
            NotePressedGrade notePressedGrade2 = noteSet.OnNoteMissed(this);
            FireOnNotePressedEvent(notePressedGrade2, true);
            firedOnNoteMissEvent = true;
        }
    }

    public override void OnNoteTouched(TouchPhase phrase, Vector3 position)
    {
        base.OnNoteTouched(phrase, position);
        if (GameSceneNoteManager.instance != null)
        {
            GameSceneNoteManager.instance.answerSoundManager.PlayForWaypointNoteBody(NotePressedGrade.Perfect);
        }
        NotePressedGrade notePressedGrade = noteSet.OnNotePressed(this);
        // An early good press on the last note returns Undetermined so grading waits for
        // OnNoteOnTime at arrival.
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
        return ((Component)GameSceneRing.instance).transform.InverseTransformPoint(noteTransform.position);
    }

    public Vector3 GetGlobalPosition()
    {
        return noteTransform.position;
    }
}
