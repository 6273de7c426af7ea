/*
 * Lets the player step through a list of multipliers, showing the selected one's name and
 * localized coin cost, then confirm or cancel. Up and down move selectedIndex within the list and
 * play a negative sound at either end. The first confirm or cancel fixes status. Dismiss then
 * animates the content out and collapses the background. It calls positiveListener with the index
 * when status is 1, negativeListener otherwise, and destroys the dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CollectionMultiplierDialog : Dialog
{
	public delegate void Listener(int selectedIndex);

	public DialogContentAnimator	contentAnimator;
	public DialogBackground 		background;

	public List<CollectionEvent.Multiplier> multipliers;
	public int		selectedIndex;

	public UILabel	multiplierLabel;
	public UILabel	costLabel;

	public Listener	positiveListener;
	public Action	negativeListener;

	/// <summary>
	/// Starts at 0, and only the first confirm or cancel press changes it, so any later press keeps
	/// the first choice.
	/// </summary>
	private int		status; 	// -1 = dismissed by cancel, 0 = dismissed by click outside, 1 = dismissed by button

	protected void Start()
	{
		// Pulls a preset index into range, e.g. 5 with three multipliers becomes 2. The list must
		// not be empty, because DisplayMultiplier indexes it right after.
		selectedIndex = Mathf.Clamp(selectedIndex, 0, multipliers.Count - 1);

		background.Expand(delegate
		{
			(contentAnimator as Component).gameObject.SetActive(true);
		});

		DisplayMultiplier();
	}

	public void OnEnterButtonPressed()
	{
		if(status == 0)
		{
			status = 1;

			SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		}

		Dismiss();
	}

	public void DisplayMultiplier()
	{
		multiplierLabel.text =  multipliers[selectedIndex].name;
		costLabel.text = string.Format(Localization.Get("Multiplier_Confirm_Cost"), multipliers[selectedIndex].costCoin);
	}

	public void OnUpButtonPressed()
	{
		if(selectedIndex >= multipliers.Count - 1)
		{
			SoundEffectPlayer.instance.PlayNegativeButtonSfx();
		}
		else
		{
			selectedIndex ++;

			DisplayMultiplier();

			SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		}
	}

	public void OnDownButtonPressed()
	{
		if(selectedIndex <= 0)
		{
			SoundEffectPlayer.instance.PlayNegativeButtonSfx();
		}
		else
		{
			selectedIndex --;

			DisplayMultiplier();

			SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		}
	}

	public void OnCancelButtonPressed()
	{
		if(status == 0)
		{
			status = -1;

			SoundEffectPlayer.instance.PlayNegativeButtonSfx();
		}

		Dismiss();
	}

	public void Dismiss()
	{
		contentAnimator.Dismiss(delegate()
		                        {
			background.Collapse(delegate()
			                      {
				if(status == 1)
				{
					if(positiveListener != null)
					{
						positiveListener(selectedIndex);
					}
				}
				else if(negativeListener != null)
				{
					negativeListener();
				}

				positiveListener = null;
				negativeListener = null;

				Destroy(gameObject);
			});
		});
	}

	public void DoNothing()
	{
		
	}
}
