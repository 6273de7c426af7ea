/*
 * Shows a background sprite panned vertically by a focus value and steps through text pages, with
 * Animator flags driving each page switch. SetContents resets the index to -1 and calls
 * OnSwitchReady, which advances the index, shows that page and sets a flag. OnNextButtonPressed
 * clears that flag and sets a second flag according to whether another page remains. After the
 * dismiss animation, a delayed call destroys the object and runs dismissAction.
 */
using System;
using UnityEngine;

public class StoryDialog : MonoBehaviour
{
	public Sprite background;

	public float focus;

	public string[] contents;

	public UILabel contentsLabel;

	public UI2DSprite backgroundRenderer;

	public Action dismissAction;

	private int currentIndex;

	private void OnEnable()
	{
	}

	public void SetContents(Sprite background, float focus, string[] contents)
	{
		if ((UnityEngine.Object)background != (UnityEngine.Object)null)
		{
			backgroundRenderer.sprite2D = background;
		}
		this.focus = focus;
		float aspect = Screen.width * 1f / Screen.height;
		float backgroundWidth = 2048f;
		float backgroundHeight = 1536f;
		// Half the vertical overflow. For 16:9, 1536 - 2048/1.778 = 384, so halfOverflow = 192; it
		// goes negative when the screen is taller than 4:3.
		float halfOverflow = (backgroundHeight - backgroundWidth / aspect) / 2f;
		// Focus is scaled by half the background height, 768, and clamped to the overflow; at
		// 16:9, focus 0.5 gives 384, which is clamped to 192.
		float offsetY = Mathf.Clamp(backgroundHeight / 2f * focus, 0f - halfOverflow, halfOverflow);
		UnityEngine.Debug.Log(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(284268) + halfOverflow);
		UnityEngine.Debug.Log(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(284302) + offsetY);
		backgroundRenderer.transform.localPosition = new Vector3(0f, 0f - offsetY, 10f);
		this.contents = contents;
		currentIndex = -1;
		OnSwitchReady();
	}

	public void OnNextButtonPressed()
	{
		SoundEffectPlayer.instance.PlayNegativeButtonSfx();
		if (currentIndex + 1 < contents.Length)
		{
			GetComponent<Animator>().SetBool(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(284330), true);
		}
		else
		{
			GetComponent<Animator>().SetBool(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(284330), false);
		}
		GetComponent<Animator>().SetBool(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(161356), false);
	}

	public void OnSwitchReady()
	{
		currentIndex++;
		// Once past the last page, the label keeps the previous page's text.
		if (currentIndex < contents.Length)
		{
			contentsLabel.text = contents[currentIndex];
		}
		GetComponent<Animator>().SetBool(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(161356), true);
	}

	public void OnDismissAnimationCompleted()
	{
		// Calls a method by a looked-up name after 0.1 seconds.
		Invoke(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(238114), 0.1f);
	}

	public void OnDismissAnimationCompletedDelayed()
	{
		// Destroy takes effect at the end of the frame, so the callback below still runs.
		UnityEngine.Object.Destroy(base.gameObject);
		if (dismissAction != null)
		{
			dismissAction();
		}
	}
}
