/*
 * Drives one item button in the menu. When enabled or started with a model, it waits a random 0.1
 * to 0.3 seconds, then asks ItemIconCache to fill coverRenderer and fades the cover in once a
 * sprite is present. Setting needUpdate makes the next frame tint the cover and frame by whether
 * the item is unlocked. Pressing the button passes the model to cardEditPanel.
 */
using UnityEngine;

public class MenuSceneItemButton : MonoBehaviour {
    
    public Item model = null;

    public MenuSceneProfilePanel cardEditPanel = null;

    public UI2DSprite coverRenderer = null;
    public UI2DSprite frameRenderer = null;
    
    /// <summary>
    /// Set from outside this class; the next Update consumes it and clears it.
    /// </summary>
    public bool needUpdate = false;

    public bool waitingToLoadIcon = false;
    public float timeUntilLoadIcon = 0f;
    public float fadeInProgress = 0f;

    void OnEnable() {
        if(model != null){
            waitingToLoadIcon = true;
            coverRenderer.sprite2D = null;
            // The random delay spreads icon requests from many buttons across several frames.
            timeUntilLoadIcon = Random.Range(0.1f, 0.3f);
            fadeInProgress = 0f;
            coverRenderer.alpha = 0f;
        }
    }

	/// <summary>
	/// Same reset as OnEnable; on first activation both run, so the delay is rolled again.
	/// </summary>
	void Start () {
        if(model != null){
            waitingToLoadIcon = true;
            coverRenderer.sprite2D = null;
            timeUntilLoadIcon = Random.Range(0.1f, 0.3f);
            fadeInProgress = 0f;
            coverRenderer.alpha = 0f;
        }
	}
	
	void Update () {
        if(waitingToLoadIcon) {
            timeUntilLoadIcon -= Time.deltaTime;
            if(timeUntilLoadIcon <= 0) {
                timeUntilLoadIcon = 0;
                waitingToLoadIcon = false;
                ItemIconCache.Request(model.id, coverRenderer);
            }
        }
        // The cache fills sprite2D, possibly later; until it does, no fading happens.
        if(coverRenderer.sprite2D != null) {
            if(fadeInProgress < 1) {
                // Frame time is capped at 0.03 s, so each frame adds at most 0.09. At 60 fps that
                // is about 0.05 per frame, reaching 1 in roughly 20 frames, about a third of a
                // second.
                fadeInProgress += Mathf.Min(Time.deltaTime, 0.03f) * 3;
                if(fadeInProgress > 1) {
                    fadeInProgress = 1;
                }
                Color fadeColor = coverRenderer.color;
                fadeColor.a = fadeInProgress;
                coverRenderer.color = fadeColor;
            }
        }
        if(needUpdate) {
            if(GlobalVariables.IsItemUnlocked(model.id)) {
                // Only RGB is changed, so the alpha from the fade is kept. Unlocked items show at
                // full brightness with a blue frame; locked ones are dimmed to 0.4 with a
                // near-black frame.
                Color endColor = coverRenderer.color;
                endColor.r = endColor.g = endColor.b = 1;
                coverRenderer.color = endColor;
                frameRenderer.color = new Color(0.35686275f, 0.7529412f, 0.99215686f);
            } else {
                Color startColor = coverRenderer.color;
                startColor.r = startColor.g = startColor.b = 0.4f;
                coverRenderer.color = startColor;
                frameRenderer.color = new Color(0.1f, 0.1f, 0.1f);
            }
            needUpdate = false;
        }
	}

    public void OnButtonPressed() {
        cardEditPanel.OnItemSelected(model);
    }
}
