/*
 * Each frame, this sets the box's Animator "Show" flag from the show field and displays the hint
 * label only while the name input is null or empty.
 */
using UnityEngine;

public class TitleSceneLoginPanelNameInputBox : MonoBehaviour
{
	public UIInput			nameInput;
	public UILabel			hintLabel;
	public bool				show					= false;

	//--------------------------------------------------------------------------
	// Update per frame.
	//--------------------------------------------------------------------------
	void Update ()
	{
		GetComponent<Animator>().SetBool ("Show", show);

		if (nameInput.value == null)
		{
			hintLabel.enabled = true;
		}
		else if (nameInput.value.Length <= 0)
		{
			hintLabel.enabled = true;
		}
		else
		{
			hintLabel.enabled = false;
		}
	}
}
