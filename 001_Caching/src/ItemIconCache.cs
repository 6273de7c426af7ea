using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// a cache of icon textures for in-game items.
/// </summary>
public class ItemIconCache : MonoBehaviour {

	public const int maxCacheSize = 30;

	public static ItemIconCache instance;
	private static List<int> cachedItemIds;
	private static Dictionary<int, Sprite> cache;

	public static Dictionary<long, SpriteReadyListener> listeners; // waiting for ready icons
	public delegate void SpriteReadyListener(Sprite sprite);
	public int cachedCount;

	public static int GetSize()
	{
		return cache.Count;
	}

	static ItemIconCache()
	{
		cachedItemIds = new List<int>();
		cache = new Dictionary<int, Sprite> ();
		listeners = new Dictionary<long, SpriteReadyListener> ();
	}

	void Awake()
	{
		instance = this;
	}

	public static void Flush(int remain)
	{
		// Evicts from the front of cachedItemIds, which holds the least recently used id, until at
		// most remain entries are left; remain of zero empties the cache.
		while (cache.Count > remain)
		{
			int minId = cachedItemIds[0];
			Unload(minId);
		}
	}


	private static void Unload(int id)
	{
		// Throws if id was never cached; only ids taken from cachedItemIds are passed here.
		Sprite sprite = cache[id];
		cache.Remove(id);
		DestroyImmediate(sprite);

		cachedItemIds.Remove(id);
		Resources.UnloadUnusedAssets();
	}

	public static bool IsCached(int id)
	{
		return cachedItemIds.Contains (id);
	}

	/// <summary>
	/// loads and sets the sprite of the renderer
	/// </summary>
	public static void Request(int id, SpriteRenderer renderer)
	{
		Request (id, (s)=>{
			renderer.sprite = s;
		});
	}

	public static void Request(int id, UI2DSprite renderer)
	{
		Request (id, (s)=>{
			renderer.sprite2D = s;
	    });
	}


	public static void Request(int id, SpriteReadyListener listener)
	{
		// 캐시에 있는 경우
		if (cachedItemIds.Contains(id))
		{
			if (listener != null) listener(cache[id]);

			// 명시적인 필요가 없는 경우라도, 캐싱 우선순위 조정을 위해 반드시 호출해야 한다
			ReportUsage(id);
			return;
		}

		// Throws if id is not a key of GlobalVariables.items.
		FileProfile iconProfile = GlobalVariables.items[id].iconProfile;
		if (iconProfile == null) 
		{
			if (listener != null) listener(null);
			return;
		}

		if (iconProfile.filename == null)
		{
			if (listener != null) listener(null);
			return;
		}

		// Needs an instance set by Awake; the listener is called later, after the file has been
		// read.
		instance.StartReading(id, iconProfile.filename, listener);
	}


	/// <summary>
	/// 캐시에 있으면 ReportUsage, 없으면 GlobalVariables.items로부터 찾아서 Request
	/// </summary>
	public static void Refresh(int id, UI2DSprite renderer)
	{
		if (IsCached(id))
			ReportUsage(id);
		else
			Request(id, renderer);
	}

	/// <summary>
	/// 사용된 아이템을 가장 최근에 사용된 순서로 옮긴다
	/// </summary>
	public static void ReportUsage(int id)
	{
		// Removing first and then appending keeps each id once and puts it at the most recently
		// used end.
		cachedItemIds.Remove(id);
		cachedItemIds.Add(id);
	}

	// already requested data, not for requesting.
	private void OnSpriteLoadedInternal(int id, Sprite sprite)
	{
		// A second load of an id already cached keeps the first sprite, and the new one is not
		// stored.
		if (!cachedItemIds.Contains(id))
		{
			cachedItemIds.Add(id);
			cache[id] = sprite;
		}

		// At most one entry is evicted per load, so the count returns to maxCacheSize, e.g. 31
		// drops to 30.
		if (cache.Count > maxCacheSize)
		{
			int minId = cachedItemIds[0];

			Sprite s = cache[minId];
			cache.Remove(minId);
			DestroyImmediate(s);
			cachedItemIds.Remove(minId);
			Resources.UnloadUnusedAssets();
		}
	}

	/// <summary>
	/// 하나의 지역 파일에 pix가 아닌 png로서 의미를 가지고 읽기 시작
	/// </summary>
	public void StartReading(int id, string localPath, SpriteReadyListener externalListener)
	{
		string path = Path.Combine (Application.persistentDataPath, localPath);
		SkyLogger.Log(" final path : " + path);
		WWW www = new WWW ("file://" + path);

		StartCoroutine (WaitForRequest(id, www, externalListener));
	}

	IEnumerator WaitForRequest(int id, WWW www, SpriteReadyListener externalListener)
	{
		yield return www;                     

		Sprite sprite = null;
		// On a read error the sprite stays null; null is still cached under id and passed to the
		// listener.
		if (www.error == null)
		{
			Texture2D t1 = www.texture;
			// Copies the image into an ARGB32 texture without mipmaps so the sprite has a known
			// format.
			Texture2D t2 = new Texture2D(t1.width, t1.height, TextureFormat.ARGB32, false);
			DestroyImmediate(t1);

			www.LoadImageIntoTexture(t2);
			t2.wrapMode = TextureWrapMode.Clamp;
			sprite = Sprite.Create(t2, new Rect (0, 0, t2.width, t2.height), new Vector2 (0.5f, 0.5f), 100);
			// Passing true makes the texture no longer readable from scripts.
			t2.Apply(false, true); // offload texture from cpu memory

			www.Dispose();
		}

		OnSpriteLoadedInternal(id, sprite);
		if (externalListener != null)
		{
			externalListener(sprite);
			externalListener = null;
		}
	}

	public static void LoadAll(LocalSpriteReader reader, System.Action listener)
	{
		if (listener != null)
		{
			// Only invokes the listener; icons here load on demand through Request.
			listener();
		}
	}
}
