/*
 * Runs a stored completion callback once, plays a success sound on request, and deactivates its
 * object 0.1 seconds after completion.
 */
using UnityEngine;

public class BeginnerSceneSuccessEffect : MonoBehaviour
{
	public System.Action onComplete;

	public AudioClip successClip;

	public void OnComplete()
	{
		if (onComplete != null)
		{
			onComplete();
			// Cleared after running, so a later OnComplete call only schedules the deactivation.
			onComplete = null;
		}

		Invoke("OnCompleteDelayed", 0.1f);
	}

	public void PlaySuccessSfx()
	{
		SoundEffectPlayer.instance.PlaySfx(successClip);
	}

	public void OnCompleteDelayed()
	{
		gameObject.SetActive(false);
	}
}
