/*
 * Shows an unlock message with an optional gotcha button, an optional arena button and a dismiss
 * button that is always shown, then lays the visible buttons out evenly in a row. Each press
 * handler stores its callback as the dialog's dismissAction and then calls Dismiss. The first
 * press sets the action and plays its sound; later presses leave both unchanged and only call
 * Dismiss again.
 */
using System.Collections.Generic;
using UnityEngine;

public class SongUnlockDialog : Dialog
{
	public SongMetaData meta;

	public UIButton gotchaButton;

	public UIButton arenaButton;

	public UIButton dismissButton;

	public UILabel label;

	public System.Action gotchaAction;

	public System.Action arenaAction;

	public System.Action negativeAction;

	private void Start()
	{
		int coin = GlobalVariables.player.coin;
		label.text = meta.unlockMessage.ToString();
		// Gathers the visible buttons in left-to-right order; dismiss is always added last, so the
		// count is 1 to 3.
		List<UIButton> list = new List<UIButton>();
		if (meta.unlockShowGotcha)
		{
			gotchaButton.gameObject.SetActive(true);
			list.Add(gotchaButton);
		}
		else
		{
			gotchaButton.gameObject.SetActive(false);
		}
		if (!meta.unlockShowArena)
		{
			arenaButton.gameObject.SetActive(false);
		}
		else
		{
			arenaButton.gameObject.SetActive(true);
			list.Add(arenaButton);
		}
		list.Add(dismissButton);
		// Three buttons sit 250 apart and two sit 350 apart, all centred on x = 0.
		if (list.Count == 3)
		{
			list[0].transform.localPosition = new Vector3(-250f, 0f, 0f);
			list[1].transform.localPosition = new Vector3(0f, 0f, 0f);
			list[2].transform.localPosition = new Vector3(250f, 0f, 0f);
		}
		else if (list.Count == 2)
		{
			list[0].transform.localPosition = new Vector3(-175f, 0f, 0f);
			list[1].transform.localPosition = new Vector3(175f, 0f, 0f);
		}
		else if (list.Count == 1)
		{
			list[0].transform.localPosition = new Vector3(0f, 0f, 0f);
		}
	}

	public void OnGotchaButtonPressed()
	{
		if (dismissAction == null)
		{
			SoundEffectPlayer.instance.PlayPositiveButtonSfx();
			dismissAction = gotchaAction;
		}
		Dismiss();
	}

	public void OnArenaButtonPressed()
	{
		if (dismissAction == null)
		{
			SoundEffectPlayer.instance.PlayPositiveButtonSfx();
			dismissAction = arenaAction;
		}
		Dismiss();
	}

	public void OnDismissButtonPressed()
	{
		if (dismissAction == null)
		{
			SoundEffectPlayer.instance.PlayNegativeButtonSfx();
			dismissAction = negativeAction;
		}
		Dismiss();
	}
}
