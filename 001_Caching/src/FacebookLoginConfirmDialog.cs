/*
 * Asks the user to confirm logging in as the proposed player. Start builds the label from
 * localized strings and shows the proposed player on a card. Each button stores its action in the
 * inherited dismissAction before calling Dismiss.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class FacebookLoginConfirmDialog : Dialog
{
	public UICard card;
	public UILabel label;

	public string accountType;
	public string facebookName;

	public Player proposedPlayer;

	public System.Action positiveAction;
	public System.Action negativeAction;

	private void Start()
	{
		// The first placeholder receives accountType and the second receives facebookName.
		string text = string.Format(Localization.Get("account_type_login"), accountType, facebookName);
		text += '\n';
		text += Localization.Get("account_type_info");
		text += '\n';
		// Formats the localized "name_id" string with the proposed player's name and id.
		text += string.Format(Localization.Get("name_id"), proposedPlayer.name, proposedPlayer.displayId);
		text += '\n';
		text += '\n';
		text += string.Format(Localization.Get("account_type_continue"), proposedPlayer.name, proposedPlayer.displayId);
		// If a player is already signed in, a warning is added with that player's name and id.
		if (GlobalVariables.player != null)
		{
			text += '\n';
			text += Localization.Get("account_type_warning");
			text += '\n';
			text += string.Format(Localization.Get("name_id"), GlobalVariables.player.name, GlobalVariables.player.displayId);
		}
		card.player = proposedPlayer;
		card.needUpdate = true;
		label.text = text;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnPositiveButtonPressed()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		// The action must be assigned before Dismiss so the dialog has it when it closes.
		dismissAction = positiveAction;
		Dismiss();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnNegativeButtonPressed()
	{
		SoundEffectPlayer.instance.PlayNegativeButtonSfx();
		dismissAction = negativeAction;
		Dismiss();
	}
}
