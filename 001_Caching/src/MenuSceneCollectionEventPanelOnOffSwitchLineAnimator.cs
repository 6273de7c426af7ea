/*
 * Animates two lines sliding apart symmetrically while fading in and out, with a brief caption pop
 * near the end of each pass. progress goes from 0 to 1 at speed per second and then wraps to 0.
 */
using UnityEngine;

public class MenuSceneCollectionEventPanelOnOffSwitchLineAnimator: MonoBehaviour {
	public UI2DSprite leftLine;
	public UI2DSprite rightLine;

	public Transform leftLineTransform;
	public Transform rightLineTransform;

	public Transform captionTransform;

	Vector3 leftLinePos;
	Vector3 rightLinePos;

	public float speed = 1.0f;

	public float progress = 0.0f;

	public float fromDX;
	public float toDX;

	public bool shouldContinue = true;

	// Use this for initialization
	void Start() {
		leftLinePos  = leftLineTransform.localPosition;
		rightLinePos = rightLineTransform.localPosition;
	}

	// Update is called once per frame
	void Update() {
		// A progress of exactly 0 marks idle, and a new pass starts only while shouldContinue is
		// true. Any nonzero value keeps advancing regardless.
		if(progress == 0.0f) {
			if(shouldContinue) {
				progress += speed * Time.deltaTime;
				if(progress > 1.0f) {
					progress = 1.0f;
				}
			}
		}
		else {
			progress += speed * Time.deltaTime;
			if(progress > 1.0f) {
				progress = 1.0f;
			}
		}

		// Cosine ease. At progress 0.5, k is 0.5, b is halfway between fromDX and toDX, and alpha
		// peaks at 1. At both ends alpha is 0.
		float k = (-Mathf.Cos(progress * Mathf.PI) + 1.0f) / 2;
		float b = Mathf.Lerp(fromDX, toDX, k);
		float A = 1.0f - Mathf.Abs(k - 0.5f) * 2.0f;
		leftLinePos.x  = -b;
		rightLinePos.x =  b;

		leftLineTransform.localPosition  = leftLinePos;
		rightLineTransform.localPosition = rightLinePos;

		leftLine.alpha  = A;
		rightLine.alpha = A;

		if(progress > 0.8) {
			// The caption scale rises from 1 at progress 0.8 to 1.2 at 0.9 and falls back to 1 at
			// 1.0.
			captionTransform.localScale = new Vector3(1.0f + 0.2f * (1.0f - Mathf.Abs(0.9f - progress) / 0.1f), 1.0f + 0.2f * (1.0f - Mathf.Abs(0.9f - progress) / 0.1f), 1.0f);
		}
		else {
			captionTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}

		// The reset comes after drawing, so the frame at 1.0 is shown before the animator goes
		// idle.
		if(progress >= 1.0f) {
			progress = 0.0f;
		}
	}
}
