/*
 * Copies the result background sprite into the renderer once, at Start.
 */
using UnityEngine;

public class ResultSceneBackgroundPanel : MonoBehaviour {

	public UI2DSprite backgroundRenderer;

	void Start () {
		backgroundRenderer.sprite2D = SceneParameters.Result.backgroundSprite;
	}
}
