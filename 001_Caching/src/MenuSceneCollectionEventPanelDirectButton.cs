/*
 * Fills a link button's icon, caption and vertical slot from the assigned event once, then opens
 * the event's Android link when pressed.
 */
using UnityEngine;


public class MenuSceneCollectionEventPanelDirectButton: MonoBehaviour {
	public CollectionEvent collectionEvent;

	public UI2DSprite iconRenderer;

	public UILabel captionLabel;
	public bool needUpdate = true;

	void Start() {
	}

	void Update() {
		// needUpdate is public, so setting it back to true re-applies the event data on the next
		// frame.
		if(needUpdate) {
			iconRenderer.sprite2D = SpriteHelper.Get(collectionEvent.directIcon);

			captionLabel.text = collectionEvent.directCaption;

			Vector3 localPosition = transform.localPosition;
			// The button sits at 218 when the event has a gacha, otherwise at -72, the slot the
			// gacha button takes when both show.
			localPosition.y = collectionEvent.hasGacha ? 218.0f : -72.0f;
			this.transform.localPosition = localPosition;

			needUpdate = false;
		}
	}

	#region UI callback
	public void OnButtonPressed() {
		Application.OpenURL(collectionEvent.directUrlAndroid);
	}
	#endregion
}
