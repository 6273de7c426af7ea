/*
 * Plays a timed two-phase animation on a sibling MenuSceneMatchPanel and then hands control back
 * to it. OnEnable resets the clock, and each Update advances it and recomputes every animated
 * property from the elapsed time alone. In the first half-second, the cover slides, the frames
 * widen, the left card holder moves out and the bet view fades in. A countdown then runs, and from
 * 10 s the steps run in reverse. At 11 s the panel's OnBettingAnimationCompleted is called and the
 * component disables itself, so enabling it again restarts from zero.
 */
using UnityEngine;

public class MenuSceneMatchPanelBettingAnimator : MonoBehaviour
{
	/// <summary>
	/// Length of the countdown in seconds; it is also the start time of the fade-out at 10 s.
	/// </summary>
	public const float betDuration = 10f;

	private MenuSceneMatchPanel panel;

	public float timeElapsed;

	/// <summary>
	/// Expects a MenuSceneMatchPanel on the same GameObject; it is looked up again on every enable.
	/// </summary>
	void OnEnable()
	{
		panel = GetComponent<MenuSceneMatchPanel>();

		timeElapsed = 0f;
		// Shows 10 at once so the first frame is right before Update has run.
		panel.betView.remainingTimeToDisplay = Mathf.CeilToInt(MenuSceneMatchPanelBettingAnimator.betDuration);
	}

