/*
 * Runs the shop panel. On start it fills one coin button for each billing consumable whose local
 * id starts with "coin_", builds one offer row for each entry in GlobalVariables.billingOffers,
 * and submits any uncommitted billing. OnPlayerUpdate rebuilds the offer rows. Purchases go
 * through OnButtonPressed, which starts one only while the Animator's panel_opened flag is true.
 * Dismissing clears that flag and dismisses the mascot. After the dismiss animation, the panel's
 * object is destroyed and unused assets are unloaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuSceneShopPanel : MenuScenePanel
{
	public MenuSceneShopPanelButton[] buttons;

	public UIScrollView scrollView;

	public UITable offerTable;

	public List<MenuSceneShopPanelOfferItem> offerItems;

	public MenuSceneShopPanelMascot mascot;

	public Transform backgroundTransform;

	public GameObject offerItemPrefab;

	private void OnEnable()
	{
		AdaptAspectRatio();
	}

	public void AdaptAspectRatio()
	{
		float designWidth = 2048f;
		float boundedScreenRatio = ScreenSizeHelper.GetBoundedScreenRatio();
		// This is the background height at the design width for the bounded screen ratio, measured
		// against 1536. For example, ratio 4/3 gives 1536 and offset 0, while ratio 16/9 gives
		// 1152 and offset -192.
		float backgroundHeight = designWidth / boundedScreenRatio;
		Vector3 localPosition = backgroundTransform.localPosition;
		localPosition.y = (backgroundHeight - 1536f) / 2f;
		backgroundTransform.localPosition = localPosition;
	}

	private void Start()
	{
		AnalyticHelper.TrackStart(this);
		PurchasableItem[] consumables = BillingManager.instance.GetConsumables();
		int buttonIndex = 0;
		int consumableIndex = 0;
		// buttonIndex counts filled buttons, consumableIndex walks all consumables; more "coin_"
		// products than buttons would overrun the buttons array.
		for (; consumableIndex < consumables.Length; consumableIndex++)
		{
			if (!consumables[consumableIndex].LocalId.StartsWith("coin_"))
			{
				continue;
			}
			buttons[buttonIndex].productId = consumables[consumableIndex].LocalId;
			buttons[buttonIndex].coinLabel.text = consumables[consumableIndex].LocalId.Remove(0, 6);
			buttons[buttonIndex].priceLabel.text = consumables[consumableIndex].localizedPriceString;
			buttons[buttonIndex].shopPanel = this;
			buttonIndex++;
		}
		InstantiateOfferItems();
		if (BillingManager.instance.HasUncommittedBilling())
		{
			BillingManager.instance.SubmitUncommittedBilling();
		}
	}

	private void InstantiateOfferItems()
	{
		if (GlobalVariables.billingOffers == null)
		{
			return;
		}
		foreach (PlayerBillingOffer billingOffer in GlobalVariables.billingOffers)
		{
			GameObject itemObject = Object.Instantiate(offerItemPrefab);
			itemObject.transform.parent = offerTable.transform;
			itemObject.transform.localScale = Vector3.one;
			MenuSceneShopPanelOfferItem offerItem = itemObject.GetComponent<MenuSceneShopPanelOfferItem>();
			offerItem.needUpdate = true;
			offerItem.offer = billingOffer;
			offerItem.GetComponent<UIDragScrollView>().scrollView = scrollView;
			offerItems.Add(offerItem);
		}
		// Asks the table to lay out the newly added rows again.
		offerTable.repositionNow = true;
	}

	public void OnPlayerUpdate()
	{
		foreach (MenuSceneShopPanelOfferItem offerItem in offerItems)
		{
			Object.Destroy(offerItem.gameObject);
		}
		// Old rows are destroyed and the list is cleared before rebuilding, so each offer appears
		// once.
		offerItems.Clear();
		InstantiateOfferItems();
	}

	public void OnDismissButtonPressed()
	{
		SoundEffectPlayer.instance.PlayNegativeButtonSfx();
		GetComponent<Animator>().SetBool("panel_opened", false);
		mascot.Dismiss();
	}

	public void OnDismissAnimationCompleted()
	{
		Invoke("SetInactive", 0.1f);
	}

	private void SetInactive()
	{
		// Destroys the whole panel object, so showing the shop again needs a new instance;
		// unloading then frees assets nothing else still references.
		Object.DestroyImmediate(base.gameObject);
		Resources.UnloadUnusedAssets();
	}

	public override void HandleBackButton()
	{
		OnDismissButtonPressed();
	}

	public void OnButtonPressed(string productId)
	{
		if (GetComponent<Animator>().GetBool("panel_opened"))
		{
			BillingManager.instance.InitiatePurchase(productId);
		}
	}
}
