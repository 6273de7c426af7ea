/*
 * Tints an overlay sprite black when brightness is below 1 and white above 1, with alpha |1 -
 * brightness|, and hides it at exactly 1.
 */
using UnityEngine;


public class GameSceneBackgroundFilter : MonoBehaviour {
	public float brightness;
	
	public bool needUpdate;
	
	
	SpriteRenderer spriteRenderer;
	
	
	void OnEnable() {
		spriteRenderer = GetComponent<SpriteRenderer>();
		brightness = PlayerPrefs.GetFloat("SettingsMenu_backgroundBrightness", 1);
		needUpdate = true;
	}
	
	void Update() {
		if (needUpdate == false) return;
		needUpdate = false;
		spriteRenderer.enabled = brightness != 1;
		spriteRenderer.color = new Color(brightness > 1 ? 1 : 0, brightness > 1 ? 1 : 0, brightness > 1 ? 1 : 0, Mathf.Abs(1 - brightness));
	}
}
