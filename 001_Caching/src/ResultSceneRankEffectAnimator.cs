/*
 * Pulses the sprite's alpha smoothly between 0 and 1, starting fully transparent.
 */
using UnityEngine;

public class ResultSceneRankEffectAnimator : MonoBehaviour {

	private UI2DSprite renderer;
	private Color color;
	private float timeSinceEnable;
	public float speed;

	void OnEnable () {
		renderer=GetComponent<UI2DSprite>();
		color=renderer.color;
		timeSinceEnable = 0;
	}

	void Update () {
		// (1 - cos t) / 2 goes 0 → 1 → 0 over 2π/speed seconds.
		color.a = (-Mathf.Cos(timeSinceEnable)+1) / 2.0f;
		timeSinceEnable += Time.deltaTime*speed;
		renderer.color = color;
	}
}
