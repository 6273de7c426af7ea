/*
 * Fills a card with the given name, fixed background and headgear sprites, and one of two avatar
 * sprites, then slides it in horizontally. Hide slides it back out, and when it is fully out the
 * listener fires once.
 */
using UnityEngine;
using System;

public class BeginnerSceneCardPreview : MonoBehaviour {
	public UICard card;
	public Transform myTransform;
	/// <summary>
	/// Only x is ever written, so y and z of the applied local position stay at zero.
	/// </summary>
	private Vector3 myPos;
	public bool show = false;
	public float progress = 0.0f;
	public float speed = 5.0f;
	public int selectedAvatarItemId = 0;
	public Action listener;

	public Sprite cardSprite;
	public Sprite headgearSprite;
	public Sprite avatar1Sprite;
	public Sprite avatar2Sprite;

	public void Show (string name, int avatarItemId, Action listener)
	{
		this.listener = listener;
		card.nameLabel.text = name;
		
		card.backgroundRenderer.sprite2D = cardSprite;
		card.headgearRenderer.sprite2D = headgearSprite;
		// Id 1 picks avatar1Sprite, and any other id, including 0, picks avatar2Sprite.
		card.avatarRenderer.sprite2D = avatarItemId == 1 ? avatar1Sprite : avatar2Sprite;
		show = true;
	}

	public void Hide ()
	{
		show = false;
	}

	void OnEnable ()
	{
	}
	
	// Update is called once per frame
	void Update () {
		if (!show) {
			if (progress > 0) {
				// The step is capped at 1/30 s per frame, so at speed 5 a full slide takes at
				// least 0.2 s.
				progress -= speed * Mathf.Min(Time.deltaTime, 1f / 30);
				if (progress <= 0) {
					progress = 0;
					if (listener != null) {
						listener ();
						listener = null;
					}
				}
			} else {
				return;
			}
		} else {
			if (progress < 1) {
				progress += speed * Mathf.Min(Time.deltaTime, 1f / 30);
				if (progress >= 1) {
					progress = 1;
				}
			} else {
				return;
			}
		}
		// x runs from -1368 to -720. With progress 0.25, the square root gives 0.5, so x is -1368
		// + 324 = -1044.
		float x = Mathf.Lerp (-1368f, -720f, Mathf.Sqrt (progress));
		myPos.x = x;
		myTransform.localPosition = myPos;
	}
}
