/*
 * Animates a waypoint note appearing. While Spawning, Update grows the note from zero scale,
 * shrinks a frame from triple size and fades the frame in, then goes Idle and fires onArrived
 * once. Update acts only in Spawning, while Move and SheduleMove record move values and a
 * callback.
 */
using System;
using UnityEngine;

public class WaypointFakeNote : FakeNote
{
    public WaypointFakeNote()
    {
    }

    private void Start()
    {
        // Overridden on the first Spawning frame, when the frame jumps to nearly three times size.
        frameTransform.localScale = Vector3.zero;
        frameRenderer.enabled = true;
        noteRenderer.enabled = true;
        noteTransform.localPosition = Vector3.zero;
    }

    public void SheduleMove(float from, float to, Action onComplete)
    {
        movingFrom = from;
        movingTo = to;
        moveDuration = Mathf.Abs(from - to) * travelDuration;
        moveTimeElapsed = 0f;
        onMovingComplete = onComplete;
    }

    public void Move(float from, float to, Action onComplete)
    {
        SheduleMove(from, to, onComplete);
        state = State.Moving;
    }

    private void Update()
    {
        if (state == State.Spawning)
        {
            spawnTimeElapsed += Time.deltaTime;
            // The appear phase spans spawnDuration and travelDuration together.
            float progress = spawnTimeElapsed / (spawnDuration + travelDuration);
            if (progress >= 1f)
            {
                state = State.Idle;
                if (onArrived != null)
                {
                    onArrived();
                    // Cleared after the call, so it fires only on the frame spawning finishes.
                    onArrived = null;
                }
                progress = 1f;
            }
            noteTransform.localScale = new Vector3(progress, progress, 1f);
            // Frame scale falls from 3 to 1 as progress rises: at 0.5 the frame is at scale 2 and
            // half opaque.
            frameTransform.localScale = new Vector3(3f - progress * 2f, 3f - progress * 2f, 1f);
            frameRenderer.color = new Color(1f, 1f, 1f, progress);
        }
    }

    public void Break(NotePressedGrade grade)
    {
        // Only the last note of a group shows the grade effect, but every note gets its own
        // waypoint effect.
        if (isLastOfGroup)
        {
            GameSceneEffectManager.instance.RequestGradeEffect(GetGlobalPosition(), grade);
        }
        GameSceneEffectManager.instance.RequestWaypointNoteEffect(base.transform.position, grade);

        UnityEngine.Object.Destroy(base.gameObject);
    }

    public Vector3 GetGlobalPosition()
    {
        return base.transform.position;
    }

    public enum State
    {
        Spawning,
        Moving,
        Idle
    }

    public State state;
    public Transform noteTransform;
    public SpriteRenderer noteRenderer;
    public Transform frameTransform;
    public SpriteRenderer frameRenderer;
    public bool isLastOfGroup;
    public float spawnTimeElapsed;
    public float moveTimeElapsed;
    public float moveDuration;
    public float movingFrom;
    public float movingTo;
    public Action onMovingComplete;
    public Action onArrived;
}
