/*
 * Shows a message with two buttons and an optional sad mascot sprite. The first button pressed
 * picks positiveAction or negativeAction as dismissAction, and every press calls Dismiss.
 */
using UnityEngine;
using System;

public class ConfirmDialog : Dialog
{
	public UILabel		label;
	public string		content;
	public Action		positiveAction;
	public Action		negativeAction;

	public UI2DSprite 	mascot;
	public Sprite		sadSprite;
	public bool 		isSad = false;


	void Start()
	{
		label.text = content;

		if(isSad)
		{
			mascot.sprite2D = sadSprite;
		}
	}

	public virtual void OnPositiveButtonPressed()
	{
		// A null dismissAction means nothing has been chosen yet, so a second press keeps the
		// first choice.
		if(dismissAction == null)
		{
			SoundEffectPlayer.instance.PlayPositiveButtonSfx();

			dismissAction = positiveAction;
		}

		Dismiss();
	}

	public void OnNegativeButtonPressed()
	{
		if(dismissAction == null)
		{
			SoundEffectPlayer.instance.PlayNegativeButtonSfx();

			dismissAction = negativeAction;
		}

		Dismiss();
	}
}
