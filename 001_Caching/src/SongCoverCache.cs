using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Cover sprites by song id, kept for the most recently used songs only; the same scheme as
/// ItemIconCache. A cover is read from its file under the persistent data folder when first asked
/// for, so Request sets the renderer at once. A cover that cannot be read is cached as null.
/// </summary>
public static class SongCoverCache
{
	public const int maxCacheSize = 30;

	// Oldest first: index 0 is the next cover to evict.
	private static List<int> cachedSongIds = new List<int>();
	private static Dictionary<int, Sprite> cache = new Dictionary<int, Sprite>();

	/// <summary>
	/// Covers load on demand through Request, so this only reports that loading is done.
	/// </summary>
	public static void LoadAll(LocalSpriteReader reader, Action onDone)
	{
		if (onDone != null)
		{
			onDone();
		}
	}

	public static bool IsCached(int songId)
	{
		return cachedSongIds.Contains(songId);
	}

	/// <summary>
	/// Moves the song to the most recently used end.
	/// </summary>
	public static void ReportUsage(int songId)
	{
		if (cachedSongIds.Remove(songId))
		{
			cachedSongIds.Add(songId);
		}
	}

	public static void Request(int songId, UI2DSprite renderer)
	{
		renderer.sprite2D = Get(songId);
	}

	public static void Request(int songId, SpriteRenderer renderer)
	{
		renderer.sprite = Get(songId);
	}

	/// <summary>
	/// Unloads the least recently used covers until at most remain are left.
	/// </summary>
	public static void Flush(int remain)
	{
		while (cachedSongIds.Count > remain)
		{
			Unload(cachedSongIds[0]);
		}
		Resources.UnloadUnusedAssets();
	}

	private static Sprite Get(int songId)
	{
		if (IsCached(songId))
		{
			ReportUsage(songId);
			return cache[songId];
		}

		SongMetaData meta = GlobalVariables.GetSongMetaData(songId);
		Sprite sprite = Read(meta == null ? null : meta.CoverImageFilename);
		cachedSongIds.Add(songId);
		cache[songId] = sprite;
		if (cachedSongIds.Count > maxCacheSize)
		{
			Unload(cachedSongIds[0]);
		}
		return sprite;
	}

	private static void Unload(int songId)
	{
		Sprite sprite = cache[songId];
		cache.Remove(songId);
		cachedSongIds.Remove(songId);
		if (sprite != null)
		{
			UnityEngine.Object.DestroyImmediate(sprite);
		}
	}

	private static Sprite Read(string filename)
	{
		if (filename == null)
		{
			return null;
		}
		string path = Path.Combine(Application.persistentDataPath, filename);
		if (!File.Exists(path))
		{
			return null;
		}
		Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
		if (!texture.LoadImage(File.ReadAllBytes(path)))
		{
			UnityEngine.Object.DestroyImmediate(texture);
			return null;
		}
		texture.wrapMode = TextureWrapMode.Clamp;
		return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
	}
}
