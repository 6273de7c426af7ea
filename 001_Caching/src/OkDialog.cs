/*
 * Shows a one-button message dialog: the background expands, then the content appears, along with
 * a mascot in maintenance mode. Dismissing reverses that order and hands off to the base
 * completion handler.
 */
using UnityEngine;

public class OkDialog : Dialog
{
	public DialogContentAnimator contentAnimator;

	public DialogBackground background;

	public UILabel label;

	public UIButton dismissButton;

	public DialogMascot maintenanceMascot;

	public string content;

	public bool retryAsDismiss;

	public Sprite retryButtonSprite;

	public bool isMaintenance;

	private void Start()
	{
		background.Expand(delegate
		{
			contentAnimator.gameObject.SetActive(true);
			if (isMaintenance)
			{
				maintenanceMascot.Show();
			}
		});
		label.text = content;
		if (retryAsDismiss)
		{
			// Only the button sprite changes; pressing the button still just dismisses.
			dismissButton.GetComponent<UI2DSprite>().sprite2D = retryButtonSprite;
		}
	}

	public void OnDismissButtonPressed()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		Dismiss();
	}

	public override void Dismiss()
	{
		contentAnimator.Dismiss(delegate
		{
			background.Collapse(OnDismissAnimationCompleted);
		});
		// The mascot hides at once instead of waiting for the content animation.
		if (isMaintenance)
		{
			maintenanceMascot.Hide();
		}
	}
}
