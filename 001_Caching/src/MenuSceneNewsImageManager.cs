using UnityEngine;

/// <summary>
/// Picks the news images for the current language. NewsImageCache holds the news arts in
/// NewsConfig.ArtType order, one draw-song panel image per language from Eng to Kor; other
/// languages use the English image.
/// </summary>
public class MenuSceneNewsImageManager : MonoBehaviour
{
	public static MenuSceneNewsImageManager instance;

	public Sprite backgroundForDrawSongPanel;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		// The reader reads the news image files into NewsImageCache.
		LocalSpriteReader reader = GetComponent<LocalSpriteReader>();
		if (reader == null)
		{
			reader = gameObject.AddComponent<LocalSpriteReader>();
		}
		NewsImageCache.LoadAll(reader, OnLanguageChanged);
	}

	public void OnLanguageChanged()
	{
		int artIndex = (int)GlobalVariables.language;
		if (artIndex > (int)NewsConfig.ArtType.DrawSongPanel0Kor)
		{
			artIndex = (int)NewsConfig.ArtType.DrawSongPanel0Eng;
		}
		backgroundForDrawSongPanel = NewsImageCache.Get(artIndex);
	}
}
