/*
 * Shows an item's unlock text and lays the dialog out in one of three ways. A non-purchasable item
 * gets only a centered negative button. A purchasable item the player cannot afford gets a red
 * price and a centered negative button. An affordable item gets both buttons at x ±175. Buttons
 * only record an action and start the dismiss animation. OnDismissAnimationCompleted then waits
 * 0.1 s, runs the action and destroys the dialog.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class ItemUnlockDialog : Dialog
{
	public UILabel label;

	public UIButton positiveButton;
	public UIButton negativeButton;

	public UILabel nonPurchasableLabel;
	public UILabel purchaseLabel;

	public UI2DSprite coinIcon;
	public UILabel priceLabel;
	public UILabel redPriceLabel;

	public Item item;

	public System.Action positiveAction;
	public System.Action negativeAction;
	public System.Action resultAction;

	public bool buying;

	private void Start()
	{
		label.text = item.unlockText.ToString();
		if (item.purchasable)
		{
			nonPurchasableLabel.gameObject.SetActive(false);
			purchaseLabel.gameObject.SetActive(true);
			coinIcon.gameObject.SetActive(true);
			priceLabel.gameObject.SetActive(true);
			// Concatenating with an empty string turns the price into text; both labels are filled
			// so either can be shown.
			priceLabel.text = (string.Empty + item.price);
			redPriceLabel.text = (string.Empty + item.price);
			// GlobalVariables.player must not be null here. A price equal to the coin count counts
			// as affordable; for example, price 500 with 300 coins shows the red price.
			if (item.price > GlobalVariables.player.coin)
			{
				priceLabel.gameObject.SetActive(false);
				redPriceLabel.gameObject.SetActive(true);
				positiveButton.gameObject.SetActive(false);
				negativeButton.gameObject.SetActive(true);
				negativeButton.transform.localPosition = new Vector3(0f, 0f, 0f);
			}
			else
			{
				priceLabel.gameObject.SetActive(true);
				redPriceLabel.gameObject.SetActive(false);
				priceLabel.color = new Color(0f, 0f, 0f);
				positiveButton.gameObject.SetActive(true);
				positiveButton.transform.localPosition = new Vector3(175f, 0f, 0f);
				negativeButton.gameObject.SetActive(true);
				negativeButton.transform.localPosition = new Vector3(-175f, 0f, 0f);
			}
		}
		else
		{
			positiveButton.gameObject.SetActive(false);
			negativeButton.gameObject.SetActive(true);
			negativeButton.transform.localPosition = new Vector3(0f, 0f, 0f);
			nonPurchasableLabel.gameObject.SetActive(true);
			purchaseLabel.gameObject.SetActive(false);
			coinIcon.gameObject.SetActive(false);
			priceLabel.gameObject.SetActive(false);
			redPriceLabel.gameObject.SetActive(false);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnPositiveButtonPressed()
	{
		GetComponent<Animator>().SetTrigger("dismissW");
		// The action is only stored here; it runs once the dismiss completes.
		resultAction = positiveAction;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnNegativeButtonPressed()
	{
		GetComponent<Animator>().SetTrigger("dismissW");
		resultAction = negativeAction;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnDismissAnimationCompleted()
	{
		// Invoke finds the method by its name string, so renaming
		// OnDismissAnimationCompletedDelayed breaks this call without a compile error.
		Invoke("OnDismissAnimationCompletedDelayed", 0.1f);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnDismissAnimationCompletedDelayed()
	{
		if (resultAction != null)
		{
			resultAction();
		}
		// The dialog object is destroyed after the action runs, even when no action was set.
		Destroy(base.gameObject);
	}
}
