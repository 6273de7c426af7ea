/*
 * Animates a tap note in phases driven by Update. While Spawning it grows the sprite from nothing
 * at a fixed height, then switches to Moving. While Moving it slides the sprite along local y
 * between two lane values, and it goes Idle when the move ends. Break requests hit effects and
 * destroys the object.
 */
using System;
using UnityEngine;

public class TapFakeNote : FakeNote
{
    public TapFakeNote()
    {
    }

    private void Start()
    {
        spriteTransform.localScale = Vector3.zero;
        noteRenderer.enabled = true;
        base.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Only stores the move and leaves state alone, so a note still Spawning starts this move once
    /// spawning ends; Move starts it at once.
    /// </summary>
    public void SheduleMove(float from, float to, Action onComplete)
    {
        movingFrom = from;
        movingTo = to;
        // Duration grows with distance: from 0.25 to 0.75 with a travelDuration of 2 gives 0.5 * 2
        // = 1 second. Equal endpoints give zero duration, so positive frame time makes progress
        // infinite and the move ends on its first frame.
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
            // Progress runs 0 to 1 over spawnDuration and is clamped on the last frame.
            float progress = spawnTimeElapsed / spawnDuration;
            if (progress >= 1f)
            {
                state = State.Moving;
                progress = 1f;
            }
            Vector3 scale = spriteTransform.localScale;
            scale.x = progress;
            scale.y = progress;
            spriteTransform.localScale = scale;
            spriteTransform.localPosition = new Vector3(0f, 2f, 0f);
        }
        else if (state == State.Moving)
        {
            moveTimeElapsed += Time.deltaTime;
            float progress = moveTimeElapsed / moveDuration;
            // Endpoints are read before the callback, which may schedule a new move, so this frame
            // still lands on the old target.
            float lastFrom = movingFrom;
            float lastTo = movingTo;
            if (progress >= 1f)
            {
                progress = 1f;
                state = State.Idle;
                if (onMovingComplete != null)
                {
                    // The callback is cleared before it is called, so it can't fire twice, and it
                    // runs before the final position is set.
                    Action callback = onMovingComplete;
                    onMovingComplete = null;
                    callback();
                }
            }
            float lanePosition = Mathf.Lerp(lastFrom, lastTo, progress);
            // Lane 0 gives y = 2, the spawn height; 1 gives 10; 0.5 gives 6.
            float localY = 2f + 8f * lanePosition;
            spriteTransform.localPosition = new Vector3(0f, localY, 0f);
        }
    }

    public void Break(NotePressedGrade grade)
    {
        GameSceneEffectManager.instance.RequestGradeEffect(GetGlobalPosition(), grade);
        GameSceneEffectManager.instance.RequestTapNoteEffect(0, GetGlobalPosition(), base.transform.rotation, grade);
        UnityEngine.Object.Destroy(base.gameObject);
    }

    public Vector3 GetPosition()
    {
        // The sprite position in the ring's local space, unlike GetGlobalPosition's world
        // position.
        return GameSceneRing.instance.transform.InverseTransformPoint(spriteTransform.position);
    }

    public Vector3 GetGlobalPosition()
    {
        return spriteTransform.position;
    }

    public enum State
    {
        Spawning,
        Moving,
        Idle
    }

    public State state;
    public Transform spriteTransform;
    public SpriteRenderer noteRenderer;
    public float spawnTimeElapsed;
    public float moveTimeElapsed;
    public float moveDuration;
    public float movingFrom;
    public float movingTo;
    public Action onMovingComplete;
}
