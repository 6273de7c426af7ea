/*
 * Slides two bars vertically in mirror image: the top bar moves to +y and the bottom bar to -y.
 * Show drives progress toward 1 and Hide drives it toward 0. Each Update steps progress, places
 * both bars, and runs the stored callback once when an end is reached.
 */
using UnityEngine;

public class BeginnerSceneFrame : MonoBehaviour
{
	
	private int hiddenX;

	
	private int shownX;

	
	public Transform topTransform;

	
	public Transform botTransform;

	
	private Vector3 topPos;

	
	private Vector3 botPos;

	
	public bool show;

	
	public float progress;

	
	public float speed;

	
	
	private System.Action completeListener;

	
	
	private void Start()
	{
		topPos = topTransform.localPosition;
		botPos = botTransform.localPosition;
	}

	
	
	/// <summary>
	/// The cast truncates, so a height of 1081 gives shownX 540.
	/// </summary>
	public void AdaptAscpectRatio(float virtualScreenHeight)
	{
		shownX = (int)(virtualScreenHeight / 2f);
	}

	
	
	public void Show(System.Action completeListener)
	{
		show = true;
		this.completeListener = completeListener;
	}

	
	
	public void Hide(System.Action completeListener)
	{
		show = false;
		this.completeListener = completeListener;
	}

	
	
	private void Update()
	{
		float y;
		if (show)
		{
			if (!(progress < 1f))
			{
				return;
			}
			// Capping frame time at 0.03 s stops one slow frame from jumping the animation, so a
			// full run takes at least 1/speed seconds.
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
				}
				completeListener = null;
			}
		}
		// The square root eases the motion out, so progress 0.25 already moves the bars halfway.
		y = Mathf.Lerp(hiddenX, shownX, Mathf.Sqrt(progress));
		topPos.y = y;
		topTransform.localPosition = topPos;
		botPos.y = 0f - y;
		botTransform.localPosition = botPos;
	}
}
