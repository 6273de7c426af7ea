/*
 * Base timing state for result animations: enabling starts playback from zero, and Reset disables
 * the component.
 */
using UnityEngine;

public class ResultSceneAnimator : MonoBehaviour {

	public float duration;

	public bool playing;
	public float elapsedTime;

	void OnEnable() {
        StartPlaying();
	}

	protected virtual void StartPlaying() {
		playing = true;
		elapsedTime = 0;
	}

	public virtual void Reset() {
		this.enabled = false;
	}

}
