/*
 * Grows and shrinks a panel background between a collapsed height and a target height, fading its
 * fill, edge lines and shade along with it. Expand and Collapse only set targets and store a
 * one-shot callback. Update then moves the current height and alpha toward those targets at fixed
 * rates and places the top and bottom lines around the centre. It fires the matching callback once
 * the height arrives.
 */
using System;
using UnityEngine;

public class MenuSceneMatchPanelBackground : MonoBehaviour
{
	public Transform topLineTransform;
	public Transform bottomLineTransform;
	public UI2DSprite topLineRenderer;
	public UI2DSprite renderer;
	public UI2DSprite bottomLineRenderer;
	public UI2DSprite shadeRenderer;
	public int topLinePadding;
	public int bottomLinePadding;
	private int collapsedHeight;
	private Vector3 topLinePos;
	private Vector3 bottomLinePos;
	private Action onCollapsed;
	private Action onExpanded;

	public float currentHeight;
	public float targetHeight;

	public float currentAlpha;
	public float targetAlpha;

	private void Update()
	{
		// The frame time is capped at 0.1 s, so one long frame moves at most 400 units of height
		// or 0.4 of alpha. Expanding from 0 to 800 takes at least 0.2 s.
		currentHeight = Mathf.MoveTowards(currentHeight, targetHeight, 4000f * Mathf.Min(0.1f, Time.deltaTime));
		currentAlpha = Mathf.MoveTowards(currentAlpha, targetAlpha, 4 * Mathf.Min(0.1f, Time.deltaTime));

		this.topLinePos.y = this.currentHeight / 2f + this.topLinePadding;
		this.bottomLinePos.y = -(this.currentHeight / 2f) - this.bottomLinePadding;
		this.topLineTransform.localPosition = this.topLinePos;
		this.bottomLineTransform.localPosition = this.bottomLinePos;
		this.renderer.height = (int)this.currentHeight;
		this.topLineRenderer.alpha = this.currentAlpha;
		this.bottomLineRenderer.alpha = this.currentAlpha;
		this.renderer.alpha = this.currentAlpha;
		// The shade reaches only half opacity when fully shown.
		this.shadeRenderer.alpha = Mathf.Lerp(0f, 0.5f, this.currentAlpha);

		// Callbacks wait on height alone, so alpha may still be fading when one fires.
		if (this.currentHeight != this.targetHeight) {
			return;
		}
		// A resting height equal to collapsedHeight counts as collapsed and any other counts as
		// expanded. Each callback is cleared after its single call.
		if (this.currentHeight == this.collapsedHeight) {
			if (this.onCollapsed != null) {
				this.onCollapsed();
				this.onCollapsed = null;
			}
		}
		else if (this.onExpanded != null) {
			this.onExpanded();
			this.onExpanded = null;
		}
	}

	public void Expand(float targetHeight, Action listener)
	{
        this.targetHeight = targetHeight;
		this.onExpanded = listener;
		targetAlpha = 1;
	}

	public void Collapse(Action listener)
	{
		this.targetHeight = (float)this.collapsedHeight;
		this.onCollapsed = listener;
		targetAlpha = 0;
	}

	public void DoNothing()
	{
	}
}
