/*
 * Once enabled, raises a sprite's alpha over duration seconds, then invokes listener a single time
 * when progress reaches 1.
 */
using System;
using UnityEngine;

public class ExitingMask : MonoBehaviour
{
	public UI2DSprite spriteRender;

	public float duration;

	public Action listener;

	private bool animating;

	public float progress;

	// The mask fades in from the moment it is shown.
	private void OnEnable()
	{
		animating = true;
	}

	private void Update()
	{
		if (!animating)
		{
			return;
		}
		progress += Time.deltaTime / duration;
		if (progress >= 1f)
		{
			progress = 1f;
			animating = false;
			if (listener != null)
			{
				listener();
			}
		}
		// Alpha never drops below 0.1, even while progress is still near 0.
		spriteRender.alpha = Mathf.Max(0.1f, progress);
	}
}
