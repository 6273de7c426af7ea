/*
 * Animates a tab between selected and unselected over duration seconds, and restarts progress from
 * 0 whenever SetSelected changes the state. With an overlay sprite, selecting shows the overlay
 * with a swelling scale and deselecting fades it out. Without one, the background itself is tinted
 * and scaled.
 */
using UnityEngine;


public class MenuSceneTabButton : MonoBehaviour {


	bool selected = false;
	

	public float duration = 1f;
	public float progress = 0;


	public UI2DSprite backgroundRenderer;
	Transform backgroundTransform;
	Vector3 backgroundScale;

	public UI2DSprite overlayRenderer;

	void Start () {
		backgroundTransform = backgroundRenderer.transform;
		backgroundScale = backgroundTransform.localScale;
	}

	void Update () {
		// Once progress reaches 1, nothing changes until SetSelected resets it.
		if (progress == 1) return;

		progress = Mathf.Clamp01(progress+Time.deltaTime/duration);

		if (overlayRenderer != null) {
			if (selected) {
				backgroundRenderer.enabled = false;
				float t = 1f;
				// This parabola gives 1.0 at progress 0 and 1 and peaks at 1.2 at 0.5; at 0.25 it
				// is 1.2 − 0.8 × 0.0625 = 1.15.
				float s = -0.8f*(progress-0.5f)*(progress-0.5f)+1.2f;
				overlayRenderer.alpha = t;

				Vector3 cs = new Vector3(s,s,1);
				overlayRenderer.gameObject.transform.localScale = cs;
				overlayRenderer.enabled = true;
			} else {
				backgroundRenderer.enabled = true;
				float c = 1-progress;
				overlayRenderer.alpha = c;
				if (c == 0) {
					overlayRenderer.enabled = false;
				}
			}
		} else {
			if (selected) {
				float s = -0.8f*(progress-0.5f)*(progress-0.5f)+1.2f;
				backgroundRenderer.color = new Color(1f, 0.85f, 0.4f, 1f);
				backgroundScale.x = s;
				backgroundScale.y = s;
				backgroundTransform.localScale = backgroundScale;
			} else {
				backgroundRenderer.color = new Color(1f, 0.85f+(progress)*0.15f, 0.4f+progress*0.6f, 1f);
			}
		}
	}

	public void SetSelected (bool selected) {
		if (this.selected == selected) return;
		this.selected = selected;
		progress = 0;

	}

}
