/*
 * Animates a dialog backdrop between a collapsed height of 200 and expandedHeight. Each frame a
 * progress value moves toward 0 or 1 and is shaped by an overshooting cosine curve into a height.
 * That height sets the line positions, the panel height and several alphas. Expand and Collapse
 * choose the direction and store a one-shot callback, which fires when progress reaches that end.
 */
using UnityEngine;
using System;

public class DialogBackground : MonoBehaviour {
	public Transform topLineTransform;
	public Transform bottomLineTransform;
	public UI2DSprite topLineRenderer;
	public UI2DSprite renderer;
	public UI2DSprite bottomLineRenderer;
	public UI2DSprite shadeRenderer;
	public int topLinePadding, bottomLinePadding;
	private float current, target;
	public bool expand;
	private int collapsedHeight = 200;
	public int expandedHeight;
	public float expandedBackgroundAlpha;
	private Vector3 topLinePos, bottomLinePos;
	private Action onCollapsed, onExpanded;

	void Update () {
		target = expand ? 1 : 0;
		float height = Mathf.LerpUnclamped(collapsedHeight, expandedHeight, elasticCurve(current));
		topLinePos.y = height / 2f + topLinePadding;
		bottomLinePos.y = -(height / 2f) - bottomLinePadding;
		topLineTransform.localPosition = topLinePos;
		bottomLineTransform.localPosition = bottomLinePos;
		renderer.height = (int) height;
		// Because of the factor of 4, the lines reach full alpha a quarter of the way through the
		// progress.
		topLineRenderer.alpha = current * 4;
		bottomLineRenderer.alpha = current * 4;
		renderer.alpha = Mathf.Lerp(0f, expandedBackgroundAlpha, current * 4);
		shadeRenderer.alpha = Mathf.Lerp(0f, 0.5f, current);
		// The step is capped at 0.02222 × 4 per frame, so a full transition takes at least 0.25 s,
		// and longer when frames are slow.
		current = Mathf.MoveTowards(current, target, Mathf.Min(0.02222f, Time.deltaTime) * 4);
		if (current == 0f && target == 0f) {
			if (onCollapsed != null) {
				onCollapsed();
				onCollapsed = null;
			}
		} else if (current == 1f && target == 1f) {
			if (onExpanded != null) {
				onExpanded();
				onExpanded = null;
			}
		}
	}

	public void Expand (Action listener) {
		onExpanded = listener;
		expand = true;
	}

	public void Collapse (Action listener) {
		onCollapsed = listener;
		expand = false;
	}

	private static float elasticCurve(float x) {
		// The curve peaks at about 1.04 near x = 0.888 and comes back to roughly 1.00 at x = 1,
		// which gives a slight overshoot.
		return (-Mathf.Cos(x * 1.1256659f * Mathf.PI) + 1f) / 2f * 1.04f;
	}

	public void DoNothing () { }

	public void SetExpandedHeight (int height) {
		float last = expandedHeight;
		// Rescales progress by the ratio of old to new height; for example, current 1 becomes 0.5
		// when going from 400 to 800.
		current = current * last / height;
		expandedHeight = height;
	}
}
