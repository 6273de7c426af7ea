/*
 * Shows the gain of one of several currencies. Reset picks the icon and intro text by matching the
 * profit's currency string, hides the increment part and the mascot, and seeds the main label with
 * the starting amount. UpdateView then animates the total and the signed increment from the two
 * progress fields. OnAnimationCompleted both allows dismissal and clears playing.
 */
using UnityEngine;

public class ProfitSummaryDialogCurrencyView : ProfitSummaryDialogView
{
	public CurrencyProfitSummary profit;

	public Transform mainPartTransform;

	public UI2DSprite iconRenderer;

	public UILabel mainLabel;

	public Transform incrementPartTransform;

	public UILabel incrementLabel;

	public UILabel introLabel;

	public int adding;

	public int lastIncrement;

	public float mainTickProgress;

	public float incrementTickProgress;

	public bool animationCompleted;

	public Transform mascotTransform;

	public Transform mascotDialogTransform;

	public override void Reset()
	{
		base.Reset();
		incrementPartTransform.gameObject.SetActive(value: false);
		// Zero scale hides the mascot and its dialog until something scales them back up.
		mascotTransform.localScale = Vector3.zero;
		mascotDialogTransform.localScale = Vector3.zero;
		adding = profit.final - profit.initial;
		mainLabel.text = "" + profit.initial;
		lastIncrement = 0;
		mainTickProgress = 0f;
		incrementTickProgress = 0f;
		animationCompleted = false;
		// The branches are tested in order. A currency that matches none of them leaves the icon
		// and intro text as they were before Reset.
		if (profit.currency.Equals(StringTableManager.gp_coin))
		{
			iconRenderer.sprite2D = CurrencyIconHolder.coinIcon;
			introLabel.text = Localization.Get("TEXT_CHARGE_SUCCESS01");
		}
		else if (profit.currency.Equals(StringTableManager.gp_diamond))
		{
			iconRenderer.sprite2D = CurrencyIconHolder.diamondIcon;
			introLabel.text = Localization.Get("TEXT_CHARGE_SUCCESS01");
		}
		else if (profit.currency.Equals(StringTableManager.gp_songToken))
		{
			iconRenderer.sprite2D = CurrencyIconHolder.songTokenIcon;
			introLabel.text = Localization.Get("TEXT_CHARGE_SUCCESS02");
		}
		else if (profit.currency.Equals(StringTableManager.gp_friendPoint))
		{
			iconRenderer.sprite2D = CurrencyIconHolder.battlePointIcon;
			introLabel.text = Localization.Get("TEXT_BATTLE_POINT_OBTAINED");
		}
		else if (profit.currency.Equals(StringTableManager.gp_event))
		{
			// The event icon is read straight from the cache at Reset time, rather than requested
			// with a callback as the collectible view does.
			iconRenderer.sprite2D = CollectibleIconCache.GetCurrentImmediate();
			introLabel.text = Localization.Get("TEXT_EVENT_POINT_OBTAINED");
		}
	}

	protected override void UpdateView()
	{
		base.GetComponent<Animator>().SetBool("coin_gained", value: true);
		int shownAmount = Mathf.RoundToInt(Mathf.Lerp(profit.initial, profit.final, mainTickProgress));
		// The increment is rounded to the nearest whole number: adding 7 at progress 0.5 gives
		// 3.5, which RoundToInt turns into 4 (a .5 rounds to the even neighbour).
		int shownIncrement = Mathf.RoundToInt(Mathf.Lerp(0f, adding, incrementTickProgress));
		if (shownIncrement != lastIncrement && base.GetComponent<Animator>().GetBool("coin_gained"))
		{
			if (lastIncrement < shownIncrement)
			{
				SoundEffectPlayer.instance.PlayCoinSfx();
			}
			lastIncrement = shownIncrement;
		}
		mainLabel.text = "" + shownAmount;
		if (shownIncrement < 0)
		{
			incrementLabel.text = "" + shownIncrement;
			return;
		}
		incrementLabel.text = "+" + shownIncrement;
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
