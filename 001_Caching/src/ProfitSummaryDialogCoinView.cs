/*
 * Animates a coin-gain summary. Reset seeds the labels from the profit's initial and final coin
 * counts. Each UpdateView call then interpolates the total and the "+N" increment from the two
 * progress fields, playing a coin sound whenever the increment rises. Dismissal waits until
 * OnAnimationCompleted has run.
 */
using UnityEngine;

public class ProfitSummaryDialogCoinView : ProfitSummaryDialogView
{
	public CoinProfitSummary profit;

	public Transform coinPartTransform;

	public UILabel coinLabel;

	public Transform incrementPartTransform;

	public UILabel incrementLabel;

	public int coinAdded;

	public int lastIncrement;

	public float coinTickProgress;

	public float incrementTickProgress;

	public bool animationCompleted;

	public override void Reset()
	{
		base.Reset();
		incrementPartTransform.gameObject.SetActive(value: false);
		// Signed gain, negative when coins were lost; in that case the increment counts down
		// toward it and no sound plays.
		coinAdded = profit.coinFinal - profit.coinInitial;
		coinLabel.text = "" + profit.coinInitial;
		lastIncrement = 0;
		coinTickProgress = 0f;
		incrementTickProgress = 0f;
		animationCompleted = false;
	}

	protected override void UpdateView()
	{
		base.GetComponent<Animator>().SetBool("coin_gained", value: true);
		// Mathf.Lerp clamps the progress to 0..1, so going from 100 to 150 at progress 0.5 shows
		// 125.
		int shownCoins = Mathf.RoundToInt(Mathf.Lerp(profit.coinInitial, profit.coinFinal, coinTickProgress));
		int shownIncrement = Mathf.RoundToInt(Mathf.Lerp(0f, coinAdded, incrementTickProgress));
		if (shownIncrement != lastIncrement && base.GetComponent<Animator>().GetBool("coin_gained"))
		{
			if (lastIncrement < shownIncrement)
			{
				SoundEffectPlayer.instance.PlayCoinSfx();
			}
			lastIncrement = shownIncrement;
		}
		coinLabel.text = "" + shownCoins;
		if (shownIncrement >= 0)
		{
			incrementLabel.text = "+" + shownIncrement;
		}
		else
		{
			incrementLabel.text = "" + shownIncrement;
		}
	}

	private void OnAnimationCompleted()
	{
		animationCompleted = true;
		playing = false;
	}

	public override bool CanDismiss()
	{
		return animationCompleted;
	}
}
