/*
 * Holds two static sprite caches keyed by song id, filled in bulk by LoadAll. LoadAll queues every
 * song in GlobalVariables.SongMetaDatas that is not yet cached and reads one at a time through a
 * LocalSpriteReader. Each reader callback stores the sprite, advances the index and starts the
 * next read. When the queue runs out, the finish listener is called once and the queue is cleared.
 * The cover cache can also load a missing file synchronously on Request, records usage order, and
 * Flush evicts the least recently used covers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SongCoverCache : MonoBehaviour {
	static Dictionary<int, Sprite> cache;
	static bool loading;

	// Index of song in loading
	static int loadingIndex;
	// To get sprites
	static LocalSpriteReader reader;
	// To get notified when loading finished
	static Action listener;
	// Copy of SongMetaDatas
	static List<SongMetaData> metas;

	static SongCoverCache() {
		cache = new Dictionary<int, Sprite>();
		metas = new List<SongMetaData>();
		loading = false;
		loadingIndex = 0;
	}

	public static int GetSize() {
		return cache.Count;
	}

	public static Sprite Get(int id) {
		if (cache.ContainsKey(id)) {
			return cache[id];
		}
		return null;
	}

	public static void LoadAll(LocalSpriteReader reader, Action listener) {
		SongCoverCache.reader = reader;
		SongCoverCache.listener = listener;
		loading = true;
		foreach (SongMetaData meta in GlobalVariables.SongMetaDatas) {
			// Only ids missing from the cache are queued, so a repeated LoadAll reads just the
			// gaps.
			if (cache.ContainsKey(meta.id)) continue;
			
			metas.Add(meta);
		}
		loadingIndex = 0;
		// The callback is registered once for the whole chain of reads rather than for each read.
		reader.listener = OnOneSpriteLoaded;
		reader.shouldClearListener = false;
		LoadNextToCache();
	}

	private static void LoadNextToCache() {
		// With nothing queued, this branch runs at once inside LoadAll and the listener fires
		// before LoadAll returns. Nulling the listener makes it fire once per LoadAll.
		if (metas.Count <= loadingIndex) {
			loading = false;
			if (listener != null) {
				listener();
				listener = null;
			}
			metas.Clear();
			return;
		}
		SongMetaData meta = metas[loadingIndex];
		reader.StartReading(meta.CoverImageFilename);
	}

	private static void OnOneSpriteLoaded(object sprite) {
		// A null result leaves that id uncached, but the index still advances, so one failed read
		// does not stall the chain.
		if (sprite != null) {
			cache[metas[loadingIndex].id] = (Sprite)sprite;
		}
		loadingIndex++;
		LoadNextToCache();
	}

	// Song ids in the order they were last used; index 0 is the next to flush.
	static List<int> usage = new List<int>();

	public static bool IsCached(int id) {
		return cache.ContainsKey(id);
	}

	/// <summary>
	/// Moves the id to the end of the list, the most recent position; for example, [3, 5, 7] after
	/// ReportUsage(5) becomes [3, 7, 5].
	/// </summary>
	public static void ReportUsage(int id) {
		usage.Remove(id);
		usage.Add(id);
	}

	public static void Request(int id, UI2DSprite renderer) {
		renderer.sprite2D = Request(id);
	}

	public static void Request(int id, SpriteRenderer renderer) {
		renderer.sprite = Request(id);
	}

	/// <summary>
	/// A cover flushed or not loaded yet is read again from its file.
	/// </summary>
	static Sprite Request(int id) {
		// On a miss the file is read synchronously on the calling thread. With no metadata or no
		// file, nothing is cached and null is returned, but the id is still recorded in usage.
		if (!cache.ContainsKey(id)) {
			SongMetaData meta = GlobalVariables.GetSongMetaData(id);
			string path = meta == null ? null : System.IO.Path.Combine(Application.persistentDataPath, meta.CoverImageFilename);
			if (path != null && System.IO.File.Exists(path)) {
				// The 2x2 size is only a starting value; LoadImage resizes the texture to the
				// decoded image, and the sprite then spans the full image with a centred pivot.
				Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
				texture.LoadImage(System.IO.File.ReadAllBytes(path));
				cache[id] = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			}
		}
		ReportUsage(id);
		return Get(id);
	}

	/// <summary>
	/// Drops the least recently used covers until at most remain are left.
	/// </summary>
	public static void Flush(int remain) {
		// Ids cached by LoadAll but never requested are missing from usage. Putting them at the
		// front makes them the first to be flushed. Iterating over a copy of the keys keeps the
		// cache unchanged during enumeration.
		foreach (int id in new List<int>(cache.Keys)) {
			if (!usage.Contains(id)) usage.Insert(0, id);
		}
		// For example, with 5 cached covers and remain 3, the two oldest usage entries are
		// removed. An entry whose cover was never cached is dropped without lowering the count, so
		// the loop continues past it.
		while (cache.Count > remain) {
			cache.Remove(usage[0]);
			usage.RemoveAt(0);
		}
	}
}

/// <summary>
/// Uses the same one-at-a-time bulk loading but reads each song's small name image, and has no
/// Request, usage tracking or Flush.
/// </summary>
public class SongSmallNameImageCache : MonoBehaviour {
	static Dictionary<int, Sprite> cache;
	static bool loading;

	// Index of song in loading
	static int loadingIndex;
	// To get sprites
	static LocalSpriteReader reader;
	// To get notified when loading finished
	static Action listener;
	// Copy of SongMetaDatas
	static List<SongMetaData> metas;

	static SongSmallNameImageCache() {
		cache = new Dictionary<int, Sprite>();
		metas = new List<SongMetaData>();
		loading = false;
		loadingIndex = 0;
	}

	public static int GetSize() {
		return cache.Count;
	}

	public static Sprite Get(int id) {
		if (cache.ContainsKey(id)) {
			return cache[id];
		}
		return null;
	}

	public static void LoadAll(LocalSpriteReader reader, Action listener) {
		SongSmallNameImageCache.reader = reader;
		SongSmallNameImageCache.listener = listener;
		loading = true;
		foreach (SongMetaData meta in GlobalVariables.SongMetaDatas) {
			if (cache.ContainsKey(meta.id)) continue;
			
			metas.Add(meta);
		}
		loadingIndex = 0;
		reader.listener = OnOneSpriteLoaded;
		reader.shouldClearListener = false;
		LoadNextToCache();
	}

	private static void LoadNextToCache() {
		if (metas.Count <= loadingIndex) {
			loading = false;
			if (listener != null) {
				listener();
				listener = null;
			}
			metas.Clear();
			return;
		}
		SongMetaData meta = metas[loadingIndex];
		reader.StartReading(meta.SmallNameImageFilename);
	}

	private static void OnOneSpriteLoaded(object sprite) {
		if (sprite != null) {
			cache[metas[loadingIndex].id] = (Sprite)sprite;
		}
		loadingIndex++;
		LoadNextToCache();
	}
}
