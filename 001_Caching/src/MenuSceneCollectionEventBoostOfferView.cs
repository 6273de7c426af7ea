/*
 * Shows a collection-boost offer in the menu, doing its work in Update only while needUpdate is
 * set and clearing the flag afterwards. It hides itself when the event has no boost or the player
 * is already boosted. Pressing the offer either opens the shop or starts a purchase, and the
 * billing player-updated callback sets needUpdate again so the next frame rechecks whether the
 * boost was bought.
 */
using UnityEngine;

public class MenuSceneCollectionEventBoostOfferView : MonoBehaviour
{
	public CollectionEvent collectionEvent;
	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public UI2DSprite iconRenderer;
	public bool needUpdate;

	private void Update()
	{
		if (!needUpdate)
		{
			return;
		}
		PlayerCollectionEvent playerCollectionEvent = GlobalVariables.playerCollectionEvent;
		if (!collectionEvent.hasCollectionBoost)
		{
			base.gameObject.SetActive(false);
			return;
		}
		if (playerCollectionEvent.collectionBoosted)
		{
			base.gameObject.SetActive(false);
			return;
		}
		Vector3 localPosition = base.transform.localPosition;
		// A gacha event puts the offer at x = -768; any other event puts it at 768.
		localPosition.x = (collectionEvent.hasGacha ? (-768) : 768);
		base.transform.localPosition = localPosition;
		iconRenderer.sprite2D = CollectibleIconCache.GetCurrentImmediate();
		titleLabel.text = collectionEvent.collectionBoostOfferTitle.ToString();
		descriptionLabel.text = string.Format(collectionEvent.collectionBoostOfferDescription.ToString(), collectionEvent.collectibleName.ToString());
		needUpdate = false;
	}

	public void OnOfferPressed()
	{
		// An empty product name, a null one, or billing that is not supported all fall back to the
		// shop.
		if (collectionEvent.collectionBoostOfferProductName == string.Empty)
		{
			MenuSceneUI.instance.OnShopButtonPressed();
		}
		else if (BillingManager.instance.billingNotSupported || collectionEvent.collectionBoostOfferProductName == null)
		{
			MenuSceneUI.instance.OnShopButtonPressed();
		}
		else
		{
			// Subscribed before the purchase starts so that OnPlayerUpdated can trigger a refresh.
			BillingManager.instance.onPlayerUpdated += OnPlayerUpdated;
			BillingManager.instance.InitiatePurchase(collectionEvent.collectionBoostOfferProductName);
		}
	}

	private void OnPlayerUpdated()
	{
		needUpdate = true;
	}
}
