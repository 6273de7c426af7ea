/*
 * Fades the mascot sprite's alpha between 0 and 1, rising after Show and falling after Hide. The
 * stored callback runs once the fade ends.
 */
using UnityEngine;

public class BeginnerSceneMascot : MonoBehaviour
{
	
	public UI2DSprite renderer;

	
	public bool show;

	
	public float progress;

	
	public float speed;

	
	
	private System.Action completeListener;

	
	
	private void Start()
	{
	}

	
	
	public void Show(System.Action completeListener)
	{
		show = true;
		this.completeListener = completeListener;
	}

	
	
	/// <summary>
	/// Hiding this way leaves no callback to run when the fade ends.
	/// </summary>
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
		float alpha;
		if (show)
		{
			if (!(progress < 1f))
			{
				return;
			}
			progress += speed * Mathf.Min(Time.deltaTime, 0.03f);
			if (progress >= 1f)
			{
				progress = 1f;
				if (completeListener != null)
				{
					completeListener();
					completeListener = null;
				}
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
		// The square root front-loads the fade, so progress 0.04 already gives an alpha of 0.2.
		alpha = Mathf.Lerp(0f, 1f, Mathf.Sqrt(progress));
		renderer.alpha = alpha;
	}
}
