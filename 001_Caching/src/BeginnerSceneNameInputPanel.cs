/*
 * Shows a panel that slides up with the name field prefilled and lets the player toggle agreement
 * to the license terms. Next hides the panel only when agreement is on, and the listener runs
 * after the slide-out finishes.
 */
using UnityEngine;

public class BeginnerSceneNameInputPanel : MonoBehaviour
{
	
	public UIInput nameInput;

	
	public bool agreeEULA;

	
	public GameObject lightObject;

	
	public Transform myTransform;

	
	private Vector3 myPos;

	
	public bool show;

	
	public float progress;

	
	public float speed;

	
	public System.Action listener;

	
	
	public void Show(string defaultName, System.Action listener)
	{
		nameInput.value = defaultName;
		this.listener = listener;
		show = true;
	}

	
	
	private void OnEnable()
	{
		// Each time the panel is enabled, agreement resets to off and the indicator light follows
		// it.
		agreeEULA = false;
		lightObject.SetActive(agreeEULA);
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
			progress += speed * Mathf.Min(Time.deltaTime, 0.03f);
			// Reaching fully shown runs nothing; the listener is kept for the end of the hide.
			if (progress >= 1f)
			{
				progress = 1f;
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
				if (listener != null)
				{
					listener();
					listener = null;
				}
			}
		}
		// Height is eased by the square root of progress, so progress 0.25 puts the panel halfway,
		// at y = -706.5.
		y = Mathf.Lerp(-1368f, -45f, Mathf.Sqrt(progress));
		myPos.y = y;
		myTransform.localPosition = myPos;
	}

	
	
	public void OnEULACheckboxPressed()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		agreeEULA = !agreeEULA;
		if (agreeEULA)
		{
			SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		}
		else
		{
			SoundEffectPlayer.instance.PlayNegativeButtonSfx();
		}
		lightObject.SetActive(agreeEULA);
	}

	
	
	public void OnReadEULAButtonPressed()
	{
		Application.OpenURL("https://game.example/eula");
	}

	
	
	public void OnNextButtonPressed()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		// Without agreement the panel stays up and an OK dialog with a localized message opens
		// instead.
		if (agreeEULA)
		{
			show = false;
			return;
		}
		DialogCreator.instance.CreateOkDialog(Localization.Get("EULA_NOT_AGREED"));
	}
}
