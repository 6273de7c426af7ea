/*
 * Animates a sprite particle over duration seconds. Its x and y scale grow as (2p)² until progress
 * p reaches 0.5, then shrink symmetrically toward zero, and the object destroys itself once p
 * reaches 1. For example, p = 0.25 gives scale 0.25.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class MenuSceneRankSpriteParticle : MonoBehaviour
{
	public float duration;

	public float progress;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Update()
	{
		progress += Time.deltaTime / duration;
		if (progress < 0.5)
		{
			float size = progress * 2f;
			Vector3 localScale = base.transform.localScale;
			localScale.x = size * size;
			localScale.y = size * size;
			base.transform.localScale = localScale;
		}
		else
		{
			float size = 1f - (progress - 0.5f) * 2f;
			Vector3 localScale = base.transform.localScale;
			localScale.x = size * size;
			localScale.y = size * size;
			base.transform.localScale = localScale;
		}
		if (progress >= 1f)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
