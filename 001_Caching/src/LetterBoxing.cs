/*
 * Letterboxes the camera to a 640:400 aspect once at start: wider screens get side bars, taller
 * screens get top and bottom bars.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class	LetterBoxing:MonoBehaviour
{
	void	Start() {
		float	screenRatio = Screen.width * 1f / Screen.height;
		float	targetRatio = 640f / 400f;

		if (screenRatio > targetRatio) {
			float	cropWidth = 1.6f * Screen.height;
			float	targetWidth;

			// For 1920x1080, cropWidth is 1728, so each bar is 0.05 and the view spans 0.9.
			targetWidth = (Screen.width - cropWidth) / 2f / Screen.width;
			if (targetWidth < 0.01f) {
				targetWidth = 0f;
			}
			GetComponent<Camera>().rect = new Rect(targetWidth, 0, 1f - targetWidth * 2f, 1f);
		} else if (screenRatio < targetRatio) {
			float	cropHeight = 0.625f * Screen.width;
			float	targetHeight;

			targetHeight = (Screen.height - cropHeight) / 2f / Screen.height;
			if (targetHeight < 0.01f) {
				targetHeight = 0f;
			}
			GetComponent<Camera>().rect = new Rect(0f, targetHeight, 1f, 1f - targetHeight * 2f);
		}
	}
}
