/*
 * Keeps the chosen stake as an index into an allowed list and shows it in a label. SetBetList
 * installs the list and clamps the starting index. The up and down handlers step within bounds,
 * refresh the label and play a positive sound, or play a negative one at either end. Update
 * rewrites the countdown text every frame from a localized format.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuSceneMatchPanelBetView : MonoBehaviour
{
	public int bet;
	public int remainingTimeToDisplay;
	public UILabel countdownLabel;
	private List<int> allowedBets;
	public int betIndex;
	public UILabel betLabel;

	private void Start()
	{
		// This value is shown until a list is supplied.
		bet = 10;
		UpdateBetDisplay();
	}

	private void Update()
	{
		countdownLabel.text = string.Format(Localization.Get("Days Remaining"), this.remainingTimeToDisplay);
	}

	public void SetBetList(List<int> allowedBets, int defaultBetIndex)
	{
		this.allowedBets = allowedBets;
		// An out-of-range default is clamped, so index 5 with three bets becomes 2.
		this.betIndex = Mathf.Clamp(defaultBetIndex, 0, allowedBets.Count - 1);
		this.bet = allowedBets[this.betIndex];
		UpdateBetDisplay();
	}

	public void OnBetUpButtonPressed()
	{
		// allowedBets is assigned only in SetBetList, so that call must come first.
		if (this.betIndex < this.allowedBets.Count - 1)
		{
			this.bet = this.allowedBets[++this.betIndex];
			UpdateBetDisplay();
            SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		}
		else
		{
            SoundEffectPlayer.instance.PlayNegativeButtonSfx();
        }
	}

	public void OnBetDownButtonPressed()
	{
		if (this.betIndex > 0)
		{
			this.bet = this.allowedBets[--this.betIndex];
			UpdateBetDisplay();
            SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		}
		else
		{
            SoundEffectPlayer.instance.PlayNegativeButtonSfx();
        }
	}

	private void UpdateBetDisplay()
	{
		this.betLabel.text = string.Empty + this.bet;
	}
}
