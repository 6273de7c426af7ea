/*
 * Loops a wave on two side sprites. Every waveInterval seconds they move apart from x ±822 to ±922
 * while fading out over waveLifeSpan seconds, then stay hidden until the cycle restarts.
 */
using UnityEngine;

public class BeginnerSceneDialogBoxSide : MonoBehaviour {
	public Transform leftTransform;
	public Transform rightTransform;
	Vector3 leftPos;
	Vector3 rightPos;
	public UI2DSprite leftSprite;
	public UI2DSprite rightSprite;
	public int waveInterval;
	public int waveLifeSpan;
	public float timeElapsed = 0;

	void OnEnable ()
	{
		timeElapsed = 0;
		leftPos = leftTransform.localPosition;
		rightPos = rightTransform.localPosition;
	}

	void Update () {
		timeElapsed += Time.deltaTime;
		if (timeElapsed > waveInterval) {
			// Subtracting keeps the overshoot. For example, with interval 2, an elapsed time of
			// 2.05 restarts at 0.05.
			timeElapsed -= waveInterval;
		}
		float factor = timeElapsed / waveLifeSpan;
		if (factor > 1f) {
			factor = 1f;
		}
		// x heads outward from -822 to -922; the right sprite mirrors it at +822 to +922.
		float scale = Mathf.Lerp (-822, -922, Mathf.Sqrt(factor));
		float alpha = Mathf.Lerp (1f, 0f, Mathf.Sqrt(factor));
		leftPos.x = scale;
		rightPos.x = -scale;
		leftTransform.localPosition = leftPos;
		rightTransform.localPosition = rightPos;
		leftSprite.alpha = alpha;
		rightSprite.alpha = alpha;
	}
}
