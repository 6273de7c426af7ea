/*
 * Drives an animated effect: it plays its clip, scales to screen height and sets the Dismiss
 * animator flag. OnComplete fires the callback once, then deactivates the object 0.1 s later.
 */
using UnityEngine;
using System;

public class BeginnerSceneDefaultSongEffect : MonoBehaviour {
	public AudioClip clip;
	public Action onComplete;

	public void OnComplete ()
	{
		if (onComplete != null) {
			onComplete ();
			onComplete = null;
		}
		Invoke ("OnCompleteDelayed", 0.1f);
	}

	public void AdaptAspectRatio (float virtualScreenHeight)
	{
		// Heights 1152 to 1536 map to 0..1, so scale goes from 2.0 to 1.8. Lerp clamps heights
		// outside that range.
		float progress = (virtualScreenHeight - 1152.0f) / 384.0f;
		float scale = Mathf.Lerp (2.0f, 1.8f, progress);
		Vector3 localScale = new Vector3 (scale, scale, 1);
		transform.localScale = localScale;
	}

	public void PlaySfx ()
	{
		SoundEffectPlayer.instance.PlaySfx (clip);
	}


	public void Dismiss ()
	{
		GetComponent<Animator> ().SetBool ("Dismiss", true);
	}

	public void OnCompleteDelayed ()
	{
		gameObject.SetActive (false);
	}
}
