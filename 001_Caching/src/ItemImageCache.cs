using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * Cache for item images. Only keeps most recently cached 10 images to save memory.
 * A new image can be requested with RequestItemImage(). If we already have the image cached,
 * then its called immediately. Otherwise the cache loads the image from local storage and calls the callback
 * when the image has been loaded.
 *
 * On low memory devices, items that are not cards use the item icon instead of the full image.
 */
public class	ItemImageCache:MonoBehaviour
{
	/// <summary>
	/// Eviction runs only after a load completes, so the cache holds at most maxCacheSize entries
	/// once that check has run.
	/// </summary>
	public const		int								maxCacheSize = 10;			// maximum number of images to keep cached

	public delegate void SpriteReadyListener(Sprite sprite);

	public static		ItemImageCache					instance;
	/// <summary>
	/// Ordered oldest first; index 0 is the next image to evict and every hit moves its id to the
	/// end.
	/// </summary>
	private static		List<int>						cachedItemIds;
	private static		Dictionary<int, Sprite>		cache;
	public static		Dictionary<long, SpriteReadyListener>	listeners;

	void	Awake() { instance = this; }

	static	ItemImageCache() {
		cache = new Dictionary<int, Sprite>();
		cachedItemIds = new List<int>();
		listeners = new Dictionary<long, SpriteReadyListener>();
	}
	
	public static bool	IsCached(int id) {
		return cachedItemIds.Contains(id);
	}
	
	public static void	RequestItemImage(int id, SpriteReadyListener listener) {
		// On low memory profiles non-card items go to ItemIconCache and never enter this cache.
		if (GlobalVariables.GetMemoryProfile() == GlobalVariables.MemoryProfile.Low && GlobalVariables.items[id].type != Item.Type.Card) {
			ItemIconCache.Request(id, sprite => {
				if (listener != null) {
					listener(sprite);
				}
			});
			return;
		}

		if (cachedItemIds.Contains(id)) {
			if (listener != null) {
				listener(cache[id]);
			}
			// Moving the id to the end marks it most recently used so it is evicted last.
			cachedItemIds.Remove(id);
			cachedItemIds.Add(id);
		} else {
			FileProfile	fileProfile = GlobalVariables.items[id].imageProfile;
            
			// With no image profile or filename the listener gets null straight away and nothing
			// is cached.
			if (fileProfile == null || fileProfile.filename == null) {
				if (listener != null) {
					listener(null);
				}
				return;
			}
			instance.StartReading(id, fileProfile.filename, listener);
		}
	}
	
	private void	OnSpriteLoadedInternal(int id, Sprite sprite) {
		// Two overlapping loads of the same id keep the sprite from the first to finish; the later
		// sprite is still passed to its own listener.
		if (!cachedItemIds.Contains(id)) {
			cachedItemIds.Add(id);
			cache[id] = sprite;
		}
		// Evicts the single oldest entry, so with 11 entries one is removed to get back to 10.
		if (cache.Count > maxCacheSize) {
			int removeId = cachedItemIds[0];
			Sprite destroySprite = cache[removeId];
			cache.Remove(removeId);
			// The sprite is destroyed even if a listener still shows it; its texture is left for
			// UnloadUnusedAssets.
			DestroyImmediate(destroySprite);
			cachedItemIds.Remove(removeId);
			#pragma warning disable 612, 618
			Resources.UnloadUnusedAssets();
			#pragma warning restore 612, 618
		}
	}
	
	public void		StartReading(int id, string localPath, SpriteReadyListener externalListener) {
		string	uri;

		uri = Path.Combine(Application.persistentDataPath, localPath);
		WWW www = new WWW(GlobalVariables.GetFilePathURI(uri));
		SkyLogger.Log("Do a cached Load: " + uri);
		StartCoroutine(WaitForRequest(id, www, externalListener));
	}

	/// <summary>
	/// A failed read is cached as a null sprite, so later requests for that id return null until it
	/// is evicted.
	/// </summary>
	IEnumerator		WaitForRequest(int id, WWW www, SpriteReadyListener externalListener) {
		yield return www;

		Sprite		uiSprite;

		if (www.error == null) {
			Texture2D	oldTexture;
			Texture2D	texture;

			oldTexture = www.texture;
			texture = new Texture2D(oldTexture.width, oldTexture.height, TextureFormat.ARGB32, false);
			// The decoded texture is replaced by an uncompressed ARGB32 copy of the same size
			// before the original is destroyed.
			DestroyImmediate(oldTexture);
			www.LoadImageIntoTexture(texture);

			texture.wrapMode = TextureWrapMode.Clamp;

			var	ppu = 100;

			// Card images 224 pixels wide use 50 pixels per unit, so they show at twice the size
			// of images at 100.
			if (GlobalVariables.items[id].type == Item.Type.Card && texture.width == 224) {
				ppu = 50;
			}

			uiSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), ppu);

			// The texture is made no longer readable after upload to free its CPU-side copy.
			texture.Apply(false, true);
			www.Dispose();
		} else {
			uiSprite = null;
		}
		OnSpriteLoadedInternal(id, uiSprite);
		if (externalListener != null) {
			externalListener(uiSprite);
		}
	}
}
