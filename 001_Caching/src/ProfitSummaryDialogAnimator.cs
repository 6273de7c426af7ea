/*
 * Slides the dialog's views in and out, with current measured in view widths moving toward target
 * each frame. A new view starts at 1 and slides to 0. After resting there for 0.5 s,
 * OnContentReady clears switching and starts it. RequestSwitch sets the target to -1. On reaching
 * -1, OnContentDismissed fetches the next view from ProfitSummaryDialog or collapses the
 * background.
 */
using UnityEngine;

public partial class ProfitSummaryDialogAnimator : MonoBehaviour
{
	public DialogBackground background;

	public GameObject contentHolder;

	public UILabel nextLabel;

	public GameObject arrowObject;

	private float viewLength;

	public float contentX;

	public bool switching;

	public ProfitSummaryDialogView currentView;

	public int target;

	public float current;

	private void Start()
	{
		background.Expand(OnBackgroundReady);
	}

	private void Update()
	{
		contentX = current * viewLength;
		contentHolder.transform.localPosition = new Vector3(contentX, 0f, 0f);
		if (switching && current == 0f && target == 0 && !IsInvoking(LogTag()))
		{
			// Schedules one delayed call while the view rests at 0 and switching is still set;
			// OnContentReady then clears switching.
			Invoke(LogTag(), 0.5f);
		}
		// Exact float equality holds because MoveTowards lands exactly on its target.
		if (background.expand && switching && current == -1f && target == -1)
		{
			OnContentDismissed();
		}
		// The hint label and arrow appear only when idle and the current view allows dismissal.
		nextLabel.text = ((!switching && currentView != null && currentView.CanDismiss()) ? Localization.Get(LogTag().Substring(10, LogTag().Length - 10)) : string.Empty);
		arrowObject.SetActive(!switching && currentView != null && currentView.CanDismiss());
		// Capping deltaTime at 0.02222 limits each step to about 0.089, so a full slide takes at
		// least about 11 frames.
		current = Mathf.MoveTowards(current, target, Mathf.Min(0.02222f, Time.deltaTime) * 4f);
	}

	private void OnBackgroundReady()
	{
		// current and target both start at 0, so the first rest period schedules OnContentReady
		// with no view; the first press then fetches the first view.
		switching = true;
		contentHolder.SetActive(true);
	}

	private void OnBackgroundCollapsed()
	{
		GetComponent<ProfitSummaryDialog>().OnDismissAnimationCompletedDelayed();
	}

	public bool RequestSwitch()
	{
		if (switching)
		{
			return false;
		}
		// A null view, before the first summary, is always allowed to switch.
		if (currentView == null || currentView.CanDismiss())
		{
			target = -1;
			switching = true;
			return true;
		}
		return false;
	}

	private void OnContentReady()
	{
		SkyLogger.Log(LogTag());
		switching = false;
		if (currentView != null)
		{
			currentView.playing = true;
		}
	}

	private void OnContentDismissed()
	{
		SkyLogger.Log(LogTag().Substring(17, LogTag().Length - 17));
		if (currentView != null)
		{
			currentView.gameObject.SetActive(false);
		}
		ProfitSummaryDialogView profitSummaryDialogView = GetComponent<ProfitSummaryDialog>().RequestNextView();
		if (profitSummaryDialogView == null)
		{
			background.Collapse(OnBackgroundCollapsed);
			return;
		}
		currentView = profitSummaryDialogView;
		currentView.gameObject.SetActive(true);
		target = 0;
		// Setting current to 1 places the new view one width over, and Update slides it to target
		// 0.
		current = 1f;
	}
}
