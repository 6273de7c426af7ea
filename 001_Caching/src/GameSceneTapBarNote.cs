/*
 * A tap note variant that re-parents itself under the channel's button on its first active frame.
 * It then grows its sprite and slides it outward so it reaches y 10 at model.time. After that it
 * continues to y 13 and raises the missed event. Here the spawning state lasts a single frame, so
 * growth and travel happen together.
 */
using UnityEngine;

public class GameSceneTapBarNote : GameSceneTapNote
{
	#region METHODS

    public override void UpdateNote(double audioTime)
    {
        if (state == State.Idle)
        {
            return;
        }
        float position = spriteTransform.localPosition.y;
        if (state == State.Spawning)
        {
            // Re-parenting makes later positions relative to the button. The sprite restarts at y
            // 0 with zero scale, and all of the remaining time becomes moveDuration.
            transform.parent = GameSceneRing.instance.buttons[channel].transform;
            transform.localPosition = new Vector3(0f, -10f, 0f);
            transform.localRotation = Quaternion.identity;
            position = 0f;
            spriteTransform.localScale = Vector3.zero;
            moveDuration = (float) (model.time - audioTime);
            state = State.MovingToTargetPoint;
        }
        else if (state == State.MovingToTargetPoint)
        {
            double timeToTarget = model.time - audioTime;
            if (timeToTarget > 0d)
            {
                // Speed is recomputed each frame from the distance left and the time left, so
                // uneven frame times even out. A negative speed is set to zero so the bar never
                // moves back.
                double speed = (10f - position) / timeToTarget;
                if (speed < 0d)
                {
                    speed = 0d;
                }
                position += (float) (speed * Time.deltaTime);
                if (position > 10f)
                {
                    position = 10f;
                }
                float scale = spriteTransform.localScale.x;
                // Scale grows by the same rule and reaches 1 at model.time.
                float scaleSpeed = (float) ((1f - scale) / timeToTarget);
                if (scaleSpeed < 0f)
                {
                    scaleSpeed = 0f;
                }
                scale += scaleSpeed * Time.deltaTime;
                if (scale > 1f)
                {
                    scale = 1f;
                }
                spriteTransform.localScale = new Vector3(scale, scale, 1f);
            }
            else
            {
                position = 10f;
                spriteTransform.localPosition = new Vector3(0f, position, 0f);
                // The miss window scales with the travel time; for example, 2 s of travel allows
                // 0.75 s past the target.
                missDuration = 0.375f * moveDuration;
                state = State.MovingToMissingPoint;
                FireOnNoteReachDestination();
            }
        }
        else if (state == State.MovingToMissingPoint)
        {
            double timeToMiss = model.time + missDuration - audioTime;
            if (timeToMiss > 0d)
            {
                double missPoint = 13d;
                double speed = (missPoint - position) / timeToMiss;
                if (speed < 0d)
                {
                    speed = 0d;
                }
                position += (float) (speed * Time.deltaTime);
                if (position > missPoint)
                {
                    position = (float) missPoint;
                }
            }
            else
            {
                position = 13f;
                spriteTransform.localPosition = new Vector3(0f, position, 0f);
                FireOnNoteMissedEvent();
            }
        }
        spriteTransform.localPosition = new Vector3(0f, position, 0f);
    }
    #endregion
}
