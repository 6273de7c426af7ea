using UnityEngine;
using System;

public class GuideLineFakeNote : FakeNote
{
	public enum State
	{
		Spawning,
		Moving,
		Idle
	}

	// Current state
	public State state;

	// Reference to sprite's transform
	public Transform spriteTransform;

	// Reference to the sprite renderer
	public SpriteRenderer noteRenderer;

	// The time elpased from the time it spawn
	public float spawnTimeElapsed;

	// The time elapsed from the time when it shedule start moving
	public float moveTimeElapsed;

	// Duration it takes to travel between two points
	public float moveDuration;

	// The position it should start at 
	public float movingFrom;

	// The target position it will move to
	public float movingTo;

	// Event that is fired when the move has ended
	public Action onMovingComplete;

	/// <summary>
	/// The note begins invisible at scale 2 and fades in over spawnDuration before it can move.
	/// </summary>
	void Start()
	{
		// Enable the renderer
		noteRenderer.enabled = true;

		// Initial scale
		spriteTransform.localScale = new Vector3(2, 2, 1);
		transform.localScale = Vector3.one;

		// Initially when this object is created, the alpha is set to zero
		noteRenderer.color = new Color(1, 1, 1, 0);

		// Set default position
		transform.localPosition = Vector3.zero;

		state = State.Spawning;
	}

	// Shedule move
	public void SheduleMove(float from, float to, Action onComplete)
	{
		movingFrom = from;
		movingTo = to;

		// A move across 3 lanes with travelDuration 0.2 takes 0.6 seconds; with travelDuration at
		// zero the duration is zero.
		moveDuration = Mathf.Abs(from - to) * travelDuration;

		moveTimeElapsed = 0;

		this.onMovingComplete = onComplete;
	}

	// Move
	public void Move(float from, float to, Action onComplete)
	{
		SheduleMove(from, to, onComplete);
		// Move can cut a spawn short; SheduleMove by itself only stores the move and leaves the
		// state as it is.
		state = State.Moving;
	}

	void Update()
	{
		// Deterimine state
		switch (state)
		{
			case State.Spawning:
			{
				spawnTimeElapsed += Time.deltaTime;

				// The normalized time since spawning
				// This value range from [0, 1]
				float x = spawnTimeElapsed / spawnDuration;

				// Once the fade ends the note moves straight to Moving, using whatever move was
				// last scheduled.
				if (x >= 1)
				{
					// Spawning is finished
					state = State.Moving;
					x = 1;
				}

				// Determine alpha value based on x

				Color color = noteRenderer.color;
				color.a = x;
				noteRenderer.color = color;

				break;
			}

			case State.Moving:
			{
				moveTimeElapsed += Time.deltaTime;

				// A zero moveDuration gives infinity or NaN here; NaN never passes the check, so
				// the note stays in Moving.
				float t = moveTimeElapsed / moveDuration;

				if (t >= 1)
				{
					// Movement is finished
					t = 1;

					state = State.Idle;

					// Move complete
					// The callback is cleared before it runs, so a Move started inside it keeps
					// its own callback.
					Action callback = onMovingComplete;
					onMovingComplete = null;
					if (callback != null)
						callback();
				}

				float x = Mathf.Lerp(movingFrom, movingTo, t);

				// A lane position from 0 to 1 maps to a sprite scale from 2 to 10.
				float scale = 2f + 8f * x;

				spriteTransform.localScale = new Vector3(scale, scale, 1);

				break;
			}
		}
	}

	public void Break()
	{
		Destroy(gameObject);
	}
}
