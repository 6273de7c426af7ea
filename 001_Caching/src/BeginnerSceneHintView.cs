/*
 * Slides a text hint horizontally between x = -1626 and x = -1024. Progress moves toward 1 after
 * Show and toward 0 after Hide, and the stored callback runs once when an end is reached.
 */
using UnityEngine;

public class BeginnerSceneHintView : MonoBehaviour
{
	
	public Transform myTransform;

	
	private Vector3 pos;

	
	public UILabel label;

	
	public bool show;

	
	public float progress;

	
	public float speed;

	
	
	private System.Action completeListener;

	
	
	private void Start()
	{
		pos = myTransform.localPosition;
	}

	
	
	public void Show(string text, System.Action completeListener)
	{
		show = true;
		label.text = text;
		this.completeListener = completeListener;
	}

	
	
	public void Hide()
	{
		Hide(null);
	}

	
	
	public void Hide(System.Action completeListener)
	{
		show = false;
		this.completeListener = completeListener;
	}

	
	
	private void Update()
	{
		float x;
		if (show)
		{
			if (!(progress < 1f))
			{
				return;
			}
			// Frame time is capped at 0.03 s per step, so a stall cannot jump the hint across in
			// one frame.
			progress += speed * Mathf.Min(Time.deltaTime, 0.03f);
			if (progress >= 1f)
			{
				progress = 1f;
				if (completeListener != null)
				{
					completeListener();
				}
				completeListener = null;
			}
		}
		else
		{
			if (!(progress > 0f))
			{
				return;
			}
			progress -= speed * Mathf.Min(Time.deltaTime, 0.03f);
			if (progress <= 0f)
			{
				progress = 0f;
				if (completeListener != null)
				{
					completeListener();
					completeListener = null;
				}
			}
		}
		// The square root eases the slide out, so progress 0.25 already puts the hint at x =
		// -1325.
		x = Mathf.Lerp(-1626f, -1024f, Mathf.Sqrt(progress));
		pos.x = x;
		myTransform.localPosition = pos;
	}
}
