/*
 * Shows the icon and localized label for the current play's game mode, casual or arena, and gives
 * any other mode an empty label.
 */
using UnityEngine;

public class ResultSceneGameModePanel : MonoBehaviour {

	public UI2DSprite casualIconRenderer;
	public UI2DSprite arenaIconRenderer;
	public UILabel label;

	void OnEnable () {
		// gameMode must not be null here.
		if (GlobalVariables.play.gameMode.Equals("casual")) {
			casualIconRenderer.gameObject.SetActive(true);
			label.text = Localization.Get("COMMON_CASUAL");

		} else if (GlobalVariables.play.gameMode.Equals("arena")) {
			arenaIconRenderer.gameObject.SetActive(true);
			label.text = Localization.Get("COMMON_ARENA");

		} else {
			label.text = string.Empty;
		}
	}
}
