/*
 * Drives an arena menu's slide and fade animations each frame from two progress values whose
 * targets other code sets. positionProgress slides the main panel in or out. When it settles at 0
 * or 1 it notifies the MenuSceneArenaUISet2 on the same GameObject. ticketProgress moves the title
 * and bottom bars, cross-fades the week, ticket, coin and health displays with the progress bar,
 * and shrinks the check-reward button. Both values pass through elasticCurve, so movements
 * overshoot slightly before settling.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class MenuSceneArenaUISet2Animator : MonoBehaviour
{
	public float targetPositionProgress;

	public float positionProgress;

	public float targetTicketProgress;

	public float ticketProgress;

	public Transform mainPanelTransform;

	public Transform titleBarTransform;

	public ChildrenAlphaChanger weekDescAlphaChanger;

	public ChildrenAlphaChanger ticketDescAlphaChanger;

	public ChildrenAlphaChanger progressBarAlphaChanger;

	public Transform checkRewardButtonTransform;

	public Transform bottomBarTransform;

	public ChildrenAlphaChanger coinDisplayAlphaChanger;

	public ChildrenAlphaChanger healthDisplayAlphaChanger;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Update()
	{
		if (positionProgress != targetPositionProgress)
		{
			// Frame time is capped at 0.1 s so a stalled frame cannot jump the animation. The
			// speed of 2 per second makes a full slide take 0.5 s.
			positionProgress = Mathf.MoveTowards(positionProgress, targetPositionProgress, Mathf.Min(Time.deltaTime, 0.1f) * 2f);
			Vector3 mainPanelPosition = mainPanelTransform.localPosition;
			// Progress 0 places the panel at x=1900 and progress 1 at x=248. Unclamped lerp lets
			// the curve's overshoot carry it past 248.
			mainPanelPosition.x = Mathf.LerpUnclamped(1900f, 248f, elasticCurve(positionProgress));
			mainPanelTransform.localPosition = mainPanelPosition;
			// MoveTowards lands exactly on the target, and the outer check then skips further
			// frames, so each callback fires once per arrival.
			if (positionProgress == 0f && targetPositionProgress == 0f)
			{
				GetComponent<MenuSceneArenaUISet2>().OnDismissAnimationCompleted();
			}
			if (positionProgress == 1f && targetPositionProgress == 1f)
			{
				GetComponent<MenuSceneArenaUISet2>().OnInAnimationCompleted();
			}
		}

		// This runs every frame, even when settled, at 1 unit per second, so a full ticket
		// transition takes 1 s.
		ticketProgress = Mathf.MoveTowards(ticketProgress, targetTicketProgress, Mathf.Min(Time.deltaTime, 0.1f));

		Vector3 titleBarPosition = titleBarTransform.localPosition;
		titleBarPosition.x = Mathf.LerpUnclamped(-212f, -64f, elasticCurve(ticketProgress));
		titleBarTransform.localPosition = titleBarPosition;

		// The two descriptions cross-fade over the first half of ticketProgress, and the progress
		// bar fades in over the second half. At 0.25 both descriptions are at 0.5 and the bar is
		// at 0.
		weekDescAlphaChanger.alpha = Mathf.Clamp01(1f - ticketProgress * 2f);
		ticketDescAlphaChanger.alpha = Mathf.Clamp01(ticketProgress * 2f);
		progressBarAlphaChanger.alpha = Mathf.Clamp01(ticketProgress * 2f - 1f);

		Vector3 buttonScale = checkRewardButtonTransform.localScale;
		// Lerp clamps its factor, so the curve's overshoot above 1 yields scale 0 here.
		float scale = Mathf.Lerp(1f, 0f, elasticCurve(Mathf.Clamp01(ticketProgress * 2f)));
		if (scale < 0f)
		{
			scale = 0f;
		}
		buttonScale.x = scale;
		buttonScale.y = scale;
		checkRewardButtonTransform.localScale = buttonScale;

		Vector3 bottomBarPosition = bottomBarTransform.localPosition;
		bottomBarPosition.x = Mathf.LerpUnclamped(166f, -716f, elasticCurve(ticketProgress));
		bottomBarTransform.localPosition = bottomBarPosition;

		coinDisplayAlphaChanger.alpha = Mathf.Clamp01(1f - ticketProgress * 2f);
		healthDisplayAlphaChanger.alpha = Mathf.Clamp01(ticketProgress * 2f);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static float elasticCurve(float x)
	{
		// The cosine ease is 0 at x=0 and peaks at 1.04 near x≈0.888, where the argument reaches
		// π. It ends near 1.0 at x=1.
		return (0f - Mathf.Cos(x * 1.12566595f * 3.14159274f) + 1f) / 2f * 1.04f;
	}
}
