/*
 * Animates the ring's world position and scale from the model's from-values to its to-values. This
 * runs over model.duration, starting at model.time. Model coordinates are multiplied by 10, and
 * scales are multiples of the ring's ringSize. StartNote must run before UpdateNote, because it
 * fetches the ring that UpdateNote moves.
 */
using UnityEngine;

public class GameSceneMoveRingNote : GameSceneSystemNote
{
    public enum State
    {
        Idle,
        Working
    }

    public State state;
    public MoveRingNoteModel model;
    GameSceneRing ring;

    public override void UpdateNote(double audioTime)
    {
        if (state == State.Idle)
            return;

        if (state == State.Working && model.time < audioTime)
        {
            double timeUntilTravelEnd = model.time + model.duration - audioTime;

            // With t capped at 1, updates after the end keep the ring exactly at its target.
            float t = Mathf.Min(1, (float)(audioTime - model.time) / model.duration);

            float x = Mathf.Lerp(model.fromX * 10, model.toX * 10, t);
            float y = Mathf.Lerp(model.fromY * 10, model.toY * 10, t);
            float s = Mathf.Lerp(ring.ringSize * model.fromScale, ring.ringSize * model.toScale, t);

            ring.transform.position = new Vector3(x, y, 0);
            ring.transform.localScale = new Vector3(s, s, 1);

            if (timeUntilTravelEnd <= 0)
            {
                FireOnNoteMissedEvent();
            }
        }
    }

    public override void StartNote()
    {
        base.StartNote();

        state = State.Working;
        // The ring reference is taken from the shared instance on each start rather than being set
        // elsewhere.
        ring = GameSceneRing.instance;
    }

    protected override void CleanUp()
    {
        base.CleanUp();
        state = State.Idle;
    }
}
