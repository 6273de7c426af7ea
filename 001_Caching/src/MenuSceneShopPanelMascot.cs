/*
 * Shows one of three localized lines, mascot_1 to mascot_3, and clears its Animator's panel_opened
 * flag on dismiss.
 */
using UnityEngine;

public class MenuSceneShopPanelMascot : MonoBehaviour
{
	public UILabel label;

	public void Start()
	{
		label.text = Localization.Get("mascot_" + Random.Range(1, 4));
	}

	public void Dismiss()
	{
		GetComponent<Animator>().SetBool("panel_opened", false);
	}
}
