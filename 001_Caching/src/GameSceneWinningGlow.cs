/*
 * Pulses the sprite's alpha while winning is true, as (1 − cos 4t)/2. This goes from 0 to 1 and
 * back every π/2 ≈ 1.57 s. Otherwise it fades the alpha to 0 at 2 per second and resets the pulse
 * timer.
 */
using UnityEngine;

public class GameSceneWinningGlow : MonoBehaviour
{


	public SpriteRenderer spriteRenderer;
	private Color color;

	public bool winning;
	private float winningElapsedTime;

	private void Start ()
	{
		spriteRenderer = GetComponent <SpriteRenderer>();
		// Color is cached once, so later updates write this cached RGB with the computed alpha.
		color = spriteRenderer.color;
	}

	private void Update ()
	{
		if (winning)
		{
			// At t = 0 the alpha is 0, and at t ≈ 0.785 it peaks at 1.
			color.a = (-Mathf.Cos (winningElapsedTime * 4.0f) + 1.0f) / 2.0f;

			winningElapsedTime += Time.deltaTime;

			spriteRenderer.color = color;
		}
		else if (color.a > 0)
		{
			color.a -= 2.0f * Time.deltaTime;

			if (color.a < 0)
			{
				color.a = 0;
			}

			spriteRenderer.color = color;

			// Resetting the timer makes the next winning pulse start from fully transparent.
			winningElapsedTime = 0;
		}
	}
}
