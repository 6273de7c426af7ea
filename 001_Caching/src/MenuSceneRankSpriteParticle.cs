using System.Runtime.CompilerServices;
using UnityEngine;

public class MenuSceneRankSpriteParticle : MonoBehaviour
{
	public float duration;

	public float progress;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Update()
	{
		// Progress runs 0 to 1 over duration seconds; a zero duration makes it jump past 1 and
		// destroy on the first frame.
		progress += Time.deltaTime / duration;
		if (progress < 0.5)
		{
			// Scale grows quadratically to 1 at the midpoint, then shrinks the same way back to 0.
			float num = progress * 2f;
			Vector3 localScale = base.transform.localScale;
			localScale.x = num * num;
			localScale.y = num * num;
			base.transform.localScale = localScale;
		}
		else
		{
			float num2 = 1f - (progress - 0.5f) * 2f;
			Vector3 localScale2 = base.transform.localScale;
			localScale2.x = num2 * num2;
			localScale2.y = num2 * num2;
			base.transform.localScale = localScale2;
		}
		if (progress >= 1f)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
