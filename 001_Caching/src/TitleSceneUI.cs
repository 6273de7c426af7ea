using UnityEngine;

/// <summary>
/// The title scene's UI. Leaving the scene goes through AbstractUI (exit mask, then LoadLevel);
/// the Dolby logo panel reports here while it fades out.
/// </summary>
public class TitleSceneUI : AbstractUI
{
	public static TitleSceneUI instance;

	public TitleSceneLoginPanel loginPanel;
	public TitleSceneAmbientPlayer ambientPlayer;
	public TitleSceneTapToPlayPanel tapToPlayPanel;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The logo starts fading: the title's ambient sound fades in under it.
	/// </summary>
	public void OnDolbuPanelStartDimissing()
	{
		if (ambientPlayer != null)
		{
			ambientPlayer.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// The logo panel is gone: the tap-to-play panel is shown.
	/// </summary>
	public void OnDolbyPanelDismissed()
	{
		if (tapToPlayPanel != null)
		{
			tapToPlayPanel.GetComponent<Animator>().SetBool("Show", true);
		}
	}
}
