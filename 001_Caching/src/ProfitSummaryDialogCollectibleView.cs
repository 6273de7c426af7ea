/*
 * Runs the same counting animation as the coin view, but for an event collectible whose counts
 * come from countInitial and countFinal. The collectible's icon is requested from
 * CollectibleIconCache on the first UpdateView after each Reset and is applied through the
 * OnIconReady callback. CanDismiss turns true once OnAnimationCompleted runs.
 */
using UnityEngine;

public class ProfitSummaryDialogCollectibleView : ProfitSummaryDialogView
{
	public CollectibleProfitSummary profit;

	public bool loadingIcon;

	public UI2DSprite iconRenderer;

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
		coinAdded = profit.countFinal - profit.countInitial;
		coinLabel.text = "" + profit.countInitial;
		loadingIcon = false;
		lastIncrement = 0;
		coinTickProgress = 0f;
		animationCompleted = false;
		incrementTickProgress = 0f;
		// Cleared so an icon left from a previous summary does not show while the new one loads.
		iconRenderer.sprite2D = null;
	}

	protected override void UpdateView()
	{
		// loadingIcon makes sure the request is issued once per Reset rather than on every update.
		if (!loadingIcon)
		{
			CollectibleIconCache.RequestItemIcon(profit.eventId, OnIconReady);
			loadingIcon = true;
		}
		base.GetComponent<Animator>().SetBool("coin_gained", value: true);
		int shownCount = Mathf.RoundToInt(Mathf.Lerp(profit.countInitial, profit.countFinal, coinTickProgress));
		int shownIncrement = Mathf.RoundToInt(Mathf.Lerp(0f, coinAdded, incrementTickProgress));
		if (shownIncrement != lastIncrement && base.GetComponent<Animator>().GetBool("coin_gained"))
		{
			if (lastIncrement < shownIncrement)
			{
				SoundEffectPlayer.instance.PlayCoinSfx();
			}
			lastIncrement = shownIncrement;
		}
		coinLabel.text = "" + shownCount;
		// A zero or positive increment gets an explicit plus sign, while negatives already carry
		// their minus, so -20 shows as "-20".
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
	}

	private void OnIconReady(Sprite sprite)
	{
		iconRenderer.sprite2D = sprite;
	}

	public override bool CanDismiss()
	{
		return animationCompleted;
	}
}
