/*
 * Shows the event's gacha button with its name, cost and position. The icon is requested from
 * CollectibleIconCache and applied later in OnCollectibleIconReady. The object hides itself when
 * the event has no gacha.
 */
using UnityEngine;

public class MenuSceneCollectionEventPanelGachaButton: MonoBehaviour {
	public CollectionEvent collectionEvent;

	public UILabel captionLabel;
	public UILabel costLabel;

	public UI2DSprite iconRenderer;

	public bool needUpdate = true;

	void Update() {
		// This check runs every frame, before needUpdate. The refresh below still runs on the
		// frame the object deactivates.
		if(!collectionEvent.hasGacha) {
			gameObject.SetActive(false);
		}

		if(needUpdate) {
			CollectibleIconCache.RequestItemIcon(collectionEvent.id, OnCollectibleIconReady);

			captionLabel.text = collectionEvent.gachaName;

			// A zero or negative cost leaves the cost label empty.
			if(collectionEvent.gachaCost > 0) {
				costLabel.text = "·";
				costLabel.text += collectionEvent.gachaCost;
			}
			else {
				costLabel.text = "";
			}

			Vector3 localPosition = transform.localPosition;
			// The button sits at -72 under an enabled direct button, otherwise lower at -286.
			localPosition.y = collectionEvent.directEnabled ? -72.0f : -286.0f;
			this.transform.localPosition = localPosition;

			needUpdate = false;
		}
	}

	void OnCollectibleIconReady(Sprite sprite) {
		iconRenderer.sprite2D = sprite;
	}
}
