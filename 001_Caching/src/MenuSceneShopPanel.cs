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
		// Background is authored for a 2048-wide, 1536-tall canvas; its height at the current
		// ratio is 2048 / ratio. At 4:3 (ratio 1.333) that is 1536, giving offset 0.
		float num = 2048f;
		float boundedScreenRatio = ScreenSizeHelper.GetBoundedScreenRatio();
		float num2 = num / boundedScreenRatio;
		Vector3 localPosition = backgroundTransform.localPosition;
		// Half the extra height keeps the background centred: at ratio 1.5 the height is about
		// 1365, so y is about -85.
		localPosition.y = (num2 - 1536f) / 2f;
		backgroundTransform.localPosition = localPosition;
	}

	private void Start()
	{
		AnalyticHelper.TrackStart(this);
		PurchasableItem[] consumables = BillingManager.instance.GetConsumables();
		int i = 0;
		int num = 0;
		// i counts filled buttons, num walks all consumables; more "coin_" products than buttons
		// would overrun the buttons array.
		for (; num < consumables.Length; num++)
		{
			if (!consumables[num].LocalId.StartsWith("coin_"))
			{
				continue;
			}
			buttons[i].productId = consumables[num].LocalId;
			// Drops the first six characters for the label; "coin_" is five, so one character past
			// the prefix is dropped as well.
			buttons[i].coinLabel.text = consumables[num].LocalId.Remove(0, 6);
			buttons[i].priceLabel.text = consumables[num].localizedPriceString;
			buttons[i].shopPanel = this;
			i++;
		}
		// Offers are built only after the coin buttons are filled, and pending billing is
		// submitted after that.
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
			GameObject gameObject = Object.Instantiate(offerItemPrefab);
			gameObject.transform.parent = offerTable.transform;
			gameObject.transform.localScale = Vector3.one;
			MenuSceneShopPanelOfferItem component = gameObject.GetComponent<MenuSceneShopPanelOfferItem>();
			component.needUpdate = true;
			component.offer = billingOffer;
			component.GetComponent<UIDragScrollView>().scrollView = scrollView;
			offerItems.Add(component);
		}
		offerTable.repositionNow = true;
	}

	/// <summary>
	/// Rebuilds every offer item from the current GlobalVariables.billingOffers; Destroy is
	/// deferred, so old items stay until the end of the frame.
	/// </summary>
	public void OnPlayerUpdate()
	{
		foreach (MenuSceneShopPanelOfferItem offerItem in offerItems)
		{
			Object.Destroy(offerItem.gameObject);
		}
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
		// A short delay after the animation finishes, before the panel object is destroyed.
		Invoke("SetInactive", 0.1f);
	}

	private void SetInactive()
	{
		Object.DestroyImmediate(base.gameObject);
		// Runs after the panel is destroyed so its banner sprites and textures can be released.
		Resources.UnloadUnusedAssets();
	}

	public override void HandleBackButton()
	{
		OnDismissButtonPressed();
	}

	public void OnButtonPressed(string productId)
	{
		// Purchases are ignored while the panel is closing or closed.
		if (GetComponent<Animator>().GetBool("panel_opened"))
		{
			BillingManager.instance.InitiatePurchase(productId);
		}
	}
}
