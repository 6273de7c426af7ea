/*
 * Cycles progress from 0 to 1, at speed cycles per second, and pulses the glow sprite's alpha with
 * it. Near the end of each cycle it starts the loading view's beat.
 */
using UnityEngine;

public class TitleSceneBackgroundAnimator : MonoBehaviour 
{
	public float speed;

	public MoveYCodedAnimator bigSpriteAnimator;
	public SpriteRenderer glowRenderer;
	public TitleSceneLoadingViewAnimator loadingViewAnimator;

	Color leftColor;
	Color rightColor;
	Color glowColor;

	public float progress;

	void Start()
	{
		glowColor = glowRenderer.color;
		bigSpriteAnimator.enabled = true;
	}

	void Update()
	{
		// The step is capped at 0.02222 s per frame. Wrapping subtracts 1, so any overshoot
		// carries into the next cycle; for example, 1.03 becomes 0.03.
		progress += Mathf.Min(0.02222f, Time.deltaTime) * speed;

		if(progress > 1)
		{
			progress--;
		}

		if(progress > 0.9f && !loadingViewAnimator.shouldBeat)
		{
			// Runs only while the loading view is not already beating. Lerp clamps speed to 0..1,
			// so the beat scale stays between 1.1 and 1.2.
			loadingViewAnimator.Beat(speed * 2, Mathf.Lerp(1.1f, 1.2f, speed));
		}

		// sin(p²π) is 0 at p=0, peaks at 1 near p≈0.71 and returns to 0 at p=1.
		float glowAlpha = Mathf.Sin(progress * progress * Mathf.PI);
		glowColor.a = glowAlpha;
		glowRenderer.color = glowColor;

		float leftAlpha = Mathf.Sin(progress * progress * Mathf.PI);
		leftColor.a = leftAlpha;

		float rightAlpha = Mathf.Sin(progress * progress * Mathf.PI);
		rightColor.a = rightAlpha;
	}
}
