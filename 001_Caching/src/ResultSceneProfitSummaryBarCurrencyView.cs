/*
 * Shows one currency change as an icon and a signed amount.
 */
using UnityEngine;

public class ResultSceneProfitSummaryBarCurrencyView : ResultSceneProfitSummaryBarView {

	public UI2DSprite iconRenderer;
	public UILabel label;
	private CurrencyProfitSummary profit;

	public override int GetWidth()
	{
		// The icon's fixed 90 units plus the label's width.
		return 90 + label.width;
	}

	public void SetProfitSummary(CurrencyProfitSummary profit) 
	{
		// An unknown currency leaves the icon unchanged.
		if (profit.currency.Equals ("coin")) {
			iconRenderer.sprite2D = CurrencyIconHolder.coinIcon;
		} else if (profit.currency.Equals ("diamond"))
		{
			iconRenderer.sprite2D=CurrencyIconHolder.diamondIcon;
		}
		else if (profit.currency.Equals ("collectible"))
		{
			iconRenderer.sprite2D=CollectibleIconCache.GetCurrentImmediate();
		}
		else if (profit.currency.Equals ("battlePoint"))
		{
			iconRenderer.sprite2D=CurrencyIconHolder.battlePointIcon;
		}
		else if (profit.currency.Equals ("songToken"))
		{
			iconRenderer.sprite2D=CurrencyIconHolder.songTokenIcon;
		}

		// With initial 100 and final 130, the label shows "+30". A negative amount already carries
		// its minus sign, and zero shows "+0".
		int amount=profit.final-profit.initial;
		if (amount < 0)
		{
			label.text=string.Empty+amount.ToString();
		}
		else
		{
			label.text="+"+amount.ToString();
		}
	}
}
