/*
 * Pulses a glow sprite's scale and alpha together on a cosine cycle, with frequency counted in
 * cycles per second of capped frame time.
 */
using UnityEngine;

public class MenuSceneCollectionEventPanelGachaButtonAnimator: MonoBehaviour {
	public UI2DSprite glowRenderer;
	public Transform glowTransform;

	Vector3 glowLocalScale;

	public float frequency = 1.0f;

	public float fromS;
	public float toS;
	public float fromA;
	public float toA;

	public bool lerpUnclamped;

	float t;
	void Start() {
		glowLocalScale = glowTransform.localScale;
		t = 0.0f;
	}

	void Update() {
		// The step is capped at 0.02222 s per frame, so a long frame slows the pulse instead of
		// skipping ahead.
		t += Mathf.Min(0.02222f, Time.deltaTime) * frequency;

		// The cosine spans -1 to 1. The clamped Lerp therefore holds at fromS for the negative
		// half of each cycle, while the unclamped form reaches 2*fromS - toS at the trough.
		float s = lerpUnclamped ?
			Mathf.LerpUnclamped(fromS, toS, Mathf.Cos(t * 2.0f * Mathf.PI)) :
			Mathf.Lerp(		   fromS, toS, Mathf.Cos(t * 2.0f * Mathf.PI));
		glowLocalScale.x = s;
		glowLocalScale.y = s;
		glowTransform.localScale = glowLocalScale;

		float a = lerpUnclamped ?
			Mathf.LerpUnclamped(fromA, toA, Mathf.Cos(t * 2.0f * Mathf.PI)) :
			Mathf.Lerp(		   fromA, toA, Mathf.Cos(t * 2.0f * Mathf.PI));
		glowRenderer.alpha = a;
	}
}
