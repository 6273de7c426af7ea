/*
 * Offers a cancel button plus one button for each cost whose song tokens the player has, laid out
 * in a centered row. A picked cost is stored in selectedCost. If the player lacks its coins, the
 * smallest billing item reaching them is bought first. The follow-up is kept in dismissAction and
 * runs only after the content and background animations finish, just before the dialog destroys
 * itself.
 */
using UnityEngine;
using System;

public class CostDialog2 : Dialog
{
	public delegate void CostListener(Cost cost);

	public UILabel					label;
	public DialogContentAnimator	contentAnimator;
	public DialogBackground			background;
	public string					text;
	public Cost[]					costs;
	public CostDialog2Button[]		buttons;
	public CostListener				positiveAction;
	public Action					negativeAction;
	public Cost						selectedCost;
	private PurchasableItem 		purchasableItem;

	void Start()
	{

		label.text = text;
		InitializeButtons();

		Show();
	}

	private void InitializeButtons()
	{
		int count = 0;

		// Slot 0 is always the cancel button. Affordable costs fill the following slots in array
		// order, and with no player every cost is shown.
		buttons[count].isCancel = true;
		count++;

		foreach(Cost cost in costs)
		{
			if(GlobalVariables.player == null || cost.songToken <= GlobalVariables.player.songToken)
			{
				buttons[count].cost = cost;
				count++;
			}
		}

		for(int i = count; i < buttons.Length; i++)
		{
			buttons[i].gameObject.SetActive(false);
		}

		foreach(CostDialog2Button button in buttons)
		{
			button.dialog = this;
		}

		// Spaces the visible buttons 400 apart around the center: with 3 buttons startX is -400,
		// giving -400, 0 and 400. A lone cancel button sits at 0.
		int startX = -200 * (count - 1);
		int spacing = 400;

		for(int i = 0; i < count; i++)
		{
			buttons[i].transform.localPosition = new Vector3(startX + spacing * i, 0f, 0f);
		}
	}

	public void OnButtonPressed(bool isCancel, Cost cost)
	{
		if(isCancel)
		{
			SoundEffectPlayer.instance.PlayNegativeButtonSfx();
			dismissAction = negativeAction;
			Dismiss();
		}
		else
		{
			SoundEffectPlayer.instance.PlayPositiveButtonSfx();
			selectedCost = cost;

			if(GlobalVariables.player == null)
			{
				dismissAction = new System.Action(TriggerPositiveAction);
				Dismiss();
			}
			else
			{
				if(GlobalVariables.player.coin < cost.coin)
				{
					purchasableItem = BillingManager.instance.GetSmallestBillingForReachingTargetCoin(cost.coin);

					dismissAction = new System.Action(TriggerPurchase);
				}
				else
				{
					dismissAction = new System.Action(TriggerPositiveAction);
				}

				Dismiss();
			}
		}
	}

	private void TriggerPurchase()
	{
		if (BillingManager.instance.billingNotSupported)
		{
			// Without billing support, an OK dialog is shown whose callback is negativeAction, so
			// the positive action never runs.
			DialogCreator.instance.CreateOkDialog(Localization.Get("Store_Not_Supported"), negativeAction);
		}
		else
		{
			BillingManager.instance.InitiatePurchase(purchasableItem.LocalId, new System.Action(TriggerPositiveAction), negativeAction);
		}
	}




	protected void Show()
	{

		background.Expand(OnBackgroundReady);
	}

	public void OnBackgroundReady()
	{
		(contentAnimator as Component).gameObject.SetActive(true);
	}

	public void Dismiss()
	{

		contentAnimator.Dismiss(OnContentDismissed);
	}

	private void OnContentDismissed()
	{

		background.Collapse(OnBackgroundCollapsed);
	}

	private void OnBackgroundCollapsed()
	{
		if(dismissAction != null)
		{
			// Cleared after running, so a further pass through this callback does not repeat the
			// action.
			dismissAction();

			dismissAction = null;
		}

		Destroy(gameObject);
	}

	private void TriggerPositiveAction()
	{
		if(positiveAction != null)
		{
			positiveAction(selectedCost);
		}

		// Cleared so that a repeated call invokes nothing.
		positiveAction = null;
	}
}
