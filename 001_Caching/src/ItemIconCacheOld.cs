/*
 * Fetches the icon of each item not yet cached, one read at a time through a shared
 * LocalSpriteReader, and keeps the sprites in a static dictionary keyed by item id. LoadAll queues
 * the pending items and sets OnOneSpriteLoaded as the reader's callback. Each callback stores a
 * sprite and starts the next read until the queue runs out; then the caller's listener runs once
 * and is cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemIconCacheOld : MonoBehaviour {

	// already in-game resource cache, not for loading
	private static Dictionary<int, Sprite> cache;

	private static bool loading;
	private static int loadingIndex;

	private static LocalSpriteReader reader;
	private static System.Action listener;

	private static List<Item> items;
	static ItemIconCacheOld()
	{
		items = new List<Item>();
		cache = new Dictionary<int, Sprite> ();
		loadingIndex = 0;
		loading = false;
	}

	public static int GetSize()
	{
		return cache.Count;
	}

	public static Sprite Get(int itemId)
	{
		if (cache.ContainsKey(itemId))
			return cache[itemId];

		return null;
	}

	public static void Put(int itemId, Sprite sprite)
	{
		cache[itemId] = sprite;
	}

	public static void LoadAll(LocalSpriteReader reader, System.Action listener)
	{
		foreach (KeyValuePair<int, Item> pair in GlobalVariables.items)
		{
			Item item = pair.Value;
			if (cache.ContainsKey(item.id))
				continue;

			items.Add(item);
		}

		loadingIndex = 0;
		reader.listener = OnOneSpriteLoaded;
		ItemIconCacheOld.reader = reader;
		ItemIconCacheOld.listener = listener;
		reader.shouldClearListener = false;

		// first task
		loading = true;
		LoadNextToCache();
	}

	private static void LoadNextToCache()
	{
		// With an empty queue this ends at once, so the listener runs immediately.
		if (items.Count <= loadingIndex)
		{
			loading = false;
			if (listener != null) listener();
			listener = null;
			items.Clear();
			return;
		}

		Item task = items[loadingIndex];
		reader.StartReading(task.iconProfile.filename);
	}

	private static void OnOneSpriteLoaded(object sprite)
	{
		// The sprite is matched to the item whose read was started last.
		Put(items[loadingIndex].id, (Sprite)sprite);

		// next 
		loadingIndex ++;
		LoadNextToCache();
	}
}
