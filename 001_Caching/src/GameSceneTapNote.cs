/*
 * Moves a tap note's sprite along its local y axis through a state machine driven by UpdateNote.
 * The note grows from zero scale while waiting, then travels to the target at y 10 so it arrives
 * at model.time. If it is not pressed, it slides on to y 13 and raises the missed event. StartNote
 * picks the first state and sets the sprites and draw order, and CleanUp returns the note to Idle
 * and hides it. A touch is graded by how far the audio time is from model.time.
 */
using UnityEngine;

public class GameSceneTapNote : GameSceneNote
{
	#region FIELDS

	public State state;
	public TapNoteModel model;
	/// <summary>
	/// The time from the start of travel to model.time; the miss window after the target is derived
	/// from it.
	/// </summary>
	protected float moveDuration;
	protected float missDuration;
	public Transform spriteTransform;
	public SpriteRenderer noteRenderer;
	public SpriteRenderer collectibleRenderer;

	#endregion

	#region MONOBEHAVIOUR_METHODS

    public override void UpdateNote(double audioTime)
    {
        if (state == State.Idle)
        {
            return;
        }
        // Every frame, the note's rotation is copied from the channel button's noteRotation.
        transform.localRotation = GameSceneRing.instance.buttons[channel].noteRotation;
        float position = spriteTransform.localPosition.y;
        if (state == State.Spawning)
        {
            // Growth ends when exactly noteTravellingTime remains before model.time, so the travel
            // phase takes that long.
            double timeToStart = model.time - audioTime - noteManager.noteTravellingTime;
            if (timeToStart > 0d)
            {
                Vector3 scale = spriteTransform.localScale;
                // This is the rate needed to reach full scale when growth ends. For example, scale
                // 0 with 0.5 s left gives 2 per second, which is 0.2 in a 0.1 s frame.
                double scaleSpeed = (1f - scale.x) / timeToStart;
                scale.x = scale.x + (float) (scaleSpeed * Time.deltaTime);
                if (scale.x > 1f)
                {
                    scale.x = 1f;
                }
                scale.y = scale.x;
                scale.z = scale.x;
                spriteTransform.localScale = scale;
                position = 2f;
            }
            else
            {
                spriteTransform.localScale = Vector3.one;
                moveDuration = (float) (model.time - audioTime);
                state = State.MovingToTargetPoint;
            }
        }
        else if (state == State.MovingToTargetPoint)
        {
            double timeToTarget = model.time - audioTime;
            if (timeToTarget > 0d)
            {
                // Speed is the remaining distance over the remaining time, recomputed each frame,
                // so the note lands on y 10 at model.time. A negative speed is set to zero so the
                // note never moves back.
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
            }
            else
            {
                position = 10f;
                spriteTransform.localPosition = new Vector3(0f, position, 0f);
                // The miss window is 0.375 of the travel time; for example, 2 s of travel gives
                // 0.75 s after model.time to reach y 13.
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

    public override void StartNote()
    {
        base.StartNote();
        transform.localPosition = Vector3.zero;
        spriteTransform.localScale = Vector3.zero;
        noteRenderer.sprite = noteManager.tapNoteMultipleSprites[model.multipleGroup + 1];
        // Earlier notes get a higher sorting order and draw on top. For example, time 12.34 gives
        // 32767 - 1234 = 31533, and the collectible is drawn one above its note.
        noteRenderer.sortingOrder = 32767 - Mathf.RoundToInt(model.time * 100f);
        noteRenderer.enabled = true;
        collectibleRenderer.sprite = GameSceneNoteSpriteHolder.instance.collectibleSprite;
        collectibleRenderer.sortingOrder = noteRenderer.sortingOrder + 1;
        collectibleRenderer.enabled = model.hasCollectible;
        // With no spawn time the note skips growing and starts at full scale.
        if (spawnTime > 0f)
        {
            state = State.Spawning;
        }
        else
        {
            spriteTransform.localScale = Vector3.one;
            moveDuration = (float) (model.time - MusicManager.instance.audioTime);
            state = State.MovingToTargetPoint;
        }
        float timeLeft = (float) (model.time - MusicManager.instance.audioTime);
        // A note started after its own time is reported as missed at once.
        if (timeLeft < 0f)
        {
            FireOnNoteMissedEvent();
        }
    }
	#endregion

	#region METHODS
	protected override void CleanUp()
	{
		state = State.Idle;
		noteRenderer.enabled = false;
		spriteTransform.localScale = Vector3.zero;
		collectibleRenderer.enabled = false;
	}

    public override void OnNoteTouched(TouchPhase phrase, Vector3 position)
    {
        base.OnNoteTouched(phrase, position);
        if (phrase == TouchPhase.Began)
        {
            // Only the start of a touch is graded, using the absolute gap in seconds from
            // model.time.
            float timeDifference = Mathf.Abs((float) (MusicManager.instance.audioTime - model.time));
            NotePressedGrade grade = GameSceneNote.EvaluatedGradeByTimeDifference(timeDifference);
            FireOnNotePressedEvent(grade, true);
        }
    }

    public override Vector3 GetPosition()
    {
        // Returns the position in the ring's local space rather than world space.
        return GameSceneRing.instance.transform.InverseTransformPoint(spriteTransform.position);
    }

    public Vector3 GetGlobalPosition()
    {
        return spriteTransform.position;
    }
	#endregion

	public enum State : int
	{
		Idle = 0,
		Spawning = 1,
		MovingToTargetPoint = 2,
		MovingToMissingPoint = 3,
	}
}
