/*
 * Runs the transfer-code login box: each frame it syncs the Animator "Show" flag with the show
 * field and shows each field's hint only while that field is null or empty. On submit it checks
 * that both fields have text, opening an OK dialog for the first empty one, and otherwise passes
 * the display ID and code to the panel's LoginWithTransferCode.
 */
using UnityEngine;

public class TitleSceneLoginPanelTransferCodeInputBox : MonoBehaviour
{
	public TitleSceneLoginPanel	panel;
	public UIInput				displayIdInput;
	public UILabel				displayIdHint;
	public UIInput				transferCodeInput;
	public UILabel				transferCodeHint;
	public bool					show				= false;

	//--------------------------------------------------------------------------
	// Update per frame.
	//--------------------------------------------------------------------------
	void Update ()
	{
		GetComponent<Animator>().SetBool ("Show", show);

		if (displayIdInput.value == null)
		{
			displayIdHint.enabled = true;
		}
		else if (displayIdInput.value.Length <= 0)
		{
			displayIdHint.enabled = true;
		}
		else
		{
			displayIdHint.enabled = false;
		}

		if (transferCodeInput.value == null)
		{
			transferCodeHint.enabled = true;
		}
		else if (transferCodeInput.value.Length <= 0)
		{
			transferCodeHint.enabled = true;
		}
		else
		{
			transferCodeHint.enabled = false;
		}
	}

	//--------------------------------------------------------------------------
	// Events.
	//--------------------------------------------------------------------------
	public void OnSubmitButtonPressed ()
	{
		string					id;
		string					code;

		// The sound plays before validation, so a rejected submit still gives button feedback.
		SoundEffectPlayer.instance.PlayPositiveButtonSfx ();

		id = displayIdInput.value;
		code = transferCodeInput.value;

		if (id.Length == 0)
		{// ID 空的。
			DialogCreator.instance.CreateOkDialog (Localization.Get ("Login_Hint_IdEmpty"));
			return;
		}

		if (code.Length == 0)
		{// Code 空的。
			DialogCreator.instance.CreateOkDialog (Localization.Get ("Login_Hint_TransferCodeEmpty"));
			return;
		}

		panel.LoginWithTransferCode (id, code);
	}
}
