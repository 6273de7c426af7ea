/*
 * Moves one ring button along a circle of radius 10 around the ring centre. It rotates from
 * fromDegree to toDegree over model.duration, starting at model.time. StartNote arms it and
 * CleanUp disarms it. While it is armed, UpdateNote copies the model's values into the ReadOnly
 * fields and repositions the button.
 */
using UnityEngine;

public class GameSceneMoveButtonNote : GameSceneSystemNote
{
    public enum State
    {
        Idle,
        Working
    }
    public State state;

    public MoveButtonNoteModel model;

    public GameSceneRing ring;
    
    public int channelReadOnly;
    public float timeReadOnly;
    public float durationReadOnly;
    public float fromDegreeReadOnly;
    public float toDegreeReadOnly;

    public override void UpdateNote(double audioTime)
    {
        double timeUntilTravelEnd = model.time + model.duration - audioTime;

        if (state == State.Idle)
            return;

        if (state == State.Working && model.time < audioTime)
        {
            channelReadOnly = model.channel;

            timeReadOnly = model.time;
            durationReadOnly = model.duration;
            fromDegreeReadOnly = model.fromDegree;
            toDegreeReadOnly = model.toDegree;

            GameSceneRingButton button = GameSceneRing.instance.buttons[model.channel];
            // t runs from 0 at model.time to 1 at the travel end and stays capped there
            // afterwards.
            float t = Mathf.Min(1, (float)(audioTime - model.time) / model.duration);
            float degree =  Mathf.Lerp(model.fromDegree, model.toDegree, t);

            // Angles are measured from the +y axis and turn toward -x. Example: 90° puts the
            // button at (-10, 0).
            float x = -Mathf.Sin(Mathf.Deg2Rad * degree) * 10;
            float y = Mathf.Cos(Mathf.Deg2Rad * degree) * 10;
            button.transform.localPosition = new Vector3(x, y, 0);

            // Once the travel end has passed, each update that still runs reports the note through
            // FireOnNoteMissedEvent.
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
    }
    
    protected override void CleanUp()
    { 
        state = State.Idle;
    }
}
