using UnityEngine;
using System;

public class LongFakeNote : FakeNote
{
	public enum State
	{
		Spawning,
		Moving,
		Idle
	}

	// Current state
	public State state;

	// Reference to each transforms
	public Transform headTransform;

	// Reference to body of the long note
	// Body is responsible to move the entire UI to reach correct pressed destination 
	public Transform bodyTransform;

	// Reference to tail of the long
	public Transform tailTransform;

	// Reference to head's renderer
	public SpriteRenderer headRenderer;

	// Reference to body's renderer
	public SpriteRenderer bodyRenderer;

	// Refernece to tail's renderer
	public SpriteRenderer tailRenderer;

	// The time elpased from the time it spawn
	public float spawnTimeElapsed;

	// The time elapsed from the time when it shedule start moving
	public float moveTimeElapsed;

	// Duration it takes to travel between two points
	public float moveDuration;

	// The head position it should start at 
	public float movingHeadFrom;

	// The head target position it will move to
	public float movingHeadTo;

	// The time elapsed from the time when it shedule start moving for tail
	public float moveTailTimeElapsed;

	// Duration it takes for the tail to moves to
	public float moveTailDuration;

	// The position the tail is moveing from
	public float movingTailFrom;

	// The position the tail is movingn to
	public float movingTailTo;

	// Event that is fired when the move has ended
	public Action onMovingComplete;

	void Start()
	{
		state = State.Spawning;

		// Enable both head and tail
		headRenderer.enabled = tailRenderer.enabled = true;

		// Set initial position
		transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// The longer of the head and tail distances sets the duration, so both ends arrive together.
	/// </summary>
	public void SheduleMove(float headFrom, float headTo, float tailFrom, float tailTo, Action onComplete)
	{
		movingHeadFrom = headFrom;
		movingHeadTo = headTo;
		movingTailFrom = tailFrom;
		movingTailTo = tailTo;

		moveDuration = Mathf.Max(Mathf.Abs(headFrom - headTo), Mathf.Abs(tailFrom - tailTo)) * travelDuration; 

		onMovingComplete = onComplete;

		moveTimeElapsed= 0;
	}

	// Move
	public void Move(float headFrom, float headTo, float tailFrom, float tailTo, Action onComplete)
	{
		SheduleMove(headFrom, headTo, tailFrom, tailTo, onComplete);

		// Calling Move while spawning skips the rest of the grow-in.
		state = State.Moving;
	}

	void Update()
	{
		switch (state)
		{
			// During spawn the head and tail both grow from zero to full size at height 2, and the
			// body is not shown yet.
			case State.Spawning:
			{
				spawnTimeElapsed += Time.deltaTime;

				float x = spawnTimeElapsed / spawnDuration;

				if (x >= 1)
				{
					state = State.Moving;
					x = 1;
				}

				// Set scale for head and tail

				Vector3 scale = headTransform.localScale;
				// The scale is taken from the head and copied to the tail, so the tail's own
				// starting scale is overwritten.
				scale.x = scale.y = x;

				headTransform.localScale = scale;
				tailTransform.localScale = scale;

				// Set initial positions of head and tail

				headTransform.localPosition = new Vector3(0, 2, 0);
				tailTransform.localPosition = new Vector3(0, 2, 0);

				break;
			}

			case State.Moving:
			{
				moveTimeElapsed += Time.deltaTime;

				// This divides by zero when travelDuration is zero or the head and tail do not
				// move.
				float t = moveTimeElapsed / moveDuration;

				if (t >= 1)
				{
					t = 1;

					state = State.Idle;

					// Finish moving
					// The callback is cleared before it runs, so a new move scheduled inside the
					// callback keeps its own callback.
					Action callback = onMovingComplete;
					onMovingComplete = null;
					if (callback != null)
					{
						callback();
					}
				}

				// Show body
				bodyRenderer.enabled = true;

				float headX = Mathf.Lerp(movingHeadFrom, movingHeadTo, t);

				float tailX = Mathf.Lerp(movingTailFrom, movingTailTo, t);

				// Lane values from 0 to 1 map to local heights from 2 to 10, the same range the
				// single note uses for scale.
				headX = Mathf.Lerp(2, 10, headX);
				tailX = Mathf.Lerp(2, 10, tailX);

				headTransform.localPosition = new Vector3(0, headX, 0);

				tailTransform.localPosition = new Vector3(0, tailX, 0);

				// Set body position which lies in the middle on head and tail
				bodyTransform.localPosition = new Vector3(0, (headX + tailX) / 2f, 0);
				
				// Adjust body size based on position of head and tail
				bodyTransform.localScale = new Vector3(Mathf.Abs(headX - tailX) / 2.8f, 0.9f, 1);

				break;
			}
		}
	}

	// Break the note
	public void BreakTail(NotePressedGrade grade)
	{
		Destroy(gameObject);
	}

	public Vector3 GetHeadGlobalPosition()
	{
		return headTransform.position;
	}

	public Vector3 GetTailGlobalPosition()
	{
		return tailTransform.position;
	}


}
