/*
 * Shows the collection-event entry toggle in the casual matching panel, or hides it when the
 * player has no collection event. Otherwise it shows the event's coin cost and icon, with an
 * entered or not-entered look. OnEnable redraws on each show, and OnToggle flips the global flag
 * and redraws.
 */
using UnityEngine;

public class MenuSceneCasualMatchingPanelCollectionToggleView : MonoBehaviour
{
	public UI2DSprite iconRenderer;
	public UILabel label;
	public UI2DSprite coinIconRenderer;
	public UILabel coinLabel;

	private void OnEnable()
	{
		Refresh();
	}

	private void Refresh()
	{
		if (GlobalVariables.playerCollectionEvent == null)
		{
			base.gameObject.SetActive(false);
			return;
		}
		CollectionEvent collectionEvent = GlobalVariables.collectionEvents[GlobalVariables.playerCollectionEvent.eventId];
		coinLabel.text = "x" + collectionEvent.GetSelectedMultiplier().costCoin;
		// The sprite is assigned later by OnCollectibleImageReady rather than returned here.
		CollectibleImageCache.RequestItemImage(collectionEvent.id, OnCollectibleImageReady);
		if (GlobalVariables.IsCollectionEnabled())
		{
			iconRenderer.color = Color.yellow;
			label.text = "YOU'RE IN!";
			coinIconRenderer.enabled = true;
			coinLabel.enabled = true;
		}
		else
		{
			iconRenderer.color = Color.white;
			label.text = "ENTER!";
			coinIconRenderer.enabled = false;
			coinLabel.enabled = false;
		}
	}

	private void OnCollectibleImageReady(Sprite sprite)
	{
		iconRenderer.sprite2D = sprite;
	}

	public void OnToggle()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		GlobalVariables.SetCollectionEnabled(!GlobalVariables.IsCollectionEnabled());
		Refresh();
	}
}
