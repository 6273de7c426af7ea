/*
 * Loads the first five news art sprites one at a time through a shared LocalSpriteReader and
 * stores them in a static dictionary keyed by position 0 to 4, not by any art id. LoadAll resets
 * the position and hooks the reader callback. Each finished sprite starts the next read, and the
 * caller's listener fires once after all five are stored.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewsImageCache : MonoBehaviour
{
	static Dictionary<int, Sprite> cache = new Dictionary<int, Sprite>();
	static bool loading = false;
	static int loadingIndex = 0;
	static LocalSpriteReader reader;
	static System.Action listener;

	/// <summary>
	/// Returns null for any position not yet loaded, so it can be called before loading ends.
	/// </summary>
	public static Sprite Get(int id)
	{
		if (cache.ContainsKey(id))
			return cache[id];
		else
			return null;
	}

	public static void LoadAll(LocalSpriteReader reader, System.Action listener)
	{
		loadingIndex = 0;
		loading = true;
		NewsImageCache.listener = listener;
		NewsImageCache.reader = reader;
		reader.listener = OnOneSpriteLoaded;
		reader.shouldClearListener = false;
		LoadNextToCache();
	}

	private static void LoadNextToCache()
	{
		if (loadingIndex < 5)
		{
			reader.StartReading(GlobalVariables.news.arts[loadingIndex].filename);
			return;
		}

		loading = false;
		if (listener != null)
		{
			listener.Invoke();
			listener = null;
		}
	}

	private static void OnOneSpriteLoaded(object sprite)
	{
		cache[loadingIndex] = (Sprite)sprite;
		loadingIndex++;
		LoadNextToCache();
	}
}
