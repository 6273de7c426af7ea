/*
 * Forwards the developer login ID and password typed into two input fields to the login panel when
 * the submit button is pressed.
 */
using UnityEngine;

public class TitleSceneLoginPanelDeveloperInputBox : MonoBehaviour
{
	public TitleSceneLoginPanel			loginPanel;
	public UIInput						loginIdInput;
	public UIInput						passwordInput;

	//--------------------------------------------------------------------------
	// Events.
	//--------------------------------------------------------------------------
	public void OnSubmitButtonPressed ()
	{
		loginPanel.RequestLoginAsDeveloper (loginIdInput.value, passwordInput.value);
	}
}
