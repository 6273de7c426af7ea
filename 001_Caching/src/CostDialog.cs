/*
 * Confirmation dialog that shows a coin price next to the player's coins. When the price exceeds
 * the coins, it looks up the smallest billing item that reaches the price. If there is none, the
 * confirm button is hidden, the coin count moves to the red label and the cancel button is
 * centered. Confirming while still short starts that purchase instead of running positiveAction.
 */
using UnityEngine;

public class CostDialog : ConfirmDialog
{
	public PurchasableItem 	purchasableItem;
	public string 			text;
	public int 				cost;

	public UIButton 		positiveButton;
	public UIButton 		negativeButton;

	public UILabel 			costLabel;

	public UILabel 			coinLabel;
	public UILabel 			coinLabelRed;

	void Start()
	{
		int coin = GlobalVariables.player.coin;
		bool showPositiveButton;

		label.text = text;
		costLabel.text = "" + cost;
		coinLabel.text = "" + coin;
		coinLabelRed.text = "" + coin;

		showPositiveButton = true;

		// E.g. a cost of 500 with 300 coins looks up a billing item. purchasableItem stays unset
		// when the coins suffice, so TriggerPurchase relies on the press-time check below still
		// finding the player short.
		if(cost > GlobalVariables.player.coin)
		{
			purchasableItem = BillingManager.instance.GetSmallestBillingForReachingTargetCoin(cost);

			if(purchasableItem == null)
			{
				showPositiveButton = false;
			}
			else
			{
				showPositiveButton = true;
			}
		}

		if(showPositiveButton)
		{
			coinLabel.gameObject.SetActive(true);

			coinLabelRed.gameObject.SetActive(false);

			positiveButton.gameObject.SetActive(true);
			positiveButton.transform.localPosition = new Vector3(175, 0, 0);

			negativeButton.gameObject.SetActive(true);
			negativeButton.transform.localPosition = new Vector3(-175, 0, 0);
		}
		else
		{
			coinLabel.gameObject.SetActive(false);

			coinLabelRed.gameObject.SetActive(true);

			positiveButton.gameObject.SetActive(false);

			negativeButton.gameObject.SetActive(true);
			negativeButton.transform.localPosition = new Vector3(0, 0, 0);
		}
	}

	public override void OnPositiveButtonPressed()
	{
		if(dismissAction == null)
		{
			SoundEffectPlayer.instance.PlayPositiveButtonSfx();

			if(cost > GlobalVariables.player.coin)
			{
				dismissAction = new System.Action(TriggerPurchase);
			}
			else
			{
				dismissAction = positiveAction;
			}
		}

		Dismiss();
	}

	private void TriggerPurchase()
	{
		// positiveAction and negativeAction are not run here but handed to InitiatePurchase as its
		// two callbacks.
		BillingManager.instance.InitiatePurchase(purchasableItem.LocalId, positiveAction, negativeAction);
	}
}
