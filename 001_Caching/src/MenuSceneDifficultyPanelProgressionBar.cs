/*
 * Draws a progress bar for unlock points toward two goals, extreme and random mode. It fills only
 * the part between the previous goal and the next one, and shows the marker for the next goal. It
 * redraws on Start and again for one frame each time another object sets needUpdate.
 */
using UnityEngine;

public class MenuSceneDifficultyPanelProgressionBar : MonoBehaviour {
	public int requiredUnlockPointForExtreme;

	public int requiredUnlockPointForRandomMode;

	public int currentUnlockPoint;

	public int maxUnlockPoint;

	public UI2DSprite fillingRenderer;

	private int minMarkerX = 0;

	private int maxMarkerX;

	public Transform extremeMarkerTransform;

	public Transform randomModeMarkerTransform;

	public bool needUpdate;

	private void Start()
	{
		DisplayValues();
	}

	private void Update()
	{
		if (needUpdate)
		{
			// The flag is cleared after drawing, so each request causes one redraw.
			DisplayValues();
			needUpdate = false;
		}
	}

	private void DisplayValues()
	{
		int nearThreshold = Mathf.Min(requiredUnlockPointForExtreme, requiredUnlockPointForRandomMode);
		int farThreshold = Mathf.Max(requiredUnlockPointForExtreme, requiredUnlockPointForRandomMode);
		bool extremeIsFirst = requiredUnlockPointForExtreme < requiredUnlockPointForRandomMode;
		int segmentStart;
		int segmentEnd;
		bool showExtremeMarker;
		// Example: extreme needs 100, random mode needs 300, current is 150. Since 150 is at least
		// 100, the segment is 100 to 300 and the random-mode marker is shown. The fill is (150 -
		// 100) / 200 = 0.25.
		if (currentUnlockPoint < nearThreshold)
		{
			segmentStart = 0;
			segmentEnd = nearThreshold;
			showExtremeMarker = extremeIsFirst;
		}
		else
		{
			segmentStart = nearThreshold;
			segmentEnd = farThreshold;
			showExtremeMarker = !extremeIsFirst;
		}
		// Only one marker is active at a time: the one for the next goal.
		if (showExtremeMarker)
		{
			extremeMarkerTransform.gameObject.SetActive(value: true);
			Vector3 extremeMarkerPosition = extremeMarkerTransform.localPosition;
			extremeMarkerPosition.x = maxMarkerX;
			extremeMarkerTransform.localPosition = extremeMarkerPosition;
		}
		else
		{
			extremeMarkerTransform.gameObject.SetActive(value: false);
		}
		if (!showExtremeMarker)
		{
			randomModeMarkerTransform.gameObject.SetActive(value: true);
			Vector3 randomModeMarkerPosition = randomModeMarkerTransform.localPosition;
			randomModeMarkerPosition.x = maxMarkerX;
			randomModeMarkerTransform.localPosition = randomModeMarkerPosition;
		}
		else
		{
			randomModeMarkerTransform.gameObject.SetActive(value: false);
		}
		fillingRenderer.fillAmount = (float)(currentUnlockPoint - segmentStart) / (float)(segmentEnd - segmentStart);
	}
}
