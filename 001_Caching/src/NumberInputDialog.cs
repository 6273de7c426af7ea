/*
 * A numeric keypad dialog where digit buttons append to a label and the back button removes the
 * last character. Enter or cancel records the outcome once, then starts a two-stage close: the
 * content animator dismisses, then the background collapses. After the collapse, the matching
 * listener gets the typed text or is notified, and the object is destroyed. Start sets the title
 * and reveals the content once the background has expanded.
 */
using System;
using UnityEngine;

public class NumberInputDialog : Dialog
{
	public DialogContentAnimator contentAnimator;

	public DialogBackground background;

	public string title;

	public UILabel titleLabel;

	public UILabel inputLabel;

	public StringListener positiveListener;

	public Action negativeListener;

	/// <summary>
	/// Holds 0 until a choice is made, 1 after enter and -1 after cancel; the first press wins, and
	/// later presses only replay Dismiss.
	/// </summary>
	private int status;

	protected void Start()
	{
		titleLabel.text = title;
		background.Expand(delegate
		{
			contentAnimator.gameObject.SetActive(true);
		});
	}

	public void OnEnterButtonPressed()
	{
		if (status == 0)
		{
			status = 1;
			SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		}
		Dismiss();
	}

	public void OnCancelButtonPressed()
	{
		if (status == 0)
		{
			status = -1;
			SoundEffectPlayer.instance.PlayNegativeButtonSfx();
		}
		Dismiss();
	}

	public void Dismiss()
	{
		// Listeners run only after both animations finish, through OnBackgroundCollapsed.
		contentAnimator.Dismiss(delegate
		{
			background.Collapse(OnBackgroundCollapsed);
		});
	}

	private void OnBackgroundCollapsed()
	{
		// Any status other than 1, including 0 when Dismiss is called directly, goes to the
		// negative listener.
		if (status == 1)
		{
			if (positiveListener != null)
			{
				positiveListener(inputLabel.text);
			}
		}
		else if (negativeListener != null)
		{
			negativeListener();
		}
		// Clearing both listeners means this instance cannot invoke either of them again.
		positiveListener = null;
		negativeListener = null;
		Destroy(gameObject);
	}

	public void OnButton1Pressed()
	{
		OnNumberButtonPressed(1);
	}

	public void OnButton2Pressed()
	{
		OnNumberButtonPressed(2);
	}

	public void OnButton3Pressed()
	{
		OnNumberButtonPressed(3);
	}

	public void OnButton4Pressed()
	{
		OnNumberButtonPressed(4);
	}

	public void OnButton5Pressed()
	{
		OnNumberButtonPressed(5);
	}

	public void OnButton6Pressed()
	{
		OnNumberButtonPressed(6);
	}

	public void OnButton7Pressed()
	{
		OnNumberButtonPressed(7);
	}

	public void OnButton8Pressed()
	{
		OnNumberButtonPressed(8);
	}

	public void OnButton9Pressed()
	{
		OnNumberButtonPressed(9);
	}

	public void OnButton0Pressed()
	{
		OnNumberButtonPressed(0);
	}

	public void OnNumberButtonPressed(int digit)
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		// Concatenation with no length limit, so leading zeros stay: "0" followed by digit 5 gives
		// "05".
		inputLabel.text = inputLabel.text + string.Empty + digit;
	}

	public void OnBackPressed()
	{
		SoundEffectPlayer.instance.PlayNegativeButtonSfx();
		// The empty check keeps Substring from getting a length of -1; the sound still plays when
		// nothing is removed.
		if (inputLabel.text != string.Empty)
		{
			inputLabel.text = inputLabel.text.Substring(0, inputLabel.text.Length - 1);
		}
	}

	public void DoNothing()
	{
	}

	public delegate void StringListener(string input);
}
