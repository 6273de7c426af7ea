/*
 * Fades the sprite's alpha from fromA to toA over duration once the component is enabled, using
 * the base class's playing state.
 */
using UnityEngine;

public class ResultSceneAlphaAnimator : ResultSceneAnimator {

	public float fromA;
	public float toA;

	private UI2DSprite sprite;
	private Color color;

	protected override void StartPlaying() {
		sprite = GetComponent<UI2DSprite>();
		color = sprite.color;
		base.StartPlaying();
	}

	public override void Reset() {

		sprite = GetComponent<UI2DSprite>();
		color = sprite.color;

		color.a = fromA;
		sprite.color = color;

		base.Reset();
	}

	void Update() {

		if (playing) {

			elapsedTime += Time.deltaTime;
			var factor = elapsedTime / duration;

			if (factor >= 1f) {
				factor = 1f;
				playing = false;
			}

			// The square root eases the fade out: at a quarter of duration, the fade is already
			// half done.
			color.a = Mathf.Lerp(fromA, toA, Mathf.Sqrt(factor));
			sprite.color = color;
		}
	}
}
