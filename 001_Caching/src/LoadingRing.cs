/*
 * Pulses eight dots in sequence, one after another, over each period.
 */
using UnityEngine;
public class LoadingRing : MonoBehaviour
{
	public Transform[] dotTransforms;
	public float period;

	public float timeElapsed;
	private void Update()
	{
		// Capping the step at 0.03 keeps one long frame from jumping the pulse ahead.
		timeElapsed += Mathf.Min(Time.deltaTime, 0.03f);
		float phase = timeElapsed % period / period;
		for (int i = 0; i < 8; i++)
		{
			// phase*10 runs from 0 to 10, and dot i peaks at scale 1.2 when it equals i+1, so
			// phase 0.3 enlarges dot 2 fully.
			float scale = 1f + 0.2f * (1f - Mathf.Clamp01(Mathf.Abs(phase * 10f - (i + 1))));
			dotTransforms[i].localScale = new Vector3(scale, scale, 1f);
		}
		if (timeElapsed > period)
		{
			timeElapsed -= period;
		}
	}
}
