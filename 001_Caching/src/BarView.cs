/*
 * Maps a value in the range min to max onto a fill amount between fillingMin and fillingMax.
 */
using UnityEngine;

public class BarView : MonoBehaviour {
	public UI2DSprite baseRenderer;
	public UI2DSprite fillingRenderer;
	public float fillingMin, fillingMax;

	public void SetValue (int value, int max) {
		SetValue(0, value, max);
	}

	public void SetValue (int min, int value, int max) {
		// For example, min 0, value 5 and max 20 give r = 0.25, and a fill range of 0.1 to 0.9
		// then yields 0.3.
		float r = (value - min) * 1f / (max - min);
		fillingRenderer.fillAmount = (fillingMax - fillingMin) * r + fillingMin;
	}
}
