/*
 * Counts down from remainingTime once per second and, on reaching zero, shows and places the skip
 * and cancel buttons. Whichever path dismisses it runs the chosen action before the object is
 * destroyed.
 */
using UnityEngine;
using System.Collections;

public class CountdownDialog : Dialog
{
	public System.Action skipAction;
	public System.Action cancelAction;

	public int remainingTime;
	public UILabel messageLabel;
	public UILabel countdownLabel;
	public UIButton skipButton;
	public UIButton cancelButton;

	public bool needSkipButton;
	public bool needCancelButton;
	
	// Use this for initialization
	void Start ()
	{
		StartCoroutine(UpdatePerSecond());
		countdownLabel.text = "" + remainingTime;
	}

	void OnEnable()
	{
	}

	/// <summary>
	/// Each run waits a second, lowers the count and starts a fresh copy of itself while time
	/// remains. For example, remainingTime 3 shows 3, 2, 1, then an empty label with the buttons.
	/// </summary>
	IEnumerator UpdatePerSecond()
	{
		yield return new WaitForSeconds(1);

		remainingTime--;

		if (remainingTime < 0)
		{
			remainingTime = 0;
		}

		countdownLabel.text = remainingTime <= 0 ? string.Empty : "" + remainingTime;

		if (remainingTime > 0)
		{
			StartCoroutine(UpdatePerSecond());
		}
		else
		{
			// Two buttons sit 125 units either side of centre; a single button is centred.
			if (needSkipButton && needCancelButton)
			{
				skipButton.transform.localPosition = new Vector3(125, 0, 0);
				cancelButton.transform.localPosition = new Vector3(-125, 0, 0);
			}
			else if (needSkipButton)
			{
				skipButton.transform.localPosition = new Vector3(0, 0, 0);
			}
			else if (needCancelButton)
			{
				cancelButton.transform.localPosition = new Vector3(0, 0, 0);
			}

			skipButton.gameObject.SetActive(needSkipButton);
			cancelButton.gameObject.SetActive(needCancelButton);
		}
	}

	public void Cancel(System.Action newDismissAction)
	{
		if (newDismissAction != null)
		{
			dismissAction = newDismissAction;
		}
		else
		{
			dismissAction = null;
		}

		Dismiss();
	}
	
	public void OnSkipButtonPressed()
	{
		dismissAction = skipAction;

		Dismiss();
	}
	
	public void OnCancelButtonPressed()
	{
		dismissAction = cancelAction;

		Dismiss();
	}

	public void OnDismissAnimationCompleted()
	{
		Invoke("OnDismissAnimationCompletedDelayed", 0.1f);
	}

	public void OnDismissAnimationCompletedDelayed()
	{
		if (dismissAction != null)
		{
			dismissAction();
		}

		Destroy(gameObject);
	}

	/// <summary>
	/// Left empty so the back button cannot close the countdown.
	/// </summary>
	public override void HandleBackButton()
    {
    }
}
