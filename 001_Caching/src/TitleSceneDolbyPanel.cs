/*
 * Times a splash panel by elapsed seconds. Logo and background stay opaque for 2 s, then the logo
 * fades out over the third second and the background over the fourth. After that the panel
 * destroys itself and notifies TitleSceneUI.
 */
using UnityEngine;

public class TitleSceneDolbyPanel : MonoBehaviour 
{
	public static bool shown;

	public UI2DSprite logo;
	public UI2DSprite background;

	Color logoColor;
	Color backgroundColor;
	public float timeElapsed;
	public bool onDolbuPanelStartDimissingCalled;

	void Start()
	{
		// shown is static, so it stays true across scene reloads.
		if(!shown)
		{
			shown = true;
		}

		backgroundColor = background.color;

		logoColor = logo.color;
	}

	void Update()
	{
		timeElapsed += Time.deltaTime;

		if(timeElapsed < 2)
		{
			logoColor.a = 1;
			backgroundColor.a = 1;
		}
		else if(timeElapsed < 3)
		{
			// The flag makes the dismissing notification fire only once, on the first frame after
			// 2 s.
			if(!onDolbuPanelStartDimissingCalled)
			{
				TitleSceneUI.instance.OnDolbuPanelStartDimissing();
				onDolbuPanelStartDimissingCalled = true;
			}

			// For example, at 2.5 s the logo alpha is 0.5.
			logoColor.a = 1 - ((timeElapsed - 2f) / 1f);
			backgroundColor.a = 1;
		}
		else if(timeElapsed < 4)
		{
			logoColor.a = 0;
			backgroundColor.a = 1 - ((timeElapsed - 3f) / 1f);
		}
		else
		{
			// Destroy takes effect at the end of the frame, so the callback below still runs. The
			// return skips the color writes.
			Destroy(gameObject);
			
			TitleSceneUI.instance.OnDolbyPanelDismissed();

			return;
		}

		logo.color = logoColor;
		background.color = backgroundColor;
	}
}
