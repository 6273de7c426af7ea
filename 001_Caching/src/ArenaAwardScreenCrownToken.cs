/*
 * Animates a crown token: fades and raises its sprite in over half a second, slides the token
 * toward a target when asked, and when dying hides the sprite while the glow grows and fades
 * before the object is destroyed. OnEnable caches the starting values that Update then changes and
 * writes back.
 */
using UnityEngine;

public class ArenaAwardScreenCrownToken : MonoBehaviour
{
	public bool dying;
	public float spawnProgress;
	public float dyingProgress;
	public bool moving;
	public Vector3 position;
	public Vector3 targetPosition;
	public Transform spriteTransform;
	public SpriteRenderer spriteRenderer;
	private Vector3 spritePosition;
	private Color spriteColor;
	public Transform glowTransform;
	public SpriteRenderer glowRenderer;
	private Vector3 glowScale;
	private Color glowColor;

	private void OnEnable()
	{
		// Movement steps from this cached position, so later outside changes to localPosition are
		// overwritten while moving.
		position = base.transform.localPosition;
		spritePosition = spriteTransform.localPosition;
		spriteColor = spriteRenderer.color;
		glowScale = glowTransform.localScale;
		glowColor = glowRenderer.color;
	}

	private void Update()
	{
		if (spawnProgress < 1f)
		{
			spawnProgress += Time.deltaTime * 2f;
			if (spawnProgress >= 1f)
			{
				spawnProgress = 1f;
				SoundEffectPlayer.instance.PlayPositiveButtonSfx();
			}
			spritePosition.x = 0f;
			// Rises from y -0.6 to 0; progress 0.5 gives -0.3.
			spritePosition.y = -0.6f + 0.6f * spawnProgress;
			spriteTransform.localPosition = spritePosition;
			spriteColor.a = spawnProgress;
			spriteRenderer.color = spriteColor;
		}
		if (moving)
		{
			position = Vector3.MoveTowards(position, targetPosition, 15f * Time.deltaTime);
			base.transform.localPosition = position;
			// MoveTowards lands exactly on the target, so exact equality ends the move.
			if (position.Equals(targetPosition))
			{
				moving = false;
			}
		}
		if (dying)
		{
			dyingProgress += Time.deltaTime * 2f;
			if (dyingProgress >= 1f)
			{
				// Destroy takes effect at frame end, so the final glow values below still apply.
				Object.Destroy(base.gameObject);
				dyingProgress = 1f;
			}
			spriteColor.a = 0f;
			spriteRenderer.color = spriteColor;
			glowColor.a = 1f - dyingProgress;
			glowRenderer.color = glowColor;
			// Glow scale grows from 0.5 to 1 while its alpha falls from 1 to 0.
			glowScale.x = 0.5f + 0.5f * dyingProgress;
			glowScale.y = glowScale.x;
			glowTransform.localScale = glowScale;
		}
	}

	public void MoveToPosition(Vector3 pos)
	{
		moving = true;
		targetPosition = pos;
	}
}
