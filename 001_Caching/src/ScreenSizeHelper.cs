/*
 * Checks the screen's width-to-height ratio against a supported band from 4:3 to 16:9. It reads
 * the screen size fresh on every call, so nothing is stored between calls. Separate checks report
 * whether the ratio is inside, below or above the band, and another clamps the ratio into it. The
 * camera method trims the given cameras' viewports so their visible area stays within the band.
 */
using UnityEngine;

public class ScreenSizeHelper
{
	public const float maxRatio = 16f / 9;			//1.7777778f
	public const float minRatio = 4f / 3;			//1.3333334f

	public static bool IsScreenWithinSupport()
	{
		float screenRatio = Screen.width * 1f / Screen.height;
		if(screenRatio >= minRatio && screenRatio <= maxRatio)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public static bool IsScreenTooNarrow()
	{
		float screenRatio = Screen.width * 1f / Screen.height;
		if(screenRatio < minRatio)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public static bool IsScreenTooWide()
	{
		float screenRatio = Screen.width * 1f / Screen.height;
		if(screenRatio > maxRatio)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public static void AdjustCameraRectForExtremeScreenRatios(params Camera[] cameras)
	{
		//Adjust camera rect for extremely high screen ratio.
		float screenRatio = Screen.width * 1f / Screen.height;
		if(screenRatio > maxRatio)
		{
			float normalScreenWidth = (Screen.height * maxRatio);
			// The offset is a viewport fraction per side: at 2400x1080 the normal width is 1920,
			// so the offset is 480/2/2400 = 0.1 and the rect spans 0.1 to 0.9.
			float offset = (Screen.width - normalScreenWidth) / 2 / Screen.width;

			if(offset < 0.01f)
			{
				offset = 0;
			}

			for(int i=0; i<cameras.Length; ++i)
			{
				cameras[i].rect = new Rect(offset, 0, 1-offset*2, 1);
			}
		}
		else if(screenRatio < minRatio)
		{
			float normalScreenWidth = Screen.width / minRatio;
			float vOffset = (Screen.height - normalScreenWidth) / 2 / Screen.height;

			if(vOffset < 0.01f)
			{
				vOffset = 0;
			}

			for(int i=0; i<cameras.Length; ++i)
			{
				cameras[i].rect = new Rect(0, vOffset, 1, 1-(vOffset*2));
			}
		}
		else
		{
			for(int i=0; i<cameras.Length; ++i)
			{
				cameras[i].rect = new Rect(0, 0, 1, 1);
			}
		}
	}

	public static float GetBoundedScreenRatio()
	{
		float screenRatio = Screen.width * 1f / Screen.height;
		return Mathf.Clamp(screenRatio, minRatio, maxRatio);
	}
}