	void Update()
	{
		// Each frame adds at most 0.02222 s, so a 0.1 s hitch advances the animation by only
		// 0.02222 s instead of skipping steps.
		timeElapsed += Mathf.Min(0.02222f, Time.deltaTime);

		//前半
		Transform leftCardHolderTransform = panel.leftCardHolderTransform;
		float beginLeftPos = 0f;
		float endLeftPos = beginLeftPos + 0.5f;
		float tLeftPos = Mathf.Clamp01((timeElapsed - beginLeftPos) / (endLeftPos - beginLeftPos));
		// Squaring t gives an ease-in. At t = 0.25 s, t is 0.5, so x = -750 + 0.25 × (-530) =
		// -882.5.
		float leftX = Mathf.Lerp(-750f, -1280f, tLeftPos * tLeftPos);
		// Unlike the later blocks, this write has no time window, so x stays at -1280 after 0.5 s
		// until the reverse block later in this frame overwrites it.
		Vector3 leftPosition = leftCardHolderTransform.localPosition;
		leftPosition.x = leftX;
		leftCardHolderTransform.localPosition = leftPosition;

		Transform coverRendererTransform = panel.coverRenderer.transform;
		float beginCoverPos = 0f;
		float endCoverPos = beginCoverPos + 0.5f;
		float tCoverPos = Mathf.Clamp01((timeElapsed - beginCoverPos) / (endCoverPos - beginCoverPos));
		float coverX = Mathf.Lerp(0f, -750f, tCoverPos * tCoverPos);
		// The window runs 1 s past the end so that a frame landing just after 0.5 s still writes
		// the clamped final value. Keeping out of 10.25–11.75 stops it from fighting the reverse
		// cover block.
		if (beginCoverPos <= timeElapsed && timeElapsed <= endCoverPos + 1f)
		{
			Vector3 coverPosition = coverRendererTransform.localPosition;
			coverPosition.x = coverX;
			coverRendererTransform.localPosition = coverPosition;
		}

		Transform upperFrameTransform = panel.upperFrameTransform;
		float beginUpperFrameScale = 0f;
		float endUpperFrameScale = beginUpperFrameScale + 0.5f;
		float tUpperFrameScale = Mathf.Clamp01((timeElapsed - beginUpperFrameScale) / (endUpperFrameScale - beginUpperFrameScale));
		float upperScaleX = Mathf.Lerp(1f, 1.5f, tUpperFrameScale * tUpperFrameScale);
		if (beginUpperFrameScale <= timeElapsed && timeElapsed <= endUpperFrameScale + 1f)
		{
			Vector3 upperScale = upperFrameTransform.localScale;
			upperScale.x = upperScaleX;
			upperFrameTransform.localScale = upperScale;
		}

		Transform lowerFrameTransform = panel.lowerFrameTransform;
		float beginLowerFrameScale = 0f;
		float endLowerFrameScale = beginLowerFrameScale + 0.5f;
		float tLowerFrameScale = Mathf.Clamp01((timeElapsed - beginLowerFrameScale) / (endLowerFrameScale - beginLowerFrameScale));
		float lowerScaleX = Mathf.Lerp(1f, 1.5f, tLowerFrameScale * tLowerFrameScale);
		if (beginLowerFrameScale <= timeElapsed && timeElapsed <= endLowerFrameScale + 1f)
		{
			Vector3 lowerScale = lowerFrameTransform.localScale;
			lowerScale.x = lowerScaleX;
			lowerFrameTransform.localScale = lowerScale;
		}

		MenuSceneMatchPanelChildrenAlphaChanger betViewAlphaChanger = panel.betViewAlphaChanger;
		float beginCardHolderAlpha = 0.25f;
		float endCardHolderAlpha = beginCardHolderAlpha + 0.5f;
		// The fade-in starts 0.25 s after the slides, and the window 0.25–1.75 s does not overlap
		// the fade-out window of 10–11.5 s.
		float tCardHolderAlpha = Mathf.Clamp01((timeElapsed - beginCardHolderAlpha) / (endCardHolderAlpha - beginCardHolderAlpha));
		if (beginCardHolderAlpha <= timeElapsed && timeElapsed <= endCardHolderAlpha + 1f)
		{
			betViewAlphaChanger.alpha = tCardHolderAlpha;
		}

		// Runs every frame, so the bet view is kept active and centred for the whole animation.
		panel.betView.gameObject.SetActive(true);
		panel.betView.transform.localPosition = Vector3.zero;

		float beginCounter = 0f;
		float endCounter = beginCounter + betDuration;
		// At 9.1 s this gives ceil(0.9) = 1. At 10.9 s it gives ceil(-0.9) = 0, and the clamp
		// keeps later values from going negative.
		int remainingTime = Mathf.CeilToInt(endCounter - timeElapsed);
		remainingTime = Mathf.Clamp(remainingTime, 0, 10);
		panel.betView.remainingTimeToDisplay = remainingTime;

		//後半
		MenuSceneMatchPanelChildrenAlphaChanger betViewAlphaChangerB = panel.betViewAlphaChanger;
		float beginCardHolderAlphaB = betDuration;
		float endCardHolderAlphaB = beginCardHolderAlphaB + 0.5f;
		float tCardHolderAlphaB = Mathf.Clamp01((timeElapsed - beginCardHolderAlphaB) / (endCardHolderAlphaB - beginCardHolderAlphaB));
		float alphaB = 1f - tCardHolderAlphaB;
		if (beginCardHolderAlphaB <= timeElapsed && timeElapsed <= endCardHolderAlphaB + 1f)
		{
			betViewAlphaChangerB.alpha = alphaB;
		}

		Transform coverRendererTransformB = panel.coverRenderer.transform;
		// The reverse slides start at 10.25 s, a quarter second into the fade-out, mirroring the
		// delay of the forward phase.
		float beginCoverPosB = 10.25f;
		float endCoverPosB = beginCoverPosB + 0.5f;
		float tCoverPosB = Mathf.Clamp01((timeElapsed - beginCoverPosB) / (endCoverPosB - beginCoverPosB));
		float coverXB = Mathf.Lerp(-750f, 0f, tCoverPosB * tCoverPosB);
		if (beginCoverPosB <= timeElapsed && timeElapsed <= endCoverPosB + 1f)
		{
			Vector3 coverPositionB = coverRendererTransformB.localPosition;
			coverPositionB.x = coverXB;
			coverRendererTransformB.localPosition = coverPositionB;
		}

		Transform upperFrameTransformB = panel.upperFrameTransform;
		float beginUpperFrameScaleB = 10.25f;
		float endUpperFrameScaleB = beginUpperFrameScaleB + 0.5f;
		float tUpperFrameScaleB = Mathf.Clamp01((timeElapsed - beginUpperFrameScaleB) / (endUpperFrameScaleB - beginUpperFrameScaleB));
		float upperScaleXB = Mathf.Lerp(1.5f, 1f, tUpperFrameScaleB * tUpperFrameScaleB);
		if (beginUpperFrameScaleB <= timeElapsed && timeElapsed <= endUpperFrameScaleB + 1f)
		{
			Vector3 upperScaleB = upperFrameTransformB.localScale;
			upperScaleB.x = upperScaleXB;
			upperFrameTransformB.localScale = upperScaleB;
		}

		Transform lowerFrameTransformB = panel.lowerFrameTransform;
		float beginLowerFrameScaleB = 10.25f;
		float endLowerFrameScaleB = beginLowerFrameScaleB + 0.5f;
		float tLowerFrameScaleB = Mathf.Clamp01((timeElapsed - beginLowerFrameScaleB) / (endLowerFrameScaleB - beginLowerFrameScaleB));
		float lowerScaleXB = Mathf.Lerp(1.5f, 1f, tLowerFrameScaleB * tLowerFrameScaleB);
		if (beginLowerFrameScaleB <= timeElapsed && timeElapsed <= endLowerFrameScaleB + 1f)
		{
			Vector3 lowerScaleB = lowerFrameTransformB.localScale;
			lowerScaleB.x = lowerScaleXB;
			lowerFrameTransformB.localScale = lowerScaleB;
		}

		Transform leftCardHolderTransformB = panel.leftCardHolderTransform;
		float beginLeftPosB = 10.25f;
		float endLeftPosB = beginLeftPosB + 0.5f;
		float tLeftPosB = Mathf.Clamp01((timeElapsed - beginLeftPosB) / (endLeftPosB - beginLeftPosB));
		// Because this block runs after the forward block, it takes precedence for the left holder
		// from 10.25 s onward.
		float leftXB = Mathf.Lerp(-1280f, -750f, tLeftPosB * tLeftPosB);
		if (beginLeftPosB <= timeElapsed && timeElapsed <= endLeftPosB + 1f)
		{
			Vector3 leftPositionB = leftCardHolderTransformB.localPosition;
			leftPositionB.x = leftXB;
			leftCardHolderTransformB.localPosition = leftPositionB;
		}

		// Completion at 11 s comes before the reverse windows close at 11.5 s or 11.75 s. This
		// leaves time for the 10.75 s end values to be written first.
		if (timeElapsed >= 11f)
		{
			panel.OnBettingAnimationCompleted();
			base.enabled = false;
		}
	}
}
