using UnityEngine;

/// <summary>
/// Holds the loaded Theme and pushes its resources into components by name (see ThemeReceiver).
/// A theme is a prefab under Resources/Themes/ named after the theme, carrying a Theme component.
/// </summary>
public static class ThemeHelper
{
	public const string themeDefault = "Gold";

	// The theme TitleScene loads on the next start.
	private const string currentThemePreferenceKey = "currentTheme";

	private static Theme theme;

	public static void LoadTheme(string themeName)
	{
		GameObject themeObject = Resources.Load<GameObject>("Themes/" + themeName);
		if (themeObject == null)
		{
			SkyLogger.Log("Theme not found: " + themeName);
			return;
		}
		theme = themeObject.GetComponent<Theme>();
		PlayerPrefs.SetString(currentThemePreferenceKey, themeName);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Sets the loaded theme's resource of that name on the component: a sprite on a UI2DSprite or
	/// SpriteRenderer, a clip on an AudioSource. Nothing happens when no theme holds the name.
	/// </summary>
	public static void ApplyResource(Component component, string resourceName)
	{
		if (theme == null || component == null)
		{
			return;
		}
		int index = theme.resourceNames.IndexOf(resourceName);
		if (index < 0)
		{
			return;
		}
		Object resource = theme.resources[index];

		if (component is UI2DSprite && resource is Sprite)
		{
			((UI2DSprite)component).sprite2D = (Sprite)resource;
		}
		else if (component is SpriteRenderer && resource is Sprite)
		{
			((SpriteRenderer)component).sprite = (Sprite)resource;
		}
		else if (component is AudioSource && resource is AudioClip)
		{
			((AudioSource)component).clip = (AudioClip)resource;
		}
	}
}
