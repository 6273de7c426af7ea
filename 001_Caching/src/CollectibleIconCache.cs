/*
 * Keeps a few event icon sprites in memory, loaded from files under the persistent data path.
 * RequestItemIcon answers from the cache when it can; otherwise it reads the event's icon profile
 * and starts a coroutine on the scene instance, so Awake must have run first. The coroutine builds
 * a sprite, stores it through OnSpriteLoadedInternal, then passes it to the caller's listener.
 * cachedEventIds orders ids from least to most recently used, and that order decides eviction.
 * GetCurrentImmediate only reads the cache and never starts a load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectibleIconCache : MonoBehaviour
{
    public delegate void SpriteReadyListener(Sprite sprite);

    public const int maxCacheSize = 5;

    public static CollectibleIconCache instance;
    
    static List<int> cachedEventIds;
    static Dictionary<int, Sprite> cache;

    public static Dictionary<long, SpriteReadyListener> listeners;

    // Awake is called when the script instance is being loaded.
    private void Awake()
    {
        instance = this;
    }

    static CollectibleIconCache()
    {
        cachedEventIds = new List<int>();
        cache = new Dictionary<int, Sprite>();
        listeners = new Dictionary<long, SpriteReadyListener>();
    }

    public static Sprite GetCurrentImmediate()
    {
        var collectionEvent = GlobalVariables.playerCollectionEvent;
        if (collectionEvent == null)
            return null;

        var id = collectionEvent.eventId;
        if (cachedEventIds.Contains(id))
        {
            // The id list and dictionary should hold the same keys; the catch turns a missing key
            // into null rather than an exception.
            try {
                return cache[id];
            }
            catch(System.Exception) {
                return null;
            }
        }
        return null;
    }

    public static void RequestItemIcon(int id, SpriteReadyListener listener)
    {
        // if sprite for the event is in cache, invoke listener immediately
        if (cachedEventIds.Contains(id))
        {
            if (listener != null)
                listener.Invoke(cache[id]);
            // Removing and re-adding moves the id to the end, so eviction at index 0 drops the
            // least recently used entry: with [3,7,9], requesting 3 gives [7,9,3].
            cachedEventIds.Remove(id);
            cachedEventIds.Add(id);
            return;
        }

        // start loading
        var eventProfile = GlobalVariables.collectionEvents[id];
        var pf = eventProfile.collectibleIconProfile;
        
        if (pf == null)
        {
            if(listener != null)
                listener.Invoke(null);
            return;
        }

        if (pf.filename != null)
        {
            // Needs a file name; a profile without one reports null at once.
            instance.StartReading(id, pf.filename, listener);
        }
        else
        {
            if (listener != null)
            {
                listener.Invoke(null);
            }
        }
    }

    void OnSpriteLoadedInternal(int id, Sprite sprite)
    {
        // If the id is already cached, the newly loaded sprite is not stored.
        if (!cachedEventIds.Contains(id))
        {
            cachedEventIds.Add(id);
            cache[id] = sprite;
        }
        // remove outdated sprites
        if (cache.Count > maxCacheSize)
        {
            var headId = cachedEventIds[0];
            var headSprite = cache[headId];
            cache.Remove(headId);
            DestroyImmediate(headSprite);
            cachedEventIds.Remove(headId);
            // Lets Unity release assets, such as the evicted sprite's texture, that nothing
            // references any more.
            Resources.UnloadUnusedAssets();
        }
    }

    public void StartReading(int id, string localPath, SpriteReadyListener externalListener)
    {
        var tmp = System.IO.Path.Combine(Application.persistentDataPath, localPath);
        localPath = tmp;

        SkyLogger.Log("localPath=" + localPath);
        // The file scheme makes WWW read the local file instead of the network.
        WWW www = new WWW("file://" + localPath);
        StartCoroutine(WaitForRequest(id, www, externalListener));
    }

    IEnumerator WaitForRequest(int id, WWW www, SpriteReadyListener externalListener)
    {
        // 1. wait for download finish
        yield return www;

        // check for errors
        Sprite sSprite = null;
        if (www.error == null)
        {
            // 2. convert texture to sprite
            var sTexture = www.texture;
            // Decodes the image into a fresh ARGB32 texture without mipmaps and destroys the one
            // WWW produced.
            var sMaterializedTexture = new Texture2D(sTexture.width, sTexture.height, TextureFormat.ARGB32, false);
            DestroyImmediate(sTexture);
            www.LoadImageIntoTexture(sMaterializedTexture);
            sMaterializedTexture.wrapMode = TextureWrapMode.Clamp;
            sSprite = Sprite.Create(sMaterializedTexture, new Rect(0, 0, sMaterializedTexture.width, sMaterializedTexture.height), new Vector2(0.5f, 0.5f));
            // Uploads to the GPU and marks the texture no longer readable, dropping its CPU-side
            // copy.
            sMaterializedTexture.Apply(false, true);

            www.Dispose();
        }

        // Runs on error too, with a null sprite.
        OnSpriteLoadedInternal(id, sSprite);

        // 3. notify listeners
        if (externalListener != null)
        {
            externalListener.Invoke(sSprite);
        }
    }
}
