/*
 * Slides an avatar picker up into view after Show and back down once a button clears show. When
 * fully hidden it fires the listener once.
 */
using UnityEngine;
using System;

public class BeginnerSceneAvatarSelectionPanel : MonoBehaviour {
	public Transform myTransform;
	private Vector3 myPos;
	public bool show = false;
	public float progress = 0.0f;
	public float speed = 5.0f;
	public int selectedAvatarItemId = 0;
	public Action listener;

	public void Show (Action listener)
	{
		this.listener = listener;
		show = true;
	}

	void OnEnable ()
	{
	}
	
	// Update is called once per frame
	void Update () {
		if (!show) {
			if (progress > 0) {
				// Each step is capped at 1/30 s, so one long frame cannot jump progress. At speed
				// 5 a full slide takes at least 0.2 s.
				progress -= speed * Mathf.Min(Time.deltaTime, 1f / 30);
				if (progress <= 0) {
					progress = 0;
					// The listener is cleared after it runs, so it fires once per Show.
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
		// The square root eases the motion out. For example, progress 0.25 already gives y = -1368
		// + 0.5 × 1323 = -706.5.
		float y = Mathf.Lerp (-1368f, -45f, Mathf.Sqrt (progress));
		myPos.y = y;
		myTransform.localPosition = myPos;
	}

	public void OnLeftButtonPressed ()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx ();
		// The left button maps to item 2 and the right button to item 1. The Next button leaves
		// the current value unchanged.
		selectedAvatarItemId = 2;
		show = false;
	}

	public void OnRightButtonPressed ()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx ();
		selectedAvatarItemId = 1;
		show = false;
	}

	public void OnNextButtonPressed()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx ();
		show = false;
	}
}
