/*
 * Turns image keys into centre-pivoted sprites and caches them by key in a single persistent
 * component. The key is looked up in GlobalVariables.imageProfiles and its texture is loaded
 * through ImageProfileHelper. Awake must run before Get or ClearCache, because both use the static
 * instance.
 */
using UnityEngine;
using System.Collections.Generic;


public class SpriteHelper : MonoBehaviour
{
	public static SpriteHelper instance;

	public Dictionary<string, Sprite> cache = new Dictionary<string, Sprite>();
	public List<string> keys;

	public void Awake()
	{
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if(instance != this)
		{
			Destroy(this);
		}
	}

	public static void ClearCache() 
	{
		instance.cache.Clear ();
	}

	public static Sprite Get(string imageKey, Vector4? border = null)
	{
		return instance.GetInternal(imageKey, border);
	}

	private Sprite GetInternal(string imageKey, Vector4? border = null)
	{
		string ID = imageKey;
		// Only the key is cached, so a later call with a different border gets the sprite built
		// first.
		if(cache.ContainsKey(ID)) {
			return cache[ID];
		}
		
		if(imageKey == string.Empty) {
			return null;
		} else if(!GlobalVariables.imageProfiles.ContainsKey(imageKey)) {
			Debug.Log("Image Key not found: " + imageKey);
			return null;
		}
		ImageProfile imageProfile = GlobalVariables.imageProfiles[imageKey];

		Texture2D texture = ImageProfileHelper.LoadTexture(imageProfile);

		if(texture == null) { 
			return null;
		}

		Sprite result;
		if(border == null){
			result = Sprite.Create(texture, new Rect(0,0,texture.width, texture.height), new Vector2(0.5f, 0.5f));
		}else{
			result = Sprite.Create(texture, new Rect(0,0,texture.width, texture.height), new Vector2(0.5f, 0.5f), 100, 0, SpriteMeshType.Tight, (Vector4)border);
		}

		// Empty keys, unknown keys and failed texture loads return null before this point and are
		// never cached.
		cache.Add(imageKey, result);
		return result;
	}
}
