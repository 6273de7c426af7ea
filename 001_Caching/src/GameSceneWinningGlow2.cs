/*
 * Fades the sprite's alpha toward 1 at 2 per second while winning is true, and toward 0 at the
 * same rate otherwise. A full fade either way takes 0.5 s.
 */
using UnityEngine;

public class GameSceneWinningGlow2 : MonoBehaviour
{
	
	
	public SpriteRenderer spriteRenderer;
	private Color color;
	
	public bool winning;
	private float winningElapsedTime;
	
	private void Start ()
	{
		spriteRenderer = GetComponent <SpriteRenderer>();
		// The renderer's color is read only here; later frames write this cached RGB with the
		// tracked alpha.
		color = spriteRenderer.color;
	}
	
	private void Update ()
	{
		if (winning)
		{
			if (color.a < 1)
			{
				color.a += 2.0f * Time.deltaTime;

				// Clamping stops the alpha at exactly 1, so the renderer is no longer written once
				// the fade-in is done.
				if (color.a > 1)
				{
					color.a = 1;
				}

				spriteRenderer.color = color;
			}
		}
		else if (color.a > 0)
		{
			color.a -= 2.0f * Time.deltaTime;

			if (color.a < 0)
			{
				color.a = 0;
			}

			spriteRenderer.color = color;

			winningElapsedTime = 0;
		}
	}
}
