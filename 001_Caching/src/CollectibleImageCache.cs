/*
 * Downloads collectible images, turns them into sprites and keeps the most recently used few in a
 * static cache keyed by id. RequestItemImage answers cache hits at once; on a miss, the scene
 * instance starts a coroutine that downloads the image, builds the sprite, stores it through
 * OnSpriteLoadedInternal and then calls the listener. The id list holds use order and the
 * dictionary holds sprites, so both must change together.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Collections;

public class CollectibleImageCache : MonoBehaviour
{
	public delegate void SpriteReadyListener(Sprite sprite);

	/// <summary>
	/// Once a fourth distinct id is stored, the count reaches 4 and the oldest sprite is destroyed.
	/// </summary>
	public const int maxCacheSize = 3;
	public static CollectibleImageCache instance;

	/// <summary>
	/// Oldest use first; a cache hit moves its id to the end.
	/// </summary>
	static List<int> cachedEventIds = new List<int>();
	static Dictionary<int, Sprite> cache = new Dictionary<int, Sprite>();
	public static Dictionary<long, SpriteReadyListener> listeners = new Dictionary<long, SpriteReadyListener>();

	void Awake()
	{
		instance = this;
	}

	public static void RequestItemImage(int id, SpriteReadyListener listener)
	{
		// Sprite already in cache
		if (cachedEventIds.Contains(id))
		{
			if (listener != null)
				listener(cache[id]);

			// Mark as most recently used
			cachedEventIds.Remove(id);
			cachedEventIds.Add(id);
			return;
		}

		FileProfile imageProfile = GlobalVariables.collectionEvents[id].collectibleImageProfile;
		if (imageProfile == null || imageProfile.filename == null)
		{
			if (listener != null)
				listener(null);
			return;
		}

		// Needs Awake to have set instance, since the coroutine runs on that component.
		instance.StartReading(id, imageProfile.filename, listener);
	}

	void OnSpriteLoadedInternal(int id, Sprite sprite)
	{
		// Update cache
		if (!cachedEventIds.Contains(id))
		{
			// A failed download stores a null sprite here too, so later requests for that id get
			// null without a new download.
			cachedEventIds.Add(id);
			cache[id] = sprite;
		}

		// See if we need to free some space in the cache
		if (cache.Count > maxCacheSize)
		{
			int firstKey = cachedEventIds[0];

			Sprite toDestroy = cache[firstKey];
			cache.Remove(firstKey);
			Object.DestroyImmediate(toDestroy);

			cachedEventIds.Remove(firstKey);

			Resources.UnloadUnusedAssets();
		}
	}

	public void StartReading(int id, string localPath, SpriteReadyListener externalListener)
	{
		string url = Path.Combine(Application.persistentDataPath, localPath);

		SkyLogger.Log("Requesting image from:" + url);
		// The request address is the host prefix followed by the full persistent local path.
		WWW www = new WWW (SFSConfig.IMAGE_HOST + url);
		StartCoroutine(WaitForRequest(id, www, externalListener));
	}

	IEnumerator WaitForRequest(int id, WWW www, SpriteReadyListener externalListener)
	{
		yield return www;

		Sprite sprite = null;

		// check for errors
		if (www.error == null)
		{
			// Get our texture for our sprite.
			Texture2D tex = www.texture;

			Texture2D newTexture = new Texture2D(tex.width, tex.height, TextureFormat.ARGB32, false);
			// Destroy the texture that is inside texture so we don't leak in memory!
			DestroyImmediate(tex);
			www.LoadImageIntoTexture(newTexture);
			newTexture.wrapMode = TextureWrapMode.Clamp;

			sprite = Sprite.Create(newTexture, new Rect(0, 0, newTexture.width, newTexture.height), new Vector2(0.5f, 0.5f));
			// Uploads the pixels and drops the CPU-side copy, after the sprite is made.
			newTexture.Apply(false , true);
			www.Dispose();
		}

		// Caching
		OnSpriteLoadedInternal(id, sprite);

		if (externalListener != null)
		{
			// Call the external logic.
			externalListener.Invoke(sprite);
			externalListener = null;
		}
	}
}
