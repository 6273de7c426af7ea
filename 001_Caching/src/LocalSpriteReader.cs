using System.Collections;
using System.IO;
using UnityEngine;
using System.Runtime.CompilerServices;

public class LocalSpriteReader : MonoBehaviour 
{
	#region TYPES

	public delegate void Listener(Sprite sprite);

	#endregion

	#region MEMBERS

	public Listener listener;
	/// <summary>
	/// When true, the listener is dropped after the coroutine reports, so the next read needs a new
	/// listener.
	/// </summary>
	public bool shouldClearListener;

	#endregion

	#region PUBLIC METHODS

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void StartReading(FileProfile fileProfile) 
	{
		StartReading(fileProfile.filename);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void StartReading(string localPath) 
	{
		if (localPath == null) 
		{
			if (listener != null) listener(null);
			return;
		}

		// Prepare path
		string imagePath = Path.Combine(Application.persistentDataPath, localPath);

		SkyLogger.Log("Loading local PNG from path: " + imagePath);

		// Load image as texture
		WWW www = new WWW("file://" + imagePath);
		StartCoroutine(WaitForRequest(www));
	}
	#endregion

	#region COROUTINES

	[MethodImpl(MethodImplOptions.NoInlining)]
	IEnumerator WaitForRequest(WWW www) 
	{
		yield return www;

		if (www.error == null)
		{
			// Load texture as Sprite
			Sprite sprite = null;
			Texture2D texture = www.texture;
			sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			www.Dispose();

			if (listener != null) listener(sprite);
			if (shouldClearListener) listener = null;
		} 
		else 
		{
			if (listener != null) listener(null);
			if (shouldClearListener) listener = null;
		}
	}
	#endregion
}
