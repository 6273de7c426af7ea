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
			DisplayValues();
			needUpdate = false;
		}
	}

	private void DisplayValues()
	{
		// The bar covers one segment at a time: from zero to the nearer threshold, then from the
		// nearer threshold to the farther one. With thresholds 300 and 500 and 400 points, it
		// fills (400-300)/(500-300) = 0.5.
		int num = Mathf.Min(requiredUnlockPointForExtreme, requiredUnlockPointForRandomMode);
		int num2 = Mathf.Max(requiredUnlockPointForExtreme, requiredUnlockPointForRandomMode);
		// When both thresholds are equal this is false, so the random mode marker is shown on the
		// first segment.
		bool extremeIsFirst = requiredUnlockPointForExtreme < requiredUnlockPointForRandomMode;
		int num3 = currentUnlockPoint;
		int num4;
		int num5;
		bool showExtremeMarker;
		if (num3 < num)
		{
			num4 = 0;
			num5 = num;
			showExtremeMarker = extremeIsFirst;
		}
		else
		{
			num4 = num;
			num5 = num2;
			showExtremeMarker = !extremeIsFirst;
		}
		// Exactly one marker is shown, placed at the bar's right end for the threshold that
		// segment leads up to.
		if (showExtremeMarker)
		{
			extremeMarkerTransform.gameObject.SetActive(value: true);
			Vector3 position = extremeMarkerTransform.localPosition;
			position.x = maxMarkerX;
			extremeMarkerTransform.localPosition = position;
		}
		else
		{
			extremeMarkerTransform.gameObject.SetActive(value: false);
		}
		if (!showExtremeMarker)
		{
			randomModeMarkerTransform.gameObject.SetActive(value: true);
			Vector3 position2 = randomModeMarkerTransform.localPosition;
			position2.x = maxMarkerX;
			randomModeMarkerTransform.localPosition = position2;
		}
		else
		{
			randomModeMarkerTransform.gameObject.SetActive(value: false);
		}
		// Equal thresholds make the divisor zero on the second segment. Points past the farther
		// threshold give a fill above 1.
		fillingRenderer.fillAmount = (float)(num3 - num4) * 1f / (float)(num5 - num4);
	}
}
