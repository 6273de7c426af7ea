/*
 * Drives a looping arrow animation: each frame it advances progress by speed, slides the arrow
 * from x 0 to maxX with an ease-out curve, and fades it in and back out. OnEnable must run before
 * Update because it caches the transform, sprite, start position and colour.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class MenuSceneDifficultyPanelArrow : MonoBehaviour
{
	private Transform myTransform;

	private UI2DSprite renderer;

	private Vector3 pos;

	private Color color;

	public float maxX;

	public float interval;

	public float speed;

	public int count;

	public float progress;

	public float lifeTime;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnEnable()
	{
		myTransform = base.transform;
		renderer = GetComponent<UI2DSprite>();
		pos = base.transform.localPosition;
		color = renderer.color;
		lifeTime = 0f;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Update()
	{
		lifeTime += Time.deltaTime;
		// Each frame takes one branch: either start a new pass, or advance the current pass.
		// Position and colour are written back after both.
		if (progress >= 1f && (count + 1) * interval > lifeTime)
		{
			progress = 0f;
			count++;
		}
		else
		{
			progress += speed * Time.deltaTime;
			if (progress > 1f)
			{
				progress = 1f;
			}
			// Square root eases the slide, and sine makes alpha peak mid-pass. For example,
			// progress 0.25 gives x = maxX × 0.5 and alpha ≈ 0.71.
			pos.x = Mathf.Lerp(0f, maxX, Mathf.Sqrt(progress));
			color.a = Mathf.Lerp(0f, 1f, Mathf.Sin(progress * 3.14159274f));
		}
		renderer.color = color;
		myTransform.localPosition = pos;
	}
}
