using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cover sprites are held in a static cache keyed by song id. They load one at a time: each
/// finished read starts the next one, so only one read is in flight.
/// </summary>
public class SongCoverCacheOld : MonoBehaviour {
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

	static SongCoverCacheOld() {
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
		SongCoverCacheOld.reader = reader;
		SongCoverCacheOld.listener = listener;
		loading = true;
		foreach (SongMetaData meta in GlobalVariables.SongMetaDatas) {
			// Songs already in the cache are skipped, so a repeated call only reads songs added
			// since the last load.
			if (cache.ContainsKey(meta.id)) continue;
			
			metas.Add(meta);
		}
		loadingIndex = 0;
		reader.listener = OnOneSpriteLoaded;
		// The reader keeps this callback between reads, because every finished read starts the
		// next one on the same reader.
		reader.shouldClearListener = false;
		LoadNextToCache();
	}

	private static void LoadNextToCache() {
		// Past the last song, the listener fires once and is dropped, then the pending list is
		// emptied. If nothing needs loading, this runs at once inside LoadAll.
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
		// A null result leaves that song out of the cache, so Get returns null for it, but loading
		// still moves on.
		if (sprite != null) {
			cache[metas[loadingIndex].id] = (Sprite)sprite;
		}
		loadingIndex++;
		LoadNextToCache();
	}
}

/// <summary>
/// This uses the same one-at-a-time scheme as the cover cache, but reads the small name image
/// instead.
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
